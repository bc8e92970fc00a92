/*
 * Keeps the client side of an item market: the trade categories, the buy, sell and log lists, and
 * the requests that register, buy and collect items. Each Req method shows the waiting window and
 * sends a network request. The matching Ans method stops that window and passes the reply to the
 * open CItemMarketWindow. Some state links a request to its answer: m_SellItem holds the one item
 * being registered, IsSellList decides which list a list reply fills, and IsEndPage and
 * IsLogEndPage stop paging once a reply comes back null. InitCategory builds the category tree
 * from the market table once, and the GetCategory getters read that tree.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CItemMarketManager
{
	/// <summary>
	/// Holds the inventory item whose registration is in progress. While it is set,
	/// ReqSellItemInMarket refuses another item, and AnsSellItemInMarket unlocks it and clears it.
	/// </summary>
	private CItem m_SellItem;

	public ushort ItemCount;
	public ushort SoldCount;
	public ushort MaxItemCount;
	public uint RegTime;

	public bool IsEndPage
	{
		get;
		set;
	}

	public bool IsLogEndPage
	{
		get;
		set;
	}

	public bool IsSellList
	{
		get;
		set;
	}

	/// <summary>
	/// Returns true only when the market table exists and has at least one entry.
	/// </summary>
	public bool IsOpenMarket()
	{
		Dictionary<ushort, SItemMarket> Item = IGlobal.DataMgr.GetItemMarket();
		if( Item == null )
			return false;
		if( Item.Count <= 0 )
			return false;

		return true;
	}

	//종류 정렬용
	private List<EITEM_TYPE>								m_ItmeType;
	/// <summary>
	/// Maps each item type to its distinct subtypes, in the order InitCategory first meets them.
	/// </summary>
	private Dictionary<EITEM_TYPE,List<EITEM_SUBTYPE>>		m_ItmeSubType;
	/// <summary>
	/// Maps a subtype to its distinct grades. It is filled only for weapon, armor, rune and collect
	/// items, so other subtypes have no entry here.
	/// </summary>
	private Dictionary<EITEM_SUBTYPE, List<ushort>>			m_ItmeGrade;

	private bool	m_InitCategory = false;
	public void InitCategory()
	{
		// The flag is set before the table is read. If the market table is null on the first call,
		// the lists stay unbuilt and later calls return at once.
		if( m_InitCategory == true )
			return;

		m_InitCategory = true;

		Dictionary<ushort, SItemMarket> Item = IGlobal.DataMgr.GetItemMarket();
		if( Item == null )
			return;
		if( m_ItmeType == null )
			m_ItmeType = new List<EITEM_TYPE>();
		if( m_ItmeSubType == null )
			m_ItmeSubType = new Dictionary<EITEM_TYPE, List<EITEM_SUBTYPE>>( new ItemTypeComparer() );
		if( m_ItmeGrade == null )
			m_ItmeGrade = new Dictionary<EITEM_SUBTYPE, List<ushort>>( ItemSubTypeComparer.Instance );

		Dictionary<ushort, SItemMarket>.Enumerator lem = Item.GetEnumerator();
		while( lem.MoveNext() )
		{
			SItemMarket Info = lem.Current.Value;

			SItemDEF? Def = IGlobal.DataMgr.GetItemDef( lem.Current.Key );
			if( Def.HasValue == true )
			{
				// IndexOf is a linear search, so each type is added once. The list order follows
				// the enumeration order of the market dictionary.
				if( m_ItmeType.IndexOf( (EITEM_TYPE)Def.Value.Type ) < 0 )
				{
					m_ItmeType.Add( (EITEM_TYPE)Def.Value.Type );
				}

				if( m_ItmeSubType.ContainsKey( (EITEM_TYPE)Def.Value.Type ) == false )
					m_ItmeSubType.Add( (EITEM_TYPE)Def.Value.Type, new List<EITEM_SUBTYPE>() );

				if( m_ItmeSubType[ (EITEM_TYPE)Def.Value.Type ].IndexOf( (EITEM_SUBTYPE)Def.Value.SubType ) < 0 )
				{
					m_ItmeSubType[ (EITEM_TYPE)Def.Value.Type ].Add( (EITEM_SUBTYPE)Def.Value.SubType );
				}

				bool IsGradeAdd = false;

				// Only these four types take part in the grade filter. Every other type adds no
				// grade list.
				switch( (EITEM_TYPE)Def.Value.Type )
				{
					case EITEM_TYPE.ITEM_TYPE_WEAPON:
					case EITEM_TYPE.ITEM_TYPE_ARMOR:
					case EITEM_TYPE.ITEM_TYPE_RUNE:
					case EITEM_TYPE.ITEM_TYPE_COLLECT:
						IsGradeAdd = true;
					break;
				}

				if( IsGradeAdd == true )
				{
					if( m_ItmeGrade.ContainsKey( (EITEM_SUBTYPE)Def.Value.SubType ) == false )
						m_ItmeGrade.Add( (EITEM_SUBTYPE)Def.Value.SubType, new List<ushort>() );

					if( m_ItmeGrade[ (EITEM_SUBTYPE)Def.Value.SubType ].IndexOf( Def.Value.Grade ) < 0 )
					{
						m_ItmeGrade[ (EITEM_SUBTYPE)Def.Value.SubType ].Add( Def.Value.Grade );
					}
				}

			}
		}

	
	}

	// 판매 리스트
	public void ReqItemMarket()
	{
		// Asks the server for the market summary. AnsItemMarket then stops the waiting window and
		// refreshes the sell info.
		Global.WindowMgr.WaitingWindow.Play();

		Global.NetworkMgr.ReqItemMarket();
	}

	public void AnsItemMarket()
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CItemMarketWindow Window = Global.WindowMgr.GetActiveWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
		if( Window != null )
		{
			Window.Update_SellInfo();
		}
	}
		
	// 구매 리스트
	public void ReqItemListInMarket( SItemDEF? Def, byte Lev, byte Enhanced, ulong Idx, bool bReset )
	{
		// With bReset the paging starts over. Without it, once a null reply has set IsEndPage, no
		// more requests are sent until a reset.
		if( bReset == true )
			IsEndPage = false;

		if( IsEndPage == true )
		{
			return;
		}

		Global.WindowMgr.WaitingWindow.Play();
		Global.NetworkMgr.ReqItemListInMarket( Def.Value.Id, Lev, Enhanced, Idx );
	}

	// 내가 판매 리스트 -
	public void ReqItemListInMarket_Sell()
	{
		Global.WindowMgr.WaitingWindow.Play();

		IsSellList = true;

		// Uses the same request as the buy list but with all zero arguments. The IsSellList flag
		// set above tells AnsItemListInMarket to treat the reply as the player's own sell list.
		Global.NetworkMgr.ReqItemListInMarket( 0, 0, 0, 0 );
	}


	public void AnsItemListInMarket( PacketDataDef.MARKETITEM_INFO[] ItemInfo )
	{
		Global.WindowMgr.WaitingWindow.Stop();

		// The flag is cleared here, so only the first reply after ReqItemListInMarket_Sell goes to
		// SetSellItem.
		if( IsSellList == true )
		{
			IsSellList = false;

			CItemMarketWindow Window = Global.WindowMgr.GetActiveWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
			if( Window != null )
			{
				Window.SetSellItem( ItemInfo );
			}
		}
		else
		{
			// A null reply ends paging for the buy list. SetBuyItem still gets called with the
			// null array.
			if( ItemInfo == null )
				IsEndPage = true;

			CItemMarketWindow Window = Global.WindowMgr.GetActiveWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
			if( Window != null )
			{
				Window.SetBuyItem( ItemInfo );
			}
		}

	}


	// 판매물품 등록
	public void ReqSellItemInMarket( CItem Item, long Price )
	{
		if( Global.HERO == null )
			return;

		if( Global.NetworkMgr.IsNetLock( ENET_LOCK.ITEM ) )
			return;

		// Only one registration can be pending at a time. A second call returns until
		// AnsSellItemInMarket clears m_SellItem.
		if( m_SellItem != null )
			return;

		if( Item == null )
			return;

		if( Item.IsLock() == true )
			return;

		SItemMarket? Market = IGlobal.DataMgr.GetItemMarket( Item.ItemDef.Value.Id );
		if( Market.HasValue == true )
		{
			// A limit of zero means that bound is not checked. For example, with MinBuyPrice 100,
			// a price of 80 shows a popup and returns, while a MinBuyPrice of 0 lets any low price
			// through.
			if( Market.Value.MinBuyPrice != 0 )
			{
				if( Price < Market.Value.MinBuyPrice )
				{
					Global.NoticeMgr.AddPopUpNotice(
	                 string.Format( 		
					IGlobal.DataMgr.GetInterFaceText(1708),
					 Market.Value.MinBuyPrice,
					 CCurrencyManager.GetPointName( (EPOINT_TYPE)Market.Value.PriceId) ) );

					return ;
				}
			}

			if( Market.Value.MaxBuyPrice != 0 )
			{
				if( Price > Market.Value.MaxBuyPrice )
				{
					Global.NoticeMgr.AddPopUpNotice(
				         string.Format(
						IGlobal.DataMgr.GetInterFaceText(1709),
						Market.Value.MaxBuyPrice,
						 CCurrencyManager.GetPointName( (EPOINT_TYPE)Market.Value.PriceId) ));
					
					return ;
				}
			}
		}
		else
		{
			// An item with no market entry cannot be registered, so a popup is shown and the
			// method returns.
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetInterFaceText(1710) );
			return;
		}

		m_SellItem = Item;
		// The item is locked before the request goes out, so it cannot be used while the server
		// handles it. AnsSellItemInMarket unlocks it.
		m_SellItem.SetLock( true, true );

		Global.WindowMgr.WaitingWindow.Play();
		Global.NetworkMgr.ReqSellItemInMarket( Item.m_SlotPos, Price );
	}

	public void AnsSellItemInMarket()
	{
		Global.WindowMgr.WaitingWindow.Stop();

		if( m_SellItem != null )
		{
			m_SellItem.SetLock( false, true );
		}
		// Cleared even when the item was null, so a new registration can start.
		m_SellItem = null;

		CItemMarketWindow Window = Global.WindowMgr.GetActiveWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
		if( Window != null )
		{
			Window.m_ToolTip.SetActiveWindow( false );
		}

		// Both refresh requests each start the waiting window again. The sell list comes back
		// through the IsSellList branch.
		ReqItemMarket();
		ReqItemListInMarket_Sell();
	}

	//구매요청.
	public void ReqBuyItemInMarket(ulong Idx,int Price)
	{
		if( Global.HERO == null )
		{
			return;
		}

		if( Global.NetworkMgr.IsNetLock( ENET_LOCK.ITEM ) == true )
		{
			return;
		}

		Global.WindowMgr.WaitingWindow.Play();

		Global.NetworkMgr.ReqBuyItemInMarket( Idx );
	}

	//구매된 물품 정보
	public void AnsBuyItemInMarket( ulong Idx )
	{
		Global.WindowMgr.WaitingWindow.Stop();

		CItemMarketWindow Window = Global.WindowMgr.GetActiveWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
		if( Window != null )
		{
			Window.m_ToolTip.SetActiveWindow( false );
			Window.DeleteBuyItem( Idx );
		}
	}

	public void SynBuyItemInMarket( ushort ItemID )
	{
		SItemDEF? Def = IGlobal.DataMgr.GetItemDef( ItemID );
		if( Def.HasValue )
		{
			string Text = string.Format( IGlobal.DataMgr.GetInterFaceText( 1738 ), IGlobal.DataMgr.GetNameText(Def.Value.NameId) );	

			Global.NoticeMgr.AddPopUpNotice( Text );		
		}

		CItemMarketWindow Window = Global.WindowMgr.GetActiveWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
		if( Window != null )
		{
			// The sell list is requested again only when the window is active and on the sell tab.
			if( Window.IsActive() == true && Window.GetTabType() == CItemMarketWindow.ETabType.sell )
			{
				ReqItemListInMarket_Sell();
			}
		}

	}


	//수익금 회수/////////////////////////////////////
	public void ReqRecvItemInMarket( ulong Idx)
	{
		if( Global.HERO == null )
		{
			return;
		}

		if( Global.NetworkMgr.IsNetLock( ENET_LOCK.ITEM ) == true )
		{
			return;
		}

		Global.WindowMgr.WaitingWindow.Play();

		Global.NetworkMgr.ReqRecvItemInMarket( Idx );
	}

	public void AnsRecvItemInMarket()
	{
		Global.WindowMgr.WaitingWindow.Stop();

		// Runs the same two refreshes as after a registration.
		ReqItemMarket();
		ReqItemListInMarket_Sell();
	}



	//로그 정보
	public void ReqItemLogListInMarket( ulong Idx, bool bReset )
	{
		// Log paging works like the buy list: a reset clears the end flag, and a null reply sets
		// it.
		if( bReset == true )
			IsLogEndPage = false;

		if( IsLogEndPage == true )
		{
			return;
		}

		Global.WindowMgr.WaitingWindow.Play();

		Global.NetworkMgr.ReqItemLogListInMarket( Idx );
	}

	public void AnsItemLogListInMarket( PacketDataDef.MARKETITEMLOG_INFO[] ItemInfo )
	{
		Global.WindowMgr.WaitingWindow.Stop();

		// A null reply stops further log requests until a reset.
		if( ItemInfo == null )
			IsLogEndPage = true;

		CItemMarketWindow Window = Global.WindowMgr.GetActiveWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
		if( Window != null )
		{
			Window.SetInfoItem( ItemInfo );
		}
	}




	//아이템 읽어오기
	public CItem CreatItem( PacketDataDef.MARKETITEM_INFO Info )
	{
		
		// Builds a display-only CItem from a market entry. It returns null when the item id has no
		// definition, and it skips options when there is no craft entry.
		SItemDEF? Def = IGlobal.DataMgr.GetItemDef( Info.ItemId );
		if( Def.HasValue )
		{
			CItem Item = new CItem();

			Item.m_IDX = (long)Info.Idx;
			Item.m_ItemDefID = Info.ItemId;
			Item.m_SlotPos = 246;

			Item.Init( Def );   
			Item.SetItemCount( (uint)Info.Amount );
			Item.SetEnhanced( Info.Enhanced );
			Item.SetReforge( Info.Lev, Info.Exp );
			Item.SetPolishing( Info.Ability, 0 );

			SItemCraft? Craft = IGlobal.DataMgr.GetItemCraft( Def.Value.CraftId, Def.Value.Grade );
			if( Craft.HasValue )
			{
				PacketDataDef.ITEM_INFO Data = new PacketDataDef.ITEM_INFO();	
				
				
				// OptionCount N sets the first N option slots to zero and fills the rest with the
				// craft ItemId. For example, with 2, Option0 and Option1 are 0 and Option2 and
				// Option3 hold the craft ItemId.
				switch( Info.OptionCount )
				{
					case 1:		
						Data.Option0 = (ushort)0;

						Data.Option1 = 
						Data.Option2 = 
						Data.Option3 = Craft.Value.ItemId; 
						break;
					case 2:
					    Data.Option0 = (ushort)0;
					    Data.Option1 = (ushort)0;
					
						Data.Option2 = 
						Data.Option3 = Craft.Value.ItemId;
						break;
					case 3:
					    Data.Option0 = (ushort)0;
					    Data.Option1 = (ushort)0;
					    Data.Option2 = (ushort)0;

						Data.Option3 = Craft.Value.ItemId;
						break;
					case 4:
						Data.Option0 =
						Data.Option1 =
						Data.Option2 =
						Data.Option3 =(ushort)0; 
						break;
					// Any count other than 1 to 4, such as 0, fills all four slots with the craft
					// ItemId.
					default:
						Data.Option0 = 
						Data.Option1 = 
						Data.Option2 =
						Data.Option3 = Craft.Value.ItemId; 
						break; 
				}

				Item.SetOptionItem( Data );
			}

			return Item;
		}

		return null;
	}

	//아이템 읽어오기
	public CItem CreatItem( PacketDataDef.MARKETITEMLOG_INFO Info )
	{
		
		// Same construction as the MARKETITEM_INFO overload, applied to a log entry.
		SItemDEF? Def = IGlobal.DataMgr.GetItemDef( Info.ItemId );
		if( Def.HasValue )
		{
			CItem Item = new CItem();

			Item.m_IDX = (long)Info.Idx;
			Item.m_ItemDefID = Info.ItemId;
			Item.m_SlotPos = 246;

			Item.Init( Def );
			Item.SetItemCount( (uint)Info.Amount );
			Item.SetEnhanced( Info.Enhanced );
			Item.SetReforge( Info.Lev, Info.Exp );
			Item.SetPolishing( Info.Ability, 0 );

			SItemCraft? Craft = IGlobal.DataMgr.GetItemCraft( Def.Value.CraftId, Def.Value.Grade );
			if( Craft.HasValue )
			{
				PacketDataDef.ITEM_INFO Data = new PacketDataDef.ITEM_INFO();	
				
				
				switch( Info.OptionCount )
				{
					case 1:		
						Data.Option0 = (ushort)0;

						Data.Option1 = 
						Data.Option2 = 
						Data.Option3 = Craft.Value.ItemId; 
						break;
					case 2:
					    Data.Option0 = (ushort)0;
					    Data.Option1 = (ushort)0;
					
						Data.Option2 = 
						Data.Option3 = Craft.Value.ItemId;
						break;
					case 3:
					    Data.Option0 = (ushort)0;
					    Data.Option1 = (ushort)0;
					    Data.Option2 = (ushort)0;

						Data.Option3 = Craft.Value.ItemId;
						break;
					case 4:
						Data.Option0 =
						Data.Option1 =
						Data.Option2 =
						Data.Option3 =(ushort)0; 
						break;
					default:
						Data.Option0 = 
						Data.Option1 = 
						Data.Option2 =
						Data.Option3 = Craft.Value.ItemId; 
						break; 
				}

				Item.SetOptionItem( Data );
			}

			return Item;
		}

		return null;
	}



	//종류 리스트.
	public List<EITEM_TYPE> GetCategoryType()
	{
		// Returns null until InitCategory has built the list.
		return m_ItmeType;
	}

	//종류에 대한 분류 리스트.
	public List<EITEM_SUBTYPE> GetCategorySubType(EITEM_TYPE Type)
	{
		// Returns null, not an empty list, for an unknown type or before InitCategory.
		if( m_ItmeSubType != null && m_ItmeSubType.ContainsKey( Type ) )
		{
			return m_ItmeSubType[Type];
		}

		return null;
	}

	//장비/물약만 필요함 장비종류의 레벨
	public List<ushort> GetCategoryGrade(EITEM_SUBTYPE SubType)
	{
		if( m_ItmeGrade != null && m_ItmeGrade.ContainsKey(SubType) == true )
		{
			return m_ItmeGrade[SubType];
		}

		return null;
	}

	//해당 종류의 해당 분류의 레벨(등급 모두 : 1000

	public List<SItemDEF?>  GetCategoryItem(EITEM_SUBTYPE SubType, ushort Grade)
	{
		// Stays null when nothing matches, so callers get null instead of an empty list.
		List<SItemDEF?> Out = null;

		Dictionary<ushort, SItemMarket> Item = IGlobal.DataMgr.GetItemMarket();
		if( Item == null )
			return null;
		Dictionary<ushort, SItemMarket>.Enumerator lem = Item.GetEnumerator();
		while( lem.MoveNext() )
		{
			SItemMarket Info = lem.Current.Value;

			SItemDEF? Def = IGlobal.DataMgr.GetItemDef( lem.Current.Key );
			if( Def.HasValue == true )
			{
				if( (ushort)SubType != Def.Value.SubType )
					continue;

				// A Grade of 1000 turns off the grade filter, so every grade of the subtype is
				// returned.
				if( Grade != 1000 ) //등급 모드
				{
					if( Def.Value.Grade != Grade )
						continue;
				}

				if( Out == null )
					Out = new List<SItemDEF?>();

				Out.Add( Def );
			}
		}


		return Out;
	}

	//아이템 타입 순서 결정용.
	private class ItemTypeComparer : IEqualityComparer< EITEM_TYPE >
	{
		public ItemTypeComparer() {}

		/// <summary>
		/// Compares types by enum value and hashes them by their integer value. It is used as the
		/// key comparer of m_ItmeSubType.
		/// </summary>
		bool IEqualityComparer<EITEM_TYPE>.Equals(EITEM_TYPE x, EITEM_TYPE y)
		{
			return x == y;
		}

		int IEqualityComparer<EITEM_TYPE>.GetHashCode(EITEM_TYPE obj)
		{
			return (int)obj;
		}
	}
}
