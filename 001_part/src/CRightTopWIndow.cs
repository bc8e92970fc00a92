/*
 * Runs the top-right HUD panel. It switches buttons according to whether the hero is inside a
 * dungeon, shows notification badges, and keeps a grid of event icons keyed by dungeon id.
 * AddEventIndun is called for each event state update. It may send a matching-state request or
 * show a prompt, and then it creates or updates that event's icon. OnIconClick sends clicks on
 * those icons to handlers for each dungeon type; the handlers open the hero menu or the dungeon
 * entry windows. A coroutine started on activation refreshes a clock, network and ping label once
 * per second, using a shared StringBuilder and cached string parts.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PacketDataDef;
using System.Text;  // StringBuilder

public class CRightTopWIndow : CWindow
{
	/// <summary>
	/// Prefab that CreateEventIndun instantiates once for each new event entry.
	/// </summary>
	public GameObject m_EventIndunIcon_Prefab;
	public GameObject m_DungeonMatchingBtn;

	public GameObject		m_EventBtn;
	public GameObject		m_EventIcons;
	/// <summary>
	/// Rotation tween on the event button. It plays forward when the icon list is expanded and in
	/// reverse when it is collapsed.
	/// </summary>
	public TweenRotation	m_EvenTween;
	public UILabel			m_EventCount;
	public GameObject		m_ChannelBtn;
	public UILabel			m_ChannelLabel;
	public GameObject		m_CameraBtn;
	public GameObject		m_SysMenuBtn;
	public GameObject		m_HeroMenuNewSprite;
	public UILabel			m_HeroMenuNewLabel;
	public GameObject		m_MailNewSprite;
	public GameObject		m_CashShopNewSprite;

	public UILabel			m_DeviceLabel1;

	/// <summary>
	/// One record per event dungeon. A State above 0 means open, and 0 means closed (drawn gray
	/// with the close overlay). Icon is the instantiated icon object.
	/// </summary>
	class CEventIndun
	{
		public ushort IndunId;
		public ushort State;
		public CEventIndunIcon Icon;
	}

	/// <summary>
	/// Remembers whether the player expanded the event icon list. Only OnEventBtn sets it, and
	/// SetShowEventBtns reads it to restore the list after leaving a dungeon.
	/// </summary>
	bool m_EventIconsView = false;

	/// <summary>
	/// Hour and minute last written to the clock text; the coroutine rebuilds the time string only
	/// when the current minute differs.
	/// </summary>
	int m_Hour;
	int m_Minute;
	/// <summary>
	/// Last reachability value seen, so the network text is rebuilt only when it changes.
	/// </summary>
	NetworkReachability m_NetworkReachability;
	/// <summary>
	/// Last SystemTime value shown, compared each tick to detect a change.
	/// </summary>
	uint m_DeviceNetWorkPing;

	/// <summary>
	/// Scratch builder reused for every part of the device label. It is cleared before each use, so
	/// each part is copied out with ToString before the next Clear.
	/// </summary>
	StringBuilder SB = new StringBuilder();
	string m_strDeviceTime = string.Empty;
	string m_strSystemTime = string.Empty;
	string m_strNetworkReachability = string.Empty;

	/// <summary>
	/// Event entries keyed by dungeon id. The entry count at insertion time decides each new icon's
	/// grid slot.
	/// </summary>
	Dictionary<ushort, CEventIndun> m_EventList = new Dictionary<ushort, CEventIndun>();


	/// <summary>
	/// Top and bottom button groups that EnableMinimap repositions.
	/// </summary>
	public Transform m_TopBtns;
	public Transform m_BottomBtns;

	protected override void InitWindow()
	{
		// Starts with the matching button, the channel button and the event icon list hidden, and
		// the tween reversed to its collapsed pose.
		GlobalUtill.GameObjectActive(m_DungeonMatchingBtn.gameObject, false);
		m_ChannelBtn.gameObject.SetActive( false );

		m_EventIcons.SetActive( false );
		m_EvenTween.PlayReverse();
	}
	public override void OnActive(bool bActive)
	{
		// Runs on every activation. Inside a dungeon it hides the event buttons and system menu
		// and shows the camera button; in the field it does the reverse. It then restarts the
		// device label loop and asks the contents manager to recheck notices.
		base.OnActive(bActive);
		if (bActive == true)
		{
			if (Global.InDungeonMgr.IsInDun)
			{
				SetShowEventBtns(false);
				m_SysMenuBtn.SetActive( false );
				m_CameraBtn.SetActive( true );
			}
			else
			{
				SetShowEventBtns(true);
				m_SysMenuBtn.SetActive( true );
				m_CameraBtn.SetActive( false );
			}

			EnableViewTimeNetwork();
			Global.ContentsMgr.CheckNoticContents();
		}
	}


	public void UpdateNewSprite()
	{
		// The mail badge is shown on its own and is not counted. The cash shop badge is both shown
		// and counted. The remaining types only add to the count, so the count ranges from 0 to
		// 10.
		bool isNotice = false;
		int count = 0;

		// 우편
		isNotice = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.POST);
		GlobalUtill.GameObjectActive(m_MailNewSprite, isNotice);

		// 상점
		isNotice = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.CASHI);
		GlobalUtill.GameObjectActive(m_CashShopNewSprite, isNotice);
		if (isNotice) ++count;

		// 제단
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.altar)) ++count;

		// 칭호
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.title)) ++count;

		// 스킬
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.skill)) ++count;

		// 스탯
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.stat)) ++count;

		// 탈것
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.ride)) ++count;

		// 성좌
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.constellation)) ++count;

		// 신전강화
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.AltarPromotion)) ++count;

		// 미션
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.Quest)) ++count;

		// 던젼
		if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.Dungeon)) ++count;


		// The hero menu badge shows the total. For example, shop, skill and quest notices give a
		// count of 3 and the label "3". A count of 0 hides both the sprite and the label, although
		// the text is still set to "0".
		GlobalUtill.GameObjectActive(m_HeroMenuNewSprite, count != 0 ? true : false);
		GlobalUtill.GameObjectActive(m_HeroMenuNewLabel, count != 0 ? true : false);
		m_HeroMenuNewLabel.text = count.ToString();
	}

	#region - MatChing
	public void SetDungeonMatching(bool bSet)
	{
		GlobalUtill.GameObjectActive(m_DungeonMatchingBtn.gameObject, bSet);
	}

	public void OnDungeonMatching()
	{
		// Does nothing unless a match is pending. Otherwise it opens the hero menu and jumps to
		// the entry view for the dungeon being matched.
		if (Global.InDungeonMgr.IsMatching)
		{
			CHeroMenuWindow win = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
			if (null != win)
			{
				win.SetActiveWindow(true);

				SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
				if (IndunData != null)
				{
					switch ((EINDUN_TYPE)IndunData.Value.Type)
					{
					// Map-open dungeons go to the dungeon view, where the tab follows the
					// difficulty. Because only these three types reach this branch, the final else
					// below handles HARD.
					case EINDUN_TYPE.INDUN_MAPOPEN_NORMAL:
					case EINDUN_TYPE.INDUN_MAPOPEN_HARD:
					case EINDUN_TYPE.INDUN_MAPOPEN_CHAOS:
						{
							win.OnShowDungeon();
							CDungeonEnterWindow dungeonWin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
							if (null != dungeonWin)
							{
								if (IndunData.Value.Type == (int)EINDUN_TYPE.INDUN_MAPOPEN_CHAOS)
								{
									dungeonWin.SetChaosTab();
								}
								else if (IndunData.Value.Type == (int)EINDUN_TYPE.INDUN_MAPOPEN_NORMAL)
								{
									dungeonWin.SetNormalTab();
								}
								else
								{
									dungeonWin.SetHardTab();
								}
								
								dungeonWin.SelectDungeon(IndunData);
							}
						}
						break;

					// Challenge-type dungeons go to the challenge view. The time tab is chosen
					// when the price type is TYPE_TIME, and the normal tab otherwise. Types not
					// listed here leave the hero menu open with nothing selected.
					case EINDUN_TYPE.GODRUNE:
					case EINDUN_TYPE.SOLORAID:
					case EINDUN_TYPE.TEAMRAID:
					case EINDUN_TYPE.WORLD_BOSS:
					case EINDUN_TYPE.TOWER_OF_TRIAL:
					case EINDUN_TYPE.TOWER_OF_DEVIL:
					case EINDUN_TYPE.CONTROLTOWER:
					case EINDUN_TYPE.BOSSZONE:
					case EINDUN_TYPE.ARIES_TEMPLE:
					case EINDUN_TYPE.BLOOD_CASTLE:
						{
							win.OnShowChallenge();
							CDungeonEnterWindow win2 = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
							if (null != win2)
							{
								if (IndunData.Value.PriceType == PACKET.PRICE_TYPE.TYPE_TIME)
								{
									win2.SetChallenge_TimeTab();
								}
								else
								{
									win2.SetChallenge_NormalTab();
								}

								win2.SelectDungeon(IndunData);
							}
						}
						break;
					}
				}
			}
		}
	}
	#endregion
	#region - EventIndun
	//-----------------------------------------------
	// 이벤트던전 혹은 몬스터건설전 추가
	//	만일 없다면 하나추가 있다면 상태값만 변경
	//-----------------------------------------------
	public void AddEventIndun(ushort IndunId, ushort State, uint LifeTime, uint ClearCount, uint MaxClearCount)
	{
		// An id with no dungeon definition changes nothing. Each type case below can return early,
		// and a return skips icon creation entirely. A break goes on to create or update the icon.
		SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(IndunId);
		if (IndunData != null)
		{
			switch ((EINDUN_TYPE)IndunData.Value.Type)
			{
			// Event dungeons never get an icon in this panel.
			case EINDUN_TYPE.EVENT_DUNGEON:
				{
					return;
				}

			case EINDUN_TYPE.GUILD_WAR:
				{
					// Without a guild (guild id 0), guild war events get no icon. With a guild,
					// the matching state is requested only while outside a dungeon.
					if(Global.HERO.ObjectIdentity.m_GuildId == 0)
					{
						return;
					}
					if(Global.InDungeonMgr.IsInDun == false)
					{
						Global.NetworkMgr.ReqGuildWarEventMatchingState(IndunData.Value.Id);
					}
				}
				break;
			case EINDUN_TYPE.SIEGE_WAR:
				{
					// The siege dungeon id is stored so that Siegewar can open the siege window
					// with it later. An already active siege window is refreshed now. The icon is
					// created whether or not the hero has a guild.
					Global.InDungeonMgr.SiegeWar.SiegeWarIndunId = IndunData.Value.Id;
					CSiegeWindow window = Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SIEGE);
					if( window != null)
					{
						window.SetSiegeInfo(Global.InDungeonMgr.SiegeWar.SiegeWarIndunId);
					}

					if (Global.HERO.ObjectIdentity.m_GuildId != 0)
					{
						Global.NetworkMgr.ReqSiegeWarEventMatchingState(IndunData.Value.Id);
					}
				}
				break;
			case EINDUN_TYPE.PVP_MODE:
				{
					// A closed event (State 0) only updates the icon. An open one requests the PVP
					// matching state when the hero is outside a dungeon and the INDUNGEON network
					// lock is free.
					if (State > 0)
					{
						if (Global.InDungeonMgr.IsInDun == false)
						{
							if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == false)
							{
								Global.NetworkMgr.ReqPvpEventMatchingState(IndunData.Value.Id);
							}
						}
					}
				}
				break;
			case EINDUN_TYPE.BATTLE_DUNGEON:
				{
					// Same rule as PVP, but it requests the battle matching state.
					if (State > 0)
					{
						if (Global.InDungeonMgr.IsInDun == false)
						{
							if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == false)
							{
								Global.NetworkMgr.ReqBattleEventMatchingState(IndunData.Value.Id);
							}
						}
					}
				}
				break;

			case EINDUN_TYPE.WORLD_BOSS:
				{
					if (State > 0)
					{
						// This break leaves only the inner switch, so the icon is still updated,
						// and IsBossIndunNotice stays unchanged for this update.
						if (Global.InDungeonMgr.Pvp.IsPvp || Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar || Global.InDungeonMgr.Battle.IsBattle)
						{
							break;
						}

						// 보스 인던 어디안들어가있으면 팝업창보여줌.
						if (Global.InDungeonMgr.IsBossIndunNotice == false && IndunData != null)
						{
							if (IndunData.Value.LevMin <= Global.HERO.ObjectInfo.m_Lev)
							{
								Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(333), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, this, (bool bResult) =>
								{
									// The answer can come later, so the callback checks IsInDun
									// again at that moment. If the hero has entered a dungeon,
									// only a message box is shown.
									if (bResult)
									{
										if (Global.InDungeonMgr.IsInDun)
										{
											Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
										}
										else
										{
											CHeroMenuWindow HeroWin = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
											if (null != HeroWin)
											{
												HeroWin.SetActiveWindow(true);
												HeroWin.OnShowChallenge();
												CDungeonEnterWindow DungeonWin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
												if (DungeonWin != null)
												{
													DungeonWin.SetChallenge_NormalTab();
													DungeonWin.SelectDungeon(IndunData);
												}
											}
										}
									}
								});
							}
						}
						Global.InDungeonMgr.IsBossIndunNotice = true;
					}
					else
					{
						Global.InDungeonMgr.IsBossIndunNotice = false;
					}
				}
				break;
			}

			// For an existing entry, only State changes and the icon keeps its grid slot. A new
			// entry builds an icon under m_EventIcons from the prefab.
			CEventIndun data;
			if ( m_EventList.ContainsKey(IndunId))
			{
				m_EventList[IndunId].State = State;
				data = m_EventList[IndunId];
			}
			else
			{
				data = new CEventIndun();
				data.IndunId = IndunId;
				data.State = State;
				data.Icon = CreateEventIndun(m_EventIcons, this, null).GetComponent<CEventIndunIcon>();
				data.Icon.SetSize(60, 60);
				data.Icon.SetLabelPos(CBaseIcon.ELABEL.COUNT, new Vector3(30f, -64f, 0), UIWidget.Pivot.Center);

				if (null != data.Icon)
				{
					data.Icon.gameObject.SetActive(true);
					data.Icon.Data = data.IndunId;

					int iSize = m_EventList.Count;
					// Icons fill rows of three, going left in steps of 80 and starting a new row
					// 80 lower. For example, the first icon (count 0) sits at (-80, 0), and the
					// fifth (count 4) at (-160, -80). The count only drops when RemoveEventIndun
					// clears the list, so slots stay packed.
					data.Icon.transform.localPosition = new Vector3(-80 * (iSize % 3 + 1), -80 * (iSize / 3), 0f);
				}
				m_EventList.Add(data.IndunId, data);
			}

			if (null != data.Icon)
			{
				// Count
				if (ClearCount != 0 && MaxClearCount != 0)
				{
					data.Icon.SetLabelText(CBaseIcon.ELABEL.COUNT, string.Format("{0} / {1}", ClearCount, MaxClearCount));
				}
				else
				{
					data.Icon.SetLabelText(CBaseIcon.ELABEL.COUNT, null);
				}

				// CoolTime
				data.Icon.SetCoolTime(LifeTime);

				// Icon
				switch ((EINDUN_TYPE)IndunData.Value.Type)
				{
				case EINDUN_TYPE.WORLD_BOSS:
					{
						data.Icon.SetBackSprite(160);
					}
					break;
				case EINDUN_TYPE.GUILD_WAR://길드전
					{
						data.Icon.SetBackSprite(162);
					}
					break;
				case EINDUN_TYPE.SIEGE_WAR:
					{
						data.Icon.SetBackSprite(164);
					}
					break;
				case EINDUN_TYPE.BATTLE_DUNGEON:		//배틀던전
					{
						data.Icon.SetBackSprite(165);
					}
					break;
				case EINDUN_TYPE.PVP_MODE:		//PVP
					{
						if (IndunData.Value.SubType == 410)
						{
							data.Icon.SetBackSprite(161);
						}
							
						if (IndunData.Value.SubType == 411)
						{
							data.Icon.SetBackSprite(163);
						}
					}
					break;			
				}

				// Open check color
				if (State > 0)
				{
					data.Icon.m_Button.defaultColor = Color.white;
					data.Icon.m_Close.SetActive(false);
				}
				else
				{
					data.Icon.m_Button.defaultColor = Color.gray;
					data.Icon.m_Close.SetActive(true);
				}
			}
		}		
	}

	public void RemoveEventIndun()
	{
		// Destroys each entry's icon object and then empties the list, so the next AddEventIndun
		// places its icon in the first grid slot again.
		var enumerator = m_EventList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CEventIndun data = enumerator.Current.Value;
			if (null != data)
			{
				Destroy(data.Icon.gameObject);
			}
		}

		m_EventList.Clear();
	}

	public void UIReset()
	{
		int iCount = 0;
		{
			// Counts entries whose State is exactly 1. The continue skips TOWER_OF_DEVIL entries,
			// so they are never counted.
			var enumerator = m_EventList.GetEnumerator();
			while (enumerator.MoveNext())
			{
				CEventIndun data = enumerator.Current.Value;
				SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(data.IndunId);
				if (IndunData != null)
				{
					switch ((EINDUN_TYPE)IndunData.Value.Type)
					{
					case EINDUN_TYPE.TOWER_OF_DEVIL:
						{
							continue;
						}
					}
				}

				if (data.State == 1)
				{
					++iCount;
				}
			}
		}

		// The event count label is hidden at the end of every call.
		m_EventCount.gameObject.SetActive(false);
	}

	public GameObject CreateEventIndun(GameObject parent, MonoBehaviour Event, string methodName)
	{
		// Builds one icon from the event icon prefab under the given parent. AddEventIndun passes
		// this window as the click target and null as the method name.
		GameObject WindowObject = m_EventIndunIcon_Prefab;

		return Global.WindowMgr.MakeIcon( WindowObject, parent, Event, methodName);
	}

	/// <summary>
	/// EventButton show or hide
	/// </summary>
	/// <param name="bShow"></param>
	public void SetShowEventBtns(bool bShow)
	{
		// Showing restores the expanded or collapsed state saved in m_EventIconsView and matches
		// the tween to it. Hiding turns both objects off without touching m_EventIconsView, so the
		// player's choice survives a dungeon visit.
		if (bShow)
		{
			GlobalUtill.GameObjectActive(m_EventBtn, true);
			GlobalUtill.GameObjectActive(m_EventIcons, m_EventIconsView);
			
			if( m_EventIconsView )
				m_EvenTween.PlayForward();
			else
				m_EvenTween.PlayReverse();
		}
		else
		{
			GlobalUtill.GameObjectActive(m_EventBtn, false);
			GlobalUtill.GameObjectActive(m_EventIcons, false);
		}
	}

	public override void OnIconClick(CBaseIcon Icon)
	{
		// Clicks are ignored while the guide's top panel is visible. Icon.Data holds the dungeon
		// id set in AddEventIndun, and that id must be a key in m_EventList for the indexer
		// lookup.
		if (ChedkGuideWindow()) return;

		CEventIndun eventdata = m_EventList[(ushort)Icon.Data];
		SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef((ushort)Icon.Data);
		if (IndunData != null)
		{
			// World boss icons open or close the ranking window even while closed. The other four
			// types ignore clicks when State is 0. Any unlisted type does nothing.
			if (IndunData.Value.Type == (int)EINDUN_TYPE.WORLD_BOSS)
			{
				//랭킹 보여주고
				BossIndun(eventdata);
			}
			else if (IndunData.Value.Type == (int)EINDUN_TYPE.SIEGE_WAR)
			{
				if (eventdata.State == 0)
				{
					return;
				}

				Siegewar();
			}
			else if (IndunData.Value.Type == (int)EINDUN_TYPE.PVP_MODE) 
			{
				if (eventdata.State == 0)
				{
					return;
				}

				Pvp(IndunData);
			}
			else if (IndunData.Value.Type == (int)EINDUN_TYPE.BATTLE_DUNGEON)
			{
				if (eventdata.State == 0)
				{
					return;
				}

				Battle(IndunData);
			}
			else if (IndunData.Value.Type == (int)EINDUN_TYPE.GUILD_WAR)
			{
				if (eventdata.State == 0)
				{
					return;
				}
				GuildPvp(IndunData);
			}
		}
	}

	void GuildPvp(SIndunDEF? Def)
	{
		// The checks run in this order: guild membership, outside a dungeon (message 419), a
		// matching conflict (message 418), and then the guild war content limit. Only after all of
		// them does it open the guild view.
		if (Global.GuildMgr.IsGuild == false)
		{
			return;
		}

		if (Global.InDungeonMgr.IsInDun)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
			return;
		}

		if (Global.InDungeonMgr.IsMatching)
		{
			SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
			if (IndunData != null)
			{
				if (Def.Value.Type != (int)EINDUN_TYPE.GUILD_WAR)
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
					return;
				}
			}
		}


		if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.GUILD_WAR, true, this))
		{
			return;
		}

		CHeroMenuWindow HeroWin = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (null != HeroWin)
		{
			HeroWin.SetActiveWindow(true);

			// After the hero menu switches to the guild view, the guild window is set to toggle 1,
			// but only when that window is already active.
			HeroWin.OnShowGuild();

			CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GUILD_WIN);
			if (null != GuildWindow && GuildWindow.IsActive())
			{
				GuildWindow.SetToggle(1);
			}
		}
	}

	void Siegewar()
	{
		// Works only outside a dungeon. It opens the siege window with the siege dungeon id that
		// AddEventIndun stored.
		if (Global.InDungeonMgr.IsInDun)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
			return;
		}

		CSiegeWindow window = Global.WindowMgr.GetDynamicWindow<CSiegeWindow>(EWINDOW_ID.SIEGE);
		if( window != null)
		{
			window.SetSiegeInfo(Global.InDungeonMgr.SiegeWar.SiegeWarIndunId);
		}
	}

	void Pvp(SIndunDEF? Def)
	{
		if (Global.InDungeonMgr.IsInDun)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
			return;
		}

		if (Global.InDungeonMgr.IsMatching)
		{
			SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
			if (IndunData != null)
			{
				if (Def.Value.Type != (int)EINDUN_TYPE.PVP_MODE)
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
					return;
				}
			}
		}

		if (Def != null )
		{
			// A LevMin of 0 means there is no level gate. For example, with LevMin 30 and a hero
			// at level 25, the hero is blocked. The message is filled with the field name and
			// LevMin, and it is skipped without a field definition, but the method returns either
			// way.
			if (Def.Value.LevMin != 0 )
			{
				if (Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev )
				{
					SFieldDEF? FieldData = IGlobal.DataMgr.GetFieldDef(Def.Value.Id);
					if(FieldData != null)
					{
						string str = string.Format(IGlobal.DataMgr.GetInterFaceText(274), IGlobal.DataMgr.GetNameText(FieldData.Value.NameId), Def.Value.LevMin);
						Global.WindowMgr.CreateMsgBox(str, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
					}
					return;
				}
			}
		}


		// The content limit check runs last, just before the challenge view opens with this
		// dungeon selected on the normal tab.
		if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.PVP, true, this))
		{
			return;
		}

		CHeroMenuWindow HeroWin = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (null != HeroWin)
		{
			HeroWin.SetActiveWindow(true);

			HeroWin.OnShowChallenge();
			CDungeonEnterWindow DungeonWin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
			if (null != DungeonWin)
			{
				DungeonWin.SetChallenge_NormalTab();
				DungeonWin.SelectDungeon(Def);
			}
		}
	}

	void Battle(SIndunDEF? Def)
	{
		// Follows the same steps as Pvp for battle dungeons, including checking the PVP content
		// limit type.
		if (Global.InDungeonMgr.IsInDun)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
			return;
		}

		if (Global.InDungeonMgr.IsMatching)
		{
			SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
			if (IndunData != null)
			{
				if (Def.Value.Type != (int)EINDUN_TYPE.BATTLE_DUNGEON)
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
					return;
				}
			}
		}



		if (Def != null)
		{
			if (Def.Value.LevMin != 0)
			{
				if (Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
				{
					SFieldDEF? fieldData = IGlobal.DataMgr.GetFieldDef(Def.Value.Id);
					if (fieldData != null)
					{
						string str = string.Format(IGlobal.DataMgr.GetInterFaceText(274), IGlobal.DataMgr.GetNameText(fieldData.Value.NameId), Def.Value.LevMin);
						Global.WindowMgr.CreateMsgBox(str, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
					}
					return;
				}
			}
		}


		if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.PVP, true, this))
		{
			return;
		}

		CHeroMenuWindow HeroWin = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (null != HeroWin)
		{
			HeroWin.SetActiveWindow(true);

			HeroWin.OnShowChallenge();
			CDungeonEnterWindow DungeonWin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
			if (null != DungeonWin)
			{
				DungeonWin.SetChallenge_NormalTab();
				DungeonWin.SelectDungeon(Def);
			}
		}
	}


	private void BossIndun(CEventIndun Data)
	{
		// Acts as a toggle. If the ranking window is already active, it is closed. Otherwise it is
		// created, placed beside the icon and filled with rankings.
		CBossRankingWindow win = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BOSSRANKING);

		if (null == win)
		{
			win = Global.WindowMgr.GetDynamicWindow<CBossRankingWindow>(EWINDOW_ID.BOSSRANKING);
			if (null == win)
			{
				return;
			}

			// The icon is moved by (-270, -100) in local space, its screen point is read, and it
			// is then moved back. This gives the window a screen position offset from the icon
			// while leaving the icon where it was.
			Transform EventTransform = Data.Icon.transform;
			Vector3 VectorPos = EventTransform.localPosition;
			VectorPos.x -= 270;
			VectorPos.y -= 100;
			EventTransform.localPosition = VectorPos;

			Vector2 pos = (Vector2)UICamera.currentCamera.WorldToScreenPoint(EventTransform.position);
			VectorPos.x += 270;
			VectorPos.y += 100;
			EventTransform.localPosition = VectorPos;

			win.SetPosition(pos);
			win.SetIndunId(Data.IndunId);

			//던젼에 들어와있으면
			if (Global.InDungeonMgr.IsInDun)
			{
				//들어가기 버튼 비활성화
				win.SetDungeonButton(false);
			}
			//던젼에 들어와있지 않으면
			else
			{
				//던젼이현재 활성화 되어있으면
				if (Data.State > 0)	//활성화
				{
					//들어가기 버튼 활성화
					win.SetDungeonButton(true);
				}
				//던전이 비활성화 되어있으면
				else		//병활성화
				{
					//들어가기 버튼을 비활성화
					win.SetDungeonButton(false);
				}
			}
			// Rankings are requested from the server when the cache is marked for sync or there is
			// no cached list. If the INDUNGEON lock is held, no request is sent and the window
			// gets no rows.
			bool sync = false;

			List<INDUNEVENTRANK_INFO> listRanking = Global.InDungeonMgr.GetDungeonRanking(Data.IndunId);
			if (Global.InDungeonMgr.GetDungeonRankingSyn(Data.IndunId) )
			{
				sync = true;
			}
			if ( listRanking == null )
			{
				sync = true;
			}

			
			if (sync == true)
			{
				if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == false)
					Global.NetworkMgr.ReqIndunEventRanking(Data.IndunId);
			}
			else
			{
				// The cache path fills the window directly. The hero's own record is optional, and
				// each cached row is added in list order before UpdateUI.
				INDUNEVENTRANK_INFO? Info = Global.InDungeonMgr.GetHeroRecord(Data.IndunId);	//HeroRank
				if(Info != null)
				{
					win.HeroRecord(Info.Value.Rank,Info.Value.Score);
				}

				for (int i = 0; i < listRanking.Count; ++i)	//Ranking
				{
					win.AddRanking(listRanking[i].Rank, listRanking[i].szName, listRanking[i].Score);
				}

				win.UpdateUI();
			}
		}
		else
		{
			win.SetActiveWindow(false);
		}
	}
	#endregion
	#region - Channel
	public void ChannelUpdate()
	{
		// The button is hidden inside a dungeon and when the channel number is 0.
		if (Global.InDungeonMgr.IsInDun)
		{
			m_ChannelBtn.gameObject.SetActive(false);
			return;
		}

		if (Global.ChannelMgr.m_CurChannelNum != 0)
		{
			if (!m_ChannelBtn.gameObject.activeSelf)
			{
				m_ChannelBtn.gameObject.SetActive(true);
			}


			// IsFirstChannelNum puts the number before or after the interface text. For example,
			// channel 3 gives "3" + text or text + "3".
			if (GlobalLocal.IsFirstChannelNum == true)
			{
				m_ChannelLabel.text = Global.ChannelMgr.m_CurChannelNum + IGlobal.DataMgr.GetInterFaceText(297);
			}
			else
			{
				m_ChannelLabel.text = IGlobal.DataMgr.GetInterFaceText(297) + Global.ChannelMgr.m_CurChannelNum;
			}
		}
		else
		{
			m_ChannelBtn.gameObject.SetActive(false);
		}
	}

	public void OnBtnChannel()
	{
		if (ChedkGuideWindow()) return;

		// Channel changes are refused inside a dungeon and in scenes whose PvpType is 1 or more,
		// with the same notice in both cases.
		if (Global.InDungeonMgr.IsInDun)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(336));
			return;
		}

		if (Global.SceneMgr.CurrentDef.Value.PvpType >= 1)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(336));
			return;
		}


		// The waiting window is shown and the server list is requested only when the LOGIN network
		// lock is free.
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
		{
			Global.WindowMgr.WaitingWindow.Play(true);
			Global.NetworkMgr.ReqServerInfoList();
		}
	}
	#endregion
	#region - TopBtns
	public void OnHome()
	{
		if (ChedkGuideWindow()) return;

		// The hero menu does not open while the map window is in minimap mode.
		CMapWindow window = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.ID_MAP_WINDOW);
		if (null != window && window.IsActiveMiniMap())
			return;

		Global.WindowMgr.ShowWindow(EWINDOW_ID.WINDOW_HERO_MENU, true);
	}

	public void OnEventBtn()
	{
		// Toggles according to the object's actual active state, then saves the new state in
		// m_EventIconsView for SetShowEventBtns.
		if (m_EventIcons.activeSelf)
		{
			m_EventIconsView = false;
			m_EventIcons.SetActive(false);
			m_EvenTween.PlayReverse();
		}
		else
		{
			m_EventIconsView = true;
			m_EventIcons.SetActive(true);
			m_EvenTween.PlayForward();
		}
	}

	CHeroMenuWindow ShowHeroWin()
	{
		// Reuses the active hero menu or creates it dynamically, and activates it if needed. It
		// returns null only when neither call yields a window.
		CHeroMenuWindow heroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		if (null == heroWindow)
		{
			heroWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
		}

		if (null == heroWindow)
		{
			return null;
		}

		if (!heroWindow.IsActive())
		{
			heroWindow.SetActiveWindow(true);
		}

		return heroWindow;
	}

	bool ChedkGuideWindow()
	{
		// Returns true only when the guide window is active and its top object is showing. Click
		// handlers call it first so that input is blocked during the guide.
		CGuideWindow win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);

		if (win != null)
		{
			if (win.m_Top.activeSelf)
			{
				return true ;
			}
		}

		return false ;
	}

	public void OnShowCashShop()
	{
		if (ChedkGuideWindow()) return;

		CHeroMenuWindow heroWindow = ShowHeroWin();
		if (null != heroWindow)
		{
			heroWindow.OnShowCashShop();
		}
	}

	public void OnShowPost()
	{
		if (ChedkGuideWindow()) return;

		CHeroMenuWindow heroWindow = ShowHeroWin();
		if (null != heroWindow)
		{
			heroWindow.OnShowPost();
		}
	}

	public void OnShowNotice()
	{
		if (ChedkGuideWindow()) return;

		CWebNoticeWindow wconsw = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
		if (null != wconsw)
		{
			// The four listed locales use URLFromLocal for the notice page, and every other locale
			// uses URL.
			switch (GlobalLocal.Loacle)
			{
			case ELOCAL.CHINA_S:
			case ELOCAL.CHINA_T:
			case ELOCAL.HONGKONG:
			case ELOCAL.JAPAN:
				{
					wconsw.Init(EWEB_TYPE.GAME_NOTICE, IGlobal.DataMgr.GetInterFaceText(790), Global.GameMgr.URLFromLocal);
				}
				break;
			default:
				{
					wconsw.Init(EWEB_TYPE.GAME_NOTICE, IGlobal.DataMgr.GetInterFaceText(790), Global.GameMgr.URL);
				}
				break;
			}
		}

	}

	public void OnSysBackButton()
	{
		if (ChedkGuideWindow()) return;

		// Does nothing inside a dungeon. Otherwise it opens the system menu only if it is not
		// already active.
		if (Global.InDungeonMgr.IsInDun == true)
		{
			return;
		}

		CSystemMenuWindow win = Global.WindowMgr.GetDynamicWindow<CSystemMenuWindow>(EWINDOW_ID.ID_SYSTEMMENU_WINDOW);
		if (null != win && !win.IsActive())
		{
			win.SetActiveWindow(true);
		}
	}

	public void OnCamera()
	{
		// NextCameraView returns the new view index, which selects the zoom value from
		// CameraOptions.
		int iCameraView = Global.GameMgr.m_Option.NextCameraView();
		Global.CurrentCamera.SetZoom(0.5f, Global.GameMgr.m_Option.CameraOptions[iCameraView]);
	}
	#endregion
	#region - Device
	public void EnableViewTimeNetwork()
	{
		// Stops any earlier loop first, so repeated activations do not stack two loops. The loop
		// is started by name because Unity's StopCoroutine(string) only stops coroutines started
		// that way.
		StopCoroutine("Coroutine_Device1");

		if (Global.GameMgr.m_Option.ViewTimeNetwork == true)
		{
			m_DeviceLabel1.gameObject.SetActive(true);
			StartCoroutine("Coroutine_Device1");
		}
		else
		{
			m_DeviceLabel1.gameObject.SetActive(false);
		}
	}

	IEnumerator Coroutine_Device1()
	{
		// The wait object is created once and reused, and each loop pass ends with a one-second
		// wait.
		WaitForSeconds Wait = new WaitForSeconds(1f);
		for (;;)
		{
			DateTime Time = DateTime.Now;
			bool bUpdate = false;

			//------------------------  시간 체크
			if (m_Hour != Time.Hour || m_Minute != Time.Minute)
			{
				m_Hour = Time.Hour;
				m_Minute = Time.Minute;
				SB.Clear();
				// Two-digit padding turns 9:05 into "09:05".
				SB.AppendFormat("{0:00}:{1:00}", m_Hour, m_Minute);
				m_strDeviceTime = SB.ToString();
				bUpdate = true;
			}

			//------------------------  인터넷연결상태 체크
			if (m_NetworkReachability != Application.internetReachability)
			{
				m_NetworkReachability = Application.internetReachability;
				SB.Clear();
				// Only carrier and local-area reachability add text. NotReachable leaves the
				// network part empty.
				switch (m_NetworkReachability)
				{
					case NetworkReachability.ReachableViaCarrierDataNetwork: SB.Append(" 3G/4G"); break;
					case NetworkReachability.ReachableViaLocalAreaNetwork: SB.Append(" WiFi"); break;
				}
				m_strNetworkReachability = SB.ToString();
				bUpdate = true;
			}

			//------------------------  시스템타임 체크
			if (m_DeviceNetWorkPing != Global.NetworkMgr.SystemTime)
			{
				SB.Clear();
				m_DeviceNetWorkPing = Global.NetworkMgr.SystemTime;
				// The ping is shown only at 100 or more. For example, 85 gives an empty part and
				// 120 gives "   120 ms".
				if (Global.NetworkMgr.SystemTime >= 100)
				{
					SB.AppendFormat("   {0} ms", m_DeviceNetWorkPing);
				}
				else
				{
					SB.Append(string.Empty);
				}

				m_strSystemTime = SB.ToString();
				bUpdate = true;
			}

			//------------------------  Update
			if (bUpdate)
			{
				// The label is rewritten only when at least one part changed. The parts are joined
				// as time, network, ping, for example "09:05 WiFi   120 ms".
				SB.Clear();
				SB.Append(m_strDeviceTime);
				SB.Append(m_strNetworkReachability);
				SB.Append(m_strSystemTime);

				m_DeviceLabel1.text = SB.ToString();
			}

			yield return Wait;
		}
	}
	#endregion
	#region - Guide
	UIButton GetGuideBtn()
	{
		// The path must match the panel hierarchy. If the object or its UIButton is missing, the
		// method logs an error and returns null.
		Transform btn = transform.Find("WindowBack/TopButtons/Home Button");
		if (btn == null)
		{
			Debug.LogError("FindChild ... WindowBack/TopButtons/Home Button == null");
			return null;
		}

		UIButton UB = btn.GetComponent<UIButton>();
		if (UB == null)
		{
			Debug.LogError("UB == null");
			return null;
		}
		return UB;
	}

	public void EnableGuide(MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
	{
		// Both out values stay null when the home button is not found. Otherwise the target's
		// function is appended to the button's click list, and the button object and its first
		// child widget are returned.
		go = null;
		widget = null;
		UIButton btn = GetGuideBtn();
		if (btn != null)
		{
			EventDelegate ed = new EventDelegate(target, FunctionName);
			btn.onClick.Add(ed);

			go = btn.gameObject;
			widget = btn.GetComponentInChildren<UIWidget>();
		}
	}

	public void DisableGuide()
	{
		UIButton btn = GetGuideBtn();

		if (btn != null)
		{
			// Removes the click entry at index 1. This assumes EnableGuide added the guide
			// delegate as the second listener, after one existing listener.
			btn.onClick.RemoveAt(1);
		}
	}

	public void EnableMinimap(bool enable)
	{
		if (enable)
		{
			// With the minimap on, both button groups return to their origin. With it off, the top
			// group moves 8 to the left and the bottom group moves 69 up.
			m_TopBtns.localPosition = Vector3.zero;
			m_BottomBtns.localPosition = Vector3.zero;            
		}
		else
		{
			m_TopBtns.localPosition = new Vector3(-8f, 0f, 0f);
			m_BottomBtns.localPosition = new Vector3(0f, 69f, 0f);            
		}
	}
	#endregion
	#region - VideoAD
	public void OnVideoADButton()
	{
		// Passes the click to the rewarded video manager.
		Global.IronSourceMgr.ShowRewardedVideoButtonClicked();
	}
	#endregion
}
