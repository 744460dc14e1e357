/// <summary>
/// Holds one celebration's byte ID, plus the activity ID and display name looked up for it when
/// constructed. It also keeps a current state and an info package, which starts null until
/// ReSetInfo supplies one.
/// </summary>
public class ActiveData
{
    public byte ID;
    public string ActName;
    public ushort ActID;
    public ActiveState State;
    public ActivePackage mInfo;

    public ActiveData(byte celID, ActiveState state)
    {
        ID = celID;
        ActID = Singleton<CelebrationActiveSys>.Inst.GetCelebrationByActID(celID);
        ActName = GText.Get(Singleton<GData>.Inst.GetCelebrationData(celID).Name);
        State = state;
        mInfo = null;
    }

    public void ReSetInfo(ActivePackage info)
    {
        mInfo = info;
    }

    public void ReSetState(ActiveState state)
    {
        State = state;
    }
}
