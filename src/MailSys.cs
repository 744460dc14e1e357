using System;
using System.Collections.Generic;

/// <summary>
/// The role's mailboxes as the server last sent them: player mail, system notices, system mail
/// with items, GM notices and GM mail with items. Load asks for all of them; read, delete and
/// delete-all go out as 008-011 requests ([byte box][byte op][dword id or SN]) and the lists are
/// changed when the server answers, then the mail screen (UI104) is redrawn if it is open.
/// UI104 itself sends the take-items request (op 1) for item mail.
/// </summary>
public class MailSys : Singleton<MailSys>
{
    // Mailboxes, the first byte of a 008-011 request (0: every box).
    public const byte BOX_ALL = 0;
    public const byte BOX_MAIL = 1;
    public const byte BOX_SYSTEM_ITEM = 2;
    public const byte BOX_SYSTEM = 3;
    public const byte BOX_GM = 4;

    // Operations, the second byte.
    public const byte OP_LIST = 0;
    public const byte OP_TAKE = 1;
    public const byte OP_READ = 2;
    public const byte OP_DELETE = 3;
    public const byte OP_DELETE_ALL = 4;

    /// <summary>
    /// Mail is kept this many days after it is sent.
    /// </summary>
    public const int KEEP_DAYS = 7;

    private const int UI_MAIL = 104;

    public List<GetMailData> mMailList = new List<GetMailData>();
    public List<GetMailData> mSystemList = new List<GetMailData>();
    public List<GetItemMailData> mSystemItemList = new List<GetItemMailData>();
    public List<GetGMMailData> mGMList = new List<GetGMMailData>();
    public List<GetGMMailData> mGmItemList = new List<GetGMMailData>();

    /// <summary>
    /// The friends mail can be written to, as FriendsSys last received them.
    /// </summary>
    public List<FriendInfo> FriendInfoAy
    {
        get
        {
            if (Singleton<FriendsSys>.Inst.FriendInfoAy == null)
                Singleton<FriendsSys>.Inst.FriendInfoAy = new List<FriendInfo>();
            return Singleton<FriendsSys>.Inst.FriendInfoAy;
        }
    }

    public void Load()
    {
        Send(BOX_ALL, OP_LIST, 0);
    }

    public void ReadMailHandler(uint id)
    {
        for (int i = 0; i < mMailList.Count; i++)
        {
            if (mMailList[i].ID != id)
                continue;
            GetMailData mail = mMailList[i];
            mail.MailFlag = true;
            mMailList[i] = mail;
            break;
        }
        Send(BOX_MAIL, OP_READ, id);
        CheckMainRedDoc();
    }

    /// <summary>
    /// Deletes the mail with this id from whichever box holds it.
    /// </summary>
    public void DeleteMailHandler(uint id)
    {
        byte box = FindBox(id);
        if (box == BOX_ALL)
        {
            D.warn("MailSys: no mail " + id);
            return;
        }
        Send(box, OP_DELETE, id);
    }

    /// <summary>
    /// Deletes all player mail and system notices; mail whose items are not taken stays.
    /// </summary>
    public void DelAllHandler()
    {
        Send(BOX_ALL, OP_DELETE_ALL, 0);
    }

    public void DelGMAllHandler()
    {
        Send(BOX_GM, OP_DELETE_ALL, 0);
    }

    /// <summary>
    /// Time left before mail sent at this (Delphi) date is dropped.
    /// </summary>
    public TimeSpan SetTime(double time)
    {
        DateTime sent = GFunction.DelphiTimeToServerDateTime(time);
        if (sent == DateTime.MinValue)
            return TimeSpan.Zero;
        return sent.AddDays(KEEP_DAYS) - Singleton<GData>.Inst.ServerDateTime;
    }

    /// <summary>
    /// True while unread player mail, or system or GM mail with items to take, is waiting.
    /// </summary>
    public bool HasNewMail()
    {
        for (int i = 0; i < mMailList.Count; i++)
            if (!mMailList[i].MailFlag) return true;
        for (int i = 0; i < mSystemItemList.Count; i++)
            if (mSystemItemList[i].MailFlag) return true;
        for (int i = 0; i < mGmItemList.Count; i++)
            if (mGmItemList[i].MailFlag) return true;
        return false;
    }

    public void CheckMainRedDoc()
    {
        UI002_Main main = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Main) as UI002_Main;
        if (main != null && main.mMailDot != null)
            main.mMailDot.SetActive(HasNewMail());
    }

    public void Clear()
    {
        mMailList.Clear();
        mSystemList.Clear();
        mSystemItemList.Clear();
        mGMList.Clear();
        mGmItemList.Clear();
    }

    #region Protocol

    private void Send(byte box, byte op, uint id)
    {
        TPacket.PushByte(box);
        TPacket.PushByte(op);
        TPacket.PushDWord(id);
        GSocket.SendMsg(8, 11, true, null);
    }

    /// <summary>
    /// 008-011: [byte box][byte op][byte result, 1 done][dword id or SN]; a list (op 0) goes on
    /// with each box: [word count] then that many GetMailData (player mail), GetMailData (system
    /// notices), GetItemMailData, GetGMMailData (GM notices), GetGMMailData (GM mail with items).
    /// </summary>
    public void Protocol_Rec(ref ByteArray buf)
    {
        byte box = TPacket.GetBufToByte(ref buf);
        byte op = TPacket.GetBufToByte(ref buf);
        byte result = TPacket.GetBufToByte(ref buf);
        uint id = TPacket.GetBufToDWord(ref buf);
        if (result != 1)
        {
            D.warn(string.Format("MailSys: box {0} op {1} id {2} refused ({3})", box, op, id, result));
            return;
        }

        switch (op)
        {
            case OP_LIST:
                Clear();
                ReadList(ref buf, mMailList);
                ReadList(ref buf, mSystemList);
                ReadList(ref buf, mSystemItemList);
                ReadList(ref buf, mGMList);
                ReadList(ref buf, mGmItemList);
                break;
            case OP_TAKE:
            case OP_DELETE:
                Remove(box, id);
                break;
            case OP_DELETE_ALL:
                if (box == BOX_GM)
                {
                    mGMList.Clear();
                    mGmItemList.RemoveAll(x => !x.MailFlag);
                }
                else
                {
                    mMailList.Clear();
                    mSystemList.Clear();
                    mSystemItemList.RemoveAll(x => !x.MailFlag);
                }
                break;
        }

        CheckMainRedDoc();
        UI104_Mail ui;
        if (op != OP_READ && MonoSingleton<UGUIManager>.Inst.IsUIVisible(UI_MAIL)
            && MonoSingleton<UGUIManager>.Inst.TryGetUI<UI104_Mail>(UI_MAIL, out ui))
        {
            ui.ReSCRsys();
        }
    }

    private static void ReadList<T>(ref ByteArray buf, List<T> list)
    {
        ushort count = TPacket.GetBufToWord(ref buf);
        for (int i = 0; i < count; i++)
        {
            T item = default(T);
            if (!TPacket.GetBufToType(ref buf, ref item))
                return;
            list.Add(item);
        }
    }

    /// <summary>
    /// Item mail is named by its SN in requests, other mail by its id.
    /// </summary>
    private void Remove(byte box, uint id)
    {
        switch (box)
        {
            case BOX_MAIL: mMailList.RemoveAll(x => x.ID == id); break;
            case BOX_SYSTEM: mSystemList.RemoveAll(x => x.ID == id); break;
            case BOX_SYSTEM_ITEM: mSystemItemList.RemoveAll(x => x.ID == id || x.ItemData.SN == id); break;
            case BOX_GM:
                mGMList.RemoveAll(x => x.ID == id);
                mGmItemList.RemoveAll(x => x.ID == id || x.gmData.SN == id);
                break;
        }
    }

    private byte FindBox(uint id)
    {
        if (mMailList.Exists(x => x.ID == id)) return BOX_MAIL;
        if (mSystemList.Exists(x => x.ID == id)) return BOX_SYSTEM;
        if (mSystemItemList.Exists(x => x.ID == id)) return BOX_SYSTEM_ITEM;
        if (mGMList.Exists(x => x.ID == id) || mGmItemList.Exists(x => x.ID == id)) return BOX_GM;
        return BOX_ALL;
    }

    #endregion
}
