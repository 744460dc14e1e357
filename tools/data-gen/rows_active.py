# Activities rows (the daily sign-in, act 1; the online prize, act 21; the two event pages of the
# main screen, acts 22 and 65 with their day pages 23-27 and 66-70), merged into rows.TABLES by the
# one line at the end of rows.py.
TEXTS = {
    21018: '{0}月簽到', 210152: '本月目標', 21020: '已簽到', 210470: '已領獎', 38131: '已領取',
    210150: '補簽', 13611: '簽到錦囊', 13612: '月簽寶箱',
    220009: '在線越久，翻牌獎勵越多', 17101: '活動時間：{0}/{1}/{2}~{3}/{4}/{5}', 17102: '再接再厲', 17103: '達成條件：累積在線30分鐘或登入3天',
    # the event pages' tasks and tab titles, the first purchase, the step prize
    17110: '等級達到{0}級', 17111: '成長', 17112: '挑戰', 17113: '收集',
    17140: '首儲大禮', 17141: '首次儲值{0}元即送', 99258: '我的名次：{0}', 21132: '未上榜', 17150: '第{0}名以內',
}
# a day page's tasks (tab 0, the role's level, EAchievementKind 9): level 1 and level 10, each once
# (PrizeFlag, per day act); slots 9, 19, 30 carry the tab titles
def DAY_TASKS(n):
    return ([{'Value': 1, 'Explan': 17110, 'PrizeID': 1101, 'PrizeFlag': 6200 + n * 10},
             {'Value': 10, 'Explan': 17110, 'PrizeID': 1102, 'PrizeFlag': 6201 + n * 10}] + [{}] * 7
            + [{'Explan': 17111}] + [{}] * 9 + [{'Explan': 17112}] + [{}] * 10 + [{'Explan': 17113}])
DAY_ACTS = list(range(23, 28)) + list(range(66, 71))
SIGN_DAYS = [{'PrizeID': 1103 if d == 27 else 1101 + d % 2} for d in range(31)]
ROWS = {
    'ItemType': [{'ID': 5101, 'Name': 13611, 'Kind': 158, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 5},
                 {'ID': 5102, 'Name': 13612, 'Kind': 158, 'ColorLv': 3, 'NumStack': 99, 'SellMoney': 50}],
    # 1101 a sign-in pouch and 30 gold, 1102 500 money, 1103 / 1122 the month's box
    'PrizeType': [{'ID': 1101, 'Reward': [{'ItemID': 5101, 'Num': 1}, {'ItemID': 1, 'Num': 30}]}, {'ID': 1102, 'Reward': [{'ItemID': 3, 'Num': 500}]},
                  {'ID': 1103, 'Reward': [{'ItemID': 5102, 'Num': 1}]}, {'ID': 1122, 'Reward': [{'ItemID': 5102, 'Num': 1}]}],
    'ActData': [
        # sign-in: ValueAy [0] today's flag, [1] the month's sign-in count, [2] its make-up count
        {'Idx': 1, 'ActID': 1, 'ActKind': 1, 'PrizeID': 1101, 'ValueAy': [7001, 181, 182]},
        # online prize: [0] draw-result table (ActPrize) and limited-time prize (PrizeType), [1] its
        # time text, [2] its condition text (a 5-character title first), [3] login days, [4] minutes on line, [6] its taken flag, [7] days it counts
        {'Idx': 21, 'ActID': 21, 'ActKind': 1, 'PrizeID': 1121, 'ValueAy': [1122, 17101, 17103, 3, 30, 0, 7901, 7]},
        # the event pages (EventActivityType): [0] dynamic flag, [1] point max, [2] final-reward day,
        # [3..7] the act of each day page, [9] end day
        {'Idx': 22, 'ActID': 22, 'ActKind': 1, 'PrizeID': 1130, 'ValueAy': [0, 100, 7, 23, 24, 25, 26, 27, 0, 7]},
        {'Idx': 65, 'ActID': 65, 'ActKind': 1, 'PrizeID': 1130, 'ValueAy': [0, 100, 7, 66, 67, 68, 69, 70, 0, 7]},
        # first purchase: [0] the stage's dynamic flag, [2] the stage count; its prize rows are the
        # stages ([PrizeID] the stage's rows, [PrizeFlag] the warrior shown)
        {'Idx': 17, 'ActID': 17, 'ActKind': 1, 'PrizeID': 1142, 'ValueAy': [1701, 0, 1]},
        # a ranked activity whose step prizes ActiveSys.ShowPrize shows (by the role's place)
        {'Idx': 38, 'ActID': 38, 'PrizeID': 1150}]
        # the day pages: tab 0 counts the role's level
        + [{'Idx': a, 'ActID': a, 'PrizeID': 1131 + n, 'ValueAy': [9, 0, 0]} for n, a in enumerate(DAY_ACTS)],
    'ActPrize': [
        {'ID': 1101, 'InfoAy': SIGN_DAYS},
        # the five cards: minutes on line (the first on coming on line), drawn flag, prize
        {'ID': 1121, 'InfoAy': [{'Value': m, 'PrizeFlag': 7011 + i, 'PrizeID': 1101 + i % 2} for i, m in enumerate([0, 3, 5, 10, 15])]},
        # the draw result by how many cards paid (0-5)
        {'ID': 1122, 'InfoAy': [{'Explan': 17102, 'PrizeFlag': 7016 + i, 'PrizeID': 1102} for i in range(6)]},
        # the event pages' final reward: [Value] points (tasks taken), once
        {'ID': 1130, 'InfoAy': [{'Value': 3, 'PrizeID': 1103, 'PrizeFlag': 6110}]},
        # first purchase (1142: the day pages hold 1131-1140): one stage (its rows 1141, warrior 1); the stage's title [5] and its offers [10..13] by price
        {'ID': 1142, 'InfoAy': [{'PrizeID': 1141, 'PrizeFlag': 1}]},
        {'ID': 1141, 'InfoAy': [{}] * 5 + [{'Explan': 17140}] + [{}] * 4 + [{'Value': 30, 'Explan': 17141, 'PrizeID': 1103}]},
        # step prizes: within place 1, 3, 10
        {'ID': 1150, 'InfoAy': [{'Value': v, 'Explan': 17150, 'PrizeID': p} for v, p in [(1, 1103), (3, 1102), (10, 1101)]]}]
        + [{'ID': 1131 + n, 'InfoAy': DAY_TASKS(n)} for n in range(len(DAY_ACTS))],
}
def extend(tables):
    for name, st, rows in tables:
        if name == 'LoadText':
            have = {r['stringID'] for r in rows}
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items()) if k not in have]
        elif name == 'ActData':
            # the event pages move to their own act ids (22, 65): act 1 is the sign-in
            rows[:] = [r for r in rows if r['Idx'] > 7] + ROWS[name]
        elif name in ROWS:
            rows += ROWS[name]
