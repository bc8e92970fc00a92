// Stand-in for the Android soft-keyboard plug-in (AndroidKeyboardManager and its options class
// AndroidKeyboard). On this machine no on-screen keyboard exists: the host types into input
// fields directly (UIInput.value). Install records the options in force and logs them; the
// keyboard is never shown, so IsOpen answers false and Close has nothing to hide.
using UnityEngine;

public static class AndroidKeyboard
{
    /// <summary>
    /// How the activity's window reacts to the keyboard (Android's softInputMode).
    /// </summary>
    public enum InputAdjustType
    {
        ADJUSTUNSPECIFIED = 0,
        ADJUSTRESIZE = 16,
        ADJUSTPAN = 32,
        ADJUSTNOTHING = 48,
    }

    /// <summary>
    /// Options the keyboard opens with.
    /// </summary>
    public static class AdditionalOptions
    {
        public static bool fullScreen = false;
        public static InputAdjustType softInputMode = InputAdjustType.ADJUSTPAN;
    }
}

public static class AndroidKeyboardManager
{
    static bool s_Installed;
    static bool s_Open;

    /// <summary>
    /// Hooks the plug-in into the activity (once).
    /// </summary>
    public static void Install()
    {
        if (s_Installed) return;
        s_Installed = true;
        Debug.Log("[AndroidKeyboard] installed (no on-screen keyboard here: the host types into input fields)");
    }

    /// <summary>
    /// Whether the on-screen keyboard is showing.
    /// </summary>
    public static bool IsOpen()
    {
        return s_Open;
    }

    /// <summary>
    /// Hides the on-screen keyboard.
    /// </summary>
    public static void Close()
    {
        if (!s_Open) return;
        s_Open = false;
        Debug.Log("[AndroidKeyboard] closed");
    }
}
