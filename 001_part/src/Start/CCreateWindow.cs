using UnityEngine;

/// <summary>
/// Character creation: a race, a class and a name. Create sends the request and locks the window
/// until ANS_CREATECHARACTER, which closes it and asks for the character list again; cancel goes
/// back to the select screen, or to login when the account has no character yet.
/// </summary>
public class CCreateWindow : CWindow
{
    public UIInput m_NameInput;
    public UIButton[] m_RaceBtn;            // ECHARACTER_RACE 1..3 in order
    public UIButton[] m_ClassBtn;           // ECHARACTER_CLASS 1..3 in order
    public UILabel m_SelectLabel;
    public UIButton m_CreateBtn;
    public UIButton m_CancelBtn;

    ECHARACTER_RACE m_Race = ECHARACTER_RACE.ECHARACTER_RACE_HUMAN;
    ECHARACTER_CLASS m_Class = ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER;
    bool m_bNetLock = false;

    protected override void InitWindow()
    {
        base.InitWindow();
        for (int i = 0; i < m_RaceBtn.Length; ++i)
        {
            ECHARACTER_RACE Race = (ECHARACTER_RACE)(i + 1);
            EventDelegate.Add(m_RaceBtn[i].onClick, () => OnRaceClick(Race));
        }
        for (int i = 0; i < m_ClassBtn.Length; ++i)
        {
            ECHARACTER_CLASS Class = (ECHARACTER_CLASS)(i + 1);
            EventDelegate.Add(m_ClassBtn[i].onClick, () => OnClassClick(Class));
        }
        EventDelegate.Add(m_CreateBtn.onClick, OnCreateBtn);
        EventDelegate.Add(m_CancelBtn.onClick, OnCancelBtn);
        UpdateSelect();
    }

    public void OnRaceClick(ECHARACTER_RACE Race)
    {
        m_Race = Race;
        UpdateSelect();
    }

    public void OnClassClick(ECHARACTER_CLASS Class)
    {
        m_Class = Class;
        UpdateSelect();
    }

    // the interface texts of the races and classes (ECHARACTER_RACE / ECHARACTER_CLASS 1..3), as the buttons show them
    static readonly uint[] RACE_TEXT = { 12207, 12208, 12209 };
    static readonly uint[] CLASS_TEXT = { 12210, 12211, 12212 };

    /// <summary>"Human Fighter" in the chosen language.</summary>
    public static string RaceClassText(ushort Race, ushort Class)
    {
        return string.Format("{0} {1}", IGlobal.DataMgr.GetInterFaceText(RACE_TEXT[Race - 1]), IGlobal.DataMgr.GetInterFaceText(CLASS_TEXT[Class - 1]));
    }

    void UpdateSelect()
    {
        m_SelectLabel.text = RaceClassText((ushort)m_Race, (ushort)m_Class);
    }

    /// <summary>While locked the create request is on its way and the buttons do nothing.</summary>
    public void SetNetLock(bool bLock)
    {
        m_bNetLock = bLock;
        m_CreateBtn.isEnabled = !bLock;
    }

    public void OnCreateBtn()
    {
        if (m_bNetLock)
            return;

        string Name = m_NameInput.value == null ? string.Empty : m_NameInput.value.Trim();
        if (Name.Length == 0 || Name.Length > PacketDef.Def.CHARACTER_NAME_SIZE / 2)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(9100), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this, null);
            return;
        }

        SetNetLock(true);
        Global.NetworkMgr.ReqCreateCharacter(Name, (ushort)m_Race, (ushort)m_Class, (byte)ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL, 0);
    }

    public void OnCancelBtn()
    {
        if (m_bNetLock)
            return;

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CreateWindow);
        if (Global.SelectMgr.CharacterCount == 0)
        {
            Global.GameMgr.BackToLogin(false);
            return;
        }

        CSelectWindow Select = Global.WindowMgr.GetDynamicWindow<CSelectWindow>(EWINDOW_ID.ID_SELECT_WINDOW);
        if (Select != null && !Select.IsActive())
            Select.SetActiveWindow(true);
    }

    public override bool AndroidBackBtn()
    {
        OnCancelBtn();
        return true;
    }
}
