using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using MyIails;

/// <summary>
/// The one connection to the game server. A packet is a TGateHeader (Header, PacketLen counting
/// the header, MsgNo, SubNo; little-endian) followed by the payload TPacket built. OnSocketRead,
/// called every frame, takes whatever has arrived without blocking, cuts it into whole packets and
/// queues them in Cmds; TPacket.Handle_Commands then runs their handlers.
/// A reply carries the MsgNo and SubNo of its request. SendMsg with wait raises ProtocalFlag and a
/// busy wait in LoadingSys (whose time-out calls the over-time callback); the reply clears both.
/// </summary>
public class GSocket
{
    /// <summary>
    /// Told how a wait ends: 1 while the reply is late, 0 on time-out.
    /// </summary>
    public delegate void DisconnectFunc(byte kind);

    /// <summary>
    /// Main numbers of the game-server (register) requests.
    /// </summary>
    public enum GAME_MSG
    {
        PK_Check_TeamInfo_CS = 29,
    }

    /// <summary>
    /// Marks the start of every packet, so a stream out of step is caught at once.
    /// </summary>
    public const ushort GATE_HEADER = 0x4753;
    public const int HEADER_SIZE = 6;
    const int CMD_QUEUE_SIZE = 256;

    public static Socket FSocket;
    public static TCommands Cmds;
    /// <summary>
    /// True while a request waits for its reply; callers send nothing new meanwhile.
    /// </summary>
    public static bool ProtocalFlag;

    static byte[] mRecvBuf = new byte[65536 * 2];
    static int mRecvLen;
    static Task mConnectTask;
    static Action<bool> mConnectCallback;
    static bool mTestConnect;
    static int mLastSend = -1;
    static List<int> mWaitList = new List<int>();
    static Dictionary<int, int> mReplyOf = new Dictionary<int, int>();

    public static void Initialization()
    {
        Cmds.NetMsgProcs = new TNetMessageProc[256, 256];
        Cmds.Cmds = new TNetMsg[CMD_QUEUE_SIZE];
        Cmds.CmdHead = 0;
        Cmds.CmdTail = 0;
        NetMsgRegister.Register(Cmds.NetMsgProcs);
    }

    public static void Finalization()
    {
        Disconnect(true);
    }

    /// <summary>
    /// Opens a new connection (dropping any old one); callback gets the outcome from a later
    /// OnSocketRead. A test connection (the scan of servers) fails quietly.
    /// </summary>
    public static void Connect(string ip, int port, bool testconnect = false, Action<bool> callback = null)
    {
        Disconnect(true);
        mConnectCallback = callback;
        mTestConnect = testconnect;
        try
        {
            FSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            FSocket.NoDelay = true;
            mConnectTask = FSocket.ConnectAsync(ip, port);
        }
        catch (Exception ex)
        {
            D.warn("Connect " + ip + ":" + port + " failed: " + ex.Message);
            mConnectTask = Task.FromException(ex);
        }
    }

    /// <summary>
    /// Closes the connection and ends any wait. Clear also drops the messages not yet handled;
    /// without it they are kept (the logout path still handles what has arrived).
    /// </summary>
    public static void Disconnect(bool Clear = true)
    {
        if (FSocket != null)
        {
            try
            {
                if (FSocket.Connected)
                    FSocket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception) { }
            FSocket.Close();
            FSocket = null;
        }
        mConnectTask = null;
        mRecvLen = 0;
        // No reply can come on a closed connection, so nothing waits any more.
        for (int i = 0; i < mWaitList.Count; i++)
            Singleton<LoadingSys>.Inst.CloseBusyLoading(EBusyLoadingKind.SendSocket, mWaitList[i] >> 8, mWaitList[i] & 0xFF);
        mWaitList.Clear();
        mLastSend = -1;
        ProtocalFlag = false;
        if (Clear)
        {
            Cmds.CmdHead = 0;
            Cmds.CmdTail = 0;
        }
    }

    public static void SendMsg(ushort MsgNo, ushort SubNo, bool wait = false, Delegate overTime = null)
    {
        ByteArray payload = TPacket.TakeSendBuf();
        if (FSocket == null || !FSocket.Connected)
        {
            D.warn(string.Format("SendMsg {0:D3}-{1:D3} without connection", MsgNo, SubNo));
            return;
        }

        byte[] packet = new byte[HEADER_SIZE + payload.Size];
        int len = packet.Length;
        packet[0] = (byte)(GATE_HEADER & 0xFF);
        packet[1] = (byte)(GATE_HEADER >> 8);
        packet[2] = (byte)len;
        packet[3] = (byte)(len >> 8);
        packet[4] = (byte)MsgNo;
        packet[5] = (byte)SubNo;
        if (payload.Size > 0)
            Buffer.BlockCopy(payload.Data, 0, packet, HEADER_SIZE, payload.Size);

        int key = ((byte)MsgNo << 8) | (byte)SubNo;
        mLastSend = key;
        if (wait)
        {
            ProtocalFlag = true;
            mWaitList.Add(key);
            Singleton<LoadingSys>.Inst.OpenBusyLoading(EBusyLoadingKind.SendSocket, (byte)MsgNo, (byte)SubNo, true, ToTimeLockEvent(overTime));
        }

        try
        {
            FSocket.Send(packet);
        }
        catch (Exception ex)
        {
            D.warn(string.Format("SendMsg {0:D3}-{1:D3} failed: {2}", MsgNo, SubNo, ex.Message));
            LostConnection();
        }
    }

    /// <summary>
    /// For the callers whose message numbers are enum values.
    /// </summary>
    public static void SendMsg(Enum MsgNo, Enum SubNo, bool wait = false, Delegate overTime = null)
    {
        SendMsg(Convert.ToUInt16(MsgNo), Convert.ToUInt16(SubNo), wait, overTime);
    }

    public static void SendMsg(Enum MsgNo, ushort SubNo, bool wait = false, Delegate overTime = null)
    {
        SendMsg(Convert.ToUInt16(MsgNo), SubNo, wait, overTime);
    }

    static Action<byte> ToTimeLockEvent(Delegate overTime)
    {
        if (overTime is Action<byte>)
            return (Action<byte>)overTime;
        if (overTime is DisconnectFunc)
            return new Action<byte>((DisconnectFunc)overTime);
        if (overTime is Action)
        {
            Action action = (Action)overTime;
            return kind => { if (kind == 0) action(); };
        }
        return null;
    }

    /// <summary>
    /// Declares that a message with the reply numbers also answers the request with other numbers.
    /// </summary>
    public static void SetReplyOf(byte replyMsgNo, byte replySubNo, byte requestMsgNo, byte requestSubNo)
    {
        mReplyOf[(replyMsgNo << 8) | replySubNo] = (requestMsgNo << 8) | requestSubNo;
    }

    /// <summary>
    /// A message came in: if it answers the last request or a waiting one, that wait is over.
    /// </summary>
    public static void OnReply(byte MsgNo, byte SubNo)
    {
        int other;
        if (mReplyOf.TryGetValue((MsgNo << 8) | SubNo, out other))
            EndWait(other);
        EndWait((MsgNo << 8) | SubNo);
    }

    static void EndWait(int key)
    {
        byte MsgNo = (byte)(key >> 8);
        byte SubNo = (byte)key;
        bool waited = mWaitList.Remove(key);
        if (waited)
            Singleton<LoadingSys>.Inst.CloseBusyLoading(EBusyLoadingKind.SendSocket, MsgNo, SubNo);
        if ((waited || key == mLastSend) && mWaitList.Count == 0)
            ProtocalFlag = false;
        if (key == mLastSend)
            mLastSend = -1;
    }

    /// <summary>
    /// Finishes a pending connect, then reads what has arrived and queues every whole packet.
    /// Never blocks.
    /// </summary>
    public static void OnSocketRead()
    {
        if (mConnectTask != null)
        {
            if (!mConnectTask.IsCompleted)
                return;
            bool ok = !mConnectTask.IsFaulted && !mConnectTask.IsCanceled && FSocket != null && FSocket.Connected;
            if (!ok)
            {
                D.warn("Connect failed: " + (mConnectTask.Exception != null ? mConnectTask.Exception.GetBaseException().Message : "closed"));
                Disconnect(false);
                if (!mTestConnect)
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(28068));
            }
            mConnectTask = null;
            Action<bool> callback = mConnectCallback;
            mConnectCallback = null;
            if (callback != null)
                callback(ok);
        }

        if (FSocket == null || !FSocket.Connected)
            return;

        try
        {
            int available = FSocket.Available;
            if (available == 0)
            {
                // Readable with nothing to read means the server closed the connection. Data that
                // came between the two looks also makes it readable: Available tells them apart.
                if (FSocket.Poll(0, SelectMode.SelectRead) && FSocket.Available == 0)
                    LostConnection();
                return;
            }
            while (available > 0 && mRecvLen < mRecvBuf.Length)
            {
                int n = FSocket.Receive(mRecvBuf, mRecvLen, Math.Min(available, mRecvBuf.Length - mRecvLen), SocketFlags.None);
                if (n <= 0)
                {
                    LostConnection();
                    return;
                }
                mRecvLen += n;
                ParsePackets();
                if (FSocket == null)
                    return;
                available = FSocket.Available;
            }
        }
        catch (Exception ex)
        {
            D.warn("Socket read failed: " + ex.Message);
            LostConnection();
        }
    }

    static void ParsePackets()
    {
        int pos = 0;
        while (mRecvLen - pos >= HEADER_SIZE)
        {
            TGateHeader header;
            header.Header = (ushort)(mRecvBuf[pos] | (mRecvBuf[pos + 1] << 8));
            header.PacketLen = (ushort)(mRecvBuf[pos + 2] | (mRecvBuf[pos + 3] << 8));
            header.MsgNo = mRecvBuf[pos + 4];
            header.SubNo = mRecvBuf[pos + 5];
            if (header.Header != GATE_HEADER || header.PacketLen < HEADER_SIZE)
            {
                D.error(string.Format("Bad packet header {0:X4} length {1}", header.Header, header.PacketLen));
                LostConnection();
                return;
            }
            if (mRecvLen - pos < header.PacketLen)
                break;

            int size = header.PacketLen - HEADER_SIZE;
            byte[] data = new byte[size];
            Buffer.BlockCopy(mRecvBuf, pos + HEADER_SIZE, data, 0, size);

            TNetMsg msg = new TNetMsg();
            msg.MsgNo = header.MsgNo;
            msg.SubNo = header.SubNo;
            msg.Value = new ByteArray(data, size);
            Enqueue(msg);
            pos += header.PacketLen;
        }
        if (pos > 0)
        {
            Buffer.BlockCopy(mRecvBuf, pos, mRecvBuf, 0, mRecvLen - pos);
            mRecvLen -= pos;
        }
    }

    static void Enqueue(TNetMsg msg)
    {
        int next = (Cmds.CmdTail + 1) % Cmds.Cmds.Length;
        if (next == Cmds.CmdHead)
        {
            // Full: grow, keeping the order.
            TNetMsg[] grown = new TNetMsg[Cmds.Cmds.Length * 2];
            int count = 0;
            for (int i = Cmds.CmdHead; i != Cmds.CmdTail; i = (i + 1) % Cmds.Cmds.Length)
                grown[count++] = Cmds.Cmds[i];
            Cmds.Cmds = grown;
            Cmds.CmdHead = 0;
            Cmds.CmdTail = count;
            next = count + 1;
        }
        Cmds.Cmds[Cmds.CmdTail] = msg;
        Cmds.CmdTail = next;
    }

    /// <summary>
    /// The server went away: keep what arrived, and send a logged-in player back to login.
    /// </summary>
    static void LostConnection()
    {
        D.warn("Connection to game server lost");
        Disconnect(false);
        if (Singleton<LoginManager>.Inst.IsLogin)
            RMS.ServerError(GText.Get(28068));
    }
}
