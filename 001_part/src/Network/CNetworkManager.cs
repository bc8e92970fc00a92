using System;
using UnityEngine;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// The game's connection to its servers (Global.NetworkMgr). Received packets and the
/// ECA_ONCONNECT / ECA_ONCLOSE pseudo-commands go to Global.RecvParser's queue; the Req*/Ans*
/// methods fill a PacketDef struct and send it.
/// Net locks: a request of a locked group (ENET_LOCK) is refused until the handler of its answer
/// calls NetUnLock; a lock nobody frees within NET_LOCK_TIME_OUT ms is dropped so the group is
/// not blocked for good. While the application is paused (SynApplicationState(1)) only system
/// packets (keep-alive, clock) are sent.
/// </summary>
public class CNetworkManager : CTcp
{
    public const uint NET_LOCK_TIME_OUT = 30000;

    // Time each lock has been held (ms); null when free.
    uint?[] m_NetLock = new uint?[(int)ENET_LOCK.MAX];
    bool m_bPause = false;

    /// <summary>The kind of server of the current connection (SYN_CONNECT).</summary>
    public ESERVER_TYPE ServerType { get; set; }
    /// <summary>Set when the server ended the session because the account logged in elsewhere.</summary>
    public bool OverlapLogin { get; set; }
    /// <summary>Failed connect attempts in a row; the ECA_ONCONNECT handler retries below 3.</summary>
    public int TimeOutCount { get; set; }
    /// <summary>The round trip (ms) the server measured in its last clock exchange (ANS_SYNCTIME).</summary>
    public uint SystemTime { get; set; }

    //==================================================================================
    // connection
    //==================================================================================
    protected override void OnPacket(CBuffer Packet)
    {
        Global.RecvParser.AddPacket(Packet);
    }

    /// <summary>A new connection: a new server, so its type and the duplicate-login mark are reset.</summary>
    public override bool Connect(ushort Port, string Ip)
    {
        ServerType = ESERVER_TYPE.NONE;
        OverlapLogin = false;
        m_bPause = false;
        return base.Connect(Port, Ip);
    }

    /// <summary>Connects again to the last address (a retry after a failed attempt).</summary>
    public bool Reconnect()
    {
        return Connect(m_Port, m_Ip);
    }

    /// <summary>Leaves the current server and connects to another (a server or channel move).</summary>
    public bool Reconnect(ushort Port, string Ip)
    {
        return Connect(Port, Ip);
    }

    /// <summary>Leaves the server on purpose: no ECA_ONCLOSE, and every lock is freed.</summary>
    public override void Disconnect()
    {
        base.Disconnect();
        ClearNetLock(true);
    }

    /// <summary>
    /// Once per frame with the ms since the last frame: connect and receive time-outs, and locks
    /// held too long.
    /// </summary>
    public void Update(uint Elapsed)
    {
        UpdateTimeOut(Elapsed);
        for (int i = 0; i < m_NetLock.Length; ++i)
        {
            if (m_NetLock[i] == null)
                continue;
            m_NetLock[i] = m_NetLock[i].Value + Elapsed;
            if (m_NetLock[i].Value >= NET_LOCK_TIME_OUT)
            {
                Debug.LogWarning("CNetworkManager: no answer freed the lock " + (ENET_LOCK)i);
                m_NetLock[i] = null;
            }
        }
    }

    /// <summary>
    /// Tells the server the application went to the background (1) or came back (0). While in
    /// the background only system packets are sent; coming back forgets the time spent away, which
    /// no frame counted.
    /// </summary>
    public void SynApplicationState(byte State)
    {
        SYN_APPLICATIONSTATE Packet = new SYN_APPLICATIONSTATE();
        Packet.Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_APPLICATIONSTATE);
        Packet.State = State;
        m_bPause = (State != 0);
        if (!m_bPause)
            ResetIdleTime();
        SendSystem(Packet);
    }

    /// <summary>
    /// Sends a packet body. bSystem marks keep-alive and clock packets, which go out even while
    /// the application is paused; others are refused then. False when nothing was sent.
    /// </summary>
    public bool Send(byte[] Data, int DataSize, bool bSystem)
    {
        if (!IsConnected)
            return false;
        if (m_bPause && !bSystem)
            return false;
        return Send(Data, DataSize);
    }

    bool SendSystem(object Packet)
    {
        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length, true);
    }

    /// <summary>Sends a request; false when it could not be sent.</summary>
    bool Request(object Packet)
    {
        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length, false);
    }

    /// <summary>
    /// Sends a request of the group Lock: refused while the group waits for an answer, and the
    /// group stays locked until the answer's handler frees it.
    /// </summary>
    bool Request(ENET_LOCK Lock, object Packet)
    {
        if (!NetLock(Lock))
            return false;
        if (!Request(Packet))
        {
            NetUnLock(Lock);
            return false;
        }
        return true;
    }

    static USERPACKET_HEADER Header(EPAKCETCMD Cmd)
    {
        return new USERPACKET_HEADER(Cmd);
    }

    //==================================================================================
    // net locks
    //==================================================================================
    /// <summary>Locks the group; false when it is already locked.</summary>
    public bool NetLock(ENET_LOCK Lock)
    {
        if (m_NetLock[(int)Lock] != null)
            return false;
        m_NetLock[(int)Lock] = 0;
        return true;
    }

    public void NetUnLock(ENET_LOCK Lock)
    {
        m_NetLock[(int)Lock] = null;
    }

    /// <summary>True while any group waits for an answer.</summary>
    public bool IsNetLock()
    {
        for (int i = 0; i < m_NetLock.Length; ++i)
        {
            if (m_NetLock[i] != null)
                return true;
        }
        return false;
    }

    public bool IsNetLock(ENET_LOCK Lock)
    {
        return m_NetLock[(int)Lock] != null;
    }

    /// <summary>
    /// Frees every lock. The LOGIN lock, which spans the whole connect and login sequence, is freed
    /// too only when bLogin is set.
    /// </summary>
    public void ClearNetLock(bool bLogin)
    {
        for (int i = 0; i < m_NetLock.Length; ++i)
        {
            if (i == (int)ENET_LOCK.LOGIN && !bLogin)
                continue;
            m_NetLock[i] = null;
        }
    }

    //==================================================================================
    // server, login and account
    //==================================================================================
    /// <summary>Entry server: the server groups and the account's characters (ANS_SERVERINFO).</summary>
    public bool ReqServerInfo(EACCOUNT_TYPE AccountType, string AccountID)
    {
        REQ_SERVERINFO Packet = new REQ_SERVERINFO();
        Packet.Header = Header(EPAKCETCMD.REQ_SERVERINFO);
        Packet.AccountType = (byte)AccountType;
        Packet.szUId = AccountID ?? string.Empty;
        Packet.szToken = string.Empty;
        Packet.StoreType = (byte)Global.GameMgr.m_StoreType;
        Packet.Local = (byte)GlobalLocal.Loacle;
        return Request(Packet);
    }

    /// <summary>The channels of the current server group (ANS_SERVERINFOLIST frees LOGIN).</summary>
    public bool ReqServerInfoList()
    {
        REQ_SERVERINFOLIST Packet = new REQ_SERVERINFOLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_SERVERINFOLIST);
        return Request(ENET_LOCK.LOGIN, Packet);
    }

    public bool ReqEnterServer(ushort ServerIdx)
    {
        REQ_ENTERSERVER Packet = new REQ_ENTERSERVER();
        Packet.Header = Header(EPAKCETCMD.REQ_ENTERSERVER);
        Packet.ServerIdx = ServerIdx;
        Packet.szToken = Global.GameMgr.m_Token ?? string.Empty;
        return Request(Packet);
    }

    /// <summary>Session server login with the entry server's token (ANS_LOGIN frees LOGIN).</summary>
    public bool ReqLogin(string AccountID, string Token)
    {
        REQ_LOGIN Packet = new REQ_LOGIN();
        Packet.Header = Header(EPAKCETCMD.REQ_LOGIN);
        Packet.UserIdx = Global.GameMgr.m_UserIdx;
        Packet.szUId = AccountID ?? string.Empty;
        Packet.szToken = Token ?? string.Empty;
        Packet.AccountType = (byte)Global.GameMgr.m_Option.AccountType;
        Packet.OsType = (byte)(Application.platform == RuntimePlatform.IPhonePlayer ? 1 : 0);
        return Request(ENET_LOCK.LOGIN, Packet);
    }

    /// <summary>bExit: log the account out; otherwise only leave this server.</summary>
    public bool ReqLogout(bool bExit)
    {
        REQ_LOGOUT Packet = new REQ_LOGOUT();
        Packet.Header = Header(EPAKCETCMD.REQ_LOGOUT);
        Packet.bExit = (byte)(bExit ? 1 : 0);
        return Request(Packet);
    }

    public bool ReqChangeUserSite(EACCOUNT_TYPE AccountType, string AccountID)
    {
        REQ_CHANGEUSERSITE Packet = new REQ_CHANGEUSERSITE();
        Packet.Header = Header(EPAKCETCMD.REQ_CHANGEUSERSITE);
        Packet.SId = (byte)AccountType;
        Packet.szUId = AccountID ?? string.Empty;
        return Request(Packet);
    }

    public bool ReqDeleteUser(string AccountID)
    {
        REQ_DELETEUSER Packet = new REQ_DELETEUSER();
        Packet.Header = Header(EPAKCETCMD.REQ_DELETEUSER);
        Packet.szUId = AccountID ?? string.Empty;
        return Request(Packet);
    }

    public bool ReqUpdateUserPush(USER_PUSHINFO PushInfo, int bUse)
    {
        REQ_UPDATEUSERPUSH Packet = new REQ_UPDATEUSERPUSH();
        Packet.Header = Header(EPAKCETCMD.REQ_UPDATEUSERPUSH);
        Packet.PushInfo = PushInfo;
        Packet.bUse = (byte)(bUse != 0 ? 1 : 0);
        return Request(Packet);
    }

    public bool ReqUpdateSocialLink(EACCOUNT_TYPE SiteType, string UserID)
    {
        REQ_UPDATESOCIALLINK Packet = new REQ_UPDATESOCIALLINK();
        Packet.Header = Header(EPAKCETCMD.REQ_UPDATESOCIALLINK);
        Packet.SId = (byte)SiteType;
        Packet.szUId = UserID ?? string.Empty;
        return Request(Packet);
    }

    public bool ReqSocialFriendList(ushort Page, ushort PageSize)
    {
        REQ_SOCIALFRIENDLIST Packet = new REQ_SOCIALFRIENDLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_SOCIALFRIENDLIST);
        Packet.Page = Page;
        Packet.PageSize = PageSize;
        return Request(Packet);
    }

    public bool ReqInsertSocialFriend(EACCOUNT_TYPE SiteType, string UserID)
    {
        REQ_INSERTSOCIALFRIEND Packet = new REQ_INSERTSOCIALFRIEND();
        Packet.Header = Header(EPAKCETCMD.REQ_INSERTSOCIALFRIEND);
        Packet.SId = (byte)SiteType;
        Packet.szUId = UserID ?? string.Empty;
        return Request(Packet);
    }

    public bool ReqRecvSocialFriendReward(EACCOUNT_TYPE SiteType, string UserID)
    {
        REQ_RECVSOCIALFRIENDREWARD Packet = new REQ_RECVSOCIALFRIENDREWARD();
        Packet.Header = Header(EPAKCETCMD.REQ_RECVSOCIALFRIENDREWARD);
        Packet.SId = (byte)SiteType;
        Packet.szUId = UserID ?? string.Empty;
        return Request(Packet);
    }

    //==================================================================================
    // characters
    //==================================================================================
    public bool ReqCreateCharacter(string Name, ushort Race, ushort Class, byte Gender, byte Hair)
    {
        REQ_CREATECHARACTER Packet = new REQ_CREATECHARACTER();
        Packet.Header = Header(EPAKCETCMD.REQ_CREATECHARACTER);
        Packet.szName = Name ?? string.Empty;
        Packet.Race = Race;
        Packet.Class = Class;
        Packet.Gender = Gender;
        Packet.Hair = Hair;
        return Request(Packet);
    }

    public bool ReqDeleteCharacter(ulong Idx)
    {
        REQ_DELETECHARACTER Packet = new REQ_DELETECHARACTER();
        Packet.Header = Header(EPAKCETCMD.REQ_DELETECHARACTER);
        Packet.Idx = Idx;
        return Request(Packet);
    }

    /// <summary>bModel 1: the select screen also builds the characters' models.</summary>
    public bool ReqCharacterList(byte bModel)
    {
        REQ_CHARACTERLIST Packet = new REQ_CHARACTERLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_CHARACTERLIST);
        Packet.bModel = bModel;
        return Request(Packet);
    }

    public bool ReqCharacterInfo(ulong Idx)
    {
        REQ_CHARACTERINFO Packet = new REQ_CHARACTERINFO();
        Packet.Header = Header(EPAKCETCMD.REQ_CHARACTERINFO);
        Packet.Idx = Idx;
        return Request(Packet);
    }

    /// <summary>Enters the loaded map; inside a dungeon with its server token and field.</summary>
    public bool ReqEnterMap(ulong Token, ushort FieldId)
    {
        REQ_ENTERMAP Packet = new REQ_ENTERMAP();
        Packet.Header = Header(EPAKCETCMD.REQ_ENTERMAP);
        Packet.Token = Token;
        Packet.FieldId = FieldId;
        return Request(Packet);
    }

    /// <summary>A move from (PosX, PosY) in the cell CellIdx to (DestPosX, DestPosY) in DestCellIdx.</summary>
    public bool ReqMoveCharacter(float PosX, float PosY, float DestPosX, float DestPosY, int CellIdx, int DestCellIdx, float MoveSpeed)
    {
        REQ_MOVECHARACTER Packet = new REQ_MOVECHARACTER();
        Packet.Header = Header(EPAKCETCMD.REQ_MOVE_CHARACTER);
        Packet.PosX = PosX;
        Packet.PosY = PosY;
        Packet.DestPosX = DestPosX;
        Packet.DestPosY = DestPosY;
        Packet.CellIdx = CellIdx;
        Packet.DestCellIdx = DestCellIdx;
        Packet.MoveSpeed = MoveSpeed;
        return Request(Packet);
    }

    /// <summary>Travels to the world-map field FieldId (ANS_MOVE_MAP), paying the point-use row UseType (0: walking there, free).</summary>
    public bool ReqMoveWorldMap(ushort FieldId, EPOINTUSE_TYPE UseType = EPOINTUSE_TYPE.EPOINTUSE_TYPE_CHANNEL)
    {
        REQ_MOVEMAP Packet = new REQ_MOVEMAP();
        Packet.Header = Header(EPAKCETCMD.REQ_MOVE_MAP);
        Packet.FieldId = FieldId;
        Packet.UseType = (byte)UseType;
        return Request(Packet);
    }

    /// <summary>
    /// Uses the item in Pos to change the name, race and hair, gender or country (ITEM lock,
    /// freed by ANS_UPDATE_CHARACTER_STATUS).
    /// </summary>
    public bool ReqUpdateCharacterStatus(ulong Pos, string Name, byte Race, byte Hair, byte Gender, ushort Country)
    {
        REQ_UPDATECHARACTERSTATUS Packet = new REQ_UPDATECHARACTERSTATUS();
        Packet.Header = Header(EPAKCETCMD.REQ_UPDATE_CHARACTER_STATUS);
        Packet.Pos = Pos;
        Packet.szName = Name ?? string.Empty;
        Packet.Race = Race;
        Packet.Hair = Hair;
        Packet.Gender = Gender;
        Packet.Country = (byte)Country;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    /// <summary>Claims the saved rest exp (ANS_GET_CHARACTER_RESTEXP).</summary>
    public bool ReqCharacterRestExp()
    {
        REQ_CHARACTERRESTEXP Packet = new REQ_CHARACTERRESTEXP();
        Packet.Header = Header(EPAKCETCMD.REQ_GET_CHARACTER_RESTEXP);
        return Request(Packet);
    }

    /// <summary>Exchanges Amount of the currency Type (EXCHANGE lock, freed by ANS_EXCHANGEPOINT).</summary>
    public bool ReqExchangePoint(ushort Type, long Amount)
    {
        REQ_EXCHANGEPOINT Packet = new REQ_EXCHANGEPOINT();
        Packet.Header = Header(EPAKCETCMD.REQ_EXCHANGEPOINT);
        Packet.Type = Type;
        Packet.Amount = Amount;
        return Request(ENET_LOCK.EXCHANGE, Packet);
    }

    /// <summary>Transforms into the registered form or back (TRANSFORM lock, freed by ANS_TRANSFORM).</summary>
    public bool ReqTransform()
    {
        REQ_TRANSFORM Packet = new REQ_TRANSFORM();
        Packet.Header = Header(EPAKCETCMD.REQ_TRANSFORM);
        return Request(ENET_LOCK.TRANSFORM, Packet);
    }

    /// <summary>Revives the dead hero: Type 0 at the village, 1 in place (paid).</summary>
    public bool ReqRevive(byte Type)
    {
        REQ_REVIVE Packet = new REQ_REVIVE();
        Packet.Header = Header(EPAKCETCMD.REQ_REVIVE);
        Packet.Type = Type;
        return Request(Packet);
    }

    /// <summary>Registers the transform booty for the transform button (TRANSFORM lock, freed by ANS_REGISTERTRANSFORM).</summary>
    public bool ReqRegisterTransform(ushort TransformId)
    {
        REQ_REGISTERTRANSFORM Packet = new REQ_REGISTERTRANSFORM();
        Packet.Header = Header(EPAKCETCMD.REQ_REGISTERTRANSFORM);
        Packet.TransformId = TransformId;
        return Request(ENET_LOCK.TRANSFORM, Packet);
    }

    /// <summary>Changes the hero's state, e.g. riding (STATE lock, freed by ANS_CHANGE_STATE).</summary>
    public bool ReqChangeState(EOBJECT_STATE State)
    {
        REQ_CHANGESTATE Packet = new REQ_CHANGESTATE();
        Packet.Header = Header(EPAKCETCMD.REQ_CHANGE_STATE);
        Packet.State = (uint)State;
        return Request(ENET_LOCK.STATE, Packet);
    }

    /// <summary>Changes the hero's PvP mode (PKMODE lock, freed by ANS_CHANGE_PVPSTATE).</summary>
    public bool ReqChangePvpState(EOBJECT_PVPSTATE State)
    {
        REQ_CHANGEPVPSTATE Packet = new REQ_CHANGEPVPSTATE();
        Packet.Header = Header(EPAKCETCMD.REQ_CHANGE_PVPSTATE);
        Packet.PvpState = (byte)State;
        return Request(ENET_LOCK.PKMODE, Packet);
    }

    /// <summary>Puts Id (item or skill def id, 0 clears) in the quick slot Slot (EQUICK_SLOT).</summary>
    public bool ReqRegisterQuickSlot(int Slot, ushort Id)
    {
        REQ_REGISTERQUICKSLOT Packet = new REQ_REGISTERQUICKSLOT();
        Packet.Header = Header(EPAKCETCMD.REQ_REGISTER_QUICKSLOT);
        Packet.QuickSlotInfo.Pos = (byte)Slot;
        Packet.QuickSlotInfo.Id = Id;
        return Request(Packet);
    }

    /// <summary>Looks at another character (VIEW lock, freed by ANS_VIEWCHARACTERINFO).</summary>
    public bool ReqViewCharacterInfo(ulong CharacterIdx)
    {
        REQ_VIEWCHARACTERINFO Packet = new REQ_VIEWCHARACTERINFO();
        Packet.Header = Header(EPAKCETCMD.REQ_VIEWCHARACTERINFO);
        Packet.CharacterIdx = CharacterIdx;
        return Request(ENET_LOCK.VIEW, Packet);
    }

    public bool ReqInsertFriend(string Name)
    {
        REQ_INSERTFRIEND Packet = new REQ_INSERTFRIEND();
        Packet.Header = Header(EPAKCETCMD.REQ_INSERTFRIEND);
        Packet.FriendInfo.szName = Name ?? string.Empty;
        return Request(Packet);
    }

    /// <summary>Answers the friend request of FriendInfo: bAccept 1 accepts, 0 refuses.</summary>
    public bool AnsInsertFriend(FRIEND_INFO FriendInfo, byte bAccept)
    {
        ANS_INSERTFRIEND Packet = new ANS_INSERTFRIEND();
        Packet.Header = Header(EPAKCETCMD.ANS_INSERTFRIEND);
        Packet.FriendInfo = FriendInfo;
        Packet.bAccept = bAccept;
        return Request(Packet);
    }

    public bool ReqDeleteFriend(string Name)
    {
        REQ_DELETEFRIEND Packet = new REQ_DELETEFRIEND();
        Packet.Header = Header(EPAKCETCMD.REQ_DELETEFRIEND);
        Packet.szName = Name ?? string.Empty;
        return Request(Packet);
    }

    /// <summary>A chat line of Type (ECHAT_TYPE); Name is the receiver of a whisper (ANS_CHATTINGMSG brings it back, or the error).</summary>
    public bool ReqChattingMsg(byte Type, string Name, string Msg)
    {
        REQ_CHATTINGMSG Packet = new REQ_CHATTINGMSG();
        Packet.Header = Header(EPAKCETCMD.REQ_CHATTINGMSG);
        Packet.Type = Type;
        Packet.szName = Name ?? string.Empty;
        Packet.szMsg = Msg ?? string.Empty;
        return Request(Packet);
    }

    /// <summary>Fishing or mining with the tool ItemId and the bait in BaitPos (SKILL lock, freed by the answer).</summary>
    public bool ReqStartCharacterLivingContents(ushort ItemId, ushort BaitPos, float PosX, float PosY)
    {
        REQ_STARTCHARACTERLIVINGCONTENTS Packet = new REQ_STARTCHARACTERLIVINGCONTENTS();
        Packet.Header = Header(EPAKCETCMD.REQ_START_CHARACTERLIVINGCONTENTS);
        Packet.ItemId = ItemId;
        Packet.BaitPos = BaitPos;
        Packet.PosX = PosX;
        Packet.PosY = PosY;
        return Request(ENET_LOCK.SKILL, Packet);
    }

    public bool ReqEndCharacterLivingContents()
    {
        REQ_ENDCHARACTERLIVINGCONTENTS Packet = new REQ_ENDCHARACTERLIVINGCONTENTS();
        Packet.Header = Header(EPAKCETCMD.REQ_END_CHARACTERLIVINGCONTENTS);
        return Request(Packet);
    }

    //==================================================================================
    // skills
    //==================================================================================
    /// <summary>
    /// Uses SkillId on the object TargetId of TargetType, or at (PosX, PosY) without a target. The
    /// cast runs on the client at once; the server's ANS_USE_SKILL only reports a refusal.
    /// </summary>
    public bool ReqUseSkill(ushort SkillId, EOBJECT_TYPE TargetType, uint TargetId, float PosX, float PosY)
    {
        REQ_USESKILL Packet = new REQ_USESKILL();
        Packet.Header = Header(EPAKCETCMD.REQ_USE_SKILL);
        Packet.SkillId = SkillId;
        Packet.TargetType = (byte)TargetType;
        Packet.TargetId = TargetId;
        Packet.PosX = PosX;
        Packet.PosY = PosY;
        return Request(Packet);
    }

    /// <summary>Learns SkillId of the hero's class or raises it a level (ANS_LEARN_SKILL).</summary>
    public bool ReqLearnSkill(ushort SkillId)
    {
        REQ_LEARNSKILL Packet = new REQ_LEARNSKILL();
        Packet.Header = Header(EPAKCETCMD.REQ_LEARN_SKILL);
        Packet.SkillId = SkillId;
        return Request(Packet);
    }

    //==================================================================================
    // NPC, items, booty, gifts and market (ITEM lock: the item handlers free it)
    //==================================================================================
    public bool ReqNpcTalk(uint NpcId)
    {
        REQ_NPCTALK Packet = new REQ_NPCTALK();
        Packet.Header = Header(EPAKCETCMD.REQ_NPC_TALK);
        Packet.Id = NpcId;
        return Request(Packet);
    }

    /// <summary>The goods of the shop ShopId (NpcId 0: a shop opened from the menu).</summary>
    public bool ReqNpcShopItemList(uint NpcId, ushort ShopId)
    {
        REQ_NPCSHOPITEMLIST Packet = new REQ_NPCSHOPITEMLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_NPC_SHOP_ITEMLIST);
        Packet.NpcId = NpcId;
        Packet.ShopId = ShopId;
        return Request(Packet);
    }

    /// <summary>Sells the whole stack in the bag slot Pos to the open NPC store.</summary>
    public bool ReqSellItem(ushort Pos)
    {
        REQ_SELLITEM Packet = new REQ_SELLITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_SELL_ITEM);
        Packet.Pos = Pos;
        return Request(Packet);
    }

    /// <summary>Buys Count times the good ItemId of the NPC shop ShopId.</summary>
    public bool ReqBuyItem(uint NpcId, ushort ShopId, ushort ItemId, ushort Count)
    {
        REQ_BUYITEM Packet = new REQ_BUYITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_BUY_ITEM);
        Packet.NpcId = NpcId;
        Packet.ShopId = ShopId;
        Packet.ItemId = ItemId;
        Packet.Count = Count;
        return Request(Packet);
    }

    /// <summary>Moves the item in SrcPos to DestPos (equip or take off).</summary>
    public bool ReqEquipItem(ushort SrcPos, ushort DestPos)
    {
        REQ_EQUIPITEM Packet = new REQ_EQUIPITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_EQUIP_ITEM);
        Packet.SrcPos = SrcPos;
        Packet.DestPos = DestPos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    /// <summary>
    /// Warehouse of the NPC NpcId: Type 1 stores the inventory item in the slot Idx, Type 0 takes
    /// back the warehouse item with the index Idx.
    /// </summary>
    public bool ReqMoveItem(uint NpcId, ulong Idx, byte Type)
    {
        REQ_MOVEITEM Packet = new REQ_MOVEITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_MOVE_ITEM);
        Packet.NpcId = NpcId;
        Packet.Idx = Idx;
        Packet.Type = Type;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    /// <summary>Picks up the dropped item object Id.</summary>
    public bool ReqPickItem(uint Id)
    {
        REQ_PICKITEM Packet = new REQ_PICKITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_PICK_ITEM);
        Packet.Id = Id;
        return Request(Packet);
    }

    public bool ReqUseItem(ushort Pos, uint Amount)
    {
        REQ_USEITEM Packet = new REQ_USEITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_USE_ITEM);
        Packet.Pos = Pos;
        Packet.Amount = Amount;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqUseBoxItem(ushort Pos, uint Amount)
    {
        REQ_USEBOXITEM Packet = new REQ_USEBOXITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_USEBOX_ITEM);
        Packet.Pos = Pos;
        Packet.Amount = Amount;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqRemoveItem(ushort Pos)
    {
        REQ_REMOVEITEM Packet = new REQ_REMOVEITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_REMOVE_ITEM);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqExtractingItem(ushort Pos)
    {
        REQ_EXTRACTINGITEM Packet = new REQ_EXTRACTINGITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_EXTRACTING_ITEM);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqDecomposeItem(ushort Pos)
    {
        REQ_DECOMPOSEITEM Packet = new REQ_DECOMPOSEITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_DECOMPOSE_ITEM);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqAlchemyItem(ushort Pos)
    {
        REQ_ALCHEMYITEM Packet = new REQ_ALCHEMYITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_ALCHEMY_ITEM);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqEnhanceItem(ushort Pos)
    {
        REQ_ENHANCEITEM Packet = new REQ_ENHANCEITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_ENHANCE_ITEM);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqReforgeItem(ushort Pos)
    {
        REQ_REFORGEITEM Packet = new REQ_REFORGEITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_REFORGE_ITEM);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqCraftItem(ushort Pos, ushort MaterialPos)
    {
        REQ_CRAFTITEM Packet = new REQ_CRAFTITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_CRAFT_ITEM);
        Packet.Pos = Pos;
        Packet.MaterialPos = MaterialPos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqPolishingItem(ushort Pos)
    {
        REQ_POLISHINGITEM Packet = new REQ_POLISHINGITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_POLISHING_ITEM);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqDescentItem(ushort Pos, ushort MaterialPos)
    {
        REQ_DESCENTITEM Packet = new REQ_DESCENTITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_DESCENT_ITEM);
        Packet.Pos = Pos;
        Packet.MaterialPos = MaterialPos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqMakingItem(ushort MakingId, ushort Count)
    {
        REQ_MAKINGITEM Packet = new REQ_MAKINGITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_MAKING_ITEM);
        Packet.MakingId = MakingId;
        Packet.Count = Count;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    /// <summary>The life time of the item in Pos (the pet) ran out.</summary>
    public bool ReqUpdateItemLifeTime(ushort Pos)
    {
        REQ_UPDATEITEMLIFETIME Packet = new REQ_UPDATEITEMLIFETIME();
        Packet.Header = Header(EPAKCETCMD.REQ_UPDATE_ITEM_LIFETIME);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    /// <summary>Levels up a booty (TERRITORY lock, freed by ANS_LEVELUPBOOTY).</summary>
    public bool ReqLevelUpBooty(ushort BootyId, byte PriceType)
    {
        REQ_LEVELUPBOOTY Packet = new REQ_LEVELUPBOOTY();
        Packet.Header = Header(EPAKCETCMD.REQ_LEVELUPBOOTY);
        Packet.BootyId = BootyId;
        Packet.PriceType = PriceType;
        return Request(ENET_LOCK.TERRITORY, Packet);
    }

    /// <summary>A territory request (REQ_TERRITORY start, REQ_TERRITORYREWARD, REQ_UPGRADETERRITORY) for the territory Type (TERRITORY lock, freed by its answer).</summary>
    public bool ReqTerritory(EPAKCETCMD Cmd, ushort Type)
    {
        REQ_TERRITORY Packet = new REQ_TERRITORY();
        Packet.Header = Header(Cmd);
        Packet.Type = Type;
        return Request(ENET_LOCK.TERRITORY, Packet);
    }

    public bool ReqGiftList()
    {
        REQ_GIFTLIST Packet = new REQ_GIFTLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_GIFTLIST);
        return Request(Packet);
    }

    /// <summary>The mail box's list; bClear deletes its read mails without attachments first.</summary>
    public bool ReqPostList(bool bClear = false)
    {
        REQ_POSTLIST Packet = new REQ_POSTLIST();
        Packet.Header = Header(bClear ? EPAKCETCMD.REQ_CLEARPOSTLIST : EPAKCETCMD.REQ_POSTLIST);
        return Request(Packet);
    }

    /// <summary>A request about the mail Idx: REQ_POSTINFO (open it), REQ_GETPOSTITEM (take its attachments) or REQ_DELETEPOST.</summary>
    public bool ReqPost(EPAKCETCMD Cmd, ulong Idx)
    {
        REQ_POST Packet = new REQ_POST();
        Packet.Header = Header(Cmd);
        Packet.Idx = Idx;
        return Request(Packet);
    }

    public bool ReqItemMarket()
    {
        REQ_ITEMMARKET Packet = new REQ_ITEMMARKET();
        Packet.Header = Header(EPAKCETCMD.REQ_ITEMMARKET);
        return Request(Packet);
    }

    /// <summary>Listings of ItemId (0: all) at Lev and Enhanced, after the listing Idx (0: first page).</summary>
    public bool ReqItemListInMarket(ushort ItemId, byte Lev, byte Enhanced, ulong Idx)
    {
        REQ_ITEMLISTINMARKET Packet = new REQ_ITEMLISTINMARKET();
        Packet.Header = Header(EPAKCETCMD.REQ_ITEMLIST_INMARKET);
        Packet.ItemId = ItemId;
        Packet.Lev = Lev;
        Packet.Enhanced = Enhanced;
        Packet.Idx = Idx;
        return Request(Packet);
    }

    public bool ReqSellItemInMarket(ushort Pos, long Price)
    {
        REQ_SELLITEMINMARKET Packet = new REQ_SELLITEMINMARKET();
        Packet.Header = Header(EPAKCETCMD.REQ_SELLITEM_INMARKET);
        Packet.Pos = Pos;
        Packet.Price = Price;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqBuyItemInMarket(ulong Idx)
    {
        REQ_BUYITEMINMARKET Packet = new REQ_BUYITEMINMARKET();
        Packet.Header = Header(EPAKCETCMD.REQ_BUYITEM_INMARKET);
        Packet.Idx = Idx;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqRecvItemInMarket(ulong Idx)
    {
        REQ_RECVITEMINMARKET Packet = new REQ_RECVITEMINMARKET();
        Packet.Header = Header(EPAKCETCMD.REQ_RECVITEM_INMARKET);
        Packet.Idx = Idx;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    public bool ReqItemLogListInMarket(ulong Idx)
    {
        REQ_ITEMLOGLISTINMARKET Packet = new REQ_ITEMLOGLISTINMARKET();
        Packet.Header = Header(EPAKCETCMD.REQ_ITEMLOGLIST_INMARKET);
        Packet.Idx = Idx;
        return Request(Packet);
    }

    //==================================================================================
    // quests, achievements, attendance
    //==================================================================================
    public bool ReqAddQuest(ushort QuestId)
    {
        REQ_ADDQUEST Packet = new REQ_ADDQUEST();
        Packet.Header = Header(EPAKCETCMD.REQ_ADDQUEST);
        Packet.QuestId = QuestId;
        return Request(Packet);
    }

    /// <summary>Claims a quest's reward (QUEST lock, freed by ANS_QUESTREWARD).</summary>
    public bool ReqQuestReward(ushort QuestId)
    {
        REQ_QUESTREWARD Packet = new REQ_QUESTREWARD();
        Packet.Header = Header(EPAKCETCMD.REQ_QUESTREWARD);
        Packet.QuestId = QuestId;
        return Request(ENET_LOCK.QUEST, Packet);
    }

    /// <summary>The hero reached the quest position Id.</summary>
    public bool ReqQuestProcess(ushort Id)
    {
        REQ_QUESTPROCESS Packet = new REQ_QUESTPROCESS();
        Packet.Header = Header(EPAKCETCMD.REQ_QUESTPROCESS);
        Packet.Id = Id;
        return Request(Packet);
    }

    /// <summary>Claims an achievement reward (ACHIEVE lock, freed by ANS_REWARDACHIEVE).</summary>
    public bool ReqRewardAchieve(ushort ProcessId, ushort AchieveId)
    {
        REQ_REWARDACHIEVE Packet = new REQ_REWARDACHIEVE();
        Packet.Header = Header(EPAKCETCMD.REQ_REWARDACHIEVE);
        Packet.AchieveId = AchieveId;
        Packet.ProcessId = ProcessId;
        return Request(ENET_LOCK.ACHIEVE, Packet);
    }

    public bool ReqAchieveEventList()
    {
        REQ_ACHIEVEEVENTLIST Packet = new REQ_ACHIEVEEVENTLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_ACHIEVEEVENTLIST);
        return Request(Packet);
    }

    public bool ReqAttendReward(ushort Id)
    {
        REQ_ATTENDREWARD Packet = new REQ_ATTENDREWARD();
        Packet.Header = Header(EPAKCETCMD.REQ_ATTENDREWARD);
        Packet.Id = Id;
        return Request(Packet);
    }

    //==================================================================================
    // dungeons, matching and events (INDUNGEON lock: the dungeon handlers free it)
    //==================================================================================
    public bool ReqIndunEnter(ushort IndunId)
    {
        REQ_INDUNENTER Packet = new REQ_INDUNENTER();
        Packet.Header = Header(EPAKCETCMD.REQ_INDUNENTER);
        Packet.IndunId = IndunId;
        return Request(ENET_LOCK.INDUNGEON, Packet);
    }

    public bool ReqExitIndun()
    {
        REQ_EXITINDUN Packet = new REQ_EXITINDUN();
        Packet.Header = Header(EPAKCETCMD.REQ_EXITINDUN);
        return Request(Packet);
    }

    public bool ReqCancelMatchingIndun()
    {
        REQ_CANCELMATCHINGINDUN Packet = new REQ_CANCELMATCHINGINDUN();
        Packet.Header = Header(EPAKCETCMD.REQ_CANCELMATCHINGINDUN);
        return Request(Packet);
    }

    /// <summary>The hero is ready for the group the matching found (answers REQ_READYMATCHINGINDUN).</summary>
    public bool ReqReadyMatchingIndun()
    {
        REQ_READYMATCHINGINDUN Packet = new REQ_READYMATCHINGINDUN();
        Packet.Header = Header(EPAKCETCMD.REQ_READYMATCHINGINDUN);
        Packet.bReady = 1;
        return Request(Packet);
    }

    /// <summary>Joins the dungeon group of UserIdx in FieldId (accepting an invitation).</summary>
    public bool ReqJoinMatchingIndun(ulong UserIdx, ushort FieldId)
    {
        REQ_JOINMATCHINGINDUN Packet = new REQ_JOINMATCHINGINDUN();
        Packet.Header = Header(EPAKCETCMD.REQ_JOINMATCHINGINDUN);
        Packet.UserIdx = UserIdx;
        Packet.FieldId = FieldId;
        return Request(Packet);
    }

    /// <summary>Resets the dungeon entry counts with the item in Pos.</summary>
    public bool ReqInitIndunCount(ulong Pos)
    {
        REQ_INITINDUNCOUNT Packet = new REQ_INITINDUNCOUNT();
        Packet.Header = Header(EPAKCETCMD.REQ_INITINDUNCOUNT);
        Packet.Pos = Pos;
        return Request(ENET_LOCK.ITEM, Packet);
    }

    bool ReqEventIndun(EPAKCETCMD Cmd, ushort IndunId)
    {
        REQ_EVENTINDUN Packet = new REQ_EVENTINDUN();
        Packet.Header = Header(Cmd);
        Packet.IndunId = IndunId;
        return Request(ENET_LOCK.INDUNGEON, Packet);
    }

    public bool ReqIndunEventRanking(ushort IndunId)
    {
        return ReqEventIndun(EPAKCETCMD.REQ_INDUNEVENTRANKING, IndunId);
    }

    public bool ReqArenaEventScore(ushort ArenaId)
    {
        return ReqEventIndun(EPAKCETCMD.REQ_ARENAEVENTSCORE, ArenaId);
    }

    public bool ReqArenaEventMatching(ushort ArenaId)
    {
        return ReqEventIndun(EPAKCETCMD.REQ_ARENAEVENTMATCHING, ArenaId);
    }

    public bool ReqArenaEventRanking(ushort ArenaId, ushort Page)
    {
        REQ_ARENAEVENTRANKING Packet = new REQ_ARENAEVENTRANKING();
        Packet.Header = Header(EPAKCETCMD.REQ_ARENAEVENTRANKING);
        Packet.ArenaId = ArenaId;
        Packet.Page = Page;
        return Request(ENET_LOCK.INDUNGEON, Packet);
    }

    /// <summary>The arena fight against the offered opponent Idx (ANS_SELECTARENACHARACTER takes the hero in).</summary>
    public bool ReqSelectArenaCharacter(ushort ArenaId, ulong Idx)
    {
        REQ_SELECTARENACHARACTER Packet = new REQ_SELECTARENACHARACTER();
        Packet.Header = Header(EPAKCETCMD.REQ_SELECTARENACHARACTER);
        Packet.ArenaId = ArenaId;
        Packet.Idx = Idx;
        return Request(ENET_LOCK.INDUNGEON, Packet);
    }

    /// <summary>A page of the character ranking (ANS_CHARACTERRANKINGLIST fills the rank window).</summary>
    public bool ReqCharacterRankingList(byte RankingType, uint Page)
    {
        REQ_CHARACTERRANKINGLIST Packet = new REQ_CHARACTERRANKINGLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_CHARACTERRANKINGLIST);
        Packet.RankingType = RankingType;
        Packet.Page = Page;
        return Request(Packet);
    }

    public bool ReqPvpEventMatchingState(ushort IndunId)
    {
        return ReqEventIndun(EPAKCETCMD.REQ_PVPEVENTMATCHINGSTATE, IndunId);
    }

    public bool ReqGuildWarEventMatchingState(ushort IndunId)
    {
        return ReqEventIndun(EPAKCETCMD.REQ_GUILDWAREVENTMATCHINGSTATE, IndunId);
    }

    public bool ReqSiegeWarEventMatchingState(ushort IndunId)
    {
        return ReqEventIndun(EPAKCETCMD.REQ_SIEGEWAREVENTMATCHINGSTATE, IndunId);
    }

    public bool ReqBattleEventMatchingState(ushort IndunId)
    {
        return ReqEventIndun(EPAKCETCMD.REQ_BATTLEEVENTMATCHINGSTATE, IndunId);
    }

    /// <summary>The guild owning the siege IndunId (asked while reading the event list, so no lock).</summary>
    public bool ReqSiegeWarEventGuild(ushort IndunId)
    {
        REQ_EVENTINDUN Packet = new REQ_EVENTINDUN();
        Packet.Header = Header(EPAKCETCMD.REQ_SIEGEWAREVENTGUILD);
        Packet.IndunId = IndunId;
        return Request(Packet);
    }

    //==================================================================================
    // guild and party
    //==================================================================================
    public bool ReqInviteGuild(ulong CharacterIdx)
    {
        REQ_INVITEGUILD Packet = new REQ_INVITEGUILD();
        Packet.Header = Header(EPAKCETCMD.REQ_INVITEGUILD);
        Packet.CharacterIdx = CharacterIdx;
        Packet.szName = string.Empty;
        Packet.szGuildName = string.Empty;
        return Request(Packet);
    }

    /// <summary>Answers the invitation of CharacterIdx into GuildIdx: bAccept 1 yes, 0 no.</summary>
    public bool AnsInviteGuild(ulong CharacterIdx, byte bAccept, ulong GuildIdx)
    {
        ANS_INVITEGUILD Packet = new ANS_INVITEGUILD();
        Packet.Header = Header(EPAKCETCMD.ANS_INVITEGUILD);
        Packet.CharacterIdx = CharacterIdx;
        Packet.GuildIdx = GuildIdx;
        Packet.bAccept = bAccept;
        return Request(Packet);
    }

    public bool ReqRecallGuildBoss(ushort MonsterId)
    {
        REQ_RECALLGUILDBOSS Packet = new REQ_RECALLGUILDBOSS();
        Packet.Header = Header(EPAKCETCMD.REQ_RECALLGUILDBOSS);
        Packet.MonsterId = MonsterId;
        return Request(Packet);
    }

    public bool ReqJoinParty(ulong CharacterIdx)
    {
        REQ_JOINPARTY Packet = new REQ_JOINPARTY();
        Packet.Header = Header(EPAKCETCMD.REQ_JOINPARTY);
        Packet.CharacterIdx = CharacterIdx;
        Packet.MemberInfo.szName = string.Empty;
        return Request(Packet);
    }

    /// <summary>Answers the party request of MemberInfo: bAccept 1 joins, 0 refuses.</summary>
    public bool AnsJoinParty(PARTYMEMBER_INFO MemberInfo, byte bAccept)
    {
        ANS_JOINPARTY Packet = new ANS_JOINPARTY();
        Packet.Header = Header(EPAKCETCMD.ANS_JOINPARTY);
        Packet.MemberInfo = MemberInfo;
        Packet.bAccept = bAccept;
        return Request(Packet);
    }

    /// <summary>Leaves the party (the hero's own Idx) or, as leader, expels CharacterIdx.</summary>
    public bool ReqQuitParty(ulong CharacterIdx)
    {
        REQ_QUITPARTY Packet = new REQ_QUITPARTY();
        Packet.Header = Header(EPAKCETCMD.REQ_QUITPARTY);
        Packet.CharacterIdx = CharacterIdx;
        return Request(Packet);
    }

    //==================================================================================
    // cash shop, store payments and coupons (CASH lock: the cash handlers free it)
    //==================================================================================
    public bool ReqCashItemList(ushort ShopType, ushort Category)
    {
        REQ_CASHITEMLIST Packet = new REQ_CASHITEMLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_CASHITEMLIST);
        Packet.ShopType = ShopType;
        Packet.Category = Category;
        return Request(ENET_LOCK.CASH, Packet);
    }

    /// <summary>The event counters of Category (ushort.MaxValue: all).</summary>
    public bool ReqCashItemEventList(ushort Category)
    {
        REQ_CASHITEMEVENTLIST Packet = new REQ_CASHITEMEVENTLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_CASHITEMEVENTLIST);
        Packet.Category = Category;
        return Request(ENET_LOCK.CASH, Packet);
    }

    /// <summary>Buys the product ProductId of Category with game currency.</summary>
    public bool ReqBuyCashItem(ushort ProductId, ushort Category)
    {
        REQ_BUYCASHITEM Packet = new REQ_BUYCASHITEM();
        Packet.Header = Header(EPAKCETCMD.REQ_BUYCASHITEM);
        Packet.ProductId = ProductId;
        Packet.Category = Category;
        return Request(ENET_LOCK.CASH, Packet);
    }

    /// <summary>Starts a store purchase; the server answers the payload the store order carries.</summary>
    public bool ReqPaymentPayload(ushort ProductId)
    {
        REQ_PAYMENTPAYLOAD Packet = new REQ_PAYMENTPAYLOAD();
        Packet.Header = Header(EPAKCETCMD.REQ_PAYMENT_PAYLOAD);
        Packet.ProductId = ProductId;
        Packet.StoreType = (byte)Global.GameMgr.m_StoreType;
        return Request(ENET_LOCK.CASH, Packet);
    }

    /// <summary>Hands the store's receipt to the server to verify and deliver the product.</summary>
    public bool ReqPaymentPurchaseProduct(string ProductCode, string PurchaseToken, string PurchaseCode, string Payload)
    {
        REQ_PAYMENTPURCHASEPRODUCT Packet = new REQ_PAYMENTPURCHASEPRODUCT();
        Packet.Header = Header(EPAKCETCMD.REQ_PAYMENT_PURCHASE_PRODUCT);
        Packet.szProductCode = ProductCode ?? string.Empty;
        Packet.szPurchaseToken = PurchaseToken ?? string.Empty;
        Packet.szPurchaseCode = PurchaseCode ?? string.Empty;
        Packet.szPayload = Payload ?? string.Empty;
        return Request(ENET_LOCK.CASH, Packet);
    }

    /// <summary>The store purchase of Payload was cancelled or failed.</summary>
    public bool ReqCancelPaymentPurchase(string Payload)
    {
        REQ_CANCELPAYMENTPURCHASE Packet = new REQ_CANCELPAYMENTPURCHASE();
        Packet.Header = Header(EPAKCETCMD.REQ_CANCEL_PAYMENT_PURCHASE);
        Packet.szPayload = Payload ?? string.Empty;
        return Request(ENET_LOCK.CASH, Packet);
    }

    /// <summary>The page of payments after LastIdx (0: the first page).</summary>
    public bool ReqPaymentLogList(ulong LastIdx)
    {
        REQ_PAYMENTLOGLIST Packet = new REQ_PAYMENTLOGLIST();
        Packet.Header = Header(EPAKCETCMD.REQ_PAYMENT_LOG_LIST);
        Packet.LastIdx = LastIdx;
        return Request(ENET_LOCK.CASH, Packet);
    }

    public bool ReqWithdrawPayment(ulong Idx)
    {
        REQ_WITHDRAWPAYMENT Packet = new REQ_WITHDRAWPAYMENT();
        Packet.Header = Header(EPAKCETCMD.REQ_WITHDRAW_PAYMENT);
        Packet.Idx = Idx;
        return Request(ENET_LOCK.CASH, Packet);
    }

    public bool ReqRecvCoupon(string Serial)
    {
        REQ_RECVCOUPON Packet = new REQ_RECVCOUPON();
        Packet.Header = Header(EPAKCETCMD.REQ_RECV_COUPON);
        Packet.szSerial = Serial ?? string.Empty;
        return Request(ENET_LOCK.CASH, Packet);
    }
}
