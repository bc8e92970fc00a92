/*
 * Handles the connection, login, server and channel list, account, social, time sync and event
 * packets. Each handler wraps the buffer in a CPacketReader, reads a fixed struct, then reads as
 * many trailing records as that struct's counts give, in a fixed order. The results update global
 * managers and any open window. A handler returns true to let dispatch continue; AnsLogin,
 * AnsLogout and SynLogout can return false, which makes the dispatcher close the connection.
 */
using UnityEngine;
using System;
using System.Text;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;
using ICSharpCode.SharpZipLib.Zip;

public partial class CRecvParser
{
	/// <summary>
	/// Answers the server by sending the received struct back unchanged, header command included.
	/// </summary>
	public bool SynHeartbeat(CBuffer PacketBuff) // 접속체크 요청 : SERVER
    {
	    CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_HEARTBEAT Packet = Reader.Read<PacketDef.SYN_HEARTBEAT>();

		// 응답
		byte[] PacketToByte = CPacket.PacketToBytes(Packet);
		Global.NetworkMgr.Send(PacketToByte, PacketToByte.Length, true);

		return true;
    }
	/// <summary>
	/// Releases the login network lock and records which server answered. Only the entry and
	/// session server types start a follow-up; any other type is just stored.
	/// </summary>
	public bool SynConnect(CBuffer PacketBuff) // 접속 신호 : SERVER
    {
	    CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_CONNECT Packet = Reader.Read<PacketDef.SYN_CONNECT>();

		Global.AccountManager.AccLog("SynConnect");

		Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
		Global.NetworkMgr.ServerType = (ESERVER_TYPE)Packet.ServerType;
		switch ((ESERVER_TYPE)Packet.ServerType)
		{
		case ESERVER_TYPE.ENTRYSERVER: // Entry 서버
			Global.AccountManager.Net_SynConnect_Entry();
			break;
		case ESERVER_TYPE.SESSIONSERVER: // Session 서버
			Global.AccountManager.Net_SynConnect_Session();
			break;
		}

		return true;
    }
    /// <summary>
    /// The IGAW login call for the two listed stores runs before the result check, so it happens
    /// whenever bInsert is 1, even on a failed answer.
    /// </summary>
    public bool AnsServerInfo(CBuffer PacketBuff) // 인트리 서버 연결 응답 : SERVER
    {
	    CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_SERVERINFO Packet = Reader.Read<PacketDef.ANS_SERVERINFO>();

		if(Global.WindowMgr.LoginWindow != null)
		{
			Global.WindowMgr.LoginWindow.SetLoginBtnLock(false);
		}

		if(Packet.bInsert == 1)
		{
			switch(Global.GameMgr.m_StoreType)
			{
			case EPAYMENT_STORE.NATIONAL_SKT_SINGAPORE:
			case EPAYMENT_STORE.NATIONAL_ASIAINNOAPPSTORE:
				Global.IgawMgr.LoginComplete();
				break;
			}
		}
		
		// Wait
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		// On failure every path returns true. -1004 shows text 95 and quits when the box closes;
		// -1 disconnects with no message; any other code shows the error text for its absolute
		// value, so -7 shows error 7, and quits only if the box reports true.
		if (Packet.Header.Rtn < 0) // 실패
		{
			Global.NetworkMgr.ClearNetLock(true);

			if(Packet.Header.Rtn == -1004)
			{
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(95), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (result) => {
                    Global.GameMgr.AppliactionQuit();
                });
			}
            else if (Packet.Header.Rtn == -1)
            {
                Global.NetworkMgr.Disconnect();
            }
			else
			{
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, result =>
                {
                    if (result)
                    {
                        Global.NetworkMgr.Disconnect();
                        Global.GameMgr.AppliactionQuit();
                    }
                });
			}
			return true;
		}

		// The IAP callback treats the string "0" as a successful init and any other result as a
		// failure.
		Global.IAPManager.Create(Packet.KeyId, Packet.szKey, (result) =>
		                         {
									if(result != "0")
									{
										Debug.LogWarning("Init Error");
										Global.IAPManager.IsInit = false;
									}
									else
									{
										Global.IAPManager.IsInit = true;
									}
								 });

		Global.GameMgr.m_Token = Packet.szToken;

		// Server group records come first and character records follow them, so the two loops must
		// keep this order. An array stays null when its count is 0, and AddServerList receives
		// that null.
		PacketDataDef.SERVERGROUP_INFO[] arrServerGroupInfo = null;
		if (Packet.ServerNum > 0)
		{
			arrServerGroupInfo = new PacketDataDef.SERVERGROUP_INFO[Packet.ServerNum];
			for (int i = 0; i < Packet.ServerNum; ++i)
			{
				arrServerGroupInfo[i] = Reader.Read<PacketDataDef.SERVERGROUP_INFO>();

				// Encoding
				arrServerGroupInfo[i].szName = Encoding.Unicode.GetString(Convert.FromBase64String(arrServerGroupInfo[i].szName));
			}

			if (Global.GameMgr.m_GameConfig != null)
			{
				Global.GameMgr.m_GameConfig.m_GameInfo.m_ServerNum = Packet.ServerNum;
			}
		}

		PacketDataDef.USER_CHARACTERINFO[] arrCharacterInfo = null;
		if (Packet.CharacterNum > 0)
		{
			arrCharacterInfo = new PacketDataDef.USER_CHARACTERINFO[Packet.CharacterNum];
			for (int j = 0; j < Packet.CharacterNum; ++j)
			{
				arrCharacterInfo[j] = Reader.Read<PacketDataDef.USER_CHARACTERINFO>();
			}
		}

		CServerSelectWindow Wnd = Global.WindowMgr.GetDynamicWindow<CServerSelectWindow>(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
		if (Wnd != null)
		{
			Wnd.AddServerList(arrServerGroupInfo, arrCharacterInfo);
		}

        return true;
    }
    /// <summary>
    /// The login lock and waiting window are released before the packet is read, so they are
    /// released whatever the answer holds.
    /// </summary>
    public bool AnsServerInfoList(CBuffer PacketBuff) // 서버 리스트 응답 : SERVER
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);

		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_SERVERINFOLIST Packet = Reader.Read<PacketDef.ANS_SERVERINFOLIST>();

		// A list needs more than one channel. A count of exactly 1 takes the else branch, the same
		// as 0, and no record is read.
		if (Packet.ServerNum > 1)
		{
			PacketDataDef.SERVER_INFO[] arrChannelInfo = new PacketDataDef.SERVER_INFO[Packet.ServerNum];
			for (int i = 0; i < Packet.ServerNum; ++i)
			{
				arrChannelInfo[i] = Reader.Read<PacketDataDef.SERVER_INFO>();
			}

			// During a channel check the list goes to ChannelMgr; otherwise the channel window is
			// activated if needed and filled.
			if(Global.ChannelMgr.m_bCheckChannel == true)
			{
                Global.ChannelMgr.CheckChannelList(arrChannelInfo);
			}
			else
			{
	            CChannelWindow Wnd = Global.WindowMgr.GetDynamicWindow<CChannelWindow>(EWINDOW_ID.EWINDOW_ID_changechannel_BASE);
	            if (Wnd != null)
	            {
					if (!Wnd.IsActive())
						Wnd.SetActiveWindow(true);

					Wnd.AddChannelList(arrChannelInfo);
				}
			}
		}
		else
		{
			if (Global.ChannelMgr.m_bCheckChannel == false)
				Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetInterFaceText(335));
			else
				Global.ChannelMgr.CheckChannelList(null);
		}

		return true;
	}
    /// <summary>
    /// Four outcomes are possible. A failure with WaitCount shows the queue length, and a failure
    /// without it shows the error text. Success with ServerInfo.Idx 0 clears the queue display. Any
    /// other Idx reconnects to that server's port and IP.
    /// </summary>
    public bool AnsEnterServer(CBuffer PacketBuff) // 서버 입장 응답(게임 입장 인원수) : SERVER
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_ENTERSERVER Packet = Reader.Read<PacketDef.ANS_ENTERSERVER>();
		
		if(Packet.Header.Rtn < 0)
		{
			Global.WindowMgr.WaitingWindow.Stop(0.0f);

			if(Packet.WaitCount != 0)
			{
				CServerSelectWindow Wnd = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
				if(Wnd != null && Wnd.IsActive() == true)
				{
					Wnd.SetWaitingLines(true, Packet.WaitCount);
				}
			}
			else
			{
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
			}
		}
		else
		{
			if(Packet.ServerInfo.Idx == 0)
			{
				Global.WindowMgr.WaitingWindow.Stop(0.0f);

				CServerSelectWindow Wnd = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
				if(Wnd != null && Wnd.IsActive() == true)
				{
					Wnd.SetWaitingLines(false, 0);
				}
			}
			else
			{
				// The waiting window is not stopped on this path, so it stays up while the
				// reconnect runs.
				Global.ChannelMgr.m_CurServerInfo = Packet.ServerInfo;
				Global.NetworkMgr.Reconnect(Packet.ServerInfo.Port, Packet.ServerInfo.szIp);
			}
		}

		return true;
	}
    /// <summary>
    /// Pushes a new queue length to the server select window, but only while that window is active.
    /// </summary>
    public bool SynEnterServer(CBuffer PacketBuff) // 인트리 서버 입장 인원 정보 응답 : SERVER
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_ENTERSERVER Packet = Reader.Read<PacketDef.SYN_ENTERSERVER>();

		CServerSelectWindow Wnd = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
		if(Wnd != null && Wnd.IsActive() == true)
		{
			Wnd.SetWaitingLines(true, Packet.WaitCount);
		}

		return true;
    }
    /// <summary>
    /// A non-negative Rtn updates the server's entry and a negative one removes it; if the list
    /// then holds no servers, text 97 is shown and the app quits when the box closes.
    /// </summary>
    public bool SynServerState(CBuffer PacketBuff) // 인트리 서버 상태 변경 정보 응답 : SERVER
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_SERVERSTATE Packet = Reader.Read<PacketDef.SYN_SERVERSTATE>();

		if(Packet.Rtn >= 0)
		{
			CServerSelectWindow Wnd = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
			if(Wnd != null && Wnd.IsActive() == true)
			{
				// The name is decoded from Base64 UTF-16 only on the update path;
				// DeleteServerState receives it as sent.
				Packet.ServerInfo.szName = Encoding.Unicode.GetString(Convert.FromBase64String(Packet.ServerInfo.szName));

				Wnd.UpdateServerState(Packet.ServerInfo);
			}
		}
		else
		{
			CServerSelectWindow Wnd = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
			if(Wnd != null && Wnd.IsActive() == true)
			{
				Wnd.DeleteServerState(Packet.ServerInfo);

				if(Wnd.IsServerList() == false)
				{
					Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(97), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (result) => {Global.GameMgr.AppliactionQuit();});
				}
			}
		}

		return true;
	}
    /// <summary>
    /// The network lock is cleared before the result is checked, so it is cleared on both success
    /// and failure.
    /// </summary>
    public bool OnConnect(CBuffer PacketBuff) // 네트워크 연결 응답 : SERVER
    {
	    CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.USERPACKET_HEADER Packet = Reader.Read<PacketDef.USERPACKET_HEADER>();

        // 네트웍 잠금 풀기
        Global.NetworkMgr.ClearNetLock(false);
        if (Packet.Rtn <= 0)
        {
			Global.WindowMgr.WaitingWindow.Stop(0.0f);

            // Failures are counted across calls. The first and second failures (count 1 and 2)
            // schedule a reconnect through the waiting window; the third (count 3) shows text 96
            // and quits. A success resets the count to 0.
            Global.NetworkMgr.TimeOutCount++;

            if (Global.NetworkMgr.TimeOutCount < 3)
            {
                Global.WindowMgr.WaitingWindow.PlayWaitTime((result)=>{Global.NetworkMgr.Reconnect();}, true, true, Global.DataMgr.GetInterFaceText(94), 2.5f, 5.0f);
            }
            else
            {
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(96), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (result) => { Global.GameMgr.AppliactionQuit(); });
            }
        }
        else
        {
            Global.NetworkMgr.TimeOutCount = 0;

			switch(Global.GameMgr.m_StoreType)
			{
			case EPAYMENT_STORE.NATIONAL_SKT_SINGAPORE:
			case EPAYMENT_STORE.NATIONAL_ASIAINNOAPPSTORE:
				Global.IgawMgr.StartApp();
				break;
			}
        }

        return true;
    }
    /// <summary>
    /// Reads nothing from the buffer. On the login screen the close always ends the app. In game, a
    /// yes/no box offers a return to login, except when SynLogout has set OverlapLogin, because
    /// that handler already shows its own box.
    /// </summary>
    public bool OnClose(CBuffer PacketBuff) // 연결 종료 응답 : SERVER
    {
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		if(Global.WindowMgr.LoginWindow != null)
		{
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(98), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (result) => {Global.GameMgr.AppliactionQuit();});
		}
		else
		{
            if (Global.NetworkMgr.OverlapLogin == false)
            {
				Global.InputMgr.SetInputStop(false);
                Global.WindowMgr.HideWindow(EWINDOW_ID.EWI_MINIMAP);

                CMsgBox CommonWnd = Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(100), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null, result =>
                {
                    if (result == true)
                    {
                        Global.ChannelMgr.BackToLogin();
                    }
                    else
                    {
                        Global.GameMgr.AppliactionQuit();
                    }
                });

                if(CommonWnd != null)
                {
                    // Puts the box at message box depth so it is drawn above other windows.
                    CommonWnd.SetDepth((int)EWindowDepth.MESSAGEBOX);
                }
            }
		}
		
		// Whichever branch ran above, the hero's auto hunting and movement are stopped.
		if(Global.HERO != null)
		{
			if(Global.HERO.ObjectState.IsAutoHunting && Global.HERO.AutoManager != null)
			{
				Global.HERO.AutoManager.StopAutoHunting();
			}

			Global.HERO.MoveStop();
		}

		return true;
    }
	/// <summary>
	/// On a negative Rtn, shows text 12045 with the code and its error text (Rtn -3 gives "…(-3)"
	/// plus error 3) and returns false, so the dispatcher drops the rest of the batch and closes
	/// the connection.
	/// </summary>
	public bool AnsLogin(CBuffer PacketBuff) // 로그인 응답 : SERVER
	{
		Global.WindowMgr.WaitingWindow.Stop(0.0f);
		Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_LOGIN Packet = Reader.Read<PacketDef.ANS_LOGIN>();

		if(Packet.Header.Rtn < 0)
		{
			string strMessage = string.Format("{0}({1})\n{2}", Global.DataMgr.GetInterFaceText(12045), Packet.Header.Rtn, Global.DataMgr.GetErrorText(Math.Abs(Packet.Header.Rtn)));
			Global.WindowMgr.CreateMsgBox(strMessage, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);

			return false;
		}

		// The GCM token is saved only when the option data reports it changed, and the Facebook
		// link is sent only when the stored link differs.
		Global.GameMgr.m_UserIdx = Packet.Idx;

		// GCM RegID 변경시 SendGCM
		if(Global.GCM != null)
		{
            if (Global.GameMgr.m_Option.IsChangeGCMData(Global.GCM.GCMToken))
			{
                Global.GameMgr.m_Option.SaveDataUseGCMRegID(Global.GCM.GCMToken, true);
			}
		}

		// Link 변경시 UpdateSocialLink
		if(Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.FACEBOOK) // facebook
		{
            if (Global.GameMgr.m_Option.IsSocialLinkChange(EACCOUNT_TYPE.FACEBOOK, Global.FacebookMgr.GetUserID) == true)
                Global.NetworkMgr.ReqUpdateSocialLink(EACCOUNT_TYPE.FACEBOOK, Global.FacebookMgr.GetUserID);
		}

		// ConnectServer tells a server switch apart from a first login. A switch goes to its
		// InDungeonMgr or ChannelMgr login step, resets the channel state and then sets the
		// matching loading flag. A first login destroys the server select and login windows and
		// loads scene 2.
		if(Global.ChannelMgr.ConnectServer == EFromToServer.MAP)
		{
			Global.InDungeonMgr.AnsLoginInDun();
			
            Global.ChannelMgr.Reset();
			Global.ChannelMgr.SessionToInDunLoding = true;
		}
        else if (Global.ChannelMgr.ConnectServer == EFromToServer.SESSION)
        {
            Global.InDungeonMgr.AnsLoginSession();
			
            Global.ChannelMgr.Reset();
            Global.ChannelMgr.InDunToSessionLoding = true;
        }
        else if (Global.ChannelMgr.ConnectServer == EFromToServer.AN_SESSION)
        {
            Global.ChannelMgr.AnsLoginSession();

            Global.ChannelMgr.Reset();
            Global.ChannelMgr.SessionToSessionLoding = true;
        }
        else
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
			if(Global.WindowMgr.LoginWindow != null)
			{
				GameObject.Destroy(Global.WindowMgr.LoginWindow.gameObject);
				Global.WindowMgr.LoginWindow = null;
			}
            Global.SceneMgr.LoadLevel_Scene(2, false);
        }

		return true;
	}
	/// <summary>
	/// Reads nothing from the buffer. During a server switch the logout is one step of the switch,
	/// so it only starts the matching reconnect.
	/// </summary>
	public bool AnsLogout(CBuffer PacketBuff) // 로그아웃 응답 : SERVER
	{
        if (Global.ChannelMgr.ConnectServer == EFromToServer.SESSION)
        {
			Global.ChannelMgr.InDunToSessionReconnect();
            return true;
        }
        else if (Global.ChannelMgr.ConnectServer == EFromToServer.MAP)
        {
			Global.ChannelMgr.SessionToInDunReconnect();
            return true;
        }
        else if (Global.ChannelMgr.ConnectServer == EFromToServer.AN_SESSION)
        {
            Global.ChannelMgr.SessionToSessionReconnect();
            return true;
        }

		// 수신 메일 클리어
		GlobalValue.EMail = string.Empty;

		Global.GameMgr.LockESC = false;
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

        // 서버 선택을 통한 로그 아웃
		CGameOptionWindow OptWnd = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		if(OptWnd != null)
		{
			if(OptWnd.IsLogOut)
			{
				OptWnd.AnsServerLogOut();
				return true;
			}
		}

        return false;
	}
    /// <summary>
    /// A positive Rtn means the account logged in elsewhere. The message is interface text 25 plus
    /// Rtn (Rtn 2 gives text 27). OverlapLogin is set so that OnClose shows no second box, and
    /// automation and movement stop before the disconnect. Rtn of 0 or less returns false, which
    /// closes the connection.
    /// </summary>
    public bool SynLogout(CBuffer PacketBuff) // 로그아웃 강제 응답(다른 곳에서 접속) : SERVER
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_LOGOUT Packet = Reader.Read<PacketDef.SYN_LOGOUT>();

        // 다른 곳에서 로그인
		if(Packet.Rtn > 0)
		{
            Global.NetworkMgr.OverlapLogin = true;
			Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText((uint)(25 + Packet.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, result =>
			{
				Global.GameMgr.AppliactionQuit();
			});

			// AutoHunting End, MoveStart
            if (Global.HERO != null)
            {
                if (Global.HERO.AutoManager != null)
                {
                    Global.HERO.AutoManager.StopAutoUseItem();
                    Global.HERO.AutoManager.StopAutoHunting();
                }
                Global.HERO.MoveStop();
            }

			Global.NetworkMgr.Disconnect();
			return true;
		}

		return false;
	}
	public bool AnsChangeUserSite(CBuffer PacketBuff) // 유저 정보 이전 응답 : SERVER
	{
		Global.GameMgr.LockESC = false;
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_CHANGEUSERSITE Packet = Reader.Read<PacketDef.ANS_CHANGEUSERSITE>();

        Global.AccountManager.AccLog("AnsChangeUserSite - " + Packet.Header.Rtn);

		// Only the -1103 branch releases the login network lock. The -1104 branch passes the code
		// to GetErrorText as it is, while other failures show text 12089.
		if(Packet.Header.Rtn < 0)
		{
			if(Packet.Header.Rtn == -1103)
			{
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(129), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
                Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);

			}
			else if (Packet.Header.Rtn == -1104)
			{
				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Packet.Header.Rtn), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);

			}
			else
			{

				Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12089), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
			}
		}
		else
		{
            {
                // On success the new account type from SId is saved, then the Facebook session and
                // stored social link are cleared with type -1 before returning to login.
                Global.AccountManager.AccLog("SaveDataAccountType: " + ((EACCOUNT_TYPE)Packet.SId).ToString());
                Global.GameMgr.m_Option.SaveDataAccountType((EACCOUNT_TYPE)Packet.SId, true);
			}
			Global.FacebookMgr.RequestLogout();
            Global.GameMgr.m_Option.SaveSocialLink((EACCOUNT_TYPE)(-1), null);

			Global.GameMgr.BackToLogin(true);
		}

		return true;
	}
	/// <summary>
	/// A failure shows text 12045 with the error text; a success lets an open option window finish
	/// the account removal.
	/// </summary>
	public bool AnsDeleteUser(CBuffer PacketBuff) // 유저 정보 삭제 응답 : SERVER
	{
		Global.GameMgr.LockESC = false;
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_DELETEUSER Packet = Reader.Read<PacketDef.ANS_DELETEUSER>();

		// Error
		if(Packet.Header.Rtn < 0)
		{
			string strTemp = string.Format("{0} ({1})", Global.DataMgr.GetInterFaceText(12045), Global.DataMgr.GetErrorText(Packet.Header.Rtn));
			Global.WindowMgr.CreateMsgBox(strTemp, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
			return true;
		}
		else
		{
			CGameOptionWindow OptWnd = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
			if(OptWnd != null)
			{
				OptWnd.AnsDestoryAccount();
			}
		}

		return true;
	}
	/// <summary>
	/// A failure is ignored. A success saves the current UseGCM setting, so that value has to be
	/// set before the request is sent.
	/// </summary>
	public bool AnsUpdateUserPush(CBuffer PacketBuff) // 푸시 메시지 설정 응답 : SERVER
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_UPDATEUSERPUSH Packet = Reader.Read<PacketDef.ANS_UPDATEUSERPUSH>();

		// Error
		if(Packet.Header.Rtn < 0)
		{
			return true;
		}
		else
		{
			Global.GameMgr.m_Option.SaveDataUseGCM(Global.GameMgr.m_Option.UseGCM);
		}

		return true;
	}
	/// <summary>
	/// A failure undoes the local link by logging out of Facebook and clearing the saved link. A
	/// success saves the link with the current Facebook user ID and refreshes an open messenger
	/// window.
	/// </summary>
	public bool AnsUpdateSocialLink(CBuffer PacketBuff) // SNS 소셜 연동 응답 : SERVER
	{
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_UPDATESOCIALLINK Packet = Reader.Read<PacketDef.ANS_UPDATESOCIALLINK>();

		// Error
		if(Packet.Header.Rtn < 0)
		{
			Global.FacebookMgr.RequestLogout();
            Global.GameMgr.m_Option.SaveSocialLink((EACCOUNT_TYPE)(-1), null);
			return true;
		}
		else
		{
            Global.GameMgr.m_Option.SaveSocialLink(EACCOUNT_TYPE.FACEBOOK, Global.FacebookMgr.GetUserID);
			
			// For MessengWindow UpdateSocialLink UI
			CMessengerWindow Wnd = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
			if(null != Wnd)
			{
				Wnd.AnsUpdateSocialLink();
			}
		}

		return true;
	}
	/// <summary>
	/// Pages through the friend list. A full page (FriendInfoNum at least PageSize) requests the
	/// next page with a size of 50; a shorter page ends the request. With PageSize 50, page 0
	/// holding 50 records asks for page 1, and page 1 holding 12 ends it. An error also ends the
	/// request, so it is never left pending.
	/// </summary>
	public bool AnsSocialFriendList(CBuffer PacketBuff) // SNS 소셜 친구 리스트 응답 : SERVER
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_SOCIALFRIENDLIST Packet = Reader.Read<PacketDef.ANS_SOCIALFRIENDLIST>();

		// Error
		if(Packet.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));
			Global.FriendMgr.EndReqSocialFriendInfo();
			return true;
		}

		Global.FriendMgr.SocialFriendMax = Packet.MaxFriendNum;

		for (int i = 0; i < Packet.FriendInfoNum; ++i)
		{
			// base info
			PacketDataDef.USER_SOCIALFRIENDINFO info = Reader.Read<PacketDataDef.USER_SOCIALFRIENDINFO>();

			Global.FriendMgr.AddSocialFriendInfo(info);
		}

		if (Packet.FriendInfoNum >= Packet.PageSize)
		{
			Global.NetworkMgr.ReqSocialFriendList((UInt16)(Packet.Page + 1), 50);
        }
		else
		{
			Global.FriendMgr.EndReqSocialFriendInfo();
		}

        return true;
    }
    /// <summary>
    /// Refreshes the messenger window for every answer, without checking Rtn.
    /// </summary>
    public bool AnsInsertSocialFriend(CBuffer PacketBuff) // SNS 소셜 친구 추가 응답 : SERVER
    {
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_INSERTSOCIALFRIEND Packet = Reader.Read<PacketDef.ANS_INSERTSOCIALFRIEND>();

		CMessengerWindow Wnd = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
		if(null != Wnd)
		{
			Wnd.UpdateSocialFriendUI();
		}

        return true;
	}
	/// <summary>
	/// A negative Rtn shows the error and refreshes the window. Rtn 0 does nothing, not even a
	/// refresh. A positive Rtn records the friend with State 2 and refreshes the window.
	/// </summary>
	public bool AnsRecvSocialFriendReward(CBuffer PacketBuff) // SNS 소셜 친구 보상 응답 : SERVER
	{
		Global.WindowMgr.WaitingWindow.Stop(0.0f);

		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_RECVSOCIALFRIENDREWARD Packet = Reader.Read<PacketDef.ANS_RECVSOCIALFRIENDREWARD>();
		
		CMessengerWindow Wnd = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);

		// Error
		if(Packet.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(Packet.Header.Rtn));

			if(null != Wnd)
			{
				Wnd.UpdateSocialFriendUI();
			}

			return true;
		}

		if(Packet.Header.Rtn == 0)
		{
			return true;
		}
		
		// The struct is filled field by field, and C# allows passing it only when every field is
		// assigned, so a new field in USER_SOCIALFRIENDINFO must be set here too.
		PacketDataDef.USER_SOCIALFRIENDINFO info;
		info.SId = Packet.SId;
		info.szUId = Packet.szUId;
		info.State = 2;

		Global.FriendMgr.AddSocialFriendInfo(info);
		
		if(null != Wnd)
		{
			Wnd.UpdateSocialFriendUI();
        }

        return true;
	}
	/// <summary>
	/// Sets the local timer to the server's time, then sends the same struct back with its command
	/// changed to ANS_SYNCTIME, so the reply has the request's layout.
	/// </summary>
	public bool ReqSyncTime(CBuffer PacketBuff) // 시간 동기화 요청 : SERVER
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.REQ_SYNCTIME Packet = Reader.Read<PacketDef.REQ_SYNCTIME>();

		CSyncTimer.g_Instance.Set(Packet.SystemTime);

		// 응답
		Packet.Header.Cmd = (UInt16)PacketDef.EPAKCETCMD.ANS_SYNCTIME;
		byte[] PacketToByte = CPacket.PacketToBytes(Packet);
		Global.NetworkMgr.Send(PacketToByte, PacketToByte.Length, true);

		return true;
	}
	/// <summary>
	/// Stores the server time that came with the reply.
	/// </summary>
	public bool AnsSyncTime(CBuffer PacketBuff) // 시간 동기화 응답 : SERVER
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_SYNCTIME Packet = Reader.Read<PacketDef.ANS_SYNCTIME>();

		Global.NetworkMgr.SystemTime = Packet.SystemTime;

		return true;
	}
    #region Event
    /// <summary>
    /// Removes the event dungeon entries from the top-right menu when that window is active;
    /// nothing else changes.
    /// </summary>
    public bool SynEventClear(CBuffer PacketBuff) // 이벤트 던전 종료 : SERVER
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_EVENTCLEAR Packet = Reader.Read<PacketDef.SYN_EVENTCLEAR>();

        CRightTopWIndow Wnd = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
        if (null != Wnd)
        {
            Wnd.RemoveEventIndun();
        }

        return true;
    }
    /// <summary>
    /// Clears the window's event entries, then rebuilds them. InDungeonMgr is updated even when the
    /// window is not active.
    /// </summary>
    public bool SynEventList(CBuffer PacketBuff) // 이벤트 목록 : SERVER
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.SYN_EVENTLIST Packet = Reader.Read<PacketDef.SYN_EVENTLIST>();

        CRightTopWIndow Wnd = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
        if (null != Wnd)
        {
            Wnd.RemoveEventIndun();
        }

		// The six sections (dungeon, arena, PvP, guild war, siege war, battle) follow one another
		// in the buffer, each with its own count, so they must be read in this order and each
		// section's records read in full.
		if (Packet.IndunEventInfoNum > 0)
        {
			for (int i = 0; i < Packet.IndunEventInfoNum; ++i)
            {
				PacketDataDef.INDUNEVENT_INFO Info = Reader.Read<PacketDataDef.INDUNEVENT_INFO>();

                Global.InDungeonMgr.AddEventDungeon(Info.IndunId, Info.State, Info.LeftTime);

                if (null != Wnd)
                {
					Wnd.AddEventIndun(Info.IndunId, Info.State, Info.LeftTime, Info.ClearCount, Info.MaxClearCount);
                }
            }
        }

		if (Packet.ArenaEventInfoNum > 0)
        {
			for (int i = 0; i < Packet.ArenaEventInfoNum; ++i)
            {
				PacketDataDef.ARENAEVENT_INFO Info = Reader.Read<PacketDataDef.ARENAEVENT_INFO>();

				// Only the first arena record is used. Any further arena records are still read
				// and skipped, so the reads for the later sections begin after them.
				if( i == 0)
				{
					Global.InDungeonMgr.AddEventDungeon(Info.IndunId, Info.State, Info.LeftTime);

					if (null != Wnd)
					{
						Wnd.AddEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
					}

					// A non-zero state marks this arena as the active one; state 0 clears the
					// arena ID but still stores the remaining time.
					if(Info.State != 0)
					{
						Global.InDungeonMgr.Arena.ArenaId = Info.IndunId;
						Global.InDungeonMgr.Arena.ArenaLifeTime = Info.LeftTime;
						Global.InDungeonMgr.Arena.IsActiveArena = true;
					}
					else
					{
						Global.InDungeonMgr.Arena.ArenaId = 0;
						Global.InDungeonMgr.Arena.IsActiveArena = false;
						Global.InDungeonMgr.Arena.ArenaLifeTime = Info.LeftTime;
					}
				}
            }
        }

		if (Packet.PvpEventInfoNum > 0)
		{
			for (int i = 0; i < Packet.PvpEventInfoNum; ++i)
			{
				PacketDataDef.PVPEVENT_INFO Info = Reader.Read<PacketDataDef.PVPEVENT_INFO>();
				
				Global.InDungeonMgr.AddEventDungeon(Info.IndunId, Info.State, Info.LeftTime);
				
				if (null != Wnd)
				{
					Wnd.AddEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
				}
			}
		}

		if (Packet.GuildWarEventInfoNum > 0)
		{
			for (int i = 0; i < Packet.GuildWarEventInfoNum; ++i)
			{
				PacketDataDef.GUILDWAREVENT_INFO Info = Reader.Read<PacketDataDef.GUILDWAREVENT_INFO>();
				
				Global.InDungeonMgr.AddEventDungeon(Info.IndunId, Info.State, Info.LeftTime);
				
				if (null != Wnd)
				{
					Wnd.AddEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
				}
			}
		}

		if (Packet.SiegeWarEventInfoNum > 0)
		{
			for (int i = 0; i < Packet.SiegeWarEventInfoNum; ++i)
			{
				PacketDataDef.SIEGEWAREVENT_INFO Info = Reader.Read<PacketDataDef.SIEGEWAREVENT_INFO>();
				
				// When the locally known owner guild differs from the one in the record, the
				// owner's details are requested from the server; the tax rate is stored either
				// way.
				if(Global.InDungeonMgr.SiegeWar.GetOwnerGuildId(Info.IndunId) != Info.GuildIdx)
				{
					Global.NetworkMgr.ReqSiegeWarEventGuild(Info.IndunId);
				}
				Global.InDungeonMgr.SiegeWar.AddTaxRate(Info.IndunId, Info.TaxRate);
				
				Global.InDungeonMgr.AddEventDungeon(Info.IndunId, Info.State, Info.LeftTime);
				
				if (null != Wnd)
				{
					Wnd.AddEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
				}
			}
		}

		if (Packet.BattleEventInfoNum > 0)
		{
			for (int i = 0; i < Packet.BattleEventInfoNum; ++i)
			{
				PacketDataDef.BATTLEEVENT_INFO Info = Reader.Read<PacketDataDef.BATTLEEVENT_INFO>();
				
				Global.InDungeonMgr.AddEventDungeon(Info.IndunId, Info.State, Info.LeftTime);
				
				if (null != Wnd)
				{
					Wnd.AddEventIndun(Info.IndunId, Info.State, Info.LeftTime, 0, 0);
				}
			}
		}

		// Refreshes the window once, after all sections have been added.
		if (null != Wnd)
        {
			Wnd.UIReset();
        }

        return true;
    }
	/// <summary>
	/// Adds every event first and then runs Update_ServerEvent once; a count of 0 skips the update.
	/// </summary>
	public bool SynServerEventList(CBuffer PacketBuff) // 서버 이벤트 리스트
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.SYN_SERVEREVENTLIST Packet = Reader.Read<PacketDef.SYN_SERVEREVENTLIST>();
		
		if(Packet.EventInfoNum > 0)
		{
			for(int i = 0; i < Packet.EventInfoNum; ++i)
			{
				PacketDataDef.SERVEREVENT_INFO EventInfo = Reader.Read<PacketDataDef.SERVEREVENT_INFO>();
				
				Global.EventMgr.AddServerEvent(EventInfo, true);
			}
			Global.EventMgr.Update_ServerEvent();
		}
		
		return true;
	}
	/// <summary>
	/// Adds a single event and then refreshes the event state.
	/// </summary>
	public bool SynInsertServerEvent(CBuffer PacketBuff) // 서버 이벤트 삽입
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.SYN_INSERTSERVEREVENT Packet = Reader.Read<PacketDef.SYN_INSERTSERVEREVENT>();
		
		Global.EventMgr.AddServerEvent(Packet.EventInfo, true);
		Global.EventMgr.Update_ServerEvent();

		return true;
	}
	/// <summary>
	/// Removes the event by its index and then refreshes the event state.
	/// </summary>
	public bool SynEraseServerEvent(CBuffer PacketBuff) // 서버 이벤트 삭제
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		
		PacketDef.SYN_ERASESERVEREVENT Packet = Reader.Read<PacketDef.SYN_ERASESERVEREVENT>();
		
		Global.EventMgr.RemoveServerEvent(Packet.EventIdx, true);
		Global.EventMgr.Update_ServerEvent();

		return true;
	}
    #endregion
}
