using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Notice text row, used by the notice page (UI058) and the login page's scrolling notice (UI101).
/// </summary>
public class NoticeUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct SNoticeItem
    {
        public GameObject Item;
        public Text Content;
    }

    [SerializeField]
    public SNoticeItem noticeItem = new SNoticeItem();

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        // The row belongs to whichever page holds it.
        BaseUGUI owner = GetComponentInParent<BaseUGUI>();
        if (owner is UI058_Notice)
            ((UI058_Notice)owner).UpdateUnit(count, ref noticeItem);
        else if (owner is UI101_Login)
            ((UI101_Login)owner).UpdateUnit(count, ref noticeItem);
    }
}
