// Stands in for the game's server: the server stand-in's achievement, quest and attendance
// answers, and the lists it pushes when a character enters the map.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {

        void RegisterContent()
        {
            On(EPAKCETCMD.REQ_ACHIEVELIST, (C, P) => SendAchieveList(C));
            On(EPAKCETCMD.REQ_REWARDACHIEVE, RewardAchieve);
            On(EPAKCETCMD.REQ_ADDQUEST, AddQuest);
            On(EPAKCETCMD.REQ_QUESTPROCESS, QuestProcess);
            On(EPAKCETCMD.REQ_QUESTREWARD, QuestReward);
            On(EPAKCETCMD.REQ_ATTEND, (C, P) => SendAttendList(C));
            On(EPAKCETCMD.REQ_ATTENDREWARD, AttendReward);
        }

        /// <summary>What the client gets after entering the map: achievements, quests, attendance, friends, events (the cash events: the client asks for their list), territories, its guild, its mail count.</summary>
        void SendEnterLists(Connection C)
        {
            Character Ch = C.Character;
            AchieveDeed(Ch, "level", Ch.Lev);
            if (Ch.LoginDay != DateTime.UtcNow.Date)
            {
                Ch.LoginDay = DateTime.UtcNow.Date;
                AchieveDeed(Ch, "login", 1);
            }
            SendAchieveList(C);
            List<QUEST_INFO> Quests = new List<QUEST_INFO>(Ch.Quests.Values);
            List<COMPLETEQUEST_INFO> Done = Ch.CompletedQuests.ConvertAll(q => new COMPLETEQUEST_INFO { QuestId = q });
            Send(C, new ANS_QUESTLIST { Header = H(EPAKCETCMD.ANS_QUESTLIST), QuestNum = (ushort)Quests.Count, CompleteQuestNum = (ushort)Done.Count }, Quests, Done);
            SendAttendList(C);
            SendFriendList(C);
            SendEventList(C);
            SendServerEventList(C);
            Send(C, new SYN_CASHITEMEVENTLIST { Header = H(EPAKCETCMD.SYN_CASHITEMEVENTLIST) });
            SendTerritoryList(C);
            SendGuildLists(C);
            SendPostCount(C);
        }

        void SendAchieveList(Connection C)
        {
            Character Ch = C.Character;
            if (Ch == null)
            {
                Send(C, new ANS_ACHIEVELIST { Header = H(EPAKCETCMD.ANS_ACHIEVELIST, ERR_FAIL) });
                return;
            }
            List<ACHIEVE_INFO> L = new List<ACHIEVE_INFO>(Ch.Achieves.Values);
            List<ACHIEVEEVENT_INFO> Events; List<ACHIEVEEVENTPROCESS_INFO> Stages;
            AchieveEvents(out Events, out Stages);
            Send(C, new ANS_ACHIEVELIST { Header = H(EPAKCETCMD.ANS_ACHIEVELIST), InitTime = (int)SecondsToMidnight, InitWeekDay = 1, AchieveNum = (ushort)L.Count, AchieveEventNum = (ushort)Events.Count, AchieveEventProcessNum = (ushort)Stages.Count }, L, Events, Stages);
        }

        /// <summary>
        /// ANS_ATTEND: a book per attenddef row, with the days claimed (Attend) and whether today's
        /// claim waits (Recv 1). A book whose Attrib is set is given by the server itself on the
        /// day's first look (Recv 2).
        /// </summary>
        void SendAttendList(Connection C)
        {
            Character Ch = C.Character;
            List<ATTEND_INFO> L = new List<ATTEND_INFO>();
            foreach (Dictionary<string, string> Book in Ch == null ? new List<Dictionary<string, string>>() : State.AttendDef.Rows)
            {
                ushort Id = (ushort)Table.Num(Book, "Id");
                byte Recv = ClaimedToday(Ch, Id) ? (byte)0 : (byte)1;
                if (Recv == 1 && Table.Num(Book, "Attrib") != 0)
                {
                    ClaimAttend(C, Id);
                    Recv = 2;
                }
                ATTEND_INFO A;
                Ch.Attend.TryGetValue(Id, out A);
                L.Add(new ATTEND_INFO { Id = Id, Attend = A.Attend, Recv = Recv });
            }
            Send(C, new ANS_ATTENDLIST { Header = H(EPAKCETCMD.ANS_ATTEND, Ch == null ? ERR_FAIL : (short)0), AttendInfoNum = (byte)L.Count }, L);
        }

        static bool ClaimedToday(Character Ch, ushort Id)
        {
            DateTime Day;
            return Ch.AttendDay.TryGetValue(Id, out Day) && Day == DateTime.UtcNow.Date;
        }

        /// <summary>
        /// Today's claim of the book Id: its attendrewardlist row for the days claimed so far
        /// (the rows start over once all were claimed) is paid, and the items, points and booty it
        /// gave are pushed. Returns the days claimed before.
        /// </summary>
        ushort ClaimAttend(Connection C, ushort Id)
        {
            Character Ch = C.Character;
            ATTEND_INFO A;
            Ch.Attend.TryGetValue(Id, out A);
            List<Dictionary<string, string>> Rows = State.AttendReward.Rows.FindAll(r => Table.Num(r, "Id") == Id);
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            foreach (Dictionary<string, string> R in Rows)
                if (Table.Num(R, "Attend") == A.Attend % Rows.Count)
                    Pay(Ch, (int)Table.Num(R, "Type"), (ushort)Table.Num(R, "ItemId"), Table.Num(R, "Amount"), Items, Points, Booty);
            ushort Before = A.Attend;
            Ch.Attend[Id] = new ATTEND_INFO { Id = Id, Attend = (ushort)(Before + 1) };
            Ch.AttendDay[Id] = DateTime.UtcNow.Date;
            SendGains(C, Items, Points, Booty);
            Log(Ch.Name + " claimed attendance book " + Id + " day " + (Before + 1) + ": " + Items.Count + " items, " + Points.Count + " points, " + Booty.Count + " booty");
            return Before;
        }

        /// <summary>Pushes what a reward changed: items (SYN_INSERT_ITEM), currencies (SYN_UPDATE_POINT), booty (SYN_UPDATEBOOTY).</summary>
        void SendGains(Connection C, List<ITEM_INFO> Items, List<POINT_INFO> Points, List<BOOTY_INFO> Booty)
        {
            if (Items.Count > 0)
                Send(C, new SYN_INSERTITEM { Header = H(EPAKCETCMD.SYN_INSERT_ITEM), ItemNum = (ushort)Items.Count }, Items);
            foreach (POINT_INFO P in Points)
                Send(C, new SYN_UPDATEPOINT { Header = H(EPAKCETCMD.SYN_UPDATE_POINT), Type = P.Type, Balance = P.Balance });
            if (Booty.Count > 0)
                Send(C, new SYN_UPDATEBOOTY { Header = H(EPAKCETCMD.SYN_UPDATEBOOTY), BootyNum = (ushort)Booty.Count }, Booty);
        }

        /// <summary>
        /// REQ_REWARDACHIEVE: the step ProcessId must be the next unclaimed step of AchieveId and its
        /// Progress reached; its SAchieveReward rows are paid (Type 1 item, 2 currency, 3 booty) and
        /// the step is recorded as claimed.
        /// </summary>
        void RewardAchieve(Connection C, byte[] P)
        {
            REQ_REWARDACHIEVE Req = Read<REQ_REWARDACHIEVE>(P);
            Character Ch = C.Character;
            ANS_REWARDACHIEVE Ans = new ANS_REWARDACHIEVE { AchieveId = Req.AchieveId, ProcessId = Req.ProcessId };
            ACHIEVE_INFO Info;
            AchieveDef Def = State.AchieveDefs.Find(a => a.AchieveId == Req.AchieveId);
            short Rtn = 0;
            Dictionary<string, string> Step = null;
            if (Ch == null || Def == null || !Ch.Achieves.TryGetValue(Req.AchieveId, out Info)) { Rtn = ERR_NOT_FOUND; Info = default(ACHIEVE_INFO); }
            else
            {
                long Next = Info.ProcessId == 0 ? Def.FirstProcessId : Table.Num(State.AchieveProcess.Find("ProcessId", Info.ProcessId), "NextProcessId");
                Step = Next == 0 ? null : State.AchieveProcess.Find("ProcessId", Next);
                if (Step == null || Next != Req.ProcessId) Rtn = ERR_FAIL;
                else if (Info.Progress < Table.Num(Step, "Progress")) Rtn = ERR_NOT_ENOUGH;
            }
            if (Rtn < 0)
            {
                Ans.Header = H(EPAKCETCMD.ANS_REWARDACHIEVE, Rtn);
                Send(C, Ans);
                return;
            }
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            long RewardId = Table.Num(Step, "RewardId");
            foreach (Dictionary<string, string> R in State.AchieveReward.Rows)
            {
                if (Table.Num(R, "RewardId") != RewardId)
                    continue;
                Pay(Ch, (int)Table.Num(R, "Type"), (ushort)Table.Num(R, "ItemId"), Table.Num(R, "Amount"), Items, Points, Booty);
            }
            Info.ProcessId = Req.ProcessId;
            Ch.Achieves[Req.AchieveId] = Info;
            Ans.Header = H(EPAKCETCMD.ANS_REWARDACHIEVE);
            Ans.ItemNum = (ushort)Items.Count; Ans.PointNum = (ushort)Points.Count; Ans.BootyNum = (ushort)Booty.Count;
            Send(C, Ans, Items, Points, Booty);
        }

        /// <summary>
        /// A deed of Ch moves the achievements the server's achievement table (World/achieve.tsv)
        /// ties to it (and to Value, where the row names one): "level" sets the progress to Amount,
        /// any other deed adds Amount. An achievement of an event (EACHIEVE_ATTRIB.EVENT) moves only
        /// while its event runs. Each record that moved goes to the client on line (SYN_ACHIEVEINFO).
        /// </summary>
        void AchieveDeed(Character Ch, string Deed, uint Amount, long Value = 0)
        {
            foreach (Dictionary<string, string> R in State.AchieveDeeds.Rows)
            {
                ushort Id = (ushort)Table.Num(R, "AchieveId");
                ACHIEVE_INFO Info;
                if (R["Deed"] != Deed || (Table.Num(R, "Value") != 0 && Table.Num(R, "Value") != Value) || !Ch.Achieves.TryGetValue(Id, out Info))
                    continue;
                if ((Table.Num(State.AchieveDef.Find("Id", Id), "Attrib") & (long)EACHIEVE_ATTRIB.EVENT) != 0 && !EventsOn("achieve").Exists(e => e.Type == Id))
                    continue;
                uint Progress = Deed == "level" ? Amount : Info.Progress + Amount;
                if (Progress == Info.Progress)
                    continue;
                Info.Progress = Progress;
                Ch.Achieves[Id] = Info;
                Log(Ch.Name + ": achievement " + Id + " (" + Deed + ") at " + Progress);
                Connection C = ConnectionOf(Ch.Idx);
                if (C != null)
                    Send(C, new SYN_ACHIEVEINFO { Header = H(EPAKCETCMD.SYN_ACHIEVEINFO), AchieveInfo = Info });
            }
        }

        /// <summary>Gives a reward: Type 1 an item, 2 a currency (Id = EPOINT_TYPE), 3 a booty; the changed records are added to the lists.</summary>
        void Pay(Character Ch, int Type, ushort Id, long Amount, List<ITEM_INFO> Items, List<POINT_INFO> Points, List<BOOTY_INFO> Booty)
        {
            switch (Type)
            {
                case 1:
                    List<Item> Got = State.AddItem(Ch, Id, (uint)Math.Max(1, Amount));
                    if (Got != null) foreach (Item I in Got) Items.Add(I.Info());
                    break;
                case 2:
                    Ch.Points[Id] = Ch.Point(Id) + Amount;
                    Points.RemoveAll(p => p.Type == Id);
                    Points.Add(Ch.PointInfo(Id));
                    break;
                case 3:
                    BOOTY_INFO B;
                    if (!Ch.Booty.TryGetValue(Id, out B)) B = new BOOTY_INFO { BootyId = Id, Lev = 1 };
                    B.Amount = (short)Math.Min(short.MaxValue, B.Amount + Amount);
                    Ch.Booty[Id] = B;
                    Booty.Add(B);
                    break;
            }
        }

        Dictionary<string, string> QuestProcessOf(ushort QuestId)
        {
            return State.QuestProcess.Find("ProcessId", Table.Num(State.QuestDef.Find("Id", QuestId), "ProcessId"));
        }

        /// <summary>Whether Ch may receive the quest now: not received, not rewarded, the one before rewarded, its level in MinLev..MaxLev.</summary>
        bool CanReceive(Character Ch, Dictionary<string, string> Def)
        {
            ushort Id = (ushort)Table.Num(Def, "Id");
            long Prev = Table.Num(Def, "PrevQuestId"), Max = Table.Num(Def, "MaxLev");
            return Def != null && !Ch.Quests.ContainsKey(Id) && !Ch.CompletedQuests.Contains(Id) && (Prev == 0 || Ch.CompletedQuests.Contains((ushort)Prev))
                && Ch.Lev >= Table.Num(Def, "MinLev") && (Max == 0 || Ch.Lev <= Max);
        }

        /// <summary>The quest is received (in progress); a level quest may be done at once.</summary>
        QUEST_INFO Receive(Connection C, ushort QuestId)
        {
            QUEST_INFO Q = new QUEST_INFO { QuestId = QuestId, State = (byte)EQUEST_STATE.QUEST_STATE_DOING, Progress = 0 };
            Dictionary<string, string> Process = QuestProcessOf(QuestId);
            if (Table.Num(Process, "SubjectType") == (long)EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_LEVEL)
                Q.Progress = C.Character.Lev;
            if (Q.Progress >= Table.Num(Process, "SubjectValue", 1))
                Q.State = (byte)EQUEST_STATE.QUEST_STATE_COMPLETE;
            C.Character.Quests[QuestId] = Q;
            return Q;
        }

        /// <summary>REQ_ADDQUEST: a quest that may be received now and starts by itself (questdef Attrib bit 0) or is given by the NPC the character talked to last (OrderNpcId).</summary>
        void AddQuest(Connection C, byte[] P)
        {
            REQ_ADDQUEST Req = Read<REQ_ADDQUEST>(P);
            Character Ch = C.Character;
            Dictionary<string, string> Def = State.QuestDef.Find("Id", Req.QuestId);
            short Rtn = Ch == null || Def == null ? ERR_NOT_FOUND : (!CanReceive(Ch, Def) ? ERR_EXISTS
                : ((Table.Num(Def, "Attrib") & 1) == 0 && Table.Num(Def, "OrderNpcId") != Ch.TalkNpcId ? ERR_FAIL : (short)0));
            QUEST_INFO Q = Rtn == 0 ? Receive(C, Req.QuestId) : new QUEST_INFO { QuestId = Req.QuestId };
            Send(C, new ANS_ADDQUEST { Header = H(EPAKCETCMD.ANS_ADDQUEST, Rtn), QuestInfo = Q });
        }

        /// <summary>
        /// Something a quest step asks for happened: a kill, a talk to the NPC Value (a talk quest
        /// counts talks to NPCs other than its giver), a level reached. Each quest in progress with
        /// that subject moves on (SYN_QUESTINFO) and is complete at its SubjectValue.
        /// </summary>
        void QuestEvent(Connection C, EQUEST_SUBJECTTYPE Subject, ushort Value)
        {
            Character Ch = C.Character;
            foreach (QUEST_INFO Q0 in new List<QUEST_INFO>(Ch.Quests.Values))
            {
                QUEST_INFO Q = Q0;
                Dictionary<string, string> Process = QuestProcessOf(Q.QuestId);
                if (Q.State != (byte)EQUEST_STATE.QUEST_STATE_DOING || Table.Num(Process, "SubjectType") != (long)Subject)
                    continue;
                if (Subject == EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_TALK && Table.Num(State.QuestDef.Find("Id", Q.QuestId), "OrderNpcId") == Value)
                    continue;
                Q.Progress = Subject == EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_LEVEL ? Ch.Lev : Q.Progress + 1;
                if (Q.Progress >= Table.Num(Process, "SubjectValue", 1))
                    Q.State = (byte)EQUEST_STATE.QUEST_STATE_COMPLETE;
                Ch.Quests[Q.QuestId] = Q;
                Send(C, new SYN_QUESTINFO { Header = H(EPAKCETCMD.SYN_QUESTINFO), QuestInfo = Q });
            }
        }

        public const float QUEST_SPOT_REACH = 10f;

        /// <summary>REQ_QUESTPROCESS: the hero reached the spot of a position quest (its field, within QUEST_SPOT_REACH of where the server has it).</summary>
        void QuestProcess(Connection C, byte[] P)
        {
            REQ_QUESTPROCESS Req = Read<REQ_QUESTPROCESS>(P);
            Character Ch = C.Character;
            QUEST_INFO Q = new QUEST_INFO { QuestId = Req.Id };
            Dictionary<string, string> Process = QuestProcessOf(Req.Id);
            short Rtn = Ch == null || !Ch.Quests.TryGetValue(Req.Id, out Q) || Table.Num(Process, "SubjectType") != (long)EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_POSITION ? ERR_NOT_FOUND
                : (Q.State != (byte)EQUEST_STATE.QUEST_STATE_DOING ? ERR_EXISTS : (short)0);
            if (Rtn == 0)
            {
                double Dx = Ch.PosX - Table.Real(Process, "PosX"), Dy = Ch.PosY - Table.Real(Process, "PosZ");
                if (Ch.FieldId != Table.Num(Process, "FieldId") || Math.Sqrt(Dx * Dx + Dy * Dy) > QUEST_SPOT_REACH)
                    Rtn = ERR_FAIL;
            }
            if (Rtn == 0)
            {
                Q.Progress++;
                if (Q.Progress >= Table.Num(Process, "SubjectValue", 1))
                    Q.State = (byte)EQUEST_STATE.QUEST_STATE_COMPLETE;
                Ch.Quests[Q.QuestId] = Q;
            }
            Send(C, new ANS_QUESTPROCESS { Header = H(EPAKCETCMD.ANS_QUESTPROCESS, Rtn), QuestInfo = Q });
        }

        /// <summary>REQ_QUESTREWARD: a complete quest is rewarded with the questreward rows of its PostRewardId (of every class or the character's).</summary>
        void QuestReward(Connection C, byte[] P)
        {
            REQ_QUESTREWARD Req = Read<REQ_QUESTREWARD>(P);
            Character Ch = C.Character;
            QUEST_INFO Q;
            if (Ch == null || !Ch.Quests.TryGetValue(Req.QuestId, out Q) || Q.State != (byte)EQUEST_STATE.QUEST_STATE_COMPLETE)
            {
                Send(C, new ANS_QUESTREWARD { Header = H(EPAKCETCMD.ANS_QUESTREWARD, Ch == null || !Ch.Quests.ContainsKey(Req.QuestId) ? ERR_NOT_FOUND : ERR_NOT_ENOUGH), QuestId = Req.QuestId });
                return;
            }
            Ch.Quests.Remove(Req.QuestId);
            Ch.CompletedQuests.Add(Req.QuestId);
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            long Exp = 0;
            long RewardId = Table.Num(State.QuestDef.Find("Id", Req.QuestId), "PostRewardId");
            foreach (Dictionary<string, string> R in State.QuestReward.Rows)
            {
                long Class = Table.Num(R, "Class");
                if (Table.Num(R, "RewardId") != RewardId || (Class != 0 && Class != Ch.Class))
                    continue;
                if (Table.Num(R, "Type") == (long)EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP)
                    Exp += Table.Num(R, "Value");
                else // point, item, booty: as Pay's 2, 1, 3
                    Pay(Ch, new[] { 0, 0, 2, 1, 3 }[Math.Min(4, Table.Num(R, "Type"))], (ushort)Table.Num(R, "ObjectId"), Table.Num(R, "Value"), Items, Points, Booty);
            }
            Send(C, new ANS_QUESTREWARD { Header = H(EPAKCETCMD.ANS_QUESTREWARD), QuestId = Req.QuestId, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
            AchieveDeed(Ch, "quest", 1);
            if (Exp > 0)
                GainExp(C, Exp);
        }

        public const short ATTEND_CLAIMED = 1;

        /// <summary>
        /// REQ_ATTENDREWARD: once a day per book; the claim is answered ATTEND_CLAIMED (the code
        /// the client counts as a claim) with the days claimed before; a second claim the same day
        /// is ERR_EXISTS.
        /// </summary>
        void AttendReward(Connection C, byte[] P)
        {
            REQ_ATTENDREWARD Req = Read<REQ_ATTENDREWARD>(P);
            Character Ch = C.Character;
            short Rtn = Ch == null || State.AttendDef.Find("Id", Req.Id) == null ? ERR_NOT_FOUND : (ClaimedToday(Ch, Req.Id) ? ERR_EXISTS : ATTEND_CLAIMED);
            ushort Before = Rtn == ATTEND_CLAIMED ? ClaimAttend(C, Req.Id) : (ushort)0;
            Send(C, new ANS_ATTENDREWARD { Header = H(EPAKCETCMD.ANS_ATTENDREWARD, Rtn), Id = Req.Id, Attend = Before });
        }
    }
}
