/*
 * Shows one chapter entry of a mission diary from MissionDiarySys.GetLeaderTitle. A title of kind
 * None hides the entry. Root and Sub titles toggle between two icons, and a Sub icon is tinted by
 * Value2. The chapter button is rewired on every update to call the title's own Click with this
 * unit and its values.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class DiaryUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct DiaryItem
    {
        public GameObject ChapterObj;
        public Text Name;
        public Button Button_Chapter;

        public Image RootIcon;
        public Image SubIcon;
    }

    /// <summary>
    /// Index of the title this unit last displayed, exposed through Index.
    /// </summary>
    private int mIndex = 0;
    [SerializeField]
    public DiaryItem Item = new DiaryItem();

    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    public int Index 
    {
        get { return this.mIndex; }
    }

    public void UpdateUnit(int count)
    {
        mIndex = count;

        sLeaderTitle Title = Singleton<MissionDiarySys>.Inst.GetLeaderTitle(count);
        if (Title.TitleKind == ELeaderTitleKind.None)
        {
            Item.ChapterObj.SetActive(false);
            return;
        }

        if (Title.TitleKind == ELeaderTitleKind.None)
        {
            Item.ChapterObj.SetActive(false);
            return;
        }

        switch (Title.TitleKind)
        {
            case ELeaderTitleKind.None:
                {
                    Item.ChapterObj.SetActive(false);
                    return;
                }
            case ELeaderTitleKind.Root:
                {
                    Item.RootIcon.gameObject.SetActive(true);
                    Item.SubIcon.gameObject.SetActive(false);
                }
                break;
            case ELeaderTitleKind.Sub:
                {
                    Item.RootIcon.gameObject.SetActive(false);
                    Item.SubIcon.gameObject.SetActive(true);
                    // For Sub titles, a true Value2 tints the sub icon with one highlight color
                    // and false with the normal sub color.
                    if (Title.Value2)
                    {
                        Item.SubIcon.color = GColor.Game_Color_66;
                    }
                    else
                    {
                        Item.SubIcon.color = GColor.Title_Sub_Normal;
                    }
                }
                break;
            default:
                break;
        }

        Item.Name.text = Title.Name;
        // Old listeners are removed so a reused unit invokes only the current title's Click.
        Item.Button_Chapter.onClick.RemoveAllListeners();
        Item.Button_Chapter.onClick.AddListener(() =>
        {
            Title.Click(Unit, Title.Value1, Title.Value2);
        });
        Item.ChapterObj.SetActive(true);
    }
}
