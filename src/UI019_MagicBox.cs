using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Magic box page: whether the box is collecting, its time, the experience, money and values it
/// holds, its magic value and the items collected so far, all from MagicBoxSys.
/// </summary>
public class UI019_MagicBox : BaseUGUI
{
    public const int MAX_SHOW_ITEM = 8;

    public Text TimeText;
    public Text ExpText;
    public Text MoneyText;
    public Text Value1Text;
    public Text Value2Text;
    public Text MagicValueText;
    public Text SwitchText;
    public sItemIcon[] ItemAy = new sItemIcon[MAX_SHOW_ITEM];
    public Button BtnSwitch;
    public Button BtnGetPrize;
    public Button BtnBuyMagic;
    public Button BtnClose;

    public override string ResName { get { return "UI019"; } }

    protected override void InitBtnFunc()
    {
        BtnSwitch.onClick.AddListener(() => Singleton<MagicBoxSys>.Inst.ChangeSwitch());
        BtnGetPrize.onClick.AddListener(() => Singleton<MagicBoxSys>.Inst.GetPrize());
        BtnBuyMagic.onClick.AddListener(() => Singleton<MagicBoxSys>.Inst.BuyMagic());
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    /// <summary>
    /// Redraws everything: state, gains and collected items.
    /// </summary>
    public void SetUI()
    {
        SwitchText.text = Singleton<MagicBoxSys>.Inst.IsOpen ? GText.Get(20009) : GText.Get(20002);
        TimeText.text = Singleton<MagicBoxSys>.Inst.GetTime();
        ExpText.text = Singleton<MagicBoxSys>.Inst.GetExp();
        MoneyText.text = Singleton<MagicBoxSys>.Inst.GetMoney();
        Value1Text.text = Singleton<MagicBoxSys>.Inst.GetValue1();
        Value2Text.text = Singleton<MagicBoxSys>.Inst.GetValue2();
        int count = Singleton<MagicBoxSys>.Inst.GetShowItemCount();
        for (int i = 0; i < ItemAy.Length; i++)
        {
            if (i < count)
            {
                MagicBoxPrize prize = Singleton<MagicBoxSys>.Inst.GetShowItem(i);
                ItemIconManager.ProcessNormal(ref ItemAy[i], prize.ID, prize.Num);
            }
            else
            {
                ItemIconManager.ProcessClose(ref ItemAy[i]);
            }
        }
        ResetInfo();
    }

    /// <summary>
    /// Redraws the magic value after it changed (e.g. after buying magic).
    /// </summary>
    public void ResetInfo()
    {
        MagicValueText.text = Singleton<MagicBoxSys>.Inst.MagicBoxValue.ToString();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
            SetUI();
    }
}
