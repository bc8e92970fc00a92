// Stands in for the game's server: the entry and session server's answers for connect, login,
// the account, the character select and the map (the server stand-in's priority 1).
using System;
using System.Collections.Generic;
using System.Text;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {
        void Register()
        {
            RegisterLogin();
            RegisterItems();
            RegisterMail();
            RegisterContent();
            RegisterMarket();
            RegisterCash();
            RegisterSocial();
            RegisterOther();
            RegisterWorld();
            RegisterEvents();
        }

        void RegisterLogin()
        {
            On(EPAKCETCMD.SYN_HEARTBEAT, (C, P) => { }); // the client's echo of our heartbeat
            On(EPAKCETCMD.ANS_SYNCTIME, (C, P) =>
            {
                // the client echoes our clock; answer with the round trip so it learns the server's time
                REQ_SYNCTIME T = Read<REQ_SYNCTIME>(P);
                ANS_SYNCTIME A = new ANS_SYNCTIME();
                A.Header = H(EPAKCETCMD.ANS_SYNCTIME);
                A.SystemTime = unchecked((uint)Environment.TickCount - T.SystemTime);
                Send(C, A);
            });
            On(EPAKCETCMD.REQ_SYNCTIME, (C, P) =>
            {
                // a client asking for the clock gets the server's
                Send(C, new ANS_SYNCTIME { Header = H(EPAKCETCMD.ANS_SYNCTIME), SystemTime = (uint)Environment.TickCount });
            });
            On(EPAKCETCMD.SYN_APPLICATIONSTATE, (C, P) => { C.AppState = Read<SYN_APPLICATIONSTATE>(P).State; });
            On(EPAKCETCMD.REQ_SERVERINFO, ServerInfo);
            On(EPAKCETCMD.REQ_SERVERINFOLIST, ServerInfoList);
            On(EPAKCETCMD.REQ_ENTERSERVER, EnterServer);
            On(EPAKCETCMD.REQ_LOGIN, Login);
            On(EPAKCETCMD.REQ_LOGOUT, Logout);
            On(EPAKCETCMD.REQ_CHANGEUSERSITE, ChangeUserSite);
            On(EPAKCETCMD.REQ_DELETEUSER, DeleteUser);
            On(EPAKCETCMD.REQ_UPDATEUSERPUSH, (C, P) => Send(C, new ANS_UPDATEUSERPUSH { Header = H(EPAKCETCMD.ANS_UPDATEUSERPUSH, C.Account == null ? ERR_FAIL : (short)0) }));
            On(EPAKCETCMD.REQ_CHARACTERLIST, CharacterList);
            On(EPAKCETCMD.REQ_CREATECHARACTER, CreateCharacter);
            On(EPAKCETCMD.REQ_DELETECHARACTER, DeleteCharacter);
            On(EPAKCETCMD.REQ_CHARACTERINFO, CharacterInfo);
            On(EPAKCETCMD.REQ_ENTERMAP, EnterMap);
            On(EPAKCETCMD.REQ_EXITMAP, ExitMap);
            On(EPAKCETCMD.REQ_MOVE_CHARACTER, MoveCharacter);
            On(EPAKCETCMD.REQ_MOVE_MAP, MoveMap);
        }

        static string Base64Name(string Name)
        {
            return Convert.ToBase64String(Encoding.Unicode.GetBytes(Name));
        }

        Account AccountOf(string Uid, byte AccountType, bool bCreate, out bool bInsert)
        {
            bInsert = false;
            if (string.IsNullOrEmpty(Uid))
                return null;
            Account A;
            if (!State.AccountsByUid.TryGetValue(UidKey(AccountType, Uid), out A) && bCreate)
            {
                A = new Account { Idx = State.NewAccountIdx(), Uid = Uid, AccountType = AccountType };
                State.AccountsByUid[UidKey(AccountType, Uid)] = A;
                bInsert = true;
            }
            return A;
        }

        /// <summary>An account is its sign-in's id within that sign-in (a Google and a Facebook id are two accounts).</summary>
        static string UidKey(byte AccountType, string Uid) { return AccountType + ":" + Uid; }

        /// <summary>REQ_SERVERINFO (entry): the account (made on first sight), a session token, the server groups and the account's characters per server.</summary>
        void ServerInfo(Connection C, byte[] P)
        {
            REQ_SERVERINFO Req = Read<REQ_SERVERINFO>(P);
            bool bInsert;
            Account A = AccountOf(Req.szUId, Req.AccountType, true, out bInsert);
            ANS_SERVERINFO Ans = new ANS_SERVERINFO();
            if (A == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_SERVERINFO, ERR_NOT_FOUND);
                Send(C, Ans);
                return;
            }
            A.Token = Guid.NewGuid().ToString("N");
            C.Account = A;
            Ans.Header = H(EPAKCETCMD.ANS_SERVERINFO);
            Ans.bInsert = (byte)(bInsert ? 1 : 0);
            Ans.szToken = A.Token;
            List<SERVERGROUP_INFO> Groups = new List<SERVERGROUP_INFO>();
            foreach (KeyValuePair<ushort, string> G in State.ServerGroups)
                Groups.Add(new SERVERGROUP_INFO { Idx = G.Key, szName = Base64Name(G.Value), State = 0, bNew = 0, bRecommend = (byte)(G.Key == 1 ? 1 : 0) });
            List<USER_CHARACTERINFO> Chars = new List<USER_CHARACTERINFO>();
            if (A.Characters.Count > 0)
            {
                ushort MaxLev = 0;
                foreach (Character Ch in A.Characters) MaxLev = Math.Max(MaxLev, Ch.Lev);
                Chars.Add(new USER_CHARACTERINFO { ServerIdx = State.ServerGroups[0].Key, CharacterNum = (byte)A.Characters.Count, MaxLev = MaxLev });
            }
            Ans.ServerNum = (byte)Groups.Count;
            Ans.CharacterNum = (byte)Chars.Count;
            Send(C, Ans, Groups, Chars);
        }

        /// <summary>The session servers (channels) of the group: one per server group, each on its own session port with the characters on it.</summary>
        List<SERVER_INFO> Channels()
        {
            List<SERVER_INFO> L = new List<SERVER_INFO>();
            ushort n = 0;
            foreach (KeyValuePair<ushort, string> G in State.ServerGroups)
            {
                int Users = 0;
                foreach (Connection O in m_Conns) if (O.Channel == G.Key && O.Character != null) Users++;
                L.Add(new SERVER_INFO { Idx = G.Key, GroupIdx = 1, szName = G.Value + " " + (++n), szIp = "127.0.0.1", Port = (ushort)ChannelPorts[G.Key], State = 0, UserNum = (ushort)Users, MaxUserNum = 1000 });
            }
            return L;
        }

        void ServerInfoList(Connection C, byte[] P)
        {
            List<SERVER_INFO> L = Channels();
            Send(C, new ANS_SERVERINFOLIST { Header = H(EPAKCETCMD.ANS_SERVERINFOLIST), ServerNum = (byte)L.Count }, L);
        }

        /// <summary>REQ_ENTERSERVER: no queue here; the answer names the session server to connect to.</summary>
        void EnterServer(Connection C, byte[] P)
        {
            REQ_ENTERSERVER Req = Read<REQ_ENTERSERVER>(P);
            ANS_ENTERSERVER Ans = new ANS_ENTERSERVER();
            SERVER_INFO? Found = null;
            foreach (SERVER_INFO S in Channels())
                if (S.Idx == Req.ServerIdx) Found = S;
            if (C.Account == null || Found == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_ENTERSERVER, C.Account == null ? ERR_FAIL : ERR_NOT_FOUND);
                Send(C, Ans);
                return;
            }
            Ans.Header = H(EPAKCETCMD.ANS_ENTERSERVER);
            Ans.WaitCount = 0;
            Ans.ServerInfo = Found.Value;
            Send(C, Ans);
        }

        /// <summary>REQ_LOGIN (session): the token the entry server gave must match.</summary>
        void Login(Connection C, byte[] P)
        {
            REQ_LOGIN Req = Read<REQ_LOGIN>(P);
            Account A = null;
            foreach (Account O in State.AccountsByUid.Values)     // the id with the token the entry server gave it
                if (O.Uid == Req.szUId && O.Token != null && O.Token == Req.szToken) A = O;
            ANS_LOGIN Ans = new ANS_LOGIN();
            if (A == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_LOGIN, ERR_FAIL);
                Send(C, Ans);
                return;
            }
            // the same account elsewhere is logged out
            foreach (Connection O in m_Conns.ToArray())
            {
                if (O != C && O.Account == A && O.Role == ESERVER_TYPE.SESSIONSERVER)
                {
                    Send(O, new SYN_LOGOUT { Header = H(EPAKCETCMD.SYN_LOGOUT), Rtn = 1 });
                    O.Account = null;
                }
            }
            C.Account = A;
            Ans.Header = H(EPAKCETCMD.ANS_LOGIN);
            Ans.Idx = A.Idx;
            Send(C, Ans);
            SendSyncTime(C);
        }

        void LeaveMap(Connection C)
        {
            if (C.InMap && C.Character != null)
            {
                SYN_CHARACTEROUT Out = new SYN_CHARACTEROUT { Header = H(EPAKCETCMD.SYN_EXIT_CHARACTER), Id = C.Character.Id };
                SendToMap(C, Pack(Out), false);
                NotifyFriends(C.Character, false);
            }
            C.InMap = false;
        }

        void Logout(Connection C, byte[] P)
        {
            LeaveMap(C);
            C.Character = null;
            Send(C, new ANS_LOGOUT { Header = H(EPAKCETCMD.ANS_LOGOUT) });
        }

        /// <summary>REQ_CHANGEUSERSITE: the guest account is moved to the named sign-in id.</summary>
        void ChangeUserSite(Connection C, byte[] P)
        {
            REQ_CHANGEUSERSITE Req = Read<REQ_CHANGEUSERSITE>(P);
            ANS_CHANGEUSERSITE Ans = new ANS_CHANGEUSERSITE { SId = Req.SId };
            if (C.Account == null || string.IsNullOrEmpty(Req.szUId))
                Ans.Header = H(EPAKCETCMD.ANS_CHANGEUSERSITE, ERR_FAIL);
            else if (State.AccountsByUid.ContainsKey(UidKey(Req.SId, Req.szUId)))
                Ans.Header = H(EPAKCETCMD.ANS_CHANGEUSERSITE, -1103); // that id has an account already
            else
            {
                State.AccountsByUid.Remove(UidKey(C.Account.AccountType, C.Account.Uid));
                C.Account.Uid = Req.szUId;
                C.Account.AccountType = Req.SId;
                State.AccountsByUid[UidKey(Req.SId, Req.szUId)] = C.Account;
                Ans.Header = H(EPAKCETCMD.ANS_CHANGEUSERSITE);
            }
            Send(C, Ans);
        }

        void DeleteUser(Connection C, byte[] P)
        {
            REQ_DELETEUSER Req = Read<REQ_DELETEUSER>(P);
            Account A = C.Account;
            if (A == null || (!string.IsNullOrEmpty(Req.szUId) && Req.szUId != A.Uid))
            {
                Send(C, new ANS_DELETEUSER { Header = H(EPAKCETCMD.ANS_DELETEUSER, ERR_FAIL) });
                return;
            }
            LeaveMap(C);
            foreach (Character Ch in A.Characters)
                State.Characters.Remove(Ch.Idx);
            State.AccountsByUid.Remove(UidKey(A.AccountType, A.Uid));
            C.Character = null;
            Send(C, new ANS_DELETEUSER { Header = H(EPAKCETCMD.ANS_DELETEUSER) });
        }

        void CharacterList(Connection C, byte[] P)
        {
            ANS_SELECTCHARACTERLIST Ans = new ANS_SELECTCHARACTERLIST();
            if (C.Account == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_CHARACTERLIST, ERR_FAIL);
                Send(C, Ans);
                return;
            }
            LeaveMap(C);
            List<CHARACTERLIST_INFO> List = new List<CHARACTERLIST_INFO>();
            List<CHARACTERITEMLIST_INFO> Items = new List<CHARACTERITEMLIST_INFO>();
            foreach (Character Ch in C.Account.Characters)
            {
                List.Add(Ch.ListInfo());
                foreach (EQUIPITEM_INFO E in Ch.EquipInfos())
                    Items.Add(new CHARACTERITEMLIST_INFO { Idx = Ch.Idx, ItemId = E.ItemId, Pos = E.Pos, Enhanced = E.Enhanced });
            }
            Ans.Header = H(EPAKCETCMD.ANS_CHARACTERLIST);
            Ans.CharacterNum = (byte)List.Count;
            Ans.CharacterItemNum = (ushort)Items.Count;
            Ans.CharacterWingInfo = 0;
            Send(C, Ans, List, Items);
        }

        public const int MAX_CHARACTERS = 4;

        void CreateCharacter(Connection C, byte[] P)
        {
            REQ_CREATECHARACTER Req = Read<REQ_CREATECHARACTER>(P);
            ANS_INSERTCHARACTER Ans = new ANS_INSERTCHARACTER();
            string Name = (Req.szName ?? "").Trim();
            short Rtn = 0;
            if (C.Account == null) Rtn = ERR_FAIL;
            else if (Name.Length < 2 || Name.Length > 12) Rtn = ERR_FAIL;
            else if (State.FindByName(Name) != null) Rtn = ERR_EXISTS;
            else if (C.Account.Characters.Count >= MAX_CHARACTERS) Rtn = ERR_FULL;
            if (Rtn < 0)
            {
                Ans.Header = H(EPAKCETCMD.ANS_CREATECHARACTER, Rtn);
                Send(C, Ans);
                return;
            }
            bool bFirst = C.Account.Characters.Count == 0;
            Character Ch = State.CreateCharacter(C.Account, Name, Req.Race, Req.Class, Req.Gender, Req.Hair);
            Ans.Header = H(EPAKCETCMD.ANS_CREATECHARACTER);
            Ans.Idx = Ch.Idx;
            Ans.bFirst = (byte)(bFirst ? 1 : 0);
            Send(C, Ans);
        }

        /// <summary>REQ_DELETECHARACTER: one of the account's characters goes (out of its guild too); a guild's master is refused.</summary>
        void DeleteCharacter(Connection C, byte[] P)
        {
            REQ_DELETECHARACTER Req = Read<REQ_DELETECHARACTER>(P);
            ANS_DELETECHARACTER Ans = new ANS_DELETECHARACTER { Idx = Req.Idx };
            Character Ch = OwnCharacter(C, Req.Idx);
            Guild G = Ch == null ? null : GuildOf(Ch.Idx);
            if (Ch == null || (G != null && G.MasterIdx == Ch.Idx))
            {
                Ans.Header = H(EPAKCETCMD.ANS_DELETECHARACTER, Ch == null ? ERR_NOT_FOUND : ERR_FAIL);
                Send(C, Ans);
                return;
            }
            if (C.Character == Ch) { LeaveMap(C); C.Character = null; }
            if (G != null) G.Members.Remove(Ch.Idx);
            C.Account.Characters.Remove(Ch);
            State.Characters.Remove(Ch.Idx);
            foreach (Character O in State.Characters.Values) O.Friends.Remove(Ch.Idx);
            foreach (Listing L in new List<Listing>(State.Market.Values))
                if (L.SellerIdx == Ch.Idx) State.Market.Remove(L.Idx);
            Ans.Header = H(EPAKCETCMD.ANS_DELETECHARACTER);
            Send(C, Ans);
        }

        Character OwnCharacter(Connection C, ulong Idx)
        {
            if (C.Account == null) return null;
            foreach (Character Ch in C.Account.Characters)
                if (Ch.Idx == Idx) return Ch;
            return null;
        }

        /// <summary>REQ_CHARACTERINFO: picks the character to play and sends all the client builds the hero from.</summary>
        void CharacterInfo(Connection C, byte[] P)
        {
            REQ_CHARACTERINFO Req = Read<REQ_CHARACTERINFO>(P);
            Character Ch = OwnCharacter(C, Req.Idx);
            ANS_CHARACTERINFO Ans = new ANS_CHARACTERINFO();
            if (Ch == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_CHARACTERINFO, ERR_NOT_FOUND);
                Send(C, Ans);
                return;
            }
            foreach (Connection O in m_Conns.ToArray())
                if (O != C && O.Character == Ch) { LeaveMap(O); O.Character = null; }
            LeaveMap(C);
            C.Character = Ch;
            C.ListsSent = false;
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            foreach (Item I in Ch.Items.Values) Items.Add(I.Info());
            List<POINT_INFO> Points = new List<POINT_INFO>();
            foreach (ushort T in Ch.Points.Keys) Points.Add(Ch.PointInfo(T));
            List<QUICKSLOT_INFO> Quick = new List<QUICKSLOT_INFO>();
            foreach (KeyValuePair<byte, ushort> Q in Ch.QuickSlots) Quick.Add(new QUICKSLOT_INFO { Pos = Q.Key, Id = Q.Value });
            Ans.Header = H(EPAKCETCMD.ANS_CHARACTERINFO);
            Ans.CharacterInfo = Ch.Info();
            Ans.InvenMaxSize = Ch.InvenMaxSize;
            Ans.WareHouseMaxSize = Ch.WareHouseMaxSize;
            Ans.RestExp = Ch.RestExp;
            Ans.RestExpRate = 100;
            Ans.ItemNum = (ushort)Items.Count;
            Ans.PointNum = (byte)Points.Count;
            Ans.BootyNum = (ushort)Ch.Booty.Count;
            List<SKILL_INFO> Skills = SkillInfos(Ch);
            Ans.SkillNum = (byte)Skills.Count;
            List<INFLUENCE_INFO> Buffs = BuffInfos(Ch);
            Ans.InfluenceNum = (byte)Buffs.Count;
            Ans.QuickSlotNum = (byte)Quick.Count;
            List<CHARACTEREVENT_INFO> Events = EventInfos(Ch);
            Ans.EventNum = (byte)Events.Count;
            Send(C, Ans, Items, Points, new List<BOOTY_INFO>(Ch.Booty.Values), Skills, Buffs, Quick, Events);
            // the character info carries no warehouse: what it holds follows as a move into it (ANS_MOVE_ITEM)
            if (Ch.Warehouse.Count > 0)
                Send(C, new ANS_MOVEITEM { Header = H(EPAKCETCMD.ANS_MOVE_ITEM), Type = 1, WarehouseItemNum = (ushort)Ch.Warehouse.Count }, new List<ITEM_INFO>(), Ch.Warehouse.ConvertAll(I => I.Info()));
        }

        /// <summary>REQ_ENTERMAP: the hero stands in its field; it and the characters already there on its channel see each other.</summary>
        void EnterMap(Connection C, byte[] P)
        {
            REQ_ENTERMAP Req = Read<REQ_ENTERMAP>(P);
            Character Ch = C.Character;
            ANS_ENTERMAP Ans = new ANS_ENTERMAP();
            if (Ch == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_ENTERMAP, ERR_FAIL);
                Send(C, Ans);
                return;
            }
            if (Req.FieldId != 0) Ch.FieldId = Req.FieldId;
            Ans.Header = H(EPAKCETCMD.ANS_ENTERMAP);
            Ans.PosX = Ch.PosX; Ans.PosY = Ch.PosY; Ans.DirX = Ch.DirX; Ans.DirY = Ch.DirY;
            Send(C, Ans);
            C.InMap = true;
            byte[] Me = CharacterIn(Ch);
            foreach (Connection O in m_Conns)
            {
                if (O == C || !O.InMap || O.Character == null || O.Character.FieldId != Ch.FieldId || O.Channel != C.Channel)
                    continue;
                O.SendBody(Me);
                C.SendBody(CharacterIn(O.Character));
            }
            SendFieldTo(C);
            SendGearScore(C);
            SendFightState(C);
            NotifyFriends(Ch, true);
            if (!C.ListsSent)
            {
                C.ListsSent = true;
                SendEnterLists(C);
            }
        }

        /// <summary>SYN_CHARACTER_GEARSCORE: the parts of the hero's gear score (level and what is worn).</summary>
        void SendGearScore(Connection C)
        {
            Character Ch = C.Character;
            Send(C, new SYN_CHARACTERGEARSCORE { Header = H(EPAKCETCMD.SYN_CHARACTER_GEARSCORE), Id = Ch.Id, LevScore = Ch.LevScore, ItemScore = Ch.ItemScore });
        }

        static byte[] CharacterIn(Character Ch)
        {
            List<EQUIPITEM_INFO> Equip = Ch.EquipInfos();
            List<INFLUENCE_INFO> Buffs = BuffInfos(Ch);
            SYN_CHARACTERIN Syn = new SYN_CHARACTERIN();
            Syn.Header = H(EPAKCETCMD.SYN_ENTER_CHARACTER);
            Syn.CharacterInfo = Ch.Info();
            Syn.EquipItemNum = (byte)Equip.Count;
            Syn.InfluenceNum = (byte)Buffs.Count;
            return Pack(Syn, Equip, Buffs);
        }

        void ExitMap(Connection C, byte[] P)
        {
            LeaveMap(C);
            C.Character = null;
            Send(C, new ANS_EXITMAP { Header = H(EPAKCETCMD.ANS_EXITMAP, 0) });
        }

        void MoveCharacter(Connection C, byte[] P)
        {
            REQ_MOVECHARACTER Req = Read<REQ_MOVECHARACTER>(P);
            Character Ch = C.Character;
            if (Ch == null || !C.InMap)
            {
                Send(C, new ANS_MOVECHARACTER { Header = H(EPAKCETCMD.ANS_MOVE_CHARACTER, ERR_FAIL) });
                return;
            }
            Log(Ch.Name + " moves from (" + Req.PosX + ", " + Req.PosY + ") to (" + Req.DestPosX + ", " + Req.DestPosY + ")");
            Ch.PosX = Req.DestPosX; Ch.PosY = Req.DestPosY;
            float Dx = Req.DestPosX - Req.PosX, Dy = Req.DestPosY - Req.PosY;
            float Len = (float)Math.Sqrt(Dx * Dx + Dy * Dy);
            if (Len > 0.0001f) { Ch.DirX = Dx / Len; Ch.DirY = Dy / Len; }
            // the request's MoveSpeed is the client's multiple of its normal speed; the answer carries the speed itself
            Send(C, new ANS_MOVECHARACTER { Header = H(EPAKCETCMD.ANS_MOVE_CHARACTER), PosX = Req.PosX, PosY = Req.PosY, MoveSpeed = Ch.MoveSpeed });
            SYN_MOVECHARACTER Syn = new SYN_MOVECHARACTER
            {
                Header = H(EPAKCETCMD.SYN_MOVE_CHARACTER), Id = Ch.Id, PosX = Req.PosX, PosY = Req.PosY,
                DestPosX = Req.DestPosX, DestPosY = Req.DestPosY, CellIdx = Req.CellIdx, DestCellIdx = Req.DestCellIdx
            };
            SendToMap(C, Pack(Syn), false);
        }

        /// <summary>
        /// REQ_MOVE_MAP: to another field, paying the pointuse row UseType names (its PointType an
        /// EPOINT_TYPE, PointBalance the price; none for a walk, nor for a VIP: one wearing an item
        /// in the VIP slot, whose move the client offers without the price) with the new balance
        /// pushed (SYN_UPDATE_POINT); the old field's characters see it leave.
        /// </summary>
        void MoveMap(Connection C, byte[] P)
        {
            REQ_MOVEMAP Req = Read<REQ_MOVEMAP>(P);
            Character Ch = C.Character;
            bool bVip = Ch != null && Ch.ItemAt((ushort)EITEM_EQUIP.EQUIP_SLOT_VIP) != null;
            Dictionary<string, string> Use = Req.UseType == 0 || bVip ? null : State.PointUse.Find("Type", Req.UseType);
            ushort PointType = (ushort)Table.Num(Use, "PointType");
            long Cost = Table.Num(Use, "PointBalance");
            short Rtn = Ch == null || Req.FieldId == 0 ? ERR_FAIL : (Ch.Point(PointType) < Cost ? ERR_NOT_ENOUGH : (short)0);
            if (Rtn < 0)
            {
                Send(C, new ANS_MOVEMAP { Header = H(EPAKCETCMD.ANS_MOVE_MAP, Rtn), FieldId = Req.FieldId });
                return;
            }
            if (Cost > 0)
            {
                Ch.Points[PointType] = Ch.Point(PointType) - Cost;
                Send(C, new SYN_UPDATEPOINT { Header = H(EPAKCETCMD.SYN_UPDATE_POINT), Type = PointType, Balance = Ch.Point(PointType) });
                Log(Ch.Name + " paid " + Cost + " of point " + PointType + " to move to field " + Req.FieldId);
            }
            LeaveMap(C);
            Ch.FieldId = Req.FieldId;
            Ch.PosX = Character.START_X; Ch.PosY = Character.START_Y;
            Send(C, new ANS_MOVEMAP { Header = H(EPAKCETCMD.ANS_MOVE_MAP), FieldId = Ch.FieldId, PosX = Ch.PosX, PosY = Ch.PosY });
        }
    }
}
