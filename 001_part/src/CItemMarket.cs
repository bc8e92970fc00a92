/*
 * Draws the rows of several reused scroll lists for the item making and item market screens: type
 * and subtype tabs, items on sale, the hero's listings, search results and market records. Each
 * cell casts its row object into m_Data in UpdateData, builds its item and price icons the first
 * time, and reads labels by text id through IGlobal.DataMgr. Clicks go back to the row's m_Win
 * with the row object; a null m_Win makes a click do nothing. Listing cells work out a state from
 * the listing info and choose texts and button art from that state.
 */
using System;
using UnityEngine;

/// <summary>
/// Tab cell for item making filters; m_CellType decides whether m_Type or m_SubType supplies the
/// label.
/// </summary>
public class CItemMakeTypeCell : UIReuseScrollViewCell
{
	public UILabel m_Label;
	public UISprite m_Highlight;

	CItemMakeTypeCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CItemMakeTypeCellData;

		switch (m_Data.m_CellType)
		{
			case CItemMakeTypeCellData.ECellType.Type:
				// A zero value takes the fixed text 190 instead of a lookup of id 0; any other
				// value is cast and used directly as the text id.
				if (0 == m_Data.m_Type)
				{
					m_Label.text = IGlobal.DataMgr.GetInterFaceText(190);
				}
				else
				{
					m_Label.text = IGlobal.DataMgr.GetInterFaceText((uint)m_Data.m_Type);
				}
				break;
			case CItemMakeTypeCellData.ECellType.SubType:
				if (0 == m_Data.m_SubType)
				{
					m_Label.text = IGlobal.DataMgr.GetInterFaceText(190);
				}
				else
				{
					m_Label.text = IGlobal.DataMgr.GetInterFaceText((uint)m_Data.m_SubType);
				}
				break;
		}

		// The highlight follows the row's m_Select, so a recycled cell does not keep the last
		// row's highlight.
		GlobalUtill.GameObjectActive(m_Highlight.gameObject, m_Data.m_Select);
	}

	public void OnClick()
	{
		if (null == m_Data.m_Win)
		{
			return;
		}

		switch (m_Data.m_CellType)
		{
			case CItemMakeTypeCellData.ECellType.Type:
				// Subtype cells also pass m_Type, so the window gets the parent type together with
				// the subtype.
				m_Data.m_Win.SelectCell_Type(m_Data.m_Type, m_Data);
				break;
			case CItemMakeTypeCellData.ECellType.SubType:
				m_Data.m_Win.SelectCell_SubType(m_Data.m_Type, m_Data.m_SubType, m_Data);
				break;
		}
	}
}

public class CItemMarketBuyCell : UIReuseScrollViewCell
{
	public UILabel m_NameLabel;
	public GameObject m_PriceIconBack;
	CIcon2D m_PriceIcon;
	public UILabel m_PriceLabel;
	public UISprite m_IconBack;
	public UISprite m_Highlight;
	CIcon2D m_Icon;

	CItemMarketBuyCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CItemMarketBuyCellData;

		// Icons are built only once per cell object, because the same cell is given new rows as
		// the list scrolls.
		if (null == m_Icon)
		{
			m_Icon = Global.WindowMgr.CreateIcon2D(m_IconBack.gameObject).GetComponent<CIcon2D>();
			m_Icon.SetEventParent(gameObject);
		}

		if (null == m_PriceIcon)
		{
			m_PriceIcon = Global.WindowMgr.CreateIcon2D(m_PriceIconBack.gameObject).GetComponent<CIcon2D>();
			m_PriceIcon.SetEventParent(gameObject);
			m_PriceIcon.SetSize(30, 30);
		}

		m_Icon.SetItem(m_Data.m_Item);
		m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_Item.ItemDef.Value.NameId);
		// PriceId is cast to EPOINT_TYPE to pick the currency sprite; n0 prints the price with
		// group separators and no decimals, e.g. 1234567 as 1,234,567 under a comma culture.
		m_PriceIcon.SetPointSprite((EPOINT_TYPE)m_Data.m_Info.PriceId);
		m_PriceLabel.text = string.Format("{0:n0}", m_Data.m_Info.Price);

		GlobalUtill.GameObjectActive(m_Highlight.gameObject, m_Data.m_Select);
	}

	public void OnClick()
	{
		if (null == m_Data.m_Win)
		{
			return;
		}
		m_Data.m_Win.SelectCell_BuyItem(m_Data);
	}
}

public class CItemMarketInfoCell : UIReuseScrollViewCell
{
	public UILabel m_NameLabel;
	public UILabel m_InfoLabel;
	public UILabel m_TimeLabel;
	public UISprite m_IconBack;
	CIcon2D m_Icon;
	public GameObject m_PriceIconBack0;
	CIcon2D m_PriceIcon0;
	public UILabel m_PriceLabel0;
	public UILabel m_InfoLabel0;

	public GameObject m_PriceIconBack1;
	CIcon2D m_PriceIcon1;
	public UILabel m_PriceLabel1;
	public UILabel m_InfoLabel1;

	CItemMarketInfoCellData m_Data;
	EType m_Type;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CItemMarketInfoCellData;
		
		if (null == m_Icon)
		{
			m_Icon = Global.WindowMgr.CreateIcon2D(m_IconBack.gameObject).GetComponent<CIcon2D>();
			m_Icon.SetEventParent(gameObject);
		}

		if (null == m_PriceIcon0)
		{
			m_PriceIcon0 = Global.WindowMgr.CreateIcon2D(m_PriceIconBack0.gameObject).GetComponent<CIcon2D>();
			m_PriceIcon0.SetEventParent(gameObject);
			m_PriceIcon0.SetSize(30, 30);
		}

		if (null == m_PriceIcon1)
		{
			m_PriceIcon1 = Global.WindowMgr.CreateIcon2D(m_PriceIconBack1.gameObject).GetComponent<CIcon2D>();
			m_PriceIcon1.SetEventParent(gameObject);
			m_PriceIcon1.SetSize(30, 30);
		}
		
		// A record whose CharacterIdx is the hero's gets the buy layout, any other gets the sell
		// layout; m_Type must be set before SetPrice reads it.
		if (m_Data.m_Info.CharacterIdx == Global.HERO.GetIdx())
		{
			m_Type = EType.buy;
		}
		else
		{
			m_Type = EType.sell;
		}

		m_Icon.SetItem(m_Data.m_Item);
		m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_Item.ItemDef.Value.NameId);
		// Each d2 field is padded to at least two digits, so 9 h 5 min 7 s reads 09:05:07, while a
		// longer value such as a four-digit year prints in full.
		m_TimeLabel.text = string.Format("{0:d2}:{1:d2}:{2:d2} {3:d2}/{4:d2}/{5:d2}", m_Data.m_Info.RegDt.Hour, m_Data.m_Info.RegDt.Min, m_Data.m_Info.RegDt.Sec, m_Data.m_Info.RegDt.Month, m_Data.m_Info.RegDt.Day, m_Data.m_Info.RegDt.Year);

		SetPrice();
	}

	void SetPrice()
	{
		// These are defaults; each case below rewrites the labels it shows.
		m_InfoLabel0.text = IGlobal.DataMgr.GetInterFaceText(1706);
		m_InfoLabel1.text = IGlobal.DataMgr.GetInterFaceText(1705);

		m_PriceIcon0.SetPointSprite((EPOINT_TYPE)m_Data.m_Info.PriceId);
		m_PriceIcon1.SetPointSprite((EPOINT_TYPE)m_Data.m_Info.PriceId);

		switch(m_Type)
		{
			case EType.buy: // 거래소에서 사는 아이템
				GlobalUtill.GameObjectActive(m_PriceLabel0.gameObject, true);
				GlobalUtill.GameObjectActive(m_InfoLabel0.gameObject, true);
				GlobalUtill.GameObjectActive(m_PriceLabel1.gameObject, false);
				GlobalUtill.GameObjectActive(m_InfoLabel1.gameObject, false);

				m_InfoLabel0.text = IGlobal.DataMgr.GetInterFaceText(1716);
				m_PriceLabel0.text = string.Format("{0:n0}", m_Data.m_Info.Price);
				// [00FF00] is an NGUI color tag that turns the status text green.
				m_InfoLabel.text = "[00FF00]" + IGlobal.DataMgr.GetInterFaceText(1701);
				break;
			case EType.sell: // 거래소에 등록한 아이템 ( 정산 )
				GlobalUtill.GameObjectActive(m_PriceLabel0.gameObject, true);
				GlobalUtill.GameObjectActive(m_InfoLabel0.gameObject, true);
				GlobalUtill.GameObjectActive(m_PriceLabel1.gameObject, true);
				GlobalUtill.GameObjectActive(m_InfoLabel1.gameObject, true);

				m_InfoLabel0.text = IGlobal.DataMgr.GetInterFaceText(1705);
				m_InfoLabel1.text = IGlobal.DataMgr.GetInterFaceText(1706);

				m_PriceLabel0.text = string.Format("{0:n0}", m_Data.m_Info.Price);
				SItemMarket? mktInfo = IGlobal.DataMgr.GetItemMarket(m_Data.m_Info.ItemId);
				if (mktInfo != null)
				{
					// The deduction is BuyFreeRate percent of the price, floored, and at least 1:
					// price 1000 at rate 5 shows 950; price 10 at rate 5 gives 0.5, floored to 0,
					// raised to 1, showing 9.
					long refundPrice = m_Data.m_Info.Price - Mathf.Max(1, Mathf.FloorToInt(m_Data.m_Info.Price * (mktInfo.Value.BuyFreeRate * 0.01f)));
					m_PriceLabel1.text = string.Format("{0:n0}", refundPrice);
				}
				else
				{
					// With no market entry for the item, the second price is left blank.
					m_PriceLabel1.text = string.Empty;
				}
				m_InfoLabel.text = "[00FF00]" + IGlobal.DataMgr.GetInterFaceText(1702);
				break;
		}
	}

	public void OnClick()
	{
		if (null == m_Data.m_Win)
		{
			return;
		}
		m_Data.m_Win.SelectCell_InfoItem(m_Data);
	}

	enum EType
	{
		buy,
		sell,
	}
}

public class CItemMarketSearchCell : UIReuseScrollViewCell
{
	public UILabel m_NameLabel;
	public UISprite m_ItemBack;
	public UISprite m_Highlight;
	CIcon2D m_Icon;

	CItemMarketSearchCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CItemMarketSearchCellData;

		if (null == m_Icon)
		{
			// This icon sends its own clicks to OnIconClick, which shows a tooltip rather than
			// selecting the row.
			m_Icon = Global.WindowMgr.CreateIcon2D(m_ItemBack.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
			m_Icon.SetEventParent(gameObject);
		}

		// Without a definition, nothing after icon creation is refreshed.
		if (null == m_Data.m_Def)
		{
			return;
		}

		m_Icon.SetItem(m_Data.m_Def, 0U, true);
		m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_Def.Value.NameId);

		GlobalUtill.GameObjectActive(m_Highlight.gameObject, m_Data.m_Select);
	}

	public void OnClick()
	{
		if (null == m_Data.m_Win)
		{
			return;
		}
		m_Data.m_Win.SelectCell_SearchItem(m_Data.m_Def, m_Data);
	}

	public void OnIconClick(CBaseIcon Icon)
	{
		Global.ItemMgr.ShowSimpleToolTip(m_Data.m_Def);
	}
}

public class CItemMarketSellCell : UIReuseScrollViewCell
{
	public UILabel m_NameLabel;
	public GameObject m_PriceIconBack;
	CIcon2D m_PriceIcon;
	public UILabel m_PriceLabel;
	public UILabel m_InfoLabel;
	public UISprite m_IconBack;
	CIcon2D m_Icon;
	public CButtonControl m_Btn;

	CItemMarketSellCellData m_Data;
	EType m_Type;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CItemMarketSellCellData;
		if (null == m_Icon)
		{
			m_Icon = Global.WindowMgr.CreateIcon2D(m_IconBack.gameObject).GetComponent<CIcon2D>();
			m_Icon.SetEventParent(gameObject);
		}

		if (null == m_PriceIcon)
		{
			m_PriceIcon = Global.WindowMgr.CreateIcon2D(m_PriceIconBack.gameObject).GetComponent<CIcon2D>();
			m_PriceIcon.SetEventParent(gameObject);
			m_PriceIcon.SetSize(30, 30);
		}

		m_Icon.SetItem(m_Data.m_Item);
		m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_Item.ItemDef.Value.NameId);

		// A nonzero CharacterIdx means Calculate whatever the time; otherwise a negative LeftTime
		// is Expire, a LeftTime above RegTime times 60 is Wait, and the rest are Registered. With
		// RegTime 1440 the bound is 86400, so LeftTime 90000 is Wait and 3600 is Registered.
		// RegTime is widened to long before multiplying, so the product cannot overflow int.
		if (0 != m_Data.m_Info.CharacterIdx)
		{
			m_Type = EType.Calculate;
		}
		else
		{
			if (m_Data.m_Info.LeftTime < 0)
			{
				m_Type = EType.Expire;
			}
			else if ((long)Global.ItemMarketMgr.RegTime * 60 < m_Data.m_Info.LeftTime)
			{
				m_Type = EType.Wait;
			}
			else
			{
				m_Type = EType.Registered;
			}
		}

		m_PriceIcon.SetPointSprite((EPOINT_TYPE)m_Data.m_Info.PriceId);
		switch (m_Type)
		{
			case EType.Wait:
				m_Btn.SetText(1720);
				m_Btn.SetSprite(52);
				m_InfoLabel.text = IGlobal.DataMgr.GetInterFaceText(1705);
				m_PriceLabel.text = string.Format("{0:n0}", m_Data.m_Info.Price);
				break;
			case EType.Registered:
				m_Btn.SetText(1721);
				m_Btn.SetSprite(55);
				m_InfoLabel.text = IGlobal.DataMgr.GetInterFaceText(1705);
				m_PriceLabel.text = string.Format("{0:n0}", m_Data.m_Info.Price);
				break;
			case EType.Expire:
				m_Btn.SetText(1722);
				m_Btn.SetSprite(51);
				m_InfoLabel.text = IGlobal.DataMgr.GetInterFaceText(1705);
				m_PriceLabel.text = string.Format("{0:n0}", m_Data.m_Info.Price);
				break;
			case EType.Calculate:
				m_Btn.SetText(1723);
				m_Btn.SetSprite(54);
				m_InfoLabel.text = IGlobal.DataMgr.GetInterFaceText(1706);
				// The deduction matches CItemMarketInfoCell's rule, but the market entry is found
				// by the item definition's Id.
				SItemMarket? mktInfo = IGlobal.DataMgr.GetItemMarket(m_Data.m_Item.ItemDef.Value.Id);
				if (mktInfo != null)
				{
					long refundPrice = m_Data.m_Info.Price - Mathf.Max(1, Mathf.FloorToInt(m_Data.m_Info.Price * (mktInfo.Value.BuyFreeRate * 0.01f)));
					m_PriceLabel.text = string.Format("{0:n0}", refundPrice);
				}
				break;
		}
	}

	/// <summary>
	/// Wait returns before any box is shown; Registered and Expire share text 1732, Calculate uses
	/// 1733, each formatted with the item name.
	/// </summary>
	public void OnBtnClick()
	{
		string szMessage = null;

		switch (m_Type)
		{
			case EType.Wait: // 대기
				return;
			case EType.Registered: // 현재 등록중
			case EType.Expire: // 만료
				szMessage = string.Format(IGlobal.DataMgr.GetInterFaceText(1732), IGlobal.DataMgr.GetNameText(m_Data.m_Item.ItemDef.Value.NameId));
				break;
			case EType.Calculate: // 정산
				szMessage = string.Format(IGlobal.DataMgr.GetInterFaceText(1733), IGlobal.DataMgr.GetNameText(m_Data.m_Item.ItemDef.Value.NameId));
				break;
		}

		// The request goes out only when the box reports true from OK; the delegate reads m_Data
		// when the box closes, not when it opens.
		Global.WindowMgr.CreateMsgBox(szMessage, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, m_Data.m_Win, delegate(bool b)
		{
			if (b == true)
			{
				Global.ItemMarketMgr.ReqRecvItemInMarket(m_Data.m_Info.Idx);
			}
		});
	}

	public void OnClick()
	{
		if (null == m_Data.m_Win)
		{
			return;
		}
		m_Data.m_Win.SelectCell_SellItem(m_Data);
	}

	enum EType
	{
		Wait,
		Registered,
		Expire,
		Calculate,
	}
}

/// <summary>
/// Tab cell for market filters; the text id is 120000 plus the enum value, so type 5 reads id
/// 120005, and zero has no special case.
/// </summary>
public class CItemMarketTypeCell : UIReuseScrollViewCell
{
	public UILabel m_Label;
	public UISprite m_Highlight;

	CItemMarketTypeCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CItemMarketTypeCellData;

		switch (m_Data.m_CellType)
		{
			case CItemMarketTypeCellData.ECellType.Type:
				int itemType = (int)m_Data.m_Type;
				m_Label.text = IGlobal.DataMgr.GetInterFaceText((uint)(120000 + itemType));
				break;
			case CItemMarketTypeCellData.ECellType.SubType:
				int itemSubType = (int)m_Data.m_SubType;
				m_Label.text = IGlobal.DataMgr.GetInterFaceText((uint)(120000 + itemSubType));
				break;
		}

		GlobalUtill.GameObjectActive(m_Highlight.gameObject, m_Data.m_Select);
	}

	public void OnClick()
	{
		if (null == m_Data.m_Win)
		{
			return;
		}

		switch (m_Data.m_CellType)
		{
			case CItemMarketTypeCellData.ECellType.Type:
				m_Data.m_Win.SelectCell_Type(m_Data.m_Type, m_Data);
				break;
			case CItemMarketTypeCellData.ECellType.SubType:
				m_Data.m_Win.SelectCell_SubType(m_Data.m_Type, m_Data.m_SubType, m_Data);
				break;
		}
	}
}
