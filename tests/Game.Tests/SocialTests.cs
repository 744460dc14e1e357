using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MyIails;
using Xunit;

/// <summary>
/// The social systems (mail, rank boards, chat block list) through the game server stand-in and
/// back by the handlers NetMsgRegister.Social registers. The game's client is the role under test;
/// a second role, when one is needed, is a bare socket speaking the packet format.
/// </summary>
public class SocialTests : IDisposable
{
    readonly GameServer mServer;
    static int sRoles;

    public SocialTests()
    {
        mServer = TestGame.StartServer();
    }

    public void Dispose()
    {
        TestGame.Stop(mServer);
    }

    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    /// <summary>
    /// The client logs in as a new account and makes its role with this name.
    /// </summary>
    void NewRole(string name)
    {
        TestGame.QuickRole(mServer.Port, name);
    }

    /// <summary>
    /// Another player: its own connection, account and role.
    /// </summary>
    sealed class OtherPlayer : IDisposable
    {
        readonly TcpClient mClient = new TcpClient();
        readonly NetworkStream mStream;

        public OtherPlayer(int port, string name)
        {
            mClient.Connect("127.0.0.1", port);
            mStream = mClient.GetStream();
            Send(1, 80);
            Send(1, 72, Str(name), new byte[] { 0, 0 });
            Wait(1, 72);
            Send(1, 86, new byte[] { 1 });
            ID = BitConverter.ToUInt32(Wait(1, 73), 0);
        }

        public readonly uint ID;

        public static byte[] Str(string s)
        {
            byte[] b = Encoding.Unicode.GetBytes(s);
            return new[] { (byte)b.Length, (byte)(b.Length >> 8) }.Concat(b).ToArray();
        }

        public void Send(byte msgNo, byte subNo, params byte[][] parts)
        {
            byte[] payload = parts.SelectMany(x => x).ToArray();
            int len = GSocket.HEADER_SIZE + payload.Length;
            byte[] p = new byte[] { (byte)(GSocket.GATE_HEADER & 0xFF), (byte)(GSocket.GATE_HEADER >> 8), (byte)len, (byte)(len >> 8), msgNo, subNo };
            mStream.Write(p.Concat(payload).ToArray(), 0, len);
        }

        /// <summary>
        /// Reads what the server sends until the packet with these numbers; its payload.
        /// </summary>
        public byte[] Wait(byte msgNo, byte subNo)
        {
            mClient.ReceiveTimeout = 5000;
            while (true)
            {
                byte[] h = Read(GSocket.HEADER_SIZE);
                byte[] body = Read((h[2] | (h[3] << 8)) - GSocket.HEADER_SIZE);
                if (h[4] == msgNo && h[5] == subNo)
                    return body;
            }
        }

        byte[] Read(int n)
        {
            byte[] b = new byte[n];
            for (int got = 0; got < n;)
                got += mStream.Read(b, got, n - got);
            return b;
        }

        public void Dispose() { mClient.Close(); }
    }

    [Fact]
    public void MailSentToARoleIsInItsBoxAndIsReadAndDeleted()
    {
        string me = "MailTo" + sRoles++;
        NewRole(me);
        using (OtherPlayer other = new OtherPlayer(mServer.Port, "MailFrom" + sRoles++))
        {
            other.Send(8, 10, OtherPlayer.Str(me), OtherPlayer.Str("see you at the gate"));
            Assert.Equal(new byte[] { 1 }, other.Wait(8, 10));
            other.Send(8, 10, OtherPlayer.Str("NoSuchRole"), OtherPlayer.Str("lost"));
            Assert.Equal(new byte[] { 2 }, other.Wait(8, 10));
        }

        MailSys mail = Singleton<MailSys>.Inst;
        mail.Clear();
        mail.Load();
        Pump(() => mail.mMailList.Count > 0);
        GetMailData got = Assert.Single(mail.mMailList);
        Assert.Equal("see you at the gate", got.MailData.MailText);
        Assert.StartsWith("MailFrom", got.SendName);
        Assert.False(got.MailFlag);
        Assert.True(mail.HasNewMail());

        mail.ReadMailHandler(got.ID);
        Pump(() => !GSocket.ProtocalFlag);
        Assert.False(mail.HasNewMail());
        mail.Load();
        Pump(() => !GSocket.ProtocalFlag);
        Assert.True(Assert.Single(mail.mMailList).MailFlag);

        mail.DeleteMailHandler(got.ID);
        Pump(() => mail.mMailList.Count == 0);
        mail.Load();
        Pump(() => !GSocket.ProtocalFlag);
        Assert.Empty(mail.mMailList);
    }

    [Fact]
    public void RankBoardListsTheRolesByLevelWithTheRoleItsOwnRow()
    {
        string me = "RankA" + sRoles++;
        NewRole(me);
        Singleton<GPlayerData>.Inst.Name = me;
        LeaderboardSys board = Singleton<LeaderboardSys>.Inst;
        board.Clear();
        board.SendGetSelfData(1, 1);
        Pump(() => board.IsReFreshSelf);
        Assert.True(board.IsReFreshSelf);
        Assert.Equal(me, board.SelfPlayer.Name);
        ushort myRank = board.SelfPlayer.Rank;
        Assert.True(myRank >= 1);

        board.SendGetLeaderPlayer(1, 1, myRank);
        Pump(() => board.GetLeaderUnitNum() > 0);
        sLeaderPlayer first = board.GetLeaderPlayer(0);
        Assert.Equal(myRank, first.Rank);
        Assert.Equal(me, first.Name);
        Assert.Equal(1u, first.Score1);
    }

    [Fact]
    public void BlockedRolesAreKeptByTheServerAndTheirInfoFetched()
    {
        NewRole("Blocker" + sRoles++);
        uint otherID;
        using (OtherPlayer other = new OtherPlayer(mServer.Port, "Noisy" + sRoles++))
        {
            ChatRoomSys chat = Singleton<ChatRoomSys>.Inst;
            chat.chatSettingData = new ChatRoomSys.sChatSettingData();
            chat.blockPersonInfoAy = null;
            otherID = other.ID;

            chat.BlockID = otherID;
            ChatRoomSys.curBlockStatus = ChatRoomSys.EChatroom_Block_Status.Add;
            chat.sendBlockPersonList.Clear();
            chat.sendBlockPersonList.Add(otherID);
            chat.SyncBlockPersonAyFromServer(ChatRoomSys.curBlockStatus, chat.sendBlockPersonList);
            Pump(() => chat.blockPersonInfoAy != null);

            Assert.True(chat.IsBlockPerson(otherID));
            Assert.Equal(ChatRoomSys.EChatroom_Block_Status.None, ChatRoomSys.curBlockStatus);
            sSimpleInfo info = Assert.Single(chat.blockPersonInfoAy);
            Assert.Equal(otherID, info.ManID);
            Assert.StartsWith("Noisy", info.Name);
            Assert.True(info.IsOnline);

            chat.DelBlockPerson((int)otherID);
            Pump(() => !chat.IsBlockPerson(otherID));
            Assert.False(chat.IsBlockPerson(otherID));
        }
    }
}
