/*
 * Scroll list cell for jail rooms. SJailUnit holds the cell's serialized widgets and the helpers
 * that show a room's selection state and warrior icon. UpdateUnit hands the data index and these
 * widgets to the pub and jail window, which fills them in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// 監牢格配置ScrollRect使用
/// </summary>
public class JailUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public class SJailUnit
    {
        public GameObject JailObj;
        public Button Btn;
        public Image WarriorIcon;
        public Image WarriorStar;
        public Image SelectIcon;
        public Image AddIcon;
        public Image LockIcon;

        public GameObject decitionIcon;

        /// <summary>
        /// Leaves SelectIcon unchanged for rooms whose lockStatus is CanUnlock or LockAndCanUse and
        /// for rooms whose prisoner WarriorID is zero or less. Otherwise it shows the icon only
        /// when idx equals JailSys.NowSelect.
        /// </summary>
        public void SetSelect(int idx, sJailRoomInfo info)
        {
            if (info.lockStatus == JailSys.EJailRoomState.CanUnlock || info.lockStatus == JailSys.EJailRoomState.LockAndCanUse)
                return;

            if (info.PrisonMan.WarriorID <= 0)
                return;

            if (idx == JailSys.NowSelect)
                SelectIcon.gameObject.SetActive(true);
            else
                SelectIcon.gameObject.SetActive(false);
        }
        public void SetIcon(ushort warriorID)
        {
            // A WarriorID of zero clears the icon and hides the star. Otherwise the star sprite is
            // chosen from Rarity + 1, so rarity 2 shows star 3.
            if (warriorID > 0)
            {
                sWarriorType data = Singleton<GData>.Inst.GetWarriorData(warriorID);

                WarriorIcon.overrideSprite = GFunction.GetWarriorIcon(warriorID);

                WarriorStar.gameObject.SetActive(true);
                WarriorStar.overrideSprite = GFunction.GetRankStarIcon((byte)(data.Rarity + 1));
            }
            else
            {
                WarriorIcon.overrideSprite = null;

                WarriorStar.gameObject.SetActive(false);
            }
        }
    }

    [SerializeField]
    public SJailUnit jailItem = new SJailUnit();

    #region Prop
    public GameObject Unit { get { return gameObject; } }
    #endregion

    #region Method

    public void UpdateUnit(int count)
    {
        // The window registered for eWnd_Pub must be a UI012_PubAndJail, or this cast throws.
        UI012_PubAndJail intance = (UI012_PubAndJail)MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)eWindow.eWnd_Pub);
        intance.UpdateUnit(count, jailItem);
    }
    #endregion
}
