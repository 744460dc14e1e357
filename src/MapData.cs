/// <summary>
/// Kinds of map by what the scene system calls them.
/// </summary>
public static class MapData
{
    public static class eMAP_KIND
    {
        /// <summary>A map the player is alone in (a battle): no chat reaches it.</summary>
        public const EScene SINGLE_MAP = EScene.Battle;
    }
}
