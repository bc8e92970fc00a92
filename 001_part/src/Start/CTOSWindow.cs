using UnityEngine;

/// <summary>
/// The terms of service, shown before the first sign-in (no saved account type). Agreeing closes
/// it; refusing asks to quit, since the game cannot be played without agreeing.
/// </summary>
public class CTOSWindow : CWindow
{
    public UIButton m_AgreeBtn;
    public UIButton m_DisagreeBtn;

    protected override void InitWindow()
    {
        base.InitWindow();
        EventDelegate.Add(m_AgreeBtn.onClick, OnAgreeBtn);
        EventDelegate.Add(m_DisagreeBtn.onClick, OnDisagreeBtn);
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
