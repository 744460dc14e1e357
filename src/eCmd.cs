/// <summary>
/// Command byte of a NetSubMsgType.CSMSG_WARRIORCARD packet; a reply carries the number of the request it answers.
/// </summary>
public enum eCmd : byte
{
    eRec_NewCard = 1,    // server: a card was gained
    eSend_EatCard = 2,    // feed cards / reply: card exp
    eSend_CardCombin = 3,    // equip a combination / reply: equipped slots
    eRec_CombinOpen = 4,    // server: a combination was completed
    eRec_Error = 255,    // server: the request failed, error code follows
}
