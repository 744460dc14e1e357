using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// City attack page: the cities (AttackCityUnit rows), the selected city's holder guild, prize,
/// boss and camp info, its prize items, and the list of camps attacking it (AttackCityCampUnit
/// rows), all from AttackCitySys.
/// </summary>
public class UI118_AttackCity : BaseUGUI
{
    public const int MAX_PRIZE = 5;

    public InfiniteScrollSys CityScrollSys;
    public InfiniteScrollSys CampScrollSys;
    public GameObject CampListObj;
    public Text CityName;
    public Text CityGetGuild;
    public Text CityPrizeMsg;
    public Text BossInfo;
    public Text CampInfo;
    public sItemIcon[] PrizeAy = new sItemIcon[MAX_PRIZE];
    public Button BtnAttack;
    public Button BtnChangeWarrior;
    public Button BtnAddBossHp;
    public Button BtnCloseCampList;
    public Button BtnClose;

    public override string ResName { get { return "UI118"; } }

    protected override void OnLoadComplete()
    {
        CityScrollSys.Init();
        CampScrollSys.Init();
    }

    protected override void InitBtnFunc()
    {
        BtnAttack.onClick.AddListener(() => Singleton<AttackCitySys>.Inst.AttackCity());
        BtnChangeWarrior.onClick.AddListener(() => Singleton<AttackCitySys>.Inst.ClickChangeWarrior());
        BtnAddBossHp.onClick.AddListener(() => Singleton<AttackCitySys>.Inst.ClickAddBossHp());
        BtnCloseCampList.onClick.AddListener(() => CampListObj.SetActive(false));
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    /// <summary>
    /// Redraws the city list and the selected city's details.
    /// </summary>
    public void ResetUI()
    {
        CityScrollSys.CommonExpand(Singleton<AttackCitySys>.Inst.MaxCity);
        CityScrollSys.RefreshData();
        CityName.text = Singleton<AttackCitySys>.Inst.CityName;
        CityGetGuild.text = Singleton<AttackCitySys>.Inst.CityGetGuild;
        CityPrizeMsg.text = Singleton<AttackCitySys>.Inst.CityPrizeMsg;
        BossInfo.text = Singleton<AttackCitySys>.Inst.BossInfo;
        CampInfo.text = Singleton<AttackCitySys>.Inst.GetCampInfo;
        for (int i = 0; i < PrizeAy.Length; i++)
        {
            Singleton<AttackCitySys>.Inst.SetPrizeInfo(i, ref PrizeAy[i]);
        }
    }

    /// <summary>
    /// Shows the camps attacking the selected city, after the server sent them.
    /// </summary>
    public void OpenCampList()
    {
        CampListObj.SetActive(true);
        CampScrollSys.CommonExpand(Singleton<AttackCitySys>.Inst.CityAttackCount);
        CampScrollSys.ResetPage();
        CampScrollSys.RefreshData();
    }

    /// <summary>
    /// Opened as a page (a daily mission's link: NextPage(118, param)): the same page.
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        OnShow(true);
    }

    /// <summary>
    /// Shows the cities and asks the server which city the role's guild attacks (015-029); its
    /// answer selects that city (the first when none) and draws it (AttackCitySys.ResultGetAttackNo).
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (!isShow)
            return;
        CampListObj.SetActive(false);
        if (Singleton<AttackCitySys>.Inst.SelectIdx >= 0)
        {
            ResetUI();
        }
        else
        {
            CityScrollSys.CommonExpand(Singleton<AttackCitySys>.Inst.MaxCity);
            CityScrollSys.RefreshData();
        }
        Singleton<AttackCitySys>.Inst.SendGetAttackNo();
    }
}
