# Mission 9003's and the game guide's rows, added to rows.TABLES by the one line at the end of rows.py; changes shipped rows
# of rows_worldmap (mission 9003) and rows_guide (the game guide's row), so it runs after them.
# - Mission 9003 (許昌之行) ends at Xuchang's guard: its step waits for his event 9604 (the reading bar, then the
#   report: the server moves a mission by its step's EventID), its navigation leads to him (scene 2, NPC index 3,
#   SearchKind 1 = an NPC) and, done, it sets flag 903.
# - The game guide's row 1 (武將培養: 提升武將等級) acts through event 9620: effect 272 (panel shortcut) mode 0 opens
#   page [1] with the values from [5]: the warriors' page UI015 on its page 1 with the role's own warrior (idx 0), as
#   the main screen's warrior button does (mode 1, UI022's level-up, lists only warriors other than the role).
from rows_pvp import V, OP, NULL
GUIDE_EVENT = 9620
ROWS = {
    'EventStorage': [{'EventID': GUIDE_EVENT, 'TriggerType': 2, 'OperationNum': 1, 'CondNum': 1, 'ProcessNum': 1,
                      'OperationAy': [OP((0, 0), (0, 0))], 'ConditionAy': [V(1)], 'MixProcessAy': [V(272, 15, 0, NULL, NULL, 1, 0)]}],
}
def extend(tables):
    for name, st, rows in tables:
        if name == 'MissionStorage':
            for r in rows:
                if r['conditionData']['FlagID'] == 9003:
                    r['conditionData']['CompleteFlag'] = 903
                    r['StepAy'][0]['BaseData']['EventID'] = 9604
                    r['StepAy'][0]['PathFindNpcAy'] = [{'Prompt': 991804, 'SceneID': 2, 'X': 8000, 'Y': 5000, 'SearchKind': 1,
                                                        'SceneIndex': 3, 'Direction': 1}]
        elif name == 'ReddotInfo':
            for r in rows:
                if r['index'] == 1:
                    r['eventID'] = GUIDE_EVENT
