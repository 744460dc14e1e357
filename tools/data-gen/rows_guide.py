# The new-hand book's tips (TipType, UI057: a root title per MaxIdx, its tips' titles and texts) and the game
# guide's entries (ReddotInfo, UI134: one guide of kind 0 with prize 1), added to rows.TABLES by the one line
# at the end of rows.py (ReddotInfo is a table of its own: GData hands its rows to ReddotSys).
TEXTS = {
    991500: '遊戲入門', 991501: '移動', 991502: '點擊地面或使用搖桿移動角色。',
    991503: '任務', 991504: '點擊任務欄前往任務地點。',
    991510: '武將培養', 991511: '提升武將等級，增強戰力。',
}
ROWS = {
    'TipType': [{'ID': 1, 'MaxTitleNo': 991500, 'MaxIdx': 1, 'MinTitleNo': 991501, 'MsgNo': 991502},
                {'ID': 2, 'MaxTitleNo': 991500, 'MaxIdx': 1, 'MinTitleNo': 991503, 'MsgNo': 991504}],
}
REDDOT = [{'index': 1, 'kind': 0, 'infoID': 991510, 'materialKind': 3, 'materialID': 2, 'levelLimit': 1,
           'reddotCheckKind': 16000, 'prizeID': 1, 'missionInfo': 991511}]
def extend(tables, merge):
    merge(__import__(__name__))
    tables.append(('ReddotInfo', 'sReddotInfo', REDDOT))
