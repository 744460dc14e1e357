/// <summary>
/// Sub numbers under Command.Dungeon.
/// </summary>
public enum DungeonCmd
{
    Request = 1,
    ClearRequest = 2,
}
