// Stands in for the game's server: dungeons (entered with their field, closed on exit, the runs
// kept for the ranking), the matching of dungeons for several players (queue, ready check), the
// fights between players in PvP and battle dungeons, the arena records and the event matching
// state, all in memory.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    /// <summary>A character's dungeon and matching state on the stand-in.</summary>
    public class IndunPlay
    {
        /// <summary>The dungeon the character is in (0: none), its field, the field and position it went in from, and when it went in.</summary>
        public ushort IndunId;
        public ushort FieldId;
        public ushort ReturnFieldId;
        public float ReturnX, ReturnY;
        public DateTime Since;
        /// <summary>The monsters killed towards the dungeon's goal, and when it was cleared (default: not yet).</summary>
        public uint Kills;
        public DateTime ClearedAt;
        /// <summary>Entries per dungeon.</summary>
        public readonly Dictionary<ushort, uint> EnterCount = new Dictionary<ushort, uint>();
        /// <summary>Runs finished (left through REQ_EXITINDUN) per dungeon, and the fastest in seconds.</summary>
        public readonly Dictionary<ushort, uint> Runs = new Dictionary<ushort, uint>();
        public readonly Dictionary<ushort, uint> BestTime = new Dictionary<ushort, uint>();
        /// <summary>The event dungeon whose matching queue the character is in (0: none).</summary>
        public ushort MatchingIndunId;
        public bool Ready;
        /// <summary>The match (group found, ready check running) the character is in (0: waiting or none), and since when.</summary>
        public uint Match;
        public DateTime MatchSince;
        /// <summary>Arena records per ArenaId: score, wins, fights.</summary>
        public readonly Dictionary<ushort, uint[]> Arena = new Dictionary<ushort, uint[]>();
        /// <summary>The arena fight: the chosen opponent (0: none), when the fight ends (set as the arena's map is entered) and when its result was told.</summary>
        public ulong ArenaOpponent;
        public DateTime ArenaEnd, ArenaResultAt;
    }

    public partial class Server
    {
        public const uint ARENA_OPPONENTS = 3;
        public const int ARENA_PAGE = 20;
        public const float ARENA_SECONDS = 5f;          // an arena fight lasts this long
        public const float ARENA_RESULT_SECONDS = 5f;   // the result shows this long, then the arena closes
        public const uint ARENA_WIN_SCORE = 10;
        const ushort ARENA_POINT = (ushort)EPOINT_TYPE.ARENA_POINT;    // one a challenge
        public const float INDUN_RESULT_SECONDS = 5f;   // a cleared dungeon's result shows this long, then it closes

        public readonly Dictionary<ulong, IndunPlay> Plays = new Dictionary<ulong, IndunPlay>();

        IndunPlay PlayOf(Character Ch)
        {
            IndunPlay P;
            if (!Plays.TryGetValue(Ch.Idx, out P)) Plays[Ch.Idx] = P = new IndunPlay();
            return P;
        }

        void RegisterIndun()
        {
            On(EPAKCETCMD.REQ_INDUNENTER, IndunEnter);
            On(EPAKCETCMD.REQ_EXITINDUN, ExitIndun);
            On(EPAKCETCMD.REQ_INDUNEVENTRANKING, IndunEventRanking);
            On(EPAKCETCMD.REQ_CANCELMATCHINGINDUN, (C, P) =>
            {
                IndunPlay Pl = C.Character == null ? null : PlayOf(C.Character);
                short Rtn = Pl == null || Pl.MatchingIndunId == 0 ? ERR_NOT_FOUND : (short)0;
                if (Rtn == 0) { LeaveMatch(Pl); Pl.MatchingIndunId = 0; }
                Send(C, new ANS_CANCELMATCHINGINDUN { Header = H(EPAKCETCMD.ANS_CANCELMATCHINGINDUN, Rtn) });
            });
            On(EPAKCETCMD.REQ_PVPEVENTMATCHINGSTATE, (C, P) => MatchingState(C, P, EPAKCETCMD.ANS_PVPEVENTMATCHINGSTATE));
            On(EPAKCETCMD.REQ_GUILDWAREVENTMATCHINGSTATE, (C, P) => MatchingState(C, P, EPAKCETCMD.ANS_GUILDWAREVENTMATCHINGSTATE));
            On(EPAKCETCMD.REQ_SIEGEWAREVENTMATCHINGSTATE, (C, P) => MatchingState(C, P, EPAKCETCMD.ANS_SIEGEWAREVENTMATCHINGSTATE));
            On(EPAKCETCMD.REQ_BATTLEEVENTMATCHINGSTATE, (C, P) => MatchingState(C, P, EPAKCETCMD.ANS_BATTLEEVENTMATCHINGSTATE));
            On(EPAKCETCMD.REQ_ARENAEVENTSCORE, ArenaEventScore);
            On(EPAKCETCMD.REQ_ARENAEVENTMATCHING, ArenaEventMatching);
            On(EPAKCETCMD.REQ_ARENAEVENTRANKING, ArenaEventRanking);
            On(EPAKCETCMD.REQ_SELECTARENACHARACTER, SelectArenaCharacter);
            On(EPAKCETCMD.REQ_INITINDUNCOUNT, InitIndunCount);
            On(EPAKCETCMD.REQ_JOINMATCHINGINDUN, JoinMatchingIndun);
            On(EPAKCETCMD.REQ_READYMATCHINGINDUN, ReadyMatchingIndun);
            On(EPAKCETCMD.REQ_SIEGEWAREVENTGUILD, (C, P) =>
            {
                // the siege's owner from state: a guild set in SiegeOwners (no siege is fought here, so none until set)
                REQ_EVENTINDUN Req = Read<REQ_EVENTINDUN>(P);
                ulong Owner; Guild G = null;
                if (SiegeOwners.TryGetValue(Req.IndunId, out Owner)) Guilds.TryGetValue(Owner, out G);
                Send(C, new ANS_SIEGEWAREVENTGUILD { Header = H(EPAKCETCMD.ANS_SIEGEWAREVENTGUILD, C.Character == null ? ERR_FAIL : (short)0), IndunId = Req.IndunId, GuildIdx = G == null ? 0 : G.Idx, szGuildName = G == null ? "" : G.Name });
            });
        }

        /// <summary>REQ_JOINMATCHINGINDUN: the character joins the matching queue UserIdx is in (ERR_NOT_FOUND when that one is in none).</summary>
        void JoinMatchingIndun(Connection C, byte[] P)
        {
            REQ_JOINMATCHINGINDUN Req = Read<REQ_JOINMATCHINGINDUN>(P);
            Character Ch = C.Character;
            IndunPlay Host = null;
            short Rtn = Ch == null || !Plays.TryGetValue(Req.UserIdx, out Host) || Host.MatchingIndunId == 0 ? ERR_NOT_FOUND
                : (PlayOf(Ch).IndunId != 0 ? ERR_EXISTS : (short)0);
            ushort Id = Rtn == 0 ? Host.MatchingIndunId : (ushort)0;
            if (Rtn == 0) { PlayOf(Ch).MatchingIndunId = Id; PlayOf(Ch).Match = 0; PlayOf(Ch).Ready = false; }
            Send(C, new ANS_JOINMATCHINGINDUN { Header = H(EPAKCETCMD.ANS_JOINMATCHINGINDUN, Rtn), IndunId = Id });
            if (Rtn == 0)
                TryMatch(Id);
        }

        public const int READY_SECONDS = 10;   // the client's ready check is open this long
        uint m_NextMatch = 1;

        /// <summary>The characters (by Idx) in the match, or waiting in the queue of IndunId when Match is 0.</summary>
        List<KeyValuePair<ulong, IndunPlay>> Queue(ushort IndunId, uint Match)
        {
            List<KeyValuePair<ulong, IndunPlay>> L = new List<KeyValuePair<ulong, IndunPlay>>();
            foreach (KeyValuePair<ulong, IndunPlay> E in Plays)
                if (E.Value.MatchingIndunId == IndunId && IndunId != 0 && E.Value.Match == Match && ConnectionOf(E.Key) != null)
                    L.Add(E);
            return L;
        }

        /// <summary>
        /// When IndunId's queue holds the players the dungeon is matched for (indundef SubType), the
        /// first of them form a match: each is asked whether it is ready (REQ_READYMATCHINGINDUN).
        /// </summary>
        void TryMatch(ushort IndunId)
        {
            int Need = (int)Table.Num(State.IndunDef.Find("Id", IndunId), "SubType");
            List<KeyValuePair<ulong, IndunPlay>> Waiting = Queue(IndunId, 0);
            if (Need < 2 || Waiting.Count < Need)
                return;
            uint Match = m_NextMatch++;
            Log("match " + Match + " formed for dungeon " + IndunId + " of " + Need);
            for (int i = 0; i < Need; ++i)
            {
                IndunPlay Pl = Waiting[i].Value;
                Pl.Match = Match;
                Pl.MatchSince = DateTime.UtcNow;
                Pl.Ready = false;
                Send(ConnectionOf(Waiting[i].Key), new REQ_READYMATCHINGINDUN { Header = H(EPAKCETCMD.REQ_READYMATCHINGINDUN), FieldId = IndunId });
            }
        }

        /// <summary>The character's match breaks up: the others wait in the queue again (SYN_MATCHINGINDUN WAIT).</summary>
        void LeaveMatch(IndunPlay Pl)
        {
            if (Pl.Match == 0)
                return;
            uint Match = Pl.Match;
            foreach (KeyValuePair<ulong, IndunPlay> O in Queue(Pl.MatchingIndunId, Match))
            {
                O.Value.Match = 0;
                O.Value.Ready = false;
                if (O.Value != Pl)
                    Send(ConnectionOf(O.Key), new SYN_MATCHINGINDUN { Header = H(EPAKCETCMD.SYN_MATCHINGINDUN), IndunId = O.Value.MatchingIndunId, State = (byte)EINDUN_MATCHING_STATE.WAIT });
            }
        }

        /// <summary>
        /// REQ_READYMATCHINGINDUN: the matched character's answer. Ready: every member hears how
        /// many are ready, and when all are the dungeon opens for them (SYN_MATCHINGINDUN COMPLETE).
        /// Not ready: it leaves the queue (CANCEL) and the others wait again.
        /// </summary>
        void ReadyMatchingIndun(Connection C, byte[] P)
        {
            REQ_READYMATCHINGINDUN Req = Read<REQ_READYMATCHINGINDUN>(P);
            Character Ch = C.Character;
            IndunPlay Pl = Ch == null ? null : PlayOf(Ch);
            if (Pl == null || Pl.Match == 0)
            {
                Send(C, new ANS_READYMATCHINGINDUN { Header = H(EPAKCETCMD.ANS_READYMATCHINGINDUN, ERR_NOT_FOUND) });
                return;
            }
            ushort IndunId = Pl.MatchingIndunId;
            if (Req.bReady == 0)
            {
                LeaveMatch(Pl);
                Pl.MatchingIndunId = 0;
                Send(C, new SYN_MATCHINGINDUN { Header = H(EPAKCETCMD.SYN_MATCHINGINDUN), IndunId = IndunId, State = (byte)EINDUN_MATCHING_STATE.CANCEL });
                TryMatch(IndunId);
                return;
            }
            Pl.Ready = true;
            List<KeyValuePair<ulong, IndunPlay>> Members = Queue(IndunId, Pl.Match);
            ushort Ready = (ushort)Members.FindAll(m => m.Value.Ready).Count;
            foreach (KeyValuePair<ulong, IndunPlay> M in Members)
                Send(ConnectionOf(M.Key), new ANS_READYMATCHINGINDUN { Header = H(EPAKCETCMD.ANS_READYMATCHINGINDUN), ReadyUserNum = Ready, MaxUserNum = (ushort)Members.Count });
            if (Ready < Members.Count)
                return;
            Log("match " + Pl.Match + " ready: dungeon " + IndunId + " opens");
            foreach (KeyValuePair<ulong, IndunPlay> M in Members)
            {
                Connection O = ConnectionOf(M.Key);
                Send(O, new SYN_MATCHINGINDUN { Header = H(EPAKCETCMD.SYN_MATCHINGINDUN), IndunId = IndunId, State = (byte)EINDUN_MATCHING_STATE.COMPLETE, Server = OpenDungeon(O.Character, IndunId) });
            }
        }

        /// <summary>Every second: a ready check left open past READY_SECONDS breaks up; those not ready leave the queue.</summary>
        void TickMatching()
        {
            foreach (KeyValuePair<ulong, IndunPlay> E in new List<KeyValuePair<ulong, IndunPlay>>(Plays))
            {
                IndunPlay Pl = E.Value;
                if (Pl.Match == 0 || Pl.Ready || (DateTime.UtcNow - Pl.MatchSince).TotalSeconds < READY_SECONDS)
                    continue;
                ushort IndunId = Pl.MatchingIndunId;
                LeaveMatch(Pl);
                Pl.MatchingIndunId = 0;
                Connection C = ConnectionOf(E.Key);
                if (C != null)
                    Send(C, new SYN_MATCHINGINDUN { Header = H(EPAKCETCMD.SYN_MATCHINGINDUN), IndunId = IndunId, State = (byte)EINDUN_MATCHING_STATE.CANCEL });
            }
        }

        public const float FIGHT_SECONDS = 600f;    // a dungeon fought between players lasts this long

        /// <summary>Whether the dungeon IndunId is fought between players (PvP, the battle).</summary>
        bool IsPlayerFight(ushort IndunId)
        {
            long Type = Table.Num(State.IndunDef.Find("Id", IndunId), "Type");
            return Type == (long)EINDUN_TYPE.PVP_MODE || Type == (long)EINDUN_TYPE.BATTLE_DUNGEON;
        }

        /// <summary>
        /// On entering the map of a dungeon fought between players: its state, the gathering and
        /// then the fight for FIGHT_SECONDS (SYN_INDUNSTATE WAIT, RUN), from which the client
        /// knows the kind of the dungeon; an arena fight gathers, counts down and runs ARENA_SECONDS.
        /// </summary>
        void SendFightState(Connection C)
        {
            IndunPlay Pl = PlayOf(C.Character);
            bool bArena = Pl.ArenaOpponent != 0;
            if (Pl.IndunId == 0 || C.Character.FieldId != Pl.FieldId || !(bArena || IsPlayerFight(Pl.IndunId)))
                return;
            Send(C, new SYN_INDUNSTATE { Header = H(EPAKCETCMD.SYN_INDUNSTATE), IndunId = Pl.IndunId, State = (byte)EINDUN_STATE.WAIT, Time = 0f });
            if (bArena)
            {
                Send(C, new SYN_INDUNSTATE { Header = H(EPAKCETCMD.SYN_INDUNSTATE), IndunId = Pl.IndunId, State = (byte)EINDUN_STATE.BEGIN, Time = 0f });
                Pl.ArenaEnd = DateTime.UtcNow.AddSeconds(ARENA_SECONDS);
            }
            Send(C, new SYN_INDUNSTATE { Header = H(EPAKCETCMD.SYN_INDUNSTATE), IndunId = Pl.IndunId, State = (byte)EINDUN_STATE.RUN, Time = bArena ? ARENA_SECONDS : FIGHT_SECONDS });
        }

        /// <summary>
        /// A skill of C's character hits Target when both stand and play the same dungeon fought
        /// between players (else nothing happens): the damage a monster would take; the field sees
        /// the hit, and at 0 HP the target falls.
        /// </summary>
        void HitCharacter(Connection C, Character Target, ushort SkillId)
        {
            Character Ch = C.Character;
            IndunPlay Pl = PlayOf(Ch);
            if (Target == Ch || Ch.Hp <= 0 || Target.Hp <= 0 || Pl.IndunId == 0 || PlayOf(Target).IndunId != Pl.IndunId || Target.FieldId != Ch.FieldId || !IsPlayerFight(Pl.IndunId))
                return;
            byte SkillLev;
            Ch.Skills.TryGetValue(SkillId, out SkillLev);
            int Damage = Math.Min(Target.Hp, DAMAGE_BASE + DAMAGE_PER_LEV * (Ch.Lev + SkillLev));
            Target.Hp -= Damage;
            SendToField(Ch.FieldId, Pack(new SYN_CHARACTERDAMAGE
            {
                Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_DAMAGE), Id = Target.Id, AttackerType = (byte)EOBJECT_TYPE.OBJECT_TYPE_CHARACTER,
                AttackerId = Ch.Id, SkillId = SkillId, Damage = Damage, DamageType = 0, CurHp = Target.Hp,
            }));
            Log(Ch.Name + " hit " + Target.Name + " with skill " + SkillId + " for " + Damage + ", HP " + Target.Hp + (Target.Hp <= 0 ? ": down" : ""));
        }

        /// <summary>The guild owning each siege (IndunId -> guild Idx).</summary>
        public readonly Dictionary<ushort, ulong> SiegeOwners = new Dictionary<ushort, ulong>();

        /// <summary>
        /// REQ_INITINDUNCOUNT: one of the item at Pos is used up and every dungeon's entry count of
        /// the character starts again from 0; the answer lists the counts.
        /// </summary>
        void InitIndunCount(Connection C, byte[] P)
        {
            REQ_INITINDUNCOUNT Req = Read<REQ_INITINDUNCOUNT>(P);
            Character Ch = C.Character;
            Item Ticket = Ch == null || Req.Pos > ushort.MaxValue ? null : Ch.ItemAt((ushort)Req.Pos);
            IndunPlay Pl = Ch == null ? null : PlayOf(Ch);
            if (Ticket == null || Pl.EnterCount.Count == 0 || TakeFromSlot(Ch, Ticket.Pos, 1) == null)
            {
                Send(C, new ANS_INITINDUNCOUNT { Header = H(EPAKCETCMD.ANS_INITINDUNCOUNT, Ticket == null ? ERR_NOT_FOUND : ERR_FAIL) });
                return;
            }
            List<INDUN_INFO> Rows = new List<INDUN_INFO>();
            foreach (ushort Id in new List<ushort>(Pl.EnterCount.Keys))
            {
                Pl.EnterCount[Id] = 0;
                Rows.Add(new INDUN_INFO { IndunId = Id, EnterCount = 0 });
            }
            Send(C, new ANS_INITINDUNCOUNT { Header = H(EPAKCETCMD.ANS_INITINDUNCOUNT), ItemInfo = Ticket.Info(), IndunNum = (ushort)Rows.Count }, Rows);
        }

        /// <summary>
        /// REQ_INDUNENTER: a character in no dungeon enters IndunId (an indundef row). A dungeon
        /// matched for several players (SubType 2 or more) puts it in the matching queue
        /// (bMatching 1), and a party leader's entry invites its party (ANS_INVITEMATCHINGINDUN); any other opens at once: the entry is counted and the client hops to this
        /// session server for the dungeon's field.
        /// </summary>
        void IndunEnter(Connection C, byte[] P)
        {
            REQ_INDUNENTER Req = Read<REQ_INDUNENTER>(P);
            Character Ch = C.Character;
            IndunPlay Pl = Ch == null ? null : PlayOf(Ch);
            // a dungeon left without REQ_EXITINDUN (the connection dropped, the hero is on another field) is closed without a run
            if (Pl != null && Pl.IndunId != 0 && Ch.FieldId != Pl.FieldId) { Pl.IndunId = 0; Pl.FieldId = 0; }
            Dictionary<string, string> Def = State.IndunDef.Find("Id", Req.IndunId);
            short Rtn = Pl == null || Def == null || Channels().Count == 0 ? ERR_NOT_FOUND : (Pl.IndunId != 0 || Pl.MatchingIndunId != 0 ? ERR_EXISTS : (short)0);
            if (Rtn < 0)
            {
                Send(C, new ANS_INDUNENTER { Header = H(EPAKCETCMD.ANS_INDUNENTER, Rtn), IndunId = Req.IndunId });
                return;
            }
            uint Count;
            Pl.EnterCount.TryGetValue(Req.IndunId, out Count);
            if (Table.Num(Def, "SubType") >= 2)
            {
                Pl.MatchingIndunId = Req.IndunId;
                Pl.Match = 0;
                Send(C, new ANS_INDUNENTER { Header = H(EPAKCETCMD.ANS_INDUNENTER), IndunId = Req.IndunId, EnterCount = Count, bMatching = 1, PointNum = 0 });
                // a party leader's entry invites the other members on line into its group (they join with REQ_JOINMATCHINGINDUN)
                if (Ch.PartyOwner == Ch.Idx)
                    foreach (Character M in PartyOf(Ch.Idx))
                        if (M != Ch && ConnectionOf(M.Idx) != null)
                            Send(ConnectionOf(M.Idx), new ANS_INVITEMATCHINGINDUN { Header = H(EPAKCETCMD.ANS_INVITEMATCHINGINDUN), UserIdx = Ch.Idx, szName = Ch.Name, FieldId = Req.IndunId });
                TryMatch(Req.IndunId);
                return;
            }
            INDUNSERVER_INFO Srv = OpenDungeon(Ch, Req.IndunId);
            Send(C, new ANS_INDUNENTER { Header = H(EPAKCETCMD.ANS_INDUNENTER), IndunId = Req.IndunId, EnterCount = Pl.EnterCount[Req.IndunId], bMatching = 0, Server = Srv, PointNum = 0 });
        }

        /// <summary>Ch goes into IndunId: the entry counts, the field it leaves sees it go, it stands at the start point of the dungeon's field (the server's dungeon table), and the session server it hops to.</summary>
        INDUNSERVER_INFO OpenDungeon(Character Ch, ushort IndunId)
        {
            IndunPlay Pl = PlayOf(Ch);
            uint Count;
            Pl.EnterCount.TryGetValue(IndunId, out Count);
            Pl.EnterCount[IndunId] = Count + 1;
            Pl.IndunId = IndunId;
            Pl.FieldId = (ushort)Table.Num(State.IndunFields.Find("IndunId", IndunId), "FieldId", IndunId);
            Pl.ReturnFieldId = Ch.FieldId;
            Pl.ReturnX = Ch.PosX; Pl.ReturnY = Ch.PosY;
            Pl.Since = DateTime.UtcNow;
            Pl.Kills = 0;
            Pl.ClearedAt = default(DateTime);
            Pl.MatchingIndunId = 0;
            Pl.Match = 0;
            Pl.Ready = false;
            LeaveMap(ConnectionOf(Ch.Idx));
            Ch.FieldId = Pl.FieldId;
            Ch.PosX = Character.START_X; Ch.PosY = Character.START_Y;
            AchieveDeed(Ch, "enter", 1, IndunId);
            return new INDUNSERVER_INFO { ServerInfo = Channels()[0], Token = Ch.Id, FieldId = Pl.FieldId };
        }

        /// <summary>
        /// REQ_EXITINDUN: the character's dungeon closes (SYN_INDUNSTATE CLOSE sends the client
        /// back), the run counts for the ranking and the character is back on its field.
        /// </summary>
        void ExitIndun(Connection C, byte[] P)
        {
            Character Ch = C.Character;
            IndunPlay Pl = Ch == null ? null : PlayOf(Ch);
            if (Pl == null || Pl.IndunId == 0)
            {
                Log("REQ_EXITINDUN outside a dungeon: nothing to close");
                return;
            }
            CloseIndun(C, Pl);
        }

        /// <summary>The character's dungeon (an arena fight with it) closes: the run counts, one who fell there is revived first, the dungeon's field sees it go, it stands where it went in and the client goes back (SYN_INDUNSTATE CLOSE).</summary>
        void CloseIndun(Connection C, IndunPlay Pl)
        {
            Character Ch = C.Character;
            ushort Id = Pl.IndunId;
            Pl.ArenaOpponent = 0;
            Pl.ArenaEnd = Pl.ArenaResultAt = Pl.ClearedAt = default(DateTime);
            uint Runs;
            Pl.Runs.TryGetValue(Id, out Runs);
            Pl.Runs[Id] = Runs + 1;
            uint Took = (uint)(DateTime.UtcNow - Pl.Since).TotalSeconds, Best;
            if (!Pl.BestTime.TryGetValue(Id, out Best) || Took < Best) Pl.BestTime[Id] = Took;
            Pl.IndunId = 0;
            Pl.FieldId = 0;
            // one who fell (in PvP, the guild war, the siege or the battle the client leaves a death to the server) is revived where it fell before it goes
            if (Ch.Hp <= 0) { Log(Ch.Name + " revives on leaving: field " + Ch.FieldId + " at " + Ch.PosX + "," + Ch.PosY); SendRevive(C); }
            LeaveMap(C);
            if (Pl.ReturnFieldId != 0) { Ch.FieldId = Pl.ReturnFieldId; Ch.PosX = Pl.ReturnX; Ch.PosY = Pl.ReturnY; }
            Send(C, new SYN_INDUNSTATE { Header = H(EPAKCETCMD.SYN_INDUNSTATE), IndunId = Id, State = 4 /* EINDUN_STATE.CLOSE */, Time = 0f });
        }

        /// <summary>
        /// A monster killed in a dungeon's field counts for each character playing that dungeon
        /// there towards its goal (Kills of the server's dungeon table; 0: none): the client hears
        /// the progress (SYN_INDUNSTATUS), and at the goal the dungeon is cleared.
        /// </summary>
        void IndunKill(Connection C)
        {
            IndunPlay Killer = PlayOf(C.Character);
            uint Goal = (uint)Table.Num(State.IndunFields.Find("IndunId", Killer.IndunId), "Kills");
            if (Killer.IndunId == 0 || C.Character.FieldId != Killer.FieldId || Goal == 0)
                return;
            foreach (KeyValuePair<ulong, IndunPlay> E in new List<KeyValuePair<ulong, IndunPlay>>(Plays))
            {
                IndunPlay Pl = E.Value;
                Connection O = ConnectionOf(E.Key);
                if (O == null || Pl.IndunId != Killer.IndunId || O.Character.FieldId != Killer.FieldId || Pl.ClearedAt != default(DateTime))
                    continue;
                Pl.Kills++;
                Send(O, new SYN_INDUNSTATUS { Header = H(EPAKCETCMD.SYN_INDUNSTATUS), IndunId = Pl.IndunId, Progress = Pl.Kills, MaxProgress = Goal });
                if (Pl.Kills >= Goal)
                    ClearIndun(O, Pl);
            }
        }

        /// <summary>
        /// The character's dungeon is cleared: its indunreward rows (EINDUN_REWARDTYPE item, booty,
        /// point or exp, MinAmount of it) are paid; the client shows the result (SYN_INDUNCLEAR with
        /// the rewards, Score the seconds the run took) and takes the reward in (ANS_INDUNREWARD);
        /// INDUN_RESULT_SECONDS later the dungeon closes (TickArena).
        /// </summary>
        void ClearIndun(Connection C, IndunPlay Pl)
        {
            Character Ch = C.Character;
            List<INDUNREWARD_INFO> Rewards = new List<INDUNREWARD_INFO>();
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            long Exp = 0;
            foreach (Dictionary<string, string> R in State.IndunReward.Rows.FindAll(r => Table.Num(r, "Id") == Pl.IndunId))
            {
                INDUNREWARD_INFO I = new INDUNREWARD_INFO { Type = (byte)Table.Num(R, "Type"), Id = (ushort)Table.Num(R, "ItemId"), Amount = Table.Num(R, "MinAmount") };
                Rewards.Add(I);
                if (I.Type == (byte)EINDUN_REWARDTYPE.EXP) Exp += I.Amount;
                else Pay(Ch, new[] { 0, 1, 3, 2 }[Math.Min(3, (int)I.Type)], I.Id, I.Amount, Items, Points, Booty); // item, booty, point: as Pay's 1, 3, 2
            }
            Pl.ClearedAt = DateTime.UtcNow;
            uint Took = (uint)(Pl.ClearedAt - Pl.Since).TotalSeconds;
            Log(Ch.Name + " cleared dungeon " + Pl.IndunId + " in " + Took + " s: " + Items.Count + " items, " + Points.Count + " points, " + Booty.Count + " booty, " + Exp + " exp");
            Send(C, new SYN_INDUNCLEAR { Header = H(EPAKCETCMD.SYN_INDUNCLEAR), IndunId = Pl.IndunId, bClear = 1, TimeOut = INDUN_RESULT_SECONDS, Score = Took, RewardNum = (byte)Rewards.Count }, Rewards);
            Send(C, new ANS_INDUNREWARD { Header = H(EPAKCETCMD.ANS_INDUNREWARD), IndunId = Pl.IndunId, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
            if (Exp > 0)
                GainExp(C, Exp);
        }

        /// <summary>REQ_INDUNEVENTRANKING: the characters by runs finished in IndunId (Score = runs), the first RANKING_PAGE, and the asker's line.</summary>
        void IndunEventRanking(Connection C, byte[] P)
        {
            REQ_EVENTINDUN Req = Read<REQ_EVENTINDUN>(P);
            List<KeyValuePair<Character, uint>> All = new List<KeyValuePair<Character, uint>>();
            foreach (KeyValuePair<ulong, IndunPlay> E in Plays)
            {
                uint Runs; Character X;
                if (E.Value.Runs.TryGetValue(Req.IndunId, out Runs) && Runs > 0 && State.Characters.TryGetValue(E.Key, out X))
                    All.Add(new KeyValuePair<Character, uint>(X, Runs));
            }
            All.Sort((a, b) => a.Value != b.Value ? b.Value.CompareTo(a.Value) : a.Key.Idx.CompareTo(b.Key.Idx));
            List<INDUNEVENTRANK_INFO> Rows = new List<INDUNEVENTRANK_INFO>();
            ANS_INDUNEVENTRANKING Ans = new ANS_INDUNEVENTRANKING { Header = H(EPAKCETCMD.ANS_INDUNEVENTRANKING, C.Character == null ? ERR_FAIL : (short)0), IndunId = Req.IndunId };
            for (int i = 0; i < All.Count; ++i)
            {
                INDUNEVENTRANK_INFO R = new INDUNEVENTRANK_INFO { Rank = (uint)(i + 1), szName = All[i].Key.Name, Score = All[i].Value };
                if (i < RANKING_PAGE) Rows.Add(R);
                if (All[i].Key == C.Character) { Ans.bHeroRank = 1; Ans.HeroRank = R; }
            }
            Ans.RankNum = (ushort)Rows.Count;
            Send(C, Ans, Rows);
        }

        /// <summary>
        /// REQ_*EVENTMATCHINGSTATE: whether the character is in IndunId's matching queue and how many
        /// others wait in it.
        /// </summary>
        void MatchingState(Connection C, byte[] P, EPAKCETCMD AnsCmd)
        {
            REQ_EVENTINDUN Req = Read<REQ_EVENTINDUN>(P);
            Character Ch = C.Character;
            if (Ch == null)
            {
                Send(C, new ANS_EVENTMATCHING { Header = H(AnsCmd, ERR_FAIL), IndunId = Req.IndunId });
                return;
            }
            ushort Wait = 0;
            foreach (KeyValuePair<ulong, IndunPlay> E in Plays)
                if (E.Key != Ch.Idx && E.Value.MatchingIndunId == Req.IndunId && Req.IndunId != 0) ++Wait;
            Send(C, new ANS_EVENTMATCHING { Header = H(AnsCmd), IndunId = Req.IndunId, bMatching = (byte)(Req.IndunId != 0 && PlayOf(Ch).MatchingIndunId == Req.IndunId ? 1 : 0), WaitCount = Wait });
        }

        /// <summary>The arena record of Ch in ArenaId (made, all zero, the first time: the character takes part from then on).</summary>
        uint[] ArenaRecord(Character Ch, ushort ArenaId)
        {
            IndunPlay Pl = PlayOf(Ch);
            uint[] R;
            if (!Pl.Arena.TryGetValue(ArenaId, out R)) Pl.Arena[ArenaId] = R = new uint[3];
            return R;
        }

        /// <summary>The characters with a record in ArenaId, by score, wins, then Idx.</summary>
        List<KeyValuePair<Character, uint[]>> ArenaTable(ushort ArenaId)
        {
            List<KeyValuePair<Character, uint[]>> All = new List<KeyValuePair<Character, uint[]>>();
            foreach (KeyValuePair<ulong, IndunPlay> E in Plays)
            {
                uint[] R; Character X;
                if (E.Value.Arena.TryGetValue(ArenaId, out R) && State.Characters.TryGetValue(E.Key, out X))
                    All.Add(new KeyValuePair<Character, uint[]>(X, R));
            }
            All.Sort((a, b) => a.Value[0] != b.Value[0] ? b.Value[0].CompareTo(a.Value[0]) : (a.Value[1] != b.Value[1] ? b.Value[1].CompareTo(a.Value[1]) : a.Key.Idx.CompareTo(b.Key.Idx)));
            return All;
        }

        /// <summary>REQ_ARENAEVENTSCORE: the asker's record in ArenaId, its rank and the rank as a percentage of all taking part.</summary>
        void ArenaEventScore(Connection C, byte[] P)
        {
            REQ_EVENTINDUN Req = Read<REQ_EVENTINDUN>(P);
            Character Ch = C.Character;
            if (Ch == null || Req.IndunId == 0)
            {
                Send(C, new ANS_ARENAEVENTSCORE { Header = H(EPAKCETCMD.ANS_ARENAEVENTSCORE, ERR_NOT_FOUND), ArenaId = Req.IndunId });
                return;
            }
            uint[] R = ArenaRecord(Ch, Req.IndunId);
            List<KeyValuePair<Character, uint[]>> All = ArenaTable(Req.IndunId);
            int Rank = All.FindIndex(e => e.Key == Ch) + 1;
            Send(C, new ANS_ARENAEVENTSCORE { Header = H(EPAKCETCMD.ANS_ARENAEVENTSCORE), ArenaId = Req.IndunId, Rank = (uint)Rank, RankRate = (uint)(Rank * 100 / All.Count), Score = R[0], Win = R[1], Total = R[2] });
        }

        /// <summary>
        /// REQ_ARENAEVENTMATCHING: the asker takes part in ArenaId and is offered up to
        /// ARENA_OPPONENTS other characters taking part, the closest in score first; with nobody
        /// else in the arena the list is empty and the asker waits.
        /// </summary>
        void ArenaEventMatching(Connection C, byte[] P)
        {
            REQ_EVENTINDUN Req = Read<REQ_EVENTINDUN>(P);
            Character Ch = C.Character;
            if (Ch == null || Req.IndunId == 0)
            {
                Send(C, new ANS_ARENAEVENTMATCHING { Header = H(EPAKCETCMD.ANS_ARENAEVENTMATCHING, ERR_NOT_FOUND), ArenaId = Req.IndunId });
                return;
            }
            uint Mine = ArenaRecord(Ch, Req.IndunId)[0];
            List<KeyValuePair<Character, uint[]>> Others = ArenaTable(Req.IndunId);
            Others.RemoveAll(e => e.Key == Ch);
            Others.Sort((a, b) => Math.Abs((long)a.Value[0] - Mine).CompareTo(Math.Abs((long)b.Value[0] - Mine)));
            List<ARENAEVENTCHARACTER_INFO> Rows = new List<ARENAEVENTCHARACTER_INFO>();
            for (int i = 0; i < Others.Count && Rows.Count < ARENA_OPPONENTS; ++i)
            {
                Character X = Others[i].Key;
                Rows.Add(new ARENAEVENTCHARACTER_INFO { Idx = X.Idx, szName = X.Name, Race = X.Race, Class = X.Class, Gender = X.Gender, Country = X.Country, Lev = X.Lev, GearScore = X.GearScore, Score = Others[i].Value[0] });
            }
            Send(C, new ANS_ARENAEVENTMATCHING { Header = H(EPAKCETCMD.ANS_ARENAEVENTMATCHING), ArenaId = Req.IndunId, CharacterNum = (byte)Rows.Count }, Rows);
        }

        /// <summary>REQ_ARENAEVENTRANKING: Page (from 1, ARENA_PAGE lines each) of the characters taking part in ArenaId.</summary>
        void ArenaEventRanking(Connection C, byte[] P)
        {
            REQ_ARENAEVENTRANKING Req = Read<REQ_ARENAEVENTRANKING>(P);
            List<KeyValuePair<Character, uint[]>> All = ArenaTable(Req.ArenaId);
            List<ARENAEVENTRANK_INFO> Rows = new List<ARENAEVENTRANK_INFO>();
            int First = Math.Max(0, Req.Page - 1) * ARENA_PAGE;
            for (int i = First; i < All.Count && Rows.Count < ARENA_PAGE; ++i)
            {
                Character X = All[i].Key;
                Rows.Add(new ARENAEVENTRANK_INFO { Rank = (uint)(i + 1), Idx = X.Idx, szName = X.Name, Race = X.Race, Class = X.Class, Gender = X.Gender, Country = X.Country, Lev = X.Lev, GearScore = X.GearScore, Score = All[i].Value[0] });
            }
            Send(C, new ANS_ARENAEVENTRANKING { Header = H(EPAKCETCMD.ANS_ARENAEVENTRANKING, C.Character == null ? ERR_FAIL : (short)0), ArenaId = Req.ArenaId, Page = Req.Page, bMaxPage = (byte)(First + ARENA_PAGE >= All.Count ? 1 : 0), RankNum = (ushort)Rows.Count }, Rows);
        }

        /// <summary>
        /// REQ_SELECTARENACHARACTER: the asker, in no dungeon, fights Idx, another character taking
        /// part in the open arena ArenaId, for one of its arena points (none left: not enough; the
        /// balance is pushed, SYN_UPDATE_POINT): the arena opens on its field (the server's dungeon
        /// table) and the client hops in (ANS_SELECTARENACHARACTER).
        /// </summary>
        void SelectArenaCharacter(Connection C, byte[] P)
        {
            REQ_SELECTARENACHARACTER Req = Read<REQ_SELECTARENACHARACTER>(P);
            Character Ch = C.Character;
            IndunPlay Pl = Ch == null ? null : PlayOf(Ch);
            short Rtn = Pl == null || State.ArenaEvent.Find("Id", Req.ArenaId) == null || Req.Idx == Ch.Idx || !ArenaTable(Req.ArenaId).Exists(E => E.Key.Idx == Req.Idx) || Channels().Count == 0 ? ERR_NOT_FOUND
                : (Pl.IndunId != 0 || Pl.MatchingIndunId != 0 ? ERR_EXISTS : (Ch.Point(ARENA_POINT) < 1 ? ERR_NOT_ENOUGH : (short)0));
            ANS_SELECTARENACHARACTER Ans = new ANS_SELECTARENACHARACTER { Header = H(EPAKCETCMD.ANS_SELECTARENACHARACTER, Rtn), ArenaId = Req.ArenaId, Idx = Req.Idx };
            if (Rtn == 0)
            {
                Ch.Points[ARENA_POINT] = Ch.Point(ARENA_POINT) - 1;
                Send(C, new SYN_UPDATEPOINT { Header = H(EPAKCETCMD.SYN_UPDATE_POINT), Type = ARENA_POINT, Balance = Ch.Point(ARENA_POINT) });
                Ans.Server = OpenDungeon(Ch, Req.ArenaId);
                Pl.ArenaOpponent = Req.Idx;
                Log(Ch.Name + " challenges " + State.Characters[Req.Idx].Name + " in arena " + Req.ArenaId);
            }
            Send(C, Ans);
        }

        /// <summary>
        /// Every second: an arena fight that ran its time ends. The stronger record wins (gear
        /// score, then level; the challenger on a tie): the challenger's record counts the fight
        /// (ARENA_WIN_SCORE for a win), the client hears the result (SYN_INDUNCLEAR, the points
        /// won) and its record (SYN_ARENAEVENTSCORE), and ARENA_RESULT_SECONDS later the arena closes.
        /// A dungeon cleared closes INDUN_RESULT_SECONDS after its result.
        /// </summary>
        void TickArena()
        {
            foreach (KeyValuePair<ulong, IndunPlay> E in new List<KeyValuePair<ulong, IndunPlay>>(Plays))
            {
                IndunPlay Pl = E.Value;
                if (Pl.ClearedAt != default(DateTime) && (DateTime.UtcNow - Pl.ClearedAt).TotalSeconds >= INDUN_RESULT_SECONDS)
                {
                    Connection Player = ConnectionOf(E.Key);
                    if (Player != null && Pl.IndunId != 0) CloseIndun(Player, Pl); else Pl.ClearedAt = default(DateTime);
                    continue;
                }
                if (Pl.ArenaOpponent == 0 || Pl.ArenaEnd == default(DateTime) || DateTime.UtcNow < Pl.ArenaEnd)
                    continue;
                Connection C = ConnectionOf(E.Key);
                if (C == null || C.Character == null || Pl.IndunId == 0) { Pl.ArenaOpponent = 0; Pl.ArenaEnd = Pl.ArenaResultAt = default(DateTime); continue; }
                if (Pl.ArenaResultAt != default(DateTime))
                {
                    if ((DateTime.UtcNow - Pl.ArenaResultAt).TotalSeconds >= ARENA_RESULT_SECONDS)
                        CloseIndun(C, Pl);
                    continue;
                }
                Character Ch = C.Character, O = State.Characters[Pl.ArenaOpponent];
                bool bWin = Ch.GearScore != O.GearScore ? Ch.GearScore > O.GearScore : Ch.Lev >= O.Lev;
                uint[] R = ArenaRecord(Ch, Pl.IndunId);
                uint Won = bWin ? ARENA_WIN_SCORE : 0;
                R[0] += Won; R[1] += bWin ? 1u : 0u; R[2] += 1;
                if (bWin) AchieveDeed(Ch, "duel", 1);
                Pl.ArenaResultAt = DateTime.UtcNow;
                Log("arena " + Pl.IndunId + ": " + Ch.Name + (bWin ? " beats " : " loses to ") + O.Name + ", score " + R[0]);
                Send(C, new SYN_INDUNCLEAR { Header = H(EPAKCETCMD.SYN_INDUNCLEAR), IndunId = Pl.IndunId, bClear = (byte)(bWin ? 1 : 0), TimeOut = ARENA_RESULT_SECONDS, Score = Won, RewardNum = 0 });
                List<KeyValuePair<Character, uint[]>> All = ArenaTable(Pl.IndunId);
                int Rank = All.FindIndex(X => X.Key == Ch) + 1;
                Send(C, new ANS_ARENAEVENTSCORE { Header = H(EPAKCETCMD.SYN_ARENAEVENTSCORE), ArenaId = Pl.IndunId, Rank = (uint)Rank, RankRate = (uint)(Rank * 100 / All.Count), Score = R[0], Win = R[1], Total = R[2] });
            }
        }
    }
}
