# The main screen's function buttons, one MainBtnType row each (Idx = place in
# UI002_Main.mMainBtnAy + 1; UI002.prefab wires mMainBtnAy<Idx-1>.onClick to its opener). Merged by the one line
# at the end of rows.py; rows_levelup.py keeps Idx 2-4 (warriors, leaderboard, bag).
# PlaceKind (EMainBtnPlaceKind): 1 top right, 2 the right panel (btn_Ctrl_G_right folds it), 3 the bottom panel,
# 4 beside the mini map. The bottom panel holds the openers that do nothing while it is folded and the dots
# HintSys.Refresh_G_DownDot sets (formation, training, recruiting, active door); the right panel those whose
# dots make mG_RightDot (daily event, achievements, friends, guild) and the other social pages.
# OpenLv: the level whose LvUpGuideType row opens the function (the auction, EFunctionNum 17: level 2,
# rows_functions.py), else level 1. Idx 28 is EFunctionNum.BattleContest (no main-screen opener) and has no row:
# a button without a row stays hidden (UI002.prefab).
TEXTS = {
    992100: '陣型', 992101: '培養', 992102: '招募', 992103: '熔煉', 992104: '合成', 992105: '卡片',
    992106: '福利', 992107: '日常', 992108: '成就', 992109: '好友', 992110: '公會', 992111: '結拜',
    992112: '信件', 992113: '組隊', 992114: '日誌', 992115: '設定', 992116: '儲值', 992117: '七日活動',
    992118: '活動', 992119: '拍賣', 992120: '簽到', 992121: '在線獎勵', 992122: '慶典', 992123: '商城',
    992124: '珍寶閣', 992125: '魔盒',
}
def B(idx, name, place, order, lv=1):
    return {'Idx': idx, 'Name': name, 'PicNo': idx, 'PlaceKind': place, 'PlaceOrder': order, 'OpenLv': lv}
ROWS = {
    'MainBtnType': [
        B(1, 20117, 4, 1),                                                   # 酒館: the pub map (MainTypeKind.Pub)
        B(7, 992116, 1, 1), B(12, 992117, 1, 2), B(34, 992118, 1, 3),       # purchase, first 7 days, events
        B(17, 992119, 1, 4, lv=2), B(24, 992120, 1, 5), B(25, 992121, 1, 6),
        B(26, 992122, 1, 7), B(27, 992123, 1, 8), B(29, 992124, 1, 9), B(30, 992125, 1, 10),
        B(14, 992107, 2, 1), B(15, 992108, 2, 2), B(16, 992109, 2, 3), B(18, 992110, 2, 4), B(19, 992111, 2, 5),
        B(20, 992112, 2, 6), B(21, 992113, 2, 7), B(22, 992114, 2, 8), B(23, 992115, 2, 9),
        B(5, 992100, 3, 4), B(6, 992101, 3, 5), B(8, 992102, 3, 6), B(9, 992103, 3, 7), B(10, 992104, 3, 8),
        B(11, 992105, 3, 9), B(13, 992106, 3, 10)],
}
