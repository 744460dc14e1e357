# Level-up rows: the main screen's function buttons (MainBtnType) and what each level opens
# (LvUpGuideType), merged into rows.TABLES by the one line at the end of rows.py.
# A button's Idx is its place in UI002_Main.mMainBtnAy plus one (Idx 1, 7, 12, 21 and 34 are
# taken: pub, purchase, first-7-day event, team member, active event); PlaceKind 3 is the bottom
# panel (EMainBtnPlaceKind.EMBPK_G_Down), PicNo the icon bk<PicNo>; its Name is a text the rows
# already give. The warrior button shows from level 1, the leaderboard's opens at level 2 (the
# level-up guide UI010 flies it in), the equipment's at level 3 (the main screen's next-function
# hint at level 2; PrestigeExpType ends at level 2).
ROWS = {
    'MainBtnType': [
        {'Idx': 2, 'Name': 20488, 'PicNo': 2, 'PlaceKind': 3, 'PlaceOrder': 1, 'OpenLv': 1},    # 武將
        {'Idx': 3, 'Name': 16100, 'PicNo': 3, 'PlaceKind': 3, 'PlaceOrder': 2, 'OpenLv': 2},    # 排行榜
        {'Idx': 4, 'Name': 20127, 'PicNo': 4, 'PlaceKind': 3, 'PlaceOrder': 3, 'OpenLv': 3}],   # 裝備
    # NextFunction: the button whose OpenLv is the next to come (LvUpGuideSys.GetNextFunction);
    # OpenFunctionAy: the buttons the level opens (TeachNo 0: no tutorial). Msg1 names the
    # opened function; Msg2/Msg3 have no wording in the code and show as their ids.
    'LvUpGuideType': [
        {'Lv': 1, 'NextFunction': 3},
        {'Lv': 2, 'Msg1': 16100, 'Msg2': 18001, 'Msg3': 18002, 'OpenFunctionAy': [{'OpenFunction': 3}], 'NextFunction': 4}],
    # the level-limited shop (act 13), which the guide's end checks for goods newly in the role's
    # level band (CelebrationActiveSys.LevelLimitedUIData.LvConditionPass): none here
    'ActData': [{'Idx': 13, 'ActID': 13, 'PrizeID': 1160}],
    'ActPrize': [{'ID': 1160}],
}
