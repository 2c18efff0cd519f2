/*
 * Presents a borderless full-screen dialog whose up-down picker starts at the current local time.
 * KeyPreview lets the form see ENTER and ESC before the picker does. ENTER copies year through
 * minute into a SYSTEMTIME, hands it to the platform's SetLocalTime and closes with OK. ESC closes
 * with Cancel and leaves the clock untouched.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BLCommon
{
    /// <summary>
    /// Shows the device's date and time for the user to correct. ENTER confirms and sets the
    /// clock; ESC leaves it as it was.
    /// </summary>
    public class FormDateTime : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Label labelTitle;
        private Label labelPrompt;
        private DateTimePicker dateTimePicker1;

        /// <summary>
        /// Sequential layout keeps the eight 16-bit fields in declaration order, which is the
        /// layout SetLocalTime reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
        }

        [DllImport("coredll.dll")]
        private static extern bool SetLocalTime(ref SYSTEMTIME lpSystemTime);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelPrompt = new System.Windows.Forms.Label();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Highlight;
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
            this.labelTitle.Size = new System.Drawing.Size(234, 16);
            this.labelTitle.Text = "Date/Time";
            // 
            // labelPrompt
            // 
            this.labelPrompt.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.labelPrompt.Location = new System.Drawing.Point(8, 40);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new System.Drawing.Size(224, 36);
            this.labelPrompt.Text = "Correct the date and time, then press ENTER";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.CustomFormat = "dd/MM/yyyy HH:mm";
            this.dateTimePicker1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker1.Location = new System.Drawing.Point(8, 90);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.ShowUpDown = true;
            this.dateTimePicker1.Size = new System.Drawing.Size(224, 29);
            this.dateTimePicker1.TabIndex = 0;
            // 
            // FormDateTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelPrompt);
            this.Controls.Add(this.dateTimePicker1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "FormDateTime";
            this.Text = "Date/Time";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormDateTime_KeyDown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public FormDateTime()
        {
            InitializeComponent();
            dateTimePicker1.Value = DateTime.Now;
        }

        private void FormDateTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                DateTime TheTime = dateTimePicker1.Value;
                // Seconds and milliseconds keep their zero defaults, so picking 14:05 sets the
                // clock to exactly 14:05:00.000; the picker shows no seconds.
                SYSTEMTIME st = new SYSTEMTIME();
                st.wYear = (ushort)TheTime.Year;
                st.wMonth = (ushort)TheTime.Month;
                st.wDayOfWeek = (ushort)TheTime.DayOfWeek;
                st.wDay = (ushort)TheTime.Day;
                st.wHour = (ushort)TheTime.Hour;
                st.wMinute = (ushort)TheTime.Minute;
                SetLocalTime(ref st);
                DialogResult = DialogResult.OK;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }
        }
    }
}
