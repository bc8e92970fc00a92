// Stands in for the game's server: skills per character (learnt through LearnSkill, the skills
// page's REQ_LEARN_SKILL; shown in ANS_CHARACTERINFO) and their use with cool-downs.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {
        public const byte SKILL_LEV_MAX = 10;
        public const float SKILL_COOLTIME_MS = 1000f;   // skilldef.tsv has no cool-time column

        List<SKILL_INFO> SkillInfos(Character Ch)
        {
            List<SKILL_INFO> L = new List<SKILL_INFO>();
            foreach (KeyValuePair<ushort, byte> S in Ch.Skills)
                L.Add(new SKILL_INFO { SkillId = S.Key, Lev = S.Value, CoolTime = SkillLeftMs(Ch, S.Key) });
            return L;
        }

        static float SkillLeftMs(Character Ch, ushort SkillId)
        {
            DateTime Ready;
            if (!Ch.SkillReady.TryGetValue(SkillId, out Ready)) return 0f;
            return (float)Math.Max(0, (Ready - DateTime.UtcNow).TotalMilliseconds);
        }

        /// <summary>
        /// The character learns SkillId, a skill of its class (skilllearn.tsv), or raises it one
        /// level, for the row's Money per level reached; the character, when on line, gets
        /// ANS_LEARN_SKILL with the gold left. Returns the result code (0 learnt).
        /// </summary>
        public short LearnSkill(ulong CharacterIdx, ushort SkillId)
        {
            lock (Lock)
            {
                Character Ch;
                State.Characters.TryGetValue(CharacterIdx, out Ch);
                Dictionary<string, string> Learn = Ch == null ? null : State.SkillLearn.Rows.Find(R => Table.Num(R, "SkillId") == SkillId && Table.Num(R, "Class") == Ch.Class);
                byte Lev = 0;
                if (Ch != null)
                    Ch.Skills.TryGetValue(SkillId, out Lev);
                ushort G = (ushort)EPOINT_TYPE.GOLD;
                long Price = Table.Num(Learn, "Money") * (Lev + 1);
                short Rtn = Learn == null ? ERR_NOT_FOUND : (Lev >= SKILL_LEV_MAX ? ERR_FULL : (Ch.Point(G) < Price ? ERR_NOT_ENOUGH : (short)0));
                Connection C = ConnectionOf(CharacterIdx);
                if (Rtn < 0)
                {
                    if (C != null) Send(C, new ANS_LEARNSKILL { Header = H(EPAKCETCMD.ANS_LEARN_SKILL, Rtn), SkillInfo = new SKILL_INFO { SkillId = SkillId, Lev = Lev } });
                    return Rtn;
                }
                Ch.Points[G] = Ch.Point(G) - Price;
                Ch.Skills[SkillId] = (byte)(Lev + 1);
                if (C != null)
                    Send(C, new ANS_LEARNSKILL { Header = H(EPAKCETCMD.ANS_LEARN_SKILL), SkillInfo = new SKILL_INFO { SkillId = SkillId, Lev = (byte)(Lev + 1), CoolTime = SkillLeftMs(Ch, SkillId) }, PointNum = 1 }, Ch.PointInfo(G));
                Log(Ch.Name + " learnt skill " + SkillId + " Lv " + (Lev + 1) + " for " + Price + " gold");
                return 0;
            }
        }

        /// <summary>
        /// REQ_USE_SKILL: a learnt skill that has cooled down is used: it cools for
        /// SKILL_COOLTIME_MS, the map sees the use, its influences go on and a monster it targets
        /// is hit, a character only where players fight each other; an unknown skill is
        /// ERR_NOT_FOUND, one still cooling ERR_FAIL.
        /// </summary>
        void UseSkill(Connection C, byte[] P)
        {
            REQ_USESKILL Req = Read<REQ_USESKILL>(P);
            Character Ch = C.Character;
            short Rtn = Ch == null || !Ch.Skills.ContainsKey(Req.SkillId) ? ERR_NOT_FOUND : (SkillLeftMs(Ch, Req.SkillId) > 0f ? ERR_FAIL : (short)0);
            if (Rtn < 0)
            {
                Send(C, new ANS_USESKILL { Header = H(EPAKCETCMD.ANS_USE_SKILL, Rtn), SkillId = Req.SkillId, CoolTime = Ch == null ? 0f : SkillLeftMs(Ch, Req.SkillId) });
                return;
            }
            Ch.SkillReady[Req.SkillId] = DateTime.UtcNow.AddMilliseconds(SKILL_COOLTIME_MS);
            Send(C, new ANS_USESKILL { Header = H(EPAKCETCMD.ANS_USE_SKILL), SkillId = Req.SkillId, CoolTime = SKILL_COOLTIME_MS });
            if (!C.InMap)
                return;
            SendToMap(C, Pack(new SYN_USESKILL { Header = H(EPAKCETCMD.SYN_CHARACTER_USE_SKILL), Id = Ch.Id, SkillId = Req.SkillId, TargetType = Req.TargetType, TargetId = Req.TargetId, PosX = Req.PosX, PosY = Req.PosY }), false);
            Monster M = Req.TargetType == (byte)EOBJECT_TYPE.OBJECT_MONSTER ? FindMonster(Ch.FieldId, Req.TargetId) : null;
            ApplyInfluences(C, "SkillId", Req.SkillId, M);
            if (M != null)
                HitMonster(C, M, Req.SkillId);
            if (Req.TargetType == (byte)EOBJECT_TYPE.OBJECT_TYPE_CHARACTER)
            {
                Connection T = m_Conns.Find(O => O.InMap && O.Character != null && O.Character.FieldId == Ch.FieldId && O.Character.Id == Req.TargetId);
                if (T != null)
                    HitCharacter(C, T.Character, Req.SkillId);
            }
        }
    }
}
