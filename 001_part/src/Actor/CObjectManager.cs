using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/// <summary>
/// The world objects in view, by kind and server id: the hero, the other players (created from
/// their SYN_ENTER_CHARACTER record), monsters and NPCs. It builds each object's unit and model,
/// deletes them, and keeps the list of the hero's own character monsters (collection).
/// </summary>
public class CObjectManager
{
    readonly Dictionary<EOBJECT_TYPE, Dictionary<uint, CBaseObject>> m_Objects = new Dictionary<EOBJECT_TYPE, Dictionary<uint, CBaseObject>>();
    readonly Dictionary<uint, CHARACTER_MONSTERINFO> m_CharacterMonsters = new Dictionary<uint, CHARACTER_MONSTERINFO>();
    readonly List<CCharacter> m_PvpTeam = new List<CCharacter>();
    readonly List<CCharacter> m_GuildMembers = new List<CCharacter>();

    public List<CCharacter> GuildMembers { get { return m_GuildMembers; } }

    Dictionary<uint, CBaseObject> Table(EOBJECT_TYPE Type)
    {
        Dictionary<uint, CBaseObject> Table;
        if (!m_Objects.TryGetValue(Type, out Table))
        {
            Table = new Dictionary<uint, CBaseObject>();
            m_Objects.Add(Type, Table);
        }
        return Table;
    }

    public CBaseObject GetObject(EOBJECT_TYPE Type, uint Id)
    {
        CBaseObject Obj;
        Table(Type).TryGetValue(Id, out Obj);
        return Obj;
    }

    public CCharacter GetObjectByCharacterIdx(ulong Idx)
    {
        foreach (CBaseObject Obj in Table(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER).Values)
            if (Obj.ObjectIdentity.m_Idx == Idx)
                return Obj as CCharacter;
        return null;
    }

    public IEnumerable<CBaseObject> GetObjects(EOBJECT_TYPE Type)
    {
        return Table(Type).Values;
    }

    void Add(CBaseObject Obj)
    {
        Table(Obj.GetObjectType())[Obj.GetId()] = Obj;
    }

    // ------------------------------------------------------------------
    // Characters
    static void SetCharacterInfo(CBaseObject Obj, CHARACTER_INFO Info)
    {
        Obj.ObjectIdentity.m_Idx = Info.Idx;
        Obj.ObjectInfo.m_Race = Info.Race;
        Obj.ObjectInfo.m_Class = Info.Class;
        Obj.ObjectInfo.m_Gender = Info.Gender;
        Obj.ObjectInfo.m_Hair = Info.Hair;
        Obj.ObjectInfo.m_Country = Info.Country;
        Obj.ObjectInfo.m_Lev = Info.Lev;
        Obj.ObjectInfo.m_Exp = (ulong)Info.Exp;
        Obj.ObjectInfo.m_MaxExp = (ulong)Info.MaxExp;
        Obj.ObjectInfo.m_FieldId = Info.FieldId;
        Obj.ObjectInfo.m_MoveSpeed = Info.MoveSpeed;
        Obj.ObjectInfo.m_AttackSpeed = Info.AttackSpeed;
        Obj.ObjectInfo.m_Size = Info.Size;
        // the form it is in, else the one registered for the Transform button (the transform page shows it)
        Obj.ObjectInfo.m_TransformId = Info.TransformId != 0 ? Info.TransformId : Info.RegisterTransformId;
        Obj.ObjectInfo.m_TransformLev = Info.TransformLev;
        Obj.ObjectStatus.m_HP = Info.CurHp;
        Obj.ObjectStatus.m_MaxHP = Info.MaxHp;
        Obj.ObjectStatus.m_MP = Info.CurMp;
        Obj.ObjectStatus.m_MaxMP = Info.MaxMp;
        Obj.ObjectStatus.m_TP = Info.CurTp;
        Obj.ObjectStatus.m_MaxTP = Info.MaxTp;
        Obj.ObjectState.IsDie = Info.CurHp <= 0 && Info.MaxHp > 0;
        Obj.ObjectState.PVPState = (EOBJECT_PVPSTATE)Info.PvpState;
        Obj.ObjectState.SetCharacterOption((ECHARACTER_OPTION)Info.Options);
        Obj.ObjectState.SetRestric(Info.Restrict);
        Obj.ObjectState.SetCreateState(Info.State);
        Obj.ObjectState.IsTransform = Info.TransformId != 0;

        CCharacter Character = Obj as CCharacter;
        if (Character != null)
            Character.m_CharacterDef = IGlobal.DataMgr.GetCharacterDef(Info.Race, Info.Class);
    }

    static CreateModelData ModelData(CHARACTER_INFO Info)
    {
        CreateModelData Data = new CreateModelData();
        Data.m_Id = Info.Id;
        Data.m_Name = Info.szName;
        Data.m_ModelId = Info.Race;
        Data.m_Gender = (ECHARACTER_GENDER)Info.Gender;
        Data.m_ModelType = EMODEL_TYPE.MODEL_PLAYER;
        Data.m_Pos = new Vector3(Info.PosX, 0f, Info.PosY);
        Data.m_Dir = new Vector3(Info.DirX, 0f, Info.DirY);
        return Data;
    }

    static void SetGuild(CBaseObject Obj, CHARACTER_GUILDINFO[] Guild)
    {
        Obj.ObjectIdentity.m_GuildId = (Guild != null && Guild.Length > 0) ? Guild[0].GuildIdx : 0;
    }

    static void SetWing(CCharacter Character, WING_INFO[] Wings)
    {
        if (Wings == null)
            return;
        // The owned wing is kept even when it is not worn (its state says whether it shows).
        for (int i = 0; i < Wings.Length; i++)
        {
            Character.CreateWing();
            Character.Wing.SetWing(Wings[i]);
        }
    }

    /// <summary>
    /// The player's own hero from ANS_CHARACTERINFO: items, points, booty, skills, buffs, quick
    /// slots, wing and guild are applied before the model is built.
    /// </summary>
    public bool Net_CreateHero(CHARACTER_INFO Info, ITEM_INFO[] Items, ITEM_COOLTIME_INFO[] CoolTimes, POINT_INFO[] Points, POINT_CHARGE_INFO[] Charges,
        BOOTY_INFO[] Booties, SKILL_INFO[] Skills, INFLUENCE_INFO[] Influences, QUICKSLOT_INFO[] QuickSlots, WING_INFO[] Wings, CHARACTER_GUILDINFO[] Guild)
    {
        if (Global.HERO != null)
            DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());

        CHero Hero = new CHero();
        CreateModelData Data = ModelData(Info);
        Hero.Init(ref Data);
        SetCharacterInfo(Hero, Info);
        SetGuild(Hero, Guild);

        if (Items != null)
            for (int i = 0; i < Items.Length; i++)
                Global.ItemMgr.CreatItem(Items[i]);
        // Item groups still cooling at login keep cooling for the time they have left (s).
        if (CoolTimes != null)
            for (int i = 0; i < CoolTimes.Length; i++)
                Global.ItemMgr.SetItemCoolTimeGroup(0, CoolTimes[i].CoolTimeId, CoolTimes[i].LeftTime);
        if (Points != null)
            for (int i = 0; i < Points.Length; i++)
                Hero.Money.SetCurrency((EPOINT_TYPE)Points[i].Type, Points[i].Balance);
        if (Booties != null)
            for (int i = 0; i < Booties.Length; i++)
                Global.BootyMgr.AddBooty(Booties[i]);
        Global.SkillMgr.SetHeroSkill(Skills);
        if (QuickSlots != null)
            Global.SlotMgr.UpdateQuickSlot(QuickSlots);
        SetWing(Hero, Wings);
        if (Influences != null)
            for (int i = 0; i < Influences.Length; i++)
                Global.InfluenceMgr.AddInfluence(Hero, Influences[i]);

        Add(Hero);
        CBaseModelControl.Create(Hero, Data, ELayerName.Hero.ToString());
        // The hero's unit lives across scene loads (the field loads after it is made).
        UnityEngine.Object.DontDestroyOnLoad(Hero.Unit.gameObject);
        Hero.SetPathFinder();
        return true;
    }

    /// <summary>Another player entering view (SYN_ENTER_CHARACTER): name, speed, equipment, buffs, wing.</summary>
    public CCharacter Net_CreateCharacter(CHARACTER_INFO Info, CHARACTER_GUILDINFO[] Guild, EQUIPITEM_INFO[] Equips, INFLUENCE_INFO[] Influences, WING_INFO[] Wings)
    {
        DeleteObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Info.Id);

        CCharacter Character = new CCharacter();
        CreateModelData Data = ModelData(Info);
        Character.Init(ref Data);
        SetCharacterInfo(Character, Info);
        SetGuild(Character, Guild);

        if (Equips != null)
            for (int i = 0; i < Equips.Length; i++)
                Wear(Character, Equips[i].ItemId, Equips[i].Pos, Equips[i].Enhanced, (ECHARACTER_GENDER)Info.Gender);
        SetWing(Character, Wings);
        if (Influences != null)
            for (int i = 0; i < Influences.Length; i++)
                Global.InfluenceMgr.AddInfluence(Character, Influences[i]);

        Add(Character);
        CBaseModelControl.Create(Character, Data, ELayerName.Character.ToString());
        return Character;
    }

    /// <summary>A character of Gender wears item ItemId (enhanced Enhanced) in slot Pos; an item with no definition is skipped.</summary>
    public static void Wear(CCharacter Character, ushort ItemId, ushort Pos, byte Enhanced, ECHARACTER_GENDER Gender)
    {
        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(ItemId);
        if (!Def.HasValue)
            return;
        bool Active = IGlobal.DataMgr.GetModelBasePartsActive((uint)Def.Value.ModelId, Gender);
        Character.ItemEquip((EITEM_EQUIP)Pos, Active, true, true, Enhanced, Def, false);
    }

    // ------------------------------------------------------------------
    // Monsters and NPCs
    /// <summary>
    /// A monster entering view: its definition MonsterId, where it stands, its HP, speeds and
    /// size, restrictions, its owner (a summon of a character, Parent.Idx 0: none) and the life
    /// left of a summon (seconds).
    /// </summary>
    public CMonster Net_CreateMonster(uint Id, ushort MonsterId, Vector3 Pos, Vector3 Dir, int Hp, int MaxHp, float MoveSpeed, float AttackSpeed, float Size, uint Restrict, PARENT_INFO Parent, float LifeTimeSec)
    {
        SMonsterDEF? Def = IGlobal.DataMgr.GetMonsterDef(MonsterId);
        if (!Def.HasValue)
        {
            Debug.LogWarning("MonsterDef not found Id:" + MonsterId);
            return null;
        }
        DeleteObject(EOBJECT_TYPE.OBJECT_MONSTER, Id);

        CMonster Monster = new CMonster();
        CreateModelData Data = new CreateModelData();
        Data.m_Id = Id;
        Data.m_Name = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
        Data.m_ModelId = Def.Value.ModelId;
        Data.m_Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL;
        Data.m_ModelType = EMODEL_TYPE.MODEL_MONSTER;
        Data.m_Pos = Pos;
        Data.m_Dir = Dir;
        Monster.Init(ref Data);
        Monster.m_MonsterDef = Def;
        Monster.ObjectInfo.m_Lev = Def.Value.Lev;
        Monster.ObjectInfo.m_Size = Size > 0f ? Size : Def.Value.Size;
        Monster.ObjectInfo.m_MoveSpeed = MoveSpeed > 0f ? MoveSpeed : Def.Value.MoveSpeed;
        Monster.ObjectInfo.m_AttackSpeed = AttackSpeed > 0f ? AttackSpeed : Def.Value.AttackSpeed;
        Monster.ObjectInfo.m_LifeTime_sec = LifeTimeSec;
        Monster.ObjectStatus.m_HP = Hp;
        Monster.ObjectStatus.m_MaxHP = MaxHp;
        Monster.ObjectState.IsDie = Hp <= 0 && MaxHp > 0;
        Monster.ObjectState.SetRestric(Restrict);
        Monster.SetParent(Parent);

        Add(Monster);
        CBaseModelControl.Create(Monster, Data, ELayerName.Monster.ToString());
        return Monster;
    }

    /// <summary>An NPC entering view: its definition NpcId and where it stands.</summary>
    public CNpc Net_CreateNpc(uint Id, ushort NpcId, Vector3 Pos, Vector3 Dir)
    {
        SNpcDEF? Def = IGlobal.DataMgr.GetNpcDef(NpcId);
        if (!Def.HasValue)
        {
            Debug.LogWarning("NpcDef not found Id:" + NpcId);
            return null;
        }
        DeleteObject(EOBJECT_TYPE.OBJECT_NPC, Id);

        CNpc Npc = new CNpc();
        CreateModelData Data = new CreateModelData();
        Data.m_Id = Id;
        Data.m_Name = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
        Data.m_ModelId = Def.Value.ModelId;
        Data.m_Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL;
        Data.m_ModelType = EMODEL_TYPE.MODEL_NPC;
        Data.m_Pos = Pos;
        Data.m_Dir = Dir;
        Npc.Init(ref Data);
        Npc.m_NpcDef = Def;
        Npc.ObjectInfo.m_Race = Def.Value.Id;
        Npc.ObjectInfo.m_Size = Def.Value.Size;

        Add(Npc);
        CBaseModelControl.Create(Npc, Data, ELayerName.Npc.ToString());
        return Npc;
    }

    // The hero's friendship with each NPC (by NPC definition id), from the friendship answers.
    readonly Dictionary<ushort, NPCFRIENDSHIP_INFO> m_NpcFriendship = new Dictionary<ushort, NPCFRIENDSHIP_INFO>();

    public void SetNpcFriendship(NPCFRIENDSHIP_INFO Info) { m_NpcFriendship[Info.NpcId] = Info; }

    public NPCFRIENDSHIP_INFO? GetNpcFriendship(ushort NpcId)
    {
        NPCFRIENDSHIP_INFO Info;
        if (m_NpcFriendship.TryGetValue(NpcId, out Info))
            return Info;
        return null;
    }

    /// <summary>Every NPC in view shows its quest marker again (quest states changed).</summary>
    public void UpdateNpcQuestMark()
    {
        foreach (CBaseObject Obj in Table(EOBJECT_TYPE.OBJECT_NPC).Values)
        {
            CNpc Npc = Obj as CNpc;
            if (Npc != null && Npc.Unit != null)
                Npc.SetQuestObject();
        }
    }

    /// <summary>Name plates of every character again (a name option changed).</summary>
    public void ResetCharacterName()
    {
        foreach (CBaseObject Obj in Table(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER).Values)
            Obj.SetName(Obj.ObjectIdentity.m_Name);
        if (Global.HERO != null)
            Global.HERO.SetName(Global.HERO.ObjectIdentity.m_Name);
    }

    /// <summary>A character of the hero's PvP team (in a PvP dungeon) is remembered as a team member.</summary>
    public void AddPvpTeamMember(CCharacter Character)
    {
        if (Global.InDungeonMgr.Pvp.IsPvp && Global.InDungeonMgr.Pvp.IsTeamMember(Character) && !m_PvpTeam.Contains(Character))
            m_PvpTeam.Add(Character);
    }

    /// <summary>A character of the hero's guild is remembered as a guild member.</summary>
    public void AddGuildMember(CCharacter Character)
    {
        if (Global.HERO == null || Character == Global.HERO)
            return;
        ulong Guild = Global.HERO.ObjectIdentity.m_GuildId;
        if (Guild != 0 && Character.ObjectIdentity.m_GuildId == Guild && !m_GuildMembers.Contains(Character))
            m_GuildMembers.Add(Character);
    }

    // ------------------------------------------------------------------
    // Removal
    public void DeleteObject(EOBJECT_TYPE Type, uint Id)
    {
        CBaseObject Obj = GetObject(Type, Id);
        if (Obj == null)
            return;
        Table(Type).Remove(Id);
        CCharacter Character = Obj as CCharacter;
        if (Character != null)
        {
            m_PvpTeam.Remove(Character);
            m_GuildMembers.Remove(Character);
        }
        if (Global.MiniMap != null)
            Global.MiniMap.RemoveUnit(Type, Id);
        if (Obj.Unit != null)
            Obj.Unit.Release();
        else
            Obj.ModelDestroy();
    }

    /// <summary>Destroys every model; with IncludeHero false the hero keeps its model.</summary>
    public void DeleteModelAll(bool IncludeHero)
    {
        foreach (Dictionary<uint, CBaseObject> Table in m_Objects.Values)
        {
            foreach (CBaseObject Obj in new List<CBaseObject>(Table.Values))
            {
                if (!IncludeHero && Obj == Global.HERO)
                    continue;
                if (Obj.Unit != null)
                    Obj.Unit.Release();
            }
        }
    }

    /// <summary>Forgets every object but the hero.</summary>
    public void RemoveAllObjects()
    {
        foreach (Dictionary<uint, CBaseObject> Table in m_Objects.Values)
        {
            foreach (CBaseObject Obj in new List<CBaseObject>(Table.Values))
            {
                if (Obj == Global.HERO)
                    continue;
                Table.Remove(Obj.GetId());
                if (Obj.Unit != null)
                    Obj.Unit.Release();
            }
        }
        m_PvpTeam.Clear();
        m_GuildMembers.Clear();
    }

    // ------------------------------------------------------------------
    // The hero's character monsters
    public void AddCharacterMonster(CHARACTER_MONSTERINFO Info)
    {
        m_CharacterMonsters[Info.Id] = Info;
    }

    public void RemoveCharacterMonster(uint Id)
    {
        m_CharacterMonsters.Remove(Id);
    }

    public void RemoveCharacterMonsterAll()
    {
        m_CharacterMonsters.Clear();
    }

    /// <summary>True when the hero already owns a character monster of that monster id.</summary>
    public bool IsCharacterMonster(ushort MonsterId)
    {
        foreach (CHARACTER_MONSTERINFO Info in m_CharacterMonsters.Values)
            if (Info.MonsterId == MonsterId)
                return true;
        return false;
    }
}
