using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug-page picker: the button steps through Options and Index is the position chosen.
/// </summary>
public class TSM_ComboBox : MonoBehaviour
{
    public Button Btn;
    public Text Label;
    public string[] Options = new string[0];

    int mIndex;
    public int Index
    {
        get { return mIndex; }
        set
        {
            mIndex = value;
            if (Label != null)
                Label.text = (mIndex >= 0 && mIndex < Options.Length) ? Options[mIndex] : mIndex.ToString();
        }
    }

    void Start()
    {
        Btn.onClick.AddListener(Next);
        Index = 0;
    }

    public void Next()
    {
        Index = Options.Length > 0 ? (mIndex + 1) % Options.Length : mIndex + 1;
    }
}
