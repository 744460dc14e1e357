# World map rows (UI041, WorldMapSys, LocalMapSys), merged into rows.TABLES by the one line at the end of rows.py.
# The towns show the local (middle) and world maps (SceneLimit LimitValue flags ESceneLimit.ShowMiddleMap 6
# and ShowWorldMap 7, GUtil.GetFlag positions from 1: 0x20 | 0x40). The world map lists Luoyang (scene 1) and
# a second town, Xuchang (scene 2, a town as SceneSys counts one: MeshKind 100 and above); a town's
# WorldMapTown row names the portal (PortalStorage, kind 1 Teleport) that WorldMapSys.OnTeleportScene takes.
MAPS = 0x20 | 0x40
TEXTS = {991800: '許昌', 991801: '許昌之行', 991802: '劉備命你前往許昌。', 991803: '前往許昌'}
ROWS = {
    'SceneType': [{'ID': 2, 'NameNo': 991800, 'Kind': 1, 'MeshKind': 101, 'TextureKind': 1, 'CityNo': 2,
                   'portalIndex': 0, 'TerrainNo': 1, 'MusicNo': 1, 'BattleMusicNo': 2, 'CheckNo': 2, 'BigMapID': 1}],
    'SceneLimit': [{'ID': 2, 'LimitLv': 0, 'LimitFlag': 0, 'LimitValue': MAPS}],
    'Floor': [{'SceneID': 2, 'SceneIndex': 1, 'Open': 1, 'LT': {'X': -50000, 'Y': 50000},
               'RB': {'X': 50000, 'Y': -50000}, 'NameID': 991800, 'defaultVisible': 1}],
    # into Xuchang at (5, 5)
    'PortalStorage': [{'ID': 3, 'portalkind': 1, 'SceneID': 2, 'X': 5000, 'Y': 5000}],
    # world map places (Locate / 1000 on the map), the towns' portals; Xuchang's pub is pub kind 101 (its
    # warriors, from 003-021, show on its panel: WorldMapSys.GetPubNoWarriorList)
    'WorldMapTown': [{'SceneID': 1, 'TextureNo': 1, 'Locate': {'X': -100000, 'Y': 0}, 'PortalIndex': 1, 'cityNameID': 11001},
                     {'SceneID': 2, 'TextureNo': 2, 'Locate': {'X': 100000, 'Y': 50000}, 'PortalIndex': 3, 'cityNameID': 991800,
                      'PubNo': 101}],
}
# the main mission after 9002 (opened by its flag 902), for level 10: the navigation tracks it (UI051 adds
# the level it needs) and the diary (UI044, MissionDiarySys.PreSelect) opens on it, chapter 1
ROWS['MissionStorage'] = [
    {'conditionData': {'FlagID': 9003, 'TitleID': 991801, 'TaskID': 991802, 'Kind': 1, 'Lv': 10, 'PresetFlag': 902},
     'StepCount': 1, 'StepAy': [{'BaseData': {'StepPrompt': 991803}, 'StoryNpcCount': 1,
                                 'PathFindNpcAy': [{'Prompt': 991800, 'SceneID': 2, 'X': 5000, 'Y': 5000, 'SearchKind': 1, 'Direction': 1}]}],
     'PrizeCount': 1, 'PrizeAy': [{'ItemID': 7, 'Num': 50, 'Kind': 6}]}]
ROWS['Diary'] = [{'ID': 9003, 'Chapter': 1}]
# the ground: map block 101 (column 1, row 1), prefab kind 1: scene/Slot_<mesh kind>_01.asset holds its terrain
# collider; a field builds the blocks around the role (45 wide, block 101 from 0 to 45), a town only block 101 at
# its origin. Local map picture T_Map_S1 (MapNo 1)
ROWS['MapBlockType'] = [{'BlockNo': 101, 'PrefabKind': 1, 'MapNo': 1}]
def extend(tables):
    for name, st, rows in tables:
        if name == 'SceneLimit':
            for r in rows:
                if r['ID'] == 1:
                    r['LimitValue'] = MAPS
# Xuchang's guard (NpcBasic 2's body, NPC 3 (NPCs are found by their index alone) of scene 2 at (8, 5)): talking to him runs event 9604, a reading
# bar (effect 266: [2] 2000 ms, [3] action 0, [5] its text; UI054) and then the report (effect 0)
from rows_pvp import V, OP, NULL
TEXTS.update({991804: '許昌守衛', 991805: '通報中…'})
ROWS['ClientGrow'] = [{'SceneIndex': 3, 'NpcID': 2, 'EventID': 9604, 'SceneID': 2, 'InitPos': {'X': 8000, 'Y': 5000},
                       'NpcNameID': 991804, 'ScalePercent': 100}]
ROWS['EventStorage'] = [{'EventID': 9604, 'TriggerType': 2, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 2,
                         'OperationAy': [OP((0, 0), (0, 1))], 'ConditionAy': [V(1)],
                         'MixProcessAy': [V(266, NULL, 2000, 0, NULL, 991805), V(0)]}]
