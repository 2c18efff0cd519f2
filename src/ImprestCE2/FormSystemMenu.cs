/*
 * Presents three numbered menu buttons under a header with a close button, and one shared set of
 * handlers serves all three, picking the action by which button raised the event. An item runs on
 * a click, on ENTER while its button has focus, or when its digit is typed anywhere on the form.
 * ESC or the X closes the form. Items 1 and 3 call DeviceSpecific routines and item 2 opens the
 * date/time dialog modally. After each item, focus goes back to its button so the blue focused
 * highlight returns.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ImprestCE2
{
    /// <summary>
    /// System menu: device information, the date and time, and the scanner's symbologies.
    /// </summary>
    public class FormSystemMenu : Form
    {
       private System.ComponentModel.IContainer components = null;
       private Button btnMenuItem1;
       private Button btnMenuItem2;
       private Button btnMenuItem3;
       /// <summary>
       /// Sits inside the header panel with TabStop off, so tabbing cycles only through the menu
       /// buttons.
       /// </summary>
       private Button buttonClose;
       private Panel panel1;
       private Label labelTitle;
       private Label label1;
       private Label label2;
       private Label label3;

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
            this.btnMenuItem2 = new System.Windows.Forms.Button();
            this.btnMenuItem3 = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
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
            this.btnMenuItem1.Text = "Device Info";
            this.btnMenuItem1.Click += new System.EventHandler(this.btnMenuItem1_Click);
            this.btnMenuItem1.GotFocus += new System.EventHandler(this.btnMenuItem1_GotFocus);
            this.btnMenuItem1.LostFocus += new System.EventHandler(this.btnMenuItem1_LostFocus);
            this.btnMenuItem1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnMenuItem1_KeyDown);
            // 
            // btnMenuItem2
            // 
            this.btnMenuItem2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.btnMenuItem2.Location = new System.Drawing.Point(38, 105);
            this.btnMenuItem2.Name = "btnMenuItem2";
            this.btnMenuItem2.Size = new System.Drawing.Size(184, 49);
            this.btnMenuItem2.TabIndex = 1;
            this.btnMenuItem2.Text = "Date/Time";
            this.btnMenuItem2.Click += new System.EventHandler(this.btnMenuItem1_Click);
            this.btnMenuItem2.GotFocus += new System.EventHandler(this.btnMenuItem1_GotFocus);
            this.btnMenuItem2.LostFocus += new System.EventHandler(this.btnMenuItem1_LostFocus);
            this.btnMenuItem2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnMenuItem1_KeyDown);
            // 
            // btnMenuItem3
            // 
            this.btnMenuItem3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.btnMenuItem3.Location = new System.Drawing.Point(38, 166);
            this.btnMenuItem3.Name = "btnMenuItem3";
            this.btnMenuItem3.Size = new System.Drawing.Size(184, 49);
            this.btnMenuItem3.TabIndex = 2;
            this.btnMenuItem3.Text = "Scanner Setup";
            this.btnMenuItem3.Click += new System.EventHandler(this.btnMenuItem1_Click);
            this.btnMenuItem3.GotFocus += new System.EventHandler(this.btnMenuItem1_GotFocus);
            this.btnMenuItem3.LostFocus += new System.EventHandler(this.btnMenuItem1_LostFocus);
            this.btnMenuItem3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnMenuItem1_KeyDown);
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
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Controls.Add(this.labelTitle);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 24);
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.labelTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelTitle.Location = new System.Drawing.Point(3, 3);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(119, 16);
            this.labelTitle.Text = "System";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(13, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 28);
            this.label1.Text = "1";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(13, 114);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 28);
            this.label2.Text = "2";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(13, 175);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 28);
            this.label3.Text = "3";
            // 
            // FormSystemMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnMenuItem3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnMenuItem2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnMenuItem1);
            this.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSystemMenu";
            this.Text = "System";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSystemMenu_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormSystemMenu_KeyPress);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

//==================================================================================
        public FormSystemMenu()
        {
            InitializeComponent();
        }
//==================================================================================
        private void DoMenuItem1()
        {
            string ModelName, SerialNumber, WinImageVersion, MACAddress;

            DeviceSpecific.GetDeviceModelName(out ModelName);
            DeviceSpecific.GetSerialNumber(out SerialNumber);
            DeviceSpecific.GetWinImageVersion(out WinImageVersion);
            DeviceSpecific.GetMACAddressString(out MACAddress);
            // The four values are gathered first and shown one per line; Show blocks until the box
            // is dismissed.
            MessageBox.Show("Model: " + ModelName + "\r\nSerial No: " + SerialNumber + "\r\nOS Version: " + WinImageVersion + "\r\nMAC: " + MACAddress,
                "Device Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            btnMenuItem1.Focus();
        }
//==================================================================================
        private void DoMenuItem2()
        {
            BLCommon.FormDateTime dt = new BLCommon.FormDateTime();
            dt.ShowDialog();
            // Closing a form shown with ShowDialog does not dispose it, so it is disposed here
            // once it has returned.
            dt.Dispose();
            DeviceSpecific.KeyboardAlphaModeOff();
            btnMenuItem2.Focus();
        }
//==================================================================================
        private void DoMenuItem3()
        {
            DeviceSpecific.SetScannerToVeldeNiaDefaults();
            btnMenuItem3.Focus();
        }

//*************************** EVENTS ************************************************

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
//--------------------------------------------------------------//
        private void btnMenuItem1_Click(object sender, EventArgs e)
        {
            // The menu buttons share this handler, which chooses the action by sender.
            if (sender == btnMenuItem1) DoMenuItem1();
            if (sender == btnMenuItem2) DoMenuItem2();
            if (sender == btnMenuItem3) DoMenuItem3();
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
            if (e.KeyCode == Keys.Enter)
            {
                // ENTER runs the focused button's item through the same sender test that a click
                // uses.
                btnMenuItem1_Click(sender, e);
            }
        }
//--------------------------------------------------------------//
        private void FormSystemMenu_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // With KeyPreview on, ESC reaches this handler even while a menu button has focus.
                this.Close();
            }
        }
//--------------------------------------------------------------//
        private void FormSystemMenu_KeyPress(object sender, KeyPressEventArgs e)
        {
            // With KeyPreview on, the digit keys choose menu items from anywhere on the form.
            if (e.KeyChar == '1') btnMenuItem1_Click(btnMenuItem1, e);
            // Passing the button as sender makes the shared handler pick that item; this handler's
            // own sender is ignored.
            if (e.KeyChar == '2') btnMenuItem1_Click(btnMenuItem2, e);
            if (e.KeyChar == '3') btnMenuItem1_Click(btnMenuItem3, e);
        }
    }
}
