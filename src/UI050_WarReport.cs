/// <summary>
/// Fills a war report page in one of two modes: single-player level reports (Normal) or team
/// dungeon reports (Dungeon). OnShow takes the mode from the first page argument, then fills every
/// summary panel i from WarReportSys data at index i. A panel whose leader name is empty shows its
/// obj_None object and hides its detail button. Pressing a detail button opens the shared detail
/// overlay and fills the DetailedItem slots from the same data at that panel's index, choosing the
/// filler by the mode stored earlier, so the mode must be set before any detail button is used.
/// </summary>
public class UI050_WarReport : BaseUGUI
{
	/// <summary>
	/// The int page argument is cast straight to this enum, so 0 selects Normal and 1 selects
	/// Dungeon.
	/// </summary>
	public enum UI_ReportKind
	{
		Normal,
		Dungeon
	}

	[System.Serializable]
	public struct sNormal
	{
		public UnityEngine.UI.Image Image_Warrior;

		public UnityEngine.UI.Text Text_Lv;

		public UnityEngine.UI.Text Text_Name;

		public UnityEngine.UI.Text Text_Power;
	}

	[System.Serializable]
	public struct sTeamMember
	{
		public UnityEngine.UI.Text Text_Lv;

		public UnityEngine.UI.Image Image_Warrior;

		public UnityEngine.UI.Text Text_Name;
	}

	[System.Serializable]
	public struct sPanel_one
	{
		public UnityEngine.GameObject obj_showDateRoot;

		public UnityEngine.UI.Button Button_Detailed;

		public UnityEngine.GameObject obj_None;

		public UnityEngine.GameObject obj_Normal;

		public UnityEngine.GameObject obj_Team;

		public UI050_WarReport.sNormal NormalData;

		public UI050_WarReport.sTeam TeamData;
	}

	[System.Serializable]
	public struct sTeam
	{
		public UI050_WarReport.sTeamMember[] TeamMember;

		public UnityEngine.UI.Text Text_Power;
	}

	/// <summary>
	/// Panel i reads LevelData[i] or DungeonData[i], so those arrays need at least as many entries
	/// as there are panels.
	/// </summary>
	public UI050_WarReport.sPanel_one[] Panel_one;

	public UI050_WarReport.UI_ReportKind UI_Kind;

	public UnityEngine.UI.Text Text_Title;

	/// <summary>
	/// In Normal mode slot i shows TeamWarrior[i]; in Dungeon mode slot i + j * 3 shows warrior j
	/// of member i, so the grid needs enough entries for every index either mode reaches.
	/// </summary>
	public UI050_WarReport.sTeamMember[] DetailedItem;

	/// <summary>
	/// Shared overlay that Button_DetailedPress shows and Button_Button_DetailedExit hides.
	/// </summary>
	public UnityEngine.GameObject Pnael_Detailed;

	public override string ResName
	{
		get
		{
			return "UI050";
		}
	}

	protected override void OnLoadComplete()
	{
		this.Text_Title.text = GText.Get(20551u);
	}

	/// <summary>
	/// pageAy must have at least one element; element 0 is the report kind.
	/// </summary>
	protected override void OnShow(int[] pageAy)
	{
		this.SetUI_Kind(pageAy[0]);
		this.SetData();
	}

	public void SetUI_Kind(int kind)
	{
		this.UI_Kind = (UI050_WarReport.UI_ReportKind)kind;
	}

	public void SetData()
	{
		// A kind outside the two cases runs neither filler and leaves the panels as they were.
		switch (this.UI_Kind)
		{
		case UI050_WarReport.UI_ReportKind.Normal:
			this.SetNormalData();
			break;
		case UI050_WarReport.UI_ReportKind.Dungeon:
			this.SetTeamData();
			break;
		}
	}

	public void SetNormalData()
	{
		for (int i = 0; i < this.Panel_one.Length; i++)
		{
			// Empty and filled states are both taken from the leader's name, so the None object
			// and the Normal object are never active together.
			this.Panel_one[i].obj_None.SetActive(this.CheckLeaderDataIsNull(Singleton<WarReportSys>.Inst.LevelData[i]));
			this.Panel_one[i].obj_Normal.SetActive(!this.CheckLeaderDataIsNull(Singleton<WarReportSys>.Inst.LevelData[i]));
			this.Panel_one[i].obj_Team.SetActive(false);
			this.Panel_one[i].Button_Detailed.gameObject.SetActive(!this.CheckLeaderDataIsNull(Singleton<WarReportSys>.Inst.LevelData[i]));
			if (!this.CheckLeaderDataIsNull(Singleton<WarReportSys>.Inst.LevelData[i]))
			{
				// A named entry whose first warrior ID is 0 still shows obj_Normal, but its
				// widgets keep whatever they held before.
				if (Singleton<WarReportSys>.Inst.LevelData[i].TeamWarrior[0].WarriorID != 0u)
				{
					this.Panel_one[i].NormalData.Image_Warrior.overrideSprite = GFunction.GetWarriorIcon(Singleton<WarReportSys>.Inst.LevelData[i].TeamWarrior[0].WarriorID, Singleton<WarReportSys>.Inst.LevelData[i].TeamWarrior[0].WarriorReincarnationLv);
					this.Panel_one[i].NormalData.Text_Lv.text = string.Format(GText.Get(20008u), Singleton<WarReportSys>.Inst.LevelData[i].TeamWarrior[0].WarriorLv.ToString());
					this.Panel_one[i].NormalData.Text_Name.text = Singleton<WarReportSys>.Inst.LevelData[i].PlayerName;
					this.Panel_one[i].NormalData.Text_Power.text = string.Format(GText.Get(20141u), Singleton<WarReportSys>.Inst.LevelData[i].TotalPower.ToString());
					UnityEngine.RectTransform component = this.Panel_one[i].Button_Detailed.gameObject.GetComponent<UnityEngine.RectTransform>();
					// The single-report layout puts the detail button at (-135, 0); the team
					// layout uses (-135, -20).
					component.anchoredPosition = new UnityEngine.Vector2(-135f, 0f);
				}
			}
		}
	}

	public void SetTeamData()
	{
		for (int i = 0; i < this.Panel_one.Length; i++)
		{
			// Whether a dungeon panel counts as empty is judged only from its first report.
			this.Panel_one[i].obj_None.SetActive(this.CheckLeaderDataIsNull(Singleton<WarReportSys>.Inst.DungeonData[i].DungeonReprot[0]));
			this.Panel_one[i].obj_Team.SetActive(!this.CheckLeaderDataIsNull(Singleton<WarReportSys>.Inst.DungeonData[i].DungeonReprot[0]));
			this.Panel_one[i].obj_Normal.SetActive(false);
			this.Panel_one[i].Button_Detailed.gameObject.SetActive(!this.CheckLeaderDataIsNull(Singleton<WarReportSys>.Inst.DungeonData[i].DungeonReprot[0]));
			if (!this.CheckLeaderDataIsNull(Singleton<WarReportSys>.Inst.DungeonData[i].DungeonReprot[0]))
			{
				// Member slot j reads DungeonReprot[j], so each dungeon needs at least as many
				// reports as the row has member slots; only each member's warrior 0 is shown.
				for (int j = 0; j < this.Panel_one[i].TeamData.TeamMember.Length; j++)
				{
					this.Panel_one[i].TeamData.TeamMember[j].Image_Warrior.sprite = GFunction.GetWarriorIcon(Singleton<WarReportSys>.Inst.DungeonData[i].DungeonReprot[j].TeamWarrior[0].WarriorID, Singleton<WarReportSys>.Inst.DungeonData[i].DungeonReprot[j].TeamWarrior[0].WarriorReincarnationLv);
					this.Panel_one[i].TeamData.TeamMember[j].Text_Lv.text = string.Format(GText.Get(20008u), Singleton<WarReportSys>.Inst.DungeonData[i].DungeonReprot[j].TeamWarrior[0].WarriorLv);
					this.Panel_one[i].TeamData.TeamMember[j].Text_Name.text = Singleton<WarReportSys>.Inst.DungeonData[i].DungeonReprot[j].PlayerName;
				}
				// The power line uses the dungeon-wide TotalPower, not a per-member value.
				this.Panel_one[i].TeamData.Text_Power.text = string.Format(GText.Get(20077u), Singleton<WarReportSys>.Inst.DungeonData[i].TotalPower.ToString());
				UnityEngine.RectTransform component = this.Panel_one[i].Button_Detailed.gameObject.GetComponent<UnityEngine.RectTransform>();
				component.anchoredPosition = new UnityEngine.Vector2(-135f, -20f);
			}
		}
	}

	/// <summary>
	/// An entry counts as empty only when PlayerName equals string.Empty; a null name compares
	/// unequal and counts as filled.
	/// </summary>
	private bool CheckLeaderDataIsNull(sLevelWarReport Data)
	{
		return Data.PlayerName == string.Empty;
	}

	private bool CheckLeaderDataIsNull(sReprotData Data)
	{
		return Data.PlayerName == string.Empty;
	}

	/// <summary>
	/// Slot i shows TeamWarrior[i] of the chosen level report; an ID of 0 hides all three widgets
	/// of that slot.
	/// </summary>
	public void SetLevelAndWarriorDetailedData(int index)
	{
		for (int i = 0; i < this.DetailedItem.Length; i++)
		{
			if (Singleton<WarReportSys>.Inst.LevelData[index].TeamWarrior[i].WarriorID != 0u)
			{
				this.DetailedItem[i].Image_Warrior.gameObject.SetActive(true);
				this.DetailedItem[i].Text_Lv.gameObject.SetActive(true);
				this.DetailedItem[i].Text_Name.gameObject.SetActive(true);
				this.DetailedItem[i].Image_Warrior.sprite = GFunction.GetWarriorIcon(Singleton<WarReportSys>.Inst.LevelData[index].TeamWarrior[i].WarriorID, Singleton<WarReportSys>.Inst.LevelData[index].TeamWarrior[i].WarriorReincarnationLv);
				this.DetailedItem[i].Text_Lv.text = string.Format(GText.Get(20008u), Singleton<WarReportSys>.Inst.LevelData[index].TeamWarrior[i].WarriorLv.ToString());
				// Slot 0 is labelled with the player's name; later slots get the name GetWarName
				// returns for the warrior ID.
				if (i == 0)
				{
					this.DetailedItem[i].Text_Name.text = Singleton<WarReportSys>.Inst.LevelData[index].PlayerName;
				}
				else
				{
					this.DetailedItem[i].Text_Name.text = GFunction.GetWarName(Singleton<WarReportSys>.Inst.LevelData[index].TeamWarrior[i].WarriorID);
				}
			}
			else
			{
				this.DetailedItem[i].Image_Warrior.gameObject.SetActive(false);
				this.DetailedItem[i].Text_Lv.gameObject.SetActive(false);
				this.DetailedItem[i].Text_Name.gameObject.SetActive(false);
			}
		}
	}

	public void SetDungeonDetailedData(int index)
	{
		// The loops run over the lengths of the data arrays, not over DetailedItem, so slots that
		// no index reaches keep their earlier state.
		for (int i = 0; i < Singleton<WarReportSys>.Inst.DungeonData[index].DungeonReprot.Length; i++)
		{
			for (int j = 0; j < Singleton<WarReportSys>.Inst.DungeonData[index].DungeonReprot[i].TeamWarrior.Length; j++)
			{
				// For example, member 1 with warrior 2 lands in slot 1 + 2 * 3 = 7, so each row of
				// three holds the same warrior index for each member.
				int num = i + j * 3;
				if (Singleton<WarReportSys>.Inst.DungeonData[index].DungeonReprot[i].TeamWarrior[j].WarriorID == 0u)
				{
					this.DetailedItem[num].Image_Warrior.gameObject.SetActive(false);
					this.DetailedItem[num].Text_Lv.gameObject.SetActive(false);
					this.DetailedItem[num].Text_Name.gameObject.SetActive(false);
				}
				else
				{
					this.DetailedItem[num].Image_Warrior.gameObject.SetActive(true);
					this.DetailedItem[num].Text_Lv.gameObject.SetActive(true);
					this.DetailedItem[num].Text_Name.gameObject.SetActive(true);
					this.DetailedItem[num].Image_Warrior.sprite = GFunction.GetWarriorIcon(Singleton<WarReportSys>.Inst.DungeonData[index].DungeonReprot[i].TeamWarrior[j].WarriorID, Singleton<WarReportSys>.Inst.DungeonData[index].DungeonReprot[i].TeamWarrior[j].WarriorReincarnationLv);
					this.DetailedItem[num].Text_Lv.text = string.Format(GText.Get(20008u), Singleton<WarReportSys>.Inst.DungeonData[index].DungeonReprot[i].TeamWarrior[j].WarriorLv);
					// Warrior 0 of each member is labelled with that member's player name; the
					// others use GetWarName.
					if (j == 0)
					{
						this.DetailedItem[num].Text_Name.text = Singleton<WarReportSys>.Inst.DungeonData[index].DungeonReprot[i].PlayerName;
					}
					else
					{
						this.DetailedItem[num].Text_Name.text = GFunction.GetWarName(Singleton<WarReportSys>.Inst.DungeonData[index].DungeonReprot[i].TeamWarrior[j].WarriorID);
					}
				}
			}
		}
	}

	/// <summary>
	/// index is the panel position; the overlay is shown first, then filled for the current mode.
	/// </summary>
	public void Button_DetailedPress(int index)
	{
		this.Pnael_Detailed.SetActive(true);
		switch (this.UI_Kind)
		{
		case UI050_WarReport.UI_ReportKind.Normal:
			this.SetLevelAndWarriorDetailedData(index);
			break;
		case UI050_WarReport.UI_ReportKind.Dungeon:
			this.SetDungeonDetailedData(index);
			break;
		}
	}

	public void Button_Button_DetailedExit()
	{
		this.Pnael_Detailed.SetActive(false);
	}

	public void Button_Close()
	{
		// Returns to the previous UI page.
		MonoSingleton<UGUIManager>.Inst.LastPage();
	}
}
