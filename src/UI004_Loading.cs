/*
 * Drives the full-screen loading screen. While a game-state load runs, each frame maps that
 * loader's progress onto one 0–1 bar, eases the slider toward it and prints a status text with a
 * percentage. When shown, it resets the bar and fills in a hero portrait, a biography and a random
 * tip, picking a loading warrior from game data once that data is ready. AlphaClose fades through
 * an opaque black overlay and then closes UI 4. Hiding the screen returns any encounter effect and
 * restores the main UI's minimap. ShowEncounterEffect swaps the content for a particle effect and
 * raises IsEffectEnd when it finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI004_Loading : BaseUGUI
{
    public GameObject       m_comonObj;
    public GameObject       m_nextObj;
    public Image            m_imgLoading_BG;
    public RectTransform    m_rtHeroInfo;
    public RawImage         m_rimgHero;
    public Text             m_txtInfo;
    public Text             m_txtTip;
    public Slider           m_sderRate;
    public Text             m_txtRate;
    public Image            m_alphaBG;


    protected String        m_strSceneID;    
    protected UInt16        m_ustHeroID;
    /// <summary>
    /// Cleared when the encounter effect starts and set by its finish callback, so callers can poll
    /// for the end of the effect.
    /// </summary>
    public bool IsEffectEnd;

    public override string ResName { get { return "UI004"; } }

    public UI002_Main UI002   { get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(2) as UI002_Main; } }
    
    public String strSceneID    { get { return m_strSceneID; }      set { m_strSceneID = value; } }
    public UInt16 ustHeroID     { get { return m_ustHeroID; }       set { m_ustHeroID = value; } }
    
    //local var
    private string mShowInfo = string.Empty;
    /// <summary>
    /// True while a portrait texture is loading; ShowNext will not swap content until
    /// LoadEndCallBack clears it.
    /// </summary>
    private bool mIsInLoad = false;
    /// <summary>
    /// Progress read this frame and the last value acted on; only a change triggers recomputing the
    /// bar target.
    /// </summary>
    private float currentProgress, latestProgress;
    private float mLoadMax = 0, mLoadProgress = 0, mShowProgress = 0;//mLoadMax目前載入度, mLoadProgress正在顯示的Progress, mShowProgress要送到Slider的
    private int mTabNo = 0; 
    /// <summary>
    /// Countdown in seconds that limits how often the download status text is refreshed.
    /// </summary>
    private float mCountTime = 0;

    private EffectData EncounterEffect = null;
    private Sequence mSequence = null;
    /// <summary>
    /// Tip text keys are drawn from this range; integer Random.Range excludes its upper bound, so
    /// keys 20011 to 20039 can appear.
    /// </summary>
    private int m_TipNumberStart = 20011;
    private int m_TipNumberEnd = 20040;

    public bool IsInLoad { get { return mIsInLoad; } }


    protected override void OnLoadComplete()
    {
        if (m_imgLoading_BG  == null) m_imgLoading_BG    = ComponentUtil.GetComponent<Image>("imgLoading_BG");
        if (m_rtHeroInfo    == null) m_rtHeroInfo       = ComponentUtil.GetComponent<RectTransform>("rtHeroInfo");
        if (m_rimgHero      == null) m_rimgHero         = ComponentUtil.GetComponent<RawImage>("rimgHero");
        if (m_txtInfo       == null) m_txtInfo          = ComponentUtil.GetComponent<Text>("TextInfo");
        if (m_txtTip        == null) m_txtTip           = ComponentUtil.GetComponent<Text>("TextTip");
        if (m_sderRate      == null) m_sderRate         = ComponentUtil.GetComponent<Slider>("sderRate");
        if (m_txtRate       == null) m_txtRate          = ComponentUtil.GetComponent<Text>("TextRate");
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            m_comonObj.SetActive(true);
            m_nextObj.SetActive(true);
            // Resets both the target and the displayed progress so the bar starts empty on every
            // show.
            mLoadMax = 0;
			mLoadProgress = 0;
			m_sderRate.value = mLoadProgress;
			mShowInfo = string.Empty;
			m_txtRate.text = string.Empty;
            m_txtInfo.text = string.Empty;
            SetLoadingInfo();
        }
        else
        {
            // Hands any live encounter effect back to EffectSys before forgetting it, so it is not
            // left playing after the screen closes.
            if(EncounterEffect!=null)
            {
                MonoSingleton<EffectSys>.Inst.Return(EncounterEffect);
                EncounterEffect = null;
            }
            mIsInLoad = false;
            if(UI002 != null && UI002.gameObject.activeSelf)
            {
                UI002.SetMiniMapShow(true);
            }
        }
    }

    protected override void OnShow(params int[] pageAy)
    {
        // Reads the first element, so at least one value must be passed; 1 starts the encounter
        // effect and other values do nothing.
        switch (pageAy[0])
        {
            case 1:
                    ShowEncounterEffect();
                break;
        }
    }
    
    //更新中會呼叫
    private void Update()
    {
        // Progress tracking runs only on tab 0.
        if (mTabNo != 0) return;

        switch (Main.state)
        {
            case EGameState.None: break;

            case EGameState.LoadAssets:
                currentProgress = RMS.DownLoadProgress;
                // A zero reading always passes this check, so the download text keeps refreshing
                // even before the first progress arrives.
                if (currentProgress == 0 || latestProgress != currentProgress)
                {
                    // A drop below the last reading means a new download has started, so the bar
                    // is emptied rather than held at the old value.
                    if(currentProgress < latestProgress)
                    {
                        mLoadProgress = 0;
                        m_sderRate.value = mLoadProgress;
                    }
                    mLoadMax = Mathf.Clamp(currentProgress, 0f, 1f);
                    // The status text is refreshed at most every 0.5 s, and the countdown only
                    // ticks on frames where this branch runs.
                    if (mCountTime <= 0)
                    {
                        mShowInfo = RMS.loadText;
                        mCountTime = 0.5f;
                    }
                    else
                    {
                        mCountTime -= Time.deltaTime;
                    }
                    latestProgress = currentProgress;
                }
                break;

            case EGameState.Decompress:
                    currentProgress = RMS.DecompressProgress;
                    if (currentProgress == 0 || latestProgress != currentProgress)
                    {
                        if(currentProgress < latestProgress)
                        {
                            mLoadProgress = 0;
                            m_sderRate.value = mLoadProgress;
                        }
                        mLoadMax = Mathf.Clamp(currentProgress, 0f, 1f);
                        mShowInfo = RMS.decompressText;
                        latestProgress = currentProgress;
                    }            
                break;

            case EGameState.LoadData:
                    currentProgress = Singleton<GData>.Inst.loadProgress;
                    if (latestProgress != currentProgress)
                    {
                        // Data, sprite and UI loading share one bar: data fills 0 to 0.25, sprites
                        // 0.25 to 0.75 and UI 0.75 to 1. For example, sprite progress 0.5 gives
                        // 0.25 + 0.25 = 0.5.
                        mLoadMax = Mathf.Clamp(currentProgress*0.25f, 0f, 0.25f);
                        mShowInfo = "資料載入中...";
                        latestProgress = currentProgress;
                    }
                break;

            case EGameState.LoadSprite:
                    currentProgress = SpriteManager.loadProgress;
                    if (latestProgress != currentProgress)
                    {
                        mLoadMax = Mathf.Clamp(0.25f + currentProgress*0.5f, 0f, 1f);
                        mShowInfo = "介面載入中...";
                        latestProgress = currentProgress;
                    } 
                break;

            case EGameState.LoadUI:
                    currentProgress = UGUIManager.loadProgress;
                    if (latestProgress != currentProgress)
                    {
                        mLoadMax = Mathf.Clamp(0.75f + currentProgress*0.25f, 0f, 1f);
                        mShowInfo = "介面載入中...";
                        latestProgress = currentProgress;
                    }                
                break;

            case EGameState.LoadScene:
                    currentProgress = SceneSys.loadProgress;
                    if (latestProgress != currentProgress)
                    {
                        mLoadMax = Mathf.Clamp(currentProgress, 0f, 1f);
                        mShowInfo = "場景載入中...";
                        latestProgress = currentProgress;
                    }
                break;

            case EGameState.LoadBattle:
                    currentProgress = MonoSingleton<BattleSys>.Inst.LoadProgress;
                    if (latestProgress != currentProgress)
                    {
                        // Battle loading starts at a quarter full; progress 0.4 gives 0.25 + 0.3 =
                        // 0.55.
                        mLoadMax = Mathf.Clamp(0.25f + currentProgress*0.75f, 0f, 1f);
                        mShowInfo = "場景載入中...";
                        latestProgress = currentProgress;
                    }                
                break;

            case EGameState.Complete: break;
        }

        // Steps the shown value up by 0.01 per frame toward the target and snaps to the target
        // once caught up. For example, with target 0.30 and shown value 0.10, it becomes 0.11.
        mShowProgress = ((mLoadMax > mLoadProgress) ? (mLoadProgress += 0.01f) : mLoadMax);

        // The slider only moves forward here; it drops only through the explicit resets above.
        if(m_sderRate.value <= mShowProgress)
            m_sderRate.value = mShowProgress;
            
        // "P0" prints the slider value as a whole-number percentage after the status text, so 0.42
        // shows as 42 percent.
        m_txtRate.text = string.Format("{0} {1}", mShowInfo, m_sderRate.value.ToString("P0"));

    }
    
    //切下一個畫面Loading的Tips
    public void SetLoadingInfo()
    {
        // Before game data is ready, it uses fixed welcome and biography texts and a portrait
        // bundled in Resources, then stops without picking a warrior or tip.
        if (!Singleton<GData>.Inst.IsDataReady)
        {
            if (m_txtTip) m_txtTip.text  = "歡迎來到吞食天地，準備好開始冒險了嗎？(努力加載中......)";
            if (m_txtInfo) m_txtInfo.text = "郭嘉\n字奉孝，潁川陽翟人。原為袁紹部下，後轉投曹操，為曹操統一中國北方立下了功勳。";
            TextureManager.LoadFromResources("T_Ch_001", m_rimgHero, true, null);
            return;
        }
        

        m_strSceneID = GFunction.GetSceneName(Singleton<GPlayerData>.Inst.LocalSceneID);

        UInt16[] LoadingWarriorKeys = Singleton<GData>.Inst.GetLoadingWarriorDataKeys();
        sLoadingWarrior LoadingWarrior = new sLoadingWarrior();

        // 若是list>0, 則在裡面隨機取一個出來
        if (LoadingWarriorKeys.Length > 0)
        {
            // Picks a random index into the loading-warrior keys; the check below keeps it within
            // the last valid index.
            int n = UnityEngine.Random.Range(0, LoadingWarriorKeys.Length);

            if(n == LoadingWarriorKeys.Length)
                n--;

            LoadingWarrior = Singleton<GData>.Inst.GetLoadingWarriorData(LoadingWarriorKeys[n]);

            // Without loading-warrior keys, m_ustHeroID keeps its value from the previous call,
            // and 105 is used only when that value is 0.
            if (LoadingWarrior.ID > 0)
                m_ustHeroID = LoadingWarrior.WarriorID;
            else
                m_ustHeroID = 0;
        }

        if (m_ustHeroID == 0)
        {
            m_ustHeroID = 105;
        }

        // Portrait and biography change only for a valid entry; otherwise the previous ones stay
        // and only the tip below is refreshed.
        if (LoadingWarrior.ID > 0)
        {
            // Set before the asynchronous texture load so that ShowNext waits for LoadEndCallBack.
            mIsInLoad = true;
            // 讀圖片
            string path = String.Empty;
            string s = String.Empty;
            // TexID is zero-padded to three digits, so TexID 7 loads "T_Ch_007".
            path = string.Format("T_Ch_{0}", LoadingWarrior.TexID.ToString().PadLeft(3, '0'));
            TextureManager.Load(path, m_rimgHero, true, LoadEndCallBack);

            // 顯示人物簡介文字
            sWarriorType warrior = Singleton<GData>.Inst.GetWarriorData(m_ustHeroID);

            if (warrior.ID > 0)
            {
                //Warrior 參數 Name 是 BattleText TXT   Key

                string t1 = GText.Get(warrior.Name);
                string t2 = GText.Get(warrior.Biography);

                m_txtInfo.text = t1 + "\n" + t2;

            }
            else // 找不到資料時套用預設內文
                m_txtInfo.text = "郭嘉\n字奉孝，潁川陽翟人。原為袁紹部下，後轉投曹操，為曹操統一中國北方立下了功勳。";
        }

        // Picks a random tip key from the configured range and shows its localized text.
        uint num = (uint)UnityEngine.Random.Range(m_TipNumberStart, m_TipNumberEnd);

        if (m_txtTip) m_txtTip.text = GText.Get(num);
    }

    //圖片讀取完成後呼叫的CallBack
    private void LoadEndCallBack()
    {
        mIsInLoad = false;
    }

    //下一個世界讀取
    public void ShowNext()
    {
        // It ignores requests until game data is ready or while a portrait is still loading, so
        // loads never overlap.
        if (!Singleton<GData>.Inst.IsDataReady) return;

        if (mIsInLoad) return;

        SetLoadingInfo();
    }

    public void AlphaClose()
    {
        // Finishes any running fade at once before a new one is built.
        if (mSequence != null)
        {
            TweenExtensions.Complete(mSequence);
        }


        // When the sequence is killed, which DOTween does by default once it completes, the field
        // is cleared and UI 4 is closed.
        mSequence = DOTween.Sequence().OnKill(() =>
        {
            mSequence = null;
            MonoSingleton<UGUIManager>.Inst.CloseUI(4, true);
        });

        // The overlay turns opaque black over 1 s, the content is hidden behind it, then the
        // overlay clears over another 1 s.
        mSequence.Append(m_alphaBG.DOColor(new Color(0, 0, 0, 1), 1f));
        mSequence.AppendCallback(() =>
        {
            m_comonObj.SetActive(false);
            m_nextObj.SetActive(false);
        });
        mSequence.Append(m_alphaBG.DOColor(new Color(0, 0, 0, 0), 1f));
    }
    /// <summary>
    /// Hides both content groups, as the fade's midpoint callback does.
    /// </summary>
    private void CloseRun()
    {
        m_comonObj.SetActive(false);
        m_nextObj.SetActive(false);
    }

    /// <summary>
    /// Clears the sequence reference and closes UI 4, matching the fade's kill handler.
    /// </summary>
    private void KillFinish()
    {
        mSequence = null;
        MonoSingleton<UGUIManager>.Inst.CloseUI(4, true);
    }



    /// <summary>
    /// Hides the loading content and returns any previous effect before playing a new one under
    /// this transform; IsEffectEnd is set when the effect reports completion.
    /// </summary>
    private void ShowEncounterEffect()
    {
        IsEffectEnd = false;
        m_comonObj.SetActive(false);
        m_nextObj.SetActive(false);
        ClearEffect();
        EncounterEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.StaticOffset, 3, 5, false,transform,(EffectData Data)=> {
            IsEffectEnd = true;
        });
    }

    /// <summary>
    /// 回收effect
    /// </summary>
    private void ClearEffect()
    {
        if(EncounterEffect != null)
        {
            MonoSingleton<EffectSys>.Inst.Return(EncounterEffect);
            EncounterEffect = null;
        }
    } 
}
