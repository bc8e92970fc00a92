// Stands in for the game's server: the server stand-in's remaining answers (character options,
// status change, rest exp, currencies, transform, revive, state, quick slots, viewing another
// character, living contents, rankings, party; the guild, skill and dungeon groups register here).
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {
        public const long CHARGE_PRICE = 10;        // crystals for a full action-point charge
        public const long ACTION_POINT_MAX = 100;
        public const int TRANSFORM_TP = 100;
        public const int TP_PER_HIT = 10;           // TP a hit on a monster gives, while not transformed
        public const int RANKING_PAGE = 20;
        public const int PARTY_MAX = 4;

        void RegisterOther()
        {
            On(EPAKCETCMD.REQ_UPDATE_CHARACTER_OPTION, (C, P) =>
            {
                REQ_UPDATECHARACTEROPTION Req = Read<REQ_UPDATECHARACTEROPTION>(P);
                if (C.Character == null) { Send(C, new ANS_UPDATECHARACTEROPTION { Header = H(EPAKCETCMD.ANS_UPDATE_CHARACTER_OPTION, ERR_FAIL) }); return; }
                C.Character.Options = Req.Options;
                Send(C, new ANS_UPDATECHARACTEROPTION { Header = H(EPAKCETCMD.ANS_UPDATE_CHARACTER_OPTION), Options = Req.Options });
                if (C.InMap) SendToMap(C, Pack(new SYN_UPDATECHARACTEROPTION { Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_OPTION), Id = C.Character.Id, Options = Req.Options }), false);
            });
            On(EPAKCETCMD.REQ_UPDATE_CHARACTER_STATUS, UpdateCharacterStatus);
            On(EPAKCETCMD.REQ_GET_CHARACTER_RESTEXP, CharacterRestExp);
            On(EPAKCETCMD.REQ_EXCHANGEPOINT, ExchangePoint);
            On(EPAKCETCMD.REQ_CHARGEPOINT, ChargePoint);
            On(EPAKCETCMD.REQ_USEPOINT, UsePoint);
            On(EPAKCETCMD.REQ_TRANSFORM, Transform);
            On(EPAKCETCMD.REQ_REGISTERTRANSFORM, (C, P) =>
            {
                REQ_REGISTERTRANSFORM Req = Read<REQ_REGISTERTRANSFORM>(P);
                if (C.Character != null) C.Character.RegisterTransformId = Req.TransformId;
                Send(C, new ANS_REGISTERTRANSFORM { Header = H(EPAKCETCMD.ANS_REGISTERTRANSFORM, C.Character == null ? ERR_FAIL : (short)0), TransformId = Req.TransformId });
            });
            On(EPAKCETCMD.REQ_REVIVE, Revive);
            On(EPAKCETCMD.REQ_CHANGE_STATE, (C, P) =>
            {
                REQ_CHANGESTATE Req = Read<REQ_CHANGESTATE>(P);
                if (C.Character == null) { Send(C, new ANS_CHANGESTATE { Header = H(EPAKCETCMD.ANS_CHANGE_STATE, ERR_FAIL) }); return; }
                C.Character.State = Req.State;
                Send(C, new ANS_CHANGESTATE { Header = H(EPAKCETCMD.ANS_CHANGE_STATE), State = Req.State });
                if (C.InMap) SendToMap(C, Pack(new SYN_CHANGESTATE { Header = H(EPAKCETCMD.SYN_CHANGE_STATE), Id = C.Character.Id, State = Req.State }), false);
            });
            On(EPAKCETCMD.REQ_CHANGE_PVPSTATE, (C, P) =>
            {
                REQ_CHANGEPVPSTATE Req = Read<REQ_CHANGEPVPSTATE>(P);
                if (C.Character == null) { Send(C, new ANS_CHANGEPVPSTATE { Header = H(EPAKCETCMD.ANS_CHANGE_PVPSTATE, ERR_FAIL) }); return; }
                C.Character.PvpState = Req.PvpState;
                Send(C, new ANS_CHANGEPVPSTATE { Header = H(EPAKCETCMD.ANS_CHANGE_PVPSTATE), PvpState = Req.PvpState });
                if (C.InMap) SendToMap(C, Pack(new SYN_CHANGEPVPSTATE { Header = H(EPAKCETCMD.SYN_CHANGE_PVPSTATE), Id = C.Character.Id, PvpState = Req.PvpState }), false);
            });
            On(EPAKCETCMD.REQ_REGISTER_QUICKSLOT, (C, P) =>
            {
                REQ_REGISTERQUICKSLOT Req = Read<REQ_REGISTERQUICKSLOT>(P);
                if (C.Character == null) { Send(C, new ANS_REGISTERQUICKSLOT { Header = H(EPAKCETCMD.ANS_REGISTER_QUICKSLOT, ERR_FAIL) }); return; }
                if (Req.QuickSlotInfo.Id == 0) C.Character.QuickSlots.Remove(Req.QuickSlotInfo.Pos);
                else C.Character.QuickSlots[Req.QuickSlotInfo.Pos] = Req.QuickSlotInfo.Id;
                Send(C, new ANS_REGISTERQUICKSLOT { Header = H(EPAKCETCMD.ANS_REGISTER_QUICKSLOT), QuickSlotInfo = Req.QuickSlotInfo });
            });
            On(EPAKCETCMD.REQ_REGISTER_QUICKSLOT_LIST, (C, P) =>
            {
                REQ_REGISTERQUICKSLOTLIST Req = Read<REQ_REGISTERQUICKSLOTLIST>(P);
                if (C.Character == null) { Send(C, new ANS_REGISTERQUICKSLOTLIST { Header = H(EPAKCETCMD.ANS_REGISTER_QUICKSLOT_LIST, ERR_FAIL) }); return; }
                int Off = System.Runtime.InteropServices.Marshal.SizeOf(typeof(REQ_REGISTERQUICKSLOTLIST));
                int Size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(QUICKSLOT_INFO));
                C.Character.QuickSlots.Clear();
                for (int i = 0; i < Req.QuickSlotNum && Off + Size <= P.Length; ++i, Off += Size)
                {
                    QUICKSLOT_INFO Q = NetWork.Tcp.CPacket.BytesToStruct<QUICKSLOT_INFO>(P, Off);
                    if (Q.Id != 0) C.Character.QuickSlots[Q.Pos] = Q.Id;
                }
                Send(C, new ANS_REGISTERQUICKSLOTLIST { Header = H(EPAKCETCMD.ANS_REGISTER_QUICKSLOT_LIST) });
            });
            On(EPAKCETCMD.REQ_VIEWCHARACTERINFO, ViewCharacterInfo);
            On(EPAKCETCMD.REQ_START_CHARACTERLIVINGCONTENTS, StartLivingContents);
            On(EPAKCETCMD.REQ_END_CHARACTERLIVINGCONTENTS, EndLivingContents);
            On(EPAKCETCMD.REQ_USE_SKILL, UseSkill);
            On(EPAKCETCMD.REQ_LEARN_SKILL, (C, P) =>
            {
                if (C.Character == null) { Send(C, new ANS_LEARNSKILL { Header = H(EPAKCETCMD.ANS_LEARN_SKILL, ERR_FAIL) }); return; }
                LearnSkill(C.Character.Idx, Read<REQ_LEARNSKILL>(P).SkillId);
            });
            On(EPAKCETCMD.REQ_CHARACTERRANKINGLIST, CharacterRankingList);
            On(EPAKCETCMD.REQ_JOINPARTY, JoinParty);
            On(EPAKCETCMD.ANS_JOINPARTY, AnswerParty);
            On(EPAKCETCMD.REQ_QUITPARTY, QuitParty);
            RegisterGuild();
            RegisterIndun();
            // guilds: Handlers.Guild.cs; skills: Handlers.Skill.cs; dungeons, arena, matching:
            // Handlers.Indun.cs. A request without a handler gets the ERR_UNSUPPORTED answer of
            // Unsupported (REQ_X -> ANS_X).
        }

        void UpdateCharacterStatus(Connection C, byte[] P)
        {
            REQ_UPDATECHARACTERSTATUS Req = Read<REQ_UPDATECHARACTERSTATUS>(P);
            Character Ch = C.Character;
            Item Ticket = Ch == null || Req.Pos > ushort.MaxValue ? null : Ch.ItemAt((ushort)Req.Pos);
            string Name = (Req.szName ?? "").Trim();
            short Rtn = Ticket == null ? ERR_NOT_FOUND
                : (Name.Length > 0 && !string.Equals(Name, Ch.Name, StringComparison.OrdinalIgnoreCase) && State.FindByName(Name) != null ? ERR_EXISTS
                : (Name.Length == 1 || Name.Length > 12 ? ERR_FAIL : (short)0));
            if (Rtn < 0)
            {
                Send(C, new ANS_UPDATECHARACTERSTATUS { Header = H(EPAKCETCMD.ANS_UPDATE_CHARACTER_STATUS, Rtn) });
                return;
            }
            TakeFromSlot(Ch, Ticket.Pos, 1);
            if (Name.Length > 0) Ch.Name = Name;
            if (Req.Race != 0) Ch.Race = Req.Race;
            Ch.Hair = Req.Hair; Ch.Gender = Req.Gender; Ch.Country = Req.Country;
            Send(C, new ANS_UPDATECHARACTERSTATUS { Header = H(EPAKCETCMD.ANS_UPDATE_CHARACTER_STATUS), ItemInfo = Ticket.Info(), szName = Ch.Name, Race = (byte)Ch.Race, Hair = Ch.Hair, Gender = Ch.Gender, Country = Ch.Country });
            if (C.InMap)
                SendToMap(C, Pack(new SYN_UPDATECHARACTERSTATUS { Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_STATUS), Id = Ch.Id, Idx = Ch.Idx, szName = Ch.Name, Race = (byte)Ch.Race, Hair = Ch.Hair, Gender = Ch.Gender, Country = Ch.Country }), false);
        }

        /// <summary>REQ_GET_CHARACTER_RESTEXP: the stored rest exp becomes exp (Type 1: doubled for crystals at one per 100 exp).</summary>
        void CharacterRestExp(Connection C, byte[] P)
        {
            REQ_CHARACTERRESTEXP Req = Read<REQ_CHARACTERRESTEXP>(P);
            Character Ch = C.Character;
            ushort Cristal = (ushort)EPOINT_TYPE.CRISTAL;
            long Price = Req.Type == 1 ? Math.Max(1, (long)(Ch == null ? 0 : Ch.RestExp) / 100) : 0;
            short Rtn = Ch == null || Ch.RestExp == 0 ? ERR_NOT_FOUND : (Ch.Point(Cristal) < Price ? ERR_NOT_ENOUGH : (short)0);
            if (Rtn < 0)
            {
                Send(C, new ANS_CHARACTERRESTEXP { Header = H(EPAKCETCMD.ANS_GET_CHARACTER_RESTEXP, Rtn), PointType = Cristal });
                return;
            }
            ulong Exp = Ch.RestExp * (Req.Type == 1 ? 2UL : 1UL);
            Ch.RestExp = 0;
            Ch.Points[Cristal] = Ch.Point(Cristal) - Price;
            Ch.Exp += (long)Exp;
            Send(C, new ANS_CHARACTERRESTEXP { Header = H(EPAKCETCMD.ANS_GET_CHARACTER_RESTEXP), Exp = Exp, PointType = Cristal, PointBalance = Ch.Point(Cristal) });
            Send(C, new SYN_CHARACTEREXP { Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_EXP), Id = Ch.Id, Exp = (long)Exp, CurExp = Ch.Exp });
        }

        /// <summary>
        /// REQ_EXCHANGEPOINT: Amount of the point Type, at least its SPointDEF ExchangeMinPoint, is spent
        /// for Amount x its ExchangeRate crystals (a point without a rate is not exchanged).
        /// </summary>
        void ExchangePoint(Connection C, byte[] P)
        {
            REQ_EXCHANGEPOINT Req = Read<REQ_EXCHANGEPOINT>(P);
            Character Ch = C.Character;
            Dictionary<string, string> Def = State.PointDef.Find("Type", Req.Type);
            long Rate = Table.Num(Def, "ExchangeRate");
            ushort Cristal = (ushort)EPOINT_TYPE.CRISTAL;
            short Rtn = Ch == null || Rate == 0 || Req.Amount < Math.Max(1, Table.Num(Def, "ExchangeMinPoint")) ? ERR_FAIL : (Ch.Point(Req.Type) < Req.Amount ? ERR_NOT_ENOUGH : (short)0);
            if (Rtn == 0)
            {
                Ch.Points[Req.Type] = Ch.Point(Req.Type) - Req.Amount;
                Ch.Points[Cristal] = Ch.Point(Cristal) + Req.Amount * Rate;
            }
            Send(C, new ANS_EXCHANGEPOINT { Header = H(EPAKCETCMD.ANS_EXCHANGEPOINT, Rtn), Type = Req.Type, Balance = Ch == null ? 0 : Ch.Point(Req.Type), ExchangeType = Cristal, ExchangeBalance = Ch == null ? 0 : Ch.Point(Cristal) });
        }

        /// <summary>REQ_CHARGEPOINT: the action points are filled up for CHARGE_PRICE crystals.</summary>
        void ChargePoint(Connection C, byte[] P)
        {
            REQ_CHARGEPOINT Req = Read<REQ_CHARGEPOINT>(P);
            Character Ch = C.Character;
            ushort Cristal = (ushort)EPOINT_TYPE.CRISTAL;
            short Rtn = Ch == null || Req.Type != (ushort)EPOINT_TYPE.ACTION_POINT ? ERR_FAIL
                : (Ch.Point(Req.Type) >= ACTION_POINT_MAX ? ERR_FULL : (Ch.Point(Cristal) < CHARGE_PRICE ? ERR_NOT_ENOUGH : (short)0));
            if (Rtn == 0)
            {
                Ch.Points[Cristal] = Ch.Point(Cristal) - CHARGE_PRICE;
                Ch.Points[Req.Type] = ACTION_POINT_MAX;
            }
            Send(C, new ANS_CHARGEPOINT { Header = H(EPAKCETCMD.ANS_CHARGEPOINT, Rtn), Type = Req.Type, Balance = Ch == null ? 0 : Ch.Point(Req.Type), PriceType = Cristal, PriceBalance = Ch == null ? 0 : Ch.Point(Cristal) });
        }

        void UsePoint(Connection C, byte[] P)
        {
            REQ_USEPOINT Req = Read<REQ_USEPOINT>(P);
            Character Ch = C.Character;
            short Rtn = Ch == null || Req.Amount <= 0 ? ERR_FAIL : (Ch.Point(Req.Type) < Req.Amount ? ERR_NOT_ENOUGH : (short)0);
            if (Rtn == 0) Ch.Points[Req.Type] = Ch.Point(Req.Type) - Req.Amount;
            Send(C, new ANS_USEPOINT { Header = H(EPAKCETCMD.ANS_USEPOINT, Rtn), Type = Req.Type, Balance = Ch == null ? 0 : Ch.Point(Req.Type) });
        }

        /// <summary>
        /// REQ_TRANSFORM: back when transformed; else into the registered form, the transformdef
        /// row of that booty at the level the character holds it, when the TP gauge is full: TP
        /// goes to 0 and the form lasts its LifeTime (ms). The map sees it.
        /// </summary>
        void Transform(Connection C, byte[] P)
        {
            Character Ch = C.Character;
            if (Ch != null && Ch.TransformId != 0)
            {
                EndTransform(C);
                return;
            }
            BOOTY_INFO B = new BOOTY_INFO();
            Dictionary<string, string> Def = Ch != null && Ch.Booty.TryGetValue(Ch.RegisterTransformId, out B) ? State.TransformDef.Rows.Find(R => Table.Num(R, "Id") == B.BootyId && Table.Num(R, "Lev") == B.Lev) : null;
            short Rtn = Def == null ? ERR_NOT_FOUND : (Ch.Tp < TRANSFORM_TP ? ERR_NOT_ENOUGH : (short)0);
            if (Rtn < 0)
            {
                Send(C, new ANS_TRANSFORM { Header = H(EPAKCETCMD.ANS_TRANSFORM, Rtn), CurTp = Ch == null ? 0 : Ch.Tp, MaxTp = TRANSFORM_TP });
                return;
            }
            long LifeTime = Table.Num(Def, "LifeTime");
            Ch.Tp = 0;
            Ch.TransformId = B.BootyId;
            Ch.TransformUntil = DateTime.UtcNow.AddMilliseconds(LifeTime);
            Log(Ch.Name + " transformed into " + B.BootyId + " Lv " + B.Lev + " for " + LifeTime + " ms");
            Send(C, new ANS_TRANSFORM { Header = H(EPAKCETCMD.ANS_TRANSFORM), TransformId = Ch.TransformId, TransformLev = B.Lev, TransformTime = LifeTime / 1000f, CurTp = 0, MaxTp = TRANSFORM_TP });
            if (C.InMap) SendToMap(C, Pack(new SYN_TRANSFORM { Header = H(EPAKCETCMD.SYN_TRANSFORM), Id = Ch.Id, TransformId = Ch.TransformId, TransformLev = B.Lev }), false);
        }

        /// <summary>The character takes its own shape again (asked, or its form's time ran out in TickWorld).</summary>
        void EndTransform(Connection C)
        {
            Character Ch = C.Character;
            Ch.TransformId = 0;
            Log(Ch.Name + " transformed back");
            Send(C, new ANS_TRANSFORM { Header = H(EPAKCETCMD.ANS_TRANSFORM), CurTp = Ch.Tp, MaxTp = TRANSFORM_TP });
            if (C.InMap) SendToMap(C, Pack(new SYN_TRANSFORM { Header = H(EPAKCETCMD.SYN_TRANSFORM), Id = Ch.Id }), false);
        }

        /// <summary>A hit on a monster fills the TP gauge by TP_PER_HIT up to TRANSFORM_TP (not while transformed); the map sees it.</summary>
        void RaiseTp(Connection C)
        {
            Character Ch = C.Character;
            if (Ch.TransformId != 0 || Ch.Tp >= TRANSFORM_TP)
                return;
            Ch.Tp = Math.Min(TRANSFORM_TP, Ch.Tp + TP_PER_HIT);
            SYN_CHARACTERTP Syn = new SYN_CHARACTERTP { Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_TP), Id = Ch.Id, CurTp = Ch.Tp, MaxTp = TRANSFORM_TP };
            if (C.InMap) SendToMap(C, Pack(Syn), true); else Send(C, Syn);
        }

        /// <summary>
        /// REQ_REVIVE: back with full HP and MP (its HP pushed as any HP change); the map sees it.
        /// Type REVIVE_HERE: where the character fell. REVIVE_TOWN: at the start point of the town
        /// field (the client loads it when it is another); in a dungeon at the start point of its
        /// field, and the dungeon then closes (SYN_INDUNSTATE CLOSE takes the client back to its town).
        /// </summary>
        void Revive(Connection C, byte[] P)
        {
            REQ_REVIVE Req = Read<REQ_REVIVE>(P);
            Character Ch = C.Character;
            if (Ch == null)
            {
                Send(C, new ANS_REVIVE { Header = H(EPAKCETCMD.ANS_REVIVE, ERR_FAIL) });
                return;
            }
            IndunPlay Pl = PlayOf(Ch);
            bool bTown = Req.Type != CRevivalWindow.REVIVE_HERE, bDungeon = Pl.IndunId != 0 && Ch.FieldId == Pl.FieldId;
            if (bTown && !bDungeon && Ch.FieldId != Character.TOWN_FIELD)
            {
                LeaveMap(C);
                Ch.FieldId = Character.TOWN_FIELD;
            }
            if (bTown) { Ch.PosX = Character.START_X; Ch.PosY = Character.START_Y; }
            Log(Ch.Name + " revives " + (bTown ? "in town" : "here") + ": field " + Ch.FieldId + " at " + Ch.PosX + "," + Ch.PosY);
            SendRevive(C);
            if (bTown && bDungeon)
                CloseIndun(C, Pl);
        }

        /// <summary>The character is back with full HP and MP where it stands: the client hears it (ANS_REVIVE, its HP pushed as any HP change) and so does the map.</summary>
        void SendRevive(Connection C)
        {
            Character Ch = C.Character;
            Ch.Hp = Ch.MaxHp; Ch.Mp = Ch.MaxMp;
            Send(C, new ANS_REVIVE { Header = H(EPAKCETCMD.ANS_REVIVE), FieldId = Ch.FieldId, PosX = Ch.PosX, PosY = Ch.PosY, CurHp = Ch.Hp, CurMp = Ch.Mp });
            Send(C, new SYN_CHARACTERHP { Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_HP), Id = Ch.Id, CurHp = Ch.Hp, MaxHp = Ch.MaxHp });
            if (C.InMap) SendToMap(C, Pack(new SYN_REVIVE { Header = H(EPAKCETCMD.SYN_REVIVE), Id = Ch.Id, PosX = Ch.PosX, PosY = Ch.PosY, CurHp = Ch.Hp, CurMp = Ch.Mp }), false);
        }

        /// <summary>REQ_VIEWCHARACTERINFO: another character's card and worn items (bCharacter 0: no such character).</summary>
        void ViewCharacterInfo(Connection C, byte[] P)
        {
            REQ_VIEWCHARACTERINFO Req = Read<REQ_VIEWCHARACTERINFO>(P);
            Character Ch;
            if (C.Character == null || !State.Characters.TryGetValue(Req.CharacterIdx, out Ch))
            {
                Send(C, new ANS_VIEWCHARACTERINFO { Header = H(EPAKCETCMD.ANS_VIEWCHARACTERINFO, C.Character == null ? ERR_FAIL : (short)0), bCharacter = 0 });
                return;
            }
            VIEWCHARACTER_INFO V = new VIEWCHARACTER_INFO { Idx = Ch.Idx, szName = Ch.Name, Race = Ch.Race, Class = Ch.Class, Gender = Ch.Gender, Hair = Ch.Hair, Country = Ch.Country, Lev = Ch.Lev, GearScore = Ch.GearScore, Options = Ch.Options, szGuildName = GuildOf(Ch.Idx) == null ? "" : GuildOf(Ch.Idx).Name };
            List<ITEM_INFO> Worn = new List<ITEM_INFO>();
            foreach (Item I in Ch.Items.Values) if (IsEquipPos(I.Pos)) Worn.Add(I.Info());
            Send(C, new ANS_VIEWCHARACTERINFO { Header = H(EPAKCETCMD.ANS_VIEWCHARACTERINFO), bCharacter = 1, EquipItemNum = (byte)Worn.Count }, V, Worn);
        }

        /// <summary>
        /// REQ_START_CHARACTERLIVINGCONTENTS: the tool (a characterlivingcontents row the character
        /// holds) is cast; a bait (BaitPos - 1 of the tool's bait list) is used up. The catch comes
        /// after the tool's CastingTime (TickLiving). A held tool worn down to no durability is
        /// refused (ERR_WORN_OUT).
        /// </summary>
        void StartLivingContents(Connection C, byte[] P)
        {
            REQ_STARTCHARACTERLIVINGCONTENTS Req = Read<REQ_STARTCHARACTERLIVINGCONTENTS>(P);
            Character Ch = C.Character;
            Dictionary<string, string> Tool = State.LivingContents.Find("ItemId", Req.ItemId);
            bool bTool = false;
            if (Ch != null) foreach (Item I in Ch.Items.Values) if (I.ItemId == Req.ItemId) bTool = true;
            Dictionary<string, string> Bait = Req.BaitPos == 0 || Tool == null ? null
                : State.LivingBait.Rows.Find(r => Table.Num(r, "ListId") == Table.Num(Tool, "BaitListId") && Table.Num(r, "Pos") == Req.BaitPos - 1);
            Item Held = Ch == null ? null : Ch.ItemAt(TOOL_POS);
            short Rtn = Ch == null || Tool == null || !bTool || (Req.BaitPos != 0 && Bait == null) ? ERR_NOT_FOUND : (Ch.LivingItemId != 0 ? ERR_EXISTS
                : (Held != null && Held.ItemId == Req.ItemId && Held.Durability == 0 && State.Row(Held.ItemId).Durability > 0 ? ERR_WORN_OUT : (short)0));
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            if (Rtn == 0 && Bait != null && !UseBait(Ch, (int)Table.Num(Bait, "ItemType"), (ushort)Table.Num(Bait, "ItemId"), Items, Booty))
                Rtn = ERR_NOT_ENOUGH;
            Send(C, new ANS_STARTCHARACTERLIVINGCONTENTS { Header = H(EPAKCETCMD.ANS_START_CHARACTERLIVINGCONTENTS, Rtn), ItemNum = (ushort)Items.Count, BootyNum = (ushort)Booty.Count }, Items, Booty);
            if (Rtn < 0)
                return;
            Ch.LivingItemId = Req.ItemId;
            Ch.LivingBait = Bait != null;
            Ch.LivingUntil = DateTime.UtcNow.AddMilliseconds(Table.Num(Tool, "CastingTime"));
            Log(Ch.Name + " casts tool " + Req.ItemId + (Bait != null ? " with bait" : "") + " for " + Table.Num(Tool, "CastingTime") + " ms");
            if (C.InMap)
                SendToMap(C, Pack(new SYN_STARTCHARACTERLIVINGCONTENTS { Header = H(EPAKCETCMD.SYN_START_CHARACTERLIVINGCONTENTS), Id = Ch.Id, ItemId = Req.ItemId, PosX = Req.PosX, PosY = Req.PosY }), false);
        }

        /// <summary>One bait of ItemType (1 an item of the bag, 3 a booty) is used up; false when there is none.</summary>
        bool UseBait(Character Ch, int ItemType, ushort ItemId, List<ITEM_INFO> Items, List<BOOTY_INFO> Booty)
        {
            BOOTY_INFO B;
            if (ItemType == 3)
            {
                if (!Ch.Booty.TryGetValue(ItemId, out B) || B.Amount <= 0)
                    return false;
                B.Amount--;
                Ch.Booty[ItemId] = B;
                Booty.Add(B);
                return true;
            }
            List<ITEM_INFO> Taken = TakeFromBag(Ch, ItemId, 1);
            Items.AddRange(Taken);
            return Taken.Count > 0;
        }

        /// <summary>
        /// REQ_END_CHARACTERLIVINGCONTENTS: a cast stopped before its catch ends with nothing. The
        /// answer is ERR_FAIL, which the client takes for the end it has made already (-1231, a
        /// failed attempt, would make it cast again).
        /// </summary>
        void EndLivingContents(Connection C, byte[] P)
        {
            Character Ch = C.Character;
            short Rtn = Ch == null || Ch.LivingItemId == 0 ? ERR_NOT_FOUND : ERR_FAIL;
            Send(C, new ANS_ENDCHARACTERLIVINGCONTENTS { Header = H(EPAKCETCMD.ANS_END_CHARACTERLIVINGCONTENTS, Rtn) });
            if (Rtn == ERR_NOT_FOUND)
                return;
            Ch.LivingItemId = 0;
            Log(Ch.Name + " stopped casting: nothing caught");
            if (C.InMap) SendToMap(C, Pack(new SYN_ENDCHARACTERLIVINGCONTENTS { Header = H(EPAKCETCMD.SYN_END_CHARACTERLIVINGCONTENTS), Id = Ch.Id, Rtn = Rtn }), false);
        }

        /// <summary>
        /// Every second: a cast whose casting time is over ends with its catch, the rows of the
        /// server's catch table (World/catch.tsv) for the tool's State (10 fishing, 11 mining),
        /// twice as much with a bait; the held tool loses a point of durability (SYN_UPDATE_ITEM_DURABILITY).
        /// </summary>
        void TickLiving()
        {
            foreach (Connection C in m_Conns)
            {
                Character Ch = C.Character;
                if (Ch == null || Ch.LivingItemId == 0 || Ch.LivingUntil > DateTime.UtcNow)
                    continue;
                long ToolState = Table.Num(State.LivingContents.Find("ItemId", Ch.LivingItemId), "State");
                List<ITEM_INFO> Items = new List<ITEM_INFO>();
                List<POINT_INFO> Points = new List<POINT_INFO>();
                List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
                foreach (Dictionary<string, string> R in State.Catches.Rows)
                    if (Table.Num(R, "State") == ToolState)
                        Pay(Ch, (int)Table.Num(R, "Type"), (ushort)Table.Num(R, "Id"), Table.Num(R, "Amount") * (Ch.LivingBait ? 2 : 1), Items, Points, Booty);
                Item Tool = Ch.ItemAt(TOOL_POS);
                if (Tool != null && Tool.ItemId == Ch.LivingItemId && Tool.Durability > 0)
                {
                    Tool.Durability--;
                    Send(C, new SYN_UPDATEITEMDURABILITY { Header = H(EPAKCETCMD.SYN_UPDATE_ITEM_DURABILITY), Idx = Tool.Idx, Pos = Tool.Pos, Durability = Tool.Durability });
                }
                Ch.LivingItemId = 0;
                AchieveDeed(Ch, "gather", 1);
                Log(Ch.Name + " caught " + Items.Count + " items, " + Points.Count + " points, " + Booty.Count + " booty");
                Send(C, new ANS_ENDCHARACTERLIVINGCONTENTS { Header = H(EPAKCETCMD.ANS_END_CHARACTERLIVINGCONTENTS), ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
                if (C.InMap) SendToMap(C, Pack(new SYN_ENDCHARACTERLIVINGCONTENTS { Header = H(EPAKCETCMD.SYN_END_CHARACTERLIVINGCONTENTS), Id = Ch.Id, Rtn = 0 }), false);
            }
        }

        /// <summary>REQ_CHARACTERRANKINGLIST: every character by level then exp (Value = exp), a page of RANKING_PAGE; Rank is the asker's.</summary>
        void CharacterRankingList(Connection C, byte[] P)
        {
            REQ_CHARACTERRANKINGLIST Req = Read<REQ_CHARACTERRANKINGLIST>(P);
            List<Character> All = new List<Character>(State.Characters.Values);
            All.Sort((a, b) => a.Lev != b.Lev ? b.Lev.CompareTo(a.Lev) : (a.Exp != b.Exp ? b.Exp.CompareTo(a.Exp) : a.Idx.CompareTo(b.Idx)));
            List<CHARACTERRANKING> Page = new List<CHARACTERRANKING>();
            for (int i = (int)Req.Page * RANKING_PAGE; i < All.Count && Page.Count < RANKING_PAGE; ++i)
            {
                Character X = All[i];
                Page.Add(new CHARACTERRANKING { Rank = (uint)(i + 1), Idx = X.Idx, szName = X.Name, Race = X.Race, Class = X.Class, Lev = X.Lev, GearScore = X.GearScore, Value = X.Exp });
            }
            uint Mine = C.Character == null ? 0 : (uint)(All.IndexOf(C.Character) + 1);
            Send(C, new ANS_CHARACTERRANKINGLIST { Header = H(EPAKCETCMD.ANS_CHARACTERRANKINGLIST, C.Character == null ? ERR_FAIL : (short)0), RankingType = Req.RankingType, Page = Req.Page, PageSize = RANKING_PAGE, Rank = Mine, RankingNum = (uint)Page.Count }, Page);
        }

        List<Character> PartyOf(ulong Owner)
        {
            List<Character> L = new List<Character>();
            if (Owner == 0) return L;
            foreach (Character X in State.Characters.Values) if (X.PartyOwner == Owner) L.Add(X);
            L.Sort((a, b) => (a.Idx == Owner ? 0 : 1).CompareTo(b.Idx == Owner ? 0 : 1));
            return L;
        }

        /// <summary>The party's list (each member on line or not) to its members on line, or only to To.</summary>
        void SendParty(ulong Owner, Character To = null)
        {
            List<Character> Members = PartyOf(Owner);
            List<PARTYMEMBER_INFO> Infos = Members.ConvertAll(m => m.PartyInfo(IsOnline(m.Idx)));
            foreach (Character M in Members)
            {
                Connection O = ConnectionOf(M.Idx);
                if (O != null && (To == null || M == To)) Send(O, new SYN_PARTYMEMBER { Header = H(EPAKCETCMD.SYN_PARTYMEMBER), OwnerIdx = Owner, MemberNum = (byte)Infos.Count }, Infos);
            }
        }

        /// <summary>REQ_JOINPARTY: the invited character, when online and in no party, is asked (REQ_JOINPARTY pushed with the inviter's row).</summary>
        void JoinParty(Connection C, byte[] P)
        {
            REQ_JOINPARTY Req = Read<REQ_JOINPARTY>(P);
            Character Ch = C.Character;
            Character Target = null;
            Connection To = null;
            short Rtn = Ch == null || !State.Characters.TryGetValue(Req.CharacterIdx, out Target) || Target == Ch ? ERR_NOT_FOUND : (short)0;
            if (Rtn == 0)
            {
                To = ConnectionOf(Target.Idx);
                if (To == null || !To.InMap) Rtn = ERR_FAIL;
                else if (Target.PartyOwner != 0) Rtn = ERR_EXISTS;
                else if (Ch.PartyOwner != 0 && (Ch.PartyOwner != Ch.Idx || PartyOf(Ch.Idx).Count >= PARTY_MAX)) Rtn = ERR_FULL;
            }
            else Target = null;
            if (Rtn < 0)
            {
                Send(C, new ANS_JOINPARTY { Header = H(EPAKCETCMD.ANS_JOINPARTY, Rtn), MemberInfo = Req.MemberInfo });
                return;
            }
            if (!Ch.PartyAsked.Contains(Target.Idx)) Ch.PartyAsked.Add(Target.Idx);
            Send(To, new REQ_JOINPARTY { Header = H(EPAKCETCMD.REQ_JOINPARTY), CharacterIdx = Ch.Idx, MemberInfo = Ch.PartyInfo(true) });
        }

        /// <summary>ANS_JOINPARTY from the invited: on yes the inviter leads a party with it, and all members get the list.</summary>
        void AnswerParty(Connection C, byte[] P)
        {
            ANS_JOINPARTY Ans = Read<ANS_JOINPARTY>(P);
            Character Ch = C.Character;
            Character Inviter;
            if (Ch == null || !State.Characters.TryGetValue(Ans.MemberInfo.Idx, out Inviter) || !Inviter.PartyAsked.Remove(Ch.Idx))
                return; // nobody invited it: nothing to answer
            Connection From = ConnectionOf(Inviter.Idx);
            if (Ans.bAccept == 0 || Ch.PartyOwner != 0)
            {
                if (From != null) Send(From, new ANS_JOINPARTY { Header = H(EPAKCETCMD.ANS_JOINPARTY), MemberInfo = Ch.PartyInfo(true), bAccept = 0 });
                return;
            }
            if (Inviter.PartyOwner == 0) Inviter.PartyOwner = Inviter.Idx;
            Ch.PartyOwner = Inviter.PartyOwner;
            if (From != null) Send(From, new ANS_JOINPARTY { Header = H(EPAKCETCMD.ANS_JOINPARTY), MemberInfo = Ch.PartyInfo(true), bAccept = 1 });
            SendParty(Inviter.PartyOwner);
        }

        /// <summary>REQ_QUITPARTY: a member leaves (or the leader removes one); a party of one ends.</summary>
        void QuitParty(Connection C, byte[] P)
        {
            REQ_QUITPARTY Req = Read<REQ_QUITPARTY>(P);
            Character Ch = C.Character;
            Character Who;
            if (Ch == null || Ch.PartyOwner == 0 || !State.Characters.TryGetValue(Req.CharacterIdx, out Who) || Who.PartyOwner != Ch.PartyOwner || (Who != Ch && Ch.PartyOwner != Ch.Idx))
            {
                Send(C, new ANS_QUITPARTY { Header = H(EPAKCETCMD.ANS_QUITPARTY, ERR_NOT_FOUND), CharacterIdx = Req.CharacterIdx });
                return;
            }
            ulong Owner = Ch.PartyOwner;
            List<Character> Before = PartyOf(Owner);
            Who.PartyOwner = 0;
            List<Character> Left = PartyOf(Owner);
            if (Who.Idx == Owner && Left.Count > 0)
            {
                ulong NewOwner = Left[0].Idx;
                foreach (Character M in Left) M.PartyOwner = NewOwner;
                Owner = NewOwner;
            }
            if (Left.Count == 1)
            {
                // a party of one is over: the last member gets the empty list
                Left[0].PartyOwner = 0;
                Connection Last = ConnectionOf(Left[0].Idx);
                if (Last != null) Send(Last, new SYN_PARTYMEMBER { Header = H(EPAKCETCMD.SYN_PARTYMEMBER), OwnerIdx = 0, MemberNum = 0 });
            }
            foreach (Character M in Before)
            {
                Connection O = ConnectionOf(M.Idx);
                if (O != null) Send(O, new ANS_QUITPARTY { Header = H(EPAKCETCMD.ANS_QUITPARTY), CharacterIdx = Who.Idx });
            }
            if (Left.Count > 1) SendParty(Owner);
        }
    }
}
