# Screen rows (SCREENRUN2): the leaderboard's board-type title, the class skills, daily missions whose link
# opens the contest (UI125), the tourney (UI130) and the siege (UI118) pages, merged into
# rows.TABLES by the one line at the end of rows.py.
TEXTS = {
    16100: '排行榜', 16101: '等級排行',
    16110: '比武挑戰', 16111: '擂台爭霸', 16112: '攻城掠地',
    # RemindUnit's rows: 提醒樣板 (reminder), 好友姓名 (friend's name)
    16113: '好友提醒',
    # the daily page's row picture (DailyEvent.Picture): this text formats the row's PictureID
    16120: 'bk{0:000}',
}
# a mission of the day (Type 1) counted by a role byte count (Times: width 1, count 200, once)
# with a UI link (Movement 1) to the screen MovementID, pictured bk109 (PIC)
PIC = {'PicturePrefix': 16120, 'PictureID': 109}
def LINK(i, ui, name):
    return {'ID': i, 'Type': 1, 'ActiveReward': 10, 'ConditionType': 16, 'Conditions': [1, 200, 1],
            'Sign': 3220 + i, 'Movement': 1, 'MovementID': ui, 'Name': name, **PIC}
ROWS = {
    # board type 1's title: LeaderboardSys reads text StringBaseId + type
    'Bstring': [{'Kind': 7, 'StringBaseId': 16100}],
    # ... and one whose link opens the friend reminders (UI115)
    'DayMission': [LINK(11, 125, 16110), LINK(12, 130, 16111), LINK(13, 118, 16112), LINK(14, 115, 16113)],
    # each job's class skills (the skill page, UI131): the two skills the warriors of rows.py hold
    'ClassSkill': [{'Idx': job * 10 + n, 'ClassKind': job, 'Sort': n, 'SkillKind': 1, 'SkillNo': n, 'SkillMaxLv': 10,
                    'LockLv': 1, 'SpendAy': list(range(1, 10))} for job in (1, 2, 3) for n in (1, 2)],
}
def extend(tables):
    for name, st, rows in tables:
        if name == 'LoadText':
            have = {r['stringID'] for r in rows}
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items()) if k not in have]
        elif name == 'ActPrize':
            # the daily page (UI109) shows its activity boxes four at a time: boxes 3 and 4
            for r in rows:
                if r['ID'] == 6 and len(r['InfoAy']) < 4:
                    r['InfoAy'] += [{'Value': 60, 'PrizeID': 1, 'PrizeFlag': 3103}, {'Value': 80, 'PrizeID': 1, 'PrizeFlag': 3104}]
        elif name == 'ItemType':
            # the grow tickets open the grow-item options page (UI126) from the bag: their bag
            # buttons are detail (position 4) and grow item (6)
            for r in rows:
                if r['ID'] in (6521, 6522) and not r.get('BitAy'):
                    r['BitAy'] = 40
        if name in ROWS:
            rows += ROWS[name]
