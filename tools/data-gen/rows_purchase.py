# Purchases: the cash products (CashFlowData, read as StructReader reads sCashFlowData), the limited
# product's activity (ActData Idx 50 = LimitedProductSys.eLimitedKind.LimitedProdcut, ActID 40 as
# ActiveSys names its show-control answer) and the texts of the payment choice and its end, merged
# into rows.TABLES by the one line at the end of rows.py.
# Products are of this build's version (PurchaseSys.NowVersion 4, eVersion.HKOther); Switch 1 puts
# one on UI078's list, the limited products (Kind 4, PayPerUse) are offered by UI079 only. A price
# [Price] is matched by the first purchase's and the limited product's prize rows; the payment
# choice (UI092) shows MyCard points, the Alipay price and NineCard points, each offered when not 0.
TEXTS = {
    # CashFlowSelectSys (UI092): the Alipay price, the points of MyCard and NineCard
    38223: '{0}元', 38224: '{0}點',
    # the payment's end (MyCardCashFlow.BuyError, CashFlowManager, MyCardBase)
    980008: '儲值', 21247: '儲值未完成，未扣款', 980010: '錯誤：{0}', 980011: '帳號資料有誤，請重新登入',
    # the card code page UI093, the first purchase's refusal
    38227: '點卡儲值', 38228: '請輸入序號', 38229: '密碼', 38230: '序號', 38258: '活動未開啟',
    # the limited product: its button's end date, a product's price, its buy limit
    38134: '限時至{0}', 38173: '儲值{0}元', 38163: '限購{0}次', 38164: '不限購',
    # the products
    993650: '大月卡 {0}元', 993651: '小月卡 {0}元', 993652: '{0}元 金元寶',
    993653: '30天內每日領取金元寶', 993654: '購買即得金元寶',
    # the limited product's titles and products
    993660: '限時商品', 993661: '活動時間：{0}', 993662: '招募令禮包', 993663: '月簽寶箱禮包',
}
HK = 4
SHOW_FLAG = 7140        # the day's "don't show again" of UI079 (ActData 50 ValueAy[7])


def PRODUCT(idx, kind, price, name, explan, mycard, alipay, ninecard, switch=1, shared=(0, 0)):
    return {'Idx': idx, 'Price': price, 'NameNo': name, 'CashFlowIdx': idx - 1, 'Kind': kind,
            'MyCardDisPlay': mycard, 'AlipayDisPlay': alipay, 'NineCardDisPlay': ninecard, 'Switch': switch,
            'ExplanationAy': [explan] * 4, 'SharedParameterAy': list(shared), 'PicNo': 1, 'Version': HK}


ROWS = {
    'CashFlowData': [
        # the month cards (PurchaseSys.eMonthCard: 1 big, 2 small; the small one's role count,
        # ERoleCount.SmallMonthCard, and its time count, one of RoleCountSys' 25)
        PRODUCT(1, 1, 150, 993650, 993653, 750, 150, 750),
        PRODUCT(2, 2, 90, 993651, 993653, 450, 90, 450, shared=(116, 20)),
        # gold, each a first purchase's offer (ActPrize 1141's slots 10-13 by price)
        PRODUCT(3, 0, 600, 993652, 993654, 3000, 600, 3000),
        PRODUCT(4, 0, 300, 993652, 993654, 1500, 300, 1500),
        PRODUCT(5, 0, 60, 993652, 993654, 300, 60, 300),
        PRODUCT(6, 0, 30, 993652, 993654, 150, 30, 150),
        # the limited products, one a price of ActPrize 5050
        PRODUCT(7, 4, 60, 993652, 993654, 300, 60, 300, switch=0),
        PRODUCT(8, 4, 120, 993652, 993654, 600, 120, 600, switch=0),
    ],
    # ValueAy: [0..1] each product's buy limit, [7] the show flag, [8] the title, [9] the period's text
    'ActData': [{'Idx': 50, 'ActID': 40, 'ActKind': 1, 'PrizeID': 5050,
                 'ValueAy': [1, 3, 0, 0, 0, 0, 0, SHOW_FLAG, 993660, 993661]}],
    # the products: [Value] price, [PrizeFlag] the dynamic flag counting its buys, [PrizeID] its goods
    # (the server tells the client the first reward of each, 015-050)
    'ActPrize': [{'ID': 5050, 'InfoAy': [{'Value': 60, 'Explan': 993662, 'PrizeID': 5051, 'PrizeFlag': 1751},
                                         {'Value': 120, 'Explan': 993663, 'PrizeID': 5052, 'PrizeFlag': 1752}]}],
    'PrizeType': [{'ID': 5051, 'Reward': [{'ItemID': 6451, 'Num': 5}]}, {'ID': 5052, 'Reward': [{'ItemID': 5102, 'Num': 1}]}],
}


def extend(tables, merge):
    merge(__import__(__name__))
    for name, st, rows in tables:
        if name == 'ActPrize':
            # the first purchase's stage (rows_active): UI077 shows its four offers, slot 10 (30) and
            # the other gold products
            stage = next(r for r in rows if r['ID'] == 1141)
            stage['InfoAy'] = stage['InfoAy'][:11] + [{'Value': v, 'Explan': 17141, 'PrizeID': p}
                                                      for v, p in [(60, 1101), (300, 1102), (600, 1103)]]
