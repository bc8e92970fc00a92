// Stands in for the game's server: one client connection of the server stand-in. It frames packets
// as the client's CSocket does (TCP_HEADER, CRC16 of the CLHA-packed body, Seq from 1 per direction).
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using NetWork.Tcp;
using PacketDef;

namespace GameServer
{
    /// <summary>One connected client: reads frames on its own thread, sends under a lock.</summary>
    public class Connection
    {
        static int s_NextId = 0;

        readonly Socket m_Sock;
        readonly object m_SendLock = new object();
        readonly Server m_Server;
        uint m_SendSeq = 0;
        uint m_RecvSeq = 0;
        volatile bool m_Open = true;

        public readonly int Id = Interlocked.Increment(ref s_NextId);
        /// <summary>ENTRYSERVER or SESSIONSERVER: which listener took the connection.</summary>
        public readonly ESERVER_TYPE Role;
        /// <summary>The channel (server group Idx) whose session port took the connection; 0 on the entry server.</summary>
        public ushort Channel;
        /// <summary>The signed-in account (after REQ_SERVERINFO or REQ_LOGIN).</summary>
        public Account Account;
        /// <summary>The character in play (after REQ_CHARACTERINFO), null before.</summary>
        public Character Character;
        /// <summary>True once the character entered the map (others see it).</summary>
        public bool InMap;
        /// <summary>True once the lists that follow the first map entry (achievements, quests, attendance, friends) went out.</summary>
        public bool ListsSent;
        /// <summary>1 while the application is in the background (SYN_APPLICATIONSTATE).</summary>
        public byte AppState;

        public Connection(Server Server, Socket Sock, ESERVER_TYPE Role)
        {
            m_Server = Server;
            m_Sock = Sock;
            this.Role = Role;
        }

        public bool IsOpen { get { return m_Open; } }

        public void Start()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "GameServer client " + Id }.Start();
        }

        /// <summary>Sends one packet body (already laid out) as a frame.</summary>
        public bool SendBody(byte[] Body)
        {
            if (!m_Open)
                return false;
            int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));
            byte[] Packed = new byte[Body.Length + 4 + 64];
            int PackSize = Packed.Length;
            if (!Compression.CLHA.Compress(Body, Body.Length, Packed, 0, ref PackSize))
                return false;
            lock (m_SendLock)
            {
                TCP_HEADER Header = new TCP_HEADER();
                Header.Ver = CPacket.TCP_PACKET_HEADER_VER;
                Header.Size = (uint)(HeaderSize + PackSize);
                Header.Crc = Encryption.CCRC.CRC16(Packed, 0, PackSize);
                Header.Seq = ++m_SendSeq;
                byte[] Frame = new byte[HeaderSize + PackSize];
                Buffer.BlockCopy(CPacket.PacketToBytes(Header), 0, Frame, 0, HeaderSize);
                Buffer.BlockCopy(Packed, 0, Frame, HeaderSize, PackSize);
                try
                {
                    int Sent = 0;
                    while (Sent < Frame.Length)
                        Sent += m_Sock.Send(Frame, Sent, Frame.Length - Sent, SocketFlags.None);
                }
                catch (Exception)
                {
                    // the read loop closes it (Server.OnClosed): a close here would take it out of the
                    // connection list under a loop over that list (SendToMap's)
                    try { m_Sock.Shutdown(SocketShutdown.Both); } catch (Exception) { }
                    return false;
                }
            }
            return true;
        }

        public void Close()
        {
            if (!m_Open)
                return;
            m_Open = false;
            try { m_Sock.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            try { m_Sock.Close(); } catch (Exception) { }
            m_Server.OnClosed(this);
        }

        void ReadLoop()
        {
            int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));
            byte[] Head = new byte[HeaderSize];
            byte[] Unpack = new byte[CTcp.PACKET_BUFF_SIZE];
            try
            {
                while (m_Open)
                {
                    if (!ReadExactly(Head, HeaderSize))
                        break;
                    TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(Head);
                    if (Header.Ver != CPacket.TCP_PACKET_HEADER_VER || Header.Size <= HeaderSize || Header.Size > CTcp.SOCKET_BUFF_SIZE * 2)
                    {
                        m_Server.Log("client " + Id + ": bad frame header");
                        break;
                    }
                    int BodySize = (int)Header.Size - HeaderSize;
                    byte[] Body = new byte[BodySize];
                    if (!ReadExactly(Body, BodySize))
                        break;
                    if (Header.Crc != Encryption.CCRC.CRC16(Body, BodySize) || Header.Seq != ++m_RecvSeq)
                    {
                        m_Server.Log("client " + Id + ": bad frame (crc or seq " + Header.Seq + ", expected " + m_RecvSeq + ")");
                        break;
                    }
                    int Size = Unpack.Length;
                    if (!Compression.CLHA.Decompress(Body, BodySize, Unpack, 0, ref Size) || Size < 4)
                    {
                        m_Server.Log("client " + Id + ": body does not unpack");
                        break;
                    }
                    byte[] Packet = new byte[Size];
                    Buffer.BlockCopy(Unpack, 0, Packet, 0, Size);
                    m_Server.OnPacket(this, Packet);
                }
            }
            catch (Exception E)
            {
                m_Server.Log("client " + Id + ": " + E.GetType().Name + " " + E.Message);
            }
            Close();
        }

        bool ReadExactly(byte[] Buff, int Size)
        {
            int Got = 0;
            while (Got < Size)
            {
                int n;
                try { n = m_Sock.Receive(Buff, Got, Size - Got, SocketFlags.None); }
                catch (Exception) { return false; }
                if (n <= 0)
                    return false;
                Got += n;
            }
            return true;
        }
    }
}
