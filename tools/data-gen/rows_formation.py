# Formation rows (FormationSys, UI013/UI028/UI029/UI031), merged into rows.TABLES by the one line at
# the end of rows.py: formation type 1 and its book, item 5401 (kind 151 ItemSys.eItemKind.FormationBook_151,
# SetOfEquip the FormationType row, BitAy 8: the bag's detail button), which a new role's bag
# starts with (the start prize 5000 of rows_items gets one).
TEXTS = {991650: '陣法書', 991651: '基本陣', 991652: '全軍攻擊提升。'}
ROWS = {
    'ItemType': [{'ID': 5401, 'BitAy': 8, 'Name': 991650, 'Kind': 151, 'ColorLv': 1, 'NumStack': 1, 'SellMoney': 10, 'SetOfEquip': 1}],
    # effect 0 (rank 0 on): the whole army (TargetKind 0 eFormationEffectTarget.Army) +10 attack
    # (ValueKind 1), +2 a book level; effect 1 (rank 1 on) +5 more
    'FormationType': [{'ID': 1, 'NameStr': 991651, 'InfoStr': 991652, 'IconNo': 1,
                       'EffectAy': [{'Target': 0, 'TargetKind': 0, 'ValueKind': 1, 'BaseValue': 10, 'UpValue': 2},
                                    {'Target': 0, 'TargetKind': 0, 'ValueKind': 1, 'BaseValue': 5, 'UpValue': 1}]}],
}
def extend(tables):
    import sys, rows
    rows.merge(sys.modules[__name__])
    for name, st, rs in tables:
        if name == 'PrizeType':
            for r in rs:
                if r['ID'] == 5000:
                    r['Reward'].append({'ItemID': 5401, 'Num': 1})
