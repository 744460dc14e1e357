# Feed BoBo's models (UI110): GConst.FEEDBOBO_ID picks SimpleAppearanceData 1-3 at random; 1 is the warriors'
# body (rows_battle, model C00001), 2 and 3 blank bodies of their own (models/C00002, C00003), all played with BoBo's
# animator A50001.
ROWS = {
    'SimpleAppearanceData': [{'ID': 2, 'NPCKind': 1, 'bodyId': 2}, {'ID': 3, 'NPCKind': 1, 'bodyId': 3}],
}
