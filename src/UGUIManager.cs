/*
 * Builds the UI camera, a screen-space canvas with stacked layer objects, a world-space HUD canvas
 * and the event system, then loads, shows and hides numbered screens. Screens are prefabs loaded
 * through RMS or Resources, instantiated under a layer object and kept in mComAy by their UINum;
 * OpenUI shows a loaded screen or loads it first. Navigation runs through a static stack of screen
 * numbers and page arguments: NextPage pushes, LastPage pops and reopens the screen beneath,
 * InsteadOfLast replaces the top, and ReturnToUI pops down to a given screen. Every open and close
 * is reported through NotifyManager using one reused sUIEvent.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

public class UGUIManager : MonoSingleton<UGUIManager>, IWatcher<sUrltext>
{
    public const float GameUIWidth = 960;
    public const float GameUIHeight = 540;

    /// <summary>
    /// Shared by every LoadUI run, whether it comes from LoadGameUI or from a single
    /// LoadThenOpenUI; LoadGameUI resets it to 0 and then waits for 13, one count per screen it
    /// starts.
    /// </summary>
    static float loadedCount = 0;
    const float totalCount = 13f;
    public static float loadProgress
    {
        get
        {
            return loadedCount / totalCount;
        }
    }

    /// <summary>
    /// Screen numbers under the names the warrior screens use (the number of each UI class).
    /// </summary>
    public enum enUIID
    {
        Main_UI = 2,            // UI002_Main
        AttInfo_UI = 15,        // UI015_RoleInfo
        RoleList_UI = 16,       // UI016_RoleList
        SimpleRole = 17,        // UI017_SimpleRoleInfo
        RoleMulti_UI = 18,      // UI018_WarriorMulti
        TrainingRankUp_UI = 22, // UI022_WarriorUpgrade
        RoleOffTalent_UI = 33,  // UI033_OfficeTalent
        SkillExplain = 39,      // UI039_SkillShow (show type, skill, level)
    }

    /// <summary>
    /// Screens the bag opens for an item, by screen number (page arguments as each screen reads them).
    /// </summary>
    public enum eRegisterUI
    {
        FormationBook = 13,     // UI013_Formation (page + 1, state)
        OpenEquipInfo = 15,     // UI015_RoleInfo (page, warrior index)
        Faction = 137,          // UI137_Faction
    }

    /// <summary>
    /// Other spellings of EUINum used by the chat and info screens, passed where an EUINum goes.
    /// </summary>
    public static class eUI
    {
        public const EUINum Main = EUINum.UI002_Main;
        public const EUINum UI008 = EUINum.UI008_HUD;
        public const EUINum UI108 = EUINum.Info;
    }

    public static class EUI
    {
        public const EUINum UIChat = EUINum.UI103_ChatRoom;
        public const EUINum UIFriends = EUINum.Friends;
        public const EUINum UIPersonInfoPopup = EUINum.Info; // UI108_Info
        public const EUINum UI110 = (EUINum)110;             // UI110_FeedBoBo
    }

    /// <summary>
    /// One navigation stack entry: the screen number and the page arguments passed to Show when the
    /// screen is reopened.
    /// </summary>
    struct sStackInfo
    {
        public int Index;
        public int[] Page;
    }
    /// <summary>
    /// Static, so the navigation history belongs to the type rather than to one instance; Peek
    /// gives the screen on top.
    /// </summary>
    static Stack<sStackInfo> mMyStack = new Stack<sStackInfo>();

    /// <summary>
    /// Loaded screens keyed by UINum; each number can be added only once, because Dictionary.Add
    /// throws on a repeated key.
    /// </summary>
    Dictionary<int, BaseUGUI> mComAy = new Dictionary<int, BaseUGUI>();
    sStackInfo mCurrentPage = new sStackInfo(), mLastPage = new sStackInfo();
    /// <summary>
    /// Screen numbers whose load is in progress, so LoadThenOpenUI does not start a second load of
    /// the same screen.
    /// </summary>
    List<int> mLoadingUI = new List<int>();
    /// <summary>
    /// Set by ReturnToUI so that LastPageHandle pops entries without reopening each screen it
    /// uncovers.
    /// </summary>
    bool mIsReturn = false;
    /// <summary>
    /// Layer for each screen number, filled by SetUILayer(); screens that are not listed load into
    /// Layer_3.
    /// </summary>
    Dictionary<int, EUILayer> mUILayerAy = new Dictionary<int, EUILayer>();

    void Awake()
    {
        // Keeps the manager across scene loads, together with the camera, canvas and event system
        // parented to it.
        DontDestroyOnLoad(this.gameObject);
    }

    SpriteManager sprMgr;
    sUIEvent mUIevt;

    EventSystem mUIEventSystem;

    Camera mUICamera;
    Canvas mCanvas, mHUDCanvas;

    GraphicRaycaster mGraphicRaycaster;
    CanvasScaler mCanvasScaler;
    GameObject[] mUILayer;

    void InitUIComponent()
    {
        InitCanvas();

        sprMgr = this.gameObject.AddComponent<SpriteManager>();

        // Creates one child of the canvas for each EUILayer name except the last; the array is
        // indexed by the enum value in SetUILayer.
        var EnumAy = System.Enum.GetNames(typeof(EUILayer));
        var max = EnumAy.Length - 1;

        mUILayer = new GameObject[max];
        for (int i = 0; i < max; i++)
        {
            var obj = new GameObject();
            obj.transform.SetParent(mCanvas.transform);
            // Same layer number as the camera and canvas objects set up in InitCanvas.
            obj.layer = 5;
            obj.name = EnumAy[i];
            mUILayer[i] = obj;

            var rect = obj.AddComponent<RectTransform>();

            // Element i sits at z (max - i) * 2000, so lower indices lie further along z; with max
            // 3 that gives 6000, 4000 and 2000.
            rect.localPosition = new Vector3(0, 0, (max - i) * 2000);
            rect.localScale = Vector3.one;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.anchoredPosition = Vector2.zero;
            rect.sizeDelta = Vector2.zero;
            rect.pivot = new Vector2(0.5f, 0.5f);
        }
    }


    void InitCanvas()
    {
        // nheight holds the screen width and nwidth the height; a ratio above 1.54 counts as a
        // wide view, so 1920 by 1080 gives about 1.78 and the camera size below becomes 2.8.
        var nheight = (float)Screen.width;
        var nwidth = (float)Screen.height;
        Singleton<GData>.Inst.WidthView = nheight / nwidth > 1.54f;
        D.log("WidthView" + Singleton<GData>.Inst.WidthView);

        var camobj = new GameObject("UICamera");
        camobj.transform.SetParent(this.transform);
        camobj.layer = 5;

        mUICamera = camobj.AddComponent<Camera>();
        mUICamera.orthographic = true;
        // Clears only depth, so the UI draws over whatever cameras with a lower depth rendered
        // before it.
        mUICamera.clearFlags = CameraClearFlags.Depth;
        mUICamera.cullingMask = GFunction.GetLayerMask(false, 5);
        mUICamera.orthographicSize = Singleton<GData>.Inst.WidthView ? 2.8f : 3.5f;
        mUICamera.farClipPlane = 300;
        mUICamera.depth = 10;

        var canobj = new GameObject("Canvas");
        canobj.transform.SetParent(mUICamera.transform);
        canobj.layer = 5;

        var canrect = canobj.AddComponent<RectTransform>();

        mCanvas = canobj.AddComponent<Canvas>();
        mGraphicRaycaster = canobj.AddComponent<GraphicRaycaster>();
        mCanvasScaler = canobj.AddComponent<CanvasScaler>();
        mCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        mCanvas.worldCamera = mUICamera;
        mCanvas.pixelPerfect = false;
        mCanvas.planeDistance = 0;

        mGraphicRaycaster.ignoreReversedGraphics = true;

        mCanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        mCanvasScaler.referenceResolution = new Vector2(GameUIWidth, GameUIHeight);
        mCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;

        // Scale factors against 960 by 540; when the width factor is larger the scaler matches
        // height (1), otherwise width (0). For example, 2400 by 1080 gives 2.5 against 2.0, so
        // height; 1920 by 1080 gives 2.0 and 2.0, so width.
        nheight = (float)Screen.width / GameUIWidth;
        nwidth = (float)Screen.height / GameUIHeight;
        mCanvasScaler.matchWidthOrHeight = nheight > nwidth ? 1f : 0f;

        mCanvasScaler.referencePixelsPerUnit = 100f;

        mCanvas.sortingOrder = 0;

        // A separate world-space canvas on layer 12, parented to the manager rather than the
        // camera; LoadUI puts Layer_HUD screens here.
        canobj = new GameObject("HUDCanvas");
        canobj.layer = 12;  //HUD
        canobj.transform.SetParent(this.transform);

        mHUDCanvas = canobj.AddComponent<Canvas>();
        mHUDCanvas.renderMode = RenderMode.WorldSpace;
        mHUDCanvas.overrideSorting = true;
        mHUDCanvas.sortingOrder = 1;
    }


    void InitUIEvent()
    {
        mUIEventSystem = this.gameObject.AddComponent<EventSystem>();
        this.gameObject.AddComponent<StandaloneInputModule>();
        this.gameObject.AddComponent<TouchInputModule>();
        // Integer division, so a 1920-pixel-wide screen needs a 19-pixel move before a drag
        // starts.
        mUIEventSystem.pixelDragThreshold = Screen.width / 100;
    }

    protected override void Init()
    {
        // InitUIComponent also adds the SpriteManager, so SprMgr and GetSprite work only after
        // Init; registering with NotifyManager lets OnStateChange receive requests.
        InitUIEvent();
        InitUIComponent();
        // mUIevt is one shared struct reused for every open and close notice; it starts out empty.
        mUIevt.Action = EUIAct.None;
        mUIevt.UID = 0;
        Singleton<NotifyManager>.Inst.Register(this);
    }
    protected override void OnDestroyInst()
    {
        if (Singleton<NotifyManager>.IsExist)
            Singleton<NotifyManager>.Inst.UnRegister(this);
    }
    /// <summary>
    /// Reads paramAy by position. OpenUI uses [0] as the screen and [1] as one page argument.
    /// OpenStoreUI uses [0] as the screen and [1] to [6] as six page arguments, so it needs at
    /// least seven values. OpenStageUI uses [1] as the stage and opens the battle menu only if that
    /// stage is open.
    /// </summary>
    public void OnStateChange(sUrltext state)
    {
        switch (state.Func)
        {
            case EUrlFunc.OpenUI:
                NextPage(state.paramAy[0], state.paramAy[1]);
                break;
            case EUrlFunc.OpenStoreUI:
                var ay = new int[6];
                var showPage = state.paramAy[0];
                Array.Copy(state.paramAy, 1, ay, 0, 6);
                NextPage(showPage, ay);
                break;
            case EUrlFunc.OpenStageUI:
                if (Singleton<ChapterLevelSys>.Inst.CheckStageOpen((uint)state.paramAy[1]))
                {
                    NextPage(EUINum.UI045_Battle_Menu, state.paramAy[1]);
                }
                else
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.IngameMsg, GText.Get(21325u));
                }                
                break;
        }
    }


    public Camera UICamera
    {
        get
        {
            return mUICamera;
        }
    }

    /// <summary>
    /// Size of the canvas rect, which the canvas sets from the screen size and the scaler, so it is
    /// in reference units rather than pixels.
    /// </summary>
    public Vector2 CanvasSizeDelta
    {
        get
        {
            var rectTform = mCanvas.GetComponent<RectTransform>();
            return rectTform.sizeDelta;
        }
    }

    public SpriteManager SprMgr
    {
        get
        {
            return sprMgr;
        }
    }

    public Sprite GetSprite(string sprName)
    {
        return sprMgr.GetSprite(sprName);
    }

    public Sprite GetSprite(byte prefix, ushort id)
    {
        // Looks up the key that GFunction.CombinePrefix builds from the prefix and id.
        return sprMgr.GetSprite(GFunction.CombinePrefix(prefix, id));
    }

    public string[] GetSpriteNameAy(string startName)
    {
        return sprMgr.GetSpriteNameAy(startName);
    }

    public BaseUGUI GetUIComponent(int key)
    {
        if (!mComAy.ContainsKey(key))
            return null;
        return mComAy[key];
    }

    public BaseUGUI GetUIComponent(EUINum key)
    {
        if (!mComAy.ContainsKey((int)key))
            return null;
        return mComAy[(int)key];
    }

    /// <summary>
    /// Returns false both when the number is not loaded and when the loaded screen is not a T;
    /// uiref is null in either case.
    /// </summary>
    public bool TryGetUI<T>(int key, out T uiref) where T : BaseUGUI
    {
        uiref = null;
        if (!mComAy.ContainsKey(key))
            return false;
        uiref = mComAy[key] as T;
        if (uiref == null)
            return false;

        return true;
    }

    public bool IsUIVisible(int key)
    {
        if (!mComAy.ContainsKey(key))
            return false;

        return mComAy[key].Visible;
    }

    public bool IsUIVisible(EUINum key)
    {
        if (!mComAy.ContainsKey((int)key))
            return false;

        return mComAy[(int)key].Visible;
    }

    public void SetPixelPerfect(bool isuse)
    {
        mCanvas.pixelPerfect = false;
    }

    public void PrintStack()
    {
    }

    /// <summary>
    /// Hides the current top screen and sends its close notice, then pushes and opens the new one;
    /// the hidden screen stays on the stack so LastPage can return to it.
    /// </summary>
    void NextPageHandle(int index, params int[] page)
    {
        try
        {
            if (mMyStack.Count > 0)
            {
                mLastPage = mMyStack.Peek();
                CloseUI(mLastPage.Index, true);
            }

            sStackInfo stack = new sStackInfo();
            stack.Index = index;
            stack.Page = page;
            mMyStack.Push(stack);
            mCurrentPage = stack;
            OpenUI(mCurrentPage.Index, mCurrentPage.Page);

        }
        catch (System.FormatException e)
        {
            D.log("FormatException :" + e.Message);
        }
        catch (System.OverflowException e)
        {
            D.log("overflowException :" + e.Message);
        }
    }

    /// <summary>
    /// Pops and hides the top screen without a notice from CloseUI, reopens the screen beneath
    /// unless a ReturnToUI is in progress, then sends one CloseUI notice for the popped screen.
    /// </summary>
    void LastPageHandle()
    {
        try
        {
            if (mMyStack.Count > 0)
            {
                mLastPage = mMyStack.Pop();
                CloseUI(mLastPage.Index, false);
                if (mMyStack.Count > 0 && mIsReturn == false)
                {
                    sStackInfo easy = mMyStack.Peek();
                    mCurrentPage = easy;
                    OpenUI(mCurrentPage.Index, mCurrentPage.Page);
                }
                mUIevt.Action = EUIAct.CloseUI;
                mUIevt.UID = mLastPage.Index;
                Singleton<NotifyManager>.Inst.Notify(mUIevt);
            }
            else
            {
                // On an empty stack only mCurrentPage is cleared.
                D.log("首頁:" + mCurrentPage.Index);
                mCurrentPage = new sStackInfo();
            }

        }
        catch (System.FormatException e)
        {
            D.log("FormatException :" + e.Message);
        }
        catch (System.OverflowException e)
        {
            D.log("overflowException :" + e.Message);
        }
    }

    /// <summary>
    /// Swaps the top entry for the new screen, so a later LastPage goes past the replaced screen;
    /// on an empty stack it simply pushes.
    /// </summary>
    void InsteadOfLastHandle(int index, params int[] page)
    {
        try
        {
            if (mMyStack.Count > 0)
            {
                mLastPage = mMyStack.Pop();
                CloseUI(mLastPage.Index, true);
            }

            sStackInfo stack = new sStackInfo();
            stack.Index = index;
            stack.Page = page;
            mMyStack.Push(stack);
            mCurrentPage = mMyStack.Peek();
            OpenUI(index, page);

        }
        catch (System.FormatException e)
        {
            D.log("FormatException :" + e.Message);
        }
        catch (System.OverflowException e)
        {
            D.log("overflowException :" + e.Message);
        }
    }

    bool CheckLastConform(int index, params int[] page)
    {
        if (mMyStack.Count <= 1)
            return false;

        bool ret = false;
        // Stack.CopyTo writes the top first, so when copying starts at Count, tmpAy[Count] is the
        // top and tmpAy[Count + 1] is the entry under it; only the screen number is compared, not
        // the page arguments.
        var tmpAy = new sStackInfo[mMyStack.Count * 2];
        mMyStack.CopyTo(tmpAy, mMyStack.Count);

        ret = tmpAy[mMyStack.Count + 1].Index == index;
        tmpAy = null;
        return ret;
    }


    public void NextPage(EUINum index, params int[] page)
    {
        NextPage((int)index, page);
    }

    /// <summary>
    /// Asking for the screen just under the top counts as going back. With 15 on 16 on 2,
    /// NextPage(16) pops 15 and reopens 16 instead of pushing a second 16.
    /// </summary>
    public void NextPage(int index, params int[] page)
    {
        if (CheckLastConform(index, page))
        {
            LastPage();
        }
        else
        {
            NextPageHandle(index, page);
            PrintStack();
        }
    }

    public int LastPageIndex()
    {
        // Screen number of the last popped or hidden page, or 0 when there is none.
        return (mLastPage.Index > 0) ? mLastPage.Index : 0;
    }

    public void LastPage()
    {
        LastPageHandle();
        PrintStack();
    }


    public void InsteadOfLast(int index, params int[] page)
    {
        InsteadOfLastHandle(index, page);
        PrintStack();
    }

    /// <summary>
    /// Both overloads call Show(true) when there are no arguments and pass the page array
    /// otherwise; a screen that is not loaded is loaded first, and LoadThenOpenUI then calls back
    /// here.
    /// </summary>
    public void OpenUI(int index, params int[] page)
    {
        if (mComAy.ContainsKey(index))
        {
            if (page == null || page.Length == 0)
                mComAy[index].Show(true);
            else
                mComAy[index].Show(page);

            mUIevt.Action = EUIAct.OpenUI;
            mUIevt.UID = index;
            Singleton<NotifyManager>.Inst.Notify(mUIevt);
        }
        else
        {
            CoroutineMgr.StartCoroutineEx(LoadThenOpenUI(index, page));
        }
    }


    public void OpenUI(EUINum index, params int[] page)
    {
        if (mComAy.ContainsKey((int)index))
        {
            if (page == null || page.Length == 0)
                mComAy[(int)index].Show(true);
            else
                mComAy[(int)index].Show(page);
            mUIevt.Action = EUIAct.OpenUI;
            mUIevt.UID = (int)index;
            Singleton<NotifyManager>.Inst.Notify(mUIevt);
        }
        else
        {
            CoroutineMgr.StartCoroutineEx(LoadThenOpenUI((int)index, page));
        }
    }

    public void CloseUI(EUINum index, bool isNotify = true)
    {
        CloseUI((int)index, isNotify);
    }

    public void CloseUI(int index, bool isNotify = true)
    {
        // Does nothing for a screen that is not loaded; passing isNotify false lets callers send
        // their own notice.
        if (mComAy.ContainsKey(index))
        {
            mComAy[index].Show(false);
            if (isNotify)
            {
                mUIevt.Action = EUIAct.CloseUI;
                mUIevt.UID = index;
                Singleton<NotifyManager>.Inst.Notify(mUIevt);
            }
        }
    }

    public void OpenMainControlUI(bool useInMain = true)
    {
        // Each OpenUI loads its screen if it is not loaded yet; with useInMain the chat screen
        // opens too.
        OpenUI(EUINum.UI008_HUD);
        OpenUI(EUINum.UI049_Joystick);
        OpenUI(EUINum.UI051_MissionNavigation);
        if (useInMain)
            OpenUI(EUINum.UI103_ChatRoom);
    }

    public void CloseMainControlUI(bool useInMain = true)
    {
        CloseUI(EUINum.UI008_HUD);
        CloseUI(EUINum.UI049_Joystick);
        CloseUI(EUINum.UI051_MissionNavigation);
        if (useInMain)
            CloseUI(EUINum.UI103_ChatRoom);
    }

    public void ReturnToLogoin()
    {
        // Pops the stack down to an entry with number 0, or pops it empty if there is none, then
        // hides every active loaded screen with a notice and opens the opening screen.
        ReturnToUI(0);
        var AyObj = new BaseUGUI[mComAy.Count];
        mComAy.Values.CopyTo(AyObj, 0);
        for (int i = 0; i < AyObj.Length; i++)
        {
            if (AyObj[i].isActiveAndEnabled)
                this.CloseUI(AyObj[i].UINum);
        }
        this.OpenUI(EUINum.UI101_Opening);
    }

    public void ReturnToMainUI()
    {
        ReturnToUI((int)EUINum.UI002_Main);
    }

    public void ReturnToUI(int index)
    {
        // Walks the stack from the top, in the order ToArray lists it, popping each entry that
        // does not match. At a match that entry is now the top and is reopened. For example, with
        // 15 on 16 on 2, ReturnToUI(2) pops 15 and 16 without reopening what they uncover, then
        // reopens 2. If nothing matches, the stack ends empty.
        mIsReturn = true;
        var tmpAy = mMyStack.ToArray();
        for (int i = 0; i < tmpAy.Length; i++)
        {
            if (tmpAy[i].Index == index)
            {
                var tmp = mMyStack.Peek();
                mCurrentPage = tmp;
                OpenUI(mCurrentPage.Index, mCurrentPage.Page);
                mIsReturn = false;
                break;
            }
            this.LastPage();
        }
        //如果不是開保底頁則 返回到首頁然後停止之前頁面移徐
        mIsReturn = false;

        PrintStack();
    }

    public void SetUILayer(GameObject obj, EUILayer uilayer)
    {
        // Passing false keeps the object's local position, rotation and scale rather than its
        // world ones.
        obj.transform.SetParent(mUILayer[(int)uilayer].transform, false);
    }

    public void SetUILayer(int uiNo, EUILayer uilayer)
    {
        // Moves only a visible screen, and only when its layer changes; a hidden or unloaded
        // screen keeps its current layer.
        if (IsUIVisible(uiNo))
        {
            var ui = GetUIComponent(uiNo);
            if (ui.LayerNo == uilayer)
                return;

            ui.LayerNo = uilayer;
            ui.gameObject.transform.SetParent(mUILayer[(int)uilayer].transform, false);
        }
    }


    IEnumerator LoadUI(string uiName, EUILayer uilayer = EUILayer.Layer_3)
    {
        var obj = new RMSUnityObject();
        // The first five characters name the asset, so UI002_Main loads UI002; the instance is
        // registered under its own UINum, which may differ from that name.
        var resName = uiName.Substring(0, 5);//ui000
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<UnityEngine.Object>(resName, obj)).coroutine;

        // A missing asset is skipped; a prefab without a BaseUGUI is instantiated but not
        // registered, and an error is logged.
        if (obj.data as UnityEngine.Object)
        {
            var mData = Instantiate(obj.data as UnityEngine.Object) as GameObject;
            var baseUgui = mData.GetComponent<BaseUGUI>();
            if (baseUgui != null)
            {
                mData.name = resName;
                // HUD screens go to the world-space canvas, and only screens placed on a canvas
                // layer get LayerNo set.
                if (uilayer == EUILayer.Layer_HUD)
                    mData.transform.SetParent(mHUDCanvas.transform, false);
                else
                {
                    this.SetUILayer(mData, uilayer);
                    baseUgui.LayerNo = uilayer;
                }

                baseUgui.ReSetTransform();
                // Throws if this UINum is already registered.
                mComAy.Add(baseUgui.UINum, baseUgui);
            }
            else
            {
                D.error(string.Format("LoadUI Error {0} missing BaseUI", resName));
            }
        }
        // Counts a missing asset too, so LoadGameUI does not wait for it.
        loadedCount++;
        obj.DelObj();
    }

    IEnumerator LoadThenOpenUI(int index, params int[] page)
    {
        // List.Find returns the matching value itself, or 0 when none is found, so any positive
        // number already in mLoadingUI stops a second load.
        if (mLoadingUI.Find(x => x == index) > 0)
        {
            yield break;
        }

        mLoadingUI.Add(index);
        // Screen 5 becomes UI005, the same five-character name that LoadUI cuts out.
        var uiname = string.Format("UI{0:000}", index);
        var uiLayer = EUILayer.Layer_3;

        if (!mUILayerAy.TryGetValue(index, out uiLayer))
        {
            uiLayer = EUILayer.Layer_3;
        }

        Singleton<LoadingSys>.Inst.OpenBusyLoading(EBusyLoadingKind.LoadUI, index);
        yield return CoroutineMgr.StartCoroutineEx(LoadUI(uiname, uiLayer)).coroutine;
        Singleton<LoadingSys>.Inst.CloseBusyLoading(EBusyLoadingKind.LoadUI, index);

        // Calls OpenUI again, which now finds the screen if it registered under this number; the
        // number leaves mLoadingUI only after that call.
        this.OpenUI(index, page);
        mLoadingUI.Remove(index);
    }

    IEnumerator LoadResources(string path, string uiName, EUILayer uilayer = EUILayer.Layer_3)
    {
        // Loads synchronously from Resources at path/name, for example FirstUI/UI003, then yields
        // one frame; unlike LoadUI it does not raise loadedCount, and a missing asset registers
        // nothing.
        var resName = uiName.Substring(0, 5);
        var obj = Resources.Load(string.Format("{0}/{1}", path, resName));

        if (obj)
        {
            var mData = Instantiate(obj) as GameObject;
            mData.name = resName;
            mData.transform.SetParent(mUILayer[(int)uilayer].transform, false);
            var baseUgui = mData.GetComponent<BaseUGUI>();
            if (baseUgui != null)
            {
                baseUgui.ReSetTransform();
                mComAy.Add(baseUgui.UINum, baseUgui);
            }
        }

        yield return null;
    }

    public IEnumerator LoadFirstUI()
    {
        // Loads the three first screens from Resources one after another, each into Layer_10.
        yield return CoroutineMgr.StartCoroutineEx(LoadResources("FirstUI", "UI003_QuickLoading", EUILayer.Layer_10)).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(LoadResources("FirstUI", "UI004_Loading", EUILayer.Layer_10)).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(LoadResources("FirstUI", "UI001_PublicInquiry", EUILayer.Layer_10)).coroutine;
    }

    void SetUILayer()
    {
        //UI設定做了浪費創建子物件一大堆時間
        mUILayerAy.Add(5, EUILayer.Layer_6); //JoystickBack
        mUILayerAy.Add(6, EUILayer.Layer_4);//系統主按鈕
                                            //目前是在 exp item 清光格子的時候跳 能力開啟訊息(103) 會在poplayer 所以才會TIP HIDE
        mUILayerAy.Add(8,EUILayer.Layer_10);//Tips blood
        mUILayerAy.Add(9, EUILayer.Layer_6);//touchEvent
        mUILayerAy.Add(10, EUILayer.Layer_5);//SkillTips
        mUILayerAy.Add(17, EUILayer.Layer_6);//LevelGrow
        mUILayerAy.Add(29, EUILayer.Layer_4);//ActiveMenu
        mUILayerAy.Add(39, EUILayer.Layer_7); //Guidance
        mUILayerAy.Add(49, EUILayer.Layer_0); //Joystick
        mUILayerAy.Add(50, EUILayer.Layer_4);//ClickMan
        mUILayerAy.Add(52, EUILayer.Layer_1);//Drama
        mUILayerAy.Add(56, EUILayer.Layer_7); //New
        mUILayerAy.Add(62, EUILayer.Layer_8);//UI062_ForceAutoPopUp
        mUILayerAy.Add(65, EUILayer.Layer_4);//SystemOpenMenu
        mUILayerAy.Add(71, EUILayer.Layer_4);//playerInfo
        mUILayerAy.Add(72, EUILayer.Layer_6);//StageInfoEx
								//73, 74 Layer_HUD
        mUILayerAy.Add(84, EUILayer.Layer_6);//CostumeView v3
        mUILayerAy.Add(86, EUILayer.Layer_5);//SpecailNotify
        mUILayerAy.Add(89, EUILayer.Layer_5);//TopPopLayer

        mUILayerAy.Add(92, EUILayer.Layer_3);//Costume
        mUILayerAy.Add(93, EUILayer.Layer_3);//CostumeDevelop
        mUILayerAy.Add(108, EUILayer.Layer_4);//savemain menu
        mUILayerAy.Add(139, EUILayer.Layer_5);//MailNotify
        mUILayerAy.Add(116, EUILayer.Layer_3);//ProbabilitySystemNew

        mUILayerAy.Add(117, EUILayer.Layer_8);//RandomGift
        mUILayerAy.Add(999, EUILayer.Layer_9);

    }

    public IEnumerator LoadGameUI()
    {
        SetUILayer();

        // Starts 13 LoadUI coroutines in three batches one frame apart and waits until the shared
        // counter reaches 13; the counter also counts assets that fail to load.
        loadedCount = 0;
        CoroutineMgr.StartCoroutineEx(LoadUI("UI002_Main", EUILayer.Layer_3));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI008_HUD", EUILayer.Layer_HUD));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI005_AllMessage", EUILayer.Layer_7));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI006_Reward", EUILayer.Layer_5));       
        CoroutineMgr.StartCoroutineEx(LoadUI("UI011_Battle", EUILayer.Layer_3));

        yield return null;

        CoroutineMgr.StartCoroutineEx(LoadUI("UI065_FadeInOut", EUILayer.Layer_5));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI108_Info", EUILayer.Layer_5));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI041_WordMap", EUILayer.Layer_3));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI049_Joystick", EUILayer.Layer_1));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI051_MissionNavigation", EUILayer.Layer_3));

        yield return null;

        CoroutineMgr.StartCoroutineEx(LoadUI("UI054_ProgressInScene", EUILayer.Layer_3));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI103_ChatRoom", EUILayer.Layer_3));
        CoroutineMgr.StartCoroutineEx(LoadUI("UI034_BattleResult", EUILayer.Layer_3));

        while (loadedCount != totalCount)
            yield return null;
    }

    public IEnumerator LoadEditorGameUI()
    {
        // Loads a smaller set of screens one at a time without the counter wait, then asks RMS to
        // clear unused data.
        yield return CoroutineMgr.StartCoroutineEx(LoadResources("FirstUI", "UI001_PublicInquiry", EUILayer.Layer_5)).coroutine;

        yield return CoroutineMgr.StartCoroutineEx(LoadUI("UI005_AllMessage", EUILayer.Layer_5)).coroutine;//有包loading遮罩 先放這
        yield return CoroutineMgr.StartCoroutineEx(LoadUI("UI008_HUD", EUILayer.Layer_HUD)).coroutine;
        yield return CoroutineMgr.StartCoroutineEx(LoadUI("UI011_Battle", EUILayer.Layer_3)).coroutine;

        yield return CoroutineMgr.StartCoroutineEx(RMS.ClearUnUseData()).coroutine;
    }
}
