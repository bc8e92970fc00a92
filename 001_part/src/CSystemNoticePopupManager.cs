/*
 * Keeps a queue of system notice popups for each notice type and shows them one at a time.
 * ShowFirstPopup first gives priority to an event achievement window, a rest-exp UI or a
 * purchasing guidance window. AddSystemNoticePopup queues an entry, skipping an iId already queued
 * under the same type, and then tries to show one. ShowSystemNoticePopup shows the head of the
 * first non-empty list it reaches, removes it and returns, so each call opens at most one box.
 * CheckChallangeDungoenNotice builds a level-keyed dungeon table once, then queues challenge-open
 * notices for the hero's current level. Init resets the queues, that table and the event
 * achievement flag.
 */
using System;
using System.Collections.Generic;

public class CSystemNoticePopupManager
{
    /// <summary>
    /// Lists are keyed by notice type, and the custom comparer matches keys by their underlying
    /// enum value. The order in which types are tried when showing comes from dictionary
    /// enumeration, not from enum order.
    /// </summary>
    Dictionary<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup>> m_SystemNoticePopupDic = new Dictionary<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup>>(new SystemNoticeUITypeComparer());

    // 챌린지 던전 해금 타입
    private Dictionary<ushort, List<SIndunDEF>> m_ChallengeIndunDic;

    // 구매가이드 UI
	public bool OpenOncePurchasingGuidance;

    // 이벤트 업적 UI
    bool m_bEventAchieveOpen = true;
    public bool IsEventAchieveOpen
    {
        get
        {
            return m_bEventAchieveOpen;
        }
        set
        {
            m_bEventAchieveOpen = value;
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {
        // 챌린지 던전 해금 타입
        if (null != m_ChallengeIndunDic)
        {
            // Each inner list is cleared before the dictionary itself. The field is then set to
            // null so the next CheckChallangeDungoenNotice rebuilds the table from the data tables
            // for the current hero level.
            var iter_dic = m_ChallengeIndunDic.GetEnumerator();
            while (iter_dic.MoveNext())
            {
                iter_dic.Current.Value.Clear();
            }

            m_ChallengeIndunDic.Clear();
        }
        m_ChallengeIndunDic = null;

        // The field is created with the object, so it is rebuilt here only if it has been set to
        // null.
        if (null == m_SystemNoticePopupDic)
        {
            m_SystemNoticePopupDic = new Dictionary<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup >>(new SystemNoticeUITypeComparer());
        }
        var iter = m_SystemNoticePopupDic.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.Clear();
        }

        m_SystemNoticePopupDic.Clear();

        // 이벤트 업적 UI
        m_bEventAchieveOpen = true;
    }


    /// <summary>
    /// 시스템 팝업 보여주기
    /// </summary>
    public bool IsShowSystemNoticePopup()
    {
        // Returns true as soon as any type has at least one queued entry. Null lists are skipped.
        var iter = m_SystemNoticePopupDic.GetEnumerator();
        while (iter.MoveNext())
        {
            if (null != iter.Current.Value)
            {
                if (0 < iter.Current.Value.Count)
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// 첫번째 시스템 팝업 보여주기
    /// </summary>
    public void ShowFirstPopup()
    {
        // Only field IDs from 1000 to 1998 pass both checks. For example, 1500 continues, while
        // 1999 and 999 return at once.
        if (1999 <= Global.SceneMgr.CurrentFieldID)
        {
            //던전/추격전/공선전 같은 컨텐츠에서는 동작하면 안된다.
            return;
        }

        if (1000 > Global.SceneMgr.CurrentFieldID)
        {
            //다른 케릭터를 보여주는 던전에선 동작하면 안된다.
            return;
        }

        // 이벤트 업적 UI
        if (Global.AchieveMgr.IsRecvStanbyProcessbyCategory((int)EACHIEVE_CATEGORY.EVENT, 0) && m_bEventAchieveOpen)
        {
            // Only one branch runs per call, in this priority: event achievement (only while
            // m_bEventAchieveOpen is true), rest exp, purchasing guidance, then a queued notice.
            // Guidance is skipped once OpenOncePurchasingGuidance is set, and Init does not clear
            // that flag.
            PacketDataDef.ACHIEVE_INFO? sInfo = Global.AchieveMgr.RecvStanbyProcessbyCategory((int)EACHIEVE_CATEGORY.EVENT, 0);
            if (sInfo.HasValue)
            {
                // The window is activated only if it is inactive, and the achievement data is then
                // passed in either way.
                CEventAchieveWindow ceawWindow = Global.WindowMgr.GetDynamicWindow<CEventAchieveWindow>(EWINDOW_ID.ID_EVENTACHIEVE_WINDOW);
                if (null != ceawWindow)
                {
                    if (false == ceawWindow.IsActive())
                    {
                        ceawWindow.SetActiveWindow(true);
                    }
                    ceawWindow.SetAchieveData(sInfo);
                }
            }
        }
        else if (Global.RestExpMgr.IsWillRecv())
        {
            Global.RestExpMgr.ShowRestExpUI(ERESTEXP_UI_STATE.RECV, Global.RestExpMgr.GetRestExp(), Global.RestExpMgr.GetRestExpRate());
        }
        else if (false == Global.GameMgr.m_GameConfig.m_CharacterOption.IsTodayNotOpen_PurchasingGuidance() && false == OpenOncePurchasingGuidance)
        {
            ShowPurchasingGuidanceWindow();
        } 
        else
        {
            ShowSystemNoticePopup();
        }
    }

    /// <summary>
    /// 이벤트 업적 UI 보여주기
    /// </summary>
    private void ShowEventAchievePopup()
    {
        // 이벤트 업적 UI
        if (Global.AchieveMgr.IsRecvStanbyProcessbyCategory((int)EACHIEVE_CATEGORY.EVENT, 0) && m_bEventAchieveOpen)
        {
            // Same event achievement logic as the first branch of ShowFirstPopup, but without the
            // field ID checks.
            PacketDataDef.ACHIEVE_INFO? sInfo = Global.AchieveMgr.RecvStanbyProcessbyCategory((int)EACHIEVE_CATEGORY.EVENT, 0);
            if (sInfo.HasValue)
            {
                CEventAchieveWindow ceawWindow = Global.WindowMgr.GetDynamicWindow<CEventAchieveWindow>(EWINDOW_ID.ID_EVENTACHIEVE_WINDOW);
                if (null != ceawWindow)
                {
                    if (false == ceawWindow.IsActive())
                    {
                        ceawWindow.SetActiveWindow(true);
                    }
                    ceawWindow.SetAchieveData(sInfo);
                }
            }
        }
    }

    /// <summary>
    /// 휴식 Exp UI 보여주기
    /// </summary>
    private void ShowRestPopup()
    {
        // Opens the rest-exp UI in RECV state with the current amount and rate, only when the
        // rest-exp manager reports a pending receive.
        if (Global.RestExpMgr.IsWillRecv())
        {
            Global.RestExpMgr.ShowRestExpUI(ERESTEXP_UI_STATE.RECV, Global.RestExpMgr.GetRestExp(), Global.RestExpMgr.GetRestExpRate());
        }
    }

    /// <summary>
    /// 시스템 팝업 보여주기
    /// </summary>
    public void ShowSystemNoticePopup()
    {
        if (1999 <= Global.SceneMgr.CurrentFieldID)
        {
            //던전/추격전/공선전 같은 컨텐츠에서는 동작하면 안된다.
            return;
        }

        if (1000 > Global.SceneMgr.CurrentFieldID)
        {
            //다른 케릭터를 보여주는 던전에선 동작하면 안된다.
            return;
        }
        // While any of these four windows is open, nothing is shown. The queue is left intact, so
        // a later call can show the entry.
        if ( Global.WindowMgr.IsActiveWindow( EWINDOW_ID.ID_EVENTACHIEVE_WINDOW 		) ||
			 Global.WindowMgr.IsActiveWindow( EWINDOW_ID.WINDOW_RESTEXP ) ||
			 Global.WindowMgr.IsActiveWindow( EWINDOW_ID.RECALL_REQ ) ||
			 Global.WindowMgr.IsActiveWindow( EWINDOW_ID.RECALL_ACK )
			  )
        {
            return;
        }

        // Only one notice box is shown at a time. If one is already active under the popup root,
        // the call waits for the next one.
        CMsgSystemNoticeBox okPopup = Global.WindowMgr.PopUp_Root.m_PopUpUI.GetComponentInChildren<CMsgSystemNoticeBox>();
        if (okPopup != null && okPopup.IsActive())
            return;

        var iter = m_SystemNoticePopupDic.GetEnumerator();
        while (iter.MoveNext())
        {
            if (null != iter.Current.Value)
            {
                if (0 < iter.Current.Value.Count)
                {
                    // Quest-open entries are checked against the character options first. A
                    // rejected head is dropped, and continue moves on to the next type, so the
                    // rest of that quest list waits for a later call.
                    if (iter.Current.Key == ESYSTEMNOTICE_UI_TYPE.QUEST_OPEN)
                    {
                        if (!Global.GameMgr.m_GameConfig.m_CharacterOption.IsQuestSystemPopupOpen((ushort)(iter.Current.Value[0].iTempValue), iter.Current.Value[0].iId))
                        {
                            iter.Current.Value.Remove(iter.Current.Value[0]);
                            continue;
                        }
                    }

                    // Shows the head entry with all its stored fields, including iTempValue,
                    // iAtlasId and fCoolTime.
                    Global.WindowMgr.CreateMsgSystemNoticeBox(null, iter.Current.Value[0].szExpain, iter.Current.Value[0].eType, iter.Current.Value[0].iId, iter.Current.Value[0].iTempValue, iter.Current.Value[0].iAtlasId, iter.Current.Value[0].fCoolTime);

                    if (iter.Current.Key == ESYSTEMNOTICE_UI_TYPE.QUEST_OPEN)
                    {
	                    // Records the (iTempValue as ushort, iId) pair in the character options
	                    // and saves them right away, before the entry leaves the queue.
	                    Global.GameMgr.m_GameConfig.m_CharacterOption.SaveQuestSystemNoticePopup((ushort)iter.Current.Value[0].iTempValue, iter.Current.Value[0].iId);
	                    Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
                    }
                    // Remove drops the first element equal to the head, which is the head itself,
                    // so the list acts as a FIFO queue.
                    iter.Current.Value.Remove(iter.Current.Value[0]);

                    return;
                }
                else
                {
                    // A list that is already empty is cleared, which has no effect.
                    iter.Current.Value.Clear();
                }
            }
        }
    }

    /// <summary>
    /// 시스템 팝업 추가
    /// </summary>
    /// <param name="szExpain"></param>
    /// <param name="eType"></param>
    /// <param name="iTempValue"></param>
    public void AddSystemNoticePopup(string szExpain, ESYSTEMNOTICE_UI_TYPE eType, ushort iId, uint iAtlasId, uint iTempValue, float fCoolTime = 0.0f)
    {
        // Duplicates are detected only by iId within the same type, so the same iId may be queued
        // under different types. Even when the entry is a duplicate and not added, the show
        // attempt below still runs.
        if (!CheckSamePopup(eType, iId))
        {
            if (false == m_SystemNoticePopupDic.ContainsKey(eType))
            {
                m_SystemNoticePopupDic.Add(eType, new List<SSystemNoticePopup>());
            }

            SSystemNoticePopup sData;
            sData = new SSystemNoticePopup();
            sData.szExpain = szExpain;
            sData.eType = eType;
            sData.iId = iId;
            sData.iAtlasId = iAtlasId;
            sData.iTempValue = iTempValue;
            sData.fCoolTime = fCoolTime;

            m_SystemNoticePopupDic[eType].Add(sData);
        }

        ShowSystemNoticePopup();
    }

    /// <summary>
    /// 시스템 팝업 중복 되나?
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="iId"></param>
    /// <returns></returns>
    private bool CheckSamePopup(ESYSTEMNOTICE_UI_TYPE eType, ushort iId)
    {
        if (false == m_SystemNoticePopupDic.ContainsKey(eType))
        {
            return false;
        }

        // Linear scan of that type's list, comparing iId only.
        for (int i = 0; i < m_SystemNoticePopupDic[eType].Count; i ++)
        {
            if (m_SystemNoticePopupDic[eType][i].iId == iId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 챌린지 던전 해금 타입
    /// </summary>
    public void CheckChallangeDungoenNotice()
    {
        // The table is built once per Init cycle. All six event types are collected into one
        // shared list passed by ref.
        if (null == m_ChallengeIndunDic)
        {
            m_ChallengeIndunDic = new Dictionary<ushort, List<SIndunDEF>>();

            List<SIndunDEF> ltIndunDEF = new List<SIndunDEF>();
            ltIndunDEF.Clear();

            IGlobal.DataMgr.GetIndunDef((ushort)(EVENT_TYPE.DUNGEON), ref ltIndunDEF);
            IGlobal.DataMgr.GetIndunDef((ushort)(EVENT_TYPE.CHASE), ref ltIndunDEF);
            IGlobal.DataMgr.GetIndunDef((ushort)(EVENT_TYPE.PVP), ref ltIndunDEF);
            IGlobal.DataMgr.GetIndunDef((ushort)(EVENT_TYPE.TEAM_DUNGEON), ref ltIndunDEF);
            IGlobal.DataMgr.GetIndunDef((ushort)(EVENT_TYPE.TEAM_PVP), ref ltIndunDEF);
            IGlobal.DataMgr.GetIndunDef((ushort)(EVENT_TYPE.LEGION), ref ltIndunDEF);

            for (int i = 0; i < ltIndunDEF.Count; i++)
            {
                // Keeps only dungeons whose LevMin is at or above the hero's level at build time,
                // grouped by LevMin. For example, at level 20 with LevMin values 15, 20 and 25,
                // the 15 entry is dropped and the others land under keys 20 and 25.
                if (Global.HERO.ObjectInfo.m_Lev <= ltIndunDEF[i].LevMin)
                {
                    if (false == m_ChallengeIndunDic.ContainsKey(ltIndunDEF[i].LevMin))
                    {
                        m_ChallengeIndunDic.Add(ltIndunDEF[i].LevMin, new List<SIndunDEF>());
                    }

                    m_ChallengeIndunDic[ltIndunDEF[i].LevMin].Add(ltIndunDEF[i]);
                }
            }
        }
        // 입장 가능 기사 단 위가 아니라면
        if ( false == m_ChallengeIndunDic.ContainsKey(Global.HERO.ObjectInfo.m_Lev))
        {
            return;
        }

        // When a call happens at an exact key level, every dungeon that has a field definition is
        // queued as CHALLENGE_OPEN, using its dungeon Id as iId and an iTempValue of 0.
        if (null != m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev])
        {
            for (int i = 0; i < m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev].Count; i++)
            {
                // Dungeons without a field definition are skipped without a notice.
                SFieldDEF? fieldDef = IGlobal.DataMgr.GetFieldDef(m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev][i].Id);
                if (fieldDef.HasValue)
                {
                    AddSystemNoticePopup(
                        IGlobal.DataMgr.GetNameText(fieldDef.Value.NameId),
                        (ESYSTEMNOTICE_UI_TYPE)ESYSTEMNOTICE_UI_TYPE.CHALLENGE_OPEN,
                        m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev][i].Id,
                        m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev][i].TextAtlasId,
                        0);

                    
                }
            }
            // The level's key is removed so its notices are queued only once. A key whose exact
            // level is never seen by a call stays in the table unannounced.
            m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev].Clear();
            m_ChallengeIndunDic.Remove(Global.HERO.ObjectInfo.m_Lev);
        }
    }

    /// <summary>
    /// 구매가이드 윈도우 보여주기
    /// </summary>
    private void ShowPurchasingGuidanceWindow()
    {
		// The last group in enumeration order whose first entry's OpenLevel is at or below the
		// hero's level wins. For example, at level 30 with groups opening at 10 and 25, visited in
		// that order, the group that opens at 25 is picked. A result of 0 means nothing qualified,
		// and nothing is shown.
		ushort nTerritoryType = 0;
        int nLevel = Global.HERO.ObjectInfo.m_Lev;

        Dictionary<ushort, List<SPurchasingGuidance>> pPurchasingGuidanceDic = IGlobal.DataMgr.GetPurchasingGuidanceDic();
        var pIter = pPurchasingGuidanceDic.GetEnumerator();
        while (pIter.MoveNext())
        {
            List<SPurchasingGuidance> pPurchasingGuidance = pIter.Current.Value;

            if (nLevel >= pPurchasingGuidance[0].OpenLevel)
            {
                nTerritoryType = pPurchasingGuidance[0].Id;
            }
        }

        if (nTerritoryType == 0)
        {
            return;
        }

        // The flag is set after the window is shown, which keeps ShowFirstPopup from taking this
        // branch again.
        CPurchasingGuidanceWindow pPGWindow = Global.WindowMgr.GetDynamicWindow<CPurchasingGuidanceWindow>(EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW);
        pPGWindow.ShowGuidance(nTerritoryType);
        OpenOncePurchasingGuidance = true;
    }

    /// <summary>
    /// Equality uses == on the enum, and the hash is the enum's integer value.
    /// </summary>
    class SystemNoticeUITypeComparer : IEqualityComparer<ESYSTEMNOTICE_UI_TYPE>
    {
        public bool Equals(ESYSTEMNOTICE_UI_TYPE x, ESYSTEMNOTICE_UI_TYPE y)
        {
            return x == y;
        }

        public int GetHashCode(ESYSTEMNOTICE_UI_TYPE obj)
        {
            return (int)obj;
        }
    }
}
