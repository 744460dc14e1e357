using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Category row (root or sub title) in the left list of the beginner's handbook (UI057).
/// </summary>
public class NewHandBooklUnit : UIBehaviour, IUnitSetup
{
    public Button Btn;
    public Text RootName;
    public Text SubName;
    public GameObject RootObj;
    public GameObject SubObj;
    /// <summary>
    /// Root rows: open mark; sub rows: selection mark.
    /// </summary>
    public GameObject SelectObj;

    /// <summary>
    /// Title-list index this row shows.
    /// </summary>
    public int Index = -1;

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        Index = count;
        sLeaderTitle title = Singleton<NewHandBookSys>.Inst.GetTipsTitle(count);
        bool isRoot = title.TitleKind == ELeaderTitleKind.Root;
        RootObj.SetActive(isRoot);
        SubObj.SetActive(!isRoot);
        (isRoot ? RootName : SubName).text = title.Name;
        SelectObj.SetActive(title.Value2);

        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        // The title is read again at click time, since opening a root shifts the list.
        sLeaderTitle title = Singleton<NewHandBookSys>.Inst.GetTipsTitle(Index);
        if (title.Click != null)
            title.Click(gameObject, title.Value1, title.Value2);
    }
}
