/*
 * Enumerations that classify what raised an event and which trigger type a handler reacts to.
 */
namespace MyIails
{
    public enum EventTriggerKind
    {
        None = 0,
        NPC = 1,
        Scene = 2,
        WorldBoss = 3,
        Device = 4,

        Picking = 254,
        Debug = 255,
        Battle = 5, // a battle wave's event (BattleActShow)
    }

    public enum TSMTriggerType
    {
        tr_None = 0,
        tr_Collider = 1,
        tr_InPut = 2,
        tr_Dead = 3,
        tr_Battle = 4,
        NumberOfTypes = 5,

        tr_WorldBoss = 200,
        tr_Picking = 201,
        tr_Debug = 255,
        /// <summary>
        /// An alias of tr_Battle, so both are 4 and compare equal.
        /// </summary>
        wave = tr_Battle,
    }
}
