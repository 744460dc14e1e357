# The functions a level opens (GPlayerData.FunctionLock, checked by GFunction.CheckFunctionLock):
# each OpenFunction of the LvUpGuideType rows up to the role's level. The game server sends them in
# the role's entry (001-073), the client adds a level's own when it reaches it (LvUpGuideSys).
# Level 2 also opens the auction (EFunctionNum.Auction 17: UI002.OpenAuction opens UI074).
# Level 20 opens the contest (EFunctionNum.BattleContest 28: UI140's 比武挑戰 tile, act 4), the level
# ContestSys.GetPoints takes for the contest's (act 4's LvLimit, 20 where the row gives none).
# A locked function's message is text 990463 (GFunction.CheckFunctionLock).
TEXTS = {990463: '此功能尚未開啟'}
def extend(tables):
    for name, st, rows in tables:
        if name == 'LvUpGuideType':
            for row in rows:
                if row['Lv'] == 2:
                    row['OpenFunctionAy'] = row['OpenFunctionAy'] + [{'OpenFunction': 17}]
            rows.append({'Lv': 20, 'Msg1': 16110, 'OpenFunctionAy': [{'OpenFunction': 28}]})
        elif name == 'LoadText':
            have = {r['stringID'] for r in rows}
            rows += [{'stringID': k, 'Text': v} for k, v in sorted(TEXTS.items()) if k not in have]
