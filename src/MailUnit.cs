using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Mail row (or prize cell named "BG_Prize") of UI104; the mail page fills it by index.
/// </summary>
public class MailUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct MailItem
    {
        public GameObject ChapterObj;
        public Button Button_Chapter;
        public Text Text_Chapter;
        public Text Text_Time;
        public GameObject NewObj;
        public GameObject SelectObj;
        public Image MuitlImage;
        public Image StarLv;
        public Toggle toggle;
    }

    [SerializeField]
    public MailItem mailItem = new MailItem();

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI104_Mail ui = (UI104_Mail)MonoSingleton<UGUIManager>.Inst.GetUIComponent(104);
        ui.UpdateUnit(count, ref mailItem);
    }
}
