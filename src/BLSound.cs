using System;
using System.Runtime.InteropServices;

/// <summary>
/// Plays one of the device's system sounds, which are in \Windows\.
/// </summary>
public class BLSound
{
    private const int SND_ASYNC = 0x0001;
    private const int SND_FILENAME = 0x00020000;

    [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
    private static extern bool PlaySound(string szSound, IntPtr hMod, int flags);

    private string WavFilename;

    public BLSound(string Filename)
    {
        WavFilename = "\\Windows\\" + Filename;
    }
    public void Play()
    {
        PlaySound(WavFilename, IntPtr.Zero, SND_ASYNC | SND_FILENAME);
    }
}
