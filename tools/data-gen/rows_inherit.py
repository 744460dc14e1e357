# Rows of the warrior dungeon's prize warrior, skill inheriting (UI027) and warrior practice (UI025),
# merged into rows.TABLES by the one line at the end of rows.py.
# - Warrior 22 (Ma Chao, with a body as the starting warriors have) is the first warrior dungeon's appraisal
#   prize (PrizeType 1903: item 15, num = the warrior; UI048's Button_WarriorInfo shows him on UI017).
# - UI022's promotion: its box (20249, 20844, 20245, 28053, the rank levels 69501-69503) and its success
#   page (20845 the rank's, 21582 the star's, 21603 a star without a new skill).
# - Skill inheriting (UI027): Zhao Yun (21) and Ma Chao (22) hold skills another may learn in their third slot
#   (SkillAy_1[0]: 2201, 2202, InheritRate 50: 75% at their Idea gap 0, sure with the pellet's 1.5); the seek area 1
#   recruits Ma Chao too (SeekWarrior 9). Its items, bag items that open it (BitAy 24 their detail and use buttons)
#   sold for money in the gold-ingot store: the skill pellet 6551 (kind 174, named 30106 as UI027's hint names it)
#   and the avoid reel 6586 (kind 181, 30057: a failed try keeps the giver). Texts: its title, labels, box, results.
# - Warrior practice (UI025): five trainers (TrainingWarrior 1-5: the warrior shown, and three values each moves,
#   Kind 1 STR 2 INT 3 POL 4 LED 5 SEP, Arrow 1-3 down / 4-6 up), every warrior's trained values up to 30 each
#   (WarriorType.TransProp), the trainers' refresh item 6556 (kind 175, also a bag item opening UI025) sold for money.
#   Texts: the values' labels 21034-21038 (now/most), its buttons, counts and messages.
from rows_train import MONEY_GOODS
TEXTS = {12022: '馬超',
         993110: '練兵令', 21034: '武力 {0}/{1}', 21035: '智力 {0}/{1}', 21036: '統率 {0}/{1}', 21037: '政治 {0}/{1}',
         21038: '敏捷 {0}/{1}', 21039: '請先選擇教頭', 21040: '訓練（今日剩餘{0}/{1}次）', 21041: '訓練成功：{0}',
         21259: '免費刷新（{0}）', 21541: '教頭已刷新', 21511: '目前有稀有的教頭，確定要刷新嗎？', 21512: '刷新教頭',
         21046: '重置訓練次數', 21047: '花費{0}金元寶重置訓練次數？（今日剩餘{1}/{2}次）',
         14221: '龍膽', 14222: '鐵騎', 30106: '技能丹', 30057: '護將符',
         20766: '技能繼承', 20779: '繼承', 20776: '請選擇傳授技能的武將', 20764: '請先選擇傳授技能的武將',
         20768: '技能繼承', 20769: '學會{0}', 20770: '{0}將習得此技能，傳授的武將將離開', 20775: '{0} → {1}',
         20867: '繼承成功', 20868: '繼承失敗', 68715: '無法繼承', 68724: '沒有可繼承的技能', 20772: '招募武將可得到更多技能',
         20249: '武將晉升', 20844: '確定讓{0}晉升嗎？', 20245: '目前官職：{0}{1}', 28053: '晉升官職：{0}{1}',
         69501: '一階', 69502: '二階', 69503: '三階',
         20845: '晉升為{0}！', 21582: '{0}升至{1}星！', 21603: '此星級沒有新技能'}
ROWS = {
    'WarriorType': [
        {'ID': 22, 'Name': 12022, 'Sex': 1, 'Arms': 0, 'Job': 2, 'Rarity': 2, 'SkillAy': [1, 2],
         'BaseProp': {'STR': 27, 'INT': 10, 'LED': 17, 'POL': 10, 'SEP': 20},
         'GrowProp': {'STR': 27, 'INT': 10, 'LED': 17, 'POL': 10, 'SEP': 20}, 'GrowKind': 1, 'Rank': 1,
         'EvoModule': [1, 1, 1], 'Skeleton': 1}],
    'PrizeType': [{'ID': 1903, 'Reward': [{'ItemID': 15, 'Num': 22}]}],
    'SkillType': [{'ID': 2201, 'Name': 14221, 'Rank': 1, 'Kind': 1, 'UseType': 1, 'Target': 1, 'Range': 1, 'InheritRate': 50},
                  {'ID': 2202, 'Name': 14222, 'Rank': 1, 'Kind': 1, 'UseType': 1, 'Target': 1, 'Range': 1, 'InheritRate': 50}],
    'SeekWarrior': [{'ID': 9, 'Kind': 1, 'WarriorID': 22}],
    'ItemType': [{'ID': 6551, 'BitAy': 24, 'Name': 30106, 'Kind': 174, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 1},
                 {'ID': 6586, 'BitAy': 24, 'Name': 30057, 'Kind': 181, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 1},
                 {'ID': 6556, 'BitAy': 24, 'Name': 993110, 'Kind': 175, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 1}],
    'TrainingWarrior': [{'ID': i + 1, 'WarType': war, 'Porp': [{'Kind': k, 'Arrow': a} for k, a in porp]}
                        for i, (war, porp) in enumerate([(1, [(2, 5), (3, 4), (1, 3)]), (2, [(1, 5), (4, 4), (2, 3)]),
                                                         (3, [(1, 6), (5, 4), (3, 2)]), (21, [(5, 6), (1, 5), (4, 5)]),
                                                         (22, [(1, 6), (5, 5), (2, 1)])])],
    'Store': MONEY_GOODS(1705, 7, [(6551, 100), (6586, 100), (6556, 50)]),
}
def extend(tables):
    # the most each value of a warrior's trains to; the third slot's skill of the two (their first faction skill:
    # GameServer.StartSkills gives it)
    for name, st, rows in tables:
        if name == 'WarriorType':
            for r in rows:
                r.setdefault('TransProp', {'STR': 30, 'INT': 30, 'LED': 30, 'POL': 30, 'SEP': 30})
                if r['ID'] in (21, 22):
                    r.setdefault('SkillAy_1', [0, 0, 0])
                    r['SkillAy_1'][0] = 2200 + r['ID'] - 20
