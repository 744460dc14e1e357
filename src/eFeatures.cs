/// <summary>
/// Training features whose dot WarriorSys sets through TrainOverviewSys.SetDotFlag(name): the pages' TrainOverviewSys.eUIPage names.
/// </summary>
public enum eFeatures
{
    WarriorLvUP = 20826,
    WarriorRankUP = 20244,
    StarUP = 21578,
    WarriorPractice = 21033,
}
