# Shop rows (stores, auction goods, daily missions and their boxes), merged into rows.TABLES by
# the one line at the end of rows.py.
TEXTS = {
    13003: '體力藥水', 20005: '購買', 20328: '價格', 21270: '確定購買{0}嗎？', 28092: '已售完',
    28097: '背包已滿', 980073: '錯誤代碼：{0}', 21150: '尚未開放', 20008: '{0}級',
    20478: '請輸入搜索物品', 28101: '找不到物品', 28104: '銀兩不足', 21250: '不能購買自己的物品',
    13025: '活動幣', 13047: '榮譽', 13048: '武鬥幣', 21248: '請選擇物品', 990461: '{0}不足', 20494: '請輸入搜索物品', 21249: '{0} x{1}', 210616: '不滿足領獎條件',
    110027: '活躍寶箱一', 110028: '活躍寶箱二', 16001: '每日登入', 36163: '選擇{0}', 36164: '取消{0}',
}
ROWS = {
    # gold-ingot store goods (store 1, kind 0: every opener of it passes store kind 0), and the exchange store's (253), paid in money
    'Store': [
        {'ID': 1, 'StoreNum': 1, 'Kind': 0, 'Sort': 1, 'Open': 1, 'ItemID': 6501, 'Num': 1, 'PriceKind': 1, 'Pricing': 100, 'Discount': 100, 'LimitKind': 1, 'BuyKind': 1, 'CheckPlayerLv': 1},
        {'ID': 2, 'StoreNum': 1, 'Kind': 0, 'Sort': 2, 'Open': 1, 'ItemID': 6502, 'Num': 5, 'PriceKind': 3, 'Pricing': 50, 'Discount': 50, 'LimitKind': 1, 'BuyKind': 1, 'CheckPlayerLv': 1},
        # the merit tab of the complex store (store 21), paid in activity coin (value 5)
        {'ID': 5, 'StoreNum': 21, 'Kind': 0, 'Sort': 1, 'Open': 1, 'ItemID': 6501, 'Num': 1, 'PriceKind': 5, 'Pricing': 10, 'Discount': 10, 'LimitKind': 1, 'BuyKind': 1},
        # the complex store's 武鬥商店 (store 24) paid in PK coin (value 28, a contest win's points) and its 榮譽商店
        # (store 25) paid in honor (value 27, an arena win's points)
        {'ID': 2401, 'StoreNum': 24, 'Kind': 0, 'Sort': 1, 'Open': 1, 'ItemID': 6502, 'Num': 1, 'PriceKind': 28, 'Pricing': 10, 'Discount': 10, 'LimitKind': 1, 'BuyKind': 1},
        {'ID': 2402, 'StoreNum': 24, 'Kind': 0, 'Sort': 2, 'Open': 1, 'ItemID': 6501, 'Num': 2, 'PriceKind': 28, 'Pricing': 20, 'Discount': 20, 'LimitKind': 1, 'BuyKind': 1},
        {'ID': 2501, 'StoreNum': 25, 'Kind': 0, 'Sort': 1, 'Open': 1, 'ItemID': 6501, 'Num': 1, 'PriceKind': 27, 'Pricing': 10, 'Discount': 10, 'LimitKind': 1, 'BuyKind': 1},
        {'ID': 2502, 'StoreNum': 25, 'Kind': 0, 'Sort': 2, 'Open': 1, 'ItemID': 6502, 'Num': 3, 'PriceKind': 27, 'Pricing': 20, 'Discount': 20, 'LimitKind': 1, 'BuyKind': 1},
        # the portable shop's Buy page (store 31), kind = the city of the scene it is used in (scene 1: city 1)
        {'ID': 6, 'StoreNum': 31, 'Kind': 1, 'Sort': 1, 'Open': 1, 'ItemID': 6502, 'Num': 1, 'PriceKind': 3, 'Pricing': 20, 'Discount': 20, 'LimitKind': 1, 'BuyKind': 1},
        {'ID': 3, 'StoreNum': 253, 'Kind': 1, 'Sort': 1, 'Open': 1, 'ItemID': 6502, 'Num': 1, 'PriceKind': 3, 'Pricing': 20, 'Discount': 20, 'LimitKind': 1, 'BuyKind': 1},
        {'ID': 4, 'StoreNum': 253, 'Kind': 1, 'Sort': 2, 'Open': 1, 'ItemID': 6501, 'Num': 2, 'PriceKind': 3, 'Pricing': 30, 'Discount': 30, 'LimitKind': 1, 'BuyKind': 1},
    ],
    # a consumable the auction house trades: a potion (152), not a formation book (151, which
    # needs its FormationType row), beside the potion 6501 of rows.py (ids 1 and 3 are gold and money)
    # and the activity coin (value 5) the merit tab is paid in, named in its not-enough hint (so are honor 27 and PK coin 28)
    'ItemType': [{'ID': 6502, 'Name': 13003, 'Kind': 152, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 5},
                 {'ID': 5, 'Name': 13025, 'Kind': 5, 'ColorLv': 1}, {'ID': 27, 'Name': 13047, 'Kind': 27, 'ColorLv': 1},
                 {'ID': 28, 'Name': 13048, 'Kind': 28, 'ColorLv': 1}],
    # one daily mission worth 20 activity points, and the daily activity boxes (act prize 6); the
    # first box pays 2 potions, 50 money and 20 experience
    'DayMission': [{'ID': 1, 'Type': 1, 'ActiveReward': 20, 'Sign': 3001, 'Name': 16001,
                    'PicturePrefix': 16120, 'PictureID': 109}],
    'ActPrize': [{'ID': 6, 'InfoAy': [{'Value': 20, 'PrizeID': 1601, 'PrizeFlag': 3101}, {'Value': 40, 'PrizeID': 1, 'PrizeFlag': 3102}]}],
    'PrizeType': [{'ID': 1601, 'Reward': [{'ItemID': 6502, 'Num': 2}, {'ItemID': 3, 'Num': 50}, {'ItemID': 7, 'Num': 20}]}],
}
def extend(tables):
    for name, st, rows in tables:
        if name == 'LoadText':
            have = {r['stringID'] for r in rows}
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items()) if k not in have]
        elif name == 'Store':
            rows[:] = ROWS['Store']
        elif name in ROWS:
            rows += ROWS[name]
