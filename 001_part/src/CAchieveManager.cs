/*
 * Keeps the client's copy of achievement state and derives from it which rewards can be claimed,
 * which alarms to show and which windows to refresh. The state is ordinary achievement records
 * keyed by achievement id, event records keyed by event index, and an ordered stage list per
 * event. Records arrive through the Add methods, which insert or overwrite, and leave through the
 * Remove methods, Init, or the daily and weekly resets. Every claimability check finds the next
 * target step the same way: ProcessId 0 targets the definition's first step, otherwise the stored
 * step's NextProcessId, and the target is met when its Progress is at most the record's Progress.
 * An event's Process field is an index into its stage list, read as at least zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAchieveManager 
{
    // 업적리스트
    Dictionary<ushort, PacketDataDef.ACHIEVE_INFO> m_AchieveList = new Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>();
    // 이벤트 업적 리스트
    Dictionary<uint, PacketDataDef.ACHIEVEEVENT_INFO> m_AchieveEvenInfoList = new Dictionary<uint, PacketDataDef.ACHIEVEEVENT_INFO>();

    // 이벤트 업적진행리스트
    Dictionary<uint, List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO>> m_AchieveEventProcessList = new Dictionary<uint, List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO>>();

    /// <summary>
    /// Seconds left until the daily reset as last reported; GetDailyAchieveInitTime reads it back
    /// after subtracting the time elapsed since m_DailyAchieveInitStartTime.
    /// </summary>
    float m_DailyAchieveInitTime;
    /// <summary>
    /// Value of Time.time when m_DailyAchieveInitTime was stored; the countdown is measured from
    /// this point.
    /// </summary>
    float m_DailyAchieveInitStartTime;
    /// <summary>
    /// Weekly reset value exactly as passed to SetWeekAchieveInfo; unlike the daily value, it is
    /// not adjusted for elapsed time.
    /// </summary>
    int m_WeekAchieveInitDay;

    // Constructor
    public CAchieveManager()
    {
    }

    /// <summary>
    /// Empties all three tables. Each stage list is cleared before the outer dictionary, so a
    /// caller still holding a list from Get_Event_AchieveEventProcess sees it empty instead of
    /// keeping old stages.
    /// </summary>
    public void Init()
    {
        m_AchieveList.Clear();
        m_AchieveEvenInfoList.Clear();

        Dictionary<uint, List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO>>.Enumerator iter = m_AchieveEventProcessList.GetEnumerator();

        while (iter.MoveNext())
        {
            List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO> list = iter.Current.Value;

            if (list != null)
                list.Clear();
        }

        m_AchieveEventProcessList.Clear();
    }
    // 활동기능 시간요청후 시간값
    public void SetAchieveInfo(int DailyAchieveInitTime)
    {            
        // The value is stored together with the current Time.time, so the remaining time can be
        // worked out later without another request.
        m_DailyAchieveInitTime = DailyAchieveInitTime;
        m_DailyAchieveInitStartTime = Time.time;
    }

    public float GetDailyAchieveInitTime()
    {
        // Subtracts the whole seconds elapsed since SetAchieveInfo. For example, 3600 stored at
        // Time.time 100.0 and read at 130.7 gives 3600 - 30 = 3570. Time.time is Unity's scaled
        // game time, and nothing clamps the result, so it drops below zero once the interval has
        // passed.
        return m_DailyAchieveInitTime - (int)(Time.time - m_DailyAchieveInitStartTime);
    }

    public void SetWeekAchieveInfo(int WeekAchieveInitDay)
    {
        m_WeekAchieveInitDay = WeekAchieveInitDay;
    }

    public int GetWeekAchieveInitTime()
    {
        return m_WeekAchieveInitDay;
    }

    // 업적정보 추가/갱신
    public void AddAchieveInfo(PacketDataDef.ACHIEVE_INFO Data)
    {
        // A record whose achievement id has no definition in the data manager is dropped silently,
        // so the table only holds achievements that can be described. The daily, weekly and event
        // resets store their reset copies back through here and are filtered the same way.
        if (IGlobal.DataMgr.GetAchieveDef(Data.AchieveId) == null)
            return;

        // Inserts or overwrites: a later packet for the same id replaces the whole record rather
        // than merging fields into it.
        if (m_AchieveList.ContainsKey(Data.AchieveId))
            m_AchieveList[Data.AchieveId] = Data;
        else
            m_AchieveList.Add(Data.AchieveId, Data);
    }

    // 업적 정보 요청
    public PacketDataDef.ACHIEVE_INFO? GetAchieve(ushort Id)
    {
        // Returns a copy of the stored record wrapped in a nullable, or null when the id is
        // unknown. Editing the copy leaves the table unchanged until the copy is passed back to
        // AddAchieveInfo.
        if (m_AchieveList.ContainsKey(Id))
            return m_AchieveList[Id];        

        return null;
    }
    
    ////////////////////////// 이벤트 업적들 ////////////////////////////

    // 이벤트 업적 정보 전체 삭제
    public void RemoveAll_Event_AchieveEventInfo()
    {
        m_AchieveEvenInfoList.Clear();
    }

    // 이벤트 업적 정보 삭제
    public void Remove_Event_AchieveEventInfo(uint EventIdx)
    {
        // Unknown indexes are ignored. The stage list for the same index in
        // m_AchieveEventProcessList is left alone; Remove_Event_AchieveEventProcess removes it.
        if (m_AchieveEvenInfoList.ContainsKey(EventIdx))
            m_AchieveEvenInfoList.Remove(EventIdx);
    }

    // 이벤트 업적 정보 추가/갱신
    public void Add_Event_AchieveEventInfo(PacketDataDef.ACHIEVEEVENT_INFO Data)
    {
        // Same insert-or-overwrite rule as AddAchieveInfo, but without a definition check, so any
        // event index is accepted. UpdateEvent writes back events whose Process it has advanced
        // through here.
        if (m_AchieveEvenInfoList.ContainsKey(Data.EventIdx))
            m_AchieveEvenInfoList[Data.EventIdx] = Data;
        else
            m_AchieveEvenInfoList.Add(Data.EventIdx, Data);
    }

    // 이벤트 업적 정보 반환
    public PacketDataDef.ACHIEVEEVENT_INFO? Get_Event_AchieveEventInfo(uint EventIdx)
    {
        // Returns a copy. To change an event's Process, the edited copy must be passed back to
        // Add_Event_AchieveEventInfo.
        if (m_AchieveEvenInfoList.ContainsKey(EventIdx))
            return m_AchieveEvenInfoList[EventIdx];

        return null;
    }

    // 이벤트 업적 정보 전체 반환
    public Dictionary<uint, PacketDataDef.ACHIEVEEVENT_INFO> Get_Event_AchieveEventInfo()
    {
        // Hands out the live dictionary itself. Edits made through it change this manager's state
        // directly, and adding or removing entries while another caller enumerates it breaks that
        // enumeration.
        return m_AchieveEvenInfoList;
    }

    // 이벤트 업적 진행 정보 전체 삭제
    public void RemoveAll_Event_AchieveEventProcess()
    {
        // Lists are emptied before the dictionary, so references already handed out by
        // Get_Event_AchieveEventProcess end up empty as well.
        Dictionary<uint, List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO>>.Enumerator iter = m_AchieveEventProcessList.GetEnumerator();

        while (iter.MoveNext())
        {
            List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO> list = iter.Current.Value;

            if (list != null)
                list.Clear();
        }

        m_AchieveEventProcessList.Clear();
    }

    // 이벤트 업적 진행 정보 삭제
    public void Remove_Event_AchieveEventProcess(uint EventIdx)
    {
        if (m_AchieveEventProcessList.ContainsKey(EventIdx))
        {
            // The list is emptied before its key is removed, so a reference obtained earlier does
            // not keep the removed stages.
            m_AchieveEventProcessList[EventIdx].Clear();
            m_AchieveEventProcessList.Remove(EventIdx);
        }
    }

    // 이벤트 업적 진행 정보 추가/갱신
    public void Add_Event_AchieveEventProcess(PacketDataDef.ACHIEVEEVENTPROCESS_INFO Data)
    {
        // Only achievements whose definition carries the EVENT attribute bit are accepted as event
        // stages; all others are dropped without notice.
        SAchieveDEF? def = IGlobal.DataMgr.GetAchieveDef(Data.AchieveId);
        if (def == null)
            return;

        if ((def.Value.Attrib & (int)EACHIEVE_ATTRIB.EVENT) == 0)
            return;

        // Stages are appended in arrival order, and the event's Process index counts through that
        // order. A second packet for the same achievement is appended again rather than replacing
        // the first.
        if (!m_AchieveEventProcessList.ContainsKey(Data.EventIdx))
        {
            m_AchieveEventProcessList.Add(Data.EventIdx, new List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO>());
            m_AchieveEventProcessList[Data.EventIdx].Add(Data);
        }
        else
        {
            m_AchieveEventProcessList[Data.EventIdx].Add(Data);
        }
    }

    // 이벤트 업적 진행 정보 반환
    public List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO> Get_Event_AchieveEventProcess(uint EventIdx)
    {
        // Returns the live list, not a copy, or null when the event has no stages. UpdateEvent and
        // IsAchieveEventRecv skip over the null case.
        if (!m_AchieveEventProcessList.ContainsKey(EventIdx))
            return null;

        return m_AchieveEventProcessList[EventIdx];
    }

    // 이벤트 업적 진행 정보 반환
    public PacketDataDef.ACHIEVEEVENTPROCESS_INFO? Get_Event_AchieveEventProcess(uint EventIdx, ushort AchieveId)
    {
        if (!m_AchieveEventProcessList.ContainsKey(EventIdx))
            return null;

        // Searches the list in order and returns the first stage with the given achievement id, so
        // among duplicates the earliest appended one is returned.
        int index = m_AchieveEventProcessList[EventIdx].FindIndex(x => x.AchieveId == AchieveId);
        if (index < 0)
            return null;

        return m_AchieveEventProcessList[EventIdx][index];
    }

    // 이벤트 업적 진행 정보 반환 코드 확인용
    public PacketDataDef.ACHIEVEEVENTPROCESS_INFO? Find_Event_AchieveEventProcess(ushort AchieveId)
    {
        // Only the stage each event currently points to is examined. That stage's index is the
        // event's Process, raised to zero when negative: Process -1 checks stage 0, and Process 2
        // checks stage 2. The first event in dictionary enumeration order whose current stage
        // carries this achievement id supplies the result. The result is null when no event
        // matches, including when an index is past the end of its list.
        if (m_AchieveEvenInfoList != null && m_AchieveEvenInfoList.Count != 0)
        {
            Dictionary<uint, PacketDataDef.ACHIEVEEVENT_INFO>.Enumerator iter = m_AchieveEvenInfoList.GetEnumerator();

            while (iter.MoveNext())
            {
                int process = 0;
                if (iter.Current.Value.Process >= 0)
                    process = iter.Current.Value.Process;

                if (m_AchieveEventProcessList.ContainsKey(iter.Current.Value.EventIdx))
                {
                    // The Count check keeps an event that has moved past its last stage from
                    // indexing out of range.
                    if (m_AchieveEventProcessList[iter.Current.Value.EventIdx].Count > process)
                    {
                        if (m_AchieveEventProcessList[iter.Current.Value.EventIdx][process].AchieveId == AchieveId)
                            return m_AchieveEventProcessList[iter.Current.Value.EventIdx][process];
                    }
                }
            }            
        }

        return null;
    }

    // 이벤트 업적 완료 처리
    public void UpdateEvent()
    {
        // Reads events and stages through Global.AchieveMgr rather than this instance's fields.
        // For each event, only the stage at index max(0, Process) can finish.
        Dictionary<uint, PacketDataDef.ACHIEVEEVENT_INFO> list = Global.AchieveMgr.Get_Event_AchieveEventInfo();
        if (list != null && list.Count != 0)
        {
            // Changed event and achievement records are gathered here and written back only after
            // enumeration ends, because writing into a Dictionary while its enumerator is running
            // can invalidate the enumerator.
            List<PacketDataDef.ACHIEVEEVENT_INFO> NewList = new List<PacketDataDef.ACHIEVEEVENT_INFO>();
            List<PacketDataDef.ACHIEVE_INFO> NewAchieveList = new List<PacketDataDef.ACHIEVE_INFO>();
            // 이벤트 업적을 돌린다.
            Dictionary<uint, PacketDataDef.ACHIEVEEVENT_INFO>.Enumerator iter = list.GetEnumerator();
            while (iter.MoveNext())
            {
                PacketDataDef.ACHIEVEEVENT_INFO info = iter.Current.Value;

                //이벤트 업적의 업적 진행 목록을 돌린다.
                List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO> ProcessList = Global.AchieveMgr.Get_Event_AchieveEventProcess(info.EventIdx);
                // An event without a stage list is skipped; a stage with an unknown process or
                // achievement is skipped too. The other events are still applied.
                if (ProcessList == null)
                    continue;

                // Set when the current stage's achievement sits on a step with no next step, which
                // marks that stage as finished.
                bool bComplete = false;
                for (int i = 0; i < ProcessList.Count; i++)
                {
                    PacketDataDef.ACHIEVEEVENTPROCESS_INFO ProcessInfo = ProcessList[i];
                    SAchieveProcess? Process = IGlobal.DataMgr.GetAchieveProcess(ProcessInfo.ProcessId);
                    if (Process == null)
                        continue;

                    PacketDataDef.ACHIEVE_INFO? Achieve = Global.AchieveMgr.GetAchieve(ProcessInfo.AchieveId);
                    if (Achieve == null)
                        continue;

                    // Only the stage the event points to can finish on this pass; for Process -1
                    // or 0, that is stage 0. The other stages are still looked up but have no
                    // effect.
                    if (Mathf.Max(0,info.Process) == i){
                        // The stage counts as finished when the achievement's stored ProcessId
                        // equals the stage's step and that step's NextProcessId is 0, meaning the
                        // chain ends there.
                        if (Achieve.Value.ProcessId == Process.Value.ProcessId)
                        {
                            if(Process.Value.NextProcessId == 0){
                                // Achieve.Value is a copy, so the reset Progress and ProcessId of
                                // 0 take effect only when AddAchieveInfo stores it after the loop.
                                // With ProcessId 0, the achievement targets its definition's first
                                // step again.
                                PacketDataDef.ACHIEVE_INFO info2 = Achieve.Value;
                                info2.Progress = 0;
                                info2.ProcessId = 0;

                                NewAchieveList.Add(info2);

                                // 최종 업적 완료
                                bComplete = true;
                            }
                        }
                    }
                }

                // 이벤트 테이블 업데이트
                if (bComplete)
                {
                    // Moves the event on to its next stage: Process -1 or 0 becomes 1, 1 becomes
                    // 2, and so on. info is a copy, so Add_Event_AchieveEventInfo stores the new
                    // value below.
                    info.Process = (short)(Mathf.Max(0, info.Process) + 1);
                    NewList.Add(info);
                }
            }

            for (int i = 0; i < NewList.Count; i++)
            {
                Global.AchieveMgr.Add_Event_AchieveEventInfo(NewList[i]);
            }            

            // 이벤트 업적 완료
            for (int i = 0; i < NewAchieveList.Count; i++)
            {
                // Goes through AddAchieveInfo, so a reset achievement that has no definition is
                // not stored.
                Global.AchieveMgr.AddAchieveInfo(NewAchieveList[i]);
            }
        }
    }

    // 업적 완료
    public void UpdateRecvStanbyProcessAlarm()
    {
        // Default, special and event alarms are cleared first and then rebuilt from the current
        // list, so finished or claimed ones disappear and none is added twice.
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_DEFAULT, true);
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_SPECIAL, true);
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_EVENT, true);

        // Each achievement's target step is found first, and an alarm is added only if that step's
        // Progress target is at most the recorded Progress. Example: a stored ProcessId of 10 has
        // NextProcessId 11, and step 11 needs 50. A record with Progress 60 raises an alarm; one
        // with Progress 40 does not.
        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = this.m_AchieveList.GetEnumerator();

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            SAchieveProcess? Processdata = null;

            // ProcessId 0 means no step has been reached yet, or the record was reset, so the
            // target is the definition's first step.
            if (iter.Current.Value.ProcessId == 0)
                Processdata = IGlobal.DataMgr.GetAchieveProcess(Defdata.Value.ProcessId);
            else
            {
                Processdata = IGlobal.DataMgr.GetAchieveProcess(iter.Current.Value.ProcessId);
                if (Processdata == null)
                    continue;
                else
                {
                    // A stored step with NextProcessId 0 is the end of the chain. Nothing is left
                    // to claim, so the achievement is skipped.
                    if(Processdata.Value.NextProcessId != 0)
                        Processdata = IGlobal.DataMgr.GetAchieveProcess(Processdata.Value.NextProcessId);
                    else
                        continue;
                }
            }

            if (Processdata == null)
                continue;

            if (Processdata.Value.Progress <= iter.Current.Value.Progress)
            {                 
                // For an event achievement whose target step has ProcessId 0, the text comes from
                // the step of the event stage that currently points at this achievement. If no
                // event points at it, no alarm is made.
                if ((Defdata.Value.Attrib & (int)EACHIEVE_ATTRIB.EVENT) != 0) // 이벤트 업적
                {
                    // 완료 가능 업적이 아닌경우
                    if (Processdata.Value.ProcessId == 0)
                    {
                        // 업적 완료 상태인 경우
                        PacketDataDef.ACHIEVEEVENTPROCESS_INFO? info = Find_Event_AchieveEventProcess(Defdata.Value.Id);
                        if (info == null)
                            continue;

                        Processdata = IGlobal.DataMgr.GetAchieveProcess(info.Value.ProcessId);
                        if (Processdata == null)
                            continue;
                    }
                }

                // The definition's name text is used as a format string with one argument: the
                // step's Value, or its Progress target when Value is 0.
                string text = string.Format(IGlobal.DataMgr.GetGameText(Defdata.Value.NameId), (Processdata.Value.Value == 0 )? Processdata.Value.Progress: Processdata.Value.Value);

                // Attribute bits are tested in the order CASH, EVENT, NO_NOTICE. An achievement
                // carrying CASH is always shown as special, even if EVENT is also set. One with
                // NO_NOTICE and neither of the other bits gets no alarm. Only the default alarm
                // passes the definition's Group.
                if ((Defdata.Value.Attrib & (int)EACHIEVE_ATTRIB.CASH) != 0) // 과금 업적
                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_SPECIAL, text, 0, 0.0f, true);
                else if ((Defdata.Value.Attrib & (int)EACHIEVE_ATTRIB.EVENT) != 0) // 이벤트 업적
                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_EVENT, text, 0, 0.0f, true);
                else if ((Defdata.Value.Attrib & (int)EACHIEVE_ATTRIB.ACHIEVE_NO_NOTICE) == 0) // 기본 업적!
                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_DEFAULT, text, Defdata.Value.Group, 0.0f, true);
            }
        }
    }
    // 업적완료된 문자가 있는지 없는지 체크하는 기능(이벤트 업적 제외)
    public bool IsRecvStanbyProcess(uint iAchieveAttrib = 0)
    {
        // Returns true at the first claimable achievement in enumeration order, using the same
        // target-step rule as UpdateRecvStanbyProcessAlarm.
        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = m_AchieveList.GetEnumerator();

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            // Attrib must equal iAchieveAttrib exactly, not merely share a bit. With the default
            // 0, only achievements with no attribute bits at all are considered.
            if (iAchieveAttrib != Defdata.Value.Attrib)
                continue;

            // Achievements in the EVENT category are left out here, whatever their attribute.
            if (Defdata.Value.Category == (uint)EACHIEVE_CATEGORY.EVENT)
                continue;

            SAchieveProcess? Processdata = null;                       

            if (iter.Current.Value.ProcessId == 0)
                Processdata = IGlobal.DataMgr.GetAchieveProcess(Defdata.Value.ProcessId);
            else
            {
                Processdata = IGlobal.DataMgr.GetAchieveProcess(iter.Current.Value.ProcessId);
                if (Processdata == null)
                    continue;
                else
                {
                    if (Processdata.Value.NextProcessId != 0)
                        Processdata = IGlobal.DataMgr.GetAchieveProcess(Processdata.Value.NextProcessId);
                    else
                        continue;
                }
            }

            if (Processdata == null)
                continue;

            // Equal values count as claimable: a target of 50 with Progress 50 returns true.
            if (Processdata.Value.Progress <= iter.Current.Value.Progress)
            {
                return true;
            }
        }

        //체크할 때 획득가능한 다이아가 있는지 확인한다.(이벤트 업적인 경우 제외 돼야하나,
        // 이벤트 업적의 다이아몬드의 획득 조건이 0 이라서 여기서 표현 가능 하다.
        if (iAchieveAttrib == 0)
        {
            // With the default filter, the method also returns true when the hero holds at least
            // the diamond exchange minimum from the point definition, even if no achievement is
            // claimable. Without a hero, this extra check is skipped.
            SPointDEF? pDef = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.DIAMOND);

            if (Global.HERO != null)
            {
                if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.DIAMOND) >= pDef.Value.ExchangeMinPoint)
                {
                    return true;
                }
            }
            
        }
        return false;
    }
    // 업적완료된 문자가 있는지 없는지 체크하는 기능(이벤트 업적 제외, 그룹으로 검사)
    public bool IsRecvStanbyProcessbyGroup(ushort Group, uint iAchieveAttrib = 0)
    {
        // Same filters and target-step rule as IsRecvStanbyProcess, limited to one Group and
        // without the diamond check.
        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = m_AchieveList.GetEnumerator(); 

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            if (iAchieveAttrib != Defdata.Value.Attrib)
                continue;
 
            if (Defdata.Value.Category == (uint)EACHIEVE_CATEGORY.EVENT)
                continue;

            if (Defdata.Value.Group == Group)
            {
                SAchieveProcess? Processdata = null;

                if (iter.Current.Value.ProcessId == 0)
                    Processdata = IGlobal.DataMgr.GetAchieveProcess(Defdata.Value.ProcessId);
                else
                {
                    Processdata = IGlobal.DataMgr.GetAchieveProcess(iter.Current.Value.ProcessId);
                    if (Processdata == null)
                        continue;
                    else
                    {
                        if (Processdata.Value.NextProcessId != 0)
                            Processdata = IGlobal.DataMgr.GetAchieveProcess(Processdata.Value.NextProcessId);
                        else
                            continue;
                    }
                }

                if (Processdata == null)
                    continue;

                if (Processdata.Value.Progress <= iter.Current.Value.Progress)
                {
                    return true;
                }
            }
        }
        return false;
    }
    // 업적완료된 업적 정보 반환(이벤트 업적 제외, 그룹으로 검사)
    public PacketDataDef.ACHIEVE_INFO? RecvStanbyProcessbyGroup(ushort Group, uint iAchieveAttrib = 0)
    {
        // Returns the record for the first achievement, in enumeration order, that
        // IsRecvStanbyProcessbyGroup would count, so the two agree on whether anything is found.
        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = m_AchieveList.GetEnumerator();

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            if (iAchieveAttrib != Defdata.Value.Attrib)
                continue;

            if (Defdata.Value.Category == (uint)EACHIEVE_CATEGORY.EVENT)
                continue;

            if (Defdata.Value.Group == Group)
            {
                SAchieveProcess? Processdata = null;

                if (iter.Current.Value.ProcessId == 0)
                    Processdata = IGlobal.DataMgr.GetAchieveProcess(Defdata.Value.ProcessId);
                else
                {
                    Processdata = IGlobal.DataMgr.GetAchieveProcess(iter.Current.Value.ProcessId);
                    if (Processdata == null)
                        continue;
                    else
                    {
                        if (Processdata.Value.NextProcessId != 0)
                            Processdata = IGlobal.DataMgr.GetAchieveProcess(Processdata.Value.NextProcessId);
                        else
                            continue;
                    }
                }

                if (Processdata == null)
                    continue;

                if (Processdata.Value.Progress <= iter.Current.Value.Progress)
                {
                    return iter.Current.Value;
                }
            }
        }
        return null;
    }
    // 업적완료된 문자가 있는지 없는지 체크하는 기능(카테고리로 검사)
    public bool IsRecvStanbyProcessbyCategory(uint Category, uint iAchieveAttrib = 0)
    {
        // Category form: a Category match replaces the EVENT-category exclusion, and only
        // achievements with InitType 0 are considered.
        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = this.m_AchieveList.GetEnumerator();

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            if (iAchieveAttrib != Defdata.Value.Attrib)
                continue;

            // Any InitType other than 0 excludes the achievement from this check.
            if (Defdata.Value.InitType != 0)
                continue;

            if (Defdata.Value.Category == Category)
            {
                SAchieveProcess? Processdata = null;

                if (iter.Current.Value.ProcessId == 0)
                    Processdata = IGlobal.DataMgr.GetAchieveProcess(Defdata.Value.ProcessId);
                else
                {
                    Processdata = IGlobal.DataMgr.GetAchieveProcess(iter.Current.Value.ProcessId);
                    if (Processdata == null)
                        continue;
                    else
                    {
                        if (Processdata.Value.NextProcessId != 0)
                            Processdata = IGlobal.DataMgr.GetAchieveProcess(Processdata.Value.NextProcessId);
                        else
                            continue;
                    }
                }

                if (Processdata == null)
                    continue;

                if (Processdata.Value.Progress <= iter.Current.Value.Progress)
                {
                    return true;
                }
            }
        }
        return false;
    }
    // 업적완료된 업적 정보 반환(카테고리로 검사)
    public PacketDataDef.ACHIEVE_INFO? RecvStanbyProcessbyCategory(uint Category, uint iAchieveAttrib = 0)
    {
        // Returns the first record meeting IsRecvStanbyProcessbyCategory's conditions, in
        // enumeration order, or null.
        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = m_AchieveList.GetEnumerator();

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            if (iAchieveAttrib != Defdata.Value.Attrib)
                continue;

            if (Defdata.Value.InitType != 0)
                continue;

            if (Defdata.Value.Category == Category)
            {
                SAchieveProcess? Processdata = null;

                if (iter.Current.Value.ProcessId == 0)
                    Processdata = IGlobal.DataMgr.GetAchieveProcess(Defdata.Value.ProcessId);
                else
                {
                    Processdata = IGlobal.DataMgr.GetAchieveProcess(iter.Current.Value.ProcessId);
                    if (Processdata == null)
                        continue;
                    else
                    {
                        if (Processdata.Value.NextProcessId != 0)
                            Processdata = IGlobal.DataMgr.GetAchieveProcess(Processdata.Value.NextProcessId);
                        else
                            continue;
                    }
                }

                if (Processdata == null)
                    continue;

                if (Processdata.Value.Progress <= iter.Current.Value.Progress)
                {
                    return iter.Current.Value;
                }
            }
        }
        return null;
    }
    // 해당 속성의 업적이 모두 완료되었는지 확인
    public bool IsAllCompleteProcess(uint iAchieveAttrib)
    {
        // An attribute with no defined achievements counts as fully complete.
        List<SAchieveDEF> defList = IGlobal.DataMgr.GetAchieveDataByAttrib(iAchieveAttrib);

        if (defList == null)
            return true;

        if (defList.Count == 0)
            return true;

        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = m_AchieveList.GetEnumerator();

        // Starts true and can only turn false. The result is true when every stored record with
        // exactly this attribute sits on a step whose NextProcessId is 0. Defined achievements
        // with no record in m_AchieveList do not affect the result.
        bool bReturn = true;

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            if (iAchieveAttrib != Defdata.Value.Attrib)
                continue;

            SAchieveProcess? Processdata = null;

            // A record at ProcessId 0 has not reached any step, so it counts as incomplete.
            if (iter.Current.Value.ProcessId == 0)
                bReturn = false;
            else
            {
                Processdata = IGlobal.DataMgr.GetAchieveProcess(iter.Current.Value.ProcessId);

                if (Processdata.Value.NextProcessId != 0)
                {
                    bReturn = false;
                }
            }
        }
        return bReturn;
    }

    public void ClearDailyAchieve()
    {
        // Daily reset: every non-event achievement whose definition has InitType DAILY gets
        // Progress and ProcessId set back to 0. Changes are gathered in lists and applied after
        // enumeration, since writing to m_AchieveList while iterating it can invalidate the
        // enumerator.
        List<PacketDataDef.ACHIEVE_INFO> NewList = new List<PacketDataDef.ACHIEVE_INFO>();
        List<PacketDataDef.ACHIEVE_INFO> DelList = new List<PacketDataDef.ACHIEVE_INFO>();

        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = m_AchieveList.GetEnumerator();

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            if ((Defdata.Value.Attrib & (int)EACHIEVE_ATTRIB.EVENT) != 0) // 이벤트 업적
            {
                continue;
            }

            if ( Defdata.Value.InitType == (int)EACHIEVE_TIMEINIT.DAILY)
            {
                // Data is a copy of the record, so the edits below reach the table only through
                // AddAchieveInfo.
                PacketDataDef.ACHIEVE_INFO Data = m_AchieveList[iter.Current.Value.AchieveId];

                if (IGlobal.DataMgr.GetAchieveDef(Data.AchieveId) == null)
                {
                    DelList.Add(Data);
                }
                else
                {
                    Data.Progress = 0;
                    Data.ProcessId = 0;
                    NewList.Add(Data);
                }
            }
        }

        // Removals run before re-adds. Each re-add goes through AddAchieveInfo, which overwrites
        // the existing entry.
        for (int i = 0; i < DelList.Count; i++)
        {
            m_AchieveList.Remove(DelList[i].AchieveId);
        }

        for (int i = 0; i < NewList.Count; i++)
        {
            AddAchieveInfo(NewList[i]);
        }
    }	

    public void ClearWeekAchieve()
    {
        // Weekly counterpart of ClearDailyAchieve with the same steps, selecting InitType WEEK
        // instead of DAILY; event achievements are skipped here too.
        List<PacketDataDef.ACHIEVE_INFO> NewList = new List<PacketDataDef.ACHIEVE_INFO>();
        List<PacketDataDef.ACHIEVE_INFO> DelList = new List<PacketDataDef.ACHIEVE_INFO>();

        Dictionary<ushort, PacketDataDef.ACHIEVE_INFO>.Enumerator iter = m_AchieveList.GetEnumerator();

        while (iter.MoveNext())
        {
            SAchieveDEF? Defdata = IGlobal.DataMgr.GetAchieveDef(iter.Current.Value.AchieveId);
            if (Defdata == null)
                continue;

            if ((Defdata.Value.Attrib & (int)EACHIEVE_ATTRIB.EVENT) != 0) // 이벤트 업적
            {
                continue;
            }

            if (Defdata.Value.InitType == (int)EACHIEVE_TIMEINIT.WEEK)
            {
                PacketDataDef.ACHIEVE_INFO Data = m_AchieveList[iter.Current.Value.AchieveId];

                if (IGlobal.DataMgr.GetAchieveDef(Data.AchieveId) == null)
                {
                    DelList.Add(Data);
                }
                else
                {
                    Data.Progress = 0;
                    Data.ProcessId = 0;
                    NewList.Add(Data);
                }
            }
        }

        for (int i = 0; i < DelList.Count; i++)
        {
            m_AchieveList.Remove(DelList[i].AchieveId);
        }

        for (int i = 0; i < NewList.Count; i++)
        {
            AddAchieveInfo(NewList[i]);
        }
    }

    /// <summary>
    /// iAtrrib is cast straight to the enum, so only a value exactly equal to CASH refreshes the
    /// shop. Any other value, including CASH combined with other bits, takes the default branch.
    /// Each window is refreshed only when the window manager returns it and it reports itself
    /// active.
    /// </summary>
    public void UpdateUI(uint iAtrrib, ushort iAchieveIdx)
    {
        EACHIEVE_ATTRIB AtrribType = (EACHIEVE_ATTRIB)iAtrrib;
        switch (AtrribType)
        {
            case EACHIEVE_ATTRIB.CASH:
           {
               CShopWindow ShopWindow = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
               if (null != ShopWindow && ShopWindow.IsActive())
               {
                   ShopWindow.UpdateCashAchieveList();
               }
           }
            break;

            // The achievement window receives the achievement index, while the event achievement
            // window and event window are refreshed in full.
            default:
              {
                    CAchieveWindow AchieveWindow = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
                    if (null != AchieveWindow && AchieveWindow.IsActive())
                    {
                        AchieveWindow.UpdateWindow(iAchieveIdx);
                        AchieveWindow.SetNewSprite();
                    }
                    CEventAchieveWindow eEventAchieveWindow = Global.WindowMgr.GetActiveWindow<CEventAchieveWindow>(EWINDOW_ID.ID_EVENTACHIEVE_WINDOW);
                    if (null != eEventAchieveWindow && eEventAchieveWindow.IsActive())
                    {
                        eEventAchieveWindow.UpdateWindow();
                    }

                    CEventWindow EventWindow = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EVENT);
                    if (null != EventWindow && EventWindow.IsActive())
                    {
                        EventWindow.UpdateAchieveEvent(false);
                    }
                }
              break;
        }     
    }

    /// <summary>
    /// Refreshes every achievement-related window regardless of attribute, finishing with the event
    /// window through EventUpdateUI with EventRemove false.
    /// </summary>
    public void UpdateUI()
    {    
        CAchieveWindow AchieveWindow = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        if (null != AchieveWindow && AchieveWindow.IsActive())
        {
            AchieveWindow.UpdateWindow();
            AchieveWindow.SetNewSprite();
        }
               
       CEventAchieveWindow eEventAchieveWindow = Global.WindowMgr.GetActiveWindow<CEventAchieveWindow>(EWINDOW_ID.ID_EVENTACHIEVE_WINDOW);
        if (null != eEventAchieveWindow && eEventAchieveWindow.IsActive())
        {
            eEventAchieveWindow.UpdateWindow();
        }
        CShopWindow ShopWindow = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
        if (null != ShopWindow && ShopWindow.IsActive())
        {
            ShopWindow.UpdateCashAchieveList();
        }

        EventUpdateUI(false);
    }

    /// <summary>
    /// EventRemove is passed unchanged to the event window's achievement refresh.
    /// </summary>
    public void EventUpdateUI(bool EventRemove)
    {
        CEventWindow EventWindow = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EVENT);

        if (null != EventWindow && EventWindow.IsActive())
        {
            EventWindow.UpdateAchieveEvent(EventRemove);
        }
    }

    // 목표 달성시 업적 등록
    public void AddNoticeAlarm(SAchieveDEF? DefData, SAchieveProcess? ProcessData, uint Progress)
    {
       // Reports one achievement reaching a goal. DefData and ProcessData must both hold values,
       // since .Value is read on them directly. For an event achievement whose step has ProcessId
       // 0, the step of the event stage currently pointing at it is used instead. If there is no
       // such stage, or its step is unknown, nothing is reported.
       if ((DefData.Value.Attrib & (int)EACHIEVE_ATTRIB.EVENT) != 0) // 이벤트 업적
        {
            // 완료 업적인 경우
            if (ProcessData.Value.ProcessId == 0)
            {
                PacketDataDef.ACHIEVEEVENTPROCESS_INFO? info = Find_Event_AchieveEventProcess(DefData.Value.Id);
                if (info == null)
                    return;

                ProcessData = IGlobal.DataMgr.GetAchieveProcess(info.Value.ProcessId);
                if (ProcessData == null)
                    return;
            }
        }

        string text = string.Format(IGlobal.DataMgr.GetGameText(DefData.Value.NameId), (ProcessData.Value.Value == 0) ? ProcessData.Value.Progress : ProcessData.Value.Value );

        // Uses the same bit order as UpdateRecvStanbyProcessAlarm, but each branch also posts a
        // notice: the title notice for CASH and EVENT, and the plain done notice for default
        // achievements. A default achievement in the EVENT category gets neither.
        if ((DefData.Value.Attrib & (int)EACHIEVE_ATTRIB.CASH) != 0) // 과금 업적
        {
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_SPECIAL, text, 0, 0.0f, true);
            Global.NoticeMgr.AddNotic((uint)ENOTICE_TABLE.ACHIEVE_DONE_TITLE, text);
        }
        else 
        if ((DefData.Value.Attrib & (int)EACHIEVE_ATTRIB.EVENT) != 0) // 이벤트 업적
        {
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_EVENT, text, 0, 0.0f, true);
            Global.NoticeMgr.AddNotic((uint)ENOTICE_TABLE.ACHIEVE_DONE_TITLE, text);
        }
        else if ((DefData.Value.Attrib & (int)EACHIEVE_ATTRIB.ACHIEVE_NO_NOTICE) == 0) // 기본 업적!
        {
            if (DefData.Value.Category != (uint)EACHIEVE_CATEGORY.EVENT)
            {
                Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_DEFAULT, text, DefData.Value.Group, 0.0f, true);
                Global.NoticeMgr.AddNotic((uint)ENOTICE_TABLE.ACHIEVE_DONE, text);
            }
        }
        else // 팝업!
        {
            // Reached only when NO_NOTICE is set and neither CASH nor EVENT is. Instead of an
            // alarm, a system popup shows Progress as text together with the achievement id and
            // step id.
            Global.NoticePopupMgr.AddSystemNoticePopup(string.Format("{0}",Progress), ESYSTEMNOTICE_UI_TYPE.UI_ACHIEVE, DefData.Value.Id, (uint)ENOTICE_TABLE.ACHIEVE_DONE, ProcessData.Value.ProcessId, 0.0f);
        }
    }

    // 목표 달성시 업적 등록
    public void AddNoticeAlarm(SAchieveDEF? DefData, SAchieveProcess? ProcessData)
    {
        // Two-argument form: it has no EVENT branch and no popup. A non-CASH achievement with the
        // EVENT bit therefore falls through to the default check. There it is reported only if
        // NO_NOTICE is clear and its category is not EVENT; with NO_NOTICE set, nothing is shown.
        if ((DefData.Value.Attrib & (int)EACHIEVE_ATTRIB.EVENT) != 0) // 이벤트 업적
        {
            // 완료 업적인 경우
            if (ProcessData.Value.ProcessId == 0)
            {
                PacketDataDef.ACHIEVEEVENTPROCESS_INFO? info = Find_Event_AchieveEventProcess(DefData.Value.Id);
                if (info == null)
                    return;

                ProcessData = IGlobal.DataMgr.GetAchieveProcess(info.Value.ProcessId);
                if (ProcessData == null)
                    return;
            }
        }

        string text = string.Format(IGlobal.DataMgr.GetGameText(DefData.Value.NameId), (ProcessData.Value.Value == 0) ? ProcessData.Value.Progress : ProcessData.Value.Value); 

        if ((DefData.Value.Attrib & (int)EACHIEVE_ATTRIB.CASH) != 0) // 과금 업적
        {
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_SPECIAL, text, 0, 0.0f, true);
            Global.NoticeMgr.AddNotic((uint)ENOTICE_TABLE.ACHIEVE_DONE_TITLE, text);
        }
        else if ((DefData.Value.Attrib & (int)EACHIEVE_ATTRIB.ACHIEVE_NO_NOTICE) == 0) // 기본 업적!
        {
            if (DefData.Value.Category != (uint)EACHIEVE_CATEGORY.EVENT)
            {
                Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_DEFAULT, text, DefData.Value.Group, 0.0f, true);
                Global.NoticeMgr.AddNotic((uint)ENOTICE_TABLE.ACHIEVE_DONE, text);
            }
        }
    }
 
    
    // 이벤트 업적 완료 재화 획득 가능 여부
    public bool IsAchieveEventRecv()
    {
        // Scans every event and every stage, not only the current one, and returns true at the
        // first cell whose GetState is Recv.
        Dictionary<uint, PacketDataDef.ACHIEVEEVENT_INFO> list = Global.AchieveMgr.Get_Event_AchieveEventInfo();
        if (list == null)
            return false;

        Dictionary<uint, PacketDataDef.ACHIEVEEVENT_INFO>.Enumerator iter = list.GetEnumerator();
        while (iter.MoveNext())
        {
            PacketDataDef.ACHIEVEEVENT_INFO? info = iter.Current.Value;
            if (info != null)
            {
                List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO> ProcessList = Global.AchieveMgr.Get_Event_AchieveEventProcess(info.Value.EventIdx);
                // An event without a stage list has nothing to claim; the others are still checked.
                if (ProcessList == null)
                    continue;

                for (int i = 0; i < ProcessList.Count; i++)
                {
                    PacketDataDef.ACHIEVEEVENTPROCESS_INFO ProcessInfo = ProcessList[i];
                    SAchieveProcess? Process = IGlobal.DataMgr.GetAchieveProcess(ProcessInfo.ProcessId);

                    // Stages whose achievement has no record are skipped before any cell is built.
                    if (Global.AchieveMgr.GetAchieve(ProcessInfo.AchieveId) == null)
                        continue;

                    // The first cell describes the stage's own step with node id 0. m_IsNode is
                    // set when that step has a following one.
                    ushort ProcessNodeId = 0;
                    CAchieveEventCellData NodeData = new CAchieveEventCellData()
                    {
                        m_ProcessEventId = i,
                        m_EventIdx = ProcessInfo.EventIdx,
                        m_AchieveId = ProcessInfo.AchieveId,
                        m_ProcessId = ProcessInfo.ProcessId,
                        m_NodeProcessId = ProcessNodeId,
                        m_IsNode = (Process != null && Process.Value.NextProcessId != 0) ? true : false
                    };

                    if ((int)NodeData.GetState() == (int)(CAchieveEventCellData.ESTATE.Recv))
                        return true;

                    // node
                    while (Process != null && Process.Value.NextProcessId != 0)
                    {
                        // Walks the step chain, pairing each next step with the step before it as
                        // its node. For a stage on step 5 with chain 5, 6, 7 (7 has NextProcessId
                        // 0), the cells are 5 with node 0, 6 with node 5, and 7 with node 6. The
                        // walk also stops if a lookup finds nothing.
                        NodeData = new CAchieveEventCellData()
                        {
                            m_ProcessEventId = i,
                            m_EventIdx = ProcessInfo.EventIdx,
                            m_AchieveId = ProcessInfo.AchieveId,
                            m_ProcessId = Process.Value.NextProcessId,
                            m_NodeProcessId = Process.Value.ProcessId,
                            m_IsNode = true
                        };

                        if ((int)NodeData.GetState() == (int)(CAchieveEventCellData.ESTATE.Recv))
                            return true;

                        Process = IGlobal.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
                    }
                }
            }
        }
        return false;
    }
    // 이벤트 업적 완료 재화 획득 가능 여부(단일 이벤트 코드별 체크)
    public bool IsAchieveEventRecv(uint EventID)
    {
        // Single-event form of the scan above. An unknown event, or one without a stage list,
        // gives false.
        PacketDataDef.ACHIEVEEVENT_INFO? info = Global.AchieveMgr.Get_Event_AchieveEventInfo(EventID);
        if (info != null)
        {
            List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO> ProcessList = Global.AchieveMgr.Get_Event_AchieveEventProcess(info.Value.EventIdx);
            if (ProcessList == null)
                return false;

            for (int i = 0; i < ProcessList.Count; i++)
            {
                PacketDataDef.ACHIEVEEVENTPROCESS_INFO ProcessInfo = ProcessList[i];
                SAchieveProcess? Process = IGlobal.DataMgr.GetAchieveProcess(ProcessInfo.ProcessId);

                if (Global.AchieveMgr.GetAchieve(ProcessInfo.AchieveId) == null)
                    continue;

                ushort ProcessNodeId = 0;
                CAchieveEventCellData NodeData = new CAchieveEventCellData()
                {
                    m_ProcessEventId = i,
                    m_EventIdx = ProcessInfo.EventIdx,
                    m_AchieveId = ProcessInfo.AchieveId,
                    m_ProcessId = ProcessInfo.ProcessId,
                    m_NodeProcessId = ProcessNodeId,
                    m_IsNode = (Process != null && Process.Value.NextProcessId != 0) ? true : false
                };

                if ((int)NodeData.GetState() == (int)(CAchieveEventCellData.ESTATE.Recv))
                    return true;

                // node
                while (Process != null && Process.Value.NextProcessId != 0)
                {
                    NodeData = new CAchieveEventCellData()
                    {
                        m_ProcessEventId = i,
                        m_EventIdx = ProcessInfo.EventIdx,
                        m_AchieveId = ProcessInfo.AchieveId,
                        m_ProcessId = Process.Value.NextProcessId,
                        m_NodeProcessId = Process.Value.ProcessId,
                        m_IsNode = true
                    };

                    if ((int)NodeData.GetState() == (int)(CAchieveEventCellData.ESTATE.Recv))
                        return true;

                    Process = IGlobal.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
                }
            }
        }
        return false;
    }
}
