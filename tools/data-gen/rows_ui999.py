# The pages only the debug page UI999 opens, merged into rows.TABLES by the one line at the end of rows.py.
# UI048 page 0 (UI999 Btn_Dungeon0) lists the dungeons of kind EDungeonKind.Normal (1): dungeon 12 (IDs run on
# from the treasures'; DungeonSys reads 1..Count) is the bandits' den of dungeon 1 (scene 3, the bandit, mission
# 9101) as a normal dungeon: its own tries (StageAttack group 7), stars stage flags 15-17, appraisal flag 18.
# UI138 kind 4 (Celebrity, UI999 Btn_FactionActivity with InputText01 = 4): act 34 (EFuncOpen.FuncOpen_34, UIKind
# 0: the camp of a role that chose none, as GetActivitiesAndService matches it) and its ActPrize 1034, one tier a
# rank board the hall of fame (010-030) names: Value = the board's sub kind (0 the level board, 4 the contest's,
# 18 the tourney's: GameServer.Social CELEBRITY_BOARDS), Explan its title taking the place, PrizeID the prize.
TEXTS = {991560: '等級榜第{0}名', 991561: '比武榜第{0}名', 991562: '擂台榜第{0}名'}
ROWS = {
    'Dungeon': [
        {'ID': 12, 'Kind': 1, 'Name': 960101, 'Contents': 960102, 'SceneID': 3, 'PosX': 5000, 'PosY': 5000, 'ModelID': 1,
         'PassPrize': 1901, 'AppraisalPrize': 1902, 'AppraisalPrizeFlag': 18, 'Level': 1, 'LimitTimes': 3, 'LimitTimesIndex': 7,
         'PassTime': 30, 'PassStarFlag': 15, 'TwoStarFlag': 16, 'TwoStarName': 960103, 'ThreeStarFlag': 17, 'ThreeStarName': 960104},
    ],
    'ActData': [{'Idx': 34, 'ActID': 34, 'PrizeID': 1034}],
    'ActPrize': [{'ID': 1034, 'InfoAy': [{'Value': 0, 'Explan': 991560, 'PrizeID': 1601},
                                         {'Value': 4, 'Explan': 991561, 'PrizeID': 1601},
                                         {'Value': 18, 'Explan': 991562, 'PrizeID': 1601}]}],
}
