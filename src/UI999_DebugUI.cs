/*
 * Debug panel (page 999) with three groups of tools. Cheat and GM actions push values with TPacket
 * and then call GSocket.SendMsg with a pair of message codes. Shortcuts close this panel and open
 * other pages or systems. A DOTween workspace turns form fields into sTweenedItem entries, keeps
 * them in a list box and in one paused, reusable Sequence (mSeq), and previews them through an
 * off-screen camera drawn into a RawImage. OnLoadComplete creates mSeq, the list box and the
 * preview camera, so the tween buttons only work after it has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class UI999_DebugUI : BaseUGUI
{
    /// <summary>
    /// Local mirrors of the server toggles: each click flips the flag, sends the new value and
    /// recolours the labels through ReSetUI.
    /// </summary>
    bool isOneKill = false;
    bool isNoMonster = false;

    public Text oneKillText;
    public Text noMonsterText;

    public InputField InputText01;
    public InputField InputText02;
    public InputField InputText03;

    public Text urlText;
    public TextPic urlPic;
    public InputField replaceInput;
	
	public Button OpenDOTweenBtn;
	public GameObject DOTweenObj; 
    bool isOpening;



	//預視相關
    Camera mTWeenCamera;
    CameraControl mControl;
    RenderTexture showCamera;
    public RawImage TWeenMonitor;


    public InputField SceneIndex;
    public InputField PlayTime;
    public InputField OperateIndex;
    public InputField X1;
    public InputField Y1;
    public InputField Z1;
    public InputField X2;
    public InputField Y2;
    public InputField Z2;
    public InputField param1;
    public InputField param2;
    public InputField param3;
    public InputField param4;
    public InputField param5;
    public InputField PlayID;


	public Button AddTween;
	public Button PlayTween;
	public Button PauseTween;
	public Button StopTween;
	public Button RestartTween;
	public Button ClearAllTween;
    public Button SaveCurrentTween;
    public Button SaveAllTweenPlay;
    public Button GetPlay;
    public Button Btn_DailySignIn;
    public Button Btn_Sworn;

    //combobox

    public TSM_ComboBox cbSelfKind;
    public TSM_ComboBox cbTargetKind;
    public TSM_ComboBox cbActionKind;
    public TSM_ComboBox cbCustomActionKind;
    public TSM_ComboBox cbAddKind;

    Sequence mSeq;
    public GameObject ListRoot;
    public GameObject ListClone;
    Event_ListBox2 mTweenList;
    sTweenedItem tempTweenItem;

    /// <summary>
    /// Runs when replaceInput finishes editing. Convert.ToUInt32 throws on text that is not a
    /// number from 0 to 4294967295.
    /// </summary>
    void OnSubmitReplace()
    {
        uint id = 0;
        if (replaceInput.text != string.Empty)
        {
            id = Convert.ToUInt32(replaceInput.text);
            urlText.text = GText.Get(id);
        }
    }

    public void SendOneKill()
    {
        // The flag is flipped first, so the packet carries the new state, pushed before SendMsg is
        // called.
        isOneKill = !isOneKill;
        TPacket.PushByte(isOneKill);
    	GSocket.SendMsg(5, 201, true, null);
        ReSetUI();
    }
    public void SendNoMonster()
    {
        isNoMonster = !isNoMonster;
        TPacket.PushByte(isNoMonster);
        GSocket.SendMsg(5, 200, true, null);
        ReSetUI();
    }

    public void SendAddPower()
    {
        if (InputText01.text == string.Empty)
        {
            UnityEngine.Debug.Log("請輸入數值");
            return;
        }
        int i_value;
        if(!int.TryParse(InputText01.text,out i_value))
        {
            UnityEngine.Debug.Log("數值錯誤");
            return;
        }
        // SendAddPower and SendDelPower both use message 250/3 and differ only in the leading kind
        // byte: 1 here, 2 in SendDelPower. The parsed amount follows as a DWORD.
        sbyte kind = 1;
        TPacket.PushByte(kind);
        TPacket.PushDWord(i_value);
        GSocket.SendMsg(250, 3, true, null);
    }

    public void SendDelPower()
    {
        if (InputText01.text == string.Empty)
        {
            UnityEngine.Debug.Log("請輸入數值");
            return;
        }
        int i_value;
        if (!int.TryParse(InputText01.text, out i_value))
        {
            UnityEngine.Debug.Log("數值錯誤");
            return;
        }
        sbyte kind = 2;
        TPacket.PushByte(kind);
        TPacket.PushDWord(i_value);
        GSocket.SendMsg(250, 3, true, null);
    }

    public void Send_SYS_MSG()
    {
        if (InputText01.text == string.Empty)
        {
            Debug.Log("請輸入字串編號");
            return;
        }
        int i_value;
        if (!int.TryParse(InputText01.text, out i_value))
        {
            Debug.Log("編號錯誤");
            return;
        }
        // The parsed int is cast to uint, so a negative entry wraps, for example -1 becomes
        // 4294967295. The looked-up text is only logged locally; nothing is sent.
        string txt = GText.Get((uint)i_value);
        if ( txt != null && txt != string.Empty)
        {
            Debug.Log(txt);
        }
    }

    void ReSetUI()
    {
        // The Unity object truth test lets either label be left unassigned without an error.
        if (oneKillText)
        {
            oneKillText.color = isOneKill ? GColor.Game_Color_1 : GColor.Black;
        }
        if (noMonsterText)
        {
            noMonsterText.color = isNoMonster ? GColor.Game_Color_1 : GColor.Black;
        }
    }

    public void OnClickEventButton()
    {
        if (InputText03.text != string.Empty)
        {
            // Convert.ToInt32 throws on non-numeric text. The event fires with the player's own
            // GameObject as its source.
            int id = Convert.ToInt32(InputText03.text);
            Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(MonoSingleton<PlayerManager>.Inst.Self.gameObject, id, 255, 255, 0);
        }
    }

    public void OnRefreshNpcSeeFlag()
    {
        MonoSingleton<NpcManager>.Inst.RefreshSeeFlag();
    }

    public void OnRefreshUrlText()
    {
        if (InputText03.text != string.Empty)
        {
            urlText.text = InputText03.text;
            urlPic.text = InputText03.text;
        }
    }

    public void OnRefreshTitle()
    {
        if (InputText03.text != string.Empty)
        {
            // ushort.Parse throws on anything outside 0 to 65535 or on non-numeric text.
            TPacket.PushWord(ushort.Parse(InputText03.text));
            GSocket.SendMsg(4, 118, true, null);
        }
    }

    public void OpenPubUI()
    {
        // The prompt text is written back into the field, so a field that still shows the prompt
        // counts as empty and the method returns without navigating.
        if (InputText01.text == ("請輸入酒館編號") || InputText01.text == string.Empty)
        {
            InputText01.text = ("請輸入酒館編號");
            return;
        }
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        // The number is narrowed to byte, so 300 becomes 44. Page 12 receives {1, nowKind}.
        Singleton<PubSys>.Inst.nowKind = (byte)StringUtil.ToInt( InputText01.text );     //InputText01.text 數值
        MonoSingleton<UGUIManager>.Inst.NextPage(12, new int[2]{1,Singleton<PubSys>.Inst.nowKind});
    }

    /// <summary>
    /// Each shortcut closes the debug panel first when it is visible, then opens its target page or
    /// system.
    /// </summary>
    public void OpenBingoUI()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage( 777 );
    }
    public void OpenGrowItemUI()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        Singleton<OptionsSys>.Inst.OpenNextPage( OptionsSys.eOptionsUI.GrowItem );
    }

    public void OpenStore()
    {
        // The three fields are checked in order, and only the first empty one gets its prompt
        // before the method returns. Page 80 then receives the three numbers in field order.
        if (InputText01.text == ("商店介面種類編號") || InputText01.text == string.Empty)
        {
            InputText01.text = ("商店介面種類編號");
            return;
        }
        if (InputText02.text == ("商店編號") || InputText02.text == string.Empty)
        {
            InputText02.text = ("商店編號");
            return;
        }
        if (InputText03.text == ("NPC商店區分") || InputText03.text == string.Empty)
        {
            InputText03.text = ("NPC商店區分");
            return;
        }
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage(80, new int[3] { StringUtil.ToInt(InputText01.text), StringUtil.ToInt(InputText02.text), StringUtil.ToInt(InputText03.text) });
    }
    public void CloseDebugUI()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
    }
    public void OpenDungeonUI( int kind )
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage(48, new int[1]{ kind });
    }

    public void OpenTreasureHunter()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage(111);
    }

    public void OpenCardUI()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage(127);
    }

    public void OpenDailySignIn()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage(87);
    }

    public void OpenSworn()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage(113, new int[1] { 1});
    }

    public void OpenContest()
    {
        ushort i_value;
        // Parsing runs before the panel closes, so an invalid number only logs and leaves the
        // panel open.
        if (!ushort.TryParse(InputText03.text, out i_value))
        {
            UnityEngine.Debug.Log("編號錯誤");
            return;
        }
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<BattleSys>.Inst.SendPartyBattle( i_value );
    }

    public void OpenAuction()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        Singleton<AuctionSys>.Inst.OpenUI(AuctionSys.eAuction.Fair);
    }

    public void OpenLeaderboard()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage(106, new int[1]{255});
    }

    public void OpenNewTeach()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        Singleton<TeachSys>.Inst.RunTeach( ETeachKind.NewHand );
    }

    public void NextNewTeach()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        Singleton<TeachSys>.Inst.NextStep();
    }

    public void ShowRoleCount()
    {
        Singleton<RoleCountSys>.Inst.ShowRoleCount();
        Singleton<RoleCountSys>.Inst.ShowRoleWordCount();
        Singleton<RoleCountSys>.Inst.ShowRoleDWordCount();
    }

    public void OpenMissionDiary()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage( 44 );
    }

    public void OpenTreasure()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage( 60 );
    }

    public void ShowBusyLoading()
    {
        Singleton<LoadingSys>.Inst.ShowLoadingList();
    }

    public void OpenFactionActivity()
    {

        if (InputText01.text == ("軍團福利種類參數") || InputText01.text == string.Empty)
        {
            InputText01.text = ("軍團福利種類參數");
            return;
        }
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage(138, new int[1] { StringUtil.ToInt(InputText01.text) });
    }

    public void OpenLimitedProduct()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        Singleton<LimitedProductSys>.Inst.OpenUI(LimitedProductSys.eLimitedKind.LimitedProdcut );
    }

    public void OpenContinuous()
    {
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 999 ))
            MonoSingleton<UGUIManager>.Inst.CloseUI( 999 );
        MonoSingleton<UGUIManager>.Inst.NextPage( 60, new int[1] { 1 } );
    }

    protected override void OnShow( bool isShow )
    {
    }

    protected override void OnLoadComplete()
    {
        ReSetUI();
        // Listeners are added once, here, so this method must not run again on the same instance
        // or each click would fire twice.
        replaceInput.onEndEdit.AddListener(a => { OnSubmitReplace(); });
        OpenDOTweenBtn.onClick.AddListener(() => { OpenDOTWeen();});



        AddTween.onClick.AddListener(() => { DoAddTWeen();});
		PlayTween.onClick.AddListener(() => { DoPlayTween();});
		PauseTween.onClick.AddListener(() => { DoPauseTWeen();});
		StopTween.onClick.AddListener(() => { DoStopTween();});
		RestartTween.onClick.AddListener(() => { DoRestartTween();});
		ClearAllTween.onClick.AddListener(() => { DoClearAllTween();});
        SaveCurrentTween.onClick.AddListener(() => { OnSaveCurrent(); });
        SaveAllTweenPlay.onClick.AddListener(() => { OnSaveAll();});
        GetPlay.onClick.AddListener(() => { OnGetPlay();});
        Btn_DailySignIn.onClick.AddListener(OpenDailySignIn);
        Btn_Sworn.onClick.AddListener(OpenSworn);
        // mSeq starts paused and is not auto-killed, so it survives completion and can be
        // replayed, restarted or tested with IsSeqStarted.
        mSeq = DOTween.Sequence().Pause().SetAutoKill(false).SetRecyclable(true);

        //預視 相關
        GameObject tCamera = new GameObject("TweenCamera");
        // Layer 5 is Unity's built-in UI layer.
        tCamera.layer = 5;
        mTWeenCamera = tCamera.AddMissingComponent<Camera>();
        mControl = mTWeenCamera.gameObject.AddComponent<CameraControl>();
        if (MonoSingleton<PlayerManager>.Inst.Self != null)
        {
            mControl.Target = MonoSingleton<PlayerManager>.Inst.Self.transform;
        }
        // The preview camera renders into a 1024x1024 texture with a 24-bit depth buffer, which
        // TWeenMonitor shows.
        showCamera = new RenderTexture(1024, 1024, 24, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        showCamera.wrapMode = TextureWrapMode.Clamp;
        showCamera.filterMode = FilterMode.Bilinear;
        mTWeenCamera.targetTexture = showCamera;
        TWeenMonitor.texture = showCamera;
        mControl.Damping = 5f;
        mControl.Distance = -10f;
        mControl.Height = 10;
        mTWeenCamera.transform.rotation = Quaternion.Euler(new Vector3(40, 0, 0));
        // This assignment replaces the player target set above, so the preview follows the scene's
        // CameraControl whether or not a player exists.
        mControl.Target = MonoSingleton<SceneSys>.Inst.CameraControl.transform;

        mTweenList = new Event_ListBox2(ListRoot);
        mTweenList.Set_BtnSize(190f, 50f);
        mTweenList.Set_ViewSize(190f, 220f);

        // Moves the workspace and then the toggle button to the end of the sibling order, so they
        // draw above earlier siblings.
        DOTweenObj.transform.SetSiblingIndex(transform.childCount - 1);
        OpenDOTweenBtn.transform.SetSiblingIndex(transform.childCount);


    }

    public override string ResName
    {
        get
        {
            return "UI999";
        }
    }

    #region DOTween 工作區域
    public void OpenDOTWeen()
    {
        // isOpening blocks a second toggle while the 2.5-second button rotation is running, and
        // OnComplete clears it.
        if (isOpening)
        {
            return;
        }
        bool IsOpen = !DOTweenObj.activeSelf;
    
        isOpening = true;
        if (IsOpen)
        {

            // Opening rotates the button to 180 degrees and, as the rotation starts, drops the
            // workspace from y = 115 to 0 with a bounce.
            OpenDOTweenBtn.transform.DORotate(new Vector3(0f, 0f, 180f), 2.5f, RotateMode.Fast).OnStart(() => ShowOpenDOTWeen()).OnComplete(() => { isOpening = false; });


        }
        else
        {

            // Closing slides the workspace to y = 125 over 2 seconds and deactivates it only after
            // the 2.5-second rotation ends, so the slide stays visible.
            OpenDOTweenBtn.transform.DORotate(new Vector3(0f, 0f, 0f), 2.5f, RotateMode.Fast).OnStart(() => ShowCloseDOTWeen()).OnComplete(() => { DOTweenObj.SetActive(false); isOpening = false; });
            
        }

    }

    void ShowOpenDOTWeen()
    {
        DOTweenObj.transform.position = new Vector3(DOTweenObj.transform.position.x, 115, DOTweenObj.transform.position.z);

        DOTweenObj.gameObject.SetActive(true);
        DOTweenObj.transform.DOMoveY(0f, 2.5f).SetEase(Ease.OutBounce);
    }
    void ShowCloseDOTWeen()
    {
        DOTweenObj.transform.DOMoveY(125f, 2f);
    }

    #endregion


    #region 新版

    void DoAddTWeen()
    {

        
        // Fields left blank keep the defaults of sTweenedItem(false). Each Convert call throws on
        // non-numeric text, so one bad field stops the add before anything is listed.
        tempTweenItem = new sTweenedItem(false);
        if (SceneIndex.text != string.Empty)
        {
            tempTweenItem.Sceneindex = Convert.ToUInt16(SceneIndex.text);
            
        }



        if (PlayTime.text != string.Empty)
        {
            tempTweenItem.duration = Convert.ToInt32(PlayTime.text);
        }
        if (OperateIndex.text != string.Empty)
        {
            tempTweenItem.targetindex = Convert.ToUInt16(OperateIndex.text);
        }


        if (X1.text != string.Empty)
        {
            tempTweenItem.x1 = Convert.ToInt32(X1.text);
        }
        if (Y1.text != string.Empty)
        {
            tempTweenItem.y1 = Convert.ToInt32(Y1.text);
        }
        if (Z1.text != string.Empty)
        {
            tempTweenItem.z1 = Convert.ToInt32(Z1.text);
        }


        if(X2.text != string.Empty)
        {
            tempTweenItem.x2 = Convert.ToInt32(X2.text);
        }
        if (Y2.text != string.Empty)
        {
            tempTweenItem.y2 = Convert.ToInt32(Y2.text);
        }
        if (Z2.text != string.Empty)
        {
            tempTweenItem.z2 = Convert.ToInt32(Z2.text);
        }


        if (param1.text != string.Empty)
        {
            tempTweenItem.param[0] = Convert.ToInt32(param1.text);
        }
        if (param2.text != string.Empty)
        {
            tempTweenItem.param[1] = Convert.ToInt32(param2.text);
        }
        if (param3.text != string.Empty)
        {
            tempTweenItem.param[2] = Convert.ToInt32(param3.text);
        }
        if (param4.text != string.Empty)
        {
            tempTweenItem.param[3] = Convert.ToInt32(param4.text);
        }
        if (param5.text != string.Empty)
        {
            tempTweenItem.param[4] = Convert.ToInt32(param5.text);
        }
  


     
        // Combo box indices are cast straight to the enums, so each box's option order must match
        // its enum's declaration order.
        tempTweenItem.RoleKind = (ETweenTargetKind)(byte)cbSelfKind.Index;
        tempTweenItem.TargetKind = (ETweenTargetKind)(byte)cbTargetKind.Index;
        tempTweenItem.TweenActionKind = (ETweenActionKind)(byte)cbActionKind.Index;
        tempTweenItem.TweenActionCustomKind = (ETweenActionCustomKind)(byte)cbCustomActionKind.Index;
        tempTweenItem.AddKind = (ETweenAddKind)(byte)cbAddKind.Index;
                    

        // A started or completed sequence cannot take new steps at its end, so a fresh one is built
        // and every listed item, the new one included, is added to it again.
        if (IsSeqStarted())      //已結束，可以做新的清單
        {
           
            // SetTween is false because RebuildSeq adds every listed item, this one included, to
            // the new sequence.
            AddTweenedItem(tempTweenItem, false);
            RebuildSeq();

        }
        else    //已串成一個，跳下一個出來。	
        {
            // The item is appended to the current unstarted sequence, and the returned tween is
            // kept on the item.
            AddTweenedItem(tempTweenItem);
        }

    }

    void AddTweenedItem(sTweenedItem data,bool SetTween = true)
    {
        var item = mTweenList.Add_Obj<TweenedEditItem>(ListClone);
        item.TweenData = data;
        if (SetTween)
        {
            item.MyTween = Singleton<TweenedItemSys>.Inst.SetSequenceAction(mSeq, item.TweenData);
        }

    }
        
    bool IsSeqStarted()
    {
        // True once the sequence has completed, is playing, or has advanced at all, which includes
        // being paused partway.
        return mSeq.IsComplete() || mSeq.IsPlaying() || mSeq.Elapsed() > 0f;
    }

    /// <summary>
    /// A fresh paused sequence holding every listed item.
    /// </summary>
    void RebuildSeq()
    {
        mSeq = DOTween.Sequence().Pause().SetAutoKill(false).SetRecyclable(true);
        var itss = mTweenList.GetItems<TweenedEditItem>();
        // GetItems may return null, and then the new sequence stays empty.
        for (int i = 0; itss != null && i < itss.Count; i++)
        {
            Singleton<TweenedItemSys>.Inst.SetSequenceAction(mSeq, itss[i].TweenData);
        }
    }

    void DoAddTweenPlay(ref sTweenPlay play)
    {
        // Rebuild first when needed, so the loaded items are appended to a fresh sequence after
        // the items already listed.
        if (IsSeqStarted())
            RebuildSeq();
        for(int i = 0; i < play.TweenAy.Length; i++)
        {
            AddTweenedItem(play.TweenAy[i]);
        }
    }



    void DoPlayTween()
    {
        mSeq.Play();
    }

    void DoPauseTWeen()
    {
        mSeq.Pause();
    }

    void DoStopTween()
    {
        // Complete jumps every tween to its end state instead of rewinding.
        mSeq.Complete();
    }

    void DoRestartTween()
    {
        // Restart(true) replays from the start and includes any start delay.
        mSeq.Restart(true);
    }

    void DoClearAllTween()
    {
        // Kill(true) completes the sequence before killing it, so targets are left at their end
        // values. The scene camera then goes back to auto-follow, and tween following stops before
        // the list is emptied.
        mSeq.Kill(true);
        mSeq = DOTween.Sequence().Pause().SetAutoKill(false).SetRecyclable(true);
        MonoSingleton<SceneSys>.Inst.CameraControl.AutoFollowTarget = true;
        Singleton<TweenedItemSys>.Inst.StopFollow();

        mTweenList.ClearData();
    }


    List<TweenedEditItem> mTweenRefList;
    void OnSaveCurrent()
    { 
        if(mTweenRefList != null)
        {
            mTweenRefList.Clear();
        }
        mTweenRefList = mTweenList.GetItems<TweenedEditItem>();
        if (mTweenRefList == null) { return; }
        ushort pID = 1;


        

            // Convert.ToUInt16 throws on empty or non-numeric text, so PlayID must hold a number
            // from 0 to 65535.
            pID = Convert.ToUInt16(PlayID.text);
        

        // The play is built from the current scene ID, the play ID and the listed items.
        sTweenPlay playData = new sTweenPlay(MonoSingleton<SceneSys>.Inst.SceneID, pID, mTweenRefList);
	}

    void OnSaveAll()
    {
    }

    void OnGetPlay()
    {
        // Convert.ToUInt16 throws on empty or non-numeric PlayID text.
        ushort pID = Convert.ToUInt16(PlayID.text);
        sTweenPlay play = Singleton<GData>.Inst.GetTweenPlay(pID);
        // A PlayID of 0 in the result means no play was found, and nothing is added.
        if(play.PlayID != 0)
        {
            DoAddTweenPlay(ref play);
        }
    }
	#endregion
}
