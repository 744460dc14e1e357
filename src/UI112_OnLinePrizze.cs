/*
 * Drives an online-time reward panel with three parts: a row of draw-result icons, a set of reward
 * boards that flip to reveal a result, and a special activity section that shows either an item or
 * a rendered warrior model. OnLoadComplete runs first and only wires buttons, creates looping
 * effects and caches child components. OnShow(true) stores the OnLinePrizzeSys singleton, starts
 * the model coroutines and calls RefreshUIView, which redraws every part from that system's data.
 * Update, the click handlers and the refresh methods all read the stored system reference. Board
 * visuals depend on each board's previous state, so a result flips only when it follows CanGet.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI112_OnLinePrizze : BaseUGUI, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IPointerClickHandler
{
	/// <summary>
	/// Groups the objects of one reward board. Fields hold references, so a copy of the struct
	/// still controls the same scene objects.
	/// </summary>
	[System.Serializable]
	private struct sRewardBoard
	{
		public GameObject Self;

		public GameObject RewardInfo;

		public GameObject GetNon;

		public GameObject GetBonus;

		/// <summary>
		/// VisibleCountDown toggles the first four entries, so each board needs at least four.
		/// </summary>
		public GameObject[] TimeObj;

		public Button Btn;

		public Text Title;

		public Text Time;

		public RawImage BoardImg;

		public Animator CardAni;

		/// <summary>
		/// Only entry 0 is filled and wired by this panel.
		/// </summary>
		public sItemIcon[] PrizeIconAy;

		public EffectData ShowEffect;
	}

	[SerializeField]
	private sItemIcon[] mRewardIcon;

	public Text RewardText;

	/// <summary>
	/// Indexed in step with ArrowRewardAy by loops bounded by ArrowRewardAy.Length, so it must be
	/// at least as long; index 5 is also used directly.
	/// </summary>
	public Image[] MarkReward;

	public Image[] ArrowRewardAy;

	[SerializeField]
	private List<sRewardBoard> mRewardBoard = new List<sRewardBoard>();

	public Text SpecialTime;

	public Text SpecialConditionTitle;

	public Text SpecialConditionText;

	public Text SpecialCondition1;

	public Text SpecialCondition2;

	public GameObject ReachedBtn1;

	public GameObject ReachedBtn2;

	public GameObject ModelView;

	public Text ModelName;

	public GameObject ItemView;

	private GameObject TargetItemObj;

	public Text SpecialText;

	public GameObject SpecialReceive;

	private Text SpecialReceiveText;

	/// <summary>
	/// Child paths under ItemView, resolved in this order into ItemFrame, ItemImg, ItemWatch,
	/// ItemText and ItemNum.
	/// </summary>
	private string[] componentName = new string[5]
	{
		"Item_Obj/Item_Frame",
		"Item_Obj/Item_Img",
		"Item_Obj/Item_Watch",
		"Item_Obj/Item_Text",
		"Item_Obj/Item_Num"
	};

	private Text ModelTalkInfo;

	private Image ItemFrame;

	private Image ItemImg;

	private Image ItemWatch;

	private Text ItemText;

	private Text ItemNum;

	/// <summary>
	/// Text IDs written one by one into UI_Text_List by RefreshUIView, so the list needs at least
	/// as many entries; the ninth and tenth share an ID.
	/// </summary>
	private uint[] UI_TEXT = new uint[11]
	{
		220017u,
		220027u,
		220028u,
		220029u,
		220030u,
		220031u,
		220032u,
		220033u,
		220034u,
		220034u,
		220035u
	};

	public List<Text> UI_Text_List = new List<Text>(11);

	/// <summary>
	/// OnShow loads the same texture into the first 11 entries, so the list needs at least 11.
	/// </summary>
	public List<RawImage> R_ImageList = new List<RawImage>();

	[SerializeField]
	private Transform Special_Transform;

	private EffectData Special_Effect;

	private EffectData Warrior_Effect;

	/// <summary>
	/// Duration of each half of the board flip; a full flip takes two of these, 0.6 in total.
	/// </summary>
	private float turnSpeed = 0.3f;

	[SerializeField]
	private GameObject Page1;

	[SerializeField]
	private GameObject Page2;

	private OnLinePrizzeSys _onLinePrizzeSys;

	/// <summary>
	/// hour, min and sec are scratch values filled by ShowCulumutiveTime.
	/// </summary>
	private uint hour;

	private uint min;

	private uint sec;

	private CharacterController characterController;

	private Animator ModelAnimator;

	private Appearance wap;

	private Animator WarriorAnimator;

	private sSimpleAppearanceData sSimpleAp;

	public override string ResName => name;

	protected override void OnLoadComplete()
	{
		// Effects are created looping and hidden at once, so later code only toggles them with
		// Play and Hide.
		Special_Effect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 31, loop: true, Special_Transform);
		Special_Effect.Hide();
		Warrior_Effect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 52, loop: true, Page2.transform);
		Warrior_Effect.Hide();
		transform.FindChild("P01/B01").GetComponent<Button>().onClick.AddListener(delegate
		{
			CloseSpecialUI();
			Page1.SetActive(value: false);
		});
		transform.FindChild("P02/B01").GetComponent<Button>().onClick.AddListener(CloseSpecialUI);
		transform.FindChild("B01").GetComponent<Button>().onClick.AddListener(CloseUI);
		Page1.SetActive(value: false);
		Page2.SetActive(value: false);
		ModelTalkInfo = transform.FindChild("L01").GetComponent<Text>();
		// Slots 6 and 7 each have two buttons, the icon button and a child Item_Watch button, and
		// both get the same handler. Clearing the listeners first leaves only the handler added
		// here.
		Button button = mRewardIcon[6].Self.transform.FindChild("Item_Watch").GetComponent<Button>();
		Button button2 = mRewardIcon[7].Self.transform.FindChild("Item_Watch").GetComponent<Button>();
		mRewardIcon[6].Button.onClick.RemoveAllListeners();
		mRewardIcon[6].Button.onClick.AddListener(delegate
		{
			transform.FindChild("P01").gameObject.SetActive(value: true);
			Special_Effect.Hide();
		});
		mRewardIcon[7].Button.onClick.RemoveAllListeners();
		mRewardIcon[7].Button.onClick.AddListener(delegate
		{
			Page2.SetActive(value: true);
			Warrior_Effect.Play();
			PlayWarriorAni();
			Special_Effect.Hide();
		});
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate
		{
			transform.FindChild("P01").gameObject.SetActive(value: true);
			Special_Effect.Hide();
		});
		button2.onClick.RemoveAllListeners();
		button2.onClick.AddListener(delegate
		{
			Page2.SetActive(value: true);
			Warrior_Effect.Play();
			PlayWarriorAni();
			Special_Effect.Hide();
		});
		// Initial marker state: every arrow shown and every mark hidden until RefreshUIView
		// applies the real data.
		for (int i = 0; i < ArrowRewardAy.Length; i++)
		{
			MarkReward[i].gameObject.SetActive(value: false);
			ArrowRewardAy[i].gameObject.SetActive(value: true);
		}
		ItemFrame = ItemView.transform.FindChild(componentName[0]).GetComponent<Image>();
		ItemImg = ItemView.transform.FindChild(componentName[1]).GetComponent<Image>();
		ItemWatch = ItemView.transform.FindChild(componentName[2]).GetComponent<Image>();
		ItemText = ItemView.transform.FindChild(componentName[3]).GetComponent<Text>();
		ItemNum = ItemView.transform.FindChild(componentName[4]).GetComponent<Text>();
		ItemWatch.gameObject.SetActive(value: false);
		// Adds a Button at runtime so tapping the special item shows the hint for the special item
		// ID.
		ItemView.gameObject.transform.FindChild("Item_Obj").gameObject.AddComponent<Button>().onClick.AddListener(delegate
		{
			GFunction.ItemHint(_onLinePrizzeSys.SpecialActionData.ItemID);
		});
		SpecialReceiveText = SpecialReceive.transform.FindChild("Text").GetComponent<Text>();
		SpecialReceive.GetComponent<Button>().onClick.AddListener(delegate
		{
			_onLinePrizzeSys.SendSpecialReceive();
		});
		// Each board's prize name gets a fixed text color and its own looping effect on the board
		// image.
		for (int j = 0; j < mRewardBoard.Count; j++)
		{
			mRewardBoard[j].PrizeIconAy[0].Name.color = new Color(0.2509804f, 0.1254902f, 0.03921569f);
			// List indexers return struct copies, so the effect is set on a copy and then written
			// back; otherwise the stored board would not change.
			sRewardBoard value = mRewardBoard[j];
			value.ShowEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 50, loop: true, mRewardBoard[j].BoardImg.transform);
			mRewardBoard[j] = value;
		}
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			_onLinePrizzeSys = Singleton<OnLinePrizzeSys>.Inst;
			if (_onLinePrizzeSys.IsDebugMode)
			{
				D.log(" ================= UI112 isShow = " + isShow + " thisGameObject Name =  " + name);
			}
			// The warrior model is only built when the special reward is a role.
			CoroutineMgr.StartCoroutineEx(CreateModel());
			if (_onLinePrizzeSys.SpecialActionData.IsRole)
			{
				CoroutineMgr.StartCoroutineEx(CreateWarriorModel());
			}
			RefreshUIView();
			for (int i = 0; i < 11; i++)
			{
				TextureManager.Load("T_017", R_ImageList[i]);
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole panel from OnLinePrizzeSys. It is public so it can run again when the
	/// data changes.
	/// </summary>
	public void RefreshUIView()
	{
		for (int i = 0; i < UI_TEXT.Length; i++)
		{
			UI_Text_List[i].text = GText.Get(UI_TEXT[i]);
		}
		// After the five-card draw, slot 6 shows the turn-card result; before it, slot 6 shows the
		// placeholder from ClearRewardImg.
		if (_onLinePrizzeSys.IsFiveCardDrawFinish)
		{
			ItemIconManager.ProcessReward(ref mRewardIcon[6], _onLinePrizzeSys.TurnCardResultData.RewardInfo);
			mRewardIcon[6].Num.gameObject.SetActive(value: true);
		}
		else
		{
			ClearRewardImg(ref mRewardIcon[6]);
		}
		ShowSpecialActView();
		if (ModelAnimator != null)
		{
			GFunction.PlayAnimator(ModelAnimator, _onLinePrizzeSys.ModelAniType);
		}
		ModelTalkInfo.text = _onLinePrizzeSys.TalkInfo;
		for (int j = 0; j < Singleton<OnLinePrizzeSys>.Inst.DrawCardCount; j++)
		{
			ItemIconManager.ProcessReward(ref mRewardIcon[j], _onLinePrizzeSys.RewardDrawResultData[j].RewardInfo);
			SetIconBtnClick(ref mRewardIcon[j].Button, _onLinePrizzeSys.RewardDrawResultData[j]);
		}
		// Every arrow and mark is hidden first. After the draw finishes, every mark is shown and
		// the one at DrawGetCount-1 is swapped for an arrow. For example, a count of 3 shows arrow
		// 2. A count of 0 uses index 5, and a count above the array length leaves every mark shown
		// with no arrow.
		for (int k = 0; k < ArrowRewardAy.Length; k++)
		{
			ArrowRewardAy[k].gameObject.SetActive(value: false);
			MarkReward[k].gameObject.SetActive(value: false);
		}
		if (_onLinePrizzeSys.IsFiveCardDrawFinish)
		{
			for (int l = 0; l < ArrowRewardAy.Length; l++)
			{
				MarkReward[l].gameObject.SetActive(value: true);
			}
			if (_onLinePrizzeSys.DrawGetCount > 0 && _onLinePrizzeSys.DrawGetCount <= ArrowRewardAy.Length)
			{
				ArrowRewardAy[_onLinePrizzeSys.DrawGetCount - 1].gameObject.SetActive(value: true);
				MarkReward[_onLinePrizzeSys.DrawGetCount - 1].gameObject.SetActive(value: false);
			}
			else if (_onLinePrizzeSys.DrawGetCount == 0 && _onLinePrizzeSys.DrawGetCount <= ArrowRewardAy.Length)
			{
				ArrowRewardAy[5].gameObject.SetActive(value: true);
				MarkReward[5].gameObject.SetActive(value: false);
			}
		}
		ShowRewardBoardView(_onLinePrizzeSys.RewardBoardData);
	}

	/// <summary>
	/// Polls the online-time check once per frame.
	/// </summary>
	private void Update()
	{
		_onLinePrizzeSys.CheckOnlineTime();
	}

	/// <summary>
	/// onLineRewardData must have at least as many entries as mRewardBoard.
	/// </summary>
	private void ShowRewardBoardView(OnLineRewardData[] onLineRewardData)
	{
		for (int i = 0; i < mRewardBoard.Count; i++)
		{
			ItemIconManager.ProcessReward(ref mRewardBoard[i].PrizeIconAy[0], onLineRewardData[i].RewardInfo);
			TextureManager.Load("T_017", mRewardBoard[i].BoardImg);
			SetIconBtnClick(ref mRewardBoard[i].PrizeIconAy[0].Button, onLineRewardData[i]);
			SetReceiveBtnClick(mRewardBoard[i].Btn, onLineRewardData[i]);
			mRewardBoard[i].Title.text = onLineRewardData[i].TargetTimeStr;
			// LastTime is formatted as two-digit quotient and remainder of 60; for example 125
			// gives "02:05".
			mRewardBoard[i].Time.text = $"{onLineRewardData[i].LastTime / 60:00}:{onLineRewardData[i].LastTime % 60:00}";
			BoardStateCnange(mRewardBoard[i], onLineRewardData[i]);
			// Hidden after the state is applied. The flip's completion callback runs later and can
			// still play it.
			if (mRewardBoard[i].ShowEffect != null)
			{
				mRewardBoard[i].ShowEffect.Hide();
			}
		}
	}

	/// <summary>
	/// Each state first blanks the board through HideBoardObj and then shows its own objects. A
	/// result state whose recorded PreBoardState is CanGet is revealed with the flip animation
	/// instead of being shown directly. The current state is then stored in PreBoardState for the
	/// next comparison.
	/// </summary>
	private void BoardStateCnange(sRewardBoard rewardBoard, OnLineRewardData Data)
	{
		switch (Data.BoardState)
		{
		case OnLineRewardData.RewardBoardState.WaitCountDown:
			HideBoardObj(rewardBoard);
			rewardBoard.RewardInfo.SetActive(value: true);
			VisibleCountDown(Data.IsNeedShowCountDown, rewardBoard.TimeObj);
			break;
		case OnLineRewardData.RewardBoardState.CanGet:
			HideBoardObj(rewardBoard);
			rewardBoard.RewardInfo.SetActive(value: true);
			rewardBoard.Btn.gameObject.SetActive(value: true);
			break;
		case OnLineRewardData.RewardBoardState.GetReward:
			if (Data.PreBoardState == OnLineRewardData.RewardBoardState.CanGet)
			{
				ShowDrawCardResultEffect(isGet: true, rewardBoard);
				break;
			}
			HideBoardObj(rewardBoard);
			rewardBoard.GetBonus.SetActive(value: true);
			if (rewardBoard.ShowEffect != null)
			{
				rewardBoard.ShowEffect.Play();
			}
			break;
		case OnLineRewardData.RewardBoardState.GetNon:
			if (Data.PreBoardState == OnLineRewardData.RewardBoardState.CanGet)
			{
				ShowDrawCardResultEffect(isGet: false, rewardBoard);
				break;
			}
			HideBoardObj(rewardBoard);
			rewardBoard.GetNon.SetActive(value: true);
			break;
		}
		Data.PreBoardState = Data.BoardState;
	}

	/// <summary>
	/// Resets a board to blank: the button, the info and both result objects are hidden, the card
	/// animator is stopped and the effect is hidden.
	/// </summary>
	private void HideBoardObj(sRewardBoard rewardBoard)
	{
		rewardBoard.Btn.gameObject.SetActive(value: false);
		rewardBoard.RewardInfo.SetActive(value: false);
		rewardBoard.GetNon.SetActive(value: false);
		rewardBoard.GetBonus.SetActive(value: false);
		rewardBoard.CardAni.enabled = false;
		if (rewardBoard.ShowEffect != null)
		{
			rewardBoard.ShowEffect.Hide();
		}
	}

	private void VisibleCountDown(bool isVisible, GameObject[] obj)
	{
		for (int i = 0; i < 4; i++)
		{
			obj[i].SetActive(isVisible);
		}
	}

	/// <summary>
	/// Placeholder look: colour-level 4 frame, the "bk118" sprite and no count.
	/// </summary>
	private void ClearRewardImg(ref sItemIcon ItemIcon)
	{
		ItemIcon.ColorLv.sprite = GFunction.GetColorLvIcon(4);
		ItemIcon.Icon.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk118");
		ItemIcon.Num.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Replacing the listeners keeps repeated refreshes from stacking handlers. The closure
	/// captures Data, so the hint uses that reward's ItemID.
	/// </summary>
	private void SetIconBtnClick(ref Button Btn, OnLineRewardData Data)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			GFunction.ItemHint(Data.ItemID);
		});
	}

	/// <summary>
	/// The claim button sends a draw request for this board's CardIndex.
	/// </summary>
	private void SetReceiveBtnClick(Button Btn, OnLineRewardData Data)
	{
		Btn.onClick.RemoveAllListeners();
		Btn.onClick.AddListener(delegate
		{
			_onLinePrizzeSys.SendDrawCard(Data.CardIndex);
		});
	}

	/// <summary>
	/// Rotates the board on Y from 0 to 90 degrees, where it is edge-on. OnStart resets the
	/// rotation so the turn always starts flat. At 90 degrees the content is swapped, with sound
	/// 1019 for a win and 1016 for nothing, and the board rotates back to 0. After the second turn
	/// the effect is hidden.
	/// </summary>
	private void ShowDrawCardResultEffect(bool isGet, sRewardBoard rewardBoard)
	{
		rewardBoard.Self.transform.DORotate(Vector3.up * 90f, turnSpeed).OnStart(delegate
		{
			rewardBoard.Self.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}).OnComplete(delegate
		{
			HideBoardObj(rewardBoard);
			if (isGet)
			{
				rewardBoard.GetBonus.SetActive(value: true);
				rewardBoard.CardAni.enabled = true;
				if (rewardBoard.ShowEffect != null)
				{
					rewardBoard.ShowEffect.Play();
				}
				MonoSingleton<MultimediaSys>.Inst.PlayAudio(1019, MultimediaSys.PlayMode.PlayOneShot);
			}
			else
			{
				rewardBoard.GetNon.SetActive(value: true);
				MonoSingleton<MultimediaSys>.Inst.PlayAudio(1016, MultimediaSys.PlayMode.PlayOneShot);
			}
			rewardBoard.Self.transform.DORotate(Vector3.zero, turnSpeed).OnComplete(delegate
			{
				rewardBoard.ShowEffect.Hide();
			});
		});
	}

	/// <summary>
	/// With the special activity closed, only the text and slot 7 are hidden and the method
	/// returns.
	/// </summary>
	public void ShowSpecialActView()
	{
		SpecialText.gameObject.SetActive(_onLinePrizzeSys.SpecialActionData.IsSpecialOpen);
		mRewardIcon[7].Self.SetActive(_onLinePrizzeSys.SpecialActionData.IsSpecialOpen);
		if (!_onLinePrizzeSys.SpecialActionData.IsSpecialOpen)
		{
			return;
		}
		ItemIconManager.ProcessReward(ref mRewardIcon[7], _onLinePrizzeSys.SpecialActionData.RewardInfo);
		mRewardIcon[7].Num.gameObject.SetActive(!_onLinePrizzeSys.SpecialActionData.IsRole);
		// The text for ValueAy[2] is split: the first five characters become the title and the
		// rest becomes the condition. Substring throws if that text has fewer than five
		// characters.
		SpecialConditionTitle.text = GText.Get(_onLinePrizzeSys.SpecialActionData.ActData.ValueAy[2]).Substring(0, 5);
		SpecialTime.text = Singleton<OnLinePrizzeSys>.Inst.GetSpecialTime(GText.Get(_onLinePrizzeSys.SpecialActionData.ActData.ValueAy[1]));
		string text = GText.Get(_onLinePrizzeSys.SpecialActionData.ActData.ValueAy[2]).Substring(5);
		SpecialConditionText.text = text;
		// ValueAy[3] is the required day count. The shown day count is capped at it; for example,
		// with 7 required, 9 days shows 7 and 4 days shows 4.
		if (_onLinePrizzeSys.SpecialActionData.CumulativeDay > (ushort)_onLinePrizzeSys.SpecialActionData.ActData.ValueAy[3])
		{
			SpecialCondition1.text = _onLinePrizzeSys.SpecialActionData.ActData.ValueAy[3].ToString();
		}
		else
		{
			SpecialCondition1.text = _onLinePrizzeSys.SpecialActionData.CumulativeDay.ToString();
		}
		ShowCulumutiveTime();
		ReachedBtn1.SetActive(_onLinePrizzeSys.SpecialActionData.CumulativeDay >= (ushort)_onLinePrizzeSys.SpecialActionData.ActData.ValueAy[3]);
		ReachedBtn2.SetActive(_onLinePrizzeSys.SpecialActionData.CumulativeTime >= _onLinePrizzeSys.SpecialActionData.maxTime);
		// IsSpecialOpen is already true past the early return, so IsRole alone chooses between the
		// model view and the item view.
		if (_onLinePrizzeSys.SpecialActionData.IsRole && _onLinePrizzeSys.SpecialActionData.IsSpecialOpen)
		{
			ItemView.SetActive(value: false);
			ModelView.SetActive(value: true);
			ModelName.text = GText.Get(_onLinePrizzeSys.SpecialActionData.GetWarriorName);
			ModelName.color = GColor.GetColorLv(_onLinePrizzeSys.SpecialActionData.SignInItem.ColorLv);
		}
		else
		{
			ItemView.SetActive(value: true);
			ModelView.SetActive(value: false);
			ItemFrame.sprite = GFunction.GetColorLvIcon(_onLinePrizzeSys.SpecialActionData.SignInItem.ColorLv);
			ItemImg.sprite = GFunction.GetItemIcon(_onLinePrizzeSys.SpecialActionData.SignInItem.ID);
			ItemText.text = GText.Get(_onLinePrizzeSys.SpecialActionData.SignInItem.Name);
			ItemText.color = GColor.GetColorLv(_onLinePrizzeSys.SpecialActionData.SignInItem.ColorLv);
			ItemNum.text = _onLinePrizzeSys.SpecialActionData.Amount;
		}
		// The effect for CanReceive plays only while neither P01 nor P02 is open.
		switch (_onLinePrizzeSys.SpecialReceiveState)
		{
		case OnLinePrizzeSys.SpecialState.NotReceive:
			SpecialReceive.SetActive(value: false);
			Special_Effect.Hide();
			break;
		case OnLinePrizzeSys.SpecialState.CanReceive:
			SpecialReceive.SetActive(value: true);
			SpecialReceive.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
			SpecialReceive.GetComponent<Button>().enabled = true;
			SpecialReceiveText.text = GText.Get(20006u);
			if (!base.gameObject.transform.FindChild("P02").gameObject.activeSelf && !base.gameObject.transform.FindChild("P01").gameObject.activeSelf)
			{
				Special_Effect.Play();
			}
			break;
		case OnLinePrizzeSys.SpecialState.IsReceived:
			SpecialReceive.SetActive(value: true);
			SpecialReceive.GetComponent<Image>().sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but04");
			SpecialReceive.GetComponent<Button>().enabled = false;
			SpecialReceiveText.text = GText.Get(220036u);
			SpecialReceiveText.color = GColor.Game_Color_94;
			SpecialReceiveText.GetComponent<Outline>().effectColor = GColor.Game_Color_3;
			Special_Effect.Hide();
			break;
		}
	}

	/// <summary>
	/// Splits CumulativeTime in seconds; for example 3725 gives "01 : 02 : 05".
	/// </summary>
	public void ShowCulumutiveTime()
	{
		hour = _onLinePrizzeSys.SpecialActionData.CumulativeTime / 3600;
		min = _onLinePrizzeSys.SpecialActionData.CumulativeTime / 60 % 60;
		sec = _onLinePrizzeSys.SpecialActionData.CumulativeTime % 60;
		SpecialCondition2.text = $"{hour:00} : {min:00} : {sec:00}";
	}

	/// <summary>
	/// Renders a fixed appearance into render slot 0 under Mask/T02 and calls CreateModelFinish
	/// when loaded.
	/// </summary>
	private IEnumerator CreateModel()
	{
		Appearance ap = new Appearance(0u, 50001, Singleton<GData>.Inst.GetSimpleAppearanceData(11003));
		yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0, transform.FindChild("Mask/T02"), ap, CreateModelFinish));
	}

	/// <summary>
	/// Places the loaded model and hides the parent RawImage if there is one. It stores the
	/// animator so RefreshUIView and clicks can play it; ModelAnimator stays null until this runs.
	/// </summary>
	private void CreateModelFinish(int i, GameObject obj)
	{
		obj.transform.localScale = Vector3.one * 140f;
		obj.transform.localPosition = new Vector3(-28f, -50f, -50f);
		obj.transform.localRotation = Quaternion.Euler(Vector3.up * 180f);
		RawImage component = obj.transform.parent.GetComponent<RawImage>();
		if ((bool)component)
		{
			component.enabled = false;
		}
		ModelController component2 = obj.GetComponent<ModelController>();
		if (component2 != null)
		{
			ModelAnimator = component2.animator;
			GFunction.PlayAnimator(ModelAnimator, _onLinePrizzeSys.ModelAniType);
		}
	}

	/// <summary>
	/// Entries 0 and 1 of GetRoleModelInfo supply the Appearance arguments. The model uses render
	/// slot 3, which PlayWarriorAni also targets.
	/// </summary>
	private IEnumerator CreateWarriorModel()
	{
		sSimpleAp = Singleton<GData>.Inst.GetSimpleAppearanceData(_onLinePrizzeSys.SpecialActionData.GetRoleModelInfo[1]);
		wap = new Appearance(0u, _onLinePrizzeSys.SpecialActionData.GetRoleModelInfo[0], sSimpleAp);
		yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(3, ModelView.transform.FindChild("T_Model"), wap, LoadEnd));
	}

	private void LoadEnd(int i, GameObject obj)
	{
		obj.transform.localPosition = new Vector3(0f, -135f, -100f);
		obj.transform.localScale = Vector3.one * 90f;
		obj.transform.localRotation = Quaternion.Euler(Vector3.up * 180f);
		RawImage component = obj.transform.parent.GetComponent<RawImage>();
		if ((bool)component)
		{
			component.enabled = false;
		}
		ModelController component2 = obj.GetComponent<ModelController>();
	}

	/// <summary>
	/// Hides every current child of root, then reparents target at root's local origin. Reparenting
	/// happens after the loop, so target keeps its own active state.
	/// </summary>
	private void SetVisibleObjectToChild(GameObject root, GameObject target)
	{
		foreach (Transform item in root.transform)
		{
			item.gameObject.SetActive(value: false);
		}
		target.transform.parent = root.transform;
		target.transform.localPosition = Vector3.zero;
	}

	private void CloseUI()
	{
		MonoSingleton<UGUIManager>.Inst.LastPage();
	}

	/// <summary>
	/// The special effect resumes only when the reward can be received.
	/// </summary>
	private void CloseSpecialUI()
	{
		Page2.SetActive(value: false);
		Warrior_Effect.Hide();
		if (_onLinePrizzeSys.SpecialReceiveState == OnLinePrizzeSys.SpecialState.CanReceive)
		{
			Special_Effect.Play();
		}
		else
		{
			Special_Effect.Hide();
		}
	}

	/// <summary>
	/// Shows the Minutes and Seconds parts of the remaining TimeSpan; whole hours are not included,
	/// so 1 h 5 min shows "05:".
	/// </summary>
	public void UpdateGetRewardCountDown(byte cardIndex)
	{
		mRewardBoard[cardIndex].Time.text = $"{(_onLinePrizzeSys.RewardBoardData[cardIndex].GetRewardTime - Singleton<GData>.Inst.ServerDateTime).Minutes:00}:{(_onLinePrizzeSys.RewardBoardData[cardIndex].GetRewardTime - Singleton<GData>.Inst.ServerDateTime).Seconds:00}";
	}

	/// <summary>
	/// Reacts only when the pressed object is named "Mask". Before the draw finishes it plays
	/// Victory; after, it plays the system's animation type.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		GameObject rawPointerPress = eventData.rawPointerPress;
		if (rawPointerPress.name == "Mask")
		{
			if (_onLinePrizzeSys.IsFiveCardDrawFinish)
			{
				GFunction.PlayAnimator(ModelAnimator, _onLinePrizzeSys.ModelAniType);
			}
			else
			{
				GFunction.PlayAnimator(ModelAnimator, EPlayAniType.Victory);
			}
		}
	}

	/// <summary>
	/// Uses sSimpleAp, which CreateWarriorModel sets, for the random voice line, and plays Victory
	/// on render slot 3.
	/// </summary>
	public void PlayWarriorAni()
	{
		MonoSingleton<MultimediaSys>.Inst.PlayRandTalking(sSimpleAp);
		RenderTextureManager.PlayAni(3, EPlayAniType.Victory);
	}
}
