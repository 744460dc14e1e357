/*
 * Works out which of a warrior's bonds ("ties") are currently met and stores the answer as bits in
 * a byte. It also turns those bits and the bond table into display flags, condition text, bonus
 * text and skill overrides. CheckTies walks the warrior's Ties list in table order and sets or
 * clears one bit per entry, using the entry's position i as the bit index. TiesShowCheck and
 * GetBaseSkill read the same positions back through GUtil.GetFlag with index i + 1. The conditions
 * are checked against the current team's formation, the given equipment slots, the warrior's
 * skills and the warrior's officer rank.
 */
using UnityEngine;

public class TiesSys : Singleton<TiesSys> {
    public const int MAX_TIES_WAR = 4;
    public const int MAX_TIES_ITEM = 5;

    /// <summary>
    /// kind 0 re-evaluates every bond, and any other kind only evaluates bonds whose table Kind
    /// equals it. Because isAct stays false for the others, their bits are cleared. posAy with a
    /// null batMan means no formation was passed, and equipAy slots holding 65535 are empty.
    /// </summary>
    public void CheckTies(ref byte ties, byte manIdx, byte kind, ushort[] equipAy, sBattlePosAy posAy)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        // An empty warrior slot (ID 0) leaves ties untouched.
        if (man.ID == 0)
            return;
        bool isPos = false;
        bool isCheck = true;
        // Only these request kinds need to know whether the warrior stands in the formation; for
        // the rest isPos stays false.
        if(kind == 0 || kind == 1 || kind == 3 || kind == 4 || kind == 6)
        {
            // Falls back to the formation of the team currently in use.
            if (posAy.batMan == null)
                posAy = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
            if(posAy.batMan != null)
            {
                for(int i = 0; i < posAy.batMan.Length; i++)
                {
                    if(posAy.batMan[i].WIdx == manIdx)
                    {
                        isPos = true;
                        break;
                    }
                }
            }
            else
                return;
        }
        sWarriorType warData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        for (int i = 0; i < warData.Ties.Length; i++)
        {
            isCheck = true;
            bool isAct = false;
            sTiesType tiesData = Singleton<GData>.Inst.GetTiesData(warData.Ties[i]);
            // A warrior outside the formation skips the team-based bond kinds 1, 3 and 4, so those
            // bits end up cleared.
            if(!isPos)
            {
                if (tiesData.Kind == 1 || tiesData.Kind == 3 || tiesData.Kind == 4)
                    isCheck = false;
            }
            if (isCheck)
            {
                if(kind == 0 || kind == tiesData.Kind)
                {
                    switch (tiesData.Kind)
                    {
                        case 1:
                            if (posAy.batMan == null)
                                posAy = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
                            // Every nonzero condition must pass CheckGroupInTeam and the first
                            // failure stops the loop. If all entries are zero, isAct stays false.
                            for (int j = 0; j < tiesData.ConditionAy.Length; j++)
                            { 
                                if (tiesData.ConditionAy[j] == 0)
                                    continue;
                                isAct = Singleton<FormationSys>.Inst.CheckGroupInTeam(tiesData.ConditionAy[j], Singleton<GPlayerData>.Inst.GetNowTeam(), posAy);
                                if (!isAct)
                                    break;
                            }
                            break;
                        case 2:
                            // Each nonzero required item ID must match at least one equipped bag
                            // item. For example, ConditionAy {301, 0, 0} is met when any non-empty
                            // slot holds an item with ID 301.
                            for (int j = 0; j < tiesData.ConditionAy.Length; j++)
                            {
                                if (tiesData.ConditionAy[j] == 0)
                                    continue;
                                for (int wIdx = 0; wIdx < equipAy.Length; wIdx++)
                                {
                                    if (equipAy[wIdx] == 65535)
                                        continue;
                                    sSaveItem item = Singleton<GPlayerData>.Inst.GetBagItem(equipAy[wIdx]);
                                    if (item.ID == 0)
                                        continue;
                                    // isAct is overwritten for every slot, so only the break on a
                                    // match keeps a true result.
                                    isAct = (tiesData.ConditionAy[j] == item.ID);
                                    if (isAct)
                                        break;
                                }
                                if (!isAct)
                                    break;
                            }
                            break;
                        case 3:
                            // ConditionAy[0] is the nation and ConditionAy[1] the minimum head
                            // count. For example, {2, 3} needs three or more members of nation 2
                            // in the current team.
                            if(Singleton<FormationSys>.Inst.GetNationCount(Singleton<GPlayerData>.Inst.GetNowTeam(), (byte)tiesData.ConditionAy[0], posAy) >= tiesData.ConditionAy[1])
                                isAct = true;
                            break;
                        case 4:
                            // Same pattern as case 3, but counting members of arm type
                            // ConditionAy[0].
                            if (Singleton<FormationSys>.Inst.GetArmCount(Singleton<GPlayerData>.Inst.GetNowTeam(), (byte)tiesData.ConditionAy[0], posAy) >= tiesData.ConditionAy[1])
                                isAct = true;
                            break;
                        case 5:
                            for (int j = 0; j < tiesData.ConditionAy.Length; j++)
                            {
                                if (tiesData.ConditionAy[j] == 0)
                                    continue;
                                // There is no break on a match, so isAct stays true once it is
                                // set. It is cleared for each condition, so every listed skill
                                // has to be present.
                                isAct = false;
                                for (byte wIdx = 0; wIdx < man.SkillAy.Length; wIdx++)
                                {
                                    if (man.SkillAy[wIdx].Id == tiesData.ConditionAy[j])
                                        isAct = true;
                                }
                                if (!isAct)
                                    break;
                            }
                            break;
                        case 6:
                            // Needs the warrior in the formation. posAy.Use of -1 means no item is
                            // in use; any other value is a bag index whose item type must have
                            // SetOfEquip equal to ConditionAy[0].
                            if (isPos)
                            {
                                if (posAy.batMan == null)
                                    posAy = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
                                if (posAy.Use != -1)
                                {
                                    sSaveItem item = Singleton<GPlayerData>.Inst.GetBagItem((ushort)posAy.Use);
                                    sItemType itemData = Singleton<GData>.Inst.GetItemType(item.ID);
                                    if (tiesData.ConditionAy[0] == itemData.SetOfEquip)
                                        isAct = true;
                                }
                            }
                            break;
                        case 7:
                            // Met when the warrior's officer rank has an OfficeLevel of at least
                            // ConditionAy[0].
                            if (Singleton<GData>.Inst.GetRankData(man.Officer).OfficeLevel >= tiesData.ConditionAy[0])
                                isAct = true;
                            break;
                        case 8:
                            // This continue applies to the enclosing for loop, so it skips the
                            // flag update below and bit i keeps whatever value it had before.
                            if (tiesData.ConditionAy[0] == 0)
                                continue;
                            sItemType itemType1 = Singleton<GData>.Inst.GetItemType(tiesData.ConditionAy[0]);
                            // Met when any equipped item shares its WeaponKind with the item type
                            // named in ConditionAy[0].
                            for (int wIdx = 0; wIdx < equipAy.Length; wIdx++)
                            {
                                if (equipAy[wIdx] == 65535)
                                    continue;
                                sSaveItem item =  Singleton<GPlayerData>.Inst.GetBagItem(equipAy[wIdx]);
                                if (item.ID == 0)
                                    continue;
                                sItemType itemType2 = Singleton<GData>.Inst.GetItemType(item.ID);
                                isAct = (itemType1.WeaponKind == itemType2.WeaponKind);
                                if (isAct)
                                    break;
                            }
                            break;
                    }
                }
            }
            // Bit i always mirrors entry i of warData.Ties, so reordering that list changes which
            // bit means which bond.
            if (isAct)
                GFunction.Add_ByteFlag(ref ties, (byte)i);
            else
                GFunction.Del_ByteFlag(ref ties, (byte)i);
        }
    }

    /// <summary>
    /// Marks TiesFirstOpen[i] for bonds of the given kind whose flag (index i + 1) is set in
    /// temp.Ties and which are not yet marked. A warrior not in the current team (CheckWIdx false)
    /// gets temp back without any marking.
    /// </summary>
    public sManTemp TiesShowCheck(byte manIdx, sManTemp temp, byte kind)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        sWarriorType warData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        sManTemp msgTemp = new sManTemp(true);
        msgTemp = temp;
        if (!Singleton<FormationSys>.Inst.CheckWIdx(manIdx, Singleton<GPlayerData>.Inst.GetNowTeam()))
            return msgTemp;
        {
            sTiesType tiesData;
            for (int i = 0; i < warData.Ties.Length; i++)
            {
                tiesData = Singleton<GData>.Inst.GetTiesData(warData.Ties[i]);
                if(tiesData.Kind == kind)
                {
                    if (!msgTemp.TiesFirstOpen[i])
                    {
                        // Flags are read at i + 1 for list position i.
                        if (GUtil.GetFlag(msgTemp.Ties, (i + 1)))
                        {
                            msgTemp.TiesFirstOpen[i] = true;
                        }
                    }
                }
            }
        }
        return msgTemp;
    }

    /// <summary>
    /// Unlike the two-argument overload, this one only marks bonds whose flag changed from clear in
    /// oldTemp to set in newTemp. For example, old 0 and new 1 marks the bond, while old 1 and new
    /// 1, or old 1 and new 0, leave TiesFirstOpen as it is.
    /// </summary>
    public sManTemp TiesShowCheck(byte manIdx, sManTemp newTemp, sManTemp oldTemp, byte kind)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        sWarriorType warData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        sManTemp msgTemp = new sManTemp(true);
        msgTemp = newTemp;
        if (!Singleton<FormationSys>.Inst.CheckWIdx(manIdx, Singleton<GPlayerData>.Inst.GetNowTeam()))
            return msgTemp;
        {
            sTiesType tiesData;
            bool isAct1;
            bool isAct2;
            for (int i = 0; i < warData.Ties.Length; i++)
            {
                tiesData = Singleton<GData>.Inst.GetTiesData(warData.Ties[i]);
                if (tiesData.Kind == kind)
                {
                    if (!msgTemp.TiesFirstOpen[i])
                    {
                        isAct1 = GUtil.GetFlag(oldTemp.Ties, (i + 1));
                        isAct2 = GUtil.GetFlag(msgTemp.Ties, (i + 1));
                        // A flag that has just turned off also differs, but the inner test lets
                        // only the newly set case through.
                        if (isAct1 != isAct2)
                        {
                            if(isAct2)
                            {
                                msgTemp.TiesFirstOpen[i] = true;
                            }
                        }
                    }
                }
            }
        }
        return msgTemp;
    }

    /// <summary>
    /// Builds the condition line for one bond. In cases 1 and 2 each entry is colored by its own
    /// check (Game_Color_51 when met, Game_Color_91 when not); the other kinds use isOpen instead.
    /// Kinds outside 1 to 8 return an empty string.
    /// </summary>
    public string GetTiesInfoStr(ushort tiesID, ushort warriorID, ushort[] equipAy, bool isOpen)
    {
        string result = System.String.Empty;
        sTiesType tie = Singleton<GData>.Inst.GetTiesData(tiesID);
        sItemType item;
        bool isCheck = false;
        string str = System.String.Empty;
        switch (tie.Kind)
        {
            case 1:
                str = System.String.Empty;
                sWarriorType nowWar = Singleton<GData>.Inst.GetWarriorData(warriorID);
                // Lists the warriors named in ConditionAy, skipping ID 0 and anyone in warriorID's
                // own group, since that warrior needs no partner from its own group.
                for (int i = 0; i < tie.ConditionAy.Length; i++)
                {
                    sWarriorType war = Singleton<GData>.Inst.GetWarriorData((ushort)tie.ConditionAy[i]);
                    if (war.ID == 0)
                        continue;
                    if (war.Group == nowWar.Group)
                        continue;
                    isCheck = Singleton<WarriorSys>.Inst.CheckHaveWarriorGroup((ushort)tie.ConditionAy[i]);
                    if (isCheck)
                        str += GText.ColorText(GText.Get(war.Name), GColor.Game_Color_51);
                    else
                        str += GText.ColorText(GText.Get(war.Name), GColor.Game_Color_91);
                    // Looks ahead for the next entry that will also be printed and adds a
                    // separator only then. It sets i = j so the outer i++ lands on that entry. For
                    // example, with {A, B, C} where B shares the group, A is printed, j skips B, i
                    // becomes 1, and the outer loop continues at C.
                    for (int j = i; j < tie.ConditionAy.Length; j++)
                    {
                        if (j < tie.ConditionAy.Length - 1)
                        {
                            if (tie.ConditionAy[j + 1] != 0)
                            {
                                war = Singleton<GData>.Inst.GetWarriorData((ushort)tie.ConditionAy[j + 1]);
                                if (war.ID == 0)
                                    continue;
                                if (war.Group == nowWar.Group)
                                    continue;
                                str += "，";
                                i = j;
                                break;
                            }
                        }
                    }
                }
                result = System.String.Format(GText.Get(20228u), str);
                break;
            case 2:
                str = System.String.Empty;
                // The separator is added only when the next entry is nonzero, so trailing zero
                // entries leave no dangling comma.
                for (int i = 0; i < tie.ConditionAy.Length; i++)
                {
                    item = Singleton<GData>.Inst.GetItemType(tie.ConditionAy[i]);
                    isCheck = GFunction.CheckBagItem(tie.ConditionAy[i]);
                    if (isCheck)
                        str += GText.ColorText(GText.Get(item.Name), GColor.Game_Color_51);
                    else
                        str += GText.ColorText(GText.Get(item.Name), GColor.Game_Color_91);
                    if (i < tie.ConditionAy.Length - 1)
                    {
                        if (tie.ConditionAy[i + 1] != 0)
                            str += "，";
                    }
                }
                result = System.String.Format(GText.Get(20229u), str);
                break;
            case 3:
                // Shows the nation name from ConditionAy[0] and the required count from
                // ConditionAy[1].
                result = string.Format(GText.Get(20230u), GFunction.GetTwoNationStr((byte)tie.ConditionAy[0]), tie.ConditionAy[1]);
                break;
            case 4:
                result = string.Format(GText.Get(20231u), GFunction.GetArmsStr((byte)tie.ConditionAy[0]), tie.ConditionAy[1]);
                break;
            case 5:
                // Only ConditionAy[0] is shown, even though CheckTies requires every listed skill.
                sSkillType skill = Singleton<GData>.Inst.GetSkillData(tie.ConditionAy[0]);
                if (isOpen)
                    result = System.String.Format(GText.Get(20232u), GText.ColorText(GText.Get(skill.Name), GColor.Game_Color_51));
                else
                    result = System.String.Format(GText.Get(20232u), GText.ColorText(GText.Get(skill.Name), GColor.Game_Color_91));
                break;
            case 6:
                // The text is taken from formation data looked up by ConditionAy[0].
                sFormationType formation = Singleton<GData>.Inst.GetFormationData((byte)tie.ConditionAy[0]);
                if (isOpen)
                    result = System.String.Format(GText.Get(20233u), GText.ColorText(GText.Get(formation.NameStr), GColor.Game_Color_51));
                else
                    result = System.String.Format(GText.Get(20233u), GText.ColorText(GText.Get(formation.NameStr), GColor.Game_Color_91));
                break;
            case 7:
                result = string.Format(GText.Get(20234u), GFunction.GetRankLvStr((byte)tie.ConditionAy[0]));
                break;
            case 8:
                uint start = 0;
                item = Singleton<GData>.Inst.GetItemType((ushort)tie.ConditionAy[0]);
                // Bit 10 of the item's BitAy chooses the text block. For example, WeaponKind 3
                // with the bit clear reads text 75003, and with it set reads 77003.
                if(GUtil.GetFlag(item.BitAy, 10))
                    start = 77000;
                else
                    start = 75000;
                // An unknown item (ID 0) gives an empty string.
                if (item.ID != 0)
                {
                    if (isOpen)
                        result = GText.ColorText(GText.Get(start + item.WeaponKind), GColor.Game_Color_51);
                    else
                        result = GText.ColorText(GText.Get(start + item.WeaponKind), GColor.Game_Color_91);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// AddID1 from 1 to 55 is a stat bonus; any other AddID1 treats AddValue1 as a skill ID, with
    /// texts only for 102 and 103. IDs 29 and up are shown as a percentage of the value divided by
    /// 10 and floored, so an AddValue1 of 125 shows "12%".
    /// </summary>
    public string GetTiesAddInfoStr(ushort tiesID)
    {
        sTiesType tiesData = Singleton<GData>.Inst.GetTiesData(tiesID);
        string result = System.String.Empty;
        int Value = 0;
        if (tiesData.AddID1 > 0 && tiesData.AddID1 <= 55)
        {
            Value = tiesData.AddValue1;
            if (tiesData.AddID1 >= 29)
            {
                Value = (int)Mathf.FloorToInt(Value / 10f);
                result += string.Format(GText.Get(20262u), GFunction.ItemEffect(tiesData.AddID1), Value + "%");
            }
            else
            {
                result += string.Format(GText.Get(20262u), GFunction.ItemEffect(tiesData.AddID1), Value);
            }
            // The second bonus is only read when the first one is a stat bonus, and it is appended
            // after a space.
            if (tiesData.AddID2 > 0 && tiesData.AddID2 <= 55)
            {
                Value = tiesData.AddValue2;
                result += " ";
                if (tiesData.AddID2 >= 29)
                {
                    Value = (int)Mathf.FloorToInt(Value / 10f);
                    result += string.Format(GText.Get(20262u), GFunction.ItemEffect(tiesData.AddID2), Value + "%");
                }
                else
                {
                    result += string.Format(GText.Get(20262u), GFunction.ItemEffect(tiesData.AddID2), Value);
                }
            }
        }
        else
        {
            sSkillType skillData = Singleton<GData>.Inst.GetSkillData(tiesData.AddValue1);
            switch(tiesData.AddID1)
            {
                case 102:
                    result = string.Format(GText.Get(20437u), GText.Get(skillData.Name));
                    break;
                case 103:
                    result = string.Format(GText.Get(20438u), GText.Get(skillData.Name));
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the skill a warrior actually uses in slot 0 (kind 0, bond bonus 103) or slot 1 (kind
    /// 1, bond bonus 102). An active bond with that AddID1 replaces the saved skill with its
    /// AddValue1. Other kinds start from 0 with mainSkill 0.
    /// </summary>
    public ushort GetBaseSkill(byte kind, sSaveMan man, sManTemp manTemp)
    {
        byte mainSkill = 0;
        ushort result = 0;
        if (man.ID == 0)
            return 0;
        sWarriorType warData = Singleton<GData>.Inst.GetWarriorData(man.ID);
        switch(kind)
        {
            case 0:
                mainSkill = 103;
                result = man.SkillAy[0].Id;
                break;
            case 1:
                mainSkill = 102;
                result = man.SkillAy[1].Id;
                break;
        }
        sTiesType tiesData = new sTiesType();
        for (int i = 0; i < warData.Ties.Length; i++)
        {
            // Empty bond entries (ID 0) are skipped, but their position still counts for the flag
            // index.
            if (warData.Ties[i] == 0)
                continue;
            tiesData = Singleton<GData>.Inst.GetTiesData(warData.Ties[i]);
            // Later matching bonds overwrite earlier ones, so the last active one in the list
            // wins. For example, if bonds 1 and 3 both carry 103 and both are active, bond 3's
            // AddValue1 is returned.
            if(tiesData.AddID1 == mainSkill)
            {
                if(GUtil.GetFlag(manTemp.Ties, (i + 1)))
                {
                    result = tiesData.AddValue1;
                }
            }
        }
        return result;
    }
}
