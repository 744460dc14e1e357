/// <summary>
/// Effect numbers of the UI effects played by the warrior practice page; the number is in each name.
/// </summary>
public enum EffectIdx : ushort
{
    Idx_000_TrainFinish = 0,
    Idx_003_ChangeWarriorSkill_Fire = 3,
}
