/*
 * Shows one messenger list row, either a friend or a blocked character, with race and class
 * sprites, name, level, gear score and login state. It also builds the popup menu that opens from
 * the row's button. UpdateData fills the labels and calls SetPopupList, which turns the allowed
 * actions into m_MenuBtn entries. Each entry pairs an interface text id with one of this class's
 * handlers. The handlers act on the row's m_Idx or m_CharName through the network, chat, friend
 * and messenger managers. Blocked rows show dashes and blank sprites and offer only unblocking.
 */
using UnityEngine;

public class CFriendListCell : UIReuseScrollViewCell
{
    /// <summary>
    /// These values only pick each entry's text and handler. The menu order comes from the order in
    /// which SetPopupList adds them.
    /// </summary>
    public enum EFRIENDPOPUP_TYPE
    {
        EPOPUP_TYPE_SHOWINFO    = 0,
        EPOPUP_TYPE_WHISPER     = 1,
        EPOPUP_TYPE_DELETEFRIEND= 2,
        EPOPUP_TYPE_INVITEPARTY = 3,
        EPOPUP_TYPE_INVITEGUILD = 4,
        EPOPUP_TYPE_DELETEBLOCK = 5,
        EPOPUP_TYPE_BLOCK       = 6,
    }

    public UISprite m_RaceSprite;                  // 플레이어 종족
    public UISprite m_ClassSprite;                  // 플레이어 직업
    public UILabel m_CharNameLabel;                 // 플레이어 명
    public UILabel m_LevLabel;                      // 플레이어 레벨
    public UILabel m_GearScoreLabel;                // 플레이어 기어스코어
    public UILabel m_LoginStateLabel;               // 플레이어 접속 상태

    CFriendListData m_Data;
    /// <summary>
    /// Rebuilt on every bind and sized to the number of chosen actions.
    /// </summary>
    SPopUpMenuBtn[] m_MenuBtn;
    /// <summary>
    /// Cleared and refilled on each bind instead of being replaced.
    /// </summary>
    System.Collections.Generic.List<EFRIENDPOPUP_TYPE> m_PopupList = new System.Collections.Generic.List<EFRIENDPOPUP_TYPE>();

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CFriendListData;
        if (m_Data == null)
        {
            return;
        }
        m_CharNameLabel.text = m_Data.m_CharName;

        // The race sprite id is 300 + race for gender 0 and 400 + race otherwise, so race 2 gives
        // 302 or 402. SetRaceSprite repeats this and clears it for blocked rows.
        if (0 == m_Data.m_Gender)
        {
            IGlobal.DataMgr.SetAtlasSprite(300u + m_Data.m_Race, m_RaceSprite);
        }
        else
        {
            IGlobal.DataMgr.SetAtlasSprite(400u + m_Data.m_Race, m_RaceSprite);
        }

        if( m_Data.m_MessListType == EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_BLOCK)
        {
            m_LevLabel.text = string.Format("{0}", "-");
            m_GearScoreLabel.text = string.Format("{0}", "-");
            m_LoginStateLabel.text = string.Format("{0}", "-");
        }
        else
        {
            m_LevLabel.text = string.Format("{0}", m_Data.m_Lev);
            m_GearScoreLabel.text = string.Format("{0}", m_Data.m_GearsCore);
            // An m_bConnect of 1 selects interface text 4122, and any other value selects 3054.
            m_LoginStateLabel.text = string.Format("{0}", m_Data.m_bConnect == 1 ? IGlobal.DataMgr.GetInterFaceText(4122) : IGlobal.DataMgr.GetInterFaceText(3054));
        }

        SetRaceSprite();
        SetPopupList();

    }

    public void OnBtnClick()
    {
        // 팝업 메뉴창 띄우기...
        CPopUpMenuWindow win = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.POPUP_POPUPMENU);
        // A fixed offset is passed with the buttons to place the popup menu.
        Vector2 Offset = new Vector2();
        Offset.x = 120.0f;
        Offset.y = 45.0f;
        // Uses the m_MenuBtn built at the last bind.
        win.SetPopUpMenu(m_MenuBtn, Offset);
        win.SetActiveWindow(true);
    }

    void SetRaceSprite()
    {
        if (m_Data.m_MessListType == EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_BLOCK)
        {
            m_ClassSprite.spriteName = string.Empty;
            m_RaceSprite.spriteName = string.Empty;
        }
        else
        {
            // A class other than these three leaves the class sprite as it was.
            switch ((ECHARACTER_CLASS)m_Data.m_Class)
            {
            case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER:
                IGlobal.DataMgr.SetAtlasSprite(100, m_ClassSprite);
                break;
            case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN:
                IGlobal.DataMgr.SetAtlasSprite(101, m_ClassSprite);
                break;
            case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER:
                IGlobal.DataMgr.SetAtlasSprite(102, m_ClassSprite);
                break;
            }

            if (0 == m_Data.m_Gender)
            {
                IGlobal.DataMgr.SetAtlasSprite(300u + m_Data.m_Race, m_RaceSprite);
            }
            else
            {
                IGlobal.DataMgr.SetAtlasSprite(400u + m_Data.m_Race, m_RaceSprite);
            }
        }
    }


    void SetPopupList()
    {
        m_PopupList.Clear();

        // Common friends get info, whisper and delete. They also get party invite when you are not
        // in a party or you lead it, and guild invite when your guild position's permit has
        // AcceptJoin 1. Block always comes last. For example, a party member who is not the owner,
        // with no guild, gets four entries: info, whisper, delete, block. Every other list type
        // gets only unblock.
        if (m_Data.m_MessListType == EFRIEND_LIST_TYPE.EFRIEND_LIST_TYPE_COMMON)
        {
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_SHOWINFO);
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_WHISPER);
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEFRIEND);
            if (!Global.PartyMgr.IsParty || Global.PartyMgr.IsPartyOwner)
            {
                m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEPARTY);
            }
            if (Global.GuildMgr.GuildId != 0)
            {
                SGuildPermit? permitInfo = IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
                if (permitInfo.HasValue)
                {
                    if (1 == permitInfo.Value.AcceptJoin)
                    {
                        m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEGUILD);
                    }
                }
            }
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_BLOCK);
        }
        else
        {
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEBLOCK);
        }

        m_MenuBtn = null;
        m_MenuBtn = new SPopUpMenuBtn[m_PopupList.Count];

        // Index i of m_MenuBtn matches index i of m_PopupList, so the menu order follows the Add
        // order above.
        for (int i = 0; i < m_PopupList.Count; ++i )
        {
            switch (m_PopupList[i])
            {
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_SHOWINFO:
                    m_MenuBtn[i].InterfaceMsgID = 4021;
                    m_MenuBtn[i].ClickCallBack = ShowInfo;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_WHISPER:
                    m_MenuBtn[i].InterfaceMsgID = 3004;
                    m_MenuBtn[i].ClickCallBack = Whisper;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEFRIEND:
                    m_MenuBtn[i].InterfaceMsgID = 3030;
                    m_MenuBtn[i].ClickCallBack = DeleteFriend;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEPARTY:
                    m_MenuBtn[i].InterfaceMsgID = 670;
                    m_MenuBtn[i].ClickCallBack = InviteParty;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEGUILD:
                    m_MenuBtn[i].InterfaceMsgID = 3024;
                    m_MenuBtn[i].ClickCallBack = InviteGuild;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEBLOCK:
                    m_MenuBtn[i].InterfaceMsgID = 3031;
                    m_MenuBtn[i].ClickCallBack = DeleteBlock;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_BLOCK:
                    m_MenuBtn[i].InterfaceMsgID = 3029;
                    m_MenuBtn[i].ClickCallBack = Block;
                    break;
            }

        }

    }

    void ShowInfo()
    {
		// Skips the request while a VIEW network lock is held.
		if ( !Global.NetworkMgr.IsNetLock( ENET_LOCK.VIEW ) )
        {
            Global.NetworkMgr.ReqViewCharacterInfo(m_Data.m_Idx);
		}
    }

    void Whisper()
    {
        // 메신져 창에서 친구 목록 - 대화방으로 대화창 오픈
        CChatWindow pWin = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.const_eWindow_Chat);
        // Opens the chat window if it is hidden and closes the hero menu if it is open. It then
        // switches chat to big mode on the whisper tab, with this friend's name set as the target.
        if (null != pWin)
        {
            if (false == pWin.IsActive())
            {
                pWin.SetActiveWindow(true);
            }

            CHeroMenuWindow heroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
            if (null != heroMenu &&
                heroMenu.IsActive())
            {
                heroMenu.OnClose();
            }

            pWin.SetChatWin(CChatWindow.ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG);
            pWin.SetBigMode(EChatTab.EChatTab_Whisper,true);
            pWin.SetWhisperInput(m_Data.m_CharName);
            
        }
    }

    void DeleteFriend()
    {
        // Deletion goes by character name, while the info, party and guild requests use m_Idx.
        Global.NetworkMgr.ReqDeleteFriend(m_Data.m_CharName);
    }

    void InviteParty()
    {
        Global.NetworkMgr.ReqJoinParty(m_Data.m_Idx);
    }

    void InviteGuild()
    {
        Global.NetworkMgr.ReqInviteGuild(m_Data.m_Idx);
    }

    // The block list the messenger's block tab shows (kept on the device).
    void Block()
    {
        Global.FriendMgr.InsertBlock(m_Data.m_Idx, m_Data.m_Race, m_Data.m_Class, m_Data.m_CharName);
    }

    void DeleteBlock()
    {
        // After the block is removed, the messenger window's list is reloaded, but only when that
        // window is active.
        Global.FriendMgr.DeleteBlock(m_Data.m_Idx);
        CMessengerWindow pWin = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if( null != pWin && pWin.IsActive())
        {
            pWin.LoadList();
        }
    }
}
