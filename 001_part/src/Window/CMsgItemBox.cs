using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>What an entry of a reward box is.</summary>
public enum EMSGITEMBOX_TYPE
{
    EMSGITEMBOX_TYPE_ITEM = 0,
    EMSGITEMBOX_TYPE_BOOTY,
    EMSGITEMBOX_TYPE_POINT,
}

/// <summary>One entry of a reward box: an item, booty or point id and the amount got.</summary>
public struct SMsgItemBoxData
{
    public EMSGITEMBOX_TYPE Type;
    public ushort Id;
    public long Count;
    public byte RefogeLev;      // reforge level of an item

    /// <summary>The entry as the box shows it: name, reforge level and amount.</summary>
    public string GetText()
    {
        string name;
        switch (Type)
        {
            case EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM: name = CPopupBox.ItemName(Id); break;
            case EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_BOOTY: name = CPopupBox.BootyName(Id); break;
            default: name = CPopupBox.PointName((EPOINT_TYPE)Id); break;
        }
        if (RefogeLev > 0)
            name = "+" + RefogeLev + " " + name;
        return name + " x" + Count.ToString("N0");
    }
}

/// <summary>Collects the rewards of one answer before they are shown in a reward box.</summary>
public class CMsgItemBoxDataMake
{
    readonly List<SMsgItemBoxData> m_List = new List<SMsgItemBoxData>();

    /// <summary>Adds an entry; the same item (and reforge level), booty or point adds up.</summary>
    public void Insert(EMSGITEMBOX_TYPE Type, ushort Id, long Count, byte RefogeLev = 0)
    {
        for (int i = 0; i < m_List.Count; i++)
        {
            SMsgItemBoxData data = m_List[i];
            if (data.Type == Type && data.Id == Id && data.RefogeLev == RefogeLev)
            {
                data.Count += Count;
                m_List[i] = data;
                return;
            }
        }
        SMsgItemBoxData add;
        add.Type = Type;
        add.Id = Id;
        add.Count = Count;
        add.RefogeLev = RefogeLev;
        m_List.Add(add);
    }

    public List<SMsgItemBoxData> Get()
    {
        return m_List;
    }

    public int Count
    {
        get { return m_List.Count; }
    }

    public void Clear()
    {
        m_List.Clear();
    }
}

/// <summary>
/// The reward box: a title text and the list of what was got. Only one is open at a time;
/// CWindowManager adds further rewards to the open one (AddData).
/// </summary>
public class CMsgItemBox : CPopupBox
{
    public UILabel m_TextLable;
    public UILabel m_ListLabel;
    public GameObject m_OkButton;

    readonly List<SMsgItemBoxData> m_Data = new List<SMsgItemBoxData>();

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_OkButton, () => Answer(true));
    }

    public void CreateMsgItemBox(string BoxText, List<SMsgItemBoxData> Data)
    {
        SetLabel(m_TextLable, BoxText);
        m_Data.Clear();
        AddData(Data, true);
    }

    public void CreateMsgItemBox(string BoxText, SMsgItemBoxData Data)
    {
        SetLabel(m_TextLable, BoxText);
        m_Data.Clear();
        AddData(Data);
    }

    /// <summary>Adds entries; with bClear the list is replaced instead.</summary>
    public void AddData(List<SMsgItemBoxData> Data, bool bClear)
    {
        if (bClear)
            m_Data.Clear();
        if (Data != null)
            m_Data.AddRange(Data);
        Refresh();
    }

    public void AddData(SMsgItemBoxData Data)
    {
        m_Data.Add(Data);
        Refresh();
    }

    public List<SMsgItemBoxData> Data
    {
        get { return m_Data; }
    }

    void Refresh()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < m_Data.Count; i++)
        {
            if (i > 0)
                sb.Append('\n');
            sb.Append(m_Data[i].GetText());
        }
        SetLabel(m_ListLabel, sb.ToString());
    }

    protected override void OnAnswer(bool bResult)
    {
        m_Data.Clear();
    }
}

/// <summary>The effects a reward can be shown with.</summary>
public enum EMsgItemBoxEffectType
{
    NONE = 0,       // the plain reward effect
    GREAT,          // a great success
    FAIL,
}

/// <summary>
/// A short effect over the screen for a reward (an icon, a text and a count). It closes itself
/// after its show time, or on a touch, and then calls back.
/// </summary>
public class CMsgItemBoxEffect : CPopupBox
{
    public UISprite m_Icon;
    public UILabel m_TextLabel;
    public UILabel m_CountLabel;
    public GameObject m_HitEffect;
    public GameObject m_TouchButton;
    public float m_ShowTime = 2f;

    Action m_CallBack;

    public EMsgItemBoxEffectType EffectType { get; private set; }

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_TouchButton, () => Answer(true));
    }

    public void CreateMsgItemBoxEffect(EMsgItemBoxEffectType Type, Action CallBack, UInt32 IconId, string szText, Int32 Count, bool Hit)
    {
        EffectType = Type;
        m_CallBack = CallBack;
        if (m_Icon != null)
            m_Icon.spriteName = IconId != 0 ? IconId.ToString() : string.Empty;
        SetLabel(m_TextLabel, szText);
        SetLabel(m_CountLabel, Count > 0 ? "x" + Count.ToString("N0") : string.Empty);
        ShowButton(m_HitEffect, Hit);
        StartCoroutine(Co_Close());
    }

    IEnumerator Co_Close()
    {
        yield return new WaitForSeconds(m_ShowTime);
        Answer(true);
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_CallBack != null)
            m_CallBack();
    }
}

/// <summary>One line of the cash shop confirm box: what the product gives.</summary>
public struct SMsgCashShopBoxData
{
    public EPROPERTY_TYPE Type;
    public ushort Id;
    public uint Count;
}

/// <summary>
/// Confirms a cash shop purchase: the product, what it gives, the price and, unless the
/// purchase cannot be withdrawn, the withdrawal note. Answers true for buy.
/// </summary>
public class CMsgCashShopBox : CPopupBox
{
    public UILabel m_ProductLabel;
    public UILabel m_ListLabel;
    public UILabel m_PriceLabel;
    public UILabel m_EventLabel;
    public GameObject m_WithdrawNotice;
    public GameObject m_BuyButton;
    public GameObject m_CancelButton;

    Action<bool> m_CallBack;

    public ECASHSHOP_CATEGORY_TYPE CategoryType { get; private set; }

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_BuyButton, () => Answer(true));
        BindButton(m_CancelButton, () => Answer(false));
    }

    public void CreateMsgCashShopBox(ECASHSHOP_CATEGORY_TYPE eCategoryType, EPROPERTY_TYPE ePriceType, UInt16 PriceId, Int32 Price,
                                     string szTitle, string szProductName, bool bForcedNoWithraw,
                                     PacketDataDef.CASHSHOPITEMEVENT? ShopEventData, List<SMsgCashShopBoxData> Data, Action<bool> bCallback)
    {
        m_bAnswered = false;
        CategoryType = eCategoryType;
        m_CallBack = bCallback;
        SetLabel(m_TitleLabel, szTitle);
        SetLabel(m_ProductLabel, szProductName);
        SetLabel(m_PriceLabel, PropertyName(ePriceType, PriceId) + " " + Price.ToString("N0"));
        SetLabel(m_EventLabel, ShopEventData != null ? ShopEventData.Value.ToString() : string.Empty);
        ShowButton(m_WithdrawNotice, !bForcedNoWithraw);

        StringBuilder sb = new StringBuilder();
        if (Data != null)
        {
            for (int i = 0; i < Data.Count; i++)
            {
                if (i > 0)
                    sb.Append('\n');
                sb.Append(PropertyName(Data[i].Type, Data[i].Id)).Append(" x").Append(Data[i].Count.ToString("N0"));
            }
        }
        SetLabel(m_ListLabel, sb.ToString());
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_CallBack != null)
            m_CallBack(bResult);
    }
}

/// <summary>The kinds of system notice popups (CSystemNoticePopupManager queues them by kind).</summary>
public enum ESYSTEMNOTICE_UI_TYPE
{
    UI_ACHIEVE = 0,         // an achievement reached
    QUEST_OPEN,             // a quest system opened
    CHALLENGE_OPEN,         // a challenge dungeon unlocked
}

/// <summary>A pending system notice popup.</summary>
public struct SSystemNoticePopup
{
    public string szExpain;
    public ESYSTEMNOTICE_UI_TYPE eType;
    public ushort iId;
    public uint iAtlasId;
    public uint iTempValue;
    public float fCoolTime;
}

/// <summary>
/// Shows one system notice (an unlock, an achievement) with its picture; with a cool time it
/// closes by itself. When it closes the next queued notice is shown.
/// </summary>
public class CMsgSystemNoticeBox : CPopupBox
{
    public UILabel m_TextLabel;
    public UISprite m_Picture;
    public GameObject m_OkButton;

    public ESYSTEMNOTICE_UI_TYPE NoticeType { get; private set; }
    public ushort NoticeId { get; private set; }
    public uint TempValue { get; private set; }

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_OkButton, () => Answer(true));
    }

    public void CreateMsgSystemNoticeBox(string szExplain, ESYSTEMNOTICE_UI_TYPE eType, UInt16 iId, UInt32 iTempValue, UInt32 iAstraId, float fCoolTime)
    {
        m_bAnswered = false;
        StopAllCoroutines();
        if (gameObject.activeSelf == false)
        {
            SetDepth(Global.WindowMgr.IncPopupCount(this));
            SetActiveWindow(true);
            PushDisplay();
        }
        NoticeType = eType;
        NoticeId = iId;
        TempValue = iTempValue;
        SetLabel(m_TextLabel, szExplain);
        if (m_Picture != null)
            m_Picture.spriteName = iAstraId != 0 ? iAstraId.ToString() : string.Empty;
        if (fCoolTime > 0f)
            StartCoroutine(Co_Close(fCoolTime));
    }

    IEnumerator Co_Close(float CoolTime)
    {
        yield return new WaitForSeconds(CoolTime);
        Answer(true);
    }

    /// <summary>
    /// The box is kept (hidden) for the next notice, so the queue can show it again at once.
    /// </summary>
    public override void CloseBox()
    {
        Global.WindowMgr.DecPopupCount(this);
        RemoveDisplay();
        SetActiveWindow(false);
    }

    protected override void OnAnswer(bool bResult)
    {
        Global.NoticePopupMgr.ShowSystemNoticePopup();
    }
}
