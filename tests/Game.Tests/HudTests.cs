/*
 * Drives the client's windows end to end. Each local test resets the scene, creates a hero, feeds
 * server packets in through World.Answer and presses UI paths through EngineHost.Click, then
 * checks window fields, label text and the packets the client sent. A World.Peer captures outgoing
 * requests while it is open, so Read, Sent and Quiet can check them. The last three tests instead
 * start a GameServer and talk to the hero through a Bot. Tests that change preferences or the
 * block list undo that in a finally block, so later tests start from the same state.
 */
using System.Linq;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// The HUD and the social windows as the first scene joins them: the bottom bar's skill slots, the
// character info, the friend menu and the block list, the achievement tabs, the options, the
// tutorial guide, the pet page and the chat.
public class HudTests
{
    /// <summary>
    /// Each local test calls this first. It clears window IDs, builds the game scene, then resets
    /// quest and friend state, in that order.
    /// </summary>
    static void Scene()
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        Global.QuestMgr.Init();
        Global.FriendMgr.Clear();
    }

    /// <summary>
    /// Builds a one-count item record. The caller casts an equip slot or a slot position enum into
    /// Pos.
    /// </summary>
    static ITEM_INFO Item(long Idx, ushort ItemId, ushort Pos)
    {
        return new ITEM_INFO() { Idx = Idx, ItemId = ItemId, Pos = Pos, Amount = 1 };
    }

    static CItem IconItem(string Path)
    {
        // Finds the object at Path and returns the item held by the first 2D icon under it. The
        // costume test reads the item def from it and expects null when the slot holds nothing.
        return GameObject.Find(Path).GetComponentInChildren<CItemIcon2D>().m_Item;
    }

    [Fact]
    public void ASkillInASkillSlotShowsOnTheBottomBar()
    {
        Scene();
        // The hero knows skill 101 only, so the first skill icon starts hidden while no quick slot
        // is bound.
        World.Hero(null, new[] { new SKILL_INFO() { SkillId = 101, Lev = 1 } });
        CBottomWindow Bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);
        Assert.False(Bottom.m_SkillIcon[0].gameObject.activeSelf);

        // The answer binds slot position 0 to skill 101. The same packet object is reused below
        // with only its Id changed.
        ANS_UPDATEQUICKSLOT Slot = new ANS_UPDATEQUICKSLOT() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_UPDATE_QUICKSLOT) };
        Slot.QuickSlotInfo = new QUICKSLOT_INFO() { Pos = 0, Id = 101 };
        World.Answer(Slot);
        Assert.True(Bottom.IsBindSkill(101));
        Assert.True(Bottom.m_SkillIcon[0].gameObject.activeSelf);
        Assert.Equal(1, Bottom.GetSetQuickSlotCnt());

        // A skill the hero has not learned leaves the slot empty.
        Slot.QuickSlotInfo.Id = 999;
        // Sending slot 0 again with id 999 leaves the set count at 0, not 2. The slot is replaced,
        // not added to.
        World.Answer(Slot);
        Assert.Equal(0, Bottom.GetSetQuickSlotCnt());
    }

    [Fact]
    public void AnotherCharactersInfoShowsItsWornItemsOnTheNormalAndCostumeTabs()
    {
        Scene();
        World.Hero();
        // EquipItemNum 2 matches the two item records passed after the character info: a right
        // weapon and a costume right weapon.
        ANS_VIEWCHARACTERINFO Ans = new ANS_VIEWCHARACTERINFO() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_VIEWCHARACTERINFO), bCharacter = 1, EquipItemNum = 2 };
        World.Answer(Ans, new VIEWCHARACTER_INFO() { Idx = 12, szName = "Borin", Race = 1, Class = 1, Lev = 30, GearScore = 120, szGuildName = "" },
                     Item(1, 1, (ushort)EITEM_EQUIP.EQUIP_SLOT_RWEAPON), Item(2, 8, (ushort)EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON));
        CCharacterInfoWindow Win = Global.WindowMgr.GetActiveWindow<CCharacterInfoWindow>(EWINDOW_ID.CharacterInfoWindow);
        Assert.True(Win.IsActive());
        Assert.Contains("Borin", Win.m_InfoLabel.text);
        // On the normal tab, icon index 9 holds item 1, which sits in EQUIP_SLOT_RWEAPON.
        Assert.Equal((ushort)1, IconItem("CharacterInfoWindow/m_IconPos[9]").m_ItemDefID);   // the weapon's icon

        // A frame runs before the toggle click, as in the other tests that click right after a
        // window opens. The toggle switches to the costume tab, where index 7 shows item 8 and
        // index 9 is empty.
        EngineHost.Frame();
        Assert.True(EngineHost.Click("CharacterInfoWindow/m_Toggle"));
        Assert.Equal((ushort)8, IconItem("CharacterInfoWindow/m_IconPos[7]").m_ItemDefID);   // the costume weapon's
        Assert.Null(IconItem("CharacterInfoWindow/m_IconPos[9]"));

        // A name with braces is shown as it is.
        Ans.EquipItemNum = 0;
        // Reusing the packet with EquipItemNum 0 sends only the character record. The label is
        // still checked for the literal braces.
        World.Answer(Ans, new VIEWCHARACTER_INFO() { Idx = 13, szName = "{Kit}", Race = 1, Class = 1, Lev = 3, GearScore = 10, szGuildName = "" });
        Assert.Contains("{Kit}", Win.m_InfoLabel.text);
    }

    [Fact]
    public void AFriendBlockedFromItsMenuIsListedAndItsPartyInviteIsDeclined()
    {
        Scene();
        World.Hero();
        // Loads one online friend with Idx 11. The block check, the party invite and the cleanup
        // below all use that same Idx.
        ANS_FRIENDLIST Friends = new ANS_FRIENDLIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_FRIENDLIST), FriendInfoNum = 1 };
        World.Answer(Friends, new FRIEND_INFO() { Idx = 11, szName = "Aria", Race = 1, Class = 1, Lev = 12, bConnect = 1 });
        CMessengerWindow Win = Global.WindowMgr.GetDynamicWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        try
        {
            // Clicking the friend's cell opens a popup menu under EWINDOW_93. Its child at index 4
            // must read Block, and PopUpMenuButton#5 is the button that blocks.
            Assert.True(EngineHost.Click("m_Grid/Cell0"));
            Assert.Equal("Block", GameObject.Find("EWINDOW_93/m_BackWindow").transform.GetChild(4).GetComponentInChildren<UILabel>().text);
            Assert.True(EngineHost.Click("EWINDOW_93/m_BackWindow/PopUpMenuButton#5"));
            Assert.True(Global.FriendMgr.IsBlockUser(11));

            // After a frame, the second messenger tab (m_Toggle[1]) shows the block list. Its
            // first cell now names the blocked friend.
            EngineHost.Frame();
            Assert.True(EngineHost.Click("MessengerWindow/m_Toggle[1]"));
            Assert.Equal("Aria", GameObject.Find("m_Grid/Cell0/m_CharNameLabel").GetComponent<UILabel>().text);

            // While Srv is open, outgoing packets are captured. A party invite from the blocked
            // Idx 11 must be answered with ANS_JOINPARTY bAccept 0, with no user action.
            using (World.Peer Srv = new World.Peer())
            {
                REQ_JOINPARTY Invite = new REQ_JOINPARTY() { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_JOINPARTY) };
                Invite.MemberInfo = new PARTYMEMBER_INFO() { Idx = 11, szName = "Aria" };
                World.Answer(Invite);
                ANS_JOINPARTY Ans = Srv.Read<ANS_JOINPARTY>(EPAKCETCMD.ANS_JOINPARTY);
                Assert.Equal(0, Ans.bAccept);
            }
        }
        finally
        {
            // Unblocking in finally keeps Idx 11 off the block list for later tests, even when an
            // assertion above fails.
            Global.FriendMgr.DeleteBlock(11);
        }
    }

    [Fact]
    public void OnlyTheChosenAchievementTabsListShows()
    {
        Scene();
        World.Hero();
        // The window opens on the daily tab. The grids are checked with activeInHierarchy, which
        // is false when any parent is off, not only when the grid's own flag is.
        CAchieveWindow Win = Global.WindowMgr.GetDynamicWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        EngineHost.Frame();
        Assert.True(Win.m_DailyAchieveObj.activeSelf);
        Assert.False(Win.m_HeroAhcieve_Grid.gameObject.activeInHierarchy);

        // Tab index 2 swaps the lists: the hero grid becomes visible and the daily grid hidden.
        Assert.True(EngineHost.Click("AchieveWindow/m_Toggle[2]"));
        Assert.True(Win.m_HeroAhcieve_Grid.gameObject.activeInHierarchy);
        Assert.False(Win.m_DailyAhcieve_Grid.gameObject.activeInHierarchy);
    }

    [Fact]
    public void OpeningTheOptionsAsksNothingAndASmallDeviceKeepsTheLowestQuality()
    {
        Scene();
        World.Hero();
        try
        {
            // This machine has more than 1 GB (CheckSystem at the start).
            CGameOptionWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
            // No message box under the popup root means opening the window raised no prompt. The
            // slider must mirror the stored GraphicQualityPercent.
            Assert.Null(Global.WindowMgr.PopUp_Root.GetComponentInChildren<CMsgBox>());
            Assert.Equal(Global.GameMgr.m_Option.GraphicQualityPercent, Option.m_GraphicQuality.value);

            // A device of 1 GB or less is told so and held at the lowest quality.
            Global.GameMgr.m_Option.IsSystemMemory1G = false;
            // With the 1 GB flag cleared, setting the slider to 0.75 is forced back to 0, and a
            // box shows interface text 12058.
            Option.m_GraphicQuality.value = 0.75f;
            Assert.Equal(0f, Option.m_GraphicQuality.value);
            Assert.Equal(IGlobal.DataMgr.GetInterFaceText(12058), Global.WindowMgr.PopUp_Root.GetComponentInChildren<CMsgBox>().m_TextLabel.text);
        }
        finally
        {
            // Wiping preferences even on failure stops the changed quality from carrying into
            // other tests.
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void ThePotionLineArrowsMoveItOnePercentEachWay()
    {
        Scene();
        World.Hero();
        try
        {
            CGameOptionWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
            // The potion line starts at 30 percent. Interface text 12007 is a format string filled
            // with the whole percent.
            Assert.Equal(string.Format(IGlobal.DataMgr.GetInterFaceText(12007), 30), Option.m_AutoBattleText.text);
            // Each left click lowers the value by one. 30 becomes 29, which is stored in the
            // character option as the fraction 0.29.
            Assert.True(EngineHost.Click("GameOptionWindow/m_TabGameOption/m_AutoPotionLeftBtn"));
            Assert.Equal(string.Format(IGlobal.DataMgr.GetInterFaceText(12007), 29), Option.m_AutoBattleText.text);
            Assert.Equal(0.29f, Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent);
            // Two right clicks from 29 give 31. The short label shows it as 31%.
            Assert.True(EngineHost.Click("GameOptionWindow/m_TabGameOption/m_AutoPotionRightBtn"));
            Assert.True(EngineHost.Click("GameOptionWindow/m_TabGameOption/m_AutoPotionRightBtn"));
            Assert.Equal(string.Format(IGlobal.DataMgr.GetInterFaceText(12007), 31), Option.m_AutoBattleText.text);
            Assert.Equal("31%", Option.m_AutoBattle.text);
        }
        finally
        {
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void TheFieldEntryStartsTheGuideWhichALevelUpChecksAndItsStartQuestBegins()
    {
        Scene();
        try
        {
            // a new character's guide comes with the field entry, before any hero menu was closed
            Global.GameMgr.LoadCharacterData(78);
            // The hero enters after LoadCharacterData(78). The guide window is open, but no guide
            // is running, so its open button stays hidden.
            World.Hero();
            CGuideWindow Guide = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
            Assert.False(Guide.IsGuide);
            Assert.False(Guide.m_GuidOpenBtn.gameObject.activeInHierarchy);
            // the arrow points at the captain's quest to take on the left
            EngineHost.Frame(0.2f);
            // The 0.2 second frame gives the arrow time to appear.
            Assert.True(Guide.m_GuidArrow.gameObject.activeSelf);
            // The level-up to 6 comes before any quest. IsGuide only turns true after the quest
            // answer below.
            World.Answer(new SYN_CHARACTERLEVELUP() { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_UPDATE_CHARACTER_LEVELUP), Id = Global.HERO.GetId(), Lev = 6, MaxExp = 100 });

            // Guide 1 starts with main quest 101, the first the captain gives.
            ANS_ADDQUEST Add = new ANS_ADDQUEST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ADDQUEST) };
            // State DOING marks quest 101 as under way. Receiving it starts the guide and shows
            // its open button.
            Add.QuestInfo = new QUEST_INFO() { QuestId = 101, State = (byte)EQUEST_STATE.QUEST_STATE_DOING };
            World.Answer(Add);
            Assert.True(Guide.IsGuide);
            Assert.True(Guide.m_GuidOpenBtn.gameObject.activeInHierarchy);

            // Its steps: the guide-open button, the NPC talk's two lines; then the arrow points at
            // the quest under way on the left again.
            Guide.OnNextStep();
            Guide.OnNPCNextBtn();
            Guide.OnNPCNextBtn();
            Assert.False(Guide.IsGuide);
            EngineHost.Frame(0.2f);
            Assert.True(Guide.m_GuidArrow.gameObject.activeSelf);
        }
        finally
        {
            // Preferences are wiped even on failure, so later tests start without anything this
            // run saved.
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void AFieldEntryOnAFieldMoveLeavesTheGuideForLaterAndALevelUpGoesOnWithoutIt()
    {
        Scene();
        try
        {
            // the hero comes into the field on a move to another field: the guide waits
            Global.GameMgr.LoadCharacterData(78);
            // The callback passed as the fourth argument sets QuestMapMove, so no guide window is
            // open after entry.
            World.Hero(null, null, null, () => Global.HERO.AutoManager.QuestMapMove = true);
            Assert.Null(Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM));
            // The level-up still applies (level 6), and m_GuideData stays loaded rather than being
            // dropped.
            World.Answer(new SYN_CHARACTERLEVELUP() { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_UPDATE_CHARACTER_LEVELUP), Id = Global.HERO.GetId(), Lev = 6, MaxExp = 100 });
            Assert.Equal(6, Global.HERO.ObjectInfo.m_Lev);
            Assert.NotNull(Global.GameMgr.m_GuideData);
        }
        finally
        {
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void TheHeroMenusPetButtonListsThePetsOfThePetSlots()
    {
        Scene();
        // One item with id 902 sits at the pet slot position. The pet list's name is checked
        // against name text 15902.
        World.Hero(new[] { Item(3, 902, (ushort)EITEM_SLOT_POS.SLOT_PET_POS) });
        CHeroMenuWindow Menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        EngineHost.Frame();
        // each content's lock lands on its named button; a category shows its panel alone
        Assert.Equal((int)ECONTENTS_LIMIT_TYPE.MAX - 1, Menu.m_ContentsBtn.Length);
        Assert.All(Menu.m_ContentsBtn, Button => Assert.EndsWith("Button", Button.name));
        // Summon is the second of six category panels, so only index 1 is active after the click.
        Assert.True(EngineHost.Click("MainMenuBtns/Category/SummonButton"));
        Assert.Equal(new[] { false, true, false, false, false, false }, Menu.m_Category.Select(Panel => Panel.activeSelf));
        Assert.True(EngineHost.Click("MainMenuBtns/Btns/Summon/PetButton"));

        CPetWindow Pet = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PET_INVENTORY);
        // MaxCellData 1 means the grid has one cell, for the one item at the pet slot position.
        Assert.Equal(1, Pet.m_Grid.MaxCellData);
        Assert.Equal(IGlobal.DataMgr.GetNameText(15902), GameObject.Find("PET_INVENTORY/m_Grid/Cell0/m_NameLabel").GetComponent<UILabel>().text);
    }

    [Fact]
    public void TappingTheQuestToTakeOnTheLeftSendsTheHeroToItsGiver()
    {
        Scene();
        World.Hero();
        // NPC 10 is spawned as object 40 at (3, 3). The left list is refreshed so its quest cell
        // exists before the click.
        World.Answer(new SYN_SPAWNNPC() { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_SPAWN_NPC), Id = 40, NpcId = 10, PosX = 3f, PosY = 3f, DirY = 1f });
        Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.WINDOW_LEFT_QUEST).UpdateLeftQuest();
        using (World.Peer Srv = new World.Peer())
        {
            // quest 101 waits to be taken from the captain (NPC 10)
            Assert.True(EngineHost.Click("WINDOW_LEFT_QUEST/m_WindowBack/Grid/CLeftQuestCell"));
            // The click sets the hero's target to object 40, the spawned NPC.
            Assert.Equal(40u, Global.HERO.GetTarget().GetId());
            // it walks there by itself: the bottom bar shows Auto move until the walk ends
            EngineHost.RunFrames(2);
            Assert.True(Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM).m_AutoMove.gameObject.activeSelf);
            Assert.True(EngineHost.RunUntil(() => !Global.HERO.ObjectState.IsAutoMove, 300));
            // there it talks to the captain once (it touches it too)
            EngineHost.RunFrames(30);
            // Sent lists the captured commands. Assert.Single fails on zero talk requests and on
            // two.
            Assert.Single(Srv.Sent(), c => c == EPAKCETCMD.REQ_NPC_TALK);
        }
    }

    [Fact]
    public void AHeldFormRegisteredOnTheTransformPageTransformsTheHeroOnceItsTpIsFull()
    {
        Scene();
        // Skills 101 to 103 are known, and booty 4 is added. The transform page lists that booty
        // as its first form cell.
        World.Hero(null, new[] { new SKILL_INFO() { SkillId = 101, Lev = 1 }, new SKILL_INFO() { SkillId = 102, Lev = 1 }, new SKILL_INFO() { SkillId = 103, Lev = 1 } });
        Global.BootyMgr.AddBooty(new BOOTY_INFO() { BootyId = 4, Amount = 1, Lev = 1 });
        Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        EngineHost.Frame();
        Assert.True(EngineHost.Click("MainMenuBtns/Category/MagicButton"));
        Assert.True(EngineHost.Click("MainMenuBtns/Btns/Magic/TransformButton"));
        CTransformWindow Page = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
        Assert.Equal("No form is registered.", Page.m_TransformLabel.text);
        using (World.Peer Srv = new World.Peer())
        {
            Assert.True(EngineHost.Click("TransformWindow/m_FormGrid/Cell0"));
            // Clicking the cell sends REQ_REGISTERTRANSFORM for id 4. The label changes only after
            // the answer below.
            Assert.Equal((ushort)4, Srv.Read<REQ_REGISTERTRANSFORM>(EPAKCETCMD.REQ_REGISTERTRANSFORM).TransformId);
            World.Answer(new ANS_REGISTERTRANSFORM() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_REGISTERTRANSFORM), TransformId = 4 });
            Assert.Equal("Registered form: Grey Wolf Lv.1", Page.m_TransformLabel.text);
            Assert.True(EngineHost.Click("WindowBack/Top/CloseButton"));

            // the gauge empty, Transform asks nothing; the server's push fills it, and the answer transforms the hero
            CBottomWindow Bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);
            // The TP packet is reused. First CurTp is left at its default with MaxTp 100, and
            // OnTransform sends nothing. Then CurTp is 100, and OnTransform sends REQ_TRANSFORM.
            SYN_CHARACTERTP Tp = new SYN_CHARACTERTP() { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_UPDATE_CHARACTER_TP), Id = Global.HERO.GetId(), MaxTp = 100 };
            World.Answer(Tp);
            Bottom.OnTransform();
            Assert.True(Srv.Quiet());
            Tp.CurTp = 100;
            World.Answer(Tp);
            Bottom.OnTransform();
            Srv.Read<REQ_TRANSFORM>(EPAKCETCMD.REQ_TRANSFORM);
            // The answer gives form 4, level 1, 30 seconds. IsTransform turns on and the transform
            // skill slots fill.
            World.Answer(new ANS_TRANSFORM() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_TRANSFORM), TransformId = 4, TransformLev = 1, TransformTime = 30f, MaxTp = 100 });
            Assert.True(Global.HERO.ObjectState.IsTransform);
            // the form's active skills (the fighter's list: 102, 103) show on the bar, and a tap uses one
            Assert.True(Bottom.m_TransformSkill[1].gameObject.activeSelf);
            // Tapping transform slot 0 sends REQ_USESKILL with skill 102.
            Assert.True(EngineHost.Click("EWINDOW_9/m_TransformSkill[0]"));
            Assert.Equal((ushort)102, Srv.Read<REQ_USESKILL>(EPAKCETCMD.REQ_USE_SKILL).SkillId);

            // its time over, the server turns it back; the empty gauge asks nothing again
            World.Answer(new ANS_TRANSFORM() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_TRANSFORM), MaxTp = 100 });
            Assert.False(Global.HERO.ObjectState.IsTransform);
            Assert.False(Bottom.m_TransformSkill[0].gameObject.activeSelf);
            Bottom.OnTransform();
            Assert.True(Srv.Quiet());
        }

        // logged in again (the character select): the entry answer names the registered form, and the page shows it
        Global.GameMgr.ExitSelect();
        CHARACTER_INFO Again = new CHARACTER_INFO() { Id = 1, szName = "Hero", Race = 1, Class = 1, Lev = 5, FieldId = 1000, MoveSpeed = 7.5f, CurHp = 100, MaxHp = 100, RegisterTransformId = 4, TransformLev = 1 };
        Assert.True(Global.ObjectMgr.Net_CreateHero(Again, null, null, null, null, new[] { new BOOTY_INFO() { BootyId = 4, Amount = 1, Lev = 1 } }, null, null, null, null, null));
        // The hero menu is activated directly this time. The same two clicks reopen the page,
        // whose label must come from the entry data alone.
        Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU).SetActiveWindow(true);
        EngineHost.Frame();
        Assert.True(EngineHost.Click("MainMenuBtns/Category/MagicButton"));
        Assert.True(EngineHost.Click("MainMenuBtns/Btns/Magic/TransformButton"));
        Page = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
        Assert.Equal("Registered form: Grey Wolf Lv.1", Page.m_TransformLabel.text);
    }

    [Fact]
    public void TalkingToTheCaptainOpensItsWindowWhoseQuestButtonTakesAndHandsInItsQuest()
    {
        Scene();
        World.Hero();
        using (World.Peer Srv = new World.Peer())
        {
            World.Answer(new SYN_SPAWNNPC() { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_SPAWN_NPC), Id = 40, NpcId = 10, PosX = 3f, PosY = 3f, DirY = 1f });
            // ANS_NPC_TALK for object 40 opens the NPC window. Its quest text starts with game
            // text 60101, and the button reads Accept.
            World.Answer(new ANS_NPCTALK() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_NPC_TALK), Id = 40 });
            CNpcWindow Talk = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.WINDOW_NPC);
            Assert.True(Talk.IsActive());
            Assert.Equal("Camp Captain", Talk.m_NameLabel.text);
            Assert.StartsWith(IGlobal.DataMgr.GetGameText(60101), Talk.m_QuestLabel.text);
            Assert.Equal("Accept", Talk.m_QuestBtnLabel.text);
            // Accept sends REQ_ADDQUEST for quest 101.
            Assert.True(EngineHost.Click("WINDOW_NPC/m_QuestBtn"));
            Assert.Equal((ushort)101, Srv.Read<REQ_ADDQUEST>(EPAKCETCMD.REQ_ADDQUEST).QuestId);

            // received and done: the button hands it in
            ANS_ADDQUEST Add = new ANS_ADDQUEST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ADDQUEST) };
            // A quest answered as COMPLETE with progress 3 turns the same button into Claim, which
            // sends REQ_QUESTREWARD.
            Add.QuestInfo = new QUEST_INFO() { QuestId = 101, State = (byte)EQUEST_STATE.QUEST_STATE_COMPLETE, Progress = 3 };
            World.Answer(Add);
            Assert.Equal("Claim", Talk.m_QuestBtnLabel.text);
            Assert.True(EngineHost.Click("WINDOW_NPC/m_QuestBtn"));
            Assert.Equal((ushort)101, Srv.Read<REQ_QUESTREWARD>(EPAKCETCMD.REQ_QUESTREWARD).QuestId);

            // rewarded: the captain offers its next quest; the back key closes the window
            World.Answer(new ANS_QUESTREWARD() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_QUESTREWARD), QuestId = 101 });
            // After the reward answer, the quest text starts with game text 60102.
            Assert.StartsWith(IGlobal.DataMgr.GetGameText(60102), Talk.m_QuestLabel.text);
            // Escape is injected, and three frames run so the key is read and the window closed
            // before the null check.
            EngineHost.InjectKey(KeyCode.Escape);
            EngineHost.RunFrames(3);
            Assert.Null(Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.WINDOW_NPC));
        }
    }

    [Fact]
    public void AChatLineReachesTheFieldAWhisperItsReceiverAndAWhisperToNobodyOnLineIsRefused()
    {
        // A running server from ServerTests.World_ backs this test and is stopped in finally. A
        // bot named Pal joins the same world and reads what the hero sends.
        GameServer.Server S = ServerTests.World_();
        try
        {
            CChatWindow Chat = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.const_eWindow_Chat);
            uint Id;
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-pal", "Pal"))
            {
                Id = B.Character.Id;
                Chat.m_ChatInput.value = "hello";
                // The send button posts the input as normal chat. The bot must hear type NORMAL
                // from Hero saying hello, and Wait polls until the small label shows the line.
                Assert.True(EngineHost.Click("WindowRoot/m_BaseUIRoot/EWINDOW_18/m_SendBtn"));
                ANS_CHATTINGMSG Heard = B.Expect<ANS_CHATTINGMSG>(EPAKCETCMD.ANS_CHATTINGMSG);
                Assert.Equal(((byte)ECHAT_TYPE.NORMAL, "Hero", "hello"), (Heard.Type, Heard.szName, Heard.szMsg));
                Assert.True(ServerTests.Wait(() => Chat.m_SmallChatLabel.text == "[Hero] hello"));
                // the small chat's switch opens the big chat
                Assert.True(EngineHost.Click("WindowRoot/m_BaseUIRoot/EWINDOW_18/m_Small/BigBtn"));
                Assert.Equal(CChatWindow.ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG, Chat.WinType);
                Assert.Equal("[Hero] hello", Chat.m_BigChatLabel.text);

                // the whisper tab with its target, as the friend menu's Whisper opens it; return sends;
                // the hero's own line shows as sent to Pal
                Chat.SetBigMode(EChatTab.EChatTab_Whisper, true);
                Chat.SetWhisperInput("Pal");
                Chat.m_ChatInput.value = "psst";
                Chat.m_ChatInput.Submit();
                Heard = B.Expect<ANS_CHATTINGMSG>(EPAKCETCMD.ANS_CHATTINGMSG);
                Assert.Equal(((byte)ECHAT_TYPE.WHISPER, "Hero", "psst"), (Heard.Type, Heard.szName, Heard.szMsg));
                Assert.True(ServerTests.Wait(() => Chat.m_BigChatLabel.text == "[To Pal] psst"));
            }
            // Leaving the using block disposes the bot. Waiting until its character object is gone
            // makes the next whisper target a receiver no longer online.
            Assert.True(ServerTests.Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id) == null));
            Chat.m_ChatInput.value = "still there?";
            Chat.m_ChatInput.Submit();
            // The refusal shows in the engine dump as Not found. The big label is unchanged, so
            // the refused line is not added as sent.
            Assert.True(ServerTests.Wait(() => EngineHost.Dump(true).Contains("Not found.")));
            Assert.Equal("[To Pal] psst", Chat.m_BigChatLabel.text);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ATapOnThePvpModeAsksForTheOtherModeAndAnotherPlayerSeesIt()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            // The PvP label doubles as the toggle, and both taps click this path.
            const string LABEL = "WindowRoot/m_BaseUIRoot/WINDOW_HERO_STATE/m_PkModeLabel";
            CHeroStateWindow Win = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.WINDOW_HERO_STATE);
            // The label starts on interface text 9320, the same text it returns to after PEACE
            // below. A tap asks for PVP, the bot sees it for the hero's id, and the label moves to
            // 9321.
            Assert.Equal(IGlobal.DataMgr.GetInterFaceText(9320), Win.m_PkModeLabel.text);
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-duelist", "Duelist"))
            {
                Assert.True(EngineHost.Click(LABEL));
                SYN_CHANGEPVPSTATE Seen = B.Expect<SYN_CHANGEPVPSTATE>(EPAKCETCMD.SYN_CHANGE_PVPSTATE);
                Assert.Equal((Global.HERO.ObjectIdentity.m_Id, (byte)EOBJECT_PVPSTATE.PVP), (Seen.Id, Seen.PvpState));
                Assert.True(ServerTests.Wait(() => Win.m_PkModeLabel.text == IGlobal.DataMgr.GetInterFaceText(9321)));

                // the other player's change reaches its character in the hero's world
                B.Send(new REQ_CHANGEPVPSTATE() { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_CHANGE_PVPSTATE), PvpState = (byte)EOBJECT_PVPSTATE.PVP });
                // The bot's own request must reach the hero's copy of its character, which is
                // checked by polling that object's PVPState.
                Assert.True(ServerTests.Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, B.Character.Id).ObjectState.PVPState == EOBJECT_PVPSTATE.PVP));

                // a second tap goes back to peace
                Assert.True(EngineHost.Click(LABEL));
                // The second tap sends PEACE, and the label returns to text 9320.
                Assert.Equal((byte)EOBJECT_PVPSTATE.PEACE, B.Expect<SYN_CHANGEPVPSTATE>(EPAKCETCMD.SYN_CHANGE_PVPSTATE).PvpState);
                Assert.True(ServerTests.Wait(() => Win.m_PkModeLabel.text == IGlobal.DataMgr.GetInterFaceText(9320)));
            }
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ANewCharactersFewPotionsShowTheLowPotionNoticeAtFieldEntry()
    {
        // StartHero runs a server with a fresh hero, stopped in finally.
        GameServer.Server S = ServerTests.StartHero();
        try
        {
            // 5 Healing Potions on the HP slot, under the notice count of 11: at entry (before the notice's time is up) it shows by itself, the alarm icon with it
            CBottomWindow Bottom = null;
            // The lambda assigns Bottom while polling, so once the wait succeeds Bottom refers to
            // the active bottom window.
            Assert.True(ServerTests.Wait(() => (Bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM)) != null && Bottom.IsActive()));
            // Both the notice and the alarm icon must be on with no input from the test.
            Assert.True(Bottom.m_PotionNotice.activeSelf);
            Assert.True(Bottom.m_PotionAlarm.activeSelf);
        }
        finally { S.Stop(); }
    }
}
