/*
 * Keeps the client-side state for viewing, upgrading and swapping one warrior's class skills, and
 * handles the matching server messages. SetSelect must run first: it loads the warrior and builds
 * mSkillList, with equipped skills first and then the other class skills that are eligible.
 * SetSelectSkill then picks an entry from that list and builds the swap candidates. Most lookups
 * depend on those two lists. Skill levels come from the server in Protocol_RecSkillLv and are
 * stored by Sort slot in mLvAy. The show-effect lists hold pending level-up effects that the UI
 * reads back once and removes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

public class ChangeSkillSys : Singleton<ChangeSkillSys>
{
  /// <summary>
  /// Set once a level reply arrives for a request sent from here, so later Protocol_SendSkillLv
  /// calls send nothing until Clear runs.
  /// </summary>
  private bool mIsGetLv;
  private bool mIsSendGetLv;
  private bool mCanChange;
  private byte mSelectManIdx;
  private byte mSelectSkillIdx;
  /// <summary>
  /// Skill levels indexed by each skill's Sort value, not by list position; server entries with an
  /// index outside 0..25 are dropped.
  /// </summary>
  private byte[] mLvAy = new byte[26];
  public byte mSendUpManIdx;
  private sSaveMan mMan = new sSaveMan();
  private sWarriorType mWarrior = new sWarriorType();
  private sSkillType mSkill = new sSkillType();
  private List<sClassSkill> mSkillList = new List<sClassSkill>();
  private List<sClassSkill> mSkillChangeList = new List<sClassSkill>();
  private List<ushort> mShowEffectSkillIdList = new List<ushort>();
  private List<ChangeSkillSys.sShowEffectManTemp> mShowEffectManTempList = new List<ChangeSkillSys.sShowEffectManTemp>();

  /// <summary>
  /// Resets selection, levels and lists so the next open starts from nothing;
  /// mShowEffectManTempList is not reset here.
  /// </summary>
  public void Clear()
  {
    this.mIsGetLv = false;
    this.mIsSendGetLv = false;
    this.mCanChange = false;
    this.mSelectManIdx = (byte) 0;
    this.mSelectSkillIdx = (byte) 0;
    this.mLvAy = new byte[26];
    this.mMan = new sSaveMan();
    this.mWarrior = new sWarriorType();
    this.mSkill = new sSkillType();
    this.mSkillList = new List<sClassSkill>();
    this.mSkillChangeList = new List<sClassSkill>();
    this.mShowEffectSkillIdList = new List<ushort>();
  }

  /// <summary>
  /// True only when the selected skill is one the warrior has equipped and at least one swap
  /// candidate was found by SetSelectSkill.
  /// </summary>
  public bool CanChange
  {
    get
    {
      if (this.IsEquipSkill(this.mSkill.ID))
        return this.mSkillChangeList.Count > 0;
      return false;
    }
  }

  public sSkillType Skill
  {
    get
    {
      return this.mSkill;
    }
  }

  /// <summary>
  /// Reads the level stored under the selected skill's Sort slot, so SetSelect and SetSelectSkill
  /// must have filled mSkillList and mSelectSkillIdx first.
  /// </summary>
  public byte Lv
  {
    get
    {
      return this.mLvAy[(int) this.mSkillList[(int) this.mSelectSkillIdx].Sort];
    }
  }

  public byte SelectSkillIdx
  {
    get
    {
      return this.mSelectSkillIdx;
    }
  }

  /// <summary>
  /// Looks up the skill by number; a skill not in mSkillList counts as not maxed.
  /// </summary>
  public bool CheckSkillLvMax(ushort id, ushort lv)
  {
    for (int index = 0; index < this.mSkillList.Count; ++index)
    {
      if ((int) this.mSkillList[index].SkillNo == (int) id)
        return (int) lv >= (int) this.mSkillList[index].SkillMaxLv;
    }
    return false;
  }

  /// <summary>
  /// Compares the current warrior's level with the skill's LockLv; with no warrior loaded the level
  /// is 0, and an unknown skill returns false.
  /// </summary>
  public bool CheckCanUseSkill(ushort id)
  {
    ushort manLv = this.GetManLv();
    for (int index = 0; index < this.mSkillList.Count; ++index)
    {
      if ((int) this.mSkillList[index].SkillNo == (int) id)
        return (int) manLv >= (int) this.mSkillList[index].LockLv;
    }
    return false;
  }

  /// <summary>
  /// Falls back to 1 when the skill is not in the current list.
  /// </summary>
  public ushort GetLockLv(ushort id)
  {
    for (int index = 0; index < this.mSkillList.Count; ++index)
    {
      if ((int) this.mSkillList[index].SkillNo == (int) id)
        return this.mSkillList[index].LockLv;
    }
    return (ushort) 1;
  }

  /// <summary>
  /// Costs are stored per level starting at level 1, so lv 3 reads SpendAy[2], and lv 0 and lv 1
  /// both read SpendAy[0]; an unknown skill or a level past the table returns 0.
  /// </summary>
  public ushort GetSkillSpend(ushort id, ushort lv)
  {
    int index1 = 0;
    for (int index2 = 0; index2 < this.mSkillList.Count; ++index2)
    {
      if ((int) this.mSkillList[index2].SkillNo == (int) id)
      {
        index1 = Mathf.Max((int) lv - 1, 0);
        if (!GUtil.CheckIndex<ushort>(this.mSkillList[index2].SpendAy, index1))
          return 0;
        return this.mSkillList[index2].SpendAy[index1];
      }
    }
    return 0;
  }

  public ushort GetSkillLvMax(ushort id)
  {
    for (int index = 0; index < this.mSkillList.Count; ++index)
    {
      if ((int) this.mSkillList[index].SkillNo == (int) id)
        return this.mSkillList[index].LockLv;
    }
    return 0;
  }

  /// <summary>
  /// Returns the localized max-level text once the stored level reaches SkillMaxLv, otherwise the
  /// level as a number, e.g. 4 of 10 gives "4".
  /// </summary>
  public string GetLvString()
  {
    if ((int) this.mLvAy[(int) this.mSkillList[(int) this.mSelectSkillIdx].Sort] >= (int) this.mSkillList[(int) this.mSelectSkillIdx].SkillMaxLv)
      return GText.Get(21453U);
    return ((int) this.mLvAy[(int) this.mSkillList[(int) this.mSelectSkillIdx].Sort]).ToString();
  }

  /// <summary>
  /// Skill number 0 and an empty warrior (ID 0) never count as equipped.
  /// </summary>
  public bool IsEquipSkill(ushort skillno)
  {
    if ((int) skillno == 0 || (int) this.mMan.ID == 0)
      return false;
    for (int index = 0; index < this.mMan.SkillAy.Length; ++index)
    {
      if ((int) skillno == (int) this.mMan.SkillAy[index].Id)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Gives the equip slot of the selected skill, or -1 when it is not equipped.
  /// </summary>
  public int GetSelectInEquipIdx()
  {
    for (int index = 0; index < this.mMan.SkillAy.Length; ++index)
    {
      if ((int) this.mSkill.ID == (int) this.mMan.SkillAy[index].Id)
        return index;
    }
    return -1;
  }

  /// <summary>
  /// mMan and mWarrior are replaced even when the job has no class skill list and false is
  /// returned, so the old mSkillList stays paired with the new warrior.
  /// </summary>
  public bool SetSelect(byte idx)
  {
    this.mMan = Singleton<GPlayerData>.Inst.GetWarrior(idx);
    this.mWarrior = Singleton<GData>.Inst.GetWarriorData(this.mMan.ID);
    List<sClassSkill> classSkill = Singleton<GData>.Inst.GetClassSkill(this.mWarrior.Job);
    if (classSkill == null)
      return false;
    this.mSkillList.Clear();
    // First pass adds class skills in the warrior's equip-slot order, so equipped skills take the
    // first list positions.
    for (int index1 = 0; index1 < this.mMan.SkillAy.Length; ++index1)
    {
      for (int index2 = 0; index2 < classSkill.Count; ++index2)
      {
        if ((int) this.mMan.SkillAy[index1].Id == (int) classSkill[index2].SkillNo)
          this.mSkillList.Add(classSkill[index2]);
      }
    }
    // Second pass adds the remaining class skills, matched by Idx so none is added twice; the
    // first five class entries are always added and later ones only once the warrior reaches their
    // LockLv.
    for (int index1 = 0; index1 < classSkill.Count; ++index1)
    {
      bool flag = false;
      for (int index2 = 0; index2 < this.mSkillList.Count; ++index2)
      {
        if ((int) this.mSkillList[index2].Idx == (int) classSkill[index1].Idx)
        {
          flag = true;
          break;
        }
      }
      if (!flag && (index1 < 5 || (int) this.mMan.Level.Lv >= (int) classSkill[index1].LockLv))
        this.mSkillList.Add(classSkill[index1]);
    }
    this.mSelectManIdx = idx;
    return true;
  }

  /// <summary>
  /// skillidx indexes mSkillList, so SetSelect must have run for the current warrior.
  /// </summary>
  public void SetSelectSkill(byte skillidx, bool resetui = false)
  {
    this.mSelectSkillIdx = skillidx;
    this.mSkill = Singleton<GData>.Inst.GetSkillData(this.mSkillList[(int) this.mSelectSkillIdx].SkillNo);
    this.mSkillChangeList.Clear();
    int lv = (int) this.mMan.Level.Lv;
    sClassSkill mSkill = this.mSkillList[(int) this.mSelectSkillIdx];
    // Candidates share the selected skill's SkillKind, sit in a different Sort slot, are unlocked
    // and are not equipped; if the selected skill itself is still locked the list stays empty.
    for (int index = 0; index < this.mSkillList.Count; ++index)
    {
      if (lv >= (int) mSkill.LockLv && (int) mSkill.SkillKind == (int) this.mSkillList[index].SkillKind && ((int) mSkill.Sort != (int) this.mSkillList[index].Sort && lv >= (int) this.mSkillList[index].LockLv) && !this.IsEquipSkill(this.mSkillList[index].SkillNo))
        this.mSkillChangeList.Add(this.mSkillList[index]);
    }
    // The UI is refreshed only on request and only if the change-skill window is active.
    if (!resetui)
      return;
    UI131_ChangeSkill component = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.ChangeSkill) as UI131_ChangeSkill;
    if (component == null || !component.isActiveAndEnabled)
      return;
    component.ResetUI(!resetui);
  }

  public ushort GetManLv()
  {
    if ((int) this.mMan.ID == 0)
      return 0;
    return (ushort) this.mMan.Level.Lv;
  }

  public int GetSkillCount()
  {
    if (this.mSkillList == null)
      return 0;
    return this.mSkillList.Count;
  }

  public int GetChangeSkillCount()
  {
    if (this.mSkillChangeList == null)
      return 0;
    return this.mSkillChangeList.Count;
  }

  public sClassSkill GetClassSkill(int idx)
  {
    if (this.mSkillList == null || !GUtil.CheckIndex<sClassSkill>(this.mSkillList, idx))
      return new sClassSkill();
    return this.mSkillList[idx];
  }

  public sClassSkill GetClassChangeSkill(int idx)
  {
    if (this.mSkillChangeList == null || !GUtil.CheckIndex<sClassSkill>(this.mSkillChangeList, idx))
      return new sClassSkill();
    return this.mSkillChangeList[idx];
  }

  /// <summary>
  /// Unknown slots and a stored level of 0 both read as level 1.
  /// </summary>
  public byte GetClassSkillLv(int idx)
  {
    if (!GUtil.CheckIndex<byte>(this.mLvAy, idx))
      return (byte) 1;
    return (byte) Mathf.Max(1, (int) this.mLvAy[idx]);
  }

  /// <summary>
  /// Here no is a Sort value, the same kind of index the server uses for skill slots.
  /// </summary>
  private bool CheckHaveChangeSkill(int no)
  {
    for (int index = 0; index < this.mSkillList.Count; ++index)
    {
      if ((int) this.mSkillList[index].Sort == no)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Sends a level-up only if skillidx matches the Sort of the selected skill, and only after the
  /// skill-point check against the cost of the current level.
  /// </summary>
  public void Protocol_SendSkillUp(int skillidx)
  {
    if (!GUtil.CheckIndex<sClassSkill>(this.mSkillList, (int) this.mSelectSkillIdx))
      return;
    sClassSkill mSkill = this.mSkillList[(int) this.mSelectSkillIdx];
    if ((int) mSkill.Sort != skillidx)
      return;
    // Cost lookup uses Lv - 1, with a stored level of 0 clamped to the first cost.
    if ((int) Singleton<GPlayerData>.Inst.SkillPoint < (int) mSkill.SpendAy[Mathf.Max((int) this.Lv - 1, 0)])
    {
      GFunction.NotEnoughHint(ItemSys.eItemValueKind.SkillBook_26);
      return;
    }
    sManTemp man = Singleton<GPlayerData>.Inst.GetManTemp((byte) 0);
    // Records the pending effect before sending so the UI can show it when the reply arrives;
    // AddShowEffect ignores repeats of the same skill or man index.
    this.AddShowEffect(mSkill.SkillNo, (byte) 0, man);
    this.mSendUpManIdx = (byte) 0;
    // Packet body is the Sort slot as a byte, then the word value 1.
    TPacket.PushByte((byte) skillidx);
    TPacket.PushWord((short) 1);
    GSocket.SendMsg((ushort) 4, (ushort) 23, true, (GSocket.DisconnectFunc) null);
  }

  /// <summary>
  /// Reply code 1 refreshes whichever of the two skill views is open; any other code goes to the
  /// error text.
  /// </summary>
  public void Protocol_RecSkillUp(ref ByteArray buf)
  {
    byte kind = TPacket.GetBufToByte(ref buf);
    switch (kind)
    {
      case 1:
        UI131_ChangeSkill component1 = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.ChangeSkill) as UI131_ChangeSkill;
        if (component1 != null && component1.isActiveAndEnabled)
          component1.ResetUI(false);
        // The role info page, while shown, ends its skill-up wait as well.
        UI015_RoleInfo component2 = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.WarriorInfoUI) as UI015_RoleInfo;
        if (component2 == null || !component2.isActiveAndEnabled)
          break;
        component2.SendSkillUpSucess();
        break;
      default:
        this.ShowSkillUpErrorMsg(kind);
        break;
    }
  }

  /// <summary>
  /// Code 14 has its own localized text; other codes are shown with their number.
  /// </summary>
  private void ShowSkillUpErrorMsg(byte kind)
  {
    switch (kind)
    {
      case 14:
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.ThirdUp, GText.Get(21458U));
        break;
      default:
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.ThirdUp, string.Format("Skill Up Error : {0}", (object) kind));
        break;
    }
  }

  /// <summary>
  /// Checks locally before sending: oldidx must be a valid equip slot of a loaded warrior, and
  /// newidx must be a Sort slot present in mSkillList; failures show the same messages as server
  /// codes 2 and 4.
  /// </summary>
  public void Protocol_SendSkillChange(int oldidx, int newidx)
  {
    if ((int) this.mMan.ID == 0 || !GUtil.CheckIndex<sId2nLv>(this.mMan.SkillAy, oldidx))
    {
      this.ShowSkillChangeErrorMsg((byte) 2);
    }
    else
    {
      if (!this.CheckHaveChangeSkill(newidx))
      {
        this.ShowSkillChangeErrorMsg((byte) 4);
      }
      else
      {
        TPacket.PushByte((byte) oldidx);
        TPacket.PushByte((byte) newidx);
        GSocket.SendMsg((ushort) 4, (ushort) 24, true, (GSocket.DisconnectFunc) null);
      }
    }
  }

  public void Protocol_RecSkillChange(ref ByteArray buf)
  {
    byte kind = TPacket.GetBufToByte(ref buf);
    switch (kind)
    {
      // After a successful swap the equipped set has changed, so both lists are rebuilt from the
      // stored indices, with SetSelect first because SetSelectSkill reads mSkillList. This happens
      // only while the window is open.
      case 1:
        UI131_ChangeSkill component = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.ChangeSkill) as UI131_ChangeSkill;
        if (component != null && component.isActiveAndEnabled)
        {
          this.SetSelect(this.mSelectManIdx);
          this.SetSelectSkill(this.mSelectSkillIdx, false);
          component.ResetUI(false);
          break;
        }
        break;
      default:
        this.ShowSkillChangeErrorMsg(kind);
        break;
    }
  }

  private void ShowSkillChangeErrorMsg(byte kind)
  {
    switch (kind)
    {
      case 2:
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.ThirdUp, "武將技能索引錯誤");
        break;
      case 4:
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.ThirdUp, "職業技能索引錯誤");
        break;
      default:
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.ThirdUp, string.Format("Change Skill Error : {0}", (object) kind));
        break;
    }
  }

  public void Protocol_SendSkillLv()
  {
    if (this.mIsGetLv)
      return;
    this.mIsSendGetLv = true;
    GSocket.SendMsg((ushort) 4, (ushort) 25, true, (GSocket.DisconnectFunc) null);
  }

  /// <summary>
  /// Reply layout is a count byte followed by that many (slot, level) byte pairs, e.g. count 2 with
  /// pairs (0,3),(4,1) sets mLvAy[0]=3 and mLvAy[4]=1.
  /// </summary>
  public void Protocol_RecSkillLv(ref ByteArray buf)
  {
    byte bufToByte1 = TPacket.GetBufToByte(ref buf);
    byte index = (byte) 0;
    while ((int) index < (int) bufToByte1)
    {
      byte bufToByte2 = TPacket.GetBufToByte(ref buf);
      byte bufToByte3 = TPacket.GetBufToByte(ref buf);
      if (GUtil.CheckIndex<byte>(this.mLvAy, (int) bufToByte2))
        this.mLvAy[(int) bufToByte2] = bufToByte3;
      index = (byte) ((uint) index + 1U);
    }
    UI131_ChangeSkill component = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.ChangeSkill) as UI131_ChangeSkill;
    if (component != null && component.isActiveAndEnabled)
      component.ResetUI(false);
    // Levels pushed without a request still update mLvAy but do not mark the data as fetched.
    if (!this.mIsSendGetLv)
      return;
    this.mIsGetLv = true;
    this.mIsSendGetLv = false;
  }

  /// <summary>
  /// A new entry is added only when neither the skill ID nor the man index is already pending, so
  /// the two lists gain entries in matching pairs.
  /// </summary>
  public void AddShowEffect(ushort skillID, byte manIdx, sManTemp manTemp)
  {
    for (int index = 0; index < this.mShowEffectSkillIdList.Count; ++index)
    {
      if ((int) this.mShowEffectSkillIdList[index] == (int) skillID)
        return;
    }
    for (int index = 0; index < this.mShowEffectManTempList.Count; ++index)
    {
      if ((int) this.mShowEffectManTempList[index].manIdx == (int) manIdx)
        return;
    }
    this.mShowEffectManTempList.Add(new ChangeSkillSys.sShowEffectManTemp() { manIdx = manIdx, manTemp = manTemp });
    this.mShowEffectSkillIdList.Add(skillID);
  }

  /// <summary>
  /// Consumes the pending flag: the first call for a skill returns true and removes it, and later
  /// calls return false.
  /// </summary>
  public bool GetShowEffct(ushort skillID)
  {
    bool flag = false;
    for (int index = 0; index < this.mShowEffectSkillIdList.Count; ++index)
    {
      if ((int) this.mShowEffectSkillIdList[index] == (int) skillID)
      {
        this.mShowEffectSkillIdList.RemoveAt(index);
        return true;
      }
    }
    return flag;
  }

  /// <summary>
  /// Removes and returns the stored snapshot for the man index, or a new default sManTemp when none
  /// is pending; this is separate from removing the skill ID in GetShowEffct.
  /// </summary>
  public sManTemp GetShowEffManTemp(byte manIdx)
  {
    sManTemp sManTemp = new sManTemp();
    for (int index = 0; index < this.mShowEffectManTempList.Count; ++index)
    {
      if ((int) this.mShowEffectManTempList[index].manIdx == (int) manIdx)
      {
        sManTemp = this.mShowEffectManTempList[index].manTemp;
        this.mShowEffectManTempList.RemoveAt(index);
        break;
      }
    }
    return sManTemp;
  }

  public struct sShowEffectManTemp
  {
    public byte manIdx;
    public sManTemp manTemp;
  }
}
