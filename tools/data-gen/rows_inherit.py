# Rows of the warrior dungeon's prize warrior, skill inheriting (UI027) and warrior practice (UI025),
# merged into rows.TABLES by the one line at the end of rows.py.
# - Warrior 22 (Ma Chao, with a body as the starting warriors have) is the first warrior dungeon's appraisal
#   prize (PrizeType 1903: item 15, num = the warrior; UI048's Button_WarriorInfo shows him on UI017).
# - UI022's promotion: its box (20249, 20844, 20245, 28053, the rank levels 69501-69503, 20001 its OK) and its success
#   page (20845 the rank's, 21582 the star's, 21603 a star without a new skill).
TEXTS = {12022: '馬超',
         20249: '武將晉升', 20844: '確定讓{0}晉升嗎？', 20245: '目前官職：{0}{1}', 28053: '晉升官職：{0}{1}',
         69501: '一階', 69502: '二階', 69503: '三階', 20001: '確定',
         20845: '晉升為{0}！', 21582: '{0}升至{1}星！', 21603: '此星級沒有新技能'}
ROWS = {
    'WarriorType': [
        {'ID': 22, 'Name': 12022, 'Sex': 1, 'Arms': 0, 'Job': 2, 'Rarity': 2, 'SkillAy': [1, 2],
         'BaseProp': {'STR': 27, 'INT': 10, 'LED': 17, 'POL': 10, 'SEP': 20},
         'GrowProp': {'STR': 27, 'INT': 10, 'LED': 17, 'POL': 10, 'SEP': 20}, 'GrowKind': 1, 'Rank': 1,
         'EvoModule': [1, 1, 1], 'Skeleton': 1}],
    'PrizeType': [{'ID': 1903, 'Reward': [{'ItemID': 15, 'Num': 22}]}],
}
