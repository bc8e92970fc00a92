/*
 * Drives an achievement window with three tabs (daily, week, hero), whose lists are rebuilt from
 * achievement definitions in Global.DataMgr combined with the player's progress records from
 * Global.AchieveMgr. InitWindow hides each tab whose group has no definitions and moves the rest
 * into the saved slots. OnActive then reopens the last tab through SetMode and starts Co_Update,
 * which refreshes the reset countdown labels every frame. SetMode first refreshes the notice
 * markers on the other tabs, then shows one panel and calls SetDailyMode, SetWeekMode or
 * SetHeroMode. Each of these fills its grid and reorders it into bands through a sort method.
 * m_eToggleType and m_eHeroAchieveToggleType are the shared state UpdateWindow uses to rebuild
 * whatever is on screen, and the StringBuilder SB is reused by each list-building step.
 */
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAchieveWindow : CWindow
{
	/// <summary>
	/// Panels for the three tabs; SetMode and UpdateWindow hide all three and then show at most
	/// one.
	/// </summary>
	public GameObject m_DailyAchieveObj;
	public GameObject m_HeroAchieveObj;
	public GameObject m_WeekAchieveObj;
	/// <summary>
	/// Notice markers; indices 0 to 2 sit on the tabs, and hero category k uses marker k+3
	/// (category 1 lights marker 4).
	/// </summary>
	public GameObject[] m_NewSpirte;	
	/// <summary>
	/// Exchange button and effect anchor; SetDailyMode enables both only when the daily point
	/// balance reaches the exchange minimum.
	/// </summary>
	public UIButton m_DailyExchangeBtn;
	public Transform m_DailyExchangePos;
	
	/// <summary>
	/// Tab toggles, indexed by the EACHIEVE_UI_TYPE value minus one, as SetMode and UpdateWindow
	/// index them.
	/// </summary>
	public UIToggle[]	m_Toggle; 
	/// <summary>
	/// Hero category toggles, indexed by the EACHIEVE_HERO_TYPE value; that same value is passed as
	/// the category number to the data lookup and to the marker checks.
	/// </summary>
	public UIToggle[]	m_HeroToggle; 
	
	// 영웅업적
	public UIReuseGrid m_HeroAhcieve_Grid;
	// 일일업적
	public UIReuseGrid m_DailyAhcieve_Grid;
	// 주간업적
	public UIReuseGrid m_WeekAhcieve_Grid;
	
	/// <summary>
	/// Daily point bar and labels are written by SetDailyMode; the two reset-time labels are filled
	/// by Co_Update.
	/// </summary>
	public UISlider m_DailyAchieve_Progress;
	public UILabel	m_DailyAchievePoint;
	public UILabel	m_ExchangeValue;
	public UILabel m_DailyInitTimeLabel;
	public UILabel m_WeekInitTimeLabel;
    /// <summary>
    /// Shared builder; each user clears it before appending, so a result must be read with ToString
    /// before the next step reuses it.
    /// </summary>
    protected System.Text.StringBuilder  SB       = new System.Text.StringBuilder();
	
	/// <summary>
	/// Current tab; it starts as daily and survives closing the window, so OnActive reopens on the
	/// last tab.
	/// </summary>
	private EACHIEVE_UI_TYPE m_eToggleType;
	/// <summary>
	/// Last hero category chosen, kept so UpdateWindow rebuilds that category instead of the
	/// default.
	/// </summary>
	private EACHIEVE_HERO_TYPE m_eHeroAchieveToggleType;
	private Vector3[] m_TabPos; // 0 : Daily, 1 : Week, 2 : Hero
	private Vector3[] m_NewSpirtePos; // 0 : Daily, 1 : Week, 2 : Hero, 3~7 Hero Tab
	
	/// <summary>
	/// At most one live effect instance; DailyExchangeParticle(true) creates it and
	/// DailyExchangeParticle(false) destroys and nulls it.
	/// </summary>
	private UnityEngine.Object m_DailyExchangeParticle   = null;	
	/// <summary>
	/// Saves the placed tab and marker positions before any tab is moved, then hides each tab whose
	/// group has no definitions and moves the visible ones into the first saved slots.
	/// </summary>
	protected override void InitWindow()
	{
		m_eToggleType = EACHIEVE_UI_TYPE.UI_DAILY;
		
		m_TabPos = new Vector3[m_Toggle.Length];
		for(int i = 0; i < m_Toggle.Length; ++i)
		{
			m_TabPos[i] = m_Toggle[i].transform.localPosition;
		}
		
		m_NewSpirtePos = new Vector3[m_NewSpirte.Length];
		for(int i = 0; i < m_NewSpirte.Length; i++)
			m_NewSpirtePos[i] = m_NewSpirte[i].transform.localPosition;
		
		// j counts the visible tabs so far, so they close up with no gap: if the daily group is
		// empty, week moves to slot 0 and hero to slot 1, and their markers move the same way.
		int j = 0;
		List<SAchieveDEF> listAchieveDef = Global.DataMgr.GetAchieveDataByGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_DAILY,0);
		// Toggle 0 (daily) is shown or hidden by the daily group, toggle 1 by the week group and
		// toggle 2 (hero) by the normal group. The markers at the same indices follow the same
		// mapping.
		GlobalUtill.GameObjectActive(m_Toggle[0].gameObject, (listAchieveDef == null || listAchieveDef.Count == 0) ? false : true);
		if (listAchieveDef != null && listAchieveDef.Count > 0)
		{
			m_Toggle[0].transform.localPosition = m_TabPos[j];
			m_NewSpirte[0].transform.localPosition = m_NewSpirtePos[j++];
		}
		
		listAchieveDef = Global.DataMgr.GetAchieveDataByGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_WEEK,0);
		GlobalUtill.GameObjectActive(m_Toggle[1].gameObject, (listAchieveDef == null || listAchieveDef.Count == 0) ? false : true);
		if (listAchieveDef != null && listAchieveDef.Count > 0)
		{
			m_Toggle[1].transform.localPosition = m_TabPos[j];
			m_NewSpirte[1].transform.localPosition = m_NewSpirtePos[j++];
		}
		
		listAchieveDef = Global.DataMgr.GetAchieveDataByGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_NORMAL,0);
		GlobalUtill.GameObjectActive(m_Toggle[2].gameObject, (listAchieveDef == null || listAchieveDef.Count == 0) ? false : true);
		if (listAchieveDef != null && listAchieveDef.Count > 0)
		{
			m_Toggle[2].transform.localPosition = m_TabPos[j];
			m_NewSpirte[2].transform.localPosition = m_NewSpirtePos[j++];
		}
	}
	
	/// <summary>
	/// Opening re-enters the remembered tab and starts the countdown coroutine; closing only
	/// removes the exchange effect, which SetDailyMode recreates on the next open if exchange is
	/// still possible.
	/// </summary>
	public override void OnActive(bool bActive)
	{
		if(bActive)
		{
			SetMode(m_eToggleType);
			StartCoroutine("Co_Update");
		}
		else
		{
			DailyExchangeParticle(false);
		}
	}
	
	/// <summary>
	/// Turns off every tab and category toggle and hides the three panels and every marker.
	/// </summary>
	private void Clear()
	{
		ReSetToggle();
		ReSetHeroToggle();
		
		m_DailyAchieveObj.SetActive(false); 
		m_HeroAchieveObj.SetActive(false); 
		m_WeekAchieveObj.SetActive(false); 
		for(int i = 0; i < m_NewSpirte.Length; i++)
			m_NewSpirte[i].SetActive(false);		
	}
	
	private void ReSetToggle()
	{
		for(int i = 0; i < m_Toggle.Length; i++)
		{
			m_Toggle[i].value = false;
		}
	}
	
	/// <summary>
	/// Turns every tab off and then tab Idx on; Idx follows the order of m_Toggle.
	/// </summary>
	public void SetToggle(int Idx)
	{
		for(int i = 0; i < m_Toggle.Length; i++) m_Toggle[i].Set(false);
		m_Toggle[Idx].Set(true);
	}
	
	private void ReSetHeroToggle()
	{
		for(int i = 0; i < m_HeroToggle.Length; i++) m_HeroToggle[i].value = false;
	}
	
	/// <summary>
	/// Empties the hero grid without adding any items.
	/// </summary>
	private void HeroAchieveListAdd(ushort iType)
	{
		m_HeroAhcieve_Grid.InitData(null);
		m_HeroAhcieve_Grid.ClearItem(false);
	}
	
	/// <summary>
	/// Hides every marker, then lights the markers of the unchecked tabs when AchieveMgr reports a
	/// waiting reward in their group, so the checked tab's own marker stays hidden. With no tab
	/// checked, the hero branch is taken.
	/// </summary>
	public void SetNewSprite()
	{
		for(int i = 0; i < m_NewSpirte.Length; i++)
			m_NewSpirte[i].SetActive(false);
		
		if(m_Toggle[0].value) // 일일 체크
		{
			m_NewSpirte[2].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_NORMAL, 0));
			m_NewSpirte[1].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_WEEK, 0));
		}
		else if(m_Toggle[1].value) // 주간 체크
		{
			m_NewSpirte[2].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_NORMAL, 0));
			m_NewSpirte[0].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_DAILY, 0));
		}
		else // 영웅 체크
		{
			m_NewSpirte[1].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_WEEK, 0));
			m_NewSpirte[0].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_DAILY, 0));
			
			// In the hero branch the daily marker also lights when the daily points already reach
			// the exchange minimum (50 points against a minimum of 50), even with no daily reward
			// waiting.
			if(!m_NewSpirte[0].activeSelf)
			{
				SPointDEF? PointDef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT);
				int Point = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT);
				if(Point >= PointDef.Value.ExchangeMinPoint)		m_NewSpirte[0].SetActive(true);
			}
			// A category marker is shown only while its own toggle is off, so the category being
			// viewed never carries a marker.
			m_NewSpirte[4].SetActive(!m_HeroToggle[1].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(1, 0) : false); // 전투 체크
			m_NewSpirte[6].SetActive(!m_HeroToggle[3].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(3, 0) : false); // 공동체 체크
			m_NewSpirte[5].SetActive(!m_HeroToggle[2].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(2, 0) : false); // 장비 체크
			m_NewSpirte[3].SetActive(!m_HeroToggle[0].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(0, 0) : false); // 성장 체크
			m_NewSpirte[7].SetActive(!m_HeroToggle[4].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(4, 0) : false); // 이벤트 체크
		}
	}
	
	/// <summary>
	/// Gives the same result as the parameterless overload, but keyed by the given tab instead of
	/// the toggle state, so SetMode can refresh markers for a tab before its toggle changes.
	/// </summary>
	public void SetNewSprite(EACHIEVE_UI_TYPE eType)
	{
		for(int i = 0; i < m_NewSpirte.Length; i++)
			m_NewSpirte[i].SetActive(false);
		
		if(eType == EACHIEVE_UI_TYPE.UI_DAILY) // 일일 체크
		{
			m_NewSpirte[2].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_NORMAL, 0));
			m_NewSpirte[1].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_WEEK, 0));
		}
		else if(eType == EACHIEVE_UI_TYPE.UI_WEEK) // 주간 체크
		{
			m_NewSpirte[2].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_NORMAL, 0));
			m_NewSpirte[0].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_DAILY, 0));
		}
		else // 영웅 체크
		{
			m_NewSpirte[1].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_WEEK, 0));
			m_NewSpirte[0].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_DAILY, 0));
			
			if(!m_NewSpirte[0].activeSelf)
			{
				SPointDEF? PointDef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT);
				int Point = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT);
				if(Point >= PointDef.Value.ExchangeMinPoint)		m_NewSpirte[0].SetActive(true);
			}
			m_NewSpirte[4].SetActive(!m_HeroToggle[1].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(1, 0) : false); // 전투 체크
			m_NewSpirte[6].SetActive(!m_HeroToggle[3].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(3, 0) : false); // 공동체 체크
			m_NewSpirte[5].SetActive(!m_HeroToggle[2].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(2, 0) : false); // 장비 체크
			m_NewSpirte[3].SetActive(!m_HeroToggle[0].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(0, 0) : false); // 성장 체크
			m_NewSpirte[7].SetActive(!m_HeroToggle[4].value? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(4, 0) : false); // 이벤트 체크
		}
	}
	
	/// <summary>
	/// Markers are refreshed before the range guard, so an out-of-range type still updates them but
	/// leaves the current tab and the panels untouched.
	/// </summary>
	private void SetMode(EACHIEVE_UI_TYPE eType)
	{
		SetNewSprite(eType);
		
		// Guard: the type minus one must be a valid m_Toggle index, the same indexing UpdateWindow
		// relies on.
		if((int)eType - 1 >= m_Toggle.Length)
		{
			return;
		}

		m_eToggleType = eType;
		
		m_DailyAchieveObj.SetActive(false); 
		m_WeekAchieveObj.SetActive(false); 
		m_HeroAchieveObj.SetActive(false); 
		
		switch(eType)
		{				
			case EACHIEVE_UI_TYPE.UI_DAILY:
				m_DailyAchieveObj.SetActive(true);
				GlobalUtill.GameObjectActive(m_DailyInitTimeLabel, true);
				GlobalUtill.GameObjectActive(m_WeekInitTimeLabel, false);
				SetDailyMode();
				break;
				
			case EACHIEVE_UI_TYPE.UI_WEEK:
				m_WeekAchieveObj.SetActive(true);
				GlobalUtill.GameObjectActive(m_DailyInitTimeLabel, false);
				GlobalUtill.GameObjectActive(m_WeekInitTimeLabel, true);
				SetWeekMode();
				break;
				
			case EACHIEVE_UI_TYPE.UI_HERO:
				m_HeroAchieveObj.SetActive(true);
				GlobalUtill.GameObjectActive(m_DailyInitTimeLabel, false);
				GlobalUtill.GameObjectActive(m_WeekInitTimeLabel, false);
				// Entering the hero tab through SetMode always starts on the growth category,
				// unlike UpdateWindow, which keeps the remembered one.
				SetHeroMode(EACHIEVE_HERO_TYPE.HEROACHV_GROWTH);
				break;
		}
	}

	/// <summary>
	/// Lazily instantiates the effect prefab once under m_DailyExchangePos at the local origin with
	/// unit scale; repeated true calls reuse the instance. False destroys it, so the next true
	/// makes a fresh one. If loading fails, nothing is stored and a later true call tries again.
	/// </summary>
	private void DailyExchangeParticle(bool active)
	{
		if(active)
		{
			if(null == m_DailyExchangeParticle)
			{
				UnityEngine.Object ResObjFX = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_PREFABS,"FX_Light_Achieve");
				if (null != ResObjFX)
				{
					m_DailyExchangeParticle = GameObject.Instantiate(ResObjFX);
					if (null != m_DailyExchangeParticle)
					{
						// Only a GameObject is reparented and placed; any other Object type stays
						// stored but unplaced.
						GameObject FxObj = m_DailyExchangeParticle as GameObject;
						if(null != FxObj)
						{
							FxObj.transform.parent = m_DailyExchangePos;
							FxObj.transform.localScale = Vector3.one;
							FxObj.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
		}
		else
		{
			if(null != m_DailyExchangeParticle)
			{
				GameObject.Destroy(m_DailyExchangeParticle);
				m_DailyExchangeParticle = null;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the daily tab: the progress bar and exchange state from the point balance, the
	/// labels, and one list item per daily definition, then sorts and redraws the grid.
	/// </summary>
	private void SetDailyMode()
	{
		// Both operands are cast to float so the ratio is not truncated: 30 points against a
		// minimum of 50 gives 0.6, not 0.
		m_DailyAchieve_Progress.value = (float)Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT) / (float) Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT).Value.ExchangeMinPoint;
		// A ratio of 1 or more (70 of 50) pins the bar full and enables exchange with its effect;
		// anything less disables both and removes the effect.
		if(m_DailyAchieve_Progress.value >= 1.0f)
		{	
			m_DailyAchieve_Progress.value = 1.0f;
        	m_DailyExchangeBtn.isEnabled = true;
			m_DailyExchangePos.gameObject.SetActive(true);
			DailyExchangeParticle(true);
        }	
		else
		{
			m_DailyExchangeBtn.isEnabled = false;
			m_DailyExchangePos.gameObject.SetActive(false);
			DailyExchangeParticle(false);
		}
		
		SPointDEF? PointDef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT);
		// Cleared first so the exchange label shows nothing when no point definition exists.
		m_ExchangeValue.text = string.Empty;
		if(PointDef.HasValue)
		{
			SB.Clear();
			// Shows balance over minimum, for example "30/50".
			SB.AppendFormat("{0}/{1}" , Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT), PointDef.Value.ExchangeMinPoint);
			m_DailyAchievePoint.text = SB.ToString();
			
			SB.Clear();
			// Interface text 217 is the format, and its argument is the minimum times the rate; a
			// minimum of 50 and a rate of 2 give 100.
			SB.AppendFormat(Global.DataMgr.GetInterFaceText(217),PointDef.Value.ExchangeMinPoint * PointDef.Value.ExchangeRate);
			m_ExchangeValue.text = SB.ToString();
		}		
		
		List<SAchieveDEF> achieveList = Global.DataMgr.GetAchieveDataByGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_DAILY, 0);
		m_DailyAhcieve_Grid.InitData(null);
		m_DailyAhcieve_Grid.ClearItem(false);
    	
		// With no daily definitions the grid stays empty but is still redrawn, so old cells
		// disappear.
		if (achieveList == null) 
		{
			m_DailyAhcieve_Grid.UpdateAllCellData();
			return;
		}
		
		for (int i = 0; i < achieveList.Count; ++i)
		{
			// A missing progress record means the achievement is not started; a definition whose
			// first process cannot be found is skipped.
			PacketDataDef.ACHIEVE_INFO? AchieveInfoDef = Global.AchieveMgr.GetAchieve(achieveList[i].Id);
			CAchieveDailyListData achieveData = new CAchieveDailyListData();
			
            SAchieveProcess? Process = Global.DataMgr.GetAchieveProcess(achieveList[i].ProcessId);
			if(!Process.HasValue) continue;
			
			// Not started: the target comes from the definition's first process, progress is 0 and
			// m_bRecvUpdate is set to 1.
			if (AchieveInfoDef == null)
			{
				achieveData.m_AchieveMaxExp = Process.Value.Progress;
				achieveData.m_AchieveCurExp = 0;
				achieveData.m_AchieveDefId = achieveList[i].Id;
				achieveData.m_ProcessId = achieveList[i].ProcessId;
                achieveData.m_AchieveName = Global.DataMgr.GetGameText(achieveList[i].NameId);
				achieveData.m_bRecvUpdate = 1;
			}
			else
			{
				// A record's ProcessId names the stage last recorded; when that stage has a
				// successor, the successor is shown as the next target. A record ProcessId of 0
				// keeps the definition's first process.
				if(AchieveInfoDef.Value.ProcessId != 0) 
				{
					Process = Global.DataMgr.GetAchieveProcess(AchieveInfoDef.Value.ProcessId);
					if(Process.Value.NextProcessId != 0)
					{
						Process = Global.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
					}
					if(!Process.HasValue) continue;
				}
        		// The current value is the recorded progress, measured against the target of the
        		// stage being shown.
        		achieveData.m_AchieveMaxExp = Process.Value.Progress;
				achieveData.m_AchieveCurExp = AchieveInfoDef.Value.Progress;
				achieveData.m_AchieveDefId = achieveList[i].Id;
				achieveData.m_ProcessId = Process.Value.ProcessId;
				achieveData.m_AchieveName = Global.DataMgr.GetGameText(achieveList[i].NameId);
				
				// On the last stage the flag is 1 only while the recorded stage is below it. With
				// stages 101, then 102 and no further stage: record 101 shows 102 and sets 1, and
				// record 102 shows 102 and sets 0. On earlier stages the flag is 1 once recorded
				// progress reaches the target.
				if(Process.Value.NextProcessId == 0)
				{
					achieveData.m_bRecvUpdate = 0;							
					
					if(AchieveInfoDef.Value.ProcessId < Process.Value.ProcessId)
						achieveData.m_bRecvUpdate = 1;
				}
				else
					achieveData.m_bRecvUpdate = (AchieveInfoDef.Value.Progress >= Process.Value.Progress) ? (byte)1 : (byte)0;							
			}
				
			m_DailyAhcieve_Grid.AddItem(achieveData, false);	
		}
		// Sorting replaces the grid items before the single redraw below.
		sortDailyAchieve();
		m_DailyAhcieve_Grid.UpdateAllCellData();
	}
	
	/// <summary>
	/// Builds the hero list for one category and checks only that category's toggle. It uses the
	/// same stage and flag rules as SetDailyMode, but formats names and leaves out some hidden
	/// items.
	/// </summary>
	private void SetHeroMode(EACHIEVE_HERO_TYPE eType)
	{
		m_eHeroAchieveToggleType = eType;
		List<SAchieveDEF> achieveList = Global.DataMgr.GetAchieveDataByCarecory((uint)eType, 0); // 영웅업적 분류
		
		ReSetHeroToggle();
		m_HeroToggle[(int)eType].value = true;
		
		m_HeroAhcieve_Grid.InitData(null);
		m_HeroAhcieve_Grid.ClearItem(true);
		
		if (achieveList == null) 
		{
			m_HeroAhcieve_Grid.UpdateAllCellData();
			return;
		}
		
		for (int i = 0; i < achieveList.Count; ++i)
		{
			PacketDataDef.ACHIEVE_INFO? AchieveInfoDef = Global.AchieveMgr.GetAchieve(achieveList[i].Id);
			CAchieveHeroListdata achieveData = new CAchieveHeroListdata();
			
			SAchieveProcess? Process = Global.DataMgr.GetAchieveProcess(achieveList[i].ProcessId);
			if(!Process.HasValue) continue;
			
			if (AchieveInfoDef == null)
			{
				achieveData.m_AchieveMaxExp = Process.Value.Progress;
				achieveData.m_AchieveCurExp = 0;
				achieveData.m_AchieveDefId = achieveList[i].Id;
				achieveData.m_ProcessId = achieveList[i].ProcessId;
                SB.Clear();
                // The name text is a format whose {0} receives the stage's Value, or its Progress
                // target when Value is 0 or less, with "n0" group separators: 1500 becomes "1,500"
                // under an English culture.
                if (Process.Value.Value <= 0)
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveList[i].NameId), string.Format("{0:n0}", Process.Value.Progress));
                else
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveList[i].NameId), string.Format("{0:n0}", Process.Value.Value));
				achieveData.m_AchieveName = SB.ToString();
                achieveData.m_bRecvUpdate = 1;
			}
			else
			{
				if(AchieveInfoDef.Value.ProcessId != 0) 
				{
					Process = Global.DataMgr.GetAchieveProcess(AchieveInfoDef.Value.ProcessId);
					if(Process.Value.NextProcessId != 0)
					{
						Process = Global.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
					}
					if(!Process.HasValue) continue;
				}
        		achieveData.m_AchieveMaxExp = Process.Value.Progress;
				achieveData.m_AchieveCurExp = AchieveInfoDef.Value.Progress;
				achieveData.m_AchieveDefId = achieveList[i].Id;
				achieveData.m_ProcessId = Process.Value.ProcessId;
				
				SB.Clear();
                if (Process.Value.Value <= 0)
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveList[i].NameId), string.Format("{0:n0}", Process.Value.Progress));
                else
				    SB.AppendFormat(Global.DataMgr.GetGameText(achieveList[i].NameId), string.Format("{0:n0}", Process.Value.Value));
				achieveData.m_AchieveName = SB.ToString();
				if(Process.Value.NextProcessId == 0)
				{
					achieveData.m_bRecvUpdate = 0;							
					
					if(AchieveInfoDef.Value.ProcessId < Process.Value.ProcessId)
						achieveData.m_bRecvUpdate = 1;
				}
				else
					achieveData.m_bRecvUpdate = (AchieveInfoDef.Value.Progress >= Process.Value.Progress) ? (byte)1 : (byte)0;							
			}
			// Items with the hide attribute bit are left out once they are on their last stage,
			// have reached the target and have flag 0, the same state the sort places in its last
			// band.
			if((achieveList[i].Attrib & (uint)EACHIEVE_ATTRIB.ACHIEVE_ATTRIB_HIDE) != 0)
			{
				if(achieveData.m_AchieveCurExp >= Process.Value.Progress)
				{
					if(Process.Value.NextProcessId == 0 && achieveData.m_bRecvUpdate == 0)
						continue;
				}
			}
			// Items are added in definition order; sortHeroAchieve reorders them.
			m_HeroAhcieve_Grid.AddItem(achieveData, false);	
		}
		sortHeroAchieve();
		m_HeroAhcieve_Grid.UpdateAllCellData();
	}
	
	/// <summary>
	/// Builds the week list with the same steps as the hero list, including name formatting and the
	/// hide attribute, but from the week group and without a category toggle.
	/// </summary>
	private void SetWeekMode()
	{
		List<SAchieveDEF> achieveList = Global.DataMgr.GetAchieveDataByGroup((ushort)ACHIEVE_GROUP.ACHIEVE_GRP_WEEK, 0);
		m_WeekAhcieve_Grid.InitData(null);
		m_WeekAhcieve_Grid.ClearItem(true);
		
		if (achieveList == null) 
		{
			m_WeekAhcieve_Grid.UpdateAllCellData();
			return;
		}
		
		for (int i = 0; i < achieveList.Count; ++i)
		{
			PacketDataDef.ACHIEVE_INFO? AchieveInfoDef = Global.AchieveMgr.GetAchieve(achieveList[i].Id);
			CAchieveHeroListdata achieveData = new CAchieveHeroListdata();
			
			SAchieveProcess? Process = Global.DataMgr.GetAchieveProcess(achieveList[i].ProcessId);
			if(!Process.HasValue) continue;
			
			if (AchieveInfoDef == null)
			{
				achieveData.m_AchieveMaxExp = Process.Value.Progress;
				achieveData.m_AchieveCurExp = 0;
				achieveData.m_AchieveDefId = achieveList[i].Id;
				achieveData.m_ProcessId = achieveList[i].ProcessId;
                SB.Clear();
                if (Process.Value.Value <= 0)
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveList[i].NameId), string.Format("{0:n0}", Process.Value.Progress));
                else
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveList[i].NameId), string.Format("{0:n0}", Process.Value.Value));
                achieveData.m_AchieveName = SB.ToString();
				achieveData.m_bRecvUpdate = 1;
			}
			else
			{
				if(AchieveInfoDef.Value.ProcessId != 0) 
				{
					Process = Global.DataMgr.GetAchieveProcess(AchieveInfoDef.Value.ProcessId);
					if(Process.Value.NextProcessId != 0)
					{
						Process = Global.DataMgr.GetAchieveProcess(Process.Value.NextProcessId);
					}
					if(!Process.HasValue) continue;
				}
        		achieveData.m_AchieveMaxExp = Process.Value.Progress;
				achieveData.m_AchieveCurExp = AchieveInfoDef.Value.Progress;
				achieveData.m_AchieveDefId = achieveList[i].Id;
				achieveData.m_ProcessId = Process.Value.ProcessId;
				
				SB.Clear();
                if (Process.Value.Value <= 0)
                    SB.AppendFormat(Global.DataMgr.GetGameText(achieveList[i].NameId), string.Format("{0:n0}", Process.Value.Progress));
                else
				    SB.AppendFormat(Global.DataMgr.GetGameText(achieveList[i].NameId), string.Format("{0:n0}", Process.Value.Value));
					achieveData.m_AchieveName = SB.ToString();
				if(Process.Value.NextProcessId == 0)
				{
					achieveData.m_bRecvUpdate = 0;							
					
					if(AchieveInfoDef.Value.ProcessId < Process.Value.ProcessId)
						achieveData.m_bRecvUpdate = 1;
				}
				else
					achieveData.m_bRecvUpdate = (AchieveInfoDef.Value.Progress >= Process.Value.Progress) ? (byte)1 : (byte)0;							
			}
			if((achieveList[i].Attrib & (uint)EACHIEVE_ATTRIB.ACHIEVE_ATTRIB_HIDE) != 0)
			{
				if(achieveData.m_AchieveCurExp >= Process.Value.Progress)
				{
					if(Process.Value.NextProcessId == 0 && achieveData.m_bRecvUpdate == 0)
						continue;
				}
			}
			m_WeekAhcieve_Grid.AddItem(achieveData, false);	
		}	
		sortWeekAchieve();
		m_WeekAhcieve_Grid.UpdateAllCellData();
	}
	
	/// <summary>
	/// Rebuilds the current tab only if the achievement id is one of its cells; 0, ids shown in
	/// other tabs and ids left out of the list are ignored.
	/// </summary>
	public void UpdateWindow(ushort iAchieveIdx)
	{
		bool bUpdate = false;
		
		if (iAchieveIdx != 0)
		{
			switch (m_eToggleType)
			{
				case EACHIEVE_UI_TYPE.UI_DAILY:
				{
					for (int i = 0; i < m_DailyAhcieve_Grid.MaxCellData; ++i)
					{
						CAchieveDailyListData pData = m_DailyAhcieve_Grid.GetCellData(i) as CAchieveDailyListData;
						if (pData != null && iAchieveIdx == pData.m_AchieveDefId)
						{
							bUpdate = true;
							break;
						}
					}
				}
				break;
				case EACHIEVE_UI_TYPE.UI_HERO:
				{
					for (int i = 0; i < m_HeroAhcieve_Grid.MaxCellData; ++i)
					{
						CAchieveHeroListdata pData = m_HeroAhcieve_Grid.GetCellData(i) as CAchieveHeroListdata;
						if (pData != null && iAchieveIdx == pData.m_AchieveDefId)
						{
							bUpdate = true;
							break;
						}
					}
				}
				break;
				case EACHIEVE_UI_TYPE.UI_WEEK:
				{
					for (int i = 0; i < m_WeekAhcieve_Grid.MaxCellData; ++i)
					{
						CAchieveHeroListdata pData = m_WeekAhcieve_Grid.GetCellData(i) as CAchieveHeroListdata;
						if (pData != null && iAchieveIdx == pData.m_AchieveDefId)
						{
							bUpdate = true;
							break;
						}
					}
				}
				break;
			}
		}
		
		if (bUpdate)
		{
			UpdateWindow();
		}
	}
	
	/// <summary>
	/// Checks the current tab's toggle, shows its panel and rebuilds its list, keeping the
	/// remembered hero category; markers and reset labels are not touched here.
	/// </summary>
	public void UpdateWindow()
	{
		m_Toggle[(int)m_eToggleType - 1].value = true;
		
		m_DailyAchieveObj.SetActive(false); 
		m_HeroAchieveObj.SetActive(false); 
		m_WeekAchieveObj.SetActive(false); 
		
		switch(m_eToggleType)
		{				
			case EACHIEVE_UI_TYPE.UI_DAILY:
			m_DailyAchieveObj.SetActive(true);
			SetDailyMode();
			break;
			
			case EACHIEVE_UI_TYPE.UI_WEEK:
			m_WeekAchieveObj.SetActive(true);
			SetWeekMode();
			break;
			
			case EACHIEVE_UI_TYPE.UI_HERO:
			m_HeroAchieveObj.SetActive(true);
			SetHeroMode(m_eHeroAchieveToggleType);
			break;
		}
	}
	
	/// <summary>
	/// Shows the top-right menu window again before hiding this one.
	/// </summary>
	public void OnBtnClose()
	{
		Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU ).SetActiveWindow( true );
		SetActiveWindow(false);
	}
	
	public void OnBtnDaily()
	{
		SetMode(EACHIEVE_UI_TYPE.UI_DAILY);
	}
	
	public void OnBtnHero()
	{
		SetMode(EACHIEVE_UI_TYPE.UI_HERO);
 	}
	
	/// <summary>
	/// Each category button rebuilds the list first, so when the markers are refreshed the new
	/// category's toggle is already on and its marker stays hidden.
	/// </summary>
	public void OnBtnGrowth()
	{
		SetHeroMode(EACHIEVE_HERO_TYPE.HEROACHV_GROWTH);
		SetNewSprite(EACHIEVE_UI_TYPE.UI_HERO);
	}
	
	public void OnBtnCombat()
	{
		SetHeroMode(EACHIEVE_HERO_TYPE.HEROACHV_COMBAT);
		SetNewSprite(EACHIEVE_UI_TYPE.UI_HERO);
	}
	
	public void OnBtnEquip()
	{
		SetHeroMode(EACHIEVE_HERO_TYPE.HEROACHV_EQUIP);
		SetNewSprite(EACHIEVE_UI_TYPE.UI_HERO);
	}
	
	public void OnBtnCommunity()
	{
		SetHeroMode(EACHIEVE_HERO_TYPE.HEROACHV_COMMUNITY);
		SetNewSprite(EACHIEVE_UI_TYPE.UI_HERO);
	}
		
	public void OnBtnEvent()
	{
		SetHeroMode(EACHIEVE_HERO_TYPE.HEROACHV_EVENT);
		SetNewSprite(EACHIEVE_UI_TYPE.UI_HERO);
	}
	
	/// <summary>
	/// Requests exchange of exactly the minimum amount (50 from a 70-point balance); below the
	/// minimum nothing is sent. The window is not refreshed here.
	/// </summary>
	public void OnBtnRecvcash()
	{
        var PointDef = Global.DataMgr.GetPointDef(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT);
        int CurPoint = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_DAILYACHIEVEPOINT);
		if (CurPoint >= PointDef.Value.ExchangeMinPoint)
		{
			Global.NetworkMgr.ReqExchangePoint((ushort)EPOINT_TYPE.POINT_DAILYACHIEVEPOINT, PointDef.Value.ExchangeMinPoint);
		}
	}
	
	/// <summary>
	/// UIToggle.current is the toggle raising the callback; calls from a toggle turning off are
	/// ignored, so only the newly checked tab switches mode.
	/// </summary>
	public void SetToggleHero()
	{
		if (UIToggle.current == null)
			return;
	
		if (!UIToggle.current.value)
			return;
		
		SetMode(EACHIEVE_UI_TYPE.UI_HERO);
	}
	
	public void SetToggleWeek()
	{
		if (UIToggle.current == null)
			return;
	
		if (!UIToggle.current.value)
			return;
		
		SetMode(EACHIEVE_UI_TYPE.UI_WEEK);
	}
	
	public void SetToggleDaily()
	{
		if (UIToggle.current == null)
			return;
	
		if (!UIToggle.current.value)
			return;
		
		SetMode(EACHIEVE_UI_TYPE.UI_DAILY);
	}
	
	/// <summary>
	/// Reads every hero cell, splits the cells into three bands and refills the grid in band order.
	/// First come reached targets that still have a next stage or flag 1, then unreached items,
	/// then last-stage items with flag 0. Cells whose definition or process can no longer be found
	/// are dropped.
	/// </summary>
	private void sortHeroAchieve()
	{
		List<CAchieveHeroListdata> completeList = new List<CAchieveHeroListdata>();
		List<CAchieveHeroListdata> incompleteList = new List<CAchieveHeroListdata>();
		List<CAchieveHeroListdata> completeOverList = new List<CAchieveHeroListdata>();
		
		for (int i = 0; i < m_HeroAhcieve_Grid.MaxCellData; ++i)
		{
			CAchieveHeroListdata data = m_HeroAhcieve_Grid.GetCellData(i) as CAchieveHeroListdata;
			SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(data.m_AchieveDefId);
			SAchieveProcess? Process = Global.DataMgr.GetAchieveProcess(data.m_ProcessId);
			if(!AchieveDef.HasValue) continue;
			if(!Process.HasValue) continue;
			
			if(data.m_AchieveCurExp >= Process.Value.Progress)
			{
				if(Process.Value.NextProcessId == 0 && data.m_bRecvUpdate == 0)
				{
					completeOverList.Add(data);
				}
				else
				{
					completeList.Add(data);
				}
			}
			else
			{
				incompleteList.Add(data);
			}
		}	
		completeList.Sort(CompareHeroAchieve);
		incompleteList.Sort(CompareHeroAchieve);
		completeOverList.Sort(CompareHeroAchieve);
		
		m_HeroAhcieve_Grid.ClearItem(false);
		for(int i = 0; i < completeList.Count; ++i)
		{
			m_HeroAhcieve_Grid.AddItem(completeList[i], false);
		}
		
		for(int i = 0; i < incompleteList.Count; ++i)
		{
			m_HeroAhcieve_Grid.AddItem(incompleteList[i], false);
		}
		
		for(int i = 0; i < completeOverList.Count; ++i)
		{
			m_HeroAhcieve_Grid.AddItem(completeOverList[i], false);
		}
	}
	
	/// <summary>
	/// Uses the same banding and order as sortHeroAchieve, for daily cells.
	/// </summary>
	private void sortDailyAchieve()
	{
		List<CAchieveDailyListData> completeList = new List<CAchieveDailyListData>();
		List<CAchieveDailyListData> incompleteList = new List<CAchieveDailyListData>();
		List<CAchieveDailyListData> completeOverList = new List<CAchieveDailyListData>();
		
		for (int i = 0; i < m_DailyAhcieve_Grid.MaxCellData; ++i)
		{
			CAchieveDailyListData data = m_DailyAhcieve_Grid.GetCellData(i) as CAchieveDailyListData;
			SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(data.m_AchieveDefId);
			SAchieveProcess? Process = Global.DataMgr.GetAchieveProcess(data.m_ProcessId);
			if(!AchieveDef.HasValue) continue;
			if(!Process.HasValue) continue;
			
			if(data.m_AchieveCurExp >= Process.Value.Progress)
			{
				if(Process.Value.NextProcessId == 0 && data.m_bRecvUpdate == 0)
				{
					completeOverList.Add(data);
				}
				else
				{
					completeList.Add(data);
				}
			}
			else
			{
				incompleteList.Add(data);
			}
		}	
		completeList.Sort(CompareDailyAchieve);
		incompleteList.Sort(CompareDailyAchieve);
		completeOverList.Sort(CompareDailyAchieve);
		
		m_DailyAhcieve_Grid.ClearItem(false);
		for(int i = 0; i < completeList.Count; ++i)
		{
			m_DailyAhcieve_Grid.AddItem(completeList[i], false);
		}
		
		for(int i = 0; i < incompleteList.Count; ++i)
		{
			m_DailyAhcieve_Grid.AddItem(incompleteList[i], false);
		}
		
		for(int i = 0; i < completeOverList.Count; ++i)
		{
			m_DailyAhcieve_Grid.AddItem(completeOverList[i], false);
		}
	}
	
	/// <summary>
	/// Uses the same banding and order for week cells, which share the hero list data type and
	/// comparer.
	/// </summary>
	private void sortWeekAchieve()
	{
		List<CAchieveHeroListdata> completeList = new List<CAchieveHeroListdata>();
		List<CAchieveHeroListdata> incompleteList = new List<CAchieveHeroListdata>();
		List<CAchieveHeroListdata> completeOverList = new List<CAchieveHeroListdata>();
		
		for (int i = 0; i < m_WeekAhcieve_Grid.MaxCellData; ++i)
		{
			CAchieveHeroListdata data = m_WeekAhcieve_Grid.GetCellData(i) as CAchieveHeroListdata;
			SAchieveDEF? AchieveDef = Global.DataMgr.GetAchieveDef(data.m_AchieveDefId);
			SAchieveProcess? Process = Global.DataMgr.GetAchieveProcess(data.m_ProcessId);
			if(!AchieveDef.HasValue) continue;
			if(!Process.HasValue) continue;
			
			if(data.m_AchieveCurExp >= Process.Value.Progress)
			{
				if(Process.Value.NextProcessId == 0 && data.m_bRecvUpdate == 0)
				{
					completeOverList.Add(data);
				}
				else
				{
					completeList.Add(data);
				}
			}
			else
			{
				incompleteList.Add(data);
			}
		}	
		completeList.Sort(CompareHeroAchieve);
		incompleteList.Sort(CompareHeroAchieve);
		completeOverList.Sort(CompareHeroAchieve);
		
		m_WeekAhcieve_Grid.ClearItem(false);
		for(int i = 0; i < completeList.Count; ++i)
		{
			m_WeekAhcieve_Grid.AddItem(completeList[i], false);
		}
		
		for(int i = 0; i < incompleteList.Count; ++i)
		{
			m_WeekAhcieve_Grid.AddItem(incompleteList[i], false);
		}
		
		for(int i = 0; i < completeOverList.Count; ++i)
		{
			m_WeekAhcieve_Grid.AddItem(completeOverList[i], false);
		}
	}
	
	/// <summary>
	/// Orders ascending by achievement id, then by process id: ids 7 and 3 put 3 first, and equal
	/// ids with processes 12 and 11 put 11 first. The first parameter is the left operand despite
	/// its name.
	/// </summary>
	private int CompareHeroAchieve(CAchieveHeroListdata rhs, CAchieveHeroListdata lhs)
	{
		if (rhs.m_AchieveDefId < lhs.m_AchieveDefId) return -1;
        else if (rhs.m_AchieveDefId > lhs.m_AchieveDefId) return 1;

        if (rhs.m_ProcessId < lhs.m_ProcessId) return -1;
        else if (rhs.m_ProcessId > lhs.m_ProcessId) return 1;

        return 0;
	}
	
	/// <summary>
	/// Uses the same ordering as CompareHeroAchieve, for daily cells.
	/// </summary>
	private int CompareDailyAchieve(CAchieveDailyListData rhs, CAchieveDailyListData lhs)
	{
		if (rhs.m_AchieveDefId < lhs.m_AchieveDefId) return -1;
        else if (rhs.m_AchieveDefId > lhs.m_AchieveDefId) return 1;

        if (rhs.m_ProcessId < lhs.m_ProcessId) return -1;
        else if (rhs.m_ProcessId > lhs.m_ProcessId) return 1;

        return 0;
	}
	
	/// <summary>
	/// Runs until stopped, once per end of frame: sets which reset label is visible for the current
	/// tab, then formats the remaining time.
	/// </summary>
	System.Collections.IEnumerator Co_Update()
	{		
		// One wait object is reused for every yield.
		WaitForEndOfFrame Wait = new WaitForEndOfFrame();
		while(true)
		{
			switch (m_eToggleType)
			{
				case EACHIEVE_UI_TYPE.UI_DAILY:
					GlobalUtill.GameObjectActive(m_DailyInitTimeLabel, true);
					GlobalUtill.GameObjectActive(m_WeekInitTimeLabel, false);
				break;
				
				case EACHIEVE_UI_TYPE.UI_WEEK:
					GlobalUtill.GameObjectActive(m_DailyInitTimeLabel, false);
					GlobalUtill.GameObjectActive(m_WeekInitTimeLabel, true);
				break;
				
				case EACHIEVE_UI_TYPE.UI_HERO:
					GlobalUtill.GameObjectActive(m_DailyInitTimeLabel, false);
					GlobalUtill.GameObjectActive(m_WeekInitTimeLabel, false);
				break;
			}
			
			// Hours, Minutes and Seconds are TimeSpan components, so whole days are not shown:
			// 90061 seconds (1 day 1:01:01) prints 01:01:01.
			float InitTime = Global.AchieveMgr.GetDailyAchieveInitTime();
			if(InitTime > 0.0f)
			{
				TimeSpan Remaintime = TimeSpan.FromSeconds(InitTime);   
				int Hour	= Remaintime.Hours; 
				int Min		= Remaintime.Minutes; 
				int Sec		= Remaintime.Seconds; 
				m_DailyInitTimeLabel.text = string.Format("{0}  {1:00}:{2:00}:{3:00}",Global.DataMgr.GetInterFaceText(4410),Hour,Min,Sec);
				// When the week value is above 0, it is inserted, followed by interface text 79,
				// before the same hours, minutes and seconds taken from the daily time.
				if(Global.AchieveMgr.GetWeekAchieveInitTime() > 0)
					m_WeekInitTimeLabel.text = string.Format("{0}  {1}{5} {2:00}:{3:00}:{4:00}",Global.DataMgr.GetInterFaceText(4420),Global.AchieveMgr.GetWeekAchieveInitTime(),Hour,Min,Sec,Global.DataMgr.GetInterFaceText(79));
				else
					m_WeekInitTimeLabel.text = string.Format("{0}  {1:00}:{2:00}:{3:00}",Global.DataMgr.GetInterFaceText(4420),Hour,Min,Sec);
			}		
			else
			{
				// With no positive daily time, both labels are blanked, including the week label.
				m_DailyInitTimeLabel.text = string.Empty;
				m_WeekInitTimeLabel.text = string.Empty;
			}
				
			yield return Wait;
		}
	}
}
