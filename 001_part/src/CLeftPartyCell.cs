/*
 * Shows one party member in the left party list and opens that member's popup menu. UpdateData
 * writes the name, level, gear score, class and country from m_PartyData, and the leader tag and
 * connection status appear only outside PVP. The row button builds a popup whose entries call
 * ReqQuitParty, ReqViewCharacterInfo or SetWhisper, and each of these acts on this member's Idx or
 * name.
 */
using UnityEngine;

public class CLeftPartyCell : UIReuseScrollViewCell
{
    public UILabel m_UserName;
    public UILabel m_UserLevel;
    public UILabel m_UserGearscore;
    public UISprite m_Class;
    public UI2DSprite m_CountrySprite;

    CLeftPartyData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CLeftPartyData;
        if (Global.PartyMgr.PartyOwnerIdx == m_Data.m_PartyData.Idx && Global.InDungeonMgr.Pvp.IsPvp == false)
        {
            m_UserName.text = string.Format("[{0}] {1}", IGlobal.DataMgr.GetInterFaceText(682), m_Data.m_PartyData.szName);
        }
        else
        {
            m_UserName.text = m_Data.m_PartyData.szName;
        }

        // bConnect 1 and 0 get different status texts; in PVP, or with any other bConnect value,
        // only the level is shown.
        if (1 == m_Data.m_PartyData.bConnect && Global.InDungeonMgr.Pvp.IsPvp == false)
        {
            m_UserLevel.text = string.Format("Lv.{0} ({1})", m_Data.m_PartyData.Lev, IGlobal.DataMgr.GetInterFaceText(4122));
        }
        else if (0 == m_Data.m_PartyData.bConnect && Global.InDungeonMgr.Pvp.IsPvp == false)
        {
            m_UserLevel.text = string.Format("Lv.{0} ({1})", m_Data.m_PartyData.Lev, IGlobal.DataMgr.GetInterFaceText(3054));
        }
        else
        {
            m_UserLevel.text = string.Format("Lv.{0}", m_Data.m_PartyData.Lev);
        }

        m_UserGearscore.text = string.Format("{0}: {1}", IGlobal.DataMgr.GetInterFaceText(4036), m_Data.m_PartyData.GearScore);

        // Class sprites sit at atlas id 99 plus the class value, so class 3 uses 102.
        IGlobal.DataMgr.SetAtlasSprite(99 + m_Data.m_PartyData.Class, m_Class);

        // The flag is cleared when country selection is off or the country has no definition, so a
        // reused row never keeps an old flag.
        if (GlobalLocal.UseSelectCountry)
        {
            SCountryDef? CountryDef = IGlobal.DataMgr.GetCountryDef(m_Data.m_PartyData.Country);
            if (null != CountryDef)
            {
                IGlobal.DataMgr.SetAtlasSprite2D(CountryDef.Value.AtlasId, m_CountrySprite, true);
            }
            else
            {
                m_CountrySprite.sprite2D = null;
            }
        }
        else
        {
            m_CountrySprite.sprite2D = null;
        }

        if (m_Class.gameObject.activeSelf == false)
        {
            m_Class.gameObject.SetActive(true);
        }
    }

    public void OnBtnClick()
    {
        CPopUpMenuWindow Win = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.POPUP_POPUPMENU);

        SPopUpMenuBtn[] MenuList;
        // Non-leaders, and everyone in PVP, get only entry 3020 for viewing info; a leader outside
        // PVP also gets 671 for ReqQuitParty and 3004 for SetWhisper.
        if (false == Global.PartyMgr.IsPartyOwner || Global.InDungeonMgr.Pvp.IsPvp)
        {
            MenuList = new SPopUpMenuBtn[1];
            MenuList[0].InterfaceMsgID = 3020;
            MenuList[0].ClickCallBack = ReqViewCharacterInfo;
        }
        else
        {
            MenuList = new SPopUpMenuBtn[3];
            MenuList[0].InterfaceMsgID = 671;
            MenuList[0].ClickCallBack = ReqQuitParty;
            MenuList[1].InterfaceMsgID = 3020;
            MenuList[1].ClickCallBack = ReqViewCharacterInfo;
            MenuList[2].InterfaceMsgID = 3004;
            MenuList[2].ClickCallBack = SetWhisper;
        }

        Vector2 vPopUpMenuSize;
        vPopUpMenuSize.x = 120;
        vPopUpMenuSize.y = 45;

        BoxCollider mBoxcollider = this.GetComponent<Collider>() as BoxCollider;
        Vector3 vAddPos = Vector3.zero;
        // The menu moves along x by the collider width plus half the menu width, e.g. a 200-wide
        // collider gives 200 + 60 = 260.
        vAddPos.x = mBoxcollider.size.x + vPopUpMenuSize.x / 2;

        Win.SetPopUpMenu(MenuList, vPopUpMenuSize, this.transform, vAddPos);
    }

    public void ReqQuitParty()
    {
        string szMsg;
        // Text 676 is used when the target is the hero, otherwise 675 with the member's name; the
        // quit request is sent only on OK.
        if (m_Data.m_PartyData.Idx == Global.HERO.ObjectIdentity.m_Idx)
        {
            szMsg = IGlobal.DataMgr.GetInterFaceText(676);
        }
        else
        {
            szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(675), m_Data.m_PartyData.szName);
        }

        CLeftPartyWindow win = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.WINDOW_LEFTPARTY);
        Global.WindowMgr.CreateMsgBox(szMsg, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, win, delegate(bool bResult)
        {
            if (bResult == true)
            {
                Global.NetworkMgr.ReqQuitParty(m_Data.m_PartyData.Idx);
            }
        });
    }

    public void ReqViewCharacterInfo()
    {
        // Nothing is sent while the VIEW network lock is held.
        if (false == Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
        {
            Global.NetworkMgr.ReqViewCharacterInfo(m_Data.m_PartyData.Idx);
        }
    }
    /// <summary>
    /// Opens the chat window if it is inactive, closes an active hero menu, switches chat to the
    /// big whisper tab and fills in this member's name.
    /// </summary>
    public void SetWhisper()
    {
		CChatWindow chatWin_ = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.const_eWindow_Chat);
		if (null != chatWin_ )
		{	
			if(false == chatWin_.IsActive())
			{
				chatWin_.SetActiveWindow(true);			
			}
            CHeroMenuWindow heroMenuWindow_ = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
	        if (null != heroMenuWindow_ && heroMenuWindow_.IsActive() == true)
	        {
		       heroMenuWindow_.OnClose();
	        }
			
			chatWin_.SetChatWin(CChatWindow.ECAHTWIN_SIZE_TYPE.eCHATWIN_SIZE_BIG);
			chatWin_.SetBigMode(EChatTab.EChatTab_Whisper);
			chatWin_.SetWhisperInput(m_Data.m_PartyData.szName);
        }
    }
}
