/*
 * Shows one daily event card from DailyEventSys.DayMissionList: title, picture, active reward,
 * completion count, open days, open time and content. The card's single visible button reflects
 * whether the event is complete, over or can be navigated to, and OnClick starts that navigation.
 * Out-of-range indices hide the card, so the list can hold more rows than events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class DailyEventUnit : UIBehaviour, IUnitSetup
{
    /// <summary>
    /// Values are used as indices into mButton, so the inspector order of mButton must match: Move
    /// 0, Complete 1, Over 2, None 3.
    /// </summary>
    private enum ButtonInfo : byte
    {
        Move,
        Complete,
        Over,
        None,
    }

    [System.Serializable]
    private struct DayIcon
    {
        public Text Label;
        public GameObject gameObject;
    }

    [SerializeField]
    private Text mTitle;

    [SerializeField]
    private Image mPicture;

    [SerializeField]
    private Text mActiveReward;

    [SerializeField]
    private Text mFinishCount;

    [SerializeField]
    private Text mTime;

    [SerializeField]
    private Text mContent;

    [SerializeField]
    private UIRelocation mPositionControl;

    [SerializeField]
    private GameObject[] mButton;

    [SerializeField]
    private DayIcon[] mWeekIcons;

    /// <summary>
    /// Text IDs indexed by a day value from DailyEventSys.DayOfWeek, so each day value used must be
    /// below 9.
    /// </summary>
    private readonly uint[] DayID = { 110081, 110082, 110083, 110084, 110085, 110086, 110087, 110088, 110089 };

    private DailyEventSys.DailyEvent Data;

    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    public void UpdateUnit(int count)
    {
        if (count >= 0 && count < Singleton<DailyEventSys>.Inst.DayMissionList.Count)
        {
            Data = Singleton<DailyEventSys>.Inst.DayMissionList[count];
            mTitle.text = Data.Name;
            mPicture.sprite = Data.Picture;
            mActiveReward.text = string.Format(GText.Get(110075), Data.ActiveReward);
            mFinishCount.text = string.Format("{0}/{1}", Data.NowTime, Data.MaxTime);
            mContent.text = Data.Content;
            // Content longer than about one and a half lines is left-aligned, and shorter content
            // is centered. With fontSize 20 and lineSpacing 1, the threshold is 20 + 10 = 30.
            if (mContent.preferredHeight > (mContent.fontSize * mContent.lineSpacing + mContent.fontSize / 2))
            {
                mContent.alignment = TextAnchor.UpperLeft;
            }
            else
            {
                mContent.alignment = TextAnchor.UpperCenter;
            }
            ShowDay(Data.OpenDay);
            ShowTime(Data.OpenTime);
            // Complete takes priority over Over. Navigation buttons appear only for events that
            // are neither.
            if (Data.isComplete)
            {
                ShowButton((byte)ButtonInfo.Complete);
            }
            else
            {
                if (Data.isOver)
                {
                    ShowButton((byte)ButtonInfo.Over);
                }
                else
                {
                    // Movement 0 shows the None button and 1 or 2 show Move. Any other value calls
                    // ShowButton not at all, so a reused card keeps its previous button state.
                    switch (Data.Movement)
                    {
                        case 0:
                            ShowButton((byte)ButtonInfo.None);
                            break;
                        case 1:
                        case 2:
                            ShowButton((byte)ButtonInfo.Move);
                            break;
                    }
                }
            }
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills each week slot from days[i], so days must have at least as many entries as mWeekIcons.
    /// Weekday values color green or red, weekend and everyday yellow, and anything else hides the
    /// slot.
    /// </summary>
    private void ShowDay(byte[] days)
    {
        bool IsShowAll = true;
        for (int i = 0; i < mWeekIcons.Length; i++)
        {
            switch (days[i])
            {
                case (byte)DailyEventSys.DayOfWeek.Monday:
                case (byte)DailyEventSys.DayOfWeek.Wednesday:
                case (byte)DailyEventSys.DayOfWeek.Friday:
                    mWeekIcons[i].Label.text = GText.Get(DayID[days[i]]);
                    mWeekIcons[i].Label.color = GColor.NoramlGreen;
                    mWeekIcons[i].gameObject.SetActive(true);
                    IsShowAll = false;
                    break;
                case (byte)DailyEventSys.DayOfWeek.Tuesday:
                case (byte)DailyEventSys.DayOfWeek.Thursday:
                case (byte)DailyEventSys.DayOfWeek.Saturday:
                    mWeekIcons[i].Label.text = GText.Get(DayID[days[i]]);
                    mWeekIcons[i].Label.color = GColor.FontRed;
                    mWeekIcons[i].gameObject.SetActive(true);
                    IsShowAll = false;
                    break;
                case (byte)DailyEventSys.DayOfWeek.Weekend:
                case (byte)DailyEventSys.DayOfWeek.Everyday:
                    mWeekIcons[i].Label.text = GText.Get(DayID[days[i]]);
                    mWeekIcons[i].Label.color = GColor.Yellow;
                    mWeekIcons[i].gameObject.SetActive(true);
                    IsShowAll = false;
                    break;
                default:
                    mWeekIcons[i].gameObject.SetActive(false);
                    break;
            }
        }
        // When no slot matched a known day, slot 0 is shown in yellow with the text for days[0],
        // so at least one label stays visible.
        if (IsShowAll)
        {
            mWeekIcons[0].Label.text = GText.Get(DayID[days[0]]);
            mWeekIcons[0].Label.color = GColor.Yellow;
            mWeekIcons[0].gameObject.SetActive(true);
        }
        // Relayout runs after the slots' active states change, so the visible labels are
        // repositioned without gaps.
        mPositionControl.Reposition();
    }

    private void ShowTime(sTimePeriod time)
    {
        // An all-zero period shows a fixed text, text 110090. Otherwise hours and minutes are
        // zero-padded, so 9:00 to 21:30 reads "09:00~21:30".
        if (time.StartHour == 0 && time.StartMinute == 0 && time.EndHour == 0 && time.EndMinute == 0)
        {
            mTime.text = GText.Get(110090);
        }
        else
        {
            mTime.text = string.Format("{0:00}:{1:00}~{2:00}:{3:00}", time.StartHour, time.StartMinute, time.EndHour, time.EndMinute);
        }
    }

    private void ShowButton(byte num)
    {
        // Exactly the button whose index equals num is active. A num past the array's end hides
        // them all.
        for (byte i = 0; i < mButton.Length; i++)
        {
            mButton[i].SetActive(i == num);
        }
    }

    public void OnClick()
    {
        if (Data.isComplete)
        {
            return;
        }
        // Movement is cast to InstructionType for navigation. The callback closes the daily event
        // UI when it reports the Over value, 2.
        GFunction.ClickUINavigate((InstructionType)Data.Movement, Data.MovementID, Data.Parameter, new System.Action<byte>((moveMent) =>
        {
            if (moveMent == (byte)ButtonInfo.Over)
            {
                UI109_DailyEvent UI109 = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUINum.UI109) as UI109_DailyEvent;
                if (UI109)
                {
                    UI109.CloseUI();
                }
            }
        }));
    }
}
