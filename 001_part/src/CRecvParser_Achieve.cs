using System;

using UnityEngine;
using NetWork.Tcp;
using ICSharpCode.SharpZipLib.Zip.Compression;

public class CRecvParser_Achieve
{
	CRecvParser m_Parser = null;

	/// <summary>Keeps the parser that dispatches to these handlers (CRecvParser_Init).</summary>
	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	//=====================================================================
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void DisplayPacket( string MethodName, string Value )
	{
	}
	//=====================================================================
	// 요청한 업적에 대한 보상을 수령 했을 때
	// 로직 순서
	// 1. 먼저 업적이 완료 상태인지 체크 해야한다. 
	// 2. 업적 완료 상태이므로 업적을 갱신
	// 	-보상 수령
	// 	-UI 자동 업데이트
	// 	- 업적에 연동된 시스템이 있다면 업적 gui 닫기등의 처리를 할것
	/*		
	P: ACHIEVE_PACKET_TYPE_BASE+33	return_value(I)
		ach_idx(I)						업적 번호					//ach_lv_up OR ach_step_up EVENT를 위해 다음 업적까지 읽어들여서 확인이 필요.
		ach_step						업적 진행 단계 
		item_num(I)						보상-아이템 갯수
		for ( item_num )
		{
			item_pos(I)	item_id(I)	item_num(I)
		}
		point_num(I)					보상-포인트
		for ( point_num )
		{
			point_type(I)	point_val(I)
		}
		booty_num(I)					보상-보물
		for ( booty_num )
		{
			booty_id(I)	booty_num(I)
		}
	*/
	public bool AnsRewardAchieve( CBuffer PacketBuff )
	{
		// The achieve lock is released first, so it is cleared on every return path, including the
		// error and early-return paths.
		Global.NetworkMgr.NetUnLock( ENET_LOCK.ACHIEVE );

		// 요청한 패킷 데이타
		CPacketReader reader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize ); 
		// Each item, point and treasure record is read from the same reader right after this
		// header, so the loops below must read in the order item, point, treasure.
		PacketDef.ANS_REWARDACHIEVE AnsPacket = reader.Read<PacketDef.ANS_REWARDACHIEVE>();

		if ( AnsPacket.Header.Rtn < 0 )
		{
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( AnsPacket.Header.Rtn ) ) ;					
			return true;
		}

		// 업적 기본 정보
		SAchieveDEF? stAchieveDef = IGlobal.DataMgr.GetAchieveDef( AnsPacket.AchieveId );

		// 진행도별 업적(실제 클리어 체크 대상)
		SAchieveProcess? stAchieveProcess = IGlobal.DataMgr.GetAchieveProcess( AnsPacket.ProcessId );
			
		// 1. 업적이 존재하는지 체크
		if( stAchieveProcess == null )
		{
			// Returning early leaves the item, point and treasure records unread, so nothing from
			// this reward is applied to the client.
			return true;
		}

		if( stAchieveDef == null )
		{
			return true;
		}

		// 3. 업적 클리어 정보를 하나 만들고 리스트에 추가한 후 -> 기존 리스트에 업데이트 해준다.
		PacketDataDef.ACHIEVE_INFO SendPacket = new PacketDataDef.ACHIEVE_INFO();

		// 기존 업적 정보
		PacketDataDef.ACHIEVE_INFO? ExistAchieveInfo = Global.AchieveMgr.GetAchieve( AnsPacket.AchieveId );

		// 5. 다음 단계 진행도에 따른 알림 (보상 가능한 단계도 다음단계 진행도 알림 노출)
		if( stAchieveProcess.Value.NextProcessId != 0 )
		{
			// 다음단계 진행도 정보
			SAchieveProcess? stAchieveProcessNext = IGlobal.DataMgr.GetAchieveProcess( stAchieveProcess.Value.NextProcessId );

			if( stAchieveProcessNext != null )
			{


				// 업적 완료 되었을때(다음단계 목표진행도에 도달했을때)
				if( ExistAchieveInfo != null && ExistAchieveInfo.Value.Progress > stAchieveProcessNext.Value.Progress )
				{
					// 업적 타입 구분
					uint iNoticeID = 0;
					// The daily bit takes priority. Other achievements get notice 95 only when the
					// popup bit is clear, because a popup achievement shows its rewards in a box
					// further below.
					if( ( stAchieveDef.Value.Attrib & (int)EACHIEVE_ATTRIB.DAILY_BIT ) != 0 )
					{
						// DAILY_BIT
						iNoticeID = 96;
					}
					else if ( ( stAchieveDef.Value.Attrib & (int)EACHIEVE_ATTRIB.POP_MESSEGE_BIT ) == 0 ) 
					{
						// DAILY일이 아닐 경우는 보상이나 POPUP MESSAGE 대상이면 알림 노출
						iNoticeID = 95;
					}

					if( 0 != iNoticeID )
					{ 
						string szMessage = string.Format( IGlobal.DataMgr.GetGameText( stAchieveDef.Value.NameId ), stAchieveProcessNext.Value.Progress );					
						
						// 시스템 메세지 
						Global.NoticeMgr.AddNotic( iNoticeID, szMessage );
					}
				}	
			}
		}

		// 6. 업적 정보 추가
		SendPacket.AchieveId = AnsPacket.AchieveId;	
		SendPacket.ProcessId = AnsPacket.ProcessId;

		// 7. 업적 정보 업데이트
		if( null != ExistAchieveInfo )
		{		
			// ProgressValue는 그대로 필요
			SendPacket.Progress = ExistAchieveInfo.Value.Progress;				
		}
	
		Global.AchieveMgr.AddAchieveInfo( SendPacket );

		// 8. 보상 수령
		CMsgItemBoxDataMake cData = new CMsgItemBoxDataMake();
		for ( int i = 0; i < AnsPacket.ItemNum; ++i )
		{
			PacketDataDef.ITEM_INFO info = reader.Read<PacketDataDef.ITEM_INFO>();

			short itemAmount = 0;
			CItem FindItem = Global.ItemMgr.FindItem( info.Pos );
			if ( FindItem != null )
			{
				if ( FindItem.m_ItemDefID == info.ItemId )
				{
					// The server sends the new total, not the gain, so the gain is that total
					// minus the count held before it is overwritten. For example, holding 3 and
					// receiving 5 gives 2.
					itemAmount = (short)( info.Amount - ( long )FindItem.GetItemCount() );
					FindItem.SetItemCount( (uint)info.Amount );
				}
			}
			else
			{
				itemAmount = (short) info.Amount;
				Global.ItemMgr.CreatItem( info );
			}

			SItemDEF? stItemDef = IGlobal.DataMgr.GetItemDef( info.ItemId );
			if ( stItemDef != null )
			{
				// The last item passes true so the notice manager can tell the final entry of this
				// reward apart from the others.
				Global.NoticeMgr.AddMsgNotice_Item( stItemDef, (ushort) itemAmount, info.Pos, ( i == ( AnsPacket.ItemNum - 1 ) ? true : false ) );
				cData.Insert( EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM, info.ItemId, itemAmount );
			}
		}

		for ( int i = 0; i < AnsPacket.PointNum; ++i )
		{
			PacketDataDef.POINT_INFO info = reader.Read<PacketDataDef.POINT_INFO>();

			// Read the old balance before SetCurrency overwrites it, because the difference from
			// it is the amount earned. A balance that does not rise is stored but not listed in
			// the reward box.
			long Amount = info.Balance - Global.HERO.Money.GetCurrency( (EPOINT_TYPE) info.Type );

			Global.HERO.Money.SetCurrency( (EPOINT_TYPE) info.Type, info.Balance );

			if ( 0 < Amount )
			{
				cData.Insert( EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT, info.Type, Amount );
			}
		}

		for ( int i = 0; i < AnsPacket.BootyNum; ++i )
		{
			PacketDataDef.BOOTY_INFO info = reader.Read<PacketDataDef.BOOTY_INFO>();

			short itemAmount = 0;
			CBooty FindBooty = Global.BootyMgr.GetBooty( info.BootyId );
			if ( FindBooty != null )
			{
				itemAmount = FindBooty.GetAmount();
			}

			// The server sends the new total for each treasure, and the gain is that total minus
			// the amount already held, or the whole total when none is held. Only a positive gain
			// is shown.
			itemAmount = (short) ( info.Amount - itemAmount );

			Global.BootyMgr.AddBooty( info );

			if ( 0 < itemAmount )
			{
				cData.Insert( EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_BOOTY, info.BootyId, itemAmount );
				Global.NoticeMgr.AddMsgNotice_BootyCollect( info.BootyId, (ushort) itemAmount );
			}
		} 

		// STAGE
		if ( ( stAchieveDef.Value.Attrib & (int)EACHIEVE_ATTRIB.POP_MESSEGE_BIT ) != 0 )
		{
			// The reward box opens only for popup achievements and only when at least one reward
			// was actually gained.
			if ( cData.Get() != null && cData.Get().Count > 0 )
			{
				CWindow baseWindow = Global.WindowMgr.GetActiveWindow<CAchieveNotifyWindow>(EWINDOW_ID.AchieveNotifyWindow);
				Global.WindowMgr.CreateMsgItemBox( string.Format( IGlobal.DataMgr.GetInterFaceText( 734 ), stAchieveProcess.Value.Progress ), baseWindow, cData.Get() );
			}
		}
		
		// INVENTORY UPDATE
		Global.ItemMgr.UIReset( false, true );

		// UI 업데이트
		Global.AchieveMgr.UpdateUI( stAchieveDef.Value.Attrib, stAchieveDef.Value.Id );

		// 교육 퀘스트 업데이트
		Global.ContentsMgr.CheckNoticContents();
		return true;
	}
	//=====================================================================
	// 업적 리스트 수신
	// 1. 리스트에 넣는다.
	// 2. SLOT UI가 업데이트 되어야 한다.		( ACHIEVE_REWARD, OPEN_ACHIEVE )
	//		-이벤트 센서 업데이트		( ACHIEVE_TAB 　사이드 탭)
	/*
	P: ACHIEVE_PACKET_TYPE_BASE+34	achieve_num(H) achieve_event_num(H) achieve_event_process_num (H)
	for (achieve_num)
	{
		achieve_id(I) achieve_process_id(I) achieve_progress(I)
	}
	for (achieve_event_num)
	{
		ach_event_idx(I) ach_event_value(I) ach_event_process(I)
	}
	for (achive_event_process_num)
	{
		ach_event_idx(I) ach_idx(I)	ach_progress(I)
	}
	*/
	public bool AnsAchieveList( CBuffer PacketBuff )
	{
		// 요청한 패킷 데이타
		CPacketReader reader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_ACHIEVELIST AnsPacket = reader.Read<PacketDef.ANS_ACHIEVELIST>();

	    // 클리어한 업적 리스트 
		for ( int i = 0; i < AnsPacket.AchieveNum; ++i )
		{
			PacketDataDef.ACHIEVE_INFO Packet = reader.Read<PacketDataDef.ACHIEVE_INFO>();						
			Global.AchieveMgr.AddAchieveInfo( Packet );						
		}

		//--------------------------------------------------------------------------//
		// 이벤트 업적 추가
		Global.AchieveMgr.RemoveAll_Event_AchieveEventInfo();			
		for ( int i = 0; i < AnsPacket.AchieveEventNum; ++i )
		{
			PacketDataDef.ACHIEVEEVENT_INFO Packet = reader.Read<PacketDataDef.ACHIEVEEVENT_INFO>();						
			Global.AchieveMgr.Add_Event_AchieveEventInfo( Packet );		
		}

		Global.AchieveMgr.RemoveAll_Event_AchieveEventProcess();		
		for ( int i = 0; i < AnsPacket.AchieveEventProcessNum; ++i )
		{
			PacketDataDef.ACHIEVEEVENTPROCESS_INFO Packet = reader.Read<PacketDataDef.ACHIEVEEVENTPROCESS_INFO>();
			
			// 존재하지 않는 업적 넘김
			if ( null == IGlobal.DataMgr.GetAchieveDef( Packet.AchieveId ) )
			{
				continue;
			}

			Global.AchieveMgr.Add_Event_AchieveEventProcess( Packet );

			// 일반업적의 경우 이벤트가 완료 되었지만 업적이 없을경우 추가해줌
			bool ExistAchieve = false;
			// A record is added when the achievement is not stored yet, or when the event's
			// Process is negative. A negative Process is clamped to zero progress.
			if ( null == Global.AchieveMgr.GetAchieve( Packet.AchieveId ) )
			{
				ExistAchieve = true;
			}

			PacketDataDef.ACHIEVEEVENT_INFO? AchieveEventInfo = Global.AchieveMgr.Get_Event_AchieveEventInfo( Packet.EventIdx );		
			if ( AchieveEventInfo != null )
			{
				if ( AchieveEventInfo.Value.Process < 0 )
				{
					ExistAchieve = true;
				}
			}

			if ( ExistAchieve )
			{					
				// 이벤트 
				PacketDataDef.ACHIEVE_INFO stInfo = new PacketDataDef.ACHIEVE_INFO(){ AchieveId = Packet.AchieveId , ProcessId = 0 ,Progress = (uint) Mathf.Max( 0, AchieveEventInfo != null ? AchieveEventInfo.Value.Process : 0 )  };
				Global.AchieveMgr.AddAchieveInfo( stInfo );			
			}		
		}
		
		// The UI refresh and alarm reset come after all three lists are loaded, so they see the
		// complete state.
		Global.AchieveMgr.UpdateUI();

		// 알림 표시 초기화
		Global.AchieveMgr.UpdateRecvStanbyProcessAlarm();

		// 날짜
		Global.AchieveMgr.SetAchieveInfo( AnsPacket.InitTime );
		// 주간업적 리셋 정보
		Global.AchieveMgr.SetWeekAchieveInfo( AnsPacket.InitWeekDay );

		// 교육 퀘스트 업데이트
		Global.ContentsMgr.CheckNoticContents();
		return true;
	}

	//=====================================================================
	//---------------------------------------------------------------------//
	public bool SynAchieveInfo( CBuffer PacketBuff )
	{            
		// 요청한 패킷 데이타
		CPacketReader reader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize ); 
		PacketDef.SYN_ACHIEVEINFO AnsPacket = reader.Read<PacketDef.SYN_ACHIEVEINFO>();	
		
		SAchieveDEF? achieveDef = IGlobal.DataMgr.GetAchieveDef( AnsPacket.AchieveInfo.AchieveId );

		if( null == achieveDef )
			return true;

		// 진행도별 업적 (실제 클리어 체크 대상 )
		SAchieveProcess? stCurrAchieveProcess = null;

		if( AnsPacket.AchieveInfo.ProcessId == 0 )
		{
			// 0일수 있다... 리셋 되는경우로 추정 정보 없으면... 그대로 지나간다 첫번째 단계 정보를 가진다.
			stCurrAchieveProcess = IGlobal.DataMgr.GetAchieveProcess( achieveDef.Value.ProcessId );
		}
		else
		{
			// 다음단계 정보를 서버가 전송해줬어야한다. 일반,일일업적... 누락된 정보를 다시던지된다.
			stCurrAchieveProcess = IGlobal.DataMgr.GetAchieveProcess( AnsPacket.AchieveInfo.ProcessId );

			// When a next step exists, the notice compares against the next step's target rather
			// than the current one. stCurrAchieveProcess is read through .Value before any null
			// check here.
			if( stCurrAchieveProcess.Value.NextProcessId != 0 )
			{	    					
				// 다음단계 목표 정보가 있다면 받아온다.
				// 다음단계 
				stCurrAchieveProcess = IGlobal.DataMgr.GetAchieveProcess( stCurrAchieveProcess.Value.NextProcessId );

			}
		}
				
		
		// 진행도별 업적
		if( stCurrAchieveProcess != null )
		{				
			// 기존 업적 정보
			PacketDataDef.ACHIEVE_INFO? existAchieve =  Global.AchieveMgr.GetAchieve( AnsPacket.AchieveInfo.AchieveId );
			
			// 기존 업적 정보가 있을 때
			if( null != existAchieve )				
			{
				// 진행도형
				if( achieveDef.Value.Type == (int)EACHIEVE_TYPE.ACHIEVE_TYPE_VALUE )
				{									
					// 목표보다 높은 진행도일경우에만 ..					
					if( AnsPacket.AchieveInfo.Progress >= stCurrAchieveProcess.Value.Progress )
					{
						// 업적 알림 수집
						if( existAchieve.Value.Progress < stCurrAchieveProcess.Value.Progress )
						{
							// 1. 업적 리스폰
							Global.AchieveMgr.AddNoticeAlarm( achieveDef, stCurrAchieveProcess, AnsPacket.AchieveInfo.Progress );
						}
					}								
				}	
				// 진행도형이 아닌 업적은 목표 진행도와 같을 때만 알림
				else
				{					
					// Achievements that are not the value type notify only on an exact match with
					// the target, while the value type notifies at or above it. In both cases the
					// notice fires only when the stored progress was still below the target, which
					// keeps it from repeating.
					if( AnsPacket.AchieveInfo.Progress == stCurrAchieveProcess.Value.Progress )					
					{					
						if ( existAchieve.Value.Progress < stCurrAchieveProcess.Value.Progress )
						{
							// 1. 업적 리스폰
							Global.AchieveMgr.AddNoticeAlarm( achieveDef, stCurrAchieveProcess, AnsPacket.AchieveInfo.Progress );
						}	
					}
				}
			}
			// 존재하지 않을때... 최초 정보 전송..
			else
			{								
				// 진행도형
				if( achieveDef.Value.Type == (int)EACHIEVE_TYPE.ACHIEVE_TYPE_VALUE )
				{							
					// 목표보다 높은 진행도일경우에만 ..					
					if( AnsPacket.AchieveInfo.Progress >=  stCurrAchieveProcess.Value.Progress  )
					{
						// 업적 알림 수집 1. 업적 리스폰	
						// 정보가 없을땐 초기상태니 강제 업데이트 해준다.
						Global.AchieveMgr.AddNoticeAlarm( achieveDef, stCurrAchieveProcess );
					}
				}
				else
				{					
					// 목표상태 일경우
					if( AnsPacket.AchieveInfo.Progress == stCurrAchieveProcess.Value.Progress )
					{
						// 정보가 없을땐 초기상태니 강제 업데이트 해준다.
						Global.AchieveMgr.AddNoticeAlarm( achieveDef, stCurrAchieveProcess );
					}
				}
			}
		}
		
		// 정보 전송
		// 리셋될때를 대비해 업데이트 무조건 필요..
		Global.AchieveMgr.AddAchieveInfo( AnsPacket.AchieveInfo );

		// UI 갱신
		Global.AchieveMgr.UpdateUI( achieveDef.Value.Attrib, achieveDef.Value.Id );

		// 교육 퀘스트 업데이트
		Global.ContentsMgr.CheckNoticContents();
		return true;					
	}

	public bool SynAchieveInit( CBuffer PacketBuff )
	{			
		// 요청한 패킷 데이타
		CPacketReader reader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize ); 
		PacketDef.SYN_ACHIEVEINIT AnsPacket = reader.Read<PacketDef.SYN_ACHIEVEINIT>();	

		// 일일 업적 초기화
		Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetInterFaceText( 4419 ) );
		// 일일업적 초기화
		Global.AchieveMgr.ClearDailyAchieve();

		// 주간 업적 초기화
		if( 0 <= AnsPacket.InitWeekDay )
		{
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetInterFaceText( 4421 ) );
			//주간업적 초기화						
			Global.AchieveMgr.ClearWeekAchieve();
			// 주간 업적 초기화정보 갱신
			Global.AchieveMgr.SetWeekAchieveInfo( AnsPacket.InitWeekDay );
		}	

		// 시간정보 갱신
		Global.AchieveMgr.SetAchieveInfo( AnsPacket.InitTime );

		// 이벤트 업적 업데이트
		Global.AchieveMgr.UpdateEvent();

		// UI 업데이트
		Global.AchieveMgr.UpdateUI();

		// 교육 퀘스트 업데이트
		Global.ContentsMgr.CheckNoticContents();
		return true;		
	}

	public bool AnsAchieveEventList( CBuffer PacketBuff)
	{
		// 요청한 패킷 데이타
		CPacketReader reader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize ); 
		PacketDef.ANS_ACHIEVEEVENTLIST AnsPacket = reader.Read<PacketDef.ANS_ACHIEVEEVENTLIST>();	

		Global.AchieveMgr.RemoveAll_Event_AchieveEventInfo();			
		for ( int i = 0; i < AnsPacket.AchieveEventNum; ++i )
		{
			PacketDataDef.ACHIEVEEVENT_INFO Packet = reader.Read<PacketDataDef.ACHIEVEEVENT_INFO>();						
			Global.AchieveMgr.Add_Event_AchieveEventInfo( Packet );		
		}
		
		// 업적이 생성되어 ( achieve.cs  :  void PrepareEvent( uint EventIndex ) ) 날아올 것임.
		Global.AchieveMgr.RemoveAll_Event_AchieveEventProcess();		

		for ( int i = 0; i < AnsPacket.AchieveEventProcessNum; ++i )
		{
			PacketDataDef.ACHIEVEEVENTPROCESS_INFO Packet = reader.Read<PacketDataDef.ACHIEVEEVENTPROCESS_INFO>();
			
			// 존재하지 않는 업적 넘김
			if ( null == IGlobal.DataMgr.GetAchieveDef( Packet.AchieveId ) )
			{
				continue;
			}

			Global.AchieveMgr.Add_Event_AchieveEventProcess( Packet );

			// 일반업적의 경우 이벤트가 완료 되었지만 업적이 없을경우 추가해줌
			bool ExistAchieve = false;
			if ( null == Global.AchieveMgr.GetAchieve( Packet.AchieveId ) )
			{
				ExistAchieve = true;
			}

			PacketDataDef.ACHIEVEEVENT_INFO? AchieveEventInfo = Global.AchieveMgr.Get_Event_AchieveEventInfo( Packet.EventIdx );		
			if ( AchieveEventInfo != null )
			{
				if ( AchieveEventInfo.Value.Process < 0 )
				{
					ExistAchieve = true;
				}
			}

			if ( ExistAchieve )
			{					
				// 이벤트 
				PacketDataDef.ACHIEVE_INFO stInfo = new PacketDataDef.ACHIEVE_INFO(){ AchieveId = Packet.AchieveId , ProcessId = 0 ,Progress = (uint) Mathf.Max( 0, AchieveEventInfo != null ? AchieveEventInfo.Value.Process : 0 )  };
				Global.AchieveMgr.AddAchieveInfo( stInfo );			
			}		
		}

		Global.AchieveMgr.UpdateUI();

		return true;

	}

	// 이건 지속되는 이벤트 처리에 대한 함수..
	public bool SynAchieveEventList( CBuffer PacketBuff)
	{        
		// 요청한 패킷 데이타
		CPacketReader reader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize ); 
		PacketDef.SYN_ACHIEVEEVENTLIST AnsPacket = reader.Read<PacketDef.SYN_ACHIEVEEVENTLIST>();	

		// A positive EventIdx removes that event and its progress. Zero or a negative value means
		// events changed, so the full list is requested again.
		if( 0 < AnsPacket.EventIdx )
		{		
			// 이 이벤트가 종료된 것임.
			Global.AchieveMgr.Remove_Event_AchieveEventInfo ( AnsPacket.EventIdx );
			Global.AchieveMgr.Remove_Event_AchieveEventProcess( AnsPacket.EventIdx );
			// 호출 하여 업적 리셋 ㄱ함.
			Global.AchieveMgr.EventUpdateUI( true );
		}
		else 
		{
			// 이 이벤트가 다시 시작된 것임.
			Global.NetworkMgr.ReqAchieveEventList();
		}

		return true;
	}

	//=====================================================================
}
