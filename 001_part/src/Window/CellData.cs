/*
 * Data and cell classes for three reusable scroll lists: channels, languages and the payment log.
 * Each data class carries the Index the reuse list needs. Each cell casts the data it is given in
 * UpdateData, ignores data of another type, and redraws its labels and marks from it.
 */
using UnityEngine;
using System;

/// <summary>A channel of the channel list.</summary>
public class CChannelCellData : IReuseCellData
{
    public PacketDataDef.SERVER_INFO? ServerInfo;
    public int m_ChannelNumber;
    public bool m_bSelect = false;
    public int Index { get; set; }
}

/// <summary>A line of CChannelWindow: the channel number; pressing it selects the channel.</summary>
public class CChannelCell : UIReuseScrollViewCell
{
    public UILabel m_Label;
    public GameObject m_Select;

    CChannelCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CChannelCellData;
        if (m_Data == null)
            return;
        if (m_Label != null)
        {
            string channel = IGlobal.DataMgr.GetInterFaceText(297);
            // Word order depends on GlobalLocal.IsFirstChannelNum: channel 3 reads either as the
            // number then text 297, or as text 297 then the number.
            m_Label.text = GlobalLocal.IsFirstChannelNum ? string.Format("{0} {1}", m_Data.m_ChannelNumber, channel)
                                                         : string.Format("{0} {1}", channel, m_Data.m_ChannelNumber);
        }
        GlobalUtill.GameObjectActive(m_Select, m_Data.m_bSelect);
    }

    public void OnClick()
    {
        // The cell keeps no window reference; it looks up the active channel window on each click
        // and does nothing if none is open.
        CChannelWindow win = Global.WindowMgr.GetActiveWindow<CChannelWindow>(EWINDOW_ID.EWINDOW_ID_changechannel_BASE);
        if (win != null && m_Data != null)
            win.SetSelect(m_Data);
    }
}

/// <summary>A language of the language list.</summary>
public class CLanguageSelectCellData : IReuseCellData
{
    public ELANGUAGE_TYPE m_Type;
    public int Index { get; set; }
}

/// <summary>A payment of the payment log of the option window.</summary>
public class CPaymentLogCellData : IReuseCellData
{
    public PacketDataDef.PAYMENTLOG m_PaymentLog;
    public CGameOptionWindow m_Win;
    public int Index { get; set; }
}

/// <summary>A line of the payment log: product, date, order and, while it can be withdrawn, the withdraw button.</summary>
public class CPaymentLogCell : UIReuseScrollViewCell
{
    public UILabel m_ProductLabel;
    public UILabel m_DateLabel;
    public UILabel m_OrderLabel;
    public GameObject m_WithdrawBtn;
    public GameObject m_Withdrawn;

    CPaymentLogCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CPaymentLogCellData;
        if (m_Data == null)
            return;
        PacketDataDef.PAYMENTLOG log = m_Data.m_PaymentLog;
        if (m_ProductLabel != null)
            m_ProductLabel.text = log.ProductId.ToString();
        if (m_DateLabel != null)
            m_DateLabel.text = log.RegDt.ToString();
        if (m_OrderLabel != null)
            m_OrderLabel.text = log.szOrderId ?? string.Empty;
        // Only a log in state NONE shows the withdraw button, and only state OK shows the
        // withdrawn mark; any other state shows neither.
        GlobalUtill.GameObjectActive(m_WithdrawBtn, log.State == (byte)EWITHDRAW_STATE.NONE);
        GlobalUtill.GameObjectActive(m_Withdrawn, log.State == (byte)EWITHDRAW_STATE.OK);
    }

    public void OnWithdrawBtn()
    {
        // The state is checked again here, so a request is sent only for a log still in state
        // NONE.
        if (m_Data != null && m_Data.m_Win != null && m_Data.m_PaymentLog.State == (byte)EWITHDRAW_STATE.NONE)
            m_Data.m_Win.ReqOnWithdrawPayment(m_Data.m_PaymentLog.Idx, m_Data.m_PaymentLog.CharIdx);
    }
}
