# Rows of item details, the rank prize mail, the serial number answers, merged into
# rows.TABLES by the one line at the end of rows.py: the wooden sword (2) and the iron helmet (5001)
# are one equipment set (SetOfEquip 1), whose row the detail screen (UI072) needs to open.
TEXTS = {
    992000: '初陣套裝', 320565: '{0}件套效果',
    # the level board's step prize, mailed (system item mail of a prize row)
    992001: '排行獎勵', 992002: '排行榜名次獎勵，請收取附件。',
    # 028-001 refused: no such code, this role used it
    992003: '序號錯誤', 992004: '此序號已使用過',
    # each reward a prize gives (GFunction.GetPrizeShowMessage): {0} is "{item name} x{count}"
    990462: '獲得{0}',
}
ROWS = {
    # set 1: the sword and the helmet; worn together, +10 of value kind 1 and 2
    'EquipmentSet': [{'ID': 1, 'SetName': 992000, 'SetAy': [2, 5001],
                      'EquipSetValueAy': [{'Kind01': 1, 'Value01': 10, 'Kind02': 2, 'Value02': 10}]}],
}
def extend(tables):
    """The shipped rows it changes (rows.merge adds the rest)."""
    for name, st, rows in tables:
        if name == 'ItemType':
            for r in rows:
                if r['ID'] in (2, 5001):
                    r['SetOfEquip'] = 1
