// Stands in for the game's server: the server stand-in's friends (list, ask, answer, delete, and
// the online/offline pushes), the chat lines and the SNS link and SNS friends.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {
        public const int MAX_FRIENDS = 50;
        public const ushort MAX_SOCIAL_FRIENDS = 100;
        public const long SOCIAL_REWARD_GOLD = 200;

        void RegisterSocial()
        {
            On(EPAKCETCMD.REQ_FRIENDLIST, (C, P) => SendFriendList(C));
            On(EPAKCETCMD.REQ_INSERTFRIEND, InsertFriend);
            On(EPAKCETCMD.ANS_INSERTFRIEND, AnswerFriend);
            On(EPAKCETCMD.REQ_DELETEFRIEND, DeleteFriend);
            On(EPAKCETCMD.REQ_UPDATESOCIALLINK, UpdateSocialLink);
            On(EPAKCETCMD.REQ_SOCIALFRIENDLIST, SocialFriendList);
            On(EPAKCETCMD.REQ_INSERTSOCIALFRIEND, InsertSocialFriend);
            On(EPAKCETCMD.REQ_RECVSOCIALFRIENDREWARD, RecvSocialFriendReward);
            On(EPAKCETCMD.REQ_CHATTINGMSG, ChattingMsg);
        }

        /// <summary>
        /// REQ_CHATTINGMSG: a normal line goes to the characters of the sender's field, a party or
        /// guild line to the members on line, each with the sender's name; a whisper to the named
        /// character, when on line (the sender gets it back with bSend 1 and the receiver's name),
        /// else the sender gets ERR_NOT_FOUND. A party or guild line without one is refused so too.
        /// </summary>
        void ChattingMsg(Connection C, byte[] P)
        {
            REQ_CHATTINGMSG Req = Read<REQ_CHATTINGMSG>(P);
            Character Ch = C.Character;
            if (Ch == null || !C.InMap)
                return;
            ANS_CHATTINGMSG Ans = new ANS_CHATTINGMSG { Header = H(EPAKCETCMD.ANS_CHATTINGMSG), Type = Req.Type, CharacterIdx = Ch.Idx, szName = Ch.Name, szMsg = Req.szMsg };
            List<ulong> To = new List<ulong>();
            switch ((ECHAT_TYPE)Req.Type)
            {
                case ECHAT_TYPE.WHISPER:
                    Character Target = State.FindByName(Req.szName ?? "");
                    if (Target == null || !IsOnline(Target.Idx))
                        break;
                    Send(ConnectionOf(Target.Idx), Ans);
                    Send(C, new ANS_CHATTINGMSG { Header = Ans.Header, Type = Req.Type, bSend = 1, CharacterIdx = Target.Idx, szName = Target.Name, szMsg = Req.szMsg });
                    return;
                case ECHAT_TYPE.PARTY:
                    foreach (Character M in PartyOf(Ch.PartyOwner)) To.Add(M.Idx);
                    break;
                case ECHAT_TYPE.GUILD:
                    Guild G = GuildOf(Ch.Idx);
                    if (G != null) To.AddRange(G.Members.Keys);
                    break;
                default:
                    SendToMap(C, Pack(Ans), true);
                    return;
            }
            if (To.Count == 0)
            {
                Send(C, new ANS_CHATTINGMSG { Header = H(EPAKCETCMD.ANS_CHATTINGMSG, ERR_NOT_FOUND), Type = Req.Type, szName = Req.szName, szMsg = Req.szMsg });
                return;
            }
            foreach (ulong Idx in To)
                if (IsOnline(Idx))
                    Send(ConnectionOf(Idx), Ans);
        }

        bool IsOnline(ulong CharacterIdx)
        {
            Connection O = ConnectionOf(CharacterIdx);
            return O != null && O.InMap;
        }

        void SendFriendList(Connection C)
        {
            Character Ch = C.Character;
            List<FRIEND_INFO> L = new List<FRIEND_INFO>();
            if (Ch != null)
                foreach (ulong F in Ch.Friends)
                {
                    Character Fr;
                    if (State.Characters.TryGetValue(F, out Fr)) L.Add(Fr.FriendInfo(IsOnline(F)));
                }
            Send(C, new ANS_FRIENDLIST { Header = H(EPAKCETCMD.ANS_FRIENDLIST, Ch == null ? ERR_FAIL : (short)0), FriendInfoNum = (ushort)L.Count }, L);
        }

        /// <summary>
        /// Tells the online friends of Ch, and the other online members of its party (its row) and of
        /// its guild, that it came (or went); coming, it gets its party's list again.
        /// </summary>
        void NotifyFriends(Character Ch, bool bConnect)
        {
            foreach (ulong F in Ch.Friends)
            {
                Connection O = ConnectionOf(F);
                if (O != null && O.InMap)
                    Send(O, new SYN_FRIENDINFO { Header = H(EPAKCETCMD.SYN_FRIENDINFO), FriendInfo = Ch.FriendInfo(bConnect) });
            }
            foreach (Character M in PartyOf(Ch.PartyOwner))
                if (M != Ch && IsOnline(M.Idx))
                    Send(ConnectionOf(M.Idx), new SYN_PARTYMEMBERINFO { Header = H(EPAKCETCMD.SYN_PARTYMEMBERINFO), MemberInfo = Ch.PartyInfo(bConnect) });
            if (bConnect && Ch.PartyOwner != 0)
                SendParty(Ch.PartyOwner, Ch);
            Guild G = GuildOf(Ch.Idx);
            if (G == null)
                return;
            byte[] Body = bConnect ? Pack(new SYN_GUILDIN { Header = H(EPAKCETCMD.SYN_GUILDIN), CharacterIdx = Ch.Idx })
                : Pack(new SYN_GUILDOUT { Header = H(EPAKCETCMD.SYN_GUILDOUT), CharacterIdx = Ch.Idx });
            foreach (ulong M in G.Members.Keys)
                if (M != Ch.Idx && IsOnline(M)) ConnectionOf(M).SendBody(Body);
        }

        /// <summary>REQ_INSERTFRIEND: the named character, when online, is asked (the same command pushed to it).</summary>
        void InsertFriend(Connection C, byte[] P)
        {
            REQ_INSERTFRIEND Req = Read<REQ_INSERTFRIEND>(P);
            Character Ch = C.Character;
            Character Target = Ch == null ? null : State.FindByName(Req.FriendInfo.szName);
            Connection To = Target == null ? null : ConnectionOf(Target.Idx);
            short Rtn = Target == null || Target == Ch ? ERR_NOT_FOUND
                : (Ch.Friends.Contains(Target.Idx) ? ERR_EXISTS
                : (Ch.Friends.Count >= MAX_FRIENDS ? ERR_FULL
                : (To == null || !To.InMap ? ERR_FAIL : (short)0)));
            if (Rtn < 0)
            {
                Send(C, new ANS_INSERTFRIEND { Header = H(EPAKCETCMD.ANS_INSERTFRIEND, Rtn), FriendInfo = Req.FriendInfo });
                return;
            }
            if (!Target.FriendAsks.Contains(Ch.Idx)) Target.FriendAsks.Add(Ch.Idx);
            Send(To, new REQ_INSERTFRIEND { Header = H(EPAKCETCMD.REQ_INSERTFRIEND), FriendInfo = Ch.FriendInfo(true) });
        }

        /// <summary>ANS_INSERTFRIEND from the asked character: on yes both become friends and both are told; on no the asker gets an error.</summary>
        void AnswerFriend(Connection C, byte[] P)
        {
            ANS_INSERTFRIEND Ans = Read<ANS_INSERTFRIEND>(P);
            Character Ch = C.Character;
            Character Asker;
            if (Ch == null || !State.Characters.TryGetValue(Ans.FriendInfo.Idx, out Asker) || !Ch.FriendAsks.Remove(Asker.Idx))
                return; // nothing was asked: nobody to tell
            Connection From = ConnectionOf(Asker.Idx);
            if (Ans.bAccept == 0)
            {
                if (From != null)
                    Send(From, new ANS_INSERTFRIEND { Header = H(EPAKCETCMD.ANS_INSERTFRIEND, ERR_FAIL), FriendInfo = Ch.FriendInfo(true), bAccept = 0 });
                return;
            }
            if (!Ch.Friends.Contains(Asker.Idx)) Ch.Friends.Add(Asker.Idx);
            if (!Asker.Friends.Contains(Ch.Idx)) Asker.Friends.Add(Ch.Idx);
            Send(C, new ANS_INSERTFRIEND { Header = H(EPAKCETCMD.ANS_INSERTFRIEND), FriendInfo = Asker.FriendInfo(IsOnline(Asker.Idx)), bAccept = 1 });
            if (From != null)
                Send(From, new ANS_INSERTFRIEND { Header = H(EPAKCETCMD.ANS_INSERTFRIEND), FriendInfo = Ch.FriendInfo(true), bAccept = 1 });
        }

        void DeleteFriend(Connection C, byte[] P)
        {
            REQ_DELETEFRIEND Req = Read<REQ_DELETEFRIEND>(P);
            Character Ch = C.Character;
            Character Fr = Ch == null ? null : State.FindByName(Req.szName);
            if (Fr == null || !Ch.Friends.Contains(Fr.Idx))
            {
                Send(C, new ANS_DELETEFRIEND { Header = H(EPAKCETCMD.ANS_DELETEFIREND, ERR_NOT_FOUND) });
                return;
            }
            Ch.Friends.Remove(Fr.Idx);
            Fr.Friends.Remove(Ch.Idx);
            Send(C, new ANS_DELETEFRIEND { Header = H(EPAKCETCMD.ANS_DELETEFIREND), FriendIdx = Fr.Idx });
            Connection O = ConnectionOf(Fr.Idx);
            if (O != null)
                Send(O, new ANS_DELETEFRIEND { Header = H(EPAKCETCMD.ANS_DELETEFIREND), FriendIdx = Ch.Idx });
        }

        void UpdateSocialLink(Connection C, byte[] P)
        {
            REQ_UPDATESOCIALLINK Req = Read<REQ_UPDATESOCIALLINK>(P);
            Account A = C.Account;
            short Rtn = A == null || string.IsNullOrEmpty(Req.szUId) ? ERR_FAIL : (short)0;
            if (Rtn == 0) { A.SocialSId = Req.SId; A.SocialUId = Req.szUId; }
            Send(C, new ANS_UPDATESOCIALLINK { Header = H(EPAKCETCMD.ANS_UPDATESOCIALLINK, Rtn) });
        }

        /// <summary>REQ_SOCIALFRIENDLIST: Page (from 1, as the client asks) of PageSize of the SNS friends added.</summary>
        void SocialFriendList(Connection C, byte[] P)
        {
            REQ_SOCIALFRIENDLIST Req = Read<REQ_SOCIALFRIENDLIST>(P);
            Account A = C.Account;
            List<USER_SOCIALFRIENDINFO> All = A == null ? new List<USER_SOCIALFRIENDINFO>() : new List<USER_SOCIALFRIENDINFO>(A.SocialFriends.Values);
            int Size = Math.Max(1, (int)Req.PageSize), First = Math.Max(0, Req.Page - 1) * Size;
            List<USER_SOCIALFRIENDINFO> Page = All.GetRange(Math.Min(All.Count, First), Math.Max(0, Math.Min(Size, All.Count - First)));
            Send(C, new ANS_SOCIALFRIENDLIST { Header = H(EPAKCETCMD.ANS_SOCIALFRIENDLIST, A == null ? ERR_FAIL : (short)0), MaxFriendNum = MAX_SOCIAL_FRIENDS, Page = Req.Page, PageSize = (ushort)Size, FriendInfoNum = (ushort)Page.Count }, Page);
        }

        /// <summary>REQ_INSERTSOCIALFRIEND: an SNS friend was invited: recorded with State 1 (its reward may be claimed).</summary>
        void InsertSocialFriend(Connection C, byte[] P)
        {
            REQ_INSERTSOCIALFRIEND Req = Read<REQ_INSERTSOCIALFRIEND>(P);
            Account A = C.Account;
            short Rtn = A == null || string.IsNullOrEmpty(Req.szUId) ? ERR_FAIL : (A.SocialFriends.Count >= MAX_SOCIAL_FRIENDS ? ERR_FULL : (short)0);
            if (Rtn == 0 && !A.SocialFriends.ContainsKey(Req.szUId))
                A.SocialFriends[Req.szUId] = new USER_SOCIALFRIENDINFO { SId = Req.SId, szUId = Req.szUId, State = 1 };
            Send(C, new ANS_INSERTSOCIALFRIEND { Header = H(EPAKCETCMD.ANS_INSERTSOCIALFRIEND, Rtn), SId = Req.SId, szUId = Req.szUId });
        }

        /// <summary>REQ_RECVSOCIALFRIENDREWARD: the invite reward (gold), once per SNS friend; Rtn 1 when paid.</summary>
        void RecvSocialFriendReward(Connection C, byte[] P)
        {
            REQ_RECVSOCIALFRIENDREWARD Req = Read<REQ_RECVSOCIALFRIENDREWARD>(P);
            Account A = C.Account;
            Character Ch = C.Character;
            USER_SOCIALFRIENDINFO F = default(USER_SOCIALFRIENDINFO);
            short Rtn = A == null || Ch == null || !A.SocialFriends.TryGetValue(Req.szUId ?? "", out F) ? ERR_NOT_FOUND : (F.State == 2 ? (short)0 : (short)1);
            if (Rtn == 1)
            {
                F.State = 2;
                A.SocialFriends[Req.szUId] = F;
                ushort Gold = (ushort)EPOINT_TYPE.GOLD;
                Ch.Points[Gold] = Ch.Point(Gold) + SOCIAL_REWARD_GOLD;
                Send(C, new SYN_UPDATEPOINT { Header = H(EPAKCETCMD.SYN_UPDATE_POINT), Type = Gold, Balance = Ch.Point(Gold) });
            }
            Send(C, new ANS_RECVSOCIALFRIENDREWARD { Header = H(EPAKCETCMD.ANS_RECVSOCIALFRIENDREWARD, Rtn), SId = Req.SId, szUId = Req.szUId });
        }
    }
}
