/// <summary>
/// Shows two monthly VIP products, PVIP in slot 0 and VIP in slot 1, from the cash-shop item list
/// answer, and updates the bought slot after a purchase completes, asking for the list again once a
/// limited product's purchases are used up.
/// </summary>
public class CMounthPayWindow : CWindow
{
    public CMounthPayInfo[] m_MounthPayInfo;

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
    }

    public void AnsCashItemList(PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        Global.WindowMgr.WaitingWindow.Stop(0f);
        // Fewer than two items, or a slot count other than two, hides every slot; products of
        // other types or without a definition are skipped, and a later item of the same type
        // overwrites the earlier one.
        if (CashItem == null || CashItem.Length < 2 || m_MounthPayInfo.Length != 2)
        {
            for (var i = 0; i < m_MounthPayInfo.Length; ++i)
            {
                m_MounthPayInfo[i].gameObject.SetActive(false);
            }
            return;
        }

        for (var i = 0; i < CashItem.Length; ++i)
        {
            var ProductDef = IGlobal.DataMgr.GetCashProduct(CashItem[i].ProductId);
            if (ProductDef != null)
            {
                switch ((EVIP_TYPE) ProductDef.Value.Type)
                {
                    case EVIP_TYPE.EVIP_TYPE_VIP:
                        m_MounthPayInfo[1].LoadCategory(CashItem[i], this, EVIP_TYPE.EVIP_TYPE_VIP);
                        break;
                    case EVIP_TYPE.EVIP_TYPE_PVIP:
                        m_MounthPayInfo[0].LoadCategory(CashItem[i], this, EVIP_TYPE.EVIP_TYPE_PVIP);
                        break;
                }
            }
        }
    }

    public void CompleteBuy(uint iInitTime)
    {
        if (Global.CashShopMgr.ReqProductId == 0)
        {
            return;
        }
        for (var i = 0; i < m_MounthPayInfo.Length; ++i)
        {
            if (m_MounthPayInfo[i].ProductData == null)
            {
                continue;
            }
            // Only the slot whose product matches the requested one changes; e.g. LimitCount 3
            // with BuyCnt 3 leaves 0, so the waiting window is shown and the list requested again.
            // An unlimited product just refreshes its cell; a limited one with purchases left gets
            // no refresh here.
            if (m_MounthPayInfo[i].GetProductId == Global.CashShopMgr.ReqProductId)
            {
                m_MounthPayInfo[i].IncreasedShopItemCnt();
                m_MounthPayInfo[i].SetLeftTime(iInitTime);
                if (m_MounthPayInfo[i].ProductData.Value.LimitCount != 0)
                {
                    if (m_MounthPayInfo[i].ProductData.Value.LimitCount - m_MounthPayInfo[i].BuyCnt <= 0)
                    {
                        Global.WindowMgr.WaitingWindow.Play(true, true, false);
                        Global.NetworkMgr.ReqCashItemList((ushort)ECASHSHOP_TYPE.EVENT, (ushort)ECASHSHOP_CATEGORY_TYPE.ECSCT_SPECIALPACK_TAB_FIXED_DATE_YEAR);
                        return;
                    }
                }
                else
                {
                    m_MounthPayInfo[i].UpdateCellInfo();
                    return;
                }
            }
        }
    }
}
