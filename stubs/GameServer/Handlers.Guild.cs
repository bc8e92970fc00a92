// Stands in for the game's server: guilds kept in memory (founded through CreateGuild from the
// console line "guild <character> <name>", since the client sends no founding request), invitations
// into them and the guild bosses (the guildboss table's rows, each recalled once per guild, fought
// where it was recalled and paying the guild at its death). The
// client asks for neither its guild nor the boss list: both are sent at map entry and on joining.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    /// <summary>A guild of the stand-in: its record and its members (character Idx -> position).</summary>
    public class Guild
    {
        public ulong Idx;
        public string Name;
        public ulong MasterIdx;
        public ushort Lev = 1;
        public ulong Exp;
        public string Notice = "";
        public DateTime Created = DateTime.UtcNow;
        public readonly Dictionary<ulong, ushort> Members = new Dictionary<ulong, ushort>();
        /// <summary>Invitations not answered yet: invited character Idx -> inviter Idx.</summary>
        public readonly Dictionary<ulong, ulong> Invited = new Dictionary<ulong, ulong>();
        /// <summary>The bosses recalled, and those whose reward the guild got (MonsterId).</summary>
        public readonly List<ushort> RecalledBosses = new List<ushort>();
        public readonly List<ushort> RewardedBosses = new List<ushort>();
    }

    public partial class Server
    {
        public const ushort GUILD_POSITION_MASTER = 1;
        public const ushort GUILD_POSITION_MEMBER = 5;
        public const ushort GUILD_MEMBER_BASE = 20;     // members at level 1; 5 more per level
        public const long GUILD_BOSS_PRICE = 1000;      // gold a recall costs
        public const float GUILD_BOSS_DISTANCE = 3f;    // a recalled boss appears this far east of the one who recalled it
        public const ushort GUILD_BOSS_EFFECT = 61;     // the recall effect (filelist: Effect/FX_Teleport)

        public readonly Dictionary<ulong, Guild> Guilds = new Dictionary<ulong, Guild>();
        ulong m_NextGuildIdx = 1;

        public static ushort MaxMembers(Guild G) { return (ushort)(GUILD_MEMBER_BASE + 5 * (G.Lev - 1)); }

        /// <summary>The guild CharacterIdx belongs to, or null.</summary>
        public Guild GuildOf(ulong CharacterIdx)
        {
            foreach (Guild G in Guilds.Values)
                if (G.Members.ContainsKey(CharacterIdx)) return G;
            return null;
        }

        /// <summary>
        /// Founds the guild Name led by the character MasterIdx (who must be in none, the name free,
        /// 2..GUILD_NAME_SIZE_MAX characters). The master, when on line, gets ANS_CREATEGUILD.
        /// Returns the guild or null.
        /// </summary>
        public Guild CreateGuild(ulong MasterIdx, string Name)
        {
            lock (Lock)
            {
                Character Ch;
                Name = (Name ?? "").Trim();
                if (!State.Characters.TryGetValue(MasterIdx, out Ch) || GuildOf(MasterIdx) != null || Name.Length < 2 || Name.Length > Def.GUILD_NAME_SIZE_MAX)
                    return null;
                foreach (Guild O in Guilds.Values)
                    if (string.Equals(O.Name, Name, StringComparison.OrdinalIgnoreCase)) return null;
                Guild G = new Guild { Idx = m_NextGuildIdx++, Name = Name, MasterIdx = MasterIdx };
                G.Members[MasterIdx] = GUILD_POSITION_MASTER;
                Guilds[G.Idx] = G;
                Connection C = ConnectionOf(MasterIdx);
                if (C != null)
                {
                    Send(C, new ANS_CREATEGUILD { Header = H(EPAKCETCMD.ANS_CREATEGUILD), GuildInfo = GuildInfo(G), Position = GUILD_POSITION_MASTER, PointNum = 0 });
                    SendGuildInfo(C, G, Ch);
                    SendGuildBossList(C);
                }
                Log("guild " + G.Idx + " '" + Name + "' founded by " + Ch.Name);
                return G;
            }
        }

        GUILD_INFO GuildInfo(Guild G)
        {
            Character M;
            State.Characters.TryGetValue(G.MasterIdx, out M);
            return new GUILD_INFO
            {
                GuildIdx = G.Idx, szName = G.Name, Lev = G.Lev, Exp = G.Exp, MasterIdx = G.MasterIdx,
                szMasterName = M == null ? "" : M.Name, MemberNum = (ushort)G.Members.Count, MaxMemberNum = MaxMembers(G),
                szRecruitMsg = "", szNotice = G.Notice, szCreateDate = G.Created.ToString("yyyy-MM-dd"),
            };
        }

        GUILDMEMBER_INFO MemberInfo(Guild G, Character Ch)
        {
            return new GUILDMEMBER_INFO { Idx = Ch.Idx, szName = Ch.Name, Race = (byte)Ch.Race, Class = (byte)Ch.Class, Lev = Ch.Lev, Position = G.Members[Ch.Idx], bConnect = (byte)(IsOnline(Ch.Idx) ? 1 : 0) };
        }

        /// <summary>ANS_GUILDINFO for Ch: its guild's record, its position, every member (no skills are kept).</summary>
        void SendGuildInfo(Connection C, Guild G, Character Ch)
        {
            List<GUILDMEMBER_INFO> Rows = new List<GUILDMEMBER_INFO>();
            foreach (ulong Idx in G.Members.Keys)
            {
                Character M;
                if (State.Characters.TryGetValue(Idx, out M)) Rows.Add(MemberInfo(G, M));
            }
            Send(C, new ANS_GUILDINFO { Header = H(EPAKCETCMD.ANS_GUILDINFO), GuildInfo = GuildInfo(G), Position = G.Members[Ch.Idx], Ranking = GuildRank(G), MemberNum = (ushort)Rows.Count, SkillNum = 0 }, Rows);
        }

        /// <summary>ANS_GUILDBOSSLIST: every boss of the guildboss table, and whether it has given the character's guild its reward.</summary>
        void SendGuildBossList(Connection C)
        {
            Guild G = GuildOf(C.Character.Idx);
            List<GUILDBOSS_INFO> Rows = State.GuildBoss.Rows.ConvertAll(R => new GUILDBOSS_INFO { MonsterId = (ushort)Table.Num(R, "MonsterId"), bRewardRecv = (byte)(G != null && G.RewardedBosses.Contains((ushort)Table.Num(R, "MonsterId")) ? 1 : 0) });
            Send(C, new ANS_GUILDBOSSLIST { Header = H(EPAKCETCMD.ANS_GUILDBOSSLIST), BossNum = (byte)Rows.Count }, Rows);
        }

        /// <summary>At map entry: a character in a guild gets its guild and the boss list.</summary>
        void SendGuildLists(Connection C)
        {
            Guild G = GuildOf(C.Character.Idx);
            if (G == null)
                return;
            SendGuildInfo(C, G, C.Character);
            SendGuildBossList(C);
        }

        /// <summary>The guild's place among all guilds by level, then exp, then members.</summary>
        uint GuildRank(Guild G)
        {
            uint Rank = 1;
            foreach (Guild O in Guilds.Values)
                if (O != G && (O.Lev > G.Lev || (O.Lev == G.Lev && (O.Exp > G.Exp || (O.Exp == G.Exp && O.Members.Count > G.Members.Count))))) ++Rank;
            return Rank;
        }

        void SendToGuild(Guild G, byte[] Body)
        {
            foreach (ulong Idx in G.Members.Keys)
            {
                Connection O = ConnectionOf(Idx);
                if (O != null) O.SendBody(Body);
            }
        }

        void RegisterGuild()
        {
            On(EPAKCETCMD.REQ_INVITEGUILD, InviteGuild);
            On(EPAKCETCMD.ANS_INVITEGUILD, AnswerGuild);
            On(EPAKCETCMD.REQ_RECALLGUILDBOSS, RecallGuildBoss);
        }

        /// <summary>
        /// REQ_INVITEGUILD: the inviter's guild (when it has room) asks the invited character, who
        /// must be on line and in no guild, with REQ_INVITEGUILD carrying the inviter and the guild.
        /// </summary>
        void InviteGuild(Connection C, byte[] P)
        {
            REQ_INVITEGUILD Req = Read<REQ_INVITEGUILD>(P);
            Character Ch = C.Character;
            Guild G = Ch == null ? null : GuildOf(Ch.Idx);
            Character Target = null;
            Connection To = null;
            short Rtn = G == null || !State.Characters.TryGetValue(Req.CharacterIdx, out Target) || Target == Ch ? ERR_NOT_FOUND : (short)0;
            if (Rtn == 0)
            {
                To = ConnectionOf(Target.Idx);
                if (To == null) Rtn = ERR_FAIL;
                else if (GuildOf(Target.Idx) != null) Rtn = ERR_EXISTS;
                else if (G.Members.Count >= MaxMembers(G)) Rtn = ERR_FULL;
            }
            if (Rtn < 0)
            {
                Send(C, new ANS_INVITEGUILD { Header = H(EPAKCETCMD.ANS_INVITEGUILD, Rtn), CharacterIdx = Req.CharacterIdx, GuildIdx = G == null ? 0 : G.Idx });
                return;
            }
            G.Invited[Target.Idx] = Ch.Idx;
            Send(To, new REQ_INVITEGUILD { Header = H(EPAKCETCMD.REQ_INVITEGUILD), CharacterIdx = Ch.Idx, szName = Ch.Name, GuildIdx = G.Idx, szGuildName = G.Name });
        }

        /// <summary>
        /// ANS_INVITEGUILD from the invited: the inviter gets the answer; on yes the invited joins
        /// as a member, every member gets SYN_JOINGUILD and the new one the whole ANS_GUILDINFO.
        /// </summary>
        void AnswerGuild(Connection C, byte[] P)
        {
            ANS_INVITEGUILD Ans = Read<ANS_INVITEGUILD>(P);
            Character Ch = C.Character;
            Guild G;
            ulong Inviter;
            if (Ch == null || !Guilds.TryGetValue(Ans.GuildIdx, out G) || !G.Invited.TryGetValue(Ch.Idx, out Inviter) || Inviter != Ans.CharacterIdx)
                return; // nobody invited it: nothing to answer
            G.Invited.Remove(Ch.Idx);
            Connection From = ConnectionOf(Inviter);
            bool bJoin = Ans.bAccept != 0 && GuildOf(Ch.Idx) == null && G.Members.Count < MaxMembers(G);
            if (From != null)
                Send(From, new ANS_INVITEGUILD { Header = H(EPAKCETCMD.ANS_INVITEGUILD), CharacterIdx = Ch.Idx, GuildIdx = G.Idx, bAccept = (byte)(bJoin ? 1 : 0) });
            if (!bJoin) return;
            G.Members[Ch.Idx] = GUILD_POSITION_MEMBER;
            SendGuildInfo(C, G, Ch);
            SendGuildBossList(C);
            SendToGuild(G, Pack(new SYN_JOINGUILD { Header = H(EPAKCETCMD.SYN_JOINGUILD), GuildIdx = G.Idx, MemberInfo = MemberInfo(G, Ch) }));
        }

        /// <summary>
        /// REQ_RECALLGUILDBOSS: a member recalls the boss MonsterId (a guildboss row) once per guild
        /// for GUILD_BOSS_PRICE of its gold: the boss appears GUILD_BOSS_DISTANCE beside it in its
        /// field (the recall effect plays there) to be fought, and the guild hears who recalled it.
        /// </summary>
        void RecallGuildBoss(Connection C, byte[] P)
        {
            REQ_RECALLGUILDBOSS Req = Read<REQ_RECALLGUILDBOSS>(P);
            Character Ch = C.Character;
            Guild G = Ch == null ? null : GuildOf(Ch.Idx);
            ushort Gold = (ushort)EPOINT_TYPE.GOLD;
            short Rtn = G == null || State.GuildBoss.Find("MonsterId", Req.MonsterId) == null ? ERR_NOT_FOUND
                : (G.RecalledBosses.Contains(Req.MonsterId) ? ERR_EXISTS : (Ch.Point(Gold) < GUILD_BOSS_PRICE ? ERR_NOT_ENOUGH : (short)0));
            if (Rtn < 0)
            {
                Send(C, new ANS_RECALLGUILDBOSS { Header = H(EPAKCETCMD.ANS_RECALLGUILDBOSS, Rtn), MonsterId = Req.MonsterId });
                return;
            }
            Ch.Points[Gold] = Ch.Point(Gold) - GUILD_BOSS_PRICE;
            G.RecalledBosses.Add(Req.MonsterId);
            Send(C, new ANS_RECALLGUILDBOSS { Header = H(EPAKCETCMD.ANS_RECALLGUILDBOSS), MonsterId = Req.MonsterId, PointNum = 1 }, Ch.PointInfo(Gold));
            SendToGuild(G, Pack(new SYN_RECALLGUILDBOSS { Header = H(EPAKCETCMD.SYN_RECALLGUILDBOSS), MonsterId = Req.MonsterId, FieldId = Ch.FieldId, szName = Ch.Name }));
            Monster M = NewMonster(new Spawn { FieldId = Ch.FieldId, MonsterId = Req.MonsterId, PosX = Ch.PosX + GUILD_BOSS_DISTANCE, PosY = Ch.PosY, Count = 1 });
            M.GuildIdx = G.Idx;
            FieldOf(Ch.FieldId).Monsters.Add(M);
            SendToField(Ch.FieldId, MonsterIn(M));
            SendToField(Ch.FieldId, Pack(new SYN_GUILDBOSSRECALLEFFECT { Header = H(EPAKCETCMD.SYN_GUILDBOSSRECALLEFFECT), EffectId = GUILD_BOSS_EFFECT, PosX = M.PosX, PosY = M.PosY }));
            Log("guild " + G.Idx + ": boss " + Req.MonsterId + "#" + M.Id + " recalled by " + Ch.Name + " on field " + Ch.FieldId + " at " + M.PosX + "," + M.PosY);
        }

        /// <summary>
        /// The guild's recalled boss fell: the boss has given its reward, the PointBalance of the
        /// guildboss row's PointType (what the boss cell shows), which every member gets; those on
        /// line hear it (SYN_GUILDBOSSREWARD).
        /// </summary>
        void GuildBossDown(Monster M)
        {
            Guild G;
            Dictionary<string, string> Row = State.GuildBoss.Find("MonsterId", M.Spawn.MonsterId);
            if (!Guilds.TryGetValue(M.GuildIdx, out G) || Row == null)
                return;
            G.RewardedBosses.Add(M.Spawn.MonsterId);
            foreach (ulong Idx in G.Members.Keys)
            {
                Character X;
                if (!State.Characters.TryGetValue(Idx, out X))
                    continue;
                List<ITEM_INFO> Items = new List<ITEM_INFO>();
                List<POINT_INFO> Points = new List<POINT_INFO>();
                List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
                Pay(X, 2, (ushort)Table.Num(Row, "PointType"), Table.Num(Row, "PointBalance"), Items, Points, Booty);
                Connection O = ConnectionOf(Idx);
                if (O != null)
                    Send(O, new SYN_GUILDBOSSREWARD { Header = H(EPAKCETCMD.SYN_GUILDBOSSREWARD), MonsterId = M.Spawn.MonsterId, PointNum = (ushort)Points.Count }, Points);
            }
            Log("guild " + G.Idx + ": boss " + M.Spawn.MonsterId + " down, " + Table.Num(Row, "PointBalance") + " of point " + Table.Num(Row, "PointType") + " to each member");
        }
    }
}
