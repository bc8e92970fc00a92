/*
 * Runs the in-game options window. It copies the saved sound, auto-battle, effect, terrain,
 * graphics, push and account settings into its widgets. Each widget callback writes the new value
 * straight into Global.GameMgr.m_Option or the character option and sets a dirty flag. Many
 * changes take effect at once, but saving and the heavier re-application (culling, auto quality,
 * minimap, terrain, hero auto settings) wait for OnDestroy, which reads those flags. Tabs change
 * through SetTab, which keeps m_eTabKind in step with the visible page. The account, restore and
 * payment-log tabs start server requests whose answers come back through the public Ans…,
 * AddPaymentLog and withdraw methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

//---------------------------------------------------------------
public class CGameOptionWindow : CWindow
{
	public GameObject m_TabGameOption = null;
	public GameObject m_TabGameOption2 = null;
	public GameObject m_TabAccount = null;
	public GameObject m_TabRestore = null;
	public GameObject m_TabPaymentLog = null;
	public UIButton m_BtnGameOption = null;
	public UIButton m_BtnGameOption2 = null;
	public UIButton m_BtnAccount = null;
	public UIButton m_BtnRestore = null;
	public UIButton m_BtnPaymentLog = null;

	/// <summary>
	/// Tab now shown. Each tab handler returns early when this already matches its own tab, so it
	/// must agree with the visible page.
	/// </summary>
	EGAMEOPTION_TAB_KIND m_eTabKind = EGAMEOPTION_TAB_KIND.TAB_GAME_OPTION1;
	/// <summary>
	/// On and off sprite names for the tab buttons. InitWindow reads them once from the first tab
	/// button's normal and disabled sprites, and SetTab writes them back onto whichever buttons it
	/// switches.
	/// </summary>
	string m_TabOnName = null;
	string m_TabOffName = null;

	public UILabel m_GameVersion = null;
	public GameObject m_LinkAccount = null;
	public GameObject m_LogoutBtn = null;
	public GameObject m_DestoryAccountBtn = null;
	public GameObject m_GPGSAchievementsBtn = null;
	public GameObject m_GPGSLeaderboardBtn = null;
	public GameObject m_Account = null;
	public GameObject m_PushAlram = null;
	public UISprite m_NightPushAlram = null;
	public UILabel m_ConnectAccount = null;
	public UIToggle m_EnablePushAlramON = null;
	public UIToggle m_EnablePushAlramOFF = null;
	public UIToggle m_EnableNightPushAlramON = null;
	public UIToggle m_EnableNightPushAlramOFF = null;
	public UIButton m_EnableNightPushAlramONBtn = null;
	public UIButton m_EnableNightPushAlramOFFBtn = null;
	public UIToggle m_EnableViewTimeNetworkON = null;
	public UIToggle m_EnableViewTimeNetworkOFF = null;
	public UIToggle m_EnableMapTouchMoveON = null;
	public UIToggle m_EnableMapTouchMoveOFF = null;
	public UIToggle m_EnableMinimapON = null;
	public UIToggle m_EnableMinimapOFF = null;
	public UILabel m_StoreType = null;

	public UISlider m_BGM = null;
	public UIButton m_BGMOnOffBtn = null;
	public UISprite m_BGMSprite = null;
	public UILabel m_BGMOnOff = null;

	public UISlider m_SE = null;
	public UIButton m_SEOnOffBtn = null;
	public UISprite m_SESprite = null;
	public UILabel m_SEOnOff = null;
	public UIToggle m_OtherUser = null;
	public UIToggle m_OtherUserOff = null;

	public UISlider m_AutoBattle = null;
	public UILabel m_AutoBattleText = null;

	public GameObject m_GroupAutoBattle = null;
	public UIToggle m_AutoDungeonOn = null;
	public UIToggle m_AutoDungeonOff = null;
	public UIToggle m_CounterAttackOn = null;
	public UIToggle m_CounterAttackOff = null;

	public GameObject m_GroupDeatil = null;
	public GameObject m_GroupNormal = null;
	public GameObject m_SelectLanguage = null;
	public UILabel m_HelpDesc = null;

	public UIPopupList m_Resolution = null;
	public UILabel m_ResolutionSelect = null;

	public UIToggle m_Effect = null;
	public UIToggle m_EffectOff = null;

	public UIToggle m_EffectOtherUser = null;
	public UIToggle m_EffectOtherUserOff = null;

	public UIToggle m_EffectMonster = null;
	public UIToggle m_EffectMonsterOff = null;

	public UIToggle m_EffectDamage = null;
	public UIToggle m_EffectDamageOff = null;

	public UIToggle m_TerrainHigh = null;
	public UIToggle m_TerrainNormal = null;
	public UIToggle m_TerrainLow = null;

	public UISlider m_ScreenUser = null;
	public UILabel m_ScreenUserValue = null;

	public UISlider m_FrameRate = null;
	public UILabel m_FrameRateValue = null;

	public UISlider m_GraphicQuality = null;
	public UILabel m_GraphicQualityNumber = null;

	public UIToggle m_AutoQualityOn = null;
	public UIToggle m_AutoQualityOff = null;

	public UIButton m_BtnFacebook = null;
	public UIButton m_BtnCafe = null;

	/// <summary>
	/// Set by most handlers. When true, OnDestroy runs its full apply-and-save path; when false,
	/// only the narrower flags further down are saved.
	/// </summary>
	bool m_ChangeOption = false;
	/// <summary>
	/// Effect settings captured at the end of InitData. OnDestroy resets pool culling only when one
	/// of them differs on close.
	/// </summary>
	bool m_OldEffect = false;
	bool m_OldEffectOther = false;
	bool m_OldEffectMonster = false;
	/// <summary>
	/// UseGCM captured at open. If UseGCM differs when the window closes, OnDestroy sends the new
	/// push setting to the server.
	/// </summary>
	bool m_OldPushAlram = false;
	/// <summary>
	/// Narrower dirty flags, each tied to its own save call in OnDestroy. Both branches there check
	/// them, so these settings are saved even when m_ChangeOption stays false.
	/// </summary>
	bool m_ChangeViewTimeNetwork = false;
	bool m_ChangeAutoQuality = false;
	bool m_ChangeResolution = false;
	bool m_ChangeInput = false;
	bool m_ChangeMinimap = false;

	/// <summary>
	/// Sprite names for the ON and OFF look of the BGM and SE buttons, cached by LoadNormal on its
	/// first run.
	/// </summary>
	string m_NameBtnOn = null;
	string m_NameBtnOff = null;

	/// <summary>
	/// Working copy of the on-screen user ratio, kept at 0.1 or above by the slider handler. It is
	/// written back to the option only when OnDestroy takes its full path.
	/// </summary>
	float m_ScreenUserCNTPercent = 0;

	public GameObject m_GroupDeatilPostProcess = null;
	public UIToggle m_Bloom = null;
	public UIToggle m_BloomOff = null;
	public UIToggle m_Color = null;
	public UIToggle m_ColorOff = null;
	public UIToggle m_Vignette = null;
	public UIToggle m_VigentteOff = null;

	/// <summary>
	/// Prevents a second graphics-quality message box while one is open; the box's close callback
	/// clears it.
	/// </summary>
	bool m_OpenGraphicQualityMsgBox = false;
	//-------------------------------------------
	public bool IsLogOut { get; set; }
	//-------------------------------------------
	public bool bReqWithdrawState { get { return m_bReqWithdrawState; } }
	//-------------------------------------------
	protected override void InitWindow()
	{
		// The tab sprite names must be read before InitData runs, because InitData's default
		// branch and SetTab assign them to the buttons.
		m_TabOnName = m_BtnGameOption.normalSprite;
		m_TabOffName = m_BtnGameOption.disabledSprite;
        // The payment grid starts empty. Its rows arrive only after OnTabPaymentLog asks the
        // server.
        m_PaymentLogGrid.InitData(null);
        InitData();

		// Optional buttons and groups are shown or hidden from GlobalLocal switches, so a hidden
		// tab button leaves its tab unreachable.
		GlobalUtill.GameObjectActive(m_BtnCafe.gameObject, GlobalLocal.OptionCafeBtn);
		GlobalUtill.GameObjectActive(m_BtnFacebook.gameObject, GlobalLocal.OptionFacebookBtn);
		GlobalUtill.GameObjectActive(m_GroupAutoBattle, true); // GlobalLocal.OptionGroupAutoBattle 항상 true
		GlobalUtill.GameObjectActive(m_BtnPaymentLog.gameObject, GlobalLocal.UsePaymentLog);
		GlobalUtill.GameObjectActive(m_BtnRestore.gameObject, GlobalLocal.UseRestore);
		GlobalUtill.GameObjectActive(m_SelectLanguage.gameObject, GlobalLocal.UseSelectLanguage);
	}
	//-------------------------------------------
	void OnDestroy()
	{
		// Without a game manager there is nothing to apply or save, so closing skips everything,
		// including the push update at the end.
		if (Global.GameMgr == null)
			return;

		// Full path: runs when any handler set m_ChangeOption, and applies and saves every setting
		// changed through this window.
		if (m_ChangeOption == true)
		{
			// The setting is saved first, then the right-top menu is refreshed if it is open. If
			// that menu is not open, only the save happens.
			if(m_ChangeViewTimeNetwork == true)
			{
				m_ChangeViewTimeNetwork = false;
				Global.GameMgr.m_Option.SaveViewTimeNetwork();
				CRightTopWIndow rt = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
				if(rt != null)
				{
					rt.EnableViewTimeNetwork();
				}
			}

			// When IsSystemMemory1G is false and the heaviest settings are all at their minimum
			// (no monster effects, no other-user effects, stored ratio exactly 0.1), auto quality
			// is switched off and flagged for saving. Any other combination leaves auto quality as
			// it is. The ratio read here is the option's, which this method overwrites from
			// m_ScreenUserCNTPercent only further down.
			if(Global.GameMgr.m_Option.IsSystemMemory1G == false)
			{
				if(true == Global.GameMgr.m_Option.EffectMonster
					|| true == Global.GameMgr.m_Option.EffectOtherUser
					|| 0.1f != Global.GameMgr.m_Option.ScreenUserCNTPercent)
				{
				}
				else
				{
					m_ChangeAutoQuality = true;
					Global.GameMgr.m_Option.autoQuality = false;
				}
			}

			// Auto quality is saved, then the auto-quality component is started or paused to
			// match. SetStart follows enabling the component; SetPause comes before disabling it.
			if(m_ChangeAutoQuality == true)
			{
				m_ChangeAutoQuality = false;
				Global.GameMgr.m_Option.SaveAutoQuality();

				if(Global.GameMgr.m_Option.autoQuality == true)
				{
					Global.autoQuality.enabled = true;
					Global.autoQuality.SetStart();
				}
				else
				{
					Global.autoQuality.SetPause();		
					Global.autoQuality.enabled = false;
				}
			}

			// OnResolutionChange already wrote the index into the option; only the save is
			// deferred to here.
			if(m_ChangeResolution == true)
			{
				m_ChangeResolution = false;
				Global.GameMgr.m_Option.SaveResolution();
			}

			// The map touch-move setting has its own save call, separate from SaveData.
			if(m_ChangeInput == true)
			{
				m_ChangeInput = false;
				Global.GameMgr.m_Option.SaveDataInput();
			}

			// The minimap is shown or hidden before its setting is saved.
			if(m_ChangeMinimap == true)
			{
				m_ChangeMinimap = false;
				Global.MiniMap.EnableMinimap(Global.GameMgr.m_Option.EnableMinimap);
				Global.GameMgr.m_Option.SaveDataMinimap();
			}

			// The window's ratio copy is pushed into the option before CalcScreenUserCNT. The
			// 'Bases' pool cull then uses the recalculated count, and SaveData comes only after
			// all of these values are final.
			Global.GameMgr.m_Option.CalcFrameRate();

			Global.GameMgr.m_Option.ScreenUserCNTPercent = m_ScreenUserCNTPercent;
			Global.GameMgr.m_Option.CalcScreenUserCNT();
			Global.DynamicPoolMgr.SetCull("Bases", Global.GameMgr.m_Option.ScreenUserCNT);

			Global.GameMgr.m_Option.SaveData();
			// Character options exist only with a game config. When a hero also exists, its auto
			// manager takes the potion rate, auto dungeon and counter-attack values from them.
			if (Global.GameMgr.m_GameConfig != null)
				Global.GameMgr.m_GameConfig.m_CharacterOption.Save();

			if(Global.HERO != null && Global.GameMgr.m_GameConfig != null)
			{
				Global.HERO.AutoManager.m_ItemUseRate = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent;
				Global.HERO.AutoManager.AutoDungeon = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon;
				Global.HERO.AutoManager.CounterAttack = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack;
			}

			// 던전 모드가 아닌 필드에 있을 경우만 기존 방식으로 처리한다.
			if(!Global.InDungeonMgr.IsInDun)
			{
				Global.SceneMgr.ChangeTerrian();
			}

			// Hides the help text that the graphics-quality slider may have shown.
			if(m_HelpDesc != null && m_HelpDesc.gameObject != null)
			{
				if (m_HelpDesc.gameObject.activeSelf == true)
					m_HelpDesc.gameObject.SetActive(false);
			}

			// The comparison is against the open-time values. Toggling an effect off and back on
			// before closing therefore causes no pool reset.
			if(m_OldEffect != Global.GameMgr.m_Option.Effect
				|| m_OldEffectOther != Global.GameMgr.m_Option.EffectOtherUser
				|| m_OldEffectMonster != Global.GameMgr.m_Option.EffectMonster)
			{
				// 출현수 조절에 추가된 몬스터, 이펙트를 재조절한다
				Global.DynamicPoolMgr.ResetPoolCullAbove();
			}

			// With BGM off, the background track is cleared. With SE off, sound effects are
			// cleared; with SE on and the hero on a vehicle, the vehicle's looping sound is
			// replayed.
			if (Global.GameMgr.m_Option.BGM == false)
				IGlobal.SoundAction.ClearBGM();

			if (Global.GameMgr.m_Option.SE == false)
			{
				IGlobal.SoundAction.ClearSFX();
			}
			else
			{
				if(Global.HERO != null && Global.HERO.Vehicle.IsVehicle == true)
				{
					Global.HERO.Vehicle.ReplaySFXLoop();
				}
			}
			
			// Cleared after applying, so the flag does not carry over.
			m_ChangeOption = false;
		}
		else
		{
			// Light path: m_ChangeOption was never set. Only the narrower flags are saved here,
			// and PlayerPrefs is flushed only if at least one of them was saved.
			bool bResultSaveUserData = false;

			if (m_ChangeViewTimeNetwork == true)
			{
				m_ChangeViewTimeNetwork = false;
				Global.GameMgr.m_Option.SaveViewTimeNetwork();
				CRightTopWIndow rt = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
				if (rt != null)
				{
					rt.EnableViewTimeNetwork();
				}
				bResultSaveUserData = true;
			}

			// Same auto-quality rule as the full path. It can set m_ChangeAutoQuality even when no
			// handler did.
			if (Global.GameMgr.m_Option.IsSystemMemory1G == false)
			{
				if (true == Global.GameMgr.m_Option.EffectMonster
					|| true == Global.GameMgr.m_Option.EffectOtherUser
					|| 0.1f != Global.GameMgr.m_Option.ScreenUserCNTPercent)
				{
				}
				else
				{
					m_ChangeAutoQuality = true;
					Global.GameMgr.m_Option.autoQuality = false;
				}
			}

			if (m_ChangeAutoQuality == true)
			{
				m_ChangeAutoQuality = false;
				Global.GameMgr.m_Option.SaveAutoQuality();

				if (Global.GameMgr.m_Option.autoQuality == true)
				{
					Global.autoQuality.enabled = true;
					Global.autoQuality.SetStart();
				}
				else
				{
					Global.autoQuality.SetPause();
					Global.autoQuality.enabled = false;
				}
				bResultSaveUserData = true;
			}

			if (m_ChangeResolution == true)
			{
				m_ChangeResolution = false;
				Global.GameMgr.m_Option.SaveResolution();
				bResultSaveUserData = true;
			}

			if (m_ChangeInput == true)
			{
				m_ChangeInput = false;
				Global.GameMgr.m_Option.SaveDataInput();
				bResultSaveUserData = true;
			}

			if (m_ChangeMinimap == true)
			{
				m_ChangeMinimap = false;
				Global.MiniMap.EnableMinimap(Global.GameMgr.m_Option.EnableMinimap);
				Global.GameMgr.m_Option.SaveDataMinimap();
				bResultSaveUserData = true;
			}

			if(bResultSaveUserData == true)
			{
				// One flush covers every save made above.
				PlayerPrefs.Save();
			}
		}

		// Runs after either path. A change of UseGCM since open is sent as 1 for on or 0 for off,
		// but only when a push token exists; with no token, nothing is sent.
		if(m_OldPushAlram != Global.GameMgr.m_Option.UseGCM)
		{
			m_OldPushAlram = Global.GameMgr.m_Option.UseGCM;

			byte nUse = 0;
			if(m_OldPushAlram == true)
				nUse = 1;
			
			if(String.IsNullOrEmpty(Global.GCM.GCMToken) == false)
			{
				PacketDataDef.USER_PUSHINFO Info;
				Info.szRegId = String.Empty;
				Info.OsType = 0;

				// Round-tripping through ASCII replaces any non-ASCII character with '?'. An empty
				// byte array leaves szRegId as String.Empty.
				byte[] ConvertString = System.Text.Encoding.ASCII.GetBytes(Global.GCM.GCMToken);
				if(ConvertString.Length > 0)
				{
					Info.szRegId = System.Text.Encoding.ASCII.GetString(ConvertString);		// 아스키로 변경
				}

				Global.NetworkMgr.ReqUpdateUserPush(Info, nUse);
			}
		}
	}
	//------------------------------------------
	void InitData()
	{
		// The ratio starts from the backup option rather than the live one. Every later edit goes
		// to this copy until OnDestroy.
		m_ScreenUserCNTPercent = Global.GameMgr.m_BackupOption.ScreenUserCNTPercent;

		// Widgets are filled before choosing a tab, so whichever page opens shows current values.
		LoadNormal();
		LoadDetail(ELoadDetailType.RefreshAll);

		// A tab requested by another window is consumed once, by resetting WindowSelct to None.
		// m_eTabKind is first set to a different tab so that the handler's 'already on this tab'
		// check does not return early. GameOptionRestore opens the restore tab and AccountGPS
		// opens the account tab.
		switch (Global.WindowMgr.WindowSelct)
		{
			case EWINDOW_SELECT.GameOptionRestore:
				Global.WindowMgr.WindowSelct = EWINDOW_SELECT.None;
				m_eTabKind = EGAMEOPTION_TAB_KIND.TAB_ACCOUNT;
				OnTabRestore();
				break;

			case EWINDOW_SELECT.AccountGPS:
				Global.WindowMgr.WindowSelct = EWINDOW_SELECT.None;
				m_eTabKind = EGAMEOPTION_TAB_KIND.TAB_RESTORE;
				OnTabAccount();
				break;

			default:
				{
					// The default shows the first options page. The button sprites are swapped
					// only if that page was inactive when the window opened.
					m_eTabKind = EGAMEOPTION_TAB_KIND.TAB_GAME_OPTION1;
					if (m_TabGameOption.activeSelf == false)
					{
						m_TabGameOption.SetActive(true);
						m_TabAccount.SetActive(false);

						if (m_BtnGameOption.pixelSnap)
							m_BtnGameOption.pixelSnap = false;
						m_BtnGameOption.normalSprite = m_TabOnName;

						if (m_BtnAccount.pixelSnap)
							m_BtnAccount.pixelSnap = false;
						m_BtnAccount.normalSprite = m_TabOffName;
					}
				}
				break;
		}

		// 종료시 비교할 값을 갱신한다
		m_OldPushAlram = Global.GameMgr.m_Option.UseGCM;
		m_OldEffect = Global.GameMgr.m_Option.Effect;
		m_OldEffectOther = Global.GameMgr.m_Option.EffectOtherUser;
		m_OldEffectMonster = Global.GameMgr.m_Option.EffectMonster;

		// The graphics help text starts hidden; only the 1G branch of OnChangeValueGraphicQuality
		// shows it.
		if (m_HelpDesc.gameObject.activeSelf == true)
			m_HelpDesc.gameObject.SetActive(false);
	}
	//-------------------------------------------
	void LoadNormal()
	{
		// On the first call, the ON name is taken from the BGM sprite and the OFF name from the SE
		// sprite as they are when the window opens. Later calls keep the cached names, because the
		// code below overwrites both sprites.
		if(String.IsNullOrEmpty(m_NameBtnOn) == true)
		{
			m_NameBtnOn = m_BGMSprite.spriteName;
		}

		if(String.IsNullOrEmpty(m_NameBtnOff) == true)
		{
			m_NameBtnOff = m_SESprite.spriteName;
		}

		// Label, sprite and button sprite all follow the option, using the same cached ON/OFF
		// names for both sound buttons.
		if (Global.GameMgr.m_Option.BGM)
		{
			m_BGMOnOff.text = "ON";
			m_BGMSprite.spriteName = m_NameBtnOn;
			m_BGMOnOffBtn.normalSprite = m_NameBtnOn;
		}
		else
		{
			m_BGMOnOff.text = "OFF";
			m_BGMSprite.spriteName = m_NameBtnOff;
			m_BGMOnOffBtn.normalSprite = m_NameBtnOff;
		}

		m_BGM.value = Global.GameMgr.m_Option.BGMVolume;

		if (Global.GameMgr.m_Option.SE == true)
		{
			m_SEOnOff.text = "ON";
			m_SESprite.spriteName = m_NameBtnOn;
			m_SEOnOffBtn.normalSprite = m_NameBtnOn;
		}
		else
		{
			m_SEOnOff.text = "OFF";
			m_SESprite.spriteName = m_NameBtnOff;
			m_SEOnOffBtn.normalSprite = m_NameBtnOff;
		}

		m_SE.value = Global.GameMgr.m_Option.SEVolume;

		// For each on/off pair, only the toggle that matches the option is set to true; the other
		// toggle is not touched here.
		if (Global.GameMgr.m_Option.SEOtherUser == true)
		{
			m_OtherUser.value = true;
		}
		else
		{
			m_OtherUserOff.value = true;
		}

		if (Global.GameMgr.m_GameConfig != null)
		{
			// The potion percent is shown as a whole number: 0.35 rounds to 35 and fills interface
			// text 12007. A value that rounds outside 1–100 leaves the label unchanged and only
			// logs a warning.
			m_AutoBattle.value = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent;

			int nPercent = Mathf.RoundToInt(m_AutoBattle.value * 100.0f);
			if (0 < nPercent && 100 >= nPercent)
			{
				m_AutoBattleText.text = string.Format(IGlobal.DataMgr.GetInterFaceText(12007), nPercent);
			}
			else
			{
				Debug.LogWarning(string.Format("Percent:{0} OptionPercent:{1}", nPercent, Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent));
			}

			// Auto-dungeon and counter-attack toggles are filled only when a game config exists;
			// otherwise they keep their previous state.
			if (Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon == true)
			{
				m_AutoDungeonOn.value = true;
			}
			else
			{
				m_AutoDungeonOff.value = true;
			}

			if (Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack == true)
			{
				m_CounterAttackOn.value = true;
			}
			else
			{
				m_CounterAttackOff.value = true;
			}
		}

		if (Global.GameMgr.m_Option.EnableMapTouchMove == true)
		{
			m_EnableMapTouchMoveON.value = true;
		}
		else
		{
			m_EnableMapTouchMoveOFF.value = true;
		}

		if(Global.GameMgr.m_Option.EnableMinimap == true)
		{
			m_EnableMinimapON.value = true;
		}
		else
		{
			m_EnableMinimapOFF.value = true;
		}
	}
	//-------------------------------------------
	void LoadDetail(ELoadDetailType type)
	{
		// RefreshAll fills both sections. RefreshUserSetting fills only this first one, and
		// RefreshGraphicQuality only the second.
		if(type == ELoadDetailType.RefreshAll || type == ELoadDetailType.RefreshUserSetting)
		{
			// The resolution list is built once; repeat calls return early inside
			// UpdateResolution.
			UpdateResolution();

			

			if (Global.GameMgr.m_Option.Effect == true)
			{
				m_Effect.value = true;
			}
			else
			{
				m_EffectOff.value = true;
			}



			if (Global.GameMgr.m_Option.EffectOtherUser == true)
			{
				m_EffectOtherUser.value = true;
			}
			else
			{
				m_EffectOtherUserOff.value = true;
			}



			if (Global.GameMgr.m_Option.EffectMonster == true)
			{
				m_EffectMonster.value = true;
			}
			else
			{
				m_EffectMonsterOff.value = true;
			}



			if (Global.GameMgr.m_Option.EffectDamage == true)
			{
				m_EffectDamage.value = true;
			}
			else
			{
				m_EffectDamageOff.value = true;
			}



			if (Global.GameMgr.m_Option.PP_Bloom == true)
			{
				m_Bloom.value = true;
			}
			else
			{
				m_BloomOff.value = true;
			}

			if (Global.GameMgr.m_Option.PP_Color == true)
			{
				m_Color.value = true;
			}
			else
			{
				m_ColorOff.value = true;
			}

			if (Global.GameMgr.m_Option.PP_Vignette == true)
			{
				m_Vignette.value = true;
			}
			else
			{
				m_VigentteOff.value = true;
			}

			// Terrain levels 0, 1 and 2 map to the Low, Normal and High toggles. Any other value
			// logs an error and returns from the whole method, so the user-ratio, frame-rate and
			// graphics-quality widgets stay unset even for RefreshAll.
			switch(Global.GameMgr.m_Option.TerrainViewLevel)
			{
				case 0:
					m_TerrainLow.Set(true);
					break;

				case 1:
					m_TerrainNormal.Set(true);
					break;

				case 2:
					m_TerrainHigh.Set(true);
					break;

				default:
					Debug.LogError(("Out of Range"));
					return;
			}



			// The ratio is shown as a truncated percent: 0.456 becomes "45 %".
			m_ScreenUser.value = m_ScreenUserCNTPercent;
			m_ScreenUserValue.text = string.Format("{0} %", (int)(m_ScreenUserCNTPercent * 100.0f));



			// The slider takes the option's frame-rate percent, while the label shows the index, 1
			// to 4, that OnFrameRateChangeValue stores.
			m_FrameRate.value = Global.GameMgr.m_Option.FrameRatePercent;
			m_FrameRateValue.text = string.Format("{0}", Global.GameMgr.m_Option.FrameRateIdx);
		}

		if(type == ELoadDetailType.RefreshAll || type == ELoadDetailType.RefreshGraphicQuality)
		{
			m_GraphicQuality.value = Global.GameMgr.m_Option.GraphicQualityPercent;
			// The quality number is zero-based in the option and shown one-based, so 0 appears as
			// 1.
			m_GraphicQualityNumber.text = string.Format("{0}", Global.GameMgr.m_Option.GraphicQualityNumber + 1);

			if(Global.GameMgr.m_Option.autoQuality == true)
			{
				m_AutoQualityOn.value = true;
			}
			else
			{
				m_AutoQualityOff.value = true;
			}
		}
	}
	//-------------------------------------------
	void SetTab(EGAMEOPTION_TAB_KIND Tab)
	{
		// The tab is recorded first. Each case then shows exactly one of the five pages, gives its
		// button the ON sprite and gives the other four buttons the OFF sprite. An unknown kind
		// only logs, leaving the pages unchanged while m_eTabKind already holds the new value.
		m_eTabKind = Tab;

		switch (Tab)
		{
			case EGAMEOPTION_TAB_KIND.TAB_GAME_OPTION1:
				{
					m_TabGameOption.SetActive(true);
					m_BtnGameOption.normalSprite = m_TabOnName;

					m_TabGameOption2.SetActive(false);		// Next Tab
					m_BtnGameOption2.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(false);
					m_BtnAccount.normalSprite = m_TabOffName;

					m_TabRestore.SetActive(false);
					m_BtnRestore.normalSprite = m_TabOffName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;

				}
				break;

			case EGAMEOPTION_TAB_KIND.TAB_GAME_OPTION2:		// Next Tab
				{
					m_TabGameOption2.SetActive(true);
					m_BtnGameOption2.normalSprite = m_TabOnName;
					
					m_TabGameOption.SetActive(false);
					m_BtnGameOption.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(false);
					m_BtnAccount.normalSprite = m_TabOffName;
					
					m_TabRestore.SetActive(false);
					m_BtnRestore.normalSprite = m_TabOffName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;
				}
				break;

			case EGAMEOPTION_TAB_KIND.TAB_ACCOUNT:
				{
					m_TabGameOption.SetActive(false);
					m_BtnGameOption.normalSprite = m_TabOffName;

					m_TabGameOption2.SetActive(false);
					m_BtnGameOption2.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(true);
					m_BtnAccount.normalSprite = m_TabOnName;

					m_TabRestore.SetActive(false);
					m_BtnRestore.normalSprite = m_TabOffName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;
				}
				break;

			case EGAMEOPTION_TAB_KIND.TAB_RESTORE:
				{
					m_TabGameOption.SetActive(false);
					m_BtnGameOption.normalSprite = m_TabOffName;

					m_TabGameOption2.SetActive(false);
					m_BtnGameOption2.normalSprite = m_TabOffName;

					m_TabAccount.SetActive(false);
					m_BtnAccount.normalSprite = m_TabOffName;

					m_TabRestore.SetActive(true);
					m_BtnRestore.normalSprite = m_TabOnName;

					m_TabPaymentLog.SetActive(false);
					m_BtnPaymentLog.normalSprite = m_TabOffName;
				}
				break;

            case EGAMEOPTION_TAB_KIND.TAB_PAYMENTLOG:
                {
                    m_TabGameOption.SetActive(false);
                    m_BtnGameOption.normalSprite = m_TabOffName;

                    m_TabGameOption2.SetActive(false);
                    m_BtnGameOption2.normalSprite = m_TabOffName;

                    m_TabAccount.SetActive(false);
                    m_BtnAccount.normalSprite = m_TabOffName;

                    m_TabRestore.SetActive(false);
                    m_BtnRestore.normalSprite = m_TabOffName;

                    m_TabPaymentLog.SetActive(true);
                    m_BtnPaymentLog.normalSprite = m_TabOnName;
                }
                break;

			default:
				{
					Debug.Log("Out of Range");
				}
				break;
		}
	}
	//-------------------------------------------
	public void OnTabGameOption()
	{
		// Selecting the tab already shown does nothing.
		if (m_eTabKind == EGAMEOPTION_TAB_KIND.TAB_GAME_OPTION1)
			return;

		SetTab(EGAMEOPTION_TAB_KIND.TAB_GAME_OPTION1);
	}
	//-------------------------------------------
	public void OnTabGameOption2()
	{
		if (m_eTabKind == EGAMEOPTION_TAB_KIND.TAB_GAME_OPTION2)
			return;

		SetTab(EGAMEOPTION_TAB_KIND.TAB_GAME_OPTION2);
	}
	//-------------------------------------------
	public void OnBGMSliderChangeValue()
	{
		// Volume never drops below 0.1: dragging to 0.05 snaps the slider back to 0.1. The option
		// and the live sound volume change together, and only a real change marks the window
		// dirty.
		if (m_BGM.value < 0.1f)
			m_BGM.value = 0.1f;

		if (Global.GameMgr.m_Option.BGMVolume != m_BGM.value)
		{
			Global.GameMgr.m_Option.BGMVolume = m_BGM.value;
			IGlobal.SoundAction.BGMVolume = m_BGM.value;

			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnBGMOnOff()
	{
		// Turning BGM off stops the track now. Turning it on replays the current scene's sound
		// file, passing null when there is no current scene definition.
		if (Global.GameMgr.m_Option.BGM == true)
		{
			IGlobal.SoundAction.StopBGM();
			Global.GameMgr.m_Option.BGM = false;

			IGlobal.SoundAction.IsBGM = false;

			m_BGMOnOff.text = "OFF";
			m_BGMOnOffBtn.normalSprite = m_NameBtnOff;
			m_BGMSprite.spriteName = m_NameBtnOff;
		}
		else
		{
			Global.GameMgr.m_Option.BGM = true;

			IGlobal.SoundAction.IsBGM = true;

			string szPath = null;
			if (Global.SceneMgr.CurrentDef != null)
				szPath = IGlobal.DataMgr.GetFileListPath(Global.SceneMgr.CurrentDef.Value.SoundFileId);

			IGlobal.SoundAction.RePlayBGM(szPath);

			m_BGMOnOff.text = "ON";
			m_BGMOnOffBtn.normalSprite = m_NameBtnOn;
			m_BGMSprite.spriteName = m_NameBtnOn;
		}

		m_ChangeOption = true;
	}
	//-------------------------------------------
	public void OnSESliderChangeValue()
	{
		// Same 0.1 floor as the BGM slider. The live SE volume changes immediately.
		if (m_SE.value < 0.1f)
			m_SE.value = 0.1f;

		if (Global.GameMgr.m_Option.SEVolume != m_SE.value)
		{
			Global.GameMgr.m_Option.SEVolume = m_SE.value;
			IGlobal.SoundAction.SEVolume = m_SE.value;

			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnSEOnOff()
	{
		// Unlike BGM, toggling SE only flips the flags here. Clearing live effects or replaying
		// the vehicle loop happens in OnDestroy.
		if (Global.GameMgr.m_Option.SE == true)
		{
			Global.GameMgr.m_Option.SE = false;
			IGlobal.SoundAction.IsSE = false;

			m_SEOnOff.text = "OFF";
			m_SEOnOffBtn.normalSprite = m_NameBtnOff;
			m_SESprite.spriteName = m_NameBtnOff;
		}
		else
		{
			Global.GameMgr.m_Option.SE = true;
			IGlobal.SoundAction.IsSE = true;

			m_SEOnOff.text = "ON";
			m_SEOnOffBtn.normalSprite = m_NameBtnOn;
			m_SESprite.spriteName = m_NameBtnOn;
		}

		m_ChangeOption = true;
	}
	//-------------------------------------------
	public void OnSEOtherUserCheckOn()
	{
		// Each on/off handler marks the window dirty only when the stored value actually changes,
		// so re-clicking the active toggle saves nothing.
		if (Global.GameMgr.m_Option.SEOtherUser == false)
		{
			Global.GameMgr.m_Option.SEOtherUser = true;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnSEOtherUserCheckOff()
	{
		if (Global.GameMgr.m_Option.SEOtherUser == true)
		{
			Global.GameMgr.m_Option.SEOtherUser = false;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnPotionChangeValue()
	{
		// The slider value becomes a whole percent clamped to 10–99, and the slider snaps to it:
		// 0.996 rounds to 100, is capped to 99 and shown as 0.99. If the stored value is
		// unchanged, the method returns before touching the label or the dirty flag. Without a
		// game config, the label and flag still update.
		int nValue = Mathf.RoundToInt(m_AutoBattle.value * 100.0f);

		if (nValue < 10)
			nValue = 10;
		if (nValue > 99)
			nValue = 99;

		m_AutoBattle.value = nValue * 0.01f;
		if (Global.GameMgr.m_GameConfig != null)
		{
			float fValue = (float)System.Math.Round(m_AutoBattle.value, 2);
			if (Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent == fValue)
				return;

			Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent = fValue;
		}

		m_AutoBattleText.text = string.Format(IGlobal.DataMgr.GetInterFaceText(12007), nValue);
		m_ChangeOption = true;		// 변경 유무
	}
	//-------------------------------------------
	public void OnAutoPotionSetting()
	{
		// Needs a usable item in quick slot GRID_16 with a non-zero point value; otherwise nothing
		// changes.
		if (Global.SlotMgr.IsQuitSlotUseItem(EQUICK_SLOT.GRID_16) == false)
			return;

		int nQuitSlotUseItemPoint = Global.SlotMgr.GetQuitSlotUseItemPoint(EQUICK_SLOT.GRID_16);
		if (nQuitSlotUseItemPoint == 0)
			return;

		// The threshold is the share of max HP left after subtracting the item's point value,
		// truncated to a whole percent. For example, MaxHP 1000 and point 300 give 700/1000 = 0.7,
		// so 70 and a slider value of 0.70.
		float fHP = (float)(Global.HERO.ObjectStatus.m_MaxHP - nQuitSlotUseItemPoint);
		float fPercent = (float)(fHP / Global.HERO.ObjectStatus.m_MaxHP);
		int nPercentInt = (int)(fPercent * 100.0f);

		m_AutoBattle.value = nPercentInt * 0.01f;
		// The stored value and the label are set only when a game config exists, but the window is
		// marked dirty in either case.
		if (Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent = (float)System.Math.Round(m_AutoBattle.value, 2);
			m_AutoBattleText.text = string.Format(IGlobal.DataMgr.GetInterFaceText(12007), nPercentInt);
		}

		m_ChangeOption = true;		// 변경 유무
	}
	//-------------------------------------------
	public void OnAutoPotionLeftArrow()
	{
		// Steps down by one percent with a floor of 10: at 0.10, 10 drops to 9 and is raised back
		// to 10.
		int nValue = Mathf.RoundToInt(m_AutoBattle.value * 100.0f);

		--nValue;
		if (nValue < 10)
			nValue = 10;

		m_AutoBattle.value = nValue * 0.01f;
		if (Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent = (float)System.Math.Round(m_AutoBattle.value, 2);
		}

		m_AutoBattleText.text = string.Format(IGlobal.DataMgr.GetInterFaceText(12007), nValue);
		m_ChangeOption = true;		// 변경 유무
	}
	//-------------------------------------------
	public void OnAutoPotionRightArrow()
	{
		// Steps up by one percent with a cap of 99: at 0.99, 99 rises to 100 and is set back to
		// 99.
		int nValue = Mathf.RoundToInt(m_AutoBattle.value * 100.0f);

		++nValue;
		if (nValue > 99)
			nValue = 99;

		m_AutoBattle.value = nValue / 100f;
		if (Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent = (float)System.Math.Round(m_AutoBattle.value, 2);
		}

		m_AutoBattleText.text = string.Format(IGlobal.DataMgr.GetInterFaceText(12007), nValue);
		m_ChangeOption = true;		// 변경 유무
	}
	//-------------------------------------------
	public void OnAutoDungeonOn()
	{
		// These toggles do nothing without a game config. The hero's auto manager receives the new
		// value only in OnDestroy or OnDefaultSetting.
		if (Global.GameMgr.m_GameConfig != null)
		{
			if(Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon == false)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon = true;
				m_ChangeOption = true;
			}
		}
	}
	//-------------------------------------------
	public void OnAutoDungeonOff()
	{
		if (Global.GameMgr.m_GameConfig != null)
		{
			if(Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon == true)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon = false;
				m_ChangeOption = true;
			}
		}
	}
	//-------------------------------------------
	public void OnAutoCounterAttackOn()
	{
		if (Global.GameMgr.m_GameConfig != null)
		{
			if(Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack == false)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack = true;
				m_ChangeOption = true;
			}
		}
	}
	//-------------------------------------------
	public void OnAutoCounterAttackOff()
	{
		if (Global.GameMgr.m_GameConfig != null)
		{
			if(Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack == true)
			{
				Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack = false;
				m_ChangeOption = true;
			}
		}
	}
	//-------------------------------------------
	public void OnEffectCheckOn()
	{
		// Effect flags are only stored here. OnDestroy compares them with the open-time values to
		// decide whether to reset pool culling.
		if (Global.GameMgr.m_Option.Effect == false)
		{
			Global.GameMgr.m_Option.Effect = true;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnEffectCheckOff()
	{
		if (Global.GameMgr.m_Option.Effect == true)
		{
			Global.GameMgr.m_Option.Effect = false;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnEffectOtherUserOn()
	{
		if (Global.GameMgr.m_Option.EffectOtherUser == false)
		{
			Global.GameMgr.m_Option.EffectOtherUser = true;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnEffectOtherUserOff()
	{
		if (Global.GameMgr.m_Option.EffectOtherUser == true)
		{
			Global.GameMgr.m_Option.EffectOtherUser = false;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnEffectMonsterOn()
	{
		if (Global.GameMgr.m_Option.EffectMonster == false)
		{
			Global.GameMgr.m_Option.EffectMonster = true;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnEffectMonsterOff()
	{
		if (Global.GameMgr.m_Option.EffectMonster == true)
		{
			Global.GameMgr.m_Option.EffectMonster = false;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnEffectDamageOn()
	{
		// The damage effect is not among the values OnDestroy compares for the culling reset.
		if (Global.GameMgr.m_Option.EffectDamage == false)
		{
			Global.GameMgr.m_Option.EffectDamage = true;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnEffectDamageOff()
	{
		if (Global.GameMgr.m_Option.EffectDamage == true)
		{
			Global.GameMgr.m_Option.EffectDamage = false;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnTerrainHigh()
	{
		// Level 2 matches the High toggle in LoadDetail. OnDestroy applies the terrain through
		// ChangeTerrian, but only outside a dungeon.
		if(Global.GameMgr.m_Option.TerrainViewLevel != 2)
		{
			Global.GameMgr.m_Option.TerrainViewLevel = 2;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnTerrainNoraml()
	{
		if(Global.GameMgr.m_Option.TerrainViewLevel != 1)
		{
			Global.GameMgr.m_Option.TerrainViewLevel = 1;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnTerrainLow()
	{
		if(Global.GameMgr.m_Option.TerrainViewLevel != 0)
		{
			Global.GameMgr.m_Option.TerrainViewLevel = 0;
			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnAutoQualityOn()
	{
		// Auto quality sets only m_ChangeAutoQuality. OnDestroy still saves and applies it on
		// either path, even if nothing else changed.
		if(Global.GameMgr.m_Option.autoQuality == false)
		{
			Global.GameMgr.m_Option.autoQuality = true;
			m_ChangeAutoQuality = true;
		}
	}
	//-------------------------------------------
	public void OnAutoQualityOff()
	{
		if(Global.GameMgr.m_Option.autoQuality == true)
		{
			Global.GameMgr.m_Option.autoQuality = false;
			m_ChangeAutoQuality = true;
		}
	}
	//-------------------------------------------
	public void OnScreenUserChangeValue()
	{
		// Compared with the local copy, not the option. Values below 0.1 snap up to 0.1, and the
		// label shows the truncated percent, so 0.1 gives "10 %".
		if (m_ScreenUserCNTPercent != m_ScreenUser.value)
		{
			if (m_ScreenUser.value < 0.1f)
				m_ScreenUser.value = 0.1f;

			m_ScreenUserCNTPercent = m_ScreenUser.value;
			m_ChangeOption = true;

			m_ScreenUserValue.text = string.Format("{0} %", (int)(m_ScreenUserCNTPercent * 100.0f));
		}
	}
	//-------------------------------------------
	public void OnFrameRateChangeValue()
	{
		// The slider is split into quarters and truncated: 0.6 / 0.25 = 2.4 gives index 2 and
		// snaps the slider to 0.5; 0.2 gives 0, which is raised to 1; 1.0 gives 4. The index
		// therefore ranges from 1 to 4.
		int nValue = (int)(m_FrameRate.value / 0.25f);
		if (nValue == 0)
			nValue = 1;

		if (Global.GameMgr.m_Option.FrameRateIdx != nValue)
		{
			Global.GameMgr.m_Option.FrameRateIdx = nValue;
			m_FrameRate.value = nValue * 0.25f;
			m_ChangeOption = true;

			m_FrameRateValue.text = string.Format("{0}", nValue);
		}
	}
	//-------------------------------------------
	public void OnDefaultSetting()
	{
		// The local screen user ratio goes back to the option's, which SetDefault leaves as it was.
		Global.GameMgr.m_Option.SetDefault();
		m_ScreenUserCNTPercent = Global.GameMgr.m_Option.ScreenUserCNTPercent;

		// Character options are reset as well when a game config exists.
		if (Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.SetDefault();
		}

		// The sound effects come back on at once, as the SE toggle's ON does.
		IGlobal.SoundAction.IsSE = Global.GameMgr.m_Option.SE;

		// 배경음 Enable 중지했을 경우에만 재시작 함.
		if (IGlobal.SoundAction.m_EnableBGM == false)
		{
			IGlobal.SoundAction.IsBGM = true;

			// As in OnBGMOnOff, the current scene's sound file is replayed, or null is passed when
			// there is no scene definition.
			string szPath = null;
			if (Global.SceneMgr.CurrentDef != null)
				szPath = IGlobal.DataMgr.GetFileListPath(Global.SceneMgr.CurrentDef.Value.SoundFileId);

			IGlobal.SoundAction.RePlayBGM(szPath);
		}

		// Terrain and hero auto settings are applied immediately here, even in a dungeon, instead
		// of waiting for OnDestroy.
		Global.SceneMgr.ChangeTerrian();
		if(Global.HERO != null && Global.GameMgr.m_GameConfig != null)
		{
			Global.HERO.AutoManager.m_ItemUseRate = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent;
			Global.HERO.AutoManager.AutoDungeon = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon;
			Global.HERO.AutoManager.CounterAttack = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack;
		}

		// LoadNormal refreshes the sound, auto-battle, map-touch and minimap widgets from the
		// reset values.
		LoadNormal();
		LoadDetail(ELoadDetailType.RefreshGraphicQuality);		// 다른 옵션들을 초기화 하지 않기 위해서.

		// Setting both flags makes OnDestroy take its full path and save and apply auto quality.
		m_ChangeOption = true;
		m_ChangeAutoQuality = true;
	}
	//-------------------------------------------
	public void OnChangeValueGraphicQuality()
	{
		// Values at or below 0.25 snap to 0.
		if(m_GraphicQuality.value <= 0.25f)
		{
			m_GraphicQuality.value = 0.0f;
		}

		// On IsSystemMemory1G devices, the quality changes for real: it is stored and
		// recalculated, the one-based number is shown, and the help text appears.
		if(Global.GameMgr.m_Option.IsSystemMemory1G == true)
		{
			if(Global.GameMgr.m_Option.GraphicQualityPercent != m_GraphicQuality.value)
			{
				Global.GameMgr.m_Option.GraphicQualityPercent = m_GraphicQuality.value;
				Global.GameMgr.m_Option.CalcGraphicQuality();
				m_GraphicQualityNumber.text = string.Format("{0}", Global.GameMgr.m_Option.GraphicQualityNumber + 1);

				if(m_HelpDesc.gameObject.activeSelf == false)
				{
					m_HelpDesc.gameObject.SetActive(true);
				}

				m_ChangeOption = true;
			}
		}
		else
		{
			// On other devices, any value above 0.25 is forced back to 0 and the option is left
			// unchanged. A single message box explains why; the flag blocks duplicate boxes while
			// the slider keeps firing.
			if(m_GraphicQuality.value > 0.25f)
			{
				m_GraphicQuality.value = 0.0f;

				if(m_OpenGraphicQualityMsgBox == false)
				{
					m_OpenGraphicQualityMsgBox = true;

					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12058),
												EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this,
												delegate(bool bResult)
												{
													m_OpenGraphicQualityMsgBox = false;
												});
				}
			}
		}
	}
	//-------------------------------------------
	public void OnSelectLanguage()
	{
		// Opens the language window with its close button shown.
		CLanguageSelectWindow cWindow = Global.WindowMgr.GetDynamicWindow<CLanguageSelectWindow>(EWINDOW_ID.Window_Language);

		if (cWindow != null)
			cWindow.SetCloseBtn(true);
	}
	//-------------------------------------------
	public void OnClose()
	{
		// The login window's camera depth is restored before this window is destroyed, and
		// destroying the window then runs OnDestroy.
		if(Global.WindowMgr.LoginWindow != null)
		{
			Global.WindowMgr.LoginWindow.SetMainCameraDepth(true);
		}
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
	}
	//-------------------------------------------
	void AccountInfo()
	{
		// The label is shown as the interface text 12041 followed by the account-type name. For
		// NONE or any unlisted type, the method returns after showing the label and leaves its
		// text unchanged.
		m_ConnectAccount.gameObject.SetActive(true);
		string SocialText = string.Empty;
		switch (Global.GameMgr.m_Option.AccountType)
		{
			case EACCOUNT_TYPE.GUEST:
				SocialText = IGlobal.DataMgr.GetInterFaceText(12155);
				break;

			case EACCOUNT_TYPE.FACEBOOK:
				SocialText = IGlobal.DataMgr.GetInterFaceText(12042);
				break;

			case EACCOUNT_TYPE.GOOGLE:
				SocialText = IGlobal.DataMgr.GetInterFaceText(12043);
				break;

			case EACCOUNT_TYPE.GOOGLE_PLAY_GAMES:
				SocialText = IGlobal.DataMgr.GetInterFaceText(12044);
				break;

			default:
				return;
		}
		m_ConnectAccount.text = string.Format("{0} {1}", IGlobal.DataMgr.GetInterFaceText(12041), SocialText);
	}
	//-------------------------------------------
	public void OnEnableMapTouchMoveON()
	{
		// The map touch-move and minimap toggles set their own flags rather than m_ChangeOption.
		// OnDestroy saves them on either path and applies the minimap there.
		if (Global.GameMgr.m_Option.EnableMapTouchMove == false)
		{
			Global.GameMgr.m_Option.EnableMapTouchMove = true;

			m_ChangeInput = true;
		}
	}
	//-------------------------------------------
	public void OnEnableMapTouchMoveOFF()
	{
		if (Global.GameMgr.m_Option.EnableMapTouchMove == true)
		{
			Global.GameMgr.m_Option.EnableMapTouchMove = false;

			m_ChangeInput = true;
		}
	}
	//-------------------------------------------
	public void OnEnableMinimapON()
	{
		if(Global.GameMgr.m_Option.EnableMinimap == false)
		{
			Global.GameMgr.m_Option.EnableMinimap = true;

			m_ChangeMinimap = true;
		}
	}
	//-------------------------------------------
	public void onEnableMinimapOFF()
	{
		if(Global.GameMgr.m_Option.EnableMinimap == true)
		{
			Global.GameMgr.m_Option.EnableMinimap = false;

			m_ChangeMinimap = true;
		}
	}
	//-------------------------------------------
	public void OnBloomOn()
	{
		// Applied to the current camera right away when it has the bloom component. The stored
		// flag is saved by OnDestroy's full path.
		if (Global.GameMgr.m_Option.PP_Bloom == false)
		{
			Global.GameMgr.m_Option.PP_Bloom = true;

			CFastBloom bloom = Global.CurrentCamera.GetComponent<CFastBloom>();
			if (bloom != null)
				bloom.enabled = true;

			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnBloomOff()
	{
		if (Global.GameMgr.m_Option.PP_Bloom == true)
		{
			Global.GameMgr.m_Option.PP_Bloom = false;

			CFastBloom bloom = Global.CurrentCamera.GetComponent<CFastBloom>();
			if (bloom != null)
				bloom.enabled = false;

			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnColorOn()
	{
		if (Global.GameMgr.m_Option.PP_Color == false)
		{
			Global.GameMgr.m_Option.PP_Color = true;

			// Color correction has two paths. Devices that support color grading switch the
			// post-processing profile's color-grading block; other devices switch the ColorSuite
			// component.
			if (Global.GameMgr.m_Option.IsSupportColorGrading)
			{
				UnityEngine.PostProcessing.PostProcessingBehaviour postPro = Global.CurrentCamera.GetComponent("PostProcessingBehaviour") as UnityEngine.PostProcessing.PostProcessingBehaviour;
				if (postPro != null)
				{
					postPro.profile.colorGrading.enabled = true;
				}
			}
			else
			{
				ColorSuite color = Global.CurrentCamera.GetComponent<ColorSuite>();
				if (color != null)
					color.enabled = true;
			}

			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnColorOff()
	{
		if (Global.GameMgr.m_Option.PP_Color == true)
		{
			Global.GameMgr.m_Option.PP_Color = false;

			if (Global.GameMgr.m_Option.IsSupportColorGrading)
			{
				UnityEngine.PostProcessing.PostProcessingBehaviour postPro = Global.CurrentCamera.GetComponent("PostProcessingBehaviour") as UnityEngine.PostProcessing.PostProcessingBehaviour;
				if (postPro != null)
				{
					postPro.profile.colorGrading.enabled = false;
				}
			}
			else
			{
				ColorSuite color = Global.CurrentCamera.GetComponent<ColorSuite>();
				if (color != null)
					color.enabled = false;
			}

			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnVignetteOn()
	{
		if (Global.GameMgr.m_Option.PP_Vignette == false)
		{
			Global.GameMgr.m_Option.PP_Vignette = true;

			// The vignette is always switched on the post-processing profile, with no fallback
			// component.
			UnityEngine.PostProcessing.PostProcessingBehaviour postPro = Global.CurrentCamera.GetComponent("PostProcessingBehaviour") as UnityEngine.PostProcessing.PostProcessingBehaviour;
			if (postPro != null)
			{
				postPro.profile.vignette.enabled = true;
			}

			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnVignetteOff()
	{
		if (Global.GameMgr.m_Option.PP_Vignette == true)
		{
			Global.GameMgr.m_Option.PP_Vignette = false;

			UnityEngine.PostProcessing.PostProcessingBehaviour postPro = Global.CurrentCamera.GetComponent("PostProcessingBehaviour") as UnityEngine.PostProcessing.PostProcessingBehaviour;
			if (postPro != null)
			{
				postPro.profile.vignette.enabled = false;
			}

			m_ChangeOption = true;
		}
	}
	//-------------------------------------------
	public void OnBackPostProccess()
	{
		// Returns from the post-process subpage to the detail group.
		m_GroupDeatilPostProcess.SetActive(false);
		m_GroupDeatil.SetActive(true);
	}
	//---------------------------------------------------
	public void OnTabAccount()
	{
		if (m_eTabKind == EGAMEOPTION_TAB_KIND.TAB_ACCOUNT)
			return;

		// The account page is filled each time it is opened: version, push toggles, network-time
		// toggle, account label and buttons.
		SetTab(EGAMEOPTION_TAB_KIND.TAB_ACCOUNT);
		m_GameVersion.text = GlobalValue.AppVersion.ToString();

		// NightPush value 2 shows night push as on; any other value shows it as off.
		if (Global.GameMgr.m_Option.UseGCM)
		{
			m_EnablePushAlramON.value = true;
			if(Global.GameMgr.m_Option.NightPush == 2)
			{
				m_EnableNightPushAlramON.value = true;
			}
			else
			{
				m_EnableNightPushAlramOFF.value = true;
			}
		}
		else
		{
			// With push off, the night-push row is dimmed to half alpha and its toggles and
			// buttons are disabled. OnPushAlramON restores them.
			m_EnablePushAlramOFF.value = true;
			if (m_EnableNightPushAlramOFF.value == false)
			{
				m_EnableNightPushAlramOFF.value = true;
			}

			m_NightPushAlram.color = new Color(1f,1f,1f,0.5f);
			m_EnableNightPushAlramON.enabled = false;
			m_EnableNightPushAlramOFF.enabled = false;
			m_EnableNightPushAlramONBtn.enabled = false;
			m_EnableNightPushAlramOFFBtn.enabled = false;
		}

		if(Global.GameMgr.m_Option.ViewTimeNetwork == true)
		{
			m_EnableViewTimeNetworkON.value = true;
		}
		else
		{
			m_EnableViewTimeNetworkOFF.value = true;
		}

		AccountInfo();
		// Guests and unlinked users see the link and delete buttons but no logout. Google, Google
		// Play Games and Facebook users see logout and delete but no link. The achievements and
		// leaderboard buttons are hidden for every listed type.
		switch (Global.GameMgr.m_Option.AccountType)
		{
			case EACCOUNT_TYPE.NONE:
			case EACCOUNT_TYPE.GUEST:
				m_LogoutBtn.SetActive(false);
				m_GPGSAchievementsBtn.SetActive(false);
				m_GPGSLeaderboardBtn.SetActive(false);
				m_LinkAccount.SetActive(true);
				m_DestoryAccountBtn.SetActive(true);
				m_ConnectAccount.gameObject.SetActive(true);
				break;

			case EACCOUNT_TYPE.GOOGLE:
				m_LinkAccount.SetActive(false);
				m_GPGSAchievementsBtn.SetActive(false);
				m_GPGSLeaderboardBtn.SetActive(false);
				m_LogoutBtn.SetActive(true);
				m_DestoryAccountBtn.SetActive(true);
				break;

			case EACCOUNT_TYPE.GOOGLE_PLAY_GAMES:
				m_LinkAccount.SetActive(false);
				m_GPGSAchievementsBtn.SetActive(false);
				m_GPGSLeaderboardBtn.SetActive(false);
				m_LogoutBtn.SetActive(true);
				m_DestoryAccountBtn.SetActive(true);
				break;

			case EACCOUNT_TYPE.FACEBOOK:
				m_LinkAccount.SetActive(false);
				m_GPGSAchievementsBtn.SetActive(false);
				m_GPGSLeaderboardBtn.SetActive(false);
				m_LogoutBtn.SetActive(true);
				m_DestoryAccountBtn.SetActive(true);
				break;

			default:
				Debug.LogError("Out of Range");
				break;
		}
	}
	//---------------------------------------------------
	public void OnChangeAccountLogin()
	{
		// Only a guest account can be linked. After the yes/no box, ChangeAccountProcess runs.
		if (Global.GameMgr.m_Option.AccountType != EACCOUNT_TYPE.GUEST)
			return;

		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12048), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO,
			this, new MsgBoxEvent(ChangeAccountProcess));
	}
	//----------------------------------------------------
	void ChangeAccountProcess(bool Rtn)
	{
		if (Rtn == false)
			return;

		// The select-login window signs out first, hides its login button, and reports the sign-in
		// outcome back through ChangeAccountResult.
		CSelectLoginWindow login = Global.WindowMgr.GetDynamicWindow<CSelectLoginWindow>(EWINDOW_ID.ID_SELECTLOGIN_WINDOW);
		if (login != null)
		{
			login.StartSignOut = true;
			login.SetLoginBtn(false);

			login.SetSignInCallBack(ChangeAccountResult);
		}
	}
	//----------------------------------------------------
	void ChangeAccountResult(bool bSignIn, EACCOUNT_TYPE AccType)
	{
		// The account type is checked again when the callback fires. On success, a waiting screen
		// covers the server request that moves the account to the chosen site; on failure, a
		// message is shown.
		if (Global.GameMgr.m_Option.AccountType != EACCOUNT_TYPE.GUEST)
			return;

		Global.AccountManager.AccLog("ChangeAccountResult - " + bSignIn);
		if (bSignIn)
		{
			Global.WindowMgr.WaitingWindow.Play(true, true);
			Global.NetworkMgr.ReqChangeUserSite(AccType, GlobalValue.AccountID);
		}
		else
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12089), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK,
				this, (MsgBoxEvent)null);
		}
	}
	//-----------------------------------------------------
	public void OnAccountLogOut()
	{
		// IsLogOut stays true until the server answer reaches AnsServerLogOut. Local sign-out
		// happens before the server logout is requested.
		IsLogOut = true;

		Global.AccountManager.Init(Global.GameMgr.m_Option.AccountType);
		Global.AccountManager.SignOut();
		Global.NetworkMgr.ReqLogout(true);
		Global.WindowMgr.WaitingWindow.Play(true, true);
	}
	//------------------------------------------------------
	public void AnsServerLogOut()
	{
		// The server confirmed the logout: the stored account type and social link are cleared,
		// Facebook is logged out, and the game returns to the login screen.
		IsLogOut = false;

		Global.GameMgr.m_Option.SaveDataAccountType(EACCOUNT_TYPE.NONE, true);
		Global.FacebookMgr.RequestLogout();
		Global.GameMgr.m_Option.SaveSocialLink(EACCOUNT_TYPE.NONE, null);
		Global.GameMgr.BackToLogin(true);
	}
	//------------------------------------------------------
	public void OnServiceCenter()
	{
		// The help page address is built from the hero's name and index, so it needs a hero.
		if(Global.HERO == null)
		{
			return;
		}

		CWebNoticeWindow win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
		if(win != null)
		{
			string Url = GlobalLocal.GetServiceUrl(GlobalLocal.ESERVICE_TYPE.SERVICE_HELP, Global.HERO.ObjectIdentity.m_Name, Global.HERO.ObjectIdentity.m_Idx, GlobalValue.EMail);
			win.Init(EWEB_TYPE.POPUP_WEB, IGlobal.DataMgr.GetInterFaceText(791), Url);
		}
	}
	//------------------------------------------------------
	public void OnCafe()
	{
		// Both the title and the address of these pages come from interface text ids.
		CWebNoticeWindow win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
		if (win != null)
		{
			win.Init(EWEB_TYPE.POPUP_WEB, IGlobal.DataMgr.GetInterFaceText(792), IGlobal.DataMgr.GetInterFaceText(13000));
		}
	}
	//------------------------------------------------------
	public void OnNotice()
	{
		CWebNoticeWindow win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
		if (win != null)
		{
			win.Init(EWEB_TYPE.POPUP_WEB, IGlobal.DataMgr.GetInterFaceText(790), IGlobal.DataMgr.GetInterFaceText(13001));
		}
	}
	//------------------------------------------------------
	public void OnFacebook()
	{
		CWebNoticeWindow win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
		if (win != null)
		{
			win.Init(EWEB_TYPE.POPUP_WEB, IGlobal.DataMgr.GetInterFaceText(794), IGlobal.DataMgr.GetInterFaceText(13100));
		}
	}
	//------------------------------------------------------
	public void OnCoupon()
	{
	}

	//------------------------------------------------------
	public void OnDestroyAccount()
	{
		// A guest must confirm in an extra yes/no box before the deletion dialog appears, while
		// linked accounts go straight to it. For NONE, nothing happens.
		switch (Global.GameMgr.m_Option.AccountType)
		{
			case EACCOUNT_TYPE.GUEST:
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(14901), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null,
								(bool b) =>
								{
									if (b == true)
									{
										DestoryAccountProcess();
									}
								});
				break;

			case EACCOUNT_TYPE.FACEBOOK:
			case EACCOUNT_TYPE.GOOGLE:
			case EACCOUNT_TYPE.GOOGLE_PLAY_GAMES:
				DestoryAccountProcess();
				break;
		}
	}
	//------------------------------------------------------
	void DestoryAccountProcess()
	{
		string szText1 = IGlobal.DataMgr.GetInterFaceText(12037);
		string szText2 = IGlobal.DataMgr.GetInterFaceText(12079);
		string szText3 = IGlobal.DataMgr.GetInterFaceText(12039);

		// The edit-check box must report success before anything is deleted.
		Global.WindowMgr.CreateMsgBoxEditCheck(szText1, szText2, szText3, this,
							delegate(bool bSucess)
							{
								if (bSucess)
								{
									Global.WindowMgr.WaitingWindow.Play(true, true);
									Global.FacebookMgr.RequestLogout();
									// A guest is deleted by its game user id. A linked account is
									// signed out first and then deleted by its account id.
									switch (Global.GameMgr.m_Option.AccountType)
									{
										case EACCOUNT_TYPE.GUEST:
											Global.NetworkMgr.ReqDeleteUser(Global.GameMgr.GetUserId());
											break;

										case EACCOUNT_TYPE.FACEBOOK:
										case EACCOUNT_TYPE.GOOGLE:
										case EACCOUNT_TYPE.GOOGLE_PLAY_GAMES:
											{
												Global.AccountManager.Init(Global.GameMgr.m_Option.AccountType);
												Global.AccountManager.SignOut();
												Global.NetworkMgr.ReqDeleteUser(GlobalValue.AccountID);
											}
											break;
									}
									// The social link is cleared as soon as the request is sent,
									// before the server answers.
									Global.GameMgr.m_Option.SaveSocialLink(EACCOUNT_TYPE.NONE, null);
								}
							});
	}
	//------------------------------------------------------
	public void AnsDestoryAccount()
	{
		// Runs on the server's answer. Local data is wiped (guest user id, account type, guide,
		// character options, advice), then the app quits once the message box is closed.
		EACCOUNT_TYPE eBackUpType = Global.GameMgr.m_Option.AccountType;
		switch (eBackUpType)
		{
			case EACCOUNT_TYPE.GUEST:
				Global.GameMgr.ClearUserId();
				break;
		}

		Global.GameMgr.m_Option.ClearAccountType(true);

		if (Global.GameMgr.m_GuideData != null)
			Global.GameMgr.m_GuideData.Reset();

		if (Global.GameMgr.m_GameConfig != null)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.SetDefault();
			Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
		}

		if (Global.GameMgr.m_AdviceData != null)
			Global.GameMgr.m_AdviceData.ReSet();

		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12046), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this,
			delegate(bool bSucess)
			{
				Global.GameMgr.AppliactionQuit();
			});
	}
	//------------------------------------------------------
	public void OnPushAlramON()
	{
		// Only stores the flag and re-enables the night-push row. The server learns of the change
		// when OnDestroy sees UseGCM differ from its open-time value.
		Global.GameMgr.m_Option.UseGCM = true;
		m_NightPushAlram.color = new Color(1f,1f,1f,1f);
		m_EnableNightPushAlramON.enabled = true;
		m_EnableNightPushAlramOFF.enabled = true;
		m_EnableNightPushAlramONBtn.enabled = true;
		m_EnableNightPushAlramOFFBtn.enabled = true;
	}
	//------------------------------------------------------
	public void OnPushAlramOFF()
	{
		Global.GameMgr.m_Option.UseGCM = false;
		// Turning push off also clears NightPush to 0 and shows night push as off.
		Global.GameMgr.m_Option.NightPush = 0;

		if(m_EnableNightPushAlramOFF.value == false)
		{
			m_EnableNightPushAlramOFF.value = true;
		}

		m_NightPushAlram.color = new Color(1f,1f,1f,0.5f);
		m_EnableNightPushAlramON.enabled = false;
		m_EnableNightPushAlramOFF.enabled = false;
		m_EnableNightPushAlramONBtn.enabled = false;
		m_EnableNightPushAlramOFFBtn.enabled = false;
	}
	//------------------------------------------------------
	public void OnNightPushAlramON()
	{
		// Night push is saved immediately through SaveDataUseGCM with the current UseGCM, unlike
		// most settings in this window. Value 2 means on and 1 means off.
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12084), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, (MsgBoxEvent)null);
		Global.GameMgr.m_Option.NightPush = 2;
		Global.GameMgr.m_Option.SaveDataUseGCM(Global.GameMgr.m_Option.UseGCM, true);
	}
	//------------------------------------------------------
	public void OnNightPushAlramOFF()
	{
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12085), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, (MsgBoxEvent)null);
		Global.GameMgr.m_Option.NightPush = 1;
		Global.GameMgr.m_Option.SaveDataUseGCM(Global.GameMgr.m_Option.UseGCM, true);
	}
	//------------------------------------------------------
	public void OnViewTimeNetwrokON()
	{
		// The network-time display uses its own flag, and OnDestroy saves it on either path and
		// refreshes the right-top menu.
		if(Global.GameMgr.m_Option.ViewTimeNetwork == false)
		{
			Global.GameMgr.m_Option.ViewTimeNetwork = true;

			m_ChangeViewTimeNetwork = true;
		}
	}
	//------------------------------------------------------
	public void OnViewTimeNetwrokOFF()
	{
		if(Global.GameMgr.m_Option.ViewTimeNetwork == true)
		{
			Global.GameMgr.m_Option.ViewTimeNetwork = false;

			m_ChangeViewTimeNetwork = true;
		}
	}
	//------------------------------------------------------
	public void OnGPGSAchievementsBtn()
	{
		Global.GPG.OpenUIAchievement();
	}
	//------------------------------------------------------
	public void OnGPGSLeaderboard()
	{
		Global.GPG.OpenUILeaderboard();
	}
	//------------------------------------------------------
	public void OnTabRestore()
	{
		// The tab opens only when restore is enabled. Unknown store types log an error and return
		// after the tab has already switched, leaving the store label unchanged.
		if (GlobalLocal.UseRestore == false)
			return;

		if (m_eTabKind == EGAMEOPTION_TAB_KIND.TAB_RESTORE)
			return;

		SetTab(EGAMEOPTION_TAB_KIND.TAB_RESTORE);

		uint uiDesc = 0;
		switch(Global.GameMgr.m_StoreType)
		{
			case EPAYMENT_STORE.ANDROID:
				uiDesc = 12072;
				break;

			case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
				uiDesc = 12073;
				break;

			case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
				uiDesc = 12074;
				break;

			case EPAYMENT_STORE.ANDROID_TSTORE:
				uiDesc = 12148;		// 티스토어
				break;

			default:
				Debug.LogError("Out of Range... store");
				return;
		}

		m_StoreType.text = IGlobal.DataMgr.GetInterFaceText(uiDesc);
	}
	//------------------------------------------------------
	public void OnRestore()
	{
		// The restore itself is handled by the IAP manager.
		Global.IAPManager.PaymentRestore();
	}
	//------------------------------------------------------
	public void OnServiceCenterPayment()
	{
		// Same as OnServiceCenter, but opens the payment service page.
		if(Global.HERO == null)
		{
			return;
		}

		CWebNoticeWindow win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
		if(win != null)
		{
			string Url = GlobalLocal.GetServiceUrl(GlobalLocal.ESERVICE_TYPE.SERVICE_PAYMENT, Global.HERO.ObjectIdentity.m_Name, Global.HERO.ObjectIdentity.m_Idx, GlobalValue.EMail);
			win.Init(EWEB_TYPE.POPUP_WEB, IGlobal.DataMgr.GetInterFaceText(791), Url);
		}
	}

    /// <summary>
    /// Payment-log paging state. m_LastPaymentIdx is the Idx of the last row received and is sent
    /// as the cursor for the next page. m_ReqWithdrawIdx is the log awaiting a withdraw answer, or
    /// 0 when none is pending. m_bPaymentLogLastPage stops further page requests.
    /// m_bReqWithdrawState, exposed through bReqWithdrawState, is true while a withdraw request is
    /// in progress.
    /// </summary>
    public UIReuseGrid m_PaymentLogGrid = null;
    public UIScrollBar m_PaymentLogScroll = null;
    ulong m_LastPaymentIdx = 0;
    ulong m_ReqWithdrawIdx = 0;
    bool m_bPaymentLogLastPage = false;
    bool m_bReqWithdrawState = false;

	//------------------------------------------------------
	public void OnTabPaymentLog()
	{
        // Opens only when payment logs are enabled. Paging state and the grid are cleared before
        // switching tabs, and the first page is requested with cursor 0.
        if (GlobalLocal.UsePaymentLog == false)
            return;

		if (m_eTabKind == EGAMEOPTION_TAB_KIND.TAB_PAYMENTLOG)
			return;

        // 초기화 먼저
        m_bPaymentLogLastPage = false;
        m_bReqWithdrawState = false;
        m_LastPaymentIdx = 0;
        m_ReqWithdrawIdx = 0;
        m_PaymentLogGrid.ClearItem();

		SetTab(EGAMEOPTION_TAB_KIND.TAB_PAYMENTLOG);

		// Request Payment Log
		Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqPaymentLogList(0);
	}
    //------------------------------------------------------
    public void AddPaymentLog(PacketDataDef.PAYMENTLOG[] PaymentLog, UInt16 PageSize)
    {
        // Answers that arrive after the user has left the tab are dropped. An empty or null page
        // marks the end.
        if (m_eTabKind != EGAMEOPTION_TAB_KIND.TAB_PAYMENTLOG)
            return;

        if (PaymentLog == null || PaymentLog.Length == 0)
        {
            m_bPaymentLogLastPage = true;
            return;
        }
        // A page holding fewer than PageSize + 1 rows is treated as the last one. With PageSize
        // 10, 10 rows mark the end, while 11 rows allow another request.
        if (PaymentLog.Length-1 < PageSize)
        {
            m_bPaymentLogLastPage = true;
        }

        for (int i = 0; i < PaymentLog.Length; ++i)
        {
            CPaymentLogCellData data = new CPaymentLogCellData();

            data.m_PaymentLog = PaymentLog[i];
            data.m_Win = this;
            m_PaymentLogGrid.AddItem(data, false);
        }
        m_PaymentLogGrid.UpdateAllCellData();

        // The last row's Idx becomes the cursor for the next ReqPaymentLogList.
        m_LastPaymentIdx = PaymentLog[PaymentLog.Length - 1].Idx;
    }
    //------------------------------------------------------
    public void OnScrollValueChange()
    {
        // A new page is requested only when the grid has rows, the scroll bar is at its end (value
        // 1), the last page has not been reached, and no CASH request is locking the network.
        if (m_PaymentLogGrid.MaxCellData <= 0)
            return;

        if (m_PaymentLogScroll.value < 1f || m_bPaymentLogLastPage || Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
            return;


        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqPaymentLogList(m_LastPaymentIdx);
    }
    //------------------------------------------------------
    public void ReqOnWithdrawPayment(ulong Idx, ulong CharIdx)
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
            return;

        // The state is set before either branch. If the log belongs to the current hero, the
        // withdraw is requested at once. Otherwise, only the character's info is requested and
        // m_ReqWithdrawIdx is not set here.
        m_bReqWithdrawState = true;
        if (Global.HERO.ObjectIdentity.m_Idx == CharIdx)
        {

            Global.WindowMgr.WaitingWindow.Play(true, true);
            m_ReqWithdrawIdx = Idx;
            Global.NetworkMgr.ReqWithdrawPayment(m_ReqWithdrawIdx);
        }
        else
        {
            Global.NetworkMgr.ReqViewCharacterInfo(CharIdx);
        }
    }
    //------------------------------------------------------
    public void UpdateWithdrawState()
    {
        // Does nothing when no withdraw index is pending. Otherwise it marks the matching row OK,
        // redraws the grid and clears the pending index and state.
        if (m_ReqWithdrawIdx == 0)
            return;

        for (int i = 0; i < m_PaymentLogGrid.MaxCellData; ++i)
        {
            CPaymentLogCellData data = m_PaymentLogGrid.GetCellData(i) as CPaymentLogCellData;
            if (data.m_PaymentLog.Idx == m_ReqWithdrawIdx)
            {
                data.m_PaymentLog.State = (byte)EWITHDRAW_STATE.OK;
                break;
            }
        }
        m_PaymentLogGrid.UpdateAllCellData();
        m_ReqWithdrawIdx = 0;
        m_bReqWithdrawState = false;

        // For the ANDROID_TSTORE store, the user is also offered the payment service page.
        if (Global.GameMgr != null && Global.GameMgr.m_StoreType == EPAYMENT_STORE.ANDROID_TSTORE)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12152), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, this, (bool bResult) =>
            {
                if (bResult)
                    OnServiceCenterPayment();
            });
        }
    }
    //------------------------------------------------------
    public void SetWithdrawIdx(ulong Idx)
    {
        // Sets the index that UpdateWithdrawState looks for. ReqOnWithdrawPayment sets it itself
        // only when the log belongs to the current hero.
        m_ReqWithdrawIdx = Idx;
    }
    //------------------------------------------------------
    public void SetWithdrawErrMsg(byte bCharacter)
    {
        // A value of 0 opens a yes/no box that leads to the payment-cancel service page. Every
        // call clears the pending state.
        if (bCharacter == 0)
        {
            CMsgBox box = Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(12120)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, this, (bool bResult) =>
            {
                if (bResult)
                    OnServiceCenterforPayMent();
            });
            box.ResizeHeight();
        }
        m_bReqWithdrawState = false;
    }
    //------------------------------------------------------
    public void SetWithdrawErrMsg(string szCharacterName)
    {
        // Shows message 12121 with the character name and clears the pending state.
        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(12121), szCharacterName), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, (MsgBoxEvent)null);
        m_bReqWithdrawState = false;
    }
    //------------------------------------------------------
    public void WithdrawComplete()
    {
        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12125), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this);
    }
    //------------------------------------------------------
    void OnServiceCenterforPayMent()
    {
        // The payment-cancel page address and title both use the hero's name, so a hero is
        // required.
        if (Global.HERO == null)
        {
            return;
        }

        CWebNoticeWindow win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
        if (win != null)
        {
            string Url = GlobalLocal.GetServiceUrl(GlobalLocal.ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL, Global.HERO.ObjectIdentity.m_Name, Global.HERO.ObjectIdentity.m_Idx, GlobalValue.EMail);
            win.Init(EWEB_TYPE.POPUP_WEB, string.Format(IGlobal.DataMgr.GetInterFaceText(12115), Global.HERO.ObjectIdentity.m_Name), Url);
        }
    }

#region Resolution

    void UpdateResolution()
    {
        // The popup is filled once; any existing items make later calls return.
        if (m_Resolution.items.Count > 0)
            return;

        // An index of -1 hides the popup, but the list is still built below.
        if (Global.GameMgr.m_Option.ResolutionIdx == -1)
        {
            m_Resolution.gameObject.SetActive(false);
        }

        List<SGameOption.ScreenSize> listScreenSize = Global.GameMgr.m_Option.GetScreenSizeFromAndroid();
        // With no screen sizes, the popup is hidden and stays empty, so the next call tries again.
        if (listScreenSize == null)
        {
            m_Resolution.gameObject.SetActive(false);
            return;
        }

        int idx = Global.GameMgr.m_Option.ResolutionIdx;
        for (int i = 0; i < listScreenSize.Count; ++i)
        {
            // Each entry reads "w X h". The entry at the stored index is selected and shown.
            string szSize = string.Format("{0} X {1}", listScreenSize[i].w, listScreenSize[i].h);
            m_Resolution.AddItem(szSize);

            if (idx == i)
            {
                m_Resolution.value = szSize;
                m_ResolutionSelect.text = szSize;
            }
        }
    }

    //-------------------------------------------
	public void OnResolutionChange()
	{
		// A resolution index of -1 means the resolution option is unused, so selections are
		// ignored.
		if(Global.GameMgr.m_Option.ResolutionIdx == -1)
		{
			return;
		}

		m_ResolutionSelect.text = m_Resolution.value;

		// The new index is the selected text's position in the list. The option is updated now and
		// saved in OnDestroy.
		int nIdx = m_Resolution.items.IndexOf(m_Resolution.value);
		if(Global.GameMgr.m_Option.ResolutionIdx != nIdx)
		{
			Global.GameMgr.m_Option.ResolutionIdx = nIdx;

			m_ChangeResolution = true;
		}
	}
#endregion Resolution
	//-------------------------------------------
	enum ELoadDetailType
	{
		/// <summary>
		/// RefreshAll covers both LoadDetail sections; the other two values each cover one.
		/// </summary>
		RefreshAll = 0,
		RefreshUserSetting = 1,
		RefreshGraphicQuality = 2,
	}
}
