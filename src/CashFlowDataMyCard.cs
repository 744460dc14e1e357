using MyIails.Plugin;

/// <summary>
/// MyCard settings of a region. The region gives its game type; the order pages sit under the
/// game's own web address (RMSGlobal.HTTP_PATH), whose service asks the provider and answers
/// MyCardBase with the auth code and, after payment, the points added. The check code salts the
/// order hash and is the one the web service shares; the sandbox is used outside a release build.
/// </summary>
public abstract class CashFlowDataMyCard : CashFlowDataBase, IMyCardData
{
    public abstract override string GameType { get; }

    public virtual string CheckCode
    {
        get { return RMSGlobal.PROJECT_ENCRYPT_KEY; }
    }

    public virtual string MyCardAuthUrl
    {
        get { return RMSGlobal.HTTP_PATH + "MyCard/GetAuthCode"; }
    }

    public virtual string MyCardAddUrl
    {
        get { return RMSGlobal.HTTP_PATH + "MyCard/AddPoint"; }
    }

    public virtual bool SandBoxMode
    {
        get
        {
#if Release
            return false;
#else
            return true;
#endif
        }
    }
}
