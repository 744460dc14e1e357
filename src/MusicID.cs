/// <summary>
/// Sound effect indices (above 1000, so MultimediaSys plays them as sounds, not music) of the
/// feed-BoBo game.
/// </summary>
public enum MusicID
{
    CastBone = 1101,
    CastBoomMonChant = 1102,
    CastBoomMonHit = 1103,
    CastBoomMonIdle = 1104,
    SkillSwitch = 1105,
}
