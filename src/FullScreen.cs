using System;
using System.Windows.Forms;

/// <summary>
/// Hides the taskbar, SIP button and start icon while the program runs, and shows them again.
/// </summary>
public static class FullScreen
{
    [System.Runtime.InteropServices.DllImport("aygshell.dll")]
    private static extern bool SHFullScreen(IntPtr hWnd, FullScreenFlags dwState);

    public static void StartFullScreen(Form TheForm)
    {
        SHFullScreen(TheForm.Handle, FullScreenFlags.HideTaskbar | FullScreenFlags.HideSipButton | FullScreenFlags.HideStartIcon);
    }
    public static void StopFullScreen(Form TheForm)
    {
        SHFullScreen(TheForm.Handle, FullScreenFlags.ShowTaskbar | FullScreenFlags.ShowSipButton | FullScreenFlags.ShowStartIcon);
    }
}
