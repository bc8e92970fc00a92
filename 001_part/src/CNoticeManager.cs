/// <summary>
/// Keeps per-category lists of pending notice alarms in one dictionary keyed by alarm type, and
/// keeps the notice-list window's per-type counts and visibility in step with those lists. Alarms
/// are added with an optional expiry time, removed by value, by subtype, by subtype plus payload,
/// or all at once, and expired ones are dropped when UpdateAlarmDelete runs. SetFunction is the
/// entry point when an alarm is acted on: it sends the alarm to a per-type handler that opens the
/// matching game window or a confirmation box, and then removes the alarm. Most removal paths end
/// in CloseNoticeListWindow, which hides the list window once every category is empty. Separate
/// helpers forward transient messages, such as item, booty, quest, experience, point and pop-up
/// notices, to their own windows, activating each window first if needed.
/// </summary>
public class CNoticeManager {
    /// <summary>
    /// Source of alarm ids; post-incremented on every add, so ids rise from 0 and, being a uint,
    /// wrap to 0 after 4294967295 in the default unchecked context.
    /// </summary>
    private uint m_IdGenerator;
    /// <summary>
    /// One list per alarm type. A key is created on the first add for that type and stays, possibly
    /// with an empty list, until AlarmDelete or Clear empties the whole dictionary.
    /// </summary>
    private System.Collections.Generic.Dictionary<ENoticeAlarmType, System.Collections.Generic.List<SNoticeAlarm>> m_NoticeAlarms = new System.Collections.Generic.Dictionary<ENoticeAlarmType, System.Collections.Generic.List<SNoticeAlarm>>((System.Collections.Generic.IEqualityComparer<ENoticeAlarmType>)new CNoticeManager.NoticeAlramComparer());
    public CNoticeManager() {
    }
    /// <summary>
    /// Stores the alarm first and only then touches the UI, so the alarm is kept even when the UI
    /// steps are skipped. A DeleteTime of 0 means the alarm never expires; any other value is an
    /// offset in seconds from now.
    /// </summary>
    public void AddNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, string NoticeStr, object Data, float DeleteTime = 0f, bool bUIUpdate = true, bool bUIOpen = true) {
        SNoticeAlarm alarm;
        alarm.m_Id = m_IdGenerator++;
        alarm.m_NoticeMsg = NoticeStr;
        alarm.m_Type = Type;
        alarm.m_SubType = SubType;
        alarm.m_Data = Data;
        if (DeleteTime != 0f) {
            // Absolute expiry on the Unity clock, e.g. Time.time 120 and DeleteTime 5 give 125.
            // UpdateAlarmDelete removes the alarm once Time.time reaches that value, and a
            // negative offset gives a time already in the past.
            alarm.m_DeleteTime = UnityEngine.Time.time + DeleteTime;
        }
        else {
            alarm.m_DeleteTime = 0f;
        }
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            m_NoticeAlarms.Add(Type, new System.Collections.Generic.List<SNoticeAlarm>());
        }
        m_NoticeAlarms[Type].Add(alarm);
        // During a map change the alarm stays stored but no window is updated; UpdateNoticeAlarm
        // can push all counts to the window later.
        if (Global.HERO != null && Global.HERO.ObjectState.IsMapchange) {
            return;
        }
        if (bUIUpdate) {
            CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
            if (activeWindow != null) {
                // The list window is only made visible here if IsShowNoticeAlarms allows it, while
                // the counts below are refreshed on any existing window instance either way.
                if (!activeWindow.IsActive() && IsShowNoticeAlarms()) {
                    activeWindow.SetActiveWindow(true);
                }
                activeWindow.UIReset();
                // Sends the new total for this type only; the counts of other types are left as
                // the window already has them.
                activeWindow.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);
                if (bUIOpen) {
                    CHeroMenuWindow window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    // The per-type action on the list window runs only when the hero menu is
                    // missing or hidden. MAIL, SYSTEM, WHISPER and any other type fall through the
                    // switch with no action.
                    if (window == null || window != null && !window.IsActive()) {
                        switch (Type) {
                            case ENoticeAlarmType.INVITE:
                                activeWindow.OnInvite();
                                break;
                            case ENoticeAlarmType.PARTY:
                                activeWindow.OnParty();
                                break;
                            case ENoticeAlarmType.GUILD:
                                activeWindow.OnGuild();
                                break;
                            case ENoticeAlarmType.COMMUNITY:
                                activeWindow.OnCommunity();
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forces the list window visible without the IsShowNoticeAlarms checks, then pushes the count
    /// of every stored type, including 0 for types whose list has emptied.
    /// </summary>
    public void UpdateNoticeAlarm() {
        CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
        if (activeWindow != null) {
            if (!activeWindow.IsActive()) {
                activeWindow.SetActiveWindow(true);
            }
            activeWindow.UIReset();
            System.Collections.Generic.Dictionary<ENoticeAlarmType, System.Collections.Generic.List<SNoticeAlarm>>.Enumerator enumerator = m_NoticeAlarms.GetEnumerator();
            while (enumerator.MoveNext()) {
                activeWindow.SetAlarm((int)enumerator.Current.Key, enumerator.Current.Value.Count);
            }
        }
    }

    /// <summary>
    /// Treats an empty dictionary the same as a dictionary whose lists are all empty, and hides the
    /// list window in both cases. Nothing happens while any single alarm remains.
    /// </summary>
    private void CloseNoticeListWindow() {
        bool bEmpty = true;
        System.Collections.Generic.Dictionary<ENoticeAlarmType, System.Collections.Generic.List<SNoticeAlarm>>.Enumerator enumerator = m_NoticeAlarms.GetEnumerator();
        while (enumerator.MoveNext()) {
            // Stops at the first non-empty list, since one remaining alarm is enough to keep the
            // window open.
            if (enumerator.Current.Value.Count != 0) {
                bEmpty = false;
                break;
            }
        }
        if (bEmpty) {
            CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
            if (activeWindow != null) {
                activeWindow.SetActiveWindow(false);
            }
        }
    }

    /// <summary>
    /// Empties every category and reports a count of 0 for each, so the window's badges drop to
    /// zero before the dictionary loses its keys. The window is reset but not hidden.
    /// </summary>
    public void AlarmDelete() {
        CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
        System.Collections.Generic.Dictionary<ENoticeAlarmType, System.Collections.Generic.List<SNoticeAlarm>>.Enumerator enumerator = m_NoticeAlarms.GetEnumerator();
        while (enumerator.MoveNext()) {
            System.Collections.Generic.List<SNoticeAlarm> alarms = enumerator.Current.Value;
            // Clearing a value list while enumerating is allowed because the dictionary itself is
            // not changed until the loop has finished.
            alarms.Clear();
            if (activeWindow != null) {
                activeWindow.SetAlarm((int)enumerator.Current.Key, alarms.Count);
            }
        }
        // Removing the keys must wait until after enumeration; clearing the dictionary inside the
        // loop would invalidate the enumerator.
        m_NoticeAlarms.Clear();
        if (activeWindow != null) {
            activeWindow.UIReset();
        }
    }

    /// <summary>
    /// Drops alarms whose expiry time has passed, then hides the list window if that left every
    /// list empty. It does nothing at all while the list window does not exist, so expired alarms
    /// stay stored until a window is present.
    /// </summary>
    public void UpdateAlarmDelete() {
        CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
        if (activeWindow == null) {
            return;
        }
        // Set once and never reset. After the first removal, every type enumerated from then on
        // also has its count pushed, whether or not it lost an alarm itself.
        bool bDeleted = false;
        System.Collections.Generic.Dictionary<ENoticeAlarmType, System.Collections.Generic.List<SNoticeAlarm>>.Enumerator enumerator = m_NoticeAlarms.GetEnumerator();
        while (enumerator.MoveNext()) {
            System.Collections.Generic.List<SNoticeAlarm> alarms = enumerator.Current.Value;
            for (int i = 0; i < alarms.Count; i++) {
                // An expiry of 0 marks a permanent alarm that only the explicit delete methods
                // remove.
                if (alarms[i].m_DeleteTime != 0f) {
                    if (alarms[i].m_DeleteTime <= UnityEngine.Time.time) {
                        bDeleted = true;
                        alarms.RemoveAt(i);
                        // Steps back after RemoveAt so the element shifted into slot i is checked
                        // next; e.g. with expired items at 0 and 1, both are removed.
                        i--;
                    }
                }
            }
            if (bDeleted) {
                activeWindow.SetAlarm((int)enumerator.Current.Key, alarms.Count);
            }
        }
        if (bDeleted) {
            activeWindow.UIReset();
        }
        CloseNoticeListWindow();
    }

    /// <summary>
    /// Removes the first entry in that type's list that the list considers equal to the given
    /// value. AlarmData must hold a value, because .Value is read unconditionally. An unknown type
    /// returns before the close check runs.
    /// </summary>
    public void DeleteNoticeAlarm(SNoticeAlarm? AlarmData, bool bUIUpdate = true) {
        if (!m_NoticeAlarms.ContainsKey(AlarmData.Value.m_Type)) {
            return;
        }
        // The type key stays even if this empties the list, so GetNoticeAlarm returns an empty
        // list rather than null from then on.
        m_NoticeAlarms[AlarmData.Value.m_Type].Remove(AlarmData.Value);
        if (bUIUpdate) {
            CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
            if (activeWindow != null) {
                activeWindow.UIReset();
                activeWindow.SetAlarm((int)AlarmData.Value.m_Type, m_NoticeAlarms[AlarmData.Value.m_Type].Count);
            }
        }
        CloseNoticeListWindow();
    }

    /// <summary>
    /// Removes every alarm of the type that has the given subtype, not just the first, then
    /// refreshes that type's count and hides the window if all lists are now empty.
    /// </summary>
    public void DeleteNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, bool bUIUpdate = true) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return;
        }
        // Index walk with i-- after each removal, so adjacent matches are all removed; Count is
        // read again on each pass.
        for (int i = 0; i < m_NoticeAlarms[Type].Count; i++) {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType) {
                m_NoticeAlarms[Type].RemoveAt(i);
                i--;
            }
        }
        if (bUIUpdate) {
            CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
            if (activeWindow != null) {
                activeWindow.UIReset();
                activeWindow.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);
            }
        }
        CloseNoticeListWindow();
    }

    /// <summary>
    /// Like the subtype overload, but an alarm is removed only when its payload also matches.
    /// </summary>
    public void DeleteNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, object Data, bool bUIUpdate = true) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return;
        }
        for (int i = 0; i < m_NoticeAlarms[Type].Count; i++) {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType) {
                // The static object.Equals treats two nulls as equal and otherwise calls the
                // stored payload's Equals, so boxed value payloads match by value.
                if (object.Equals((object)m_NoticeAlarms[Type][i].m_Data, Data)) {
                    m_NoticeAlarms[Type].RemoveAt(i);
                    i--;
                }
            }
        }
        if (bUIUpdate) {
            CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
            if (activeWindow != null) {
                activeWindow.UIReset();
                activeWindow.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);
            }
        }
        CloseNoticeListWindow();
    }

    /// <summary>
    /// True as soon as any alarm of the type has the subtype; false for an unknown type or when no
    /// alarm matches.
    /// </summary>
    public bool IsNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return false;
        }
        for (int i = 0; i < m_NoticeAlarms[Type].Count; i++) {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same search as the overload above, with the payload also compared through object.Equals.
    /// </summary>
    public bool IsNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, object Data) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return false;
        }
        for (int i = 0; i < m_NoticeAlarms[Type].Count; i++) {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType) {
                if (object.Equals((object)m_NoticeAlarms[Type][i].m_Data, Data)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the stored list itself, so changes a caller makes to it change this manager's state
    /// without any window refresh. Returns null only when the type has never been added since the
    /// last full clear.
    /// </summary>
    public System.Collections.Generic.List<SNoticeAlarm> GetNoticeAlarm(ENoticeAlarmType Type) {
        if (!m_NoticeAlarms.ContainsKey(Type)) {
            return null;
        }
        return m_NoticeAlarms[Type];
    }

    /// <summary>
    /// Runs the type's handler and then removes the alarm by value. INVITE is the exception: its
    /// alarms are removed only inside ActionInviteDungeon once a join request is sent. MAIL and
    /// SYSTEM handlers have already removed every alarm with the same type and subtype, so the
    /// later removal by value finds nothing left to remove.
    /// </summary>
    public void SetFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_Type) {
            case ENoticeAlarmType.MAIL:
                SetMailSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.PARTY:
                SetPartSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.GUILD:
                SetGuildSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.COMMUNITY:
                SetCommunitySubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.INVITE:
                SetInviteSubFunction(AlarmData);
                break;
            case ENoticeAlarmType.SYSTEM:
                SetSystemSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            case ENoticeAlarmType.WHISPER:
                SetWhisperSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData, true);
                break;
            default:
                DeleteNoticeAlarm(AlarmData, true);
                break;
        }
    }

    /// <summary>
    /// PARTY_ASKLEADER has no action, so acting on it only removes the alarm in SetFunction.
    /// </summary>
    private void SetPartSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.PARTY_ASKLEADER:
                break;
            case ENoticeAlarmSubType.PARTY_INVITED:
                ActionPartyInvite(AlarmData);
                break;
        }
    }

    /// <summary>
    /// m_Data must hold a boxed PacketDataDef.PARTYMEMBER_INFO, because the cast fails on any other
    /// payload. The captured MemberInfo lets the callback answer after this method has returned,
    /// and SetFunction has already removed the alarm by then.
    /// </summary>
    private void ActionPartyInvite(SNoticeAlarm? AlarmData) {
        PacketDataDef.PARTYMEMBER_INFO MemberInfo = (PacketDataDef.PARTYMEMBER_INFO)AlarmData.Value.m_Data;
        CMsgBox3Btn msgBox3Btn = Global.WindowMgr.CreateMsgBox3Btn(AlarmData.Value.m_NoticeMsg, IGlobal.DataMgr.GetInterFaceText(106u), IGlobal.DataMgr.GetInterFaceText(3020u), IGlobal.DataMgr.GetInterFaceText(105u),null, delegate(EMsgBox3Btn_Result Result) {
            switch (Result) {
                case EMsgBox3Btn_Result.LEFT:
                    // The left and right buttons send the same answer call and differ only in the
                    // trailing value, 0 or 1.
                    Global.NetworkMgr.AnsJoinParty(MemberInfo, 0);
                    break;
                case EMsgBox3Btn_Result.SECOND:
                    // The character view request is skipped while the VIEW network lock is held,
                    // so repeated clicks do not send overlapping requests.
                    if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW)) {
                        Global.NetworkMgr.ReqViewCharacterInfo(MemberInfo.Idx);
                    }
                    break;
                case EMsgBox3Btn_Result.RIGHT:
                    Global.NetworkMgr.AnsJoinParty(MemberInfo, 1);
                    break;
            }
        });
        msgBox3Btn.SetClose(true, false, true);
    }

    /// <summary>
    /// The invited and applicant cases open the guild page of the hero menu, and the applicant case
    /// then switches the guild window to toggle 1. Approval asks for a yes/no answer.
    /// </summary>
    private void SetGuildSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.GUILD_INVITED:
                CHeroMenuWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow) {
                    if (!dynamicWindow.IsActive()) {
                        dynamicWindow.SetActiveWindow(true);
                    }
                    dynamicWindow.OnShowGuild();
                }
                break;
            case ENoticeAlarmSubType.GUILD_APPLICANT:
                CHeroMenuWindow dynamicWindow2 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow2) {
                    if (!dynamicWindow2.IsActive()) {
                        dynamicWindow2.SetActiveWindow(true);
                    }
                    dynamicWindow2.OnShowGuild();
                    // The guild window is looked up only after OnShowGuild, and the toggle is set
                    // only if that window is now active.
                    CGuildWindow activeWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GUILD_WIN);
                    if (null != activeWindow && activeWindow.IsActive()) {
                        activeWindow.SetToggle(1);
                    }
                }
                break;
            case ENoticeAlarmSubType.GUILD_APPROVAL:
                ActionGuildInvite(AlarmData);
                break;
        }
    }

    /// <summary>
    /// m_Data must hold a boxed PacketDef.REQ_INVITEGUILD. SetFunction removes this alarm by value
    /// as soon as the box is shown, before the player answers.
    /// </summary>
    private void ActionGuildInvite(SNoticeAlarm? AlarmData) {
        PacketDef.REQ_INVITEGUILD Data = (PacketDef.REQ_INVITEGUILD)AlarmData.Value.m_Data;
        Global.WindowMgr.CreateMsgBox(AlarmData.Value.m_NoticeMsg, EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO,null, delegate(bool bResult) {
            // The answer goes out for both choices, with 1 for yes and 0 for no, together with the
            // inviter's character index and the guild index.
            Global.NetworkMgr.AnsInviteGuild(Data.CharacterIdx, bResult ? ((byte)1) : ((byte)0), Data.GuildIdx);
            if (bResult) {
                // On yes, every remaining GUILD_APPROVAL alarm is also removed, not only the one
                // that opened this box.
                DeleteNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.GUILD_APPROVAL);
            }
        });
    }

    private void SetCommunitySubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.COMMUNITY_INVITED:
                break;
            case ENoticeAlarmSubType.COMMUNITY_INVITE:
                ActionFriendInvite(AlarmData);
                break;
            case ENoticeAlarmSubType.COMMUNITY_DUNGEON:
                ActionCommunityDungeon(AlarmData);
                break;
        }
    }

    /// <summary>
    /// A blocked or already-friended sender gets a pop-up text and no dialog; SetFunction still
    /// removes the alarm afterwards in those cases.
    /// </summary>
    private void ActionFriendInvite(SNoticeAlarm? AlarmData) {
        // m_Data must hold a boxed PacketDef.REQ_INSERTFRIEND.
        PacketDef.REQ_INSERTFRIEND Data = (PacketDef.REQ_INSERTFRIEND)AlarmData.Value.m_Data;
        if (Global.FriendMgr.IsBlockUser(Data.FriendInfo.Idx)) {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(684u));
            return;
        }
        if (Global.FriendMgr.IsFriend(Data.FriendInfo.Idx)) {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(685u));
            return;
        }
        CMsgBox3Btn msgBox3Btn = Global.WindowMgr.CreateMsgBox3Btn(AlarmData.Value.m_NoticeMsg, IGlobal.DataMgr.GetInterFaceText(106u), IGlobal.DataMgr.GetInterFaceText(3020u), IGlobal.DataMgr.GetInterFaceText(105u),null, delegate(EMsgBox3Btn_Result Result) {
            switch (Result) {
                case EMsgBox3Btn_Result.LEFT:
                    // As in the party box, the left and right buttons differ only in the 0 or 1
                    // passed with the friend info.
                    Global.NetworkMgr.AnsInsertFriend(Data.FriendInfo, 0);
                    break;
                case EMsgBox3Btn_Result.SECOND:
                    if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW)) {
                        Global.NetworkMgr.ReqViewCharacterInfo(Data.FriendInfo.Idx);
                    }
                    break;
                case EMsgBox3Btn_Result.RIGHT:
                    Global.NetworkMgr.AnsInsertFriend(Data.FriendInfo, 1);
                    break;
            }
        });
        msgBox3Btn.SetClose(true, false, true);
    }

    /// <summary>
    /// Opens the hero menu and, for the four known dungeon types, the matching tab with that
    /// dungeon selected. m_Data must be a boxed ushort exactly, since unboxing to ushort fails on
    /// any other boxed type.
    /// </summary>
    private void ActionCommunityDungeon(SNoticeAlarm? AlarmData) {
        ushort DefId = (ushort)AlarmData.Value.m_Data;
        SIndunDEF? indunDef = IGlobal.DataMgr.GetIndunDef(DefId);
        CHeroMenuWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        // Returns before the dungeon definition is checked, so nothing is shown when the hero menu
        // cannot be obtained.
        if (null == dynamicWindow) {
            return;
        }
        if (!dynamicWindow.IsActive()) {
            dynamicWindow.SetActiveWindow(true);
        }
        // An unknown definition id, or a type outside the four cases, leaves only the hero menu
        // shown.
        if (indunDef != null) {
            switch ((EINDUN_TYPE)indunDef.Value.Type) {
                case EINDUN_TYPE.NORMAL:
                    dynamicWindow.OnShowDungeon();
                    CDungeonEnterWindow activeWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
                    if (null != activeWindow && activeWindow.IsActive()) {
                        activeWindow.SetNormalTab();
                        activeWindow.SelectDungeon(indunDef);
                    }
                    break;
                case EINDUN_TYPE.HARD:
                    dynamicWindow.OnShowDungeon();
                    CDungeonEnterWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
                    if (null != activeWindow2 && activeWindow2.IsActive()) {
                        activeWindow2.SetHardTab();
                        activeWindow2.SelectDungeon(indunDef);
                    }
                    break;
                case EINDUN_TYPE.CHAOS:
                    dynamicWindow.OnShowDungeon();
                    CDungeonEnterWindow activeWindow3 = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
                    if (null != activeWindow3 && activeWindow3.IsActive()) {
                        activeWindow3.SetChaosTab();
                        activeWindow3.SelectDungeon(indunDef);
                    }
                    break;
                case EINDUN_TYPE.CHALLENGE_NORMAL:
                    // The challenge type opens the challenge page of the hero menu instead of the
                    // dungeon page, but still selects through the dungeon enter window.
                    dynamicWindow.OnShowChallenge();
                    CDungeonEnterWindow activeWindow4 = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
                    if (null != activeWindow4 && activeWindow4.IsActive()) {
                        activeWindow4.SetChallenge_NormalTab();
                        activeWindow4.SelectDungeon(indunDef);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only the dungeon subtype has an action; any other INVITE subtype does nothing and, because
    /// SetFunction skips removal for INVITE, stays stored.
    /// </summary>
    private void SetInviteSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.dungeon:
                ActionInviteDungeon(AlarmData);
                break;
        }
    }

    /// <summary>
    /// m_Data must hold a boxed PacketDef.ANS_INVITEMATCHINGINDUN. While the player is already
    /// matching, only an OK box is shown and the invite alarm stays stored.
    /// </summary>
    private void ActionInviteDungeon(SNoticeAlarm? AlarmData) {
        var Data = (PacketDef.ANS_INVITEMATCHINGINDUN)AlarmData.Value.m_Data;
        if (Global.InDungeonMgr.IsMatching) {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418u), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
            return;
        }
        Global.WindowMgr.CreateMsgBox(AlarmData.Value.m_NoticeMsg, EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO,null, delegate(bool bResult) {
            if (bResult) {
                // The block check runs after the player says yes, so a blocked inviter's invite
                // still shows the question first.
                if (Global.FriendMgr.IsBlockUser(Data.UserIdx)) {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(683u));
                    return;
                }
                SIndunDEF? indunDef = IGlobal.DataMgr.GetIndunDef((ushort)Data.FieldId);
                if (indunDef != null) {
                    // Entry is free only if all of these hold: the dungeon has a level limit, the
                    // hero meets it, the dungeon has an entry limit, and the entry count is below
                    // it. For example, LevLimit 30, hero level 35, EnterLimit 3 and 1 entry gives
                    // bPay false. With 3 entries, or with any limit at 0, bPay stays true.
                    bool bPay = true;
                    if ((int)indunDef.Value.LevLimit > 0) {
                        if ((int)indunDef.Value.LevLimit <= Global.HERO.ObjectInfo.m_Lev) {
                            if (indunDef.Value.EnterLimit > 0u) {
                                if (indunDef.Value.EnterLimit > Global.InDungeonMgr.GetEnterCount(indunDef.Value.Id)) {
                                    bPay = false;
                                }
                            }
                        }
                    }
                    // A priced dungeon that has to be paid for asks for confirmation first;
                    // otherwise the invite is removed and the join request is sent at once.
                    if (indunDef.Value.Price != 0L && bPay) {
                        // A flag bit in Attrib chooses between two interface text templates. The
                        // template gets the point name as argument 0 and the price as argument 1.
                        var Title = IGlobal.DataMgr.GetInterFaceText(((indunDef.Value.Attrib & 8192u) != 0u) ? ((uint)(1380)) : ((uint)(177)));
                        string Contents = string.Format(Title, (object)CCurrencyManager.GetPointName((EPOINT_TYPE)indunDef.Value.PriceType), (object)indunDef.Value.Price);
                        Global.WindowMgr.CreateMsgBoxPoint(string.Empty, Contents, (EPOINT_TYPE)indunDef.Value.PriceType, indunDef.Value.Price,null, delegate(bool b) {
                            if (b) {
                                // The invite alarms are removed before the join request, and only
                                // when the payment box is confirmed; declining leaves them stored.
                                DeleteNoticeAlarm(ENoticeAlarmType.INVITE, ENoticeAlarmSubType.dungeon);
                                Global.NetworkMgr.ReqJoinMatchingIndun(Data.UserIdx, Data.FieldId);
                            }
                        });
                    }
                    else {
                        DeleteNoticeAlarm(ENoticeAlarmType.INVITE, ENoticeAlarmSubType.dungeon);
                        Global.NetworkMgr.ReqJoinMatchingIndun(Data.UserIdx, Data.FieldId);
                    }
                }
                // Runs on every yes that passes the block check, including when the definition is
                // missing or the payment box is still open, and copies the alarm's absolute expiry
                // time, which is 0 for a non-expiring alarm.
                Global.InDungeonMgr.InviteTime = AlarmData.Value.m_DeleteTime;
            }
        });
    }

    /// <summary>
    /// Each subtype opens a hero menu page. Afterwards every alarm with this type and subtype is
    /// removed and the notice list is closed, whichever case ran.
    /// </summary>
    private void SetMailSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.MAIL_MAIL:
                CHeroMenuWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow) {
                    if (!dynamicWindow.IsActive()) {
                        dynamicWindow.SetActiveWindow(true);
                    }
                    dynamicWindow.OnShowPost();
                }
                break;
            case ENoticeAlarmSubType.MAIL_ACHIEVEMENT:
                CHeroMenuWindow dynamicWindow2 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow2) {
                    if (!dynamicWindow2.IsActive()) {
                        dynamicWindow2.SetActiveWindow(true);
                    }
                    dynamicWindow2.OnShowAchieve();
                    CAchieveWindow activeWindow = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
                    if (activeWindow != null) {
                        // m_Data must be a boxed ushort. A value of 1 selects achievement toggle
                        // 0, and any other value selects toggle 1.
                        if ((ushort)AlarmData.Value.m_Data == 1) {
                            activeWindow.SetToggle(0);
                        }
                        else {
                            activeWindow.SetToggle(1);
                        }
                    }
                }
                break;
            case ENoticeAlarmSubType.MAIL_BUY:
                CHeroMenuWindow dynamicWindow3 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow3) {
                    if (!dynamicWindow3.IsActive()) {
                        dynamicWindow3.SetActiveWindow(true);
                    }
                    dynamicWindow3.OnShowCashShopbyCategory(ECASHSHOP_TYPE.AVATAR, ECASHSHOP_CATEGORY_TYPE.AVATAR_ITEM);
                }
                break;
            case ENoticeAlarmSubType.MAIL_EVENT:
                CHeroMenuWindow dynamicWindow4 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow4) {
                    if (!dynamicWindow4.IsActive()) {
                        dynamicWindow4.SetActiveWindow(true);
                    }
                    dynamicWindow4.OnShowEvent();
                }
                break;
        }
        // Removes all mail alarms of this subtype, not only the one acted on, and refreshes the
        // counts before the list is closed.
        DeleteNoticeAlarm(AlarmData.Value.m_Type, AlarmData.Value.m_SubType, true);
        CNoticeListWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
        if (activeWindow2 != null) {
            activeWindow2.OnListClose();
        }
    }

    /// <summary>
    /// SYSTEM_DEFAULT returns at once, skipping the subtype-wide removal and the list close, so
    /// only SetFunction's removal by value applies. SYSTEM_REBIRTH and unlisted subtypes open
    /// nothing but still reach the removal below.
    /// </summary>
    private void SetSystemSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.SYSTEM_DEFAULT:
                return;
            case ENoticeAlarmSubType.SYSTEM_SKILL:
                CHeroMenuWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow) {
                    if (!dynamicWindow.IsActive()) {
                        dynamicWindow.SetActiveWindow(true);
                    }
                    dynamicWindow.OnShowSkillLearn();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_TRANSFORM:
            case ENoticeAlarmSubType.SYSTEM_TRANSFORM_EXPIRED:
                CHeroMenuWindow dynamicWindow2 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow2) {
                    if (!dynamicWindow2.IsActive()) {
                        dynamicWindow2.SetActiveWindow(true);
                    }
                    dynamicWindow2.OnShowTransform();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_TERRITORY:
                CHeroMenuWindow dynamicWindow3 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow3) {
                    if (!dynamicWindow3.IsActive()) {
                        dynamicWindow3.SetActiveWindow(true);
                    }
                    dynamicWindow3.OnShowTerritory();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_ARENA:
                CHeroMenuWindow dynamicWindow4 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow4) {
                    if (!dynamicWindow4.IsActive()) {
                        dynamicWindow4.SetActiveWindow(true);
                    }
                    dynamicWindow4.OnShowArena();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_REBIRTH:
                break;
            case ENoticeAlarmSubType.SYSTEM_ASTRAEQUIP:
            case ENoticeAlarmSubType.SYSTEM_ASTRAUPGRADE:
                CHeroMenuWindow dynamicWindow5 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow5) {
                    if (!dynamicWindow5.IsActive()) {
                        dynamicWindow5.SetActiveWindow(true);
                    }
                    dynamicWindow5.OnShowAstra();
                }
                break;
            case ENoticeAlarmSubType.SYSTEM_WINGUPGRADE:
            case ENoticeAlarmSubType.SYSTEM_WINGOPTION:
                CHeroMenuWindow dynamicWindow6 = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                if (null != dynamicWindow6) {
                    if (!dynamicWindow6.IsActive()) {
                        dynamicWindow6.SetActiveWindow(true);
                    }
                    dynamicWindow6.OnShowWing();
                }
                break;
        }
        // Removes every system alarm that shares this subtype, so several pending skill alarms,
        // for example, clear together.
        DeleteNoticeAlarm(AlarmData.Value.m_Type, AlarmData.Value.m_SubType, true);
        CNoticeListWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
        if (activeWindow != null) {
            activeWindow.OnListClose();
        }
    }

    /// <summary>
    /// Opens the chat window at its big size on the whisper tab and fills in the whisper target.
    /// Other whisper subtypes do nothing before SetFunction removes the alarm.
    /// </summary>
    private void SetWhisperSubFunction(SNoticeAlarm? AlarmData) {
        switch (AlarmData.Value.m_SubType) {
            case ENoticeAlarmSubType.WHISPER_MSG:
                CChatWindow activeWindow = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.const_eWindow_Chat);
                if (null != activeWindow) {
                    activeWindow.SetChatWin(CChatWindow.ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG);
                    activeWindow.SetBigMode(EChatTab.EChatTab_Whisper, true);
                    // The as cast yields null when the payload is not a string, so a non-string
                    // payload passes a null nickname.
                    string NickName = AlarmData.Value.m_Data as string;
                    activeWindow.SetWhisperInput(NickName);
                }
                break;
        }
    }

    /// <summary>
    /// Empties every category like AlarmDelete, but sends nothing to any window, so any open list
    /// window keeps its old counts.
    /// </summary>
    public void Clear() {
        System.Collections.Generic.Dictionary<ENoticeAlarmType, System.Collections.Generic.List<SNoticeAlarm>>.Enumerator enumerator = m_NoticeAlarms.GetEnumerator();
        while (enumerator.MoveNext()) {
            enumerator.Current.Value.Clear();
        }
        m_NoticeAlarms.Clear();
    }

    /// <summary>
    /// True when at least one alarm is stored in any category; having keys with empty lists is not
    /// enough.
    /// </summary>
    public bool IsNoticeAlarms() {
        System.Collections.Generic.Dictionary<ENoticeAlarmType, System.Collections.Generic.List<SNoticeAlarm>>.Enumerator enumerator = m_NoticeAlarms.GetEnumerator();
        while (enumerator.MoveNext()) {
            if (enumerator.Current.Value.Count != 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gate used by AddNoticeAlarm before showing the list window. It returns false while loading,
    /// in the arena, with no alarms stored, with the inventory open, while the dungeon or battle
    /// window shows results, or while the hero menu is active with a page type other than NULL.
    /// </summary>
    public bool IsShowNoticeAlarms() {
        if (Global.IsLoading) {
            return false;
        }
        if (Global.InDungeonMgr.Arena.IsArena) {
            return false;
        }
        if (!IsNoticeAlarms()) {
            return false;
        }
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.EWID_INVENTORY)) {
            return false;
        }
        CDungeonWindow activeWindow = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
        if (activeWindow != null && activeWindow.IsActive() && activeWindow.bShowResult) {
            return false;
        }
        CHeroMenuWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        if (null != activeWindow2 && activeWindow2.IsActive() && activeWindow2.WinType != EHEROMENUWIN_TYPE.NULL) {
            return false;
        }
        CBattleWindow activeWindow3 = Global.WindowMgr.GetActiveWindow<CBattleWindow>(EWINDOW_ID.BATTLE);
        if (activeWindow3 != null && activeWindow3.IsActive() && activeWindow3.bShowResult) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Null or empty text is ignored. Otherwise the system message window is activated if needed
    /// before the headline is added.
    /// </summary>
    public void AddMsgHeadLine(string str) {
        if (!string.IsNullOrEmpty(str)) {
            CSystemMsgWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CSystemMsgWindow>(EWINDOW_ID.ID_SYSTEMMSG_WINDOW);
            if (dynamicWindow != null) {
                if (!dynamicWindow.IsActive()) {
                    dynamicWindow.SetActiveWindow(true);
                }
                dynamicWindow.AddMsgHeadLine(str);
            }
        }
    }

    /// <summary>
    /// Nothing is shown without a definition. With bPop set, the pushed item is popped straight
    /// away.
    /// </summary>
    public void AddMsgNotice_Item(SItemDEF? Def, ushort Count, ushort SlotPos, bool bPop) {
        if (Def.HasValue) {
            CNoticeWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NOTICE);
            if (activeWindow != null) {
                if (!activeWindow.IsActive()) {
                    activeWindow.SetActiveWindow(true);
                }
                activeWindow.PushItem(Def, Count, SlotPos);
                if (bPop) {
                    activeWindow.PopItem();
                }
            }
        }
    }

    /// <summary>
    /// An unknown booty id yields no definition and nothing is shown. bPop defaults to true, unlike
    /// the item variant, where the caller must pass it.
    /// </summary>
    public void AddMsgNotice_BootyCollect(ushort DefId, ushort Count, bool bPop = true) {
        SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(DefId);
        if (bootyDef.HasValue) {
            CNoticeWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NOTICE);
            if (activeWindow != null) {
                if (!activeWindow.IsActive()) {
                    activeWindow.SetActiveWindow(true);
                }
                activeWindow.PushBooty(bootyDef, Count);
                if (bPop) {
                    activeWindow.PopBooty();
                }
            }
        }
    }

    /// <summary>
    /// The quest notice goes through the notice window's quest-specific call; like the other
    /// helpers, it does nothing when that window does not exist.
    /// </summary>
    public void AddNotic_Quest(uint SpriteId, ushort Id, string Notic) {
        CNoticeWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NOTICE);
        if (activeWindow != null) {
            if (!activeWindow.IsActive()) {
                activeWindow.SetActiveWindow(true);
            }
            activeWindow.AddRightNotic_Quest(SpriteId, Id, Notic);
        }
    }

    /// <summary>
    /// The two shorter overloads below funnel into this one with Id 0, and the text-only overload
    /// also passes SpriteId 0.
    /// </summary>
    public void AddNotic(ushort Id, uint SpriteId, string Notic) {
        CNoticeWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NOTICE);
        if (activeWindow != null) {
            if (!activeWindow.IsActive()) {
                activeWindow.SetActiveWindow(true);
            }
            activeWindow.AddRightNotic(Id, SpriteId, Notic);
        }
    }

    public void AddNotic(uint SpriteId, string Notic) {
        AddNotic(0, SpriteId, Notic);
    }

    public void AddNotic(string Notic) {
        AddNotic(0, 0u, Notic);
    }

    /// <summary>
    /// Skipped while the inventory is open. Zero or negative amounts are dropped, so only gains are
    /// shown.
    /// </summary>
    public void AddMsgNotice_Exp(long Exp) {
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.EWID_INVENTORY)) {
            return;
        }
        if (Exp > 0L) {
            CNoticeWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NOTICE);
            if (activeWindow != null) {
                if (!activeWindow.IsActive()) {
                    activeWindow.SetActiveWindow(true);
                }
                activeWindow.AddPointNotice(EPointNoticType.r_EXP, Exp);
            }
        }
    }

    /// <summary>
    /// Skipped while the inventory is open or for the CASH point type. Unlike the experience
    /// helper, the amount is not sign-checked, so negative values are passed through.
    /// </summary>
    public void AddMsgNotice_Point(EPOINT_TYPE Type, long Point) {
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.EWID_INVENTORY)) {
            return;
        }
        if (Type == EPOINT_TYPE.CASH) {
            return;
        }
        CNoticeWindow activeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NOTICE);
        if (activeWindow != null) {
            if (!activeWindow.IsActive()) {
                activeWindow.SetActiveWindow(true);
            }
            activeWindow.AddPointNotice(Type, Point);
        }
    }

    /// <summary>
    /// Null or empty text is ignored. Other managers' handlers in this class, such as the friend
    /// and dungeon invite checks, reach this through Global.NoticeMgr.
    /// </summary>
    public void AddPopUpNotice(string Text) {
        if (!string.IsNullOrEmpty(Text)) {
            CPopUpNoticeWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CPopUpNoticeWindow>(EWINDOW_ID.POPUP_NOTICE);
            if (dynamicWindow != null) {
                if (!dynamicWindow.IsActive()) {
                    dynamicWindow.SetActiveWindow(true);
                }
                dynamicWindow.AddPopUpNotice(Text);
            }
        }
    }

    /// <summary>
    /// Equality comparer for the dictionary's enum keys: two keys are equal when their values are
    /// equal, and each key hashes to its underlying integer value.
    /// </summary>
    private class NoticeAlramComparer : System.Collections.Generic.IEqualityComparer<ENoticeAlarmType> {
        public NoticeAlramComparer() {
        }

        bool System.Collections.Generic.IEqualityComparer<ENoticeAlarmType>.Equals(ENoticeAlarmType x, ENoticeAlarmType y) {
            return x == y;
        }

        int System.Collections.Generic.IEqualityComparer<ENoticeAlarmType>.GetHashCode(ENoticeAlarmType obj) {
            // The hash is the enum's integer value, so distinct members always get distinct
            // hashes.
            return (int)obj;
        }
    }
}
