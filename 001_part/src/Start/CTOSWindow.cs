using UnityEngine;

/// <summary>
/// The terms of service (their text from the data bundle), shown before the first sign-in (no saved account type). Agreeing closes
/// it; refusing asks to quit, since the game cannot be played without agreeing.
/// </summary>
public class CTOSWindow : CWindow
{
    public UILabel m_TextLabel;
    public UIButton m_AgreeBtn;
    public UIButton m_DisagreeBtn;

    protected override void InitWindow()
    {
        base.InitWindow();
        EventDelegate.Add(m_AgreeBtn.onClick, OnAgreeBtn);
        EventDelegate.Add(m_DisagreeBtn.onClick, OnDisagreeBtn);
        // the terms in the chosen language (tos_eng, tos_tha, ... of the dynamic data bundle)
        IGlobal.DataMgr.LoadAssetDynamicTOS_Text("tos", GlobalLocal.SelectLanguage, (string Text) => m_TextLabel.text = Text);
    }

    public void OnAgreeBtn()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TOS);
    }

    public void OnDisagreeBtn()
    {
        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(103), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, this, (bool bResult) =>
        {
            if (bResult)
                Global.GameMgr.AppliactionQuit();
        });
    }

    public override bool AndroidBackBtn()
    {
        OnDisagreeBtn();
        return false;
    }
}
