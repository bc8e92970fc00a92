using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The base of the dialogs CWindowManager creates under the popup root. Initialization puts the
/// box above the open popups (IncPopupCount) and wires its buttons; closing destroys the box and
/// gives its depth back (DecPopupCount). The back key answers "no".
/// </summary>
public class CPopupBox : CWindow
{
    public UILabel m_TitleLabel;
    public GameObject m_CloseButton;

    protected bool m_bAnswered = false;

    /// <summary>
    /// The id a box takes on the back-button history: for it PopDisplayStack calls the box's
    /// AndroidBackBtn (answer "no") on the back key, as a popup and as a window entry alike.
    /// </summary>
    public const EWINDOW_ID BOX_DISPLAY_ID = EWINDOW_ID.EWINDOW_88;

    bool m_bOnDisplayStack = false;

    public override void Initialization()
    {
        base.Initialization();
        SetDepth(Global.WindowMgr.IncPopupCount(this));
        BindButton(m_CloseButton, OnCloseBtn);
        PushDisplay();
    }

    /// <summary>Puts the box on the back-button history (once).</summary>
    protected void PushDisplay()
    {
        if (m_bOnDisplayStack)
            return;
        m_bOnDisplayStack = true;
        Global.WindowMgr.AddDisplayPopup(BOX_DISPLAY_ID, this);
    }

    protected void RemoveDisplay()
    {
        if (m_bOnDisplayStack == false)
            return;
        m_bOnDisplayStack = false;
        Global.WindowMgr.RemoveDisplayPopup(this);
    }

    /// <summary>Makes Button call Click when pressed (its UIButton's onClick).</summary>
    protected static void BindButton(GameObject Button, EventDelegate.Callback Click)
    {
        if (Button == null)
            return;
        UIButton uiButton = Button.GetComponent<UIButton>();
        if (uiButton == null)
            uiButton = Button.AddComponent<UIButton>();
        EventDelegate.Set(uiButton.onClick, Click);
    }

    protected static void SetButtonText(GameObject Button, string Text)
    {
        if (Button == null || Text == null)
            return;
        UILabel label = Button.GetComponentInChildren<UILabel>();
        if (label != null)
            label.text = Text;
    }

    protected static void SetLabel(UILabel Label, string Text)
    {
        if (Label != null)
            Label.text = Text ?? string.Empty;
    }

    protected static void ShowButton(GameObject Button, bool bShow)
    {
        if (Button != null)
            Button.SetActive(bShow);
    }

    /// <summary>The close (X) button: the same as "no".</summary>
    public virtual void OnCloseBtn()
    {
        Answer(false);
    }

    /// <summary>Closes the box once and hands the answer to the box's callback.</summary>
    protected void Answer(bool bResult)
    {
        if (m_bAnswered)
            return;
        m_bAnswered = true;
        CloseBox();
        OnAnswer(bResult);
    }

    /// <summary>Passes the answer to the box's callback.</summary>
    protected virtual void OnAnswer(bool bResult)
    {
        Debug.Log(GetType().Name + " closed: " + bResult);
    }

    public override void CloseBox()
    {
        Global.WindowMgr.DecPopupCount(this);
        RemoveDisplay();
        base.CloseBox();
    }

    public override bool AndroidBackBtn()
    {
        OnCloseBtn();
        return true;
    }

    protected override void OnDestroy()
    {
        Global.WindowMgr.DecPopupCount(this);
        RemoveDisplay();
        base.OnDestroy();
    }

    /// <summary>The name of a point (currency), an item or a booty, for box texts.</summary>
    public static string PropertyName(EPROPERTY_TYPE Type, ushort Id)
    {
        switch (Type)
        {
            case EPROPERTY_TYPE.ITEM: return ItemName(Id);
            case EPROPERTY_TYPE.BOOTY: return BootyName(Id);
            default: return PointName((EPOINT_TYPE)Id);
        }
    }

    public static string ItemName(ushort ItemId)
    {
        SItemDEF? def = IGlobal.DataMgr.GetItemDef(ItemId);
        return def != null ? IGlobal.DataMgr.GetNameText(def.Value.NameId) : ItemId.ToString();
    }

    public static string BootyName(ushort BootyId)
    {
        SBootyDEF? def = IGlobal.DataMgr.GetBootyDef(BootyId);
        return def != null ? IGlobal.DataMgr.GetNameText(def.Value.NameId) : BootyId.ToString();
    }

    public static string PointName(EPOINT_TYPE Type)
    {
        SPointDEF? def = IGlobal.DataMgr.GetPointDef(Type);
        return def != null ? IGlobal.DataMgr.GetNameText(def.Value.NameId) : Type.ToString();
    }
}

/// <summary>
/// The common message box: a text and, by style, an OK button or yes/no buttons. The answer
/// (true for ok/yes) goes to the MsgBoxEvent. With a close time the box answers "no" by itself
/// when the time runs out, showing the seconds left.
/// </summary>
public class CMsgBox : CPopupBox
{
    public UILabel m_TextLabel;
    public UILabel m_TimeLabel;
    public GameObject m_OkButton;
    public GameObject m_YesButton;
    public GameObject m_NoButton;
    public UIWidget m_Background;

    public EMSG_BOX_STYLE Style { get; private set; }
    MsgBoxEvent m_BoxEvent;

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_OkButton, OnOkBtn);
        BindButton(m_YesButton, OnYesBtn);
        BindButton(m_NoButton, OnNoBtn);
    }

    public void CreateMsgBox(string BoxText, EMSG_BOX_STYLE BoxStyle, MsgBoxEvent BoxEvent)
    {
        Style = BoxStyle;
        m_BoxEvent = BoxEvent;
        SetLabel(m_TextLabel, BoxText);
        SetLabel(m_TimeLabel, string.Empty);

        bool bOne = BoxStyle == EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK || BoxStyle == EMSG_BOX_STYLE.ONE_BUTTON_NO_X;
        ShowButton(m_OkButton, bOne);
        ShowButton(m_YesButton, !bOne);
        ShowButton(m_NoButton, !bOne);
        ShowButton(m_CloseButton, BoxStyle != EMSG_BOX_STYLE.ONE_BUTTON_NO_X && BoxStyle != EMSG_BOX_STYLE.TWO_BUTTON_NO_X);

        // OK/Cancel is the yes/no layout with other words on the buttons; with the data loaded the
        // buttons speak the chosen language (before, the prefab's words stand).
        if (IGlobal.DataMgr.m_bIsLoad)
        {
            bool bOkCancel = BoxStyle == EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL;
            SetButtonText(m_OkButton, IGlobal.DataMgr.GetInterFaceText(1));
            SetButtonText(m_YesButton, IGlobal.DataMgr.GetInterFaceText(bOkCancel ? 1u : 12217u));
            SetButtonText(m_NoButton, IGlobal.DataMgr.GetInterFaceText(bOkCancel ? 2u : 12218u));
        }
        ResizeHeight();
    }

    public void CreateMsgBox(string BoxText, float CloseTime, EMSG_BOX_STYLE BoxStyle, MsgBoxEvent BoxEvent)
    {
        CreateMsgBox(BoxText, BoxStyle, BoxEvent);
        if (CloseTime > 0f)
            StartCoroutine(Co_CloseTime(CloseTime));
    }

    IEnumerator Co_CloseTime(float CloseTime)
    {
        float end = Time.time + CloseTime;
        while (Time.time < end)
        {
            SetLabel(m_TimeLabel, Mathf.CeilToInt(end - Time.time).ToString());
            yield return new WaitForSeconds(0.2f);
        }
        Answer(false);
    }

    /// <summary>Fits the background to the height of the text (with the buttons' margin).</summary>
    public void ResizeHeight()
    {
        if (m_Background == null || m_TextLabel == null)
            return;
        int lines = 1;
        string text = m_TextLabel.text ?? string.Empty;
        for (int i = 0; i < text.Length; i++)
            if (text[i] == '\n')
                lines++;
        int textHeight = Mathf.Max(m_TextLabel.height, lines * Mathf.Max(1, m_TextLabel.fontSize));
        m_Background.height = Mathf.Max(m_Background.height, textHeight + 160);
    }

    public void OnOkBtn() { Answer(true); }
    public void OnYesBtn() { Answer(true); }
    public void OnNoBtn() { Answer(false); }

    protected override void OnAnswer(bool bResult)
    {
        if (m_BoxEvent != null)
            m_BoxEvent(bResult);
    }

    /// <summary>
    /// The guide points at the box's confirm button: the target's function runs on the press as
    /// well, and the widget to highlight is returned.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP Step, MonoBehaviour Target, string FunctionName, out UIWidget Widget)
    {
        GameObject button = (m_OkButton != null && m_OkButton.activeSelf) ? m_OkButton : m_YesButton;
        Widget = button != null ? button.GetComponent<UIWidget>() : null;
        if (button == null || Target == null || string.IsNullOrEmpty(FunctionName))
            return;
        UIButton uiButton = button.GetComponent<UIButton>();
        if (uiButton != null)
            EventDelegate.Add(uiButton.onClick, new EventDelegate(Target, FunctionName));
    }
}

/// <summary>A yes/no box whose two buttons carry the caller's words.</summary>
public class CMsgBoxCustom : CMsgBox
{
    public void CreateMsgBox(string BoxText, string YesText, string NoText, MsgBoxEvent BoxEvent)
    {
        CreateMsgBox(BoxText, EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, BoxEvent);
        SetButtonText(m_YesButton, YesText);
        SetButtonText(m_NoButton, NoText);
    }
}

/// <summary>A message box with a check box ("do not show again" and the like).</summary>
public class CMsgBoxCheckBox : CMsgBox
{
    public UIToggle m_CheckBox;
    public UILabel m_CheckLabel;

    MsgBoxCheckBoxEvent m_CheckEvent;

    public void CreateMsgBox(string BoxText, string CheckText, EMSG_BOX_STYLE BoxStyle, MsgBoxCheckBoxEvent BoxEvent)
    {
        CreateMsgBox(BoxText, BoxStyle, (MsgBoxEvent)null);
        m_CheckEvent = BoxEvent;
        SetLabel(m_CheckLabel, CheckText);
        if (m_CheckBox != null)
            m_CheckBox.value = false;
    }

    public bool IsChecked
    {
        get { return m_CheckBox != null && m_CheckBox.value; }
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_CheckEvent != null)
            m_CheckEvent(bResult, IsChecked);
    }
}

/// <summary>
/// A box that counts down: it answers true when the cool time runs out, false when closed before.
/// </summary>
public class CMsgBoxTime : CMsgBox
{
    Action<bool> m_TimeEvent;

    public void CreateMsgBoxTime(string BoxText, float CoolTime, Action<bool> BoxEvent)
    {
        CreateMsgBox(BoxText, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, (MsgBoxEvent)null);
        m_TimeEvent = BoxEvent;
        ShowButton(m_OkButton, false);
        StartCoroutine(Co_Count(CoolTime));
    }

    IEnumerator Co_Count(float CoolTime)
    {
        float end = Time.time + CoolTime;
        while (Time.time < end)
        {
            SetLabel(m_TimeLabel, Mathf.CeilToInt(end - Time.time).ToString());
            yield return new WaitForSeconds(0.2f);
        }
        Answer(true);
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_TimeEvent != null)
            m_TimeEvent(bResult);
    }
}

/// <summary>A box with three buttons (left, center, right); the close button answers as SetClose says, or only closes.</summary>
public class CMsgBox3Btn : CPopupBox
{
    public UILabel m_TextLabel;
    public GameObject m_LeftButton;
    public GameObject m_CenterButton;
    public GameObject m_RightButton;
    public UISprite m_LeftPointIcon;
    public UILabel m_LeftPointLabel;

    Action<EMsgBox3Btn_Result> m_BoxEvent;
    bool[] m_bCloses = { true, true, true };    // by EMsgBox3Btn_Result: the button closes the box
    EMsgBox3Btn_Result? m_CloseResult = null;  // what the close button answers (SetClose); none: it only closes
    EMsgBox3Btn_Result? m_Result = null;

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_LeftButton, () => Press(EMsgBox3Btn_Result.LEFT));
        BindButton(m_CenterButton, () => Press(EMsgBox3Btn_Result.SECOND));
        BindButton(m_RightButton, () => Press(EMsgBox3Btn_Result.RIGHT));
    }

    public void CreateMsgBox(string BoxText, string LeftText, string CenterText, string RightText, Action<EMsgBox3Btn_Result> BoxEvent)
    {
        m_BoxEvent = BoxEvent;
        SetLabel(m_TextLabel, BoxText);
        SetButtonText(m_LeftButton, LeftText);
        SetButtonText(m_CenterButton, CenterText);
        SetButtonText(m_RightButton, RightText);
        ShowButton(m_LeftPointIcon != null ? m_LeftPointIcon.gameObject : null, false);
        SetLabel(m_LeftPointLabel, string.Empty);
    }

    public void SetBtnOnOff(bool LeftOnOff, bool CenterOnOff, bool RightOnOff)
    {
        ShowButton(m_LeftButton, LeftOnOff);
        ShowButton(m_CenterButton, CenterOnOff);
        ShowButton(m_RightButton, RightOnOff);
    }

    /// <summary>Shows the price of the left button's action.</summary>
    public void SetLeftBtnPoint(EPOINT_TYPE PointType, long Balance)
    {
        if (Balance <= 0)
            return;
        ShowButton(m_LeftPointIcon != null ? m_LeftPointIcon.gameObject : null, true);
        SetLabel(m_LeftPointLabel, PointName(PointType) + " " + Balance.ToString("N0"));
    }

    /// <summary>
    /// Which buttons close the box (left, center, right); a button that does not gives its result
    /// and leaves the box open to answer (Info on an invite). The close button and the back key
    /// give the result of the first closing one (right when none is).
    /// </summary>
    public void SetClose(bool Left, bool Center, bool Right)
    {
        m_bCloses = new bool[] { Left, Center, Right };
        m_CloseResult = Left ? EMsgBox3Btn_Result.LEFT : Center ? EMsgBox3Btn_Result.SECOND : EMsgBox3Btn_Result.RIGHT;
    }

    void Press(EMsgBox3Btn_Result Result)
    {
        m_Result = Result;
        if (m_bCloses[(int)Result])
            Answer(true);
        else if (m_BoxEvent != null)
            m_BoxEvent(Result);
    }

    public override void OnCloseBtn()
    {
        m_Result = m_CloseResult;
        Answer(false);
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_BoxEvent != null && m_Result.HasValue)
            m_BoxEvent(m_Result.Value);
    }
}

/// <summary>
/// Asks for a cost: a title, a description and the points (or an item's, a booty's or an atlas
/// icon's amount) it takes. Answers true for OK.
/// </summary>
public class CMsgBoxPoint : CPopupBox
{
    public UILabel m_DescLabel;
    public UILabel m_ValueLabel;
    public UISprite m_Icon;
    public GameObject m_OkButton;
    public GameObject m_CancelButton;

    Action<bool> m_BoxEvent;

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_OkButton, () => Answer(true));
        BindButton(m_CancelButton, () => Answer(false));
    }

    void Fill(string Title, string Desc, string ValueText, Action<bool> BoxEvent)
    {
        m_BoxEvent = BoxEvent;
        SetLabel(m_TitleLabel, Title);
        SetLabel(m_DescLabel, Desc);
        SetLabel(m_ValueLabel, ValueText);
    }

    public void CreateMsgBoxPoint(string Title, string Desc, EPOINT_TYPE Type, long Value, Action<bool> BoxEvent)
    {
        Fill(Title, Desc, PointName(Type) + " " + Value.ToString("N0"), BoxEvent);
    }

    public void CreateMsgBoxPointByItem(string Title, string Desc, UInt16 ItemDefId, long Value, Action<bool> BoxEvent)
    {
        Fill(Title, Desc, ItemName(ItemDefId) + " x" + Value.ToString("N0"), BoxEvent);
    }

    public void CreateMsgBoxPointByBooty(string Title, string Desc, UInt16 BootyId, long Value, Action<bool> BoxEvent)
    {
        Fill(Title, Desc, BootyName(BootyId) + " x" + Value.ToString("N0"), BoxEvent);
    }

    public void CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, long Value, Action<bool> BoxEvent)
    {
        Fill(Title, Desc, Value.ToString("N0"), BoxEvent);
        SetAtlasIcon(AtlasId);
    }

    public void CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, float Value, Action<bool> BoxEvent)
    {
        Fill(Title, Desc, Value.ToString("0.##"), BoxEvent);
        SetAtlasIcon(AtlasId);
    }

    void SetAtlasIcon(uint AtlasId)
    {
        if (m_Icon != null)
            m_Icon.spriteName = AtlasId.ToString();
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_BoxEvent != null)
            m_BoxEvent(bResult);
    }
}

/// <summary>A box with a text input; answers (ok pressed, the text typed).</summary>
public class CMsgBoxEdit : CPopupBox
{
    public UILabel m_TextLabel;
    public UIInput m_Input;
    public GameObject m_OkButton;
    public GameObject m_CancelButton;

    Action<bool, string> m_BoxEvent;

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_OkButton, () => Answer(true));
        BindButton(m_CancelButton, () => Answer(false));
    }

    public void CreateMsgBoxEdit(string BoxText, Action<bool, string> BoxEvent)
    {
        m_BoxEvent = BoxEvent;
        SetLabel(m_TextLabel, BoxText);
        if (m_Input != null)
            m_Input.value = string.Empty;
    }

    public string InputText
    {
        get { return m_Input != null ? (m_Input.value ?? string.Empty) : string.Empty; }
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_BoxEvent != null)
            m_BoxEvent(bResult, InputText);
    }
}

/// <summary>
/// A confirm box for dangerous actions: OK answers true only when the typed text equals the
/// compare text; otherwise the box stays and says so.
/// </summary>
public class CMsgBoxEditCheck : CPopupBox
{
    public UILabel m_DescLabel;
    public UILabel m_CompareLabel;
    public UILabel m_WrongLabel;
    public UIInput m_Input;
    public GameObject m_OkButton;
    public GameObject m_CancelButton;

    string m_Compare;
    Action<bool> m_BoxEvent;

    public override void Initialization()
    {
        base.Initialization();
        BindButton(m_OkButton, OnOkBtn);
        BindButton(m_CancelButton, () => Answer(false));
    }

    public void CreateMsgBoxEdit(string Title, string Desc, string Compare, Action<bool> BoxEvent)
    {
        m_Compare = Compare ?? string.Empty;
        m_BoxEvent = BoxEvent;
        SetLabel(m_TitleLabel, Title);
        SetLabel(m_DescLabel, Desc);
        SetLabel(m_CompareLabel, m_Compare);
        SetLabel(m_WrongLabel, string.Empty);
        if (m_Input != null)
            m_Input.value = string.Empty;
    }

    public void OnOkBtn()
    {
        string typed = m_Input != null ? (m_Input.value ?? string.Empty).Trim() : string.Empty;
        if (typed != m_Compare)
        {
            SetLabel(m_WrongLabel, m_Compare);
            return;
        }
        Answer(true);
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_BoxEvent != null)
            m_BoxEvent(bResult);
    }
}

/// <summary>A scrollable text (terms, help) with a title, sized by the caller.</summary>
public class CTextBoxWindow : CPopupBox
{
    public UILabel m_TextLabel;
    public UIWidget m_Background;

    public void CreateTextBox(string Title, string Text, int Width, int Height)
    {
        SetLabel(m_TitleLabel, Title);
        SetLabel(m_TextLabel, Text);
        if (m_Background != null)
        {
            m_Background.width = Width;
            m_Background.height = Height;
        }
        if (m_TextLabel != null)
            m_TextLabel.width = Mathf.Max(0, Width - 60);
    }
}

/// <summary>
/// The result of a consignment (a commission): great success or success, and the reward got.
/// It closes itself after its show time and then calls EndCallBack.
/// </summary>
public class CWindowEffectConsign : CPopupBox
{
    public GameObject m_GreatSuccess;
    public GameObject m_Success;
    public UILabel m_RewardLabel;
    public float m_ShowTime = 2.5f;

    Action m_EndCallBack;

    public void Create(byte GreateSuccess, ushort RewardType, ushort RewardID, uint GetAmount, Action EndCallBack)
    {
        m_EndCallBack = EndCallBack;
        ShowButton(m_GreatSuccess, GreateSuccess != 0);
        ShowButton(m_Success, GreateSuccess == 0);
        SetLabel(m_RewardLabel, PropertyName((EPROPERTY_TYPE)RewardType, RewardID) + " x" + GetAmount.ToString("N0"));
        StartCoroutine(Co_Close());
    }

    IEnumerator Co_Close()
    {
        yield return new WaitForSeconds(m_ShowTime);
        Answer(true);
    }

    protected override void OnAnswer(bool bResult)
    {
        if (m_EndCallBack != null)
            m_EndCallBack();
    }
}
