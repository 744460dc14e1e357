# Warriors rows: a pub warrior (kind 101) won over with gifts, the gift, the first two ranks of
# promotion and two talents of the first talent page; merged into rows.TABLES by the one line at
# the end of rows.py.
TEXTS = {
    12021: '趙雲', 13601: '美食', 13602: '虎符', 13701: '校尉', 13702: '都尉', 13801: '武勇',
    13901: '趙雲喜歡美食', 13902: '趙雲送你一份禮物', 14201: '強攻', 14202: '堅守',
    28100: '收下失敗', 100126: '點數不足', 20117: '酒館',
    # the talent reset's box (UI033 Rest): the points given back, the gold held
    20716: '重置天賦', 20725: '重置返還{0}點天賦點數（金元寶：{1}）', 20001: '確定',
}
ROWS = {
    'WarriorType': [
        {'ID': 21, 'Name': 12021, 'Sex': 1, 'Arms': 1, 'Job': 2, 'Rarity': 2, 'SkillAy': [1, 2],
         'BaseProp': {'STR': 26, 'INT': 14, 'LED': 18, 'POL': 12, 'SEP': 18},
         'GrowProp': {'STR': 26, 'INT': 14, 'LED': 18, 'POL': 12, 'SEP': 18}, 'GrowKind': 1, 'Rank': 1}],
    # the jobs' rates (percent) turning the five base values into the battle values
    # (GCalculate.CountManAddTemp): 1 a balanced fighter, 2 an attacker, 3 a quick one
    'ClassRate': [{'ID': 1, 'Hp1': 100, 'Hp2': 100, 'Atk1': 100, 'Atk2': 20, 'Matk1': 100, 'Matk2': 20, 'Def': 50,
                   'Heal': 30, 'Spd': 100, 'Hit': 100, 'Dodge': 100, 'AtkBack': 10, 'Guard': 5, 'GuardValue': 100,
                   'BuffHit': 10, 'BuffDodge': 10, 'SpAdd': 100, 'BreakAdd': 10, 'ArmorDec': 10},
                  {'ID': 2, 'Hp1': 90, 'Hp2': 100, 'Atk1': 120, 'Atk2': 20, 'Matk1': 60, 'Matk2': 10, 'Def': 40,
                   'Heal': 20, 'Spd': 100, 'Hit': 110, 'Dodge': 90, 'AtkBack': 15, 'Guard': 3, 'GuardValue': 90,
                   'BuffHit': 10, 'BuffDodge': 5, 'SpAdd': 100, 'BreakAdd': 20, 'ArmorDec': 10},
                  {'ID': 3, 'Hp1': 80, 'Hp2': 100, 'Atk1': 110, 'Atk2': 10, 'Matk1': 60, 'Matk2': 10, 'Def': 35,
                   'Heal': 20, 'Spd': 120, 'Hit': 120, 'Dodge': 120, 'AtkBack': 10, 'Guard': 2, 'GuardValue': 80,
                   'BuffHit': 15, 'BuffDodge': 10, 'SpAdd': 110, 'BreakAdd': 10, 'ArmorDec': 20}],
    # stars 1..7 (the warrior's Rank; 7 the top): Addition the base values' percent; Item what the
    # next star takes: 0 a spare twin of the warrior (the n-th 0 n twins), 65535 nothing, else a bag item
    'WarriorStar': [{'ID': n, 'Addition': 100 + 10 * (n - 1),
                     'Item': [{'ID': 0, 'Num': 1}] * min(n - 1, 3) + [{'ID': 5202, 'Num': n - 1}] * (n > 1)
                             + [{'ID': 65535, 'Num': 0}] * (4 - min(n - 1, 3) - (n > 1))}
                    for n in range(1, 8)],
    # the skills the talents raise
    'SkillType': [{'ID': 201, 'Name': 14201, 'Rank': 1, 'Kind': 3, 'UseType': 1, 'Target': 1, 'Range': 1},
                  {'ID': 202, 'Name': 14202, 'Rank': 1, 'Kind': 3, 'UseType': 1, 'Target': 1, 'Range': 1}],
    # pub 101: the area row (no warrior, no flag) and Zhao Yun, who likes food (need 1) and joins at 30
    'SeekWarrior': [{'ID': 1, 'Kind': 101},
                    {'ID': 2, 'Kind': 101, 'WarriorID': 21, 'LimitValue': 30, 'Lv': 1, 'Time': 1, 'Need': 1,
                     'giftHint': 13901, 'giftGet': 13902}],
    # 5201 a gift of food (kind 162) worth 10 feeling; 5202 the tally promotions take
    'ItemType': [{'ID': 5201, 'Name': 13601, 'Kind': 162, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 1,
                  'BaseValueAy': [{'Kind': 1, 'UpBound': 10, 'DnBound': 10}]},
                 {'ID': 5202, 'Name': 13602, 'Kind': 158, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 5}],
    # rank 1 takes a tally; rank 2 two tallies and a twin of the warrior (65535)
    'RankType': [{'ID': 1, 'OfficeType': 1, 'OfficeLevel': 1, 'StringNum': 13701, 'Prop': [{'Kind': 1, 'Value': 5}],
                  'Item': [{'ID': 5202, 'Num': 1}], 'Lvlimit': 1},
                 {'ID': 2, 'OfficeType': 1, 'OfficeLevel': 2, 'StringNum': 13702, 'Prop': [{'Kind': 1, 'Value': 10}],
                  'Item': [{'ID': 5202, 'Num': 2}, {'ID': 65535, 'Num': 1}], 'Lvlimit': 2}],
    # talent page 0: 1 at place 1, 2 at place 2 asking place 1 at level 1 (ID 0 is an empty place to UI033);
    # Lvlimlt the talent's top level; the page's name on its first talent only
    # (UI033 hides the other pages' tabs when the table's last row has no name)
    'OfficeTanlent': [{'ID': 1, 'OfficeID': 1, 'OfficeType': 0, 'PageName': 13801, 'PagePos': 1, 'SkillID': 201, 'Lvlimlt': 1},
                      {'ID': 2, 'OfficeID': 1, 'OfficeType': 0, 'PagePos': 2, 'SkillID': 202, 'Lvlimlt': 3,
                       'Require': [{'Id': 1, 'Lv': 1}]}],
}
