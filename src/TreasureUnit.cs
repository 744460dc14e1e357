/*
 * A treasure list cell. When it is refreshed with its index, it passes its serialized widgets by
 * ref to the treasure UI, which fills them for that index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;


public class TreasureUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct TreasureItem
    {
        public Text Text_Title;
        public Image Image_Select;
        public Image Image_Lock;
        public Button Button_Item;
        public GameObject Obj_Item;
    }

    [UnityEngine.SerializeField]
    public TreasureItem Item = new TreasureItem();

    #region IUnitSetup Interface

    public GameObject Unit
    {
        get
        {
            return this.gameObject;
        }
    }

    #endregion

    public void UpdateUnit(int count)
    {
        // The treasure UI is looked up on every refresh, so it must be registered under
        // UI060_Treasure when cells update.
        UI060_Treasure UI060 = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.UI060_Treasure) as UI060_Treasure;
        UI060.UpdateUnit(count, ref Item);
    }
}
