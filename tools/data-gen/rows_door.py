# The activity door's entrances (UI140, ActiveDoorSys: ActData rows with UIID 2, a tab by UIKind 1
# welfare, 2 adventure, 3 sports), merged into rows.TABLES by the one line at the end of rows.py.
# ValueAy [6] title, [7] background (T_140), [8] message, [9] the DayMission row whose link a click
# follows; CommonValueAy the red dot (EReddotKind, its sub kind): 16000 none, 12000/1 contest attacks left.
TEXTS = {
    961401: '完成每日任務，領取活躍寶箱', 961402: '攻下城池，贏取豐厚獎勵',
    961403: '挑戰對手，提升比武排名', 961404: '擂台爭霸，勇奪榜首',
}
def DOOR(idx, act, kind, title, msg, link, dot=(16000, 0)):
    return {'Idx': idx, 'ActID': act, 'UIID': 2, 'UIKind': kind, 'CommonValueAy': list(dot),
            'ValueAy': [0] * 6 + [title, 140, msg, link]}
ROWS = {
    # welfare: the daily page (a link only: Type 0 is in no mission list); adventure: the siege (link 13);
    # sports: the contest (act 4, as ActiveDoorUnit and ContestSys know it; link 11) and the arena (act 18; link 12)
    'ActData': [DOOR(141, 141, 1, 17002, 961401, 15), DOOR(142, 142, 2, 16112, 961402, 13),
                DOOR(143, 4, 3, 16110, 961403, 11, (12000, 1)), DOOR(144, 18, 3, 16111, 961404, 12)],
    'DayMission': [{'ID': 15, 'Type': 0, 'Movement': 1, 'MovementID': 109, 'Name': 17002,
                    'PicturePrefix': 16120, 'PictureID': 109}],
}
def extend(tables):
    for name, st, rows in tables:
        if name == 'LoadText':
            have = {r['stringID'] for r in rows}
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items()) if k not in have]
        elif name in ROWS:
            have = {r.get('Idx', r.get('ID')) for r in rows}
            assert not have & {r.get('Idx', r.get('ID')) for r in ROWS[name]}, name
            rows += ROWS[name]
