// Stands in for the game's server: the server stand-in's mail box (post): each character's mails,
// listed, opened, emptied of their attachments into the bag, deleted and cleared; a new mail is pushed.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Days a mail stays in the box; older mails are gone at the next list.</summary>
        public const int MAIL_KEEP_DAYS = 30;

        void RegisterMail()
        {
            On(EPAKCETCMD.REQ_POSTLIST, (C, P) => SendPostList(C, false));
            On(EPAKCETCMD.REQ_CLEARPOSTLIST, (C, P) => SendPostList(C, true));
            On(EPAKCETCMD.REQ_POSTINFO, OpenPost);
            On(EPAKCETCMD.REQ_GETPOSTITEM, GetPostItem);
            On(EPAKCETCMD.REQ_DELETEPOST, DeletePost);
        }

        POST_INFO PostInfo(Mail M)
        {
            TimeSpan Left = M.RegDt.AddDays(MAIL_KEEP_DAYS) - DateTime.UtcNow;
            return new POST_INFO { Idx = M.Idx, szSender = M.Sender, szTitle = M.Title, bRead = (byte)(M.Read ? 1 : 0), bItem = (byte)(M.Attach.Count > 0 ? 1 : 0), RegDt = Date(M.RegDt), LeftTime = (uint)Math.Max(0, Left.TotalSeconds) };
        }

        static bool ToRead(Mail M) { return !M.Read || M.Attach.Count > 0; }

        /// <summary>ANS_POSTCOUNT: the mails in the box and those to read (unread, or still carrying attachments).</summary>
        void SendPostCount(Connection C)
        {
            List<Mail> Mails = C.Character == null ? new List<Mail>() : C.Character.Mails;
            Send(C, new ANS_POSTCOUNT { Header = H(EPAKCETCMD.ANS_POSTCOUNT), PostCount = (ushort)Mails.Count, NewPostCount = (ushort)Mails.FindAll(ToRead).Count });
        }

        /// <summary>
        /// REQ_POSTLIST (ANS_POSTLIST) and REQ_CLEARPOSTLIST (bClear: the read mails without
        /// attachments are deleted first; ANS_CLEARPOSTLIST): the mails kept, newest first.
        /// </summary>
        void SendPostList(Connection C, bool bClear)
        {
            Character Ch = C.Character;
            List<POST_INFO> Infos = new List<POST_INFO>();
            if (Ch != null)
            {
                Ch.Mails.RemoveAll(m => m.RegDt.AddDays(MAIL_KEEP_DAYS) <= DateTime.UtcNow || (bClear && !ToRead(m)));
                Infos = Ch.Mails.ConvertAll(PostInfo);
            }
            short Rtn = Ch == null ? ERR_FAIL : (short)0;
            if (bClear)
                Send(C, new ANS_CLEARPOSTLIST { Header = H(EPAKCETCMD.ANS_CLEARPOSTLIST, Rtn), PostNum = (ushort)Infos.Count }, Infos);
            else
                Send(C, new ANS_POSTLIST { Header = H(EPAKCETCMD.ANS_POSTLIST, Rtn), PostNum = (ushort)Infos.Count }, Infos);
        }

        Mail MailOf(Connection C, ulong Idx)
        {
            return C.Character == null ? null : C.Character.Mails.Find(m => m.Idx == Idx);
        }

        /// <summary>REQ_POSTINFO: the mail opened, now read, with its text and what it carries (the amounts, Pos unused).</summary>
        void OpenPost(Connection C, byte[] P)
        {
            Mail M = MailOf(C, Read<REQ_POST>(P).Idx);
            if (M == null)
            {
                Send(C, new ANS_POSTINFO { Header = H(EPAKCETCMD.ANS_POSTINFO, ERR_NOT_FOUND) });
                return;
            }
            M.Read = true;
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            foreach (MailAttach A in M.Attach)
            {
                if (A.Type == 1) Items.Add(new ITEM_INFO { ItemId = A.Id, Amount = (uint)A.Amount });
                else if (A.Type == 2) Points.Add(new POINT_INFO { Type = A.Id, Balance = A.Amount });
                else Booty.Add(new BOOTY_INFO { BootyId = A.Id, Amount = (short)A.Amount });
            }
            Send(C, new ANS_POSTINFO { Header = H(EPAKCETCMD.ANS_POSTINFO), PostInfo = PostInfo(M), szContents = M.Contents, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
            SendPostCount(C);
        }

        /// <summary>
        /// REQ_GETPOSTITEM: what the mail carries is paid (the records it changed are answered) and
        /// the mail is emptied; a mail carrying nothing is ERR_NOT_FOUND, an item the bag's stacks and
        /// free slots cannot hold ERR_FULL.
        /// </summary>
        void GetPostItem(Connection C, byte[] P)
        {
            ulong Idx = Read<REQ_POST>(P).Idx;
            Mail M = MailOf(C, Idx);
            short Rtn = M == null || M.Attach.Count == 0 ? ERR_NOT_FOUND : (M.Attach.Exists(a => a.Type == 1 && !State.Fits(C.Character, a.Id, (uint)Math.Max(1, a.Amount))) ? ERR_FULL : (short)0);
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            if (Rtn == 0)
            {
                foreach (MailAttach A in M.Attach)
                    Pay(C.Character, A.Type, A.Id, A.Amount, Items, Points, Booty);
                M.Attach.Clear();
                M.Read = true;
            }
            Send(C, new ANS_GETPOSTITEM { Header = H(EPAKCETCMD.ANS_GETPOSTITEM, Rtn), Idx = Idx, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
            if (Rtn == 0)
                SendPostCount(C);
        }

        /// <summary>REQ_DELETEPOST: the mail goes; one still carrying attachments is kept (ERR_FAIL).</summary>
        void DeletePost(Connection C, byte[] P)
        {
            ulong Idx = Read<REQ_POST>(P).Idx;
            Mail M = MailOf(C, Idx);
            short Rtn = M == null ? ERR_NOT_FOUND : (M.Attach.Count > 0 ? ERR_FAIL : (short)0);
            if (Rtn == 0)
                C.Character.Mails.Remove(M);
            Send(C, new ANS_DELETEPOST { Header = H(EPAKCETCMD.ANS_DELETEPOST, Rtn), Idx = Idx });
            if (Rtn == 0)
                SendPostCount(C);
        }

        /// <summary>Puts a new mail on top of Ch's box; a character in the field gets ANS_ADDPOST and the new count.</summary>
        public Mail SendMail(Character Ch, string Sender, string Title, string Contents, params MailAttach[] Attach)
        {
            Mail M = new Mail { Idx = State.NewMailIdx(), Sender = Sender, Title = Title, Contents = Contents, RegDt = DateTime.UtcNow };
            M.Attach.AddRange(Attach);
            Ch.Mails.Insert(0, M);
            Connection C = ConnectionOf(Ch.Idx);
            if (C != null && C.InMap)
            {
                Send(C, new ANS_ADDPOST { Header = H(EPAKCETCMD.ANS_ADDPOST), PostInfo = PostInfo(M) });
                SendPostCount(C);
            }
            Log("mail " + M.Idx + " '" + Title + "' from " + Sender + " to " + Ch.Name + " with " + M.Attach.Count + " attachments");
            return M;
        }
    }
}
