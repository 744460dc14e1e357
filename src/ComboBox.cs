using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drop-down list: the header shows the chosen item, clicking it opens or closes the item panel,
/// and clicking an item picks it and closes the panel.
/// </summary>
public class ComboBox : MonoBehaviour
{
    public enum PanelState
    {
        Collapsed,
        Expanded,
    }

    /// <summary>
    /// One entry (or the header): its label and its button.
    /// </summary>
    public class ComboBoxItem : MonoBehaviour
    {
        public Text textComponent;
        public Button buttonComponent;
    }

    public ComboBoxItem header;
    /// <summary>
    /// Cloned for each added item.
    /// </summary>
    public ComboBoxItem itemTemplate;
    /// <summary>
    /// Parent of the items; shown only while expanded.
    /// </summary>
    public GameObject itemPanel;

    public List<ComboBoxItem> items = new List<ComboBoxItem>();

    /// <summary>
    /// Raised when an item is picked by its click, after it is selected (the inspector wires the owner's handler).
    /// </summary>
    public UnityEngine.Events.UnityEvent onValueChanged = new UnityEngine.Events.UnityEvent();

    ComboBoxItem mSelected;
    public ComboBoxItem selected
    {
        get { return mSelected; }
        set
        {
            mSelected = value;
            if (mSelected != null)
                header.textComponent.text = mSelected.textComponent.text;
        }
    }

    PanelState mState = PanelState.Collapsed;
    public PanelState state
    {
        get { return mState; }
        set
        {
            mState = value;
            itemPanel.SetActive(mState == PanelState.Expanded);
        }
    }

    void Start()
    {
        itemTemplate.gameObject.SetActive(false);
        header.buttonComponent.onClick.AddListener(() =>
        {
            state = (state == PanelState.Expanded) ? PanelState.Collapsed : PanelState.Expanded;
        });
        state = mState;
    }

    /// <summary>
    /// Adds an item with the given label after the others (index: the caller's number for it; UI101 reads the k-th
    /// added item as items[k]).
    /// </summary>
    public void AddItem(string text, int index)
    {
        ComboBoxItem item = Instantiate(itemTemplate, itemPanel.transform, false);
        item.gameObject.SetActive(true);
        item.textComponent.text = text;
        item.buttonComponent.onClick.AddListener(() =>
        {
            selected = item;
            state = PanelState.Collapsed;
            onValueChanged.Invoke();
        });
        items.Add(item);
    }
}
