/*
 * Hands out per-region payment configuration objects. GetData maps an eCashFlowDataKind to one of
 * thirteen private nested classes, each deriving from CashFlowDataGoogle, CashFlowDataIOS,
 * CashFlowDataMyCard or CashFlowDataAlipay. Those classes only supply fixed values: product ID
 * lists, a Google Play public key, a GameType code or Alipay settings. Every kind has its own
 * cache field, which is passed by ref to GFunction.GetUnit, and the result is kept in the shared
 * mDataKind before being handed back. CashFlowManager calls GetData and, in Init_MyCard and
 * Init_Alipay, passes the object on to MyCardCashFlow or AlipayFlow.
 */
using UnityEngine;
using MyIails.Plugin;

public class CashFlowDataManager : Singleton<CashFlowDataManager>
{
    /// <summary>
    /// Holds the last object GetData resolved. Every call overwrites it, and an unrecognized kind
    /// leaves it null; it is copied out to the caller, so it only mirrors the most recent request.
    /// </summary>
    private CashFlowDataBase mDataKind;

    /// <summary>
    /// There is one cache field per kind, and GetData passes the matching field by ref to
    /// GFunction.GetUnit, so whatever GetUnit stores there is kept across calls. A new kind needs a
    /// field here, a nested class below and a case in GetData.
    /// </summary>
    private TW_Google mTW_Google;
    private TW_IOS mTW_IOS;
    private TW_MyCard mTW_MyCard;

    private HK_Google mHK_Google;
    private HK_IOS mHK_IOS;
    private HK_MyCard mHK_MyCard;
    private HK_Alipay mHK_Alipay;

    private CN_Google mCN_Google;
    private CN_IOS mCN_IOS;
    private CN_MyCard mCN_MyCard;
    private CN_Alipay mCN_Alipay;
    private TH_Google mTH_Google;
    private TH_IOS mTH_IOS;

    /// <summary>
    /// Resolves kind to its configuration object and writes it into dataKind, returning true for
    /// every kind with a case and false otherwise. Example: GetData(eCashFlowDataKind.HK_Alipay,
    /// ref d) passes mHK_Alipay to GetUnit&lt;HK_Alipay&gt;, stores the result in mDataKind, copies
    /// it to d and returns true.
    /// </summary>
    public bool GetData(eCashFlowDataKind kind, ref CashFlowDataBase dataKind)
    {
        // Only the default branch clears this, so the return value tells whether the kind was
        // recognized, not whether GetUnit produced a non-null object.
        bool flag = true;

        switch (kind)
        {
            #region tw
            case eCashFlowDataKind.TW_Google:
                // Each case pairs a kind with its own field and a GetUnit type argument of the
                // same name, and the three must stay in step.
                mDataKind = GFunction.GetUnit<TW_Google>(ref mTW_Google);
                break;
            case eCashFlowDataKind.TW_IOS:
                mDataKind = GFunction.GetUnit<TW_IOS>(ref mTW_IOS);
                break;
            case eCashFlowDataKind.TW_MyCard:
                mDataKind = GFunction.GetUnit<TW_MyCard>(ref mTW_MyCard);
                break;
            #endregion

            #region hk
            case eCashFlowDataKind.HK_Google:
                mDataKind = GFunction.GetUnit<HK_Google>(ref mHK_Google);
                break;
            case eCashFlowDataKind.HK_IOS:
                mDataKind = GFunction.GetUnit<HK_IOS>(ref mHK_IOS);
                break;
            case eCashFlowDataKind.HK_MyCard:
                mDataKind = GFunction.GetUnit<HK_MyCard>(ref mHK_MyCard);
                break;
            case eCashFlowDataKind.HK_Alipay:
                mDataKind = GFunction.GetUnit<HK_Alipay>(ref mHK_Alipay);
                break;
            #endregion

            #region cn
            case eCashFlowDataKind.CN_Google:
                mDataKind = GFunction.GetUnit<CN_Google>(ref mCN_Google);
                break;
            case eCashFlowDataKind.CN_IOS:
                mDataKind = GFunction.GetUnit<CN_IOS>(ref mCN_IOS);
                break;
            case eCashFlowDataKind.CN_MyCard:
                mDataKind = GFunction.GetUnit<CN_MyCard>(ref mCN_MyCard);
                break;
            case eCashFlowDataKind.CN_Alipay:
                mDataKind = GFunction.GetUnit<CN_Alipay>(ref mCN_Alipay);
                break;
            #endregion

            #region th
            case eCashFlowDataKind.TH_Google:
                mDataKind = GFunction.GetUnit<TH_Google>(ref mTH_Google);
                break;
            case eCashFlowDataKind.TH_IOS:
                mDataKind = GFunction.GetUnit<TH_IOS>(ref mTH_IOS);
                break;
            // Any enum value without a case lands here: the result is null, false is returned, and
            // the kind's name is logged through D.error.
            default:
                mDataKind = null;
                flag = false;
                D.error("CashFlowDataManager GetData Error : " + EnumUtil.GetName(kind));
                break;
            #endregion
        }

        // This is written on both paths, so after a failed lookup the caller's variable is set to
        // null whatever it held before.
        dataKind = mDataKind;

        return flag;
    }

    #region tw
    /// <summary>
    /// Google Play setup for TW_Google, which overrides ProductIDAy and PublicKey with readonly
    /// per-instance values and holds no other state.
    /// </summary>
    private class TW_Google : CashFlowDataGoogle
    {
        private readonly string AndroidPublcKey = "YOUR_TW_GOOGLE_PLAY_PUBLIC_KEY";
        /// <summary>
        /// The declared size must equal the number of initializers or C# will not compile, so
        /// adding or removing an ID means changing the 9 as well.
        /// </summary>
        private readonly string[] ProductIDAY = new string[9] {
            "net.quabevia.tsmtw.month300", "net.quabevia.tsmtw.month150", 
            "net.quabevia.tsmtw.month120", "net.quabevia.tsmtw.gold2990", 
            "net.quabevia.tsmtw.gold1590", "net.quabevia.tsmtw.gold630", 
            "net.quabevia.tsmtw.gold360", "net.quabevia.tsmtw.gold240", 
            "net.quabevia.tsmtw.gold60"};

        #region implemented abstract members of CashFlowDataGoogle

        /// <summary>
        /// Returns the field's array itself on each read, not a new array.
        /// </summary>
        public override string[] ProductIDAy
        {
            get { return ProductIDAY; }
        }

        public override string PublicKey
        {
            get { return AndroidPublcKey; }
        }

        #endregion
    }

    /// <summary>
    /// MyCard setup for TW_MyCard, whose only override is GameType. Its code is the one that
    /// differs from the "80" used by HK_MyCard, HK_Alipay, CN_MyCard and CN_Alipay.
    /// </summary>
    private class TW_MyCard : CashFlowDataMyCard
    {
        private readonly string Game_Type = "66";

        #region CashFlowDataMyCard implementation
        public override string GameType
        {
            get
            {
                return Game_Type;
            }
        }
        #endregion
    }

    /// <summary>
    /// iOS setup for TW_IOS: nine product IDs whose suffixes match TW_Google's in the same order
    /// under a different prefix, and no public key is supplied here.
    /// </summary>
    private class TW_IOS : CashFlowDataIOS
    {
        private readonly string[] ProductIDAY = new string[9] {   
            "com.quabevia.tsmtw.month300", "com.quabevia.tsmtw.month150",
            "com.quabevia.tsmtw.month120", "com.quabevia.tsmtw.gold2990", 
            "com.quabevia.tsmtw.gold1590", "com.quabevia.tsmtw.gold630", 
            "com.quabevia.tsmtw.gold360", "com.quabevia.tsmtw.gold240", 
            "com.quabevia.tsmtw.gold60"};

        #region CashFlowDataIOS implementation
        public override string[] ProductIDAy
        {
            get
            {
                return ProductIDAY;
            }
        }
        #endregion
    }
    #endregion
    #region hk
    /// <summary>
    /// Google Play setup for HK_Google with thirteen product IDs, again sized to match the
    /// initializer count.
    /// </summary>
    private class HK_Google : CashFlowDataGoogle
    {
        private readonly string AndroidPublcKey = "YOUR_HK_GOOGLE_PLAY_PUBLIC_KEY";
        private readonly string[] ProductIDAY = new string[13] {  
            "com.zenvilin.newsango.month78", "com.zenvilin.newsango.month38",
            "com.zenvilin.newsango.month28", "com.zenvilin.newsango.gold2990", 
            "com.zenvilin.newsango.gold1590", "com.zenvilin.newsango.gold630", 
            "com.zenvilin.newsango.gold366", "com.zenvilin.newsango.gold240", 
            "com.zenvilin.newsango.gold60", "com.zenvilin.newsango.gold2390", 
            "com.zenvilin.newsango.gold990", "com.zenvilin.newsango.gold660",
            "com.zenvilin.newsango.gold390"};

        #region implemented abstract members of CashFlowDataGoogle

        public override string[] ProductIDAy
        {
            get { return ProductIDAY; }
        }

        public override string PublicKey
        {
            get { return AndroidPublcKey; }
        }

        #endregion
    }

    /// <summary>
    /// iOS counterpart of HK_Google, with the same thirteen suffixes in the same order under
    /// another prefix, so an ID added to one list needs a matching entry in the other to keep them
    /// aligned.
    /// </summary>
    private class HK_IOS : CashFlowDataIOS
    {
        private readonly string[] ProductIDAY = new string[13] {   
            "com.quarizo.newsango.month78", "com.quarizo.newsango.month38",
            "com.quarizo.newsango.month28", "com.quarizo.newsango.gold2990", 
            "com.quarizo.newsango.gold1590", "com.quarizo.newsango.gold630", 
            "com.quarizo.newsango.gold366", "com.quarizo.newsango.gold240", 
            "com.quarizo.newsango.gold60", "com.quarizo.newsango.gold2390", 
            "com.quarizo.newsango.gold990", "com.quarizo.newsango.gold660",
            "com.quarizo.newsango.gold390"};

        #region CashFlowDataIOS implementation

        public override string[] ProductIDAy
        {
            get
            {
                return ProductIDAY;
            }
        }

        #endregion
    }

    /// <summary>
    /// MyCard setup for HK_MyCard, whose GameType equals the one HK_Alipay returns.
    /// </summary>
    private class HK_MyCard : CashFlowDataMyCard
    {
        private readonly string Game_Type = "80";

        #region CashFlowDataMyCard implementation
        public override string GameType
        {
            get
            {
                return Game_Type;
            }
        }
        #endregion
    }

    /// <summary>
    /// Alipay setup for HK_Alipay, which overrides APPID, Key, ProjectName and Seller besides
    /// GameType. APPID, Key and Seller are literals returned straight from the getters, while
    /// ProjectName reads GConst.Project_Name on each access, so it follows that constant rather
    /// than anything set per region.
    /// </summary>
    private class HK_Alipay : CashFlowDataAlipay
    {
        private readonly string Game_Type = "80";

        #region CashFlowDataAlipay implementation
        public override string GameType
        {
            get { return Game_Type; }
        }

        public override string APPID
        {
            get { return "YOUR_ALIPAY_PARTNER_ID"; }
        }

        public override string Key
        {
            get { return "YOUR_ALIPAY_PRIVATE_KEY"; }
        }
        public override string ProjectName
        {
            get { return  GConst.Project_Name; }
        }
        public override string Seller
        {
            get { return "payment@shop.example"; }
        }
        #endregion
    }

    #endregion
    #region cn
    //cn
    private class CN_Google : CashFlowDataGoogle
    {
        /// <summary>
        /// Google Play setup for CN_Google. Its thirteen product IDs are exactly the strings CN_IOS
        /// lists, so the two arrays have to be edited together to stay identical.
        /// </summary>
        private readonly string AndroidPublcKey = "YOUR_CN_GOOGLE_PLAY_PUBLIC_KEY";
        private readonly string[] ProductIDAY = new string[13] {   
            "com.quarizo.ts5hk.month78", "com.quarizo.ts5hk.month38",
            "com.quarizo.ts5hk.month28", "com.quarizo.ts5hk.gold2990", 
            "com.quarizo.ts5hk.gold1590", "com.quarizo.ts5hk.gold630", 
            "com.quarizo.ts5hk.gold366", "com.quarizo.ts5hk.gold240", 
            "com.quarizo.ts5hk.gold60", "com.quarizo.ts5hk.gold2390", 
            "com.quarizo.ts5hk.gold990", "com.quarizo.ts5hk.gold660",
            "com.quarizo.ts5hk.gold390"};

        #region implemented abstract members of CashFlowDataGoogle

        public override string[] ProductIDAy
        {
            get { return ProductIDAY; }
        }

        public override string PublicKey
        {
            get { return AndroidPublcKey; }
        }

        #endregion
    }

    private class CN_IOS : CashFlowDataIOS
    {
        /// <summary>
        /// Same array contents as CN_Google; only the base class and the absence of a public key
        /// differ.
        /// </summary>
        private readonly string[] ProductIDAY = new string[13] {   
            "com.quarizo.ts5hk.month78", "com.quarizo.ts5hk.month38",
            "com.quarizo.ts5hk.month28", "com.quarizo.ts5hk.gold2990", 
            "com.quarizo.ts5hk.gold1590", "com.quarizo.ts5hk.gold630", 
            "com.quarizo.ts5hk.gold366", "com.quarizo.ts5hk.gold240", 
            "com.quarizo.ts5hk.gold60", "com.quarizo.ts5hk.gold2390", 
            "com.quarizo.ts5hk.gold990", "com.quarizo.ts5hk.gold660",
            "com.quarizo.ts5hk.gold390"};

        #region CashFlowDataIOS implementation

        public override string[] ProductIDAy
        {
            get
            {
                return ProductIDAY;
            }
        }

        #endregion
    }

    /// <summary>
    /// MyCard setup for CN_MyCard, identical in value to HK_MyCard.
    /// </summary>
    private class CN_MyCard : CashFlowDataMyCard
    {
        private readonly string Game_Type = "80";

        #region CashFlowDataMyCard implementation
        public override string GameType
        {
            get
            {
                return Game_Type;
            }
        }
        #endregion
    }

    /// <summary>
    /// Alipay setup for CN_Alipay. Every overridden value matches HK_Alipay, so the two kinds
    /// differ only in which cache field holds them.
    /// </summary>
    private class CN_Alipay : CashFlowDataAlipay
    {
        private readonly string Game_Type = "80";

        #region CashFlowDataAlipay implementation
        public override string GameType
        {
            get { return Game_Type; }
        }

        public override string APPID
        {
            get { return "YOUR_ALIPAY_PARTNER_ID"; }
        }

        public override string Key
        {
            get { return "YOUR_ALIPAY_PRIVATE_KEY"; }
        }
        public override string ProjectName
        {
            get { return GConst.Project_Name; }
        }
        public override string Seller
        {
            get { return "payment@shop.example"; }
        }
        #endregion
    }
    #endregion

    #region th
    /// <summary>
    /// Google Play setup for TH_Google, the largest list at nineteen product IDs; TH_IOS holds
    /// exactly the same nineteen strings.
    /// </summary>
    private class TH_Google : CashFlowDataGoogle
    {
        private readonly string AndroidPublcKey = "YOUR_TH_GOOGLE_PLAY_PUBLIC_KEY";
        private readonly string[] ProductIDAY = new string[19] {
            "th.in.mivotix.swm.ts5legend.month899", "th.in.mivotix.swm.ts5legend.month499",
            "th.in.mivotix.swm.ts5legend.month399", "th.in.mivotix.swm.ts5legend.gold8970",
            "th.in.mivotix.swm.ts5legend.gold4820", "th.in.mivotix.swm.ts5legend.gold2800",
            "th.in.mivotix.swm.ts5legend.gold1358", "th.in.mivotix.swm.ts5legend.gold880",
            "th.in.mivotix.swm.ts5legend.gold428", "th.in.mivotix.swm.ts5legend.gold250",
            "th.in.mivotix.swm.ts5legend.gold80", "th.in.mivotix.swm.ts5legend.gold1080",
            "th.in.mivotix.swm.ts5legend.gold720", "th.in.mivotix.swm.ts5legend.gold360",
            "th.in.mivotix.swm.ts5legend.gold140", "th.in.mivotix.swm.ts5legend.gold4200",
            "th.in.mivotix.swm.ts5legend.gold1600", "th.in.mivotix.swm.ts5legend.gold1050",
            "th.in.mivotix.swm.ts5legend.gold610" };

        #region implemented abstract members of CashFlowDataGoogle

        public override string[] ProductIDAy
        {
            get { return ProductIDAY; }
        }

        public override string PublicKey
        {
            get { return AndroidPublcKey; }
        }

        #endregion
    }

    private class TH_IOS : CashFlowDataIOS
    {
        /// <summary>
        /// Mirror of TH_Google's list; GetData has cases only for TH_Google and TH_IOS in this
        /// region.
        /// </summary>
        private readonly string[] ProductIDAY = new string[19] {
            "th.in.mivotix.swm.ts5legend.month899", "th.in.mivotix.swm.ts5legend.month499",
            "th.in.mivotix.swm.ts5legend.month399", "th.in.mivotix.swm.ts5legend.gold8970",
            "th.in.mivotix.swm.ts5legend.gold4820", "th.in.mivotix.swm.ts5legend.gold2800",
            "th.in.mivotix.swm.ts5legend.gold1358", "th.in.mivotix.swm.ts5legend.gold880",
            "th.in.mivotix.swm.ts5legend.gold428", "th.in.mivotix.swm.ts5legend.gold250",
            "th.in.mivotix.swm.ts5legend.gold80", "th.in.mivotix.swm.ts5legend.gold1080",
            "th.in.mivotix.swm.ts5legend.gold720", "th.in.mivotix.swm.ts5legend.gold360",
            "th.in.mivotix.swm.ts5legend.gold140", "th.in.mivotix.swm.ts5legend.gold4200",
            "th.in.mivotix.swm.ts5legend.gold1600", "th.in.mivotix.swm.ts5legend.gold1050",
            "th.in.mivotix.swm.ts5legend.gold610" };

        #region CashFlowDataIOS implementation

        public override string[] ProductIDAy
        {
            get
            {
                return ProductIDAY;
            }
        }

        #endregion
    }
    #endregion
}
