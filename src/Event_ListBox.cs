/*
 * Builds a vertical, scrollable list inside a uGUI object: a constructor adds a background Image,
 * a Mask and a ScrollRect to the root and creates a content child, G1, whose height grows by one
 * row per item. Rows are clones of templates, laid out top-down at a fixed row size and named with
 * their list index, so click handlers recover the index with int.Parse. Event_ListBox2 adds rows
 * from any template, removes rows from the middle with renumbering, and gives typed access to
 * rows. AddData, Add_Obj(string) and Init_Scrollbar return early while CloneGroup is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using System.Collections.Generic;

public class Event_ListBox
{
    /// <summary>
    /// VerticalScroll 控制物件
    /// </summary>
    private GameObject FObj;

    /// <summary>
    /// Mask
    /// </summary>
    private Mask FMask;

    /// <summary>
    /// 底板
    /// </summary>
    private Image FBackImage;

    /// <summary>
    /// Scroll工作模組
    /// </summary>
    private ScrollRect FScrollRect;

    /// <summary>
    /// The "Scrollbar" child of the cloned SB1; null until Init_Scrollbar succeeds, so
    /// ScrollbarVisible does nothing before then.
    /// </summary>
    private GameObject FScrollbar;

    /// <summary>
    /// 可複製物件群組
    /// </summary>
    protected GameObject FCloneGroup;

    /// <summary>
    /// 群組物件 起始 0,0 物件座標
    /// </summary>
    protected GameObject FGroup;

    /// <summary>
    /// Rows in display order; row i sits at y = -FBtn_H * i and is named i.ToString(), which the
    /// click handlers parse back into the index.
    /// </summary>
    protected List<GameObject> FList = new List<GameObject>();

    /// <summary>
    /// Row width and height, used for every row and for the content height; change them through
    /// Set_BtnSize so existing rows are laid out again.
    /// </summary>
    protected float FBtn_W = 100;

    protected float FBtn_H = 20;

    /// <summary>
    /// Tint of unselected rows.
    /// </summary>
    private Color Color1;

    /// <summary>
    /// Tint of the clicked row.
    /// </summary>
    private Color Color2;

    /// <summary>
    /// Index of the selected row, -1 for none; DelData, ClearData and Del_Obj reset it to -1.
    /// </summary>
    protected int FSelectIdx = -1;

    /// <summary>
    /// Must be set for row clicks to have any effect in the base class.
    /// </summary>
    public OnClickEvent OnClick;

    /// <summary>
    /// Leaves FObj, FGroup and FScrollRect null, so the members that use them need one of the other
    /// constructors.
    /// </summary>
    public Event_ListBox()
    {
    }

    /// <param name="GameObjectPath"></param>
    public Event_ListBox(String GameObjectPath)
    {
        // The root is found by hierarchy path, and the components below are added through
        // ComponentUtil with the same path.
        FObj = GameObject.Find(GameObjectPath);

        FBackImage = ComponentUtil.AddComponent<Image>(GameObjectPath);
        FBackImage.transform.SetParent(FObj.transform);
        FBackImage.color = GColor.Color5;

        FMask = ComponentUtil.AddComponent<Mask>(GameObjectPath);
        FMask.transform.SetParent(FObj.transform);

        Set_anchor(FObj.GetComponent<RectTransform>());
        // Default view size of 100 by 150.
        FObj.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 150);

        // G1 is the scroll content; its top-left anchor makes rows grow downward from its origin.
        FGroup = new GameObject("G1", typeof(RectTransform));
        FGroup.transform.SetParent(FObj.transform);
        FGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        Set_anchor(FGroup.GetComponent<RectTransform>());

        FScrollRect = ComponentUtil.AddComponent<ScrollRect>(GameObjectPath);
        FScrollRect.transform.SetParent(FObj.transform);
        FScrollRect.horizontal = false;
        FScrollRect.content = FGroup.GetComponent<RectTransform>();

        Color1 = Color.white;
        Color2 = Color.green;
    }

    /// <summary>
    /// Unlike the path constructor, this one sets no default size or background colour, gets the
    /// Image through CommonTool.AddMissingComponent, and resets G1's scale and 3D position.
    /// </summary>
    public Event_ListBox(GameObject Root)
    {
        FObj = Root;
        FBackImage = CommonTool.AddMissingComponent<Image>(FObj);
        FBackImage.transform.SetParent(FObj.transform);


        FMask = FObj.AddComponent<Mask>();
        FMask.transform.SetParent(FObj.transform);

        Set_anchor(FObj.GetComponent<RectTransform>());

        FGroup = new GameObject("G1", typeof(RectTransform));
        FGroup.transform.SetParent(FObj.transform);
        // SetParent keeps world position by default and can change the local scale under a scaled
        // parent, so the scale is reset to keep rows at unit size.
        FGroup.transform.localScale = Vector3.one;
        FGroup.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        Set_anchor(FGroup.GetComponent<RectTransform>());

        FScrollRect = FObj.AddComponent<ScrollRect>();
        FScrollRect.transform.SetParent(FObj.transform);
        FScrollRect.horizontal = false;
        FScrollRect.content = FGroup.GetComponent<RectTransform>();

        Color1 = Color.white;
        Color2 = Color.green;
    }

    /// <summary>
    /// Init_Scrollbar
    /// </summary>
    /// <param name="aSize"></param>
    /// <param name="aPos"></param>
    public void Init_Scrollbar(Vector2 aSize, Vector2 aPos)
    {
        if (CloneGroup == null)
        {
            return;
        }

        // Clones the SB1 template from CloneGroup and places it with the given size and position.
        GameObject LS = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(CloneGroup, "SB1"));
        LS.SetActive(true);
        LS.transform.SetParent(FObj.transform);
        LS.GetComponent<RectTransform>().sizeDelta = aSize;
        LS.GetComponent<RectTransform>().anchoredPosition = aPos;
        LS.name = "SB1";

        FScrollbar = GameObjectUtil.FindChildGameObjectByName(LS, "Scrollbar");
        FScrollbar.GetComponent<RectTransform>().sizeDelta = aSize;
        // The ScrollRect uses the first Scrollbar component found under the Scrollbar child.
        FScrollRect.verticalScrollbar = FScrollbar.GetComponentInChildren<Scrollbar>();
        // The scrollbar starts hidden; callers show it through ScrollbarVisible.
        ScrollbarVisible(false);
    }

    /// <summary>
    /// ScrollbarVisible
    /// </summary>
    /// <param name="value"></param>
    public void ScrollbarVisible(bool value)
    {
        if (FScrollbar != null)
        {
            FScrollbar.SetActive(value);
        }
    }

    /// <summary>
    /// Set_anchor
    /// </summary>
    /// <param name="aRectTransform"></param>
    protected void Set_anchor(RectTransform aRectTransform)
    {
        // Anchors and pivot go to the top-left corner, so anchoredPosition is measured from there
        // and a negative y moves a row down.
        aRectTransform.anchorMax = new Vector2(0, 1);
        aRectTransform.anchorMin = new Vector2(0, 1);
        aRectTransform.pivot = new Vector2(0, 1);
    }

    /// <summary>
    /// Do_BtnEvent
    /// </summary>
    /// <param name="aBtn"></param>
    private void Do_BtnEvent(Button aBtn)
    {
        // While OnClick is null, a click changes neither tints nor FSelectIdx.
        if (OnClick != null)
        {
            for (int i = 0; i < FList.Count; i++)
            {
                // Every row goes back to Color1 before the clicked one gets Color2, so only one
                // row is highlighted.
                FList[i].GetComponentInChildren<Image>().color = Color1;
            }

            aBtn.GetComponentInChildren<Image>().color = Color2;
            FSelectIdx = int.Parse(aBtn.name);
            OnClick.Invoke(aBtn);
        }
    }

    /// <summary>
    /// AddData
    /// </summary>
    public void AddData()
    {
        if (CloneGroup == null)
        {
            return;
        }

        GameObject btn = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(CloneGroup, "B01"));
        btn.transform.SetParent(FGroup.transform);
        // The row is named with the count before it is added, which is its index.
        btn.name = FList.Count.ToString();

        Set_anchor(btn.GetComponent<RectTransform>());
        btn.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H);
        // Example with FBtn_H 20: the third row has FList.Count 2, so y = -40, and after the add
        // the content height is 20 * 3 = 60.
        btn.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -FBtn_H * FList.Count);

        // Drops any listeners carried over from the template before wiring this row's click.
        btn.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        btn.gameObject.GetComponent<Button>().onClick.AddListener(() => { Do_BtnEvent(btn.gameObject.GetComponent<Button>()); });

        btn.GetComponentInChildren<Text>().text = btn.name;
        btn.GetComponentInChildren<Image>().color = Color1;

        FList.Add(btn);
        FGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H * (FList.Count));
    }

    /// <summary>
    /// DelData
    /// </summary>
    public void DelData()
    {
        // Does nothing on an empty list.
        if (FList.Count == 0)
        {
            return;
        }

        // Only the last row is removed, so the remaining names still equal their indices.
        int tmpLast = FList.Count - 1;
        UnityEngine.Object.Destroy(FList[tmpLast]);
        FList.RemoveAt(tmpLast);

        for (int i = 0; i < FList.Count; i++)
        {
            FList[i].GetComponentInChildren<Image>().color = Color1;
        }

        FSelectIdx = -1;
        FGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H * (FList.Count));
    }

    /// <summary>
    /// ClearData
    /// </summary>
    public void ClearData()
    {
        // Destroy takes effect at the end of the frame, but FList is emptied at once, so Count()
        // is 0 right after this call.
        for (int i = 0; i < FList.Count; i++)
        {
            UnityEngine.Object.Destroy(FList[i]);
        }
        FList.Clear();
        FSelectIdx = -1;
    }

    /// <summary>
    /// 設定 View 顯示區塊大小
    /// </summary>
    /// <param name="W"></param>
    /// <param name="H"></param>
    public void Set_ViewSize(float W, float H)
    {
        // The view height set here is also what Focused scrolls against.
        FObj.GetComponent<RectTransform>().sizeDelta = new Vector2(W, H);
    }

    /// <summary>
    /// Set_BtnSize
    /// </summary>
    /// <param name="W"></param>
    /// <param name="H"></param>
    public void Set_BtnSize(float W, float H)
    {
        // Rewrites the size and position of every row, and the content height, with the new row
        // size.
        FBtn_W = W;
        FBtn_H = H;

        FGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H * (FList.Count));

        for (int i = 0; i < FList.Count; i++)
        {
            FList[i].GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H);
            FList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -FBtn_H * i);
        }
    }

    /// <summary>
    /// Set_Position
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    public void Set_Position(float X, float Y)
    {
        FObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(X, Y);
    }

    /// <summary>
    /// Focused
    /// </summary>
    /// <param name="Index"></param>
    public void Focused(int Index)
    {
        // Scrolls so row Index is at the top, clamped to the last full view. Example: FBtn_H 20,
        // content 200, view 150, Index 5 gives tmp 100 > 50, so Reset_H = 50.
        float All_H = FGroup.GetComponent<RectTransform>().sizeDelta.y;
        float VIEW_H = FObj.GetComponent<RectTransform>().sizeDelta.y;
        float Reset_H = -1.0f;
        float tmp = Index * FBtn_H;
        if (tmp <= (All_H - VIEW_H))
        {
            Reset_H = tmp;
        }
        else
        {
            Reset_H = All_H - VIEW_H;
        }

        // If the content is shorter than the view, Reset_H is negative and nothing moves.
        if (Reset_H >= 0)
        {
            // Passes Reset_H to TransformUtil.SetLocalPositionY for the content RectTransform.
            TransformUtil.SetLocalPositionY(FGroup.GetComponent<RectTransform>(), Reset_H);
        }
    }

    /// <summary>
    /// 重新定義按鈕上顯示的文字內容
    /// </summary>
    /// <param name="Index"></param>
    /// <param name="name"></param>
    public void Set_Name(int Index, string name)
    {
        // Indices outside 0 to Count-1 are ignored.
        if (Index < 0)
        {
            return;
        }

        if (Index >= FList.Count)
        {
            return;
        }

        FList[Index].GetComponentInChildren<Text>().text = name;
    }

    /// <summary>
    /// Returns -1 when nothing is selected.
    /// </summary>
    public int SelectIndex()
    {
        return FSelectIdx;
    }

    public void Set_BackImage(Color acolor)
    {
        FBackImage.color = acolor;
    }

    public int Count()
    {
        return FList.Count;
    }


    /// <summary>
    /// Container of templates looked up by child name: B01 for AddData, SB1 for Init_Scrollbar, and
    /// any name passed to Add_Obj.
    /// </summary>
    public GameObject CloneGroup
    {
        get
        {
            return FCloneGroup;
        }
        set
        {
            FCloneGroup = value;
        }
    }

    /// <summary>
    /// Returns the live internal list, so changes to it change the box's rows.
    /// </summary>
    public List<GameObject> list
    {
        get
        {
            return FList;
        }
    }
}


/// <summary>
/// extend Event_ListBox
/// </summary>
public class Event_ListBox2 : Event_ListBox
{
    /// <summary>
    /// Receives the clicked row object.
    /// </summary>
    public OnClickEvent2 OnObjClick;
    /// <summary>
    /// Receives the clicked row and the current TagIndex.
    /// </summary>
    public OnClickEvent3 OnObjtagIndexClick;

    private int FTagIndex = -1;

    /// <summary>
    /// Event_ListBox2
    /// </summary>
    public Event_ListBox2(string GameObjectPath) : base(GameObjectPath)
    {

    }

    /// <summary>
    /// Event_ListBox2
    /// </summary>
    /// <param name="Root"></param>
    public Event_ListBox2(GameObject Root) : base(Root)
    {

    }

    /// <summary>
    /// Event_ListBox2
    /// </summary>
    public Event_ListBox2() : base()
    {

    }

    /// <summary>
    /// Do_ObjEvent
    /// </summary>
    /// <param name="obj"></param>
    private void Do_ObjEvent(GameObject obj)
    {
        // Sets the selection whether or not a handler is set and changes no tints, then calls
        // OnObjClick before OnObjtagIndexClick.
        FSelectIdx = int.Parse(obj.name);

        if (OnObjClick != null)
        {
            OnObjClick.Invoke(obj);
        }

        if (OnObjtagIndexClick != null)
        {
            OnObjtagIndexClick.Invoke(obj, FTagIndex);
        }
    }

    /// <summary>
    /// Add_Obj
    /// </summary>
    /// <param name="CloneName"></param>
    /// <returns></returns>
    public GameObject Add_Obj(String CloneName)
    {
        // Returns null for an empty name or while CloneGroup is null.
        if (CloneName == String.Empty)
        {
            return null;
        }

        if (CloneGroup == null)
        {
            return null;
        }

        GameObject obj = UnityEngine.Object.Instantiate(GameObjectUtil.FindChildGameObjectByName(CloneGroup, CloneName));
        obj.transform.SetParent(FGroup.transform);
        obj.transform.localScale = Vector3.one;
        // The template may be inactive, so the clone is activated.
        obj.SetActive(true);
        obj.name = FList.Count.ToString();

        Set_anchor(obj.GetComponent<RectTransform>());
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H);
        obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -FBtn_H * FList.Count);

        // The listener goes on the first Button in the row or its children, and a click passes the
        // whole row object.
        obj.gameObject.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        obj.gameObject.GetComponentInChildren<Button>().onClick.AddListener(() => { Do_ObjEvent(obj); });

        FList.Add(obj);
        FGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H * (FList.Count));
        return obj;
    }

    /// <summary>
    /// Add_Obj
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="data"></param>
    /// <returns></returns>
    public T Add_Obj<T>(GameObject data)
    {
        // Clones the given object directly, with no CloneGroup check, and returns the clone root's
        // component T.
        GameObject obj = UnityEngine.Object.Instantiate(data);
        obj.transform.SetParent(FGroup.transform);
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        obj.name = FList.Count.ToString();

        Set_anchor(obj.GetComponent<RectTransform>());
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H);
        obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -FBtn_H * FList.Count, 0);

        obj.gameObject.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        obj.gameObject.GetComponentInChildren<Button>().onClick.AddListener(() => { Do_ObjEvent(obj); });

        FList.Add(obj);
        FGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H * (FList.Count));
        return obj.GetComponent<T>();
    }

    /// <summary>
    /// 方便使用者的 index
    /// </summary>
    public int TagIndex
    {
        get
        {
            return FTagIndex;
        }
        set
        {
            FTagIndex = value;
        }
    }

    /// <summary>
    /// Del_Obj
    /// </summary>
    /// <param name="aIndex"></param>
    public void Del_Obj(int aIndex)
    {
        // Out-of-range indices are ignored.
        if (aIndex < 0 || aIndex >= FList.Count)
        {
            return;
        }

        GameObject Obj = FList[aIndex];
        FList.RemoveAt(aIndex);
        // The row leaves FList before Destroy, which only takes effect at the end of the frame.
        UnityEngine.Object.Destroy(Obj);


        // Later rows move up one row and are renamed. Example: removing index 1 of 4 with FBtn_H
        // 20 moves old rows 2 and 3 to names 1 and 2 at y -20 and -40.
        for (int i = aIndex; i < FList.Count; i++)
        {
            FList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -FBtn_H * (i));
            FList[i].name = i.ToString();
        }

        FSelectIdx = -1;
        FGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(FBtn_W, FBtn_H * FList.Count);
    }

    /// <summary>
    /// Returns null for an out-of-range index.
    /// </summary>
    public GameObject item(int aIndex)
    {
        if (aIndex < 0 || aIndex >= FList.Count)
        {
            return null;
        }

        return FList[aIndex];
    }

    /// <summary>
    /// Returns default(T) for an out-of-range index.
    /// </summary>
    public T GetItem<T>(int aIndex)
    {
        if (aIndex < 0 || aIndex >= FList.Count)
        {
            return default(T);
        }
        return FList[aIndex].GetComponent<T>();
    }

    /// <summary>
    /// Returns null for an empty list or when the first row lacks T; only the first row is checked.
    /// </summary>
    public List<T> GetItems<T>()
    {
        if (FList.Count == 0)
        {
            return null;
        }
        if (FList[0].GetComponent<T>() == null)
        {
            return null;
        }
        List<T> mList = new List<T>();
        for (int i = 0; i < FList.Count; i++)
        {
            mList.Add(FList[i].GetComponent<T>());
        }
        return mList;
    }
}
