# Rows of the bag's open light and evolution, merged into rows.TABLES by the one line at the
# end of rows.py. UI071's evolution (EFunctionNum.EquipEvolution 46) opens at level 35 and its open
# light (EquipLight 47) at level 45, the levels UI071_Bag asks for after the function lock; the
# LvUpGuideType row of a level lists the functions it opens (GameServer.OpenedFunctions,
# LvUpGuideSys). The levels run to 45 (PrestigeExpType 3..45, 100 experience a level number).
# The game server's gift code LV45 (GameServer.SerialCodes) gives prize 5450: the experience of
# levels 1..44 and a twin of the copper helmet 5005 (what an evolution uses up). Open light is
# compound recipe 5450 of UI 133 (EquipGrowSys: the recipe whose first material is the item):
# a copper helmet and 2 iron ore make the lit copper helmet 5450.
TEXTS = {
    991450: '開光銅盔',
}
ROWS = {
    'LvUpGuideType': [
        {'Lv': 35, 'Msg1': 21586, 'OpenFunctionAy': [{'OpenFunction': 46}]},
        {'Lv': 45, 'Msg1': 21587, 'OpenFunctionAy': [{'OpenFunction': 47}]}],
    'ItemType': [
        {'ID': 5450, 'BitAy': 296, 'Name': 991450, 'Kind': 110, 'ColorLv': 2, 'LimitLV': 1, 'NumStack': 1, 'SellMoney': 60,
         'PicNo': 5005, 'BaseValueAy': [{'Kind': 1, 'UpBound': 20, 'DnBound': 20}]}],
    'CompoundItem': [{'ID': 5450, 'UI': 133, 'UI_Sort': 1, 'Kind': 110, 'ItemID': 5450, 'ItemNum': 1,
                      'CompoundItemAy': [{'ID': 5005, 'Num': 1}, {'ID': 5004, 'Num': 2}]}],
    'PrizeType': [
        {'ID': 5450, 'Reward': [{'ItemID': 7, 'Num': 100 + 250 + sum(100 * lv for lv in range(3, 45))},
                                {'ItemID': 5005, 'Num': 1}]}],
}
def extend(tables):
    """Levels 3..45 where no rows file gave them (level 45 is the last: its experience stays)."""
    for name, st, rows in tables:
        if name == 'PrestigeExpType':
            have = {r['Level'] for r in rows}
            rows += [{'Level': lv, 'Prestige': 100 * lv, 'Exp': 100 * lv, 'Grow': 2762}
                     for lv in range(3, 46) if lv not in have]
