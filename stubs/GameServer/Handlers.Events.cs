// Stands in for the game's server: the events. The server's calendar (World/event.tsv: server
// bonus events, achievement events, gift events and cash item events, each from a time after the
// server starts for a while) goes out when the character enters the map and as each event starts
// and ends; event dungeons and arenas are those of indundef and arenaevent; the character's own
// events come from characterevent; the territory list from territorydef, started again each day.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    /// <summary>A row of the server's event calendar: Kind server (Type ESERVEREVENT_TYPE, Bonus), achieve (Type the achievement), gift (Type EGIFTEVENT), cash (Id the cash shop category, Max the buys).</summary>
    public class GameEvent
    {
        public string Kind;
        public uint Id;
        public ushort Type, Max;
        public float Bonus;
        public short Banner;
        public DateTime Start, End;
        public bool Started, Ended;

        public bool On(DateTime Now) { return Start <= Now && Now < End; }
        public uint LeftSeconds { get { return (uint)Math.Max(0, (End - DateTime.UtcNow).TotalSeconds); } }
    }

    public partial class Server
    {
        public const ushort EVENT_STATE_OPEN = 1;
        public readonly List<GameEvent> Calendar = new List<GameEvent>();
        DateTime m_Today = DateTime.UtcNow.Date;

        void LoadCalendar()
        {
            DateTime Now = DateTime.UtcNow;
            foreach (Dictionary<string, string> R in Table.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "World"), "event").Rows)
            {
                DateTime Start = Now.AddSeconds(Table.Num(R, "StartSec"));
                Calendar.Add(new GameEvent
                {
                    Kind = R["Kind"], Id = (uint)Table.Num(R, "Id"), Type = (ushort)Table.Num(R, "Type"), Bonus = (float)Table.Real(R, "Bonus"),
                    Banner = (short)Table.Num(R, "Banner"), Max = (ushort)Table.Num(R, "Max"), Start = Start, End = Start.AddSeconds(Table.Num(R, "LastSec")),
                });
            }
        }

        List<GameEvent> EventsOn(string Kind)
        {
            DateTime Now = DateTime.UtcNow;
            return Calendar.FindAll(e => e.Kind == Kind && e.On(Now));
        }

        /// <summary>The bonus of the server events of Type running now (1 without one).</summary>
        public float EventBonus(ESERVEREVENT_TYPE Type)
        {
            float Bonus = 1f;
            foreach (GameEvent E in EventsOn("server"))
                if (E.Type == (ushort)Type) Bonus = Math.Max(Bonus, E.Bonus);
            return Bonus;
        }

        static uint SecondsToMidnight { get { return (uint)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds; } }

        void RegisterEvents()
        {
            On(EPAKCETCMD.REQ_ACHIEVEEVENTLIST, (C, P) =>
            {
                List<ACHIEVEEVENT_INFO> Events; List<ACHIEVEEVENTPROCESS_INFO> Stages;
                AchieveEvents(out Events, out Stages);
                Send(C, new ANS_ACHIEVEEVENTLIST { Header = H(EPAKCETCMD.ANS_ACHIEVEEVENTLIST, C.Character == null ? ERR_FAIL : (short)0), AchieveEventNum = (ushort)Events.Count, AchieveEventProcessNum = (ushort)Stages.Count }, Events, Stages);
            });
            On(EPAKCETCMD.REQ_GIFTLIST, (C, P) =>
            {
                List<GIFT_INFO> Gifts = C.Character == null ? new List<GIFT_INFO>() : GiftsOf(C.Character);
                Send(C, new ANS_GIFTLIST { Header = H(EPAKCETCMD.ANS_GIFTLIST, C.Character == null ? ERR_FAIL : (short)0), GiftNum = (ushort)Gifts.Count }, Gifts);
            });
            On(EPAKCETCMD.REQ_CASHITEMEVENTLIST, (C, P) =>
            {
                List<CASHSHOPITEMEVENT> L = C.Character == null ? new List<CASHSHOPITEMEVENT>() : CashEventsOf(C.Character);
                Send(C, new ANS_CASHITEMEVENTLIST { Header = H(EPAKCETCMD.ANS_CASHITEMEVENTLIST, C.Character == null ? ERR_FAIL : (short)0), CashItemEventNum = (ushort)L.Count }, L);
            });
            On(EPAKCETCMD.REQ_CHARACTEREVENT, CharacterEvent);
            On(EPAKCETCMD.REQ_CHARACTERINDUNRANKINGLIST, CharacterIndunRankingList);
            On(EPAKCETCMD.REQ_TERRITORY, StartTerritory);
            On(EPAKCETCMD.REQ_TERRITORYREWARD, TerritoryReward);
            On(EPAKCETCMD.REQ_UPGRADETERRITORY, UpGradeTerritory);
        }

        //==================================================================================
        // what goes out on entering the map, and as the calendar turns
        //==================================================================================
        /// <summary>SYN_EVENTLIST: the event dungeons of indundef (event, PvP, guild war, siege, battle) and the arenas of arenaevent, open until midnight.</summary>
        void SendEventList(Connection C)
        {
            List<INDUNEVENT_INFO> Indun = new List<INDUNEVENT_INFO>();
            List<PVPEVENT_INFO> Pvp = new List<PVPEVENT_INFO>();
            List<GUILDWAREVENT_INFO> GuildWar = new List<GUILDWAREVENT_INFO>();
            List<SIEGEWAREVENT_INFO> Siege = new List<SIEGEWAREVENT_INFO>();
            List<BATTLEEVENT_INFO> Battle = new List<BATTLEEVENT_INFO>();
            uint Left = SecondsToMidnight;
            IndunPlay Pl = PlayOf(C.Character);
            foreach (Dictionary<string, string> D in State.IndunDef.Rows)
            {
                ushort Id = (ushort)Table.Num(D, "Id");
                uint Runs;
                Pl.Runs.TryGetValue(Id, out Runs);
                ulong Owner;
                SiegeOwners.TryGetValue(Id, out Owner);
                switch ((EINDUN_TYPE)Table.Num(D, "Type"))
                {
                    case EINDUN_TYPE.EVENT_DUNGEON: Indun.Add(new INDUNEVENT_INFO { IndunId = Id, State = EVENT_STATE_OPEN, LeftTime = Left, ClearCount = Runs, MaxClearCount = (uint)Table.Num(D, "EnterLimit") }); break;
                    case EINDUN_TYPE.PVP_MODE: Pvp.Add(new PVPEVENT_INFO { IndunId = Id, State = EVENT_STATE_OPEN, LeftTime = Left }); break;
                    case EINDUN_TYPE.GUILD_WAR: GuildWar.Add(new GUILDWAREVENT_INFO { IndunId = Id, State = EVENT_STATE_OPEN, LeftTime = Left }); break;
                    case EINDUN_TYPE.SIEGE_WAR: Siege.Add(new SIEGEWAREVENT_INFO { IndunId = Id, State = EVENT_STATE_OPEN, LeftTime = Left, GuildIdx = Owner }); break;
                    case EINDUN_TYPE.BATTLE_DUNGEON: Battle.Add(new BATTLEEVENT_INFO { IndunId = Id, State = EVENT_STATE_OPEN, LeftTime = Left }); break;
                }
            }
            List<ARENAEVENT_INFO> Arena = State.ArenaEvent.Rows.ConvertAll(R => new ARENAEVENT_INFO { IndunId = (ushort)Table.Num(R, "Id"), State = EVENT_STATE_OPEN, LeftTime = Left });
            Send(C, new SYN_EVENTLIST
            {
                Header = H(EPAKCETCMD.SYN_EVENTLIST), IndunEventInfoNum = (byte)Indun.Count, ArenaEventInfoNum = (byte)Arena.Count, PvpEventInfoNum = (byte)Pvp.Count,
                GuildWarEventInfoNum = (byte)GuildWar.Count, SiegeWarEventInfoNum = (byte)Siege.Count, BattleEventInfoNum = (byte)Battle.Count,
            }, Indun, Arena, Pvp, GuildWar, Siege, Battle);
        }

        /// <summary>A server event as the client reads it: its time left in minutes (CEventManager.AddServerEvent), rounded up.</summary>
        static SERVEREVENT_INFO ServerEventInfo(GameEvent E)
        {
            return new SERVEREVENT_INFO { Idx = E.Id, Type = (byte)E.Type, Bonus = E.Bonus, LeftTime = (E.LeftSeconds + 59) / 60 };
        }

        void SendServerEventList(Connection C)
        {
            List<SERVEREVENT_INFO> L = EventsOn("server").ConvertAll(ServerEventInfo);
            Send(C, new SYN_SERVEREVENTLIST { Header = H(EPAKCETCMD.SYN_SERVEREVENTLIST), EventInfoNum = (byte)L.Count }, L);
        }

        /// <summary>The achievement events running: each is a stage, its achievement from the first step of its achieveprocess chain (the client follows the chain from there, CAchieveEventWindow).</summary>
        void AchieveEvents(out List<ACHIEVEEVENT_INFO> Events, out List<ACHIEVEEVENTPROCESS_INFO> Stages)
        {
            Events = new List<ACHIEVEEVENT_INFO>();
            Stages = new List<ACHIEVEEVENTPROCESS_INFO>();
            foreach (GameEvent E in EventsOn("achieve"))
            {
                Events.Add(new ACHIEVEEVENT_INFO { EventIdx = E.Id, EventId = E.Type, Banner = E.Banner, LeftTime = E.LeftSeconds });
                long Step = Table.Num(State.AchieveDef.Find("Id", E.Type), "ProcessId");
                if (Step != 0)
                    Stages.Add(new ACHIEVEEVENTPROCESS_INFO { EventIdx = E.Id, AchieveId = E.Type, ProcessId = (ushort)Step });
            }
        }

        /// <summary>The gift events running, each with how far Ch got (GIFT_CASHBUY.ECASHSETTING: a cash purchase during the event makes it Buy).</summary>
        List<GIFT_INFO> GiftsOf(Character Ch)
        {
            return EventsOn("gift").ConvertAll(E =>
                new GIFT_INFO { Idx = E.Id, Type = E.Type, bRecv = (byte)(Ch.EventBuys.ContainsKey("gift" + E.Id) ? GIFT_CASHBUY.ECASHSETTING.E_CASH_Buy_TYPE : GIFT_CASHBUY.ECASHSETTING.E_CASH_None_TYPE), LeftTime = E.LeftSeconds });
        }

        /// <summary>The cash item events running: the character's buys in the category (0: any) during the event, of Max.</summary>
        List<CASHSHOPITEMEVENT> CashEventsOf(Character Ch)
        {
            return EventsOn("cash").ConvertAll(E =>
            {
                int Bought;
                Ch.EventBuys.TryGetValue("cash" + E.Id, out Bought);
                return new CASHSHOPITEMEVENT { Category = (ushort)E.Id, Count = (ushort)Math.Min(Bought, E.Max), MaxCount = E.Max };
            });
        }

        /// <summary>A cash purchase in Category: it counts for the gift events and the cash item events of that category (or of any, 0) running now.</summary>
        void CountEventBuy(Connection C, ushort Category)
        {
            Character Ch = C.Character;
            bool bGift = false, bCash = false;
            foreach (GameEvent E in EventsOn("gift"))
            {
                bGift |= !Ch.EventBuys.ContainsKey("gift" + E.Id);
                Ch.EventBuys["gift" + E.Id] = 1;
            }
            foreach (GameEvent E in EventsOn("cash"))
            {
                if (E.Id != 0 && E.Id != Category)
                    continue;
                int N;
                Ch.EventBuys.TryGetValue("cash" + E.Id, out N);
                Ch.EventBuys["cash" + E.Id] = N + 1;
                bCash = true;
            }
            if (bGift)
            {
                List<GIFT_INFO> Gifts = GiftsOf(Ch);
                Send(C, new SYN_GIFTLIST { Header = H(EPAKCETCMD.SYN_GIFTLIST), GiftNum = (ushort)Gifts.Count }, Gifts);
            }
            if (bCash)
                Send(C, new SYN_CASHITEMEVENTLIST { Header = H(EPAKCETCMD.SYN_CASHITEMEVENTLIST) });
        }

        /// <summary>
        /// Every second: events of the calendar that start or end are told to everyone in the map
        /// (server events inserted and erased, achievement events by SYN_ACHIEVEEVENTLIST, gifts and
        /// cash item events by their lists); at midnight the territory counts start again; a started
        /// territory whose time is over is told (SYN_NOTICETERRITORY).
        /// </summary>
        void TickEvents()
        {
            DateTime Now = DateTime.UtcNow;
            List<Connection> InMap = m_Conns.FindAll(c => c.InMap && c.Character != null);
            foreach (GameEvent E in Calendar)
            {
                bool bStart = !E.Started && E.On(Now), bEnd = !E.Ended && Now >= E.End;
                if (!bStart && !bEnd)
                    continue;
                E.Started = true;
                E.Ended = bEnd;
                Log("event " + E.Kind + " " + E.Id + (bEnd ? " ended" : " started"));
                foreach (Connection C in InMap)
                {
                    if (E.Kind == "server" && bEnd)
                        Send(C, new SYN_ERASESERVEREVENT { Header = H(EPAKCETCMD.SYN_ERASESERVEREVENT), EventIdx = E.Id });
                    else if (E.Kind == "server")
                        Send(C, new SYN_INSERTSERVEREVENT { Header = H(EPAKCETCMD.SYN_INSERTSERVEREVENT), EventInfo = ServerEventInfo(E) });
                    else if (E.Kind == "achieve")
                        Send(C, new SYN_ACHIEVEEVENTLIST { Header = H(EPAKCETCMD.SYN_ACHIEVEEVENTLIST), EventIdx = bEnd ? E.Id : 0 });
                    else if (E.Kind == "gift")
                    {
                        List<GIFT_INFO> Gifts = GiftsOf(C.Character);
                        Send(C, new SYN_GIFTLIST { Header = H(EPAKCETCMD.SYN_GIFTLIST), GiftNum = (ushort)Gifts.Count }, Gifts);
                    }
                    else if (E.Kind == "cash")
                        Send(C, new SYN_CASHITEMEVENTLIST { Header = H(EPAKCETCMD.SYN_CASHITEMEVENTLIST) });
                }
            }
            if (Now.Date != m_Today)
            {
                m_Today = Now.Date;
                foreach (Character Ch in State.Characters.Values)
                    Ch.TerritoryCount.Clear();
                foreach (Connection C in InMap)
                {
                    Send(C, new SYN_INITTERRITORYLIST { Header = H(EPAKCETCMD.SYN_INITTERRITORYLIST) });
                    SendAttendList(C);
                }
            }
            foreach (Connection C in InMap)
                foreach (ushort Type in new List<ushort>(C.Character.Territories.Keys))
                    if (C.Character.Territories[Type].State == 1 && TerritoryOf(C.Character, Type).State == 2)
                        Send(C, new SYN_NOTICETERRITORY { Header = H(EPAKCETCMD.SYN_NOTICETERRITORY), Type = Type });
        }

        //==================================================================================
        // the character's events, dungeon rankings, territories
        //==================================================================================
        /// <summary>REQ_CHARACTEREVENT: a characterevent row starts for the character and runs until midnight.</summary>
        void CharacterEvent(Connection C, byte[] P)
        {
            REQ_CHARACTEREVENT Req = Read<REQ_CHARACTEREVENT>(P);
            Character Ch = C.Character;
            DateTime Until;
            short Rtn = Ch == null || State.CharacterEvent.Find("Id", Req.EventId) == null ? ERR_NOT_FOUND
                : (Ch.Events.TryGetValue(Req.EventId, out Until) && Until > DateTime.UtcNow ? ERR_EXISTS : (short)0);
            if (Rtn == 0)
                Ch.Events[Req.EventId] = DateTime.UtcNow.Date.AddDays(1);
            Send(C, new ANS_CHARACTEREVENT { Header = H(EPAKCETCMD.ANS_CHARACTEREVENT, Rtn), EventId = Req.EventId, InitTime = Rtn == 0 ? (int)SecondsToMidnight : 0 });
        }

        static List<CHARACTEREVENT_INFO> EventInfos(Character Ch)
        {
            List<CHARACTEREVENT_INFO> L = new List<CHARACTEREVENT_INFO>();
            foreach (KeyValuePair<ushort, DateTime> E in Ch.Events)
                if (E.Value > DateTime.UtcNow)
                    L.Add(new CHARACTEREVENT_INFO { EventId = E.Key, InitTime = (int)(E.Value - DateTime.UtcNow).TotalSeconds });
            return L;
        }

        /// <summary>
        /// REQ_CHARACTERINDUNRANKINGLIST: the characters who finished IndunId, a page of
        /// RANKING_PAGE; by the fastest run (INDUNCLEAR) or by the runs finished (BATTLESCORE).
        /// </summary>
        void CharacterIndunRankingList(Connection C, byte[] P)
        {
            REQ_CHARACTERINDUNRANKINGLIST Req = Read<REQ_CHARACTERINDUNRANKINGLIST>(P);
            bool bClear = Req.RankingType == (byte)EINDUNRANKING_TYPE.EINDUNRANKING_TYPE_INDUNCLEAR;
            List<KeyValuePair<Character, uint>> All = new List<KeyValuePair<Character, uint>>();
            foreach (KeyValuePair<ulong, IndunPlay> E in Plays)
            {
                uint V; Character X;
                if ((bClear ? E.Value.BestTime : E.Value.Runs).TryGetValue(Req.IndunId, out V) && State.Characters.TryGetValue(E.Key, out X))
                    All.Add(new KeyValuePair<Character, uint>(X, V));
            }
            All.Sort((a, b) => a.Value != b.Value ? (bClear ? a.Value.CompareTo(b.Value) : b.Value.CompareTo(a.Value)) : a.Key.Idx.CompareTo(b.Key.Idx));
            List<object> Page = new List<object>();
            for (int i = (int)Req.Page * RANKING_PAGE; i < All.Count && Page.Count < RANKING_PAGE; ++i)
            {
                Character X = All[i].Key;
                if (bClear) Page.Add(new CHARACTERINDUNCLEARRANKING { Rank = (uint)(i + 1), Idx = X.Idx, szName = X.Name, Race = X.Race, Class = X.Class, Lev = X.Lev, ClearTime = All[i].Value });
                else Page.Add(new CHARACTERBATTLESCORERANKING { Rank = (uint)(i + 1), Idx = X.Idx, szName = X.Name, Race = X.Race, Class = X.Class, Lev = X.Lev, Score = All[i].Value });
            }
            uint Mine = C.Character == null ? 0 : (uint)(All.FindIndex(e => e.Key == C.Character) + 1);
            Send(C, new ANS_CHARACTERINDUNRANKINGLIST { Header = H(EPAKCETCMD.ANS_CHARACTERINDUNRANKINGLIST, C.Character == null ? ERR_FAIL : (short)0), RankingType = Req.RankingType, Page = Req.Page, PageSize = RANKING_PAGE, Rank = Mine, RankingNum = (uint)Page.Count }, Page);
        }

        /// <summary>ANS_TERRITORYLIST: a territory per territorydef type, at the grade the character built, with today's count.</summary>
        void SendTerritoryList(Connection C)
        {
            SortedSet<ushort> Types = new SortedSet<ushort>();
            foreach (Dictionary<string, string> R in State.TerritoryDef.Rows)
                Types.Add((ushort)Table.Num(R, "Type"));
            List<CHARACTER_TERRITORY> L = new List<CHARACTER_TERRITORY>();
            foreach (ushort Type in Types)
                L.Add(TerritoryOf(C.Character, Type));
            Send(C, new ANS_TERRITORYLIST { Header = H(EPAKCETCMD.ANS_TERRITORYLIST), TerritoryNum = (ushort)L.Count }, L);
        }

        /// <summary>The character's territory of Type with today's count; a started one whose time is over waits for its reward now.</summary>
        CHARACTER_TERRITORY TerritoryOf(Character Ch, ushort Type)
        {
            CHARACTER_TERRITORY T;
            if (!Ch.Territories.TryGetValue(Type, out T))
                T = new CHARACTER_TERRITORY { Type = Type };
            if (T.State == 1)
            {
                T.LeftTime = (float)Math.Max(0, (Ch.TerritoryDone[Type] - DateTime.UtcNow).TotalSeconds);
                if (T.LeftTime == 0)
                    T.State = 2;
                Ch.Territories[Type] = T;
            }
            Ch.TerritoryCount.TryGetValue(Type, out T.Count);
            return T;
        }

        /// <summary>The territorydef row of Type at Grade (null: no such grade).</summary>
        Dictionary<string, string> TerritoryDefOf(ushort Type, long Grade)
        {
            return State.TerritoryDef.Rows.Find(R => Table.Num(R, "Type") == Type && Table.Num(R, "Grade") == Grade);
        }

        /// <summary>REQ_TERRITORY: a built, idle territory starts; after its grade's Time (seconds) its reward waits. Not built: ERR_NOT_FOUND; not idle: ERR_EXISTS.</summary>
        void StartTerritory(Connection C, byte[] P)
        {
            REQ_TERRITORY Req = Read<REQ_TERRITORY>(P);
            Character Ch = C.Character;
            CHARACTER_TERRITORY T = Ch == null ? new CHARACTER_TERRITORY() : TerritoryOf(Ch, Req.Type);
            Dictionary<string, string> Def = Ch == null || T.Grade == 0 ? null : TerritoryDefOf(Req.Type, T.Grade);
            short Rtn = Def == null ? ERR_NOT_FOUND : (T.State != 0 ? ERR_EXISTS : (short)0);
            ANS_TERRITORY Ans = new ANS_TERRITORY { Header = H(EPAKCETCMD.ANS_TERRITORY, Rtn), Type = Req.Type };
            if (Rtn == 0)
            {
                T.State = 1;
                Ans.LeftTime = T.LeftTime = Table.Num(Def, "Time");
                Ch.Territories[Req.Type] = T;
                Ch.TerritoryDone[Req.Type] = DateTime.UtcNow.AddSeconds(T.LeftTime);
            }
            Send(C, Ans);
        }

        /// <summary>REQ_TERRITORYREWARD: a territory whose reward waits gives its grade's territoryrewardlist row and is idle again. No reward waiting: ERR_NOT_FOUND; an item with the bag full: ERR_FULL.</summary>
        void TerritoryReward(Connection C, byte[] P)
        {
            REQ_TERRITORY Req = Read<REQ_TERRITORY>(P);
            Character Ch = C.Character;
            CHARACTER_TERRITORY T = Ch == null ? new CHARACTER_TERRITORY() : TerritoryOf(Ch, Req.Type);
            Dictionary<string, string> Reward = State.TerritoryReward.Find("RewardListId", Table.Num(TerritoryDefOf(Req.Type, T.Grade), "RewardListId"));
            short Rtn = Ch == null || T.State != 2 ? ERR_NOT_FOUND
                : (Table.Num(Reward, "Type") == (long)EPROPERTY_TYPE.ITEM && State.FreeSlot(Ch) == 0 ? ERR_FULL : (short)0);
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            if (Rtn == 0)
            {
                if (Reward != null)
                    Pay(Ch, (int)Table.Num(Reward, "Type"), (ushort)Table.Num(Reward, "Id"), Table.Num(Reward, "Amount"), Items, Points, Booty);
                T.State = 0;
                T.LeftTime = 0f;
                Ch.Territories[Req.Type] = T;
            }
            Send(C, new ANS_TERRITROYREWARD { Header = H(EPAKCETCMD.ANS_TERRITROYREWARD, Rtn), Type = Req.Type, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
        }

        /// <summary>What the character holds of a territorymateriallist row: items in the bag, a point balance or a booty.</summary>
        long Held(Character Ch, Dictionary<string, string> Material)
        {
            ushort Id = (ushort)Table.Num(Material, "Id");
            BOOTY_INFO B;
            switch ((EPROPERTY_TYPE)Table.Num(Material, "Type"))
            {
                case EPROPERTY_TYPE.ITEM: return HeldInBag(Ch, Id);
                case EPROPERTY_TYPE.POINT: return Ch.Point(Id);
                case EPROPERTY_TYPE.BOOTY: return Ch.Booty.TryGetValue(Id, out B) ? B.Amount : 0;
            }
            return 0;
        }

        /// <summary>
        /// REQ_UPGRADETERRITORY: an idle territory goes a grade up: the next grade's territorydef row
        /// names the level it needs and its materials (territorymateriallist), which are paid. No next
        /// grade: ERR_FULL; not idle: ERR_EXISTS; level or a material short: ERR_NOT_ENOUGH.
        /// </summary>
        void UpGradeTerritory(Connection C, byte[] P)
        {
            REQ_TERRITORY Req = Read<REQ_TERRITORY>(P);
            Character Ch = C.Character;
            CHARACTER_TERRITORY T = Ch == null ? new CHARACTER_TERRITORY() : TerritoryOf(Ch, Req.Type);
            Dictionary<string, string> Next = Ch == null ? null : TerritoryDefOf(Req.Type, T.Grade + 1);
            List<Dictionary<string, string>> Materials = Next == null ? null
                : State.TerritoryMaterial.Rows.FindAll(R => Table.Num(R, "MaterialListId") == Table.Num(Next, "MaterialListId"));
            short Rtn = Ch == null ? ERR_FAIL : (Next == null ? ERR_FULL : (T.State != 0 ? ERR_EXISTS
                : (Ch.Lev < Table.Num(Next, "Lev") || Materials.Exists(R => Held(Ch, R) < Table.Num(R, "Amount")) ? ERR_NOT_ENOUGH : (short)0)));
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            if (Rtn == 0)
            {
                foreach (Dictionary<string, string> R in Materials)
                {
                    int Type = (int)Table.Num(R, "Type");
                    if (Type == (int)EPROPERTY_TYPE.ITEM)
                        Items.AddRange(TakeFromBag(Ch, (ushort)Table.Num(R, "Id"), Table.Num(R, "Amount")));
                    else
                        Pay(Ch, Type, (ushort)Table.Num(R, "Id"), -Table.Num(R, "Amount"), Items, Points, Booty);
                }
                T.Grade++;
                Ch.Territories[Req.Type] = T;
            }
            Send(C, new ANS_UPGRADETERRITORY { Header = H(EPAKCETCMD.ANS_UPGRADETERRITORY, Rtn), Type = Req.Type, Grade = T.Grade, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
        }
    }
}
