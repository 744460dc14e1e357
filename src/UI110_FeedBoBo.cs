/*
 * Runs a tap-to-feed mini-game in which a randomly chosen character model is rendered into the
 * screen, while FeedBoBoSys pushes in score, timer, status icons, results and bun effects through
 * public methods. The screen moves through start, ready, eat and finish panels. OnPointerClick
 * uses whichever panel is active to start the game, feed, or replay the ending animation. Actor
 * owns the model and its animation state, and its actions call ShowBuns on FeedBoBoSys's GameUI to
 * show or hide the bun effects. HandHint shows a pointing hand after five idle seconds in manual
 * play, and JumpEffect splits a label into per-character copies that hop in turn. Hiding the
 * screen resets it to the start panel.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class UI110_FeedBoBo : BaseUGUI, IPointerClickHandler
{
    #region UI
    [SerializeField]
    RawImage mBackground;
    [SerializeField]
    RawImage mBigBoBo;
    [SerializeField]
    RawImage mSmallBoBo;
    [SerializeField]
    Transform mCharactor;

    [SerializeField]
    GameObject mCharactorPanel;
    [SerializeField]
    GameObject mStartPanel;
    [SerializeField]
    GameObject mReadyPanel;
    [SerializeField]
    GameObject mEatPanel;
    [SerializeField]
    GameObject mFinishPanel;

    [SerializeField]
    GameObject mExitButton;
    [SerializeField]
    Slider mEnergyBar;
    [SerializeField]
    Toggle mAutoToggle;
	[SerializeField]
	Text mHint;

    [SerializeField]
    GameObject mAutoLabel;
    [SerializeField]
    GameObject mEatIcon;
    [SerializeField]
    GameObject mTiredIcon;
    [SerializeField]
    GameObject mChokeIcon;

    [SerializeField]
    GameObject mHand;
    [SerializeField]
    GameObject mEnterButton;

    [SerializeField]
    Text[] mActTimes;

    [SerializeField]
    Transform mBgEffectTransform;
    [SerializeField]
    Transform mEatEffectTransform;
    [SerializeField]
    Text mResult;
    [SerializeField]
    Text[] mContent;
    [SerializeField]
    GameObject mArrow;

    EffectData mBgEffect;
    EffectData mBuns;
    EffectData mDoubleBuns;
    /// <summary>
    /// Coloured timer text last built by UpdateTime.
    /// </summary>
    string mClock = string.Empty;
    #endregion

    #region Function
    /// <summary>
    /// Replaced by a new Actor each time the screen is shown (CreateBoBo).
    /// </summary>
    Actor _Actor;
    HandHint Hand;
    public Actor BoBo { get { return _Actor; } }
    /// <summary>
    /// The model loads asynchronously, so Model, Ani and Clips stay null until LoadEnd runs;
    /// SetActive checks Model so it can be called before that.
    /// </summary>
    public class Actor
    {
        GameObject Model;
        Animator Ani;
        AnimationClip[] Clips;
        private enum Action
        {
            idle,
            cast,
            chant,
            hit,
            weak,
            sk1,
            die
        }
        /// <summary>
        /// Eat only starts from idle, BigBite from any state except chant, while Choke and Rest
        /// always interrupt.
        /// </summary>
        Action Status;
        /// <summary>
        /// Each PlayEat or PlayBite increments this; a coroutine only returns Status to idle if no
        /// newer eat or bite began meanwhile, so an older one finishing cannot cut a newer
        /// animation short.
        /// </summary>
        int Serial;

        public Actor(Transform obj, int id)
        {
            CoroutineMgr.StartCoroutineEx(LoadCharactor(obj, id));
        }

        public void SetActive(bool status)
        {
            if (Model)
                Model.SetActive(status);
        }

        #region Action
        public void Eat()
        {
            // The sound plays even when the eat is ignored by the status check.
            MultimediaSys.Inst.PlayAudio((int)MusicID.CastBone, MultimediaSys.PlayMode.PlayOneShot);
            if (Status != Action.idle)
                return;
            Status = Action.cast;
            CoroutineMgr.StartCoroutineEx(PlayEat());
        }

        public void BigBite()
        {
            MultimediaSys.Inst.PlayAudio((int)MusicID.CastBoomMonChant, MultimediaSys.PlayMode.PlayOneShot);
            if (Status == Action.chant)
                return;
            Status = Action.chant;
            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(1, false);
            CoroutineMgr.StartCoroutineEx(PlayBite());
        }

        public void Choke()
        {
            MultimediaSys.Inst.PlayAudio((int)MusicID.CastBoomMonHit, MultimediaSys.PlayMode.PlayOneShot);
            // No status guard here; the choke overrides any eat or bite in progress and both bun
            // effects are hidden.
            Status = Action.hit;
            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(1, false);
            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(2, false);
            CoroutineMgr.StartCoroutineEx(PlayChoke());
        }

        public void Rest()
        {
            MultimediaSys.Inst.PlayAudio((int)MusicID.CastBoomMonIdle, MultimediaSys.PlayMode.PlayOneShot);
            Status = Action.weak;
            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(1, false);
            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(2, false);
            CoroutineMgr.StartCoroutineEx(PlayRest());
        }

        public void Dance()
        {
            // Dance and Hungry play a clip directly and leave Status unchanged.
            Ani.Play(Action.sk1.ToString());
        }

        public void Hungry()
        {
            Ani.Play(Action.die.ToString());
        }
        #endregion

        #region Impelement
        void LoadEnd(int idx, GameObject obj)
        {
            Model = obj;
            // Turns the model 180 degrees about Y, scales it up and keeps it hidden until the
            // ready panel shows it; Clips is cached for clip-length lookups by name.
            Model.transform.localEulerAngles = new Vector3(0, -180f, 0);
            Model.transform.localScale = new Vector3(200f, 200f, 200f);
            Ani = Model.transform.GetComponentInChildren<Animator>();
            Clips = Ani.runtimeAnimatorController.animationClips;
            SetActive(false);
        }
        #endregion

        #region Coroutine
        IEnumerator LoadCharactor(Transform obj, int id)
        {
            Appearance apperance = new Appearance(0, 50001, GData.Inst.GetSimpleAppearanceData(GConst.FEEDBOBO_ID[id]));
            // Waits for the render-texture loader, which calls LoadEnd with the model.
            yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(0, obj, apperance, LoadEnd, true)).coroutine;
        }

        private IEnumerator PlayEat()
        {
            int serial = ++Serial;
            // Clip length is looked up by Action name, so animator clip names must match the enum
            // names.
            float length = System.Array.Find(Clips, x => x.name == Action.cast.ToString()).length;
            Ani.Play(Action.cast.ToString());
            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(1, true);
            // Idle returns after the clip plus 0.7 s, e.g. a 1.0 s clip gives 1.7 s.
            yield return new WaitForSeconds(length);

            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(1, false);
            yield return new WaitForSeconds(0.7f);
            if (serial == Serial && Status == Action.cast)
                Status = Action.idle;
        }

        private IEnumerator PlayBite()
        {
            int serial = ++Serial;
            float length = System.Array.Find(Clips, x => x.name == Action.chant.ToString()).length;
            Ani.Play(Action.chant.ToString());
            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(2, true);
            yield return new WaitForSeconds(length);

            Singleton<FeedBoBoSys>.Inst.GameUI.ShowBuns(2, false);
            // Same pattern as PlayEat with a 0.5 s tail.
            yield return new WaitForSeconds(0.5f);
            if (serial == Serial && Status == Action.chant)
                Status = Action.idle;
        }

        private IEnumerator PlayChoke()
        {
            // Keeps the choke at least 3 s long: the hit clip with a 0.2 s freeze midway, the die
            // clip plus 0.3 s, then a freeze for whatever remains. With a 1.0 s hit and 0.8 s die,
            // second reaches 1.2 then 2.3, so the final freeze is 0.7 s.
            float second = 0f;
            float length = System.Array.Find(Clips, x => x.name == Action.hit.ToString()).length;
            Ani.Play(Action.hit.ToString());
            yield return new WaitForSeconds(length / 2);
            Ani.enabled = false;
            yield return new WaitForSeconds(0.2f);
            Ani.enabled = true;
            yield return new WaitForSeconds(length / 2);
            
            second += length + 0.2f;
            length = System.Array.Find(Clips, x => x.name == "die").length;
            Ani.Play("die");
            yield return new WaitForSeconds(length + 0.3f);
            second += (length + 0.3f);
            if (3f - second > 0f)
            {
                Ani.enabled = false;
                yield return new WaitForSeconds(3f - second);
                Ani.enabled = true;
            }
            // No serial check here, so Status always returns to idle when the choke ends.
            Status = Action.idle;
        }

        private IEnumerator PlayRest()
        {
            // The idle blend parameter is held at 2 for 3 s, then set back to 0.
            Ani.SetFloat(GConst.Animator_Float_IdleStatus, 2f);
            yield return new WaitForSeconds(3f);
            Ani.SetFloat(GConst.Animator_Float_IdleStatus, 0f);
            Status = Action.idle;
        }
        #endregion
    }

    private class HandHint : MonoBehaviour
    {
        const float IdleSecond = 5f;
        Image Hand;
        float Clock;
        void Awake()
        {
            Hand = GetComponent<Image>();
        }

        void Update()
        {
            // The clock only runs in manual play while the hand is hidden, and keeps its value
            // after the hand shows; only Hide resets it.
            if (!Singleton<FeedBoBoSys>.Inst.Game.isAuto && !Hand.enabled)
                Clock += Time.deltaTime;
            if (Clock >= IdleSecond)
                Hand.enabled = true;
        }

        public void Hide()
        {
            Hand.enabled = false;
            Clock = 0;
        }
    }

    private class JumpEffect : MonoBehaviour
    {
        public float Interval = 0.1f;
        public float Duration = 0.05f;
        public float Distance = 10f;
        string Content;
        Text Label;
        List<GameObject> Chars = new List<GameObject>();
        
        void Awake()
        {
            Label = transform.GetComponentInChildren<Text>();
            if (Label == null)
                return;
            // The text is read once in Awake; the original label is then hidden so only the
            // per-character copies show.
            Content = Label.text;
            CreateObjects();
            CoroutineMgr.StartCoroutineEx(DoJump());
            Label.gameObject.SetActive(false);
        }

        void CreateObjects()
        {
            // Copies sit left to right from x = 0 by each glyph's preferred width; widths 20 and
            // 18 place three characters at 0, 20 and 38.
            float width = 0;
            for (int i = 0; i < Content.Length; ++i)
            {
                GameObject ch = GameObject.Instantiate(Label.gameObject) as GameObject;
                ch.name = i.ToString();
                ch.transform.parent = transform;
                // Position, rotation and scale are set after reparenting because assigning parent
                // keeps the world transform.
                ch.transform.localPosition = new Vector3(width, 0, 0);
                ch.transform.rotation = Quaternion.identity;
                ch.transform.localScale = Vector3.one;
                Text text = ch.GetComponent<Text>();
                text.text = Content.Substring(i, 1);
                width += text.preferredWidth;
                Chars.Add(ch);
            }
        }

        IEnumerator DoJump()
        {
            // Each character rises by Distance over Duration and yoyos back, the next starting
            // Interval later; activeSelf is only checked after a full pass, and the coroutine runs
            // on CoroutineMgr rather than on this component.
            while (gameObject.activeSelf)
            {
                for (int i = 0; i < Chars.Count; i++)
                {
                    Chars[i].transform.DOLocalMoveY(Chars[i].transform.localPosition.y + Distance, Duration).SetLoops(2, LoopType.Yoyo);
                    yield return new WaitForSeconds(Interval);
                }
            }
        }
    }
    #endregion

    #region Button Click
    public void ShowUI()
    {
		mContent[4].text = string.Format(GText.Get( 110047), Singleton<FeedBoBoSys>.Inst.MaxReward.ToString());
		mContent[2].text = string.Format(GText.Get( 110048), Singleton<FeedBoBoSys>.Inst.VIPPlus.ToString());
        mContent[3].text = string.Format(GText.Get( 110175), Singleton<FeedBoBoSys>.Inst.GuildPlus.ToString());
		
        // mActTimes needs at least as many labels as there are opening times.
        for (int i = 0; i < Singleton<FeedBoBoSys>.Inst.OpenTime.Count; ++i)
        {
            mActTimes[i].text = Singleton<FeedBoBoSys>.Inst.OpenTime[i];
        }

        mEnterButton.SetActive(Singleton<FeedBoBoSys>.Inst.isOpen);
        mAutoToggle.isOn = Singleton<FeedBoBoSys>.Inst.Game.isAuto;
        // The auto toggle is only shown after the role-count request succeeds, and then only if
        // the VIP flag allows it.
        RoleCountSys.Inst.Send_RoleCountInfo((byte)ERoleCount.AutoEatBoBon, (bool success, Dictionary<byte, sRoleCountInfo> infoAy) =>
        {
            if (success)
                mAutoToggle.gameObject.SetActive(VipSys.Inst.CheckVipFlag(EVipLimit.AutoEatBoBo));
        });
    }

    void ShowStartPanel()
    {
        // The start panel hides the model; ShowReadyPanel shows it again.
        BoBo.SetActive(false);
        mExitButton.SetActive(true);
        mStartPanel.SetActive(true);
    }

    void ShowReadyPanel()
    {
        BoBo.SetActive(true);
        mExitButton.SetActive(false);
        mReadyPanel.SetActive(true);
    }

    void ShowEatPanel()
    {
        // The hint hand and the auto label are mutually exclusive, following the auto flag.
        mHand.SetActive(!Singleton<FeedBoBoSys>.Inst.Game.isAuto);
        mAutoLabel.SetActive(Singleton<FeedBoBoSys>.Inst.Game.isAuto);
        mExitButton.SetActive(false);
        mEatPanel.SetActive(true);
    }

    void ShowFinishPanel()
    {
        mExitButton.SetActive(true);
        mFinishPanel.SetActive(true);
    }

    void CloseAllPanel()
    {
        mStartPanel.SetActive(false);
        mReadyPanel.SetActive(false);
        mEatPanel.SetActive(false);
        mFinishPanel.SetActive(false);
    }

    void CreateBoBo()
    {
        // The int overload of Random.Range excludes the upper bound, so any valid index into
        // FEEDBOBO_ID can be chosen.
        int id = UnityEngine.Random.Range(0, GConst.FEEDBOBO_ID.Length);
        _Actor = new UI110_FeedBoBo.Actor(mCharactor, id);
    }

    public void UpdateScore(int num)
    {
        // The cast avoids integer division; 45 out of a MaxScore of 90 fills half the bar.
        mEnergyBar.value = num / (float)Singleton<FeedBoBoSys>.Inst.MaxScore;
    }

    public void UpdateTime(int num)
    {
		// Above 10 seconds the number is yellow; 10 and below turn red.
		mClock = num > 10 ?
			GText.ColorText(num.ToString(), GColor.LemonYellow)
				: GText.ColorText(num.ToString(), GColor.LightRed);
		
		mContent[11].text = string.Format(GText.Get( 110055), mClock);
    }

    public void ShowResult(byte num)
    {
        MultimediaSys.Inst.PlayAudio((int)MusicID.SkillSwitch, MultimediaSys.PlayMode.PlayOneShot);
        mEatPanel.SetActive(false);
        // Any nonzero reward shows the count and the dance; zero shows the fail text and the
        // hungry clip.
        if (num > 0)
        {
            mResult.text = string.Format(GText.Get( 110045), num);
            BoBo.Dance();
        }
        else
        {
			mResult.text = GText.Get(110046);
            BoBo.Hungry();
        }
        ShowFinishPanel();
    }

    public void ShowStatus(FeedBoBoSys.FeedGame.GameStatus status)
    {
        // Buff, Tired and Choke only switch their own icon on, so icons accumulate until Normal
        // switches all three off.
        switch (status)
        {
            case FeedBoBoSys.FeedGame.GameStatus.Buff:
                mEatIcon.SetActive(true);
                break;
            case FeedBoBoSys.FeedGame.GameStatus.Tired:
                mTiredIcon.SetActive(true);
                break;
            case FeedBoBoSys.FeedGame.GameStatus.Choke:
                mChokeIcon.SetActive(true);
                break;
            case FeedBoBoSys.FeedGame.GameStatus.Normal:
                mEatIcon.SetActive(false);
                mTiredIcon.SetActive(false);
                mChokeIcon.SetActive(false);
                break;
        }
    }

    public void ShowBuns(int num, bool status)
    {
        // 1 is the single bun effect and 2 the double; other values are ignored.
        if (num == 1)
        {
            if (status)
                mBuns.Play();
            else mBuns.Hide();
        }
        else if (num == 2)
        {
            if (status)
                mDoubleBuns.Play();
            else mDoubleBuns.Hide();
        }
    }

    public void EnterGame()
    {
        mStartPanel.SetActive(false);
        ShowReadyPanel();
    }

    public void LoadTexture()
    {
		TextureManager.Load("T_007", mBigBoBo);
		TextureManager.Load("T_008", mSmallBoBo);
		TextureManager.Load("T_015", mBackground);
    }

    //button
    public void ClickExit()
    {
        UGUIManager.Inst.LastPage();
    }

    public void ClickEnter()
    {
        ActiveSys.Inst.Send_PlayActive(19);
    }

    public void ClickAuto()
    {
        // HandHint, ShowEatPanel and OnPointerClick all read this flag.
        Singleton<FeedBoBoSys>.Inst.Game.isAuto = mAutoToggle.isOn;
    }
    #endregion

    #region Super Wtf
    public void OnPointerClick(PointerEventData eventData)
    {
        // A tap on the ready panel resets the bar to 0 before the game starts; taps on the eat
        // panel are ignored in auto play; taps on the finish panel replay the ending clip chosen
        // from GameReward.
        if (mReadyPanel.activeSelf)
        {
            mReadyPanel.SetActive(false);
            ShowEatPanel();
            UpdateScore(0);
            Singleton<FeedBoBoSys>.Inst.Game.Start();
        }
        else if (mEatPanel.activeSelf && !Singleton<FeedBoBoSys>.Inst.Game.isAuto)
        {
            Singleton<FeedBoBoSys>.Inst.Game.Feed();
            Hand.Hide();
        }
        else if (mFinishPanel.activeSelf)
        {
            if (Singleton<FeedBoBoSys>.Inst.GameReward > 0)
                BoBo.Dance();
            else BoBo.Hungry();
        }
    }
    #endregion

    #region Overwrite
    /// <summary>
    /// The background effect plays while the screen shows; the bun effects wait hidden for the
    /// eat animations; the hint hand hides on each feed.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mBgEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 64, true, mBgEffectTransform);
        // Both bun effects share the eat-effect anchor.
        mBuns = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 65, true, mEatEffectTransform);
        mDoubleBuns = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 66, true, mEatEffectTransform);
        ShowBuns(1, false);
        ShowBuns(2, false);
        // The hint component is added once at load and reads its Image from mHand.
        Hand = mHand.AddComponent<HandHint>();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            mBgEffect.Play();            
            LoadTexture();
            // Info is reset before the new actor is created.
            Singleton<FeedBoBoSys>.Inst.ResetInfo();
            CreateBoBo();
            MultimediaSys.Inst.PlayAudio(14, MultimediaSys.PlayMode.PlayOneShot);
        }
        else
        {
            mBgEffect.Hide();
            // Closing every panel and then showing the start panel makes the next show begin
            // there.
            CloseAllPanel();
            ShowStartPanel();
            SceneSys.Inst.PlaySceneAudio();
        }
    }
    #endregion
    /// <summary>
    /// The resource name is the GameObject's name.
    /// </summary>
    public override string ResName { get { return name; } }
}
