using System.Collections.Generic;

/// <summary>A member of the hero's guild as the guild list shows it.</summary>
public class CGuildMember
{
    public ulong Idx;
    public string Name = string.Empty;
    public byte Race;
    public ushort Position;         // SGuildPermit row
    public uint Contribution;       // the member's contribution points
    public byte Class;
    public ushort Lev;
    public bool bConnect;           // logged in now
}

/// <summary>
/// The hero's guild: its id, the hero's position in it, the member list and the "a join request
/// waits" flag that lights the guild badges. Filled by the guild packets.
/// </summary>
public class CGuildManager
{
    Dictionary<ulong, CGuildMember> m_MemberList = new Dictionary<ulong, CGuildMember>();

    /// <summary>The hero's guild as ANS_GUILDINFO sends it (name, mark, master, notice, recruit); null without a guild.</summary>
    public PacketDataDef.GUILD_INFO? GuildInfo { get; set; }
    /// <summary>The guild's rank (SYN_GUILDRANKING).</summary>
    public uint Ranking { get; set; }
    /// <summary>Guilds to join (ANS_GUILDLIST).</summary>
    public List<PacketDataDef.GUILDLIST_INFO> GuildList = new List<PacketDataDef.GUILDLIST_INFO>();
    /// <summary>Guilds the hero asked to join.</summary>
    public HashSet<ulong> JoinWaitGuild = new HashSet<ulong>();
    /// <summary>The guild's history (ANS_GUILDHISTORYLIST).</summary>
    public List<PacketDataDef.GUILDHISTORY_INFO> HistoryList = new List<PacketDataDef.GUILDHISTORY_INFO>();
    /// <summary>Characters waiting to join (ANS_GUILDWAITLIST, SYN_JOINWAITGUILD).</summary>
    public List<PacketDataDef.GUILDWAIT_INFO> WaitList = new List<PacketDataDef.GUILDWAIT_INFO>();
    /// <summary>Contribution type -> times done today (ANS_GUILDCONTRIBSTATE).</summary>
    public Dictionary<ushort, byte> ContribState = new Dictionary<ushort, byte>();
    /// <summary>Guild skill id -> level.</summary>
    public Dictionary<ushort, ushort> SkillList = new Dictionary<ushort, ushort>();
    /// <summary>The guild shop (ANS_GUILDSHOPITEMLIST).</summary>
    public List<PacketDataDef.GUILDSHOPITEM_INFO> ShopItemList = new List<PacketDataDef.GUILDSHOPITEM_INFO>();
    /// <summary>Guild boss monster id -> reward received (ANS_GUILDBOSSLIST, SYN_GUILDBOSSREWARD).</summary>
    public Dictionary<ushort, bool> BossRewardRecv = new Dictionary<ushort, bool>();

    public IEnumerable<CGuildMember> MemberList
    {
        get { return m_MemberList.Values; }
    }

    /// <summary>The hero's guild; 0 without a guild.</summary>
    public uint GuildId { get; set; }

    /// <summary>The guild's level (SGuildLev key) and its experience.</summary>
    public ushort Lev { get; set; }
    public ulong Exp { get; set; }

    /// <summary>The hero's position (SGuildPermit key).</summary>
    public ushort MyPosition { get; set; }

    /// <summary>A join request waits for the hero's decision; cleared when the guild is opened.</summary>
    public bool NewWait { get; set; }

    public bool IsGuild
    {
        get { return GuildId != 0; }
    }

    /// <summary>Joins (or changes) the hero's guild and position.</summary>
    public void SetGuild(uint Id, ushort Position)
    {
        if (GuildId != Id)
            m_MemberList.Clear();
        GuildId = Id;
        MyPosition = Position;
    }

    /// <summary>Leaves the guild: no id, no members, no waiting request, none of the guild's lists.</summary>
    public void Clear()
    {
        GuildId = 0;
        Lev = 0;
        Exp = 0;
        MyPosition = 0;
        NewWait = false;
        GuildInfo = null;
        Ranking = 0;
        m_MemberList.Clear();
        GuildList.Clear();
        JoinWaitGuild.Clear();
        HistoryList.Clear();
        WaitList.Clear();
        ContribState.Clear();
        SkillList.Clear();
        ShopItemList.Clear();
        BossRewardRecv.Clear();
    }

    public void SetGuildMember(ulong Idx, string Name, byte Race, ushort Position)
    {
        CGuildMember Member;
        if (m_MemberList.TryGetValue(Idx, out Member) == false)
        {
            Member = new CGuildMember { Idx = Idx };
            m_MemberList.Add(Idx, Member);
        }
        Member.Name = Name;
        Member.Race = Race;
        Member.Position = Position;
    }

    public void RemoveGuildMember(ulong Idx)
    {
        m_MemberList.Remove(Idx);
    }

    public CGuildMember GetGuildMember(ulong Idx)
    {
        CGuildMember Member;
        m_MemberList.TryGetValue(Idx, out Member);
        return Member;
    }

    /// <summary>A member changed name or race (character status update); others are ignored.</summary>
    public void ChangeGuildMember(ulong Idx, string Name, byte Race)
    {
        CGuildMember Member;
        if (m_MemberList.TryGetValue(Idx, out Member) == false)
            return;
        Member.Name = Name;
        Member.Race = Race;
    }
}
