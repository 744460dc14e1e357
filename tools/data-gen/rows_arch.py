# Achievement rows (UI036, ArchSys/NormalArch), merged into rows.TABLES by the one line at the end of rows.py.
# Two categories (archClass 1, 2; names Bstring AppellationCategory + class) with achievements whose
# conditions the client checks (EArchType: 25 total battle point, 3 friends) or the server (6 player level), each
# paying PrizeType 1; two count milestones (condition 15: r1 achievements reached) shown in the strip;
# one title (Appellation) held by its text's condition, the first achievement reached: milestone 11's flag. Name/intro
# texts: Bstring kind base + ID; the intro formats the role's current value ({0}). Flags 5101-5115 are the
# achievements' reached/taken flags.
TEXTS = {
    16201: '初露鋒芒', 16202: '百戰之身', 16203: '結交好友', 16211: '成就新星', 16212: '成就達人',
    16221: '總戰力達到1（目前{0}）', 16222: '等級達到10（目前{0}）', 16223: '擁有1位好友（目前{0}）',
    16231: '取得1個成就', 16232: '取得3個成就',
    16241: '新秀', 16251: '初次取得成就的稱號',
    16261: '成長', 16262: '社交',
    # NormalArch.SetBtnUseStr: `strData = 20009; //按鈕上文字-已領取`, 20515 `//按鈕上文字-未領取`, 20516 `//按鈕上文字-未達成`
    20009: '已領取', 20515: '未領取', 20516: '未達成',
    # NormalArch.SetTitleStatus: the title button's `// 按鈕裝備稱號` (20521) and `// 按鈕卸除稱號` (20880)
    20521: '裝備稱號', 20880: '卸除稱號',
}


def ARCH(i, cls, order, cond, r1, flag):
    return {'ID': i, 'archClass': cls, 'Order': order, 'ImgID': 1, 'archFlag': 5100 + flag, 'ItemID': 1,
            'addFlag': 5110 + flag, 'condition': cond, 'r1': r1, 'OsVerion': 1}


ROWS = {
    'Achievement': [ARCH(1, 1, 1, 25, 1, 1), ARCH(2, 1, 2, 6, 10, 2), ARCH(3, 2, 1, 3, 1, 3),
                    ARCH(11, 0, 0, 15, 1, 4), ARCH(12, 0, 0, 15, 3, 5)],
    'Appellation': [{'ID': 1, 'appFlag': 5104, 'appAddKind1': 9, 'appAddNumer1': 50, 'textColor': 1}],
    'Bstring': [{'Kind': 2, 'StringBaseId': 16200}, {'Kind': 3, 'StringBaseId': 16220},
                {'Kind': 4, 'StringBaseId': 16240}, {'Kind': 5, 'StringBaseId': 16250},
                {'Kind': 6, 'StringBaseId': 16260}],
}
