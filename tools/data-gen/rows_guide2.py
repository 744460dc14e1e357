# The game guide's second row and the formation item in store 1, added to rows.TABLES by the one line at the end of rows.py.
# - The game guide (UI134) gets a second row of the training kind, 武將升級: its action runs event 9621, effect 272
#   (panel shortcut) mode 1, TrainOverviewSys.OpenUIPage(WarriorLvUp): UI022's level page, where a recruit's level
#   rises from the exp pool (its skills stay; UI015's skill level-up then raises them up to the new level). Nothing
#   else opens that page by a click (the battle result's training list has no screen; UI002's training button opens
#   the rank page, UI015's the star page); row 1 (mode 0, UI015) stays as it is.
# - Store 1 (kind 0, the gold-ingot store's money goods) sells the formation portable item 6567 for money: each use of
#   it opens UI028 once and is used up, and a training's book is taken back only on UI028 once its hour is over (the
#   quick finish asks gold), so a role that left the page needs another to come back (the start bag holds one).
from rows_pvp import V, OP, NULL
LEVEL_EVENT = 9621
TEXTS = {993000: '武將升級', 993001: '以軍功提升武將等級，技能可再隨之提升。'}
ROWS = {
    'EventStorage': [{'EventID': LEVEL_EVENT, 'TriggerType': 2, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 1,
                      'OperationAy': [OP((0, 0), (0, 0))], 'ConditionAy': [V(1)], 'MixProcessAy': [V(272, 22, 1)]}],
    'Store': [{'ID': 1704, 'StoreNum': 1, 'Kind': 0, 'Sort': 6, 'Open': 1, 'ItemID': 6567, 'Num': 1, 'PriceKind': 3,
               'Pricing': 20, 'Discount': 20, 'LimitKind': 1, 'BuyKind': 1, 'CheckPlayerLv': 1}],
}
GUIDE = {'index': 2, 'kind': 0, 'infoID': 993000, 'materialKind': 3, 'materialID': 2, 'levelLimit': 1,
         'reddotCheckKind': 16000, 'prizeID': 0, 'missionInfo': 993001, 'eventID': LEVEL_EVENT}
def extend(tables):
    for name, st, rows in tables:
        if name == 'ReddotInfo':
            rows.append(dict(GUIDE))
