# Rows of the seek-warrior (UI073) and VIP (UI083) screens, merged into rows.TABLES by the one line at
# the end of rows.py: seek area 1 (its area row, no flag: open) with Zhao Yun (purple) and warrior 1
# (blue), from level 2 also its item draws (rows without a warrior after the area's row, one of ItemID
# each; a one-draw of an item may meet UI073's sudden event); the VIP gift of each VIP level 1..20
# (store RankGift 26, one-time: BuySign), a gift box of prize 5301, and the VIP level names
# GFunction.GetVipName reads (990390 + level).
TEXTS = {17501: 'VIP禮包'}
TEXTS.update({990390 + lv: 'VIP%d' % lv for lv in range(21)})
ROWS = {
    'SeekWarrior': [{'ID': 3, 'Kind': 1}, {'ID': 4, 'Kind': 1, 'WarriorID': 21}, {'ID': 5, 'Kind': 1, 'WarriorID': 1}]
                   + [{'ID': 6 + n, 'Kind': 1, 'ItemID': item, 'Lv': 2} for n, item in enumerate([6501, 6502, 5202])],
    'ItemType': [{'ID': 5301, 'BitAy': 24, 'Name': 17501, 'Kind': 194, 'ColorLv': 3, 'NumStack': 99, 'SellMoney': 1,
                  'BaseValueAy': [{'Kind': 0, 'UpBound': 5301}]}],
    'PrizeType': [{'ID': 5301, 'Reward': [{'ItemID': 5002, 'Num': 1}, {'ItemID': 3, 'Num': 100}]}],
    'Store': [{'ID': 2600 + lv, 'StoreNum': 26, 'Kind': 0, 'Sort': lv, 'Open': 1, 'ItemID': 5301, 'Num': 1, 'PriceKind': 1,
               'Pricing': 100 * lv, 'Discount': 50 * lv, 'LimitKind': 1, 'BuyKind': 2, 'BuySign': 3400 + lv}
              for lv in range(1, 21)],
}
