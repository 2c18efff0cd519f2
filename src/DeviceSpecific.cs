using System;
using System.Collections.Generic;
using System.Diagnostics;
//[Device Specific] For Windows mobile scanner functions
using Datalogic.API; 

//Device Specific Handheld functions: Scanner, Device Model etc.
public class DeviceSpecific
{
    private const string DevNameMemor = "Datalogic Memor";
    private const string DevNameMemorX3 = "Datalogic Memor X3";
    private const string DevNameSkorpio = "Datalogic Skorpio";

    /// <summary>
    /// The trailing backslash lets file names be appended directly.
    /// </summary>
    public const string DataPath = "\\Flashdisk\\BLData\\";
    public const string DataPathSDCard = "\\Storage Card\\";

    public static void ScannerEnable()
    {
    }

    public static void ScannerDisable()
    {
    }

    /// <summary>
    /// UpperCase is not used here. Both overloads set the same alpha mode.
    /// </summary>
    public static void KeyboardAlphaModeOn(bool UpperCase)
    {
        UInt32 iMode = 0;
        iMode |= (uint)Device.InputMode.KEY_ALPHA;

        Device.KeybdSetKeyInputState(iMode);
    }
    public static void KeyboardAlphaModeOn()
    {
        UInt32 iMode = 0;
        iMode |= (uint)Device.InputMode.KEY_ALPHA;
        Device.KeybdSetKeyInputState(iMode);
    }
    public static void KeyboardAlphaModeOff()
    {
        // Passing 0 clears every input-mode flag.
        UInt32 iMode = 0;
        Device.KeybdSetKeyInputState(iMode);
    }
    public static void GoodBeep()
    {
        //Audible beep on successful execution of task
        Device.PlayBeep(Device.BeepTone.FREQ_HIGH, Device.BeepTime.MEDIUM_NORMAL, true);
    }
    public static void BadBeep()
    {
        //Audible beep on error
        Device.PlayBeep(Device.BeepTone.FREQ_LOW, Device.BeepTime.MEDIUM_NORMAL, true);
    }
    public static void MediumBeep()
    {
        //Audible beep
        Device.PlayBeep(Device.BeepTone.FREQ_MEDIUM, Device.BeepTime.MEDIUM_NORMAL, true);
    }

    public static void DoErrorSound()
    {
        BLSound s = new BLSound("critical.wav");
        s.Play();

    }
    public static void DoWarningSound()
    {
        BLSound s = new BLSound("exclam.wav");
        s.Play();
    }
    public static void DoInfoSound()
    {
        BLSound s = new BLSound("asterisk.wav");
        s.Play();
    }
    public static void DoQuestionSound()
    {
        BLSound s = new BLSound("question.wav");
        s.Play();
    }
    /// <summary>
    /// These getters always return true.
    /// </summary>
    public static bool GetDeviceModelName(out string DeviceModelName)
    {
        DeviceModelName = Device.GetModelName();
        
        return true;
    }
    public static bool GetDeviceModelNb(out string DeviceModelNb)
    {
        DeviceModelNb = "GetDeviceModelNb Function not implemented";
        
        return true;
    }
    public static bool GetSerialNumber(out string SerialNumber)
    {
        SerialNumber = Device.GetSerialNumber().ToString();

        return true;
    }
    public static void GetWinImageVersion(out string WinImageVersion)
    {
        WinImageVersion = Device.GetFirmwareVersion();
    }
    public static void LaunchScannerConfigApp()
    {
        Process process = new Process();

        // Opens the scanner applet through the control panel host. Start does not wait for it to
        // close.
        process.StartInfo.Arguments = "scanner.cpl,1";
        process.StartInfo.FileName = "\\Windows\\CTLPNL.exe";

        process.Start();
        process.Dispose();
    }
    public static int GetBatteryLevelPercent()
    {
        return Device.GetBatteryLevel();
    }
    /// <summary>
    /// Set Scanner Symbologies to those used by VeldeNia as follows.
    /// Codabar Disabled
    /// Code 128 Enabled
    /// Code 128 GS1 128 Not Enabled
    /// Code 39 Enabled
    /// Code 93 Disabled
    /// EAN13 Enabled, with Check Enabled
    /// EAN8 Enabled with Check Enabled
    /// GS1 14/UCC 14 Enabled
    /// GS1 Expanded Enabled
    /// GS1 Limited Enabled
    /// Int 2 of 5 Disabled
    /// MSI Disabled
    /// Pharmacode Disabled
    /// S2 of 5 Disabled
    /// UPC A Enabled with Check and Sys Enabled
    /// UPC E Enabled with Check and Sys Enabled
    /// 
    /// NB. Scanner settings are stored in the Registry, but don't take effect until an application is restarted (started after they are set?)
    /// Consequently it is probably best execute this code right at the start of the application.
    /// After which no further adjustments should be neccesary.
    /// </summary>
    /// <returns>TRUE if an error occurred configuring the Scanner</returns>
    public static bool SetScannerToVeldeNiaDefaults()
    {
        // Every setter is attempted even after an earlier one fails. bError only records that at
        // least one failed.
        bool bError = false;

        // First the Wedge Options Must be set OFF
        if (!Decode.SetWedge(WedgeType.DISAPPEAR, false))
        {
            bError = true;
        }
        if (!Decode.SetWedge(WedgeType.DO_NOT_DECODE_SCANKEY, false))
        {
            bError = true;
        }
        if (!Decode.SetWedge(WedgeType.ENABLE, false))
        {
            bError = true;
        }
        // Next the Symbologies
        // Codabar Disabled
        if (!Param.SetCodabarEnable(0))
        {
            bError = true;
        }

        // Code 128 Enabled
        if (!Param.SetCode128Enable(1))
        {
            bError = true;
        }

        // Code 128 GS1 128 Not Enabled
        if (!Param.SetCode128EnableGS1_128(0))
        {
            bError = true;
        }

        // Code 39 Enabled
        if (!Param.SetCode39Enable(1))
        {
            bError = true;
        }

        // Code 93 Disabled
        if (!Param.SetCode93Enable(0))
        {
            bError = true;
        }

        // EAN13 Enabled, with Check Enabled
        if (!Param.SetEAN13Enable(1))
        {
            bError = true;
        }
        if (!Param.SetEAN13SendCheck(1))
        {
            bError = true;
        }

        // EAN8 Enabled with Check Enabled
        if (!Param.SetEAN8Enable(1))
        {
            bError = true;
        }
        if (!Param.SetEAN8SendCheck(1))
        {
            bError = true;
        }

        // GS1 14/UCC 14 Enabled
        if (!Param.SetGS1_14Enable(1))
        {
            bError = true;
        }

        // GS1 Expanded Enabled
        if (!Param.SetGS1ExpEnable(1))
        {
            bError = true;
        }

        // GS1 Limited Enabled
        if (!Param.SetGS1LimitEnable(1))
        {
            bError = true;
        }

        // Int 2 of 5 Disabled
        if (!Param.SetI25Enable(0))
        {
            bError = true;
        }

        // MSI Disabled
        if (!Param.SetMSIEnable(0))
        {
            bError = true;
        }

        // Pharmacode Disabled
        if (!Param.SetPharma39Enable(0))
        {
            bError = true;
        }

        // S2 of 5 Disabled
        if (!Param.SetS25Enable(0))
        {
            bError = true;
        }

        // UPC A Enabled with Check and Sys Enabled
        if (!Param.SetUPCAEnable(1))
        {
            bError = true;
        }
        if (!Param.SetUPCASendCheck(1))
        {
            bError = true;
        }
        if (!Param.SetUPCASendSys(1))
        {
            bError = true;
        }

        // UPC E Enabled with Check and Sys Enabled
        if (!Param.SetUPCE0Enable(1))
        {
            bError = true;
        }
        if (!Param.SetUPCESendCheck(1))
        {
            bError = true;
        }
        if (!Param.SetUPCESendSys(1))
        {
            bError = true;
        }

        // Message boxes are shown here, so this must run on the UI thread.
        if (bError)
        {
            System.Windows.Forms.MessageBox.Show("Error occurred setting scanner defaults", "Error",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }
        else
        {
            System.Windows.Forms.MessageBox.Show("Scanner configured ok.", "Information",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }
        return bError;
    }
    /// <summary>
    /// Returns true if either setting failed, like SetScannerToVeldeNiaDefaults.
    /// </summary>
    public static bool EnableGS1128Symbology()
    {
        bool bError = false;
        
        if (!Param.SetCode128Enable(1))
        {
            bError = true;
        }
        
        if (!Param.SetCode128EnableGS1_128(1))
        {
            bError = true;
        }
        return bError;
    }
    public static bool GetMACAddressString(out string MACAddrStr)
    {
        MACAddrStr = "";
        bool bretVal = false;
        byte[] ucmp = new byte[13];
        string str = string.Empty;
        MACAddrStr = "Error";

        // The MAC is only read while the WiFi radio is powered. Otherwise the string explains why
        // and false is returned.
        bretVal = Device.GetWiFiPowerStatus();

        if (bretVal)
        {
            Device.WiFiGetMacAddress(out ucmp);

            for (int i = 0; i < ucmp.Length; i++)
            {
                // Each byte becomes two lowercase hex digits followed by ':'. For example,
                // {0x00,0x1A,0x2B} gives "00:1a:2b:" before the last colon is removed.
                str += string.Format("{0:x2}:", ucmp[i]);
            }
            // get rid of the last ':'
            str = str.Remove(str.Length - 1, 1);
            MACAddrStr = str;
            
            return true;
        }
        else
        {
            MACAddrStr = "WiFi not enabled";
            return false;
        }
    }

    public static void LaunchWiFiConfigApp()
    {
        Process process = new Process();

        process.StartInfo.Arguments = "";
        process.StartInfo.FileName = "\\Windows\\SCU.exe";

        process.Start();
        process.Dispose();
    }

    public static void WarmBoot()
    {
        Device d = new Device();
        // Reset is static. The device restarts, so any unsaved state is lost.
        Device.Reset(Device.BootType.WARM_BOOT);
    }

    public static void ColdBoot()
    {
        Device d = new Device();
        Device.Reset(Device.BootType.COLD_BOOT);
    }

    public static void CleanBoot()
    {
        Device d = new Device();
        Device.Reset(Device.BootType.CLEAN_BOOT);
    }

    // --------------------------------
    // Disable SIP in registry
    //---------------------------------
    private static bool DisableSIPInRegistry()
    {
        Microsoft.Win32.RegistryKey rkeyHKCU = Microsoft.Win32.Registry.CurrentUser;
        
        try
        {
            // CreateSubKey opens the key if it exists or creates it. The value is written as 1.
            Microsoft.Win32.RegistryKey AppKey = rkeyHKCU.CreateSubKey("ControlPanel\\SIP");
            AppKey.SetValue("TurnOffAutoDeploy", 1);
            AppKey.Close();
            return true;
        }
        catch (System.Exception Ex)
        {
            System.Windows.Forms.MessageBox.Show("Error writing Version to Registry" + Ex.Message, "Error",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
            return false;
        }
        
    }
    public static bool DisableSIP()
    {
        // A failed registry write shows the message box inside and returns false.
        return DisableSIPInRegistry();
    }
}
