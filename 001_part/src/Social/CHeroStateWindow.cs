using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hero's portrait at the top left of the HUD: face, level and name, gear score, PvP mode,
/// the rest-exp booster mark, the server event mark, the icons of the hero's buffs and the link
/// button (to the hero menu), which the tutorial can point at.
/// </summary>
public class CHeroStateWindow : CWindow
{
    public UISprite m_FaceSprite;
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UILabel m_GearScoreLabel;
    public UILabel m_PkModeLabel;
    public GameObject m_ExpBooster;
    public GameObject m_ServerEvent;
    public UIButton m_LinkBtn;
    public GameObject m_BuffRoot;                   // the buff icons hang here

    readonly List<CBaseIcon> m_BuffIcons = new List<CBaseIcon>();

    MonoBehaviour m_GuideTarget = null;
    string m_GuideFunction = null;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive && Global.HERO != null)
        {
            SetHeroFace();
            UpdateExpBooster();
            UpdateGearScore();
            UpdatePkMode();
            UpdateBuffIcon();
        }
    }

    /// <summary>
    /// One buff icon per influence of the hero shown on its state: its time left runs down as the
    /// icon's cool time and a stacking one counts its stacks; icons of gone influences hide.
    /// </summary>
    public void UpdateBuffIcon()
    {
        List<CInfluenceInfo> Buffs = Global.HERO != null ? Global.HERO.ObjectInfluence.GetUpdateUIType(EINFLUENCE_UI_UPDATE.HERO_STATE) : null;
        int Count = Buffs != null ? Buffs.Count : 0;
        while (m_BuffIcons.Count < Count)
        {
            CBaseIcon Icon = Global.WindowMgr.CreateBuffIcon2D(m_BuffRoot).GetComponent<CBaseIcon>();
            Icon.Reset(true);
            m_BuffIcons.Add(Icon);
        }
        for (int i = 0; i < m_BuffIcons.Count; ++i)
        {
            GlobalUtill.GameObjectActive(m_BuffIcons[i].gameObject, i < Count);
            if (i >= Count)
                continue;
            m_BuffIcons[i].Data = Buffs[i];
            m_BuffIcons[i].SetCount(Buffs[i].GetOverlapCount());
            m_BuffIcons[i].SetCoolTime(Buffs[i].m_ApplyTime);
        }
    }

    /// <summary>Face by race and gender, and the name.</summary>
    public void SetHeroFace()
    {
        if (Global.HERO == null)
            return;
        uint race = (uint)Global.HERO.ObjectInfo.m_Race;
        IGlobal.DataMgr.SetAtlasSprite((Global.HERO.ObjectInfo.m_Gender == 0 ? 300u : 400u) + race, m_FaceSprite);
        m_NameLabel.text = Global.HERO.ObjectIdentity.m_Name;
    }

    /// <summary>Level, and the booster mark while rest exp waits.</summary>
    public void UpdateExpBooster()
    {
        if (Global.HERO == null)
            return;
        m_LevelLabel.text = string.Format("Lv.{0}", Global.HERO.ObjectInfo.m_Lev);
        GlobalUtill.GameObjectActive(m_ExpBooster, Global.RestExpMgr.IsWillRecv());
    }

    /// <summary>Gear score: the sum of the hero's level, skill, astra, item and wing scores.</summary>
    public void UpdateGearScore()
    {
        if (Global.HERO == null)
            return;
        long score = (long)Global.HERO.ObjectStatus.LevScore + (long)Global.HERO.ObjectStatus.SkillScore +
                     (long)Global.HERO.ObjectStatus.AstraScore + (long)Global.HERO.ObjectStatus.ItemScore +
                     (long)Global.HERO.ObjectStatus.WingScore;
        m_GearScoreLabel.text = string.Format("{0}: {1:N0}", IGlobal.DataMgr.GetInterFaceText(4036), score);
    }

    /// <summary>The PvP mode: interface text 9320 (peace) or 9321 (PvP).</summary>
    public void UpdatePkMode()
    {
        if (Global.HERO == null)
            return;
        m_PkModeLabel.text = IGlobal.DataMgr.GetInterFaceText(9320u + (uint)Global.HERO.ObjectState.PVPState);
    }

    /// <summary>A tap on the PvP mode asks for the other mode; the label follows the answer (UpdatePkMode).</summary>
    public void OnPkModeBtn()
    {
        if (Global.HERO == null)
            return;
        Global.NetworkMgr.ReqChangePvpState(Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.PEACE ? EOBJECT_PVPSTATE.PVP : EOBJECT_PVPSTATE.PEACE);
    }

    /// <summary>Shows the server event mark while a server event runs.</summary>
    public void UpdateServerEvent(bool bVisible)
    {
        GlobalUtill.GameObjectActive(m_ServerEvent, bVisible);
    }

    /// <summary>The link button opens the hero menu; a hooked tutorial hears the click.</summary>
    public void OnLinkBtn()
    {
        Global.WindowMgr.ShowWindow(EWINDOW_ID.WINDOW_HERO_MENU, true);
        if (m_GuideTarget != null && string.IsNullOrEmpty(m_GuideFunction) == false)
            m_GuideTarget.SendMessage(m_GuideFunction, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Gives the tutorial the link button to point at; Function of Target hears its click.</summary>
    public bool EnableGuide(EGUIDE_STEP Step, MonoBehaviour Target, string Function, out GameObject Go, out UIWidget Widget)
    {
        Go = null;
        Widget = null;
        if (m_LinkBtn == null || m_LinkBtn.gameObject.activeInHierarchy == false)
            return false;
        Go = m_LinkBtn.gameObject;
        Widget = m_LinkBtn.GetComponent<UIWidget>();
        if (Widget == null)
            Widget = m_LinkBtn.GetComponentInChildren<UIWidget>();
        if (Widget == null)
            return false;
        m_GuideTarget = Target;
        m_GuideFunction = Function;
        return true;
    }

    public void DisableGuide(EGUIDE_STEP Step)
    {
        m_GuideTarget = null;
        m_GuideFunction = null;
    }
}
