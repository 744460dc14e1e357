/*
 * Shows a reward popup filled from the RewardBoxSys singleton. Each time it is shown, it sets the
 * title and two text labels, sizes the background for the parts that are present, and refreshes
 * the prize scroll list. The close and open actions pass straight through to the same singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI089_RewardBox : BaseUGUI
{
	[SerializeField]
	private InfiniteScrollSys mPrizeScrollSys;
	[SerializeField]
	public ScrollRect ScrollRect;
	[SerializeField]
	private Text[] mBoxLabel;
	[SerializeField]
	private GameObject mOpenButton;
	[SerializeField]
	private RectTransform mBoxBG;
	[SerializeField]
	private Text mBoxTitle;
	[SerializeField]
	private GameObject mBoxLabelBG;

	protected override void OnLoadComplete()
	{
		// Runs at load so the scroll system is ready before OnShow moves, expands and refreshes
		// it.
		mPrizeScrollSys.Init();
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			mBoxTitle.text = Singleton<RewardBoxSys>.Inst.Title;
			mBoxLabel[0].text = Singleton<RewardBoxSys>.Inst.Text_Content_01;
			mBoxLabelBG.SetActive(Singleton<RewardBoxSys>.Inst.Text_Content_01 != string.Empty || Singleton<RewardBoxSys>.Inst.Text_Content_02 != string.Empty);
			if (Singleton<RewardBoxSys>.Inst.Text_Content_01 == string.Empty && Singleton<RewardBoxSys>.Inst.Text_Content_02 == string.Empty)
			{
				mBoxBG.sizeDelta = new Vector2(450f, 270f);
				mBoxBG.anchoredPosition = new Vector2(0f, 125f);
			}
			// Each later check overwrites the size set before it, so the last present part wins.
			// For example, text 01 plus the button gives 450x405 at y 200.
			if (Singleton<RewardBoxSys>.Inst.Text_Content_01 != string.Empty)
			{
				mBoxBG.sizeDelta = new Vector2(450f, 300f);
				mBoxBG.anchoredPosition = new Vector2(0f, 140f);
			}
			mBoxLabel[1].text = Singleton<RewardBoxSys>.Inst.Text_Content_02;
			if (Singleton<RewardBoxSys>.Inst.Text_Content_02 != string.Empty)
			{
				mBoxBG.sizeDelta = new Vector2(450f, 345f);
				mBoxBG.anchoredPosition = new Vector2(0f, 155f);
			}
			mOpenButton.SetActive(Singleton<RewardBoxSys>.Inst.ButtonShow);
			if (Singleton<RewardBoxSys>.Inst.ButtonShow)
			{
				mBoxBG.sizeDelta = new Vector2(450f, 405f);
				mBoxBG.anchoredPosition = new Vector2(0f, 200f);
			}
			mPrizeScrollSys.MoveToSomeOneForMutil(4, 0);
			mPrizeScrollSys.OneRowMuitItemExpand(4, Singleton<RewardBoxSys>.Inst.Rewards.Count);
			mPrizeScrollSys.RefreshData();
			mPrizeScrollSys.GetComponent<RectTransform>().anchoredPosition = Vector2.one;
			// Scrolling is enabled only when there are more than 8 rewards.
			ScrollRect.enabled = Singleton<RewardBoxSys>.Inst.Rewards.Count > 8;
		}
	}

	public override string ResName => base.name;

	public void CloseBox()
	{
		Singleton<RewardBoxSys>.Inst.CloseBox();
	}

	public void OpenBox()
	{
		Singleton<RewardBoxSys>.Inst.OpenBox();
	}
}
