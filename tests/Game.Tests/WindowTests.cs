using UnityEngine;
using Xunit;

// The window system as the first scene joins it.
public class WindowTests
{
    [Fact]
    public void AWindowOpensByIdUnderItsRoot()
    {
        World.GameScene();
        CWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        Assert.NotNull(Option);
        Assert.Equal("m_SystemUIRoot", Option.transform.parent.name);
        Assert.True(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.GameOptionWindow));
    }
}
