# Treasure dungeons and continuous stages (TreasureSys, ContinuousSys, UI060), merged into rows.TABLES by the
# one line at the end of rows.py. Dungeon IDs run on from dungeon 1 (DungeonSys reads IDs 1..Count).
# Treasures: one a kind (Money 4, Exp 5, Reward 6, Card 7), each an easy (WarriorKind 1) and a normal
# (2) difficulty; the kind's tries are its easy row's count (StageAttack group 3-6, 3 a day); its battle
# is PosX - 1 + the server's dynamic status (0 here): BattleStageType 1, the bandit; a win sets the
# difficulty's PassStarFlag (stage flags 21-28) and gives PassPrize 1901. Always open (no activity row
# for acts 28/29/30/53: ActKind 0).
# Continuous: group 1 (WarriorKind 11, 12: group 1, stages 1 and 2; WarriorName the group's name),
# PosX its battle, PosY the next stage (0 none); PassStarFlag/TwoStarFlag/ThreeStarFlag are role flags
# (pass 8101/8102; the last stage's finish 8103, which lets the group be swept; area 0: open); FixedPrize
# the group's paid reset (EUISell.ContinuousResetTime1 142), which clears the pass flags.
TEXTS = {991654: '銅錢寶庫', 991655: '經驗寶庫', 991656: '獎勵寶庫', 991657: '卡片寶庫',
         991658: '限時開放的寶庫。', 991659: '擊敗{0}可得獎勵。',
         991660: '山賊連關', 991661: '山賊前哨', 991662: '山賊本營', 991663: '連續擊退山賊。',
         21398: '簡單', 21399: '普通', 21403: '挑戰', 21404: '掃蕩', 20554: '挑戰', 20553: '掃蕩'}
def T(id, kind, diff, name, contents, times_idx, flag):
    return {'ID': id, 'Kind': kind, 'WarriorKind': diff, 'Name': name, 'Contents': contents, 'ModelID': 1,
            'PosX': 2, 'PassPrize': 1901, 'Level': 1, 'LimitTimes': 3, 'LimitTimesIndex': times_idx, 'PassStarFlag': flag}
def C(id, stage, name, nxt, pass_flag, finish_flag):
    return {'ID': id, 'Kind': 10, 'WarriorKind': 10 + stage, 'Name': name, 'Contents': 991663, 'WarriorName': 991660,
            'ModelID': 1, 'PosX': 1, 'PosY': nxt, 'PassPrize': 1901, 'Level': 1, 'LimitTimes': 3,
            'PassStarFlag': pass_flag, 'TwoStarFlag': finish_flag, 'FixedPrize': 142}
ROWS = {
    'Dungeon': [T(2, 4, 1, 991654, 991658, 3, 21), T(3, 4, 2, 991654, 991658, 3, 22),
                T(4, 5, 1, 991655, 991658, 4, 23), T(5, 5, 2, 991655, 991658, 4, 24),
                T(6, 6, 1, 991656, 991659, 5, 25), T(7, 6, 2, 991656, 991659, 5, 26),
                T(8, 7, 1, 991657, 991659, 6, 27), T(9, 7, 2, 991657, 991659, 6, 28),
                C(10, 1, 991661, 2, 8101, 0), C(11, 2, 991662, 0, 8102, 8103)],
}
