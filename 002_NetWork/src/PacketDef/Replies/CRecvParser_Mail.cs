using System;
using System.Runtime.InteropServices;
using PacketDataDef;

// Requests of the mail box, and the replies and pushes of the mail (post) commands, read by CRecvParser_Mail.
namespace PacketDef
{
  /// <summary>REQ_POSTLIST and REQ_CLEARPOSTLIST: the whole mail box (after the clear).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_POSTLIST
  {
    public USERPACKET_HEADER Header;
  }

  /// <summary>REQ_POSTINFO, REQ_GETPOSTITEM and REQ_DELETEPOST: open, empty or delete the mail Idx.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct REQ_POST
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  //==================================================================================
  /// <summary>ANS_POSTLIST: then PostNum POST_INFO (the whole mail box).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_POSTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 PostNum;
  }

  /// <summary>
  /// ANS_POSTINFO: the opened mail (now read) and its text; then its attachments: ItemNum
  /// ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO (amounts of the attachment, Pos unused).
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct ANS_POSTINFO
  {
    public USERPACKET_HEADER Header;
    public POST_INFO PostInfo;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Def.GIFT_CONTENTS_SIZE)]
    public string szContents;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_GETPOSTITEM: the attachments of mail Idx were taken: then ItemNum ITEM_INFO, PointNum POINT_INFO, BootyNum BOOTY_INFO (totals).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_GETPOSTITEM
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
    public UInt16 ItemNum;
    public UInt16 PointNum;
    public UInt16 BootyNum;
  }

  /// <summary>ANS_DELETEPOST: the mail Idx was deleted.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_DELETEPOST
  {
    public USERPACKET_HEADER Header;
    public UInt64 Idx;
  }

  /// <summary>ANS_CLEARPOSTLIST: the read mails without attachment were deleted; then PostNum POST_INFO (what is left).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_CLEARPOSTLIST
  {
    public USERPACKET_HEADER Header;
    public UInt16 PostNum;
  }

  /// <summary>ANS_ADDPOST: a new mail arrived.</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_ADDPOST
  {
    public USERPACKET_HEADER Header;
    public POST_INFO PostInfo;
  }

  /// <summary>ANS_POSTCOUNT: PostCount mails in the box, NewPostCount of them to read (unread, or still carrying attachments).</summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ANS_POSTCOUNT
  {
    public USERPACKET_HEADER Header;
    public UInt16 PostCount;
    public UInt16 NewPostCount;
  }
}

namespace PacketDataDef
{
  /// <summary>
  /// A mail of the hero's mail box: Idx, sender and title, whether it is read and whether it
  /// still carries attachments, when it came and the seconds before it expires.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
  public struct POST_INFO
  {
    public UInt64 Idx;
    public Byte Type;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.CHARACTER_NAME_SIZE)]
    public string szSender;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PacketDef.Def.GIFT_TITLE_SIZE)]
    public string szTitle;
    public Byte bRead;
    public Byte bItem;
    public DATETIME_INFO RegDt;
    public UInt32 LeftTime;
  }
}
