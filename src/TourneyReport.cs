/*
 * A tourney report row. For a given index it reads a report from TourneySys, or hides itself when
 * the index is past the last report. It shows both camp names, places the win and lose markers,
 * formats the local player's score, and wires a replay button.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;


public class TourneyReport : UIBehaviour, IUnitSetup
{
    /// <summary>
    /// These two anchored positions are swapped between the win and lose markers according to the
    /// winning camp.
    /// </summary>
    readonly Vector2 LEFT_ANCHOREDPOS = new Vector2(-188, 4);
    readonly Vector2 RIGHT_ANCHOREDPOS = new Vector2(-72, 4);
    [Serializable]
    public struct sReportUnit
    {
        public Text Name1;
        public Text Name2;
        public Text Score;
        public Button ReplayBtn;
        public RectTransform WinRect;
        public RectTransform LoseRect;
    }
    [SerializeField]
    private sReportUnit mUnit = new sReportUnit();

    #region IUnitSetup Interface

    public GameObject Unit
    {
        get
        {
            return this.gameObject;
        }
    }
    #endregion
    public void UpdateUnit(int Count)
    {
        // Indexes at or past the report count hide the row. For example, with 3 reports, indexes 3
        // and above are hidden.
        if (Count >= Singleton<TourneySys>.Inst.GetReportNum())
        {
            Unit.SetActive(false);
            return;
        }
        Unit.SetActive(true);
        TourneySys.sReport mReport = Singleton<TourneySys>.Inst.GetReportData(Count);
        mUnit.Name1.text = mReport.Result.CampAy[0].Name;
        mUnit.Name2.text = mReport.Result.CampAy[1].Name;
        // A WinCamp of 1 puts the win marker at the left position; any other value swaps the two
        // markers.
        if (mReport.Result.WinCamp == 1)
        {
            mUnit.WinRect.anchoredPosition = LEFT_ANCHOREDPOS;
            mUnit.LoseRect.anchoredPosition = RIGHT_ANCHOREDPOS;
        }
        else
        {
            mUnit.WinRect.anchoredPosition = RIGHT_ANCHOREDPOS;
            mUnit.LoseRect.anchoredPosition = LEFT_ANCHOREDPOS;
        }

        int score = 0;
        // If CampAy[0] is not the local player, the score is taken from CampAy[1].
        if (mReport.Result.CampAy[0].ManID == Singleton<GPlayerData>.Inst.ManID)
            score = mReport.Result.CampAy[0].Score;
        else
            score = mReport.Result.CampAy[1].Score;

        // Non-negative scores get an explicit plus sign. For example, 5 becomes "+5" and 0 becomes
        // "+0", while -3 keeps its own sign.
        if (score > -1)
            mUnit.Score.text = string.Format(GText.Get(21508), "+" + score);
        else
            mUnit.Score.text = string.Format(GText.Get(21508), score);

        // Listeners are cleared on every update, so repeated updates do not stack handlers. A
        // ReplayID of 0 leaves the button with no handler.
        mUnit.ReplayBtn.onClick.RemoveAllListeners();
        if (mReport.ReplayID != 0)
        {
            mUnit.ReplayBtn.onClick.AddListener(() =>
            {
                Singleton<TourneySys>.Inst.SendReportReplay(mReport.ReplayID);
            });
        }
    }
}
