/*
 * Runs a warrior training screen built on BaseUGUI. A scroll list picks one of the player's
 * warriors, and the left panel compares that warrior's five stats with its template. Three middle
 * slots hold training warriors shown as rendered models, and the right panel previews the selected
 * slot's stat changes. Init queries the server, loads the list and draws the panels, while
 * SetWarrior replaces the slot IDs and redraws. GetReciprocal reads a server time counter to set
 * RefeshCount and mBtnState and starts the once-per-second StartTime countdown; RefeshBtn then
 * shows the matching refresh button and the remaining training count.
 */
#define DEBUG_LEVEL_WARN
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MyIails;

public class UI025_WarriorPractice : BaseUGUI
{
	public Text[] LeftValue;
	public Text LeftAtr;
	public Text LeftWarName;
	public Text LeftWarLv;
	public Image LeftWarStar;
	public Image LeftWarImg;
	public Image LeftWarBlock;
	public Text RightCost;
	public Text[] RightValue;
	public Text[] RightAtr;
	public Image[] RightArrow;
	public Text TopCostR;
	public Text TopCostL;
	public Text TopRefeshTime;
	public GameObject[] mRestBtn;
	public Text[] mRestBtnText;
	public Button mTrainBtn;
	public Text[] MidName;
	public RawImage[] MidLight;
	public Text noSelectText;
	public GameObject RightObj;
	public GameObject mDot;

    /// <summary>
    /// Key of the role time counter that GetReciprocal reads to work out the free refreshes.
    /// </summary>
    byte PRACTICE_REST_TIME_ID = 3;
	/// <summary>
	/// Key of the role counter holding the used and maximum training counts, read by RefeshBtn.
	/// </summary>
	byte PRACTICE_TRAIN_NUM_ID = 29;
	/// <summary>
	/// Key of the role counter for paid gold trainings, read by GetConsumePrice when it is given no
	/// text target.
	/// </summary>
	byte PRACTICE_GOLD_RESTNUM = 23;
	/// <summary>
	/// Training data IDs for the three middle slots. A 0 marks an empty slot, which SelectTrain
	/// refuses and RefeshModel hides.
	/// </summary>
	ushort[] TrainingID = new ushort[3] { 1, 2, 3 };

	enum BtnState : int
	{
		free,
		Item,
		Gold,
	}
    
    [SerializeField]
    private InfiniteScrollSys mScrollSys = null;

    /// <summary>
    /// True until the first Init, so the scroll system is initialised only once across repeated
    /// shows.
    /// </summary>
    bool mIsShow = true;
	BtnState mBtnState;
	/// <summary>
	/// Selected training slot, 1 to 3, or 0 for none; array accesses subtract 1.
	/// </summary>
	byte NowScelet = 0;
	/// <summary>
	/// Set before SetRightProp whenever the models should be re-checked; SetRightProp clears it
	/// after calling RefeshModel.
	/// </summary>
	bool showModel = true;
	sRoleTimeCountInfo RoleTimer;
	/// <summary>
	/// Slot IDs whose models are already loaded. Init resets it to zeros so that every non-empty
	/// slot reloads.
	/// </summary>
	ushort[] OldTrainingID;
	/// <summary>
	/// Used training count from the server. StartTrain treats 15 and above as the switch to the
	/// gold-paid flow.
	/// </summary>
	uint TrainCount;
	uint GoldPay;
	uint CoinPay;

	/// <summary>
	/// Free refreshes available, from 0 to 2. GetReciprocal derives it from elapsed time, and
	/// StartTime raises it when the countdown reaches an hour mark.
	/// </summary>
	byte RefeshCount;

    int mNowManIdx;
    /// <summary>
    /// Slot (1 to 3) whose model last played an attack, or 0 when none has.
    /// </summary>
    byte lastAnim = 0;
	/// <summary>
	/// Whether trainings remain, mirrored on mDot.
	/// </summary>
	bool OnDot = false;

	float ARROW_WIDTH = 36f;

	uint oldPower;
	uint newPower;

	bool timeUP = false;
	string successString = string.Empty;
	System.DateTime timeT;
	TimeSpan leftTime;
	/// <summary>
	/// Countdown held as a time of day on a fixed date, so that it can be formatted as "mm:ss".
	/// </summary>
	DateTime remiad;
	Tween tween;
	Tween tween2;
	
    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="pageAy">页的参数</param>
    protected override void OnShow(int[] pageAy)
    {  
        Init(true);
    }

    protected override void OnShow(bool isShow)
    {
        if(isShow)
            Init(false);
    }

    /// <summary>
    /// With Warrior true (page show), the role's current warrior is selected; with false (plain
    /// re-show), the first listed one is. UpdateWarriorList must run before the count and index
    /// lookups below, because those lookups read the list it builds.
    /// </summary>
    void Init(bool Warrior)
    {
        if (mIsShow)
        {
            mScrollSys.Init();
            mIsShow = false;
        }

		OldTrainingID = new ushort[3];
		showModel = true;

		GetWarriorSys();

		RefeshBtn();

		// Slot highlights start hidden and right-side values fully transparent; SelectTrain and
		// toggleRightObj set them later.
		for (byte i = 0; i < 3; i++)
		{
			TextureManager.Load("T_002", MidLight[i]);
			MidLight[i].enabled = false;
			RightValue[i].color = new Color(1, 0, 0, 0);
		}
		// Fills RightCost with the next BuyPractice price and also stores that price in CoinPay,
		// which StartTrain compares with the player's money.
		GetConsumePrice(EUISell.BuyPractice, RightCost);

		RightObj.SetActive(false);
		Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.NoPlayer);

        if (Warrior)
        {
            mNowManIdx = Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx();
        }
        else
        {
            mNowManIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx(0);
        }
        mScrollSys.CommonExpand(Singleton<WarriorSys>.Inst.GetWarriorDataCount());
        
        // Scrolls to the selected warrior's list position, converted from its warrior index.
        mScrollSys.MoveToSomeOneForOneUnit(Singleton<WarriorSys>.Inst.GetIdxByWarIdx((ushort)mNowManIdx));
        
        mScrollSys.RefreshData();
        
        SetLeftWarriorBlock();

		GetReciprocal();
    }

    /// <summary>
    /// Redraws the left panel for mNowManIdx. Index order 0 to 4 is STR, INT, LED, POL, SEP for
    /// both the current stats and the template's, and the label text IDs run from 21034 in the same
    /// order.
    /// </summary>
    void SetLeftWarriorBlock()
    {
		sSaveMan Warrior = Singleton<GPlayerData>.Inst.GetWarrior((byte)mNowManIdx);
        sWarriorType mWarriorData = Singleton<GData>.Inst.GetWarriorData(Warrior.ID);
        sManTemp mMyTempProperty = Singleton<GPlayerData>.Inst.CountManTemp((byte)mNowManIdx, Warrior);

		ushort[] EndProp = new ushort[5];
		ushort[] OldProp = new ushort[5];
		EndProp[0] = Warrior.TransProp.STR;
		EndProp[1] = Warrior.TransProp.INT;
		EndProp[2] = Warrior.TransProp.LED;
		EndProp[3] = Warrior.TransProp.POL;
		EndProp[4] = Warrior.TransProp.SEP;
		OldProp[0] = mWarriorData.TransProp.STR;
		OldProp[1] = mWarriorData.TransProp.INT;
		OldProp[2] = mWarriorData.TransProp.LED;
		OldProp[3] = mWarriorData.TransProp.POL;
		OldProp[4] = mWarriorData.TransProp.SEP;

		for (byte i = 0; i < 5; i++)
		{
			// For example, a current 120 against a template 100 gives a red "120" and a plain
			// "100".
			string[] ValueAry = CkeckString(EndProp[i], OldProp[i]);
			
			LeftValue[i].text = string.Format(GText.Get(21034u + i), ValueAry[0], ValueAry[1]);
		}

		LeftWarStar.sprite = GFunction.GetRankStarIcon(Warrior.Rank);
		LeftWarName.text = GFunction.GetWarName(Warrior.ID);
		LeftWarName.color = GColor.GetColorLv((byte)(mWarriorData.Rarity + 1));
		LeftWarLv.text = string.Format(GText.Get(20008), Warrior.Level.Lv);
		LeftWarImg.sprite = GFunction.GetWarriorIcon(Warrior.ID);
		LeftWarBlock.sprite = GFunction.GetColorLvIcon((byte)(mWarriorData.Rarity + 1));

		TopCostL.text = Singleton<GPlayerData>.Inst.Money.ToString();
		TopCostR.text = Singleton<GPlayerData>.Inst.GoldMoney.ToString();
		// When all five current stats equal the template, the train button is disabled and greyed,
		// and the dot is hidden regardless of OnDot.
		if (Warrior.TransProp.INT == mWarriorData.TransProp.INT && 
			Warrior.TransProp.POL == mWarriorData.TransProp.POL && 
			Warrior.TransProp.SEP == mWarriorData.TransProp.SEP && 
			Warrior.TransProp.STR == mWarriorData.TransProp.STR && 
			Warrior.TransProp.LED == mWarriorData.TransProp.LED )
		{
			mDot.SetActive(false);
			mTrainBtn.interactable = false;
			mTrainBtn.gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
		}
		else
		{
			mDot.SetActive(OnDot);
			mTrainBtn.interactable = true;
			mTrainBtn.gameObject.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
		}
    }

	/// <summary>
	/// Names the three slot warriors and then, if a slot is selected, fills the three right rows
	/// from its training data. Each row's Arrow code runs from 1 to 6. Codes below 4 are decreases
	/// (red, arrow flipped vertically, "-" range), and 4 and above are increases (green, "+"
	/// range). Alpha is kept so that the running fade tweens are not reset.
	/// </summary>
	void SetRightProp()
	{
		sTrainingWarrior TrainWarriorData = new sTrainingWarrior();

		for (byte i = 0; i < 3; i++)
		{
			TrainWarriorData = Singleton<GData>.Inst.GetTrainingData(TrainingID[i]);
			sWarriorType mWarriorData = Singleton<GData>.Inst.GetWarriorData(TrainWarriorData.WarType);
			MidName[i].text = GText.Get(mWarriorData.Name);
			MidName[i].color = GColor.GetColorLv((byte)(mWarriorData.Rarity + 1));
		}

		if(NowScelet != 0)
		{
			TrainWarriorData = Singleton<GData>.Inst.GetTrainingData(TrainingID[NowScelet - 1]);
			// Maps Arrow 1..6 to arrow lengths of 3,2,1,1,2,3 units. Arrow 1 gives width 36*3 =
			// 108 and x = -6 + 14*2 = 22; Arrow 4 gives width 36 and x = -6.
			byte[] ArrowType = new byte[6] { 3, 2, 1, 1, 2, 3 };
			string str = string.Empty;
			for (byte i = 0; i < 3; i++)
			{
				RightArrow[i].rectTransform.sizeDelta = new Vector2(ARROW_WIDTH * ArrowType[TrainWarriorData.Porp[i].Arrow - 1], ARROW_WIDTH);
				
				TransformUtil.SetLocalPositionX(RightArrow[i].transform, (-6) + 14 * (ArrowType[TrainWarriorData.Porp[i].Arrow - 1] - 1));

				if(TrainWarriorData.Porp[i].Arrow < 4)
				{
					RightValue[i].color = new Color(1, 0, 0, RightValue[i].color.a);
					RightArrow[i].color = new Color(1, 0, 0, RightArrow[i].color.a);

					str = "-{0}~-{1}";

					RightArrow[i].rectTransform.localScale = new Vector3(0.8f, -0.8f, 0.8f);
				}
				else
				{
					str = "+{0}~+{1}";
					RightArrow[i].rectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					RightValue[i].color = new Color(0, 1, 0, RightValue[i].color.a);
					RightArrow[i].color = new Color(0, 1, 0, RightArrow[i].color.a);
				}
				
				// Paired codes share a range: 3 or 4 gives 1~3, 2 or 5 gives 4~6, and 1 or 6 gives
				// 8~10. With code 2, the text reads "-4~-6".
				switch (TrainWarriorData.Porp[i].Arrow)
				{
					case 3:
					case 4:
						RightValue[i].text = string.Format(str, 1, 3);
						break;
					case 2:
					case 5:
						RightValue[i].text = string.Format(str, 4, 6);
						break;
					case 1:
					case 6:
						RightValue[i].text = string.Format(str, 8, 10);
						break;
				}

				RightAtr[i].text = GFunction.ItemEffect(TrainWarriorData.Porp[i].Kind);
			}
		}
		else
		{
			RightObj.SetActive(false);
		}
		// Models are re-checked only after Init or SetWarrior, not on every slot click.
		if (showModel)
		{
			RefeshModel();
		}
		showModel = false;
	}

    #region----更新滚动数据----
    /// <summary>
    /// Fills one scroll cell, where count is the list position. Positions past the list, or an
    /// index of 255, leave man at its default with ID 0, which hides the cell's block. The cell of
    /// the warrior currently shown is non-interactable; other cells get a listener that calls
    /// ClickBtn.
    /// </summary>
    public void SetData(int count, ref PracticeListUnit.SWarriorListUnit unit)
    {
        byte idx = (byte)count;

        byte manIdx = 255;
        sSaveMan man = new sSaveMan();
        if (idx < Singleton<WarriorSys>.Inst.GetWarriorDataCount())
        {
            manIdx = Singleton<WarriorSys>.Inst.GetWarriorDataIdx(idx);
            if(manIdx != 255)
                man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        }
        //勇士
        sWarriorType mWarriorData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        if (man.ID == 0)
        {
            unit.Block.gameObject.SetActive(false);
        }
        else
        {
            unit.Block.gameObject.SetActive(true);
            unit.HeadImge.sprite = GFunction.GetWarriorIcon(man.ID);
            unit.Block.sprite = GFunction.GetColorLvIcon((byte)(mWarriorData.Rarity + 1));
            unit.Lv.text = ("Lv." + man.Level.Lv);
            // Cells are reused, so old listeners are removed before any is added. manIdx is a
            // local captured on each call, so each closure keeps its own index.
            unit.Select.onClick.RemoveAllListeners();
            unit.Select.interactable = true;
            unit.Star.sprite = GFunction.GetRankStarIcon(man.Rank);
            if (manIdx == mNowManIdx)
            {
                unit.Select.interactable = false;
            }
            else
            {
                unit.Select.onClick.AddListener(() =>
                {
                    ClickBtn(manIdx);
                });
            }
        }
    }
    #endregion

    /// <summary>
    /// Replaces the slot IDs. If the selected slot is now empty, its highlight and the right panel
    /// are cleared and no slot stays selected. showModel makes SetRightProp re-check the models,
    /// and only changed IDs reload.
    /// </summary>
    public void SetWarrior(ushort[] ary)
	{
		TrainingID = ary;
		if (NowScelet != 0)
		{
			if (TrainingID[NowScelet - 1] == 0)
			{
				MidLight[NowScelet - 1].enabled = false;
				toggleRightObj(false);
				NowScelet = 0;
			}
		}
		showModel = true;

		SetLeftWarriorBlock();
		SetRightProp();
    }
    /// <summary>
    /// Asks to refresh the three slots. If any slot warrior has rarity 2 or more, a confirmation
    /// box comes first and then calls CheackHightWarrior. The tag passed (0 for a free or item
    /// refresh, 1 for gold) decides which request is sent.
    /// </summary>
    public void RefeshWarrior()
	{
		bool hasWarrior = false;
		for (int i = 0; i < 3; i++)
		{
			sTrainingWarrior TrainWarriorData = Singleton<GData>.Inst.GetTrainingData(TrainingID[i]);
			sWarriorType mWarriorData = Singleton<GData>.Inst.GetWarriorData(TrainWarriorData.WarType);
			if ((byte)mWarriorData.Rarity >= 2)
			{
				hasWarrior = true;
			}
		}
		//free不用金幣
		switch (mBtnState)
		{
			case BtnState.free:
			case BtnState.Item:
				if (hasWarrior)
				{
					Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21512), GText.Get(21511), null, 0, CheackHightWarrior, 0, GText.Get(20001));
				}
				else
				{
					CheackHightWarrior(null, 0);
				}
				break;
			case BtnState.Gold:
				// 詢問成功才扣錢
				Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.BuyPracticeRefresh, delegate (bool success, EUISell[] id)
				{
					if (success)
					{
						// The price comes from the query reply, so the balance check uses the
						// server's next price.
						uint GoldMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.BuyPracticeRefresh);

						if (Singleton<GPlayerData>.Inst.GoldMoney < GoldMoney)
						{
							GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
						}
						else
						{
							if (hasWarrior)
							{
								Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21512), GText.Get(21511), null, 0, CheackHightWarrior, 1, GText.Get(20001));
							}
							else
							{
								CheackHightWarrior(null, 1);
							}
						}
					}
				});
				break;
		}
	}
	/// <summary>
	/// Tag 0 spends one free refresh locally and sends message 4,30. Any other tag pays through
	/// UIConsumeSys, with Rcv_4_30 as the callback.
	/// </summary>
	void CheackHightWarrior(GameObject Obj, int tagIndex)
	{
		if (tagIndex == 0)
		{
			RefeshCount--;
			//傳送到服務器做計算，總計時數是不是可以刷新
			GSocket.SendMsg(4, 30, true);
		}
		else
		{
			Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.BuyPracticeRefresh, Rcv_4_30);
		}
	}

	/// <summary>
	/// Handler for the slot buttons named "B01" to "B03"; the third character gives the slot, e.g.
	/// "B02" → 2 → TrainingID[1]. It clears all highlights, lights the chosen slot and returns the
	/// previous model to idle. It then plays one of three random attacks followed by Ready on the
	/// chosen model, and redraws the right panel.
	/// </summary>
	public void SelectTrain(GameObject obj)
	{
		//null不可打開
		if (TrainingID[byte.Parse(obj.name.Substring(2, 1)) - 1] == 0)
		{
			return;
		}
		//每次點擊全部清空
		MidLight[0].enabled = false;
		MidLight[1].enabled = false;
		MidLight[2].enabled = false;
		switch (obj.name)
		{
			case "B01":
				NowScelet = 1;
				break;
			case "B02":
				NowScelet = 2;
				break;
			case "B03":
				NowScelet = 3;
				break;
		}
		if (!MidLight[NowScelet - 1].enabled)
		{
			//開啟高亮
			MidLight[NowScelet - 1].enabled = true;
			//把之前的站立動作解除
			if(lastAnim != 0)
				RenderTextureManager.PlayAni((int)(lastAnim - 1), EPlayAniType.Idle);
			//選擇振刀動作
			EPlayAniType mAniType = EPlayAniType.Attack1;
			System.Random mRan = new System.Random();
			int num = mRan.Next(0, 3);
			if (num == 0)
			{
				mAniType = EPlayAniType.Attack1;
			}
			if (num == 1)
			{
				mAniType = EPlayAniType.Attack2;
			}
			if (num == 2)
			{
				mAniType = EPlayAniType.Attack3;
			}
            RenderTextureManager.PlayAni((int)(NowScelet - 1), mAniType);
			//攻擊攻完後進入站立動作
            RenderTextureManager.PlayAni((int)(NowScelet - 1), EPlayAniType.Ready);

            lastAnim = NowScelet;
			//右方顯示對應的訓練勇士
			SetRightProp();
		}
		// Opening the panel through toggleRightObj also starts the fade loop.
		if (!RightObj.activeInHierarchy)
			toggleRightObj(true);
	}

	//BTN will Refesh
	public void StartTrain()
	{

		// Records battle power before training so that EffectCallBack can show the change. Without
		// a selection the hint appears, except at exactly 15 trainings, where the gold flow runs
		// instead. Below 15, a packet with the warrior index and slot number goes through
		// UIConsumeSys with Rcv_3_31. Otherwise, GetConsumePrice with no text opens the gold
		// confirmation.
		oldPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
		if (NowScelet == 0 && TrainCount != 15)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify_GoldChange, GText.Get(21039));
			return;
		}
		if (Singleton<GPlayerData>.Inst.Money < CoinPay)
		{
			GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
			return;
		}
		if (TrainCount < 15)
		{
			//成功才扣錢
			TPacket.PushByte((byte)mNowManIdx);
			TPacket.PushByte(NowScelet);		// idx:1-3
			TPacket.SendBufToTemp();
			Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.BuyPractice, TPacket.TempBuf, Rcv_3_31);
		}
		else
		{
			GetConsumePrice(EUISell.PracticeGoldPay, null);
		}
	}
	/// <summary>
	/// Confirm callback of the gold training box; its arguments are not used.
	/// </summary>
	void SendGoldRestTrain(GameObject obj, int Num)
	{
		Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.PracticeGoldPay, Rcv_4_30);
	}

	/// <summary>
	/// Builds successString from the stat differences, in the order INT, LED, POL, SEP, STR with
	/// effect kinds 2, 4, 3, 5, 1. EffectCallBack shows the result after a successful training.
	/// </summary>
	public void CheckProp(sProperty old_prop, sProperty new_prop)
	{
		successString = string.Empty;
		Prop(old_prop.INT, new_prop.INT, 2);
		Prop(old_prop.LED, new_prop.LED, 4);
		Prop(old_prop.POL, new_prop.POL, 3);
		Prop(old_prop.SEP, new_prop.SEP, 5);
		Prop(old_prop.STR, new_prop.STR, 1);
		// This drops the trailing separator. If no stat changed, successString stays empty.
		if (successString.Length > 0)
			successString = successString.Remove(successString.Length - 1);
	}
	/// <summary>
	/// The ushort operands are promoted to int, so b - a can be negative. For a = 50 and b = 47,
	/// the effect name is followed by "-3" in red; from 47 to 50 it is "+3" in green. Equal values
	/// add nothing.
	/// </summary>
	void Prop(ushort a, ushort b, byte kind, bool drawMrak = false)
	{
		string temp = string.Empty;
		temp += GFunction.ItemEffect(kind);
		if (b - a > 0)
		{
			temp += "+" + (b - a).ToString();
			successString += GText.ColorText(temp, GColor.Green);
			successString += "、";
		}
		if (b - a < 0)
		{
			temp += ((b - a)).ToString();
			successString += GText.ColorText(temp, GColor.FontRed);
			successString += "、";
		}
	}

	/// <summary>
	/// After a paid training succeeds, this refreshes the counts, plays the fire effect whose
	/// completion runs EffectCallBack, and reloads the timer.
	/// </summary>
	void Rcv_3_31(bool success, EUISell id)
	{
		if (success)
		{
			RefeshBtn();
			MonoSingleton<EffectSys>.Inst.Play(EShowParticle.fire, (ushort)EffectIdx.Idx_003_ChangeWarriorSkill_Fire, 0, false, transform, EffectCallBack);
			GetReciprocal();
		}
	}

	/// <summary>
	/// Recomputes all warrior stats before reading the new total battle power, so the power step
	/// compares oldPower from StartTrain with the post-training value.
	/// </summary>
	void EffectCallBack(EffectData data)
	{
		//訓練成功提示
		Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify_GoldChange, string.Format(GText.Get(21041), successString));
		MonoSingleton<EffectSys>.Inst.Play(EShowParticle.effect, (ushort)EffectIdx.Idx_000_TrainFinish, false, LeftWarImg.transform);
		//增加戰力
		Singleton<GPlayerData>.Inst.CountAllManTemp();

		newPower = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
		Singleton<ShowSys>.Inst.AddPowerStep(oldPower, newPower);
		Singleton<ShowSys>.Inst.Show();
	}
	
	/// <summary>
	/// 直接改為重整
	/// </summary>
	/// <param name="success">判斷是不是請求成功</param>
	/// <param name="id">讀取</param>
	public void Rcv_4_30(bool success, EUISell id)
	{
		if (success)
		{
			TopCostL.text = Singleton<GPlayerData>.Inst.Money.ToString();
			TopCostR.text = Singleton<GPlayerData>.Inst.GoldMoney.ToString();
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify_GoldChange, GText.Get(21541));
            RefeshBtn();
		}
        else
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify_GoldChange, GText.Get(21541));
        }
		// The timer state is reloaded whether or not the refresh succeeded.
		GetReciprocal();
    }

	/// <summary>
	/// Reply handler taking a result code; for any code, it reloads the timer state through
	/// GetReciprocal.
	/// </summary>
	public void Rcv_4_30(byte result)
	{
		GetReciprocal();
		switch (result)
		{
			case 1: //time
				break;
			case 2: //count
			case 3: //vip
			case 4: //max
				break;
		}
	}

	/// <summary>
	/// Ticks once per second under InvokeRepeating. Reaching 01:00:00 or 00:00:00 adds one free
	/// refresh and stops the ticking. timeUP blocks a second increment until GetReciprocal resets
	/// it.
	/// </summary>
	void StartTime()
	{
		remiad = remiad.AddSeconds(-1);
		// "mm:ss" drops the hour, so 01:30:00 displays as "30:00".
		TopRefeshTime.text = remiad.ToString("mm:ss");
		if (remiad.Second == 0 && remiad.Minute == 0)
		{
			if ((remiad.Hour == 1 || remiad.Hour == 0) && !timeUP)
			{
				RefeshCount++;
				CancelInvoke("StartTime");
				timeUP = true;
				if (RefeshCount == 2)
				{
					TopRefeshTime.text = "  --";
				}
				GetReciprocal();
			}
		}
	}

	/// <summary>
	/// Queries the refresh time counter and derives the state from the time since its stored
	/// moment. At 7197 s or more (three seconds short of two hours), or with no stored moment, both
	/// free refreshes are available and the countdown stops. Otherwise remiad becomes 2:00 minus
	/// the elapsed time. For example, 5400 s elapsed gives 00:30:00 and one free refresh (5400 ≥
	/// 3597), while 1800 s gives 01:30:00 and none.
	/// </summary>
	void GetReciprocal()
	{
		Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(PRACTICE_REST_TIME_ID, delegate (bool success, Dictionary<byte, sRoleTimeCountInfo> infoAy)
		{
			if (infoAy.ContainsKey(PRACTICE_REST_TIME_ID))
			{
				RoleTimer = infoAy[PRACTICE_REST_TIME_ID];
				DateTime dt = Singleton<GData>.Inst.ServerDateTime;
				timeT = GFunction.DelphiTimeToDateTime(RoleTimer.Now);
				// Fixed base date; only the hour, minute and second of remiad are used.
				remiad = new DateTime(1999, 01, 01, 00, 00, 00);
				leftTime = dt.Subtract(timeT);
				D.log("現在時間: " + dt.Hour + ":" + dt.Minute + ":" + dt.Second);
				D.log("上次時間: " + timeT.Hour + ":" + timeT.Minute + ":" + timeT.Second);
				D.log("相減時間: " + leftTime.Hours + ":" + leftTime.Minutes + ":" + leftTime.Seconds);
				timeUP = false;
				//兩個小時以外都不可加
				if (RoleTimer.Now == 0 || leftTime.TotalSeconds >= 7197)
				{
					D.log("目前免費次數滿");
					mBtnState = BtnState.free;
					RefeshCount = 2;
					TopRefeshTime.text = "  --";
					CancelInvoke("StartTime");
				}
				else
				{
					remiad = remiad.AddHours(2);
					remiad = remiad.Subtract(leftTime);
					if (leftTime.TotalSeconds >= 3597)
					{
						mBtnState = BtnState.free;
						RefeshCount = 1;
					}
					else
					{
						RefeshCount = 0;
					}
				}
				// Starts the countdown only if it is not already running, so repeated queries do
				// not stack tickers.
				if (RefeshCount != 2)
				{
					if (!IsInvoking("StartTime"))
						InvokeRepeating("StartTime", 0, 1);
				}
			}

			// With no free refresh, the item button is used while the bag holds item 6556;
			// otherwise the gold button is used, showing its queried price.
			if (RefeshCount == 0)
			{
				if (GFunction.GetBagItemTotalNum(6556) > 0)
				{
					mBtnState = BtnState.Item;
					mRestBtnText[1].text = GFunction.GetBagItemTotalNum(6556).ToString();
				}
				else
				{
					mBtnState = BtnState.Gold;
					GetConsumePrice(EUISell.BuyPracticeRefresh, mRestBtnText[2]);
				}
			}
			else
			{
				mRestBtnText[0].text = string.Format(GText.Get(21259), RefeshCount);
			}

			RefeshBtn();
		});
	}

	/// <summary>
	/// Shows only the refresh button matching mBtnState. It sets the training label to 0 of 0 until
	/// the count reply arrives, then writes the remaining of the maximum and stores TrainCount and
	/// the remaining count in WarriorSys. The dot is set when trainings remain.
	/// </summary>
	void RefeshBtn()
	{
		mRestBtn[0].SetActive(false);
		mRestBtn[1].SetActive(false);
		mRestBtn[2].SetActive(false);
		switch (mBtnState)
		{
			case BtnState.free:
				mRestBtn[0].SetActive(true);
				break;
			case BtnState.Item:
				mRestBtn[1].SetActive(true);
				break;
			case BtnState.Gold:
				mRestBtn[2].SetActive(true);
				break;
		}

		mTrainBtn.transform.FindChild("L01").GetComponent<Text>().text = string.Format(GText.Get(21040), 0, 0);
		//刷新數量
		Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(PRACTICE_TRAIN_NUM_ID, delegate (bool success, Dictionary<byte, sRoleCountInfo> infoAy)
		{
			if (infoAy.ContainsKey(PRACTICE_TRAIN_NUM_ID))
			{
				sRoleCountInfo UseNum = infoAy[PRACTICE_TRAIN_NUM_ID];
				TrainCount = UseNum.Now;
				mTrainBtn.transform.FindChild("L01").GetComponent<Text>().text = string.Format(GText.Get(21040), UseNum.Max - UseNum.Now, UseNum.Max);
				Singleton<WarriorSys>.Inst.GetWarriorPacticeNum = (byte)(UseNum.Max - UseNum.Now);
				OnDot = TrainCount < UseNum.Max;
				mDot.SetActive(OnDot);
			}
		});
	}

	/// <summary>
	/// Queries the next price for idx, and for BuyPractice also stores it in CoinPay. With a text
	/// target, the price is written there. Without one, the gold-training counter is read: if paid
	/// trainings remain, a box shows the price and the remaining of the maximum and calls
	/// SendGoldRestTrain on confirm; otherwise a notice appears.
	/// </summary>
	public void GetConsumePrice(EUISell idx, Text text = null)
	{
		Singleton<UIConsumeSys>.Inst.Send_UIQuery(idx, delegate (bool success, EUISell[] id)
		{
			if (success)
			{
				uint CountGoldMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(idx);
				if (idx == EUISell.BuyPractice)
					CoinPay = CountGoldMoney;

				if (text != null)
				{
					text.text = CountGoldMoney.ToString();
				}
				else
				{
					Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(PRACTICE_GOLD_RESTNUM, delegate (bool sus, Dictionary<byte, sRoleCountInfo> infoAy)
					{
						if (infoAy.ContainsKey(PRACTICE_GOLD_RESTNUM))
						{
							sRoleCountInfo UseNum = infoAy[PRACTICE_GOLD_RESTNUM];
							
							GoldPay = CountGoldMoney;
							if (UseNum.Now != UseNum.Max)
							{
								Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(21046), string.Format(GText.Get(21047), GoldPay, UseNum.Max - UseNum.Now, UseNum.Max), null, 0, null, 0, GText.Get(20002), SendGoldRestTrain, 0, GText.Get(20005));
							}
							else
							{
								Singleton<GMessage>.Inst.ShowMessage(EMessageType.Notify_GoldChange, GText.Get(21046));
							}
						}
					});
				}
			}
		});
	}

	/// <summary>
	/// Turning on makes the value texts transparent and the arrows opaque, then starts the fade
	/// loop every 3 s. Turning off kills the tweens and calls CancelInvoke with no arguments, which
	/// stops every Invoke on this behaviour, the StartTime countdown included.
	/// </summary>
	void toggleRightObj(bool on)
	{
		//當面板打開時執行
		if (on)
		{
			noSelectText.enabled = false;
			RightObj.SetActive(true);
			for (byte i = 0; i < 3; i++)
			{
				RightValue[i].color = new Color(RightValue[i].color.r, RightValue[i].color.g, RightValue[i].color.b, 0);
				RightArrow[i].color = new Color(RightArrow[i].color.r, RightArrow[i].color.g, RightArrow[i].color.b, 1);
			}
			InvokeRepeating("addTweenImg", 0, 3f);
		}
		else
		{
			noSelectText.enabled = true;
			RightObj.SetActive(false);
			for (byte i = 0; i < 3; i++)
			{
				RightArrow[i].DOKill();
				RightValue[i].DOKill();
			}
			CancelInvoke();
		}
	}

	/// <summary>
	/// Flips each row's visibility: visible elements fade out and hidden ones fade in over 1 s
	/// after a 1 s delay. Because toggleRightObj starts with arrows visible and values hidden,
	/// arrows and values alternate every 3-second cycle.
	/// </summary>
	void addTweenImg()
	{
		for (byte i = 0; i < 3; i++)
		{
			if (RightArrow[i].color.a != 0)
			{
				tween = RightArrow[i].DOFade(0f, 1f).SetDelay(1f);
			}
			else
			{
				tween = RightArrow[i].DOFade(1f, 1f).SetDelay(1f);
			}
			if (RightValue[i].color.a != 0)
			{
				tween = RightValue[i].DOFade(0f, 1f).SetDelay(1f);
			}
			else
			{
				tween2 = RightValue[i].DOFade(1f, 1f).SetDelay(1f);
			}
		}
	}

	/// <summary>
	/// Returns the first value coloured red when it is at least the second and green when it is
	/// lower, plus the second value as plain text.
	/// </summary>
	string[] CkeckString(int a, int b)
	{
		string[] tempStr = new string[2];
		Color ColorKind = a >= b ? GColor.FontRed : GColor.Green;
		tempStr[0] = GText.ColorText(a.ToString(), ColorKind);
		tempStr[1] = b.ToString();
		return tempStr;
	}

	/// <summary>
	/// Sends message 4,31 to the server; Init calls it before drawing.
	/// </summary>
	void GetWarriorSys()
	{
		GSocket.SendMsg(4, 31, true);
    }

    /// <summary>
    /// Called from a list cell. It switches the shown warrior and redraws the list, so the new
    /// warrior's cell becomes non-interactable.
    /// </summary>
    void ClickBtn(int idx)
    {
        mNowManIdx = idx;
        SetLeftWarriorBlock();
        mScrollSys.RefreshData();
    }

    /// <summary>
    /// Builds an appearance from the warrior's skeleton and first evolution module, then waits for
    /// RenderTextureManager to place the model at render slot pos under trans.
    /// </summary>
    IEnumerator ShowModel(ushort manIdx, Transform trans, byte pos)
    {
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(manIdx);
        Appearance apperance = new Appearance(0, war.Skeleton, Singleton<GData>.Inst.GetSimpleAppearanceData(war.EvoModule[0]));
        
        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(pos, trans, apperance,null,true));
    }

	/// <summary>
	/// For each slot, hides the model of an empty slot. A model is loaded only when the slot's ID
	/// differs from OldTrainingID, under the child "Model_Position0" to "Model_Position2" of
	/// "G_mid".
	/// </summary>
	void RefeshModel()
	{
		for (byte i = 0; i < 3; i++)
		{
			if (TrainingID[i] == 0)
			{
				RenderTextureManager.HideModel(i);
			}
			else
			{
				//檢查模組id是否更動過，有才需要重新取得
				if (TrainingID[i] != OldTrainingID[i])
				{
					OldTrainingID[i] = TrainingID[i];
					Transform tran = transform.FindChild("G_mid").FindChild("Model_Position" + Mathf.RoundToInt(i));
					CoroutineMgr.StartCoroutineEx(ShowModel(Singleton<GData>.Inst.GetTrainingData(TrainingID[i]).WarType, tran, i));
				}
			}
		}
	}
	
	
	/// <summary>
	/// Stops the countdown and fade loop, closes the right panel, returns to the main UI, hides all
	/// rendered models and updates the training overview dot.
	/// </summary>
	public void Close_UI()
	{
		CancelInvoke();
		toggleRightObj(false);
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        RenderTextureManager.HideAll();
		Singleton<TrainOverviewSys>.Inst.SetDotFlag(21033, Singleton<TrainOverviewSys>.Inst.GetTrainDot(21033));
	}
	
	/// <summary>
	/// Performs the same cleanup as Close_UI but returns to the previous page.
	/// </summary>
	public void Last_UI()
	{
		CancelInvoke();
		toggleRightObj(false);
        MonoSingleton<UGUIManager>.Inst.LastPage();
        RenderTextureManager.HideAll();
		Singleton<TrainOverviewSys>.Inst.SetDotFlag(21033, Singleton<TrainOverviewSys>.Inst.GetTrainDot(21033));
	}
    
    /// <summary>
    /// 打開商城界面
    /// </summary>
    /// <param name="Obj"></param>
    /// <param name="Num"></param>
    void OpenPurchaseEvent(GameObject Obj, int Num)
    {
        // Opens page 78; the arguments are not used.
        MonoSingleton<UGUIManager>.Inst.NextPage((byte)78);
    }

	/// <summary>
	/// Resource name under which this UI is loaded.
	/// </summary>
	public override string ResName { get { return "UI025"; } }
}
