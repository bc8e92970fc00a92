using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Issue 8: the client's own requests, handlers, windows and managers against the game server
// stand-in in-process on free loopback ports.
public class ServerTests
{
    const string SELECT = "WindowRoot/m_SystemUIRoot/ID_SELECT_WINDOW/";
    const string CREATE = "WindowRoot/m_SystemUIRoot/CreateWindow/";
    const string SERVERS = "WindowRoot/m_MainUIRoot/ID_SERVERSELECT_WINDOW/";

    internal static bool Wait(Func<bool> Cond) { return EngineHost.RunUntil(Cond, 10000); }
    static bool Unlocked(ENET_LOCK Lock) { return Wait(() => !Global.NetworkMgr.IsNetLock(Lock)); }

    /// <summary>The first scene (data loaded), the entry address the patch list would give, and a guest sign-in that connects as the login window does.</summary>
    internal static GameServer.Server Boot()
    {
        GameServer.Server S = GameServer.Server.Start(0, -1, Path.Combine(World.Root, "data"));
        World.GameScene();
        Global.GameMgr.SetIPAndPort(new List<SConnectServerInfo> { new SConnectServerInfo { Ip = "127.0.0.1", Port = S.TcpPort } });
        return S;
    }

    internal static void SignIn()
    {
        Global.AccountManager.Init(EACCOUNT_TYPE.GUEST);
        bool bSigned = false;
        Global.AccountManager.SignIn(b => bSigned = b);
        Assert.True(bSigned);
        SConnectServerInfo Info = Global.GameMgr.GetIPAndPort();
        Global.NetworkMgr.NetLock(ENET_LOCK.LOGIN);
        Global.NetworkMgr.Connect((ushort)Info.Port, Info.Ip);
        Assert.True(Wait(() => GameObject.Find(SERVERS + "m_Grid/Server1") != null));
    }

    internal static void EnterServer()
    {
        EngineHost.Click(SERVERS + "m_Grid/Server1");
        EngineHost.Click(SERVERS + "m_EnterBtn");
    }

    internal static void Create(string Name)
    {
        Assert.True(Wait(() => GameObject.Find(CREATE + "m_NameInput") != null));
        GameObject.Find(CREATE + "m_NameInput").GetComponent<UIInput>().value = Name;
        EngineHost.Click(CREATE + "m_ClassBtn[0]");
        EngineHost.Click(CREATE + "m_CreateBtn");
        Assert.True(Wait(() => GameObject.Find(SELECT + "m_Grid/Character0") != null));
    }

    /// <summary>Logs in, makes a character and enters the map through the windows.</summary>
    internal static GameServer.Server World_()
    {
        GameServer.Server S = Boot();
        SignIn();
        EnterServer();
        Create("Hero");
        EngineHost.Click(SELECT + "m_Grid/Character0");
        EngineHost.Click(SELECT + "m_StartBtn");
        // in the field, the loading window closed
        Assert.True(Wait(() => Global.HERO != null && Global.SceneMgr.IsGameScene() && GameObject.Find("WindowRoot/m_MainUIRoot/EWINDOW_14") == null));
        // the event list (its arena opens) asks for the PvP matching state under the dungeon lock: settled once answered
        Assert.True(Wait(() => Global.InDungeonMgr.Arena.IsActiveArena && !Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON)));
        EngineHost.RunFrames(5);
        return S;
    }

    internal static string Text(string Path) { return GameObject.Find(Path).GetComponentInChildren<UILabel>().text; }

    [Fact]
    public void LoginGivesServerListAndCharacterList()
    {
        GameServer.Server S = Boot();
        try
        {
            // the account already has a character on server 1
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, Global.GameMgr.GetUserId(), "Elder")) { }
            SignIn();
            Assert.StartsWith(S.State.ServerGroups[0].Value, Text(SERVERS + "m_Grid/Server1"));
            Assert.Contains("(1)", Text(SERVERS + "m_Grid/Server1"));
            EnterServer();
            Assert.True(Wait(() => GameObject.Find(SELECT + "m_Grid/Character0") != null));
            Assert.Equal("Elder Lv.1", Text(SELECT + "m_Grid/Character0"));
            Assert.Null(GameObject.Find(SELECT + "m_Grid/Character1"));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void CreateThenDeleteCharacter()
    {
        GameServer.Server S = Boot();
        try
        {
            SignIn();
            EnterServer();
            Create("Maker");
            Assert.StartsWith("Maker", Text(SELECT + "m_Grid/Character0"));
            lock (S.Lock) Assert.Contains(S.State.Characters.Values, c => c.Name == "Maker");

            EngineHost.Click(SELECT + "m_Grid/Character0");
            EngineHost.Click(SELECT + "m_DeleteBtn");
            Assert.True(Wait(() => GameObject.Find("PopUpRoot/m_PopUpUI/MsgBox/m_YesButton") != null));
            EngineHost.Click("PopUpRoot/m_PopUpUI/MsgBox/m_YesButton");
            Assert.True(Wait(() => GameObject.Find(SELECT + "m_Grid/Character0") == null));
            lock (S.Lock) Assert.DoesNotContain(S.State.Characters.Values, c => c.Name == "Maker");
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void EnterTheMap()
    {
        GameServer.Server S = World_();
        try
        {
            GameServer.Character C;
            lock (S.Lock) C = System.Linq.Enumerable.Single(S.State.Characters.Values, c => c.Name == "Hero");
            Assert.Equal("Hero", Global.HERO.ObjectIdentity.m_Name);
            Assert.Equal(C.FieldId, Global.SceneMgr.CurrentFieldID);
            Assert.True(Global.SceneMgr.IsGameScene());
        }
        finally { S.Stop(); }
    }

    internal static CItem FindBag(Func<CItem, bool> Pick)
    {
        for (ushort p = 24; p < 80; ++p) { CItem I = Global.ItemMgr.FindItem(p); if (I != null && Pick(I)) return I; }
        return null;
    }

    internal static long BagCount(ushort ItemId)
    {
        long N = 0;
        for (ushort p = 24; p < 80; ++p) { CItem I = Global.ItemMgr.FindItem(p); if (I != null && I.m_ItemDefID == ItemId) N += I.GetItemCount(); }
        return N;
    }

    [Fact]
    public void EquipSwapsTheSlots()
    {
        GameServer.Server S = World_();
        try
        {
            CItem Worn = Global.ItemMgr.FindItem(4);
            CItem Weapon = FindBag(I => I.ItemDef.HasValue && I.ItemDef.Value.Type == 1);
            long WornIdx = Worn.m_IDX, WeaponIdx = Weapon.m_IDX; ushort From = Weapon.m_SlotPos;
            Assert.True(Global.NetworkMgr.ReqEquipItem(4, From));
            Assert.True(Unlocked(ENET_LOCK.ITEM));
            Assert.Equal(WeaponIdx, Global.ItemMgr.FindItem(4).m_IDX);
            Assert.Equal(WornIdx, Global.ItemMgr.FindItem(From).m_IDX);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ClaimAchievementReward()
    {
        GameServer.Server S = World_();
        try
        {
            Assert.Equal(0, Global.AchieveMgr.GetAchieve(1).Value.ProcessId);
            Assert.True(Global.NetworkMgr.ReqRewardAchieve(11, 1));
            Assert.True(Unlocked(ENET_LOCK.ACHIEVE));
            Assert.Equal(11, Global.AchieveMgr.GetAchieve(1).Value.ProcessId);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void MarketListSellAndBuy()
    {
        GameServer.Server S = World_();
        try
        {
            // the Iron Sword: the market table prices it in diamonds with a 5% fee
            CItem Sell = FindBag(I => I.m_ItemDefID == 1);
            ushort Pos = Sell.m_SlotPos;
            Assert.True(Global.NetworkMgr.ReqSellItemInMarket(Pos, 50));
            Assert.True(Unlocked(ENET_LOCK.ITEM));
            Assert.Null(Global.ItemMgr.FindItem(Pos));
            Global.NetworkMgr.ReqItemMarket();
            Assert.True(Wait(() => Global.ItemMarketMgr.MaxItemCount > 0));
            Assert.Equal(1, Global.ItemMarketMgr.ItemCount);

            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-buyer", "Buyer"))
            {
                ulong Listing;
                lock (S.Lock) Listing = System.Linq.Enumerable.Single(S.State.Market.Values).Idx;
                Assert.Equal(0, B.Buy(Listing));
                // the sale reaches the seller as a push
                Assert.True(Wait(() => Global.ItemMarketMgr.SoldCount == 1));
                int Dia = Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND);
                Assert.True(Global.NetworkMgr.ReqRecvItemInMarket(Listing));
                Assert.True(Wait(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND) == Dia + 48));

                // the hero buys what the bot sells
                PacketDataDef.ITEM_INFO Offer = B.Items.Find(i => i.Pos >= 24 && i.ItemId == 1);
                ulong BotListing = B.Sell(Offer.Pos, 70);
                Assert.True(Global.NetworkMgr.ReqItemListInMarket(Offer.ItemId, 0, 0, 0));
                Assert.True(Unlocked(ENET_LOCK.ITEM));
                Dia = Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND);
                long Had = BagCount(Offer.ItemId);
                Assert.True(Global.NetworkMgr.ReqBuyItemInMarket(BotListing));
                Assert.True(Wait(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND) == Dia - 70));
                Assert.Equal(Had + Offer.Amount, BagCount(Offer.ItemId));
            }
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void BuyCashItemWithCurrency()
    {
        GameServer.Server S = World_();
        try
        {
            Assert.True(Global.NetworkMgr.ReqCashItemList(0, 6));
            Assert.True(Unlocked(ENET_LOCK.CASH));
            GameServer.Product P;
            lock (S.Lock) P = S.State.Products[0];
            int Dia = Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND);
            long Had = BagCount(P.Goods[0].Id);
            Assert.True(Global.NetworkMgr.ReqBuyCashItem(P.ProductId, 6));
            Assert.True(Unlocked(ENET_LOCK.CASH));
            Assert.True(Wait(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND) == Dia - P.Price));
            Assert.Equal(Had + P.Goods[0].Amount, BagCount(P.Goods[0].Id));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void StorePurchaseEndsUnpaid()
    {
        GameServer.Server S = World_();
        try
        {
            GameServer.Product P;
            lock (S.Lock) P = S.State.Products.Find(x => x.PriceType == (ushort)EPOINT_TYPE.CASH);
            int Dia = Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND);
            long Had = BagCount(P.Goods[0].Id);
            Assert.True(Global.NetworkMgr.ReqPaymentPayload(P.ProductId));
            Assert.True(Wait(() => { lock (S.Lock) return S.State.Orders.Count == 1 && S.State.Orders[0].State == 2; }));
            Assert.True(Unlocked(ENET_LOCK.CASH));
            Assert.Equal(Dia, Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND));
            Assert.Equal(Had, BagCount(P.Goods[0].Id));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void SecondClientAppearsInTheMap()
    {
        GameServer.Server S = World_();
        try
        {
            uint Id;
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-visitor", "Visitor"))
            {
                Id = B.Character.Id;
                Assert.True(Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id) is CCharacter));
                Assert.Equal("Visitor", Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id).ObjectIdentity.m_Name);
            }
            Assert.True(Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id) == null));
        }
        finally { S.Stop(); }
    }
}
