using UnityEngine;
using UnityEngine.UI;

namespace _HotfixScripts
{
    /// <summary>
    /// Leaderboard page: the board titles on the left (LeaderTitleUnit rows), the ranked players of
    /// the chosen board, the player's own row and the special (top) player, from LeaderboardSys.
    /// </summary>
    public class UI106_Leaderboard : BaseUGUI
    {
        [System.Serializable]
        public struct sPlayerRow
        {
            public GameObject Self;
            public Text Rank;
            public Text Name;
            public Text Lv;
            public Text Score;
            public Image Icon;
        }

        public InfiniteScrollSys TitleScroll;
        public InfiniteScrollSys PlayerScroll;
        public sPlayerRow SelfRow;
        public sPlayerRow SpecialRow;
        public Button PrizeBtn;
        public GameObject PromptObj;
        public Text PromptStr;
        public Button BtnClose;

        public override string ResName { get { return "UI106"; } }

        protected override void OnLoadComplete()
        {
            TitleScroll.Init();
            PlayerScroll.Init();
        }

        protected override void InitBtnFunc()
        {
            BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
            // LeaderboardSys shows this button only for a board with a prize: the board's ActPrize
            // steps with the player's own rank, on UI107.
            PrizeBtn.onClick.AddListener(() => Singleton<StepPrizeSys>.Inst.SetActPrize(Singleton<LeaderboardSys>.Inst.CurrentLeader.ActPrize, Singleton<LeaderboardSys>.Inst.SelfPlayer.Rank, true));
        }

        /// <summary>
        /// pageAy[0] is the board kind (EBoardKind), the rest its values, as OpenLeaderBoardUI
        /// packs them.
        /// </summary>
        protected override void OnShow(params int[] pageAy)
        {
            Singleton<LeaderboardSys>.Inst.InitLeadboard(pageAy);
        }

        protected override void OnShow(bool isShow)
        {
            if (isShow)
                Singleton<LeaderboardSys>.Inst.InitLeadboard();
        }

        public void ShowLeaderTitle()
        {
            TitleScroll.CommonExpand(Singleton<LeaderboardSys>.Inst.GetTitleNum());
            TitleScroll.RefreshData();
        }

        /// <summary>
        /// Lists the ranked players and the player's own row.
        /// </summary>
        public void ShowLeaderPlayer()
        {
            PlayerScroll.CommonExpand(Singleton<LeaderboardSys>.Inst.GetLeaderUnitNum());
            PlayerScroll.RefreshData();
            ShowRow(ref SelfRow, Singleton<LeaderboardSys>.Inst.SelfPlayer);
        }

        public void ShowSpecial()
        {
            sLeaderPlayer special = Singleton<LeaderboardSys>.Inst.SpecialPlayer;
            SpecialRow.Self.SetActive(special.ManID != 0 || !string.IsNullOrEmpty(special.Name));
            ShowRow(ref SpecialRow, special);
        }

        void ShowRow(ref sPlayerRow row, sLeaderPlayer player)
        {
            row.Rank.text = Singleton<LeaderboardSys>.Inst.GetRankString(player.Rank);
            row.Name.text = player.Name;
            row.Lv.text = player.Lv.ToString();
            row.Score.text = player.Score1.ToString();
            row.Icon.overrideSprite = player.WarriorID == 0 ? null : GFunction.GetWarriorIcon(player.WarriorID);
        }
    }
}
