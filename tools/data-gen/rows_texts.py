# Texts of ids that the main screens ask for (login, main, HUD, chat, bag, store, cards, grow,
# player info, sign-in, online prize, magic box, warrior melting...), each taken from the game's
# own first-commit source, merged into rows.TABLES by the one line at the end of rows.py. An id
# that another rows file already sets keeps that text (rows.merge skips it). Ids the screens show
# but whose text no source in the code gives are left out (they show as "[id]").
TEXTS = {
    # comments beside the GText.Get call or the id
    21148: '穿戴中',      # ItemIconManager: `else//穿戴中` over `Item.WearText.text = GText.Get(21148)`
    21173: '基礎數值',    # ItemInfo: `//基礎數值` over `GetTripStr(GText.Get(21173), ...)`
    21565: '大量使用',    # Bag: `return (uint)21565; ///文字為大量使用`
    220036: '該獎勵每週只能領取一次',  # ActiveSys: `GText.Get(220036));// "該獎勵每週只能領取一次"` (UI112 shows it too)
    31845: '非法操作',    # Bag: `GText.Get(31845)); ///非法操作`
    # EnumNameAttribute names where the code maps the enum to the ids
    20324: '商品',        # the stores' OTHER_PAGE_NAME[0] <-> eMeritNum/eHonorNum/eLegionNum... .Product "商品"
    20488: '武將',        # ExchangeStore.MAIN_PAGE_NAME by eExchangeStore: Warrior "武將",
    20127: '裝備',        #   Equip "裝備",
    21068: '兌換',        #   Exchange "兌換"
    20503: '功祿處',      # ComplexStore.MAIN_PAGE_NAME by eComplexStore: Merit "功祿處",
    20504: '武鬥商店',    #   Militant "武鬥商店",
    20506: '榮譽商店',    #   Honor "榮譽商店"
    # comments on enum members where the code maps that kind to the id: BagSys.GetNoEquipStr maps
    # ItemSys.eEquipKind to 20194-20200; CompoundItemSys.eEquipKind, the same kinds and values,
    # names them in its comments (Mounts, 20200, has none)
    20194: '武器', 20195: '頭盔', 20196: '盔甲', 20197: '內甲', 20198: '鞋子', 20199: '塵寶',
}
