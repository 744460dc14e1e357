using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tourney page: three rivals from TourneySys (portrait, name, level, fight and the points a win
/// gives), the one chosen, and the player's own rank, fight and attempts.
/// </summary>
public class UI130_Tourney : BaseUGUI
{
    public const int RIVAL_COUNT = 3;
    /// <summary>NowChoose value meaning no rival is chosen.</summary>
    public const byte NOTCHOOSE = 255;

    [System.Serializable]
    public struct sRival
    {
        public Button Btn;
        public Image Icon;
        public Text Name;
        public Text Lv;
        public Text Fight;
        public Text Points;
        public GameObject Select;
    }

    public sRival[] RivalAy = new sRival[RIVAL_COUNT];
    public Text SelfRank;
    public Text SelfFight;
    public Text AtkCount;
    public Text SelfPKLv;
    public Text SelfPKExp;

    public Button BtnFight;
    public Button BtnRefresh;
    public Button BtnClose;

    public override string ResName { get { return "UI130"; } }

    protected override void InitBtnFunc()
    {
        for (int i = 0; i < RivalAy.Length; i++)
        {
            byte idx = (byte)i;
            RivalAy[i].Btn.onClick.AddListener(() => ChooseRival(idx));
        }
        BtnFight.onClick.AddListener(() =>
        {
            if (Singleton<TourneySys>.Inst.NowChoose != NOTCHOOSE)
                Singleton<TourneySys>.Inst.TourneyPlay();
        });
        BtnRefresh.onClick.AddListener(() => Singleton<TourneySys>.Inst.SendReFreshRival());
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    /// <summary>
    /// Marks rival idx as chosen; NOTCHOOSE clears the choice.
    /// </summary>
    public void ChooseRival(byte idx)
    {
        Singleton<TourneySys>.Inst.NowChoose = idx;
        for (int i = 0; i < RivalAy.Length; i++)
        {
            RivalAy[i].Select.SetActive(i == idx);
        }
        BtnFight.interactable = idx != NOTCHOOSE;
    }

    /// <summary>
    /// Shows rival idx; an empty slot (no warrior) is hidden.
    /// </summary>
    public IEnumerator ShowRival(byte idx, sPKRival rival)
    {
        if (idx >= RivalAy.Length)
            yield break;
        bool show = rival.WarriorID != 0;
        RivalAy[idx].Btn.gameObject.SetActive(show);
        if (show)
        {
            RivalAy[idx].Icon.overrideSprite = GFunction.GetWarriorIcon(rival.WarriorID);
            RivalAy[idx].Lv.text = string.Format(GText.Get(20008), rival.Level);
            ShowRivalData(idx, rival.Name, rival.Fight, Singleton<TourneySys>.Inst.PointsAy[idx]);
        }
        yield return null;
    }

    public void ShowRivalData(byte idx, string name, uint fight, ushort points)
    {
        if (idx >= RivalAy.Length)
            return;
        RivalAy[idx].Name.text = name;
        RivalAy[idx].Fight.text = fight.ToString();
        RivalAy[idx].Points.text = points.ToString();
    }

    public void ShowAtkCount(string str)
    {
        AtkCount.text = str;
    }

    protected override void OnShow(bool isShow)
    {
        if (!isShow)
            return;
        ChooseRival(NOTCHOOSE);
        SelfPKLv.text = Singleton<TourneySys>.Inst.SelfPkLv.ToString();
        SelfPKExp.text = Singleton<TourneySys>.Inst.SelfPkExp.ToString();
        SelfFight.text = Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString();
        ShowAtkCount(Singleton<TourneySys>.Inst.GetAtkCountString());
        Singleton<TourneySys>.Inst.SendData();
        Singleton<TourneySys>.Inst.SendGetRivals();
    }
}
