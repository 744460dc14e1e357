# The daily page's activity (UI109), merged into rows.TABLES by the one line at the end of rows.py.
# The day's login mission (DayMission 1: no condition, so done once logged in; 20 points, the first chest's limit)
# was named by text 16001, which rows.py had already given the level board: it gets a name of its own. The page's
# activity total (110074) and each chest's limit (110076) get their texts, so a player sees the points a chest needs.
TEXTS = {992200: '每日登入', 110074: '活躍度：{0}', 110076: '{0}活躍'}
def extend(tables):
    for name, st, rows in tables:
        if name == 'LoadText':
            have = {r['stringID'] for r in rows}
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items()) if k not in have]
        elif name == 'DayMission':
            for r in rows:
                if r['ID'] == 1 and r.get('Name') == 16001:
                    r['Name'] = 992200
