/*
 * Shows the monster-collection bootys grouped by the field they link to, and lets the player level
 * one up or travel to its field. InitWindow loads the booty definitions once into m_BootyDefList.
 * On activation the map grid lists every field that some such booty links to, and the booty grid
 * shows those of the hero's field or, failing that, of the field GetMinMapId picks. Picking a
 * booty opens the level-up panel, which is pushed onto the window manager's display stack as a
 * popup; isOpenPopup records that push, so closing the panel, hiding the window or pressing the
 * back key pops it only once. The help button blinks until help has been opened once.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class CMonsterCollectWindow : CWindow
{
    /// <summary>
    /// Groups the level-up panel's widgets so they can be assigned in the inspector as one field;
    /// Back is the panel root that SetLevelUpPage shows and OnCloseSlot hides.
    /// </summary>
    [System.Serializable]
    public class CMonsterCollectLevlUp
    {
        public GameObject Back;
        public UI2DSprite MonsterSprite;
        public CStartLevel CurLevel;
        public CStartLevel NextLevel;
        public UILabel NameLabel;
        public UILabel PriceLabel;
    }
    public UIReuseGrid m_Grid;
    public UIReuseGrid m_MapGrid;
    public CMonsterCollectLevlUp m_LevelUp;
    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;
    /// <summary>
    /// Field whose bootys the grid shows; UIReset reloads the grid from it.
    /// </summary>
    private ushort m_CurFieldId;
    /// <summary>
    /// The booty and price row behind the open level-up panel; SetTab and OnCloseSlot set both to
    /// null, and the level-up confirmation reads them when accepted.
    /// </summary>
    private SBootyDEF? m_CurBootyDEF;
    private SBootyExpPrice? m_CurBootyExpPrice;
    private List<SBootyDEF> m_BootyDefList;
    /// <summary>
    /// True while this window has pushed the level-up popup onto the display stack and not yet
    /// popped it.
    /// </summary>
    private bool isOpenPopup = false;

    public override bool AndroidBackBtn()
    {
        if (isOpenPopup)
        {
            // The back key's PopDisplayStack has taken the popup's entry off already, so the flag
            // is cleared here to keep OnCloseSlot from popping the display stack again.
            isOpenPopup = false;          
        }
        // Closing through OnCloseSlot also hides the panel and clears the selected booty and
        // price.
        OnCloseSlot();
        return true;
    }

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
        m_MapGrid.InitData(null);
        // The list is loaded once per window setup, so IsMapCollect, GetMinMapId and SetPage all
        // work from the same definitions.
        IGlobal.DataMgr.GetBootyList(EBOOTY_TYPE.EBOOTY_TYPE_MONSTER_COLLECT, EBOOTY_SUBTYPE.EBOOTY_SUBTYPE_NONE,
            out m_BootyDefList);
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);
        // Hiding the window while the panel is up pops its display-stack entry here; the panel
        // object itself is not hidden.
        if (!bActive && isOpenPopup)
        {
            isOpenPopup = false;
            Global.WindowMgr.PopDisplayStack();
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            SetMapCell();
            var FieldId = Global.HERO.ObjectInfo.m_FieldId;
            // The hero's field is used only if a collection booty links to it; otherwise the field
            // from GetMinMapId is opened.
            if (!IsMapCollect(FieldId))
            {
                FieldId = GetMinMapId();
            }
            SetTab(FieldId);

            // Once help has been seen, setting both to and value to from means the tween no longer
            // changes the color; on a first visit the tween is replayed from its start.
            if (!Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MONSTER_COLLECT))
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }
        }
    }

    private void SetMapCell()
    {
        // Only field-type fields that some booty links to get a map cell, in the order GetFieldDef
        // returns them.
        m_MapGrid.ClearItem();
        var DefList = IGlobal.DataMgr.GetFieldDef(EFIELD_TYPE.EFIELD_TYPE_FIELD);
        if (DefList == null)
        {
            return;
        }
        for (var i = 0; i < DefList.Count; ++i)
        {
            if (IsMapCollect(DefList[i].Id))
            {
                var cell = new CMonsterCollectMapCellData();
                cell.FieldDef = DefList[i];
                m_MapGrid.AddItem(cell);
            }
        }
        m_MapGrid.UpdateAllCellData();
    }

    private bool IsMapCollect(ushort FieldId)
    {
        if (m_BootyDefList == null)
        {
            return false;
        }
        for (var i = 0; i < m_BootyDefList.Count; ++i)
        {
            if (m_BootyDefList[i].LinkId == FieldId)
            {
                return true;
            }
        }
        return false;
    }

    private ushort GetMinMapId()
    {
        // Takes the first LinkId and then the smaller of it and each later one; e.g. links 5, 3, 7
        // give 3, and a null or empty list gives 0.
        ushort id = 0;
        if (m_BootyDefList == null)
        {
            return id;
        }
        for (var i = 0; i < m_BootyDefList.Count; ++i)
        {
            if (id == 0)
            {
                id = m_BootyDefList[i].LinkId;
            }
            else
            {
                id = (ushort) Mathf.Min(id, m_BootyDefList[i].LinkId);
            }
        }
        return id;
    }

    public void SetTab(ushort FieldId)
    {
        // Clearing the selection on a tab change keeps a later UIReset from reopening the panel
        // for a booty of the old field.
        m_CurBootyDEF = null;
        m_CurBootyExpPrice = null;
        SetPage(FieldId);
        // The map cells are refreshed only after SetPage has stored the new field id.
        m_MapGrid.UpdateAllCellData();
    }

    public void UIReset()
    {
        // Rebuilds the grid for the current field and, if the level-up panel is open, refreshes it
        // without a notice; when no next level is found the panel just closes.
        SetPage(m_CurFieldId);
        if (m_CurBootyDEF != null && m_LevelUp.Back.gameObject.activeSelf)
        {
            SetLevelUpPage(m_CurBootyDEF, false);
        }
    }

    public void SetPage(ushort FieldId)
    {
        m_CurFieldId = FieldId;
        m_Grid.ClearItem();
        if (m_BootyDefList == null)
        {
            return;
        }
        var cnt = 0;
        for (var i = 0; i < m_BootyDefList.Count; ++i)
        {
            if (m_BootyDefList[i].LinkId == FieldId)
            {
                var cell = new CMonsterCollectCellData();
                // m_IDX counts cells within this field only, so the first booty of each field gets
                // 0.
                cell.m_IDX = cnt;
                cell.m_Def = m_BootyDefList[i];
                cell.m_Booty = Global.BootyMgr.GetBooty(m_BootyDefList[i].Id);
                m_Grid.AddItem(cell);
                cnt++;
            }
        }
        m_Grid.UpdateAllCellData();
    }

    public ushort GetCurFieldId()
    {
        return m_CurFieldId;
    }

    public void SetLevelUpPage(SBootyDEF? Def, bool bNotic = true)
    {
        if (Def == null)
        {
            OnCloseSlot();
            return;
        }

        m_CurBootyDEF = Def;
        var Booty = Global.BootyMgr.GetBooty(m_CurBootyDEF.Value.Id);
        // A booty the hero does not hold, or holds with amount 0 or less, counts as level 0; e.g.
        // level 2 looks up the exp row for level 3 and the price row for level 2.
        var Lev = (Booty == null || Booty.GetAmount() <= 0) ? (byte) 0 : Booty.GetLevel();
        var MaxLev = IGlobal.DataMgr.GetBootyExpMaxLev(m_CurBootyDEF.Value.Id);
        var LevExp = IGlobal.DataMgr.GetBootyExpTable(Def.Value.ExpTableId, (byte) (Lev + 1));
        // No exp row for the next level closes the panel, with notice text 847 unless bNotic is
        // false.
        if (LevExp == null)
        {
            if (bNotic)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(847));
            }
            OnCloseSlot();
            return;
        }
        var ExpPrice = IGlobal.DataMgr.GetBootyExpPrice(Def.Value.ExpTableId);
        if (ExpPrice != null)
        {
            for (var i = 0; i < ExpPrice.Count; ++i)
            {
                // Only price rows with PriceType 0 are used, and the first one whose Lev equals
                // the current level is taken.
                if (ExpPrice[i].PriceType != 0)
                {
                    continue;
                }
                if (ExpPrice[i].Lev == Lev)
                {
                    m_CurBootyExpPrice = ExpPrice[i];
                    break;
                }
            }
        }
        if (m_CurBootyExpPrice == null)
        {
            if (bNotic)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(847));
            }
            OnCloseSlot();
            return;
        }

        IGlobal.DataMgr.SetAtlasSprite2D(Def.Value.ModelId, m_LevelUp.MonsterSprite);
        m_LevelUp.NameLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
        m_LevelUp.CurLevel.SetMaxLevel(MaxLev);
        m_LevelUp.NextLevel.SetMaxLevel(MaxLev);
        m_LevelUp.CurLevel.SetLevel(Lev);
        m_LevelUp.NextLevel.SetLevel(Lev + 1);
        // The n0 format writes the price with group separators and no decimals, e.g. 12500 as
        // 12,500 under an English culture.
        m_LevelUp.PriceLabel.text = string.Format("{0:n0}", m_CurBootyExpPrice.Value.Price);
        m_LevelUp.Back.gameObject.SetActive(true);
        
        // The popup is pushed only once, so refreshing an open panel through UIReset adds no
        // second stack entry.
        if (!isOpenPopup)
        {
            isOpenPopup = true;
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.EWINDOW_ID_MONSTERCOLLECTPOPUP, this);
        }
    }

    public void OnCloseSlot()
    {
        m_LevelUp.Back.gameObject.SetActive(false);
        m_CurBootyDEF = null;
        m_CurBootyExpPrice = null;
        if (isOpenPopup)
        {
            isOpenPopup = false;
            // Pops by window id, and only when this window pushed the entry.
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_MONSTERCOLLECTPOPUP);
        }
    }

    public void OnLevelUpBtn()
    {
        if (m_CurBootyDEF == null)
        {
            return;
        }
        if (m_CurBootyExpPrice == null)
        {
            return;
        }
        // With no selection, no price row or a zero price the press is ignored.
        if (m_CurBootyExpPrice.Value.Price == 0)
        {
            return;
        }

        var Map = IGlobal.DataMgr.GetFieldDef(m_CurBootyDEF.Value.LinkId);
        if (Map != null)
        {
            // A LevMin of 0 means the linked field has no level floor; a hero below a non-zero
            // LevMin gets notice 727 with the required level and no request is sent, nor is one
            // while the TERRITORY network lock is held.
            if (Map.Value.LevMin != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev < Map.Value.LevMin)
                {
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(727),
                        Map.Value.LevMin));
                    return;
                }
            }
        }
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY) == true)
        {
            return;
        }
        var Text = string.Format(IGlobal.DataMgr.GetInterFaceText(849), IGlobal.DataMgr.GetNameText(m_CurBootyDEF.Value.NameId));
        // The request is sent only after the player accepts the cost box; the callback reads
        // m_CurBootyDEF and m_CurBootyExpPrice when accepted, not when the box is created, and
        // pays with the row's PriceType.
        Global.WindowMgr.CreateMsgBoxPoint(string.Empty, Text, (EPOINT_TYPE)m_CurBootyExpPrice.Value.PriceType,
            m_CurBootyExpPrice.Value.Price, this, delegate(bool b) {
                if (b) //결과반환 콜백함수 On
                {
                    Global.NetworkMgr.ReqLevelUpBooty(m_CurBootyDEF.Value.Id, m_CurBootyExpPrice.Value.PriceType);
                }
        });
    }

    public void MoveMap(ushort MapIdx)
    {
        // These checks run in order and the first that fails ends the call; being in living
        // content only asks to end it, so the player must choose the field again afterwards.
        if (Global.HERO.ObjectState.IsLivingContents)
        {
            Global.HERO.LivingContentsMgr.ReqEndLivingContents();
            return;
        }
        if (Global.InDungeonMgr.IsInDun)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(167));
            return;
        }
        if (Global.HERO != null)
        {
            if (Global.HERO.ObjectState.IsStun)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(197));
                return;
            }
        }
        // Choosing the field the hero is already in shows notice 843 instead of moving.
        if (Global.SceneMgr.CurrentFieldID == MapIdx)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(843));
            return;
        }
        if (Global.HERO.ObjectState.IsDie)
        {
            return;
        }
        var Msg = string.Empty;
        var Def = IGlobal.DataMgr.GetFieldDef(MapIdx);
        if (Def != null)
        {
            // LevMin and LevMax of 0 mean no limit; a hero above LevMax is also stopped before the
            // notice is shown.
            if (Def.Value.LevMin != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev < Def.Value.LevMin)
                {
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(365),
                        Def.Value.LevMin));
                    return;
                }
            }
            if (Def.Value.LevMax != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev > Def.Value.LevMax)
                {
                    Global.HERO.MoveStop();
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(366),
                        Def.Value.LevMax));
                    return;
                }
            }
            Msg = string.Format(IGlobal.DataMgr.GetInterFaceText(2000), IGlobal.DataMgr.GetNameText(Def.Value.NameId));
        }
        // The cost of the paid move comes from the channel point-use row; without one, the point
        // type and balance are both 0.
        var PointUseData = IGlobal.DataMgr.GetPointUse(EPOINTUSE_TYPE.EPOINTUSE_TYPE_CHANNEL);
        var sComment = new StringBuilder();
        // A VIP move skips payment: text 450, a line break, then the field message after the NGUI
        // tag [-], which restores the previous color, in a yes/no box that stops auto hunting and
        // asks the server to move.
        if (Global.VipMgr.IsVipMove())
        {
            sComment.Clear();
            sComment.Append(IGlobal.DataMgr.GetInterFaceText(450));
            sComment.AppendLine();
            sComment.Append("[-]");
            sComment.Append(Msg);
            Global.WindowMgr.CreateMsgBox(sComment.ToString(), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, this, delegate(bool bResult) {
                if (bResult == true) //결과반환 콜백함수 On
                {
                    Global.WindowMgr.WaitingWindow.Play(false, true, false);
                    if (Global.HERO.ObjectState.IsAutoHunting)
                    {
                        Global.HERO.AutoManager.StopAutoHunting();
                    }
                    Global.NetworkMgr.ReqMoveWorldMap(MapIdx);
                }
            });
        }
        else
        {
            // Otherwise a three-button box offers a paid teleport on the left and walking on the
            // right; any other result does nothing.
            Global.WindowMgr.CreateMsgBox3Btn(Msg, IGlobal.DataMgr.GetInterFaceText(2002),
                IGlobal.DataMgr.GetInterFaceText(2001), IGlobal.DataMgr.GetInterFaceText(2003), true, false, true,
                PointUseData == null ? 0 : (EPOINT_TYPE)PointUseData.Value.PointType,
                PointUseData == null ? 0 : PointUseData.Value.PointBalance, this, Result => {
                switch (Result)
                {
                    case EMsgBox3Btn_Result.LEFT:
                        if (Global.HERO.ObjectState.IsAutoHunting)
                        {
                            Global.HERO.AutoManager.StopAutoHunting();
                        }
                        var PointBalance = PointUseData == null ? 0 : PointUseData.Value.PointBalance;
                        var PointType = PointUseData == null ? 0 : (EPOINT_TYPE)PointUseData.Value.PointType;
                        // If CheckPoint rejects the point type and balance nothing else happens;
                        // otherwise a second box confirms the payment before the move request is
                        // sent.
                        if (Global.HERO != null)
                        {
                            if (!Global.HERO.Money.CheckPoint(PointType, PointBalance, true))
                            {
                                break;
                            }
                        }
                        Global.WindowMgr.CreateMsgBoxPoint(string.Empty,
                            string.Format(IGlobal.DataMgr.GetInterFaceText(2600), PointBalance), PointType, PointBalance,
                            this, bResult => {
                                if (bResult)
                                {
                                    Global.WindowMgr.WaitingWindow.Play(false, true, false);
                                    Global.NetworkMgr.ReqMoveWorldMap(MapIdx);
                                    if (Global.GameMgr.m_GuideData != null)
                                    {
                                        Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, false);
                                    }
                                }
                            });
                        break;
                    case EMsgBox3Btn_Result.RIGHT:
                        if (Global.HERO.ObjectState.IsAutoHunting)
                        {
                            Global.HERO.AutoManager.StopAutoHunting();
                        }
                        // Walking is handed to the auto manager, the guide window is closed if
                        // guide data exists, and the system windows are hidden.
                        Global.HERO.AutoManager.MoveToField(MapIdx, null);
                        if (Global.GameMgr.m_GuideData != null)
                        {
                            Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, false);
                        }
                        Global.WindowMgr.HideSystemWindow();
                        break;
                }
            });
        }
    }

    public void OnHelpButtonClick()
    {
        // Pressing help stops the blink for good: the tween is held at its start color and the
        // first-time advice is locked.
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from;
        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MONSTER_COLLECT))
        {
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_MONSTER_COLLECT);
        }

        // Toggles the help panel; opening it also hides any item tooltip.
        if (m_HelpPanel.gameObject.activeSelf)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            m_HelpPanel.gameObject.SetActive(true);
            Global.ItemMgr.HideToolTip();
        }
    }

    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go,
        out UIWidget widget)
    {
        widget = null;
        go = null;

        switch (step)
        {
            // Only this step is handled: the target's function is appended to the help button's
            // click list, and go and widget return the button and its Background widget; other
            // steps log an error and leave both null.
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_6:
                {
                    UIButton button = FindButton("WindowBack/Help/HelpBtn", out widget);
                    if (button != null)
                    {
                        var eventDelegate = new EventDelegate(target, FunctionName);
                        button.onClick.Add(eventDelegate);
                        go = button.gameObject;
                    }
                }
                break;
            default:
                Debug.LogError("Astra Guide Out of Range..." + step);
                break;
        }
    }

    public void DisableGuide(EGUIDE_STEP curStep)
    {
        switch (curStep)
        {
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_7:
                {
                    UIWidget widget;
                    UIButton button = FindButton("WindowBack/Help/HelpBtn", out widget);
                    // Removes the second click handler, which is where EnableGuide's delegate sits
                    // when the button had one handler before; with one handler or none nothing is
                    // removed.
                    if (button != null && button.onClick.Count > 1)
                    {
                        button.onClick.RemoveAt(1);
                    }
                }
                break;
        }
    }

    private UIButton FindButton(string childName, out UIWidget widget)
    {
        widget = null;
        // The path is looked up under this window's transform; a missing child or a missing
        // Background under the button logs an error and returns null with widget null.
        var FindChild = transform.Find(childName);
        if (FindChild == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }
        var button = FindChild.GetComponent<UIButton>();
        var findBg = button.transform.Find("Background");
        if (findBg == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }
        widget = findBg.GetComponent<UIWidget>();
        return button;
    }
}
