/*
 * Runs the formation screen: the player arranges warriors on a nine-slot grid in four modes, which
 * are own-team formation, party formation, a view-only mode and a warrior-support page. Update
 * casts a ray from the UI camera every frame, so the player can press a collider named "PosObj",
 * drag that slot's render-texture model and drop it on another slot; FormationSys does the swap,
 * and coroutines re-place the models afterwards. OnShow, ChangePage and ChangeNowTeam all funnel
 * into UpdateUI, which refreshes the header, the slot icons and the models for the current
 * mUIState. ShowModel counts the model loads it starts and LoadEnd counts the ones that finish, so
 * Update highlights the selection only once the two counts match. The nested WarriotSupport class
 * drives six support boxes, and TeamParty keeps three party members' data and answers slot lookups
 * for party mode.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MyIails;

/// <summary>
/// 編隊系統
/// </summary>
public class UI013_Formation : BaseUGUI
{

    /// <summary>
    /// The numeric values double as page indices: ChangePage casts its page number straight to
    /// UIState, so Formation=0, Party=1, ShowInfo=2, Support=3 must stay in the same order as
    /// mPageObj and mPageBtnObj.
    /// </summary>
    public enum UIState : int { Formation = 0, Party, ShowInfo, Support }
    /// <summary>
    /// States of Update's drag machine: Wait looks for a press on a slot, Drag follows the held
    /// pointer and settles the move on release.
    /// </summary>
    public enum DragState : int { Wait = 0, Drag }

    /// <summary>
    /// Size of the page and page-button arrays; UpdateUI shows the button at index 3, the support
    /// tab, only in Formation mode.
    /// </summary>
    private const byte PAGE_NUM = 4;
    /// <summary>
    /// Number of grid slots. Update enables this many colliders when a drag starts, UpdateChoose
    /// and ShowModel walk indices 0 to 8, and TeamParty.ModelObj uses the same size, so every one
    /// of the nine collider entries must be assigned.
    /// </summary>
    private const byte MaxColliderCount = 9;

    /// <summary>
    /// Current mode. Nearly every method branches on it, and Update returns early in ShowInfo,
    /// which makes that mode view-only.
    /// </summary>
    public UIState mUIState;
    public float mUILenthX;
    public float mUILenthY;
    public float mTexW;
    public float mTexH;
    /// <summary>
    /// One effect handle per slot icon, indexed in step with mWarIcon. UpdateWarIcon hands back any
    /// previous effect before it rebuilds, and in Formation mode it plays a new one on each empty
    /// unlocked slot.
    /// </summary>
    public EffectData[] mIconEffect = new EffectData[(int)GConst.Num_BattleFormation];

    /// <summary>
    /// PageObj[0] 編隊系統
    /// PageObj[1] 隊伍編組
    /// PageObj[2] 檢視陣型
    /// </summary>
    [SerializeField]
    public GameObject[] mPageObj = new GameObject[PAGE_NUM];
    /// <summary>
    /// Page tab buttons. UpdatePageObj greys every assigned entry and then colours the one at
    /// mNowPage, so the current page's button must be assigned.
    /// </summary>
    [SerializeField]
    public Button[] mPageBtnObj = new Button[PAGE_NUM];
    /// <summary>
    /// Team selector buttons. UpdateUI tints the button whose index equals mNowTeam white and the
    /// rest gray, and it also recolours each button's child text named "L01".
    /// </summary>
    [SerializeField]
    public Button[] mTeamBtnObj = new Button[(int)GConst.Num_BattlePosAy];

    /// <summary>
    /// Shown only in Formation mode, as are mNowTeamBtn and the support tab.
    /// </summary>
    public GameObject mUseFormationObj;
    public GameObject[] mPosObj;
    public GameObject mInfoBtn;
    public GameObject mDoNothingGroup;
    /// <summary>
    /// Hidden by OpenFormationList while the choose-warrior UI is open, and shown again by the next
    /// UpdateUI.
    /// </summary>
    public GameObject mDragGroup;

    //陣法道具
    public Image mUseImage;
    /// <summary>
    /// Together with mUseImage, these fields make up the panel that UpdateUseInfo fills from the
    /// equipped formation item. In Formation mode below player level 8, UpdateUI overwrites the
    /// name and the image afterwards.
    /// </summary>
    public Text mUseName;
    public Text mUseLv;
    public Text mUseApt;
    public Text mUseInfo;
    public Image mUseAptBack;
    /// <summary>
    /// Label and dot set by SetFormaUpBtnLab; the dot is visible only for state 2.
    /// </summary>
    public Text mFormaUpBtnText;
    public Text mTitleName;
    /// <summary>
    /// UpdateUI moves this title to x 220, or to x 260 in Party mode.
    /// </summary>
    public RectTransform mTitleObj;
    public GameObject mFormaUpDot;
    /// <summary>
    /// mWarText and mLeaderText get one pair of texts in Formation and ShowInfo, and another pair
    /// in Party.
    /// </summary>
    public Text mWarText;
    public Text mLeaderText;
    public Vector3 mSingleModelTexPos;

    [SerializeField]
    public Text[] mOpenLvTextAy;

    /// <summary>
    /// Slot portraits, one per formation member. mWarIconColor and mWarIconBtn are indexed in step
    /// with this array, and DoClickWarriorIcon maps buttons G01 to G06 onto indices 0 to 5.
    /// </summary>
    [SerializeField]
    public Image[] mWarIcon;
    [SerializeField]
    public Image[] mWarIconColor;
    /// <summary>
    /// Indexed as i - 2, so slots 0 and 1 never show a status text; only slots 2 and up can show
    /// offline-style labels in Party mode.
    /// </summary>
    [SerializeField]
    public Text[] mOnlineTxt;

    /// <summary>
    /// 戰士限制層Obj
    /// </summary>
    [SerializeField]
    public Image[] mWarIconBlock;
    [SerializeField]
    public Button[] mWarIconBtn;
    /// <summary>
    /// Shown again by UpdateUI whenever a grid mode is entered.
    /// </summary>
    public Button mChangeWarBtn;
    /// <summary>
    /// UpdateUI moves this arrow to x 180 in Formation and to x 312 in Support.
    /// </summary>
    public GameObject BtnArrow;
    /// <summary>
    /// 現在選擇隊伍
    /// </summary>
    private int mNowTeam;

    /// <summary>
    /// Index into mPageObj and mPageBtnObj. It is set by ChangePage, by the plain OnShow (always 0)
    /// and by OnShow(int[]) from a one-based page number.
    /// </summary>
    private byte mNowPage;
    /// <summary>
    /// 拖拉狀態
    /// </summary>
    private DragState mDragState;

    /// <summary>
    /// 拖拉的Index　全域
    /// </summary>
    private int mNowDragIndex;

    /// <summary>
    /// Drop-target floor, reached through the accessors below; FormationSys shows it during a drag
    /// and hides it on release through SetTargetFloorActive.
    /// </summary>
    public GameObject mTargetFloorObj;
    public RawImage mFloorImg;
    public RawImage mTargetFloorImg;
    public RawImage mRawImage2;
    public Image mUseIcon;

    /// <summary>
    /// Count of model loads ShowModel has started. mWaitModelCount counts LoadEnd callbacks. While
    /// mWaitModelFlag is set and the two counts match, Update runs UpdateChoose once and clears the
    /// flag. If ShowModel finds no warriors, both counts stay 0, so the highlight runs on the next
    /// Update.
    /// </summary>
    public byte mLoadModelCount;
    public byte mWaitModelCount;
    public bool mWaitModelFlag;

    /// <summary>
    /// Shown only in Formation mode.
    /// </summary>
    public GameObject mNowTeamBtn;

    /// <summary>
    /// 設定是否初始人物的變數
    /// </summary>
    public bool mInitManTempFlag = true;
    /// <summary>
    /// Set to false by WarriotSupport.SelectWarrior before it opens the role list. On the way back,
    /// OnShow(int[]) then keeps the current page and mode instead of reading its arguments, and
    /// sets the flag back to true. RefleshUI and WarriotSupport.Init also branch on it.
    /// </summary>
    public bool isMainOpen = true;

    /// <summary>
    /// Read-only view of the selected grid slot, for other classes.
    /// </summary>
    public int NowDragIndex { get { return mNowDragIndex; } }
    public GameObject GetTargetFloorObj() { return mTargetFloorObj; }
    public RawImage GetTargetFloorSpr() { return mTargetFloorImg; }

    /// <summary>
    /// Scratch values reused by Update every frame, so no new ray or hit array is kept between
    /// frames.
    /// </summary>
    private Vector3 screenPoint;
    private Ray ray;
    private RaycastHit[] hitInfo;
    private RaycastHit hit;
    private byte lastShowPos;
    private Camera mTxtCamera;

    /// <summary>
    /// Parent transform of the loaded models; ShowModel passes it to each load. UpdateUI moves it
    /// to (133, -60) outside Formation and to (0, -60) in Formation.
    /// </summary>
    public GameObject mMgrObj;

    /// <summary>
    /// Gold display, shown only on the Support page; RefleshUI writes the player's gold into its
    /// child "L01".
    /// </summary>
    public GameObject GoldObj;

    /// <summary>
    /// Slot colliders. Update enables all nine when a drag begins, so the drop target can be hit by
    /// the ray.
    /// </summary>
    public BoxCollider[] mWarriorCollider = new BoxCollider[MaxColliderCount];

    /// <summary>
    /// Support page logic; UpdateUI calls its Init whenever Support mode is entered.
    /// </summary>
    [SerializeField]
    public WarriotSupport mWarriotSupportUI;

    /// <summary>
    /// 組隊系統
    /// </summary>
    [SerializeField]
    public TeamParty mTeamPartyUI;

    /// <summary>
    /// Per-frame input handler. It casts a ray from the UI camera, and in Wait it starts a drag
    /// when the pointer presses a "PosObj" slot that holds a warrior. In Drag it moves that model
    /// with the pointer and highlights the hovered slot. On release it asks FormationSys to move
    /// the warrior, then re-places the models one frame later.
    /// </summary>
    private void Update()
    {

        // Input is ignored while the choose-warrior UI opened by OpenFormationList is up, during a
        // tutorial, and in view-only mode.
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIName.UI029_ChooseWarrior)) { return; }
        if (Singleton<TeachSys>.Inst.IsTeach) { return; }
        if (mUIState == UIState.ShowInfo) { return; }

        // Deferred highlight. It waits until every model ShowModel started has reported through
        // LoadEnd, so UpdateChoose colours models that have finished loading.
        if (mWaitModelFlag && mWaitModelCount == mLoadModelCount)
        {
            UpdateChoose();
            mWaitModelFlag = false;
        }

        // The ray comes from the UI camera rather than the main camera, so the slot colliders have
        // to sit where that camera can hit them.
        screenPoint = Input.mousePosition;
        ray = MonoSingleton<UGUIManager>.Inst.UICamera.ScreenPointToRay(screenPoint);


        // Editor aid only; Debug.DrawRay appears in the Scene view and has no effect on the game.
        Debug.DrawRay(ray.origin, ray.direction * 1000, Color.yellow);

        switch (mDragState)
        {
            case DragState.Wait:
                // Only the first hit named "PosObj" is used; Physics.RaycastAll does not sort its
                // hits by distance.
                if (Input.GetMouseButtonDown(0))
                {

                    hitInfo = Physics.RaycastAll(ray);
                    for (int i = 0; i < hitInfo.Length; i++)
                    {
                        if (hitInfo[i].transform.gameObject.name == "PosObj")
                        {
                            hit = hitInfo[i];
                            FormationDragUnit mTemp = hit.transform.gameObject.GetComponent<FormationDragUnit>();
                            // Sentinel for "no warrior found". If it is still 255 after the
                            // lookup, the press is ignored: the return ends this frame's Update
                            // and no drag starts.
                            int mIcon = 255;
                            switch (mUIState)
                            {
                                case UIState.Formation:
                                    // The info popup follows the pressed slot before occupancy is
                                    // checked; SetMemberObj hides the popup on its own when the
                                    // slot is empty.
                                    SetMemberObj((byte)mTemp.Index);
                                    sBattlePosAy mNowFormation = Singleton<FormationSys>.Inst.GetFormation((byte)mNowTeam);
                                    for (int j = 0; j < mNowFormation.batMan.Length; j++)
                                    {
                                        // The loop does not break, so the last entry with this
                                        // grid slot wins. An entry whose WIdx is 255 sets mIcon
                                        // back to 255 and counts as empty.
                                        if (mNowFormation.batMan[j].TeamPos == mTemp.Index)
                                        {
                                            mIcon = mNowFormation.batMan[j].WIdx;
                                        }
                                    }
                                    if (mIcon == 255)
                                    {
                                        D.log("Pos has no man");
                                        return;
                                    }
                                    break;
                                case UIState.Party:
                                    // Party popups take one-based positions, hence Index + 1. The
                                    // party lookups compare stored positions as given, while
                                    // SearchWarriorOnlineByPos adds the 1 itself.
                                    mTeamPartyUI.SetMemberObj((byte)(mTemp.Index + 1));
                                    sPartyPosMan[] mTempFormate = Singleton<FormationSys>.Inst.GetPartyFormation();
                                    for (int j = 0; j < mTempFormate.Length; j++)
                                    {
                                        // Entries with WarID 0 are skipped; the warrior ID itself
                                        // becomes the occupancy marker.
                                        if (mTempFormate[j].WarID != 0)
                                        {
                                            if (mTempFormate[j].Pos == mTemp.Index)
                                            {
                                                mIcon = mTempFormate[j].WarID;
                                            }
                                        }
                                    }
                                    if (mIcon == 255)
                                    {
                                        D.log("Pos has no man");
                                        return;
                                    }
                                    break;
                            }

                            // The drag starts from the pressed slot, and the highlight moves to
                            // that slot immediately.
                            mNowDragIndex = mTemp.Index;
                            UpdateChoose();
                            mDragState = DragState.Drag;
                            for (int j = 0; j < MaxColliderCount; j++)
                            {
                                mWarriorCollider[j].enabled = true;
                            }
                            // Leaves the hit loop after the first slot, so overlapping slot
                            // colliders cannot start two drags.
                            break;
                        }
                    }
                }
                break;
            case DragState.Drag:
                if (Input.GetMouseButton(0))
                {
                    // && binds tighter than ||, so this reads (non-leader in Party) or ShowInfo.
                    // Non-leaders can select a slot but not move models; on release they still
                    // reach the put-down branch, which skips the move for them.
                    if (!mTeamPartyUI.IsLeader && mUIState == UIState.Party || mUIState == UIState.ShowInfo) { return; }
                    Singleton<FormationSys>.Inst.SetTargetFloorActive(true);
                    CloseMemberObj();
                    switch (mUIState)
                    {
                        case UIState.Formation:
                            //處理角色選取
                            RenderTextureManager.SetPosition(mNowDragIndex, Singleton<FormationSys>.Inst.CheckLimit((Input.mousePosition - new Vector3(Screen.width / 2f, Screen.height / 2f + 50f, 400f)) * Singleton<GData>.Inst.GameWidthScale));
                            break;
                        case UIState.Party:
                            // A slot whose member reports online state 2 cannot be dragged. The
                            // state drops back to Wait without re-placing the model.
                            if (mTeamPartyUI.SearchWarriorOnlineByPos((byte)mNowDragIndex) == 2)
                            {
                                mDragState = DragState.Wait;
                                return;
                            }

                            //處理角色選取
                            Vector3 mPos = (Input.mousePosition - new Vector3(Screen.width / 2f, Screen.height / 2f + 50f, 400f)) * Singleton<GData>.Inst.GameWidthScale;
                            // Compensates for the x offset of 133 that UpdateUI gives mMgrObj
                            // outside Formation, before the same clamping as in Formation.
                            mPos.x = mPos.x - 133f;
                            Vector3 mMovePos = Singleton<FormationSys>.Inst.CheckLimit(mPos);

                            RenderTextureManager.SetPosition(mNowDragIndex, mMovePos);
                            break;
                    }

                    // Hover feedback: the first slot under the pointer updates the target floor. A
                    // "PosObj" without a FormationDragUnit ends this frame early.
                    hitInfo = Physics.RaycastAll(ray);
                    for (int i = 0; i < hitInfo.Length; i++)
                    {
                        if (hitInfo[i].transform.gameObject.name == "PosObj")
                        {
                            hit = hitInfo[i];
                            FormationDragUnit mTemp = hit.transform.gameObject.GetComponent<FormationDragUnit>();
                            if (mTemp == null)
                            {
                                return;
                            }
                            Singleton<FormationSys>.Inst.UpdateTargetFloor(mTemp.Index);
                            break;
                        }
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    D.log("Put down");
                    Singleton<FormationSys>.Inst.SetTargetFloorActive(false);
                    // Drop resolution uses the same first-"PosObj" rule as the press.
                    hitInfo = Physics.RaycastAll(ray);
                    for (int i = 0; i < hitInfo.Length; i++)
                    {
                        if (hitInfo[i].transform.gameObject.name == "PosObj")
                        {
                            hit = hitInfo[i];
                            FormationDragUnit mTemp = hit.transform.gameObject.GetComponent<FormationDragUnit>();
                            if (mTemp == null)
                            {
                                return;
                            }
                            int mTargetIndex = mTemp.Index;
                            switch (mUIState)
                            {
                                case UIState.Formation:
                                    // FormationSys decides whether the move is allowed. Both
                                    // outcomes start a coroutine that re-places the models one
                                    // frame later, and ChangeFormationSucess runs either way.
                                    if (!Singleton<FormationSys>.Inst.ProcessFormation(mNowDragIndex, mTargetIndex, mNowTeam))
                                    {
                                        CoroutineMgr.StartCoroutineEx(BackModel());
                                    }
                                    else
                                    {
                                        CoroutineMgr.StartCoroutineEx(ReturnModel());
                                    }
                                    Singleton<FormationSys>.Inst.ChangeFormationSucess();
                                    SetMemberObj((byte)mTemp.Index);
                                    break;
                                case UIState.Party:
                                    // Only the party leader's drop moves anything; for other
                                    // members only the popup follows the target slot.
                                    if (mTeamPartyUI.IsLeader)
                                    {
                                        if (mTeamPartyUI.SearchWarriorOnlineByPos((byte)mNowDragIndex) == 2)
                                        {
                                            mDragState = DragState.Wait;
                                            return;
                                        }
                                        if (!Singleton<FormationSys>.Inst.ProcessPartyFormation(mNowDragIndex, mTargetIndex, mNowTeam))
                                        {
                                            CoroutineMgr.StartCoroutineEx(BackModel());
                                        }
                                        else
                                        {
                                            CoroutineMgr.StartCoroutineEx(ReturnModel());
                                            // The new party layout goes to the server only after a
                                            // successful leader move.
                                            mTeamPartyUI.SendTeamMemberPos();
                                        }
                                    }
                                    Singleton<FormationSys>.Inst.ChangeFormationSucess();
                                    mTeamPartyUI.SetMemberObj((byte)(mTemp.Index + 1));
                                    break;
                            }
                            // The selection moves to the drop slot even when the move was refused.
                            mNowDragIndex = mTargetIndex;
                            break;
                        }
                        // Runs for each non-slot hit that comes before the first "PosObj", so
                        // several BackModel coroutines may start; the break above skips this once
                        // a slot is found.
                        CoroutineMgr.StartCoroutineEx(BackModel());
                    }

                    // The release hit nothing at all, so the models are put back.
                    if (hitInfo.Length == 0)
                    {
                        CoroutineMgr.StartCoroutineEx(BackModel());
                    }
                    D.log("Now Pos : " + mNowDragIndex);
                    // The early returns above skip this reset; a "PosObj" without a
                    // FormationDragUnit leaves the state in Drag until the next release.
                    mDragState = DragState.Wait;
                }
                break;
        }
    }

    /// <summary>
    /// Waits one frame, then asks FormationSys to re-place every model for Formation or Party mode;
    /// other modes do nothing.
    /// </summary>
    private IEnumerator BackModel()
    {
        yield return 0;
        switch (mUIState)
        {
            case UIState.Formation:
                Singleton<FormationSys>.Inst.SetModelPos();
                break;
            case UIState.Party:
                Singleton<FormationSys>.Inst.SetPartyPos();
                break;
        }
    }

    /// <summary>
    /// Same steps as BackModel: one frame of delay, then re-placement for Formation or Party.
    /// </summary>
    private IEnumerator ReturnModel()
    {
        yield return 0;
        switch (mUIState)
        {
            case UIState.Formation:
                Singleton<FormationSys>.Inst.SetModelPos();
                break;
            case UIState.Party:
                Singleton<FormationSys>.Inst.SetPartyPos();
                break;
        }
    }

    /// <summary>
    /// Page buttons are recognised by name: B04 and B05 lead to page 0, and B05 is ignored in
    /// Formation and ShowInfo. B06 opens Support (page 3) only when CheckFunctionLock returns false
    /// and the player is level 38 or higher; before switching it sends the formation and rebuilds
    /// the warrior list. Unknown names fall through to page 0.
    /// </summary>
    public void ChangePage(GameObject obj)
    {
        byte mTempPage = 0;
        switch (obj.name)
        {
            case "B04":
                mTempPage = 0;
                break;
            case "B05":
                if (mUIState == UIState.Formation || mUIState == UIState.ShowInfo)
                {
                    return;
                }
                mTempPage = 0;
                break;
            case "B06":
                if (mUIState == UIState.Support)
                {
                    return;
                }

                if (!GFunction.CheckFunctionLock(EFunctionNum.FormationSupport, true))
                {
                    if (Singleton<GPlayerData>.Inst.Level.Lv < 38)
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(69971)); //解鎖戰士部隊等級不足。
                        return;
                    }

                    Singleton<FormationSys>.Inst.SendFormation();
                    Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.NoUse, WarriorSys.OutListKind.NoPlayer);
                    mTempPage = 3;
                }
                else
                {
                    return;
                }

                break;
        }
        // Page and mode are set together; this cast relies on the UIState order matching the page
        // order.
        mNowPage = mTempPage;
        mUIState = (UIState)mTempPage;
        //初始化
        UpdateUI();
    }

    //關閉UI
    public void CloseUI()
    {
        // During battle, closing goes back one page through ReturnUI instead of to the main UI.
        // Both paths hide models, send the formation and re-arm mInitManTempFlag, so the next
        // OnShow(int[]) in Formation or Support calls InitManTemp again.
        if (MonoSingleton<BattleSys>.Inst.IsInBattle)
        {
            ReturnUI();
            return;
        }
        RenderTextureManager.HideAll();
        Singleton<FormationSys>.Inst.SendFormation();
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        mInitManTempFlag = true;
    }

    /// <summary>
    /// Hides models and sends the formation before going back one page, and re-arms
    /// mInitManTempFlag.
    /// </summary>
    public void ReturnUI()
    {
        RenderTextureManager.HideAll();
        Singleton<FormationSys>.Inst.SendFormation();
        MonoSingleton<UGUIManager>.Inst.LastPage();
        mInitManTempFlag = true;
    }

    /// <summary>
    /// Icon buttons G01 to G06 map to formation entries 0 to 5; an unknown name falls back to entry
    /// 0.
    /// </summary>
    public void DoClickWarriorIcon(GameObject obj)
    {
        int mTempPos = 0;
        switch (obj.name)
        {
            case "G01":
                mTempPos = 0;
                break;
            case "G02":
                mTempPos = 1;
                break;
            case "G03":
                mTempPos = 2;
                break;
            case "G04":
                mTempPos = 3;
                break;
            case "G05":
                mTempPos = 4;
                break;
            case "G06":
                mTempPos = 5;
                break;
        }

        switch (mUIState)
        {
            case UIState.Formation:
                byte mLimitCount = Singleton<WarriorSys>.Inst.GetTeamLimitCount();
                // Only entries above the team limit are rejected, so a limit of 3 allows entries 0
                // to 3, the same rule UpdateWarIcon uses to lock icons.
                if (mTempPos > mLimitCount)
                {
                    return;
                }
                sBattlePosAy mBattlePosAy = Singleton<FormationSys>.Inst.GetFormation((byte)mNowTeam);
                // An occupied entry moves the selection to its grid slot; an empty one opens the
                // role list in mode 2.
                if (mBattlePosAy.batMan[mTempPos].WIdx != 255)
                {
                    mNowDragIndex = mBattlePosAy.batMan[mTempPos].TeamPos;
                    UpdateChoose();
                }
                else
                {
                    OpenWarriorList();
                }
                break;
            case UIState.Party:
                //處理點大頭貼選人邏輯

                sPartyPosMan[] posTemp = Singleton<FormationSys>.Inst.GetPartyFormation();
                // In Party, clicking an empty icon (WarID 0) does nothing.
                if (posTemp[mTempPos].WarID != 0)
                {
                    mNowDragIndex = posTemp[mTempPos].Pos;
                    UpdateChoose();
                }
                break;
        }
    }

    /// <summary>
    /// Leaves the screen: returns to the main UI and sends the formation, then starts navigation to
    /// one of two targets depending on player flag 814.
    /// </summary>
    public void DoClickNothingCanDoBtn()
    {

        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        Singleton<FormationSys>.Inst.SendFormation();
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(814))
        {
            GFunction.ClickUINavigate(InstructionType.Move, 10003);
        }
        else
        {
            GFunction.ClickUINavigate(InstructionType.Move, 10029);
        }
    }

    /// <summary>
    /// Formation only. It refuses, with a message, when the selected slot's entry has WIdx 0;
    /// otherwise it opens the role list in replace mode.
    /// </summary>
    public void DoClickChangeNowMan()
    {
        if (mUIState != UIState.Formation)
        {
            return;
        }

        sBattlePosAy mNowBattlePosAy = Singleton<FormationSys>.Inst.GetFormation(Singleton<FormationSys>.Inst.GetNowTeampTeam());
        for (int i = 0; i < mNowBattlePosAy.batMan.Length; i++)
        {
            if (mNowBattlePosAy.batMan[i].TeamPos == mNowDragIndex && mNowBattlePosAy.batMan[i].WIdx == 0)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(69973)); //此位置不是選擇戰士。
                return;
            }
        }
        OpenWarriorChangeList();
    }

    /// <summary>
    /// 變更隊伍
    /// </summary>
    /// <param name="obj"></param>
    public void ChangeNowTeam(GameObject obj)
    {
        // Team buttons B01 to B03 map to teams 0 to 2; an unknown name means team 0. Choosing the
        // current team does nothing. Otherwise FormationSys switches team first, the models are
        // hidden and rebuilt for the new team, and the formation is sent.
        byte mTemp = 0;
        switch (obj.name)
        {
            case "B01":
                mTemp = 0;
                break;
            case "B02":
                mTemp = 1;
                break;
            case "B03":
                mTemp = 2;
                break;
        }

        if (mNowTeam == mTemp)
        {
            return;
        }

        Singleton<FormationSys>.Inst.SetTeam(mTemp);
        mNowTeam = mTemp;
        ReSetAllModel();
        UpdateUI();
        Singleton<FormationSys>.Inst.SendFormation();

        if (mUIState == UIState.Formation || mUIState == UIState.Support)
        {
            Singleton<FormationSys>.Inst.FormationChangeShow();
        }
    }

    /// <summary>
    /// 重新設置模型
    /// </summary>
    public void ReSetAllModel()
    {
        // Hides every render-texture model; UpdateUI loads them again through UpdateModel.
        RenderTextureManager.HideAll();
    }

    /// <summary>
    /// ShowInfo only shows a message, and Party ignores the click. In other modes it hides the
    /// models, finds the entry at the selected slot, loads the full warrior list with that warrior
    /// current, and opens the role info page when SendFormation returns false; when it returns
    /// true, only OpenWarriorUIFlag is set.
    /// </summary>
    public void GoRoleInfoUI()
    {
        switch (mUIState)
        {
            case UIState.ShowInfo:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(20541));
                break;
            case UIState.Party:
                break;
            default:
                RenderTextureManager.HideAll();

                sBattlePosAy mNowBattlePosAy = Singleton<FormationSys>.Inst.GetFormation((byte)mNowTeam);
                for (int i = 0; i < mNowBattlePosAy.batMan.Length; i++)
                {
                    if (mNowBattlePosAy.batMan[i].TeamPos == mNowDragIndex)
                    {
                        Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal);
                        Singleton<WarriorSys>.Inst.SetNowRoleIdx(mNowBattlePosAy.batMan[i].WIdx);

                        if (!Singleton<FormationSys>.Inst.SendFormation())
                        {
                            MonoSingleton<UGUIManager>.Inst.NextPage(UIName.UI015_RoleInfo, new int[0]);
                        }
                        else
                        {
                            Singleton<FormationSys>.Inst.OpenWarriorUIFlag = true;
                        }
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 打開列表 編隊用
    /// </summary>
    /// 
    private void OpenWarriorList()
    {
        // Formation only; opens the role list with mode argument 2, where OpenWarriorChangeList
        // uses 3.
        if (mUIState != UIState.Formation)
        {
            return;
        }
        MonoSingleton<UGUIManager>.Inst.NextPage(UIName.UI016_RoleList, new int[] { 2 });
    }

    /// <summary>
    /// 打開戰士替換
    /// </summary>
    private void OpenWarriorChangeList()
    {
        // Formation only; mode argument 3 for the role list.
        if (mUIState != UIState.Formation)
        {
            return;
        }
        MonoSingleton<UGUIManager>.Inst.NextPage(UIName.UI016_RoleList, new int[] { 3 });
    }

    /// <summary>
    /// Resets the selection to the grid slot of the current team's first formation entry; UpdateUI
    /// calls this before loading models, so the deferred highlight lands there.
    /// </summary>
    public void SetFirstChoose()
    {
        mNowDragIndex = Singleton<FormationSys>.Inst.GetBattleFormation((byte)mNowTeam, 0).TeamPos;
    }
    /// <summary>
    /// Colours all nine slots: the selected one gets a highlight and every other one black.
    /// Formation always uses yellow. Party picks the colour from the owning member's number: 0
    /// yellow, 1 Game_Color_61, 2 Game_Color_71. A "no member" result of 3 leaves the selected
    /// model unchanged, and so do ShowInfo and Support. For example, selection 4 owned by member 1
    /// gives slot 4 Game_Color_61 and the other eight black.
    /// </summary>
    private void UpdateChoose()
    {
        
        int mTemp = 0;
        for (int i = 0; i < MaxColliderCount; i++)
        {
            if (mNowDragIndex == i)
            {
                switch (mUIState)
                {
                    case UIState.Formation:
                        RenderTextureManager.SetModelChoose((byte)i, GColor.Yellow);
                        break;
                    case UIState.Party:
                        mTemp = mTeamPartyUI.SearchWarriorMemberNumByPos((byte)i);
                        switch (mTemp)
                        {
                            case 0:
                                RenderTextureManager.SetModelChoose((byte)i, GColor.Yellow);
                                break;
                            case 1:
                                RenderTextureManager.SetModelChoose((byte)i, GColor.Game_Color_61);
                                break;
                            case 2:
                                RenderTextureManager.SetModelChoose((byte)i, GColor.Game_Color_71);
                                break;
                        }

                        break;
                }
            }
            else
            {
                RenderTextureManager.SetModelChoose((byte)i, GColor.Black);
            }
        }
    }

    /// <summary>
    /// A plain show always starts on page 0 in Formation mode with FormationSys's current team,
    /// then loads textures, builds the UI and starts the upgrade hint.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            mNowPage = 0;
            mUIState = UIState.Formation;
            mNowTeam = Singleton<FormationSys>.Inst.GetNowTeampTeam();
            UpdateTexture();
            UpdateUI();
            Singleton<FormationSys>.Inst.StartFormaUpFlag();
        }


    }

    /// <summary>
    /// pageAy[0] is a one-based page number and pageAy[1] the mode, so {2, 1} opens page 1 in
    /// Party. Both are read only while isMainOpen is set, and the array then needs two entries.
    /// Formation and Support call InitManTemp once until CloseUI or ReturnUI re-arms the flag.
    /// Party builds nothing here: TeamParty.Init sends a request, and OverridePartyFormation
    /// rebuilds the UI when it runs.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        if (isMainOpen)
        {
            mNowPage = (byte)(pageAy[0] - 1);
            mUIState = EnumUtil.ToEnum<UIState>(pageAy[1]);
        }
        else
        {
            isMainOpen = true;
        }
        mNowTeam = Singleton<FormationSys>.Inst.GetNowTeampTeam();
        UpdateTexture();

        switch (mUIState)
        {
            case UIState.Formation:
            case UIState.Support:
                if (mInitManTempFlag)
                {
                    mInitManTempFlag = false;
                    Singleton<FormationSys>.Inst.InitManTemp();
                }
                UpdateUI();
                break;
            case UIState.ShowInfo:
                UpdateUI();
                break;
            case UIState.Party:
                mTeamPartyUI.Init();
                break;
        }

        //開始編隊提示
        if (mUIState == UIState.Formation)
        {
            Singleton<FormationSys>.Inst.StartFormaUpFlag();
        }
    }

    /// <summary>
    /// Rebuilds the slot icons for the current mode. Formation resets each icon and locks entries
    /// above the team limit. Party colours them in member pairs with online markers. ShowInfo uses
    /// the party data with a limit from the stored player level.
    /// </summary>
    public void UpdateWarIcon()
    {
        byte mTempLimit = 0;
        sPartyPosMan[] physicalAy;
        switch (mUIState)
        {
            case UIState.Formation:
                sBattlePosAy mBattle = Singleton<FormationSys>.Inst.GetFormation((byte)mNowTeam);


                mTempLimit = Singleton<WarriorSys>.Inst.GetTeamLimitCount();

                // Slot 0 can never be locked, because the limit is a byte and 0 > limit is never
                // true. With a limit of 3, slots 4 and 5 get the lock sprite, are raised 8 units,
                // are disabled, and show FormationLimitByPlayerLv[4] and [5] as level text.
                for (int i = 0; i < mWarIcon.Length; i++)
                {
                    if (i > 1)
                    {
                        mOnlineTxt[i - 2].gameObject.SetActive(false);
                    }
                    mWarIcon[i].color = GColor.Game_Color_0;
                    mWarIconColor[i].color = GColor.Game_Color_1;

                    if (mIconEffect[i] != null)
                    {
                        MonoSingleton<EffectSys>.Inst.Return(mIconEffect[i]);
                    }

                    TransformUtil.SetLocalPositionY(mWarIcon[i].transform, 0);
                    mWarIconBtn[i].interactable = true;

                    //處理如果開啟
                    if (i > mTempLimit)
                    {
                        mWarIcon[i].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk035");
                        mWarIcon[i].rectTransform.sizeDelta = new Vector2(42f, 42f);
                        TransformUtil.SetLocalPositionY(mWarIcon[i].transform, 8);
                        mWarIconBtn[i].interactable = false;
                        mOpenLvTextAy[i - 1].gameObject.SetActive(true);
                        mOpenLvTextAy[i - 1].text = string.Format(GText.Get(20008), GConst.FormationLimitByPlayerLv[i]);
                        continue;
                    }
                    else
                    {

                        if (i > 0)
                        {
                            mOpenLvTextAy[i - 1].gameObject.SetActive(false);
                        }

                        // WIdx 255 marks an empty entry, which gets the empty sprite and a looping
                        // effect 55 on its icon.
                        if (mBattle.batMan[i].WIdx != 255)
                        {
                            sSaveMan TempMan = Singleton<GPlayerData>.Inst.GetWarrior(mBattle.batMan[i].WIdx);
                            mWarIcon[i].sprite = GFunction.GetWarriorIcon(TempMan.ID);
                            mWarIcon[i].rectTransform.sizeDelta = new Vector2(64f, 64f);
                        }
                        else
                        {
                            mWarIcon[i].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk036");
                            mWarIcon[i].rectTransform.sizeDelta = new Vector2(42f, 42f);
                            mIconEffect[i] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.AutoRemove, 55, true, mWarIcon[i].transform);
                        }
                    }
                }
                break;//編隊系統
            case UIState.Party:
                physicalAy = Singleton<FormationSys>.Inst.GetPartyFormation();


                for (int i = 0; i < mWarIcon.Length; i++)
                {

                    if (mIconEffect[i] != null)
                    {
                        MonoSingleton<EffectSys>.Inst.Return(mIconEffect[i]);
                    }

                    // Icons are coloured in pairs because slots 2i and 2i+1 belong to party member
                    // i, the same layout OverridePartyFormation flattens into.
                    switch(i)
                    {
                        case 0:
                        case 1:
                            mWarIconColor[i].color = GColor.Game_Color_51; 
                            break;

                        case 2:
                        case 3:
                            mWarIconColor[i].color = GColor.Game_Color_61; 
                            break;

                        case 4:
                        case 5:
                            mWarIconColor[i].color = GColor.Game_Color_71; 
                            break;
                    }

                    TransformUtil.SetLocalPositionY(mWarIcon[i].transform, 0);

                    if (i > 0)
                    {
                        mOpenLvTextAy[i - 1].gameObject.SetActive(false);
                    }
                    if (i > 1)
                    {
                        mOnlineTxt[i - 2].gameObject.SetActive(false);
                    }

                    if (physicalAy[i].WarID != 0)
                    {
                        mWarIcon[i].sprite = GFunction.GetWarriorIcon(physicalAy[i].WarID);
                        mWarIcon[i].rectTransform.sizeDelta = new Vector2(64f, 64f);

                        // The online state is looked up by the warrior's zero-based grid slot.
                        // State 1 restores normal colour; states 2 and 3 grey the icon and label
                        // it, but only from slot 2 on, since slots 0 and 1 have no status text.
                        byte mTempResult = mTeamPartyUI.SearchWarriorOnlineByPos(physicalAy[i].Pos);

                        switch (mTempResult)
                        {
                            case 1:
                                mWarIcon[i].color = GColor.Game_Color_0;
                                break;
                            case 2:
                                if (i > 1)
                                {
                                    mOnlineTxt[i - 2].gameObject.SetActive(true);
                                    mOnlineTxt[i - 2].text = GText.Get(220078);
                                    mWarIcon[i].color = GColor.Game_Color_3;
                                }
                                break;
                            case 3:
                                if (i > 1)
                                {
                                    mOnlineTxt[i - 2].gameObject.SetActive(true);
                                    mOnlineTxt[i - 2].text = GText.Get(220101);
                                    mWarIcon[i].color = GColor.Game_Color_3;
                                }
                                break;
                        }

                        continue;
                    }
                    else
                    {

                    mWarIcon[i].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk118");
                    mWarIcon[i].rectTransform.sizeDelta = new Vector2(42f, 42f);
                    
                        continue;
                    }
                }
                break;//組隊系統

            case UIState.ShowInfo:
                physicalAy = Singleton<FormationSys>.Inst.GetPartyFormation();
                // The limit comes from a stored player level, not the live one. Unlike the
                // Formation branch, colours, buttons and effects are not reset here.
                mTempLimit = Singleton<WarriorSys>.Inst.GetTeamLimitCount(Singleton<FormationSys>.Inst.GetPlayerLvTemp());
                for (int i = 0; i < mWarIcon.Length; i++)
                {
                    if (i > 1)
                    {
                        mOnlineTxt[i - 2].gameObject.SetActive(false);
                    }
                    TransformUtil.SetLocalPositionY(mWarIcon[i].transform, 0);
                    if (i > mTempLimit)
                    {
                        mWarIcon[i].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk035");
                        mWarIcon[i].rectTransform.sizeDelta = new Vector2(42f, 42f);
                        TransformUtil.SetLocalPositionY(mWarIcon[i].transform, 8);
                        mWarIconBtn[i].interactable = false;
                        mOpenLvTextAy[i - 1].gameObject.SetActive(true);
                        mOpenLvTextAy[i - 1].text = string.Format(GText.Get(20008), GConst.FormationLimitByPlayerLv[i]);
                        continue;
                    }
                    else
                    {

                        if (i > 0)
                        {
                            mOpenLvTextAy[i - 1].gameObject.SetActive(false);
                        }

                        if (physicalAy[i].WarID != 0)
                        {
                            mWarIcon[i].sprite = GFunction.GetWarriorIcon(physicalAy[i].WarID);
                            mWarIcon[i].rectTransform.sizeDelta = new Vector2(64f, 64f);
                        }
                        else
                        {
                            mWarIcon[i].sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk036");
                            mWarIcon[i].rectTransform.sizeDelta = new Vector2(42f, 42f);
                        }
                    }
                }
                break;//查看系統
        }
    }

    /// <summary>
    /// Loads the floor, target-floor and background textures into their RawImages each time the
    /// screen is shown.
    /// </summary>
    private void UpdateTexture()
    {
        TextureManager.Load("T_Formation_1", mFloorImg, true, null);
        TextureManager.Load("T_Formation_2", mTargetFloorImg, false, null);
        TextureManager.Load("T_002", mRawImage2, true, null);
    }

    /// <summary>
    /// Starts loading the models and forces Wait, so any drag in progress is abandoned.
    /// </summary>
    public void UpdateModel()
    {
        CoroutineMgr.StartCoroutineEx(ShowModel());
        mDragState = DragState.Wait;
    }

    /// <summary>
    /// Rebuild order matters. UpdateUseInfo runs first, so the low-level override in Formation can
    /// replace its output. The grid modes share one block that sets labels and positions, then
    /// selects the first slot before updating the icons and starting model loads. Support only
    /// closes the popup and initialises the support page. Every mode ends by tinting the team
    /// buttons and renewing the colliders.
    /// </summary>
    public void UpdateUI()
    {
        UpdateUseInfo();
        UpdatePageObj();

        switch (mUIState)
        {
            case UIState.Formation:
            case UIState.Party:
            case UIState.ShowInfo:
                mTitleObj.anchoredPosition = new Vector2(220f, mTitleObj.anchoredPosition.y);
                mWarText.text = GText.Get(69942);
                mLeaderText.text = GText.Get(69940);
                if (mUIState != UIState.Formation)
                {
                    mMgrObj.transform.localPosition = new Vector3(133f, -60f, 0f);
                    if (mUIState == UIState.ShowInfo)
                    {
                        mTitleName.text = GText.Get(21064);
                    }
                    else if (mUIState == UIState.Party)
                    {
                        mWarText.text = GText.Get(220178);
                        mLeaderText.text = GText.Get(20683);
                        mTitleName.text = GText.Get(220177);
                        mTitleObj.anchoredPosition = new Vector2(260f, mTitleObj.anchoredPosition.y);
                    }
                }
                else
                {
                    TransformUtil.SetLocalPositionX(BtnArrow.transform, 180f);
                    mTitleName.text = GText.Get(21064);
                    mMgrObj.transform.localPosition = new Vector3(0, -60, 0);
                    // Below player level 8, the formation item slot shows a placeholder and its
                    // parent button is disabled; at level 8 and above the button is re-enabled.
                    if (Singleton<GPlayerData>.Inst.Level.Lv < 8)
                    {
                        mUseName.text = GText.Get(21662);
                        mUseImage.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_65532");
                        mUseImage.rectTransform.sizeDelta = new Vector2(67f, 67f);
                        mUseImage.transform.parent.GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        mUseImage.transform.parent.GetComponent<Button>().interactable = true;
                    }
                }
                mTeamPartyUI.MemberObj.SetActive(false);
                mDragGroup.SetActive(true);
                mChangeWarBtn.gameObject.SetActive(true);
                mInfoBtn.SetActive(true);
                mDoNothingGroup.SetActive(true);
                GoldObj.SetActive(false);
                // These three are Formation-only; Party and ShowInfo hide them.
                mUseFormationObj.SetActive(mUIState == UIState.Formation);
                mPageBtnObj[3].gameObject.SetActive(mUIState == UIState.Formation);
                mNowTeamBtn.SetActive(mUIState == UIState.Formation);
                // SetFirstChoose must come before UpdateModel, so the highlight that Update
                // applies after loading uses the new selection.
                SetFirstChoose();
                UpdateWarIcon();
                UpdateModel();
                Singleton<FormationSys>.Inst.SetTargetFloorActive(false);
                break;
            case UIState.Support:
                CloseMemberObj();
                mWarriotSupportUI.Init();
                mTitleName.text = GText.Get(20075);
                TransformUtil.SetLocalPositionX(BtnArrow.transform, 312f);
                GoldObj.SetActive(true);
                break;
        }

        // White marks the current team and gray the others; the button image and its "L01" text
        // get the same colour.
        for (byte i = 0; i < mTeamBtnObj.Length; i++)
        {
            Color mTempColor = mNowTeam == i ? Color.white : Color.gray;
            mTeamBtnObj[i].GetComponent<Image>().color = mTempColor;
            mTeamBtnObj[i].transform.FindChild("L01").GetComponent<Text>().color = mTempColor;
        }
        Singleton<FormationSys>.Inst.ReNewWarriorCollider();
    }

    /// <summary>
    /// Shows only the page object at mNowPage. Null entries are skipped in the loop, but the final
    /// tint indexes mPageBtnObj[mNowPage] directly.
    /// </summary>
    private void UpdatePageObj()
    {
        for (byte i = 0; i < mPageObj.Length; i++)
        {
            if (mPageObj[i] != null)
            {
                mPageObj[i].SetActive(i == mNowPage);
            }

            if (mPageBtnObj[i] != null)
            {
                mPageBtnObj[i].gameObject.GetComponent<Image>().color = Color.gray;
            }
        }

        mPageBtnObj[mNowPage].gameObject.GetComponent<Image>().color = GColor.Game_Color_0;
    }

    /// <summary>
    /// Fills the formation item panel. Formation and Party read the bag entry at NowUseIdx;
    /// ShowInfo reads the stored item. An item ID of 0 shows a placeholder with "-" and four "--"
    /// rows. A nonzero item whose formation data has ID 0 leaves the panel as it was.
    /// </summary>
    private void UpdateUseInfo()
    {
        Singleton<FormationSys>.Inst.UpdateFormationList();
         sSaveItem mTemp = new sSaveItem();

        switch (mUIState)
        {
            case UIState.Formation:
            case UIState.Party:
                FormationSys.FormationListUnit mUnit = Singleton<FormationSys>.Inst.GetFormationListByBagIdx(Singleton<FormationSys>.Inst.NowUseIdx);
                mTemp = mUnit.Item;
                break;
            case UIState.ShowInfo:
                mTemp = Singleton<FormationSys>.Inst.GetUseFormationTemp();
                break;
        }

        if (mTemp.ID != 0)
        {
            sItemType mItemType = Singleton<GData>.Inst.GetItemType(mTemp.ID);
            sFormationType mFormationType = Singleton<GData>.Inst.GetFormationData((byte)mItemType.SetOfEquip);
            if (mFormationType.ID != 0)
            {
                mUseImage.sprite = GFunction.GetFormationIcon(mFormationType.IconNo);
                mUseImage.rectTransform.sizeDelta = new Vector2(67f, 67f);
                mUseName.text = GText.Get(mFormationType.NameStr);
                // Grow level is shown one-based, so GrowLv 2 displays as 3.
                mUseLv.text = string.Format(GText.Get(20008), (mTemp.GrowLv + 1));
                mUseApt.text = GFunction.GetFormationAptStr2((byte)mTemp.AttrAy[0]);
                // The colour level is the attribute tier plus one.
                mUseAptBack.color = GColor.GetColorLv((byte)(mTemp.AttrAy[0] + 1));
                StringBuilder sb = new StringBuilder();
                sb.Length = 0;
                string mKindStr = string.Empty;
                string mValueStr = string.Empty;
                string mCombiner = string.Empty;
                float mValue = 0f;
                // Up to four effect rows, effect slots 0 to 3; a slot with ValueKind 0 adds no
                // row.
                for (int i = 0; i <= 3; i++)
                {
                    if (mFormationType.EffectAy[i].ValueKind == 0)
                    {
                        continue;
                    }
                    // Value = floor(BaseValue + UpValue * GrowLv); with Base 100, Up 15 and GrowLv
                    // 3 that is 145. Kinds 29 and above are shown as floor(value / 10) percent, so
                    // 145 becomes "+14%"; lower kinds show "+145".
                    mValue = Mathf.FloorToInt(mFormationType.EffectAy[i].BaseValue + mFormationType.EffectAy[i].UpValue * mTemp.GrowLv);
                    mKindStr = GetKindStr(mFormationType.EffectAy[i].TargetKind) + GFunction.ItemEffect(mFormationType.EffectAy[i].ValueKind);

                    if (mFormationType.EffectAy[i].ValueKind >= 29)
                    {
                        mValueStr = "+" + Mathf.FloorToInt(mValue / 10).ToString() + "%\n";
                    }
                    else
                    {
                        mValueStr = "+" + mValue.ToString() + "\n";
                    }

                    mCombiner = mKindStr + mValueStr;

                    // Rows with an index up to AttrAy[0] are yellow and later rows Game_Color_91;
                    // with AttrAy[0] = 1, rows 0 and 1 are yellow.
                    if (i <= mTemp.AttrAy[0])
                    {
                        mCombiner = GText.ColorText(mCombiner, GColor.Yellow);
                    }
                    else
                    {
                        mCombiner = GText.ColorText(mCombiner, GColor.Game_Color_91);
                    }

                    sb.Append(mCombiner);
                }
                mUseInfo.text = sb.ToString();
            }
        }
        else
        {
            mUseImage.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk036");
            mUseImage.rectTransform.sizeDelta = new Vector2(42f, 42f);
            mUseName.text = GText.Get(20084);
            mUseLv.text = string.Format(GText.Get(20008), "-");
            mUseApt.text = GText.Get(69990);


            StringBuilder sb = new StringBuilder();
            sb.Length = 0;
            string mValueStr = string.Empty;
            for (int i = 0; i <= 3; i++)
            {
                mValueStr = "   --\n";
                sb.Append(mValueStr);
            }
            mUseInfo.text = sb.ToString();
        }
    }

    /// <summary>
    /// Text IDs for target kinds start at 69800, so kind 3 reads text 69803.
    /// </summary>
    public string GetKindStr(byte kind)
    {
        uint mID = 69800u + kind;
        return GText.Get(mID);
    }



    /// <summary>
    /// 打開陣法 列表
    /// </summary>
    public void OpenFormationList()
    {
        // Ignored in ShowInfo. It refreshes the list first, shows a message when it is empty, and
        // otherwise hides the drag group and opens the choose-warrior UI; Update ignores input
        // while that UI is visible.
        switch (mUIState)
        {
            case UIState.ShowInfo:
                return;
        }
        Singleton<FormationSys>.Inst.UpdateFormationList();

        if (Singleton<FormationSys>.Inst.GetFormationListCount() == 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(21172));
            return;
        }
        mDragGroup.SetActive(false);
        MonoSingleton<UGUIManager>.Inst.OpenUI(UIName.UI029_ChooseWarrior, new int[2]);
    }

    /// <summary>
    /// State 2 shows the notice dot; 0, 1 and any unknown value hide it, and unknown values use the
    /// same text as 0.
    /// </summary>
    public void SetFormaUpBtnLab(byte state)
    {
        switch (state)
        {
            case 0:
                mFormaUpBtnText.text = GText.Get(20080);
                mFormaUpDot.SetActive(false);
                break;
            case 1:
                mFormaUpBtnText.text = GText.Get(20081);
                mFormaUpDot.SetActive(false);
                break;
            case 2:
                mFormaUpBtnText.text = GText.Get(20009);
                mFormaUpDot.SetActive(true);
                break;
            default:
                mFormaUpBtnText.text = GText.Get(20080);
                mFormaUpDot.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Formation info popup for a grid slot. It finds the last formation entry at that slot and
    /// hides the popup when there is none or its warrior ID is 0. Battle points come from mManTemp
    /// at the entry index, not the slot index. The popup object belongs to mTeamPartyUI and is
    /// shared with party mode; it is placed at the slot position plus (10, 170) with z -500.
    /// </summary>
    public void SetMemberObj(byte pos)
    {
        byte mIndex = 0xFF;
        //先找到該位置在表內哪一個Index
      sBattlePosAy mFormation = Singleton<FormationSys>.Inst.GetFormation(Singleton<FormationSys>.Inst.GetNowTeampTeam());
        for (int i = 0; i < mFormation.batMan.Length; i++)
        {
            if (mFormation.batMan[i].TeamPos == pos)
            {
                mIndex = (byte)i;
            }
        }
        if (mIndex == 0xFF)
        {
            mTeamPartyUI.MemberObj.SetActive(false);
            return;
        }
        sSaveMan mTemp = Singleton<GPlayerData>.Inst.GetWarrior(mFormation.batMan[mIndex].WIdx);
        sManTemp mCountTemp = Singleton<FormationSys>.Inst.mManTemp[mIndex];
        sWarriorType mWar = Singleton<GData>.Inst.GetWarriorData(mTemp.ID);
        if (mTemp.ID == 0)
        {
            mTeamPartyUI.MemberObj.SetActive(false);
            return;
        }
        string mRarityColor = GText.ColorText(GText.Get(mWar.Name), GFunction.GetWarColorLv(mWar.Rarity));
        mTeamPartyUI.MemberName.text = string.Format(GText.Get(21629), mRarityColor, mTemp.Level.Lv);
        mTeamPartyUI.MemberPower.rectTransform.anchoredPosition = new Vector2(46, -10);
        mTeamPartyUI.MemberPower.text = string.Format("<color=#FF5943FF>{0}</color>", mCountTemp.BattlePoint);
        mTeamPartyUI.MemberIcon.sprite = GFunction.GetJobIcon(mWar.Job);
        mTeamPartyUI.MemberObj.SetActive(true);
        mTeamPartyUI.MemberObj.transform.localPosition = new Vector3(Singleton<FormationSys>.Inst.GetFormationPos(pos).x + 10, Singleton<FormationSys>.Inst.GetFormationPos(pos).y + 170, -500);
    }

    /// <summary>
    /// Hides the shared popup; Update calls this as soon as a drag moves.
    /// </summary>
    public void CloseMemberObj()
    {
        mTeamPartyUI.MemberObj.SetActive(false);
    }

    /// <summary>
    /// Starts one model load per occupied slot and sets up the counters for Update's deferred
    /// highlight. The coroutine has no yield before its end, so the whole loop runs in one step.
    /// Formation reads the team's formation; Party and ShowInfo read the party formation. The model
    /// ID is EvoModule[EvoLv - 1], so evolution level 1 uses the first entry.
    /// </summary>
    IEnumerator ShowModel()
    {
        sBattlePosAy posAy = Singleton<FormationSys>.Inst.GetFormation((byte)mNowTeam);
        sPartyPosMan[] partyAy = Singleton<FormationSys>.Inst.GetPartyFormation();
        ushort ID = 0;
        byte sex = 0;
        Appearance apperance = new Appearance();
        mLoadModelCount = 0;
        mWaitModelCount = 0;
        mWaitModelFlag = true;
        for (int i = 0; i < MaxColliderCount; i++)
        {
            ID = 0;
            sSaveMan man = default(sSaveMan);
            sWarriorType war = default(sWarriorType);
            switch (mUIState)
            {
                case UIState.Formation:
                    for (int j = 0; j < posAy.batMan.Length; j++)
                    {
                        if (posAy.batMan[j].TeamPos == i)
                        {
                            if (posAy.batMan[j].WIdx == 0xFF)
                            {
                                // These continue statements skip only the current formation entry;
                                // the outer slot loop goes on.
                                continue;
                            }
                            man = Singleton<GPlayerData>.Inst.GetWarrior(posAy.batMan[j].WIdx);
                            if (man.ID == 0)
                            {
                                continue;
                            }
                            war = Singleton<GData>.Inst.GetWarriorData(man.ID);
                            if (war.ID == 0)
                            {
                                continue;
                            }
                            ID = war.EvoModule[(man.EvoLevel.Lv - 1)];
                            sex = war.Sex;
                        }
                    }
                    if (ID != 0)
                    {
                        apperance = new Appearance(ID, war, man.EvoLevel.Lv - 1);
                    }
                    else
                    {
                        // This continue skips the whole slot, so empty slots start no load and are
                        // not counted.
                        continue;
                    }
                    break;

                case UIState.Party:
                case UIState.ShowInfo:
                    {
                        byte evoLvTemp = 0;
                        for (int j = 0; j < partyAy.Length; j++)
                        {
                            if (partyAy[j].Pos == i)
                            {
                                if (partyAy[j].WarID == 0)
                                {
                                    continue;
                                }
                                else if (partyAy[j].EvoLv == 0)
                                {
                                    continue;
                                }
                                war = Singleton<GData>.Inst.GetWarriorData(partyAy[j].WarID);
                                ID = war.EvoModule[partyAy[j].EvoLv - 1];
                                sex = war.Sex;
                                evoLvTemp = partyAy[j].EvoLv;
                            }
                        }
                        if (ID != 0)
                        {
                            apperance = new Appearance((uint)ID, war, evoLvTemp - 1);
                        }
                        else
                        {
                            continue;
                        }
                    }
                    break;
            }
            // The load is counted before it starts. Because the loop finishes in one step, Update
            // never compares the counts while some loads are still uncounted.
            mLoadModelCount++;
            CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(i, mMgrObj.transform, apperance, LoadEnd, true));
        }
        yield break;
    }

    /// <summary>
    /// Load callback for one slot. It places the model at the slot's formation position with a
    /// fixed rotation and a scale of 70, then counts the completion. In Party it tints by online
    /// state: 1 normal, 2 and 3 Game_Color_3, 0 untouched.
    /// </summary>
    public void LoadEnd(int idx, GameObject obj)
    {
        obj.transform.localPosition = Singleton<FormationSys>.Inst.GetFormationPos(idx);
        obj.transform.localEulerAngles = new Vector3(14f, 220f, 9f);
        obj.transform.localScale = new Vector3(70f, 70f, 70f);
        mWaitModelCount++;
        switch (mUIState)
        {
            case UIState.Party:
                byte mTemp = mTeamPartyUI.SearchWarriorOnlineByPos((byte)idx);
                if (mTemp == 1)
                {
                    RenderTextureManager.SetModelColor(idx, GColor.Game_Color_0);
                }
                else if (mTemp == 2)
                {
                    RenderTextureManager.SetModelColor(idx, GColor.Game_Color_3);
                }
                else if (mTemp == 3)
                {
                    RenderTextureManager.SetModelColor(idx, GColor.Game_Color_3);
                }

                break;
        }
        D.log("Wait Model Count : " + mWaitModelCount);
    }

    public struct PosMan
    {
        public Text name;
    }

   
    /// <summary>
    /// Resource name this screen is registered and loaded under.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI013";
        }
    }
    /// <summary>
    /// Support page. It has six boxes mirrored from FormationSys.mSupportBox: unlocking boxes for
    /// gold, assigning a warrior through the role list, changing a box's support, and rank-ups that
    /// need both a money price and an exp amount before the confirm dialog opens. A scroll list
    /// shows the Kind 1 ties of the current team's warriors.
    /// </summary>
    [Serializable]
    public class WarriotSupport
    {
        /// <summary>
        /// Handle of the last success effect played on a box portrait.
        /// </summary>
        public EffectData SuccessEffect;
        [SerializeField]
        public InfiniteScrollSys mScrollSys;

        public Button ChangWarriorBtn;

        public Button ChangSupportBtn;


        public TextPic ChangeBtnText;
        public Text SupportName;

        /// <summary>
        /// When set, Init hides the change-support button and SelectBox shows a fixed tip instead
        /// of effect values.
        /// </summary>
        public bool IsVisableValue = false;

        public Text SupportTip;
        public Text SupportVaule;

        [Serializable]
        public struct WarriorBox
        {
            public Image HeadImg;//頭像
            public Text Name;//名字
            public Image BlockImg;
            public Button Btn;//按鈕
            public Image Select;//選取圖片
            public Image Effect;
            public GameObject IconG;
            public Text Cost;
        }

        /// <summary>
        /// One row of the ties list. TiesPos is the tie's index in the warrior's Ties array;
        /// SetLeftList reads flag bit TiesPos + 1 to see if it is active.
        /// </summary>
        public struct TiesObj
        {
            public sTiesType Ties;
            public byte WarIdx;
            public byte TiesPos;
        }

        /// <summary>
        /// Kept so SelectBox can switch off the previous box's highlight.
        /// </summary>
        private Image mLastSelectImg;
        /// <summary>
        /// Box that rank-up, change-support and select-warrior act on; SelectBox and SelectWarrior
        /// set it.
        /// </summary>
        private byte lastBoxPos = 0;
        private List<TiesObj> mTiesList;

        public GameObject SpRankObj;//增設隊伍
        public Text SpWarKindText;
        public Text RankText;
        public Button RankUpBtn;
        public GameObject[] RankLvObj;

        /// <summary>
        /// Rank-up waits for two independent replies, a money price and an exp amount; each sets
        /// its flag and DoCheckUpWarSupRank opens the dialog once both are set.
        /// </summary>
        private bool mIsGetMoneyFlag;
        private bool mIsGetExpFlag;

        private uint mNeedMoney;
        private uint mNeedExp;

        /// <summary>
        /// Channels are given as 0 to 255 and divided by 255 into Unity's 0 to 1 range; 92/255 is
        /// about 0.36.
        /// </summary>
        private Color TIES_GREEN = new UnityEngine.Color(92, 255, 113, 255) / 255;
        private Color TIES_GRAY = new UnityEngine.Color(223, 223, 223, 255) / 255;

        /// <summary>
        /// Boxes 0 to 2 open when the player level is above the entry, boxes 3 to 5 when the VIP
        /// level is at least the entry. So box 1 opens at level 6 and box 4 at VIP 3.
        /// </summary>
        private byte[] LIMIT_LV = new byte[] { 1,5,10,1,3,5 };//解鎖開放等級

        /// <summary>
        /// One widget set per support box; RefleshUI loops over exactly six.
        /// </summary>
        public WarriorBox[] mWarriorBox = new WarriorBox[6];
        /// <summary>
        /// Entry 0 is the box unlock price and entry 1 the support change price, filled by Init's
        /// query in the order of its EUISell array.
        /// </summary>
        private uint[] unlockCost = new uint[2]; 
        
        private UI013_Formation mUI;

        /// <summary>
        /// Box index captured when a request is sent, so success handlers act on that box even if
        /// lastBoxPos changes before the reply.
        /// </summary>
        public byte SendLastBosPos;

        public EffectData[] WarriorEffect = new EffectData[6];

        /// <summary>
        /// Looks the screen up on first use. Init's reply callback uses mUI directly, which is safe
        /// there only because Init reads UI before sending.
        /// </summary>
        public UI013_Formation UI
        {
            get
            {
                if (mUI == null)
                {
                    mUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIName.UI013_Formation) as UI013_Formation;
                }
                return mUI;
            }
        }

        /// <summary>
        /// Warrior previously in the box, recorded by SelectWarriorBack and set back to Alive by
        /// Rcv_4_65Back.
        /// </summary>
        byte LastWarriorBoxIdx;

        /// <summary>
        /// Rebinds button listeners, clearing them first so repeated Init calls don't stack
        /// handlers. On a main open it queries both prices; the callback stores one price per
        /// returned key and then refreshes the page, so the reply must carry at most two keys. When
        /// not on a main open, no query and no refresh happen here.
        /// </summary>
        public void Init()
        {
            ChangWarriorBtn.onClick.RemoveAllListeners();
            ChangWarriorBtn.onClick.AddListener(() => { ChageWarrior(); });

            RankUpBtn.onClick.RemoveAllListeners();
            RankUpBtn.onClick.AddListener(() => { DoSendUpWarSupRank(); });

            if (IsVisableValue)
            {
                ChangSupportBtn.gameObject.SetActive(false);
            }
            else
            {
                ChangSupportBtn.onClick.RemoveAllListeners();
                ChangSupportBtn.onClick.AddListener(() => { ChangSupport(); });
            }

            if (UI.isMainOpen)
            {
                EUISell[] id = new EUISell[]
                {
                    EUISell.UnlockWarriorSupport,EUISell.UnlockWarriorSupport_Formula, 
                };

                Singleton<UIConsumeSys>.Inst.Send_UIQuery(id, (success, keyArgs) =>
                {
                    for (byte i = 0; i < keyArgs.Length; i++)
                    {
                        unlockCost[i] = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(keyArgs[i]);
                    }
                    mUI.mWarriotSupportUI.RefleshUI();
                });

            }
        }

        /// <summary>
        /// 更換戰士
        /// </summary>
        private void ChageWarrior()
        {
            // Opens the role list for the current box.
            SelectWarrior(lastBoxPos);
        }

        /// <summary>
        /// 送戰士部隊升級資訊
        /// </summary>
        private void DoSendUpWarSupRank()
        {

            //檢查 
            if (Singleton<FormationSys>.Inst.mSupportBox[lastBoxPos].Rank >= 3)
            {
                // Rank 3 is the cap; at or above it no request is sent.
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(68710));//升級階段已至最高
                return;
            }

            // Both flags are cleared before the two requests go out, so an old reply cannot
            // satisfy the new check.
            mIsGetMoneyFlag = false;
            mIsGetExpFlag = false;

            //取得金錢
            SendMoneyUpdate(lastBoxPos);
            //取得需求EXP
            SendExpUpdate(lastBoxPos);
        }

        /// <summary>
        /// 發送金錢更新
        /// </summary>
        /// <param name="pos"></param>
        public void SendMoneyUpdate(byte pos)
        {
            // Ranks 0, 1 and 2 map to the three upgrade price tiers; any other rank sends nothing.
            // The money flag is set only on success, so a failed query means the confirm dialog
            // never opens.
            EUISell sell;
            switch (Singleton<FormationSys>.Inst.mSupportBox[pos].Rank)
            {
                case 0:sell = EUISell.WarSupLvUp_Green;break;
                case 1:sell = EUISell.WarSupLvUp_Blue;break;
                case 2: sell = EUISell.WarSupLvUp_Purple; break;
                default:
                    sell = EUISell.None; break;
            }

            if (sell == EUISell.None){ return; }

            Singleton<UIConsumeSys>.Inst.Send_UIQuery(sell, (success, keyArgs) =>
            {
                if(success)
                {
                    mNeedMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(keyArgs[0]);
                    mIsGetMoneyFlag = true;

                    DoCheckUpWarSupRank();
                }
            }, true, pos);
        }

        /// <summary>
        /// Pushes lastBoxPos rather than pos and sends message 4/68; the caller here passes
        /// lastBoxPos, so both are the same box.
        /// </summary>
        public void SendExpUpdate(byte pos)
        {
            TPacket.PushByte(lastBoxPos);
            GSocket.SendMsg(4, 68, true);
        }

        /// <summary>
        /// Entry point for the required exp. It stores the amount, marks it received and opens the
        /// dialog if the money price has already arrived.
        /// </summary>
        public void SetNeedExp(uint exp)
        {
            mNeedExp = exp;
            mIsGetExpFlag = true;
            DoCheckUpWarSupRank();
        }

        private void DoCheckUpWarSupRank()
        {
            if(mIsGetMoneyFlag && mIsGetExpFlag)
            {
                DoUpWarSupRank();
            }
        }


        /// <summary>
        /// 開啟詢問強化功能
        /// </summary>
        private void DoUpWarSupRank()
        {
            // Builds the rank-up confirm text. The player's exp pool and money are shown in
            // Game_Color_33 when short. Confirming passes the amounts captured here to
            // SendWarSupRankUp, which checks them again.
            string ans = string.Empty;
            uint needMoney = mNeedMoney;
            uint myMoney = Singleton<GPlayerData>.Inst.Money;
            uint needItemNum = mNeedExp;
            uint myItemNum = Singleton<GPlayerData>.Inst.ExpPoolValue;

            string strNowItemNum = myItemNum.ToString();
            string strNowMoney = Singleton<GPlayerData>.Inst.Money.ToString();

            //換顏色
            if (myItemNum < needItemNum)
            {
                strNowItemNum = GText.ColorText(strNowItemNum, GColor.Game_Color_33);
            }
            if(Singleton<GPlayerData>.Inst.Money < needMoney)
            {
                strNowMoney = GText.ColorText(strNowMoney, GColor.Game_Color_33);
            }



            ans += GText.Get(21637) + "\n";
            ans += string.Format(GText.Get(68708), strNowItemNum, needItemNum) + "\n";
            ans += string.Format(GText.Get(68709), strNowMoney, needMoney);

            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(68707), ans, null, 0, null,
                0, string.Empty, (GameObject a, int b) =>
                {
                  SendWarSupRankUp(needItemNum, needMoney);
                }, 0, string.Empty, TextAnchor.MiddleCenter);
        }

        /// <summary>
        /// 依等級調整介面位置
        /// </summary>
        public void ResetUIPos()
        {
            // Below player level 50 the rank section is hidden and the buttons and texts move to a
            // two-button layout. SelectBox fills the rank section only while it is active in the
            // hierarchy.
            if (Singleton<GPlayerData>.Inst.Lv < 50)
            {
                ChangSupportBtn.transform.localPosition = new Vector3(130f, -48f, 0f);
                ChangWarriorBtn.transform.localPosition = new Vector3(-130f, -48f, 0f);
                SupportTip.rectTransform.anchoredPosition = new Vector2(-30f, 54f);
                SupportVaule.rectTransform.anchoredPosition = new Vector2(-30f, 20f);
                SpRankObj.SetActive(false);
            }
            else
            {
                ChangSupportBtn.transform.localPosition = new Vector3(170f, -48f, 0f);
                ChangWarriorBtn.transform.localPosition = new Vector3(0f, -48f, 0f);
                SupportTip.rectTransform.anchoredPosition = new Vector2(-30f, 32f);
                SupportVaule.rectTransform.anchoredPosition = new Vector2(-30f, 2f);
                SpRankObj.SetActive(true);
            }
        }

        /// <summary>
        /// Percent text for the box's support effects: Value / 1000 * 100 * rate. With Value 150
        /// and rate 1.2 that is 18, shown as "18%". There are only two text slots, and the second
        /// is joined with "、" only when Effect[1] has a kind.
        /// </summary>
        private string getSupportEffectStr(byte pos)
        {
            string ans = string.Empty;
            string[] superStr = new string[2];
            sWarriorSupport mSup = Singleton<GData>.Inst.GetWarriorSupportData(Singleton<FormationSys>.Inst.mSupportBox[pos].ID);

            //數值存至表中
            float mPer = Singleton<FormationSys>.Inst.GetWarSupRate(pos);

            for (byte i = 0; i < mSup.Effect.Length; i++)
            {
                if(mSup.Effect[i].Kind == 0)
                {
                    continue;
                }
                superStr[i] = GFunction.ItemEffect(mSup.Effect[i].Kind);
                float tempAns = (mSup.Effect[i].Value / 1000f * 100 * mPer);

                superStr[i] += tempAns.ToString() + "%";

            }

            if (mSup.Effect[1].Kind != 0)
            {
                ans = superStr[0] + "、" + superStr[1];
            }
            else
            {
                ans = superStr[0];
            }

            return "(" + string.Format(GText.Get(21634), ans) + ")";
        }



        /// <summary>
        /// Value text for the box. An empty box (WarIdx 255 or 0) shows "+0" per effect. Otherwise
        /// the warrior's support stats are computed, the stat for kind - 28 is scaled by the rate
        /// and floored, then multiplied by Value / 1000 and truncated. A stat of 2000 at rate 1.5
        /// gives 3000, and with Value 150 that shows "+450".
        /// </summary>
        private string getSupportEffectValueStr(byte pos)
        {
            sWarriorSupport mSup = Singleton<GData>.Inst.GetWarriorSupportData(Singleton<FormationSys>.Inst.mSupportBox[pos].ID);
            byte myIndex = Singleton<FormationSys>.Inst.mSupportBox[pos].WarIdx;
            string ans = string.Empty;
            string[] superStr = new string[2];
            if(myIndex == 255 || myIndex == 0)
            {
                for (byte i = 0; i < mSup.Effect.Length; i++)
                {
                    superStr[i] = " " + GFunction.ItemEffect(mSup.Effect[i].Kind) + "+";

                    if (mSup.Effect[i].Kind == 0)
                    {
                        continue;
                    }
                    superStr[i] += "0";
                }
            }
            else
            {
                sSaveMan myMan = Singleton<GPlayerData>.Inst.GetWarrior(myIndex);
                sManTemp myCount = Singleton<GPlayerData>.Inst.GetManTemp(myIndex);
                myCount.ItemAy = Singleton<GPlayerData>.Inst.GetManTemp(myIndex).ItemAy;
                sCountInfo myTemp = Singleton<GPlayerData>.Inst.GetNowCountInfo(myIndex, Singleton<GPlayerData>.Inst.GetNowTeam());

                GCalculate.CountWarSupManTemp(myMan, ref myCount, myTemp);

                

                for (byte i = 0; i < mSup.Effect.Length; i++)
                {
                    superStr[i] = " " + GFunction.ItemEffect(mSup.Effect[i].Kind) + "+";

                    if (mSup.Effect[i].Kind == 0)
                    {
                        continue;
                    }

                    int myValue = GFunction.GetManKindValue(mSup.Effect[i].Kind - 28, myCount);
                    myValue = Mathf.FloorToInt(myValue * Singleton<FormationSys>.Inst.GetWarSupRate(pos));

                    superStr[i] += ((int)(myValue * (float)mSup.Effect[i].Value / 1000f)).ToString();
                }
            }

            if (mSup.Effect[1].Kind != 0)
            {
                ans = superStr[0] + "、" + superStr[1];
            }
            else
            {
                ans = superStr[0];
            }
            return string.Format(GText.Get(21635), GText.ColorText(ans, GColor.Game_Color_51));
        }

        /// <summary>
        /// Rebuilds mTiesList from the current team. The scan stops at the first entry with WIdx
        /// 255, so warriors after a gap are not listed. Each warrior's ties stop at the first ID 0,
        /// and only Kind 1 ties are kept.
        /// </summary>
        private void getAllTies()
        {
            mTiesList = new List<TiesObj>();

            sBattlePosAy myForm = Singleton<FormationSys>.Inst.GetFormation((byte)Singleton<FormationSys>.Inst.GetNowTeampTeam());

            sBattlePosMan[] tempMan = myForm.batMan;

            for(byte i = 0; i < tempMan.Length; i++)
            {
                if(tempMan[i].WIdx == 255)
                {
                    break;
                }

                sSaveMan thisMan = Singleton<GPlayerData>.Inst.GetWarrior(tempMan[i].WIdx);
                sWarriorType thisWar = Singleton<GData>.Inst.GetWarriorData(thisMan.ID);

                for (ushort j = 0; j < thisWar.Ties.Length; j++)
                {
                    if(thisWar.Ties[j] == 0)
                    {
                        break;
                    }
                    sTiesType myTies = Singleton<GData>.Inst.GetTiesData(thisWar.Ties[j]);

                    if(myTies.Kind == 1)
                    {
                        TiesObj myObj = new TiesObj();
                        myObj.Ties = myTies;
                        myObj.WarIdx = tempMan[i].WIdx;
                        myObj.TiesPos = (byte)j;
                        mTiesList.Add(myObj);
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the box, clears isMainOpen so returning keeps this page, clears the last
        /// role-list pick and registers SelectWarriorBack as the pick callback before opening the
        /// role list.
        /// </summary>
        private void SelectWarrior(byte pos)
        {
            lastBoxPos = pos;
            UI.isMainOpen = false;
            //清掉上一次選取
            Singleton<WarriorSys>.Inst.mLastRoleListSelect = 0;

            Singleton<WarriorSys>.Inst.CilckWarriorEvent = SelectWarriorBack;

            MonoSingleton<UGUIManager>.Inst.NextPage(UIName.UI016_RoleList, new int[] { GUtil.ToInt<UI016_RoleList.eUIKind>(UI016_RoleList.eUIKind.defultPublic), 0 });
        }

        /// <summary>
        /// Fills one ties row. The warrior's tie flags are recomputed against the current team,
        /// then bit TiesPos + 1 decides the active colours and icon. Rows index mTiesList, which
        /// RefleshUI rebuilds before sizing the scroll list to its count.
        /// </summary>
        public void SetLeftList(int count, ref WarriorSupportList.WarriorSupListUnit unit)
        {
            sSaveMan myMan = Singleton<GPlayerData>.Inst.GetWarrior(mTiesList[count].WarIdx);
            sManTemp myManTemp = Singleton<GPlayerData>.Inst.CountManTemp(mTiesList[count].WarIdx, myMan);
            sBattlePosAy myBattle = Singleton<FormationSys>.Inst.GetFormation((byte)UI.mNowTeam);
            Singleton<TiesSys>.Inst.CheckTies(ref myManTemp.Ties, mTiesList[count].WarIdx, 1, myManTemp.ItemAy, myBattle);

            unit.WarriorName.text = GFunction.GetWarName(myMan.ID);
            unit.titleText.text = GText.Get(mTiesList[count].Ties.Name);
            bool isOpen = false;
            isOpen = GUtil.GetFlag(myManTemp.Ties, mTiesList[count].TiesPos + 1);
            SetTiesTexColor(unit, isOpen);

            unit.Infor.text = Singleton<TiesSys>.Inst.GetTiesInfoStr(mTiesList[count].Ties.ID, myMan.ID, myManTemp.ItemAy, isOpen);
            unit.Infor2.text = GText.ColorText(Singleton<TiesSys>.Inst.GetTiesAddInfoStr(mTiesList[count].Ties.ID), GColor.Game_Color_62);
            unit.enableImg.enabled = isOpen;
        }
        /// <summary>
        /// Active ties get green and Game_Color_21; inactive ones get the gray colour on both title
        /// and image.
        /// </summary>
        public void SetTiesTexColor(WarriorSupportList.WarriorSupListUnit unit,bool isOpen)
        {
            unit.titleText.color = isOpen ? GColor.Game_Color_21 : TIES_GRAY;
            unit.Infor.color = GColor.Game_Color_1;
            unit.titleImg.color = isOpen ? TIES_GREEN : TIES_GRAY;
        }

        public void SetNullTiesData(WarriorSupportList.WarriorSupListUnit unit)
        {
            unit.titleText.text = string.Empty;
            unit.Infor.text = string.Empty;
        }

        /// <summary>
        /// Checks exp and money again at confirm time, since they may have changed after the dialog
        /// opened. It captures the box into SendLastBosPos and sends the consume for the rank's
        /// tier, with the box index as argument.
        /// </summary>
        private void SendWarSupRankUp(uint needExp, uint needMoney)
        {
            if (needExp > Singleton<GPlayerData>.Inst.ExpPoolValue)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(28048));//經驗或道具不足
                return;
            }

            if (needMoney > Singleton<GPlayerData>.Inst.Money)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(28049));//魔晶不足
                return;
            }


            SendLastBosPos = lastBoxPos;
            EUISell rankup;
            switch (Singleton<FormationSys>.Inst.mSupportBox[lastBoxPos].Rank)
            {
                case 0:
                    rankup = EUISell.WarSupLvUp_Green; break;
                case 1:
                    rankup = EUISell.WarSupLvUp_Blue; break;
                case 2: 
                    rankup = EUISell.WarSupLvUp_Purple; break;
                default:
                    rankup = EUISell.None; break;
            }
            if(rankup != EUISell.None)
            {
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(rankup, TPacket.TempBuf, WarSupUpSucess, lastBoxPos);     
            }
        }

        /// <summary>
        /// On success it raises the box rank locally and takes the stored exp from the player's
        /// pool; money is not deducted here. Then it plays the success effect and refreshes the
        /// page.
        /// </summary>
        public void WarSupUpSucess(bool success,EUISell id)
        {
            if (success)
            {
                uint needexp = mNeedExp;

                Singleton<FormationSys>.Inst.mSupportBox[SendLastBosPos].Rank++;

                Singleton<GPlayerData>.Inst.ExpPoolValue -= needexp;

                SuccessEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.AutoRemove, 7, false, mWarriorBox[SendLastBosPos].HeadImg.transform);

                Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(68706));
                RefleshUI();
            }
        }


        /// <summary>
        /// Rebuilds the six boxes, then the ties list and the right-hand panel. Each box first
        /// loses its listener, highlight and effect. An empty box shows a buy button with
        /// unlockCost[0] once CheckLv allows it, and a locked label otherwise. A support without a
        /// warrior opens the role list. A box with a warrior selects it, and plays a connection
        /// effect when the support's camp rule matches the warrior.
        /// </summary>
        public void RefleshUI()
        {
            ResetUIPos();


            #region AllIcon Region

            Text goldText = UI.GoldObj.transform.FindChild("L01").GetComponent<Text>();

            uint GoldMoney = (Singleton<GPlayerData>.Inst.GoldMoney);
            goldText.text = GoldMoney.ToString() ;

            for (byte i = 0; i < 6; i++)
            {
                // Copied per iteration so each listener lambda captures its own box index;
                // capturing i itself would make every button see the final value.
                byte o = i;
                mWarriorBox[i].Btn.onClick.RemoveAllListeners();
                mWarriorBox[i].BlockImg.sprite = GFunction.GetColorLvIcon(0);
                mWarriorBox[i].Select.enabled = false;
                mWarriorBox[i].Effect.enabled = false;
                mWarriorBox[i].IconG.SetActive(false);
                MonoSingleton<EffectSys>.Inst.Return(WarriorEffect[i]);
                if (Singleton<FormationSys>.Inst.mSupportBox[i].ID == 0)
                {

                    if (CheckLv(i))
                    {
                        mWarriorBox[i].HeadImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk035");
                        mWarriorBox[i].HeadImg.rectTransform.sizeDelta = new Vector2(40f, 47f);
                        mWarriorBox[i].Name.text = GText.Get(21703);
                        mWarriorBox[i].Name.color = GColor.Game_Color_51;
                        mWarriorBox[i].IconG.SetActive(true);
                        mWarriorBox[i].Btn.onClick.AddListener(() => { BuyBox(o); });
                        mWarriorBox[i].Cost.text = unlockCost[0].ToString();
                    }
                    else
                    {
                        mWarriorBox[i].HeadImg.rectTransform.sizeDelta = new Vector2(64f, 64f);
                        mWarriorBox[i].HeadImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("Item_65532");
                        mWarriorBox[i].Name.color = GColor.Game_Color_91;

                        string tempBase = string.Empty;
                        // Box 0 has no case and gets an empty format string, so it shows no text
                        // while locked (player level 1 or lower).
                        switch (i)
                        {
                            case 1:
                            case 2:
                                tempBase = GText.Get(20376);
                                break;
                            case 3:
                            case 4:
                            case 5:
                                tempBase = GText.Get(20377);
                                break;
                        }


                        mWarriorBox[i].Name.text = string.Format(tempBase, LIMIT_LV[i]);
                    }
                }
                else
                {
                    byte myIndex = Singleton<FormationSys>.Inst.mSupportBox[i].WarIdx;
                    byte mySup = Singleton<FormationSys>.Inst.mSupportBox[i].ID;
                    if (myIndex == 255 || myIndex == 0)
                    {
                        mWarriorBox[i].HeadImg.rectTransform.sizeDelta = new Vector2(42f, 42f);
                        mWarriorBox[i].HeadImg.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk036");
                        mWarriorBox[i].Btn.onClick.AddListener(() => { SelectWarrior(o); });
                        mWarriorBox[i].Name.text = GText.ColorText( GText.Get(Singleton<GData>.Inst.GetWarriorSupportData(mySup).Name), GColor.GetColorLv((byte)(Singleton<GData>.Inst.GetWarriorSupportData(mySup).Rate + 1)));
                        mWarriorBox[i].Name.color = GColor.Game_Color_91;
                    }
                    else
                    {
                        sSaveMan myMan = Singleton<GPlayerData>.Inst.GetWarrior(myIndex);
                        sWarriorType myWar = Singleton<GData>.Inst.GetWarriorData(myMan.ID);
                        mWarriorBox[i].HeadImg.sprite = GFunction.GetWarriorIcon(myMan.ID);
                        mWarriorBox[i].BlockImg.sprite = GFunction.GetColorLvIcon((byte)(myWar.Rarity + 1));
                        mWarriorBox[i].Btn.onClick.AddListener(() => { SelectBox(o, myIndex); });
                        mWarriorBox[i].Name.text = GText.ColorText(GText.Get(Singleton<GData>.Inst.GetWarriorSupportData(mySup).Name), GColor.GetColorLv((byte)(Singleton<GData>.Inst.GetWarriorSupportData(mySup).Rate + 1)));
                        mWarriorBox[i].HeadImg.rectTransform.sizeDelta = new Vector2(64f, 64f);

                        mWarriorBox[i].Effect.enabled = true;
                        sWarriorSupport mSupType = Singleton<GData>.Inst.GetWarriorSupportData(Singleton<FormationSys>.Inst.mSupportBox[i].ID);
                        bool isConnect = false;
                        // Camp 1 matches the warrior's nation, camp 2 the warrior's own ID; any
                        // other camp never connects.
                        switch (mSupType.Camp)
                        {
                            case 1:
                                isConnect = (mSupType.WarriorGroup == myWar.Nation);
                                break;
                            case 2:
                                isConnect = (mSupType.WarriorGroup == myWar.ID);
                                break;
                        }

                        if(isConnect)
                        { 
                        WarriorEffect[i] = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.AutoRemove, 55, true, mWarriorBox[i].HeadImg.transform);
                        }
                    }
                }
            }


            // Mirrors DoChangeSup: when at least one of item 6931 is in the bag the button text
            // drops the price, otherwise it shows unlockCost[1].
            if (Singleton<ItemSys>.Inst.GetBagItemTotalNum(6931) >= 1)
            {
                ChangeBtnText.text = GText.Get(68727);
            }
            else
            {
                ChangeBtnText.text = string.Format(GText.Get(21655), unlockCost[1]);
            }

            #endregion

            #region TiesRegion
            //檢查  列表產生

            getAllTies();
            // Reinitialises the scroll list for the new tie count and scrolls back to the first
            // row.
            mScrollSys.Init();
            mScrollSys.CommonExpand(mTiesList.Count);
            mScrollSys.MoveToSomeOneForOneUnit(0);
            mScrollSys.RefreshData();

            // After a main open the remembered box is selected again; after returning from the
            // role list the last pick is passed instead.
            if (UI.isMainOpen)
            {
                SelectBox(lastBoxPos, Singleton<FormationSys>.Inst.mSupportBox[0].WarIdx);
            }
            else
            {
                SelectBox(lastBoxPos, Singleton<WarriorSys>.Inst.mLastRoleListSelect);
            }
            #endregion
        }

        /// <summary>
        /// 檢查等級
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        private bool CheckLv(byte pos)
        {
            // Boxes 0 to 2 compare player level with > and boxes 3 to 5 compare VIP level with >=,
            // using LIMIT_LV; any other index stays locked.
            int PlayerLv = Singleton<GPlayerData>.Inst.Lv;
            int PlayerVip = Singleton<GPlayerData>.Inst.VipLv;
            switch (pos)
            {
                case 0:
                    return PlayerLv > LIMIT_LV[pos] ?  true : false;
                case 1:
                    return PlayerLv > LIMIT_LV[pos] ? true : false;
                case 2:
                    return PlayerLv > LIMIT_LV[pos] ? true : false;
                case 3:
                    return PlayerVip >= LIMIT_LV[pos] ? true : false;
                case 4:
                    return PlayerVip >= LIMIT_LV[pos] ? true : false;
                case 5:
                    return PlayerVip >= LIMIT_LV[pos] ? true : false;

            }
            return false;
        }

        /// <summary>
        /// Moves the highlight to the box, makes it current and fills the right-hand panel. With
        /// IsVisableValue set, only a tip is shown. Otherwise the effect texts appear, and, while
        /// the rank section is active, the camp target, its colour and the rank pips.
        /// </summary>
        public void SelectBox(byte pos, byte warIdx)
        {
            //選取Btn
            if (mLastSelectImg != null)
            {
                mLastSelectImg.enabled = false;
            }

            sWarriorSupport mSup = Singleton<GData>.Inst.GetWarriorSupportData(Singleton<FormationSys>.Inst.mSupportBox[pos].ID);

            #region Left Info Region
            SupportName.text = GText.Get(mSup.Name);
            #endregion

            mWarriorBox[pos].Select.enabled = true;
            lastBoxPos = pos;
            mLastSelectImg = mWarriorBox[pos].Select;


            #region Right Selected Region
            if (IsVisableValue)
            {
                SupportTip.text = GText.Get(21754);
                SupportVaule.gameObject.SetActive(false);
            }
            else
            {

                SupportVaule.gameObject.SetActive(true);
                SupportTip.text = getSupportEffectStr(pos);
                SupportVaule.text = getSupportEffectValueStr(pos);

                #region RankSupportRegion

                string kindString = string.Empty;
                if (SpRankObj.activeInHierarchy)
                {

                    #region ConnectStrRegion
                    switch (mSup.Camp)
                    {
                        case 1:
                            kindString = GFunction.GetTwoNationStr((byte)mSup.WarriorGroup);
                            SpWarKindText.text = string.Format(GText.Get(69895), kindString);
                            break;
                        case 2:
                            kindString = GText.Get(Singleton<GData>.Inst.GetWarriorData(mSup.WarriorGroup).Name);
                            SpWarKindText.text = string.Format(GText.Get(69895), kindString);
                            break;
                        default:
                            SpWarKindText.text = string.Empty;
                            break;
                    }
                    #endregion

                    sSaveMan myMan = Singleton<GPlayerData>.Inst.GetWarrior(Singleton<FormationSys>.Inst.mSupportBox[pos].WarIdx);
                    sWarriorType myWar = Singleton<GData>.Inst.GetWarriorData(myMan.ID);

                    // The target text turns Game_Color_94 when the assigned warrior's group equals
                    // the support's group, and otherwise uses the support name's colour.
                    if (myWar.Group == mSup.WarriorGroup)
                    {
                        SpWarKindText.color = GColor.Game_Color_94;
                    }
                    else
                    {
                        SpWarKindText.color = SupportName.color;
                    }

                    #region RankStrRegion
                    string RankStr = string.Empty;
                    switch (Singleton<FormationSys>.Inst.mSupportBox[pos].Rank)
                    {
                        case 0: RankStr = GText.Get(68702); break;
                        case 1: RankStr = GText.Get(68703); break;
                        case 2: RankStr = GText.Get(68704); break;
                        case 3: RankStr = GText.Get(68705); break;
                    }

                    RankStr = GText.ColorText(RankStr, GColor.Yellow);

                    RankText.text = string.Format(GText.Get(68701), RankStr);
                    #endregion


                    for (int i = 0; i < RankLvObj.Length; i++)
                    {
                        RankLvObj[i].SetActive(false);
                    }

                    // Rank r turns on r + 1 pips, so rank 3 needs at least four entries in
                    // RankLvObj.
                    for (int i = 0; i <= Singleton<FormationSys>.Inst.mSupportBox[pos].Rank; i++)
                    {
                        RankLvObj[i].SetActive(true);
                    }

                }
                #endregion
            }
            #endregion

        }



        /// <summary>
        /// Applies the result of a warrior assignment: the last role-list pick becomes BeSupported.
        /// If a previous warrior was recorded (not 255), that warrior becomes Alive and the box is
        /// selected again. The team display is refreshed either way.
        /// </summary>
        public void Rcv_4_65Back()
        {
            UI.isMainOpen = true;
            byte idx = Singleton<WarriorSys>.Inst.mLastRoleListSelect;
            sSaveMan myMan = Singleton<GPlayerData>.Inst.GetWarrior(idx);
            myMan.State = (byte)PlayerManState.BeSupported;
            Singleton<GPlayerData>.Inst.SetWarrior(idx, myMan, true);

            if (LastWarriorBoxIdx != 255)
            {
                myMan = Singleton<GPlayerData>.Inst.GetWarrior(LastWarriorBoxIdx);
                myMan.State = (byte)PlayerManState.Alive;
                Singleton<GPlayerData>.Inst.SetWarrior(LastWarriorBoxIdx, myMan, true);
                SelectBox(lastBoxPos, idx);
            }

            Singleton<FormationSys>.Inst.FormationChangeShow();


        }

        /// <summary>
        /// Role-list pick callback. It records the box's current warrior, then sends the box index
        /// and the picked warrior as message 4/65. Rcv_4_65Back reads the same mLastRoleListSelect,
        /// so it must not change in between.
        /// </summary>
        private void SelectWarriorBack()
        {
            LastWarriorBoxIdx = Singleton<FormationSys>.Inst.mSupportBox[lastBoxPos].WarIdx;
            TPacket.PushByte(lastBoxPos);
            TPacket.PushByte(Singleton<WarriorSys>.Inst.mLastRoleListSelect);
            GSocket.SendMsg(4, 65, true);
        }

        /// <summary>
        /// 買
        /// </summary>
        private void BuyBox(byte pos)
        {
            // Confirmation showing the unlock price and the player's gold; its button calls
            // SendOpenBox with the box index as tag.
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(69974), string.Format(GText.Get(28031), unlockCost[0]) + "\n\n" +
                string.Format(GText.Get(21460), Singleton<GPlayerData>.Inst.GoldMoney), null, 0, SendOpenBox, pos, GText.Get(20001), TextAnchor.MiddleCenter);
        }

        /// <summary>
        /// Plays the success effect on the box recorded in SendLastBosPos.
        /// </summary>
        public void WarSupChangeSucess()
        {
            SuccessEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.AutoRemove, 7, false, mWarriorBox[SendLastBosPos].HeadImg.transform);
        }

        /// <summary>
        /// 換條
        /// </summary>
        private void ChangSupport()
        {
            // Supports with Rate 2 or higher ask for confirmation and show their current effects
            // first; lower rates change straight away.
            sWarriorSupport mtempSup = Singleton<GData>.Inst.GetWarriorSupportData(Singleton<FormationSys>.Inst.mSupportBox[lastBoxPos].ID);

            #region prep Sup Btn
            if (mtempSup.Rate >= 2)
            {
                string ans = string.Empty;
                sWarriorSupport mSup = Singleton<GData>.Inst.GetWarriorSupportData(Singleton<FormationSys>.Inst.mSupportBox[lastBoxPos].ID);

                ans += GText.Get(mSup.Name) + "\n";
                ans += getSupportEffectStr(lastBoxPos) + "\n";


                ans += GText.Get(21641);


                Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(68711), ans, null, 0, null,
                    0, string.Empty, (GameObject a, int b) =>
                    {
                        DoChangeSup();
                    }, 0, string.Empty, TextAnchor.MiddleCenter);
            }
            else
            {
                DoChangeSup();
            }
            #endregion
        }

        /// <summary>
        /// With item 6931 in the bag it sends message 4/67 for the box directly. Otherwise it
        /// queries the change price and, on success, sends a paid consume whose result arrives in
        /// Rcv_UISell_13. Both paths capture SendLastBosPos first.
        /// </summary>
        private void DoChangeSup()
        {
            if (Singleton<ItemSys>.Inst.GetBagItemTotalNum(6931) >= 1)
            {
                SendLastBosPos = lastBoxPos;
                TPacket.PushByte(lastBoxPos);
                GSocket.SendMsg(4, 67, true);
            }
            else
            {
                Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.UnlockWarriorSupport_Formula, (success, keyArgs) =>
                {
                    if(success)
                    {
                        SendLastBosPos = lastBoxPos;
                        TPacket.PushByte(lastBoxPos);
                        TPacket.SendBufToTemp();
                        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.UnlockWarriorSupport_Formula, TPacket.TempBuf, Rcv_UISell_13, 0);
                    }
                }, true, 0);
            }
        }
        /// <summary>
        /// tagIndex is the box index passed by BuyBox. The unlock is sent only after the price
        /// query succeeds.
        /// </summary>
        private void SendOpenBox(GameObject Obj, int tagIndex)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.UnlockWarriorSupport, (success, keyArgs) =>
            {
                if (success)
                {
                    TPacket.PushByte((byte)tagIndex);
                    TPacket.SendBufToTemp();
                    Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.UnlockWarriorSupport, TPacket.TempBuf, Rcv_UISell_13, 0);
                }
            }, true, 0);
        }

        /// <summary>
        /// Shows the result message for an unlock or a support change; only a change plays the box
        /// effect, on SendLastBosPos.
        /// </summary>
        private void Rcv_UISell_13(bool success, EUISell id)
        {
            if (success)
            {
                D.log("成功");
                switch (id)
                {
                    case EUISell.UnlockWarriorSupport:
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(21704));
                        break;
                    case EUISell.UnlockWarriorSupport_Formula:
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(21705));
                        SuccessEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.AutoRemove, 7, false, mWarriorBox[SendLastBosPos].HeadImg.transform);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Party data for party mode: three members, each with two warrior entries (main and sub) whose
    /// positions are one-based grid slots, with 0 meaning none. The screen asks it for colours,
    /// popups and online states by slot.
    /// </summary>
    [Serializable]
    public class TeamParty
    {
        UI013_Formation mUI;
        public UI013_Formation UI
        {
            get
            {
                if (mUI == null)
                {
                    mUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(UIName.UI013_Formation) as UI013_Formation;
                }
                return mUI;
            }
        }

        /// <summary>
        /// Set by OverridePartyFormation when the first member's name equals the player's name;
        /// only the leader can move party warriors.
        /// </summary>
        public bool IsLeader = false;

        public GameObject MemberObj;
        public Text MemberName;
        public Text MemberPower;
        public Image MemberIcon;

        /// <summary>
        /// Created as three default members, so each member's Vaule stays null until
        /// UpdatePlayerState assigns it. The lookups below walk Vaule.Length and need every member
        /// filled first.
        /// </summary>
        private MemberClass[] mMemberObj;

        /// <summary>
        /// Sized to the nine grid slots.
        /// </summary>
        public GameObject[] ModelObj = new GameObject[UI013_Formation.MaxColliderCount];

        /// <summary>
        /// Without a team it shows a message and goes back a page. Otherwise it clears the member
        /// data and sends message 4/152.
        /// </summary>
        public void Init()
        {
            if (!Singleton<TeamMemberSys>.Inst.HaveTeam)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.UI_Information, GText.Get(21706));
                MonoSingleton<UGUIManager>.Inst.LastPage();
                return;
            }
            mMemberObj = new MemberClass[3];
            GSocket.SendMsg(4, 152, true);
        }

        /// <summary>
        /// Rebuilds selection, icons and models on the screen, in the same order UpdateUI uses.
        /// </summary>
        public void UpdateUI()
        {
            UI.SetFirstChoose();
            UI.UpdateWarIcon();
            UI.UpdateModel();
        }

        /// <summary>
        /// PlayerNo selects the member slot 0 to 2; the entry array is stored as given.
        /// </summary>
        public void UpdatePlayerState(uint roleID, string Name, FormationSys.MemberVaule[] Obj, byte PlayerNo)
        {
            mMemberObj[PlayerNo].Name = GText.GetRealString(Name);
            mMemberObj[PlayerNo].Vaule = Obj;
            mMemberObj[PlayerNo].RoleID = roleID;
            D.log(Obj);
        }

        /// <summary>
        /// 只更新副將資料
        /// </summary>
        /// <param name="roleID"> 更新人的ID </param>
        /// <param name="Obj"> 輸入副將 </param>
        public void UpdateSubWar(uint roleID, FormationSys.MemberVaule Obj)
        {
            // Replaces only entry 1, the sub warrior, of every member with this role ID.
            for (int i = 0; i < mMemberObj.Length; i++)
            {
                if (mMemberObj[i].RoleID == roleID)
                {
                    mMemberObj[i].Vaule[1] = Obj;
                }
            }
        }

      public  struct MemberClass
        {
            public string Name;
            public uint RoleID;
            public FormationSys.MemberVaule[] Vaule;
            /// <summary>
            /// Builds an empty member with a two-entry Vaule array.
            /// </summary>
            public MemberClass(bool flag)
            {
                Name = string.Empty;
                Vaule = new FormationSys.MemberVaule[2];
                RoleID = 0;
            }
        }

        /// <summary>
        /// 從其他位置收到的組隊陣形 修改會造成影响請注意
        /// </summary>
        public void OverridePartyFormation()
        {
            // Flattens the 3x2 member data into six party slots at index j + i * 2, so member 1's
            // sub lands at index 3. Positions become zero-based, and a position of 0 wraps to 255
            // under the default unchecked byte cast, the value SendTeamMemberPos treats as empty.
            // The screen is rebuilt only while it is visible.
            sPartyPosMan[] temp = new sPartyPosMan[6];
            for (byte i = 0; i < 3; i++)
            {
                for (byte j = 0; j < 2; j++)
                {
                    temp[j+i*2].Pos = (byte)(mMemberObj[i].Vaule[j].Pos - 1);
                    temp[j + i * 2].WarID = mMemberObj[i].Vaule[j].ID;
                    temp[j + i * 2].EvoLv = (byte)mMemberObj[i].Vaule[j].EvoLevel;
                }
            }

            Singleton<FormationSys>.Inst.SetPartyFormation(temp);

            // The first member is taken as the leader.
            IsLeader = string.Equals(mMemberObj[0].Name, Singleton<GPlayerData>.Inst.Name);

            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIName.UI013_Formation))
            {
                RenderTextureManager.HideAll();
                UI.UpdateUI();
            }
        }

        /// <summary>
        /// Party info popup for a one-based slot; 0 or an empty slot hides it. The text depends on
        /// the entry type: 0 is the leader's main, 1 a sub (with the warrior name in rarity colour)
        /// and 2 another main. It is placed at the zero-based slot position plus (120, 170) with z
        /// reduced by 500.
        /// </summary>
        public void SetMemberObj(byte pos)
        {
            if (pos != 0)
            {
                byte mTags = SearchWarriorTypeByPos(pos);
                string colorStr = string.Empty;
                FormationSys.MemberVaule mVaule = SearchWarriorByPos(pos);
                sWarriorType mWar = Singleton<GData>.Inst.GetWarriorData(mVaule.ID);
                if (mVaule.ID == 0)
                {
                    MemberObj.SetActive(false);
                    return;
                }
                switch (mTags)
                {
                    case 0:
                        colorStr = GText.Get(21625);
                        MemberName.text = string.Format(colorStr, SearchHasPlayerNameByPos(pos), mVaule.Lv);
                        MemberPower.rectTransform.anchoredPosition = new Vector2(46, -20);
                        MemberPower.text = string.Format("<color=#FF5943FF>{0}</color>", mVaule.BattlePoint);
                        break;
                    case 1:
                        colorStr = GText.Get(21627);
                        string mRarityColor = GText.ColorText(GText.Get(mWar.Name), GFunction.GetWarColorLv(mWar.Rarity));
                        MemberName.text = string.Format(colorStr, SearchHasPlayerNameByPos(pos), mRarityColor, mVaule.Lv);
                        MemberPower.rectTransform.anchoredPosition = new Vector2(46, -20);
                        MemberPower.text = string.Format("<color=#FF5943FF>{0}</color>", mVaule.BattlePoint);
                        break;
                    case 2:
                        colorStr = GText.Get(21626);
                        MemberName.text = string.Format(colorStr, SearchHasPlayerNameByPos(pos), mVaule.Lv);
                        MemberPower.rectTransform.anchoredPosition = new Vector2(46, -20);
                        MemberPower.text = string.Format("<color=#FF5943FF>{0}</color>", mVaule.BattlePoint);
                        break;
                }
                
                MemberIcon.sprite = GFunction.GetJobIcon(Singleton<GData>.Inst.GetWarriorData(mVaule.ID).Job);
                MemberObj.SetActive(true);
                MemberObj.transform.localPosition = new Vector3(Singleton<FormationSys>.Inst.GetFormationPos(pos - 1).x + 120, Singleton<FormationSys>.Inst.GetFormationPos(pos - 1).y + 170, Singleton<FormationSys>.Inst.GetFormationPos(pos - 1).z - 500);
            }
            else
            {
                MemberObj.SetActive(false);
            }
        }
        public void ClearTeamInfor()
        {
            mMemberObj = new MemberClass[3];
        }

        /// <summary>
        /// Takes a zero-based slot and compares it with the stored one-based positions. It returns
        /// the owning member's Online value from TeamMemberSys, so both of a member's warriors
        /// share it; 0 when nobody holds the slot.
        /// </summary>
        public byte SearchWarriorOnlineByPos(byte pos)
        {
            byte result = 0;
            for (int i = 0; i < mMemberObj.Length; i++)
            {
                for (byte j = 0; j < mMemberObj[i].Vaule.Length; j++)
                {
                    if (mMemberObj[i].Vaule[j].Pos == pos + 1)
                    {
                        return Singleton<TeamMemberSys>.Inst.GetMemberData(i).Online;
                    }
                }
            }
            return result;
            //0無 1戰士 2戰士(離線或掛機） 3戰士(新手掛機)
        }

        /// <summary>
        /// Takes a one-based slot; an unmatched slot returns a default value, which callers treat
        /// as empty through its ID of 0.
        /// </summary>
        public FormationSys.MemberVaule SearchWarriorByPos(byte pos)
        {
            for (int i = 0; i < mMemberObj.Length; i++)
            {
                for (byte j = 0; j < mMemberObj[i].Vaule.Length; j++)
                {
                    if (mMemberObj[i].Vaule[j].Pos == pos)
                    {
                        return mMemberObj[i].Vaule[j];
                    }
                }
            }
            return default(FormationSys.MemberVaule);
        }

        /// <summary>
        /// Takes a zero-based slot and returns the owning member 0 to 2, or 3 when nobody holds it.
        /// </summary>
        public int SearchWarriorMemberNumByPos(byte pos)
        {
            for (int i = 0; i < mMemberObj.Length; i++)
            {
                for (byte j = 0; j < mMemberObj[i].Vaule.Length; j++)
                {
                    if (mMemberObj[i].Vaule[j].Pos == pos + 1)
                    {
                        return i;
                    }
                }
            }
            return 3;
        }

        /// <summary>
        /// 回傳類型 0主將 1副將 2非主副
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public byte SearchWarriorTypeByPos(byte pos)
        {
            // Takes a one-based slot. The leader's main entry is checked first and returns 0.
            // Otherwise a sub entry returns 1, and any other main entry or no match returns 2.
            if (mMemberObj[0].Vaule[0].Pos == pos)
            {
                return 0;
            }
            for (int i = 0; i < mMemberObj.Length; i++)
            {
                for (byte j = 0; j < mMemberObj[i].Vaule.Length; j++)
                {
                    if (mMemberObj[i].Vaule[j].Pos == pos)
                    {
                        if (j == 1)
                            return 1;
                        else
                            return 2;
                    }
                }
            }
            return 2;
        }

        /// <summary>
        /// One-based lookup: a main entry yields its member's name, a sub entry the warrior's name,
        /// and no match an empty string.
        /// </summary>
        private string SearchPlayerNameByPos(byte pos)
        {
            for (int i = 0; i < mMemberObj.Length; i++)
            {
                for (byte j = 0; j < mMemberObj[i].Vaule.Length; j++)
                {
                    if (mMemberObj[i].Vaule[j].Pos == pos)
                    {
                        if (j == 0)
                        {
                            return mMemberObj[i].Name;
                        }
                        else
                        {
                            return GFunction.GetWarName(mMemberObj[i].Vaule[j].ID);
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// One-based lookup that yields the owning member's name for both main and sub entries.
        /// </summary>
        private string SearchHasPlayerNameByPos(byte pos)
        {
            for (int i = 0; i < mMemberObj.Length; i++)
            {
                for (byte j = 0; j < mMemberObj[i].Vaule.Length; j++)
                {
                    if (mMemberObj[i].Vaule[j].Pos == pos)
                    {
                        return mMemberObj[i].Name;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Flat index i maps to member i / 2 and entry i % 2, so index 5 sets member 2's sub
        /// position; the array may hold at most six values.
        /// </summary>
        public void SetAllTeamMemberPos(byte[] posAy)
        {
            int mIdx;
            int mPos;
            for (int i = 0; i < posAy.Length; i++)
            {
                mIdx = Mathf.FloorToInt(i / 2);
                mPos = i % 2;
                mMemberObj[mIdx].Vaule[mPos].Pos = posAy[i];
            }
        }
        /// <summary>
        /// Sends each party slot as a one-based position, with 255 kept as empty, in party order as
        /// message 4/153; a zero-based position of 4 goes out as 5.
        /// </summary>
        public void SendTeamMemberPos()
        {
            sPartyPosMan[] mParty = Singleton<FormationSys>.Inst.GetPartyFormation();
            for (int i = 0; i < mParty.Length; i++)
            {
                if (mParty[i].Pos != 255)
                {
                    TPacket.PushByte((byte)(mParty[i].Pos + 1));
                }
                else
                {
                    TPacket.PushByte(255);
                }
            }
            GSocket.SendMsg(4, 153, true);
        }
    }
}
