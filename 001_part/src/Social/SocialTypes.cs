using System;
using UnityEngine;

/// <summary>
/// Which list the messenger shows; the value is also the index of the messenger's tab toggle.
/// </summary>
public enum EFRIEND_LIST_TYPE
{
    EFRIEND_LIST_TYPE_COMMON = 0,   // friends
    EFRIEND_LIST_TYPE_BLOCK  = 1,   // blocked characters
}

/// <summary>The tabs of the chat window's big mode.</summary>
public enum EChatTab
{
    EChatTab_All = 0,
    EChatTab_Normal,
    EChatTab_Party,
    EChatTab_Guild,
    EChatTab_Whisper,
}

/// <summary>What the rest-exp popup shows: the rest exp gained, or rest exp waiting to be received.</summary>
public enum ERESTEXP_UI_STATE
{
    RESTEXP_UI_STATE_RESTEXP = 0,
    RECV,
}

/// <summary>One entry of a CPopUpMenuWindow: the interface text of its button and what a click does.</summary>
public struct SPopUpMenuBtn
{
    public uint InterfaceMsgID;
    public Action ClickCallBack;
}

/// <summary>A friend who joined the game through Facebook (graph id, name, picture url).</summary>
public struct SFacebookFriendInfo
{
    public string Id;
    public string Name;
    public string PicUrl;
}

/// <summary>A Facebook friend who can be invited (invite token, name, picture url).</summary>
public struct SFacebookInviteFriendInfo
{
    public string InviteId;
    public string Name;
    public string PicUrl;
}

/// <summary>One row of the messenger's friend or block list.</summary>
public class CFriendListData : IReuseCellData
{
    public int Index { get; set; }

    public byte m_Race;
    public byte m_Class;
    public ushort m_Lev;
    public uint m_GearsCore;
    public ulong m_Idx;
    public byte m_Gender;
    public byte m_State;
    public byte m_bConnect;
    public string m_CharName;
    public EFRIEND_LIST_TYPE m_MessListType;
}

/// <summary>
/// One row of the messenger's Facebook lists: a joined friend (m_Id) or an invitable one
/// (m_InviteId), with the picture once it is downloaded.
/// </summary>
public class CFaceBookFriendListData : IReuseCellData
{
    public int Index { get; set; }

    public int m_Ui_Idx;
    public string m_Id;
    public string m_InviteId;
    public string m_Name;
    public string m_PictureUrl;
    public Texture2D m_Picture;
}

/// <summary>One row of the left party window: a party member.</summary>
public class CLeftPartyData : IReuseCellData
{
    public int Index { get; set; }

    public PacketDataDef.PARTYMEMBER_INFO m_PartyData;
}
