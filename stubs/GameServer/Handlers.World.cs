// Stands in for the game's server: the world of each field. NPCs and monsters stand where the
// server's regen table (World/regen.tsv; each RegenId a row of the client's regendef) puts them;
// monsters wander about their spot, take the hits of skills, bite back at the character that hit
// them while it stands in their reach, die, pay experience, drop from the booty table and come back
// after their respawn time; drops are picked up; influences (buffs)
// named by the server's influence table (World/influence.tsv) go on and come off.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    /// <summary>A row of the regen table: a monster (Count of them, within Radius) or an NPC at a spot of a field.</summary>
    public class Spawn
    {
        public ushort RegenId, FieldId, MonsterId, NpcId;
        public float PosX, PosY, Radius;
        public int Count, RespawnSec;
    }

    /// <summary>An influence on a character or a monster until its time runs out.</summary>
    public class Buff
    {
        public INFLUENCE_INFO Info;
        public DateTime Until;

        public INFLUENCE_INFO Now()
        {
            INFLUENCE_INFO I = Info;
            I.LeftTime = (float)Math.Max(0, (Until - DateTime.UtcNow).TotalMilliseconds);
            return I;
        }
    }

    public class Monster
    {
        public uint Id;
        public Spawn Spawn;
        public ushort Lev;
        public uint ModelId;
        public ushort SkillId;          // the skill it bites with (monsterdef)
        public float PosX, PosY, DirX = 0f, DirY = 1f, MoveSpeed, AttackSpeed, Size;
        public int Hp, MaxHp;
        public bool Dead, Gone;
        public DateTime DiedAt, LastHit, NextMove, NextAttack;
        public ulong TargetIdx;         // the character it fights (the last to hit it), 0: none
        public ulong GuildIdx;          // the guild whose recalled boss it is (0: none): its death pays the guild, and it does not come back
        public readonly Dictionary<ushort, Buff> Buffs = new Dictionary<ushort, Buff>();
    }

    public class WorldNpc
    {
        public uint Id;
        public ushort NpcId;
        public float PosX, PosY;
    }

    /// <summary>Something on the ground: Type is EPROPERTY_TYPE (1 item, 2 point, 3 booty); only its owner picks it up.</summary>
    public class Drop
    {
        public uint Id;
        public ushort Type, ItemId;
        public int Amount;
        public float PosX, PosY;
        public ulong OwnerIdx;
        public DateTime Until;
    }

    /// <summary>What stands in one field.</summary>
    public class FieldWorld
    {
        public ushort FieldId;
        public readonly List<Monster> Monsters = new List<Monster>();
        public readonly List<WorldNpc> Npcs = new List<WorldNpc>();
        public readonly Dictionary<uint, Drop> Drops = new Dictionary<uint, Drop>();
    }

    public partial class Server
    {
        public const int MONSTER_HP_PER_LEV = 30;
        public const int MONSTER_EXP_PER_LEV = 10;
        public const int DAMAGE_BASE = 20, DAMAGE_PER_LEV = 5;
        public const int BODY_SECONDS = 2;          // a dead monster's body lies this long
        public const int CALM_SECONDS = 10;         // unhit this long, a monster wanders again and heals
        public const uint DROP_LIFETIME = 60;       // seconds a drop lies on the ground
        public const long GOLD_DROP_PER_LEV = 5;
        public const float MONSTER_REACH = 3f;      // a monster bites a character this near, and its size nearer
        public const double MONSTER_ATTACK_SECONDS = 2;     // between bites at attack speed 1

        public readonly Dictionary<ushort, FieldWorld> Fields = new Dictionary<ushort, FieldWorld>();
        readonly Random m_Random = new Random(15);

        void RegisterWorld()
        {
            On(EPAKCETCMD.REQ_PICK_ITEM, PickItem);
            On(EPAKCETCMD.REQ_NPC_TALK, NpcTalk);
        }

        /// <summary>The field's world, placed from the regen table the first time someone is there.</summary>
        public FieldWorld FieldOf(ushort FieldId)
        {
            FieldWorld F;
            if (Fields.TryGetValue(FieldId, out F))
                return F;
            F = new FieldWorld { FieldId = FieldId };
            Fields[FieldId] = F;
            foreach (Spawn S in State.Spawns)
            {
                if (S.FieldId != FieldId)
                    continue;
                if (S.NpcId != 0)
                    F.Npcs.Add(new WorldNpc { Id = State.NewObjectId(), NpcId = S.NpcId, PosX = S.PosX, PosY = S.PosY });
                for (int i = 0; S.MonsterId != 0 && i < S.Count; ++i)
                    F.Monsters.Add(NewMonster(S));
            }
            return F;
        }

        Monster NewMonster(Spawn S)
        {
            Dictionary<string, string> Def = State.MonsterDef.Find("Id", S.MonsterId);
            Monster M = new Monster { Id = State.NewObjectId(), Spawn = S, Lev = (ushort)Math.Max(1, Table.Num(Def, "Lev", 1)), ModelId = (uint)Table.Num(Def, "ModelId"), SkillId = (ushort)Table.Num(Def, "SkillId") };
            M.MaxHp = M.Hp = MONSTER_HP_PER_LEV * M.Lev;
            M.MoveSpeed = (float)Table.Real(Def, "MoveSpeed", 1.0);
            M.AttackSpeed = (float)Math.Max(0.1, Table.Real(Def, "AttackSpeed", 1.0));
            M.Size = (float)Table.Real(Def, "Size");
            double A = m_Random.NextDouble() * Math.PI * 2, R = m_Random.NextDouble() * S.Radius;
            M.PosX = S.PosX + (float)(Math.Cos(A) * R);
            M.PosY = S.PosY + (float)(Math.Sin(A) * R);
            M.NextMove = DateTime.UtcNow.AddSeconds(2 + m_Random.Next(4));
            return M;
        }

        /// <summary>Sends a body to every character in the field.</summary>
        void SendToField(ushort FieldId, byte[] Body)
        {
            foreach (Connection O in m_Conns)
                if (O.InMap && O.Character != null && O.Character.FieldId == FieldId)
                    O.SendBody(Body);
        }

        static byte[] MonsterIn(Monster M)
        {
            List<INFLUENCE_INFO> Buffs = new List<Buff>(M.Buffs.Values).ConvertAll(b => b.Now());
            SYN_SPAWNMONSTER Syn = new SYN_SPAWNMONSTER
            {
                Header = H(EPAKCETCMD.SYN_SPAWN_MONSTER), Id = M.Id, MonsterId = M.Spawn.MonsterId, PosX = M.PosX, PosY = M.PosY,
                DirX = M.DirX, DirY = M.DirY, CurHp = M.Hp, MaxHp = M.MaxHp, MoveSpeed = M.MoveSpeed, InfluenceNum = (byte)Buffs.Count,
            };
            return Pack(Syn, Buffs);
        }

        /// <summary>The character entered its field: the NPCs, the living monsters and its own drops there come into view.</summary>
        void SendFieldTo(Connection C)
        {
            FieldWorld F = FieldOf(C.Character.FieldId);
            foreach (WorldNpc N in F.Npcs)
                Send(C, new SYN_SPAWNNPC { Header = H(EPAKCETCMD.SYN_SPAWN_NPC), Id = N.Id, NpcId = N.NpcId, PosX = N.PosX, PosY = N.PosY, DirX = 0f, DirY = -1f });
            foreach (Monster M in F.Monsters)
                if (!M.Dead)
                    C.SendBody(MonsterIn(M));
            List<DROPITEM_INFO> Mine = new List<DROPITEM_INFO>();
            foreach (Drop D in F.Drops.Values)
                if (D.OwnerIdx == C.Character.Idx)
                    Mine.Add(DropInfo(D));
            if (Mine.Count > 0)
                Send(C, new SYN_SPAWNDROPITEMLIST { Header = H(EPAKCETCMD.SYN_SPAWN_DROPITEMLIST), DropItemNum = (ushort)Mine.Count }, Mine);
            Log("field " + F.FieldId + " in view of " + C.Character.Name + ": NPCs " + string.Join(",", F.Npcs.ConvertAll(n => n.NpcId + "#" + n.Id))
                + ", monsters " + string.Join(",", F.Monsters.FindAll(m => !m.Dead).ConvertAll(m => m.Spawn.MonsterId + "#" + m.Id)) + ", drops " + Mine.Count);
        }

        static DROPITEM_INFO DropInfo(Drop D)
        {
            uint Left = (uint)Math.Max(0, (D.Until - DateTime.UtcNow).TotalSeconds);
            return new DROPITEM_INFO { Id = D.Id, Type = D.Type, ItemId = D.ItemId, Amount = D.Amount, PosX = D.PosX, PosY = D.PosY, LifeTime = Left };
        }

        Monster FindMonster(ushort FieldId, uint Id)
        {
            FieldWorld F;
            if (!Fields.TryGetValue(FieldId, out F))
                return null;
            return F.Monsters.Find(m => m.Id == Id && !m.Dead);
        }

        /// <summary>
        /// A skill of Ch hits the monster M: DAMAGE_BASE + DAMAGE_PER_LEV x (the character's level
        /// + the skill's level). At 0 HP it dies: the killer gets the experience, its kill quests
        /// move on and the booty falls.
        /// </summary>
        void HitMonster(Connection C, Monster M, ushort SkillId)
        {
            Character Ch = C.Character;
            byte SkillLev;
            Ch.Skills.TryGetValue(SkillId, out SkillLev);
            int Damage = Math.Min(M.Hp, DAMAGE_BASE + DAMAGE_PER_LEV * (Ch.Lev + SkillLev));
            M.Hp -= Damage;
            M.LastHit = DateTime.UtcNow;
            if (M.TargetIdx != Ch.Idx)
            {
                M.TargetIdx = Ch.Idx;
                M.NextAttack = M.LastHit.AddSeconds(MONSTER_ATTACK_SECONDS / M.AttackSpeed);
            }
            SendToField(Ch.FieldId, Pack(new SYN_UPDATEMONSTERDAMAGE
            {
                Header = H(EPAKCETCMD.SYN_UPDATE_MONSTER_DAMAGE), Id = M.Id, AttackerType = (byte)EOBJECT_TYPE.OBJECT_TYPE_CHARACTER,
                AttackerId = Ch.Id, SkillId = SkillId, Damage = Damage, DamageType = 0, CurHp = M.Hp,
            }));
            Log(Ch.Name + " hit monster " + M.Id + " with skill " + SkillId + " for " + Damage + ", HP " + M.Hp + "/" + M.MaxHp);
            RaiseTp(C);
            if (M.Hp > 0)
                return;
            M.Dead = true;
            M.DiedAt = DateTime.UtcNow;
            M.Buffs.Clear();
            Log(Ch.Name + " killed monster " + M.Id + " (" + M.Spawn.MonsterId + ")");
            GainExp(C, (long)(MONSTER_EXP_PER_LEV * M.Lev * EventBonus(ESERVEREVENT_TYPE.EXP)));
            QuestEvent(C, EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_KILL, 0);
            AchieveDeed(Ch, "kill", 1);
            DropBooty(C, M);
            IndunKill(C);
            if (M.GuildIdx != 0)
                GuildBossDown(M);
        }

        /// <summary>Experience for Ch; each MaxExp reached is a level (SYN_UPDATE_CHARACTER_LEVELUP to the field).</summary>
        void GainExp(Connection C, long Exp)
        {
            Character Ch = C.Character;
            Ch.Exp += Exp;
            while (Ch.Exp >= Ch.MaxExp)
            {
                Ch.Exp -= Ch.MaxExp;
                Ch.Lev++;
                Ch.Hp = Ch.MaxHp; Ch.Mp = Ch.MaxMp;
                SYN_CHARACTERLEVELUP Up = new SYN_CHARACTERLEVELUP { Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_LEVELUP), Id = Ch.Id, Lev = Ch.Lev, Exp = Ch.Exp, MaxExp = Ch.MaxExp };
                if (C.InMap) SendToMap(C, Pack(Up), true); else Send(C, Up);
                QuestEvent(C, EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_LEVEL, 0);
                AchieveDeed(Ch, "level", Ch.Lev);
                SendGearScore(C);
            }
            Send(C, new SYN_CHARACTEREXP { Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_EXP), Id = Ch.Id, Exp = Exp, CurExp = Ch.Exp });
        }

        /// <summary>
        /// The booty table's monster card of the field (SBootyDEF LinkId = the field, ModelId = the
        /// monster's model) with the items of its row in the server's booty table (World/booty.tsv),
        /// and GOLD_DROP_PER_LEV x level gold fall where the monster died, the killer's.
        /// </summary>
        void DropBooty(Connection C, Monster M)
        {
            FieldWorld F = FieldOf(C.Character.FieldId);
            List<DROPITEM_INFO> Fell = new List<DROPITEM_INFO>();
            Action<ushort, ushort, int> Add = (Type, Id, Amount) =>
            {
                Drop D = new Drop { Id = State.NewObjectId(), Type = Type, ItemId = Id, Amount = Amount, PosX = M.PosX, PosY = M.PosY, OwnerIdx = C.Character.Idx, Until = DateTime.UtcNow.AddSeconds(DROP_LIFETIME) };
                F.Drops[D.Id] = D;
                Fell.Add(DropInfo(D));
            };
            foreach (Dictionary<string, string> B in State.BootyDef.Rows)
                if (Table.Num(B, "Type") == (long)EBOOTY_TYPE.EBOOTY_TYPE_MONSTER_COLLECT && Table.Num(B, "LinkId") == F.FieldId && Table.Num(B, "ModelId") == M.ModelId)
                {
                    Add((ushort)EPROPERTY_TYPE.BOOTY, (ushort)Table.Num(B, "Id"), 1);
                    foreach (Dictionary<string, string> I in State.BootyItems.Rows.FindAll(r => Table.Num(r, "BootyId") == Table.Num(B, "Id")))
                        Add((ushort)EPROPERTY_TYPE.ITEM, (ushort)Table.Num(I, "ItemId"), (int)Table.Num(I, "Amount", 1));
                }
            Add((ushort)EPROPERTY_TYPE.POINT, (ushort)EPOINT_TYPE.GOLD, (int)(GOLD_DROP_PER_LEV * M.Lev));
            Send(C, new SYN_SPAWNDROPITEMLIST { Header = H(EPAKCETCMD.SYN_SPAWN_DROPITEMLIST), MonsterId = M.Id, DropItemNum = (ushort)Fell.Count }, Fell);
            Log("monster " + M.Id + " dropped " + string.Join(",", Fell.ConvertAll(d => "type " + d.Type + " id " + d.ItemId + " x" + d.Amount + " (#" + d.Id + ")")));
        }

        /// <summary>REQ_PICK_ITEM: the owner's drop in its field goes into its bag, purse or booty list.</summary>
        void PickItem(Connection C, byte[] P)
        {
            REQ_PICKITEM Req = Read<REQ_PICKITEM>(P);
            Character Ch = C.Character;
            FieldWorld F = null;
            Drop D = null;
            if (Ch != null && Fields.TryGetValue(Ch.FieldId, out F))
                F.Drops.TryGetValue(Req.Id, out D);
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            short Rtn = D == null || D.OwnerIdx != Ch.Idx ? ERR_NOT_FOUND : (short)0;
            if (Rtn == 0 && D.Type == (ushort)EPROPERTY_TYPE.ITEM && !State.Fits(Ch, D.ItemId, (uint)Math.Max(1, D.Amount)))
                Rtn = ERR_FULL;
            if (Rtn < 0)
            {
                Send(C, new ANS_PICKITEM { Header = H(EPAKCETCMD.ANS_PICK_ITEM, Rtn), Id = Req.Id });
                return;
            }
            F.Drops.Remove(D.Id);
            Pay(Ch, D.Type, D.ItemId, D.Amount, Items, Points, Booty);
            Log(Ch.Name + " picked up drop #" + D.Id + " (type " + D.Type + " id " + D.ItemId + " x" + D.Amount + ")");
            Send(C, new ANS_PICKITEM { Header = H(EPAKCETCMD.ANS_PICK_ITEM), Id = D.Id, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
        }

        /// <summary>REQ_NPC_TALK: an NPC of the character's field; the talk counts for talk quests, and the NPC's quests may be received (REQ_ADDQUEST) after it.</summary>
        void NpcTalk(Connection C, byte[] P)
        {
            REQ_NPCTALK Req = Read<REQ_NPCTALK>(P);
            Character Ch = C.Character;
            FieldWorld F = null;
            WorldNpc N = Ch != null && Fields.TryGetValue(Ch.FieldId, out F) ? F.Npcs.Find(n => n.Id == Req.Id) : null;
            Send(C, new ANS_NPCTALK { Header = H(EPAKCETCMD.ANS_NPC_TALK, N == null ? ERR_NOT_FOUND : (short)0), Id = Req.Id });
            if (N == null)
                return;
            Ch.TalkNpcId = N.NpcId;
            QuestEvent(C, EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_TALK, N.NpcId);
        }

        /// <summary>
        /// A monster bites the character it fights while that one lives in its field within
        /// MONSTER_REACH + its size, every MONSTER_ATTACK_SECONDS / its attack speed: the field sees the bite
        /// (SYN_MONSTER_USE_SKILL with its skill) and the damage DAMAGE_BASE + DAMAGE_PER_LEV x its level
        /// (SYN_UPDATE_CHARACTER_DAMAGE); at 0 HP the character falls. It lets go of a character
        /// that left, fell, or stays out of reach while it calms down (CALM_SECONDS unhit).
        /// </summary>
        bool MonsterFights(FieldWorld F, Monster M, DateTime Now)
        {
            Connection C = M.TargetIdx == 0 ? null : m_Conns.Find(O => O.InMap && O.Character != null && O.Character.Idx == M.TargetIdx);
            Character Ch = C == null ? null : C.Character;
            if (Ch == null || Ch.FieldId != F.FieldId || Ch.Hp <= 0)
            {
                M.TargetIdx = 0;
                return false;
            }
            if (Math.Sqrt((Ch.PosX - M.PosX) * (Ch.PosX - M.PosX) + (Ch.PosY - M.PosY) * (Ch.PosY - M.PosY)) > MONSTER_REACH + M.Size)
            {
                if ((Now - M.LastHit).TotalSeconds >= CALM_SECONDS)
                    M.TargetIdx = 0;
                return false;
            }
            if (Now < M.NextAttack)
                return true;
            M.NextAttack = Now.AddSeconds(MONSTER_ATTACK_SECONDS / M.AttackSpeed);
            int Damage = Math.Min(Ch.Hp, DAMAGE_BASE + DAMAGE_PER_LEV * M.Lev);
            Ch.Hp -= Damage;
            SendToField(F.FieldId, Pack(new SYN_USESKILL { Header = H(EPAKCETCMD.SYN_MONSTER_USE_SKILL), Id = M.Id, SkillId = M.SkillId, TargetType = (byte)EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, TargetId = Ch.Id, PosX = Ch.PosX, PosY = Ch.PosY }));
            SendToField(F.FieldId, Pack(new SYN_CHARACTERDAMAGE
            {
                Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_DAMAGE), Id = Ch.Id, AttackerType = (byte)EOBJECT_TYPE.OBJECT_MONSTER,
                AttackerId = M.Id, Damage = Damage, DamageType = 0, CurHp = Ch.Hp,
            }));
            Log("monster " + M.Id + " bit " + Ch.Name + " for " + Damage + ", HP " + Ch.Hp + "/" + Ch.MaxHp + (Ch.Hp <= 0 ? ": down" : ""));
            return true;
        }

        //==================================================================================
        // influences
        //==================================================================================
        /// <summary>The influence table's rows for a skill or an item: who gets which influence for how long.</summary>
        void ApplyInfluences(Connection C, string Key, ushort Id, Monster Target)
        {
            Character Ch = C.Character;
            foreach (Dictionary<string, string> R in State.Influences.Rows)
            {
                if (Table.Num(R, Key) != Id || Id == 0)
                    continue;
                INFLUENCE_INFO I = new INFLUENCE_INFO
                {
                    InfluenceId = (ushort)Table.Num(R, "InfluenceId"), Lev = (byte)Math.Max(1, Table.Num(R, "Lev", 1)),
                    LeftTime = Table.Num(R, "Seconds") * 1000f, CasterType = (byte)EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, CasterId = Ch.Id, Value = (int)Table.Num(R, "Value"),
                };
                Buff B = new Buff { Info = I, Until = DateTime.UtcNow.AddSeconds(Table.Num(R, "Seconds")) };
                Log("influence " + I.InfluenceId + " on " + (Table.Num(R, "OnTarget") != 0 ? (Target == null ? "no target" : "monster " + Target.Id) : Ch.Name) + " for " + Table.Num(R, "Seconds") + " s");
                if (Table.Num(R, "OnTarget") != 0 && Target != null)
                {
                    Target.Buffs[I.InfluenceId] = B;
                    SendToField(Ch.FieldId, Pack(new SYN_INSERTINFLUENCE { Header = H(EPAKCETCMD.SYN_INSERT_MONSTERINFLUENCE), Id = Target.Id, InfluenceInfo = I }));
                }
                else if (Table.Num(R, "OnTarget") == 0)
                {
                    Ch.Buffs[I.InfluenceId] = B;
                    byte[] Body = Pack(new SYN_INSERTINFLUENCE { Header = H(EPAKCETCMD.SYN_INSERT_CHARACTERINFLUENCE), Id = Ch.Id, InfluenceInfo = I });
                    if (C.InMap) SendToMap(C, Body, true); else C.SendBody(Body);
                }
            }
        }

        static List<INFLUENCE_INFO> BuffInfos(Character Ch)
        {
            return new List<Buff>(Ch.Buffs.Values).ConvertAll(b => b.Now());
        }

        //==================================================================================
        // the world's clock (every second)
        //==================================================================================
        void TickWorld()
        {
            DateTime Now = DateTime.UtcNow;
            foreach (Connection C in m_Conns)
            {
                Character Ch = C.Character;
                if (Ch == null)
                    continue;
                if (Ch.TransformId != 0 && Ch.TransformUntil <= Now)
                    EndTransform(C);
                foreach (Buff B in new List<Buff>(Ch.Buffs.Values))
                {
                    if (B.Until > Now)
                        continue;
                    Ch.Buffs.Remove(B.Info.InfluenceId);
                    Log("influence " + B.Info.InfluenceId + " off " + Ch.Name);
                    byte[] Body = Pack(new SYN_DELETEINFLUENCE { Header = H(EPAKCETCMD.SYN_DELETE_CHARACTERINFLUENCE), Id = Ch.Id, InfluenceId = B.Info.InfluenceId });
                    if (C.InMap) SendToMap(C, Body, true); else C.SendBody(Body);
                }
            }
            foreach (FieldWorld F in Fields.Values)
            {
                foreach (Drop D in new List<Drop>(F.Drops.Values))
                    if (D.Until <= Now) F.Drops.Remove(D.Id);
                for (int i = 0; i < F.Monsters.Count; ++i)
                {
                    Monster M = F.Monsters[i];
                    if (M.Dead)
                    {
                        if (!M.Gone && (Now - M.DiedAt).TotalSeconds >= BODY_SECONDS)
                        {
                            M.Gone = true;
                            SendToField(F.FieldId, Pack(new SYN_DESTROYMONSTER { Header = H(EPAKCETCMD.SYN_DESTROY_MONSTER), Id = M.Id }));
                        }
                        if (M.Gone && M.GuildIdx != 0)
                            F.Monsters.RemoveAt(i--);
                        else if ((Now - M.DiedAt).TotalSeconds >= Math.Max(BODY_SECONDS, M.Spawn.RespawnSec))
                        {
                            F.Monsters[i] = M = NewMonster(M.Spawn);
                            Log("field " + F.FieldId + ": monster " + M.Spawn.MonsterId + "#" + M.Id + " respawned at " + M.PosX.ToString("0.0") + "," + M.PosY.ToString("0.0"));
                            SendToField(F.FieldId, MonsterIn(M));
                        }
                        continue;
                    }
                    foreach (Buff B in new List<Buff>(M.Buffs.Values))
                    {
                        if (B.Until > Now)
                            continue;
                        M.Buffs.Remove(B.Info.InfluenceId);
                        SendToField(F.FieldId, Pack(new SYN_DELETEINFLUENCE { Header = H(EPAKCETCMD.SYN_DELETE_MONSTERINFLUENCE), Id = M.Id, InfluenceId = B.Info.InfluenceId }));
                    }
                    if (MonsterFights(F, M, Now) || (Now - M.LastHit).TotalSeconds < CALM_SECONDS)
                        continue;
                    if (M.Hp < M.MaxHp)
                    {
                        M.Hp = M.MaxHp;
                        SendToField(F.FieldId, Pack(new SYN_UPDATEMONSTERHP { Header = H(EPAKCETCMD.SYN_UPDATE_MONSTER_HP), Id = M.Id, CurHp = M.Hp, MaxHp = M.MaxHp }));
                    }
                    if (M.NextMove > Now || M.Spawn.Radius <= 0f)
                        continue;
                    // a walk to another point near its spot
                    double A = m_Random.NextDouble() * Math.PI * 2, R = m_Random.NextDouble() * M.Spawn.Radius;
                    float X = M.Spawn.PosX + (float)(Math.Cos(A) * R), Y = M.Spawn.PosY + (float)(Math.Sin(A) * R);
                    SendToField(F.FieldId, Pack(new SYN_MOVEMONSTER { Header = H(EPAKCETCMD.SYN_MOVE_MONSTER), Id = M.Id, PosX = M.PosX, PosY = M.PosY, DestPosX = X, DestPosY = Y }));
                    float Len = (float)Math.Sqrt((X - M.PosX) * (X - M.PosX) + (Y - M.PosY) * (Y - M.PosY));
                    if (Len > 0.0001f) { M.DirX = (X - M.PosX) / Len; M.DirY = (Y - M.PosY) / Len; }
                    M.PosX = X; M.PosY = Y;
                    M.NextMove = Now.AddSeconds(4 + m_Random.Next(5));
                }
            }
        }
    }
}
