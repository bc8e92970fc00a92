/*
 * Builds a list of event tabs and shows the content of whichever tab is picked. The tabs are
 * monthly and seven-day attendance, two purchase-gift tabs present only while their event info
 * exists, one tab per achievement event, and a coupon tab. SetTab fills m_TabGrid and sorts every
 * tab except the coupon one, and OnActive then selects the first cell. Picking a tab goes through
 * SetEventMode, which calls ClearEvent to hide every child window and the shared image view, opens
 * the matching content, and then marks the tab selected. Gift tabs load a CDN image into
 * m_ViewEvent and wire m_ViewEventBtn to the event cash shop; the other types hand off to their
 * own child windows.
 */
using UnityEngine;

public class CEventWindow : CWindow
{
    /// <summary>
    /// Child panels, one per tab kind; ClearEvent hides all four before any of them is opened
    /// again.
    /// </summary>
    public CAchieveEventWindow     m_AchieveEventWin;    // 업적이벤트 
    public CAttendanceWindow       m_AttendanceWin;      // 출석보상
    public CWeekAttendanceWindow   m_WeekAttendWin;      // 주간 출석보상 
    public CCouponWindow           m_CouponWin;			 // 쿠폰 

    // 이벤트 탭
    public UIReuseGrid              m_TabGrid;
    // 이벤트 리스트
    private string                  m_ViewEventUrl;
    /// <summary>
    /// Image view shared by both gift tabs; m_ViewEventUrl keeps the URL last requested for it, so
    /// a texture that arrives late for another tab is ignored.
    /// </summary>
    public UITexture                m_ViewEvent;
    public UIButton                 m_ViewEventBtn;
    public UILabel                  m_InfoLabel;

    protected override void InitWindow()
    {
        // Prepares the grid once; SetTab clears and refills it on every activation.
        m_TabGrid.InitData();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            // Tabs are rebuilt on every activation so new flags and gift or achievement tabs
            // follow current manager state; after the sort the first cell is the first new tab, or
            // the lowest type when none is new.
            SetTab();
            if (m_TabGrid.DataList != null &&
                0 < m_TabGrid.DataList.Count )
            {
                var Data0 = m_TabGrid.DataList[0] as CEventTabCellData;
                SelectCell_TabBtn(Data0);
            }
        }
        else
        {
            // On close, the bottom bar's attendance button is refreshed so it matches the
            // attendance state left by this window.
            CBottomWindow BottomWin = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);
            if (BottomWin != null)
            {
                BottomWin.UpdateAttendBtnState();
            }
        }
    }

    // 탭 셋팅 
    private void SetTab()
    {
        // Dropping the old tabs keeps repeated activations from duplicating them.
        m_TabGrid.ClearItem(false);

        // 출석 이벤트
        SetAddTab(EEVENT_WIN_TYPE.ATTENDANCE);

        // 7일 출석 이벤트
        SetAddTab(EEVENT_WIN_TYPE.ATTENDANCE_WEEK);

        // 구매선물 이벤트 - 구매 찬스
        if (IsGiftEventCashBuy())
            SetAddTab(EEVENT_WIN_TYPE.GIFT_EVENT_CASH);

        // 구매선물 이벤트 - 2배 세일
        if (IsGiftEventCashBuyDouble())
            SetAddTab(EEVENT_WIN_TYPE.GIFT_EVENT_CASH_DOUBLE);

        // 받지 않은 업적 이벤트 
        var EventInfo = Global.AchieveMgr.Get_Event_AchieveEventInfo();
        if (EventInfo != null)
        {
            // One tab per achievement entry, carrying the banner number for its title image and
            // the event index as m_Data; SetEventMode and SetAddTab later unbox m_Data as uint.
            for (var e = EventInfo.GetEnumerator(); e.MoveNext(); )
            {
                SetAddTab(EEVENT_WIN_TYPE.ACHIEVE, Banner:e.Current.Value.Banner, Data:e.Current.Value.EventIdx);
            }
        }

        // 이벤트 순서 정렬
        if (m_TabGrid.DataList != null &&
            0 < m_TabGrid.DataList.Count )
        {
            // Sorting happens before the coupon tab is added, so the coupon tab always ends up
            // last whatever its new flag.
            m_TabGrid.DataList.Sort(EventBtnSort);
        }

        // 쿠폰 이벤트 
        SetAddTab(EEVENT_WIN_TYPE.COUPON);
        
        // Pushes the finished list to the visible cells in one pass.
        m_TabGrid.UpdateAllCellData();
    }
    /// <summary>
    /// Banner feeds only the achievement title URL; Data is null for every tab except achievement
    /// ones, and SetEventMode turns that null into event id 0.
    /// </summary>
    private void SetAddTab(EEVENT_WIN_TYPE Type, short Banner = 0, object Data = null)
    {
        var Temp = new CEventTabCellData();

        Temp.m_Type     = Type;
        Temp.m_Win      = this;
        // m_bUrl tells the cell whether m_Title is display text or an image URL.
        Temp.m_Title    = SetTitle(Type, Banner, out Temp.m_bUrl);
        Temp.m_Data     = Data;

        switch(Temp.m_Type)
        {
            case EEVENT_WIN_TYPE.ATTENDANCE:        Temp.m_New = Is_New_Mounth();   break;
            case EEVENT_WIN_TYPE.ATTENDANCE_WEEK:   Temp.m_New = Is_New_Week();     break;
            case EEVENT_WIN_TYPE.ACHIEVE:           Temp.m_New = Global.AchieveMgr.IsAchieveEventRecv((uint)Temp.m_Data); break;
        }

        m_TabGrid.AddItem(Temp, false);
    }
    // 이벤트 탭 정렬 규칙 
    private int EventBtnSort(IReuseCellData x, IReuseCellData y)
    {
        // List.Sort is not stable, so achievement tabs that share both the new flag and the type
        // may come out in any order.
        var LhsTemp = x as CEventTabCellData;
        var RhsTemp = y as CEventTabCellData;

        // New tabs sort ahead of the others; tabs alike in that sort by type.
        if (LhsTemp.m_New != RhsTemp.m_New)
            return LhsTemp.m_New ? -1 : 1;
        else
        {
            if (LhsTemp.m_Type < RhsTemp.m_Type)
                return -1;
            else if (LhsTemp.m_Type > RhsTemp.m_Type)
                return 1;
        }
        return 0;
    }
    /// <summary>
    /// Attendance and coupon tabs get interface text with IsUrl false; gift and achievement tabs
    /// set IsUrl and get the title image URL. Any other type also falls through to SetTitleUrl,
    /// which then yields only the CDN base with IsUrl still false.
    /// </summary>
    private string SetTitle(EEVENT_WIN_TYPE eType, short Banner, out bool IsUrl)
    {
        IsUrl = false;

        switch (eType)
        {
            case EEVENT_WIN_TYPE.ATTENDANCE:        return IGlobal.DataMgr.GetInterFaceText(3903);  // "출석"
            case EEVENT_WIN_TYPE.ATTENDANCE_WEEK:   return IGlobal.DataMgr.GetInterFaceText(3904);  // "7일 연속 출석"
            case EEVENT_WIN_TYPE.COUPON:            return IGlobal.DataMgr.GetInterFaceText(3906);  // "쿠폰"

            case EEVENT_WIN_TYPE.GIFT_EVENT_CASH:
            case EEVENT_WIN_TYPE.GIFT_EVENT_CASH_DOUBLE:
            case EEVENT_WIN_TYPE.ACHIEVE:
                {
                    IsUrl = true;
                }
                break;
        }

        return SetTitleUrl(eType, Banner);
    }
    /// <summary>
    /// Title images use the _t suffix under CDN/language/folder; for example, language code en with
    /// banner 12 gives the CDN base followed by /en/achieve/12_t.jpg.
    /// </summary>
    private string SetTitleUrl(EEVENT_WIN_TYPE eType, short Banner)
    {
        var sUrl = new System.Text.StringBuilder();
        sUrl.AppendFormat("{0}", GlobalUtill.GetEventCDN());

        var EXT = "jpg";

        switch (eType)
        {
            case EEVENT_WIN_TYPE.GIFT_EVENT_CASH:           sUrl.AppendFormat("/{0}/{1}/{2}_t.{3}", GlobalLocal.ISOLanguageCode, "gift", "cash0", EXT); break;
            case EEVENT_WIN_TYPE.GIFT_EVENT_CASH_DOUBLE:    sUrl.AppendFormat("/{0}/{1}/{2}_t.{3}", GlobalLocal.ISOLanguageCode, "gift", "cash1", EXT); break;
            case EEVENT_WIN_TYPE.ACHIEVE:                   sUrl.AppendFormat("/{0}/{1}/{2}_t.{3}", GlobalLocal.ISOLanguageCode, "achieve", Banner, EXT)   ; break;
        }
        return sUrl.ToString();
    }

    // 이벤트 컨텐츠 URL 
    private string SetContentUrl(EEVENT_WIN_TYPE eType, uint EventId)
    {
        // SetAchieveEvent passes the banner number as EventId, so banner 12 with language en gives
        // the CDN base plus /en/achieve/12_c.jpg; the gift tabs ignore EventId.
        var sUrl = new System.Text.StringBuilder();

        sUrl.AppendFormat("{0}", GlobalUtill.GetEventCDN());

        var EXT = "jpg";

        switch (eType)
        {
            case EEVENT_WIN_TYPE.GIFT_EVENT_CASH:           sUrl.AppendFormat("/{0}/{1}/{2}_c.{3}", GlobalLocal.ISOLanguageCode, "gift", "cash0", EXT); break;
            case EEVENT_WIN_TYPE.GIFT_EVENT_CASH_DOUBLE:    sUrl.AppendFormat("/{0}/{1}/{2}_c.{3}", GlobalLocal.ISOLanguageCode, "gift", "cash1", EXT); break;
            case EEVENT_WIN_TYPE.ACHIEVE:                   sUrl.AppendFormat("/{0}/{1}/{2}_c.{3}", GlobalLocal.ISOLanguageCode, "achieve", EventId, EXT)   ; break;
        }
        return sUrl.ToString();
    }

    public void SelectCell_TabBtn(IReuseCellData CellData)
    {
        // Entry point for tab cell clicks and for the first pick made by OnActive.
        var Temp = CellData as CEventTabCellData;
        SetEventMode(Temp.m_Type, Temp.m_Data);
    }
    /// <summary>
    /// Matches the cell by reference, marks it selected and clears its new flag; every other cell
    /// is deselected but keeps its new flag.
    /// </summary>
    private void SetTabSelect(IReuseCellData CellData)
    {
        if (m_TabGrid.DataList != null)
        {
            for (int i = 0; i < m_TabGrid.DataList.Count; i++)
            {
                if (CellData == m_TabGrid.DataList[i])
                {
                    var Temp = m_TabGrid.DataList[i] as CEventTabCellData;
                    Temp.m_Select = true;
                    Temp.m_New    = false;
                }
                else
                {
                    var Temp = m_TabGrid.DataList[i] as CEventTabCellData;
                    Temp.m_Select = false;
                }
            }
        }
        m_TabGrid.UpdateAllCellData();
    }
    /// <summary>
    /// With a nonzero EventID only the achievement tab whose m_Data equals it is selected; with
    /// zero every tab of that type is selected. New flags are cleared only on selected tabs, and
    /// all other tabs are deselected.
    /// </summary>
    private void SetTabSelect(EEVENT_WIN_TYPE Type, uint EventID)
    {
        if (m_TabGrid.DataList != null)
        {
            for (int i = 0; i < m_TabGrid.DataList.Count; i++)
            {
                var Temp = m_TabGrid.DataList[i] as CEventTabCellData;
                if (Temp.m_Type == Type)
                {
                    if (EventID != 0)
                    {
                        if (Temp.m_Data != null && (uint)Temp.m_Data == EventID)
                        {
                            Temp.m_Select = true;
                            Temp.m_New    = false;
                        }
                        else
                            Temp.m_Select = false;
                    }
                    else
                    {
                        Temp.m_Select = true;
                        Temp.m_New    = false;
                    }
                    
                }
                else
                {
                    Temp.m_Select = false;
                }
            }
        }
        m_TabGrid.UpdateAllCellData();
    }

    /// <summary>
    /// True when there is no monthly attendance info, or when IsRecv or IsNewAttendRecvforDirect
    /// reports true for the monthly type; Is_New_Week runs the same three checks for the weekly
    /// type.
    /// </summary>
    private bool Is_New_Mounth()
    {
        if (!Global.AttendanceMgr.IsAttendInfo((int)ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH) ||
            Global.AttendanceMgr.IsRecv((ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH)      ||
            Global.AttendanceMgr.IsNewAttendRecvforDirect((ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH))
        {
            return true;
        }
        return false;
    }
    private bool Is_New_Week()
    {
        if (!Global.AttendanceMgr.IsAttendInfo((int)ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK) ||
            Global.AttendanceMgr.IsRecv((ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK) ||
            Global.AttendanceMgr.IsNewAttendRecvforDirect((ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK))
        {
            return true;
        }
        return false;
    }
    private bool IsGiftEventCashBuy()
    {
        if (Global.EventMgr.GetGiftEventInfo((ushort)EGIFTEVENT.GiftEvent_Cash_Buy) != null)
            return true;
        return false;
    }
    private bool IsGiftEventCashBuyDouble()
    {
        // Only entry 0 is checked, the same entry SetGiftEventCashBuyDouble reads, so the tab and
        // its content agree.
        if (Global.CashShopMgr.GetCashItemEventInfo(0) != null)
            return true;
        return false;
    }

    /// <summary>
    /// Each Set method starts from this empty view. Without onClick.Clear, reopening a gift tab
    /// would add its delegate a second time and the button would fire twice.
    /// </summary>
    private void ClearEvent()
    {
        m_AchieveEventWin.SetActiveWindow(false);
        m_AttendanceWin.SetActiveWindow(false);
        m_WeekAttendWin.SetActiveWindow(false);
        m_CouponWin.SetActiveWindow(false);

        GlobalUtill.GameObjectActive(m_ViewEvent, false);

        m_ViewEventBtn.onClick.Clear();
        m_InfoLabel.text = string.Empty;

        // Stops only a coroutine started by that name on this component; loads through
        // CNetTextureManager are guarded instead by the URL check in their callbacks.
        StopCoroutine("CO_LoadWWWTexture");
    }

    public void SetEventMode(EEVENT_WIN_TYPE eType, object Data)
    {
        switch (eType)
        {
            case EEVENT_WIN_TYPE.GIFT_EVENT_CASH:           SetGiftEventCashBuy();      break;
            case EEVENT_WIN_TYPE.GIFT_EVENT_CASH_DOUBLE:    SetGiftEventCashBuyDouble();break;
            case EEVENT_WIN_TYPE.ATTENDANCE:                SetAttendanceReward();      break;
            case EEVENT_WIN_TYPE.ATTENDANCE_WEEK:           SetAttendanceWeekReward();  break;
            case EEVENT_WIN_TYPE.ACHIEVE:                   SetAchieveEvent((uint)Data);break;
            case EEVENT_WIN_TYPE.COUPON:                    SetCoupon();                break;
        }

        // Selection runs after the content switch; a null Data becomes 0, which selects every tab
        // of eType.
        SetTabSelect(eType, Data==null?0:(uint)Data);
    }

    private void SetGiftEventCashBuy()
    {
        ClearEvent();

        var Info = Global.EventMgr.GetGiftEventInfo((ushort)EGIFTEVENT.GiftEvent_Cash_Buy);
        if (Info != null)
        {
            GlobalUtill.GameObjectActive(m_ViewEvent, true);
            m_ViewEventUrl = SetContentUrl(EEVENT_WIN_TYPE.GIFT_EVENT_CASH, 0);
            // The callback can arrive after another tab was picked; comparing with the current
            // m_ViewEventUrl keeps a stale texture from replacing the newer one.
            CNetTextureManager.Instance.LoadTexture(m_ViewEventUrl, false, (string url, Texture2D texture) =>
                {
                    if (string.Equals(url, m_ViewEventUrl))
                        m_ViewEvent.mainTexture = texture;
                });

            // Once bRecv reaches the E_CASH_Get_TYPE setting value, the button is hidden and the
            // info text is shown; otherwise the button opens the event cash shop.
            if (Info.Value.bRecv >= (int)PacketDataDef.GIFT_CASHBUY.ECASHSETTING.E_CASH_Get_TYPE)
            {
                GlobalUtill.GameObjectActive(m_ViewEventBtn.gameObject, false);

                m_InfoLabel.text = IGlobal.DataMgr.GetInterFaceText(3918);
            }
            else
            {
                GlobalUtill.GameObjectActive(m_ViewEventBtn.gameObject, true);

                // EventDelegate binds by method name, so renaming OnClickGiftEventCashBuy breaks
                // this binding without any compile error.
                var GiftBoxEvent = new EventDelegate(this, "OnClickGiftEventCashBuy");
                m_ViewEventBtn.onClick.Add(GiftBoxEvent);
            }
        }
    }

    private void SetGiftEventCashBuyDouble()
    {
        ClearEvent();

        var Info = Global.CashShopMgr.GetCashItemEventInfo(0);
        if (Info != null)
        {
            GlobalUtill.GameObjectActive(m_ViewEvent, true);
            m_ViewEventUrl = SetContentUrl(EEVENT_WIN_TYPE.GIFT_EVENT_CASH_DOUBLE, 0);
            CNetTextureManager.Instance.LoadTexture(m_ViewEventUrl, false, (string url, Texture2D texture) =>
                {
                    if (string.Equals(url, m_ViewEventUrl))
                        m_ViewEvent.mainTexture = texture;
                });


            // When Count equals MaxCount the button is hidden and the info text is shown instead.
            if (Info.Value.MaxCount == Info.Value.Count)
            {
                GlobalUtill.GameObjectActive(m_ViewEventBtn.gameObject, false);
                m_InfoLabel.text = IGlobal.DataMgr.GetInterFaceText(3918);
            }
            else
            {
                GlobalUtill.GameObjectActive(m_ViewEventBtn.gameObject, true);

                var GiftBoxDoubleEvent = new EventDelegate(this, "OnClickGiftEventCashBuyDouble");
                m_ViewEventBtn.onClick.Add(GiftBoxDoubleEvent);
            }
        }
    }

    private void SetAttendanceReward()
    {
        ClearEvent();

        m_AttendanceWin.SetActiveWindow(true);
    }
    private void SetAttendanceWeekReward()
    {
        ClearEvent();

        m_WeekAttendWin.SetActiveWindow(true);
    }

    private void SetCoupon()
    {
        ClearEvent();

        m_CouponWin.SetActiveWindow(true);
    }

    private void SetAchieveEvent(uint EventId)
    {
        ClearEvent();
        m_AchieveEventWin.SetActiveWindow(true);
        // The child receives the event index, while its image URL is built from that event's
        // banner number.
        m_AchieveEventWin.SetAchieveData(EventId);

        var EventInfo = Global.AchieveMgr.Get_Event_AchieveEventInfo(EventId);
        if (EventInfo != null)
        {
            m_AchieveEventWin.SetView(SetContentUrl(EEVENT_WIN_TYPE.ACHIEVE, (uint)EventInfo.Value.Banner));
        }
    }

    /// <summary>
    /// Both gift buttons open the hero menu's event cash shop on the all-gift category and activate
    /// the menu first when it is inactive.
    /// </summary>
    public void OnClickGiftEventCashBuy()
    {
        var HeroMenu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        if (HeroMenu != null)
        {
            if (!HeroMenu.IsActive())
                HeroMenu.SetActiveWindow(true);

            HeroMenu.OnShowCashShopbyCategory(ECASHSHOP_TYPE.EVENT, ECASHSHOP_CATEGORY_TYPE.GIFT_ALL);
        }
    }
    public void OnClickGiftEventCashBuyDouble()
    {
        var HeroMenu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        if (HeroMenu != null)
        {
            if (!HeroMenu.IsActive())
                HeroMenu.SetActiveWindow(true);

            HeroMenu.OnShowCashShopbyCategory(ECASHSHOP_TYPE.EVENT, ECASHSHOP_CATEGORY_TYPE.GIFT_ALL);
        }
    }

    /// <summary>
    /// After a removal the event's tab may no longer exist, so the tabs are rebuilt and the view
    /// falls back to monthly attendance; the achievement child is refreshed only while it is
    /// active.
    /// </summary>
    public void UpdateAchieveEvent(bool EventRemove)
    {
        if (EventRemove)
        {
            SetTab();
            SetEventMode(EEVENT_WIN_TYPE.ATTENDANCE, null);
        }

        if (m_AchieveEventWin.IsActive())
            m_AchieveEventWin.UpdateUI();
    }
}
