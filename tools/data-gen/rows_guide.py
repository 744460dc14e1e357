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
    # the officer preview's (UI024) low tier: its six ranks from the line's start (a warrior's foot line from 2, the
    # player's from 101; rank 1 and 2 are rows_warriors'), levels 1..3, each adding to attribute 1 (no names: "[0]")
    'RankType': [{'ID': i, 'OfficeType': 1, 'OfficeLevel': 1 + (i - start) // 2, 'Prop': [{'Kind': 1, 'Value': 5 * (i - start + 1)}]}
                 for start, ids in ((2, range(3, 8)), (101, range(101, 107))) for i in ids],
}
REDDOT = [{'index': 1, 'kind': 0, 'infoID': 991510, 'materialKind': 3, 'materialID': 2, 'levelLimit': 1,
           'reddotCheckKind': 16000, 'prizeID': 1, 'missionInfo': 991511}]
def extend(tables, merge):
    merge(__import__(__name__))
    tables.append(('ReddotInfo', 'sReddotInfo', REDDOT))
