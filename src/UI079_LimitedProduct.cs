/*
 * Unity view for the limited-product screen. OnLoadComplete initialises the infinite scroll once.
 * OnShow chooses a handler from the first page argument and runs its Init. It then sizes the
 * scroll to LimitedProductSys.DataCount, refreshes from the top and syncs the show-control check.
 * Scrolling is enabled only when there are more entries than UNIT_MAX.
 */
using GameDLL;
using UnityEngine;
using UnityEngine.UI;

public class UI079_LimitedProduct : BaseUGUI
{
        /// <summary>
        /// Groups the two title texts so the inspector can assign them together.
        /// </summary>
        [System.Serializable]
        public class sTitleGroup
        {
            public Text MainTitle;
            public Text SubTitle;

            public void SetMainTitle(string titleStr)
            {
                MainTitle.text = titleStr;
            }

            public void SetSubTitle(string subTitleStr)
            {
                SubTitle.text = subTitleStr;
            }
        }

        /// <summary>
        /// Serialized references are assigned in the inspector, not in code.
        /// </summary>
        [SerializeField] private sTitleGroup mTitleGroup;
        [SerializeField] private InfiniteScrollSys mScrollSys;
        [SerializeField] private GameObject mShowControlCheck;
        [SerializeField] private ScrollRect mScrollRect;
        [SerializeField] private RawImage mBG;

        /// <summary>
        /// Handler picked in UISwitch; it must be set before Init is called on it.
        /// </summary>
        public LimitedProudctBase BaseSwitch;
        private LimitedProudct mLimitedProudct;

        public void SetMainTitle(string titleStr)
        {
            mTitleGroup.SetMainTitle(titleStr);
        }

        public void SetSubTitle(string subTitleStr)
        {
            mTitleGroup.SetSubTitle(subTitleStr);
        }

        /// <summary>
        /// Loads the named texture into the background RawImage through TextureManager.
        /// </summary>
        public void SetRawImageBG(string Name)
        {
            TextureManager.Load(Name, mBG);
        }

        public void ShowControl()
        {
            Singleton<LimitedProductSys>.Inst.SendShowControl();
        }

        public void Close()
        {
            // Steps back only if this screen is visible, so a stray call does nothing.
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.LimitedProudct))
            {
                MonoSingleton<UGUIManager>.Inst.LastPage();
            }
        }

        /// <summary>
        /// The check mark follows the player's SHOW_FLAG as CheckFlagAy reports it.
        /// </summary>
        public void SetShowControl()
        {
            mShowControlCheck.SetActive(Singleton<GPlayerData>.Inst.CheckFlagAy(Singleton<LimitedProductSys>.Inst.SHOW_FLAG));
        }

        /// <summary>
        /// Jumps to the first unit before refreshing, so the list always restarts at the top.
        /// </summary>
        public void ScrollReFreshData()
        {
            mScrollSys.MoveToSomeOneForOneUnit(0);
            mScrollSys.RefreshData();
        }

        public void ScrollMoveToSomeOne(int someOne)
        {
            mScrollSys.MoveToSomeOneForOneUnit(someOne);
            mScrollSys.RefreshData();
        }

        /// <summary>
        /// Resizes to the current DataCount, then returns to unit 0 and refreshes.
        /// </summary>
        public void RefreshScrollExtend()
        {
            mScrollSys.CommonExpand(Singleton<LimitedProductSys>.Inst.DataCount);
            ScrollMoveToSomeOne(0);
        }

        public void SetScrollExtend()
        {
            mScrollSys.CommonExpand(Singleton<LimitedProductSys>.Inst.DataCount);
        }

        /// <summary>
        /// Resizes first and refreshes second, so the refresh sees the new size.
        /// </summary>
        private void SetScroll()
        {
            SetScrollExtend();
            ScrollReFreshData();
        }

        public void Refresh()
        {
            ScrollReFreshData();
        }

        private void UISwitch(int[] pageAy)
        {
            // Only the first page argument is read; an empty array throws here.
            var kind = pageAy[0].ToEnum<LimitedProductSys.eLimitedKind>();

            switch (kind)
            {
                // LimitedProdcut is the only case; other kinds leave BaseSwitch as it was.
                case LimitedProductSys.eLimitedKind.LimitedProdcut:
                    BaseSwitch = GFunction.GetUnit(ref mLimitedProudct);
                    break;
            }
            BaseSwitch.Init();

            SetScroll();
            SetShowControl();

            // With DataCount 5 and UNIT_MAX 4 scrolling is on; at 4 and 4 it is off.
            mScrollRect.enabled = Singleton<LimitedProductSys>.Inst.DataCount > Singleton<LimitedProductSys>.Inst.UNIT_MAX;
        }

        protected override void OnLoadComplete()
        {
            mScrollSys.Init();
        }

        protected override void OnShow(int[] pageAy)
        {

            UISwitch(pageAy);
        }

        public override string ResName
        {
            // The resource name is the inherited object name.
            get { return name; }
        }
}
