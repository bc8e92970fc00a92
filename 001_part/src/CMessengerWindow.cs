/*
 * Drives a messenger window with three tabs: the game friend list, the block list and a Facebook
 * page split into a friends view and an invite view. The game tabs rebuild m_Grid from
 * Global.FriendMgr whenever a tab is chosen or the window opens. The Facebook page logs in if
 * needed, asks the server for social friend info, then streams Facebook entries into two grids
 * while CO_LoadWWWTexture downloads each entry's picture in the background. The flags
 * m_ReqFriends, m_StartLoadPictUrl and m_StopLoadPictUrl coordinate that request and the
 * coroutine, and hiding the window resets all three.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CMessengerWindow : CWindow
{	
	public UIToggle[] m_Toggle;

	public UIReuseGrid m_Grid;
	public UIReuseGrid m_FaceBookFriendGrid;
	public UIReuseGrid m_FaceBookInviteGrid;

	public GameObject m_FaceBookFriendView;
	public GameObject m_FaceBookInviteView;

	public UILabel m_FriendCountLabel;
	public UILabel m_BlockListToolTipLabel;

	public GameObject m_UseBtn;

	public GameObject m_FriendListBack;
	public GameObject m_FaceBookBack;

	public UILabel m_FacebookFriendInfo;

	public GameObject m_ListInfo;

	public CButtonControl m_FaceBookLoginBtn;
	public CButtonControl m_FaceBookRefreshBtn;

	public UIToggle[] m_FacebookBackToggle;

	/// <summary>
	/// Selects which game list LoadList builds; its numeric value also indexes m_Toggle.
	/// </summary>
	EFRIEND_LIST_TYPE m_ListType;

	/// <summary>
	/// Set while CO_LoadWWWTexture runs; OFaceBookRefreshBtn refuses to start a new refresh while
	/// it is set.
	/// </summary>
	bool m_StartLoadPictUrl;
	/// <summary>
	/// Set by the final Facebook friends callback so the picture coroutine may finish once both
	/// grids are fully downloaded.
	/// </summary>
	bool m_StopLoadPictUrl;

	/// <summary>
	/// Guards against a second friend request while one is still in flight; cleared by that
	/// request's final callback or when the window is hidden.
	/// </summary>
	bool m_ReqFriends;

	protected override void InitWindow()
	{
		// All three grids are initialised and the view starts on the common friend list with the
		// list info hint visible.
		m_Grid.InitData();
		m_FaceBookFriendGrid.InitData();
		m_FaceBookInviteGrid.InitData();
		m_ListType = EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_COMMON;

		GlobalUtill.GameObjectActive(m_FriendListBack, true);
		GlobalUtill.GameObjectActive(m_FaceBookBack, false);
		GlobalUtill.GameObjectActive(m_ListInfo, true);
	}

	public override void OnActive (bool bActive)
	{
		base.OnActive (bActive);

		if(bActive)
		{
			LoadList();
		}
		else
		{
			// Destroys downloaded textures and stops picture loading, clears the pending Facebook
			// callbacks and resets the flags, so reopening the window starts a refresh from
			// scratch.
			FacebookListClear();

			StopAllCoroutines();
			Global.WindowMgr.WaitingWindow.Stop(0f);

			Global.FacebookMgr.ReqFriendCallBackReset();

			m_ReqFriends = false;
			m_StartLoadPictUrl = false;
			m_StopLoadPictUrl = false;
		}
	}

	public void Clear()
	{
		// Resets to the common tab, so the next LoadList switches m_Toggle[0] back on.
		m_Grid.ClearItem();
		m_ListType = EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_COMMON;
	}

	#region Event
	public void Tab00()
	{
		// Toggle events fire for both the toggle being switched off and the one being switched on;
		// only the one now on proceeds.
		if ( UIToggle.current == null )
			return;

		if ( UIToggle.current.value == false )
			return;

		if ( UIToggle.current != null )
		{
			m_ListType = EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_COMMON;
			
			GlobalUtill.GameObjectActive(m_FriendListBack, true);
			GlobalUtill.GameObjectActive(m_FaceBookBack, false);

			LoadList();
		}
	}

	public void Tab01()
	{
		if ( UIToggle.current == null )
			return;

		if ( UIToggle.current.value == false )
			return;

		if ( UIToggle.current != null )
		{
			m_ListType = EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_BLOCK;
			
			GlobalUtill.GameObjectActive(m_FriendListBack, true);
			GlobalUtill.GameObjectActive(m_FaceBookBack, false);

			LoadList();
		}
	}

	public void Tab02()
	{
		if ( UIToggle.current == null )
			return;

		if ( UIToggle.current.value == false )
			return;

		if ( UIToggle.current != null )
		{
			// The add friend button belongs to the common list only, so it is hidden on the
			// Facebook page.
			GlobalUtill.GameObjectActive(m_UseBtn, false);
			GlobalUtill.GameObjectActive(m_FriendListBack, false);
			GlobalUtill.GameObjectActive(m_FaceBookBack, true);

			// All sub-toggles are switched off before the first is switched on, so the Facebook
			// page always opens on the friends view.
			for(int i1=0 ; i1<m_FacebookBackToggle.Length ; i1++)
			{
				m_FacebookBackToggle[i1].value = false;
			}

			m_FacebookBackToggle[0].value = true;

			m_FaceBookFriendView.SetActive(true);
			m_FaceBookInviteView.SetActive(false);

			SetFacebook();
		}
	}

	public void FacebookTab01()
	{
		if ( UIToggle.current == null )
			return;
		
		if ( UIToggle.current.value == false )
			return;

		m_FaceBookFriendView.SetActive(true);
		m_FaceBookInviteView.SetActive(false);

		// The view was inactive, so its cells are refreshed to show pictures loaded in the
		// meantime.
		m_FaceBookFriendGrid.UpdateAllCellData();
	}

	public void FacebookTab02()
	{
		if ( UIToggle.current == null )
			return;
		
		if ( UIToggle.current.value == false )
			return;

		m_FaceBookFriendView.SetActive(false);
		m_FaceBookInviteView.SetActive(true);

		m_FaceBookInviteGrid.UpdateAllCellData();
	}

	public void UseBtn()
	{
		if ( m_ListType == EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_COMMON )
		{
			Global.WindowMgr.CreateMsgBoxEdit(IGlobal.DataMgr.GetInterFaceText(3033), this, (bool b, string Name) => {
				if ( b )
				{
					// Names longer than 32 characters or empty are rejected with a notice, e.g. a
					// 33-character name fails and a 32-character name is sent.
					if ( 32 < Name.Length || string.IsNullOrEmpty(Name) == true )
					{
						Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(390));
						return ;
					}

					// The list type is checked again because the user may have switched tabs while
					// the edit box was open.
					if ( m_ListType == EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_COMMON )
					{
						Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(686), Name));
						Global.NetworkMgr.ReqInsertFriend(Name);
					}
				}
			});
		}
	}

	#endregion

	public void LoadList()
	{
		m_Grid.ClearItem();

		// Toggles are cleared and the one at index (int)m_ListType is set, so the toggle array
		// must follow the enum order; an out-of-range value leaves all toggles off.
		for(int i1=0 ; i1<m_Toggle.Length ; i1++)
		{
			m_Toggle[i1].value = false;
		}

		if ( (int)m_ListType < m_Toggle.Length )
			m_Toggle[(int)m_ListType].value = true;

		m_FriendCountLabel.gameObject.SetActive(false);
		m_BlockListToolTipLabel.gameObject.SetActive(false); 

		switch ( m_ListType )
		{
		case EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_COMMON:
			LoadFriendList();
			m_FriendCountLabel.gameObject.SetActive(true);
			// Shows m_Grid.MaxCellData against a fixed 50, read after LoadFriendList has refilled
			// the grid.
			m_FriendCountLabel.text = string.Format("{0}/50", m_Grid.MaxCellData);
			m_UseBtn.SetActive(true);
			break;
		case EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_BLOCK:
			LoadBlockList();
			m_BlockListToolTipLabel.gameObject.SetActive(true);
			m_UseBtn.SetActive(false); 
			break;
		}
	}

	// 친구 리스트
	void LoadFriendList()
	{
		// Rows are added one by one and the grid is refreshed once after the loop.
		m_Grid.ClearItem(false);

		for ( int i1=0 ; i1<Global.FriendMgr.FriendList.Count ; ++i1 )
		{
			CFriendListData FriendData = new CFriendListData();

			PacketDataDef.FRIEND_INFO FriendInfo = Global.FriendMgr.FriendList[i1];

			FriendData.m_Race = FriendInfo.Race;
			FriendData.m_Class = FriendInfo.Class;
			FriendData.m_Lev = FriendInfo.Lev;
			FriendData.m_GearsCore = FriendInfo.GearScore;
			FriendData.m_Idx = FriendInfo.Idx;
			FriendData.m_Gender = FriendInfo.Gender;
			FriendData.m_State = 1;
			FriendData.m_bConnect = FriendInfo.bConnect;
			FriendData.m_CharName = FriendInfo.szName;
			FriendData.m_MessListType = m_ListType;

			m_Grid.AddItem(FriendData, false);
		}

		m_Grid.UpdateAllCellData();
	}

	// 차단 리스트
	void LoadBlockList()
	{
		m_Grid.ClearItem(false);

		for ( int i1=0 ; i1<Global.FriendMgr.BlockList.Count ; ++i1 )
		{
			CFriendListData FriendData = new CFriendListData();

			CFriendManager.sBLockInfo BlockInfo = Global.FriendMgr.BlockList[i1];

			// Block entries carry only index, race, class and name; the other row fields keep
			// their defaults.
			FriendData.m_Idx = BlockInfo.CharacterIdx;
			FriendData.m_Race = BlockInfo.Race;
			FriendData.m_Class = BlockInfo.Class;			
			FriendData.m_CharName = BlockInfo.szName;

			FriendData.m_MessListType = m_ListType;

			m_Grid.AddItem(FriendData, false);
		}

		m_Grid.UpdateAllCellData();
	}

	#region Fackbook

	/// <summary>
	/// Releases every downloaded picture in both Facebook grids before clearing them.
	/// </summary>
	void FacebookListClear()
	{
		if(m_FaceBookFriendGrid.DataList != null)
		{
			for(int i1=0 ; i1<m_FaceBookFriendGrid.DataList.Count ; i1++)
			{
				CFaceBookFriendListData MsgFacebookData = m_FaceBookFriendGrid.DataList[i1] as CFaceBookFriendListData;

				if(MsgFacebookData != null && MsgFacebookData.m_Picture != null)
				{
					// The textures come from WWW downloads, so they are destroyed here and the
					// reference is nulled so no row points at a destroyed texture.
					UnityEngine.Object.DestroyImmediate(MsgFacebookData.m_Picture);

					MsgFacebookData.m_Picture = null;
				}
			}
		}

		if(m_FaceBookInviteGrid.DataList != null)
		{
			for(int i1=0 ; i1<m_FaceBookInviteGrid.DataList.Count ; i1++)
			{
				CFaceBookFriendListData MsgInviteFacebookData = m_FaceBookInviteGrid.DataList[i1] as CFaceBookFriendListData;
				
				if(MsgInviteFacebookData != null && MsgInviteFacebookData.m_Picture != null)
				{
					UnityEngine.Object.DestroyImmediate(MsgInviteFacebookData.m_Picture);

					MsgInviteFacebookData.m_Picture = null;
				}
			}
		}

		Resources.UnloadUnusedAssets();

		m_FaceBookFriendGrid.ClearItem(false);
		m_FaceBookInviteGrid.ClearItem(false);

		// Stopping by name also skips the coroutine's final flag reset.
		StopCoroutine("CO_LoadWWWTexture"); 
	}

	void LoadFacebookList(SFacebookFriendInfo Info)
	{
		CFaceBookFriendListData MsgFacebook = new CFaceBookFriendListData();

		// The row index is the grid count before adding, so the first entry gets 0, the next 1,
		// and so on.
		MsgFacebook.m_Ui_Idx = m_FaceBookFriendGrid.DataList.Count;
		MsgFacebook.m_Id = Info.Id;
		MsgFacebook.m_InviteId = null;
		MsgFacebook.m_Name = Info.Name;
		MsgFacebook.m_PictureUrl = Info.PicUrl;
		MsgFacebook.m_Picture = null;

		m_FaceBookFriendGrid.AddItem(MsgFacebook, true);

		// The list info hint is hidden as soon as any Facebook entry arrives.
		GlobalUtill.GameObjectActive(m_ListInfo, false);
	}

	void LoadFacebookList(SFacebookInviteFriendInfo Info)
	{
		CFaceBookFriendListData MsgFacebook = new CFaceBookFriendListData();
		
		MsgFacebook.m_Ui_Idx = m_FaceBookInviteGrid.DataList.Count;
		MsgFacebook.m_Id = null;
		MsgFacebook.m_InviteId = Info.InviteId;
		MsgFacebook.m_Name = Info.Name;
		MsgFacebook.m_PictureUrl = Info.PicUrl;
		MsgFacebook.m_Picture = null;
		
		m_FaceBookInviteGrid.AddItem(MsgFacebook, true);

		GlobalUtill.GameObjectActive(m_ListInfo, false);
	}

	public void UpdateSocialFriendUI()
	{
		m_FaceBookFriendGrid.UpdateAllCellData();
		m_FaceBookInviteGrid.UpdateAllCellData();

		SetFacebookFriendInfo();
	}

	#region CO_LoadWWWTexture
	/// <summary>
	/// Stopping first ensures only one picture coroutine runs at a time.
	/// </summary>
	public void LoadPictureUrl()
	{
		StopCoroutine("CO_LoadWWWTexture");
		StartCoroutine("CO_LoadWWWTexture"); 
	}

	/// <summary>
	/// Each pass downloads at most one picture from each grid, and the index advances before the
	/// download, so entries appended by the streaming callbacks during a yield are picked up on
	/// later passes. A grid is refreshed once its index catches up with its count after at least
	/// one download. Example: two friends and one invite; pass one loads friend 0 and invite 0,
	/// pass two loads friend 1 and refreshes the invite grid, pass three refreshes the friend grid.
	/// </summary>
	IEnumerator CO_LoadWWWTexture()
	{
		m_StartLoadPictUrl = true;

		int m_LoadPictUrlIdx1 = 0;
		int m_LoadPictUrlIdx2 = 0;

		bool bUpdate1 = false;
		bool bUpdate2 = false;
		
		while(true)
		{
			if(m_LoadPictUrlIdx1 < m_FaceBookFriendGrid.DataList.Count)
			{
				CFaceBookFriendListData Data = m_FaceBookFriendGrid.DataList[m_LoadPictUrlIdx1++] as CFaceBookFriendListData;
				
				// The WWW object is disposed once its texture has been taken.
				using (WWW www = new WWW(Data.m_PictureUrl))
				{
					yield return www;
					
					Data.m_Picture = www.texture;
					
					bUpdate1 = true;
				}
			}
			else if(bUpdate1)
			{
				m_FaceBookFriendGrid.UpdateAllCellData();

				bUpdate1 = false;
			}


			if(m_LoadPictUrlIdx2 < m_FaceBookInviteGrid.DataList.Count)
			{
				CFaceBookFriendListData Data = m_FaceBookInviteGrid.DataList[m_LoadPictUrlIdx2++] as CFaceBookFriendListData;
				
				using (WWW www = new WWW(Data.m_PictureUrl))
				{
					yield return www;
					
					Data.m_Picture = www.texture;

					bUpdate2 = true;
				}
			}
			else if(bUpdate2)
			{
				m_FaceBookInviteGrid.UpdateAllCellData();

				bUpdate2 = false;
			}

			// Without the stop flag the loop keeps polling each frame for new entries; with it,
			// the loop ends only when both indices have reached their grid counts, after a final
			// refresh of both grids.
			if(m_StopLoadPictUrl == true)
			{
				bool b = false;
				bool c = false;

				if(m_LoadPictUrlIdx1 >= m_FaceBookFriendGrid.DataList.Count)
				{
					b = true;
				}

				if(m_LoadPictUrlIdx2 >= m_FaceBookInviteGrid.DataList.Count)
				{
					c = true;
				}

				if(b == true && c == true)
				{
					m_FaceBookFriendGrid.UpdateAllCellData();
					m_FaceBookInviteGrid.UpdateAllCellData();

					break;
				}
			}

			yield return null;
		}

		// Both flags are reset here on a normal exit and in OnActive on hide; StopCoroutine skips
		// this, leaving m_StartLoadPictUrl set.
		m_StartLoadPictUrl = false;
		m_StopLoadPictUrl = false;
    }
    #endregion

    public void SetFacebookFriendInfo()
    {
        m_FacebookFriendInfo.text = string.Format(IGlobal.DataMgr.GetInterFaceText(19003), Global.FriendMgr.GetSocialFriendCount(), Global.FriendMgr.SocialFriendMax);
    }

	void SetFacebook()
	{
		// Only auto-logs in when the social link option is on; otherwise the page shows the login
		// button state only.
		if(Global.FacebookMgr.IsLogin == false)
		{ 
			if(Global.GameMgr.m_Option.SocialLink == true)
			{
				Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                Global.FacebookMgr.LoginFacebook((bool bRtn) => {
					Global.WindowMgr.WaitingWindow.Stop(0f);

					if(bRtn == true)
					{
						// A changed link is sent to the server, and its answer reaches
						// AnsUpdateSocialLink, which refreshes; an unchanged link refreshes here
						// directly.
						if(Global.GameMgr.m_Option.IsSocialLinkChange(EACCOUNT_TYPE.FACEBOOK, Global.FacebookMgr.GetUserID) == true)
						{
							Global.NetworkMgr.ReqUpdateSocialLink(EACCOUNT_TYPE.FACEBOOK, Global.FacebookMgr.GetUserID);
						}
						else
						{
							SetFacebookBtn();

							OFaceBookRefreshBtn();
						}
					}
                });
			}
		}
		else
		{
			OFaceBookRefreshBtn();
		}

		// Runs at once, before the asynchronous login completes, so the buttons show the pre-login
		// state until the login callback updates them.
		SetFacebookBtn();
	}

	void SetFacebookBtn()
	{
		// The login button is hidden when the account itself is a Facebook account.
		if(Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.FACEBOOK)
		{
			GlobalUtill.GameObjectActive(m_FaceBookLoginBtn.gameObject, false);
		}
		else
		{
			GlobalUtill.GameObjectActive(m_FaceBookLoginBtn.gameObject, true);
		}

		// Refreshing is enabled only while logged in, and the login button is disabled then.
		if(Global.FacebookMgr.IsLogin == true)
		{
			m_FaceBookLoginBtn.SetText(19007);
			m_FaceBookLoginBtn.SetEnabled(false,true);

			m_FaceBookRefreshBtn.SetEnabled(true,true);
		}
		else
		{
			m_FaceBookLoginBtn.SetText(19006);
			m_FaceBookLoginBtn.SetEnabled(true,true);
			
			m_FaceBookRefreshBtn.SetEnabled(false,true);
		}
	}


	public void OnFaceBookLoginBtn()
	{
		if(Global.FacebookMgr.IsLogin == false)
		{
			// Without a login, the user confirms first, then logs in and sends the social link to
			// the server behind the waiting window.
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(19008), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO,this, 
			                                      delegate(bool b) {
														if( b == true )
														{
															Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

                                                            Global.FacebookMgr.LoginFacebook((bool bRtn) => {
																	Global.WindowMgr.WaitingWindow.Stop(0f);

																	if(bRtn == true)
																	{
																		Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

																		Global.NetworkMgr.ReqUpdateSocialLink(EACCOUNT_TYPE.FACEBOOK, Global.FacebookMgr.GetUserID);
																	}
                                                                });
														
														}
													});
		}
		else
		{
			Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
			
			Global.NetworkMgr.ReqUpdateSocialLink(EACCOUNT_TYPE.FACEBOOK, Global.FacebookMgr.GetUserID);
		}
	}

	public void AnsUpdateSocialLink()
	{
		SetFacebookBtn();
		
		OFaceBookRefreshBtn();
	}

	/// <summary>
	/// The three guards prevent overlapping refreshes: none without a login, none while a friend
	/// request is pending and none while pictures are still loading.
	/// </summary>
	public void OFaceBookRefreshBtn()
	{
		if(Global.FacebookMgr.IsLogin == false)
		{
			return;
		}

		if(m_ReqFriends == true)
		{
			return;
		}

		if(m_StartLoadPictUrl == true)
		{
			return;
		}

		m_ReqFriends = true;

		FacebookListClear();
		
		// Social friend info is requested first; only in its callback are the Facebook friends
		// requested, whose entries stream into the two grids.
		Global.FriendMgr.ReqSocialFriendInfo((bool b)=> {

            SetFacebookFriendInfo();

			Global.FacebookMgr.ReqFriends((SFacebookFriendInfo Info) => {

				LoadFacebookList(Info);
				
			}, (SFacebookInviteFriendInfo Info) => {

				LoadFacebookList(Info);

            }, (bool bRtn) => {
                
                // The final callback ends the request whatever bRtn is, letting the picture
                // coroutine finish once it catches up.
                m_StopLoadPictUrl = true;
                
                m_ReqFriends = false;
                
            });
        });

		// Started right away rather than in a callback, so pictures download while entries are
		// still arriving.
		LoadPictureUrl();
	}

	#endregion
}
