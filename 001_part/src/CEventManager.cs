/*
 * Keeps three kinds of event state: character events keyed by event id and timed with Time.time,
 * server events keyed by index and timed with the local wall clock, and a list of gift entries.
 * Each store is created on its first add and only cleared afterwards, so every query first checks
 * for null and answers false, zero or null. Character events are looked up in the data table when
 * added, and can be queried for being active, for having expired and being ready to collect, and
 * for VIP countdown time. Server events sum their bonuses per type and build pop-up notice strings
 * from interface texts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

public class CEventManager
{
    private Dictionary<ushort, SCharacterEventInfo> m_CharacterEventList;
    private Dictionary<uint, ServerEventInfo> m_ServerEvent;
    private List<PacketDataDef.GIFT_INFO> m_GiftInfo;

    public CEventManager()
    {
        
    }

    public void Init()
    {
        // Character
        if (m_CharacterEventList != null) { m_CharacterEventList.Clear(); }
        // Server
        if (m_ServerEvent != null) { m_ServerEvent.Clear(); }

        if (m_GiftInfo != null) { m_GiftInfo.Clear(); }
    }

    #region Character Event
    /// <summary>
    /// Replaces any entry with the same id. InitTime is a duration in seconds: an event added at
    /// Time.time 100 with InitTime 30 ends at 130. If the data table has no such event, the old
    /// entry is still removed and nothing is added.
    /// </summary>
    public void AddCharacterEvent(ushort EventId, int InitTime)
    {
        if (m_CharacterEventList == null)
        {
            m_CharacterEventList = new Dictionary<ushort, SCharacterEventInfo>();
        }

        if (m_CharacterEventList.ContainsKey(EventId)) { m_CharacterEventList.Remove(EventId); }

        SCharacterEvent? CharacterEvent = IGlobal.DataMgr.GetCharacterEvent(EventId);

        if (CharacterEvent != null)
        {
            SCharacterEventInfo CharEventInfo = new SCharacterEventInfo();
            CharEventInfo.EventId = EventId;
            CharEventInfo.InitTime = InitTime;
            CharEventInfo.CharEventData = CharacterEvent;
            CharEventInfo.EventStartTime = Time.time;
            CharEventInfo.EventEndTime = CharEventInfo.EventStartTime + InitTime;
            m_CharacterEventList.Add(EventId, CharEventInfo);
        }

        // Runs even when no entry was added; Update_CharacterEvent looks the event up again and
        // does nothing when it is absent.
        Update_CharacterEvent(EventId);

    }

    public void RemoveCharacterEvent(ushort EventId)
    {
        if (m_CharacterEventList == null) { return; }
        if (m_CharacterEventList.Count == 0) { return; }
        if (!m_CharacterEventList.ContainsKey(EventId)) { return; }

        m_CharacterEventList.Remove(EventId);
    }

    public void Update_CharacterEvent(ushort EventId)
    {
        SCharacterEvent? CharacterEvent = IGlobal.DataMgr.GetCharacterEvent(EventId);

        if (CharacterEvent != null)
        {
            SCharacterEvent CharEventType = (SCharacterEvent)CharacterEvent;

            // Only discount events have a UI effect: the active shop window refreshes its cash
            // shop cells and content notices are rechecked. Other types fall through.
            switch ((ECHARACTEREVENT_TYPE)CharEventType.Type)
            {
                case ECHARACTEREVENT_TYPE.DISCOUNT_ITEM:
                    {
                        CShopWindow ShopWnd = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
                        if(ShopWnd != null)
                        {
                            ShopWnd.UpdateCashShopCell_CharacterEvent();
                        }
                        
                        Global.ContentsMgr.CheckNoticContents();
                    }
                    break;
            }
            
        }
    }

    /// <summary>
    /// Attrib is a bit mask. The first stored event that shares any bit with eEventType and is
    /// still inside its duration makes this true; with the example above, that holds while
    /// Time.time &lt; 130.
    /// </summary>
    public bool IsCharacterEventOn(ECHARACTEREVENT_ATTRIB eEventType)
    {
        if (m_CharacterEventList == null) { return false; }

        var enumer = m_CharacterEventList.GetEnumerator();
        while (enumer.MoveNext())
        {
            SCharacterEventInfo EventInfo = enumer.Current.Value;

            if (IsCharacterEventEffectOn((int)EventInfo.CharEventData.Value.Attrib, eEventType))
            {
                if (Time.time - enumer.Current.Value.EventStartTime < enumer.Current.Value.InitTime)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True once an event has reached its end time, e.g. from Time.time 130 on; an event that is
    /// not stored or has no table data counts as false.
    /// </summary>
    public bool IsCharacterEventRecvStandby(ushort EventId)
    {
        if (m_CharacterEventList == null) { return false; }

        if (m_CharacterEventList.ContainsKey(EventId))
        {
            SCharacterEventInfo EventInfo = m_CharacterEventList[EventId];

            if (EventInfo.CharEventData == null)
            {
                return false;
            }

            if (m_CharacterEventList[EventId].EventEndTime <= Time.time)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Walks every event id listed in the cash shop category table and returns true for the first
    /// one held here whose end time has passed.
    /// </summary>
    public bool IsCashShopCharacterEventRecvStandby()
    {
        if (m_CharacterEventList == null) { return false; }

        Dictionary<ushort, List<SCashShopCategoryEvent>> castShopEventDic = IGlobal.DataMgr.GetCashShopCategoryEventDic();
        var enumer = castShopEventDic.GetEnumerator();
        while (enumer.MoveNext())
        {
            for (int i = 0; i < enumer.Current.Value.Count; ++i)
            {
                if (m_CharacterEventList.ContainsKey(enumer.Current.Value[i].CharacterEventId))
                {
                    if (m_CharacterEventList[enumer.Current.Value[i].CharacterEventId].EventEndTime <= Time.time)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a copy of the stored entry, or null when the id is unknown or nothing has been added
    /// yet.
    /// </summary>
    public SCharacterEventInfo? GetCharacterEventInfo(ushort EventId)
    {
        if (m_CharacterEventList != null && m_CharacterEventList.ContainsKey(EventId))
        {
            return m_CharacterEventList[EventId];
        }

        return null;
    }

    /// <summary>
    /// Applies the same duration test as the attribute overload to one id: the event is on strictly
    /// before start + InitTime.
    /// </summary>
    public bool IsCharacterEventOn(ushort EventId)
    {
        if (m_CharacterEventList == null) { return false; }

        if (m_CharacterEventList.ContainsKey(EventId))
        {
            SCharacterEventInfo EventInfo = m_CharacterEventList[EventId];

            if (EventInfo.CharEventData == null)
            {
                return false;
            }

            if (Time.time - m_CharacterEventList[EventId].EventStartTime < m_CharacterEventList[EventId].InitTime)
            {
                return true;
            }
        }

        return false;
    }

	private bool IsCharacterEventEffectOn(int iEventAttrib, ECHARACTEREVENT_ATTRIB eEventType)
    {
        return ((iEventAttrib & (int)eEventType) != 0 ? true : false);
    }

    /// <summary>
    /// Both the VIP_ITEM and ITEM_COUNTDOWN bits must be set on a single running event.
    /// </summary>
    public bool IsVipEvent()
    {
        if (m_CharacterEventList == null) { return false; }
        if (m_CharacterEventList.Count == 0) { return false; }

        var enumer = m_CharacterEventList.GetEnumerator();
        while (enumer.MoveNext())
        {
            SCharacterEventInfo EventInfo = enumer.Current.Value;

            if (EventInfo.CharEventData != null)
            { 
                if((enumer.Current.Value.CharEventData.Value.Attrib & (uint)ECHARACTEREVENT_ATTRIB.VIP_ITEM) != 0)
                {
                    if ((enumer.Current.Value.CharEventData.Value.Attrib & (uint)ECHARACTEREVENT_ATTRIB.ITEM_COUNTDOWN) != 0)
                    {
                        if (Time.time - enumer.Current.Value.EventStartTime < enumer.Current.Value.InitTime)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the seconds left on the first running event that has both the VIP_ITEM and
    /// ITEM_COUNTDOWN bits, or 0 when there is none. E.g. started at 100 with InitTime 60, at
    /// Time.time 130 it returns 30.
    /// </summary>
    public float IsVipRecvItemTime()
    {
        if (m_CharacterEventList == null) { return 0.0f; }
        if (m_CharacterEventList.Count == 0) { return 0.0f; }

        var enumer = m_CharacterEventList.GetEnumerator();
        while (enumer.MoveNext())
        {
            SCharacterEventInfo EventInfo = enumer.Current.Value;

            if (EventInfo.CharEventData != null)
            {
                if ((enumer.Current.Value.CharEventData.Value.Attrib & (uint)ECHARACTEREVENT_ATTRIB.VIP_ITEM) != 0)
                {
                    if ((enumer.Current.Value.CharEventData.Value.Attrib & (uint)ECHARACTEREVENT_ATTRIB.ITEM_COUNTDOWN) != 0)
                    {
                        float fGab = Time.time - enumer.Current.Value.EventStartTime;
                        if (fGab < enumer.Current.Value.InitTime)
                        {
                            return (enumer.Current.Value.InitTime - fGab);
                        }
                    }
                }
            }
        }

        return 0.0f;
    }
    #endregion

    #region Server Event
    /// <summary>
    /// Replaces any event with the same index. LeftTime is read as minutes from now on the local
    /// clock, so 90 received at 14:00 ends at 15:30. With bNotic set, the start text is posted as a
    /// pop-up when one exists for the type.
    /// </summary>
    public void AddServerEvent(PacketDataDef.SERVEREVENT_INFO EventInfo, bool bNotic)
    {
        if(m_ServerEvent == null)
        {
            m_ServerEvent = new Dictionary<uint,ServerEventInfo>();
        }

        if (m_ServerEvent.ContainsKey(EventInfo.Idx)) { m_ServerEvent.Remove(EventInfo.Idx); }

        ServerEventInfo Info = new ServerEventInfo();
        Info.Idx = EventInfo.Idx;
        Info.ServerEvent = EventInfo;
        Info.StartDateTime = DateTime.Now;
        Info.EndDateTime = Info.StartDateTime.AddMinutes(EventInfo.LeftTime);
        m_ServerEvent.Add(EventInfo.Idx, Info);

        if (bNotic)
        {
            string strNotic = GetServerEventNotice(Info, false);

            if (!string.IsNullOrEmpty(strNotic))
            {
                Global.NoticeMgr.AddPopUpNotice(strNotic);
            }
        }
    }

    /// <summary>
    /// The notice is built before removal because it reads the stored entry's end time.
    /// </summary>
    public void RemoveServerEvent(uint Idx, bool bNotic)
    {
        if (m_ServerEvent == null) { return; }
        if (!m_ServerEvent.ContainsKey(Idx)) { return; }

        if (bNotic)
        {
            string strNotic = GetServerEventNotice(m_ServerEvent[Idx], true);

            if (!string.IsNullOrEmpty(strNotic))
            {
                Global.NoticeMgr.AddPopUpNotice(strNotic);
            }
        }

        m_ServerEvent.Remove(Idx);
    }

    public bool IsServerEvent()
    {
        if (m_ServerEvent == null) { return false; }
        if (m_ServerEvent.Count <= 0) { return false; }

        return true;
    }

    public Dictionary<uint, ServerEventInfo> GetServerEvent()
    {
        return m_ServerEvent;
    }

    /// <summary>
    /// Adds up the bonuses of all stored events of one type: two EXP events with bonus 10 and 20
    /// give 30. Returns 0 when none match.
    /// </summary>
    public float GetServerEventBonus(ESERVEREVENT_TYPE Type)
    {
        if(m_ServerEvent == null) { return 0.0f; }
        if(m_ServerEvent.Count <= 0) { return 0.0f; }

        float fValue = 0.0f;

        var enumer = m_ServerEvent.GetEnumerator();
        while (enumer.MoveNext())
        {
            ServerEventInfo Info = enumer.Current.Value;
            if(Info.ServerEvent.Type == (byte)Type)
            {
                fValue += Info.ServerEvent.Bonus;
            }
        }

        return fValue;
    }

    #region ServerEvent UI
    /// <summary>
    /// Does nothing without an active hero state window; otherwise it shows the server event mark
    /// when at least one event is stored.
    /// </summary>
    public void Update_ServerEvent()
    {
        CHeroStateWindow Wnd = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.WINDOW_HERO_STATE);
        if (Wnd == null) { return; }

        bool bVisible = true;

        if (m_ServerEvent == null) { bVisible = false; }
        else if (m_ServerEvent.Count <= 0) { bVisible = false; }
        
        Wnd.UpdateServerEvent(bVisible);
    }

    /// <summary>
    /// Joins the start notices of all events, one per line. Types without a text are skipped, and
    /// an empty string is returned when nothing is stored.
    /// </summary>
    public string GetServerEventNoticeAll()
    {
        StringBuilder sbBuilder = new StringBuilder();

        if (m_ServerEvent == null) { return sbBuilder.ToString(); }

        var enumer = m_ServerEvent.GetEnumerator();
        while (enumer.MoveNext())
        {
            ServerEventInfo Info = enumer.Current.Value;
            string strNotic = GetServerEventNotice(Info, false);

            if (!string.IsNullOrEmpty(strNotic))
            {
                if(sbBuilder.Length > 0) { sbBuilder.AppendLine(); }
                sbBuilder.Append(strNotic);
            }
        }

        return sbBuilder.ToString();
    }

    public string GetServerEventNotice(ServerEventInfo Info, bool bRemove)
    {
        // The slash is escaped so it is printed literally rather than replaced by the culture's
        // date separator.
        string strDateTime = Info.EndDateTime.ToString("MM\\/dd HH:mm");

        string strNotice = null;

        // Each known type has a start text and an end text, chosen by bRemove; the bonus fills the
        // first placeholder and the end date the second. Unknown types yield null, which callers
        // filter out with IsNullOrEmpty.
        switch((ESERVEREVENT_TYPE)Info.ServerEvent.Type)
        {
            case ESERVEREVENT_TYPE.ITEM:
                {
                    if (bRemove)
                    {
                        strNotice = String.Format(IGlobal.DataMgr.GetInterFaceText(InterfaceList.ET_1600), Info.ServerEvent.Bonus, strDateTime);
                    }
                    else
                    {
                        strNotice = String.Format(IGlobal.DataMgr.GetInterFaceText(InterfaceList.ET_1500), Info.ServerEvent.Bonus, strDateTime);
                    }
                } break;
                
            case ESERVEREVENT_TYPE.EXP:
                {
                    if(bRemove)
                    {
                        strNotice = String.Format(IGlobal.DataMgr.GetInterFaceText(InterfaceList.ET_1601), Info.ServerEvent.Bonus, strDateTime);
                    }
                    else
                    {
                        strNotice = String.Format(IGlobal.DataMgr.GetInterFaceText(InterfaceList.ET_1501), Info.ServerEvent.Bonus, strDateTime);
                    }
                }break;

            case ESERVEREVENT_TYPE.BGEXP:
                {
                    if (bRemove)
                    {
                        strNotice = String.Format(IGlobal.DataMgr.GetInterFaceText(InterfaceList.ET_1602), Info.ServerEvent.Bonus, strDateTime);
                    }
                    else
                    {
                        strNotice = String.Format(IGlobal.DataMgr.GetInterFaceText(InterfaceList.ET_1502), Info.ServerEvent.Bonus, strDateTime);
                    }
                }break;
        }
        return strNotice;
    }
    #endregion

    #endregion

    #region Gift Event
    /// <summary>
    /// Entries are appended without a duplicate check.
    /// </summary>
    public void AddGiftEvenInfo(PacketDataDef.GIFT_INFO Info)
    {
        if (m_GiftInfo == null)
        {
            m_GiftInfo = new System.Collections.Generic.List<PacketDataDef.GIFT_INFO>();
        }

        m_GiftInfo.Add(Info);
    }

    public void RemoveEvenInfoAll()
    {
        if (m_GiftInfo == null) { return; }

        m_GiftInfo.Clear();
    }

    /// <summary>
    /// Removes every entry with this index, not only the first.
    /// </summary>
    public void RemoveEvenInfo(uint Idx)
    {
        if (m_GiftInfo == null) { return; }

        m_GiftInfo.RemoveAll(x => x.Idx == Idx);
    }

    /// <summary>
    /// GIFT_INFO is a value type, so the modified copy has to be written back into the list. Every
    /// entry of the given type is updated.
    /// </summary>
    public void UpdateEvenInfo(ushort Type, byte bRecv)
    {
        if (m_GiftInfo == null) { return; }

        for (int i = 0; i < m_GiftInfo.Count; ++i)
        {
            PacketDataDef.GIFT_INFO Info = m_GiftInfo[i];

            if (m_GiftInfo[i].Type == Type)
            {
                Info.bRecv = bRecv;
                m_GiftInfo[i] = Info;
            }
        }
    }

    /// <summary>
    /// Returns a copy of the first entry with this type, or null.
    /// </summary>
    public PacketDataDef.GIFT_INFO? GetGiftEventInfo(ushort Type)
    {
        if (m_GiftInfo == null) { return null; }

        for (int i = 0; i < m_GiftInfo.Count; ++i)
        {
            if (m_GiftInfo[i].Type == Type)
            {
                return m_GiftInfo[i];
            }
        }

        return null;
    }
    #endregion
}
