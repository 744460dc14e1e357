# A new role's battle choices, merged into rows.TABLES by the one line at the end of rows.py.
# A battle starts every fighter at SP 0 (sBattleInfo.NowSp; nothing sets it at the start, AttrValue.InitAction is
# never read in battle), so in the first round only skills of SpExpend 0 can be chosen: the common page's common
# attack and idle (UI011.SetSkillBtn), which stay locked until the teaching flags 844 and 806 (TEACH_ENDLOCK_FLAGE,
# which also shows UI011's RightSettingObj: speed, auto) are set. Those flags are the new-hand teaching's to give
# (TeachStepInfo SendGetFlag, 034-001): the new-hand battle that would teach them is skipped here (event 20026), so
# Liu Bei's talk (event 9601, mission 9001 step 1) ends with effect 298, which runs the next new-hand teaching
# when the event is left (TeachSys.RunEventTeach): teach 2501 (NewHand, CheckFlag 806) tells how a round is
# chosen, then asks the server for flag 844, then 806 (its end: text 230289).
from rows_pvp import V, OP, NULL
TEXTS = {992500: '戰鬥教學',
         992501: '戰鬥中輪到你的武將時，點選技能，再點選敵人作為目標。',
         # the code's own ids the battle shows (UI011, TeachSys)
         20273: '請選擇技能', 21675: '請選擇攻擊目標', 21673: '請選擇捕捉目標', 21674: '請選擇捕捉目標',
         21711: '其他', 21712: '技能', 21114: '戰鬥結束', 20170: '{0} 第{1}/{2}波', 230289: '新手教學完成',
         21713: '勝利條件：擊敗全部敵人', 21714: '失敗條件：我方全部陣亡', 20979: '自動戰鬥中', 20981: '無狀態'}
STEP = {'FingerDir': 1, 'DirPoint': 3, 'ModelX': -400, 'ModelY': -150, 'MessageX': -150, 'MessageY': -100,
        'MessageW': 320, 'MessageH': 160}
ROWS = {
    'TeachInfo': [{'ID': 2501, 'IsOpen': 1, 'TeachKind': 1, 'CheckFlag': 806, 'TitleNo': 992500, 'StepNo': 2501}],
    'TeachStepInfo': [
        dict(STEP, ID=2501, MessageNo=992501, NextID=2502, ConditionKind=1),
        dict(STEP, ID=2502, NextID=2503, ConditionKind=6, V1='844'),
        dict(STEP, ID=2503, ConditionKind=6, V1='806')],
}
# Liu Bei at mission 9001 step 1: talk 9601, then the new-hand teaching (298), then the report (0)
LIUBEI = {'OperationAy': [OP((0, 0), (0, 2), (3, 3)), OP((1, 1), (2, 2))], 'ProcessNum': 4,
          'MixProcessAy': [V(201, 9601, NULL, 2), V(298), V(0), V(3, 1)]}


def extend(tables, merge):
    merge(__import__(__name__))
    for name, st, rows in tables:
        if name == 'EventStorage':
            for r in rows:
                if r['EventID'] == 9601:
                    r.update(LIUBEI)
