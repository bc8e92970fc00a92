// Stands in for the game's server: the public face of the server stand-in (Start/Stop, ports, the
// console program) and its dispatch of requests to the handlers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using NetWork.Tcp;
using PacketDef;

namespace GameServer
{
    /// <summary>
    /// The game server stand-in. Start(tcpPort, httpPort, dataDir) listens on 127.0.0.1: the entry
    /// server on TcpPort (server list, SYN_CONNECT ENTRYSERVER), a session server per channel (login
    /// and play, SYN_CONNECT SESSIONSERVER; ANS_ENTERSERVER sends the client there), channel 1's on
    /// SessionPort and each other on a free port (ChannelPorts), and the patch host on HttpPort. Port
    /// 0 takes a free port. Stop() ends them all.
    /// </summary>
    public partial class Server
    {
        public delegate void Handler(Connection C, byte[] Packet);

        public readonly object Lock = new object();
        public readonly ServerState State;
        public int TcpPort { get; private set; }
        public int SessionPort { get; private set; }
        /// <summary>The session port of each channel (its server group's Idx).</summary>
        public readonly Dictionary<ushort, int> ChannelPorts = new Dictionary<ushort, int>();
        public int HttpPort { get { return m_Patch == null ? 0 : m_Patch.Port; } }
        /// <summary>The value for the engine stand-in's GAME_HOST_MAP that sends the patch and web hosts here.</summary>
        public string HostMap { get { return m_Patch == null ? "" : m_Patch.HostMap; } }
        public bool LogToConsole = false;
        public readonly List<string> LogLines = new List<string>();

        readonly Dictionary<ushort, Handler> m_Handlers = new Dictionary<ushort, Handler>();
        readonly List<Connection> m_Conns = new List<Connection>();
        TcpListener m_Entry;
        readonly List<TcpListener> m_Sessions = new List<TcpListener>();
        PatchHost m_Patch;
        Timer m_Tick;
        volatile bool m_Running;
        uint m_TickCount;

        Server(string DataDir)
        {
            State = new ServerState(DataDir);
            LoadCalendar();
            Register();
        }

        /// <summary>Starts the stand-in on 127.0.0.1. httpPort &lt; 0 serves no patch files.</summary>
        public static Server Start(int tcpPort, int httpPort, string dataDir)
        {
            return Start(tcpPort, httpPort, dataDir, 0, null);
        }

        /// <summary>As Start, with the session port and the folder the patch files are prepared in (default: a fresh temp folder).</summary>
        public static Server Start(int tcpPort, int httpPort, string dataDir, int sessionPort, string patchDir)
        {
            Server S = new Server(dataDir);
            S.m_Entry = new TcpListener(IPAddress.Loopback, tcpPort);
            S.m_Entry.Start();
            S.TcpPort = ((IPEndPoint)S.m_Entry.LocalEndpoint).Port;
            S.m_Running = true;
            S.Accept(S.m_Entry, ESERVER_TYPE.ENTRYSERVER, 0);
            foreach (KeyValuePair<ushort, string> G in S.State.ServerGroups)
            {
                TcpListener L = new TcpListener(IPAddress.Loopback, S.m_Sessions.Count == 0 ? sessionPort : 0);
                L.Start();
                S.m_Sessions.Add(L);
                S.ChannelPorts[G.Key] = ((IPEndPoint)L.LocalEndpoint).Port;
                if (S.m_Sessions.Count == 1) S.SessionPort = S.ChannelPorts[G.Key];
                S.Accept(L, ESERVER_TYPE.SESSIONSERVER, G.Key);
            }
            if (httpPort >= 0)
                S.m_Patch = PatchHost.Start(httpPort, dataDir, patchDir, "127.0.0.1:" + S.TcpPort, S.Log);
            S.m_Tick = new Timer(delegate { S.Tick(); }, null, 1000, 1000);
            return S;
        }

        public void Stop()
        {
            m_Running = false;
            if (m_Tick != null) m_Tick.Dispose();
            try { m_Entry.Stop(); } catch (Exception) { }
            foreach (TcpListener L in m_Sessions)
                try { L.Stop(); } catch (Exception) { }
            Connection[] All;
            lock (Lock) All = m_Conns.ToArray();
            foreach (Connection C in All)
                C.Close();
            if (m_Patch != null)
                m_Patch.Stop();
        }

        public void Log(string Line)
        {
            lock (LogLines)
            {
                LogLines.Add(Line);
                if (LogLines.Count > 2000) LogLines.RemoveAt(0);
            }
            if (LogToConsole)
                Console.WriteLine("[server] " + Line);
        }

        void Accept(TcpListener L, ESERVER_TYPE Role, ushort Channel)
        {
            new Thread(() =>
            {
                while (m_Running)
                {
                    Socket Sock;
                    try { Sock = L.AcceptSocket(); }
                    catch (Exception) { return; }
                    Sock.NoDelay = true;
                    Connection C = new Connection(this, Sock, Role) { Channel = Channel };
                    lock (Lock) m_Conns.Add(C);
                    Log("client " + C.Id + " connected to the " + (Role == ESERVER_TYPE.ENTRYSERVER ? "entry" : "session") + " server" + (Channel == 0 ? "" : " of channel " + Channel));
                    C.Start();
                    SYN_CONNECT Syn = new SYN_CONNECT();
                    Syn.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_CONNECT);
                    Syn.ServerType = (byte)Role;
                    C.SendBody(CPacket.PacketToBytes(Syn));
                }
            }) { IsBackground = true, Name = "GameServer accept " + Role }.Start();
        }

        /// <summary>
        /// Keep-alive: a heartbeat every second (a client run faster than real time by a test host
        /// still hears from the server well inside its 60 s of frame time) and a clock sync every 30 s.
        /// </summary>
        void Tick()
        {
            m_TickCount++;
            lock (Lock)
            {
                try { TickWorld(); TickEvents(); TickLiving(); TickMatching(); TickArena(); }
                catch (Exception E) { Log("world tick failed: " + E); }
            }
            Connection[] All;
            lock (Lock) All = m_Conns.ToArray();
            foreach (Connection C in All)
            {
                if (C.Role == ESERVER_TYPE.SESSIONSERVER || m_TickCount % 5 == 0)
                {
                    SYN_HEARTBEAT H = new SYN_HEARTBEAT();
                    H.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_HEARTBEAT);
                    H.Tick = (uint)Environment.TickCount;
                    C.SendBody(CPacket.PacketToBytes(H));
                }
                if (m_TickCount % 30 == 5 && C.Role == ESERVER_TYPE.SESSIONSERVER)
                    SendSyncTime(C);
            }
        }

        void SendSyncTime(Connection C)
        {
            REQ_SYNCTIME T = new REQ_SYNCTIME();
            T.Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_SYNCTIME);
            T.SystemTime = (uint)Environment.TickCount;
            C.SendBody(CPacket.PacketToBytes(T));
        }

        internal void OnClosed(Connection C)
        {
            lock (Lock)
            {
                m_Conns.Remove(C);
                if (C.InMap && C.Character != null)
                {
                    SYN_CHARACTEROUT Out = new SYN_CHARACTEROUT();
                    Out.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_EXIT_CHARACTER);
                    Out.Id = C.Character.Id;
                    SendToMap(C, Pack(Out), false);
                    NotifyFriends(C.Character, false);
                }
                C.InMap = false;
            }
            Log("client " + C.Id + " closed");
        }

        internal void OnPacket(Connection C, byte[] Packet)
        {
            ushort Cmd = BitConverter.ToUInt16(Packet, 0);
            Handler H;
            lock (Lock)
            {
                Log("client " + C.Id + " <- " + Name(Cmd));
                if (!m_Handlers.TryGetValue(Cmd, out H))
                {
                    Unsupported(C, Cmd);
                    return;
                }
                try
                {
                    H(C, Packet);
                }
                catch (Exception E)
                {
                    Log("handler " + Name(Cmd) + " failed: " + E);
                    Unsupported(C, Cmd);
                }
            }
        }

        static string Name(ushort Cmd)
        {
            return Enum.IsDefined(typeof(EPAKCETCMD), Cmd) ? ((EPAKCETCMD)Cmd).ToString() : Cmd.ToString();
        }

        /// <summary>
        /// A request the stand-in does not handle: answered with the reply command its name implies
        /// (REQ_X -> ANS_X) and the error result ERR_UNSUPPORTED, so the client's handler shows an error.
        /// </summary>
        void Unsupported(Connection C, ushort Cmd)
        {
            string N = Name(Cmd);
            EPAKCETCMD Ans;
            if (N.StartsWith("REQ_") && Enum.TryParse("ANS_" + N.Substring(4), out Ans))
            {
                USERPACKET_HEADER H = new USERPACKET_HEADER(Ans);
                H.Rtn = ERR_UNSUPPORTED;
                // zero-padded past any reply struct, so the handler reads the whole struct (counts 0)
                // and sees the error code
                C.SendBody(Pad(Pack(H), UNSUPPORTED_REPLY_SIZE));
                Log("answered " + N + " with " + Ans + " Rtn " + ERR_UNSUPPORTED);
            }
            else
            {
                Log("no answer for " + N);
            }
        }

        //==================================================================================
        // helpers the handlers share
        //==================================================================================
        public const int UNSUPPORTED_REPLY_SIZE = 4096;
        public const short ERR_UNSUPPORTED = -1;
        public const short ERR_FAIL = -2;
        public const short ERR_NOT_FOUND = -3;
        public const short ERR_NOT_ENOUGH = -4;
        public const short ERR_EXISTS = -5;
        public const short ERR_FULL = -6;
        /// <summary>A living-contents tool worn down to no durability (its error text 9370).</summary>
        public const short ERR_WORN_OUT = -9370;

        void On(EPAKCETCMD Cmd, Handler H)
        {
            m_Handlers[(ushort)Cmd] = H;
        }

        public static T Read<T>(byte[] Packet) where T : struct
        {
            int Size = Marshal.SizeOf(typeof(T));
            if (Packet.Length < Size)
                Packet = Pad(Packet, Size);
            return CPacket.BytesToStruct<T>(Packet, 0);
        }

        static byte[] Pad(byte[] B, int Size)
        {
            if (B.Length >= Size) return B;
            byte[] N = new byte[Size];
            Buffer.BlockCopy(B, 0, N, 0, B.Length);
            return N;
        }

        /// <summary>Lays out a reply: each part a struct or an IEnumerable of structs, in order.</summary>
        public static byte[] Pack(params object[] Parts)
        {
            MemoryStream M = new MemoryStream();
            foreach (object P in Parts)
            {
                if (P == null)
                    continue;
                System.Collections.IEnumerable E = P as System.Collections.IEnumerable;
                if (E != null)
                {
                    foreach (object O in E)
                    {
                        byte[] B = CPacket.PacketToBytes(O);
                        M.Write(B, 0, B.Length);
                    }
                }
                else
                {
                    byte[] B = CPacket.PacketToBytes(P);
                    M.Write(B, 0, B.Length);
                }
            }
            return M.ToArray();
        }

        public static USERPACKET_HEADER H(EPAKCETCMD Cmd, short Rtn = 0)
        {
            USERPACKET_HEADER Header = new USERPACKET_HEADER(Cmd);
            Header.Rtn = Rtn;
            return Header;
        }

        public void Send(Connection C, params object[] Parts)
        {
            C.SendBody(Pack(Parts));
        }

        /// <summary>Sends a body to every other connection whose character is in C's map and channel.</summary>
        public void SendToMap(Connection From, byte[] Body, bool bSelf)
        {
            foreach (Connection O in m_Conns)
            {
                if (!O.InMap || O.Character == null || From.Character == null)
                    continue;
                if (O == From && !bSelf)
                    continue;
                if (O.Character.FieldId != From.Character.FieldId || O.Channel != From.Channel)
                    continue;
                O.SendBody(Body);
            }
        }

        public Connection ConnectionOf(ulong CharacterIdx)
        {
            foreach (Connection O in m_Conns)
                if (O.Character != null && O.Character.Idx == CharacterIdx)
                    return O;
            return null;
        }

        //==================================================================================
        // the console program
        //==================================================================================
        /// <summary>
        /// Console program. Arguments: [tcpPort [httpPort [dataDir]]]; settings GAME_SERVER_PORT,
        /// GAME_SERVER_HTTP_PORT, GAME_SERVER_DATA, GAME_SERVER_SESSION_PORT, GAME_SERVER_PATCH_DIR
        /// (defaults 10100, a free port, ./data, a free port for channel 1's session server, a temp folder removed at exit),
        /// GAME_SERVER_MARKET_SECONDS (a market listing's time, default 86400) and GAME_SERVER_LOG=0 to keep the request log off the console.
        /// </summary>
        public static int Main(string[] args)
        {
            int Tcp = ArgOrEnv(args, 0, "GAME_SERVER_PORT", 10100);
            int Http = ArgOrEnv(args, 1, "GAME_SERVER_HTTP_PORT", 0);
            string Data = args.Length > 2 ? args[2] : (Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? "data");
            int Session = ArgOrEnv(new string[0], 0, "GAME_SERVER_SESSION_PORT", 0);
            Server S = Start(Tcp, Http, Path.GetFullPath(Data), Session, Environment.GetEnvironmentVariable("GAME_SERVER_PATCH_DIR"));
            S.LogToConsole = Environment.GetEnvironmentVariable("GAME_SERVER_LOG") != "0";
            S.MarketRegSeconds = (uint)ArgOrEnv(new string[0], 0, "GAME_SERVER_MARKET_SECONDS", 24 * 3600);
            Console.WriteLine("game server stand-in: entry 127.0.0.1:" + S.TcpPort + ", session (per channel) 127.0.0.1:" + string.Join(", ", S.ChannelPorts.Values) + ", patch http://127.0.0.1:" + S.HttpPort + "/");
            Console.WriteLine("GAME_HOST_MAP=" + S.HostMap);
            Console.WriteLine("GAME_SERVER=127.0.0.1:" + S.TcpPort);
            Console.WriteLine("Ctrl+C stops it. Console lines: guild <character> <name>, mail <character> <itemId> <count>");
            new Thread(() =>
            {
                string Line;
                while ((Line = Console.ReadLine()) != null)
                    if (Line.Trim().Length > 0)
                        Console.WriteLine(S.Command(Line));
            }) { IsBackground = true, Name = "GameServer console" }.Start();
            ManualResetEvent Done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; Done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Done.Set();
            Done.WaitOne();
            S.Stop();
            return 0;
        }

        /// <summary>
        /// A line typed at the server's console: "guild &lt;character&gt; &lt;name&gt;" founds the
        /// guild name (the rest of the line) with that character as its master; "mail &lt;character&gt;
        /// &lt;itemId&gt; &lt;count&gt;" mails that character count of the item. Returns what to print.
        /// </summary>
        public string Command(string Line)
        {
            string[] Words = Line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string[] Args = Line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            ushort ItemId;
            uint Count;
            if (Args.Length == 4 && Args[0] == "mail" && ushort.TryParse(Args[2], out ItemId) && uint.TryParse(Args[3], out Count) && Count > 0)
            {
                lock (Lock)
                {
                    Character To = State.FindByName(Args[1]);
                    if (To == null)
                        return "no character " + Args[1];
                    if (!State.ItemTable.ContainsKey(ItemId))
                        return "no item " + ItemId;
                    Mail M = SendMail(To, "GM", "Gift", string.Empty, new MailAttach { Type = 1, Id = ItemId, Amount = Count });
                    return "mail " + M.Idx + " sent to " + To.Name + ": item " + ItemId + " x" + Count;
                }
            }
            if (Words.Length == 3 && Words[0] == "guild")
            {
                Character Master;
                lock (Lock) Master = State.FindByName(Words[1]);
                if (Master == null)
                    return "no character " + Words[1];
                Guild G = CreateGuild(Master.Idx, Words[2]);
                return G == null ? "guild " + Words[2] + " not founded (the character is in a guild, or the name is taken or not 2.." + Def.GUILD_NAME_SIZE_MAX + " long)"
                    : "guild " + G.Idx + " '" + G.Name + "' founded, master " + Master.Name;
            }
            return "unknown command: " + Line.Trim() + " (guild <character> <name>, mail <character> <itemId> <count>)";
        }

        static int ArgOrEnv(string[] args, int i, string Env, int Default)
        {
            int V;
            if (args.Length > i && int.TryParse(args[i], out V)) return V;
            string E = Environment.GetEnvironmentVariable(Env);
            if (E != null && int.TryParse(E, out V)) return V;
            return Default;
        }
    }
}
