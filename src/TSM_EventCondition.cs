/*
 * Checks whether an event operation's conditions hold against the current game state.
 * CheckCondition walks a range of the event's condition entries and reads a handler ID from slot 0
 * of each entry's int array. It then calls the handler registered under that ID in a table that
 * the constructor fills through Init. Handlers read player, team, battle, scene, device and
 * server-time data from singletons and compare it with configured slots, mostly through
 * DoOperator's numeric operator codes, with int.MaxValue marking an unset slot. Besides the bool
 * result, handlers report through context.State: Ctxt_Error for bad configuration and Ctxt_RunEnd
 * to end the run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

public class TSM_EventCondition
{
	/// <summary>
	/// Sentinel for an unset ValueAy slot.
	/// </summary>
	private const int INVALID_EVENT_VALUE = 2147483647;

	/// <summary>
	/// Sentinel for an unset ConditionStart or ConditionEnd in an operation.
	/// </summary>
	private const ushort INVALID_INDEX = 255;

	/// <summary>
	/// Dispatch table indexed by condition ID. Init fills only chosen slots, so every other entry
	/// stays null, and CheckCondition treats a null entry as ending the run rather than as an
	/// error.
	/// </summary>
	private EventConditionDelegate[] ConditionAy;

	/// <summary>
	/// Read only when the constructor sizes ConditionAy. Changing this field afterwards does not
	/// resize the table, and CheckCondition bounds IDs by the array length, not by this field.
	/// </summary>
	public ushort MAX_CONDITION_NUM = 600;

	public TSM_EventCondition()
	{
		// The table must exist before Init, which writes slots as high as 408, so a size below 409
		// makes Init throw IndexOutOfRangeException.
		this.ConditionAy = new EventConditionDelegate[(int)this.MAX_CONDITION_NUM];
		this.Init();
	}

	/// <summary>
	/// Registers each handler under the ID equal to its numeric suffix. IDs between the listed
	/// ones, such as 102 or 400, stay null.
	/// </summary>
	private void Init()
	{
		this.ConditionAy[1] = new EventConditionDelegate(this.Condition_001);
		this.ConditionAy[101] = new EventConditionDelegate(this.Condition_101);
		this.ConditionAy[103] = new EventConditionDelegate(this.Condition_103);
		this.ConditionAy[104] = new EventConditionDelegate(this.Condition_104);
		this.ConditionAy[107] = new EventConditionDelegate(this.Condition_107);
		this.ConditionAy[108] = new EventConditionDelegate(this.Condition_108);
		this.ConditionAy[109] = new EventConditionDelegate(this.Condition_109);
		this.ConditionAy[110] = new EventConditionDelegate(this.Condition_110);
		this.ConditionAy[112] = new EventConditionDelegate(this.Condition_112);
		this.ConditionAy[114] = new EventConditionDelegate(this.Condition_114);
		this.ConditionAy[115] = new EventConditionDelegate(this.Condition_115);
		this.ConditionAy[116] = new EventConditionDelegate(this.Condition_116);
		this.ConditionAy[117] = new EventConditionDelegate(this.Condition_117);
		this.ConditionAy[120] = new EventConditionDelegate(this.Condition_120);
		this.ConditionAy[121] = new EventConditionDelegate(this.Condition_121);
		this.ConditionAy[122] = new EventConditionDelegate(this.Condition_122);
		this.ConditionAy[123] = new EventConditionDelegate(this.Condition_123);
		this.ConditionAy[124] = new EventConditionDelegate(this.Condition_124);
		this.ConditionAy[128] = new EventConditionDelegate(this.Condition_128);
		this.ConditionAy[129] = new EventConditionDelegate(this.Condition_129);
		this.ConditionAy[130] = new EventConditionDelegate(this.Condition_130);
		this.ConditionAy[135] = new EventConditionDelegate(this.Condition_135);
		this.ConditionAy[141] = new EventConditionDelegate(this.Condition_141);
		this.ConditionAy[159] = new EventConditionDelegate(this.Condition_159);
		this.ConditionAy[160] = new EventConditionDelegate(this.Condition_160);
		this.ConditionAy[161] = new EventConditionDelegate(this.Condition_161);
		this.ConditionAy[166] = new EventConditionDelegate(this.Condition_166);
		this.ConditionAy[167] = new EventConditionDelegate(this.Condition_167);
		this.ConditionAy[168] = new EventConditionDelegate(this.Condition_168);
		this.ConditionAy[169] = new EventConditionDelegate(this.Condition_169);
		this.ConditionAy[402] = new EventConditionDelegate(this.Condition_402);
		this.ConditionAy[405] = new EventConditionDelegate(this.Condition_405);
		this.ConditionAy[407] = new EventConditionDelegate(this.Condition_407);
		this.ConditionAy[408] = new EventConditionDelegate(this.Condition_408);
	}

	/// <summary>
	/// Maps operator codes from event data to comparisons: 1 is &gt;=, 2 is ==, 3 is &lt;=, 4 is
	/// !=, 5 is &lt;, 6 is &gt;. Any other code, including 0 and 7, yields false. Handlers 108 and
	/// 135 branch on 7 themselves, and 109 skips the call when the operator is 7. Example:
	/// DoOperator(1, 5, 3) is true, DoOperator(5, 5, 3) is false.
	/// </summary>
	private bool DoOperator(int Opt, int a, int b)
	{
		switch (Opt)
		{
		case 1:
			return a >= b;
		case 2:
			return a == b;
		case 3:
			return a <= b;
		case 4:
			return a != b;
		case 5:
			return a < b;
		case 6:
			return a > b;
		default:
			return false;
		}
	}

	/// <summary>
	/// C# compares uint with int by converting both to long, so a negative b compares numerically:
	/// DoOperator(6, 0u, -1) is true, with no wraparound.
	/// </summary>
	private bool DoOperator(int Opt, uint a, int b)
	{
		switch (Opt)
		{
		case 1:
			return a >= b;
		case 2:
			return a == b;
		case 3:
			return a <= b;
		case 4:
			return a != b;
		case 5:
			return a < b;
		case 6:
			return a > b;
		default:
			return false;
		}
	}

	/// <summary>
	/// Same codes for floats. Any comparison involving NaN is false for every code except 4 (!=),
	/// which is true.
	/// </summary>
	private bool DoOperator(int Opt, float a, float b)
	{
		switch (Opt)
		{
		case 1:
			return a >= b;
		case 2:
			return a == b;
		case 3:
			return a <= b;
		case 4:
			return a != b;
		case 5:
			return a < b;
		case 6:
			return a > b;
		default:
			return false;
		}
	}

	/// <summary>
	/// Always passes and leaves the context state unchanged, as do 121, 123, 124 and 159.
	/// </summary>
	private bool Condition_001(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		return true;
	}

	/// <summary>
	/// Date and time window against the server clock. Each constraint is skipped when its slot is
	/// unset, or for slots 6 and 7 when it is outside its range. Bounds compare each calendar field
	/// separately, not as one timestamp: with lower hour 9 in slot 14 and lower minute 30 in slot
	/// 15, 10:15 fails because 15 &lt; 30.
	/// </summary>
	private bool Condition_101(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		int num = -1;
		if (GFunction.CheckClamp(ValueAy[6], 1, 7))
		{
			// DayOfWeek numbers Sunday as 0. Remapping it to 7 gives Monday 1 through Sunday 7,
			// matching the 1–7 range of slot 6.
			num = Convert.ToInt32(Singleton<GData>.Inst.ServerDateTime.DayOfWeek);
			if (num == 0)
			{
				num = 7;
			}
			if (num != ValueAy[6])
			{
				return false;
			}
		}
		if (GFunction.CheckClamp(ValueAy[7], 1, 2))
		{
			num = Singleton<GData>.Inst.ServerDateTime.Day;
			// Slot 7 value 1 requires an odd day and 2 an even day: on day 14 with value 1 both
			// flags are true, so the check fails.
			bool flag = ValueAy[7] == 1;
			bool flag2 = num % 2 == 0;
			if (flag == flag2)
			{
				return false;
			}
		}
		// Slots 11–15 are lower bounds (year, month, day, hour, minute) and slots 16–20 below are
		// the matching upper bounds. Both are inclusive.
		if (ValueAy[11] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Year;
			if (ValueAy[11] > num)
			{
				return false;
			}
		}
		if (ValueAy[12] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Month;
			if (ValueAy[12] > num)
			{
				return false;
			}
		}
		if (ValueAy[13] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Day;
			if (ValueAy[13] > num)
			{
				return false;
			}
		}
		if (ValueAy[14] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Hour;
			if (ValueAy[14] > num)
			{
				return false;
			}
		}
		if (ValueAy[15] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Minute;
			if (ValueAy[15] > num)
			{
				return false;
			}
		}
		if (ValueAy[16] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Year;
			if (ValueAy[16] < num)
			{
				return false;
			}
		}
		if (ValueAy[17] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Month;
			if (ValueAy[17] < num)
			{
				return false;
			}
		}
		if (ValueAy[18] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Day;
			if (ValueAy[18] < num)
			{
				return false;
			}
		}
		if (ValueAy[19] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Hour;
			if (ValueAy[19] < num)
			{
				return false;
			}
		}
		if (ValueAy[20] != INVALID_EVENT_VALUE)
		{
			num = Singleton<GData>.Inst.ServerDateTime.Minute;
			if (ValueAy[20] < num)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Player profile check on sex, the job of warrior 0, and arms. Slot 1 must be set. Any value
	/// other than 1 sets Ctxt_RunEnd but still returns true, so CheckCondition goes on to the next
	/// condition.
	/// </summary>
	private bool Condition_103(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return true;
		}
		// Slot 3 selects the sex to test and defaults to 3, which skips the sex test. Slot 2 is
		// the mode: 1 requires equality and 2 inequality for every set attribute. Mode 3 passes
		// the range test but matches no case, so every attribute check passes. Example: slot 2 = 2
		// with slot 3 = 1 fails when Sex is 1.
		int num = 3;
		if (ValueAy[3] != INVALID_EVENT_VALUE)
		{
			num = ValueAy[3];
		}
		int num2 = ValueAy[2];
		if (num >= 0 && num <= 3 && num2 >= 1 && num2 <= 3)
		{
			bool flag = num == 3;
			if (!flag)
			{
				switch (num2)
				{
				case 1:
					if ((int)Singleton<GPlayerData>.Inst.Sex != num)
					{
						return false;
					}
					break;
				case 2:
					if ((int)Singleton<GPlayerData>.Inst.Sex == num)
					{
						return false;
					}
					break;
				}
			}
			if (ValueAy[6] != INVALID_EVENT_VALUE)
			{
				byte job = Singleton<GData>.Inst.GetWarriorData(Singleton<GPlayerData>.Inst.GetWarrior(0).ID).Job;
				switch (num2)
				{
				case 1:
					if ((int)job != ValueAy[6])
					{
						return false;
					}
					break;
				case 2:
					if ((int)job == ValueAy[6])
					{
						return false;
					}
					break;
				}
			}
			if (ValueAy[7] != INVALID_EVENT_VALUE)
			{
				byte arms = Singleton<GPlayerData>.Inst.Arms;
				switch (num2)
				{
				case 1:
					if ((int)arms != ValueAy[7])
					{
						return false;
					}
					break;
				case 2:
					if ((int)arms == ValueAy[7])
					{
						return false;
					}
					break;
				}
			}
		}
		else
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks key/value pairs from slot 3 onward (key at i, value at i+1) against player state. The
	/// operator in slot 2 applies to the numeric keys 1 (power), 2 (gold) and 4 (free bag space).
	/// The loop stops at the first unset key, and a pair with an unset value is skipped. Keys 0, 3,
	/// 5, 7, 10 and 11, and any unlisted key, pass without a check.
	/// </summary>
	private bool Condition_104(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return true;
		}
		if (ValueAy[2] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		for (int i = 3; i < ValueAy.Length; i += 2)
		{
			if (ValueAy[i] == INVALID_EVENT_VALUE)
			{
				break;
			}
			if (ValueAy[i + 1] != INVALID_EVENT_VALUE)
			{
				switch (ValueAy[i])
				{
				case 0:
					break;
				case 1:
					if (!this.DoOperator(ValueAy[2], (int)Singleton<PowerSys>.Inst.NowPower, ValueAy[i + 1]))
					{
						return false;
					}
					break;
				case 2:
					if (!this.DoOperator(ValueAy[2], Singleton<GPlayerData>.Inst.GoldMoney, ValueAy[i + 1]))
					{
						return false;
					}
					break;
				case 3:
					break;
				case 4:
					if (!this.DoOperator(ValueAy[2], GFunction.GetBagSurplusSpace(), ValueAy[i + 1]))
					{
						return false;
					}
					break;
				case 5:
					break;
				case 6:
				{
					// Key 6: value 1 requires a guild (GuildID above zero), and any other value
					// requires no guild.
					bool flag = ValueAy[i + 1] == 1;
					if ((Singleton<GPlayerData>.Inst.Role.GuildID > 0) != flag)
					{
						return false;
					}
					break;
				}
				case 7:
					break;
				case 8:
					// Key 8 always requires a team. Value 1 then requires the player to be member
					// 0, and any other value requires that they are not.
					if (!Singleton<TeamMemberSys>.Inst.HaveTeam)
					{
						return false;
					}
					bool flag4 = ValueAy[i + 1] == 1;
					bool flag2 = Singleton<TeamMemberSys>.Inst.GetMemberData(0).ID == Singleton<GPlayerData>.Inst.ManID;
					if (flag4 != flag2)
					{
						return false;
					}
					break;
				case 9:
				{
					// Key 9 returns its own result at once, so pairs after it are never checked.
					// Value 0 means no team and 1 any team with isBeTrain false. Values 2 and 3
					// need that exact member count with isBeTrain false. Value 4 needs isBeTrain
					// true, and 5 and 6 the member count with isBeTrain true. Values outside 0–6
					// set Ctxt_Error.
					if (!GFunction.CheckClamp(ValueAy[i + 1], 0, 6))
					{
						contex.State = eEventContextState.Ctxt_Error;
						return false;
					}
					int num = ValueAy[i + 1];
					bool result = false;
					bool flag3 = Singleton<TeamMemberSys>.Inst.isBeTrain;
					bool haveTeam = Singleton<TeamMemberSys>.Inst.HaveTeam;
					switch (num)
					{
					case 0:
						result = !haveTeam;
						break;
					case 1:
						result = (haveTeam && !flag3);
						break;
					case 2:
						result = (Singleton<TeamMemberSys>.Inst.TeamMemberNum == 2 && !flag3);
						break;
					case 3:
						result = (Singleton<TeamMemberSys>.Inst.TeamMemberNum == 3 && !flag3);
						break;
					case 4:
						result = flag3;
						break;
					case 5:
						result = (Singleton<TeamMemberSys>.Inst.TeamMemberNum == 2 && flag3);
						break;
					case 6:
						result = (Singleton<TeamMemberSys>.Inst.TeamMemberNum == 3 && flag3);
						break;
					}
					return result;
				}
				case 10:
					break;
				case 11:
					break;
				case 12:
					if (!GFunction.CheckClamp(ValueAy[i + 1], 0, 2))
					{
						contex.State = eEventContextState.Ctxt_Error;
						return false;
					}
					// Key 12 value 0 accepts any guild kind, while 1 or 2 must equal
					// Role.GuildKind.
					if (ValueAy[i + 1] != 0 && (int)Singleton<GPlayerData>.Inst.Role.GuildKind != ValueAy[i + 1])
					{
						return false;
					}
					break;
				case 15:
					// Key 15 also ends the loop: it passes only when the player has a faction and
					// their rank there equals the value.
					return Singleton<GPlayerData>.Inst.FactionID != 0 && (int)Singleton<FactionSys>.Inst.GetMemberData(Singleton<GPlayerData>.Inst.ManID).Rank == ValueAy[i + 1];
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Skill level check on warrior 0. Slots 6–10 hold skill IDs and slots 11–15 the level
	/// thresholds, compared with the operator in slot 2. A skill the warrior does not have is not
	/// tested, and the first unset ID ends the check with a pass. Example: slot 6 = 200, slot 11 =
	/// 5, operator 1 passes when skill 200 is at level 5 or more.
	/// </summary>
	private bool Condition_107(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return true;
		}
		sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(0);
		for (int i = 6; i <= 10; i++)
		{
			if (ValueAy[i] == INVALID_EVENT_VALUE)
			{
				return true;
			}
			for (int j = 0; j < warrior.SkillAy.Length; j++)
			{
				if (ValueAy[i] == (int)warrior.SkillAy[j].Id && !this.DoOperator(ValueAy[2], (int)warrior.SkillAy[j].Lv, ValueAy[i + 5]))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Bag item counts: item IDs in slots 2–5 and 11–15 pair with counts five slots later, compared
	/// with the operator in slot 6. Slots 2 and 7, the first pair, must be set. Unlike 103, a slot
	/// 1 other than 1 sets Ctxt_RunEnd and returns false.
	/// </summary>
	private bool Condition_108(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE || ValueAy[2] == INVALID_EVENT_VALUE || ValueAy[7] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[6], 1, 7))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		// For operators 1–6, each pair with both slots set must pass, and pairs with either slot
		// unset are skipped. When slot 6 is 7, a failing comparison does not return early, and the
		// method ends with false. Item IDs are truncated to ushort before the lookup.
		for (int i = 2; i <= 5; i++)
		{
			if (ValueAy[i] != INVALID_EVENT_VALUE && ValueAy[i + 5] != INVALID_EVENT_VALUE)
			{
				int itemID = ValueAy[i];
				int value = ValueAy[i + 5];
				int bagItemTotalNum = (int)GFunction.GetBagItemTotalNum((ushort)itemID);
				if (this.DoOperator(ValueAy[6], bagItemTotalNum, value))
				{
					if (ValueAy[6] == 7)
					{
						return true;
					}
				}
				else if (ValueAy[6] != 7)
				{
					return false;
				}
			}
		}
		for (int j = 11; j <= 15; j++)
		{
			if (ValueAy[j] != INVALID_EVENT_VALUE && ValueAy[j + 5] != INVALID_EVENT_VALUE)
			{
				int itemID2 = ValueAy[j];
				int value2 = ValueAy[j + 5];
				int bagItemTotalNum2 = (int)GFunction.GetBagItemTotalNum((ushort)itemID2);
				if (this.DoOperator(ValueAy[6], bagItemTotalNum2, value2))
				{
					if (ValueAy[6] == 7)
					{
						return true;
					}
				}
				else if (ValueAy[6] != 7)
				{
					return false;
				}
			}
		}
		return ValueAy[6] != 7;
	}

	/// <summary>
	/// Equipment check on the items equipped by man 0. Flags in slots 11–20 choose which equipment
	/// slots to test. Each chosen equipped item must satisfy up to three comparisons: color level
	/// (operator slot 2, value slot 3), grow level (6, 7) and limit level (8, 9). Setting an
	/// operator to 7 skips that comparison, and empty equipment slots holding 65535 are skipped.
	/// </summary>
	private bool Condition_109(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		// Slot 1 accepts 1–3, but only 1 goes on; 2 and 3 set Ctxt_RunEnd.
		if (!GFunction.CheckClamp(ValueAy[1], 1, 3))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[2], 1, 7))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[3], 1, 5))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[6], 1, 7))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[7], 1, 20))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[8], 1, 7))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[9], 1, 255))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		// Slot 11 is also the first equipment flag, so it must be 0 or 1. Slots 12–20 are not
		// range checked, and only the value 1 selects a slot.
		if (!GFunction.CheckClamp(ValueAy[11], 0, 1))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		sManTemp manTemp = Singleton<GPlayerData>.Inst.GetManTemp(0);
		for (int i = 11; i <= 20; i++)
		{
			if (ValueAy[i] == 1)
			{
				// Flag slot i maps to equipment index i - 11, so slot 11 checks ItemAy[0] and slot
				// 20 checks ItemAy[9]. This matches handler 110, which subtracts 1 from its slot
				// number.
				int num = i - 11;
				if (manTemp.ItemAy[num] != 65535)
				{
					sSaveItem bagItem = Singleton<GPlayerData>.Inst.GetBagItem((ushort)manTemp.ItemAy[num]);
					sItemType itemType = Singleton<GData>.Inst.GetItemType((int)bagItem.ID);
					if (ValueAy[2] != 7 && !this.DoOperator(ValueAy[2], (int)itemType.ColorLv, ValueAy[3]))
					{
						return false;
					}
					if (ValueAy[6] != 7 && !this.DoOperator(ValueAy[6], (int)bagItem.GrowLv, ValueAy[7]))
					{
						return false;
					}
					if (ValueAy[8] != 7 && !this.DoOperator(ValueAy[8], (int)itemType.LimitLV, ValueAy[9]))
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Single equipment slot check: slot 2 is the position 1–10, mapped to ItemAy index minus one.
	/// A set item ID in slot 3 (1–65535) takes priority and passes when the slot holds a different
	/// item. Otherwise slot 4 value 1 passes when the slot is occupied and 2 when it is empty
	/// (65535). Example: slot 2 = 3, slot 3 = 500 reads ItemAy[2] and fails only if it holds 500.
	/// </summary>
	private bool Condition_110(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[2], 1, 10))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		sManTemp manTemp = Singleton<GPlayerData>.Inst.GetManTemp(0);
		if (GFunction.CheckClamp(ValueAy[3], 1, 65535))
		{
			return manTemp.ItemAy[ValueAy[2] - 1] != ValueAy[3];
		}
		if (GFunction.CheckClamp(ValueAy[4], 1, 2))
		{
			if (ValueAy[4] == 1)
			{
				return manTemp.ItemAy[ValueAy[2] - 1] != 65535;
			}
			return manTemp.ItemAy[ValueAy[2] - 1] == 65535;
		}
		else
		{
			contex.State = eEventContextState.Ctxt_Error;
		}
		return false;
	}

	/// <summary>
	/// Area test on the player's position: x must lie between the slot 7 and slot 9 values and z
	/// between the slot 8 and slot 10 values, forming a rectangle. Mode 1 in slot 2 passes inside,
	/// mode 2 passes outside, and any other mode passes. A slot 1 other than 1 sets Ctxt_RunEnd and
	/// returns true.
	/// </summary>
	private bool Condition_112(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return true;
		}
		bool flag = GFunction.CheckClamp(MonoSingleton<PlayerManager>.Inst.Self.Position.x, ValueAy[7], ValueAy[9]) && GFunction.CheckClamp(MonoSingleton<PlayerManager>.Inst.Self.Position.z, ValueAy[8], ValueAy[10]);
		int num = ValueAy[2];
		if (num == 1)
		{
			return flag;
		}
		if (num != 2)
		{
			return true;
		}
		return !flag;
	}

	/// <summary>
	/// Player flag check: flag IDs in slots 6–10 pair with expected states in slots 11–15, where 1
	/// means set and any other value means clear. Mode 1 in slot 2 requires every pair to match and
	/// 2 requires none to match; the first unset ID ends both with a pass. Mode 3 passes at the
	/// first match and fails at the first unset ID. A slot 1 other than 1 returns false without
	/// touching the context state.
	/// </summary>
	private bool Condition_114(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		if (ValueAy[1] != 1)
		{
			return false;
		}
		if (ValueAy[6] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		int num = ValueAy[2];
		switch (num)
		{
		case 1:
			for (int i = 6; i <= 10; i++)
			{
				if (ValueAy[i] == INVALID_EVENT_VALUE)
				{
					break;
				}
				if (Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)ValueAy[i]) != (ValueAy[i + 5] == 1))
				{
					return false;
				}
			}
			break;
		case 2:
			for (int j = 6; j <= 10; j++)
			{
				if (ValueAy[j] == INVALID_EVENT_VALUE)
				{
					break;
				}
				if (Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)ValueAy[j]) == (ValueAy[j + 5] == 1))
				{
					return false;
				}
			}
			break;
		case 3:
			for (int k = 6; k <= 10; k++)
			{
				if (ValueAy[k] == INVALID_EVENT_VALUE)
				{
					return false;
				}
				if (Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)ValueAy[k]) == (ValueAy[k + 5] == 1))
				{
					return true;
				}
			}
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Dynamic flag status check: IDs in slots 6–10 pair with values in slots 11–15, using the
	/// operator in slot 2, which must be 1–6. Every set ID must compare true against its value, and
	/// an ID with an unset value fails. The first unset ID ends the check with a pass. A slot 1
	/// other than 1 returns false without changing the state.
	/// </summary>
	private bool Condition_115(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		if (ValueAy[1] != 1)
		{
			return false;
		}
		if (ValueAy[2] < 1 || ValueAy[2] > 6)
		{
			return false;
		}
		if (ValueAy[6] == INVALID_EVENT_VALUE)
		{
			return false;
		}
		if (ValueAy[2] == 7)
		{
			for (int i = 6; i <= 10; i++)
			{
				if (ValueAy[i] == INVALID_EVENT_VALUE)
				{
					break;
				}
				if (ValueAy[i + 5] == INVALID_EVENT_VALUE)
				{
					return false;
				}
				sDynamicFlag dynamicFlag = Singleton<GPlayerData>.Inst.GetDynamicFlag((ushort)ValueAy[i]);
				if (dynamicFlag.ID == 0)
				{
					return false;
				}
				if (this.DoOperator((int)((ushort)ValueAy[2]), (int)dynamicFlag.Status, ValueAy[i + 5]))
				{
					return true;
				}
			}
			return false;
		}
		for (int j = 6; j <= 10; j++)
		{
			if (ValueAy[j] == INVALID_EVENT_VALUE)
			{
				break;
			}
			if (ValueAy[j + 5] == INVALID_EVENT_VALUE)
			{
				return false;
			}
			sDynamicFlag dynamicFlag2 = Singleton<GPlayerData>.Inst.GetDynamicFlag((ushort)ValueAy[j]);
			if (!this.DoOperator((int)((ushort)ValueAy[2]), (int)dynamicFlag2.Status, ValueAy[j + 5]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Stage achievement check. Mode 1 requires all to match, 2 requires none, and 3 requires any.
	/// Every mode runs the loop, and the final return applies when the loop finishes undecided.
	/// </summary>
	private bool Condition_116(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[2], 1, 3))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[6] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[2] >= 1)
		{
			for (int i = 6; i <= 10; i++)
			{
				if (ValueAy[i] == INVALID_EVENT_VALUE)
				{
					break;
				}
				// An unset expected state ends the loop just as an unset ID does.
				if (ValueAy[i + 5] == INVALID_EVENT_VALUE)
				{
					break;
				}
				// Value 1 expects CheckStageAchieve to report the stage reached, and any other
				// value expects it not to.
				bool flag = ValueAy[i + 5] == 1;
				bool flag2 = Singleton<GPlayerData>.Inst.CheckStageAchieve((ushort)ValueAy[i]) == flag;
				if (flag2)
				{
					switch (ValueAy[2])
					{
					case 2:
						return false;
					case 3:
						return true;
					}
				}
				else
				{
					switch (ValueAy[2])
					{
					case 1:
						return false;
					}
				}
			}
		}
		return ValueAy[2] != 3;
	}

	/// <summary>
	/// VIP level comparison with the operator in slot 2 (1–6) and the level in slot 3 (1–15). There
	/// is no slot 1 gate. Example: operator 1 with level 3 passes at VIP 3 or higher.
	/// </summary>
	private bool Condition_117(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (!GFunction.CheckClamp(ValueAy[2], 1, 6))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[3], 1, 15))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		return this.DoOperator(ValueAy[2], (int)Singleton<GPlayerData>.Inst.VipLv, ValueAy[3]);
	}

	/// <summary>
	/// Warrior level and officer rank check. Slot 3 enables the level comparison only when 1
	/// (operator slot 4, value slot 5), and slot 6 enables the rank comparison when 1 (operator 7,
	/// value 8). Either comparison is skipped if its slots are unset. Configuration errors here set
	/// Ctxt_Error yet return true, the same return as the Ctxt_RunEnd gate.
	/// </summary>
	private bool Condition_120(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return true;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return true;
		}
		if (!GFunction.CheckClamp(ValueAy[3], 1, 3))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return true;
		}
		// Slot 2 picks the warriors: 3 tests warrior 0, and 1 tests every owned warrior with each
		// ID in slots 11–19. Any other value tests the warrior with that ID in the current
		// formation team. A missing warrior fails.
		if (ValueAy[2] == 3)
		{
			sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(0);
			if (ValueAy[3] == 1 && ValueAy[4] != INVALID_EVENT_VALUE && ValueAy[5] != INVALID_EVENT_VALUE && !this.DoOperator(ValueAy[4], (int)warrior.Level.Lv, ValueAy[5]))
			{
				return false;
			}
			if (ValueAy[6] == 1 && ValueAy[7] != INVALID_EVENT_VALUE && ValueAy[8] != INVALID_EVENT_VALUE && !this.DoOperator(ValueAy[7], (int)Singleton<GData>.Inst.GetRankData(warrior.Officer).OfficeLevel, ValueAy[8]))
			{
				return false;
			}
		}
		else
		{
			if (ValueAy[11] == INVALID_EVENT_VALUE)
			{
				contex.State = eEventContextState.Ctxt_Error;
				return true;
			}
			for (int i = 11; i <= 19; i++)
			{
				if (ValueAy[i] == INVALID_EVENT_VALUE)
				{
					break;
				}
				sSaveMan saveMan;
				if (ValueAy[2] == 1)
				{
					List<sSaveMan> warrior2 = Singleton<GPlayerData>.Inst.GetWarrior((ushort)ValueAy[i]);
					if (warrior2.Count == 0)
					{
						return false;
					}
					for (int j = 0; j < warrior2.Count; j++)
					{
						saveMan = warrior2[j];
						if (ValueAy[3] == 1 && ValueAy[4] != INVALID_EVENT_VALUE && ValueAy[5] != INVALID_EVENT_VALUE && !this.DoOperator(ValueAy[4], (int)saveMan.Level.Lv, ValueAy[5]))
						{
							return false;
						}
						if (ValueAy[6] == 1 && ValueAy[7] != INVALID_EVENT_VALUE && ValueAy[8] != INVALID_EVENT_VALUE && !this.DoOperator(ValueAy[7], (int)Singleton<GData>.Inst.GetRankData(saveMan.Officer).OfficeLevel, ValueAy[8]))
						{
							return false;
						}
					}
				}
				else
				{
					if (!Singleton<FormationSys>.Inst.TryGetWarIDInTeam((ushort)ValueAy[i], Singleton<GPlayerData>.Inst.GetNowTeam(), out saveMan))
					{
						return false;
					}
					if (ValueAy[3] == 1 && ValueAy[4] != INVALID_EVENT_VALUE && ValueAy[5] != INVALID_EVENT_VALUE && !this.DoOperator(ValueAy[4], (int)saveMan.Level.Lv, ValueAy[5]))
					{
						return false;
					}
					if (ValueAy[6] == 1 && ValueAy[7] != INVALID_EVENT_VALUE && ValueAy[8] != INVALID_EVENT_VALUE && !this.DoOperator(ValueAy[7], (int)Singleton<GData>.Inst.GetRankData(saveMan.Officer).OfficeLevel, ValueAy[8]))
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	private bool Condition_121(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		return true;
	}

	/// <summary>
	/// NPC visibility: NPC IDs in slots 11–15 pair with expected states ten slots later (21–25),
	/// where 1 means visible, and a missing NPC counts as not visible. Slot 1 is the mode: 1
	/// requires all pairs to match, 2 none, 3 any. When the loop ends undecided, modes 1 and 2 pass
	/// and mode 3 fails.
	/// </summary>
	private bool Condition_122(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (!GFunction.CheckClamp(ValueAy[1], 1, 3))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[11] == INVALID_EVENT_VALUE || ValueAy[21] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		bool flag = ValueAy[1] == 3;
		for (int i = 11; i <= 15; i++)
		{
			if (ValueAy[i] == INVALID_EVENT_VALUE)
			{
				break;
			}
			if (ValueAy[i + 10] == INVALID_EVENT_VALUE)
			{
				break;
			}
			NpcDataEx npc = MonoSingleton<NpcManager>.Inst.GetNpc((ushort)ValueAy[i]);
			bool flag2 = npc != null && npc.Visible;
			bool flag3 = flag2 == (ValueAy[i + 10] == 1);
			int num = ValueAy[1];
			if (num != 1)
			{
				if (num != 2)
				{
					if (flag3)
					{
						return true;
					}
				}
				else if (flag3)
				{
					return false;
				}
			}
			else if (!flag3)
			{
				return false;
			}
		}
		return !flag;
	}

	private bool Condition_123(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		return true;
	}

	private bool Condition_124(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		return true;
	}

	/// <summary>
	/// NPC passenger test on the player's own object. The NPC passenger is fetched with index -1,
	/// and its Index is compared with slot 6 using the mode in slot 7: 1 equal, 2 different, 3 any
	/// nonzero index. No NPC passenger fails. Configuration checks run before the slot 1 gate, so
	/// bad data is an error even when the gate would end the run.
	/// </summary>
	private bool Condition_128(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[6] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[7], 1, 3))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return false;
		}
		ITrain self = MonoSingleton<PlayerManager>.Inst.Self;
		IPassenger passenger = self.GetPassenger(EPassengerType.Npc, -1);
		if (passenger == null)
		{
			return false;
		}
		int index = passenger.Index;
		int num = ValueAy[7];
		switch (num)
		{
		case 1:
			if (index != ValueAy[6])
			{
				return false;
			}
			break;
		case 2:
			if (index == ValueAy[6])
			{
				return false;
			}
			break;
		case 3:
			if (index == 0)
			{
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Device check on the device ID in slot 7. Slot 8 tests whether its role control object is
	/// active (1 active, 2 inactive). Slot 9 tests its state, where value v matches CurState v - 1,
	/// so 2 requires CurState 1; with both set, slot 9's result replaces slot 8's. Slot 1 = 1
	/// passes when the tests hold and 2 when they fail. With neither set the result is true, so
	/// mode 1 passes and 2 fails.
	/// </summary>
	private bool Condition_129(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		bool flag = true;
		if (!GFunction.CheckClamp(ValueAy[1], 1, 2))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		bool flag2 = ValueAy[1] == 1;
		if (ValueAy[6] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[7], 0, 65535))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		DeviceData device = MonoSingleton<DeviceManager>.Inst.GetDevice((ushort)ValueAy[7]);
		if (ValueAy[8] != INVALID_EVENT_VALUE)
		{
			if (!GFunction.CheckClamp(ValueAy[8], 1, 2))
			{
				contex.State = eEventContextState.Ctxt_Error;
				return false;
			}
			flag = (ValueAy[8] == 1 == (device != null && device.roleControl.gameObject.activeSelf));
		}
		if (ValueAy[9] != INVALID_EVENT_VALUE)
		{
			if (!GFunction.CheckClamp(ValueAy[9], 1, 2))
			{
				contex.State = eEventContextState.Ctxt_Error;
				return false;
			}
			flag = (device != null);
			if (flag)
			{
				flag = ((byte)(ValueAy[9] - 1) == (byte)device.CurState);
			}
		}
		return flag == flag2;
	}

	/// <summary>
	/// Scene flag check: flag numbers 1–10 in slots 6–10, operators in 11–15 and values in 16–20.
	/// Every set triple must pass, and the first invalid number or unset slot ends the loop. A
	/// second comparison uses slot 21 as operator, slot 26 as flag number and slot 27 as value. It
	/// is skipped when slot 21 is outside 1–10 or slot 26 or 27 is unset.
	/// </summary>
	private bool Condition_130(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (!GFunction.CheckClamp(ValueAy[1], 1, 2))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] == 2)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[6], 1, 10) || ValueAy[11] == INVALID_EVENT_VALUE || ValueAy[16] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		for (int i = 6; i <= 10; i++)
		{
			if (!GFunction.CheckClamp(ValueAy[i], 1, 10))
			{
				break;
			}
			if (ValueAy[i + 5] == INVALID_EVENT_VALUE)
			{
				break;
			}
			if (ValueAy[i + 10] == INVALID_EVENT_VALUE)
			{
				break;
			}
			if (!this.DoOperator(ValueAy[i + 5], (int)MonoSingleton<SceneSys>.Inst.GetSceneFlag((byte)ValueAy[i]).Status, ValueAy[i + 10]))
			{
				return false;
			}
		}
		return (!GFunction.CheckClamp(ValueAy[21], 1, 10) || (ValueAy[26] == INVALID_EVENT_VALUE || ValueAy[27] == INVALID_EVENT_VALUE) || this.DoOperator(ValueAy[21], (int)MonoSingleton<SceneSys>.Inst.GetSceneFlag((byte)ValueAy[26]).Status, ValueAy[27]));
	}

	/// <summary>
	/// Compares one stat of warrior 0 per set slot against the threshold stored in that same slot,
	/// using the operator in slot 2. Slot 6 is player level, 7 experience, 8 and 9 always 0, and
	/// 10–14 the warrior type's base STR, INT, POL, LED and SEP. The first unset slot ends the
	/// loop. Example: slot 6 = 30 with operator 1 passes at player level 30 or above.
	/// </summary>
	private bool Condition_135(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[2], 1, 7))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[6] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		// When slot 2 is 7, a failing comparison does not return early, and the method ends with
		// false.
		bool flag = ValueAy[2] == 7;
		for (int i = 6; i <= 14; i++)
		{
			if (ValueAy[i] == INVALID_EVENT_VALUE)
			{
				break;
			}
			sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(0);
			sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorData((byte)warrior.ID);
			uint value = 0u;
			int num = i;
			switch (num)
			{
			case 6:
				value = Singleton<GPlayerData>.Inst.Level.Lv;
				break;
			case 7:
				value = Singleton<GPlayerData>.Inst.Level.Exp;
				break;
			case 8:
				value = 0u;
				break;
			case 9:
				value = 0u;
				break;
			case 10:
				value = warriorData.BaseProp.STR;
				break;
			case 11:
				value = warriorData.BaseProp.INT;
				break;
			case 12:
				value = warriorData.BaseProp.POL;
				break;
			case 13:
				value = warriorData.BaseProp.LED;
				break;
			case 14:
				value = warriorData.BaseProp.SEP;
				break;
			}
			bool flag2 = this.DoOperator(ValueAy[2], value, ValueAy[i]);
			if (flag2)
			{
				if (flag)
				{
					return true;
				}
			}
			else if (!flag)
			{
				return false;
			}
		}
		return !flag;
	}

	/// <summary>
	/// Dungeon time: mode 1 passes once ElapsedTime exceeds the slot 2 seconds, and mode 2 while it
	/// is below. Both comparisons are strict, so at exactly 60 seconds with slot 2 = 60 both modes
	/// fail.
	/// </summary>
	private bool Condition_141(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (!GFunction.CheckClamp(ValueAy[1], 1, 2))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[2], 0, 65535))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] == 1)
		{
			return MonoSingleton<DungeonSys>.Inst.ElapsedTime.TotalSeconds > (double)ValueAy[2];
		}
		return MonoSingleton<DungeonSys>.Inst.ElapsedTime.TotalSeconds < (double)ValueAy[2];
	}

	private bool Condition_159(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		return true;
	}

	/// <summary>
	/// Sets Ctxt_RunEnd and fails on every call, as do 161 and 169.
	/// </summary>
	private bool Condition_160(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		contex.State = eEventContextState.Ctxt_RunEnd;
		return false;
	}

	private bool Condition_161(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		contex.State = eEventContextState.Ctxt_RunEnd;
		return false;
	}

	/// <summary>
	/// Two optional comparisons, each skipped when any of its three slots is unset. The first
	/// compares the item values of the IDs in slots 2 and 4 using operator slot 3. The second
	/// compares the dynamic flag statuses of the IDs in slots 7 and 9 using operator slot 8. Like
	/// 120, a bad or gating slot 1 returns true while setting Ctxt_Error or Ctxt_RunEnd.
	/// </summary>
	private bool Condition_166(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return true;
		}
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return true;
		}
		if (ValueAy[2] != INVALID_EVENT_VALUE && ValueAy[3] != INVALID_EVENT_VALUE && ValueAy[4] != INVALID_EVENT_VALUE && !this.DoOperator(ValueAy[3], GFunction.GetItemValueByID((ushort)ValueAy[2]), GFunction.GetItemValueByID((ushort)ValueAy[4])))
		{
			return false;
		}
		return ValueAy[7] == INVALID_EVENT_VALUE || ValueAy[8] == INVALID_EVENT_VALUE || ValueAy[9] == INVALID_EVENT_VALUE || this.DoOperator(ValueAy[8], (int)Singleton<GPlayerData>.Inst.GetDynamicFlag((ushort)ValueAy[7]).Status, (int)Singleton<GPlayerData>.Inst.GetDynamicFlag((ushort)ValueAy[9]).Status);
	}

	/// <summary>
	/// Formation check on the current team. A set slot 1 is a group ID passed to
	/// CheckOnlyGroupInTeam and takes priority over slot 2, a warrior ID passed to
	/// CheckWarIDInTeam. Neither slot set is an error.
	/// </summary>
	private bool Condition_167(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] != INVALID_EVENT_VALUE)
		{
			return Singleton<FormationSys>.Inst.CheckOnlyGroupInTeam((ushort)ValueAy[1], (int)Singleton<GPlayerData>.Inst.GetNowTeam());
		}
		if (ValueAy[2] != INVALID_EVENT_VALUE)
		{
			return Singleton<FormationSys>.Inst.CheckWarIDInTeam((ushort)ValueAy[2], (int)Singleton<GPlayerData>.Inst.GetNowTeam());
		}
		contex.State = eEventContextState.Ctxt_Error;
		return false;
	}

	/// <summary>
	/// Passes when CheckFunctionLock reports false for the function ID in slot 2.
	/// </summary>
	private bool Condition_168(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (ValueAy[1] != 1)
		{
			contex.State = eEventContextState.Ctxt_RunEnd;
			return false;
		}
		return !GFunction.CheckFunctionLock(ValueAy[2], true);
	}

	private bool Condition_169(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		contex.State = eEventContextState.Ctxt_RunEnd;
		return false;
	}

	/// <summary>
	/// Battle result: requires an active battle. Mode 1 passes on Win and mode 2 on Lose, so any
	/// other result fails both.
	/// </summary>
	private bool Condition_402(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (!MonoSingleton<BattleSys>.Inst.IsInBattle)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] == INVALID_EVENT_VALUE || !GFunction.CheckClamp(ValueAy[1], 1, 2))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] == 1)
		{
			return MonoSingleton<BattleSys>.Inst.Result == EBattleResult.Win;
		}
		return MonoSingleton<BattleSys>.Inst.Result == EBattleResult.Lose;
	}

	/// <summary>
	/// HP check in battle. Slot 1 selects the target: 1 is team side 0, 2 side 1, 3 the player's
	/// own unit. For sides, slot 2 = 1 tests units matching the IDs in slots 6–10, and 2 tests the
	/// whole team. Slot 3 is the operator, slot 4 picks absolute HP (1) or percent (2), and slot 5
	/// is the value. The result starts false, so when no unit is compared the check fails.
	/// </summary>
	private bool Condition_405(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		bool result = false;
		if (!MonoSingleton<BattleSys>.Inst.IsInBattle)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[1], 1, 3))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[1] != 3 && !GFunction.CheckClamp(ValueAy[2], 1, 2))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[3], 1, 6))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[4], 1, 2))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		BattleManData battleManData = null;
		if (ValueAy[1] == 3)
		{
			battleManData = MonoSingleton<BattleSys>.Inst.GetPlayerManData();
			if (battleManData == null)
			{
				contex.State = eEventContextState.Ctxt_Error;
				return false;
			}
			if (!battleManData.IsAvailable)
			{
				return false;
			}
			if (ValueAy[4] == 1)
			{
				result = this.DoOperator(ValueAy[3], battleManData.NowHp, ValueAy[5]);
			}
			else
			{
				// Percent mode compares NowHp*100 with FullHp*percent, so no division is needed.
				// Example: FullHp 2000 with slot 5 = 25 gives 50000, NowHp 400 gives 40000, so
				// operator 5 (<) passes.
				int value = (int)((long)battleManData.FullHp * (long)ValueAy[5]);
				result = this.DoOperator(ValueAy[3], battleManData.NowHp * 100u, value);
			}
			if (!result)
			{
				return false;
			}
		}
		else
		{
			byte teamSide = 0;
			if (ValueAy[1] == 1)
			{
				teamSide = 0;
			}
			else
			{
				teamSide = 1;
			}
			if (ValueAy[2] == 1)
			{
				if (ValueAy[6] == INVALID_EVENT_VALUE)
				{
					contex.State = eEventContextState.Ctxt_Error;
					return false;
				}
				List<int> list = null;
				for (int i = 6; i <= 10; i++)
				{
					if (ValueAy[i] == INVALID_EVENT_VALUE)
					{
						break;
					}
					list = MonoSingleton<BattleSys>.Inst.GetBattleManIndex(teamSide, ValueAy[i]);
					if (list.Count == 0)
					{
						// An ID with no matching unit on that side is skipped without affecting
						// the result.
						continue;
					}
					int num = 0;
					while (num < list.Count)
					{
						battleManData = MonoSingleton<BattleSys>.Inst.GetBattleManData(teamSide, list[num]);
						// A listed unit that is unavailable fails the check, while the whole-team
						// branch below skips unavailable units.
						if (!battleManData.IsAvailable)
						{
							return false;
						}
						if (ValueAy[4] == 1)
						{
							result = this.DoOperator(ValueAy[3], battleManData.NowHp, ValueAy[5]);
						}
						else
						{
							int value2 = (int)((long)battleManData.FullHp * (long)ValueAy[5]);
							result = this.DoOperator(ValueAy[3], battleManData.NowHp * 100u, value2);
						}
						if (!result)
						{
							return false;
						}
						num++;
					}
				}
			}
			else
			{
				BattleManData[] oneTeamManDataAy = MonoSingleton<BattleSys>.Inst.GetOneTeamManDataAy(teamSide);
				for (int j = 0; j < oneTeamManDataAy.Length; j++)
				{
					if (oneTeamManDataAy[j].IsAvailable)
					{
						if (ValueAy[4] == 1)
						{
							result = this.DoOperator(ValueAy[3], oneTeamManDataAy[j].NowHp, ValueAy[5]);
						}
						else
						{
							int value3 = (int)((long)oneTeamManDataAy[j].FullHp * (long)ValueAy[5]);
							result = this.DoOperator(ValueAy[3], oneTeamManDataAy[j].NowHp * 100u, value3);
						}
						if (!result)
						{
							return false;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Battle display status: slot 1 maps 1 to Start, 2 Running, 3 End, 4 Loading.
	/// </summary>
	private bool Condition_407(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (!MonoSingleton<BattleSys>.Inst.IsInBattle)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[1], 1, 4))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		switch (ValueAy[1])
		{
		case 1:
			return MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.Start;
		case 2:
			return MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.Running;
		case 3:
			return MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.End;
		case 4:
			return MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.Loading;
		}
		return false;
	}

	/// <summary>
	/// Round check: a set slot 2 is compared with Round using the operator in slot 1. Otherwise
	/// slot 3 is a period, and the check passes on rounds divisible by it; for example, slot 3 = 3
	/// passes on rounds 3, 6 and 9. Slot 1 must still be 1–6 even when only the period is used.
	/// </summary>
	private bool Condition_408(GameObject TriggerObj, EventContext contex, ref int[] ValueAy)
	{
		if (!MonoSingleton<BattleSys>.Inst.IsInBattle)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (!GFunction.CheckClamp(ValueAy[1], 1, 6))
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		if (ValueAy[2] != INVALID_EVENT_VALUE)
		{
			return this.DoOperator(ValueAy[1], (int)MonoSingleton<BattleActShow>.Inst.Round, ValueAy[2]);
		}
		if (ValueAy[3] == INVALID_EVENT_VALUE)
		{
			contex.State = eEventContextState.Ctxt_Error;
			return false;
		}
		return (int)MonoSingleton<BattleActShow>.Inst.Round % ValueAy[3] == 0;
	}

	/// <summary>
	/// Evaluates the conditions indexed ConditionStart through ConditionEnd inclusive as a logical
	/// AND, stopping at the first false. Slot 0 of each condition's value array selects the
	/// handler. IDs below 0 or beyond the table set Ctxt_Error, and an unregistered ID sets
	/// Ctxt_RunEnd. When ConditionStart exceeds ConditionEnd the loop is empty and the result is
	/// true. A handler may set Ctxt_RunEnd or Ctxt_Error and still return true (103, 120, 166), and
	/// the loop then moves on.
	/// </summary>
	public bool CheckCondition(GameObject TriggerObj, ref sEvent evt, ref sEventOperation Operation, EventContext context)
	{
		// Either bound holding the 255 sentinel sets Ctxt_Error before any handler runs.
		if (Operation.ConditionStart == INVALID_INDEX || Operation.ConditionEnd == INVALID_INDEX)
		{
			context.State = eEventContextState.Ctxt_Error;
			return false;
		}
		for (int i = (int)Operation.ConditionStart; i <= (int)Operation.ConditionEnd; i++)
		{
			int num = evt.ConditionAy[i].ValueAy[0];
			if (num < 0)
			{
				context.State = eEventContextState.Ctxt_Error;
				return false;
			}
			if (num >= this.ConditionAy.Length)
			{
				context.State = eEventContextState.Ctxt_Error;
				return false;
			}
			if (this.ConditionAy[num] == null)
			{
				context.State = eEventContextState.Ctxt_RunEnd;
				return false;
			}
			// The value array is passed by reference, so a handler that reassigned ValueAy would
			// replace the array stored in the event's condition entry.
			if (!this.ConditionAy[num](TriggerObj, context, ref evt.ConditionAy[i].ValueAy))
			{
				return false;
			}
		}
		return true;
	}
}
