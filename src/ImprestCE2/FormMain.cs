/*
 * Runs the main menu screen of a handheld data-capture application: a full-screen form with two
 * menu entries, a clock, a label showing when a download file was last written, and a battery
 * gauge. Construction closes the form if another instance is already running. Load then checks the
 * license and, only if it is valid, sets up the registry entry, the keyboard, the refresh label
 * timer and the laser scanner. Menu entries can be chosen by click, by Enter on a focused button,
 * or by the keys '1' and '2'. Each entry first runs a system clock check and then opens its own
 * modal form. Closing asks for a password unless the license was invalid.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using CECopyProtect;   //THIS IS WHERE THE COMPONENT IS

namespace ImprestCE2
{
    public class FormMain : Form
    {
       /// <summary>
       /// Dispose only disposes this container when it is not null.
       /// </summary>
       private System.ComponentModel.IContainer components = null;
       private Button btnMenuItem1;
       private Button buttonClose;
       private Panel panel1;
       private Timer timer1;
       private Label label3;
       private Label labelClock;
       private Label labelTitle;
       private Label label1;
       private Button btnMenuItem2;
       private Timer timerLastRefresh;
       private Label labelLastRefresh;
       private ProgressBar progressBarBatteryLevel;
       private Label labelBatteryLevel;
       private Timer timerBatteryLevelCheck;

       /// <summary>
       /// Set in FormMain_Load and read in FormMain_Closing, where false lets the form close
       /// without the password prompt.
       /// </summary>
       private bool FGoodLicense;
       /// <summary>
       /// Created in the constructor with a file path under the BLData folder, which it uses to
       /// detect an instance that is already running.
       /// </summary>
       private CheckIfSecondInstance TheCheckIfSecInst;

       [System.Runtime.InteropServices.DllImport("coredll.dll")]
       private static extern bool TouchCalibrate();

//-----------------------------------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
//-----------------------------------------------------------------------------------------------------
        private void InitializeComponent()
        {
            this.btnMenuItem1 = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelClock = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnMenuItem2 = new System.Windows.Forms.Button();
            this.timerLastRefresh = new System.Windows.Forms.Timer();
            this.labelLastRefresh = new System.Windows.Forms.Label();
            this.progressBarBatteryLevel = new System.Windows.Forms.ProgressBar();
            this.labelBatteryLevel = new System.Windows.Forms.Label();
            this.timerBatteryLevelCheck = new System.Windows.Forms.Timer();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnMenuItem1
            // 
            this.btnMenuItem1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.btnMenuItem1.Location = new System.Drawing.Point(38, 44);
            this.btnMenuItem1.Name = "btnMenuItem1";
            this.btnMenuItem1.Size = new System.Drawing.Size(184, 49);
            this.btnMenuItem1.TabIndex = 0;
            this.btnMenuItem1.Text = "Scan Imprest";
            this.btnMenuItem1.Click += new System.EventHandler(this.btnMenuItem1_Click);
            this.btnMenuItem1.GotFocus += new System.EventHandler(this.btnMenuItem1_GotFocus);
            this.btnMenuItem1.LostFocus += new System.EventHandler(this.btnMenuItem1_LostFocus);
            this.btnMenuItem1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnMenuItem1_KeyDown);
            // 
            // buttonClose
            // 
            this.buttonClose.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonClose.Location = new System.Drawing.Point(219, 2);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(21, 20);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.TabStop = false;
            this.buttonClose.Text = "X";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Highlight;
            this.panel1.Controls.Add(this.labelClock);
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Controls.Add(this.labelTitle);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 24);
            // 
            // labelClock
            // 
            this.labelClock.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.labelClock.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelClock.Location = new System.Drawing.Point(120, 3);
            this.labelClock.Name = "labelClock";
            this.labelClock.Size = new System.Drawing.Size(51, 16);
            this.labelClock.Text = "hh:mm";
            this.labelClock.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.labelTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelTitle.Location = new System.Drawing.Point(3, 3);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(119, 16);
            this.labelTitle.Text = "ImprestCE2 V2.0";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(13, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 28);
            this.label3.Text = "1";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(13, 114);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 28);
            this.label1.Text = "2";
            // 
            // btnMenuItem2
            // 
            this.btnMenuItem2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.btnMenuItem2.Location = new System.Drawing.Point(38, 105);
            this.btnMenuItem2.Name = "btnMenuItem2";
            this.btnMenuItem2.Size = new System.Drawing.Size(184, 49);
            this.btnMenuItem2.TabIndex = 1;
            this.btnMenuItem2.Text = "System";
            this.btnMenuItem2.Click += new System.EventHandler(this.btnMenuItem1_Click);
            this.btnMenuItem2.GotFocus += new System.EventHandler(this.btnMenuItem1_GotFocus);
            this.btnMenuItem2.LostFocus += new System.EventHandler(this.btnMenuItem1_LostFocus);
            this.btnMenuItem2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnMenuItem1_KeyDown);
            // 
            // timerLastRefresh
            // 
            this.timerLastRefresh.Interval = 1000;
            this.timerLastRefresh.Tick += new System.EventHandler(this.timerLastRefresh_Tick);
            // 
            // labelLastRefresh
            // 
            this.labelLastRefresh.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelLastRefresh.Location = new System.Drawing.Point(3, 267);
            this.labelLastRefresh.Name = "labelLastRefresh";
            this.labelLastRefresh.Size = new System.Drawing.Size(234, 13);
            this.labelLastRefresh.Text = "Last refresh from Oracle";
            this.labelLastRefresh.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // progressBarBatteryLevel
            // 
            this.progressBarBatteryLevel.Location = new System.Drawing.Point(3, 307);
            this.progressBarBatteryLevel.Name = "progressBarBatteryLevel";
            this.progressBarBatteryLevel.Size = new System.Drawing.Size(234, 11);
            // 
            // labelBatteryLevel
            // 
            this.labelBatteryLevel.Location = new System.Drawing.Point(3, 291);
            this.labelBatteryLevel.Name = "labelBatteryLevel";
            this.labelBatteryLevel.Size = new System.Drawing.Size(224, 15);
            this.labelBatteryLevel.Text = "labelBatteryLevel";
            // 
            // timerBatteryLevelCheck
            // 
            this.timerBatteryLevelCheck.Enabled = true;
            this.timerBatteryLevelCheck.Interval = 60000;
            this.timerBatteryLevelCheck.Tick += new System.EventHandler(this.timerBatteryLevelCheck_Tick);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.progressBarBatteryLevel);
            this.Controls.Add(this.labelBatteryLevel);
            this.Controls.Add(this.labelLastRefresh);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnMenuItem2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnMenuItem1);
            this.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.Text = "ImprestCE";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormMain_KeyPress);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

//==================================================================================
        public FormMain()
        {
            // Controls must exist before the instance check, because the check may close the form
            // straight away.
            InitializeComponent();

            TheCheckIfSecInst = new CheckIfSecondInstance("\\Flashdisk\\BLData\\ImprestCE2Mutex.txt");
            if (TheCheckIfSecInst.IsAlreadyRunning())
            {
                this.Close();
            }
        }
//==================================================================================
        private void CheckDate()
        {

            BLCommon.FormDateTime dt;
            // Repeats until the clock's year reaches the value in the condition, so the user
            // cannot move past this point with the clock still wrong.
            while (DateTime.Now.Year < 2015)
            {
                MessageBox.Show("The System Clock is Incorrect. Press ENTER to confirm or correct it",
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                dt = new BLCommon.FormDateTime();
                dt.ShowDialog();
                dt.Dispose();
                // Keyboard alpha mode is switched off after each modal dialog in this form, here
                // and in the menu and close paths.
                DeviceSpecific.KeyboardAlphaModeOff();
            }
        }
//==================================================================================
        private void DoMenuItem1()
        {
            // Blocks until the clock is valid before the scan form opens.
            CheckDate();

            FormScanImprest frmScanImp = new FormScanImprest();
            frmScanImp.ShowDialog();
            frmScanImp.Dispose();
            DeviceSpecific.KeyboardAlphaModeOff();
            // Returning focus to the button restores its blue focus colour and lets Enter reopen
            // the same entry.
            btnMenuItem1.Focus();  
        }
//==================================================================================
        private void DoMenuItem2()
        {
            // Same clock check as the first menu entry, run before the system menu opens.
            CheckDate();

            FormSystemMenu frmSysMenu = new FormSystemMenu();
            frmSysMenu.ShowDialog();
            frmSysMenu.Dispose();
            DeviceSpecific.KeyboardAlphaModeOff();
            btnMenuItem2.Focus();  
        }
//==================================================================================
        private void DoMenuItem3()
        {
        }
//==================================================================================
        private void DoMenuItem4()
        {
        }
//==================================================================================
        private void DoMenuItem5()
        {
        }
        //==================================================================================
        public static bool WriteAppNameAndVerToRegistry(string AppName, string AppVer)
        {

            // Writes to the current user's hive; CreateSubKey opens the key if it exists or
            // creates it.
            RegistryKey key = Registry.CurrentUser;

            try
            {

                RegistryKey regKey = key.CreateSubKey("Software\\EvnoTia\\" + AppName);
                regKey.SetValue("AppVer", AppVer);
                regKey.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is caught here, so the caller only sees false after the message
                // box.
                MessageBox.Show("Error writing Version to Registry" + ex.Message,
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }
        }

//*************************** EVENTS ************************************************


//--------------------------------------------------------------//
//                  FormMain_Load                               //
//--------------------------------------------------------------//
        private void FormMain_Load(object sender, EventArgs e)
        {

            // StopFullScreen is called on each path in FormMain_Closing that lets the form close.
            FullScreen.StartFullScreen(this);

            CECopyProtect.FormCopyProtect LicenseCheck = new CECopyProtect.FormCopyProtect();
            // On failure the method closes the form and returns, so the registry entry, the
            // scanner and the refresh timer are never set up.
            FGoodLicense = LicenseCheck.CheckForValidLicenseFile("ImprestCE", false);
            LicenseCheck.Dispose();
            if (!FGoodLicense)
            {
                MessageBox.Show("Invalid License File",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                this.Close();
                return;
            }

            // The result is ignored; a failed write only shows the error message.
            WriteAppNameAndVerToRegistry("ImprestCE2", "2.0");

            DeviceSpecific.DisableSIP();
            DeviceSpecific.KeyboardAlphaModeOff();
            DoLastRefreshLabel();
            // The label is drawn once now, and the timer then redraws it every 1000 ms from the
            // file's current time.
            timerLastRefresh.Enabled = true;

            // The scanner is loaded and then disabled straight away; it is unloaded again only
            // when a close is confirmed.
            BLLaserScanner2.Load();
            BLLaserScanner2.ScannerDisable();

            // Fills the gauge at start-up instead of waiting for the first tick of the 60000 ms
            // battery timer.
            UpdateBatteryLevelIndicator();
            
        }
        private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // With an invalid license the close goes ahead at once, with no password prompt.
            if (!FGoodLicense)
            {
                FullScreen.StopFullScreen(this);
                return;
            }

            DialogResult rslt;
            FormPassword FrmPass = new FormPassword("2007");
            // Any result other than OK, for example a cancelled dialog, keeps the application
            // open.
            rslt = FrmPass.ShowDialog();

            if (rslt != DialogResult.OK)
            {
                // Setting Cancel stops the close, and focus returns to the first menu entry.
                e.Cancel = true;
                DeviceSpecific.KeyboardAlphaModeOff();
                btnMenuItem1.Focus();  
            }
            else
            {
                // Unload Unmanaged object
                BLLaserScanner2.Unload();

                // Stops the once-per-second file check before the form goes away.
                timerLastRefresh.Enabled = false;
                FullScreen.StopFullScreen(this);
            }
            // Runs on both branches, so the password form is disposed whether or not the close
            // went ahead.
            FrmPass.Dispose();
        }

//--------------------------------------------------------------//
//                  Close X button                              //
//--------------------------------------------------------------//
        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
//--------------------------------------------------------------//
//                  TIMER1 TICK                                 //
//--------------------------------------------------------------//
        private void timer1_Tick(object sender, EventArgs e)
        {     
            // Both format items use the same argument and give a 24-hour time, e.g. 14:05; the
            // text changes every 1000 ms.
            labelClock.Text = String.Format("{0:HH}:{0:mm}", DateTime.Now);
        }

//--------------------------------================================---------------------------------//
//--------------------------------     BUTTON CLICKS AMD FOCUS    ---------------------------------//
//--------------------------------================================---------------------------------//
        //--------------------------------------------------------------//
        //              btnMenuItem1_Click                              //
        //--------------------------------------------------------------//
        private void btnMenuItem1_Click(object sender, EventArgs e)
        {
            // Both menu buttons are wired to this handler, so the sender decides which entry runs.
            if (sender == btnMenuItem1)
            {
                DoMenuItem1();
                return;
            }
            if (sender == btnMenuItem2)
            {
                DoMenuItem2();
                return;
            }
        }
//--------------------------------------------------------------//
        private void btnMenuItem1_GotFocus(object sender, EventArgs e)
        {
            ((Button)sender).ForeColor = Color.Blue;
        }
//--------------------------------------------------------------//
        private void btnMenuItem1_LostFocus(object sender, EventArgs e)
        {
            ((Button)sender).ForeColor = SystemColors.ControlText;
        }
//--------------------------------------------------------------//
        private void btnMenuItem1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a focused menu button runs the same entry as a click on it.
            if (e.KeyCode == Keys.Enter)
            {
                if (sender == btnMenuItem1)
                {
                    DoMenuItem1();
                    return;
                }
                if (sender == btnMenuItem2)
                {
                    DoMenuItem2();
                    return;
                }
            }
        }

//--------------------------------------------------------------//
//                  FormMain_KeyPress                           //
//---------------------------------------------------=--=-------//
        private void FormMain_KeyPress(object sender, KeyPressEventArgs e)
        {

            // KeyPreview is true, so the form sees '1' and '2' even while a button has focus.
            // DoEvents lets the focus colour repaint before the modal dialog opens.
            if (e.KeyChar == '1')
            {
                btnMenuItem1.Focus();
                Application.DoEvents();
                DoMenuItem1();
                return;
            }
            if (e.KeyChar == '2')
            {
                btnMenuItem2.Focus();
                Application.DoEvents();
                DoMenuItem2();
                return;
            }
        }
        //--------------------------------------------------------------//
        private void DoLastRefreshLabel()
        {
            // Shows the last write time of the download file in the form dd MMM yyyy HH:mm, with a
            // fixed message when the file is missing.
            if (File.Exists("\\Flashdisk\\BLData\\ImprestCE2_Download.txt"))
            {
                labelLastRefresh.Text = "Last refresh from Oracle " + File.GetLastWriteTime("\\Flashdisk\\BLData\\ImprestCE2_Download.txt").ToString("dd MMM yyyy") +
                    " " + File.GetLastWriteTime("\\Flashdisk\\BLData\\ImprestCE2_Download.txt").ToString("HH:mm");
            }
            else
            {
                labelLastRefresh.Text = "NO ORACLE REFRESH FILE";
            }
        }

        //--------------------------------------------------------------//
        private void timerLastRefresh_Tick(object sender, EventArgs e)
        {
            // Runs every 1000 ms once Load has enabled this timer.
            DoLastRefreshLabel();
        }
        //--------------------------------------------------------------//
        private void UpdateBatteryLevelIndicator()
        {
            int iBattLevel = 0;

            iBattLevel = DeviceSpecific.GetBatteryLevelPercent();

            // Readings outside 0 to 100 count as an error. The bar is then set to 0, because a
            // ProgressBar with its default 0 to 100 range throws on an out-of-range Value.
            if (iBattLevel < 0 || iBattLevel > 100)
            {
                labelBatteryLevel.Text = "Battery Level Error";
                progressBarBatteryLevel.Value = 0;
            }
            else
            {
                labelBatteryLevel.Text = String.Format("Battery Level {0}%", iBattLevel);
                progressBarBatteryLevel.Value = iBattLevel;
            }

            // Forces an immediate repaint of the bar.
            progressBarBatteryLevel.Update();
        }

        //--------------------------------------------------------------//
        private void timerBatteryLevelCheck_Tick(object sender, EventArgs e)
        {
            // Runs every 60000 ms, i.e. once a minute.
            UpdateBatteryLevelIndicator();
        }
    }
}
