/*
 * Defines per-row data holders for several reusable list grids and two Unity UI components: a
 * booty tooltip popup and a single attendance-reward slot. The tooltip's show runs Init to resolve
 * the owned booty, its level row and a linked NPC. If any lookup fails it hides itself; otherwise
 * it fills the image, exp slider, labels, skill grid and equip button in that order. Its button
 * handlers re-check the cached state before acting. The attendance slot caches one reward record
 * in Init and refreshes its labels, marks, icon and VIP bonus from attendance-manager queries. Its
 * clicks either request the reward from the server or show a tooltip.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Each cell-data class pairs a reference to its owning window with that row's values; the Index
/// property satisfies IReuseCellData.
/// </summary>
public class CPetCellData : IReuseCellData
{public CItem m_PetItem; public CPetWindow m_ParentWin; public ushort UIPos; public int Index { get; set; }}
public class CEventAchieveCellData : IReuseCellData
{public CEventAchieveWindow m_Win; public SAchieveDEF? m_AchieveDef; public SAchieveProcess? m_AchieveProcess; public List<SAchieveReward> m_AchieveRewardList; public int Index { get; set; }}
public class CItemMakeTypeCellData : IReuseCellData
{public enum ECellType { Type, SubType}; public ECellType m_CellType; public ushort m_Type = 0; public ushort m_SubType = 0; public CMakingWindow m_Win; public bool m_Select; public int Index { get; set; }}
public class CItemMarketTypeCellData : IReuseCellData
{public enum ECellType { Type, SubType}; public ECellType m_CellType; public EITEM_TYPE m_Type; public EITEM_SUBTYPE m_SubType; public CItemMarketWindow m_Win; public bool m_Select; public int Index { get; set; }}
public class CItemMarketSearchCellData : IReuseCellData
{public SItemDEF? m_Def; public CItemMarketWindow m_Win; public bool m_Select; public int Index { get; set; }}
public class CItemMarketBuyCellData : IReuseCellData
{public CItem m_Item; public PacketDataDef.MARKETITEM_INFO m_Info; public CItemMarketWindow m_Win; public bool m_Select; public bool m_PageEnd; public int Index { get; set; }}
public class CItemMarketSellCellData : IReuseCellData
{public CItem m_Item; public PacketDataDef.MARKETITEM_INFO m_Info; public CItemMarketWindow m_Win; public int Index { get; set; }}
public class CItemMarketInfoCellData : IReuseCellData
{public CItem m_Item; public PacketDataDef.MARKETITEMLOG_INFO m_Info; public CItemMarketWindow m_Win; public int Index { get; set; }}
public class CEventTabCellData : IReuseCellData
{public CEventWindow m_Win; public EEVENT_WIN_TYPE m_Type; public bool m_Select = false; public bool m_New = false; public string m_Title = string.Empty; public bool m_bUrl = false; public object m_Data = null; public int Index { get; set; }}
/// <summary>
/// GetState returns Complete when the event info, the achieve info or this cell's process
/// definition is missing. Node cells compare the player's current ProcessId with this cell's: equal
/// or past gives Complete, the direct predecessor gives Run or Recv by progress, and otherwise
/// gives Wait. Non-node cells compare the event Process, clamped at 0, with m_ProcessEventId: equal
/// gives Run or Recv, lower gives Wait, higher gives Complete. For example, Process -1 with
/// m_ProcessEventId 0 clamps to 0 and counts as the current step.
/// </summary>
public class CAchieveEventCellData : IReuseCellData
{public enum ESTATE { Recv, Run, Wait, Complete}; public uint m_EventIdx; public ushort m_AchieveId; public ushort m_ProcessId; public ushort m_NodeProcessId; public bool m_IsNode; public int m_ProcessEventId; public CAchieveEventWindow m_Win; public int Index { get; set; }public ESTATE GetState(){ PacketDataDef.ACHIEVEEVENT_INFO? asEvent = Global.AchieveMgr.Get_Event_AchieveEventInfo(m_EventIdx); if(!asEvent.HasValue) { return ESTATE.Complete; } PacketDataDef.ACHIEVE_INFO? asData = Global.AchieveMgr.GetAchieve(m_AchieveId); if(!asData.HasValue) { return ESTATE.Complete; } SAchieveProcess? sAProccessData = IGlobal.DataMgr.GetAchieveProcess(m_ProcessId); if(!sAProccessData.HasValue) { return ESTATE.Complete; } if (m_IsNode == true) { if (asData.Value.ProcessId == 0 && m_NodeProcessId == 0) { if (asData.Value.Progress < sAProccessData.Value.Progress) { return ESTATE.Run; } return ESTATE.Recv; } if (asData.Value.ProcessId >= m_ProcessId) { return ESTATE.Complete; } SAchieveProcess? proccsData = IGlobal.DataMgr.GetAchieveProcess(asData.Value.ProcessId); if (!proccsData.HasValue) { return ESTATE.Wait; } if( proccsData.Value.NextProcessId == m_ProcessId) { if (asData.Value.Progress < sAProccessData.Value.Progress) { return ESTATE.Run; } return ESTATE.Recv; } return ESTATE.Wait; } if (Mathf.Max(0, asEvent.Value.Process) == m_ProcessEventId) { if (asData.Value.Progress < sAProccessData.Value.Progress) { return ESTATE.Run; } if (asData.Value.ProcessId == sAProccessData.Value.ProcessId) { if (sAProccessData.Value.NextProcessId == 0) /*다음 달성정보 없으면 클리어*/ { return ESTATE.Complete; } } return ESTATE.Recv; } if (asEvent.Value.Process < m_ProcessEventId) { return ESTATE.Wait; } return ESTATE.Complete;}}
public class CMissionTypeCellData : IReuseCellData
{public CMissionWindow m_Win; public ushort m_Group; public string m_Text; public int Index { get; set; }}
/// <summary>
/// Popup showing one booty's level, exp, linked NPC and skill list, with move-to-NPC and equip
/// actions routed through the owning window.
/// </summary>
public class CAstraToolTip : MonoBehaviour
{ public UI2DSprite m_Image; public UILabel m_TextLabel;
  public UISlider m_ExpSlider; public UILabel m_ExpSliderLabel; 
  public UILabel m_NameLabel; public UILabel m_GradeTextLabel; public UILabel m_ToolTipLabel; 
  public UILabel m_ProbabilityLabel; public UIButton m_EquipBtn; 
  public UIReuseGrid m_Grid;

  /// <summary>
  /// Cached by Init and read with .Value by every Set method and handler, so they are only valid
  /// after a successful Init.
  /// </summary>
  Int16 m_CurExp;
  Byte m_CurLev;
  SBootyDEF? m_BootyDef;
  SBootyExp? m_BootyExp;
  CBooty m_Bty;
  SNpcDEF? m_NpcDef;
  SNpcFriendshipInfo? m_FriendshipInfoData;

  CAstraWindow m_AstraWin; 
  /// <summary>
  /// Shared builder; each use clears it before formatting.
  /// </summary>
  StringBuilder SB = new StringBuilder();

  /// <summary>
  /// The window is stored before Init because Init rejects a null or inactive window; the Set calls
  /// run only after Init succeeds, since they dereference the cached nullables.
  /// </summary>
  public void show(SBootyDEF? BootyDef, CAstraWindow Win) { m_AstraWin = Win;
    if(!(Init(BootyDef))) { gameObject.SetActive(false); return; }
    gameObject.SetActive(true); SetAstraImage(); SetAstraSlider(); SetAstraText(); SetAstraSkillInfoList(); 
    SetBtn(); }

  /// <summary>
  /// Returns false, which hides the popup, on any missing piece: window, definition, exp row, NPC
  /// or friendship info.
  /// </summary>
  bool Init(SBootyDEF? BootyDef) { if(null == m_AstraWin) { return false; }
                                   if(false == m_AstraWin.IsActive()) { return false; }
        m_BootyDef = BootyDef; if(false == m_BootyDef.HasValue) { return false; } 
        m_Bty = Global.BootyMgr.GetBooty(m_BootyDef.Value.Id);

        // An unowned booty, or one with amount 0, counts as level 0 with exp 0, so the level-0 row
        // of the exp table is looked up next.
        m_CurExp = m_Bty == null ? (Int16) 0 : m_Bty.GetAmount() > 0 ? (Int16) m_Bty.GetExp() : (Int16) 0;
        m_CurLev = m_Bty == null ? (Byte) 0 : m_Bty.GetAmount() > 0 ? (Byte) m_Bty.GetLevel() : (Byte) 0;

        // The exp row for the current level drives the slider maximum, the rate label and the
        // skill lists.
        m_BootyExp =  IGlobal.DataMgr.GetBootyExpTable(m_BootyDef.Value.ExpTableId, m_CurLev); 
        if(false == m_BootyExp.HasValue) { return false; } 
        // SetNpcDef fills both m_NpcDef and m_FriendshipInfoData, so both are checked here.
        // Both are reset first, so values from an earlier show call do not remain when no match
        // is found.
        m_NpcDef = null; m_FriendshipInfoData = null;
        SetNpcDef(); if(false == m_NpcDef.HasValue) { return false; } 
        if(false == (m_FriendshipInfoData.HasValue)) { return false; }
        m_Grid.InitData(null); return true; } 
  
  /// <summary>
  /// Scans every NPC definition in dictionary enumeration order. It stops at the first NPC whose
  /// function list has a FuncId 7 entry whose friendship gift list holds a Type 2 reward with this
  /// booty's Id.
  /// </summary>
  void SetNpcDef() { Dictionary<ushort, SNpcDEF> NpcDefMap = IGlobal.DataMgr.GetNpcDef();

    Dictionary<ushort, SNpcDEF>.Enumerator iter = NpcDefMap.GetEnumerator();
    while(iter.MoveNext())
    { if (iter.Current.Value.FuncListId == 0) { continue; } List<SNpcFunc> NpcFuncData = IGlobal.DataMgr.GetNpcFuncList(iter.Current.Value.FuncListId);
      for (int i = 0; i < NpcFuncData.Count; ++i)
      { if (NpcFuncData[i].FuncId == 7) { SNpcFriendship? NpcFriendshipDef = IGlobal.DataMgr.GetNpcFriendship(NpcFuncData[i].ListId);
          if (false == NpcFriendshipDef.HasValue) { continue; } List<SNpcFriendshipReward> NpcFriendshipRewardListData = IGlobal.DataMgr.GetNpcFriendshipRewardList(NpcFriendshipDef.Value.GiftId);
          // NPCs without a friendship definition or reward list are skipped, not treated as a
          // failure.
          if (NpcFriendshipRewardListData == null) { continue; }
          for (int j = 0; j < NpcFriendshipRewardListData.Count; ++j) { if (NpcFriendshipRewardListData[j].Type != 2) { continue; }
            if (NpcFriendshipRewardListData[j].ItemId != m_BootyDef.Value.Id) { continue; }
            // The friendship info may still be null here; Init rejects that case separately.
            m_NpcDef = iter.Current.Value; m_FriendshipInfoData = IGlobal.DataMgr.GetNpcFriendshipInfo(iter.Current.Value.Id);
            return; } } } } }

  void SetAstraImage() { IGlobal.DataMgr.SetAtlasSprite2D((UInt32) m_BootyDef.Value.ModelId, m_Image, true); }
  /// <summary>
  /// The slider appears only at level 1 or above. For example, exp 30 against a row Exp of 120
  /// gives value 0.25 and the label "30 / 120".
  /// </summary>
  void SetAstraSlider() { if( m_BootyExp.HasValue && m_CurLev > 0 ) { m_ExpSlider.gameObject.SetActive(true);
                          m_ExpSlider.value = ((float) m_CurExp) / ((float)m_BootyExp.Value.Exp);
                          SB.Clear(); SB.AppendFormat("{0} / {1}", m_CurExp, m_BootyExp.Value.Exp);
                          m_ExpSliderLabel.text = SB.ToString();
                        } else { m_ExpSlider.gameObject.SetActive(false); m_ExpSliderLabel.text = string.Empty; } }

  void SetAstraText() { SB.Clear(); SB.AppendFormat("{0}", IGlobal.DataMgr.GetNameText(m_BootyDef.Value.NameId));
    // Interface text 6500 is used as a format string with the level as its single argument.
    m_NameLabel.text = SB.ToString(); SB.Clear(); SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(6500), m_CurLev);
    m_GradeTextLabel.text = SB.ToString(); m_ToolTipLabel.text = IGlobal.DataMgr.GetGameText(m_BootyDef.Value.ToolTipId); 
    SB.Clear(); SB.AppendFormat("{0} %", m_BootyExp.Value.Rate); m_ProbabilityLabel.text = SB.ToString();  
    // Interface text 288 is formatted with the linked NPC's name.
    SB.Clear(); SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(288), IGlobal.DataMgr.GetNameText(m_NpcDef.Value.NameId));
    m_TextLabel.text = SB.ToString(); 
  } 

  /// <summary>
  /// Rebuilds the skill grid from link-skill lists tied to exp rows: the current level's row and
  /// the next level's row.
  /// </summary>
  void SetAstraSkillInfoList() { m_Grid.ClearItem(false);
                                 // By default the next level's row is used; for an unowned booty
                                 // at level 0, that is the level-1 row.
                                 SBootyExp? tempBootyExp = IGlobal.DataMgr.GetBootyExpTable(m_BootyDef.Value.ExpTableId, (byte)(m_BootyExp.Value.Lev + 1));
    bool IsLastCurUnlockNextLockData = false;
    if (m_Bty != null) {
      // An owned booty at the table's max level has no next row, so the current row is used and
      // the next-level list is suppressed.
      if (m_Bty.GetLevel() == IGlobal.DataMgr.GetBootyExpMaxLev(m_BootyExp.Value.Id)) {
        tempBootyExp = IGlobal.DataMgr.GetBootyExpTable(m_BootyDef.Value.ExpTableId, m_BootyExp.Value.Lev);
        IsLastCurUnlockNextLockData = true;
      } }
    if( tempBootyExp.HasValue )
    { List<SLinkSkill> UnlockData = null;
      // An unowned booty lists the skills of the next row as locked; an owned one lists its
      // current row's skills as unlocked.
      if (m_Bty == null || m_Bty.GetAmount() <= 0)
        UnlockData = IGlobal.DataMgr.GetLinkSkillList((ushort)tempBootyExp.Value.Value);
      else
        UnlockData = IGlobal.DataMgr.GetLinkSkillList((ushort)m_BootyExp.Value.Value);

      List<SLinkSkill> nextUnlockData = null;
      // The next level's skills are gathered only for an owned booty below max level.
      if (tempBootyExp.HasValue && m_Bty != null && m_Bty.GetAmount() > 0 && IsLastCurUnlockNextLockData == false)
        nextUnlockData = IGlobal.DataMgr.GetLinkSkillList((ushort)tempBootyExp.Value.Value);

      if ( UnlockData != null ) {
        // Each current skill is followed by the next-level skill at the same index. For example,
        // at owned level 2 with 2 skills and level 3 with 3 skills, the order is unlock0, next0,
        // unlock1, next1, then lock2 from the tail loop.
        for (int i = 0; i < UnlockData.Count; ++i)
        { SSkillDEF? tempSkillDef = IGlobal.DataMgr.GetSkillDef(UnlockData[i].SkillId);
          if(false == (tempSkillDef.HasValue)) { continue; }
          CAstraSkillInfoData tempAstraSkillInfo = new CAstraSkillInfoData();
          tempAstraSkillInfo.m_SkillInfo = tempSkillDef;

          // 기본적으로 현재 해금된 스킬
          if (m_Bty == null || m_Bty.GetAmount() <= 0)
          {
            tempAstraSkillInfo.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.ASTRA_SKILLINFO_TYPE_LOCK;
            m_Grid.AddItem(tempAstraSkillInfo, false);
          }
          else
          {
            tempAstraSkillInfo.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.ASTRA_SKILLINFO_TYPE_UNLOCK;
            m_Grid.AddItem(tempAstraSkillInfo, false);
          }
          // 해금되어있지 스킬들
          if (nextUnlockData != null && nextUnlockData.Count > i)
          {
            // A next-level entry whose skill definition is missing is dropped; the current entry
            // has already been added.
            SSkillDEF? tempSkillDef02 = IGlobal.DataMgr.GetSkillDef(nextUnlockData[i].SkillId);
            if (tempSkillDef02.HasValue == false)
              continue;
            CAstraSkillInfoData tempAstraSkillInfo02 = new CAstraSkillInfoData();
            tempAstraSkillInfo02.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.ASTRA_SKILLINFO_TYPE_NEXTLOCK;
            tempAstraSkillInfo02.m_SkillInfo = tempSkillDef02;
            m_Grid.AddItem(tempAstraSkillInfo02, false);
          }
        }
      }

      // Next-level skills beyond the count of current skills have no partner and are appended as
      // locked.
      int UnlockCount = UnlockData == null ? 0 : UnlockData.Count;
      if (nextUnlockData != null && m_Bty != null && m_Bty.GetAmount() > 0 && nextUnlockData.Count > UnlockCount)
      {
        for (int skillIndex = UnlockCount; skillIndex < nextUnlockData.Count; ++skillIndex)
        {
          SSkillDEF? tempSkillDef = IGlobal.DataMgr.GetSkillDef(nextUnlockData[skillIndex].SkillId);
          if (tempSkillDef.HasValue == false)
            continue;
          CAstraSkillInfoData tempAstraSkillInfo = new CAstraSkillInfoData();
          tempAstraSkillInfo.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.ASTRA_SKILLINFO_TYPE_LOCK;
          tempAstraSkillInfo.m_SkillInfo = tempSkillDef;
          m_Grid.AddItem(tempAstraSkillInfo, false);
        }
      }
    } m_Grid.UpdateAllCellData(); }

  void SetBtn() { SetEquipBtn(); }
  /// <summary>
  /// Enabled only for an owned booty with amount above 0 that the window's IsTryEquip accepts for
  /// this Id.
  /// </summary>
  void SetEquipBtn() { if(null == m_Bty) { m_EquipBtn.isEnabled = false; return; } if (false == m_AstraWin.IsTryEquip(m_BootyDef.Value.Id)) { m_EquipBtn.isEnabled = false; return; } if(m_Bty.GetAmount() <= 0) { m_EquipBtn.isEnabled = false; return; } m_EquipBtn.isEnabled = true; }
  
  /// <summary>
  /// Handlers call this because Init can stop partway, leaving some cached fields empty while the
  /// popup is still reachable.
  /// </summary>
  bool IsActionOK() { if(null == m_AstraWin) { return false; }
      if(false == m_AstraWin.IsActive()) { return false; }
      if(false == m_BootyDef.HasValue) { return false; };
      if(false == m_BootyExp.HasValue) { return false; }
      if(false == m_NpcDef.HasValue) { return false; }
      if(false == (m_FriendshipInfoData.HasValue)) { return false; }
      return true; }

  /// <summary>
  /// Does nothing in a dungeon. If the hero is in living contents, it only requests ending them and
  /// returns, so a second click is needed to move.
  /// </summary>
  public void OnMoveToNPCBtnClick() { if (Global.InDungeonMgr.IsInDun == true) { return; }
    if (false == IsActionOK()) { return; } if(Global.HERO.ObjectState.IsLivingContents) { Global.HERO.LivingContentsMgr.ReqEndLivingContents(true); return; } gameObject.SetActive(false); m_AstraWin.ClosePopup(); 
    string strText = string.Format(IGlobal.DataMgr.GetInterFaceText(8008), IGlobal.DataMgr.GetNameText(m_NpcDef.Value.JobNameId), IGlobal.DataMgr.GetNameText(m_NpcDef.Value.NameId)); 
    // The callback reads m_NpcDef and m_FriendshipInfoData when the box is confirmed, not when the
    // button was clicked. On OK it stops auto hunting, clears the auto quest and moves to the
    // NPC's field.
    Global.WindowMgr.CreateMsgBox(strText, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, m_AstraWin, delegate(bool bResult) { if (bResult == true) { if (Global.HERO.ObjectState.IsAutoHunting) { Global.HERO.AutoManager.StopAutoHunting(); } Global.WindowMgr.HideSystemWindow(); Global.HERO.AutoManager.ClearAutoQuest(); Global.HERO.AutoManager.MoveToNPC(m_NpcDef.Value.Id, m_FriendshipInfoData.Value.NpcFieldId); } }); 
  }  
  public void OnGradeUpBtnClick() { gameObject.SetActive(false); }
  public void OnLevelUpBtnClick() { gameObject.SetActive(false); } 
  /// <summary>
  /// Repeats the ownership and amount checks from SetEquipBtn but not IsTryEquip, then equips and
  /// closes both the popup and the window's popup state.
  /// </summary>
  public void OnEquipBtnClick() { if (false == IsActionOK()) { return; } if(null == m_Bty) { return; } if(m_Bty.GetAmount() <= 0) { return; } m_AstraWin.TryEquipAstra(m_BootyDef.Value.Id); gameObject.SetActive(false); m_AstraWin.ClosePopup(); }
  public void OnClose() { gameObject.SetActive(false); m_AstraWin.ClosePopup(); } }

/// <summary>
/// One slot of the attendance board, showing the day number, reward icon, received and complete
/// marks, and VIP bonus for one reward record.
/// </summary>
public class CAttendanceFixedUIInfo : MonoBehaviour
{ public TweenColor m_RecvMark;
  public UILabel m_AttendanceDayLabel;

  // Icon
  public UILabel m_AmountLabel;
  /// <summary>
  /// Created on the first InitUIInfo call and reused on later refreshes.
  /// </summary>
  CIcon2D m_Icon2D;
  public GameObject m_InvenBack;

  public UISprite m_AttendBack;

  public TweenScale m_CompleteTween;
  public UISprite m_CompleteSprite;

  public UISprite m_VipMark;
  public UILabel m_VipBonus;

  SAttendReward? m_AttendReward;

  /// <summary>
  /// Returns 0 when no reward record is set.
  /// </summary>
  public ushort Attend { get { return m_AttendReward == null ? (ushort)0 : m_AttendReward.Value.Attend; } }

  /// <summary>
  /// A null record leaves the slot's previous visuals untouched, because UpdateWeekAttendInfo
  /// returns early.
  /// </summary>
  public void Init(SAttendReward? AttendRwdData){ m_AttendReward = AttendRwdData; UpdateWeekAttendInfo(); }

  void UpdateWeekAttendInfo() { if(false == m_AttendReward.HasValue) { return; } 

                                // InitUIInfo must run first because it creates m_Icon2D, which
                                // SetCompleteMark and SetIcon use.
                                InitUIInfo();
                                SetRecvMark();
                                SetCompleteMark();
                                SetAttendTitleBack();
                                SetIcon();
                                SetVip(); 
  }

  void InitUIInfo(){ m_AttendanceDayLabel.text = string.Empty; m_CompleteTween.gameObject.SetActive(false); m_RecvMark.gameObject.SetActive(false);
    if(null == m_Icon2D) { m_Icon2D = Global.WindowMgr.CreateIcon2D(m_InvenBack, this, null).GetComponent<CIcon2D>(); m_Icon2D.m_FontSize = 10; m_Icon2D.SetSize(70,70); }
    // The day shown is Attend modulo the reward count plus one; for example, Attend 8 with a
    // maximum of 7 shows day 2.
    m_AttendanceDayLabel.text = string.Format("{0}", m_AttendReward.Value.Attend % IGlobal.DataMgr.GetAttendRewardMax(m_AttendReward.Value.Id) + 1); }

  /// <summary>
  /// When IsRecv is true, the mark tween restarts from its beginning on every refresh.
  /// </summary>
  void SetRecvMark(){ if(true == Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend)) { m_RecvMark.gameObject.SetActive(true); m_RecvMark.ResetToBeginning(); m_RecvMark.PlayForward(); } else { m_RecvMark.gameObject.SetActive(false); } }

  /// <summary>
  /// Received days are dimmed to 30% alpha.
  /// </summary>
  void SetAttendTitleBack(){ if( true == Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend)) { m_AttendBack.alpha = 0.3f; } else { m_AttendBack.alpha = 1f; } }

  /// <summary>
  /// Only received days get a complete mark. The animation plays only for the last received day
  /// while the new-receive flag is set.
  /// </summary>
  void SetCompleteMark(){ if(true == Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend)) { if(false == m_CompleteSprite.gameObject.activeSelf) { m_CompleteSprite.gameObject.SetActive(true); }
                          if( Global.AttendanceMgr.IsNewAttendRecvforDirect(m_AttendReward.Value.Id) == true 
                            && Global.AttendanceMgr.IsLastRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend) == true) { PlayCompleteMark(); }
                          else { NonePlayCompleteMark(); } } }
  /// <summary>
  /// Clears the new-receive flag after playing, so the animation plays once per receipt; this also
  /// re-enables the icon button.
  /// </summary>
  public void PlayCompleteMark() { if(!m_CompleteTween.enabled) { m_CompleteTween.enabled = true; }
    m_CompleteSprite.color = Color.white; m_CompleteTween.ResetToBeginning(); m_CompleteTween.PlayForward();
    m_Icon2D.m_Button.isEnabled = true; Global.AttendanceMgr.SetNewAttendRecvforDirect(m_AttendReward.Value.Id, false); }
 /// <summary>
 /// Shows the complete mark as a static grey sprite and disables the tween and the icon button.
 /// </summary>
 void NonePlayCompleteMark() { if(!m_CompleteTween.enabled) { m_CompleteTween.enabled = false; }
                                              m_Icon2D.m_Button.isEnabled = false; m_CompleteTween.gameObject.SetActive(true); m_CompleteSprite.color = new Color(0.25f, 0.25f, 0.25f, 1.0f); m_CompleteTween.enabled = false; m_Icon2D.m_Button.isEnabled = false; }
  
  /// <summary>
  /// Interface text 217 formats both this amount and the VIP bonus.
  /// </summary>
  void SetIcon() { string strAmount = string.Format(IGlobal.DataMgr.GetInterFaceText(217), m_AttendReward.Value.Amount);
    m_AmountLabel.text = strAmount; m_Icon2D.SetIcon((EPROPERTY_TYPE)m_AttendReward.Value.Type, m_AttendReward.Value.ItemId, 0); }

  /// <summary>
  /// The VIP mark is hidden when the bonus is 0 and for any grade not matched below.
  /// </summary>
  void SetVip(){ m_VipMark.gameObject.SetActive(false); if( m_AttendReward.Value.TicketBonus == 0) { return; }
    switch(m_AttendReward.Value.TicketGrade)
    { case (Byte) EVIP_TYPE.SILVER: case (Byte) EVIP_TYPE.GOLD: case (Byte) EVIP_TYPE.EMERALD: m_VipMark.gameObject.SetActive(false); break;
      case (Byte) EVIP_TYPE.FREE: m_VipMark.gameObject.SetActive(true); IGlobal.DataMgr.SetAtlasSprite(2000, m_VipMark);
                                  // The bonus plus 1.0 is displayed; for example, TicketBonus 1
                                  // shows 2.
                                  m_VipBonus.text = string.Format(IGlobal.DataMgr.GetInterFaceText(217), m_AttendReward.Value.TicketBonus + 1.0f);
                           break;
      case (Byte) EVIP_TYPE.NORMAL: m_VipMark.gameObject.SetActive(true); IGlobal.DataMgr.SetAtlasSprite(2001, m_VipMark);
                                    m_VipBonus.text = string.Format(IGlobal.DataMgr.GetInterFaceText(217), m_AttendReward.Value.TicketBonus + 1.0f);
                             break; }
  }
  
  /// <summary>
  /// A claimable day sends a reward request behind the waiting window; any other day shows the
  /// reward tooltip. Nothing happens if the attend definition is missing.
  /// </summary>
  public void OnClick() { if(null == m_AttendReward) { return; } SAttendDef? attendDef = IGlobal.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
                          if(attendDef.HasValue == true) { if(Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend)) { Global.WindowMgr.WaitingWindow.Play(true, true, false, null); Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id); } else { OnRewardClick(); } } }
  
  /// <summary>
  /// Unlike OnClick, the request is sent only when the definition's Attrib is 0; otherwise even a
  /// claimable day falls through to the tooltip.
  /// </summary>
  public void OnIconClick(CBaseIcon Icon) { if(null == m_AttendReward) { return; } SAttendDef? attendDef = IGlobal.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
                                            if(attendDef.HasValue == true) { if(Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend)) { if(attendDef.Value.Attrib  == 0) { Global.WindowMgr.WaitingWindow.Play(true, true, false, null); Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id); return; } } OnRewardClick(); } }

 /// <summary>
 /// Dereferences m_AttendReward without a check; both shown callers return early when it is null.
 /// </summary>
 public void OnRewardClick() { Global.ItemMgr.ShowSimpleToolTip((EPROPERTY_TYPE)m_AttendReward.Value.Type, m_AttendReward.Value.ItemId, m_AttendReward.Value.Amount); } }
