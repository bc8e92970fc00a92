/*
 * Drives the game's TCP framing and its network manager against a loopback TcpListener on a port
 * the OS picks. Frame builds server frames the way the client must parse them: the body is
 * compressed with CLHA, and a TCP_HEADER in front carries the version, the total size, the
 * sequence and a CRC16 over the packed bytes. ReadExactly pulls the client's own frames off the
 * peer's stream so they can be checked field by field. Client turns CSocket's callbacks into
 * events that the test thread waits on, while NextQueued drains the parser queue that
 * CNetworkManager fills.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using NetWork.Tcp;
using PacketDef;
using Xunit;

// The game's TCP framing through the first commit's CSocket, against a loopback listener.
public class SocketTests
{
    /// <summary>
    /// Records each CSocket callback in a field or event, so the test thread can wait for it with a
    /// timeout.
    /// </summary>
    class Client : CSocket
    {
        public readonly ManualResetEventSlim Connected = new ManualResetEventSlim();
        public readonly ManualResetEventSlim Received = new ManualResetEventSlim();
        public readonly ManualResetEventSlim Closed = new ManualResetEventSlim();
        public bool ConnectResult;
        public byte[] Body;

        protected override void OnConnect(bool bConnected) { ConnectResult = bConnected; Connected.Set(); }
        protected override bool OnRecv(byte[] Data, int DataSize)
        {
            // Only the first DataSize bytes are copied, so Body's length is exactly what OnRecv
            // was given, whatever the size of Data.
            Body = new byte[DataSize];
            Buffer.BlockCopy(Data, 0, Body, 0, DataSize);
            Received.Set();
            return true;
        }
        protected override void OnClose() { Closed.Set(); }
    }

    /// <summary>
    /// The marshalled size of the header, used both to split received frames and as the body's
    /// offset in built ones.
    /// </summary>
    static readonly int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));

    static byte[] Frame(byte[] Body, uint Seq, bool BreakCrc)
    {
        // Packed has room for the body plus 4 bytes. PackSize goes in as that capacity and comes
        // back as the packed length.
        byte[] Packed = new byte[Body.Length + 4];
        int PackSize = Packed.Length;
        Assert.True(Compression.CLHA.Compress(Body, Body.Length, Packed, 0, ref PackSize));
        TCP_HEADER Header = new TCP_HEADER();
        Header.Ver = CPacket.TCP_PACKET_HEADER_VER;
        // Size counts the header as well as the packed body, so a reader takes Size minus
        // HeaderSize as the body length.
        Header.Size = (uint)(HeaderSize + PackSize);
        Header.Seq = Seq;
        // XOR with 1 flips the lowest CRC bit when BreakCrc is set, so the CRC is wrong while
        // every other field stays valid.
        Header.Crc = (ushort)(Encryption.CCRC.CRC16(Packed, PackSize) ^ (BreakCrc ? 1 : 0));
        byte[] Frame = new byte[HeaderSize + PackSize];
        Buffer.BlockCopy(CPacket.PacketToBytes(Header), 0, Frame, 0, HeaderSize);
        Buffer.BlockCopy(Packed, 0, Frame, HeaderSize, PackSize);
        return Frame;
    }

    /// <summary>
    /// NetworkStream.Read may return fewer bytes than asked, so the loop keeps reading until Size
    /// bytes are in. A zero return fails the test instead of looping forever.
    /// </summary>
    static byte[] ReadExactly(NetworkStream Stream, int Size)
    {
        byte[] Data = new byte[Size];
        for (int Got = 0; Got < Size;)
        {
            int n = Stream.Read(Data, Got, Size - Got);
            Assert.True(n > 0, "peer closed");
            Got += n;
        }
        return Data;
    }

    [Fact]
    public void PacketsCrossWithCrcAndSequenceAndABrokenOneCloses()
    {
        TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        Client Sock = new Client();
        // Port 0 made the OS choose a free port, and LocalEndpoint gives the one it chose.
        Assert.True(Sock.Connect((ushort)((IPEndPoint)Listener.LocalEndpoint).Port, "127.0.0.1"));
        using (TcpClient Peer = Listener.AcceptTcpClient())
        {
            Assert.True(Sock.Connected.Wait(5000) && Sock.ConnectResult);
            NetworkStream Stream = Peer.GetStream();
            Stream.ReadTimeout = 5000;

            // Client to server: header fields, CRC over the packed body, sequence from 1.
            byte[] Body = Encoding.UTF8.GetBytes(new string('a', 300) + "REQ_LOGIN");
            Assert.True(Sock.Send(Body, Body.Length));
            // The same buffer is sent again but only its first 10 bytes, which must arrive as
            // frame 2 with a plain size of 10.
            Assert.True(Sock.Send(Body, 10));
            for (uint Seq = 1; Seq <= 2; ++Seq)
            {
                TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(ReadExactly(Stream, HeaderSize));
                Assert.Equal(CPacket.TCP_PACKET_HEADER_VER, Header.Ver);
                Assert.Equal(Seq, Header.Seq);
                byte[] Packed = ReadExactly(Stream, (int)Header.Size - HeaderSize);
                Assert.Equal(Header.Crc, Encryption.CCRC.CRC16(Packed, Packed.Length));
                // 1024 bytes holds the 309-byte body: 300 'a' characters plus the 9 of REQ_LOGIN.
                byte[] Plain = new byte[1024];
                int PlainSize = Plain.Length;
                Assert.True(Compression.CLHA.Decompress(Packed, Packed.Length, Plain, 0, ref PlainSize));
                Assert.Equal(Seq == 1 ? Body.Length : 10, PlainSize);
                Assert.Equal(Encoding.UTF8.GetString(Body, 0, PlainSize), Encoding.UTF8.GetString(Plain, 0, PlainSize));
            }

            // Server to client: a good frame reaches OnRecv as its packed body.
            byte[] Answer = Encoding.UTF8.GetBytes("ANS_LOGIN");
            byte[] Good = Frame(Answer, 1, false);
            Stream.Write(Good, 0, Good.Length);
            Assert.True(Sock.Received.Wait(5000));
            // OnRecv gets the body still packed, so its length is the frame length minus
            // HeaderSize, not the 9 bytes of ANS_LOGIN.
            Assert.Equal(Good.Length - HeaderSize, Sock.Body.Length);
            Assert.False(Sock.Closed.IsSet);

            // A frame whose CRC does not match closes the connection.
            byte[] Bad = Frame(Answer, 2, true);
            Stream.Write(Bad, 0, Bad.Length);
            Assert.True(Sock.Closed.Wait(5000));
        }
        Listener.Stop();
    }

    // A frame out of sequence, or one whose header says it is larger than the receive buffer
    // (which can never hold it whole), closes the connection.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AFrameOutOfSequenceOrLargerThanTheBufferCloses(bool bTooLarge)
    {
        TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        Client Sock = new Client();
        Sock.Connect((ushort)((IPEndPoint)Listener.LocalEndpoint).Port, "127.0.0.1");
        using (TcpClient Peer = Listener.AcceptTcpClient())
        {
            Assert.True(Sock.Connected.Wait(5000));
            // When the frame is not too large, sequence 2 as the first frame skips 1. When it is
            // too large, sequence 1 is correct, so only the size can cause the close.
            byte[] Skipped = Frame(new byte[] { 1, 2, 3 }, bTooLarge ? 1u : 2u, false);
            if (bTooLarge)
            {
                TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(Skipped);
                // Twice the buffer size plus one is beyond what the buffer can ever hold, while
                // the bytes actually sent stay small.
                Header.Size = (uint)(CTcp.SOCKET_BUFF_SIZE * 2 + 1);
                Buffer.BlockCopy(CPacket.PacketToBytes(Header), 0, Skipped, 0, HeaderSize);
            }
            Peer.GetStream().Write(Skipped, 0, Skipped.Length);
            Assert.True(Sock.Closed.Wait(5000));
            // Received stays unset, so nothing from the bad frame was handed on before the close.
            Assert.False(Sock.Received.IsSet);
        }
        Listener.Stop();
    }

    // The network manager (Global.NetworkMgr) hands what happens on the connection to the parser's
    // queue (Global.RecvParser), which the game drains each frame.
    static USERPACKET_HEADER NextQueued()
    {
        // SpinUntil retries for up to 5000 ms. Each try holds the queue's lock while it dequeues,
        // so the test and the network side never touch the queue at the same time.
        CBuffer Packet = null;
        Assert.True(SpinWait.SpinUntil(() =>
        {
            lock (Global.RecvParser.m_PacketQueue)
                return Global.RecvParser.m_PacketQueue.TryDequeue(out Packet);
        }, 5000), "nothing reached the parser queue");
        // Only the header of the queued buffer is read back: its Cmd and Rtn.
        return CPacket.BytesToStruct<USERPACKET_HEADER>(Packet.Buff);
    }

    [Fact]
    public void TheNetworkManagerPostsConnectPacketsAndCloseToTheParser()
    {
        // A fresh scene, a dropped connection and a cleared queue keep packets left by earlier
        // tests from satisfying NextQueued.
        World.NewScene();
        CNetworkManager Net = Global.NetworkMgr;
        Net.Disconnect();
        Global.RecvParser.ClearPacket();

        // A refused connection posts a failed connect.
        TcpListener Closed = new TcpListener(IPAddress.Loopback, 0);
        Closed.Start();
        ushort ClosedPort = (ushort)((IPEndPoint)Closed.LocalEndpoint).Port;
        Closed.Stop();
        Net.Connect(ClosedPort, "127.0.0.1");
        USERPACKET_HEADER Failed = NextQueued();
        Assert.Equal((ushort)EPAKCETCMD.ECA_ONCONNECT, Failed.Cmd);
        // Rtn 0 marks the failed connect. The successful connect below carries 1.
        Assert.Equal(0, Failed.Rtn);

        TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        Assert.True(Net.Connect((ushort)((IPEndPoint)Listener.LocalEndpoint).Port, "127.0.0.1"));
        using (TcpClient Peer = Listener.AcceptTcpClient())
        {
            USERPACKET_HEADER Connected = NextQueued();
            Assert.Equal((ushort)EPAKCETCMD.ECA_ONCONNECT, Connected.Cmd);
            Assert.Equal(1, Connected.Rtn);

            // A packet from the server reaches the queue with its command and result intact.
            USERPACKET_HEADER Sent = new USERPACKET_HEADER(EPAKCETCMD.ANS_SERVERINFOLIST);
            // A negative result checks that Rtn keeps its sign on the way through the queue.
            Sent.Rtn = -3;
            byte[] Body = CPacket.PacketToBytes(Sent);
            byte[] Data = Frame(Body, 1, false);
            Peer.GetStream().Write(Data, 0, Data.Length);
            USERPACKET_HEADER Got = NextQueued();
            Assert.Equal(Sent.Cmd, Got.Cmd);
            Assert.Equal(-3, Got.Rtn);

            // The peer closing the connection posts ECA_ONCLOSE.
            Peer.Close();
            Assert.Equal((ushort)EPAKCETCMD.ECA_ONCLOSE, NextQueued().Cmd);
        }
        Listener.Stop();
    }

    [Fact]
    public void ARequestUnderAHeldLockIsRefusedUntilItsAnswerFreesIt()
    {
        World.NewScene();
        CNetworkManager Net = Global.NetworkMgr;
        Net.Disconnect();
        TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
        Listener.Start();
        Net.Connect((ushort)((IPEndPoint)Listener.LocalEndpoint).Port, "127.0.0.1");
        using (TcpClient Peer = Listener.AcceptTcpClient())
        {
            Assert.True(SpinWait.SpinUntil(() => Net.IsConnected, 5000));
            NetworkStream Stream = Peer.GetStream();
            Stream.ReadTimeout = 5000;

            // The first request takes the LOGIN lock. While it is held, the same request returns
            // false.
            Assert.True(Net.ReqServerInfoList());
            Assert.True(Net.IsNetLock(ENET_LOCK.LOGIN));
            Assert.False(Net.ReqServerInfoList());

            // Only the first request went out.
            TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(ReadExactly(Stream, HeaderSize));
            Assert.Equal(1u, Header.Seq);
            byte[] Packed = ReadExactly(Stream, (int)Header.Size - HeaderSize);
            byte[] Plain = new byte[256];
            int PlainSize = Plain.Length;
            Assert.True(Compression.CLHA.Decompress(Packed, Packed.Length, Plain, 0, ref PlainSize));
            Assert.Equal((ushort)EPAKCETCMD.REQ_SERVERINFOLIST, CPacket.BytesToStruct<USERPACKET_HEADER>(Plain).Cmd);
            // With no bytes waiting, the refused request wrote nothing to the wire.
            Assert.False(Stream.DataAvailable);

            // The unlock takes the place of the answer that would free the lock, and the request
            // goes through again.
            Net.NetUnLock(ENET_LOCK.LOGIN);
            Assert.True(Net.ReqServerInfoList());
        }
        // Disconnecting leaves the shared Global.NetworkMgr unconnected for the next test.
        Net.Disconnect();
        Listener.Stop();
    }
}
