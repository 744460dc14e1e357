/*
 * Shows a row of reward icons from RewardBoxSys.RewardInfoAy, with as many rewards per row as
 * there are icon slots. Rewards past the end of the array, or with ID 0, close their slot. Tapping
 * an icon opens a role preview or an item hint, and releasing a long press closes the item hint.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class DailyEventPrizeUnit : UIBehaviour, IUnitSetup
{
    [SerializeField]
    public sItemIcon[] mItemIcon;

    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    public void UpdateUnit(int count)
    {
        // Row count starts at reward count times the slot count. With 4 slots, row 2 covers
        // rewards 8 to 11, and i % 4 maps them back to slots 0 to 3.
        int Index = count * mItemIcon.Length;
        for(var i = Index; i < Index + mItemIcon.Length; i++)
        {
            if (i < Singleton<RewardBoxSys>.Inst.RewardInfoAy.Length && Singleton<RewardBoxSys>.Inst.RewardInfoAy[i].ID > 0)
            {
                ItemIconManager.ProcessReward(ref mItemIcon[i % mItemIcon.Length], Singleton<RewardBoxSys>.Inst.RewardInfoAy[i], false, false);
            }
            else
            {
                ItemIconManager.ProcessClose(ref mItemIcon[i % mItemIcon.Length]);
            }
        }
    }

    public void OpenItemHint(int num)
    {
        // The row index comes from parsing the GameObject's name as an integer, so the row object
        // must be named by its number. For example, name "2", num 1 and 4 slots give reward 9.
        int id = (int.Parse(this.gameObject.name) * mItemIcon.Length) + num;
        RewardSys.sRewardInfo reward = Singleton<RewardBoxSys>.Inst.RewardInfoAy[id];
        if (reward.IsWarrior)
        {
            Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(reward.ID, null);
        }
        else
        {
            GFunction.ItemHint(reward.ID);
        }
    }

    public void OnLongUp()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.ItemHint, true);
    }
}
