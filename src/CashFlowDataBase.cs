using MyIails;

/// <summary>
/// What every payment flow needs to know about the buyer: the account, the database and game
/// server the role lives on, and the role. Each region's flow settings (CashFlowDataManager)
/// derive from it and add their own keys; the buyer part is read from the signed-in role at the
/// moment a flow is set up.
/// </summary>
public abstract class CashFlowDataBase
{
    public string Account
    {
        get { return Singleton<GPlayerData>.Inst.Role.Account ?? string.Empty; }
    }

    public int DB_ID
    {
        get { return Singleton<GPlayerData>.Inst.DBID; }
    }

    public int GS_ID
    {
        get { return Singleton<GPlayerData>.Inst.LastServerID; }
    }

    public uint ManID
    {
        get { return Singleton<GPlayerData>.Inst.ManID; }
    }

    /// <summary>
    /// The game's code at the payment provider; the regions that sell through a provider that
    /// needs one override it.
    /// </summary>
    public virtual string GameType
    {
        get { return string.Empty; }
    }
}
