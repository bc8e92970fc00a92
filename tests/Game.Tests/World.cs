using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: the repo's folders, the data bundles built from data/ the way the editor would,
// and a fresh engine scene with the game's own GameManager parts on it.
static class World
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(Here(), "..", ".."));
    static string s_Bundles;

    static string Here([CallerFilePath] string File = "") { return Path.GetDirectoryName(File); }

    public static string Bundles
    {
        get
        {
            if (s_Bundles == null)
            {
                string Dir = Path.Combine(Path.GetTempPath(), "game-tests-bundles-" + Environment.ProcessId);
                BundleBuild.Build(Path.Combine(Root, "data"), Dir);
                s_Bundles = Dir;
            }
            return s_Bundles;
        }
    }

    /// <summary>A fresh engine: no objects, the repo's Resources, the data bundles as the download folder.</summary>
    static void ResetEngine()
    {
        if (Global.NetworkMgr != null)
            Global.NetworkMgr.Disconnect();
        EngineHost.Reset();
        // Global's managers live as long as the process; a new scene here stands for a new run of
        // the program, so they start again too (the data tables in IGlobal.DataMgr stay loaded).
        foreach (FieldInfo Field in typeof(Global).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (Field.DeclaringType == typeof(Global) && !Field.IsLiteral && !Field.IsInitOnly)
                Field.SetValue(null, Field.FieldType.IsValueType ? Activator.CreateInstance(Field.FieldType) : null);
        }
        Plugins.Device.Reset();
        EngineHost.ResourcesRoot = Path.Combine(Root, "Resources");
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-persistent-" + Environment.ProcessId);
        GlobalLocal.Loacle = ELOCAL.SouthEastAsia_Test;
        GlobalValue.URLDownload = new Uri(Bundles).AbsoluteUri;
    }

    /// <summary>An empty scene holding the GameManager object with the asset bundle manager.</summary>
    public static GameObject NewScene()
    {
        ResetEngine();
        GameObject GameMgr = new GameObject("GameManager");
        GameMgr.AddComponent<CAssetBundleManager>();
        return GameMgr;
    }

    /// <summary>A new scene with every data table and the dynamic texts loaded.</summary>
    public static GameObject LoadedScene()
    {
        GameObject GameMgr = NewScene();
        LoadData();
        return GameMgr;
    }

    /// <summary>
    /// The first scene as the start builds it (without the patch step), with the data loaded
    /// from the bundles built from data/.
    /// </summary>
    public static CGameManager GameScene()
    {
        ResetEngine();
        CGameManager Mgr = Scene.Build(ELOCAL.SouthEastAsia_Test, "127.0.0.1:10100", false);
        LoadData();
        return Mgr;
    }

    static void LoadData()
    {
        bool bLoaded = false;
        IGlobal.DataMgr.LoadAsset(() => bLoaded = true);
        Assert.True(EngineHost.RunUntil(() => bLoaded, 300));
        IGlobal.DataMgr.LoadAssetDynamicText_All();
        Assert.True(EngineHost.RunUntil(() => IGlobal.DataMgr.GetInterFaceText(1) == "OK", 300));
    }

    /// <summary>
    /// The hero (id 1, class 1, level 5) holding Items, Skills and cooling groups, as ANS_CHARACTERINFO
    /// makes it, then what the start does with it: the field load the select window starts and the
    /// map entry that ends it. The hero stands in field 1000, a new character's field, among the
    /// field scene's objects. BeforeEntry runs between the load and the map entry.
    /// </summary>
    public static CHero Hero(ITEM_INFO[] Items = null, SKILL_INFO[] Skills = null, ITEM_COOLTIME_INFO[] CoolTimes = null, Action BeforeEntry = null)
    {
        Global.ItemMgr.Init();
        CHARACTER_INFO Info = new CHARACTER_INFO();
        Info.Id = 1;
        Info.szName = "Hero";
        Info.Race = 1;
        Info.Class = 1;
        Info.Lev = 5;
        Info.FieldId = 1000;
        Info.MoveSpeed = 7.5f;
        Info.CurHp = Info.MaxHp = 100;
        Info.CurMp = Info.MaxMp = 100;
        Assert.True(Global.ObjectMgr.Net_CreateHero(Info, Items, CoolTimes, null, null, null, Skills, null, null, null, null));
        Global.SceneMgr.LoadLevel_Scene(Info.FieldId, false);
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == Info.FieldId, 300));
        if (BeforeEntry != null)
            BeforeEntry();
        ANS_ENTERMAP Enter = new ANS_ENTERMAP();
        Enter.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ENTERMAP);
        Answer(Enter);
        return Global.HERO;
    }

    // The network manager on a loopback listener; Read returns the next request body.
    public sealed class Peer : IDisposable
    {
        readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
        readonly TcpClient m_Peer;
        readonly NetworkStream m_Stream;

        public Peer()
        {
            m_Listener.Start();
            Global.NetworkMgr.Connect((ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port, "127.0.0.1");
            m_Peer = m_Listener.AcceptTcpClient();
            m_Stream = m_Peer.GetStream();
            m_Stream.ReadTimeout = 5000;
            Assert.True(EngineHost.RunUntil(() => Global.NetworkMgr.IsConnected, 300));
            EngineHost.RunFrames(5);    // the connect answer (it frees the net locks) is handled
        }

        byte[] ReadExactly(int Size)
        {
            byte[] Data = new byte[Size];
            for (int Got = 0; Got < Size;)
            {
                int n = m_Stream.Read(Data, Got, Size - Got);
                Assert.True(n > 0, "peer closed");
                Got += n;
            }
            return Data;
        }

        byte[] ReadBody()
        {
            int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));
            TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(ReadExactly(HeaderSize));
            byte[] Packed = ReadExactly((int)Header.Size - HeaderSize);
            byte[] Plain = new byte[4096];
            int PlainSize = Plain.Length;
            Assert.True(Compression.CLHA.Decompress(Packed, Packed.Length, Plain, 0, ref PlainSize));
            byte[] Body = new byte[PlainSize];
            Buffer.BlockCopy(Plain, 0, Body, 0, PlainSize);
            return Body;
        }

        public T Read<T>(EPAKCETCMD Cmd) where T : struct
        {
            byte[] Body = ReadBody();
            Assert.Equal((ushort)Cmd, CPacket.BytesToStruct<USERPACKET_HEADER>(Body).Cmd);
            return CPacket.BytesToStruct<T>(Body);
        }

        /// <summary>The commands of every request sent and not read yet, in order.</summary>
        public System.Collections.Generic.List<EPAKCETCMD> Sent()
        {
            System.Collections.Generic.List<EPAKCETCMD> Cmds = new System.Collections.Generic.List<EPAKCETCMD>();
            while (Quiet() == false)
                Cmds.Add((EPAKCETCMD)CPacket.BytesToStruct<USERPACKET_HEADER>(ReadBody()).Cmd);
            return Cmds;
        }

        /// <summary>True when nothing more has been sent.</summary>
        public bool Quiet()
        {
            EngineHost.RunFrames(3);
            return m_Peer.Available == 0;
        }

        public void Dispose()
        {
            Global.NetworkMgr.Disconnect();
            m_Peer.Dispose();
            m_Listener.Stop();
        }
    }

    /// <summary>An item record as the server sends it (ANS_CHARACTERINFO, the item answers).</summary>
    public static ITEM_INFO Item(long Idx, ushort ItemId, ushort Pos, uint Amount)
    {
        ITEM_INFO I = new ITEM_INFO();
        I.Idx = Idx;
        I.ItemId = ItemId;
        I.Pos = Pos;
        I.Amount = Amount;
        return I;
    }

    /// <summary>The exceptions the engine logs (a click handler's, an Update's) while Run runs.</summary>
    public static System.Collections.Generic.List<string> Exceptions(Action Run)
    {
        System.Collections.Generic.List<string> Logged = new System.Collections.Generic.List<string>();
        Application.LogCallback Log = (Text, Stack, Type) => { if (Type == LogType.Exception) Logged.Add(Text); };
        Application.logMessageReceived += Log;
        try { Run(); }
        finally { Application.logMessageReceived -= Log; }
        return Logged;
    }

    // A server answer handed to the parser as the receive loop does: the packet struct, then records.
    public static void Answer(object Packet, params object[] Records)
    {
        System.Collections.Generic.List<byte> Body = new System.Collections.Generic.List<byte>(CPacket.PacketToBytes(Packet));
        foreach (object Record in Records)
            Body.AddRange(CPacket.PacketToBytes(Record));
        CBuffer Buffer = new CBuffer(Body.Count);
        Body.CopyTo(Buffer.Buff);
        Assert.True(Global.RecvParser.NetworkParser(Buffer));
    }
}
