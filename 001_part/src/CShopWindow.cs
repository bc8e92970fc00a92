/*
 * Runs a cash shop window whose tabs, red dots and item list follow the selection held in
 * m_eShopType and m_eShopCategoryType. Activation resets that selection, shows a waiting indicator
 * and requests the cash item event list. Its answer, AnsCashItemEventList, rebuilds the tab
 * buttons from the cash shop table. Picking a tab with SetShopUI stores the selection and requests
 * that category's items. AnsCashItemList then sends the answer by category to the month-pay
 * sub-window, the growth-plan sub-window or the main reuse grid, and refreshes the highlights and
 * red dots. Purchase results come back through CompleteBuy, which updates event counts, reset
 * times and existing cells in place.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CShopWindow : CWindow
{
	public GameObject 			m_ScrollObj;
	/// <summary>
	/// Main grid; AnsCashItemList fills it with CCashShopCellData entries of three cell types:
	/// event count, character event and product.
	/// </summary>
	public UIReuseGrid			m_Grid;

	public GameObject			m_ScrollLimitedObj;
	/// <summary>
	/// Limited grid and its scroll object; AnsCashItemList_Limited is the only method here that
	/// fills them.
	/// </summary>
	public UIReuseGrid			m_LimitedGrid;

	/// <summary>
	/// Parallel to m_ShopBtns: entry i shows on button i while that tab's category event still has
	/// purchases left (Count &lt; MaxCount).
	/// </summary>
	public GameObject[] 		m_EventMark		= null;			// Reddot
	/// <summary>
	/// Parallel to m_ShopBtns: entry i shows when a linked character event reward is on standby, or
	/// an achievement reward for the growth-cash tab.
	/// </summary>
	public GameObject[] 		m_BtnNewSprite	= null;

	/// <summary>
	/// Filled in order by InitBtn; each button stores its SCashShopDef as a boxed nullable in
	/// m_TempData, which CheckBtnState and OnShopBtnClick read back.
	/// </summary>
	public CButtonControl[] 	m_ShopBtns;

	public CMounthPayWindow		m_MounthPayWin;
	public CGrowthPlanWindow	m_GrowthPlanWin;

	/// <summary>
	/// Current selection. AnsCashItemList compares incoming answers against it, so a late answer
	/// for another category is not drawn.
	/// </summary>
	public ECASHSHOP_TYPE 		m_eShopType = ECASHSHOP_TYPE.ECST_FEATURED_ITEMS;
	public ECASHSHOP_CATEGORY_TYPE m_eShopCategoryType = ECASHSHOP_CATEGORY_TYPE.ECSCT_NONE;

	/// <summary>
	/// 0 means no target. CalcGridPosition reads it after the next grid build, and AnsCashItemList
	/// clears it, so a target applies to one answer only.
	/// </summary>
	private ushort				m_SelectGridCashProductID = 0;          //  그리드 선택 되어져야 하는 CashproductId

	/// <summary>
	/// True after SetShopUI's request was refused; the next event list answer re-sends the request.
	/// </summary>
	private bool  				m_IsSyncCash		= false;		// 계정경고 그리드선택 효과 방지

	protected override void InitWindow()
	{
		// Runs once at window init, before any answer fills the grid.
		m_Grid.InitData (null);
	}

	public override void OnActive(bool bActive)
	{
		if (bActive)
		{
			// Only the selection is reset here; the visible UI is reset when the event list answer
			// arrives.
			Clear();

			// The waiting window blocks input until AnsCashItemEventList stops it.
			Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
			Global.NetworkMgr.ReqCashItemEventList( ushort.MaxValue );
		}
	}

	// Cash Event
	public void AnsCashItemEventList()
	{
		Global.WindowMgr.WaitingWindow.Stop(0);
		
		// ClearUI runs before InitBtn so old sub-windows and red dots are hidden before the
		// buttons are rebuilt.
		ClearUI();
		InitBtn();
		if( IsSyncCash )
		{
			// Cleared before SetShopUI so that a second refusal can set it again.
			IsSyncCash = false;
			// Uses the stored selection, which the IsSyncCash setter may already have moved from
			// the external-store tab to the featured tab.
			SetShopUI( m_eShopType , m_eShopCategoryType );
		}
	}

	// Window Data Clear
	private void Clear()
	{
		m_eShopType 		= ECASHSHOP_TYPE.ECST_FEATURED_ITEMS;
		m_eShopCategoryType = ECASHSHOP_CATEGORY_TYPE.ECSCT_NONE;
	}

	// UI Clear
	private void ClearUI()
	{
		m_MounthPayWin.SetActiveWindow( false );
		m_GrowthPlanWin.SetActiveWindow( false );

		m_ScrollObj.SetActive (false);

		// Red dots are hidden here without bounds checks against m_ShopBtns; CheckBtnState turns
		// them back on later.
		for( int i = 0; i < m_EventMark.Length; i++ )  //  eventboard ReddotObj 끄기
		{
			if( m_EventMark[i].activeSelf )
			{
				m_EventMark[i].SetActive(false);
			}
		}
		for( int i = 0; i < m_BtnNewSprite.Length; i++ )  //  btn newbord ReddotObj 끄기
		{
			if( m_BtnNewSprite[i].activeSelf )
			{
				m_BtnNewSprite[i].SetActive(false);
			}
		}
	}

	// UI Button Init
	private void InitBtn()
	{
		// Btn Data Init
		for(int i=0; i<m_ShopBtns.Length; ++i)
		{
			// Every button is hidden first, so buttons past the new count stay hidden.
			if( m_ShopBtns[i].gameObject.activeSelf )
			{
				m_ShopBtns[i].gameObject.SetActive(false);
			}
		}
		
		// Get Data
		Dictionary<ushort, List<SCashShopDef>> CashShopDic = IGlobal.DataMgr.GetCashShopDic();
		
		// Btn Data Set
		int cnt = 0;
		for( Dictionary<ushort, List<SCashShopDef>>.Enumerator CashShopData = CashShopDic.GetEnumerator(); CashShopData.MoveNext(); )
		{
			for(int i=0; i<CashShopData.Current.Value.Count; ++i )
			{
				// Wrapped as a nullable so m_TempData can later be cast back to SCashShopDef?.
				SCashShopDef? Data = CashShopData.Current.Value[i];
				
				// 비공개 Tab 체크
				if( 0 != (Data.Value.Attrib & 1) )
				{
					// 활성 조건
					if( Global.HERO.ObjectInfo.m_Lev < 15 ||
						null == Global.CashShopMgr.GetCashItemEventInfo( Data.Value.Category ) ||
						Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.GUEST )
					{
						continue;
					}
				}
				
				// Definitions beyond the number of buttons are dropped; the loop still walks the
				// rest.
				if( cnt >= m_ShopBtns.Length )
				{
					continue;
				}
				
				m_ShopBtns[cnt].gameObject.SetActive(true);
				m_ShopBtns[cnt].SetText( Data.Value.ToolTipId );
				// The definition is stored on the button so a click can rebuild the request from
				// it.
				m_ShopBtns[cnt].m_TempData = Data;
				cnt++;
			}
		}
	}

	// Btn State Check
	private void CheckBtnState(ECASHSHOP_TYPE _eType, ECASHSHOP_CATEGORY_TYPE _eCategoryType)
	{
		for(int i=0; i<m_ShopBtns.Length; i++)
		{
			// The parameterless CheckBtnState below clears this again and decides which red dots
			// to show.
			m_BtnNewSprite[i].SetActive(false);

			// Casting a null m_TempData to a nullable gives null, so a button that never got data
			// fails the HasValue test.
			SCashShopDef? Data = (SCashShopDef?)m_ShopBtns[i].m_TempData;
			
			if( m_ShopBtns[i].gameObject.activeSelf && Data.HasValue )
			{
				// Tab NewShoppingCart Effect
				if( (ushort)_eType == Data.Value.Id && (ushort)_eCategoryType == Data.Value.Category )
				{
					m_ShopBtns[i].SetHighlight(true);
					m_ShopBtns[i].m_Label.color = Color.white;
				}
				else
				{
					m_ShopBtns[i].SetHighlight(false);
					m_ShopBtns[i].m_Label.color = Color.gray;
				}
			}
			else
			{
				// Buttons without data are hidden, so the red-dot pass below skips them.
				m_ShopBtns[i].gameObject.SetActive(false);
			}
		}
		
		// Red dots depend on the selection just applied, so they are computed after the highlight
		// pass.
		CheckBtnState();
	}

	// Cash Event - Shop Btn Overlab
	private void CheckBtnState()
	{
		// Both markers are reset for each button before they are recomputed, so a dot never
		// outlives its condition.
		for(int i = 0; i < m_ShopBtns.Length; i++)
		{
			if( i < m_BtnNewSprite.Length )  //  btn newbord ReddotObj 끄기
			{
				m_BtnNewSprite[i].SetActive(false);
			}
			if( i < m_EventMark.Length )  //  eventboard ReddotObj 끄기
			{
				m_EventMark[i].SetActive(false);
			}

			SCashShopDef? Data = (SCashShopDef?)m_ShopBtns[i].m_TempData;
			
			if( m_ShopBtns[i].gameObject.activeSelf && Data.HasValue )
			{
				// The selected tab never gets a red dot; only other tabs are checked.
				if( (ushort)m_eShopCategoryType != Data.Value.Category )
				{
					// Cash Event Reward Btn Effect
					switch( (ECASHSHOP_CATEGORY_TYPE)Data.Value.Category )
					{
						case ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS:
						case ECASHSHOP_CATEGORY_TYPE.ECSCT_DAILY_TOP_DEALS:
						case ECASHSHOP_CATEGORY_TYPE.ECSCT_WEEKLY_TOP_DEALS:
						case ECASHSHOP_CATEGORY_TYPE.ECSCT_ALL_OCCASION_BUNDLE:
						case ECASHSHOP_CATEGORY_TYPE.ECSCT_SPECIALPACK_TAB_FIXED_DATE_YEAR:
						case ECASHSHOP_CATEGORY_TYPE.ECSCT_SPECIALPACK_TAB:
						case ECASHSHOP_CATEGORY_TYPE.ECSCT_ENCHANT:
						case ECASHSHOP_CATEGORY_TYPE.ECSCT_EVOLUTION:
						{
							PacketDataDef.CASHSHOPITEMEVENT? sEvent = Global.CashShopMgr.GetCashItemEventInfo( Data.Value.Category );
							// For example, Count 2 of MaxCount 3 shows the mark, while 3 of 3
							// hides it. A missing event shows nothing.
							if( sEvent.HasValue && sEvent.Value.Count < sEvent.Value.MaxCount && i < m_EventMark.Length )
							{
								m_EventMark[i].SetActive(true);  //ReddotObj 켜기
							}

							List<SCashShopCategoryEvent> CategoryEventList = IGlobal.DataMgr.GetCashShopCategoryEvent( Data.Value.Category );
							if( CategoryEventList != null )
							{
								// One standby reward among the linked character events is enough
								// to show the new sprite.
								for( int j = 0; j < CategoryEventList.Count; j++ )
								{
									if( Global.EventMgr.IsCharacterEventRecvStandby( CategoryEventList[j].CharacterEventId ) && i < m_BtnNewSprite.Length )
									{
										m_BtnNewSprite[i].SetActive(true);
									}
								}
							}

						}
						break;

						case ECASHSHOP_CATEGORY_TYPE.ECSCT_GROWTH_CASH_ACHIEVE:
						{
							if( Global.AchieveMgr.IsRecvStanbyProcess(1) && i < m_BtnNewSprite.Length )
							{
								m_BtnNewSprite[i].SetActive(true);
							}

						}
						break;

						// Other categories, including the external-store tab, never get markers.
						default:
						{
						}
						break;
					}
				}
			}
		}
	}

	// Set Shop Window
	public void SetShopUI( ECASHSHOP_TYPE eType, ECASHSHOP_CATEGORY_TYPE eCategoryType )
	{
		// Stored before the request so AnsCashItemList's category check accepts the answer.
		m_eShopType = eType;
		m_eShopCategoryType = eCategoryType;
		
		// The grid is emptied at once so the old tab's cells are not shown while the new list
		// loads.
		m_Grid.ClearItem(true);

		Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
		// Refused while the tab data (the event list OnActive asks for) holds the CASH lock: its
		// answer then asks for this category (IsSyncCash).
		if( !Global.NetworkMgr.ReqCashItemList( (ushort)m_eShopType, (ushort)m_eShopCategoryType ) )
		{
			IsSyncCash = true;
		}
	}

	// Cash Shop SetPosition
	public void SetShopUIPosition( ushort cashProductID )
	{
		// Only stored. It is used by the next main-grid build, so call it before SetShopUI. For
		// the sub-window categories it is discarded unused.
		m_SelectGridCashProductID = cashProductID;
	}

	#region Button_Event

	// Btn Click
	public void OnShopBtnClick(CButtonControl BtnCtrl)
	{
		// Null guard for clicks that come without a button.
		if( null == BtnCtrl )
		{
			return;
		}
		
		if( BtnCtrl.gameObject.activeSelf )
		{
			SCashShopDef? Data = (SCashShopDef?)BtnCtrl.m_TempData;
			
			if( Data.HasValue )
			{
				// Teltalio Button
				if( Data.Value.Category == (ushort)ECASHSHOP_CATEGORY_TYPE.ECSCT_TELTALIO )
				{
					// The external-store tab opens through OnOpenTeltalio and requests no item
					// list.
					OnOpenTeltalio( (ECASHSHOP_TYPE)Data.Value.Id, (ECASHSHOP_CATEGORY_TYPE)Data.Value.Category );
					return;
				}
				
				// 현재 버튼이랑 같은 버튼 클릭
				if( (int)m_eShopType == Data.Value.Id )
				{
					if( (int)m_eShopCategoryType == Data.Value.Category )
					{
						return;
					}
				}
				
				SetShopUI( ( ECASHSHOP_TYPE )Data.Value.Id, ( ECASHSHOP_CATEGORY_TYPE )Data.Value.Category );
			}
		}
	}

	#endregion

	#region Set Shop List

	// Ans - CashItemList
	public void AnsCashItemList(ushort Category, PacketDataDef.CASHSHOPITEM[] CashItem)
	{
		// Answers for a category that is no longer selected are dropped, but the buttons below are
		// still refreshed.
		if((ushort)m_eShopCategoryType == Category)
		{
			switch( (ECASHSHOP_CATEGORY_TYPE)Category )
			{
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_SPECIALPACK_TAB_FIXED_DATE_YEAR: 
				AnsCashItemListMounth( CashItem );
				break;
				
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_GROWTH_CASH_ACHIEVE:
				AnsCashItemListAchieve( CashItem );
				break;
				
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_DAILY_TOP_DEALS:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_WEEKLY_TOP_DEALS:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_ALL_OCCASION_BUNDLE:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_SPECIALPACK_TAB:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_ENCHANT:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_EVOLUTION:
				AnsCashItemList( CashItem );
				break;
				
			// Categories with no list view, such as the external-store tab, hide every content
			// area.
			default:
				{
					if( m_MounthPayWin.gameObject.activeSelf )
					{
						m_MounthPayWin.SetActiveWindow( false );
					}
					if( m_GrowthPlanWin.gameObject.activeSelf )
					{
						m_GrowthPlanWin.SetActiveWindow( false );
					}
					if( m_ScrollObj.activeSelf )
					{
						m_ScrollObj.SetActive(false);
					}
				}
				break;
			}
		}
		
		CheckBtnState( m_eShopType, m_eShopCategoryType );

		// 정렬 해지
		if( m_SelectGridCashProductID != 0 )
		{
			m_SelectGridCashProductID = 0;
		}
	}
	
	// Ans - CashItemList - Month Payback
	private void AnsCashItemListMounth(PacketDataDef.CASHSHOPITEM [] CashItem)
	{
		// Only one content area stays visible: the month-pay sub-window is shown and the others
		// are hidden before the list is forwarded.
		if( !m_MounthPayWin.gameObject.activeSelf )
		{
			m_MounthPayWin.SetActiveWindow( true );
		}
		if( m_GrowthPlanWin.gameObject.activeSelf )
		{
			m_GrowthPlanWin.SetActiveWindow( false );
		}
		if( m_ScrollObj.activeSelf )
		{
			m_ScrollObj.SetActive(false);
		}
		
		m_MounthPayWin.AnsCashItemList( CashItem );
	}
	
	// Ans - CashItemList - Achieve
	private void AnsCashItemListAchieve(PacketDataDef.CASHSHOPITEM [] CashItem)
	{
		if( m_MounthPayWin.gameObject.activeSelf )
		{
			m_MounthPayWin.SetActiveWindow( false );
		}
		// Same pattern as the month-pay case, with the growth-plan sub-window as the one shown.
		if( !m_GrowthPlanWin.gameObject.activeSelf )
		{
			m_GrowthPlanWin.SetActiveWindow( true );
		}
		if( m_ScrollObj.activeSelf )
		{
			m_ScrollObj.SetActive(false);
		}
		
		m_GrowthPlanWin.AnsCashItemList( CashItem );
	}
	
	// Ans - CashItemList - Limited ( Temp )
	private void AnsCashItemList_Limited(PacketDataDef.CASHSHOPITEM [] CashItem)
	{
		if( m_MounthPayWin.gameObject.activeSelf )
		{
			m_MounthPayWin.SetActiveWindow( false );
		}
		if( m_GrowthPlanWin.gameObject.activeSelf )
		{
			m_GrowthPlanWin.SetActiveWindow( false );
		}
		if( m_ScrollObj.activeSelf )
		{
			m_ScrollObj.SetActive(false);
		}
		
		if( !m_ScrollLimitedObj.activeSelf )
		{
			m_ScrollLimitedObj.SetActive(true);
		}
		
		// Scrolling is stopped before clearing so the grid does not keep moving over removed
		// items.
		m_LimitedGrid.m_ReuseScrollView.StopScroll();
		m_LimitedGrid.ClearItem(false);
		
		if( CashItem != null )
		{
			for(int i = 0; i < CashItem.Length; i++)
			{
				// Keeps only external-store category items whose product exists and has the 4 bit
				// set in Attrib.
				if( CashItem[i].Category != (ushort)ECASHSHOP_CATEGORY_TYPE.ECSCT_TELTALIO )
				{
					continue;
				}
				
				// Product
				SCashProduct? ProductData = IGlobal.DataMgr.GetCashProduct( CashItem[i].ProductId );
				if( !ProductData.HasValue )
				{
					continue;
				}
				
				if( 0 == ( ProductData.Value.Attrib & 4 ) )
				{
					continue;
				}
				
				CCashShopCellLimitedData Data = new CCashShopCellLimitedData();
				Data.m_Win = this;
				Data.m_ShopItem = CashItem[i];
				Data.m_ProductData = ProductData;
				
				// Items are added without refreshing; a single UpdateAllCellData refreshes the
				// grid afterward.
				m_LimitedGrid.AddItem(Data, false);
			}
		}
		
		m_LimitedGrid.UpdateAllCellData();
	}
	
	// Ans - CashItemList - Level
	private void AnsCashItemList(PacketDataDef.CASHSHOPITEM [] CashItem)
	{
		if( m_MounthPayWin.gameObject.activeSelf )
		{
			m_MounthPayWin.SetActiveWindow( false );
		}
		if( m_GrowthPlanWin.gameObject.activeSelf )
		{
			m_GrowthPlanWin.SetActiveWindow( false );
		}
		if( m_ScrollLimitedObj.activeSelf )
		{
			m_ScrollLimitedObj.SetActive(false);
		}
		
		if( !m_ScrollObj.activeSelf )
		{
			m_ScrollObj.SetActive(true);
		}
		
		m_Grid.m_ReuseScrollView.StopScroll();
		m_Grid.ClearItem(false);
		
		// CashEvent Count
		PacketDataDef.CASHSHOPITEMEVENT? EventCountData = Global.CashShopMgr.GetCashItemEventInfo( (ushort)m_eShopCategoryType );
		// The cell order is the event-count cell first (only while Count < MaxCount), then one
		// cell for each character event EventMgr still knows, then the grouped product cells.
		if( EventCountData.HasValue )
		{
			if( EventCountData.Value.Count < EventCountData.Value.MaxCount )
			{
				CCashShopCellData SendData = new CCashShopCellData();
				SendData.m_eCellType = ECASHSHOP_CELL_TYPE.CST_CASH_EVENT_COUNT;
				SendData.m_Win = this;
				SendData.m_GroupId = 0;
				SendData.m_Product = null;
				SendData.m_EventInfo = null;
				
				m_Grid.AddItem( SendData, false );
			}
		}

		// CashEvent Data
		List<SCashShopCategoryEvent> CategoryEventList = IGlobal.DataMgr.GetCashShopCategoryEvent( (ushort)m_eShopCategoryType );
		if( CategoryEventList != null )
		{
			for( int j = 0; j < CategoryEventList.Count; j++ )
			{
				SCharacterEventInfo? EventCharacterData = Global.EventMgr.GetCharacterEventInfo( CategoryEventList[j].CharacterEventId );
				// Character events that EventMgr no longer returns get no cell.
				if( EventCharacterData.HasValue )
				{
					CCashShopCellData SendData = new CCashShopCellData();
					SendData.m_eCellType = ECASHSHOP_CELL_TYPE.CST_CASH_EVENT;
					SendData.m_Win = this;
					SendData.m_GroupId = 0;
					SendData.m_Product = null;
					SendData.m_EventInfo = EventCharacterData.Value;
					
					m_Grid.AddItem( SendData, false );
				}
			}
		}

		// CashItem
		if( CashItem != null )
		{
			List<CCashShopCellData> CashShopCategoryList = new List<CCashShopCellData>();
			
			for(int i = 0; i < CashItem.Length; i++)
			{
				// Product
				SCashProduct? ProductData = IGlobal.DataMgr.GetCashProduct( CashItem[i].ProductId );
				// Products missing from the table or lacking an item list are skipped.
				if( !ProductData.HasValue )
				{
					continue;
				}
				
				// ProductItemList
				List<SCashProductitemList> ProductItemData = IGlobal.DataMgr.GetCashProductItemList( CashItem[i].ProductId );
				if( ProductItemData == null )
				{
					continue;
				}
				
				// Merges the product into CashShopCategoryList by GroupId before any product cell
				// is added to the grid.
				SetCategoryList(ProductData, ProductItemData, CashItem[i], ref CashShopCategoryList );
			}
			
			// Set Category List
			for( int i = 0; i < CashShopCategoryList.Count; i++ )
			{
				m_Grid.AddItem( CashShopCategoryList[i], false );
			}
		}
		
		m_Grid.UpdateAllCellData();
		// Runs after UpdateAllCellData so the cell data exist to search and scroll to.
		CalcGridPosition();
	}

	// List Click
	private void CalcGridPosition()
	{
		// Does nothing unless SetShopUIPosition stored a target.
		if( m_SelectGridCashProductID == 0 )
		{
			return;
		}
		
		int tmpIndex = -1;
		List<IReuseCellData> Datas = m_Grid.DataList;
		for(int i = 0; i < Datas.Count; ++i)
		{
			CCashShopCellData Data = Datas[i] as CCashShopCellData;
			if( Data != null && Data.m_Product != null )
			{
				for(int j = 0; j < Data.m_Product.Count; j++)
				{
					// ProductData.Value is safe here because SetCategoryList adds only products
					// whose ProductData has a value.
					if( Data.m_Product[j].ProductData.Value.Id == m_SelectGridCashProductID )
					{
						tmpIndex = Data.Index;
						break;
					}
				}
			}
			
			if( tmpIndex != -1 )
			{
				break;
			}
		}
		
		if( tmpIndex != -1 )
		{
			// The grid is scrolled to the target so its cell is bound to a pooled cell before the
			// click pass below.
			m_Grid.SetPostion( tmpIndex );
		}
		
		// Cleared whether or not it was found, so the target is tried only once.
		m_SelectGridCashProductID = 0;
		
		UIReuseScrollViewCell[] cellData = m_Grid.CellListData;
		// Only MaxCellList pooled cells exist; the first one bound to the found index is clicked.
		for(int i = 0; i < m_Grid.MaxCellList; ++i)
		{
			CCashShopCell Cell = cellData[i].GetComponent<CCashShopCell>();
			if( Cell != null && Cell.m_Data != null && Cell.m_Data.Index == tmpIndex)
			{
				Cell.OnBtnClick_();
				break;
			}
		}
	}

	// Set Category Grid Data
	private void SetCategoryList(SCashProduct? ProductData, List<SCashProductitemList> ProductItemData, PacketDataDef.CASHSHOPITEM CashShopItem, ref List<CCashShopCellData> CashSHopInfoList)
	{
		// Nothing is added without a product, a non-null item list and at least one item.
		if( !ProductData.HasValue || ProductItemData == null )
		{
			return;
		}
		
		if( ProductItemData.Count == 0 )
		{
			return;
		}
		
		// Add List
		if( CashSHopInfoList == null )
		{
			CashSHopInfoList = new List<CCashShopCellData>();
		}
		
		// Member
		CCashShopCellData tmpData = new CCashShopCellData();
		CCashShopCellInfo tmpInfo = new CCashShopCellInfo();
		
		// Member List
		if( tmpData.m_Product == null )
		{
			tmpData.m_Product = new List<CCashShopCellInfo>();
		}
		
		// data
		tmpInfo.ProductData = ProductData;
		tmpInfo.ProductItemData = ProductItemData;
		tmpInfo.ShopItem = CashShopItem;
		
		// m_bSetLeftTime marks products with no remaining time (LeftTime ≤ 0); UpdateInitTime
		// later fills their time from a purchase answer.
		if(tmpInfo.ShopItem.LeftTime <= 0)
		{
			tmpInfo.m_bSetLeftTime = true;
		}
		else
		{
			tmpInfo.m_bSetLeftTime = false;
		}
		
		tmpData.m_eCellType = ECASHSHOP_CELL_TYPE.CST_CASH;
		tmpData.m_Win = this;
		tmpData.m_EventInfo = null;
		
		bool AddFlag = false;
		
		for(int i = 0; i < CashSHopInfoList.Count; ++i)
		{
			// A nonzero GroupId joins the first cell with the same m_GroupId, while GroupId 0
			// always makes its own cell. For example, products A(5), B(0) and C(5) become cells
			// [A, C] and [B].
			if( ProductData.Value.GroupId != 0 )
			{
				if( CashSHopInfoList[i].m_GroupId == ProductData.Value.GroupId )
				{
					if( CashSHopInfoList[i].m_Product == null )
					{
						CashSHopInfoList[i].m_Product = new List<CCashShopCellInfo>();
					}
					
					CashSHopInfoList[i].m_Product.Add( tmpInfo );
					
					AddFlag = true;
					break;
				}
			}
		}
		
		if( !AddFlag )
		{
			tmpData.m_GroupId = ProductData.Value.GroupId;
			tmpData.m_Product.Add( tmpInfo );
			CashSHopInfoList.Add( tmpData );
		}
	}

	#endregion

	#region Ref Func

	public PacketDataDef.CASHSHOPITEMEVENT? GetCashItemEvent( )
	{
		// Event info for the current category; null when the category has no event.
		return Global.CashShopMgr.GetCashItemEventInfo( (ushort)m_eShopCategoryType );
	}

	// 구매성공 체크
	public void CompleteBuy( bool bSeccessComplete, uint iInitTime )
	{
		if( bSeccessComplete )
		{
			// The event state is updated first so the checks in UpdateCashShopCell read the new
			// count.
			Global.CashShopMgr.CashItemEventUpdate( (ushort)m_eShopCategoryType );
		}
		
		switch( (ECASHSHOP_CATEGORY_TYPE)m_eShopCategoryType )
		{
			// 월정액
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_SPECIALPACK_TAB_FIXED_DATE_YEAR:
			{
				if( bSeccessComplete )
				{
					m_MounthPayWin.CompleteBuy( iInitTime );
				}
			}
			break;
			
			// 성장캐시
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_GROWTH_CASH_ACHIEVE:
			{
				if( bSeccessComplete )
				{
					m_GrowthPlanWin.CompleteBuy( iInitTime );
				}
			}
			break;
			
			// 구매
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_DAILY_TOP_DEALS:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_WEEKLY_TOP_DEALS:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_ALL_OCCASION_BUNDLE:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_SPECIALPACK_TAB:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_ENCHANT:
			case ECASHSHOP_CATEGORY_TYPE.ECSCT_EVOLUTION:
			{
				// For main-grid categories the reset time is applied even after a failed purchase;
				// cells are refreshed only on success.
				UpdateInitTime( iInitTime );
				
				if( bSeccessComplete )
				{
					UpdateCashShopCell();
				}
			}
			break;
		}
	}

	// 기본 ShopUI Cell 업데이트 ( 구매 횟수, 캐시이벤트 )
	private void UpdateCashShopCell()
	{
		// Btn Reddot Check
		CheckBtnState();

		// 캐시이벤트 아이템
		PacketDataDef.CASHSHOPITEMEVENT? EventCountData = Global.CashShopMgr.GetCashItemEventInfo( (ushort)m_eShopCategoryType );
		bool removeEventCell = false;
		
		if( EventCountData.HasValue )
		{
			// When the event reaches MaxCount, the event-count cell is removed and the purchased
			// product's cell is not updated in this call.
			if( EventCountData.Value.Count >= EventCountData.Value.MaxCount )
			{
				removeEventCell = true;
			}
		}
		
		if( removeEventCell )
		{
			for(int i = 0; i < m_Grid.CellListData.Length; ++i)
			{
				CCashShopCell CashCell = m_Grid.CellListData[i] as CCashShopCell;
				if( null == CashCell )
				{
					continue;
				}
				
				if( null == CashCell.m_Data )
				{
					continue;
				}
				
				// The search covers only pooled cells and stops at the first event-count cell.
				if( CashCell.m_Data.m_eCellType == ECASHSHOP_CELL_TYPE.CST_CASH_EVENT_COUNT )
				{
					m_Grid.RemoveItem( CashCell.m_Data, false );
					break;
				}
			}
			
			m_Grid.UpdateAllCellData();
		}
		// 일반 캐시 아이템
		else if( Global.CashShopMgr.ReqProductId != 0 )
		{
			for(int i = 0; i < m_Grid.CellListData.Length; ++i)
			{
				CCashShopCell CashCell = m_Grid.CellListData[i] as CCashShopCell;
				if( null == CashCell )
				{
					continue;
				}
				
				if( null == CashCell.m_Data )
				{
					continue;
				}
				
				if( CashCell.m_Data.m_eCellType == ECASHSHOP_CELL_TYPE.CST_CASH )
				{
					// Stops at the first cell that reports it holds the purchased product.
					if( CashCell.UpdateCashItemInfo( Global.CashShopMgr.ReqProductId ) )
					{
						break;
					}
				}
			}
		}
	}

	// 캐시샵 Cell 타입별 업데이트
	public void UpdateCashShopCell( ECASHSHOP_CELL_TYPE eType )
	{
		// UpdateCell is called on each pooled cell whose data has the given type.
		for( int i = 0; i < m_Grid.CellListData.Length; i++ )
		{
			CCashShopCell Cell = m_Grid.CellListData[i] as CCashShopCell;
			if( null == Cell )
			{
				continue;
			}
			
			if( null == Cell.m_Data )
			{
				continue;
			}
			
			if( eType == Cell.m_Data.m_eCellType )
			{
				Cell.UpdateCell();
			}
		}
	}
	
	// 캐시이벤트 상태 업데이트
	public void UpdateCashShopCell_CharacterEvent()
	{
		// Stale cells are collected first and removed after the loop, because removing while
		// indexing up to MaxCellData would shift the items under i.
		List<CCashShopCellData> removeData = new List<CCashShopCellData>();
		
		for(int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CCashShopCellData Data = m_Grid.GetCellData(i) as CCashShopCellData;
			if( null == Data )
			{
				continue;
			}
			
			if( Data.m_eCellType == ECASHSHOP_CELL_TYPE.CST_CASH_EVENT )
			{
				// Event cells always get m_EventInfo in AnsCashItemList, so .Value holds here.
				SCharacterEventInfo? EventCharacterData = Global.EventMgr.GetCharacterEventInfo( Data.m_EventInfo.Value.EventId );
				if(null == EventCharacterData)
				{
					removeData.Add(Data);
				}
			}
		}
		
		for(int i = 0; i < removeData.Count; i++)
		{
			SCharacterEventInfo? EventCharacterData = Global.EventMgr.GetCharacterEventInfo( removeData[i].m_EventInfo.Value.EventId );
			if( null == EventCharacterData )
			{
				m_Grid.RemoveItem( removeData[i], false );
			}
		}
		
		// Remaining event cells get fresh event info before the grid is redrawn.
		for(int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CCashShopCellData Data = m_Grid.GetCellData(i) as CCashShopCellData;
			if( null == Data )
			{
				continue;
			}
			
			if( Data.m_eCellType == ECASHSHOP_CELL_TYPE.CST_CASH_EVENT )
			{
				if( Data.m_EventInfo != null )
				{
					Data.m_EventInfo = Global.EventMgr.GetCharacterEventInfo( Data.m_EventInfo.Value.EventId );
				}
			}
		}
		
		m_Grid.UpdateAllCellData();
	}
	
	// ShopItem InitTime 업데이트
	public void UpdateInitTime( uint iInitTime )
	{
		// 0 means no new time; the grid is still redrawn.
		if( iInitTime != 0 )
		{
			for(int i = 0; i < m_Grid.MaxCellData; ++i)
			{
				CCashShopCellData Data = m_Grid.GetCellData(i) as CCashShopCellData;
				if( null == Data )
				{
					continue;
				}
				
				if( Data.m_Product != null )
				{
					for( int j = 0; j < Data.m_Product.Count; j++ )
					{
						// Only the purchased product with no remaining time is updated. For
						// example, LeftTime 0 with iInitTime 500 becomes 500, and the flag is
						// cleared so a later purchase does not overwrite it.
						if( Data.m_Product[j].ShopItem.ProductId == Global.CashShopMgr.ReqProductId && Data.m_Product[j].m_bSetLeftTime )
						{
							Data.m_Product[j].ShopItem.LeftTime = iInitTime;
							Data.m_Product[j].m_bSetLeftTime = false;
						}
					}
				}
			}
		}
		
		m_Grid.UpdateAllCellData();
	}

	public void UpdateCashAchieveList()
	{
		// The achievement list is forwarded only while the growth-plan sub-window is active, but
		// the red dots are always recomputed.
		if( m_GrowthPlanWin.IsActive() )
		{
			m_GrowthPlanWin.UpdateCashAchieveList();
		}
		CheckBtnState();
	}

	// 캐시이벤트 끝남
	public bool IsSyncCash
	{
		get { return m_IsSyncCash; }
		set
		{
			m_IsSyncCash = value;
			if( m_IsSyncCash )
			{
				// When a sync is flagged while the external store tab is current, the selection
				// moves to the featured tab (the shop's first page, as the hero menu opens it).
				// AnsCashItemEventList can then re-request it with SetShopUI.
				if( m_eShopCategoryType == ECASHSHOP_CATEGORY_TYPE.ECSCT_TELTALIO )
				{
					m_eShopCategoryType = ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS;
					m_eShopType = ECASHSHOP_TYPE.SALE;
				}
			}
		}
	}

	/// <summary>
	/// Defaults to false, so the first OnOpenTeltalio call always goes through.
	/// </summary>
	private bool OpenTeltalioWindow { get; set; }
	public void OnOpenTeltalio( ECASHSHOP_TYPE eType, ECASHSHOP_CATEGORY_TYPE eCategoryType )
	{
		// Only one external store page may be open at a time. The flag stays set until
		// CloseTeltalioWindow is called.
		if( OpenTeltalioWindow )
		{
			return;
		}
		OpenTeltalioWindow = true;
		
		// The grid is cleared only when the selection actually changes.
		if( eType != m_eShopType || m_eShopCategoryType != eCategoryType )
		{
			m_eShopType = eType;
			m_eShopCategoryType = eCategoryType;
			m_Grid.ClearItem(true);
		}
		
		// Highlights the external-store tab among the buttons.
		CheckBtnState( m_eShopType, m_eShopCategoryType );

		Global.IAPManager.OpenTeltalio();
	}

	public void CloseTeltalioWindow( )
	{
		// Allows the next OnOpenTeltalio call to open the page again.
		OpenTeltalioWindow = false;
	}

	#endregion
}
