# Rows of the warriors' skills, training and recruiting (issue 17), merged into rows.TABLES by the
# one line at the end of rows.py: a third class skill of each job (what UI131 changes a worn one
# for), the recruit token (SeekWarriorSys.ITEM_ID_SEEKWARRIOR, kind 164 solicitation), and the
# gold-ingot store's goods that are the source of the pub's gift (5201), the rank tab's tally
# (5202) and the token, paid in money.
TEXTS = {991701: '奇襲', 991702: '招募令'}
ROWS = {
    'SkillType': [{'ID': 1701, 'Name': 991701, 'Rank': 1, 'Kind': 1, 'UseType': 1, 'Target': 1, 'Range': 1}],
    'ClassSkill': [{'Idx': job * 10 + 3, 'ClassKind': job, 'Sort': 3, 'SkillKind': 1, 'SkillNo': 1701, 'SkillMaxLv': 10,
                    'LockLv': 1, 'SpendAy': list(range(1, 10))} for job in (1, 2, 3)],
    'ItemType': [{'ID': 6451, 'Name': 991702, 'Kind': 164, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 1}],
    'Store': [{'ID': 1700 + n, 'StoreNum': 1, 'Kind': 0, 'Sort': 2 + n, 'Open': 1, 'ItemID': item, 'Num': 1, 'PriceKind': 3,
               'Pricing': price, 'Discount': price, 'LimitKind': 1, 'BuyKind': 1, 'CheckPlayerLv': 1}
              for n, (item, price) in enumerate([(5201, 30), (5202, 50), (6451, 50)], 1)],
}
