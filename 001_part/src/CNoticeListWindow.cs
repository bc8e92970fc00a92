/*
 * Shows alarm buttons and a scrolling list of notices for one alarm category, placed against the
 * chat window. Activation repositions the panel and starts a coroutine that calls the notice
 * manager's UpdateAlarmDelete once a second. Deactivation stops that coroutine and pops the notice
 * popup if this window pushed it. The category handlers set m_Type and call SetList, which fetches
 * that category's notices, shows or hides m_List, refills the grid through AddList and registers
 * the popup at most once. AddList splits each message into width-limited rows with CutChatText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CNoticeListWindow : CWindow
{
	public UIWidget m_Notice;
	public UIButton[] m_AlarmBtn;

	public UIReuseGrid m_Grid;

	public GameObject m_List;

	public Font m_CutFont;
	
	/// <summary>
	/// Category currently listed, kept so UIReset can rebuild the same list.
	/// </summary>
	private ENoticeAlarmType m_Type = ENoticeAlarmType.NONE;
	
	/// <summary>
	/// True while this window has added the notice popup to the display stack, so it is added only
	/// once and popped only when it was added.
	/// </summary>
	bool isOpenPopup = false;
	
	protected override void InitWindow()
	{
		SetNoticePos();
		for(int i = 0; i < m_AlarmBtn.Length; ++i)
		{
			m_AlarmBtn[i].gameObject.SetActive(false);
		}
		
		m_Grid.InitData((UIReuseGrid.Func)null);
		
		m_List.SetActive(false);
	}
	
	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		if(bActive == true)
		{
			m_List.SetActive(false);
			SetNoticePos();
			// Started by name because Unity can only stop a string-started coroutine with
			// StopCoroutine given the same string.
			StartCoroutine("Co_Update");
		}
		else
		{
			if(isOpenPopup == true)
			{
				isOpenPopup = false;
				Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.const_eWindow_PopupNotice);
			}
			StopCoroutine("Co_Update");
		}
	}
	
	IEnumerator Co_Update()
	{
		WaitForSeconds Wait = new WaitForSeconds(1f);
		while (true)
		{
			Global.NoticeMgr.UpdateAlarmDelete();
			yield return Wait;
		}
	}
	
	public void SetNoticePos()
	{
		CChatWindow Wnd = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.const_eWindow_Chat);
		
		if(Wnd != null)
		{
			// For the small chat sizes, relative 1 on top and bottom measures from the top edge of
			// m_SmallBackTween. Bottom at -5 and top at -5 + height keep the panel's own height,
			// and left 0 with right = width keeps its width from the left edge.
			if(Wnd.WinType == CChatWindow.ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_SMALL ||
				Wnd.WinType == CChatWindow.ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_SELECTC)
			{	
				m_Notice.bottomAnchor.target = Wnd.m_SmallBackTween.transform;
				m_Notice.bottomAnchor.relative = 	m_Notice.topAnchor.relative;
				m_Notice.bottomAnchor.absolute = 2;
				
				m_Notice.leftAnchor.target = Wnd.m_SmallBackTween.transform;
				m_Notice.rightAnchor.target = Wnd.m_SmallBackTween.transform;
				m_Notice.topAnchor.target = Wnd.m_SmallBackTween.transform;
				m_Notice.bottomAnchor.target = Wnd.m_SmallBackTween.transform;
				
				m_Notice.leftAnchor.relative = 0f;
				m_Notice.rightAnchor.relative = 0f;
				m_Notice.bottomAnchor.relative = 1;
				m_Notice.topAnchor.relative = 1;
				
				m_Notice.leftAnchor.absolute = 0;
				m_Notice.rightAnchor.absolute = m_Notice.width;
				m_Notice.bottomAnchor.absolute = -5;
				m_Notice.topAnchor.absolute = -5 + m_Notice.height;
			}
			else if(Wnd.WinType == CChatWindow.ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG)
			{
				// For the big chat, left and right use relative 1 (right edge) and bottom and top
				// use relative 0 (bottom edge). With width 200, left is -310 and right is -110, so
				// the panel ends 110 px inside the right edge and sits 55 px above the bottom.
				m_Notice.leftAnchor.target = Wnd.m_Big.transform;
				m_Notice.rightAnchor.target = Wnd.m_Big.transform;
				m_Notice.topAnchor.target = Wnd.m_Big.transform;
				m_Notice.bottomAnchor.target = Wnd.m_Big.transform;
				
				m_Notice.leftAnchor.relative = 1f;
				m_Notice.rightAnchor.relative = 1f;
				m_Notice.bottomAnchor.relative = 0;
				m_Notice.topAnchor.relative = 0;
				
				m_Notice.leftAnchor.absolute = (110 + m_Notice.width) * -1;
				m_Notice.rightAnchor.absolute = -110;
				m_Notice.bottomAnchor.absolute = 55;
				m_Notice.topAnchor.absolute = 55 + m_Notice.height;
			}
			
			
			// Resetting and then updating the anchors applies the new targets and offsets at once,
			// rather than on a later layout pass.
			m_Notice.ResetAnchors();
			m_Notice.UpdateAnchors();
		}
	}
	
	/// <summary>
	/// An index at or past the end of m_AlarmBtn is ignored. A Count of zero hides the button and
	/// any other value shows it, and the activeSelf checks skip redundant SetActive calls.
	/// </summary>
	public void SetAlarm(int IDX, int Count)
	{
		if(m_AlarmBtn.Length <= IDX)
			return;
		
		if(Count == 0)
		{
			if(m_AlarmBtn[(int)IDX].gameObject.activeSelf == true)
			{
				m_AlarmBtn[(int)IDX].gameObject.SetActive(false);
			}
		}
		else
		{
			if(m_AlarmBtn[(int)IDX].gameObject.activeSelf == false)
			{
				m_AlarmBtn[(int)IDX].gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Returns the rows of one message, each holding as many characters as the helper reports fit
	/// when given width 280, m_CutFont and 22. A null or empty message yields an empty list.
	/// </summary>
	private List<string> CutChatText(string str)
	{
		// The verbatim string matches a backslash followed by n, not a real newline character.
		str = str.Replace(@"\n", " ");
		
		int nSubLen = 0;
		int nCount = 0;
		string prevString = null;
	
		List<string> Template = new List<string>();
		while(string.IsNullOrEmpty(str) == false)
		{	
			System.Text.StringBuilder txt = new System.Text.StringBuilder();
			
			if(string.IsNullOrEmpty(prevString) == false)
			{
				txt.Append(prevString);
				prevString = null;
			}
		
			// The helper may set prevString, and that text is put at the start of the next row
			// before it is cut.
			nSubLen = GlobalUtill.CutStringRevisebyWidth(str, 280, ref prevString, m_CutFont, 22);
	
			txt.Append(str.Substring(0, nSubLen));
			
			Template.Add(txt.ToString());
			
			nCount = str.Length;
			str = str.Substring(nSubLen, nCount - nSubLen);
		}
		
		return Template;
	}
	
	/// <summary>
	/// The grid is cleared first, so null input leaves it empty. Notices are added from the last
	/// element to the first.
	/// </summary>
	public void AddList(List<SNoticeAlarm> NoticeList)
	{
		m_Grid.ClearItem(false);
	
		if(NoticeList == null)
		{
			return;
		}
		
		for( int i = NoticeList.Count - 1 ; i >= 0 ; --i)
		{
			List<string> Text = CutChatText(NoticeList[i].m_NoticeMsg);
	
			for(int j = 0; j < Text.Count ; ++j)
			{
				CNoticeListData Data = new CNoticeListData();
				Data.m_NoticeAlarm = NoticeList[i];
				Data.m_NoticeMsg = Text[j];
				
				
				// For 3 rows the types are Top, Mid, End.
				if(j == 0)
				{
					Data.m_MsgType = CNoticeListData.EType.Eype_Top;
				}
				else if((Text.Count - 1) == j && Text.Count > 1)
				{
					Data.m_MsgType = CNoticeListData.EType.Eype_End;
				}
				else
				{
					Data.m_MsgType = CNoticeListData.EType.Eype_Mid;
				}
					
				
				
				m_Grid.AddItem(Data, false);
			
				// A message that fits in one row gets an extra empty End row, so every message has
				// both a Top and an End row.
				if(Text.Count == 1 && (Text.Count - 1) == j)
				{
					CNoticeListData Data2 = new CNoticeListData();
					Data2.m_NoticeAlarm = NoticeList[i];
					Data2.m_NoticeMsg = string.Empty;
					Data2.m_MsgType = CNoticeListData.EType.Eype_End;
					m_Grid.AddItem(Data2, false);
				}
			}
		}
		
		// Items are added with false and the cells are refreshed once here.
		m_Grid.UpdateAllCellData();
		
	}
	
	/// <summary>
	/// A null list only hides m_List, leaving the grid and popup untouched. An empty list also
	/// hides m_List, but still clears the grid and registers the popup.
	/// </summary>
	void SetList(ENoticeAlarmType Type)
	{
		List<SNoticeAlarm> NoticeList = Global.NoticeMgr.GetNoticeAlarm(Type);
		if(NoticeList != null)
		{
			if(NoticeList.Count == 0)
			{
				GlobalUtill.GameObjectActive(m_List, false);
			}
			else
			{
				GlobalUtill.GameObjectActive(m_List, true);
			}
			
			AddList(NoticeList);
			
			if(isOpenPopup == false)
			{
				isOpenPopup = true;
				Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.const_eWindow_PopupNotice, this);
			}
		}
		else
		{
			GlobalUtill.GameObjectActive(m_List, false);
		}
	}
	
	/// <summary>
	/// Rebuilds only while the list is shown, using the last chosen category.
	/// </summary>
	public void UIReset()
	{
		if(m_List.activeSelf == true)
		{
			SetList(m_Type);
		}
	}
	
	/// <summary>
	/// Ignored while the guide window is active with IsGuide set. Each handler down to OnAchieve
	/// repeats this check before choosing its category.
	/// </summary>
	public void OnMail()
	{
		CGuideWindow Window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
		if(Window != null)
		{
			if(Window.IsGuide == true )
				return;
		}
		
		m_Type = ENoticeAlarmType.MAIL;
		SetList(m_Type);
	}
	
	public void OnParty()
	{
		CGuideWindow Window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
		if(Window != null)
		{
			if(Window.IsGuide == true )
				return;
		}
		
		m_Type = ENoticeAlarmType.PARTY;
		SetList(m_Type);
	}
	
	public void OnGuild()
	{
		CGuideWindow Window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
		if(Window != null)
		{
			if(Window.IsGuide == true )
				return;
		}
		
		m_Type = ENoticeAlarmType.GUILD;
		SetList(m_Type);
	}
	public void OnCommunity()
	{
		CGuideWindow Window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
		if(Window != null)
		{
			if(Window.IsGuide == true )
				return;
		}
		
		m_Type = ENoticeAlarmType.COMMUNITY;
		SetList(m_Type);
	}
	
	public void OnInvite()
	{
		CGuideWindow Window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
		if(Window != null)
		{
			if(Window.IsGuide == true )
				return;
		}
		
		m_Type = ENoticeAlarmType.INVITE;
		SetList(m_Type);
	}
	
	public void OnSystem()
	{
		CGuideWindow Window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
		if(Window != null)
		{
			if(Window.IsGuide == true )
				return;
		}
		
		m_Type = ENoticeAlarmType.SYSTEM;
		SetList(m_Type);
	}

	public void OnWhisper()
	{
		CGuideWindow Window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
		if(Window != null)
		{
			if(Window.IsGuide == true )
				return;
		}
		
		m_Type = ENoticeAlarmType.WHISPER;
		SetList(m_Type);
	}

	public void OnAchieve()
	{
		CGuideWindow Window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
		if(Window != null)
		{
			if(Window.IsGuide == true )
				return;
		}
		
		m_Type = ENoticeAlarmType.ACHIEVE;
		SetList(m_Type);
	}
	
	/// <summary>
	/// Lists the NONE category, then pops the popup if this window added it.
	/// </summary>
	public void OnListClose()
	{
		m_Type = ENoticeAlarmType.NONE;
		SetList(m_Type);
		
		if(isOpenPopup == true)
		{
			isOpenPopup = false;
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.const_eWindow_PopupNotice);
		}
	}
	
	/// <summary>
	/// Clears the popup flag without popping the display stack, then lists NONE.
	/// </summary>
	public override bool AndroidBackBtn()
	{
		if(isOpenPopup == true)
		{
			isOpenPopup = false;
		}
		
		m_Type = ENoticeAlarmType.NONE;
		SetList(m_Type);
		
		return true;
	}
}
