# The dungeon run (DungeonSys, AutoDungeonSys, UI048, UI002's dungeon mode), merged into rows.TABLES by
# the one line at the end of rows.py. Dungeon 1 (the bandits' den, a warrior dungeon) is its own scene 3
# (a dungeon scene on the town's ground, MeshKind 1), entered at (5, 5). Its monster, the bandit
# (NpcBasic 1) at (15, 5), is scene 3's NPC 11 (a scene index of its own: GData keys the NPC rows by
# it; NpcMode 17 Dungeon_Npc); talking to it runs event 9611, whose effect 230 (a battle, the server's part) the server answers with the dungeon battle
# BattleStageType 1. The run is mission 9101 (kind 5, EMission.Warrior: the mission panel's warrior
# dungeon button, no complete flag, given at each entry), whose one step leads to the bandit and waits
# for event 9611: beating him finishes the run.
from rows_pvp import V, OP, DYN
TEXTS = {991653: '擊敗山賊頭目'}
ROWS = {
    'SceneType': [{'ID': 3, 'NameNo': 960101, 'Kind': 5, 'MeshKind': 1, 'TextureKind': 1, 'CityNo': 1,
                   'portalIndex': 0, 'TerrainNo': 1, 'MusicNo': 1, 'BattleMusicNo': 2, 'CheckNo': 1, 'BigMapID': 1}],
    'Floor': [{'SceneID': 3, 'SceneIndex': 1, 'Open': 1, 'LT': {'X': -50000, 'Y': 50000},
               'RB': {'X': 50000, 'Y': -50000}, 'NameID': 960101, 'defaultVisible': 1}],
    'ClientGrow': [{'SceneIndex': 11, 'NpcID': 1, 'EventID': 9611, 'SceneID': 3, 'InitPos': {'X': 15000, 'Y': 5000},
                    'NpcNameID': 12004, 'ScalePercent': 100, 'NpcMode': 17}],
    'MissionStorage': [
        {'conditionData': {'FlagID': 9101, 'TitleID': 960101, 'TaskID': 960102, 'Kind': 5, 'Lv': 1},
         'StepCount': 1, 'StepAy': [{'BaseData': {'StepPrompt': 991653, 'EventID': 9611}, 'StoryNpcCount': 1,
                     'PathFindNpcAy': [{'Prompt': 12004, 'SceneID': 3, 'X': 15000, 'Y': 5000, 'SearchKind': 1, 'SceneIndex': 11, 'Direction': 1}]}]},
    ],
    # the bandit: while the run's mission is at its step, a battle (effect 230, [1] the BattleStageType)
    'EventStorage': [{'EventID': 9611, 'TriggerType': 2, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 1,
                      'OperationAy': [OP((0, 0), (0, 0))], 'ConditionAy': [DYN(9101, 1)], 'MixProcessAy': [V(230, 1)]}],
}
def extend(tables):
    import sys, rows
    rows.merge(sys.modules[__name__])
    for name, st, rs in tables:
        if name == 'Dungeon':
            for r in rs:
                if r['ID'] == 1:
                    r['SceneID'] = 3
                    r['ModelID'] = 1        # UI048 shows the bandit (NpcBasic 1)
