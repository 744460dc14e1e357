# The rows of each table (what the start/login/create-role/main-screen path needs), by table
# name as GData.LoadData fetches it. Empty lists give a 4-byte table with a zero count.
TEXTS = {
    # login screen (UI101)
    20297: '請輸入帳號', 20299: '請輸入密碼', 20301: '請再次輸入密碼',
    20302: '註冊', 20309: '登入', 20304: '密碼需為6~20位英數字', 21396: '密碼確認',
    28072: '帳號或密碼不合法', 28073: '密碼不合法', 21305: '密碼長度需於6~20位',
    21306: '密碼不相同', 21486: '輸入不能為空或不符合要求',
    # server list
    20317: '熱門', 230679: '測試', 230680: 'PvP', 21650: '分流',
    # notice (UI058)
    20410: '遊戲公告', 220138: '公告',
    # create role (UI102)
    20296: '帳號', 20298: '密碼', 20538: '騎兵', 20539: '步兵', 20540: '弓兵',
    # messages
    21477: '系統提示', 21308: '確定要離開遊戲嗎？', 21309: '確定', 21310: '取消',
    28068: '連線逾時，請重新登入', 21325: '功能尚未開放', 220165: '溫馨提醒',
    980001: '已在此分流', 980002: '分流不存在',
    # main screen mission navigation (UI051)
    20365: '主線', 20366: '國家', 20367: '心願', 20421: '尚無任務',
    # leaderboard (UI106)
    16001: '等級榜', 16002: '等級',
    # event page (UI090)
    17001: '登入一次', 17002: '每日任務',
    # table names
    10001: '本機伺服器', 11001: '洛陽', 12001: '劉備', 12002: '關羽', 12003: '張飛', 12004: '山賊',
    13001: '小還丹', 13002: '木劍', 13021: '金元寶', 13023: '銀兩', 14001: '普通攻擊', 14002: '突擊', 14003: '待機', 15001: '序章', 15002: '初陣', 15003: '第一卷',
}

TABLES = [
    ('LoadText', 'sLoadText', [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items())]),
    # Kind 0 = ordinary server (EGSGameType Test/PvP get a marker)
    ('Server', 'sServer', [{'ID': 1, 'Kind': 0, 'Name': TEXTS[10001], 'IP': '127.0.0.1'}]),
    # scene 1: a town (its own city) of kind General, checked by limit 1
    ('SceneType', 'sSceneType', [{'ID': 1, 'NameNo': 11001, 'Kind': 1, 'MeshKind': 1, 'TextureKind': 1,
                                  'CityNo': 1, 'portalIndex': 0, 'TerrainNo': 1, 'MusicNo': 1,
                                  'BattleMusicNo': 2, 'CheckNo': 1, 'BigMapID': 1}]),
    ('SceneLimit', 'sSceneLimit', [{'ID': 1, 'LimitLv': 0, 'LimitFlag': 0, 'CopyPeopleNum': 0}]),
    ('Floor', 'sFloor', [{'SceneID': 1, 'SceneIndex': 1, 'Open': 1, 'LT': {'X': -50000, 'Y': 50000},
                          'RB': {'X': 50000, 'Y': -50000}, 'NameID': 11001, 'defaultVisible': 1}]),
    # the starting warriors, one per sex and arm (the server's main warrior is 1 + sex*3 + arms); star
    # rank 1 (WarriorStar 1), level growth GrowProp (+GrowProp/20 a level below 10), base attributes AttrValue 1
    # body: model 1 (C00001, animator A00001) at every evolution stage
    ('WarriorType', 'sWarriorType', [
        {'ID': 1, 'Name': 12001, 'Sex': 0, 'Arms': 0, 'Job': 1, 'Rarity': 1, 'SkillAy': [1, 2],
         'BaseProp': {'STR': 20, 'INT': 15, 'LED': 18, 'POL': 16, 'SEP': 12}, 'GrowProp': {'STR': 20, 'INT': 15, 'LED': 18, 'POL': 16, 'SEP': 12}, 'GrowKind': 1, 'Rank': 1, 'EvoModule': [1, 1, 1], 'Skeleton': 1},
        {'ID': 2, 'Name': 12002, 'Sex': 0, 'Arms': 1, 'Job': 2, 'Rarity': 1, 'SkillAy': [1, 2],
         'BaseProp': {'STR': 24, 'INT': 12, 'LED': 16, 'POL': 10, 'SEP': 14}, 'GrowProp': {'STR': 24, 'INT': 12, 'LED': 16, 'POL': 10, 'SEP': 14}, 'GrowKind': 1, 'Rank': 1, 'EvoModule': [1, 1, 1], 'Skeleton': 1},
        {'ID': 3, 'Name': 12003, 'Sex': 0, 'Arms': 2, 'Job': 3, 'Rarity': 1, 'SkillAy': [1, 2],
         'BaseProp': {'STR': 22, 'INT': 10, 'LED': 14, 'POL': 8, 'SEP': 16}, 'GrowProp': {'STR': 22, 'INT': 10, 'LED': 14, 'POL': 8, 'SEP': 16}, 'GrowKind': 1, 'Rank': 1, 'EvoModule': [1, 1, 1], 'Skeleton': 1}]
        + [dict(w, ID=w['ID'] + 3, Sex=1) for w in [
        {'ID': 1, 'Name': 12001, 'Arms': 0, 'Job': 1, 'Rarity': 1, 'SkillAy': [1, 2], 'BaseProp': {'STR': 20, 'INT': 15, 'LED': 18, 'POL': 16, 'SEP': 12}, 'GrowProp': {'STR': 20, 'INT': 15, 'LED': 18, 'POL': 16, 'SEP': 12}, 'GrowKind': 1, 'Rank': 1, 'EvoModule': [1, 1, 1], 'Skeleton': 1},
        {'ID': 2, 'Name': 12002, 'Arms': 1, 'Job': 2, 'Rarity': 1, 'SkillAy': [1, 2], 'BaseProp': {'STR': 24, 'INT': 12, 'LED': 16, 'POL': 10, 'SEP': 14}, 'GrowProp': {'STR': 24, 'INT': 12, 'LED': 16, 'POL': 10, 'SEP': 14}, 'GrowKind': 1, 'Rank': 1, 'EvoModule': [1, 1, 1], 'Skeleton': 1},
        {'ID': 3, 'Name': 12003, 'Arms': 2, 'Job': 3, 'Rarity': 1, 'SkillAy': [1, 2], 'BaseProp': {'STR': 22, 'INT': 10, 'LED': 14, 'POL': 8, 'SEP': 16}, 'GrowProp': {'STR': 22, 'INT': 10, 'LED': 14, 'POL': 8, 'SEP': 16}, 'GrowKind': 1, 'Rank': 1, 'EvoModule': [1, 1, 1], 'Skeleton': 1}]]),
    ('SkillType', 'sSkillType', [{'ID': 1, 'Name': 14001, 'Rank': 1, 'Kind': 1, 'UseType': 1, 'Target': 1, 'Range': 1},
                                 {'ID': 2, 'Name': 14002, 'Rank': 1, 'Kind': 1, 'UseType': 1, 'Target': 1, 'Range': 1, 'SpExpend': 10},
                                 # the idle skill every fighter holds in battle
                                 {'ID': 128, 'Name': 14003, 'Rank': 1, 'Kind': 1, 'UseType': 1, 'Target': 1, 'Range': 1}]),
    ('ShareEffect', 'sShareEffect', []),
    # item ids below the bag's are the role's values (ItemSys.eItemValueKind, BattleResultSys.EXP_ITEM_ID...):
    # a value's row has its value kind as Kind (CelebrationActiveSys.6 checks ValueID's Kind == Money_3)
    # and names it in reward boxes. Names: 金元寶 (GoldMoney: StoreSys.eStoreUI.GoldIngot "金元寶商店"),
    # 銀兩 (Money: GrowItemSys.GetGrowItemCost "消耗的銀兩", checked against GPlayerData.Money).
    # Consumables sit with the first commit's own (6451, 6511, 6521, 6566): the potion 6501;
    # the wooden sword 2 is a sword (ItemSys.eWeaponKind.Sword 102, in eItemKindRange 101-109)
    ('ItemType', 'sItemType', [{'ID': 1, 'Name': 13021, 'Kind': 1, 'ColorLv': 1},
                               {'ID': 3, 'Name': 13023, 'Kind': 3, 'ColorLv': 1},
                               {'ID': 6501, 'Name': 13001, 'Kind': 152, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 10},
                               {'ID': 2, 'Name': 13002, 'Kind': 102, 'ColorLv': 1, 'NumStack': 1, 'SellMoney': 50}]),
    ('PrizeType', 'sPrizeType', [{'ID': 1, 'Reward': [{'ItemID': 6501, 'Num': 5}, {'ItemID': 2, 'Num': 1}, {'ItemID': 7, 'Num': 60}]}]),
    # play: the one rival of stage 1-1-1 (battle 1), a bandit of level 1
    ('NpcBasic', 'sNpcBasic', [{'NpcID': 1, 'NpcNameNo': 12004, 'ActGroup': 1, 'ModelAppear': 1, 'ModelSize': 100}]), ('ClientGrow', 'sClientGrow', []),
    ('SimpleAppearanceData', 'sSimpleAppearanceData', []), ('BattleStageType', 'sBattleStageType', [{'ID': 1, 'Kind': 1, 'NameNo': 15002, 'MeshKind': 1, 'TextureKind': 1, 'Team': 1,
                                                     'NpcAy': [{}, {}, {}, {}, {'ID': 1, 'NpcValueID': 1}]}]),
    ('PortalStorage', 'sPortalStorage', []),
    ('MissionStorage', 'sMissionStorage', []),
    # rank 1 (Chapter and Stage 0) first: the chapter select (UI042) arranges chapters under their rank
    # (keys rank*10 + difficulty, looked up for i*10 + difficulty with i below their count: a rank
    # with two difficulties is found); IDs run from 1 (UI042.Setting reads ChapterBaseAy[1..Count])
    ('ChapterBase', 'sChapterBase', [{'ID': 3, 'Rank': 1, 'Chapter': 0, 'Stage': 0, 'Name': 15003, 'Difficult': 2},
                                     {'ID': 1, 'Rank': 1, 'Chapter': 1, 'Stage': 0, 'Name': 15001, 'Difficult': 1},
                                     {'ID': 2, 'Rank': 1, 'Chapter': 1, 'Stage': 1, 'Name': 15002, 'Difficult': 1},
                                     {'ID': 4, 'Rank': 1, 'Chapter': 1, 'Stage': 2, 'Name': 991602, 'Difficult': 1}]),
    # stage ids: rank*100000 + chapter*1000 + stage*10 + difficulty
    ('ChapterStage', 'sChapterStage', [{'ID': 101011, 'StageName': 15002, 'Type': 1, 'Kind': 1, 'Power': 1, 'BattleNumber': 1,
                                        'PrizedID': 1, 'Level': 1, 'Challenge': 1, 'ChallengeTime': 5, 'StageIcon': 1,
                                        'PassFlag': 1, 'TwoStarFlag': 2, 'ThreeStarFlag': 3}]),
    ('CleanChapterPrize', 'sCleanChapterPrize', [{'ID': 101, 'NormalPrize': 1, 'NormalPrizeFlagID': 501}]),
    ('NpcValue', 'sNpcValue', [{'ID': 1, 'Job': 1, 'Level': 1, 'AttrID': 1, 'ExtraAttr': 1, 'ComonAtk': 1}]),
    ('ClassRate', 'sClassRate', []),
    ('AttrValue', 'sAttrValue', [{'ID': 1, 'Attack': 10, 'Hp': 60, 'Defense': 1, 'Speed': 10, 'Hit': 10}]),
    ('PrestigeExpType', 'sPrestigeExpType', [{'Level': 1, 'Prestige': 100, 'Exp': 100, 'Grow': 2762}, {'Level': 2, 'Prestige': 200, 'Exp': 250, 'Grow': 2762}]),
    ('LandMine', 'sLandMine', []), ('SeekWarrior', 'sSeekWarrior', []),
    ('LoadingWarrior', 'sLoadingWarrior', [{'ID': 1, 'TexID': 1, 'WarriorID': 1}]),
    ('Bstring', 'sBstring', []), ('Diary', 'DiaryStorage', []),
    ('BattleOrder', 'sBattleOrder', []), ('BattleNpcAI', 'sBattleNpcAI', []),
    ('ShowEffect', 'sShowEffect', []), ('RandomValue', 'sRandomValue', []),
    ('Store', 'sStore', [{'ID': 1, 'StoreNum': 1, 'Kind': 1, 'Sort': 1, 'Open': 1, 'ItemID': 6501, 'Num': 1, 'PriceKind': 1, 'Pricing': 100}]),
    ('DirtyWord', 'sDirtyWord', []), ('Achievement', 'sAchievement', []),
    ('TweenPlay', 'sTweendPlayStorage', []), ('GrowItem', 'sGrowItem', []), ('Dungeon', 'sDungeon', []),
    ('CelebrationType', 'sCelebrationType', []), ('RankType', 'sRankType', []), ('BuffType', 'sBuffType', []),
    ('CompoundItem', 'sCompoundItem', []), ('TiesType', 'sTiesType', []), ('ActData', 'sActData', [
        # the two event pages of the main screen (EventActivityType 1, 2), run by the server: ValueAy
        # [0] dynamic flag, [1] point max, [2] final-reward day, [3..7] the act of each day page, [9] end day
        # (day page p of kind k is act k + p + 1, as CelebrationEventSys.CheckPagePoint numbers them)
        {'Idx': 1, 'ActID': 1, 'ActKind': 1, 'PrizeID': 1, 'ValueAy': [0, 100, 7, 2, 3, 4, 5, 6, 0, 7]},
        {'Idx': 2, 'ActID': 2, 'ActKind': 1, 'PrizeID': 2, 'ValueAy': [0, 100, 7, 3, 4, 5, 6, 7, 0, 7]}]
        # the day pages' tasks
        + [{'Idx': i, 'ActID': i, 'PrizeID': 2} for i in range(3, 8)]),
    ('ActPrize', 'sActPrize', [
        {'ID': 1, 'InfoAy': [{'Value': 100, 'PrizeID': 1}]},
        {'ID': 2, 'InfoAy': [{'Value': 10, 'Explan': 17001, 'PrizeID': 1}] + [{}] * 8 + [{'Explan': 17002}]}]), ('DayMission', 'sDayMission', []), ('Appellation', 'sAppellation', []),
    ('TrainingWarrior', 'sTrainingWarrior', []), ('OfficeTanlent', 'sOfficeTanlent', []),
    ('ActTime', 'sActTime', []), ('WorldMapTown', 'sWorldMapTown', []), ('TeachInfo', 'sTeachInfo', []),
    ('TeachStepInfo', 'sTeachStepInfo', []), ('LeaderType', 'sLeaderType', [
        # one common board (CheckNo flag 2) of type 1: the roles by level (rank kind 1); it has a
        # prize (flag 1): the step prizes of ActPrize 1150 by the role's place (UI106 PrizeBtn -> UI107)
        {'ID': 1, 'Type': 1, 'NameNo': 16001, 'Kind': 1, 'SubKind': 0, 'ScoreNo1': 16002, 'CheckNo': 3, 'ActPrize': 1150}]),
    ('FormationType', 'sFormationType', []), ('EquipmentSet', 'sEquipmentSet', []), ('TipType', 'sTipType', []),
    ('LvUpGuideType', 'sLvUpGuideType', []), ('Collection', 'sCollection', []), ('MainBtnType', 'sMainBtnType', []),
    ('ClassSkill', 'sClassSkill', []), ('CardType', 'sCardType', []), ('CardCombin', 'sCardCombin', []),
    ('CardSocre', 'sCardSocre', []), ('WarriorStar', 'sWarriorStar', []), ('WarriorSupport', 'sWarriorSupport', []),
    ('CashFlowData', 'sCashFlowData', []), ('PickingType', 'sPickingType', []), ('BingoItemType', 'sBingoItemType', []),
    ('EventStorage', 'sEventStorage', []), ('Talk', 'sTalk', []), ('MapBlockType', 'sMapBlockType', []), ('SceneObjType', 'sSceneObjType', []),
]
NOTICE = [{'Language': 0, 'QuickLogin': True, 'MSG': '歡迎來到本機測試伺服器。'}]
def merge(m):
    """The plain way a rows file adds to TABLES: its TEXTS (an id a file before it set keeps that
    text), then its ROWS. Files that also change shipped rows have an extend(tables) of their own."""
    texts, more = getattr(m, 'TEXTS', {}), getattr(m, 'ROWS', {})
    for name, st, rows in TABLES:
        if name == 'LoadText':
            have = {r['stringID'] for r in rows}
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(texts.items()) if k not in have]
        elif name in more:
            rows += more[name]
import rows_shop; rows_shop.extend(TABLES)
import rows_items; merge(rows_items)
import rows_world; rows_world.extend(TABLES)
import rows_active; rows_active.extend(TABLES)
import rows_warriors; merge(rows_warriors)
import rows_pvp; merge(rows_pvp)
import rows_screens; rows_screens.extend(TABLES)
import rows_door; rows_door.extend(TABLES)
import rows_levelup; merge(rows_levelup)
import rows_texts; merge(rows_texts)
import rows_seekvip; merge(rows_seekvip)
import rows_arch; merge(rows_arch)
import rows_newhand; merge(rows_newhand)
import rows_guide; rows_guide.extend(TABLES, merge)
import rows_battle; rows_battle.extend(TABLES)
import rows_formation; rows_formation.extend(TABLES)
import rows_worldmap; merge(rows_worldmap); rows_worldmap.extend(TABLES)
import rows_events; merge(rows_events)
import rows_functions; rows_functions.extend(TABLES)
import rows_dungeon; rows_dungeon.extend(TABLES)
import rows_train; merge(rows_train); rows_train.extend(TABLES)
import rows_prizemail; merge(rows_prizemail); rows_prizemail.extend(TABLES)
import rows_bobo; merge(rows_bobo)
import rows_treasure; merge(rows_treasure)
import rows_equipfunc; merge(rows_equipfunc); rows_equipfunc.extend(TABLES)
import rows_teach; rows_teach.extend(TABLES, merge)
import rows_ui999; merge(rows_ui999)
import rows_dailylogin; rows_dailylogin.extend(TABLES)
import rows_mainbtn; merge(rows_mainbtn)
import rows_social2; merge(rows_social2)
import rows_daily2; merge(rows_daily2)
import rows_battlepick; rows_battlepick.extend(TABLES, merge)
import rows_growcards; rows_growcards.extend(TABLES)
import rows_stages2; merge(rows_stages2); rows_stages2.extend(TABLES)
import rows_skillpts; rows_skillpts.extend(TABLES)
import rows_guide2; merge(rows_guide2); rows_guide2.extend(TABLES)
import rows_purchase; rows_purchase.extend(TABLES, merge)
import rows_chat; merge(rows_chat)
import rows_guild; merge(rows_guild); rows_guild.extend(TABLES)
import rows_inherit; merge(rows_inherit); rows_inherit.extend(TABLES)
