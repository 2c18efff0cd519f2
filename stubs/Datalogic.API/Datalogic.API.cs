// STAND-IN for the Datalogic handheld SDK (Datalogic.API). The handheld is a device that is
// not here, so this is a plain stand-in with only the members that src/BLLaserScanner2.cs and
// src/DeviceSpecific.cs call. The device's readings are plain values a test can set; the setters
// keep what they are given and return true. Device.PullTrigger stands for the scan button.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Datalogic.API
{
    public enum CodeId { Unknown, Code39, Code128, EAN8, EAN13, UPCA }

    public enum DecodeDeviceCap { BARCODE }

    public enum DecodeRequest { BARCODE }

    public enum WedgeType { DISAPPEAR, DO_NOT_DECODE_SCANKEY, ENABLE }

    public class DecodeException : Exception
    {
    }

    public class DecodeEventArgs : EventArgs
    {
        public int RequestID;
    }

    public delegate void DecodeScanned(object sender, DecodeEventArgs e);

    public class DecodeHandle : IDisposable
    {
        /// <summary>
        /// The handle argument is ignored and no decoder is opened, whereas the Datalogic SDK opens
        /// the scan engine here.
        /// </summary>
        public DecodeHandle(DecodeDeviceCap cap)
        {
        }

        public string ReadString(int requestId, ref CodeId codeId)
        {
            codeId = Device.LastCodeId;
            return Device.LastBarcode;
        }

        public void Dispose()
        {
        }
    }

    public class DecodeEvent
    {
        private static readonly List<DecodeEvent> listeners = new List<DecodeEvent>();
        public event DecodeScanned Scanned;
        public bool IsListening { get; private set; }

        public DecodeEvent(DecodeHandle handle, DecodeRequest request)
        {
            IsListening = true;
            listeners.Add(this);
        }

        public void StopScanListener()
        {
            IsListening = false;
            listeners.Remove(this);
        }

        internal static void Fire(int requestId)
        {
            foreach (DecodeEvent listener in listeners.ToArray())
            {
                if (listener.Scanned != null)
                {
                    listener.Scanned(listener, new DecodeEventArgs { RequestID = requestId });
                }
            }
        }
    }

    public class Device
    {
        public enum TriggerId { LEFT, RIGHT, UPPER, LOWER }
        public enum TriggerInputType { OFF, LOW_LEVEL }
        public enum InputMode : uint { KEY_ALPHA = 1 }
        public enum BeepTone { FREQ_LOW, FREQ_MEDIUM, FREQ_HIGH }
        public enum BeepTime { MEDIUM_NORMAL }
        public enum BootType { WARM_BOOT, COLD_BOOT, CLEAN_BOOT }

        // Readings of the device, set by a test
        public static string ModelName = "Datalogic Memor";
        public static uint SerialNumber = 12345678;
        public static string FirmwareVersion = "1.00";
        public static int BatteryLevel = 57;
        public static bool WiFiPowerOn = true;
        public static byte[] MacAddress = { 0x00, 0x17, 0x23, 0x0a, 0xbc, 0x01 };

        // What the program set
        public static readonly Dictionary<TriggerId, TriggerInputType> Triggers = new Dictionary<TriggerId, TriggerInputType>();
        public static uint KeyInputState;
        public static string LastBarcode = "";
        public static CodeId LastCodeId = CodeId.Unknown;
        private static int requestCount;

        /// <summary>
        /// Pulls the trigger over a barcode: it reaches the listeners only while a trigger is on.
        /// </summary>
        public static void PullTrigger(string barcode, CodeId codeId)
        {
            if (!Triggers.ContainsValue(TriggerInputType.LOW_LEVEL)) return;
            LastBarcode = barcode + "\r\n";
            LastCodeId = codeId;
            DecodeEvent.Fire(++requestCount);
        }

        public static bool SetTriggerType(TriggerId id, TriggerInputType type)
        {
            Triggers[id] = type;
            return true;
        }

        public static bool KeybdSetKeyInputState(uint mode)
        {
            KeyInputState = mode;
            return true;
        }

        /// <summary>
        /// This stub only writes a line to standard error; the Datalogic device sounds a beep.
        /// </summary>
        public static void PlayBeep(BeepTone tone, BeepTime time, bool wait)
        {
            Console.Error.WriteLine("Datalogic.API: beep " + tone);
        }

        public static string GetModelName() { return ModelName; }
        public static uint GetSerialNumber() { return SerialNumber; }
        public static string GetFirmwareVersion() { return FirmwareVersion; }
        public static int GetBatteryLevel() { return BatteryLevel; }
        public static bool GetWiFiPowerStatus() { return WiFiPowerOn; }

        public static bool WiFiGetMacAddress(out byte[] mac)
        {
            mac = MacAddress;
            return true;
        }

        /// <summary>
        /// This stub only writes a line to standard error; the Datalogic device restarts with the
        /// given boot type.
        /// </summary>
        public static void Reset(BootType type)
        {
            Console.Error.WriteLine("Datalogic.API: reset " + type);
        }
    }

    public static class Decode
    {
        public static readonly Dictionary<WedgeType, bool> Wedge = new Dictionary<WedgeType, bool>();

        public static bool SetWedge(WedgeType type, bool on)
        {
            Wedge[type] = on;
            return true;
        }
    }

    public static class Param
    {
        public static readonly Dictionary<string, int> Values = new Dictionary<string, int>();

        private static bool Keep(int value, [CallerMemberName] string name = "")
        {
            Values[name] = value;
            return true;
        }

        public static bool SetCodabarEnable(int value) { return Keep(value); }
        public static bool SetCode128Enable(int value) { return Keep(value); }
        public static bool SetCode128EnableGS1_128(int value) { return Keep(value); }
        public static bool SetCode39Enable(int value) { return Keep(value); }
        public static bool SetCode93Enable(int value) { return Keep(value); }
        public static bool SetEAN13Enable(int value) { return Keep(value); }
        public static bool SetEAN13SendCheck(int value) { return Keep(value); }
        public static bool SetEAN8Enable(int value) { return Keep(value); }
        public static bool SetEAN8SendCheck(int value) { return Keep(value); }
        public static bool SetGS1_14Enable(int value) { return Keep(value); }
        public static bool SetGS1ExpEnable(int value) { return Keep(value); }
        public static bool SetGS1LimitEnable(int value) { return Keep(value); }
        public static bool SetI25Enable(int value) { return Keep(value); }
        public static bool SetMSIEnable(int value) { return Keep(value); }
        public static bool SetPharma39Enable(int value) { return Keep(value); }
        public static bool SetS25Enable(int value) { return Keep(value); }
        public static bool SetUPCAEnable(int value) { return Keep(value); }
        public static bool SetUPCASendCheck(int value) { return Keep(value); }
        public static bool SetUPCASendSys(int value) { return Keep(value); }
        public static bool SetUPCE0Enable(int value) { return Keep(value); }
        public static bool SetUPCESendCheck(int value) { return Keep(value); }
        public static bool SetUPCESendSys(int value) { return Keep(value); }
    }
}
