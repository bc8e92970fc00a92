using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// Items, crafting, market, cash shop and hero menu, as the first scene joins them.
public class ItemTests
{
    // The network manager on a loopback listener; Read returns the next request body.
    sealed class Server : IDisposable
    {
        readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
        TcpClient m_Peer;
        NetworkStream m_Stream;

        public Server()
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

        public T Read<T>(EPAKCETCMD Cmd) where T : struct
        {
            int HeaderSize = Marshal.SizeOf(typeof(TCP_HEADER));
            TCP_HEADER Header = CPacket.BytesToStruct<TCP_HEADER>(ReadExactly(HeaderSize));
            byte[] Packed = ReadExactly((int)Header.Size - HeaderSize);
            byte[] Plain = new byte[4096];
            int PlainSize = Plain.Length;
            Assert.True(Compression.CLHA.Decompress(Packed, Packed.Length, Plain, 0, ref PlainSize));
            byte[] Body = new byte[PlainSize];
            Buffer.BlockCopy(Plain, 0, Body, 0, PlainSize);
            Assert.Equal((ushort)Cmd, CPacket.BytesToStruct<USERPACKET_HEADER>(Body).Cmd);
            return CPacket.BytesToStruct<T>(Body);
        }

        public void Dispose()
        {
            Global.NetworkMgr.Disconnect();
            m_Peer.Dispose();
            m_Listener.Stop();
        }
    }

    static ITEM_INFO Info(long Idx, ushort ItemId, ushort Pos, uint Amount)
    {
        ITEM_INFO I = new ITEM_INFO();
        I.Idx = Idx;
        I.ItemId = ItemId;
        I.Pos = Pos;
        I.Amount = Amount;
        return I;
    }

    // The hero of class 1, level 5, holding Items, as ANS_CHARACTERINFO makes it.
    static CHero Hero(params ITEM_INFO[] Items)
    {
        Global.ItemMgr.Init();
        CHARACTER_INFO Info = new CHARACTER_INFO();
        Info.Id = 1;
        Info.szName = "Hero";
        Info.Race = 1;
        Info.Class = 1;
        Info.Lev = 5;
        Info.CurHp = Info.MaxHp = 100;
        Info.CurMp = Info.MaxMp = 100;
        Assert.True(Global.ObjectMgr.Net_CreateHero(Info, Items, null, null, null, null, null, null, null, null, null));
        return Global.HERO;
    }

    const ushort Inven = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS;

    [Fact]
    public void TheItemManagerBuildsFindsCountsSwapsAndDeletesItemsBySlot()
    {
        World.GameScene();
        Hero(Info(10, 2, Inven, 40), Info(11, 2, (ushort)(Inven + 3), 59), Info(12, 7, (ushort)(Inven + 1), 3));
        CItemManager Items = Global.ItemMgr;

        CItem Potion = Items.FindItem(Inven);
        Assert.Equal(10, Potion.m_IDX);
        Assert.Equal(40u, Potion.GetItemCount());
        Assert.Equal("Healing Potion", IGlobal.DataMgr.GetNameText(Potion.ItemDef.Value.NameId));
        Assert.Equal(99u, Items.GetItemCount_Inven(2));
        Assert.Same(Potion, Items.Find_Inven_DefID(2));

        // An unknown item id or a slot past the end builds nothing.
        Assert.Null(Items.CreatItem(Info(13, 999, (ushort)(Inven + 2), 1)));
        Assert.Null(Items.CreatItem(Info(13, 2, (ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT, 1)));
        Assert.Null(Items.FindItem(Inven + 2));
        Assert.Null(Items.FindItem(ushort.MaxValue));

        // A stack that holds the whole amount is chosen before an empty slot.
        ushort Slot;
        Assert.True(Items.EmptySlot_Inven(2, 59, out Slot));
        Assert.Equal(Inven, Slot);
        Assert.True(Items.EmptySlot_Inven(2, 60, out Slot));
        Assert.Equal(Inven + 2, Slot);

        // Swapping moves both and keeps each item's slot in step; with an empty slot it is a move.
        Items.SwapItem(Inven, (ushort)(Inven + 1));
        Assert.Same(Potion, Items.FindItem(Inven + 1));
        Assert.Equal(Inven + 1, Potion.m_SlotPos);
        Assert.Equal(Inven, Items.FindItem(Inven).m_SlotPos);
        Items.SwapItem((ushort)(Inven + 1), (ushort)(Inven + 5));
        Assert.Null(Items.FindItem(Inven + 1));
        Assert.Same(Potion, Items.FindItem(Inven + 5));

        // Deleting needs the item's own index in that slot.
        Items.DeletItem(99, (ushort)(Inven + 5));
        Assert.Same(Potion, Items.FindItem(Inven + 5));
        Items.DeletItem(10, (ushort)(Inven + 5));
        Assert.Null(Items.FindItem(Inven + 5));
        Assert.Equal(59u, Items.GetItemCount_Inven(2));
    }

    [Fact]
    public void UsingAnItemRefusesWhatItsLimitForbidsAndOtherwiseSendsTheRequest()
    {
        World.GameScene();
        Hero(Info(1, 3, Inven, 1), Info(2, 4, (ushort)(Inven + 1), 1), Info(3, 5, (ushort)(Inven + 2), 1),
             Info(4, 6, (ushort)(Inven + 3), 1), Info(5, 7, (ushort)(Inven + 4), 2));
        CItemManager Items = Global.ItemMgr;
        Items.InvenMaxSize = (ushort)(Inven + 6);      // one free slot left
        Items.SetItemCoolTimeGroup(5, 1, 30f);

        using (Server Srv = new Server())
        {
            Assert.False(Items.ItemUse(Inven));                     // another class's item
            Assert.False(Items.ItemUse((ushort)(Inven + 1)));       // level 10 and up
            Assert.False(Items.ItemUse((ushort)(Inven + 2)));       // its group is cooling
            Assert.False(Items.ItemUse((ushort)(Inven + 3)));       // a box of two rewards, one free slot
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));

            Assert.True(Items.ItemUse((ushort)(Inven + 4)));
            REQ_USEITEM Req = Srv.Read<REQ_USEITEM>(EPAKCETCMD.REQ_USE_ITEM);
            Assert.Equal(Inven + 4, Req.Pos);
            Assert.Equal(1u, Req.Amount);
            Assert.True(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));
            Assert.True(Items.FindItem(Inven + 4).IsLock());

            // While the answer is awaited nothing else is used.
            Items.SetLockItem((ushort)(Inven + 4), false);
            Assert.False(Items.ItemUse((ushort)(Inven + 4)));
        }
    }
}
