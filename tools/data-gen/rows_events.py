# Event rows (the celebration UI088, feed BoBo UI110, bingo UI777, buffs UI007, the
# sign-in chest's prizes), merged into rows.TABLES by the one line at the end of rows.py.
# Items: 5901 a bun (feed BoBo's prize), 5902 a buff item (AgingItem 184: Speed = BuffType 1,
# BaseValueAy[0].UpBound = minutes it lasts), 5903 one of BuffType 2 for 25 hours. Flags: 5901-5902 the celebration's level rows (kept),
# 7101-7102 its day rows and 7110 feed BoBo's day (7001-7900 last the day on the server).
TEXTS = {
    991900: '包子', 991901: '經驗加成', 991902: '戰鬥經驗提高', 991903: '經驗加成符',
    991910: '獨立活動紅點', 991911: '單日活動進度獎勵', 991912: '活動剩餘時間',
    # UI087_DailySignIn.ShowBoxRewardHint: the chest's title, its condition and its button
    210053: '累積簽到{0}天寶箱', 210054: '累積簽到{0}天可領取', 210060: '確定',
    # UI110 (FeedBoBoSys): the most buns, the VIP and guild bonuses, the time, the result
    110047: '最多可得{0}個包子', 110048: 'VIP加成{0}%', 110175: '公會加成{0}%', 110055: '剩餘時間{0}',
    110045: '獲得{0}個包子', 110046: '沒有吃到包子',
    # CelebrationActiveSys: a row's claim (statusShow 1) and its progress, e.g. "1/1"
    20006: '領取', 20146: '{0}/{1}',
}


def PRIZE(i, *reward):
    return {'ID': i, 'Reward': [{'ItemID': a, 'Num': n} for a, n in reward]}


ROWS = {
    'ItemType': [{'ID': 5901, 'Name': 991900, 'Kind': 158, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 1},
                 {'ID': 5902, 'BitAy': 24, 'Name': 991903, 'Kind': 184, 'ColorLv': 2, 'MosaicNum': 1, 'NumStack': 99,
                  'SellMoney': 1, 'Speed': 1, 'BaseValueAy': [{'UpBound': 60}]},
                 {'ID': 5903, 'BitAy': 24, 'Name': 991903, 'Kind': 184, 'ColorLv': 2, 'MosaicNum': 1, 'NumStack': 99,
                  'SellMoney': 1, 'Speed': 2, 'BaseValueAy': [{'UpBound': 1500}]}],
    # a good buff (group 3 Support: its holder may cancel it), the same buff renewed, another of its group allowed;
    # buff 2 renewed only while less than 23 hours of it remain
    'BuffType': [{'ID': 1, 'NameNo': 991901, 'InfoNo': 991902, 'Icon': 1, 'Group': 3, 'Priority': 1,
                  'SameHandle': 1, 'DiffHandle': 1},
                 {'ID': 2, 'NameNo': 991901, 'InfoNo': 991902, 'Icon': 1, 'Group': 3, 'Priority': 1,
                  'SameHandle': 3, 'DiffHandle': 1}],
    # the sign-in chests (5, 15, 30, 50, 75 days signed), a bun, the celebration's prizes
    'PrizeType': [PRIZE(3095, (6501, 2), (3, 200)), PRIZE(3096, (6502, 2), (3, 500)), PRIZE(3097, (5101, 2), (3, 1000)),
                  PRIZE(3098, (5102, 1), (3, 2000)), PRIZE(3099, (5102, 2), (5902, 1)),
                  PRIZE(5901, (5901, 1)), PRIZE(5911, (6501, 3), (3, 200), (5902, 1)), PRIZE(5912, (5102, 1))],
    # bingo's 20 cells (Kind: 1-3 the head, second and third prizes, 0 an ordinary one); a board is 16 of them
    'BingoItemType': [{'Idx': 1, 'Kind': 1, 'ItemID': 5102, 'ItemNum': 1}, {'Idx': 2, 'Kind': 2, 'ItemID': 5902, 'ItemNum': 1},
                      {'Idx': 3, 'Kind': 3, 'ItemID': 3, 'ItemNum': 500}]
                     + [{'Idx': 4 + i, 'ItemID': it, 'ItemNum': n} for i, (it, n) in
                        enumerate([(6501, 1), (6502, 1), (3, 50), (5101, 1), (5901, 2), (6501, 2), (3, 100), (6502, 2),
                                   (5901, 5), (5902, 1), (3, 150), (6501, 3), (5101, 2), (3, 80), (5901, 3), (6502, 3), (3, 60)])],
    'ActData': [
        # feed BoBo (FeedBoBoSys): [0] most buns, [1] score that fills the bar, [2] VIP %, [3] guild %,
        # [4] seconds a round, [5] the day's flag (a round a day); its ActPrize's first row: a bun (paid once a bun)
        {'Idx': 19, 'ActID': 19, 'ActKind': 1, 'PrizeID': 5901, 'ValueAy': [20, 100, 0, 0, 30, 7110]},
        # the celebration's achievement pages (CelID ArchType2/3 -> ActID ACTRED 14 / ACTLINGGOT 15):
        # [0] the condition counted (ArchSys.EArchType 6, the role's level)
        {'Idx': 14, 'ActID': 14, 'ActKind': 1, 'PrizeID': 5914, 'ValueAy': [6]},
        {'Idx': 15, 'ActID': 15, 'ActKind': 1, 'PrizeID': 5915, 'ValueAy': [6]}],
    'ActPrize': [
        {'ID': 5901, 'InfoAy': [{'PrizeID': 5901}]},
        {'ID': 5914, 'InfoAy': [{'Value': 1, 'Explan': 17110, 'PrizeID': 5911, 'PrizeFlag': 5901},
                                {'Value': 2, 'Explan': 17110, 'PrizeID': 5912, 'PrizeFlag': 5902}]},
        {'ID': 5915, 'InfoAy': [{'Value': 1, 'Explan': 17110, 'PrizeID': 5911, 'PrizeFlag': 7101},
                                {'Value': 2, 'Explan': 17110, 'PrizeID': 5912, 'PrizeFlag': 7102}]}],
    # feed BoBo's open periods: every part of the day
    'ActTime': [{'Idx': 1, 'ActID': 19, 'OpenPeriod': [{'StartHour': 0, 'EndHour': 6}, {'StartHour': 6, 'EndHour': 12},
                                                       {'StartHour': 12, 'EndHour': 18}, {'StartHour': 18, 'EndHour': 24}]}],
    # UI088's pages: a vertical list (UIKind 1); label 1 shows the time left
    'CelebrationType': [{'ID': cel, 'IsOpen': 1, 'Name': name, 'UIKind': 1,
                         'CelLabel': [{'TextInfo': 991912, 'Unit': {'Depth': 1, 'PosX': 20000, 'PosY': 20000, 'Width': 30000, 'Height': 3000}}]}
                        for cel, name in [(10, 991910), (11, 991911)]],
}
