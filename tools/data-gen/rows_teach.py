# The teach page (UI056, TeachSys): the leaderboard's tutorial, run by the level-up guide (UI010.ShowTeach ->
# TeachSys.RunTeach(Funtion, TeachNo)) when level 2 opens the leaderboard button (MainBtnType 3, UI002 mMainBtnAy2).
# Teach 1 (CheckFlag 751, in TEACH_MIN_FLAGE..TEACH_MAX_FLAGE; ModelTalk 0: no intro page, the first step shows at once):
#   step 1 Button (ConditionKind 2): the finger on the button GameObject.Find(V1) finds; pressing the finger's
#          button (or the button itself) opens the leaderboard and goes on;
#   step 2 EveryClick (1): the talk and the Next button (Arrow_NextButton);
#   step 3 SendGetFlag (6): 034-001 [word 751]; the reply (Rec_TeachFlag) sets the flag and ends the tutorial.
TEXTS = {
    991540: '排行榜開放了！點擊這裡查看。',
    991541: '在排行榜可以查看各項排名。',
}
STEP = {'FingerDir': 1, 'DirPoint': 3, 'ModelX': -400, 'ModelY': -150, 'MessageX': -150, 'MessageY': -100,
        'MessageW': 320, 'MessageH': 160}
ROWS = {
    # the talker on the page (UI056_Teach.teachModelID 11002), with model 1's body
    'NpcBasic': [{'NpcID': 11002, 'ActGroup': 1, 'ModelAppear': 1, 'ModelSize': 100}],
    'TeachInfo': [{'ID': 1, 'IsOpen': 1, 'TeachKind': 2, 'CheckFlag': 751, 'TitleNo': 16100, 'StepNo': 1}],
    'TeachStepInfo': [
        dict(STEP, ID=1, MessageNo=991540, StartFingerX=60, StartFingerY=-60, EndFingerX=20, EndFingerY=-20,
             MaskX=0, MaskY=0, MaskW=10, MaskH=10, FrameW=12, FrameH=12, NextID=2, ConditionKind=2, V1='mMainBtnAy2'),
        dict(STEP, ID=2, MessageNo=991541, NextID=3, ConditionKind=1),
        dict(STEP, ID=3, ConditionKind=6, V1='751')],
}
def extend(tables, merge):
    merge(__import__(__name__))
    for name, st, rows in tables:
        if name == 'LvUpGuideType':
            for row in rows:
                for f in row.get('OpenFunctionAy', []):
                    if f['OpenFunction'] == 3:
                        f['TeachNo'] = 1
