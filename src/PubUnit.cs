using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Tavern warrior row of UI012; the pub page fills it by index.
/// </summary>
public class PubUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public class SPubUnit
    {
        public GameObject PubObj;
        public Button Btn;
        public Image SpriteBG;
        public Image SpriteIcon;
        public Image SpriteSelect;
        public Text RemainTime;

        /// <summary>
        /// A slot without a tavern kind has no warrior to pick, so its button is hidden.
        /// </summary>
        public void SetBtn(byte kind)
        {
            Btn.gameObject.SetActive(kind > 0);
        }

        /// <summary>
        /// Warrior ID 0 clears the portrait.
        /// </summary>
        public void SetIcon(ushort warriorID)
        {
            if (warriorID > 0)
            {
                SpriteIcon.overrideSprite = GFunction.GetWarriorIcon(warriorID);
                SpriteIcon.gameObject.SetActive(true);
            }
            else
            {
                SpriteIcon.overrideSprite = null;
                SpriteIcon.gameObject.SetActive(false);
            }
        }

        public void SetSelect(int idx)
        {
            SpriteSelect.gameObject.SetActive(idx == PubSys.NowSelect);
        }
    }

    [SerializeField]
    public SPubUnit pubItem = new SPubUnit();

    public GameObject Unit { get { return gameObject; } }

    public void UpdateUnit(int count)
    {
        UI012_PubAndJail ui = (UI012_PubAndJail)MonoSingleton<UGUIManager>.Inst.GetUIComponent(12);
        ui.UpdateUnit(count, pubItem);
    }
}
