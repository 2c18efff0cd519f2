/*
 * Builds a borderless message dialog with up to three stacked buttons. The title appears both as
 * the form caption and in the header label. Each button carries a fixed DialogResult, Yes, No and
 * Cancel from top down, and clicking one closes the dialog with that result. The sound starts from
 * the Load handler, so it plays as the dialog appears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BLCommon
{
    /// <summary>
    /// A message with one to three buttons, which return Yes, No and Cancel in that order. The
    /// wav file is played when the dialog is shown.
    /// </summary>
    public class FormMessageDlg : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Label labelTitle;
        private Label labelMessage;
        private Button button1;
        private Button button2;
        private Button button3;
        private string WavFilename;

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
            this.labelMessage = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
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
            // 
            // labelMessage
            // 
            this.labelMessage.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelMessage.Location = new System.Drawing.Point(8, 32);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(224, 110);
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.button1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.button1.Location = new System.Drawing.Point(38, 150);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(164, 45);
            this.button1.TabIndex = 0;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.No;
            this.button2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.button2.Location = new System.Drawing.Point(38, 205);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(164, 45);
            this.button2.TabIndex = 1;
            // 
            // button3
            // 
            this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.button3.Location = new System.Drawing.Point(38, 260);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(164, 45);
            this.button3.TabIndex = 2;
            // 
            // FormMessageDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.LightYellow;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormMessageDlg";
            this.Load += new System.EventHandler(this.FormMessageDlg_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public FormMessageDlg(string Title, string WavFile, string Message, int NbButtons, string Text1, string Text2, string Text3)
        {
            InitializeComponent();
            this.Text = Title;
            labelTitle.Text = Title;
            labelMessage.Text = Message;
            WavFilename = WavFile;
            button1.Text = Text1;
            button2.Text = Text2;
            button3.Text = Text3;
            // Button 1 always shows; a count of 2 shows Yes and No, while 1 or less hides buttons
            // 2 and 3.
            button2.Visible = NbButtons >= 2;
            button3.Visible = NbButtons >= 3;
        }

        private void FormMessageDlg_Load(object sender, EventArgs e)
        {
            BLSound TheSound = new BLSound(WavFilename);
            TheSound.Play();
        }
    }
}
