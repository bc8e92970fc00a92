/*
 * Shows one social friend row: name, profile picture, and one action button. A loading object
 * stands in while the picture is missing. SetBtn picks the button from the row. A row with an
 * account id gets a reward button when the friend manager reports REWARD_CONFIRM for it. A row
 * with only an invite id gets an invite button unless an invite has already been recorded.
 * m_BtnType remembers that choice, so OnBtnClick can start either the invite dialog or the reward
 * request.
 */
using System;
using PacketDataDef;
using UnityEngine;

public class CFaceBookFriendListCell : UIReuseScrollViewCell
{
    enum eBtnType 
    {
        NONE            = 0,
        INVITE          = 1,
        REWARD          = 2,
    };

    /// <summary>
    /// The friend info's State field is cast to this enum, so these numbers must match the values
    /// it carries.
    /// </summary>
    enum eState
    {
        NONE            = 0,
        REWARD_CONFIRM  = 1,
        REWARD_ACCEPT   = 2,
    }

    public UITexture    m_Picture;
    public UILabel      m_NameLabel;
    public CButtonControl   m_Btn;
    public GameObject   m_Loading;



    /// <summary>
    /// Reset to NONE at the start of every SetBtn call, so a click while no button was chosen does
    /// nothing.
    /// </summary>
    CFaceBookFriendListCell.eBtnType    m_BtnType;
    CFaceBookFriendListData             m_Data         = null;


    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CFaceBookFriendListData;

        m_NameLabel.text = m_Data.m_Name.ToString();

        // Without a picture the texture is cleared and the loading object is shown.
        if (m_Data.m_Picture != null)
        {
            m_Picture.mainTexture = m_Data.m_Picture;
            m_Loading.gameObject.SetActive(false);
        }
        else
        {
            m_Picture.mainTexture = null;
            m_Loading.gameObject.SetActive(true);
        }

        SetBtn();
    }

    void SetBtn()
    {
        m_BtnType = eBtnType.NONE;
        // The account id takes precedence, so when both ids are set only this branch runs. When
        // both are empty, the button keeps its previous visibility and m_BtnType stays NONE.
        if (String.IsNullOrEmpty(m_Data.m_Id) == false)
        {
            USER_SOCIALFRIENDINFO? SocialinfoData = Global.FriendMgr.GetSocialFriendInfo(m_Data.m_Id);
            // A friend with no social info gets no button.
            if (SocialinfoData != null)
            {
                switch ((eState)SocialinfoData.Value.State)
                {
                    case eState.NONE:
                        m_Btn.gameObject.SetActive(false);
                        break;

                    case eState.REWARD_ACCEPT:
                        m_Btn.gameObject.SetActive(false);
                        break;

                    case eState.REWARD_CONFIRM:
                        {
                            m_BtnType = eBtnType.REWARD;
                            m_Btn.gameObject.SetActive(true);
                            m_Btn.SetHighlight(false);
                            // The reward button uses interface text 19013 and no highlight. The
                            // invite button below uses 19012 with a highlight.
                            m_Btn.SetText(19013);
                        }
                        break;
                }
            }
            else
            {
                m_Btn.gameObject.SetActive(false);
            }

            return;
        }
        else if (String.IsNullOrEmpty(m_Data.m_InviteId) == false)
        {
            if (Global.FriendMgr.GetSocialInvite(m_Data.m_InviteId) != null)
            {
                m_Btn.gameObject.SetActive(false);
            }
            else
            {
                m_BtnType = eBtnType.INVITE;
                m_Btn.gameObject.SetActive(true);
                m_Btn.SetHighlight(true);
                m_Btn.SetText(19012);
            }

            return;
        }
        
    }

    public void OnBtnClick()
    {
        switch (m_BtnType)
        {
            case eBtnType.INVITE:
                AppRequest();
                break;
            case eBtnType.REWARD:
                RewardRequest();
                break;
        }
    }

    void AppRequest()
    {
        // Repeats SetBtn's invite checks at click time, so an invite that is already recorded is
        // not sent again.
        if ( (String.IsNullOrEmpty(m_Data.m_InviteId) == false) && (Global.FriendMgr.GetSocialInvite(m_Data.m_InviteId) == null))
        {
            // 초대 아이디가 있으면 팝업요청
	        Global.FacebookMgr.AppRequest(IGlobal.DataMgr.GetInterFaceText(19010), IGlobal.DataMgr.GetInterFaceText(19011), m_Data.m_InviteId, delegate(bool bRtn, string SendUserID)
            {
                // On success the invite is recorded locally first. A waiting window then shows
                // while the server call registers SendUserID.
                if (bRtn == true)
                {
                    Global.FriendMgr.AddSocialInvite(m_Data.m_InviteId, SendUserID);
                    Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                    Global.NetworkMgr.ReqInsertSocialFriend(EACCOUNT_TYPE.FACEBOOK, SendUserID);
                }
		    });
        }
    }

    void RewardRequest()
    {
        if (String.IsNullOrEmpty(m_Data.m_Id))
        {
            return;
        }

        // While an ITEM network lock is held, the click does nothing.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
        {
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        Global.NetworkMgr.ReqRecvSocialFriendReward(EACCOUNT_TYPE.FACEBOOK, m_Data.m_Id);
    }

}
