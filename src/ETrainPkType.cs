/// <summary>
/// Training pages whose dot TrainOverviewSys.GetTrainDot checks; the values are the pages' TrainOverviewSys.eUIPage names (level up, rank, practice, talent).
/// </summary>
public enum ETrainPkType : uint
{
    ETP_Liveup = 20826,
    ETP_Break = 20244,
    ETP_Lv_ExpCost = 21033,
    ETP_Talent = 20714,
}
