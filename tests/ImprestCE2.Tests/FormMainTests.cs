/*
 * Runs FormMain and FormSystemMenu in-process. Each test builds the form, starts a Dialogs helper
 * that answers the modal forms that open in turn, and calls the forms' private handlers by
 * reflection. The tests then check labels, the captions and texts collected in Seen, the dialog
 * results, and the values the Datalogic stub recorded. The tests share static stub state, such as
 * the battery level, the WiFi flag, Param.Values and Decode.Wedge, so a test that changes a
 * reading sets it back. Dispose closes the mutex file that FormMain holds through
 * CheckIfSecondInstance.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Datalogic.API;
using Microsoft.Win32;
using Xunit;

namespace ImprestCE2.Tests
{
    /// <summary>
    /// The main menu and the System screen. The licence stand-in refuses, so past the start the
    /// menu's own handlers are called as its events call them.
    /// </summary>
    public class FormMainTests : IDisposable
    {
        /// <summary>
        /// Answers that close a dialog with OK or with Cancel.
        /// </summary>
        static readonly Action<Form> OK = Dialogs.Reply(DialogResult.OK), Cancel = Dialogs.Reply(DialogResult.Cancel);
        FormMain TheForm;
        Dialogs D;

        public void Dispose()
        {
            if (TheForm != null)
            {
                // Lets the next test's FormMain take the mutex file
                Dialogs.Field<FileStream>(Dialogs.Field<CheckIfSecondInstance>(TheForm, "TheCheckIfSecInst"), "fsMutex").Close();
                TheForm.Dispose();
            }
            if (D != null) D.Dispose();
        }

        /// <summary>A FormMain past its start, with these dialogs answered.</summary>
        void Open(params Action<Form>[] Answers)
        {
            // Lets go of the mutex file that an earlier start left behind
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The form is built before the Dialogs helper, so the helper's Known set already holds
            // it, and only forms opened later are answered.
            TheForm = new FormMain();
            Assert.False(TheForm.IsDisposed);
            D = new Dialogs(Answers);
        }

        T Find<T>(string Name) where T : Control
        {
            // Searches child controls at any depth; [0] throws if no control has that name.
            return (T)TheForm.Controls.Find(Name, true)[0];
        }

        [Fact]
        public void StartWithRefusedLicenceSaysSoAndEndsWithoutPassword()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The licence stub refuses, so running the real entry point shows just the licence
            // error, which is answered OK.
            using (Dialogs d = new Dialogs(OK))
            {
                typeof(FormMain).Assembly.EntryPoint.Invoke(null, null);
                Assert.Equal(new[] { "Error: Invalid License File" }, d.Seen);
            }
        }

        [Fact]
        public void SecondCopyEndsAtOnceWhileFirstRuns()
        {
            Open();
            // A second copy of the program is started under mono while this FormMain holds the
            // mutex file. It must end by itself with exit code 0 within 30 seconds, and it is
            // killed if it does not, so that it cannot outlive the test.
            Process Second = Process.Start(new ProcessStartInfo("mono", typeof(FormMain).Assembly.Location) { UseShellExecute = false });
            bool Ended = Second.WaitForExit(30000);
            if (!Ended) Second.Kill();
            Assert.True(Ended);
            Assert.Equal(0, Second.ExitCode);
            Assert.False(TheForm.IsDisposed);
        }

        [Fact]
        public void ClockBatteryAndLastRefreshLabels()
        {
            Open();
            Dialogs.Call(TheForm, "timer1_Tick", null, EventArgs.Empty);
            Assert.Equal(DateTime.Now.ToString("HH:mm"), Find<Label>("labelClock").Text);
            Device.BatteryLevel = 57;
            Dialogs.Call(TheForm, "UpdateBatteryLevelIndicator");
            Assert.Equal("Battery Level 57%", Find<Label>("labelBatteryLevel").Text);
            Assert.Equal(57, Find<ProgressBar>("progressBarBatteryLevel").Value);
            // A level above 100 is shown as an error, with the bar at 0.
            Device.BatteryLevel = 101;
            Dialogs.Call(TheForm, "UpdateBatteryLevelIndicator");
            Assert.Equal("Battery Level Error", Find<Label>("labelBatteryLevel").Text);
            Assert.Equal(0, Find<ProgressBar>("progressBarBatteryLevel").Value);
            // Sets the static level back for later tests.
            Device.BatteryLevel = 57;

            Dialogs.WriteItemList("WARD1|ITEM1|d|u|0|1");
            File.SetLastWriteTime(Dialogs.Folder + "ImprestCE2_Download.txt", new DateTime(2026, 3, 5, 14, 7, 0));
            // The label shows the item list's last write time; once the file is gone, it shows the
            // missing-file text instead.
            Dialogs.Call(TheForm, "timerLastRefresh_Tick", null, EventArgs.Empty);
            Assert.Equal("Last refresh from Oracle 05 Mar 2026 14:07", Find<Label>("labelLastRefresh").Text);
            File.Delete(Dialogs.Folder + "ImprestCE2_Download.txt");
            Dialogs.Call(TheForm, "timerLastRefresh_Tick", null, EventArgs.Empty);
            Assert.Equal("NO ORACLE REFRESH FILE", Find<Label>("labelLastRefresh").Text);
        }

        [Fact]
        public void ButtonsEnterAndDigitKeysOpenScanImprestAndSystem()
        {
            Dialogs.WriteItemList("WARD1|ITEM1|d|u|0|1");
            Open();
            Button Button1 = Find<Button>("btnMenuItem1"), Button2 = Find<Button>("btnMenuItem2");
            Dialogs.Call(TheForm, "btnMenuItem1_Click", Button1, EventArgs.Empty);
            // With no answers queued, each form that opens gets Cancel. The expected captions show
            // that Enter from Button2 opens System, Space opens nothing, '2' opens System, '1'
            // opens FormScanImprest and '3' opens nothing.
            Dialogs.Call(TheForm, "btnMenuItem1_KeyDown", Button2, new KeyEventArgs(Keys.Enter));
            Dialogs.Call(TheForm, "btnMenuItem1_KeyDown", Button2, new KeyEventArgs(Keys.Space));
            Dialogs.Call(TheForm, "FormMain_KeyPress", TheForm, new KeyPressEventArgs('2'));
            Dialogs.Call(TheForm, "FormMain_KeyPress", TheForm, new KeyPressEventArgs('1'));
            Dialogs.Call(TheForm, "FormMain_KeyPress", TheForm, new KeyPressEventArgs('3'));
            Assert.Equal(new[] { "FormScanImprest", "System", "System", "FormScanImprest" }, D.Seen.Select(s => s.Split(':')[0]));
            // Focus turns the button's text blue, and losing focus sets it back.
            Dialogs.Call(TheForm, "btnMenuItem1_GotFocus", Button2, EventArgs.Empty);
            Assert.Equal(Color.Blue, Button2.ForeColor);
            Dialogs.Call(TheForm, "btnMenuItem1_LostFocus", Button2, EventArgs.Empty);
            Assert.Equal(SystemColors.ControlText, Button2.ForeColor);
        }

        [Fact]
        public void ExitAsksPasswordAndOnlyTheRightOneEndsTheProgram()
        {
            // Four password answers are queued: two wrong entries, Escape, then the right one.
            // They give the results No, No, Cancel and OK, and only the last closes the form.
            Open(Dialogs.Type("1234", Keys.Enter), Dialogs.Type("", Keys.Enter), Dialogs.Press(Keys.Escape), Dialogs.Type("2007", Keys.Enter));
            // The licence stub refuses, so the licence flag is set directly to reach the exit
            // path.
            typeof(FormMain).GetField("FGoodLicense", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(TheForm, true);
            IntPtr Handle = TheForm.Handle;
            BLLaserScanner2.Load();
            for (int i = 0; i < 3; i++)
            {
                Dialogs.Call(TheForm, "buttonClose_Click", null, EventArgs.Empty);
                Assert.False(TheForm.IsDisposed);
            }
            Dialogs.Call(TheForm, "buttonClose_Click", null, EventArgs.Empty);
            Assert.True(TheForm.IsDisposed);
            Assert.Equal(new[] { DialogResult.No, DialogResult.No, DialogResult.Cancel, DialogResult.OK }, D.Results.ToArray());
            Assert.All(D.Seen, s => Assert.Equal("Password: Enter Password", s));
            string Scanned = null;
            // Checks that after the close, a pulled trigger no longer reaches a Scanned handler.
            BLLaserScanner2.Scanned += (b, s) => Scanned = b;
            BLLaserScanner2.ScannerEnable();
            Device.PullTrigger("WARD1", CodeId.Code39);
            Assert.Null(Scanned);
        }

        [Fact]
        public void LoadWritesAppVersionAndSipSettingToRegistry()
        {
            Assert.True(FormMain.WriteAppNameAndVerToRegistry("ImprestCE2", "2.0"));
            Assert.True(DeviceSpecific.DisableSIP());
            Assert.Equal("2.0", Registry.CurrentUser.OpenSubKey("Software\\EvnoTia\\ImprestCE2").GetValue("AppVer"));
            Assert.Equal(1, Registry.CurrentUser.OpenSubKey("ControlPanel\\SIP").GetValue("TurnOffAutoDeploy"));
        }

        [Fact]
        public void SystemScreenShowsDeviceInfoSetsDateAndSetsUpScanner()
        {
            // Answers in turn: the two Device Info boxes, Enter for the date dialog, and the
            // scanner confirmation.
            D = new Dialogs(OK, OK, Dialogs.Press(Keys.Enter), OK);
            FormSystemMenu Menu = new FormSystemMenu();
            Menu.Show();
            Dialogs.Call(Menu, "FormSystemMenu_KeyPress", Menu, new KeyPressEventArgs('1'));
            // With WiFi off, the MAC line shows the not-enabled text instead of the address.
            Device.WiFiPowerOn = false;
            Dialogs.Call(Menu, "FormSystemMenu_KeyPress", Menu, new KeyPressEventArgs('1'));
            Device.WiFiPowerOn = true;
            Dialogs.Call(Menu, "FormSystemMenu_KeyPress", Menu, new KeyPressEventArgs('2'));
            Menu.Controls.Find("btnMenuItem3", true)[0].Focus();
            // Press gives the form X focus and sends a real key, so Enter goes to the focused
            // third button.
            Dialogs.Press(Keys.Enter)(Menu);
            Assert.Equal(new[] {
                "Device Info: Model: Datalogic Memor\r\nSerial No: 12345678\r\nOS Version: 1.00\r\nMAC: 00:17:23:0a:bc:01",
                "Device Info: Model: Datalogic Memor\r\nSerial No: 12345678\r\nOS Version: 1.00\r\nMAC: WiFi not enabled",
                "Date/Time: Correct the date and time, then press ENTER",
                "Information: Scanner configured ok." }, D.Seen);
            Assert.Equal(DialogResult.OK, D.Results[2]);
            // All 22 symbology setters were called: Codabar off, Code128 on and GS1-128 off. The
            // keyboard wedge was left disabled.
            Assert.Equal(22, Param.Values.Count);
            Assert.Equal(new[] { 0, 1, 0 }, new[] { Param.Values["SetCodabarEnable"], Param.Values["SetCode128Enable"], Param.Values["SetCode128EnableGS1_128"] });
            Assert.False(Decode.Wedge[WedgeType.ENABLE]);
            Dialogs.Press(Keys.Escape)(Menu);
            Assert.True(Menu.IsDisposed);
        }
    }
}
