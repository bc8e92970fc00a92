// Stands in for the game's server: the plain in-memory state of the server stand-in (accounts,
// characters, inventory with slots, currencies, achievements, market listings, friends).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PacketDataDef;

namespace GameServer
{
    public class Account
    {
        public ulong Idx;
        public string Uid;
        public byte AccountType;
        public string Token;
        public List<Character> Characters = new List<Character>();
        /// <summary>The SNS link (REQ_UPDATESOCIALLINK) and the SNS friends added (USER_SOCIALFRIENDINFO by uid).</summary>
        public byte SocialSId;
        public string SocialUId;
        public Dictionary<string, USER_SOCIALFRIENDINFO> SocialFriends = new Dictionary<string, USER_SOCIALFRIENDINFO>();
    }

    public class Item
    {
        public long Idx;
        public ushort ItemId;
        public ushort Pos;
        public uint Amount;
        public byte Enhanced;
        public byte Lev;
        /// <summary>Seconds left for a timed item (0: not timed).</summary>
        public uint LifeTime;
        /// <summary>Durability left; a new item has its SItemDEF Durability.</summary>
        public ushort Durability;
        /// <summary>Reforge exp (toward the next Lev); the craft sockets (material item ids, 0: empty); the polished ability and how often it was polished.</summary>
        public uint Exp;
        public ushort[] Options = new ushort[4];
        public ushort Ability;
        public byte PolishingCount;

        public ITEM_INFO Info()
        {
            ITEM_INFO I = new ITEM_INFO();
            I.Idx = Idx; I.ItemId = ItemId; I.Pos = Pos; I.Amount = Amount; I.Enhanced = Enhanced; I.Lev = Lev;
            I.Durability = Durability; I.LifeTime = LifeTime;
            I.Exp = Exp; I.Option0 = Options[0]; I.Option1 = Options[1]; I.Option2 = Options[2]; I.Option3 = Options[3];
            I.Ability = Ability; I.PolishingCount = PolishingCount;
            return I;
        }
    }

    public class Character
    {
        public uint Id;
        public ulong Idx;
        public Account Owner;
        public string Name;
        public ushort Race, Class;
        public byte Gender, Hair, Country;
        public ushort Lev = 1;
        public long Exp;
        /// <summary>The town: where a character starts, and where "Town" revives it outside a dungeon.</summary>
        public const ushort TOWN_FIELD = 1000;
        public ushort FieldId = TOWN_FIELD;
        /// <summary>Where a character stands on entering a field it moved to (and where it is revived).</summary>
        public const float START_X = 30f, START_Y = 30f;
        public float PosX = START_X, PosY = START_Y, DirX = 0f, DirY = 1f;
        public int Hp = 120, Mp = 60, Tp = 0;      // full, as MaxHp and MaxMp are at level 1
        public float MoveSpeed = 5f;
        public uint State;
        public byte PvpState;
        public uint Options;
        public ushort TransformId;
        public DateTime TransformUntil;         // when the form's LifeTime runs out
        public ushort RegisterTransformId;
        /// <summary>The end of the bag: its slots run from SLOT_INVEN_POS up to here (24 slots), as the client reads it.</summary>
        public ushort InvenMaxSize = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS + 24;
        public ushort WareHouseMaxSize = 20;
        public ulong RestExp;
        public Dictionary<ushort, Item> Items = new Dictionary<ushort, Item>();
        public List<Item> Warehouse = new List<Item>();
        public Dictionary<ushort, long> Points = new Dictionary<ushort, long>();
        public Dictionary<ushort, BOOTY_INFO> Booty = new Dictionary<ushort, BOOTY_INFO>();
        /// <summary>Achievement progress by AchieveId: the process step reached and its progress.</summary>
        public Dictionary<ushort, ACHIEVE_INFO> Achieves = new Dictionary<ushort, ACHIEVE_INFO>();
        public Dictionary<byte, ushort> QuickSlots = new Dictionary<byte, ushort>();
        /// <summary>Skills learnt: SkillId -> level; and when each is ready again after its last use.</summary>
        public Dictionary<ushort, byte> Skills = new Dictionary<ushort, byte>();
        public Dictionary<ushort, DateTime> SkillReady = new Dictionary<ushort, DateTime>();
        public Dictionary<ushort, QUEST_INFO> Quests = new Dictionary<ushort, QUEST_INFO>();
        public List<ushort> CompletedQuests = new List<ushort>();
        public ushort TalkNpcId;                // the NPC last talked to: its quests may be received
        public Dictionary<ushort, ATTEND_INFO> Attend = new Dictionary<ushort, ATTEND_INFO>();
        public Dictionary<ushort, ushort> CashBuyCount = new Dictionary<ushort, ushort>();
        public List<ulong> Friends = new List<ulong>();
        /// <summary>Characters that asked to become this one's friend and wait for its answer.</summary>
        public List<ulong> FriendAsks = new List<ulong>();
        public List<string> UsedCoupons = new List<string>();
        /// <summary>The party's leader (0: in no party) and the invitations this character sent and waits on.</summary>
        public ulong PartyOwner;
        public List<ulong> PartyAsked = new List<ulong>();
        /// <summary>The living-contents tool cast (0: none), until when, and whether with a bait.</summary>
        public ushort LivingItemId;
        public DateTime LivingUntil;
        public bool LivingBait;
        /// <summary>The day each attendance book was last claimed.</summary>
        public Dictionary<ushort, DateTime> AttendDay = new Dictionary<ushort, DateTime>();
        /// <summary>The character's own events (characterevent Id) and when each ends.</summary>
        public Dictionary<ushort, DateTime> Events = new Dictionary<ushort, DateTime>();
        /// <summary>Cash purchases counted for the calendar's events ("gift"/"cash" + event Id).</summary>
        public Dictionary<string, int> EventBuys = new Dictionary<string, int>();
        /// <summary>Territories run today, by type.</summary>
        public Dictionary<ushort, ushort> TerritoryCount = new Dictionary<ushort, ushort>();
        /// <summary>The territories by type (Grade 0: none built yet; State 0 idle, 1 started, 2 its reward waits) and when each started one is done.</summary>
        public Dictionary<ushort, CHARACTER_TERRITORY> Territories = new Dictionary<ushort, CHARACTER_TERRITORY>();
        public Dictionary<ushort, DateTime> TerritoryDone = new Dictionary<ushort, DateTime>();
        /// <summary>The influences on the character (by InfluenceId) until they run out.</summary>
        public Dictionary<ushort, Buff> Buffs = new Dictionary<ushort, Buff>();
        /// <summary>The mail box, newest first.</summary>
        public List<Mail> Mails = new List<Mail>();
        /// <summary>The day of its last map entry: a new day counts for the login achievements.</summary>
        public DateTime LoginDay;

        public long Point(ushort Type)
        {
            long V;
            return Points.TryGetValue(Type, out V) ? V : 0;
        }

        public POINT_INFO PointInfo(ushort Type)
        {
            POINT_INFO P = new POINT_INFO();
            P.Type = Type;
            P.Balance = Point(Type);
            return P;
        }

        public Item ItemAt(ushort Pos)
        {
            Item I;
            return Items.TryGetValue(Pos, out I) ? I : null;
        }

        public int MaxHp { get { return 100 + Lev * 20; } }
        public int MaxMp { get { return 50 + Lev * 10; } }
        public long MaxExp { get { return 100L * Lev * Lev; } }
        public uint GearScore { get { return LevScore + ItemScore; } }
        public uint LevScore { get { return (uint)Lev * 10; } }
        public uint ItemScore
        {
            get
            {
                uint Score = 0;
                foreach (Item I in Items.Values)
                    if (I.Pos < (ushort)EITEM_EQUIP.EQUIP_SLOT_END)
                        Score += 20u + I.Enhanced * 5u;
                return Score;
            }
        }

        public CHARACTER_INFO Info()
        {
            CHARACTER_INFO C = new CHARACTER_INFO();
            C.Id = Id; C.Idx = Idx; C.szName = Name; C.Race = Race; C.Class = Class; C.Gender = Gender;
            C.Hair = Hair; C.Country = Country; C.Lev = Lev; C.Exp = Exp; C.MaxExp = MaxExp; C.FieldId = FieldId;
            C.PosX = PosX; C.PosY = PosY; C.DirX = DirX; C.DirY = DirY;
            C.CurHp = Math.Min(Hp, MaxHp); C.MaxHp = MaxHp; C.CurMp = Math.Min(Mp, MaxMp); C.MaxMp = MaxMp;
            C.CurTp = Tp; C.MaxTp = 100; C.MoveSpeed = MoveSpeed; C.AttackSpeed = 1f; C.Size = 1f;
            C.State = State; C.PvpState = PvpState; C.Options = Options; C.TransformId = TransformId;
            C.RegisterTransformId = RegisterTransformId; C.GearScore = GearScore;
            // the level the registered form is held at (the form it is in is that one)
            BOOTY_INFO Form;
            C.TransformLev = Booty.TryGetValue(RegisterTransformId, out Form) ? Form.Lev : (ushort)0;
            return C;
        }

        public CHARACTERLIST_INFO ListInfo()
        {
            CHARACTERLIST_INFO C = new CHARACTERLIST_INFO();
            C.Idx = Idx; C.szName = Name; C.Race = Race; C.Class = Class; C.Gender = Gender; C.Hair = Hair;
            C.Lev = Lev; C.FieldId = FieldId; C.GearScore = GearScore;
            return C;
        }

        public List<EQUIPITEM_INFO> EquipInfos()
        {
            List<EQUIPITEM_INFO> L = new List<EQUIPITEM_INFO>();
            foreach (Item I in Items.Values)
            {
                if (I.Pos >= (ushort)EITEM_EQUIP.EQUIP_SLOT_END)
                    continue;
                EQUIPITEM_INFO E = new EQUIPITEM_INFO();
                E.ItemId = I.ItemId; E.Pos = I.Pos; E.Enhanced = I.Enhanced;
                L.Add(E);
            }
            return L;
        }

        public PARTYMEMBER_INFO PartyInfo(bool bConnect)
        {
            PARTYMEMBER_INFO P = new PARTYMEMBER_INFO();
            P.Idx = Idx; P.Id = Id; P.szName = Name; P.Race = Race; P.Class = Class; P.Gender = Gender; P.Country = Country;
            P.Lev = Lev; P.GearScore = GearScore; P.CurHp = Math.Min(Hp, MaxHp); P.MaxHp = MaxHp; P.FieldId = FieldId;
            P.bConnect = (byte)(bConnect ? 1 : 0); P.bLeader = (byte)(PartyOwner == Idx ? 1 : 0);
            return P;
        }

        public FRIEND_INFO FriendInfo(bool bConnect)
        {
            FRIEND_INFO F = new FRIEND_INFO();
            F.Idx = Idx; F.szName = Name; F.Race = (byte)Race; F.Class = (byte)Class; F.Gender = Gender;
            F.Lev = Lev; F.GearScore = GearScore; F.bConnect = (byte)(bConnect ? 1 : 0);
            return F;
        }
    }

    /// <summary>An item put up for sale in the market.</summary>
    public class Listing
    {
        public ulong Idx;
        public ulong SellerIdx;
        public Item Item;
        public long Price;
        public DateTime RegDt;
        /// <summary>0 on sale, 1 sold (the seller may collect the pay), 2 collected.</summary>
        public byte State;
        public ulong BuyerIdx;
    }

    public class MarketLog
    {
        public ulong Idx;
        public ulong CharacterIdx;
        public Listing Listing;
        /// <summary>1 sold (the seller's log), 2 bought (the buyer's log).</summary>
        public byte State;
    }

    /// <summary>What a mail carries until it is taken: as a reward pays it (Type 1 item, 2 currency, 3 booty; Id; Amount).</summary>
    public struct MailAttach
    {
        public int Type;
        public ushort Id;
        public long Amount;
    }

    /// <summary>A mail in a character's mail box, kept Server.MAIL_KEEP_DAYS from RegDt.</summary>
    public class Mail
    {
        public ulong Idx;
        public string Sender, Title, Contents;
        public bool Read;
        public DateTime RegDt;
        public List<MailAttach> Attach = new List<MailAttach>();
    }

    /// <summary>A store order: issued with a payload, then paid (delivered) or cancelled.</summary>
    public class Order
    {
        public ulong Idx;
        public ulong CharacterIdx;
        public ushort ProductId;
        public string Payload;
        /// <summary>0 waiting for the store, 1 paid and delivered, 2 cancelled.</summary>
        public byte State;
        public DateTime RegDt;
    }

    /// <summary>A row of the item table the server needs: what kind of item, how many stack, its price.</summary>
    public struct ItemRow
    {
        public ushort Id;
        public ushort Type;
        public ushort SubType;
        public uint Stack;
        public int Price;
        /// <summary>What a potion restores (SItemDEF.Value).</summary>
        public int Value;
        /// <summary>A mount: its model has a vehicledef row.</summary>
        public bool Vehicle;
        /// <summary>The equip slot its SItemLimit row names, or -1.</summary>
        public int LimitEquip;
        /// <summary>The class and the lowest level its SItemLimit row names (0: any).</summary>
        public ushort LimitClass;
        public ushort LimitMinLev;
        /// <summary>The box group it belongs to (SItemBox.GroupId; 0: none).</summary>
        public ushort GroupId;
        public ushort Durability;
        /// <summary>Its SItemDecompose rows and its SItemEnhance rows (0: none).</summary>
        public ushort DecomposeId, EnhanceId;
        /// <summary>Its grade and its workshop rows: SItemReforge, SItemPolishing, SItemCraft (0: none).</summary>
        public ushort Grade, ReforgeId, PolishingId, CraftId;
    }

    /// <summary>A product of the cash shop (an SCashProduct row): its price in a currency (CASH: real money, sold only through the store), what it gives (its SCashProductitemList rows) and how often a character may buy it (0: no limit).</summary>
    public class Product
    {
        public ushort ProductId;
        public ushort Category;
        public ushort PriceType;
        public long Price;
        public List<SCashProductitemList> Goods = new List<SCashProductitemList>();
        public ushort MaxBuy;
    }

    /// <summary>An achievement: its steps are SAchieveProcess rows (Progress to reach, RewardId to pay).</summary>
    public class AchieveDef
    {
        public ushort AchieveId;
        /// <summary>The first step (SAchieveProcess); each step names the next.</summary>
        public ushort FirstProcessId;
    }

    /// <summary>Everything the server stand-in knows; every handler runs under Server.Lock.</summary>
    public class ServerState
    {
        public readonly Dictionary<string, Account> AccountsByUid = new Dictionary<string, Account>();
        public readonly Dictionary<ulong, Character> Characters = new Dictionary<ulong, Character>();
        public readonly Dictionary<ulong, Listing> Market = new Dictionary<ulong, Listing>();
        public readonly Dictionary<ushort, ItemRow> ItemTable = new Dictionary<ushort, ItemRow>();
        public readonly List<Product> Products = new List<Product>();
        public readonly List<AchieveDef> AchieveDefs = new List<AchieveDef>();
        /// <summary>The server groups shown at the server select (Idx, name).</summary>
        public readonly List<KeyValuePair<ushort, string>> ServerGroups = new List<KeyValuePair<ushort, string>>();
        public readonly List<string> Coupons = new List<string>();
        /// <summary>Market history (MARKETITEMLOG_INFO): sales and purchases by character.</summary>
        public readonly List<MarketLog> MarketLogs = new List<MarketLog>();
        /// <summary>Store orders by payload (REQ_PAYMENT_PAYLOAD), in order.</summary>
        public readonly List<Order> Orders = new List<Order>();
        ulong m_NextOrder = 1;
        public ulong NewOrderIdx() { return m_NextOrder++; }

        ulong m_NextAccount = 1000;
        // character numbers of one start never come again in a later one: the client keeps its saves (the guide's step) by them
        ulong m_NextCharacter = (ulong)DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond * 100;
        uint m_NextId = 100;
        long m_NextItem = 90000;
        ulong m_NextListing = 1;
        ulong m_NextMail = 1;

        public ulong NewAccountIdx() { return ++m_NextAccount; }
        public ulong NewCharacterIdx() { return ++m_NextCharacter; }
        public uint NewObjectId() { return ++m_NextId; }
        public long NewItemIdx() { return ++m_NextItem; }
        public ulong NewListingIdx() { return m_NextListing++; }
        public ulong NewMailIdx() { return m_NextMail++; }

        public ServerState(string DataDir)
        {
            ServerGroups.Add(new KeyValuePair<ushort, string>(1, "Loopback"));
            ServerGroups.Add(new KeyValuePair<ushort, string>(2, "Loopback 2"));
            LoadItems(DataDir);
            // the cash shop: the SCashProduct rows, priced in their PriceId currency, giving their SCashProductitemList rows
            Table CashGoods = Table.Load(DataDir, "cashproductitemlist");
            foreach (Dictionary<string, string> Row in CashProduct.Rows)
            {
                Product Pr = new Product { ProductId = (ushort)Table.Num(Row, "Id"), Category = (ushort)Table.Num(Row, "Category"), PriceType = (ushort)Table.Num(Row, "PriceId"), Price = Table.Num(Row, "Price"), MaxBuy = (ushort)Table.Num(Row, "LimitCount") };
                foreach (Dictionary<string, string> G in CashGoods.Rows)
                    if (Table.Num(G, "ProductId") == Pr.ProductId)
                        Pr.Goods.Add(new SCashProductitemList { ProductId = Pr.ProductId, Type = (byte)Table.Num(G, "Type"), Id = (ushort)Table.Num(G, "Id"), Amount = (uint)Table.Num(G, "Amount") });
                Products.Add(Pr);
            }
            if (Products.Count == 0)
            {
                Product Pr = new Product { ProductId = 1, Category = (ushort)ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS, PriceType = (ushort)EPOINT_TYPE.CRISTAL, Price = 100 };
                Pr.Goods.Add(new SCashProductitemList { ProductId = 1, Type = (byte)EPROPERTY_TYPE.ITEM, Id = FirstItemOfType(13, 3), Amount = 1 });
                Products.Add(Pr);
            }
            // achievements: SAchieveDEF rows, else two of our own
            foreach (Dictionary<string, string> Row in AchieveDef.Rows)
                AchieveDefs.Add(new AchieveDef { AchieveId = (ushort)Table.Num(Row, "Id"), FirstProcessId = (ushort)Table.Num(Row, "ProcessId") });
            if (AchieveDefs.Count == 0)
            {
                AchieveDefs.Add(new AchieveDef { AchieveId = 1, FirstProcessId = 11 });
                AchieveProcess.Rows.Add(new Dictionary<string, string> { { "ProcessId", "11" }, { "NextProcessId", "0" }, { "Progress", "1" }, { "RewardId", "1" } });
                AchieveReward.Rows.Add(new Dictionary<string, string> { { "RewardId", "1" }, { "Type", "2" }, { "ItemId", "1" }, { "Amount", "1000" } });
            }
            Coupons.Add("WELCOME");
        }

        public Table SkillDef, SkillLearn, TransformDef, MonsterDef, Influences, QuestDef, QuestProcess, QuestReward;
        public Table IndunDef, ArenaEvent, CharacterEvent, TerritoryDef, TerritoryMaterial, TerritoryReward, GuildBoss, AttendDef, AttendReward, LivingContents, LivingBait, Catches, IndunFields;
        /// <summary>The regen table of the server (World/regen.tsv): where NPCs and monsters stand.</summary>
        public readonly List<Spawn> Spawns = new List<Spawn>();
        public Table AchieveDef, AchieveProcess, AchieveReward, PointDef, PointUse, CashProduct, ItemMaking, ItemBox, ItemMarket, BootyDef, BootyExpTable, BootyExpPrice;
        public Table ItemMakingRecipe, ItemDecompose, ItemAlchemy, ItemEnhance, ItemEnhanceMaterial;
        public Table ItemReforge, ItemReforgeExp, ItemCraft, ItemCraftPrice, ItemPolishing, ItemPolishingPrice, ItemDescent;
        /// <summary>The server's achievement table (World/achieve.tsv): the deed that moves each achievement; its booty table (World/booty.tsv): the items that fall with a bootydef row's card.</summary>
        public Table AchieveDeeds, BootyItems;
        /// <summary>The server's shop table (World/shop.tsv): the goods of each NPC shop.</summary>
        public Table Shops;
        public Table IndunReward;

        void LoadTables(string DataDir)
        {
            AchieveDef = Table.Load(DataDir, "achievedef");
            SkillDef = Table.Load(DataDir, "skilldef");
            SkillLearn = Table.Load(DataDir, "skilllearn");
            TransformDef = Table.Load(DataDir, "transformdef");
            MonsterDef = Table.Load(DataDir, "monsterdef");
            QuestDef = Table.Load(DataDir, "questdef");
            QuestProcess = Table.Load(DataDir, "questprocess");
            QuestReward = Table.Load(DataDir, "questreward");
            IndunDef = Table.Load(DataDir, "indundef");
            IndunReward = Table.Load(DataDir, "indunreward");
            ArenaEvent = Table.Load(DataDir, "arenaevent");
            CharacterEvent = Table.Load(DataDir, "characterevent");
            TerritoryDef = Table.Load(DataDir, "territorydef");
            TerritoryMaterial = Table.Load(DataDir, "territorymateriallist");
            TerritoryReward = Table.Load(DataDir, "territoryrewardlist");
            GuildBoss = Table.Load(DataDir, "guildboss");
            AttendDef = Table.Load(DataDir, "attenddef");
            AttendReward = Table.Load(DataDir, "attendrewardlist");
            LivingContents = Table.Load(DataDir, "characterlivingcontents");
            LivingBait = Table.Load(DataDir, "characterlivingcontentsbaitlist");
            // the server's own tables: what the client's tables do not say (where things stand, what a skill or item puts on)
            string WorldDir = Path.Combine(AppContext.BaseDirectory, "World");
            Influences = Table.Load(WorldDir, "influence");
            Catches = Table.Load(WorldDir, "catch");
            IndunFields = Table.Load(WorldDir, "indun");
            AchieveDeeds = Table.Load(WorldDir, "achieve");
            BootyItems = Table.Load(WorldDir, "booty");
            Shops = Table.Load(WorldDir, "shop");
            foreach (Dictionary<string, string> R in Table.Load(WorldDir, "regen").Rows)
                Spawns.Add(new Spawn
                {
                    RegenId = (ushort)Table.Num(R, "RegenId"), FieldId = (ushort)Table.Num(R, "FieldId"), MonsterId = (ushort)Table.Num(R, "MonsterId"),
                    NpcId = (ushort)Table.Num(R, "NpcId"), PosX = (float)Table.Real(R, "PosX"), PosY = (float)Table.Real(R, "PosY"),
                    Radius = (float)Table.Real(R, "Radius"), Count = (int)Table.Num(R, "Count", 1), RespawnSec = (int)Table.Num(R, "RespawnSec"),
                });
            AchieveProcess = Table.Load(DataDir, "achieveprocess");
            AchieveReward = Table.Load(DataDir, "achievereward");
            PointDef = Table.Load(DataDir, "pointdef");
            PointUse = Table.Load(DataDir, "pointuse");
            CashProduct = Table.Load(DataDir, "cashproduct");
            ItemMaking = Table.Load(DataDir, "itemmaking");
            ItemMakingRecipe = Table.Load(DataDir, "itemmakingrecipe");
            ItemDecompose = Table.Load(DataDir, "itemdecompose");
            ItemAlchemy = Table.Load(DataDir, "itemalchemy");
            ItemEnhance = Table.Load(DataDir, "itemenhance");
            ItemEnhanceMaterial = Table.Load(DataDir, "itemenhancematerial");
            ItemReforge = Table.Load(DataDir, "itemreforge");
            ItemReforgeExp = Table.Load(DataDir, "itemreforgeexp");
            ItemCraft = Table.Load(DataDir, "itemcraft");
            ItemCraftPrice = Table.Load(DataDir, "itemcraftprice");
            ItemPolishing = Table.Load(DataDir, "itempolishing");
            ItemPolishingPrice = Table.Load(DataDir, "itempolishingprice");
            ItemDescent = Table.Load(DataDir, "itemdescent");
            ItemBox = Table.Load(DataDir, "itembox");
            ItemMarket = Table.Load(DataDir, "itemmarket");
            BootyDef = Table.Load(DataDir, "bootydef");
            BootyExpTable = Table.Load(DataDir, "bootyexptable");
            BootyExpPrice = Table.Load(DataDir, "bootyexppricetable");
            Table Limits = Table.Load(DataDir, "itemlimit");
            Table Vehicles = Table.Load(DataDir, "vehicledef");
            Table Items = Table.Load(DataDir, "itemdef");
            foreach (Dictionary<string, string> Row in Items.Rows)
            {
                ItemRow R = new ItemRow();
                R.Id = (ushort)Table.Num(Row, "Id");
                R.Type = (ushort)Table.Num(Row, "Type");
                R.SubType = (ushort)Table.Num(Row, "SubType");
                R.Stack = (uint)Math.Max(1, Table.Num(Row, "Amount", 1));
                R.Price = (int)Table.Num(Row, "Price");
                R.Value = (int)Table.Num(Row, "Value");
                R.Vehicle = Vehicles.Find("Id", Table.Num(Row, "ModelId", -1)) != null;
                R.GroupId = (ushort)Table.Num(Row, "GroupId");
                R.Durability = (ushort)Table.Num(Row, "Durability");
                R.DecomposeId = (ushort)Table.Num(Row, "DecomposeId");
                R.EnhanceId = (ushort)Table.Num(Row, "EnhanceId");
                R.Grade = (ushort)Table.Num(Row, "Grade");
                R.ReforgeId = (ushort)Table.Num(Row, "ReforgeId");
                R.PolishingId = (ushort)Table.Num(Row, "PolishingId");
                R.CraftId = (ushort)Table.Num(Row, "CraftId");
                long LimitId = Table.Num(Row, "LimitId");
                Dictionary<string, string> L = LimitId == 0 ? null : Limits.Find("Id", LimitId);
                R.LimitEquip = L == null ? -1 : (int)Table.Num(L, "Equip", -1);
                R.LimitClass = L == null ? (ushort)0 : (ushort)Table.Num(L, "Class");
                R.LimitMinLev = L == null ? (ushort)0 : (ushort)Table.Num(L, "MinLev");
                if (R.Id != 0)
                    ItemTable[R.Id] = R;
            }
        }

        void LoadItems(string DataDir)
        {
            LoadTables(DataDir);
            if (ItemTable.Count > 0)
                return;
            string Path_ = DataDir == null ? null : Path.Combine(DataDir, "datafile_sea", "itemdef.tsv");
            if (Path_ != null && File.Exists(Path_))
            {
                string[] Lines = File.ReadAllLines(Path_);
                if (Lines.Length > 2)
                {
                    string[] Names = Lines[1].Split('\t');
                    int iId = Array.IndexOf(Names, "Id"), iType = Array.IndexOf(Names, "Type"), iSub = Array.IndexOf(Names, "SubType");
                    int iAmount = Array.IndexOf(Names, "Amount"), iPrice = Array.IndexOf(Names, "Price");
                    for (int i = 2; i < Lines.Length; ++i)
                    {
                        string[] F = Lines[i].Split('\t');
                        ushort Id;
                        if (F.Length <= iId || !ushort.TryParse(F[iId], out Id))
                            continue;
                        ItemRow R = new ItemRow();
                        R.Id = Id;
                        R.Type = Get(F, iType);
                        R.SubType = Get(F, iSub);
                        R.Stack = Math.Max(1u, (uint)Get(F, iAmount));
                        R.Price = Get(F, iPrice);
                        ItemTable[Id] = R;
                    }
                }
            }
            if (ItemTable.Count == 0)
            {
                ItemTable[1] = new ItemRow { Id = 1, Type = 1, SubType = 1, Stack = 1, Price = 100 };
                ItemTable[2] = new ItemRow { Id = 2, Type = 3, SubType = 1, Stack = 99, Price = 10 };
                ItemTable[3] = new ItemRow { Id = 3, Type = 13, SubType = 0, Stack = 10, Price = 5 };
            }
        }

        static ushort Get(string[] F, int i)
        {
            ushort V;
            return (i >= 0 && i < F.Length && ushort.TryParse(F[i], out V)) ? V : (ushort)0;
        }

        ushort FirstItemOfType(ushort Type, ushort Fallback)
        {
            foreach (ItemRow R in ItemTable.Values)
                if (R.Type == Type)
                    return R.Id;
            return ItemTable.ContainsKey(Fallback) ? Fallback : (ushort)1;
        }

        public ItemRow Row(ushort ItemId)
        {
            ItemRow R;
            if (ItemTable.TryGetValue(ItemId, out R))
                return R;
            return new ItemRow { Id = ItemId, Stack = 1 };
        }

        /// <summary>Equip slot an item of this table type goes to, or -1 when it cannot be worn.</summary>
        public int EquipSlotOf(ushort ItemId)
        {
            ItemRow Def = Row(ItemId);
            if (Def.Vehicle)
                return (int)EITEM_EQUIP.EQUIP_SLOT_PET;   // a mount is ridden from the pet slot
            if (Def.LimitEquip >= 0 && Def.LimitEquip < (int)EITEM_EQUIP.EQUIP_SLOT_END && (Def.Type >= 1 && Def.Type <= 11 || Def.Type == (ushort)EITEM_TYPE.ITEM_TYPE_SPECIAL))
                return Def.LimitEquip;
            switch ((EITEM_TYPE)Def.Type)
            {
                case EITEM_TYPE.ITEM_TYPE_WEAPON: return (int)EITEM_EQUIP.EQUIP_SLOT_RWEAPON;
                case EITEM_TYPE.ITEM_TYPE_ARMOR: return (int)EITEM_EQUIP.EQUIP_SLOT_BODY;
                case EITEM_TYPE.ITEM_TYPE_SHIELD: return (int)EITEM_EQUIP.EQUIP_SLOT_LWEAPON;
            }
            return -1;
        }

        /// <summary>A new character with its starting kit: a weapon worn, a fishing rod held, some items and currencies.</summary>
        public Character CreateCharacter(Account Owner, string Name, ushort Race, ushort Class, byte Gender, byte Hair)
        {
            Character C = new Character();
            C.Idx = NewCharacterIdx();
            C.Id = NewObjectId();
            C.Owner = Owner;
            C.Name = Name; C.Race = Race; C.Class = Class; C.Gender = Gender; C.Hair = Hair;
            C.Points[(ushort)EPOINT_TYPE.GOLD] = 10000;
            C.Points[(ushort)EPOINT_TYPE.CRISTAL] = 1000;
            C.Points[(ushort)EPOINT_TYPE.ACTION_POINT] = 100;
            C.Points[(ushort)EPOINT_TYPE.ARENA_POINT] = 10;     // maxpointlist's ARENA_POINT: one an arena challenge
            // the starting kit: one of each item of the table (up to 12; a pet in the pet slots), and the first weapon its class may use worn
            int Kit = 0;
            foreach (ItemRow R in ItemTable.Values)
            {
                if (Kit++ >= 12)
                    break;
                AddItem(C, R.Id, Math.Min(R.Stack, 5u));
            }
            foreach (ItemRow R in ItemTable.Values)
            {
                if (EquipSlotOf(R.Id) == (int)EITEM_EQUIP.EQUIP_SLOT_RWEAPON && (R.LimitClass == 0 || R.LimitClass == Class))
                {
                    Item W = NewItem(R.Id, 1);
                    W.Pos = (ushort)EITEM_EQUIP.EQUIP_SLOT_RWEAPON;
                    C.Items[W.Pos] = W;
                    break;
                }
            }
            // the workshop's pieces past the kit: two of each item that reforges and two of each reforge and craft material,
            // then one of each costume that crafts (costume craft)
            foreach (ItemRow R in ItemTable.Values)
                if (R.ReforgeId != 0)
                    AddItem(C, R.Id, 2);
            foreach (Dictionary<string, string> M in ItemReforgeExp.Rows.Concat(ItemCraftPrice.Rows).DistinctBy(M => Table.Num(M, "ItemId")))
                AddItem(C, (ushort)Table.Num(M, "ItemId"), 2);
            foreach (ItemRow R in ItemTable.Values)
                if (R.Type == (ushort)EITEM_TYPE.ITEM_TYPE_EQUIP_COSTUME && R.CraftId != 0)
                    AddItem(C, R.Id, 1);
            // the kit's first living-contents tool (the fishing rod) is held in the tool slot
            foreach (Item I in new List<Item>(C.Items.Values))
            {
                if (LivingContents.Find("ItemId", I.ItemId) != null)
                {
                    C.Items.Remove(I.Pos);
                    I.Pos = (ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS;
                    C.Items[I.Pos] = I;
                    break;
                }
            }
            // the first two potions of the kit that its class may use at level 1 on the bottom bar's potion slots (HP, then SP)
            byte Quick = (byte)EQUICK_SLOT.QUICK_HP;
            foreach (Item I in C.Items.Values)
            {
                ItemRow P = Row(I.ItemId);
                if (Quick <= (byte)EQUICK_SLOT.QUICK_SP && P.Type == (ushort)EITEM_TYPE.ITEM_TYPE_POTION && (P.LimitClass == 0 || P.LimitClass == Class) && P.LimitMinLev <= 1 && !C.QuickSlots.ContainsValue(I.ItemId))
                    C.QuickSlots[Quick++] = I.ItemId;
            }
            // the skills it starts with: the first step of each skill group of its class (skilllearn),
            // but for those of Type 0, which are learnt for gold
            foreach (Dictionary<string, string> L in SkillLearn.Rows)
            {
                Dictionary<string, string> S = SkillDef.Find("Id", Table.Num(L, "SkillId"));
                if (Table.Num(L, "Class") == Class && S != null && Table.Num(S, "Type") != 0 && Table.Num(S, "GroupStep") <= 1)
                    C.Skills[(ushort)Table.Num(S, "Id")] = 1;
            }
            // and on the bottom bar's skill slots (EQUICK_SLOT 0, 1, ... below the potions)
            byte SkillSlot = 0;
            foreach (ushort SkillId in C.Skills.Keys)
                if (SkillSlot < (byte)EQUICK_SLOT.QUICK_HP)
                    C.QuickSlots[SkillSlot++] = SkillId;
            // achievements: none claimed, no progress yet (the deeds move it, Server.AchieveDeed)
            foreach (AchieveDef A in AchieveDefs)
                C.Achieves[A.AchieveId] = new ACHIEVE_INFO { AchieveId = A.AchieveId };
            Characters[C.Idx] = C;
            Owner.Characters.Add(C);
            return C;
        }

        public Item NewItem(ushort ItemId, uint Amount)
        {
            Item I = new Item();
            I.Idx = NewItemIdx();
            I.ItemId = ItemId;
            I.Amount = Amount;
            I.Durability = Row(ItemId).Durability;
            return I;
        }

        /// <summary>The first free slot for ItemId (0: none): a pet's (ITEM_TYPE_PET) in the pet slots, anything else's in the bag.</summary>
        public ushort FreeSlot(Character C, ushort ItemId = 0)
        {
            for (ushort p = FirstSlot(ItemId); p < EndSlot(C, ItemId); ++p)
                if (!C.Items.ContainsKey(p))
                    return p;
            return 0;
        }

        ushort FirstSlot(ushort ItemId) { return Row(ItemId).Type == (ushort)EITEM_TYPE.ITEM_TYPE_PET ? (ushort)EITEM_SLOT_POS.SLOT_PET_POS : (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; }
        ushort EndSlot(Character C, ushort ItemId) { return Row(ItemId).Type == (ushort)EITEM_TYPE.ITEM_TYPE_PET ? (ushort)EITEM_SLOT_POS.SLOT_TOTAL_PET : C.InvenMaxSize; }

        /// <summary>Whether Amount of ItemId fits in the bag (a pet: the pet slots): the room left on its stacks and in the empty slots.</summary>
        public bool Fits(Character C, ushort ItemId, uint Amount)
        {
            uint Stack = Row(ItemId).Stack;
            long Room = 0;
            for (ushort p = FirstSlot(ItemId); p < EndSlot(C, ItemId); ++p)
            {
                Item I;
                if (!C.Items.TryGetValue(p, out I)) Room += Stack;
                else if (I.ItemId == ItemId) Room += Math.Max(0, (long)Stack - I.Amount);
            }
            return Room >= Amount;
        }

        /// <summary>Puts Amount of ItemId into the bag (a pet: a pet slot; stacking first); returns the slots changed, null when it does not fit.</summary>
        public List<Item> AddItem(Character C, ushort ItemId, uint Amount)
        {
            List<Item> Changed = new List<Item>();
            uint Stack = Row(ItemId).Stack;
            if (Stack > 1)
            {
                foreach (Item I in C.Items.Values)
                {
                    if (Amount == 0)
                        break;
                    if (I.ItemId != ItemId || I.Pos < (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS || I.Amount >= Stack)
                        continue;
                    uint Add = Math.Min(Amount, Stack - I.Amount);
                    I.Amount += Add;
                    Amount -= Add;
                    Changed.Add(I);
                }
            }
            while (Amount > 0)
            {
                ushort Slot = FreeSlot(C, ItemId);
                if (Slot == 0)
                    return Changed.Count == 0 ? null : Changed;
                Item I = NewItem(ItemId, Math.Min(Amount, Stack));
                I.Pos = Slot;
                Amount -= I.Amount;
                C.Items[Slot] = I;
                Changed.Add(I);
            }
            return Changed;
        }

        public Character FindByName(string Name)
        {
            foreach (Character C in Characters.Values)
                if (string.Equals(C.Name, Name, StringComparison.OrdinalIgnoreCase))
                    return C;
            return null;
        }
    }
}
