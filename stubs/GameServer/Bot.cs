// Stands in for the game's server (its test side): another player's client, a scripted connection
// to the server stand-in that speaks the game's wire protocol (the same framing, CRC and CLHA packing as CSocket) so a test or
// a person can put a second character in the world (enter the map, move, sell, buy, ask a friend).
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    /// <summary>
    /// A second player, driven from code: Bot.Enter(port, uid, name) logs a guest in through the
    /// entry and session servers, creates the character if needed and enters the map. Every packet
    /// the bot receives is kept (Received) so a caller can wait for one (WaitFor).
    /// </summary>
    public class Bot : IDisposable
    {
        Socket m_Sock;
        uint m_SendSeq, m_RecvSeq;
        readonly object m_Lock = new object();
        public readonly List<byte[]> Received = new List<byte[]>();
        public CHARACTER_INFO Character;
        public List<ITEM_INFO> Items = new List<ITEM_INFO>();
        public string Uid;
        public int TimeoutMs = 10000;

        /// <summary>Logs in as Uid on the entry server at 127.0.0.1:EntryPort, makes (or takes) the character Name and enters the map.</summary>
        public static Bot Enter(int EntryPort, string Uid, string Name, ushort Race = 1, ushort Class = 1)
        {
            Bot B = new Bot { Uid = Uid };
            B.Connect(EntryPort);
            B.WaitFor(EPAKCETCMD.SYN_CONNECT);
            B.Send(new REQ_SERVERINFO { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_SERVERINFO), AccountType = 0, szUId = Uid, szToken = "" });
            ANS_SERVERINFO Info = B.Expect<ANS_SERVERINFO>(EPAKCETCMD.ANS_SERVERINFO);
            B.Send(new REQ_ENTERSERVER { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_ENTERSERVER), ServerIdx = 1, szToken = Info.szToken });
            ANS_ENTERSERVER Enter = B.Expect<ANS_ENTERSERVER>(EPAKCETCMD.ANS_ENTERSERVER);
            B.Close();
            B.Connect(Enter.ServerInfo.Port);
            B.WaitFor(EPAKCETCMD.SYN_CONNECT);
            B.Send(new REQ_LOGIN { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_LOGIN), szUId = Uid, szToken = Info.szToken });
            B.Expect<ANS_LOGIN>(EPAKCETCMD.ANS_LOGIN);
            ulong Idx = B.FindOrCreate(Name, Race, Class);
            B.Send(new REQ_CHARACTERINFO { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_CHARACTERINFO), Idx = Idx });
            byte[] P = B.WaitFor(EPAKCETCMD.ANS_CHARACTERINFO);
            ANS_CHARACTERINFO CI = CPacket.BytesToStruct<ANS_CHARACTERINFO>(P);
            if (CI.Header.Rtn < 0) throw new InvalidOperationException("character info failed " + CI.Header.Rtn);
            B.Character = CI.CharacterInfo;
            int Off = Marshal.SizeOf(typeof(ANS_CHARACTERINFO));
            for (int i = 0; i < CI.ItemNum; ++i, Off += Marshal.SizeOf(typeof(ITEM_INFO)))
                B.Items.Add(CPacket.BytesToStruct<ITEM_INFO>(P, Off));
            B.Send(new REQ_ENTERMAP { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_ENTERMAP), FieldId = 0 });
            B.Expect<ANS_ENTERMAP>(EPAKCETCMD.ANS_ENTERMAP);
            return B;
        }

        ulong FindOrCreate(string Name, ushort Race, ushort Class)
        {
            for (int Try = 0; Try < 2; ++Try)
            {
                Send(new REQ_CHARACTERLIST { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_CHARACTERLIST), bModel = 1 });
                byte[] P = WaitFor(EPAKCETCMD.ANS_CHARACTERLIST);
                ANS_SELECTCHARACTERLIST L = CPacket.BytesToStruct<ANS_SELECTCHARACTERLIST>(P);
                int Off = Marshal.SizeOf(typeof(ANS_SELECTCHARACTERLIST));
                for (int i = 0; i < L.CharacterNum; ++i, Off += Marshal.SizeOf(typeof(CHARACTERLIST_INFO)))
                {
                    CHARACTERLIST_INFO C = CPacket.BytesToStruct<CHARACTERLIST_INFO>(P, Off);
                    if (C.szName == Name) return C.Idx;
                }
                Send(new REQ_CREATECHARACTER { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_CREATECHARACTER), szName = Name, Race = Race, Class = Class });
                ANS_INSERTCHARACTER Ins = Expect<ANS_INSERTCHARACTER>(EPAKCETCMD.ANS_CREATECHARACTER);
                if (Ins.Header.Rtn < 0) throw new InvalidOperationException("create failed " + Ins.Header.Rtn);
            }
            throw new InvalidOperationException("character not found");
        }

        public void Move(float X, float Y)
        {
            Send(new REQ_MOVECHARACTER { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_MOVE_CHARACTER), PosX = Character.PosX, PosY = Character.PosY, DestPosX = X, DestPosY = Y, MoveSpeed = Character.MoveSpeed });
            Expect<ANS_MOVECHARACTER>(EPAKCETCMD.ANS_MOVE_CHARACTER);
            Character.PosX = X; Character.PosY = Y;
        }

        /// <summary>Uses a learnt skill on the object TargetId of TargetType; the answer's result.</summary>
        public short UseSkill(ushort SkillId, byte TargetType, uint TargetId)
        {
            Send(new REQ_USESKILL { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_USE_SKILL), SkillId = SkillId, TargetType = TargetType, TargetId = TargetId });
            return Expect<ANS_USESKILL>(EPAKCETCMD.ANS_USE_SKILL).Header.Rtn;
        }

        /// <summary>Swaps the items of two slots (puts on, takes off); the answer's result.</summary>
        public short Equip(ushort SrcPos, ushort DestPos)
        {
            Send(new REQ_EQUIPITEM { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_EQUIP_ITEM), SrcPos = SrcPos, DestPos = DestPos });
            return Expect<ANS_EQUIPITEM>(EPAKCETCMD.ANS_EQUIP_ITEM).Header.Rtn;
        }

        /// <summary>Changes the character's state (riding a mount, ...).</summary>
        public void ChangeState(uint StateBits)
        {
            Send(new REQ_CHANGESTATE { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_CHANGE_STATE), State = StateBits });
            Expect<ANS_CHANGESTATE>(EPAKCETCMD.ANS_CHANGE_STATE);
        }

        /// <summary>Asks to enter a dungeon; the answer (bMatching 1: queued for a match).</summary>
        public ANS_INDUNENTER EnterIndun(ushort IndunId)
        {
            Send(new REQ_INDUNENTER { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_INDUNENTER), IndunId = IndunId });
            return Expect<ANS_INDUNENTER>(EPAKCETCMD.ANS_INDUNENTER);
        }

        /// <summary>Enters a dungeon that opens at once and its map (on the same session server).</summary>
        public void EnterDungeonMap(ushort IndunId)
        {
            ANS_INDUNENTER A = EnterIndun(IndunId);
            Send(new REQ_ENTERMAP { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_ENTERMAP), Token = A.Server.Token, FieldId = A.Server.FieldId });
            Expect<ANS_ENTERMAP>(EPAKCETCMD.ANS_ENTERMAP);
        }

        /// <summary>Answers the ready check of a match found for it.</summary>
        public void Ready(bool bReady)
        {
            REQ_READYMATCHINGINDUN Ask = Expect<REQ_READYMATCHINGINDUN>(EPAKCETCMD.REQ_READYMATCHINGINDUN);
            Send(new REQ_READYMATCHINGINDUN { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_READYMATCHINGINDUN), FieldId = Ask.FieldId, bReady = (byte)(bReady ? 1 : 0) });
        }

        /// <summary>Puts the bag item in Pos on the market; the listing's Idx.</summary>
        public ulong Sell(ushort Pos, long Price)
        {
            Send(new REQ_SELLITEMINMARKET { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_SELLITEM_INMARKET), Pos = Pos, Price = Price });
            ANS_SELLITEMINMARKET A = Expect<ANS_SELLITEMINMARKET>(EPAKCETCMD.ANS_SELLITEM_INMARKET);
            if (A.Header.Rtn < 0) throw new InvalidOperationException("sell failed " + A.Header.Rtn);
            return A.Idx;
        }

        public short Buy(ulong ListingIdx)
        {
            Send(new REQ_BUYITEMINMARKET { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_BUYITEM_INMARKET), Idx = ListingIdx });
            return Expect<ANS_BUYITEMINMARKET>(EPAKCETCMD.ANS_BUYITEM_INMARKET).Header.Rtn;
        }

        /// <summary>Answers the latest friend request pushed to the bot.</summary>
        public void AnswerFriend(bool bAccept)
        {
            REQ_INSERTFRIEND Ask = Expect<REQ_INSERTFRIEND>(EPAKCETCMD.REQ_INSERTFRIEND);
            Send(new ANS_INSERTFRIEND { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_INSERTFRIEND), FriendInfo = Ask.FriendInfo, bAccept = (byte)(bAccept ? 1 : 0) });
        }

        //==================================================================================
        // the wire
        //==================================================================================
        void Connect(int Port)
        {
            m_Sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            m_Sock.Connect(System.Net.IPAddress.Loopback, Port);
            m_SendSeq = m_RecvSeq = 0;
            Socket S = m_Sock;
            new Thread(() => ReadLoop(S)) { IsBackground = true, Name = "GameServer bot " + Uid }.Start();
        }

        public void Close()
        {
            try { if (m_Sock != null) m_Sock.Close(); } catch (Exception) { }
            m_Sock = null;
            lock (m_Lock) Received.Clear();
        }

        public void Dispose() { Close(); }

        public void Send(object Packet)
        {
            byte[] Body = CPacket.PacketToBytes(Packet);
            int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));
            byte[] Packed = new byte[Body.Length + 68];
            int PackSize = Packed.Length;
            Compression.CLHA.Compress(Body, Body.Length, Packed, 0, ref PackSize);
            TCP_HEADER H = new TCP_HEADER();
            H.Ver = CPacket.TCP_PACKET_HEADER_VER;
            H.Size = (uint)(HeaderSize + PackSize);
            H.Crc = Encryption.CCRC.CRC16(Packed, 0, PackSize);
            H.Seq = ++m_SendSeq;
            byte[] Frame = new byte[HeaderSize + PackSize];
            Buffer.BlockCopy(CPacket.PacketToBytes(H), 0, Frame, 0, HeaderSize);
            Buffer.BlockCopy(Packed, 0, Frame, HeaderSize, PackSize);
            m_Sock.Send(Frame);
        }

        void ReadLoop(Socket S)
        {
            int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));
            byte[] Unpack = new byte[CTcp.PACKET_BUFF_SIZE];
            try
            {
                while (true)
                {
                    byte[] Head = ReadExactly(S, HeaderSize);
                    if (Head == null) return;
                    TCP_HEADER H = CPacket.BytesToStruct<TCP_HEADER>(Head);
                    byte[] Body = ReadExactly(S, (int)H.Size - HeaderSize);
                    if (Body == null || H.Seq != ++m_RecvSeq || H.Crc != Encryption.CCRC.CRC16(Body, Body.Length)) return;
                    int Size = Unpack.Length;
                    if (!Compression.CLHA.Decompress(Body, Body.Length, Unpack, 0, ref Size)) return;
                    byte[] P = new byte[Size];
                    Buffer.BlockCopy(Unpack, 0, P, 0, Size);
                    ushort Cmd = BitConverter.ToUInt16(P, 0);
                    if (Cmd == (ushort)EPAKCETCMD.SYN_HEARTBEAT)
                    {
                        Send(CPacket.BytesToStruct<SYN_HEARTBEAT>(P));
                        continue;
                    }
                    lock (m_Lock) { Received.Add(P); Monitor.PulseAll(m_Lock); }
                }
            }
            catch (Exception) { }
        }

        static byte[] ReadExactly(Socket S, int Size)
        {
            byte[] B = new byte[Size];
            int Got = 0;
            while (Got < Size)
            {
                int n = S.Receive(B, Got, Size - Got, SocketFlags.None);
                if (n <= 0) return null;
                Got += n;
            }
            return B;
        }

        /// <summary>Waits for (and takes) the first received packet of Cmd.</summary>
        public byte[] WaitFor(EPAKCETCMD Cmd)
        {
            DateTime End = DateTime.UtcNow.AddMilliseconds(TimeoutMs);
            lock (m_Lock)
            {
                while (true)
                {
                    for (int i = 0; i < Received.Count; ++i)
                    {
                        if (BitConverter.ToUInt16(Received[i], 0) == (ushort)Cmd)
                        {
                            byte[] P = Received[i];
                            Received.RemoveAt(i);
                            return P;
                        }
                    }
                    TimeSpan Left = End - DateTime.UtcNow;
                    if (Left <= TimeSpan.Zero)
                        throw new TimeoutException("bot " + Uid + " got no " + Cmd);
                    Monitor.Wait(m_Lock, Left);
                }
            }
        }

        public T Expect<T>(EPAKCETCMD Cmd) where T : struct
        {
            return Server.Read<T>(WaitFor(Cmd));
        }
    }
}
