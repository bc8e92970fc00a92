/*
 * Shows one achievement event in a window. SetView loads a title texture from a URL.
 * SetAchieveData fills a reusable grid with one row for each of the event's processes, plus one
 * row for each later step reached by following NextProcessId links. It then sorts the rows and
 * redraws the grid. UpdateUI rebuilds the grid for the last event id given.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CAchieveEventWindow : CWindow
{

    public UITexture m_Title = null;
    public UIReuseGrid m_Grid = null;
    uint m_EventId;
    string m_ViewEventUrl;
    public CAchieveEventWindow()
    {
    }
    public uint ViewEventId
    {
        get { return m_EventId; }
    }
    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }
    public void SetView(string ViewUrl)
    {
        m_ViewEventUrl = ViewUrl;
        CNetTextureManager.Instance.LoadTexture(m_ViewEventUrl,false,delegate (string url, Texture2D texture)
        {
            // Checks the returned URL against the current one, so a slow load from an earlier
            // SetView call cannot replace a newer title.
            if(string.Equals(url,m_ViewEventUrl))
            {
                m_Title.mainTexture = texture;
            }
        });
    }
    public bool SetAchieveData(uint EventId)
    {
        m_EventId = EventId;
        // Clears the grid before the lookup, so an unknown event ends with an empty grid that is
        // redrawn in the else branch.
        m_Grid.ClearItem(false);
        PacketDataDef.ACHIEVEEVENT_INFO? evnetInfo = Global.AchieveMgr.Get_Event_AchieveEventInfo(EventId);
        if (evnetInfo.HasValue)
        {
            List<PacketDataDef.ACHIEVEEVENTPROCESS_INFO> ProcessList = Global.AchieveMgr.Get_Event_AchieveEventProcess(EventId);
            if (ProcessList == null)
                return false;
            for (int i = 0; i < ProcessList.Count; i++)
            {
                PacketDataDef.ACHIEVEEVENTPROCESS_INFO pEventProcess = ProcessList[i];
                SAchieveProcess? pProcessInfo = IGlobal.DataMgr.GetAchieveProcess(pEventProcess.ProcessId);
                ushort ParentNode = 0;
                CAchieveEventCellData l_data = new CAchieveEventCellData();
                // Holds the row's index in ProcessList; every row built from the same entry shares
                // it, and EventSort uses it as the second key.
                l_data.m_ProcessEventId = i;
                l_data.m_EventIdx = pEventProcess.EventIdx;
                l_data.m_AchieveId = pEventProcess.AchieveId;
                l_data.m_ProcessId = pEventProcess.ProcessId;
                l_data.m_NodeProcessId = ParentNode;
                // The first row counts as a node only when its process has a successor.
                l_data.m_IsNode = (pProcessInfo.HasValue && pProcessInfo.Value.NextProcessId != 0) ? true : false;
                m_Grid.AddItem(l_data, false);
                // Each pass adds the successor with the process it follows as its parent. For
                // example, the chain 5→8→0 gives rows 5 (parent 0) and 8 (parent 5).
                while (pProcessInfo.HasValue && pProcessInfo.Value.NextProcessId != 0)
                {
                    ParentNode = pProcessInfo.Value.ProcessId;
                    l_data = new CAchieveEventCellData();
                    l_data.m_ProcessEventId = i;
                    l_data.m_EventIdx = pEventProcess.EventIdx;
                    l_data.m_AchieveId = pEventProcess.AchieveId;
                    l_data.m_ProcessId = pProcessInfo.Value.NextProcessId;
                    l_data.m_NodeProcessId = ParentNode;
                    l_data.m_IsNode = true;
                    m_Grid.AddItem(l_data, false);
                    pProcessInfo = IGlobal.DataMgr.GetAchieveProcess(pProcessInfo.Value.NextProcessId);
                }
            }
            if (m_Grid.DataList != null)
            {
                m_Grid.DataList.Sort(EventSort);
            }
            m_Grid.UpdateAllCellData();
            return true;
        }
        else
        {
            m_Grid.UpdateAllCellData();
            return false;
        }
            
    }
    /// <summary>
    /// Compares GetState first (lower first), then list index, then process id. Rows equal in all
    /// three compare as 0. The casts expect every item to be a CAchieveEventCellData.
    /// </summary>
    private int EventSort(IReuseCellData x, IReuseCellData y)
    {
        CAchieveEventCellData cx = x as CAchieveEventCellData;
        CAchieveEventCellData cy = y as CAchieveEventCellData;

        if (cx.GetState() < cy.GetState())
            return -1;
        else if (cx.GetState() > cy.GetState())
            return 1;
        else if (cx.GetState() == cy.GetState())
        {
            if (cx.m_ProcessEventId < cy.m_ProcessEventId)
                return -1;
            else if (cx.m_ProcessEventId > cy.m_ProcessEventId)
                return 1;
            else if (cx.m_ProcessId < cy.m_ProcessId)
                return -1;
            else if (cx.m_ProcessId > cy.m_ProcessId)
                return 1;
        }
        return 0;
    }
    public void UpdateUI()
    {
        // Reads the manager data again for the stored id.
        SetAchieveData(m_EventId);
    }
}
