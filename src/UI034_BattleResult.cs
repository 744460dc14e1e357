using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle result page: stars earned, experience and prestige gained, and the prize items, all
/// from BattleResultSys.
/// </summary>
public class UI034_BattleResult : BaseUGUI
{
    public const int MAX_STAR = 3;
    public const int MAX_PRIZE = 6;

    public Image[] StarAy = new Image[MAX_STAR];
    public Text StarRequireText;
    public Text ExpValueText;
    public Text Value1Text;
    public Text Value2Text;
    public Text ExExpValueText;
    public sItemIcon[] PrizeAy = new sItemIcon[MAX_PRIZE];
    public Button BtnExit;

    public override string ResName { get { return "UI034"; } }

    protected override void InitBtnFunc()
    {
        BtnExit.onClick.AddListener(Exit);
    }

    /// <summary>
    /// Shows the first count prizes; the other slots are closed.
    /// </summary>
    public void SetPrize(int count)
    {
        for (int i = 0; i < PrizeAy.Length; i++)
        {
            if (i < count)
            {
                sPrizeReward reward = Singleton<BattleResultSys>.Inst.GetPrizeReward(i);
                ItemIconManager.ProcessNormal(ref PrizeAy[i], reward.ItemID, reward.Num);
            }
            else
            {
                ItemIconManager.ProcessClose(ref PrizeAy[i]);
            }
        }
    }

    public void SetGetValue()
    {
        ExpValueText.text = Singleton<BattleResultSys>.Inst.ExpValue.ToString();
        Value1Text.text = Singleton<BattleResultSys>.Inst.Value1.ToString();
        Value2Text.text = Singleton<BattleResultSys>.Inst.Value2.ToString();
        ExExpValueText.text = Singleton<BattleResultSys>.Inst.ExExpValue.ToString();
    }

    /// <summary>
    /// Lit stars are white, the others dimmed.
    /// </summary>
    public void ShowStar()
    {
        byte star = Singleton<BattleResultSys>.Inst.StarNum;
        for (int i = 0; i < StarAy.Length; i++)
        {
            StarAy[i].color = (i < star) ? GColor.Game_Color_1 : GColor.Game_Color_91;
        }
        StarRequireText.text = Singleton<BattleResultSys>.Inst.StarRequireStr;
    }

    /// <summary>
    /// Leaves the result as OpenBattleResult leaves a battle without one: the scene kind from
    /// before the battle, then the result closes back to the page under it.
    /// </summary>
    public void Exit()
    {
        MonoSingleton<SceneSys>.Inst.SetBeforeSceneType();
        Singleton<BattleResultSys>.Inst.CloseResult();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            SetPrize(Singleton<BattleResultSys>.Inst.GetPrizeNum());
            SetGetValue();
            ShowStar();
        }
    }
}
