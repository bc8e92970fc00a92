/*
 * Handles the server's cash-shop, payment and coupon answers. Each handler wraps the buffer in a
 * CPacketReader and reads the answer struct first. It then reads the trailing records in the order
 * the answer's counts give. A negative Header.Rtn is a failure: the handler shows error text and
 * stops early. Results go to CashShopMgr, IAPManager, ItemMgr, BootyMgr or an open window. Every
 * handler returns true, so the packet counts as handled whatever the outcome.
 */
using UnityEngine;
using System;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

public class CRecvParser_Cash
{
	/// <summary>
	/// Set by Initialize and held for the life of this object.
	/// </summary>
	CRecvParser m_Parser = null;

	/// <summary>Keeps the parser that dispatches to these handlers (CRecvParser_Init).</summary>
	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	public CRecvParser_Cash() { }

	/// <summary>
	/// The Conditional attribute removes calls to DisplayPacket from builds without UNITY_EDITOR,
	/// and its body returns at once.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void DisplayPacket(string MethodName, string Value)
	{
		return;
	}

	public bool AnsCashItemList(CBuffer PacketBuff)
	{
		// The CASH lock is released before parsing, so an early error return still frees it.
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		// The reader is sequential: the answer struct must be read before the records that follow
		// it in the buffer.
		ANS_CASHITEMLIST packet = reader.Read<ANS_CASHITEMLIST>();

		Global.WindowMgr.WaitingWindow.Stop();

		// On a negative Rtn the error text is shown as a popup, and true is still returned.
		if(packet.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(global::Global.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		CASHSHOPITEM[] item = null;
		// A count of zero leaves item null, so CashShopMgr gets null rather than an empty array.
		// With CashItemNum 3, three CASHSHOPITEM records are read after the answer struct.
		if(packet.CashItemNum > 0)
		{
			item = new CASHSHOPITEM[packet.CashItemNum];

			for(int i=0; i<packet.CashItemNum; ++i)
			{
				item[i] = reader.Read<CASHSHOPITEM>();
			}
		}

		Global.CashShopMgr.AnsCashItemList(packet.Category, item);
		
		return true;
	}


	public bool AnsCashItemEventList(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CASHITEMEVENTLIST packet = reader.Read<ANS_CASHITEMEVENTLIST>();
		
		Global.WindowMgr.WaitingWindow.Stop();
		
		if (packet.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}
		
		CASHSHOPITEMEVENT[] item = null;
		if (packet.CashItemEventNum > 0)
		{
			item = new CASHSHOPITEMEVENT[packet.CashItemEventNum];
			
			for (int i = 0; i < packet.CashItemEventNum; ++i)
			{
				item[i] = reader.Read<CASHSHOPITEMEVENT>();
			}
		}
		
		Global.CashShopMgr.SetCashItemEventInfo(item);
		// The event info is stored in CashShopMgr first, whatever the window state. The shop
		// window is told only if it exists and is active.
		CShopWindow win = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
		if (win != null && win.IsActive())
			win.AnsCashItemEventList();
		return true;
	}

	public bool SynCashItemEventList(CBuffer PacketBuff)
	{
		// This is a push. Unlike the Ans handlers, it neither releases a lock nor stops the
		// waiting window.
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CASHITEMEVENTLIST packet = reader.Read<SYN_CASHITEMEVENTLIST>();

		CShopWindow win = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
		if (win != null)
			win.IsSyncCash = true;

		// The reply to this request arrives in AnsCashItemEventList, which fills CashShopMgr and
		// refreshes the shop window flagged above.
		Global.NetworkMgr.ReqCashItemEventList(65535);
		return true;
	}

    public bool AnsBuyCashItem(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
		
		Global.WindowMgr.WaitingWindow.Stop();

        CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_BUYCASHITEM packet = reader.Read<ANS_BUYCASHITEM>();

		if(packet.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(global::Global.DataMgr.GetErrorText(packet.Header.Rtn));

			// Failure still calls CompleteBuy(false), so the cash shop is told the purchase ended.
			Global.CashShopMgr.CompleteBuy(false);
			return true;
		}

		// Items, points and booty must be read in this order to match the packet layout. Each
		// array stays null when its count is zero.
		ITEM_INFO[] items = null;
		if(packet.ItemNum > 0)
		{
			items = new ITEM_INFO[packet.ItemNum];

			for(int i=0; i<packet.ItemNum; ++i)
				items[i] = reader.Read<ITEM_INFO>();
		}

		POINT_INFO[] points = null;
		if(packet.PointNum > 0)
		{
			points = new POINT_INFO[packet.PointNum];

			for(int i=0; i<packet.PointNum; ++i)
				points[i] = reader.Read<POINT_INFO>();
		}


		BOOTY_INFO[] booty = null;
		if(packet.BootyNum > 0)
		{
			booty = new BOOTY_INFO[packet.BootyNum];
			
			for(int i=0; i<packet.BootyNum; ++i)
				booty[i] = reader.Read<BOOTY_INFO>();
		}
		Global.ItemMgr.Net_GetBoxItem(items, points, booty, true, true, false);

        // InitTime is passed to CompleteBuy only on the success path.
        Global.CashShopMgr.CompleteBuy(true, packet.InitTime);

		return true;
	}

	public bool AnsPaymentPayload(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_PAYMENTPAYLOAD packet = reader.Read<ANS_PAYMENTPAYLOAD>();

		if(packet.Header.Rtn < 0)
		{
			// On this handler's success path the waiting window is not stopped. Only the failure
			// path stops it before showing the message box.
			Global.WindowMgr.WaitingWindow.Stop();
			Global.WindowMgr.CreateMsgBox(global::Global.DataMgr.GetErrorText(Math.Abs(packet.Header.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
			// ReSetSku runs only on failure here.
			Global.IAPManager.ReSetSku();
			return true;
		}

		// On success the product id and payload go to IAPManager.
		Global.IAPManager.AnsPaymentPayload(packet.ProductId, packet.szPayload);

		return true;
	}

	public bool AnsPaymentPurchaseProduct(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_PAYMENTPURCHASEPRODUCT packet = reader.Read<ANS_PAYMENTPURCHASEPRODUCT>();

		// ReSetSku runs before the Rtn check, so it happens on both success and failure.
		Global.IAPManager.ReSetSku();
		if(packet.Header.Rtn < 0)
		{
			// The three Apple failure codes go to IAPManager instead of a message box. Any other
			// code shows its error text, looked up by absolute value.
			EERROR_CODE errorCode = (EERROR_CODE)packet.Header.Rtn;
			switch(errorCode)
			{
			case EERROR_CODE.PAYMENT_APPLE_FAIL_REQUEST:
			case EERROR_CODE.PAYMENT_APPLE_FAIL_RECEIPTVERIFICATE:
			case EERROR_CODE.PAYMENT_APPLE_FAIL_VERIFY:
				{
					Global.IAPManager.AnsPaymentPurchaseProduct(errorCode);
				}break;
			default:
				{
					Global.WindowMgr.CreateMsgBox(global::Global.DataMgr.GetErrorText(Math.Abs(packet.Header.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
				}break;
			}
			
			// Both failure branches end with CompleteBuy(false) and skip the record reads.
			Global.CashShopMgr.CompleteBuy(false);
			return true;
		}
		
		// Zero is passed to IAPManager on the success path, where the failure path passes an error
		// code.
		Global.IAPManager.AnsPaymentPurchaseProduct(0);

		ITEM_INFO[] items = null;
		if(packet.ItemNum > 0)
		{
			items = new ITEM_INFO[packet.ItemNum];

			for(int i=0; i<packet.ItemNum; ++i)
				items[i] = reader.Read<ITEM_INFO>();
		}

		POINT_INFO[] points = null;
		if(packet.PointNum > 0)
		{
			points = new POINT_INFO[packet.PointNum];
			
			for(int i=0; i<packet.PointNum; ++i)
				points[i] = reader.Read<POINT_INFO>();
		}

		BOOTY_INFO[] booty = null;
		if(packet.BootyNum > 0)
		{
			booty = new BOOTY_INFO[packet.BootyNum];
			
			for(int i=0; i<packet.BootyNum; ++i)
				booty[i] = reader.Read<BOOTY_INFO>();
		}

		Global.ItemMgr.Net_GetBoxItem(items, points, booty, true, true, false);

		Global.CashShopMgr.CompleteBuy(true, packet.InitTime);

		// The purchase log is sent only if the product is known and has a log name. Of the store
		// types, only Apple and Google reach Global.IgawMgr.Buy.
		if (Global.DataMgr.GetCashProduct(packet.ProductId) != null)
		{
			SCashPurchaseLogName? cashPurchaseLog = Global.DataMgr.GetCashPurchaslogName(packet.ProductId);
			if (cashPurchaseLog != null)
			{
				switch (Global.GameMgr.m_StoreType)
				{
				case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
				case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
					{
						Global.IgawMgr.Buy(cashPurchaseLog);
					}break;
				}
			}

		}
		// The mileage display flag is set and saved once. Later purchases find it true and skip
		// Save.
		if (!Global.GameMgr.m_GameConfig.m_CharacterOption.m_bShowMaileage)
		{
			Global.GameMgr.m_GameConfig.m_CharacterOption.m_bShowMaileage = true;
			Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
		}

		return true;
	}

	public bool AnsCancelPaymentPurchase(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CANCELPAYMENTPURCHASE packet = reader.Read<ANS_CANCELPAYMENTPURCHASE>();
		
		Global.IAPManager.ReSetSku();
		// On success nothing remains to do beyond the unlock, the waiting-window stop and ReSetSku
		// above.
		if(packet.Header.Rtn < 0)
		{
			Global.WindowMgr.CreateMsgBox(global::Global.DataMgr.GetErrorText(Math.Abs(packet.Header.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
			return true;
		}

		return true;
	}
	
	public bool AnsPaymentLogList(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_PAYMENTLOGLIST packet = reader.Read<ANS_PAYMENTLOGLIST>();

		if(packet.Header.Rtn < 0)
		{
			Global.WindowMgr.CreateMsgBox(global::Global.DataMgr.GetErrorText(Math.Abs(packet.Header.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
			return true;
		}

		// Logs are read even when no option window is active, and are then dropped. With a zero
		// count the window receives null along with PageSize.
		PAYMENTLOG[] PaymentLogList = null;
		if(0 < packet.PaymentLogNum)
		{
			PaymentLogList = new PAYMENTLOG[packet.PaymentLogNum];
			for(int i=0; i<packet.PaymentLogNum; ++i)
			{
				PaymentLogList[i] = reader.Read<PAYMENTLOG>();
			}
		}
		CGameOptionWindow win = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		if(null != win && win.IsActive())
			win.AddPaymentLog(PaymentLogList, packet.PageSize);

		return true;
	}

	public bool AnsWithdrawPayment(CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

		Global.WindowMgr.WaitingWindow.Stop();

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_WITHDRAWPAYMENT packet = reader.Read<ANS_WITHDRAWPAYMENT>();

		// The window is fetched before the Rtn check because both paths use it. Failure resets the
		// withdraw index to 0.
		CGameOptionWindow win = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		if(packet.Header.Rtn < 0)
		{
			Global.WindowMgr.CreateMsgBox(global::Global.DataMgr.GetErrorText(Math.Abs(packet.Header.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);

			if(null != win && win.IsActive())
				win.SetWithdrawIdx(0);

			return true;
		}

		// Records are applied one at a time as they are read, in the order items, points, booty.
		for(int i=0; i<packet.ItemNum; ++i)
		{
			ITEM_INFO item = reader.Read<ITEM_INFO>();

			// The item is looked up by Pos. If none is found, the record has still been read, so
			// later reads stay aligned.
			CItem UpdatedItem = Global.ItemMgr.FindItem(item.Pos);

			if(null != UpdatedItem)
			{
				UpdatedItem.SetLock(false);
				UpdatedItem.SetCoolTime();
				//아이템 등록 취소는 해당 슬롯 쿨타임이 돌지 않게 하므로, 리턴투시티 처럼 퀵슬롯 쿨타임을 돌게 합니다.
				Global.SlotMgr.SetQuitSlotPostionCoolTime(UpdatedItem.m_ItemDefID);
				Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(UpdatedItem.ItemDef.Value.GroupId);

                //데이타 적용
                if (UpdatedItem.m_ItemDefID == item.ItemId)
                {
                    // Amount is applied only when the found item's def id matches. Amount 5 sets
                    // the count to 5, and 0 deletes the item by Idx and Pos.
                    if (item.Amount != 0)
                    {
                        UpdatedItem.SetItemCount((uint)item.Amount);
                    }
                    else
                    {
                        Global.ItemMgr.DeletItem(item.Idx, item.Pos);
                    }
                }
			}

			// UIReset runs once per item record, even when no matching item was found.
			Global.ItemMgr.UIReset(false);
		}

		for(int i=0; i<packet.PointNum; ++i)
		{
			POINT_INFO pointData = reader.Read<POINT_INFO>();

			// The balance replaces the stored value for that currency type.
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointData.Type, pointData.Balance);
		}
		for(int i=0; i<packet.BootyNum; i++)
		{
			BOOTY_INFO data = reader.Read<BOOTY_INFO>();

			// Amount 0 deletes the booty. An unknown id is added, and an existing one is updated.
			if(data.Amount == 0)
				Global.BootyMgr.DeleteBooty(data.BootyId);
			else if(Global.BootyMgr.GetBooty(data.BootyId) == null)
				Global.BootyMgr.AddBooty(data);
			else
				Global.BootyMgr.UpdateBooty(data);
		}

		if(null != win && win.IsActive())
			win.UpdateWithdrawState();

		return true;
	}

	public bool AnsRecvCoupon(CBuffer PacketBuff)
	{
		// Here the waiting window stops before the lock is released, the reverse of the other
		// handlers.
		Global.WindowMgr.WaitingWindow.Stop();
		Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_RECVCOUPON packet = reader.Read<ANS_RECVCOUPON>();

		CEventWindow win = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EVENT);
		// The coupon window is notified before the Rtn check, so it hears of both success and
		// failure.
		if (null != win && win.IsActive() && win.m_CouponWin.IsActive())
			win.m_CouponWin.AnsRecvCoupon();

		if (packet.Header.Rtn < 0)
		{
			Global.WindowMgr.CreateMsgBox(global::Global.DataMgr.GetErrorText(Math.Abs(packet.Header.Rtn)), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);
			return true;
		}

		// Success shows a fixed interface text looked up by its id.
		Global.WindowMgr.CreateMsgBox(global::Global.DataMgr.GetInterFaceText(3950), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK);

		return true;
	}
}
