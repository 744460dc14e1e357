using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

#region Class

/// <summary>
/// Row for one reminder entry; the reminder screen fills it and wires its buttons.
/// </summary>
public class RemindUnit : UIBehaviour, IUnitSetup
{
    #region Struct
    [System.Serializable]
    public struct RemindItem
    {
        /// <summary>
        /// 提醒樣板
        /// </summary>
        public GameObject RemindObj;
        /// <summary>
        /// 好友姓名
        /// </summary>
        public Text LblName;
        /// <summary>
        /// 好友暱稱
        /// </summary>
        public Text LblNickName;
        /// <summary>
        /// 訊息
        /// </summary>
        public Text LblContent;
        /// <summary>
        /// 倒數計時
        /// </summary>
        public Text LblEndingTime;
        /// <summary>
        /// OK的標籤
        /// </summary>
        public Text LblOK;
        /// <summary>
        /// 取消標籤
        /// </summary>
        public Text LblCancel;
        /// <summary>
        /// 朋友圖片
        /// </summary>
        public Button BtnIcon;
        /// <summary>
        /// 友人娘化的頭像
        /// </summary>
        public Image SpriteIcon;
        /// <summary>
        /// 同意按鈕
        /// </summary>
        public Button BtnOK;
        /// <summary>
        /// 拒絕按鈕
        /// </summary>
        public Button BtnCancel;
    }
    /// <summary>
    /// 訊息元件
    /// </summary>
    [SerializeField]
    public RemindItem remindItem = new RemindItem();
    #endregion
    #region IUnitSetup
    /// <summary>
    /// 單位物件
    /// </summary>
    public GameObject Unit
    {
        get
        {
            return gameObject;
        }
    }
    /// <summary>
    /// 提醒模版
    /// </summary>
    UI115_Remind mSystemMSGUI;
    /// <summary>
    /// 更新單位
    /// </summary>
    /// <param name="count"></param>
    public void UpdateUnit(int count)
    {
        // The reminder screen is fetched on every refresh and must be registered, otherwise the
        // cast gives null and the next call throws.
        mSystemMSGUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI115_Remind) as UI115_Remind;
        // The struct is passed by ref so the screen writes into this row's own widgets.
        mSystemMSGUI.UpdateUnit(count, ref remindItem);
    }

    #endregion
}
#endregion
