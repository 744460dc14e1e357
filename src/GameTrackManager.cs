/*
 * Keeps analytics events (init, register, login, payment, economy, quest and custom events) in one
 * persistent singleton and hands each of them to NotifyManager as a message. Each public method
 * writes its arguments into the one shared message object and then notifies, so the receivers get
 * the same instance every time. A method overwrites only the fields it uses. Any field it does not
 * set keeps whatever the previous call left there.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using System.Linq.Expressions;

/// <summary>
/// Generic event record; what the Type_n, Val_n and ID slots mean depends on the Action string set
/// by the sender.
/// </summary>
public class GameTrackMessageBase
{
    public string Action;

    public string ID;

    public string Type_1;

    public int Val_1;

    public string Type_2;

    public int Val_2;

    public string Type_3;

    public int Val_3;

    public byte Level;

    public string aa;

    public string bb;
}

public class GameTrackManager : MonoSingleton<GameTrackManager>
{
    /// <summary>
    /// Reused for every event and never reset, so receivers should read only the slots that match
    /// the current Action.
    /// </summary>
    private GameTrackMessageBase m_GameTrackMessage = new GameTrackMessageBase();
    void Awake()
    {
        // Keeps the tracker alive across scene loads, so events sent after a scene change still go
        // through this instance.
        DontDestroyOnLoad(this);
    }

    public void Init()
    {
    }

    /// <summary>
    /// Sets only Action, Type_1, Type_2 and Level, with Level forced to 0.
    /// </summary>
    public void Game_Init(string appID, string channelID)
    {
        m_GameTrackMessage.Action = "Init";
        m_GameTrackMessage.Type_1 = appID;
        m_GameTrackMessage.Type_2 = channelID;
        m_GameTrackMessage.Level = (byte)0;
        Debug.LogError("Start All Platform_Init");
        Singleton<NotifyManager>.Inst.Notify(m_GameTrackMessage);
        Debug.LogError("All Platform_Init is ok");
    }

    /// <summary>
    /// Level is left as set by earlier calls.
    /// </summary>
    public void Game_Register(string AccountID, int Gender, int Age, string ServerID, string AccountType, string RoleName)
    {
        m_GameTrackMessage.Action = "Register";
        m_GameTrackMessage.ID = AccountID;
        m_GameTrackMessage.Type_1 = ServerID;
        m_GameTrackMessage.Type_2 = AccountType;
        m_GameTrackMessage.Type_3 = RoleName;
        m_GameTrackMessage.Val_1 = Gender;
        m_GameTrackMessage.Val_2 = Age;
        Singleton<NotifyManager>.Inst.Notify(m_GameTrackMessage);
    }

    /// <summary>
    /// Type_2 is not written here and keeps its earlier value.
    /// </summary>
    public void Game_Login(string AccountID, int Gender, int Age, string ServerID, byte Level, string RoleName)
    {
        m_GameTrackMessage.Action = "Login";
        m_GameTrackMessage.ID = AccountID;
        m_GameTrackMessage.Type_1 = ServerID;
        m_GameTrackMessage.Type_3 = RoleName;
        m_GameTrackMessage.Val_1 = Gender;
        m_GameTrackMessage.Val_2 = Age;
        m_GameTrackMessage.Level = Level;
        Singleton<NotifyManager>.Inst.Notify(m_GameTrackMessage);
    }

    public void Game_Payment(string TransactionID, string PaymentType, string CurrencyType, float CurrencyAmount, float VirtualCoinAmount, string IapName, int IapAmount, byte Level)
    {
        m_GameTrackMessage.Action = "Payment";
        m_GameTrackMessage.ID = TransactionID;
        m_GameTrackMessage.Type_1 = PaymentType;
        m_GameTrackMessage.Type_2 = CurrencyType;
        m_GameTrackMessage.Type_3 = IapName;
        // Money amounts go into int slots scaled by 100, so 12.5 becomes 1250.
        m_GameTrackMessage.Val_1 = GUtil.ToInt(CurrencyAmount * 100);
        m_GameTrackMessage.Val_2 = GUtil.ToInt(VirtualCoinAmount * 100);
        m_GameTrackMessage.Val_3 = IapAmount;
        m_GameTrackMessage.Level = Level;
        Singleton<NotifyManager>.Inst.Notify(m_GameTrackMessage);
    }

    public void Game_Economy(string ItemID, string ItemName, int ItemAmount, int ItemTotalPrice)
    {

        m_GameTrackMessage.Action = "Economy";
        m_GameTrackMessage.ID = ItemID;
        m_GameTrackMessage.Type_1 = ItemName;
        m_GameTrackMessage.Val_1 = ItemAmount;
        m_GameTrackMessage.Val_2 = ItemTotalPrice;
        Singleton<NotifyManager>.Inst.Notify(m_GameTrackMessage);
    }

    public void Game_Quest(string QuestId, string QuestName, byte Status, string QuestType)
    {
        m_GameTrackMessage.Action = "Quest";
        m_GameTrackMessage.ID = QuestId;
        m_GameTrackMessage.Type_1 = QuestName;
        // The byte status widens to int without loss, so 0–255 are kept as they are.
        m_GameTrackMessage.Val_1 = Status;
        m_GameTrackMessage.Type_2 = QuestType;
        Singleton<NotifyManager>.Inst.Notify(m_GameTrackMessage);
    }

    public void Game_Event(string EventID, string EventName, string key, int value)
    {
        m_GameTrackMessage.Action = "Event";
        m_GameTrackMessage.ID = EventID;
        m_GameTrackMessage.Type_1 = EventName;
        m_GameTrackMessage.Type_2 = key;
        // The custom value goes into Val_2, and Val_1 keeps its previous value.
        m_GameTrackMessage.Val_2 = value;
        Singleton<NotifyManager>.Inst.Notify(m_GameTrackMessage);
    }

}
