/// <summary>
/// Sound ids played by number.
/// </summary>
public enum EAudio
{
    Hit_Egg = 1,
}
