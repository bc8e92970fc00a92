/*
 * Handles attendance-book server replies: each handler reads the packet with CPacketReader, shows
 * a popup for a negative return code, updates Global.AttendanceMgr and refreshes its UI.
 */
using UnityEngine;
using NetWork.Tcp;
using ICSharpCode.SharpZipLib.Zip.Compression;

public class CRecvParser_Attendance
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
	// 출석부 리스트 응답
	public bool AnsAttendList( CBuffer PacketBuff )
	{
		CPacketReader reader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_ATTENDLIST RecvPacket = reader.Read<PacketDef.ANS_ATTENDLIST>();

		// A negative return code only adds an error popup; processing continues, so the manager is
		// still re-initialized and any listed entries applied.
		if ( RecvPacket.Header.Rtn < 0 )
		{
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( RecvPacket.Header.Rtn ) );
		}

		Global.WindowMgr.WaitingWindow.Stop();
		// Init runs before any entry is read, so each list reply starts from a freshly initialized
		// manager.
		Global.AttendanceMgr.Init();

		PacketDataDef.ATTEND_INFO[] ArrAttendInfo = null;
		// With zero entries the array stays null and only the UI refresh follows.
		if ( 0 < RecvPacket.AttendInfoNum )
		{
			ArrAttendInfo = new PacketDataDef.ATTEND_INFO[RecvPacket.AttendInfoNum];
			for ( int i = 0; i < RecvPacket.AttendInfoNum; i++ )
			{
				ArrAttendInfo[i] = reader.Read<PacketDataDef.ATTEND_INFO>();
				Global.AttendanceMgr.SetAttendInfo( ArrAttendInfo[i] );				
			}

		}

		Global.AttendanceMgr.UpdateUI();
		return true;
	}


	// 출석부 보상 응답
	public bool AnsAttendReward( CBuffer PacketBuff )
	{
		CPacketReader reader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		PacketDef.ANS_ATTENDREWARD RecvPacket = reader.Read<PacketDef.ANS_ATTENDREWARD>();

		// The waiting window stops before the return code is checked, so it closes on failure too.
		Global.WindowMgr.WaitingWindow.Stop();

		if ( RecvPacket.Header.Rtn < 0 )
		{
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( RecvPacket.Header.Rtn ) );
		}

		// Only return code 1 changes state: the count stored is the packet's Attend plus one, so 4
		// becomes 5.
		if ( RecvPacket.Header.Rtn == 1 )
		{
			// 현재 참여횟수 갱신 
			Global.AttendanceMgr.SynAttendInfoAfterReward( RecvPacket.Id, RecvPacket.Attend + 1 );

			//보상 받음 - 오늘보상 아님
			Global.AttendanceMgr.SetNewAttendRecvforDirect( RecvPacket.Id, false );
		}

		// UI 업데이트
		Global.AttendanceMgr.UpdateUI( RecvPacket.Id );
		return true;
	}	

	//=====================================================================
}
