# Rows of the warrior dungeon's prize warrior, skill inheriting (UI027) and warrior practice (UI025),
# merged into rows.TABLES by the one line at the end of rows.py.
# - Warrior 22 (Ma Chao, with a body as the starting warriors have) is the first warrior dungeon's appraisal
#   prize (PrizeType 1903: item 15, num = the warrior; UI048's Button_WarriorInfo shows him on UI017).
TEXTS = {12022: '馬超'}
ROWS = {
    'WarriorType': [
        {'ID': 22, 'Name': 12022, 'Sex': 1, 'Arms': 0, 'Job': 2, 'Rarity': 2, 'SkillAy': [1, 2],
         'BaseProp': {'STR': 27, 'INT': 10, 'LED': 17, 'POL': 10, 'SEP': 20},
         'GrowProp': {'STR': 27, 'INT': 10, 'LED': 17, 'POL': 10, 'SEP': 20}, 'GrowKind': 1, 'Rank': 1,
         'EvoModule': [1, 1, 1], 'Skeleton': 1}],
    'PrizeType': [{'ID': 1903, 'Reward': [{'ItemID': 15, 'Num': 22}]}],
}
