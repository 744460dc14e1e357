# Missions and dungeons rows (NET-PVP), merged into rows.TABLES by the one line at the end of rows.py.
TEXTS = {
    # mission panel (UI051) and its notices (MissionNavInfoSys)
    160268: '接受任務：{0}', 160267: '完成任務：{0}', 160383: '（需要等級{0}）', 20784: '副本', 20636: '自動',
    21478: '自動尋路中', 230231: '自動戰鬥中', 980093: '目前沒有任務',
    # the first missions
    960001: '初入洛陽', 960002: '到城中拜見劉備。', 960003: '與劉備交談', 960004: '向劉備回報',
    960005: '討伐山賊', 960006: '擊退城外的山賊。', 960007: '擊退山賊',
    # the dungeon screen (UI048) and the run (DungeonSys)
    20616: '通關', 20627: '剩餘次數：{0}', 230233: '等級限制：{0}', 20623: '副本', 20639: '武將副本',
    20628: '進入', 20643: '挑戰', 20647: '掃蕩', 20625: '通關獎勵', 20699: '退出副本', 20637: '副本結束',
    20621: '時間已到', 20618: '全軍覆沒', 21169: '確定要退出副本嗎？', 230196: '不符合掃蕩條件', 230339: '三星通關後可領取',
    960101: '山賊巢穴', 960102: '城外山賊聚集的洞窟。', 960103: '無人陣亡', 960104: '三分鐘內通關',
}
ROWS = {
    # main mission 9001 (the first a new role gets): talk to Liu Bei, then report back to him; both
    # steps wait for his event 9601 (an NPC has one event; its operations follow the mission's
    # status). Done, it sets flag 901, which opens mission 9002: beat the bandit (event 9603, flag 902)
    'MissionStorage': [
        {'conditionData': {'FlagID': 9001, 'TitleID': 960001, 'TaskID': 960002, 'Kind': 1, 'Lv': 1, 'CompleteFlag': 901},
         'StepCount': 2,
         'StepAy': [{'BaseData': {'StepPrompt': 960003, 'EventID': 9601}, 'StoryNpcCount': 1,
                     'PathFindNpcAy': [{'Prompt': 12001, 'SceneID': 1, 'X': 12500, 'Y': 8000, 'SearchKind': 1, 'SceneIndex': 1, 'Direction': 1}]},
                    {'BaseData': {'StepPrompt': 960004, 'EventID': 9601}, 'StoryNpcCount': 1,
                     'PathFindNpcAy': [{'Prompt': 12001, 'SceneID': 1, 'X': 12500, 'Y': 8000, 'SearchKind': 1, 'SceneIndex': 1, 'Direction': 2}]}],
         'PrizeCount': 2, 'PrizeAy': [{'ItemID': 6501, 'Num': 3}, {'ItemID': 3, 'Num': 200, 'Kind': 3}]},
        {'conditionData': {'FlagID': 9002, 'TitleID': 960005, 'TaskID': 960006, 'Kind': 1, 'Lv': 1, 'CompleteFlag': 902, 'PresetFlag': 901},
         'StepCount': 1, 'StepAy': [{'BaseData': {'StepPrompt': 960007, 'EventID': 9603}, 'StoryNpcCount': 1,
                     'PathFindNpcAy': [{'Prompt': 12004, 'SceneID': 1, 'X': 17500, 'Y': 8000, 'SearchKind': 1, 'SceneIndex': 2, 'Direction': 1}]}],
         'PrizeCount': 1, 'PrizeAy': [{'ItemID': 7, 'Num': 50, 'Kind': 6}]},
    ],
    # Liu Bei (NpcBasic 2) stands in scene 1 as its NPC 1 (ClientGrow), where mission 9001's
    # path-finding leads; talking to him runs event 9601. The bandit (NpcBasic 1) is its NPC 2,
    # where mission 9002's leads; it runs event 9603. The buyer (Liu Bei's model, NPC mode 18: a collection NPC) is its
    # NPC 4; event 9605 opens the collection page UI059
    'NpcBasic': [{'NpcID': 2, 'NpcNameNo': 12001, 'ActGroup': 1, 'ModelAppear': 1, 'ModelSize': 100}],
    'ClientGrow': [{'SceneIndex': 1, 'NpcID': 2, 'EventID': 9601, 'SceneID': 1, 'InitPos': {'X': 12500, 'Y': 8000},
                    'NpcNameID': 12001, 'ScalePercent': 100},
                   {'SceneIndex': 2, 'NpcID': 1, 'EventID': 9603, 'SceneID': 1, 'InitPos': {'X': 17500, 'Y': 8000},
                    'NpcNameID': 12004, 'ScalePercent': 100},
                   {'SceneIndex': 4, 'NpcID': 2, 'EventID': 9605, 'SceneID': 1, 'InitPos': {'X': 7500, 'Y': 8000},
                    'NpcNameID': 12005, 'ScalePercent': 100, 'NpcMode': 18}],
    # talk 9601: Liu Bei (NPC_1, right) and the player (left), three lines
    'Talk': [{'ID': 9601, 'Speak': [{'Speaker': 3, 'Location': 1, 'TextID': [960401]},
                                    {'Speaker': 1, 'Location': 0, 'TextID': [960402]},
                                    {'Speaker': 3, 'Location': 1, 'TextID': [960403]}]}],
    # the first warrior dungeon (solo): its scene (2, rows_dungeon) at (5, 5), 3 tries a day (StageAttack 2), 30 minutes;
    # stars are stage flags 11-13, the appraisal prize's flag 14; the warrior page (UI048 page 1) lists it by WarriorName
    'Dungeon': [
        {'ID': 1, 'Kind': 2, 'WarriorKind': 1, 'Name': 960101, 'Contents': 960102, 'SceneID': 1, 'PosX': 5000, 'PosY': 5000,
         'WarriorName': 960101, 'PassPrize': 1901, 'AppraisalPrize': 1903, 'AppraisalPrizeFlag': 14, 'Level': 1, 'LimitTimes': 3, 'LimitTimesIndex': 2,
         'PassTime': 30, 'PassStarFlag': 11, 'TwoStarFlag': 12, 'TwoStarName': 960103, 'ThreeStarFlag': 13, 'ThreeStarName': 960104},
    ],
    # a mission of the day whose link opens the warrior dungeons (UI048 page 1), as rows_screens.LINK
    'DayMission': [{'ID': 16, 'Type': 1, 'ActiveReward': 10, 'ConditionType': 16, 'Conditions': [1, 200, 1],
                    'Sign': 3236, 'Movement': 1, 'MovementID': 48, 'Parameter': 1, 'Name': 20639,
                    'PicturePrefix': 16120, 'PictureID': 109}],
    'PrizeType': [{'ID': 1901, 'Reward': [{'ItemID': 6501, 'Num': 2}, {'ItemID': 3, 'Num': 100}, {'ItemID': 7, 'Num': 30}]},
                  {'ID': 1902, 'Reward': [{'ItemID': 2, 'Num': 1}]}],
}
# attack city (AttackCitySys): activity 58 lists the cities; city 1 is activity 59 (ValueAy[2] prize
# text, [5] leaderboard, [6] scene)
TEXTS.update({12005: '收購商人', 960401: '你來了，洛陽近來不太平。', 960402: '願為主公效力。', 960403: '好！先去城外看看山賊的動靜。'})
# the NPCs' events (trigger type 2, input). An operation's conditions (ConditionAy range) pick its
# Process or AntiProcess effects (MixProcessAy range; 255 none). Condition 115: [1] 1, [2] 2 (==),
# [6] dynamic flag, [11] its status. Effects: 201 talk ([1] talk, [2] unset = opened here, [3] the
# NpcBasic of NPC_1), 0 the server's part (the event is reported), 3 go to operation [1].
NULL = 2147483647
def V(*vals):
    return {'ValueAy': list(vals) + [NULL] * (31 - len(vals))}
def OP(cond, proc, anti=(255, 255)):
    return {'ConditionStart': cond[0], 'ConditionEnd': cond[1], 'ProcessStart': proc[0], 'ProcessEnd': proc[1],
            'AntiProcessStart': anti[0], 'AntiProcessEnd': anti[1]}
def DYN(flag, status):
    return V(115, 1, 2, NULL, NULL, NULL, flag, NULL, NULL, NULL, NULL, status)
ROWS['EventStorage'] = [
    # Liu Bei: mission 9001 at step 1 plays talk 9601 and reports; else at step 2 it reports
    {'EventID': 9601, 'TriggerType': 2, 'OperationNum': 2, 'CondNum': 2, 'ProcessNum': 3,
     'OperationAy': [OP((0, 0), (0, 1), (2, 2)), OP((1, 1), (1, 1))],
     'ConditionAy': [DYN(9001, 1), DYN(9001, 2)],
     'MixProcessAy': [V(201, 9601, NULL, 2), V(0), V(3, 1)]},
    # the bandit: mission 9002 at step 1 reports
    {'EventID': 9603, 'TriggerType': 2, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 1,
     'OperationAy': [OP((0, 0), (0, 0))], 'ConditionAy': [DYN(9002, 1)], 'MixProcessAy': [V(0)]},
    # the buyer: effect 272 (panel shortcut) mode 0 opens page 59
    {'EventID': 9605, 'TriggerType': 2, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 1,
     'OperationAy': [OP((0, 0), (0, 0))], 'ConditionAy': [V(1)], 'MixProcessAy': [V(272, 59, 0)]},
]
TEXTS.update({960201: '洛陽城', 960202: '攻下洛陽城可得獎勵', 21461: '無', 210613: '尚未加入公會'})
ROWS['ActData'] = [{'Idx': 58, 'ActID': 58, 'PrizeID': 1958},
                   {'Idx': 59, 'ActID': 59, 'ValueAy': [0, 0, 960202, 0, 0, 1, 1, 4]}]
ROWS['ActPrize'] = [{'ID': 1958, 'InfoAy': [{'Value': 1, 'Explan': 960201, 'PrizeID': 1901, 'PrizeFlag': 59}]}]
# the siege ground (scene 4, an activity scene: Kind 2, scene limit 23 = the siege, no maps): joining a city's siege
# (015-005) takes the role through the portal of the city activity's ValueAy[7] (4, to (5, 5)); UI051 shows the city's
# board (ValueAy[5]) and the boss's item (EUISell.AttackCityAddBossHp), UI002's exit takes portal 10027 back to Luoyang
TEXTS.update({994102: '洛陽攻城戰', 100517: '擊殺：{0}　戰功：{1}　排名：{2}', 100521: '攻城戰況', 100533: '城主補血',
              100490: '城主補血', 100491: '為城主補血（已補{0}次），花費{1}金元寶？',
              100486: '加入公會即可參加攻城戰：擊敗守軍得戰功，戰功排名決定獎勵。'})
ROWS['SceneType'] = [{'ID': 4, 'NameNo': 994102, 'Kind': 2, 'MeshKind': 1, 'TextureKind': 1, 'CityNo': 1,
                      'TerrainNo': 1, 'MusicNo': 1, 'BattleMusicNo': 2, 'CheckNo': 23}]
ROWS['SceneLimit'] = [{'ID': 23, 'LimitLv': 0, 'LimitFlag': 0}]
ROWS['PortalStorage'] = [{'ID': 4, 'portalkind': 1, 'SceneID': 4, 'X': 5000, 'Y': 5000},
                         {'ID': 10027, 'portalkind': 1, 'SceneID': 1, 'X': 12500, 'Y': 8000, 'Facedirection': 90000}]
# the mission diary (UI044): both missions in chapter 1 (its name Bstring MissionChapter + 1)
TEXTS.update({20368: '任務說明', 20369: '任務獎勵', 20371: '傳送', 160725: '任務日誌', 21311: '尚未接受', 960301: '第一章'})
# its teleport's confirm box (UI044_MissionDiary.GetMissionTeleportCommand: title, message, the price's label, the button)
TEXTS.update({21702: '傳送', 161511: '花費金元寶傳送到任務地點？', 21699: '到達目的地', 20674: '確定'})
ROWS['Diary'] = [{'ID': 9001, 'Chapter': 1}, {'ID': 9002, 'Chapter': 1}]
ROWS['Bstring'] = [{'Kind': 1, 'StringBaseId': 960300}]
# experience (value item 7, BattleResultSys.EXP_ITEM_ID) as a prize box shows it
TEXTS[13007] = '經驗'
ROWS['ItemType'] = [{'ID': 7, 'Name': 13007, 'ColorLv': 1}]
