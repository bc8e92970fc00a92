/*
 * Exercises the item side of the client through its shared Global managers. Each test builds the
 * first game scene with World.GameScene and places a hero holding chosen items. It then drives the
 * managers and windows directly or by clicking, and checks what reaches the server through a
 * World.Peer. Requests are read off the peer in the order they were sent, and answers go back
 * through World.Answer so the client handles them like packets from the wire. Every hero is built
 * through Hero, so the cached window ids are cleared before the items are placed.
 */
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
    /// <summary>
    /// Shorthand for World.Item taking the item index, the definition id, the slot and the stack
    /// amount in that order; Info(10, 2, Inven, 40) is forty Healing Potions in the first bag slot,
    /// as the first test reads back.
    /// </summary>
    static ITEM_INFO Info(long Idx, ushort ItemId, ushort Pos, uint Amount) { return World.Item(Idx, ItemId, Pos, Amount); }

    // The hero of class 1, level 5, holding Items, in the field (World.Hero).
    static CHero Hero(params ITEM_INFO[] Items)
    {
        Global.WindowMgr.ClearWindowID();       // windows cached by an earlier test's scene
        return World.Hero(Items);
    }

    /// <summary>
    /// Bag slots are addressed as Inven plus an offset, so Inven + 3 is the fourth bag slot;
    /// FindItem also takes equipment slots such as EQUIP_SLOT_VIP, so both kinds share one slot
    /// numbering.
    /// </summary>
    const ushort Inven = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS;

    [Fact]
    public void TheItemManagerBuildsFindsCountsSwapsAndDeletesItemsBySlot()
    {
        World.GameScene();
        // Two stacks of item 2 (40 in Inven, 59 in Inven + 3) and three of item 7 in Inven + 1;
        // Inven + 2 is left empty and is the free slot the later EmptySlot_Inven check finds.
        Hero(Info(10, 2, Inven, 40), Info(11, 2, (ushort)(Inven + 3), 59), Info(12, 7, (ushort)(Inven + 1), 3));
        CItemManager Items = Global.ItemMgr;

        CItem Potion = Items.FindItem(Inven);
        Assert.Equal(10, Potion.m_IDX);
        Assert.Equal(40u, Potion.GetItemCount());
        Assert.Equal("Healing Potion", IGlobal.DataMgr.GetNameText(Potion.ItemDef.Value.NameId));
        // GetItemCount_Inven adds up every bag stack of one item id: 40 + 59 = 99.
        Assert.Equal(99u, Items.GetItemCount_Inven(2));
        // With two stacks of item 2, Find_Inven_DefID returns the same CItem object as the first
        // slot's stack of 40.
        Assert.Same(Potion, Items.Find_Inven_DefID(2));

        // An unknown item id or a slot past the end builds nothing.
        Assert.Null(Items.CreatItem(Info(13, 999, (ushort)(Inven + 2), 1)));
        Assert.Null(Items.CreatItem(Info(13, 2, (ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT, 1)));
        // Neither refused CreatItem placed anything: the empty third slot still holds nothing, and
        // a slot far out of range gives null instead of throwing.
        Assert.Null(Items.FindItem(Inven + 2));
        Assert.Null(Items.FindItem(ushort.MaxValue));

        // A stack that holds the whole amount is chosen before an empty slot.
        ushort Slot;
        // 59 more potions fit into the stack of 40 (40 + 59 = 99), so Inven comes back; 60 fits
        // neither 40 + 60 nor 59 + 60, so the next call falls back to the first empty slot.
        Assert.True(Items.EmptySlot_Inven(2, 59, out Slot));
        Assert.Equal(Inven, Slot);
        Assert.True(Items.EmptySlot_Inven(2, 60, out Slot));
        Assert.Equal(Inven + 2, Slot);

        // Swapping moves both and keeps each item's slot in step; with an empty slot it is a move.
        Items.SwapItem(Inven, (ushort)(Inven + 1));
        Assert.Same(Potion, Items.FindItem(Inven + 1));
        Assert.Equal(Inven + 1, Potion.m_SlotPos);
        Assert.Equal(Inven, Items.FindItem(Inven).m_SlotPos);
        // Inven + 5 is empty, so the source slot ends empty instead of receiving an item.
        Items.SwapItem((ushort)(Inven + 1), (ushort)(Inven + 5));
        Assert.Null(Items.FindItem(Inven + 1));
        Assert.Same(Potion, Items.FindItem(Inven + 5));

        // Deleting needs the item's own index in that slot.
        Items.DeletItem(99, (ushort)(Inven + 5));
        Assert.Same(Potion, Items.FindItem(Inven + 5));
        Items.DeletItem(10, (ushort)(Inven + 5));
        Assert.Null(Items.FindItem(Inven + 5));
        // Only the stack of 59 in Inven + 3 remains, so the bag count of item 2 drops from 99 to
        // 59.
        Assert.Equal(59u, Items.GetItemCount_Inven(2));
    }

    [Fact]
    public void UsingAnItemRefusesWhatItsLimitForbidsAndOtherwiseSendsTheRequest()
    {
        World.GameScene();
        // Items 3, 4, 5 and 6 each hit one refusal case below; the last entry, two of item 7, is
        // the only one used successfully.
        Hero(Info(1, 3, Inven, 1), Info(2, 4, (ushort)(Inven + 1), 1), Info(3, 5, (ushort)(Inven + 2), 1),
             Info(4, 6, (ushort)(Inven + 3), 1), Info(5, 7, (ushort)(Inven + 4), 2));
        CItemManager Items = Global.ItemMgr;
        // InvenMaxSize acts as a slot bound, not a count: with items in Inven to Inven + 4 and the
        // bound at Inven + 6, only Inven + 5 is free.
        Items.InvenMaxSize = (ushort)(Inven + 6);      // one free slot left
        // Starts the cool time that makes the use of the third item, in Inven + 2, fail below.
        Items.SetItemCoolTimeGroup(5, 1, 30f);

        // The peer is opened before any use so that every request the client sends is captured; a
        // refused use must send nothing.
        using (World.Peer Srv = new World.Peer())
        {
            Assert.False(Items.ItemUse(Inven));                     // another class's item
            Assert.False(Items.ItemUse((ushort)(Inven + 1)));       // level 10 and up
            Assert.False(Items.ItemUse((ushort)(Inven + 2)));       // its group is cooling
            Assert.False(Items.ItemUse((ushort)(Inven + 3)));       // a box of two rewards, one free slot
            // The four refusals left the ITEM net lock off, which shows none of them got as far as
            // sending a request.
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));

            // Using a stack of two asks for one at a time: the request carries Amount 1 and the
            // item's slot, and both the ITEM net lock and the item's own lock are set until the
            // answer arrives.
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

    [Fact]
    public void TheVipBadgeWornMakesTheHeroAVipWhosePotionNoticeOpensThePotionShop()
    {
        World.GameScene();
        // Item 61 in the bag: using it sends an equip request for the VIP slot instead of a use
        // request.
        Hero(Info(1, 61, Inven, 1));
        const ushort Vip = (ushort)EITEM_EQUIP.EQUIP_SLOT_VIP;
        using (World.Peer Srv = new World.Peer())
        {
            Assert.True(Global.ItemMgr.ItemUse(Inven));
            // SrcPos carries the equipment slot and DestPos the bag slot the badge leaves.
            REQ_EQUIPITEM Req = Srv.Read<REQ_EQUIPITEM>(EPAKCETCMD.REQ_EQUIP_ITEM);
            Assert.Equal(Vip, Req.SrcPos);
            Assert.Equal(Inven, Req.DestPos);
            // The badge reaches the VIP slot through this answer; IsVip is checked only after the
            // answer has been handled.
            World.Answer(new ANS_EQUIPITEM() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_EQUIP_ITEM), SrcPos = Vip, DestPos = Inven });
            Assert.True(Global.VipMgr.IsVip());

            // The bottom window's potion alarm button asks the NPC shop for its item list, and the
            // test reads the shop id that was sent.
            Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM).OnPotionAlarmMoveClick();
            Assert.Equal((ushort)203, Srv.Read<REQ_NPCSHOPITEMLIST>(EPAKCETCMD.REQ_NPC_SHOP_ITEMLIST).ShopId);
        }
        // the character select (system menu): the next character is no VIP and holds nothing of this one
        Global.GameMgr.ExitSelect();
        Assert.False(Global.VipMgr.IsVip());
        Assert.Null(Global.ItemMgr.FindItem(Vip));
    }

    [Fact]
    public void TheTooltipShowsNameGradeAndTheButtonsOfTheItemsType()
    {
        World.GameScene();
        // An Iron Sword (item 1) and a Supply Box (item 6) in the first two bag slots.
        Hero(Info(1, 1, Inven, 1), Info(2, 6, (ushort)(Inven + 1), 1));
        CItemManager Items = Global.ItemMgr;

        // ShowToolTip fills the item info window, whose CToolTip is used again for the box below,
        // so Tip is read twice from the same object.
        Items.ShowToolTip(Items.FindItem(Inven), EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC);
        CItemInfoWindow Window = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
        Assert.NotNull(Window);
        CItemToolTip Tip = Window.CToolTip;
        Assert.Equal("Iron Sword", Tip.m_ItemName.text);
        Assert.Equal("Rare", Tip.m_ItemGrade.text);
        // A weapon: level up, enhance, equip and drop; no decompose without its attribute.
        Assert.Equal(new[] { "Level Up", null, "Enhance", "Equip/Unequip" }, Shown(Tip));
        Assert.True(Tip.m_Delete.gameObject.activeSelf);

        // A box has no grade line, and use and drop buttons.
        Items.ShowToolTip(Items.FindItem(Inven + 1), EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC);
        Assert.Equal("Supply Box", Tip.m_ItemName.text);
        // The grade label is emptied rather than hidden, so no "Rare" is left over from the sword.
        Assert.Equal(string.Empty, Tip.m_ItemGrade.text);
        Assert.Equal(new string[] { null, null, null, "Use" }, Shown(Tip));
        Assert.True(Tip.m_Delete.gameObject.activeSelf);

        // An item waiting on a request gets no buttons.
        Items.SetLockItem(Inven, true);
        Items.ShowToolTip(Items.FindItem(Inven), EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC);
        Assert.Equal("Iron Sword", Tip.m_ItemName.text);
        // The name is still filled in for a locked item; only the button bar and the delete button
        // are hidden.
        Assert.False(Tip.m_Buttons.activeSelf);
        Assert.False(Tip.m_Delete.gameObject.activeSelf);
    }

    /// <summary>
    /// Reads the tooltip's buttons by position, giving null for each button that is not shown and
    /// for all of them when the bar itself is off, so one array compares both which buttons show
    /// and their labels.
    /// </summary>
    static string[] Shown(CItemToolTip Tip)
    {
        string[] Texts = new string[Tip.m_TipButtons.Length];
        for (int i = 0; i < Texts.Length; ++i)
            if (Tip.m_Buttons.activeSelf && Tip.m_TipButtons[i].gameObject.activeSelf)
                Texts[i] = Tip.m_TipButtons[i].m_Label.text;
        return Texts;
    }

    static CHeroMenuWindow HeroMenu()
    {
        // Opens the hero menu through the window manager and runs two frames, so the work the menu
        // does over frames is done before the caller looks up buttons or labels.
        CHeroMenuWindow Menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        Assert.NotNull(Menu);
        EngineHost.RunFrames(2);
        return Menu;
    }

    static void Press(CWindow Window, string Path)
    {
        // Finds the button under the window by its transform path and fails the test if it is
        // missing or the click is not taken; the two frames after the click let its handlers open
        // the next window.
        Transform Button = Window.transform.Find(Path);
        Assert.NotNull(Button);
        Assert.True(EngineHost.Click(Button.gameObject));
        EngineHost.RunFrames(2);
    }

    [Fact]
    public void TheHeroMenuOpensASubWindowByItsButtonAndShowsTheCurrencies()
    {
        World.GameScene();
        CHero Me = Hero();
        Me.Money.SetCurrency(EPOINT_TYPE.GOLD, 1500);
        Me.Money.SetCurrency(EPOINT_TYPE.CRISTAL, 30);
        CHeroMenuWindow Menu = HeroMenu();
        // Gold is shown with grouped thousands, 1500 as "1,500"; the label may take several frames
        // to update, so RunUntil polls it with a limit of 300.
        Assert.True(EngineHost.RunUntil(() => Menu.m_Gold.GetComponent<UILabel>().text == "1,500", 300));
        // Crystal is read once gold has shown, and by then it has been updated too.
        Assert.Equal("30", Menu.m_Cristal.GetComponent<UILabel>().text);

        // A balance that changes while the menu is open is shown as it comes.
        Me.Money.SetCurrency(EPOINT_TYPE.GOLD, 2500);
        Assert.True(EngineHost.RunUntil(() => Menu.m_Gold.GetComponent<UILabel>().text == "2,500", 300));

        // The Make button opens the crafting window, checked through the window manager.
        Press(Menu, "WindowBack/MainMenuBtns/Btns/MakeButton");
        Assert.True(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.MAKING));
    }

    [Fact]
    public void CraftingRefusesMissingMaterialsAndOtherwiseAsksForTheChosenCount()
    {
        World.GameScene();
        // Two of item 2 and 1000 gold; the first recipe needs three potions, so the first Make has
        // to fail.
        CHero Me = Hero(Info(1, 2, Inven, 2));
        Me.Money.SetCurrency(EPOINT_TYPE.GOLD, 1000);
        Press(HeroMenu(), "WindowBack/MainMenuBtns/Btns/MakeButton");
        CMakingWindow Making = Global.WindowMgr.GetActiveWindow<CMakingWindow>(EWINDOW_ID.MAKING);
        Assert.NotNull(Making);
        // The first recipe row: a sword for three potions.
        UIReuseScrollViewCell Row = Making.m_MakeListGrid.CellListData[0];
        // The row's cell data is kept so the recipe can be chosen again later through OnCellClick,
        // without clicking the scroll view.
        CMakeSlotData Recipe = (CMakeSlotData)Row.m_CellData;
        Assert.Equal("Iron Sword", Row.GetComponent<CMakeSlotCell>().m_NameLabel.text);

        using (World.Peer Srv = new World.Peer())
        {
            // Two potions held, three needed.
            Assert.True(EngineHost.Click(Row.gameObject));
            Assert.True(Recipe.m_bSelect);
            // With too few materials OnBtnMake sends nothing; the 120 frames give any delayed
            // request time to appear before the lock is checked.
            Making.OnBtnMake();
            EngineHost.RunFrames(120);
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));

            // Seven held: two crafts at most, and the count goes no higher.
            Global.ItemMgr.CreatItem(Info(2, 2, (ushort)(Inven + 1), 5));
            // A filter picked after the recipe empties the choice with the list: Make asks for nothing.
            Making.OnCellClick(Recipe);
            Making.OnFilterBtnClick();
            Assert.True(EngineHost.Click(Making.m_FilterTypeGrid.CellListData[0].gameObject));
            Assert.True(EngineHost.Click(Making.m_FilterSubTypeGrid.CellListData[0].gameObject));
            Making.OnBtnMake();
            EngineHost.RunFrames(120);
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));

            // Choosing the recipe again after the filter restores a selection; two presses of
            // count-up end at 2, the most that seven potions allow.
            Making.OnCellClick(Recipe);
            Making.OnBtnMakeCountUp();
            Making.OnBtnMakeCountUp();
            Assert.Equal("2", Making.m_CountInput.value);
            Making.OnBtnMake();
            // The request may come some frames after the click, so the test waits for the ITEM net
            // lock before reading recipe id 1 and count 2.
            Assert.True(EngineHost.RunUntil(() => Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM), 300));
            REQ_MAKINGITEM Req = Srv.Read<REQ_MAKINGITEM>(EPAKCETCMD.REQ_MAKING_ITEM);
            Assert.Equal(1, Req.MakingId);
            Assert.Equal(2, Req.Count);
        }
    }

    /// <summary>
    /// Builds one listing for the market answer, always priced in crystal; Idx becomes the m_IDX of
    /// the item the buy cell shows.
    /// </summary>
    static MARKETITEM_INFO Listing(ulong Idx, ushort ItemId, uint Amount, int Price)
    {
        MARKETITEM_INFO I = new MARKETITEM_INFO();
        I.Idx = Idx;
        I.ItemId = ItemId;
        I.Amount = Amount;
        I.PriceId = (byte)EPOINT_TYPE.CRISTAL;
        I.Price = Price;
        return I;
    }

    [Fact]
    public void TheMarketListsTheSearchResultAndRefusesASaleUnderTheMinimumPrice()
    {
        World.GameScene();
        Hero(Info(1, 1, Inven, 1), Info(2, 2, (ushort)(Inven + 1), 5));
        using (World.Peer Srv = new World.Peer())
        {
            // Opening the market sends its own REQ_ITEMMARKET first; it is read and discarded so
            // that the next Read finds the search request.
            CItemMarketWindow Market = Global.WindowMgr.GetDynamicWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
            Assert.NotNull(Market);
            Srv.Read<REQ_ITEMMARKET>(EPAKCETCMD.REQ_ITEMMARKET);

            // Searches the market for item 1, the Iron Sword, and the request is checked to carry
            // that id.
            Global.ItemMarketMgr.ReqItemListInMarket(IGlobal.DataMgr.GetItemDef(1), 0, 0, 0, true);
            Assert.Equal(1, Srv.Read<REQ_ITEMLISTINMARKET>(EPAKCETCMD.REQ_ITEMLIST_INMARKET).ItemId);
            ANS_ITEMLISTINMARKET Ans = new ANS_ITEMLISTINMARKET();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ITEMLIST_INMARKET);
            Ans.MarketItemNum = 2;
            // MarketItemNum tells the handler how many listings follow the header; the two
            // listings fill the buy grid in the order given, 300 then 450.
            World.Answer(Ans, Listing(70, 1, 1, 300), Listing(71, 1, 1, 450));
            Assert.Equal(2, Market.m_BuyGrid.DataList.Count);
            CItemMarketBuyCellData First = (CItemMarketBuyCellData)Market.m_BuyGrid.DataList[0];
            Assert.Equal(70, First.m_Item.m_IDX);
            Assert.Equal("Iron Sword", IGlobal.DataMgr.GetNameText(First.m_Item.ItemDef.Value.NameId));
            Assert.Equal(450, ((CItemMarketBuyCellData)Market.m_BuyGrid.DataList[1]).m_Info.Price);

            // Under the minimum, over the maximum, or an item the market does not take: refused.
            CItem Sword = Global.ItemMgr.FindItem(Inven);
            // 99 and 1001 fall outside the price range the sword's sale accepts; the potion is
            // refused whatever its price.
            Global.ItemMarketMgr.ReqSellItemInMarket(Sword, 99);
            Global.ItemMarketMgr.ReqSellItemInMarket(Sword, 1001);
            Global.ItemMarketMgr.ReqSellItemInMarket(Global.ItemMgr.FindItem(Inven + 1), 200);
            // None of the refusals sent anything: the ITEM net lock is off and the sword was not
            // locked.
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));
            Assert.False(Sword.IsLock());

            // 100 is accepted, so the sale request carries the sword's slot and that price, and
            // the sword stays locked until the answer.
            Global.ItemMarketMgr.ReqSellItemInMarket(Sword, 100);
            REQ_SELLITEMINMARKET Sell = Srv.Read<REQ_SELLITEMINMARKET>(EPAKCETCMD.REQ_SELLITEM_INMARKET);
            Assert.Equal(Inven, Sell.Pos);
            Assert.Equal(100, Sell.Price);
            Assert.True(Sword.IsLock());
        }
    }

    [Fact]
    public void TheCashShopBuildsItsTabsFromTheShopTable()
    {
        World.GameScene();
        Hero();
        using (World.Peer Srv = new World.Peer())
        {
            CShopWindow Shop = Global.WindowMgr.GetDynamicWindow<CShopWindow>(EWINDOW_ID.SHOP);
            Assert.NotNull(Shop);
            // Opening the shop first asks for the event list with category ushort.MaxValue; an
            // empty answer is sent back so the tabs get built.
            Assert.Equal(ushort.MaxValue, Srv.Read<REQ_CASHITEMEVENTLIST>(EPAKCETCMD.REQ_CASHITEMEVENTLIST).Category);
            ANS_CASHITEMEVENTLIST Ans = new ANS_CASHITEMEVENTLIST();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_CASHITEMEVENTLIST);
            World.Answer(Ans);

            // One tab per row; the hidden tab (attribute 1) needs level 15 and its event.
            Assert.True(Shop.m_ShopBtns[0].gameObject.activeSelf);
            Assert.Equal("Sale", Shop.m_ShopBtns[0].m_Label.text);
            Assert.True(Shop.m_ShopBtns[1].gameObject.activeSelf);
            Assert.Equal("Bundles", Shop.m_ShopBtns[1].m_Label.text);
            Assert.True(Shop.m_ShopBtns[2].gameObject.activeSelf);
            Assert.Equal("Gifts", Shop.m_ShopBtns[3].m_Label.text);
            // The hero here is level 5 and the answer lists no events, so the hidden tab at index
            // 4 stays off.
            Assert.False(Shop.m_ShopBtns[4].gameObject.activeSelf);

            // A tab asks for the products of its shop type and category.
            Assert.True(EngineHost.Click(Shop.m_ShopBtns[1].gameObject));
            REQ_CASHITEMLIST Req = Srv.Read<REQ_CASHITEMLIST>(EPAKCETCMD.REQ_CASHITEMLIST);
            Assert.Equal((ushort)ECASHSHOP_TYPE.ECST_ALL_OCCASION_BUNDLE, Req.ShopType);
            Assert.Equal((ushort)ECASHSHOP_CATEGORY_TYPE.ECSCT_ALL_OCCASION_BUNDLE, Req.Category);
        }
    }
}
