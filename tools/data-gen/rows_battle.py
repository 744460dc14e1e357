# Battle rows, put into rows.TABLES by the one line at the end of rows.py
# (extend: the shipped skills get what a fight reads of them).
# - the warriors' body: BattleSys.LoadSingleModel builds a warrior's Appearance from the
#   SimpleAppearanceData row of its EvoModule (model 1, the C00001 body);
# - the AI's order 1 (BattleSys.InitBattleOrder): skills whose Order has flag 1 are used, then the
#   common attack (BattleCalculate.GetNextSkill);
# - the skills: an attack hits one rival (TargetType 9, the rival camp; Target 1 the weakest) with
#   ShareEffect 1 (effect 1, damage: Column1 power in 1/10000 of the regular damage, Column3 the
#   splash share, Column4 hits); 6 is the bare-handed common attack (GetCommonAtkID of no weapon),
#   128 the idle skill (ShareEffect 2: no effect), 251 the catch skill (offered in UI011 when the
#   battle allows catching);
# - stage 1-1-2 (101021), a fight a new role loses: its level (5) is above the role's, so the
#   server rules it lost, and its rival (battle 1601, the bandit with NpcValue 1601) outfights a
#   level-1 warrior on the client (its day's tries: challenge group 9; 2..6 are the dungeons').
# - mission 9002's bandit (scene 1 NPC 2, event 9603) is fought in the client's battle (effect 297,
#   TSM_EventEffect.ResultEffect_297): our side is battle 1602 (Liu Bei, NpcBasic 2, as the player's
#   fighter at position 5), the rival battle 1603 (the bandit, NpcValue 1); the bandit's death runs
#   event 1601 (trigger type 3, let through in battle), which reports: the mission's step waits for 1601.
#   Its effect is 1, a number the client has no handler for (TSM_EventEffect.OnEffect: the server's path,
#   reported even in battle, where effect 0 does nothing).
from rows_pvp import V, OP, DYN, NULL
TEXTS = {991600: '拳擊', 991601: '捕捉', 991602: '山寨',
         # the war report page (UI050): title, a stage report's power, a dungeon report's
         20551: '戰報', 20141: '戰力：{0}', 20077: '隊伍戰力：{0}',
         # the award stage and its bonus rows (UI045: title, the paid row's button and its line)
         994101: '山寨寶庫', 20562: '關卡獎勵', 20563: '加倍領取', 20660: '加倍領取需付費'}
ATTACK = {'UseType': 1, 'TargetType': 9, 'Target': 1, 'Range': 1, 'Order': 1, 'HitRate': 100, 'EffectID': 1}
SKILLS = {1: ATTACK, 2: ATTACK, 6: dict(ATTACK, Name=991600, Rank=1, Kind=1), 128: {'TargetType': 1, 'EffectID': 2},
          251: {'Name': 991601, 'Rank': 1, 'Kind': 1, 'TargetType': 9, 'Target': 1, 'HitRate': 100, 'EffectID': 2}}
ROWS = {
    'SimpleAppearanceData': [{'ID': 1, 'NPCKind': 1, 'bodyId': 1}],
    'BattleOrder': [{'ID': 1, 'Types': [1]}],
    'ShareEffect': [{'ID': 1, 'Column': [{'ID': 1, 'Column1': 10000, 'Column3': 5000, 'Column4': 1}]},
                    {'ID': 2}],
    'ChapterStage': [{'ID': 101021, 'StageName': 991602, 'Type': 1, 'Kind': 1, 'Power': 1, 'BattleNumber': 1601,
                      'PrizedID': 1, 'Level': 5, 'Challenge': 9, 'ChallengeTime': 5, 'StageIcon': 1,
                      'PassFlag': 4, 'TwoStarFlag': 5, 'ThreeStarFlag': 6},
                     # stage 1-1-3 (101031), an award stage (Kind 4), open once 1-1-1 is passed: the bandit again, once a
                     # day (group 10); a win sets its pass flag and its TwoStarFlag, the bonus waiting (UI045's
                     # DoubleRewardAy rows show while it is set; 006-005 gives the prize again and clears it); no three stars
                     {'ID': 101031, 'StageName': 994101, 'Type': 1, 'Kind': 4, 'Power': 1, 'BattleNumber': 1,
                      'PrizedID': 1, 'Level': 1, 'Challenge': 10, 'ChallengeTime': 1, 'StageIcon': 1, 'StageOpenFlag': 1,
                      'PassFlag': 31, 'TwoStarFlag': 32}],
    'BattleStageType': [{'ID': 1601, 'Kind': 1, 'NameNo': 991602, 'MeshKind': 1, 'TextureKind': 1, 'Team': 1,
                         'NpcAy': [{}, {}, {}, {}, {'ID': 1, 'NpcValueID': 1601}]},
                        {'ID': 1602, 'Kind': 1, 'NameNo': 12001, 'MeshKind': 1, 'TextureKind': 1, 'Team': 1,
                         'NpcAy': [{}, {}, {}, {}, {'ID': 2, 'NpcValueID': 1602}]},
                        {'ID': 1603, 'Kind': 1, 'NameNo': 12004, 'MeshKind': 1, 'TextureKind': 1, 'Team': 1,
                         'NpcAy': [{}, {}, {}, {}, {'ID': 1, 'NpcValueID': 1, 'DeadEvent': 1601}]}],
    'NpcValue': [{'ID': 1601, 'Job': 1, 'Level': 1, 'AttrID': 1601, 'ExtraAttr': 1601, 'ComonAtk': 1},
                 {'ID': 1602, 'Job': 1, 'Level': 1, 'AttrID': 1602, 'ExtraAttr': 1602, 'ComonAtk': 1}],
    'AttrValue': [{'ID': 1601, 'Attack': 100, 'Hp': 300, 'Defense': 10, 'Speed': 50, 'Hit': 100},
                  {'ID': 1602, 'Attack': 60, 'Hp': 100, 'Defense': 5, 'Speed': 20, 'Hit': 10}],
    # 297: [1..8] the battle's limits (result shown on a win and a loss, no re-battle nor skip, speed up and
    # auto free, no level effect, the battle loading), [11] one rival battle, [12] the player's fighter
    # and [13] its partner at position 5, [14]/[15] our side's battle by sex, [16] the rival's; no path-finding
    'EventStorage': [{'EventID': 1601, 'TriggerType': 3, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 1,
                      'OperationAy': [OP((0, 0), (0, 0))], 'ConditionAy': [DYN(9002, 1)], 'MixProcessAy': [V(1)]}],
}
BANDIT = {'EventID': 9603, 'TriggerType': 2, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 1,
          'OperationAy': [OP((0, 0), (0, 0))], 'ConditionAy': [DYN(9002, 1)],
          'MixProcessAy': [V(297, 1, 1, 0, 0, 1, 1, 0, 0, NULL, NULL, 1, 5, 5, 1602, 1602, 1603)]}


def extend(tables):
    for name, st, rows in tables:
        if name == 'LoadText':
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items())]
        elif name == 'SkillType':
            for r in rows:
                r.update(SKILLS.get(r['ID'], {}))
            rows += [dict(v, ID=k) for k, v in SKILLS.items() if k not in {r['ID'] for r in rows}]
        elif name == 'EventStorage':
            rows[:] = [BANDIT if r['EventID'] == 9603 else r for r in rows] + ROWS[name]
        elif name == 'MissionStorage':
            for r in rows:
                if r['conditionData']['FlagID'] == 9002:
                    r['StepAy'][0]['BaseData']['EventID'] = 1601
        elif name in ROWS:
            rows += ROWS[name]
