# Daily rows: missions of the day whose link (Movement 1, MovementID, Parameter as the page)
# opens the treasure page (UI060 page 0), the continuous battles (UI060 page 1) and bingo (UI777) from the daily
# page UI109, as rows_screens.LINK does for UI125/UI130; merged into rows.TABLES by the one line at the end of rows.py.
TEXTS = {992800: '尋寶探險', 992801: '連續戰役', 992802: '賓果抽獎'}
def LINK(i, ui, page, name):
    return {'ID': i, 'Type': 1, 'ActiveReward': 10, 'ConditionType': 16, 'Conditions': [1, 200, 1],
            'Sign': 3200 + i, 'Movement': 1, 'MovementID': ui, 'Parameter': page, 'Name': name,
            'PicturePrefix': 16120, 'PictureID': 109}
ROWS = {
    'DayMission': [LINK(61, 60, 0, 992800), LINK(62, 60, 1, 992801), LINK(63, 777, 0, 992802)],
}
