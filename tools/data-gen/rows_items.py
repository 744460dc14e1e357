# Items rows (equipment, value items, a treasure box, a material, a recipe, a collection hand-in
# and the start prize a new role's bag gets; grow tickets and levels, a warrior card and its
# combination, the magic box's charge and step prize, the portable shop), merged into rows.TABLES
# by the one line at the end of rows.py. BitAy: the bag's buttons, positions from 1 (4 detail,
# 5 use, 6 grow, 9 wear).
TEXTS = {
    13501: '鐵盔', 13502: '銅錢袋', 13503: '寶箱', 13504: '鐵礦', 13505: '收集鐵礦',
    28040: '數量不足', 20541: '此物品無法使用', 28008: '背包已滿',
    13506: '銅盔', 13507: '虎符', 13508: '龍符', 13509: '武將卡', 13510: '經驗卡', 13511: '魔盒能量',
    13512: '魔盒充能石', 13514: '隨身商店', 13513: '初陣之組', 21568: '獲得{0}的卡片', 69875: '卡片組合完成', 21594: '裝備組合{0}',
    21369: '魔盒能量不足', 28115: '背包已滿，魔盒無法收取', 21372: '魔盒於{0}:{1}:{2}停止',
    20002: '開啟', 20009: '關閉', 21364: '{0}:{1}:{2}', 20555: '{0}', 20926: '魔盒充能', 20133: '使用',
    21381: '使用{0}可得{1}點能量（持有{2}個）', 21168: '獲得{0} {1}',
    # the collection page's reset row (resets today, the most) and the bag's buy box (the slots added)
    21687: '今日重置：{0}/{1}', 28133: '擴充背包{0}格？',
}
ROWS = {
    'ItemType': [
        {'ID': 5001, 'BitAy': 296, 'Name': 13501, 'Kind': 110, 'ColorLv': 1, 'LimitLV': 1, 'NumStack': 1, 'SellMoney': 40,
         'BaseValueAy': [{'Kind': 1, 'UpBound': 20, 'DnBound': 20}]},
        {'ID': 5002, 'BitAy': 24, 'Name': 13502, 'Kind': 166, 'ColorLv': 1, 'MosaicNum': 1, 'NumStack': 99, 'SellMoney': 1,
         'BaseValueAy': [{'Kind': 3, 'UpBound': 100}]},
        {'ID': 5003, 'BitAy': 24, 'Name': 13503, 'Kind': 194, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 1,
         'BaseValueAy': [{'Kind': 0, 'UpBound': 5001}]},
        {'ID': 5004, 'Name': 13504, 'Kind': 158, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 2},
        {'ID': 5005, 'BitAy': 296, 'Name': 13506, 'Kind': 110, 'ColorLv': 1, 'LimitLV': 1, 'NumStack': 1, 'SellMoney': 30,
         'BaseValueAy': [{'Kind': 1, 'UpBound': 10, 'DnBound': 10}]},
        # grow tickets: GrowItemSys.TICKET_ITEM_ID (6522 dragon, 6521 tiger)
        {'ID': 6521, 'Name': 13507, 'Kind': 168, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 1},
        {'ID': 6522, 'Name': 13508, 'Kind': 168, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 1},
        # card 1 of warrior 1 (base value 0: warrior, exp when fed; 1: card index, feed rate %), and an
        # experience card (warrior 0)
        {'ID': 5006, 'BitAy': 24, 'Name': 13509, 'Kind': 154, 'ColorLv': 2, 'NumStack': 99, 'SellMoney': 1,
         'BaseValueAy': [{'Kind': 0, 'UpBound': 1, 'DnBound': 10}, {'Kind': 1, 'UpBound': 150}]},
        {'ID': 5007, 'BitAy': 24, 'Name': 13510, 'Kind': 154, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 1,
         'BaseValueAy': [{'Kind': 0, 'UpBound': 0, 'DnBound': 15}, {'Kind': 0, 'UpBound': 100}]},
        # the magic box's value (value kind 51, named for the use hint) and GConst.GET_MAGIC_ITEM
        {'ID': 51, 'Name': 13511, 'Kind': 51, 'ColorLv': 1, 'NumStack': 1},
        {'ID': 10001, 'BitAy': 24, 'Name': 13512, 'Kind': 166, 'ColorLv': 2, 'MosaicNum': 1, 'NumStack': 99, 'SellMoney': 1,
         'BaseValueAy': [{'Kind': 51, 'UpBound': 30}]},
        # the portable shop (BagSys: 6566; base value 0 kind 1 = ePorableItemKind.Store)
        {'ID': 6566, 'BitAy': 24, 'Name': 13514, 'Kind': 155, 'ColorLv': 1, 'NumStack': 99, 'SellMoney': 1,
         'BaseValueAy': [{'Kind': 1}]},
    ],
    # 5000: what a new role's bag starts with; 5001: the treasure box's and the collection's prize
    # (a helmet and 50 money: item 3 is the value Money_3)
    'PrizeType': [
        {'ID': 5000, 'Reward': [{'ItemID': 5002, 'Num': 2}, {'ItemID': 5003, 'Num': 1}, {'ItemID': 5004, 'Num': 5},
                                {'ItemID': 5005, 'Num': 1}, {'ItemID': 6521, 'Num': 3}, {'ItemID': 5006, 'Num': 1},
                                {'ItemID': 5007, 'Num': 2}, {'ItemID': 10001, 'Num': 1}, {'ItemID': 6566, 'Num': 1}]},
        # one step of the magic box: 5 money and an iron ore
        {'ID': 5002, 'Reward': [{'ItemID': 3, 'Num': 5}, {'ItemID': 5004, 'Num': 1}]},
        {'ID': 5001, 'Reward': [{'ItemID': 5001, 'Num': 1}, {'ItemID': 3, 'Num': 50}]},
    ],
    # the helmet from 3 iron ore and 20 money, on the compound screen (UI 91)
    'CompoundItem': [{'ID': 1, 'UI': 91, 'UI_Sort': 1, 'Kind': 110, 'ItemID': 5001, 'ItemNum': 1,
                      'CompoundItemAy': [{'ID': 5004, 'Num': 3}], 'ValueID': 3, 'ValueNum': 20}],
    # in scene 1: 2 iron ore for the prize 5001, once (flag 3201)
    'Collection': [{'Idx': 1, 'SceneNo': 1, 'ShowNo': 1, 'Name': 13505, 'ItemNo': 5004, 'ItemNum': 2,
                    'Prize': 5001, 'GetFlag': 3201, 'ResetIdx': 1}],
    # grow levels 0-2 (0: what melting an ungrown item gives): RateAy by ticket (0 dragon, 1 tiger;
    # Rate in 1/1000), GrowDataAy by colour
    'GrowItem': [{'Lv': lv, 'RateAy': [{'Rate': 500, 'ItemNum': 1}, {'Rate': 1000, 'ItemNum': 1}],
                  'GrowDataAy': [{'ItemRate': 100, 'ItemNum': 1, 'GetValue': 2, 'NeedValue': 5, 'MoneyCost': 10 * lv}] * 5}
                 for lv in (0, 1, 2)],
    # card 1 (flag 3301) of warrior 1; four levels of 10/20/30/40 experience
    'CardType': [{'Index': 1, 'SortIdx': 1, 'Flag': 3301, 'Country': 0, 'WarriorID': 1, 'Genre': 1,
                  'Effects': [{'AddAttrs': [{'Kind': 1, 'Value': 5}], 'NeedExp': n, 'Socre': 1} for n in (10, 20, 30, 40)]}],
    # the combination of card 1 alone
    'CardCombin': [{'Index': 1, 'SortIdx': 1, 'Name': 13513, 'Icon': 1, 'IDs': [1], 'Country': 0,
                    'Attrs': [{'Kind': 1, 'Value': 10}]}],
}
