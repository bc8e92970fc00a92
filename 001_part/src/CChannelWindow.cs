/*
 * Shows a channel-change popup that lists server channels sorted by Idx in a reusable grid,
 * putting the current channel in a label instead of a cell. One cell is tracked as selected, and
 * confirming switches the session to that server. Showing the window adds it to the window
 * manager's popup stack, hiding pops it, and deactivating or closing destroys the dynamic window.
 */
using UnityEngine;

public class CChannelWindow : CWindow
{
	public UIReuseGrid m_Grid;
	public UILabel m_ChannelLabel;
	
	CChannelCellData m_SelectData;
	
	protected override void InitWindow()
    {         
		m_Grid.InitData( null );
	}
	public override void SetActiveWindow( bool bActive )
	{
		base.SetActiveWindow(bActive);
		
		if(bActive)
		{
			Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.EWINDOW_ID_changechannel_BASE);
		}
		else
		{
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_changechannel_BASE);
		}
	}
	
	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		
		if(bActive == false)
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWINDOW_ID_changechannel_BASE);
	}
	
	public void AddChannelList(PacketDataDef.SERVER_INFO[] Info)
	{
		m_Grid.ClearItem();

		// 정렬
		System.Array.Sort(Info, CompareChannelList);
		
		// The index after sorting becomes the channel number: for sorted Idx 3, 7, 9 with current
		// 7, the label shows 2 and cells get 1 and 3.
		for(int i=0; i<Info.Length; ++i)
		{
			if(Global.ChannelMgr.m_CurServerInfo.Value.Idx == Info[i].Idx)
			{
				// IsFirstChannelNum decides whether the number comes before or after interface
				// text 297.
				if(GlobalLocal.IsFirstChannelNum)
					m_ChannelLabel.text = string.Format("{0} {1}", i+1, IGlobal.DataMgr.GetInterFaceText(297));
				else
					m_ChannelLabel.text = string.Format("{0} {1}", IGlobal.DataMgr.GetInterFaceText(297), i+1);
			}
			else
			{

				CChannelCellData CellData = new CChannelCellData();
				CellData.ServerInfo = Info[i];
				
	            CellData.m_ChannelNumber = i+1;
				
				m_Grid.AddItem(CellData);
			}

		}
         
        m_Grid.UpdateAllCellData(); 
	}

    /// <summary>
    /// Orders by ascending Idx; equal Idx gives 0.
    /// </summary>
    public int CompareChannelList(PacketDataDef.SERVER_INFO Info1, PacketDataDef.SERVER_INFO Info2)
    {
        if (Info1.Idx > Info2.Idx)
            return 1;
        else if (Info1.Idx == Info2.Idx)
            return 0;
        else
            return -1;
    }

	public void SetSelect(CChannelCellData Data)
	{
		// Clears the earlier flag so only one cell stays marked.
		if(m_SelectData != null)
			m_SelectData.m_bSelect = false;
		
		m_SelectData = Data;
		m_SelectData.m_bSelect = true;
		m_Grid.UpdateAllCellData(); 
	}
	
	public void OnSelectBtn()
	{
		if(m_SelectData == null)
			return;

		// Choosing the current channel does nothing and leaves the window open.
		if(Global.ChannelMgr.m_CurServerInfo.Value.Idx != m_SelectData.ServerInfo.Value.Idx)
		{
			SetActiveWindow(false);
			Global.WindowMgr.WaitingWindow.Play(true, true, false);
			Global.ChannelMgr.SessionToSession(m_SelectData.ServerInfo);
			
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWINDOW_ID_changechannel_BASE);
		}
	}
	
	public void OnCloseBtn()
	{
		SetActiveWindow(false);
		
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWINDOW_ID_changechannel_BASE);
	}

}
