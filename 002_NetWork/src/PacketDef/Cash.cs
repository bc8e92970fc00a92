using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Cash shop, store payment and coupon packets (CRecvParser_Cash).
namespace PacketDef
{
  //==================================================================================
  /// <summary>The products of the shop ShopType in the category Category.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CASHITEMLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 ShopType;
    public UInt16 Category;
  }

  /// <summary>Followed by CashItemNum CASHSHOPITEM.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CASHITEMLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 ShopType;
    public UInt16 Category;
    public UInt16 CashItemNum;
  }

  /// <summary>The event purchase counters of Category (ushort.MaxValue: every category).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_CASHITEMEVENTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 Category;
  }

  /// <summary>Followed by CashItemEventNum CASHSHOPITEMEVENT.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CASHITEMEVENTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 CashItemEventNum;
  }

  /// <summary>The event counters changed on the server; the client asks them again.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct SYN_CASHITEMEVENTLIST
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>Buy the product ProductId with game currency.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_BUYCASHITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ProductId;
    public UInt16 Category;
  }

  /// <summary>InitTime is the product's next reset; followed by ItemNum ITEM_INFO, PointNum POINT_INFO and BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_BUYCASHITEM
  {
    public USERPACKET_HEADER Header;
    public UInt16 ProductId;
    public UInt32 InitTime;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>REQ_PAYMENT_PAYLOAD: start a store purchase of ProductId; the server answers a payload.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_PAYMENTPAYLOAD
  {
    public USERPACKET_HEADER Header;
    public UInt16 ProductId;
    public Byte StoreType; // EPAYMENT_STORE
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
  public struct ANS_PAYMENTPAYLOAD
  {
    public USERPACKET_HEADER Header;
    public UInt16 ProductId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PAYLOAD_LEN + 1)]
    public string szPayload;
  }

  /// <summary>
  /// REQ_PAYMENT_PURCHASE_PRODUCT: the store's receipt for verification: the product code (sku),
  /// the purchase token, the store order id and the payload the server gave.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
  public struct REQ_PAYMENTPURCHASEPRODUCT
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PRODUCTCODE_LEN + 1)]
    public string szProductCode;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PURCHASETOKEN_LEN + 1)]
    public string szPurchaseToken;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PURCHASECODE_LEN + 1)]
    public string szPurchaseCode;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PAYLOAD_LEN + 1)]
    public string szPayload;
  }

  /// <summary>The purchase was paid: followed by ItemNum ITEM_INFO, PointNum POINT_INFO and BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_PAYMENTPURCHASEPRODUCT
  {
    public USERPACKET_HEADER Header;
    public UInt16 ProductId;
    public UInt32 InitTime;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>REQ_CANCEL_PAYMENT_PURCHASE: the store purchase of the payload was cancelled or failed.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
  public struct REQ_CANCELPAYMENTPURCHASE
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.PAYMENT_PAYLOAD_LEN + 1)]
    public string szPayload;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CANCELPAYMENTPURCHASE
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>REQ_PAYMENT_LOG_LIST: the page of payments after the payment LastIdx (0: the first page).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_PAYMENTLOGLIST
  {
    public USERPACKET_HEADER Header;
    public UInt64 LastIdx;
  }

  /// <summary>Followed by PaymentLogNum PAYMENTLOG; fewer than PageSize means the last page.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_PAYMENTLOGLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 PageSize;
    public UInt16 PaymentLogNum;
  }

  /// <summary>REQ_WITHDRAW_PAYMENT: take back the payment Idx (refund: its goods are removed).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_WITHDRAWPAYMENT
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  /// <summary>The goods left after the withdrawal: ItemNum ITEM_INFO (Amount 0: removed), PointNum POINT_INFO, BootyNum BOOTY_INFO.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_WITHDRAWPAYMENT
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>REQ_RECV_COUPON: redeem the coupon szSerial.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct REQ_RECVCOUPON
  {
    public USERPACKET_HEADER Header;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.COUPON_SERIAL_SIZE)]
    public string szSerial;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_RECVCOUPON
  {
    public USERPACKET_HEADER Header;
  }
  //==================================================================================
}
