# The functions a level opens (GPlayerData.FunctionLock, checked by GFunction.CheckFunctionLock):
# each OpenFunction of the LvUpGuideType rows up to the role's level. The game server sends them in
# the role's entry (001-073), the client adds a level's own when it reaches it (LvUpGuideSys).
# Level 2 also opens the auction (EFunctionNum.Auction 17: UI002.OpenAuction opens UI074).
def extend(tables):
    for name, st, rows in tables:
        if name == 'LvUpGuideType':
            for row in rows:
                if row['Lv'] == 2:
                    row['OpenFunctionAy'] = row['OpenFunctionAy'] + [{'OpenFunction': 17}]
