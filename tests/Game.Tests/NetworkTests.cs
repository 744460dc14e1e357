/*
 * Tests the client's socket code in two ways: a price query that makes a full round trip through
 * the game server, and packet framing checked against bytes written by hand to a raw listener.
 * Each framing check registers handlers in GSocket.Cmds.NetMsgProcs, writes bytes, then reads and
 * dispatches until the handlers have run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MyIails;
using Xunit;

/// <summary>
/// The client's socket (GSocket, TPacket) against the game server stand-in and against raw bytes.
/// One class, so the tests share GSocket's static state one after another.
/// </summary>
public class NetworkTests
{
    static void Pump(Func<bool> done)
    {
        TestGame.Pump(done);
    }

    static void ConnectTo(int port)
    {
        TestGame.Connect(port);
    }

    [Fact]
    public void PriceQueryIsAnsweredIntoUIConsumeSys()
    {
        GameServer server = TestGame.StartServer();
        try
        {
            ConnectTo(server.Port);
            EUISell[] answered = null;
            // Clears earlier price state so the assertions below only see this query's answer.
            Singleton<UIConsumeSys>.Inst.Clear();
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.CardCombin1, (ok, ids) => answered = ids);
            Pump(() => answered != null);

            Assert.Equal(new[] { EUISell.CardCombin1 }, answered);
            Assert.Equal(10u, Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.CardCombin1));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Builds a framed packet: the gate header in two little-endian bytes, the total length (header
    /// plus payload) in two little-endian bytes, then msgNo, subNo and the payload.
    /// </summary>
    static byte[] Packet(byte msgNo, byte subNo, params byte[] payload)
    {
        int len = GSocket.HEADER_SIZE + payload.Length;
        byte[] p = new byte[len];
        p[0] = (byte)(GSocket.GATE_HEADER & 0xFF);
        p[1] = (byte)(GSocket.GATE_HEADER >> 8);
        p[2] = (byte)len;
        p[3] = (byte)(len >> 8);
        p[4] = msgNo;
        p[5] = subNo;
        Array.Copy(payload, 0, p, GSocket.HEADER_SIZE, payload.Length);
        return p;
    }

    [Fact]
    public void PacketsAreCutFromTheStreamWhateverTheReads()
    {
        TestGame.Reset();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            ConnectTo(port);
            using (TcpClient server = listener.AcceptTcpClient())
            {
                NetworkStream stream = server.GetStream();
                List<string> got = new List<string>();
                // The payload bytes 78 56 34 12 are expected to read back as 0x12345678, which is
                // little-endian order.
                GSocket.Cmds.NetMsgProcs[200, 1] = (ref TNetMsg m) => got.Add("A" + TPacket.GetBufToDWord(ref m.Value));
                GSocket.Cmds.NetMsgProcs[200, 2] = (ref TNetMsg m) => got.Add("B" + TPacket.GetBufToStr(ref m.Value));

                // One packet split across two reads is handled once, whole.
                byte[] a = Packet(200, 1, 0x78, 0x56, 0x34, 0x12);
                // Sends only the first four bytes, so the handler must not run until the rest of
                // the packet arrives.
                stream.Write(a, 0, 4);
                stream.Flush();
                Thread.Sleep(50);
                GSocket.OnSocketRead();
                TPacket.Handle_Commands(ref GSocket.Cmds);
                Assert.Empty(got);
                stream.Write(a, 4, a.Length - 4);
                Pump(() => got.Count == 1);
                Assert.Equal(new[] { "A" + 0x12345678 }, got);

                // Two packets in one read are both handled, in order.
                byte[] b = Packet(200, 2, 4, 0, (byte)'h', 0, (byte)'i', 0);
                byte[] both = new byte[a.Length + b.Length];
                // b is placed before a, so the handlers must run B first and then A.
                b.CopyTo(both, 0);
                a.CopyTo(both, b.Length);
                stream.Write(both, 0, both.Length);
                Pump(() => got.Count == 3);
                Assert.Equal(new[] { "A" + 0x12345678, "Bhi", "A" + 0x12345678 }, got);
            }
        }
        finally
        {
            // Disconnecting here keeps GSocket's static connection from carrying over into the
            // next test.
            GSocket.Disconnect(true);
            listener.Stop();
        }
    }
}
