/*
 * Holds the warrior entries for one row of the seek-warrior list, twenty by default. All filling
 * is delegated to the seek-warrior screen.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventDelegate = UnityEngine.Events.UnityAction;
using MyIails;

#region Class

public class SeekWarriorInfoUnit : UIBehaviour, IUnitSetup
{
    #region Struct

    [System.Serializable]
    public struct SeekWarriorInfoItem
    {
        public Button BtnWarrior;           // 武將按鈕

        public Image WarriorValue;
        public Image WarriorIcon;           // 武將圖示
        public Image WarriorStar;           // 武將星數
        public Text WarriorName;           // 武將名稱
        public Image BG;                    // 單數背景
        public Image BG_U;                 // 雙數背景 - U
        public Image BG_D;                  // 雙數背景 - D
    }

    [SerializeField]
    private SeekWarriorInfoItem[] seekWarriorInfoItem = new SeekWarriorInfoItem[20];

    #endregion
    #region IUnitSetup

    public GameObject Unit
    {
        get
        {
            return gameObject;
        }
    }

    public void UpdateUnit(int count)
    {
        // The screen is fetched again on every refresh rather than cached in a field.
        UI073_SeekWarrior seekWarriorUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((byte)GData.eUI.UI073_SeekWarrior) as UI073_SeekWarrior;
        // The whole entry array goes by reference in one call with the row index, so every
        // per-entry decision is made by UI073_SeekWarrior.
        seekWarriorUI.UpdateUnit(count, ref seekWarriorInfoItem);
    }

    #endregion
 }
#endregion
