/*
 * Drives the game's item screens end to end through simulated clicks in a freshly built game
 * scene. Each test gives the hero chosen items through World, opens windows by clicking their
 * scene paths, and checks the labels shown. Where a click should reach the server, the test reads
 * the request from a World.Peer opened in a using block. It then feeds a hand-built answer through
 * World.Answer and checks the items, gold and locks that result. The helpers chain together:
 * HeroWithBag resets window ids and the scene before making the hero, Click asserts each path was
 * clickable and lets two frames pass, and PutIn, PutMaterialIn and Crafted place items into a
 * workshop section and complete a craft.
 */
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// The tooltip's tabs, the workshop (enhance, decompose, extract, alchemy) and the low-HP filter,
// as the first scene joins them.
public class ItemWindowTests
{
    /// <summary>
    /// Bag position for the first bag item; a second bag item goes at Inven + 1 and a third at
    /// Inven + 2, and requests are checked against these positions.
    /// </summary>
    const ushort Inven = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS;
    /// <summary>
    /// Right-weapon equip slot; the tests reach the item placed here by clicking EquipmentWindow's
    /// m_SlotPos[4].
    /// </summary>
    const ushort Worn = (ushort)EITEM_EQUIP.EQUIP_SLOT_RWEAPON;
    /// <summary>
    /// Path prefix of the item tooltip inside the item-info popup; tab and button names are
    /// appended, as in Tip + "m_TipButtons[0]".
    /// </summary>
    const string Tip = "PopUpRoot/m_PopUpUI/WINDOW_ITEM_INFO/m_CenterPos/ItemToolTip/";

    // The hero holding Items, with the hero menu open on the bag (inventory and equipment).
    static CHeroMenuWindow HeroWithBag(params ITEM_INFO[] Items)
    {
        // The window manager is global and shared by every test, so ids left by an earlier test
        // are cleared before the scene and hero are rebuilt.
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        World.Hero(Items);
        CHeroMenuWindow Menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        // The menu gets two frames before BagButton is looked up by path, so the button is in the
        // hierarchy when searched.
        EngineHost.RunFrames(2);
        Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/WindowBack/MainMenuBtns/Btns/BagButton");
        return Menu;
    }

    /// <summary>
    /// Fails with the path as message when EngineHost.Click returns false, then runs two frames so
    /// the handlers and any windows they open are in place before the next lookup or assertion.
    /// </summary>
    static void Click(string Path)
    {
        Assert.True(EngineHost.Click(Path), Path);
        EngineHost.RunFrames(2);
    }

    [Fact]
    public void TheTooltipOpensWithoutAFaultAndItsTabsShowStatsAndDescription()
    {
        // Item id 1 in the worn slot with count 1; the equipment window's name label reads "Hero".
        HeroWithBag(World.Item(1, 1, Worn, 1));
        Assert.Equal("Hero", Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow).m_NameLabel.text);
        CItemToolTip Center = null;
        // World.Exceptions runs the action and returns what it caught; an empty result means
        // opening the tooltip threw nothing.
        Assert.Empty(World.Exceptions(() =>
        {
            Click("WindowRoot/m_SystemUIRoot/EquipmentWindow/m_SlotPos[4]/ItemIcon2D");
            Center = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO).CToolTip;
        }));
        // the All tab it opens on lists the stats of the item, never polished
        Assert.Equal("Stats", Center.m_AbilityTitle.text);
        Assert.StartsWith("Physical attack +12", Center.m_AbilityLabel.text);
        // Tab1 retitles the section "Base stats" while the same stat line stays.
        Click(Tip + "m_Tap/Tab1");
        Assert.Equal("Base stats", Center.m_AbilityTitle.text);
        Assert.StartsWith("Physical attack +12", Center.m_AbilityLabel.text);
        // Tab4 shows the description; m_TabBtn[1] being off shows the earlier tab was released
        // rather than left checked.
        Click(Tip + "m_Tap/Tab4");
        Assert.False(Center.m_TabBtn[1].value);
        // The expected text ends with NGUI's "[-]" colour-close tag, so the description is
        // compared as formatted text.
        Assert.Equal("A plain sword, Hero.[-]", Center.m_AbilityLabel.text);
    }

    [Fact]
    public void ALimitedItemsCountdownEndsWhenTheTooltipShowsAnItemDefinitionInstead()
    {
        // Item id 950 with a LifeTime of 3600 makes the tooltip show a remaining-time label that
        // starts with interface text 118.
        ITEM_INFO Rod = World.Item(1, 950, Inven, 1);
        Rod.LifeTime = 3600;
        HeroWithBag(Rod);
        Click("WindowRoot/m_SystemUIRoot/EWID_INVENTORY/m_IconRoot/ItemIcon2D");
        CItemToolTip Center = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO).CToolTip;
        Assert.StartsWith(IGlobal.DataMgr.GetInterFaceText(118), Center.m_LifeTimeLabel.text);
        Assert.Empty(World.Exceptions(() =>
        {
            // The same tooltip is reused for item definition 1; the 60 frames give the countdown
            // time to tick while nothing throws.
            Global.ItemMgr.ShowToolTipDef(IGlobal.DataMgr.GetItemDef(1));
            EngineHost.RunFrames(60);
        }));
        Assert.Equal("Iron Sword", Center.m_ItemName.text);
        // The lifetime label is blank after the switch, so the countdown no longer writes into the
        // tooltip.
        Assert.Equal("", Center.m_LifeTimeLabel.text);
    }

    [Fact]
    public void DecomposeRefusesTheWornItemAndListsAndAsksForWhatABagItemGives()
    {
        // The same sword id sits in both the worn slot and the bag, so the two paths differ only
        // by where the item is.
        CHeroMenuWindow Menu = HeroWithBag(World.Item(1, 1, Worn, 1), World.Item(2, 1, Inven, 1));
        using (World.Peer Srv = new World.Peer())
        {
            // The worn sword: Level Up opens the workshop menu, whose Decompose refuses it.
            Click("WindowRoot/m_SystemUIRoot/EquipmentWindow/m_SlotPos[4]/ItemIcon2D");
            // On the worn item, m_TipButtons[0] is Level Up, which opens the workshop menu.
            Click(Tip + "m_TipButtons[0]");
            Click("PopUpRoot/m_PopUpUI/EWID_ITEM_WORKSHOP_MENU/DecomposeButton");
            Assert.Equal("Take the item off first.", GameObject.Find("PopUpRoot/m_PopUpUI/MsgBox/m_TextLabel").GetComponent<UILabel>().text);
            // After the refusal the workshop window stays closed, and the message box is dismissed
            // before the menu is closed.
            Assert.False(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP));
            Click("PopUpRoot/m_PopUpUI/MsgBox/m_OkButton");
            Click("PopUpRoot/m_PopUpUI/EWID_ITEM_WORKSHOP_MENU/CloseButton");

            // The bag sword: its tooltip's Decompose shows the section with what the sword gives.
            Click("WindowRoot/m_SystemUIRoot/EWID_INVENTORY/m_IconRoot/ItemIcon2D");
            // On a bag item, m_TipButtons[1] goes straight to Decompose, and the hero menu's title
            // follows.
            Click(Tip + "m_TipButtons[1]");
            Assert.Equal("Decompose", Menu.m_TitleLabel.text);
            CItemWorkshopWindow Shop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
            // Each row of the result grid is a CDecomposeResultCell: row 0 gives Gold 30 to 60,
            // and row 1 a count of 1 to 2.
            UIReuseScrollViewCell[] Rows = Shop.Decompose.m_ResultGrid.CellListData;
            Assert.Equal("Gold", Rows[0].GetComponent<CDecomposeResultCell>().m_ItemNameLabel.text);
            Assert.Equal("x 30 ~ 60", Rows[0].GetComponent<CDecomposeResultCell>().m_ItemCountLabel.text);
            Assert.Equal("x 1 ~ 2", Rows[1].GetComponent<CDecomposeResultCell>().m_ItemCountLabel.text);

            // The work button sends REQ_DECOMPOSEITEM for the bag position.
            Click("WindowRoot/m_SystemUIRoot/WINDOW_ITEM_WORK_SHOP/m_WorkButton");
            Assert.Equal(Inven, Srv.Read<REQ_DECOMPOSEITEM>(EPAKCETCMD.REQ_DECOMPOSE_ITEM).Pos);
            // The item is locked once the request is sent; no answer is fed here, so it stays
            // locked.
            Assert.True(Global.ItemMgr.FindItem(Inven).IsLock());
        }
    }

    [Fact]
    public void TheWornItemsExtractAsksForItAndAnEmptyExtractAsksNothing()
    {
        // Item id 10 in the worn slot; for it m_TipButtons[1] reads Extract instead of Decompose.
        CHeroMenuWindow Menu = HeroWithBag(World.Item(1, 10, Worn, 1));
        using (World.Peer Srv = new World.Peer())
        {
            Click("WindowRoot/m_SystemUIRoot/EquipmentWindow/m_SlotPos[4]/ItemIcon2D");
            Assert.Equal("Extract", GameObject.Find(Tip + "m_TipButtons[1]").GetComponent<CButtonControl>().m_Label.text);
            Click(Tip + "m_TipButtons[1]");
            Assert.Equal("Extract", Menu.m_TitleLabel.text);
            Click("WindowRoot/m_SystemUIRoot/WINDOW_ITEM_WORK_SHOP/Extract/ExtractButton");
            Assert.Equal(Worn, Srv.Read<REQ_EXTRACTINGITEM>(EPAKCETCMD.REQ_EXTRACTING_ITEM).Pos);

            // ItemNum and PointNum give how many item and point records follow, and World.Answer
            // passes them in order. Here the item record has count 0, which removes the worn item,
            // and the gold record carries a balance of 30.
            ANS_EXTRACTINGITEM Ans = new ANS_EXTRACTINGITEM();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_EXTRACTING_ITEM);
            Ans.ItemNum = 1;
            Ans.PointNum = 1;
            POINT_INFO Gold = new POINT_INFO();
            Gold.Type = (ushort)EPOINT_TYPE.GOLD;
            Gold.Balance = 30;
            World.Answer(Ans, World.Item(1, 10, Worn, 0), Gold);
            Assert.Null(Global.ItemMgr.FindItem(Worn));
            // The hero's gold reads back as the Balance sent, 30.
            Assert.Equal(30, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));

            // Nothing placed: the work button asks nothing.
            Click("WindowRoot/m_SystemUIRoot/WINDOW_ITEM_WORK_SHOP/m_WorkButton");
            Assert.True(Srv.Quiet());
        }
    }

    [Fact]
    public void TheWornSwordsEnhanceAsksForItAndTheAnswerRaisesItAndTakesTheGold()
    {
        HeroWithBag(World.Item(1, 1, Worn, 1));
        using (World.Peer Srv = new World.Peer())
        {
            Click("WindowRoot/m_SystemUIRoot/EquipmentWindow/m_SlotPos[4]/ItemIcon2D");
            Click(Tip + "m_TipButtons[0]");
            // EnhancedButton in the workshop menu puts the worn sword in the enhance section.
            Click("PopUpRoot/m_PopUpUI/EWID_ITEM_WORKSHOP_MENU/EnhancedButton");
            Click("WindowRoot/m_SystemUIRoot/WINDOW_ITEM_WORK_SHOP/m_WorkButton");
            Assert.Equal(Worn, Srv.Read<REQ_ENHANCEITEM>(EPAKCETCMD.REQ_ENHANCE_ITEM).Pos);

            // A successful answer returns the sword with Enhanced 1 and one gold record of 900;
            // the item reads back enhanced, the gold is 900 and the ITEM net lock is released.
            ANS_ENHANCEITEM Ans = new ANS_ENHANCEITEM();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ENHANCE_ITEM);
            Ans.bSuccess = 1;
            Ans.ItemInfo = World.Item(1, 1, Worn, 1);
            Ans.ItemInfo.Enhanced = 1;
            Ans.PointNum = 1;
            POINT_INFO Gold = new POINT_INFO();
            Gold.Type = (ushort)EPOINT_TYPE.GOLD;
            Gold.Balance = 900;
            World.Answer(Ans, Gold);
            Assert.Equal(1, Global.ItemMgr.FindItem(Worn).GetEnhanced());
            Assert.Equal(900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));
            // its sound, by its file id
            Assert.True(EngineHost.RunUntil(() => IGlobal.SoundAction.m_SESource != null && IGlobal.SoundAction.m_SESource.lastPlayedClip != null
                && IGlobal.SoundAction.m_SESource.lastPlayedClip.name == "sfx_item_success", 100));
        }
    }

    /// <summary>
    /// Work button of the workshop window, shared by the section tests below.
    /// </summary>
    const string Work = "WindowRoot/m_SystemUIRoot/WINDOW_ITEM_WORK_SHOP/m_WorkButton";

    // The first bag item's Level Up, then the workshop menu's section Button: the item is put in there.
    static void PutIn(string Button)
    {
        Click("WindowRoot/m_SystemUIRoot/EWID_INVENTORY/m_IconRoot/ItemIcon2D");
        Click(Tip + "m_TipButtons[0]");
        Click("PopUpRoot/m_PopUpUI/EWID_ITEM_WORKSHOP_MENU/" + Button);
    }

    /// <summary>
    /// Gold point record; Balance is the hero's gold afterwards, which the tests read back
    /// unchanged.
    /// </summary>
    static POINT_INFO Gold(long Balance)
    {
        POINT_INFO Gold = new POINT_INFO();
        Gold.Type = (ushort)EPOINT_TYPE.GOLD;
        Gold.Balance = Balance;
        return Gold;
    }

    /// <summary>
    /// Newest popup notice text, or null when none is shown. The last UILabel under
    /// m_PopUpNoticePos in hierarchy order is taken as the latest notice.
    /// </summary>
    internal static string LastNotice()
    {
        UILabel[] Shown = Global.WindowMgr.GetActiveWindow<CPopUpNoticeWindow>(EWINDOW_ID.POPUP_NOTICE).m_PopUpNoticePos.GetComponentsInChildren<UILabel>();
        return Shown.Length == 0 ? null : Shown[Shown.Length - 1].text;
    }

    [Fact]
    public void TheBucklersReforgeAsksForItAndTheAnswerRaisesItsLevelAndTakesTheStoneAndGold()
    {
        // Item id 20, the Buckler, in the bag, and two of item id 21 at the next slot as the
        // reforge stone.
        HeroWithBag(World.Item(1, 20, Inven, 1), World.Item(2, 21, (ushort)(Inven + 1), 2));
        using (World.Peer Srv = new World.Peer())
        {
            PutIn("ReforgeButton");
            Click(Work);
            Assert.Equal(Inven, Srv.Read<REQ_REFORGEITEM>(EPAKCETCMD.REQ_REFORGE_ITEM).Pos);
            // The Buckler is locked as soon as the request is sent, until the answer comes.
            Assert.True(Global.ItemMgr.FindItem(Inven).IsLock());

            // The answer's Lev 1 and Exp 20 read back through GetReforgeLev and GetReforgeExp. The
            // stone record with count 1 takes the stack from 2 to 1, and the Buckler and the ITEM
            // net lock are both released.
            ANS_REFORGEITEM Ans = new ANS_REFORGEITEM();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_REFORGE_ITEM);
            Ans.ItemInfo = World.Item(1, 20, Inven, 1);
            Ans.ItemInfo.Lev = 1;
            Ans.ItemInfo.Exp = 20;
            Ans.ItemNum = 1;
            Ans.PointNum = 1;
            World.Answer(Ans, World.Item(2, 21, (ushort)(Inven + 1), 1), Gold(9900));
            CItem Buckler = Global.ItemMgr.FindItem(Inven);
            Assert.Equal(1, Buckler.GetReforgeLev());
            Assert.Equal(20u, Buckler.GetReforgeExp());
            Assert.Equal(1u, Global.ItemMgr.FindItem((ushort)(Inven + 1)).GetItemCount());
            Assert.Equal(9900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.False(Buckler.IsLock());
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));
        }
    }

    // The section's list of bag materials: the n-th listed item's tooltip, then its Button.
    static void PutMaterialIn(string Section, int n, int Button)
    {
        Click("WindowRoot/m_SystemUIRoot/WINDOW_ITEM_WORK_SHOP/" + Section + "/m_ListRoot/ItemIcon2D#" + n);
        Click(Tip + "m_TipButtons[" + Button + "]");
    }

    // Work asks to craft the first bag item (ItemId) with the material put in from the second slot; the answer sets
    // the Material into its first socket, Left of it stays, Balance gold is left.
    static void Crafted(World.Peer Srv, ushort ItemId, ushort Material, uint Left, long Balance)
    {
        Click(Work);
        REQ_CRAFTITEM Req = Srv.Read<REQ_CRAFTITEM>(EPAKCETCMD.REQ_CRAFT_ITEM);
        Assert.Equal(Inven, Req.Pos);
        Assert.Equal((ushort)(Inven + 1), Req.MaterialPos);

        ANS_CRAFTITEM Ans = new ANS_CRAFTITEM();
        Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_CRAFT_ITEM);
        Ans.ItemNum = 2;
        Ans.PointNum = 1;
        ITEM_INFO Item = World.Item(1, ItemId, Inven, 1);
        // Option0 carries the material id, which the client reads as the first socket's content.
        Item.Option0 = Material;
        World.Answer(Ans, Item, World.Item(2, Material, (ushort)(Inven + 1), Left), Gold(Balance));
    }

    [Fact]
    public void TheBucklersCraftAsksForItAndTheAnswerSetsTheGemIntoItsSocket()
    {
        HeroWithBag(World.Item(1, 20, Inven, 1), World.Item(2, 22, (ushort)(Inven + 1), 1));
        using (World.Peer Srv = new World.Peer())
        {
            PutIn("CraftButton");
            // the gem, the one material the Buckler's sockets take, is listed; its tooltip attaches it
            PutMaterialIn("Craft", 1, 2);
            // The gem stack held 1, so Left is 0 and the gem slot empties.
            Crafted(Srv, 20, 22, 0, 9800);
            CItem Buckler = Global.ItemMgr.FindItem(Inven);
            Assert.Equal(1, Buckler.GetOptionCount());
            // Socket 0 gives physical attack 4 from the gem.
            Assert.Equal(4f, Buckler.GetCraftAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT, 0));
            Assert.Null(Global.ItemMgr.FindItem((ushort)(Inven + 1)));
            Assert.Equal(9800, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));
        }
    }

    [Fact]
    public void TheBucklersPolishingAsksForItAndTheAnswerGivesItsAbilityThatItsTooltipListsBeforeItIsWorn()
    {
        HeroWithBag(World.Item(1, 20, Inven, 1));
        using (World.Peer Srv = new World.Peer())
        {
            PutIn("PolishingButton");
            Click(Work);
            Assert.Equal(Inven, Srv.Read<REQ_POLISHINGITEM>(EPAKCETCMD.REQ_POLISHING_ITEM).Pos);

            ANS_POLISHINGITEM Ans = new ANS_POLISHINGITEM();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_POLISHING_ITEM);
            Ans.ItemInfo = World.Item(1, 20, Inven, 1);
            // The answer sets Ability to 12 with PolishingCount 1, and the item reads back one
            // polishing ability of physical attack 4.
            Ans.ItemInfo.Ability = 12;
            Ans.ItemInfo.PolishingCount = 1;
            Ans.PointNum = 1;
            World.Answer(Ans, Gold(9900));
            CItem Buckler = Global.ItemMgr.FindItem(Inven);
            Assert.Equal(1, Buckler.GetPolishingAbilityCount());
            Assert.Equal(4f, Buckler.GetItemPolishingAbility()[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT]);
            Assert.Equal(9900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));

            // worn gear (armor, its left-hand limit): its tooltip's Added tab lists the polishing, its Equip asks to wear it
            Click("PopUpRoot/m_PopUpUI/EWID_ITEM_WORKSHOP_MENU/CloseButton");
            Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/m_BtnBack");
            Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/WindowBack/MainMenuBtns/Btns/BagButton");
            Click("WindowRoot/m_SystemUIRoot/EWID_INVENTORY/m_IconRoot/ItemIcon2D");
            // Tab2, the Added tab, lists the polishing as "Physical attack +4".
            Click(Tip + "m_Tap/Tab2");
            Assert.StartsWith("Physical attack +4", Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO).CToolTip.m_AbilityLabel.text);
            // m_TipButtons[3] is Equip; the request carries the left-weapon slot in SrcPos and the
            // bag position in DestPos.
            Click(Tip + "m_TipButtons[3]");
            REQ_EQUIPITEM Wear = Srv.Read<REQ_EQUIPITEM>(EPAKCETCMD.REQ_EQUIP_ITEM);
            Assert.Equal((ushort)EITEM_EQUIP.EQUIP_SLOT_LWEAPON, Wear.SrcPos);
            Assert.Equal(Inven, Wear.DestPos);
        }
    }

    [Fact]
    public void TheCoatsCostumeCraftListsTheKitsAndAsksForItWithTheKitPutInAndTheAnswerSetsTheKitIntoItsSocket()
    {
        // Item id 30, the coat, and two of item id 31, the kit.
        CHeroMenuWindow Menu = HeroWithBag(World.Item(1, 30, Inven, 1), World.Item(2, 31, (ushort)(Inven + 1), 2));
        using (World.Peer Srv = new World.Peer())
        {
            // the costume's tooltip: Costume craft opens the workshop's costume section with it put in
            Click("WindowRoot/m_SystemUIRoot/EWID_INVENTORY/m_IconRoot/ItemIcon2D");
            // On the coat, m_TipButtons[1] reads Costume craft and opens the workshop's CraftCos
            // section with the coat in it.
            Click(Tip + "m_TipButtons[1]");
            Assert.Equal("Costume craft", Menu.m_TitleLabel.text);
            // the kit, the one material its sockets take, is listed: its tooltip attaches it, then offers to detach it
            PutMaterialIn("CraftCos", 1, 2);
            // The put-in kit's icon, with no #n suffix, opens a tooltip whose button 2 now reads
            // Detach. CloseButton leaves the kit attached.
            Click("WindowRoot/m_SystemUIRoot/WINDOW_ITEM_WORK_SHOP/CraftCos/m_ListRoot/ItemIcon2D");
            Assert.Equal("Detach", GameObject.Find(Tip + "m_TipButtons[2]").GetComponent<CButtonControl>().m_Label.text);
            Click(Tip + "CloseButton");
            // Left 1 takes the kit stack from 2 to 1; socket 0 then gives physical attack 2 and
            // the coat is unlocked.
            Crafted(Srv, 30, 31, 1, 5000);
            Assert.Equal(2f, Global.ItemMgr.FindItem(Inven).GetCraftAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT, 0));
            Assert.Equal(5000, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.False(Global.ItemMgr.FindItem(Inven).IsLock());
        }
    }

    [Fact]
    public void TheSwordsDescentAsksForItAndTheAnswerRaisesItAndTakesTheOtherSword()
    {
        // Two swords of the same id, one as the item raised and one as the material it takes.
        HeroWithBag(World.Item(1, 1, Inven, 1), World.Item(2, 1, (ushort)(Inven + 1), 1));
        using (World.Peer Srv = new World.Peer())
        {
            PutIn("DescentButton");
            // the other sword is listed (only items of its kind are); its tooltip's Material button puts it in
            PutMaterialIn("Descent", 1, 1);
            Click(Work);
            REQ_DESCENTITEM Req = Srv.Read<REQ_DESCENTITEM>(EPAKCETCMD.REQ_DESCENT_ITEM);
            Assert.Equal(Inven, Req.Pos);
            Assert.Equal((ushort)(Inven + 1), Req.MaterialPos);

            ANS_DESCENTITEM Ans = new ANS_DESCENTITEM();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_DESCENT_ITEM);
            Ans.ItemInfo = World.Item(1, 1, Inven, 1);
            Ans.ItemInfo.Enhanced = 1;
            Ans.ItemNum = 1;
            Ans.PointNum = 1;
            // The material record with count 0 removes the devoured sword, and the kept sword
            // comes back with Enhanced 1.
            World.Answer(Ans, World.Item(2, 1, (ushort)(Inven + 1), 0), Gold(9900));
            Assert.Equal(1, Global.ItemMgr.FindItem(Inven).GetEnhanced());
            Assert.Null(Global.ItemMgr.FindItem((ushort)(Inven + 1)));
            Assert.Equal(9900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));

            // no material put in (the devoured one is gone): the refusal says so, the item stays as it is and free
            Click(Work);
            Assert.Equal((ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT, Srv.Read<REQ_DESCENTITEM>(EPAKCETCMD.REQ_DESCENT_ITEM).MaterialPos);
            Ans = new ANS_DESCENTITEM();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_DESCENT_ITEM);
            // Rtn -4 on the header makes the client show "Not enough."; the sword keeps Enhanced
            // 1, and both it and the net lock are left free.
            Ans.Header.Rtn = -4;
            World.Answer(Ans);
            Assert.Equal("Not enough.", LastNotice());
            Assert.Equal(1, Global.ItemMgr.FindItem(Inven).GetEnhanced());
            Assert.False(Global.ItemMgr.FindItem(Inven).IsLock());
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));
        }
    }

    [Fact]
    public void AnEmptySectionsWorkAsksForAnItemAndReforgeTakesOnlyItsSubtype()
    {
        // Item id 901, the leather armor, which the reforge section does not accept.
        HeroWithBag(World.Item(1, 901, Inven, 1));
        using (World.Peer Srv = new World.Peer())
        {
            // the leather armor is no reforge item: the section stays empty
            PutIn("ReforgeButton");
            // The empty section's work button shows a notice instead of sending anything.
            Click(Work);
            Assert.Equal("Choose an item to reforge.", LastNotice());
            Click("PopUpRoot/m_PopUpUI/EWID_ITEM_WORKSHOP_MENU/CloseButton");
            Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/m_BtnBack");
            // The enhance section is reached through the Blacksmith category of the hero menu
            // rather than through a tooltip.
            Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/WindowBack/MainMenuBtns/Category/BlacksmithButton");
            Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/WindowBack/MainMenuBtns/Btns/Blacksmith/EnhancedButton");
            Click(Work);
            Assert.Equal("Choose an item to enhance.", LastNotice());
            // Neither empty work click reached the server.
            Assert.True(Srv.Quiet());
        }
    }

    [Fact]
    public void TheSkillsPageListsTheClassSkillsAndItsConfirmationLearnsTheChosenOne()
    {
        const string Page = "WindowRoot/m_SystemUIRoot/WINDOW_SKILL_LEARN/";
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        // No items; the hero knows skill 101 at level 1.
        World.Hero(null, new[] { new SKILL_INFO() { SkillId = 101, Lev = 1 } });
        Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        EngineHost.RunFrames(2);
        Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/WindowBack/MainMenuBtns/Btns/SkillButton");
        // the fighter's four skills, not the other classes'
        Assert.Equal(4, Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN).m_SkillGrid.MaxCellData);
        Assert.Equal("Lv.1", ServerTests.Text(Page + "m_SkillGrid/Cell0/m_LevLabel"));
        Assert.Equal("Skill 104", ServerTests.Text(Page + "m_SkillGrid/Cell3/m_NameLabel"));
        Assert.Equal("Not learned", ServerTests.Text(Page + "m_SkillGrid/Cell3/m_LevLabel"));
        using (World.Peer Srv = new World.Peer())
        {
            // Selecting Cell3 and then Learn fills the confirmation line with the skill, its level
            // and its cost of 500 Gold; Ok sends REQ_LEARNSKILL for 104.
            Click(Page + "m_SkillGrid/Cell3");
            Click(Page + "m_LearnButton");
            Assert.Equal("Skill 104: Lv.1 for 500 Gold", ServerTests.Text(Page + "m_SkillBuiltIn/m_BuiltInLabel"));
            Click(Page + "m_SkillBuiltIn/m_OkButton");
            Assert.Equal((ushort)104, Srv.Read<REQ_LEARNSKILL>(EPAKCETCMD.REQ_LEARN_SKILL).SkillId);

            ANS_LEARNSKILL Ans = new ANS_LEARNSKILL();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_LEARN_SKILL);
            Ans.SkillInfo = new SKILL_INFO() { SkillId = 104, Lev = 1 };
            Ans.PointNum = 1;
            // The answer's skill record turns Cell3 to Lv.1, and its gold record sets the hero's
            // gold to 9500.
            World.Answer(Ans, new POINT_INFO() { Type = (ushort)EPOINT_TYPE.GOLD, Balance = 9500 });
            Assert.Equal("Lv.1", ServerTests.Text(Page + "m_SkillGrid/Cell3/m_LevLabel"));
            Assert.Equal(9500, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
        }
    }

    [Fact]
    public void AlchemyListsItsRecipesAndARowPutsInTheSmallestStackThatItsButtonExchanges()
    {
        // Two stacks of item id 5, holding 5 and 3.
        HeroWithBag(World.Item(1, 5, Inven, 5), World.Item(2, 5, (ushort)(Inven + 1), 3));
        Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/m_BtnBack");
        Click("WindowRoot/m_SystemUIRoot/WINDOW_HERO_MENU/WindowBack/MainMenuBtns/Btns/AlchemyButton");
        CAlchemyWindow Alchemy = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.EWID_ALCHEMY);
        // Exactly one recipe row, "Elder Tonic", and it reads Ready.
        Assert.Single(Alchemy.m_Grid.DataList);
        CAlchemyListCell Row = (CAlchemyListCell)Alchemy.m_Grid.CellListData[0];
        Assert.Equal("Elder Tonic", Row.m_NameLabel.text);
        Assert.Equal("Ready", Row.m_CheckLabel.text);
        Click("WindowRoot/m_SystemUIRoot/EWID_ALCHEMY/m_Grid/Cell0");
        // Clicking the row picks the stack of 3, the one with m_IDX 2, so the request asks for
        // Inven + 1 rather than the larger stack.
        Assert.Equal(2, Alchemy.Item.m_IDX);
        Assert.True(Row.m_Select.gameObject.activeSelf);
        using (World.Peer Srv = new World.Peer())
        {
            Click("WindowRoot/m_SystemUIRoot/EWID_ALCHEMY/AlchemyButton");
            Assert.Equal(Inven + 1, Srv.Read<REQ_ALCHEMYITEM>(EPAKCETCMD.REQ_ALCHEMY_ITEM).Pos);
            ANS_ALCHEMYITEM Ans = new ANS_ALCHEMYITEM();
            Ans.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ALCHEMY_ITEM);
            // Two item records: the used stack with count 0 at Inven + 1, and one of item id 4 at
            // Inven + 2. The ITEM net lock is released afterwards.
            Ans.ItemNum = 2;
            World.Answer(Ans, World.Item(2, 5, (ushort)(Inven + 1), 0), World.Item(3, 4, (ushort)(Inven + 2), 1));
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM));
        }
    }

    [Fact]
    public void TheRodsBaitIsChosenInTheItemSelectWindowAndSentWithTheCast()
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        // The rod held, two field rations and five mage tonics (bait list 1: ration, tonic).
        CHero Me = World.Hero(new[] { World.Item(1, 950, (ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS, 1), World.Item(2, 7, Inven, 2), World.Item(3, 3, (ushort)(Inven + 1), 5) });
        using (World.Peer Srv = new World.Peer())
        {
            // Starting fishing at this position opens the item-select popup EWINDOW_85 titled
            // "Choose bait".
            Me.LivingContentsMgr.SetLivingContents(new Vector3(20f, 0f, 10f), CLivingContentsManager.EType.Fishing);
            EngineHost.RunFrames(2);
            const string Select = "PopUpRoot/m_PopUpUI/EWINDOW_85/";
            Assert.Equal("Choose bait", GameObject.Find(Select + "m_Label").GetComponent<UILabel>().text);
            CItemSelectWindow Window = GameObject.Find(Select).GetComponent<CItemSelectWindow>();
            // The list shows the bait stacks with amounts 2 and 5 in that order, and the first is
            // selected from the start.
            Assert.Equal(new long[] { 2, 5 }, Window.m_Grid.DataList.ConvertAll(d => ((CItemSelectCellData)d).m_Amount).ToArray());
            Assert.True(((CItemSelectCellData)Window.m_Grid.DataList[0]).m_bSelect);

            // The tonic (the list's second bait) is sent as 2: 0 means no bait.
            Click(Select + "m_Grid/Cell1/m_Back/Icon2D");
            Assert.True(((CItemSelectCellData)Window.m_Grid.DataList[1]).m_bSelect);
            Click(Select + "OkButton");
            REQ_STARTCHARACTERLIVINGCONTENTS Cast = Srv.Read<REQ_STARTCHARACTERLIVINGCONTENTS>(EPAKCETCMD.REQ_START_CHARACTERLIVINGCONTENTS);
            Assert.Equal((ushort)950, Cast.ItemId);
            Assert.Equal((ushort)2, Cast.BaitPos);
            // After Ok the cast request carries the rod's id and the popup is gone from the scene.
            Assert.Null(GameObject.Find(Select));
        }
    }

    [Fact]
    public void TheHerosHpShowsTheLowHpFilterUnderItsRateAndHidesItAbove()
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        CHero Me = World.Hero();
        // The same packet is sent twice, with only CurHp changed between the two sends.
        SYN_CHARACTERHP Hp = new SYN_CHARACTERHP();
        Hp.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_UPDATE_CHARACTER_HP);
        Hp.Id = Me.GetId();
        Hp.MaxHp = 100;
        // At 29 of 100 the filter window is active and its LOW_HP sprite shows; at 30 of 100 the
        // window is inactive, so the switch happens between those two values.
        Hp.CurHp = 29;
        World.Answer(Hp);
        CFilterWindow Filter = Global.WindowMgr.GetActiveWindow<CFilterWindow>(EWINDOW_ID.EWINDOW_16);
        Assert.True(Filter.IsActive());
        Assert.True(Filter.m_SpriteList[(int)EFILTER_ID.LOW_HP].gameObject.activeSelf);

        Hp.CurHp = 30;
        World.Answer(Hp);
        Assert.False(Filter.IsActive());
    }
}
