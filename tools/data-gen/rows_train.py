# Rows of the warriors' skills, training and recruiting, merged into rows.TABLES by the
# one line at the end of rows.py: a third class skill of each job (what UI131 changes a worn one
# for), the recruit token (SeekWarriorSys.ITEM_ID_SEEKWARRIOR, kind 164 solicitation), the warrior
# reward's item row, and the gold-ingot store's goods that are the source of the pub's gift (5201),
# the rank tab's tally (5202) and the token, paid in money.
def MONEY_GOODS(first_id, first_sort, goods):
    """Gold-ingot store goods (store 1, kind 0) of one item each, paid in money, ids and sorts from the first on."""
    return [{'ID': first_id + n, 'StoreNum': 1, 'Kind': 0, 'Sort': first_sort + n, 'Open': 1, 'ItemID': item, 'Num': 1,
             'PriceKind': 3, 'Pricing': price, 'Discount': price, 'LimitKind': 1, 'BuyKind': 1, 'CheckPlayerLv': 1}
            for n, (item, price) in enumerate(goods)]
TEXTS = {991701: '奇襲', 991702: '招募令', 20007: '戰力 {0}', 991703: '連斬', 991704: '鐵壁', 991705: '鼓舞'}
ROWS = {
    # 1702-1704 the warriors' three skill lines (WarriorType SkillAy_1..3, each the same skill at its three places)
    'SkillType': [{'ID': 1701, 'Name': 991701, 'Rank': 1, 'Kind': 1, 'UseType': 1, 'Target': 1, 'Range': 1}]
                 + [{'ID': 1702 + n, 'Name': 991703 + n, 'Rank': 1, 'Kind': 1, 'UseType': 1, 'Target': 1, 'Range': 1} for n in range(3)],
    'ClassSkill': [{'Idx': job * 10 + 3, 'ClassKind': job, 'Sort': 3, 'SkillKind': 1, 'SkillNo': 1701, 'SkillMaxLv': 10,
                    'LockLv': 1, 'SpendAy': list(range(1, 10))} for job in (1, 2, 3)],
    # item 15, a warrior in a reward (num = the warrior): its kind is what the reward reveal asks
    # (eMainKind.Warrior) before it shows the warrior got (UI086)
    'ItemType': [{'ID': 15, 'Name': 20488, 'Kind': 15},
                 {'ID': 6451, 'Name': 991702, 'Kind': 164, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 1}],
    'Store': MONEY_GOODS(1701, 3, [(5201, 30), (5202, 50), (6451, 50)]),
}
def extend(tables):
    # every warrior gets the three skill lines (UI017's simple view shows their third place); the pub's and
    # the recruits' Zhao Yun gets a body as the starting warriors have (model 1): UI086 shows the warrior got
    for name, st, rows in tables:
        if name == 'WarriorType':
            for r in rows:
                r.update({'SkillAy_%d' % n: [1701 + n] * 3 for n in (1, 2, 3)})
                if r['ID'] == 21:
                    r.update({'EvoModule': [1, 1, 1], 'Skeleton': 1})
