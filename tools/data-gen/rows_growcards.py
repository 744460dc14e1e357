# Grow levels to the top of GrowItemSys.GROW_UP_LIMIT (20), a second warrior card and combination,
# and the portable formation item, merged into rows.TABLES by the one line at the end of
# rows.py (extend: the shipped GrowItem rows stop at level 2 and the start prize gets two items).
TEXTS = {
    992400: '趙雲卡', 992401: '桃園之組', 992402: '隨身陣法台', 992403: '主公與趙雲同心，全軍智力提升。',
}
ROWS = {
    'ItemType': [
        # card 2 of warrior 21 (as 5006 for card 1: base value 0 warrior and feed experience, 1 card index and rate)
        {'ID': 5008, 'BitAy': 24, 'Name': 992400, 'Kind': 154, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 1,
         'BaseValueAy': [{'Kind': 0, 'UpBound': 21, 'DnBound': 10}, {'Kind': 2, 'UpBound': 150}]},
        # the portable formation item: base value 0 kind 2 = BagSys.ePorableItemKind.Formation (opens UI028)
        {'ID': 6567, 'BitAy': 24, 'Name': 992402, 'Kind': 155, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 1,
         'BaseValueAy': [{'Kind': 2}]},
    ],
    # card 2 (flag 3302) of warrior 21; four levels of 10/20/30/40 experience
    'CardType': [{'Index': 2, 'SortIdx': 2, 'Flag': 3302, 'Country': 0, 'WarriorID': 21, 'Genre': 2,
                  'Effects': [{'AddAttrs': [{'Kind': 2, 'Value': 5}], 'NeedExp': n, 'Socre': 1} for n in (10, 20, 30, 40)]}],
    # the combination of cards 1 and 2
    'CardCombin': [{'Index': 2, 'SortIdx': 2, 'Name': 992401, 'Biography': 992403, 'Icon': 1, 'IDs': [1, 2], 'Country': 0,
                    'Attrs': [{'Kind': 2, 'Value': 20}]}],
}


def extend(tables):
    import sys, rows
    rows.merge(sys.modules[__name__])
    for name, st, rs in tables:
        if name == 'GrowItem':
            # levels 3..20 as the shipped 0..2 (GrowItemSys reads the next level's row up to the limit)
            have = {r['Lv'] for r in rs}
            rs += [{'Lv': lv, 'RateAy': [{'Rate': 500, 'ItemNum': 1}, {'Rate': 1000, 'ItemNum': 1}],
                    'GrowDataAy': [{'ItemRate': 100, 'ItemNum': 1, 'GetValue': 2, 'NeedValue': 5, 'MoneyCost': 10 * lv}] * 5}
                   for lv in range(3, 21) if lv not in have]
        elif name == 'PrizeType':
            for r in rs:
                if r['ID'] == 5000:
                    r['Reward'] += [{'ItemID': 5008, 'Num': 1}, {'ItemID': 6567, 'Num': 1}]
