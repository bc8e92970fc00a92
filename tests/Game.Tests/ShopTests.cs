using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The item market, the cash shop with its monthly passes, the purchase
// guidance, the monster collection and the astras, through their windows against the server
// stand-in in-process.
public class ShopTests
{
    const string SYS = "WindowRoot/m_SystemUIRoot/";
    const string POP = "PopUpRoot/m_PopUpUI/";
    const string MENU = SYS + "WINDOW_HERO_MENU/WindowBack/MainMenuBtns/";

    static bool Wait(Func<bool> Cond) { return EngineHost.RunUntil(Cond, 3000); }
    static bool Shown(string Path) { return Wait(() => GameObject.Find(Path) != null); }
    static string Text(string Path) { return GameObject.Find(Path) == null ? null : ServerTests.Text(Path); }
    static int Cristal() { return Global.HERO.Money.GetCurrency(EPOINT_TYPE.CRISTAL); }

    /// <summary>A click once the waiting cover (which takes the touches) is gone.</summary>
    static void Click(string Path)
    {
        Assert.True(Shown(Path) && Wait(() => !Global.WindowMgr.WaitingWindow.IsActive()), Path);
        Assert.True(EngineHost.Click(Path), Path);
        EngineHost.RunFrames(3);
    }

    /// <summary>In the field with the guidance closed, the hero menu open on Button.</summary>
    static GameServer.Server Menu(params string[] Buttons)
    {
        GameServer.Server S = ServerTests.World_();
        Click(POP + "ID_PURCHASINGGUIDANCE_WINDOW/CloseBtn");
        Click("WindowRoot/m_BaseUIRoot/EWINDOW_8/WindowBack/TopButtons/Home Button");
        foreach (string B in Buttons)
            Click(MENU + B);
        return S;
    }

    [Fact]
    public void AMarketSaleIsPricedListedBoughtCollectedAndLogged()
    {
        const string M = SYS + "ITEM_MARKET/";
        GameServer.Server S = Menu("Btns/ItemMarketButton");
        try
        {
            Click(M + "m_Tab[1]");
            Click(SYS + "EWID_INVENTORY/m_IconRoot/ItemIcon2D");
            Assert.Equal("Iron Sword", Text(M + "m_ToolTip/m_ItemName"));
            UIInput Price = GameObject.Find(M + "m_ToolTip/m_PirceAddInput").GetComponent<UIInput>();

            // Under the market table's minimum (100): refused before anything is sent.
            Price.value = "50";
            Click(M + "m_ToolTip/m_Ok");
            Click(POP + "MsgBox/m_OkButton");
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));
            lock (S.Lock) Assert.Empty(S.State.Market);

            // 500 less the 5% fee is what the seller gets.
            Price.value = "500";
            Assert.Equal("476", Text(M + "m_ToolTip/m_PriceLable"));
            Click(M + "m_ToolTip/m_Ok");
            Click(POP + "MsgBox/m_OkButton");
            Assert.True(Wait(() => { lock (S.Lock) return S.State.Market.Count == 1; }));
            ulong Listing;
            lock (S.Lock) Listing = System.Linq.Enumerable.Single(S.State.Market.Values).Idx;

            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-buyer", "Buyer"))
                Assert.Equal(0, B.Buy(Listing));
            Assert.True(Wait(() => Text(M + "m_Sell/m_SellGrid/Cell0/m_Btn") == "Collect"));
            int Had = Cristal();
            Click(M + "m_Sell/m_SellGrid/Cell0/m_Btn");
            Click(POP + "MsgBox/m_YesButton");
            Assert.True(Wait(() => Cristal() == Had + 476));

            Click(M + "m_Tab[2]");
            Assert.True(Wait(() => GameObject.Find(M + "m_Info/m_InfoGrid/Cell0") != null));
            Assert.Equal("476", Text(M + "m_Info/m_InfoGrid/Cell0/m_PriceLabel1"));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AMarketListingLeftUnsoldPastItsTimeShowsExpiredAndIsTakenBackIntoTheBag()
    {
        const string M = SYS + "ITEM_MARKET/";
        GameServer.Server S = Menu("Btns/ItemMarketButton");
        try
        {
            Assert.Equal(24u * 60, Global.ItemMarketMgr.RegTime);   // minutes
            lock (S.Lock) S.MarketRegSeconds = 1;
            Click(M + "m_Tab[1]");
            uint Swords = Global.ItemMgr.GetItemCount_Inven(1);
            Click(SYS + "EWID_INVENTORY/m_IconRoot/ItemIcon2D");
            GameObject.Find(M + "m_ToolTip/m_PirceAddInput").GetComponent<UIInput>().value = "500";
            Click(M + "m_ToolTip/m_Ok");
            Click(POP + "MsgBox/m_OkButton");
            Assert.True(Wait(() => Text(M + "m_Sell/m_SellGrid/Cell0/m_Btn") == "Cancel"));
            Assert.Equal(Swords - 1, Global.ItemMgr.GetItemCount_Inven(1));

            // its second over, the sell tab asked again shows it expired; taken back, it is in the bag again
            System.Threading.Thread.Sleep(1100);
            Click(M + "m_Tab[0]");
            Click(M + "m_Tab[1]");
            Assert.True(Wait(() => Text(M + "m_Sell/m_SellGrid/Cell0/m_Btn") == "Take back"));
            Click(M + "m_Sell/m_SellGrid/Cell0/m_Btn");
            Assert.Equal("Iron Sword: take it back from the market?", Text(POP + "MsgBox/m_TextLabel"));
            Click(POP + "MsgBox/m_YesButton");
            Assert.True(Wait(() => Global.ItemMgr.GetItemCount_Inven(1) == Swords));
            lock (S.Lock) Assert.Empty(S.State.Market);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheCashShopListsAfterItsTabDataAndBuysByPriceKind()
    {
        const string G = SYS + "SHOP/m_ScrollObj/m_Grid/";
        GameServer.Server S = Menu();
        try
        {
            // The list asked for while the tab data holds the CASH lock comes when the tab data does.
            Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU)
                .OnShowCashShopbyCategory(ECASHSHOP_TYPE.SALE, ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS);
            Assert.True(Shown(G + "Cell1"));
            Assert.Equal("Iron Sword Pack", Text(G + "Cell0/m_NameLabel"));

            // A cash event that changes while the external store's page is chosen takes the shop
            // back to its first tab, asked for and lit again.
            CShopWindow Shop = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
            Shop.OnOpenTeltalio(ECASHSHOP_TYPE.SALE, ECASHSHOP_CATEGORY_TYPE.ECSCT_TELTALIO);
            Shop.CloseTeltalioWindow();
            World.Answer(new PacketDef.SYN_CASHITEMEVENTLIST { Header = new PacketDef.USERPACKET_HEADER(PacketDef.EPAKCETCMD.SYN_CASHITEMEVENTLIST) });
            Assert.True(Wait(() => Shop.m_ShopBtns[0].m_Label.color == Color.white && Shown(G + "Cell1")));
            Assert.Equal(ECASHSHOP_TYPE.SALE, Shop.m_eShopType);
            Assert.Equal(ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS, Shop.m_eShopCategoryType);

            // A crystal product is bought from the server after the confirm box.
            int Had = Cristal();
            Click(G + "Cell0/m_BuyBtn");
            Assert.Equal("Crystal 100", Text(POP + "MsgCashShopBox/m_PriceLabel"));
            Click(POP + "MsgCashShopBox/m_BuyButton");
            Assert.True(Wait(() => Cristal() == Had - 100));
            // The hero menu's premium counter shows what was charged.
            Assert.True(Wait(() => Text(SYS + "WINDOW_HERO_MENU/m_Cristal") == (Had - 100).ToString("N0")));
            // 2000 crystals asked: the server refuses, nothing is paid.
            Click(G + "Cell1/m_BuyBtn");
            Click(POP + "MsgCashShopBox/m_BuyButton");
            Assert.True(Wait(() => !Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH) && !Global.WindowMgr.WaitingWindow.IsActive()));
            Assert.Equal(Had - 100, Cristal());
            // A coupon's crystals show on the counter too.
            Assert.True(Global.NetworkMgr.ReqRecvCoupon("WELCOME"));
            Assert.True(Wait(() => Text(SYS + "WINDOW_HERO_MENU/m_Cristal") == Had.ToString("N0")));
            Click(POP + "MsgBox/m_OkButton");

            // A cash product goes to the store, which has no billing key here: no order is opened.
            Click(SYS + "SHOP/m_ShopBtns[1]");
            Assert.True(Wait(() => Text(G + "Cell0/m_NameLabel") == "Potion Pack"));
            Click(G + "Cell0/m_BuyBtn");
            Click(POP + "MsgCashShopBox/m_BuyButton");
            Assert.Equal(IGlobal.DataMgr.GetInterFaceText(12145), Text(POP + "MsgBox/m_TextLabel"));
            lock (S.Lock) Assert.Empty(S.State.Orders);
        }
        finally { S.Stop(); }
    }

    // The events window's gift Buy opens the shop on the gift event's goods, bought as any good.
    [Fact]
    public void TheGiftBuyOpensTheGiftEventsGoodsAndOneIsBought()
    {
        const string G = SYS + "SHOP/m_ScrollObj/m_Grid/";
        GameServer.Server S = Menu("Btns/EventButton");
        try
        {
            CEventWindow Win = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EVENT);
            Click(SYS + "EVENT/m_TabGrid/Cell" + ContentTests.Tabs(Win).IndexOf(EEVENT_WIN_TYPE.GIFT_EVENT_CASH));
            Click(SYS + "EVENT/m_ViewEvent/m_ViewEventBtn");
            Assert.True(Wait(() => Text(G + "Cell0/m_NameLabel") == "Supply Gift Pack"));
            Assert.Equal("Crystal Gift Pack", Text(G + "Cell1/m_NameLabel"));

            int Had = Cristal();
            uint Boxes = Global.ItemMgr.Find_Inven_DefID(6).GetItemCount();
            Click(G + "Cell0/m_BuyBtn");
            Click(POP + "MsgCashShopBox/m_BuyButton");
            Assert.True(Wait(() => Cristal() == Had - 300));
            Assert.Equal(Boxes + 5, Global.ItemMgr.Find_Inven_DefID(6).GetItemCount());
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheMonthlyPassTabShowsBothPassesAndASoldOutPassAsksForItsOwnTab()
    {
        const string P = SYS + "SHOP/m_MounthPayWin/";
        GameServer.Server S = Menu("Btns/CashShopButton");
        try
        {
            Click(SYS + "SHOP/m_ShopBtns[2]");
            Assert.True(Wait(() => Text(P + "m_MounthPayInfo[0]/m_NameLabel") == "Premium VIP Pass"));
            Assert.Equal("VIP Pass", Text(P + "m_MounthPayInfo[1]/m_NameLabel"));

            // The premium pass (one per character) bought out: the tab's list comes again and the
            // pass shows what the server holds (not bought, not running).
            Global.CashShopMgr.ReqProductId = 5;
            Global.CashShopMgr.CompleteBuy(true, 3600);
            EngineHost.RunFrames(2);
            Assert.True(Wait(() => Text(P + "m_MounthPayInfo[0]/m_LeftTimeLabel") == ""));
            Assert.Equal("0/1", Text(P + "m_MounthPayInfo[0]/m_BuyCntLabel"));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheGuidanceOnTheFieldOpensTheShopAtItsProduct()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            Assert.Equal("Iron Sword Pack", Text(POP + "ID_PURCHASINGGUIDANCE_WINDOW/Purchase0/Name"));
            Click(POP + "ID_PURCHASINGGUIDANCE_WINDOW/Purchase0");
            Assert.True(Shown(POP + "MsgCashShopBox"));
            Assert.Equal("Iron Sword Pack", Text(POP + "MsgCashShopBox/m_ProductLabel"));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AMonsterIsCollectedByLevelUpAndTheShownMapIsNoMove()
    {
        const string W = SYS + "WINDOW_MONSTER_COLLECT/";
        GameServer.Server S = Menu("Category/MissionButton", "Btns/Mission/MonsterCollectButton");
        try
        {
            Assert.Equal("Dawn Slime", Text(W + "m_Grid/Cell0/m_NameLabel"));
            Assert.Equal("Whisperwood", Text(W + "m_MapGrid/Cell1/m_NameLabel"));
            int Gold = Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD);
            Click(W + "m_Grid/Cell0");
            Assert.Equal("100", Text(W + "LevelUp/PriceLabel"));
            Click(W + "LevelUp/LevelUpButton");
            Assert.True(Wait(() => Text(POP + "MsgBoxPoint/m_ValueLabel") == "Gold 100"));
            Click(POP + "MsgBoxPoint/m_OkButton");
            Assert.True(Wait(() => Text(W + "m_Grid/Cell0/m_Level") == "1 / 3"));
            Assert.Equal(Gold - 100, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));

            // The hero stands in Dawn Village: no move is offered there.
            Click(W + "m_MapGrid/Cell0/m_MoveBtn");
            Assert.Null(GameObject.Find(POP + "MsgBox3Btn"));
            Click(W + "m_MapGrid/Cell1/m_MoveBtn");
            Assert.True(Shown(POP + "MsgBox3Btn"));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AMapMoveCostsWhatItsBoxShowsWalkingIsFreeAndTooLittleIsRefused()
    {
        const string W = SYS + "WINDOW_MONSTER_COLLECT/";
        const string BOX = POP + "MsgBox3Btn/";
        ushort Crystal = (ushort)EPOINT_TYPE.CRISTAL;
        GameServer.Server S = Menu("Category/MissionButton", "Btns/Mission/MonsterCollectButton");
        try
        {
            GameServer.Character Ch;
            lock (S.Lock) Ch = S.State.FindByName("Hero");
            int Had = Cristal();

            // Teleport: the price the box shows is taken and the counter follows
            Click(W + "m_MapGrid/Cell1/m_MoveBtn");
            Assert.Equal("Crystal 10", Text(BOX + "m_LeftPointLabel"));
            Click(BOX + "m_LeftButton");
            Click(POP + "MsgBoxPoint/m_OkButton");
            Assert.True(Wait(() => Global.SceneMgr.CurrentFieldID == 1001 && Cristal() == Had - 10));
            lock (S.Lock) Assert.Equal(Had - 10, Ch.Point(Crystal));

            // the server holds too little: the close button only closes, the teleport is refused
            // with the server's error, walking there is free
            lock (S.Lock) Ch.Points[Crystal] = 5;
            Click("WindowRoot/m_BaseUIRoot/EWINDOW_8/WindowBack/TopButtons/Home Button");
            Click(MENU + "Category/MissionButton");
            Click(MENU + "Btns/Mission/MonsterCollectButton");
            Click(W + "m_MapGrid/Cell0/m_MoveBtn");
            Click(BOX + "m_CloseButton");
            Click(W + "m_MapGrid/Cell0/m_MoveBtn");
            Click(BOX + "m_LeftButton");
            Click(POP + "MsgBoxPoint/m_OkButton");
            Assert.True(Wait(() => ItemWindowTests.LastNotice() == IGlobal.DataMgr.GetErrorText(GameServer.Server.ERR_NOT_ENOUGH)));
            Assert.Equal(1001, Global.SceneMgr.CurrentFieldID);
            Click(W + "m_MapGrid/Cell0/m_MoveBtn");
            Click(BOX + "m_RightButton");
            Assert.True(Wait(() => Global.SceneMgr.CurrentFieldID == 1000));
            lock (S.Lock) Assert.Equal(5, Ch.Point(Crystal));

            // a VIP (the VIP Badge, product 6 of the Sale tab, worn) moves from its plain box for nothing: 5 crystals do
            lock (S.Lock) Ch.Points[Crystal] = 505;
            Assert.True(Global.NetworkMgr.ReqBuyCashItem(6, 6));
            Assert.True(Wait(() => Global.ItemMgr.Find_Inven_DefID(61) != null));
            Assert.True(Global.ItemMgr.ItemUse(Global.ItemMgr.Find_Inven_DefID(61).m_SlotPos));
            Assert.True(Wait(() => Global.VipMgr.IsVip()));
            Click("WindowRoot/m_BaseUIRoot/EWINDOW_8/WindowBack/TopButtons/Home Button");
            Click(MENU + "Category/MissionButton");
            Click(MENU + "Btns/Mission/MonsterCollectButton");
            Click(W + "m_MapGrid/Cell1/m_MoveBtn");
            Click(POP + "MsgBox/m_YesButton");
            Assert.True(Wait(() => Global.SceneMgr.CurrentFieldID == 1001));
            lock (S.Lock) Assert.Equal(5, Ch.Point(Crystal));
        }
        finally { S.Stop(); }
    }

    /// <summary>In the field with the guidance closed, the talk window of the NPC NpcId open.</summary>
    static GameServer.Server Talk(ushort NpcId)
    {
        GameServer.Server S = ServerTests.World_();
        Click(POP + "ID_PURCHASINGGUIDANCE_WINDOW/CloseBtn");
        Assert.True(Wait(() => Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_NPC).Count() == 4));
        Assert.True(Global.NetworkMgr.ReqNpcTalk(WorldTests.Npc(NpcId).GetId()));
        Assert.True(Shown(POP + "WINDOW_NPC"));
        return S;
    }

    static long Gold() { return Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD); }

    /// <summary>A good of the store bought: its Buy, the count box's Button (none: one), OK.</summary>
    static void Buy(int Cell, string Button)
    {
        Click(SYS + "EWID_NPC_STORE/m_Grid/Cell" + Cell + "/m_BuyBtn");
        if (Button != null)
            Click(POP + "NumberBox/" + Button);
        Click(POP + "NumberBox/m_OkButton");
    }

    [Fact]
    public void ThePotionMerchantsShopSellsItsGoodsForTheirPriceWhileTheBagHoldsThemAndTheGoldLasts()
    {
        GameServer.Server S = Talk(203);
        try
        {
            // the merchant's npcfunclist row is a shop: its button opens the store with the goods
            Assert.Null(GameObject.Find(POP + "WINDOW_NPC/m_WarehouseBtn"));
            Click(POP + "WINDOW_NPC/m_ShopBtn");
            Assert.True(Shown(SYS + "EWID_NPC_STORE/m_Grid/Cell4"));
            Assert.Equal("Healing Potion", Text(SYS + "EWID_NPC_STORE/m_Grid/Cell0/m_NameLabel"));
            Assert.Equal("Gold 10", Text(SYS + "EWID_NPC_STORE/m_Grid/Cell0/m_PriceLabel"));

            // two: into the bag for twice the price
            long Had = Gold(), Potions = ServerTests.BagCount(2);
            Buy(0, "m_PlusButton");
            Assert.True(Wait(() => ServerTests.BagCount(2) == Potions + 2 && Gold() == Had - 20));
            // a stack a buy until the bag is full; then one more is refused as the bag refuses items, before it is asked for
            while (Global.ItemMgr.EmptySlotCount_Inven() > 0)
            {
                Had = Gold();
                Buy(0, "m_MaxButton");
                Assert.True(Wait(() => Gold() == Had - 990));
            }
            Buy(0, "m_MaxButton");
            Assert.Equal(IGlobal.DataMgr.GetErrorText(101), ItemWindowTests.LastNotice());
            GameServer.Character Ch;
            lock (S.Lock) { Ch = S.State.FindByName("Hero"); Assert.Equal(Gold(), Ch.Point((ushort)EPOINT_TYPE.GOLD)); }

            // one that fits, with too little gold: the server's Not enough, nothing bought
            lock (S.Lock) Ch.Points[(ushort)EPOINT_TYPE.GOLD] = 5;
            Potions = ServerTests.BagCount(2);
            Buy(0, null);
            Assert.True(Wait(() => ItemWindowTests.LastNotice() == IGlobal.DataMgr.GetErrorText(GameServer.Server.ERR_NOT_ENOUGH)));
            Assert.Equal(Potions, ServerTests.BagCount(2));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheFerrymansWarehouseKeepsABagItemAcrossACharacterSwitchAndGivesItBack()
    {
        const string TIP = POP + "WINDOW_ITEM_INFO/m_CenterPos/ItemToolTip/m_TipButtons[2]";
        GameServer.Server S = Talk(20);
        try
        {
            Click(POP + "WINDOW_NPC/m_WarehouseBtn");
            CItem Potions = Global.ItemMgr.Find_Inven_DefID(2);
            long Held = ServerTests.BagCount(2);
            Assert.True(Wait(() => Potions.LinkIcon != null && Text(SYS + "EWID_WAREHOUSE/m_CountLabel") == "0 / 20"));
            Assert.True(EngineHost.Click(Potions.LinkIcon.gameObject));
            Assert.Equal("Store", Text(TIP));
            Click(TIP);
            Assert.True(Wait(() => ServerTests.BagCount(2) == 0 && Text(SYS + "EWID_WAREHOUSE/m_CountLabel") == "1 / 20"));
            // the character select and back in: the warehouse still shows what it keeps
            Global.GameMgr.ExitSelect();
            Assert.True(ServerTests.Wait(() => GameObject.Find(SYS + "ID_SELECT_WINDOW/m_Grid/Character0") != null));
            Click(SYS + "ID_SELECT_WINDOW/m_Grid/Character0");
            Click(SYS + "ID_SELECT_WINDOW/m_StartBtn");
            Assert.True(ServerTests.Wait(() => Global.SceneMgr.IsGameScene() && Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_NPC).Count() == 4));
            Assert.True(Global.NetworkMgr.ReqNpcTalk(WorldTests.Npc(20).GetId()));
            Click(POP + "WINDOW_NPC/m_WarehouseBtn");
            Assert.True(Wait(() => Text(SYS + "EWID_WAREHOUSE/m_CountLabel") == "1 / 20"));
            Click(SYS + "EWID_WAREHOUSE/m_IconRoot/ItemIcon2D");
            Assert.Equal("Withdraw", Text(TIP));
            Click(TIP);
            Assert.True(Wait(() => ServerTests.BagCount(2) == Held && Text(SYS + "EWID_WAREHOUSE/m_CountLabel") == "0 / 20"));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AnAstraOfTheListShowsItsGiverAndSkills()
    {
        const string W = SYS + "WINDOW_ASTRA/";
        GameServer.Server S = Menu("Category/SummonButton", "Btns/Summon/AstraButton");
        try
        {
            Click(W + "m_Grid/Cell1");
            Assert.Equal("Frost Spirit", Text(W + "m_Popup/m_NameLabel"));
            Assert.Equal(string.Format(IGlobal.DataMgr.GetInterFaceText(288), "Spirit Keeper"), Text(W + "m_Popup/m_TextLabel"));
            Assert.NotNull(GameObject.Find(W + "m_Popup/m_Grid/Cell0"));
            Assert.False(GameObject.Find(W + "m_Popup/m_EquipBtn").GetComponent<UIButton>().isEnabled);
        }
        finally { S.Stop(); }
    }
}
