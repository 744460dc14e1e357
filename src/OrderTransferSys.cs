/*
 * Packages a payment-order record and sends it to the server as JSON. SendData fills one reused
 * sCashFlowOrderData with the plugin kind, a fixed release version and mode, the platform, the
 * states, the order text and the MAC value, then SendProtocol pushes it as one string and sends
 * message 1/101. A separate chain of private helpers reduces an iOS order string: GetIOSBase64
 * pulls out the data field, DeBase64ToJson decodes it and rewrites it into JSON syntax, and
 * GetIOSFilterOrder parses it twice and keeps six fields. Each of these helpers catches exceptions
 * and returns an empty string.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using MyIails;
using MyIails.Plugin;

/// <summary>
/// 訂單轉換
/// </summary>
public class OrderTransferSys : Singleton<OrderTransferSys>
{
    /// <summary>
    /// 內部定義　原始資料IOS
    /// </summary>
    private struct sIOSRaw
    {
        public string signature;        // 交易簽名。
        public string purchase_info;    // 經過Base64編碼處理過的交易資訊。
        public string environment;      // 交易執行的環境。
        public string pod;              // Process Only Once，One Time Only 的縮寫，只處理一次的意思， 說明 IAP 交易在該裝置上使用情形
        public string signing_status;   // 交易簽名狀態， 用途是在對交易驗證簽名時， 可以初步知道用 Private Key 加密了整個 JSON 還是只有 purchase-info 或其他一些狀況。

        /// <summary>
        /// The flag is ignored; a struct cannot declare a parameterless constructor, so a parameter
        /// is needed to set every field to an empty string instead of null.
        /// </summary>
        public sIOSRaw(bool flag)
        {
            signature = string.Empty;
            purchase_info = string.Empty;
            environment = string.Empty;
            pod = string.Empty;
            signing_status = string.Empty;
        }
    }

    /// <summary>
    /// 內部定義　原始資料IOS
    /// </summary>
    private struct sIOSInfo
    {
        public string original_purchase_date_pst;   // 首次期程交易時間，值為太平洋標準時間。
        public string unique_identifier;            // 儲值ID。
        public string original_transaction_id;      // 首次期程交易iap編號。
        public string bvrs;                         // 遊戲版號。
        public string transaction_id;               // iap編號。
        public string quantity;                     // 購買數量，限定都為1。
        public string original_purchase_date_ms;    // 首次期程交易時間，值為格林威治時間unix timestamp(ms)。
        public string unique_vendor_identifier;     // 遊戲內部iap編號。
        public string product_id;                   // 遊戲內部iap編號。
        public string item_id;                      // 遊戲內部iap編號。
        public string bid;                          // 應用程式ID。 
        public string purchase_date_ms;             // 期程交易時間，值為格林威治時間unix timestamp(ms)。	
        public string purchase_date;                // 期程交易時間。
        public string purchase_date_pst;            // 期程交易時間，值為太平洋標準時間('America/Los_Angeles')。
        public string original_purchase_date;       // 首次期程交易時間。

        public sIOSInfo(bool flag)
        {
            original_purchase_date_pst = string.Empty;
            unique_identifier = string.Empty;
            original_transaction_id = string.Empty;
            bvrs = string.Empty;
            transaction_id = string.Empty;
            quantity = string.Empty;
            original_purchase_date_ms = string.Empty;
            unique_vendor_identifier = string.Empty;
            product_id = string.Empty;
            item_id = string.Empty;
            bid = string.Empty;
            purchase_date_ms = string.Empty;
            purchase_date = string.Empty;
            purchase_date_pst = string.Empty;
            original_purchase_date = string.Empty;
        }
    }

    /// <summary>
    /// 內部定義　期末發送資料IOS
    /// </summary>
    private struct sIOSSendData
    {
        public string environment;              // 交易執行的環境。
        public string pod;                      // Process Only Once，One Time Only 的縮寫，只處理一次的意思， 說明 IAP 交易在該裝置上使用情形
        public string signing_status;           // 交易簽名狀態， 用途是在對交易驗證簽名時， 可以初步知道用 Private Key 加密了整個 JSON 還是只有 purchase-info 或其他一些狀況。
        public string product_id;               // 遊戲內部iap編號。
        public string original_purchase_date;   // 首次期程交易時間。
        public string bid;
        

        public sIOSSendData(bool flag)
        {
            environment = string.Empty;
            pod = string.Empty;
            signing_status = string.Empty;
            product_id = string.Empty;
            original_purchase_date = string.Empty;
            bid = string.Empty;
        }
    }

    /// <summary>
    /// 可供識別之錯誤字串
    /// </summary>
    private readonly string Clinet_Error = "Clinet Data Error";

    /// <summary>
    /// 暫存之要送出封包
    /// </summary>
    sCashFlowOrderData mCashFlowOrderData = new sCashFlowOrderData();

    /// <summary>
    /// 送出資料
    /// </summary>
    public void SendData(ePlugin cashFlowKind, eCashFlowCsutomState cashFlowCsutomState, string Order, string cashFlowState = "None")
    {
        // The same object is reused, and each call sets these eight fields again before it is
        // sent.
        mCashFlowOrderData.CashFlowKind = cashFlowKind;
        mCashFlowOrderData.Version = this.GetVersion();
        mCashFlowOrderData.CashFlowMode = GeteCashFlowMode();
        mCashFlowOrderData.RuntimePlatform = Application.platform;
        mCashFlowOrderData.CashFlowCsutomState = cashFlowCsutomState;
        mCashFlowOrderData.Order = ProcessOrder(Order);
        mCashFlowOrderData.CashFlowState = cashFlowState;
        mCashFlowOrderData.MAC = MACAddressUtil.MAC;

        this.SendProtocol();
    }

    /// <summary>
    /// 處理Order字串
    /// </summary>
    public string ProcessOrder(string order)
    {
        string retString = string.Empty;

        retString = order;

        return retString;
    }

    /// <summary>
    /// 拆解IOSOrder取出Base64 字串
    /// </summary>
    private string GetIOSBase64(string order)
    {
        string retString = string.Empty;

        try
        {
            // The fifth '&' piece minus its first five characters is taken, so "a&b&c&d&data=QUJD"
            // yields "QUJD".
            string[] orderSplitAy = order.Split('&');
            // Fewer than five pieces gives an empty string.
            if (!GUtil.CheckIndex(orderSplitAy, 4)) return string.Empty;

            retString = orderSplitAy[4].Substring("data=".Length);
        }
        catch
        {
            return string.Empty;
        }

        return retString;
    }

    /// <summary>
    /// 解碼Base64並取出Json
    /// </summary>
    private string DeBase64ToJson(string base64Code)
    {
        string retString = string.Empty;

        try
        {
            // Bad base64 throws into the catch and returns an empty string.
            byte[] decode = Convert.FromBase64String(base64Code);
            retString = System.Text.Encoding.ASCII.GetString(decode);
            // The replacements apply to the whole text, values included, so a line like
            // "purchase-info" = "x"; becomes "purchase_info" : "x", and hyphenated keys match the
            // struct field names.
            retString = retString.Replace('=', ':').Replace(';', ',').Replace('-', '_');

        }
        catch
        {
            return string.Empty;
        }

        return retString;
    }

    /// <summary>
    /// 取出過濾完之資料
    /// </summary>
    private string GetIOSFilterOrder(string base64Code)
    {
        // Empty input returns Clinet_Error, which tells it apart from the empty string returned
        // when parsing fails.
        if (base64Code == string.Empty)
            return Clinet_Error;

        string retString = string.Empty;

        // 宣告拆封iOS APP Store回應協議
        sIOSRaw iosRaw = new sIOSRaw(true);

        // 宣告拆封iOS APP Store回應協議中Json部分
        sIOSInfo iosInfo = new sIOSInfo(true);

        // 宣告最終送伺服器之物件模型
        sIOSSendData iosSendData = new sIOSSendData(true);

        // purchase_info is itself base64 text inside the decoded receipt, so it goes through
        // DeBase64ToJson a second time; a failure in either parse goes to the catch.
        try
        {
            // Step1.將Base64轉為Json物件
            iosRaw = JsonConvert.DeserializeObject
                <sIOSRaw>(DeBase64ToJson(base64Code));

            // Step2.取出Json裡的purchase_info部分
            iosInfo = JsonConvert.DeserializeObject
                <sIOSInfo>(DeBase64ToJson(iosRaw.purchase_info));

            // Step3.取出本次需要之關鍵資料
            iosSendData.environment = iosRaw.environment;
            iosSendData.pod = iosRaw.pod;
            iosSendData.signing_status = iosRaw.signing_status;
            iosSendData.product_id = iosInfo.product_id;
            iosSendData.original_purchase_date = iosInfo.original_purchase_date;
            iosSendData.bid = iosInfo.bid;

            // Step4.將關鍵資料封裝為真正要傳輸格式
            retString = JsonConvert.SerializeObject(iosSendData);
        }
        catch
        {
            return string.Empty;
        }

        return retString;
    }

    // @ Support Methods
    private eVersionDefine GetVersion()
    {
        // The version is fixed at Release.
        return eVersionDefine.Release;
    }

    private eCashFlowMode GeteCashFlowMode()
    {
        // The mode is fixed at CashFlowRelease.
        return eCashFlowMode.CashFlowRelease;
    }

    /// <summary>
    /// 送出封包
    /// </summary>
    private void SendProtocol()
    {
        // The whole record goes out as a single indented JSON string.
        TPacket.PushString(JsonConvert.SerializeObject(mCashFlowOrderData, Newtonsoft.Json.Formatting.Indented));
        GSocket.SendMsg(1, 101);
    }

}
