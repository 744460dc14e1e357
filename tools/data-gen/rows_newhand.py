# The new-hand part (NewHandBattle): a new role enters the new-hand training ground, scene 999
# (NewHandBattleSceneID), whose entry runs event 20026 (TrigEventID); its show ends with effect 100
# (SceneSys.SkipNewHandBattleScene, 001-068), after which the server counts the role no longer new
# and takes it to the town. Merged into rows.TABLES by the one line at the end of rows.py.
from rows_pvp import V, OP
TEXTS = {999001: '新手訓練場'}   # NewHandBattle.isEnterNewHandScene: "新手训练场"
ROWS = {
    'SceneType': [{'ID': 999, 'NameNo': 999001, 'Kind': 1, 'MeshKind': 1, 'TextureKind': 1, 'CityNo': 1,
                   'portalIndex': 0, 'TerrainNo': 1, 'MusicNo': 1, 'BattleMusicNo': 2, 'CheckNo': 999, 'BigMapID': 1}],
    'SceneLimit': [{'ID': 999, 'LimitLv': 0, 'LimitFlag': 0, 'CopyPeopleNum': 0}],
    'Floor': [{'SceneID': 999, 'SceneIndex': 1, 'Open': 1, 'LT': {'X': -50000, 'Y': 50000},
               'RB': {'X': 50000, 'Y': -50000}, 'NameID': 999001, 'defaultVisible': 1}],
    # the training ground's event: always (condition 1), the show's end (effect 100)
    'EventStorage': [{'EventID': 20026, 'TriggerType': 0, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 1,
                      'OperationAy': [OP((0, 0), (0, 0))], 'ConditionAy': [V(1)], 'MixProcessAy': [V(100)]}],
}
