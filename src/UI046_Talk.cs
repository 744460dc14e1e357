using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story talk page: the speakers' models left and right, their names and name plates, and the
/// layers (centre, mask, left, right) the talk pipes of UI045 reorder for each line.
/// </summary>
public class UI046_Talk : BaseUGUI
{
    public const int MODEL_SLOT_COUNT = 6;

    public GameObject Center;
    public GameObject Mask;
    public GameObject Left;
    public GameObject Right;

    public Text LeftName;
    public Text RightName;
    public Text Leftlable;
    public Text Rightlable;

    public Transform ModelPosition_L;
    public Transform ModelPosition_R;
    /// <summary>
    /// Holders of the loaded speaker models, indexed by a talk line's ModelPos.
    /// </summary>
    public Transform[] ModelTransAy = new Transform[MODEL_SLOT_COUNT];

    public float DefaultOffsetX_Left = -2f;
    public float DefaultOffsetY_Left = 0f;
    public float DefaultOffsetX_Right = 2f;
    public float DefaultOffsetY_Right = 0f;

    public Button BtnSkip;

    public override string ResName { get { return "UI046"; } }

    protected override void InitBtnFunc()
    {
        BtnSkip.onClick.AddListener(Skip);
    }

    /// <summary>
    /// A loaded speaker model is put into its holder and shown; a null model only marks that
    /// the render mode has finished loading.
    /// </summary>
    public void LoadModelEnd(int modelPos, GameObject model)
    {
        if (model == null)
            return;
        if (modelPos < 0 || modelPos >= ModelTransAy.Length)
            return;
        model.transform.SetParent(ModelTransAy[modelPos], false);
        model.transform.localPosition = Vector3.zero;
        ModelTransAy[modelPos].gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the talk at once: models are hidden and the page closes.
    /// </summary>
    public void Skip()
    {
        for (int i = 0; i < ModelTransAy.Length; i++)
        {
            ModelTransAy[i].gameObject.SetActive(false);
        }
        Leftlable.gameObject.SetActive(false);
        Rightlable.gameObject.SetActive(false);
        MonoSingleton<UGUIManager>.Inst.CloseUI(UINum, true);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            LeftName.text = string.Empty;
            RightName.text = string.Empty;
        }
    }
}
