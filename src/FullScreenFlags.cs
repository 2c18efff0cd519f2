using System;
using System.Drawing.Imaging;
using System.Windows.Forms;

/// <summary>
/// Flags for showing or hiding shell elements of a full screen window.
/// </summary>
[Flags]
public enum FullScreenFlags
{
    /// <summary>
    /// Hides the window and activates another window.
    /// </summary>
    SwHide = 0,

    /// <summary>
    /// Shows Taskbar
    /// </summary>
    ShowTaskbar = 0x0001,

    /// <summary>
    /// Hide Taskbar
    /// </summary>
    HideTaskbar = 0x0002,

    /// <summary>
    /// Shows SIP button
    /// </summary>
    ShowSipButton = 0x0004,

    /// <summary>
    /// Hides SIP button
    /// </summary>
    HideSipButton = 0x0008,

    /// <summary>
    /// Activates and displays the window. If the window is minimized or 
    /// maximized, the system restores it to its original size and position.
    /// </summary>
    SwRestore = 0x0009,

    /// <summary>
    /// Shows Windows Start POPUP icon
    /// </summary>
    ShowStartIcon = 0x0010,

    /// <summary>
    /// Hides Windows Start popup icon
    /// </summary>
    HideStartIcon = 0x0020,
}
