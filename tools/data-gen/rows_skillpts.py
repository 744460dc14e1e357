# Skill points (value ItemSys.eItemValueKind.SkillBook_26, GPlayerData.SkillPoint): what UI131's and
# UI015's level-ups of the main warrior's class skills spend (ClassSkill SpendAy). Merged into
# rows.TABLES by the one line at the end of rows.py. A value kind is paid by a prize row naming it
# (GameServer.GiveRewards): the first stage's prize (PrizeType 1, also the achievement's and the
# event pages' prize) now gives 5 beside its experience. Item 26's row names the value in reward
# boxes (Kind = the value kind, as the other values' rows).
TEXTS = {992300: '技能點'}
ROWS = {
    'ItemType': [{'ID': 26, 'Name': 992300, 'Kind': 26, 'ColorLv': 1}],
}
SKILL_POINTS = 5

def extend(tables):
    import sys, rows
    rows.merge(sys.modules[__name__])
    for name, st, rs in tables:
        if name == 'PrizeType':
            for r in rs:
                if r['ID'] == 1:
                    r['Reward'].append({'ItemID': 26, 'Num': SKILL_POINTS})
