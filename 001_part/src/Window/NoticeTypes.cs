using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The categories of notice alarms; the value is the index of the category's button in
/// CNoticeListWindow.m_AlarmBtn.
/// </summary>
public enum ENoticeAlarmType
{
    NONE = -1,
    MAIL = 0,
    PARTY,
    GUILD,
    COMMUNITY,
    INVITE,
    SYSTEM,
    WHISPER,
    ACHIEVE,
}

/// <summary>What an alarm is about inside its category (CNoticeManager.SetFunction acts on it).</summary>
public enum ENoticeAlarmSubType
{
    NONE = 0,
    MAIL_MAIL,
    MAIL_ACHIEVEMENT,
    MAIL_BUY,
    MAIL_EVENT,
    PARTY_ASKLEADER,
    PARTY_INVITED,
    GUILD_INVITED,
    GUILD_APPLICANT,
    GUILD_APPROVAL,
    COMMUNITY_INVITED,
    COMMUNITY_INVITE,       // a friend request (data: PacketDef.REQ_INSERTFRIEND)
    COMMUNITY_DUNGEON,
    dungeon,                // a dungeon invitation (INVITE)
    SYSTEM_DEFAULT,
    SYSTEM_SKILL,
    SYSTEM_TRANSFORM,
    SYSTEM_TRANSFORM_EXPIRED,
    SYSTEM_TERRITORY,
    SYSTEM_ARENA,
    SYSTEM_REBIRTH,
    SYSTEM_ASTRAEQUIP,
    SYSTEM_ASTRAUPGRADE,
    SYSTEM_WINGUPGRADE,
    SYSTEM_WINGOPTION,
    WHISPER_MSG,
    ACHIEVE_DEFAULT,
    ACHIEVE_SPECIAL,
    ACHIEVE_EVENT,
}

/// <summary>One alarm of CNoticeManager: its text, kind, data and (when not 0) its expiry time.</summary>
public struct SNoticeAlarm
{
    public uint m_Id;
    public string m_NoticeMsg;
    public ENoticeAlarmType m_Type;
    public ENoticeAlarmSubType m_SubType;
    public object m_Data;
    public float m_DeleteTime;          // Time.time when it expires, 0 for never
}

/// <summary>A line of the alarm list: the piece of the alarm's text and where it sits in the alarm.</summary>
public class CNoticeListData : IReuseCellData
{
    public enum EType
    {
        Eype_Top = 0,       // first line of an alarm (its button)
        Eype_Mid,
        Eype_End,           // last line
    }

    public SNoticeAlarm m_NoticeAlarm;
    public string m_NoticeMsg = string.Empty;
    public EType m_MsgType = EType.Eype_Top;
    public int Index { get; set; }
}

/// <summary>A line of CNoticeListWindow's list; pressing it runs the alarm (CNoticeManager.SetFunction).</summary>
public class CNoticeListCell : UIReuseScrollViewCell
{
    public UILabel m_Label;
    public GameObject m_Top;
    public GameObject m_Mid;
    public GameObject m_End;

    CNoticeListData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CNoticeListData;
        if (m_Data == null)
            return;
        if (m_Label != null)
            m_Label.text = m_Data.m_NoticeMsg;
        GlobalUtill.GameObjectActive(m_Top, m_Data.m_MsgType == CNoticeListData.EType.Eype_Top);
        GlobalUtill.GameObjectActive(m_Mid, m_Data.m_MsgType == CNoticeListData.EType.Eype_Mid);
        GlobalUtill.GameObjectActive(m_End, m_Data.m_MsgType == CNoticeListData.EType.Eype_End);
    }

    public void OnClick()
    {
        if (m_Data != null)
            Global.NoticeMgr.SetFunction(m_Data.m_NoticeAlarm);
    }
}

/// <summary>The screen filters of CFilterWindow (index into m_SpriteList).</summary>
public enum EFILTER_ID
{
    LOW_HP = 0,         // the red edge while HP is under m_fLowHPRate
    HIT,                // the flash of a heavy hit
}

/// <summary>Which page a window opens on, set before it is shown (CWindowManager.WindowSelct).</summary>
public enum EWINDOW_SELECT
{
    None = 0,
    GameOptionRestore,      // the option window on its account/restore page
    AccountGPS,
}

/// <summary>The tabs of CGameOptionWindow.</summary>
public enum EGAMEOPTION_TAB_KIND
{
    TAB_GAME_OPTION1 = 0,
    TAB_GAME_OPTION2,
    TAB_ACCOUNT,
    TAB_RESTORE,
    TAB_PAYMENTLOG,
}

/// <summary>State of a payment in the payment log.</summary>
public enum EWITHDRAW_STATE : byte
{
    NONE = 0,       // can be withdrawn
    OK,             // withdrawn
    DISABLE,        // used, cannot be withdrawn
}

/// <summary>What a CWebNoticeWindow shows.</summary>
public enum EWEB_TYPE
{
    NOTICE = 0,             // the notice page before login
    GAME_NOTICE,            // the notice page from the game menu
    PATCH_INFO,             // the patch notes before the download
    PATCH_INFO_BACK,        // the patch notes opened again from the login screen
    PATCH_UPDATE,           // the page shown during the download
    POPUP_WEB,              // any page as a popup (help, cafe, payment)
    URL,                    // an outside address
    CULTURE,                // a payment page (culture gift card, Teltalio)
}

/// <summary>
/// The kinds of challenge content whose dungeons unlock by level (CSystemNoticePopupManager
/// announces them). The values are SIndunDEF.Type values: DUNGEON is the challenge dungeon of
/// EINDUN_TYPE; the others follow after the last EINDUN_TYPE member.
/// </summary>
public enum EVENT_TYPE : ushort
{
    DUNGEON = EINDUN_TYPE.CHALLENGE_NORMAL,
    CHASE = 30,
    PVP,
    TEAM_DUNGEON,
    TEAM_PVP,
    LEGION,
}

/// <summary>The icons (atlas ids) of the right-side notices and system notice popups.</summary>
public enum ENOTICE_TABLE : uint
{
    ACHIEVE_DONE = 9101,            // an achievement step reached
    ACHIEVE_DONE_TITLE = 9102,      // a title got from an achievement
}

/// <summary>
/// Where a noticed item came from, passed in place of the inventory slot of
/// CNoticeManager.AddMsgNotice_Item when the item is not in a slot.
/// </summary>
public enum ENOTICE_TYPE : ushort
{
    COLL_ITEM = 0xFFFE,             // gathered by a living content (fishing, collecting)
}
