/*
 * Keeps the client's local settings (saved logins, hot keys, graphics quality and a set of on/off
 * flags) in one SettingData object that is stored as JSON under a single PlayerPrefs key. Init
 * calls Load, which reads that object or builds defaults, so every accessor below assumes Load has
 * already run and settingData is not null. Each setter changes the in-memory object and then calls
 * Save, which rewrites the whole JSON string and flushes PlayerPrefs. Login code calls SaveAccount
 * after a successful login and LastAccount to pick the account to prefill.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class SettingSys : Singleton<SettingSys>
{
    /// <summary>
    /// Each flag is stored at the integer value of its member, so inserting or reordering members
    /// would make existing saved flags be read as different settings.
    /// </summary>
    private enum EClientSave
    {
        Contract,//是否接受合同时
        StartMovie,//是否观看过开始动画
        Teach,

        Music,
        Sound,
        Shadows,
        Effect,

        AutoBattle,

        BattleSpeed1,
        BattleSpeed2,

        ShowTitle,
        ShowGuild,
        ShowAsk,

        Notify,
        ShowWarrior,
    }

    private string LastSettingKey = "SettingData";

    private class SettingData
    {
        public List<AccountData> accounts;
        public List<byte> hotKey;
        public EQuality quality;
        public byte[] flagAy;

        /// <summary>
        /// This is a private field, so Newtonsoft does not serialize it; it only lists which flags
        /// SetPresetValue turns on.
        /// </summary>
        private int[] PresetTrue = new int[] { (int)EClientSave.Music, (int)EClientSave.Sound, (int)EClientSave.Shadows, (int)EClientSave.Effect, (int)EClientSave.ShowTitle, (int)EClientSave.ShowGuild, (int)EClientSave.ShowAsk, (int)EClientSave.Notify, (int)EClientSave.ShowWarrior };


        public SettingData()
        {
            accounts = new List<AccountData>();
            hotKey = new List<byte>(10);
            quality = EQuality.High;
            flagAy = new byte[10];
        }

        /// <summary>
        /// Only Load calls this, and only when nothing could be deserialized, so a player's saved
        /// choices are never overwritten by these presets.
        /// </summary>
        public void SetPresetValue()
        {
            for (int i = 0; i < PresetTrue.Length; ++i)
            {
                GUtil.SetFlag(flagAy, PresetTrue[i], true);
            }
        }
    }

    private SettingData settingData;

    private Dictionary<string, AccountData> accountDic;
    public bool ShowQuickLogin = true;

    public bool isSend001_080 = false;

    public bool bindSuccess = false;

    public SettingSys()
    {

    }

    /// <summary>
    /// If deserialization yields null, defaults are built and the presets are applied. Save then
    /// runs unconditionally, so the stored string always matches the current SettingData shape.
    /// </summary>
    public void Load()
    {
        settingData = JsonConvert.DeserializeObject<SettingData>(PlayerPrefs.GetString(LastSettingKey, string.Empty));

        if (settingData == null)
        {
            settingData = new SettingData();
            settingData.SetPresetValue();
        }

        Save();
    }

    public void Save()
    {
        PlayerPrefs.SetString(LastSettingKey, JsonConvert.SerializeObject(settingData));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The newest account is the last list entry, because SaveAccount appends there. LastServerID
    /// falls back to 1 and is then replaced by the first entry of that account's serverList. For
    /// example, with accounts [A, B] where B.serverList is [5, 3], the method returns B and sets
    /// LastServerID to 5.
    /// </summary>
    public AccountData LastAccount()
    {
        AccountData data = new AccountData();
		Singleton<GPlayerData>.Inst.LastServerID = 1;
        if (settingData.accounts.Count > 0)
        {
            data = settingData.accounts[settingData.accounts.Count - 1];
        }
		if (data.serverList.Count > 0)
		{
			Singleton<GPlayerData>.Inst.LastServerID = data.serverList[0];
		}

		return data;
    }

    /// <summary>
    /// The dictionary is rebuilt on every call. Dictionary.Add throws on a repeated key, so this
    /// relies on SaveAccount removing an existing entry before it adds the account again.
    /// </summary>
    public Dictionary<string, AccountData> AccountsDic()
    {
        accountDic = new Dictionary<string, AccountData>();
        
        for (int i = 0; i < settingData.accounts.Count; ++i)
        {
            accountDic.Add(settingData.accounts[i].account, settingData.accounts[i]);
        }
        return accountDic;
    }

    public List<AccountData> AccountsList()
    {
        return settingData.accounts;
    }

    /// <summary>
    /// The method moves the account to the end of the list so the list stays ordered from oldest to
    /// newest, and keeps at most three accounts.
    /// </summary>
    public void SaveAccount(string account, string password)
    {
        D.log(string.Format("Login Success ACC: {0}", account));

        int index = -1;
        for (int i = 0; i < settingData.accounts.Count; ++i)
        {
            if (settingData.accounts[i].account == account)
            {
                index = i;
            }
        }
        

        AccountData data = index >= 0? settingData.accounts[index] : new AccountData();
        if (index >= 0)
        {
            settingData.accounts.RemoveAt(index);
        }
        // The kind comes from the first of these substrings that appears in the account string. If
        // none appears, the kind is Custom.
        if (account.Contains("@ud"))
        {
            data.kind = EAccount.Guest;
        }
        else if (account.Contains("@fb"))
        {
            data.kind = EAccount.Facebook;
        }
        else if (account.Contains("@tw"))
        {
            data.kind = EAccount.Twitter;
        }
		else if (account.Contains("@168"))
		{
			data.kind = EAccount.App01;
		}
        else
        {
            data.kind = EAccount.Custom;
        }

        data.account = account;
        data.password = password;
        // The current server is moved to the front and the list is cut to two entries. For
        // example, [3, 7] with server 9 becomes [9, 3, 7] and is then cut to [9, 3]. With server 7
        // it becomes [7, 3].
        data.serverList.Remove(Singleton<GPlayerData>.Inst.LastServerID);
        data.serverList.Insert(0, Singleton<GPlayerData>.Inst.LastServerID);
		if (data.serverList.Count > 2)
		{
			data.serverList.RemoveAt(data.serverList.Count-1);
		}
		settingData.accounts.Add(data);
		// Dropping index 0 evicts the least recently used account, because the current one was
		// just appended.
		if (settingData.accounts.Count > 3)
        {
            settingData.accounts.RemoveAt(0);
        }

        Save();
        // SetAccount runs after Save, so it sees the updated list.
        Singleton<GPlayerData>.Inst.SetAccount();
    }

    public void RemoveAccount(string account)
    {
        // Only the match nearest the end is removed, and Save runs only when a match is found.
        for (int index = settingData.accounts.Count-1; index >= 0; --index)
        {
            if (settingData.accounts[index].account == account)
            {
                settingData.accounts.RemoveAt(index);
                Save();
                break;
            }
        }
    }

    public EQuality quality
    {
        get { return settingData.quality; }
        set
        {
            settingData.quality = value;
            Save();
        }
    }

    public List<byte> hotKeys
    {
        get { return settingData.hotKey; }
    }

    public void CheckHotKey()
    {

    }

    public bool acceptedContract
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.Contract); }
        set
        {
            // Unlike the other flag setters, this one skips Save when the value is unchanged.
            if (GUtil.GetFlag(settingData.flagAy, (int)EClientSave.Contract) == value)
            {
                return;
            }

            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.Contract, value);
            Save();
        }
    }

    public bool startmovieFlag
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.StartMovie); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.StartMovie, value);
            Save();
        }
    }

    public bool takeTeachFlag
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.Teach); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.Teach, value);
            Save();
        }
    }

    public bool musicEnable
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.Music); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.Music, value);
            Save();
        }
    }

    public bool soundEnable
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.Sound); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.Sound, value);
            Save();
        }
    }

    public bool shadowsEnable
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.Shadows); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.Shadows, value);
            Save();
        }
    }

    public bool effectEnable
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.Effect); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.Effect, value);
            Save();
        }
    }

    public bool autoBattle
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.AutoBattle); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.AutoBattle, value);
            Save();
        }
    }

    public bool showPlayerTitle
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.ShowTitle); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.ShowTitle, value);
            Save();
        }
    }

    public bool showPlayerGuild
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.ShowGuild); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.ShowGuild, value);
            Save();
        }
    }

    public bool showPlayerAsk
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.ShowAsk); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.ShowAsk, value);
            Save();
        }
    }

    public bool Notify
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.Notify); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.Notify, value);
            Save();
        }
    }

    public bool showPlayerWarrior
    {
        get { return GUtil.GetFlag(settingData.flagAy, (int)EClientSave.ShowWarrior); }
        set
        {
            GUtil.SetFlag(settingData.flagAy, (int)EClientSave.ShowWarrior, value);
            Save();
        }
    }

    /// <summary>
    /// Returns true only when no bind has succeeded in this session and the role's bind id resolves
    /// to an empty string.
    /// </summary>
    public bool ShowFbBindBtn()
    {
        if (bindSuccess)
        {
            return false;
        }

        if (string.IsNullOrEmpty(GText.GetRealString(Singleton<GPlayerData>.Inst.Role.FBBindId)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both arguments are ignored. This overload only forwards to the parameterless Logout.
    /// </summary>
    public void Logout(GameObject obj, int t)
    {
        Logout();
    }

    public void Logout()
    {
        CoroutineMgr.StartCoroutineEx(Singleton<LoginManager>.Inst.DoOffLine());
    }

    public void BindingFB()
    {
        Singleton<FBManager>.Inst.Binding();
    }

    protected override void Init()
    {
        Load();
    }
}
