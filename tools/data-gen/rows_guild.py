# The guild's activities (UI138, its kind its page), merged into rows.TABLES by the one line at the end of rows.py.
# FactionSys lists the ActData rows of UIID 3 (activities) and 4 (services) of the guild's camp (UIKind 0: every
# camp) on UI137's info page; ValueAy [6] the title, [9] the DayMission row whose link a click follows (Movement 1,
# UI 138, Parameter the kind: 1 box, 2 punch-in, 3 salaries, 4 hall of fame, 5 donate, 6 fight), as the activity
# door's rows. Box (act 35): ActPrize tiers [Value] last week's contributions of the guild, [PrizeFlag] boxes; ValueAy[0]
# the prize a handed box mails. Punch-in (act 7) and salaries (act 32): tiers [Value] yesterday's punch-ins / the
# member's last week's contributions, [PrizeID] what the button gives. Donate (act 31): rows 0-2 the three donations
# (Reward[0] contribution, Reward[1] guild funds), row 3 the day's donations by rank (Value, Explan, PrizeID,
# PrizeFlag: leader, deputy, adviser, member). Fight (act 38, prize rows ActPrize 57 as UI138 reads them).
TEXTS = {
    210174: '軍團寶箱', 210347: '本週新增寶箱：{0}', 210348: '現有寶箱：{0}', 210392: '軍團沒有可發放的寶箱',
    210291: '軍團打卡', 210358: '每日打卡一次，昨日打卡人數越多獎勵越好', 210359: '昨日打卡', 210360: '今日打卡',
    210361: '領取', 210362: '獎勵內容', 210296: '軍團薪資', 210363: '每日依上週貢獻領取薪資', 210364: '上週貢獻',
    210365: '今日薪資', 210293: '軍團名人堂', 210366: '成員登上排行榜，每日可領上榜獎勵', 210413: '上榜人次',
    210414: '可領獎勵', 210367: '上榜獎勵', 210314: '軍團捐獻', 210353: '貢獻+{0}　軍團資金+{1}',
    210354: '本週個人貢獻：{0}', 210355: '本週軍團貢獻：{0}', 210356: '今日可捐獻：{0}次', 210449: '軍團戰',
    210471: '報名參加軍團戰，為軍團爭光', 210472: '開戰時間', 210473: '每週六 20:00', 210474: '戰場',
    210475: '軍團戰場', 210476: '報名', 210477: '已報名', 210478: '戰鬥獎勵',
    990260: '軍團長', 990261: '副軍團長', 990262: '軍師', 990263: '團員',
    993800: '打卡獎勵', 993801: '昨日5人打卡', 993802: '基本薪資', 993803: '上週貢獻100', 993804: '軍團戰勝利', 993805: '軍團戰參戰',
}
def ACT(idx, act, uiid, kind, title, prize=0, value0=0):
    return {'Idx': idx, 'ActID': act, 'UIID': uiid, 'PrizeID': prize, 'ValueAy': [value0] + [0] * 5 + [title, 0, 0, 1380 + kind]}
def LINK(kind, title):
    return {'ID': 1380 + kind, 'Type': 0, 'Movement': 1, 'MovementID': 138, 'Parameter': kind, 'Name': title}
MONEY = lambda n: [{'ItemID': 3, 'Num': n}]
ROWS = {
    'ActData': [ACT(35, 35, 4, 1, 210174, 1035, 1381), ACT(7, 7, 4, 2, 210291, 1007), ACT(32, 32, 4, 3, 210296, 1032),
                ACT(31, 31, 3, 5, 210314, 1031)],
    'DayMission': [LINK(k, t) for k, t in [(1, 210174), (2, 210291), (3, 210296), (4, 210293), (5, 210314), (6, 210449)]],
    'PrizeType': [{'ID': 1381, 'Reward': MONEY(1000)}, {'ID': 1382, 'Reward': MONEY(200)}, {'ID': 1383, 'Reward': MONEY(500)},
                  {'ID': 1384, 'Reward': MONEY(300)}, {'ID': 1385, 'Reward': MONEY(800)}]
                 + [{'ID': 1386 + i, 'Reward': [{'Num': c}, {'Num': 10 * c}]} for i, c in enumerate([10, 20, 30])],
    'ActPrize': [{'ID': 1035, 'InfoAy': [{'Value': v, 'PrizeFlag': n} for v, n in [(100, 1), (300, 2), (600, 3)]]},
                 {'ID': 1007, 'InfoAy': [{'Value': 0, 'Explan': 993800, 'PrizeID': 1382}, {'Value': 5, 'Explan': 993801, 'PrizeID': 1383}]},
                 {'ID': 1032, 'InfoAy': [{'Value': 0, 'Explan': 993802, 'PrizeID': 1384}, {'Value': 100, 'Explan': 993803, 'PrizeID': 1385}]},
                 {'ID': 1031, 'InfoAy': [{'PrizeID': 1386}, {'PrizeID': 1387}, {'PrizeID': 1388},
                                         {'Value': 5, 'Explan': 4, 'PrizeID': 3, 'PrizeFlag': 3}]},
                 {'ID': 57, 'InfoAy': [{'Explan': 993804, 'PrizeID': 1103}, {'Explan': 993805, 'PrizeID': 1102}]}],
}
# the hall of fame (act 34, rows_ui999) and the ranked act 38 (rows_active) join the list
LISTED = {34: ACT(34, 34, 4, 4, 210293, 1034), 38: ACT(38, 38, 3, 6, 210449, 1150)}
def extend(tables):
    for name, st, rows in tables:
        if name == 'LoadText':
            have = {r['stringID'] for r in rows}
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items()) if k not in have]
        elif name in ROWS:
            have = {r.get('Idx', r.get('ID')) for r in rows}
            assert not have & {r.get('Idx', r.get('ID')) for r in ROWS[name]}, name
            rows += ROWS[name]
        if name == 'ActData':
            for r in rows:
                if r['Idx'] in LISTED:
                    r.update({k: LISTED[r['Idx']][k] for k in ('UIID', 'ValueAy')})
