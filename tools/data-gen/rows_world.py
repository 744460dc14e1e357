# World rows (town portals), merged into rows.TABLES by the one line at the end of rows.py.
ROWS = {
    # a free town portal into scene 1 (at 12.5, 8, facing 90), and a paid one there
    'PortalStorage': [
        {'ID': 1, 'portalkind': 1, 'SceneID': 1, 'X': 12500, 'Y': 8000, 'Facedirection': 90000},
        {'ID': 2, 'portalkind': 5, 'SceneID': 1, 'X': 3000, 'Y': 3000},
    ],
}
def extend(tables):
    for name, st, rows in tables:
        if name in ROWS:
            rows[:] = ROWS[name]
