/*
 * Fills one guide entry from the reddot info at the given index: icon, localized label and red-dot
 * marker. It dims the entry unless it is the reddot system's current entry. A click reports the
 * stored index back through OnSubPageClick, so UpdateUnit must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using MyIails;

/// <summary>
/// 遊戲指引
/// </summary>
public class GameGuideUnit : UIBehaviour, IUnitSetup 
{
	[System.Serializable]
	public struct GameGuideItem
	{
		public Button Self;
		public Image IconSprite;
		public Text IconName;
		public Image Reddot;
	}

	public Ease ess;
	[SerializeField] 
	GameGuideItem mItem = new GameGuideItem();
	public ReddotInfo redot = null;
	public float sec = 0.5f;

	public GameObject Unit {
		get {
			return this.gameObject;
		}
	}
		
	public void UpdateUnit(int count) {
		redot = Singleton<ReddotSys>.Inst.GetReddotInfo(count);
		// 設定ICON
		mItem.IconSprite.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(redot.Info.materialKind, redot.Info.materialID);
		// 設定文字
		mItem.IconName.text = GText.Get(redot.Info.infoID);
		// 設定紅點
		mItem.Reddot.gameObject.SetActive(redot.isReddot);

		// Removing before adding keeps a single OnClick listener when the same entry is updated
		// again.
		mItem.Self.onClick.RemoveListener(OnClick);
		mItem.Self.onClick.AddListener(OnClick);

		redot.CurrentIndex = count;
		OnEnableState(Singleton<ReddotSys>.Inst.CurrentInfo.CurrentIndex == redot.CurrentIndex);
	}

	/// <summary>
	/// The current entry uses Game_Color_0 for icon and dot and Game_Color_62 for the label; any
	/// other entry uses Game_Color_91 for all three.
	/// </summary>
	void OnEnableState(bool isEnable) {
        Color32 _temp1 = GColor.Game_Color_0;
        Color32 _temp2 = GColor.Game_Color_62;
        if (!isEnable)
        {
            _temp1 = GColor.Game_Color_91;
            _temp2 = GColor.Game_Color_91;
        }

		mItem.IconName.color = _temp2;
		mItem.IconSprite.color = _temp1;
		mItem.Reddot.color = _temp1;
	}

	/// <summary>
	/// 點擊
	/// </summary>
	void OnClick() {
		Singleton<ReddotSys>.Inst.OnSubPageClick(redot.CurrentIndex);
	}

}
