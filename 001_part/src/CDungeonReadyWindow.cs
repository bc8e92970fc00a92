/*
 * Shows the dungeon matching ready prompt. SetShowInfo fills the title and name, the count setters
 * show ready users out of the maximum, and SetCloseTime starts a half-second countdown. When the
 * countdown ends, or on cancel or back, a cancel request (cancel and back only) and Reset run
 * before the window is destroyed.
 */
using UnityEngine;
using System.Collections;
using System;

public class CDungeonReadyWindow : CWindow
{
	public UILabel m_TitleLabel;
	public UILabel m_IndunNameLabel;

	public UILabel m_InfoLabel;

	public UILabel m_TimeLabel;

	public CButtonControl m_ReadyButton;
	public CButtonControl m_CancelButton;

	[HideInInspector]
	public float m_CloseTime;

	/// <summary>
	/// Kept so SetReadyUpdateCount can reuse it; zero until SetReadyMaxCount runs.
	/// </summary>
	ushort m_MaxCount = 0;

	protected override void InitWindow()
	{

	}
	public override bool AndroidBackBtn()
	{
		Global.NetworkMgr.ReqCancelMatchingIndun();
		
		Reset();

		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LOGINDUNGEON);
		return true;
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive( bActive );

		if (false == bActive)
		{
			//리셋
			Reset();
		}
		else
		{
			// Resumes a countdown that still has time left when the window is shown again.
			if( 0 < m_CloseTime)
			{
				// Stopping first keeps a single countdown; two would each subtract 0.5 per tick.
				StopCoroutine("Coroutine_Time");
				StartCoroutine("Coroutine_Time");
			}

			Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.LOGINDUNGEON, this);
		}
	}

	private void Reset()
	{
		// If the revival window counts as open but isn't active, it is requested from the window
		// manager again.
		if( CRevivalWindow.IsOpen() == true)
		{
			CRevivalWindow Rec = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
			if( Rec == null || Rec.IsActive() == false)
			{
				Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
			}
		}
	}

	public void SetShowInfo(byte bParty, UInt32 iNameId )
	{
		m_IndunNameLabel.text = IGlobal.DataMgr.GetNameText( iNameId );

		// A byte is never negative, so this means zero party members, the solo case.
		if( 0 >= bParty )
		{
			m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(270);   // 혼자참여
			m_InfoLabel.gameObject.SetActive(false);
		}
		else
		{
			m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(161);
			m_InfoLabel.gameObject.SetActive(true);
		}

		m_ReadyButton.SetEnabled(true, true);

		m_CancelButton.SetEnabled(true, true);
	}

	public void SetReadyMaxCount(ushort MaxCount)
	{
		m_MaxCount = MaxCount;
			
		m_InfoLabel.text = string.Format( IGlobal.DataMgr.GetInterFaceText(162), 0, m_MaxCount );
	}

	public void SetReadyUpdateCount(UInt16 ReadyUserNum)
	{
		m_InfoLabel.text = string.Format( IGlobal.DataMgr.GetInterFaceText(162), ReadyUserNum, m_MaxCount );
	}
	
	public void SetCloseTime(float CloseTime)
	{
		m_CloseTime = CloseTime;

		StopCoroutine("Coroutine_Time");
		StartCoroutine("Coroutine_Time");
	}

	IEnumerator Coroutine_Time()
	{
		WaitForSeconds Wait = new WaitForSeconds(0.5f);

		while (0 < m_CloseTime)
		{
			// For 2.0 the label shows 1.5, then 1.0; at 0.5 and 0 it keeps 1.0 until the loop
			// ends.
			m_CloseTime -= 0.5f;

			if( 1.0f <= m_CloseTime)
				m_TimeLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(163), m_CloseTime);
		
			yield return Wait;
		}

		Reset();

		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LOGINDUNGEON);
	}

	#region Event

	public void OnBtnReady()
	{
	    Global.NetworkMgr.ReqReadyMatchingIndun();

		m_ReadyButton.SetEnabled(false, true);

		m_CancelButton.SetEnabled(false, true);

		// Only pops the display; the countdown still destroys the window later.
		Global.WindowMgr.PopDisplayStack(false);
	}

	public void OnCancel()
	{
		Global.NetworkMgr.ReqCancelMatchingIndun();

		Reset();

		Global.WindowMgr.PopDisplayStack(false);

		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LOGINDUNGEON);
	}
	#endregion
}
