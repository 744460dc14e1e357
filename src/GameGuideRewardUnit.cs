using UnityEngine;
using UnityEngine.EventSystems;
using MyIails;

/// <summary>
/// One prize of the chosen guide in the game guide page (UI134): the prize at the row's index of
/// ReddotSys.CurrentInfo, or a closed icon past its prizes.
/// </summary>
public class GameGuideRewardUnit : UIBehaviour, IUnitSetup
{
    [SerializeField]
    private sItemIcon mItem = new sItemIcon();

    public GameObject Unit
    {
        get { return gameObject; }
    }

    public void UpdateUnit(int count)
    {
        ReddotInfo info = Singleton<ReddotSys>.Inst.CurrentInfo;
        RewardSys.sRewardInfo reward;
        if (info != null && info.GetReward(count, out reward))
            ItemIconManager.ProcessReward(ref mItem, reward, false, false);
        else
            ItemIconManager.ProcessClose(ref mItem);
    }
}
