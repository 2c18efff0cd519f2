using System;
using System.Text;

using System.Windows.Forms;
using Datalogic.API;

//Datalogic Scanner 'driver' functions to make using the scanner easier.

//This class provides an event based interface
//Call:
//BLLaserScanner2.Load();
// to set it up; BLLaserScanner2.ScannerEnable() to turn it on; 
//and BLLaserScanner2.ScannerDisable() to turn it off
//Using example:
//Create a method in your calling class to handle the events fired by the scanner;
//e.g. private void ScannerEvent(string BarcodeStr, string BarcodeSymbology)
//
//Then subscribe your method to listen for these events as follows;
//BLLaserScanner2.Scanned += new BLLaserScanner2.ScannedEventHandler(ScannerEvent);
//

public static class BLLaserScanner2
{
    private static DecodeEvent dcdEvent;
    private static DecodeHandle hDcd;

    public static void Load()
    {
        try
        {
            // If this fails, hDcd stays null and no listener is attached. Scanned then never
            // fires, even after ScannerEnable.
            hDcd = new DecodeHandle(DecodeDeviceCap.BARCODE);
        }
        catch (DecodeException)
        {
            MessageBox.Show("Exception loading barcode decoder.", "Decoder Error");
            return;
        }
        DecodeRequest request = DecodeRequest.BARCODE;
        dcdEvent = new DecodeEvent(hDcd, request);
        dcdEvent.Scanned += new DecodeScanned(dcdEvent_Scanned);
    }
    public static void Unload()
    {
        // Stop listening before the handle that the listener reads from is disposed.
        if (dcdEvent != null && dcdEvent.IsListening)
        {
            dcdEvent.StopScanListener();
        }
        if (hDcd != null)
        {
            hDcd.Dispose();
        }
    }
    public static void ScannerEnable()
    {
        //Trigger with either the Green Middle button or the right hand button on the handheld
        Device.SetTriggerType(Device.TriggerId.LEFT, Device.TriggerInputType.LOW_LEVEL);
        Device.SetTriggerType(Device.TriggerId.RIGHT, Device.TriggerInputType.LOW_LEVEL);
        Device.SetTriggerType(Device.TriggerId.UPPER, Device.TriggerInputType.LOW_LEVEL);
        Device.SetTriggerType(Device.TriggerId.LOWER, Device.TriggerInputType.LOW_LEVEL);
    }
    public static void ScannerDisable()
    {
        Device.SetTriggerType(Device.TriggerId.LEFT, Device.TriggerInputType.OFF);
        Device.SetTriggerType(Device.TriggerId.RIGHT, Device.TriggerInputType.OFF);
        Device.SetTriggerType(Device.TriggerId.UPPER, Device.TriggerInputType.OFF);
        Device.SetTriggerType(Device.TriggerId.LOWER, Device.TriggerInputType.OFF);
    }

    // Event stuff ---------
    public delegate void ScannedEventHandler(string BarcodeStr, string Symbology);
    private static ScannedEventHandler scannedHandlers;

    //These two items accept and call corresponding methods to
    //attach and detach methods to be used for trigger events.
    //e.g. BLLaserScanner2.Scanned += new BLLaserScanner2.ScannedEventHandler(MyScannerMethod)
    //and   BLLaserScanner2.Scanned -= new BLLaserScanner2.ScannedEventHandler(MyScannerMethod)
    public static event ScannedEventHandler Scanned
    {
        // Synchronized makes concurrent subscribes and unsubscribes to the static delegate take a
        // lock, so a handler is not lost.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            scannedHandlers += value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            scannedHandlers -= value;
        }
    }

    //Do the trigger, as it were.
    public static void OnScanned(string BarcodeStr, string Symbology)
    {
        ScannedEventHandler handler = scannedHandlers;
        if (handler != null)
        {
            handler.Invoke(BarcodeStr, Symbology);
        }
    }

    /// <summary>
    /// Datalogic scan event handler
    /// </summary>
    public static void dcdEvent_Scanned(object sender, DecodeEventArgs e)
    {
        CodeId codeType = CodeId.Unknown;
        string data = string.Empty;
        try
        {
            data = hDcd.ReadString(e.RequestID, ref codeType);
            // Strips trailing CR/LF so subscribers get only the barcode text.
            data = data.TrimEnd(new char[] { '\r', '\n' });
        }
        catch (Exception)
        {
            MessageBox.Show("Error reading string!");
            // On a read failure, subscribers are not called.
            return;
        }
        // The symbology is passed as the CodeId enum name.
        OnScanned(data, codeType.ToString());
    }
    //------------------------------
}

//End of BLLaserScanner2 Class // 
