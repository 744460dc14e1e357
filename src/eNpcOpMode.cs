/// <summary>
/// What the NPC script effect does to each NPC listed.
/// </summary>
public enum eNpcOpMode
{
    ActiveOneNpc = 1,
    InvisibleOneNpc = 2,
}
