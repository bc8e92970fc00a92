/*
 * Drives one monthly-pass entry: LoadCategory stores the window, the shop item and its table row,
 * starts the countdown and redraws. UpdateCellInfo hides the entry when the row is missing;
 * otherwise it fills the name, the purchase count and the button state. Update refreshes the
 * remaining time every frame while a countdown runs.
 */
using PacketDataDef;
using UnityEngine;

/// <summary>
/// One monthly pass of the monthly-pass panel (CMounthPayWindow): its product, how often it was
/// bought, the time it still runs, and the buy button, which buys it through the store
/// (CIAPManager) with the product's store code.
/// </summary>
public class CMounthPayInfo : MonoBehaviour
{
    public UILabel m_NameLabel;
    public UILabel m_BuyCntLabel;
    public UILabel m_LeftTimeLabel;
    public UIButton m_BuyBtn;

    CMounthPayWindow m_Parent = null;
    CASHSHOPITEM m_ShopItem;
    /// <summary>
    /// Deadline on the Time.realtimeSinceStartup clock; 0 means no countdown, which also stops the
    /// per-frame refresh.
    /// </summary>
    float m_EndTime = 0f;

    /// <summary>The product's table row; null until LoadCategory.</summary>
    public SCashProduct? ProductData { get; private set; }

    public ushort GetProductId { get { return m_ShopItem.ProductId; } }

    public int BuyCnt { get { return m_ShopItem.BuyCount; } }

    void Awake()
    {
        EventDelegate.Add(m_BuyBtn.onClick, OnBuyBtn);
    }

    void Update()
    {
        if (m_EndTime > 0f)
            UpdateLeftTime();
    }

    public void LoadCategory(CASHSHOPITEM Item, CMounthPayWindow Parent, EVIP_TYPE Type)
    {
        m_Parent = Parent;
        m_ShopItem = Item;
        ProductData = IGlobal.DataMgr.GetCashProduct(Item.ProductId);
        SetLeftTime(Item.LeftTime);
        gameObject.SetActive(true);
        UpdateCellInfo();
    }

    public void IncreasedShopItemCnt()
    {
        ++m_ShopItem.BuyCount;
    }

    /// <summary>The pass runs for Seconds more (0: not running).</summary>
    public void SetLeftTime(uint Seconds)
    {
        m_ShopItem.LeftTime = Seconds;
        // Example: 3600 seconds at a clock reading of 100 give an end of 3700, and the label then
        // counts down from one hour.
        m_EndTime = Seconds > 0 ? Time.realtimeSinceStartup + Seconds : 0f;
    }

    public void UpdateCellInfo()
    {
        if (ProductData == null)
        {
            gameObject.SetActive(false);
            return;
        }

        SCashProduct Product = ProductData.Value;
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(Product.NameId);
        // With a limit of 3 and 2 bought, the label reads 2/3 and the button stays enabled; at 3
        // bought it is disabled. A limit of 0 shows the bare count and never disables the button.
        m_BuyCntLabel.text = Product.LimitCount != 0
            ? string.Format("{0}/{1}", BuyCnt, Product.LimitCount)
            : BuyCnt.ToString();
        m_BuyBtn.isEnabled = Product.LimitCount == 0 || BuyCnt < Product.LimitCount;
        UpdateLeftTime();
    }

    void UpdateLeftTime()
    {
        float Left = m_EndTime > 0f ? m_EndTime - Time.realtimeSinceStartup : 0f;
        // Once the deadline passes, m_EndTime goes back to 0, so Update stops calling here and the
        // label is left empty.
        if (Left <= 0f)
        {
            m_EndTime = 0f;
            m_LeftTimeLabel.text = string.Empty;
            return;
        }

        System.TimeSpan Span = System.TimeSpan.FromSeconds(Left);
        // Interface text 9322 is the format; it receives whole days, hours and minutes, so 90061
        // seconds become 1, 1 and 1.
        m_LeftTimeLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(9322), (int)Span.TotalDays, Span.Hours, Span.Minutes);
    }

    public void OnBuyBtn()
    {
        if (ProductData == null || m_Parent == null)
            return;

        SCashPurchaseLogName? Code = IGlobal.DataMgr.GetCashPurchaslogName(GetProductId);
        string Sku = string.Empty;
        // Without a purchase-name row, the request goes out with an empty product code.
        if (Code != null)
            Sku = Application.platform == RuntimePlatform.IPhonePlayer ? Code.Value.iOSPurchseProductName : Code.Value.AdbrixAndroidName;

        Global.CashShopMgr.ReqProductId = GetProductId;
        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.IAPManager.ReqPaymentPayload(Sku, GetProductId);
    }
}
