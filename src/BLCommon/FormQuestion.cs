/*
 * Shows a question above Yes and No buttons whose DialogResults close the dialog. No is also the
 * CancelButton, so ESC answers No.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BLCommon
{
    /// <summary>
    /// Asks a question; ShowDialog returns Yes or No.
    /// </summary>
    public class FormQuestion : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelQuestion;
        private Button buttonYes;
        private Button buttonNo;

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
            this.labelQuestion = new System.Windows.Forms.Label();
            this.buttonYes = new System.Windows.Forms.Button();
            this.buttonNo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelQuestion
            // 
            this.labelQuestion.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelQuestion.Location = new System.Drawing.Point(8, 8);
            this.labelQuestion.Name = "labelQuestion";
            this.labelQuestion.Size = new System.Drawing.Size(224, 230);
            // 
            // buttonYes
            // 
            this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.buttonYes.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.buttonYes.Location = new System.Drawing.Point(8, 250);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new System.Drawing.Size(105, 49);
            this.buttonYes.TabIndex = 0;
            this.buttonYes.Text = "Yes";
            // 
            // buttonNo
            // 
            this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.buttonNo.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.buttonNo.Location = new System.Drawing.Point(127, 250);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Size = new System.Drawing.Size(105, 49);
            this.buttonNo.TabIndex = 1;
            this.buttonNo.Text = "No";
            // 
            // FormQuestion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.LightYellow;
            this.CancelButton = this.buttonNo;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.labelQuestion);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormQuestion";
            this.Text = "Question";
            this.ResumeLayout(false);
        }

        public FormQuestion(string Question)
        {
            InitializeComponent();
            // Set after InitializeComponent, which creates the label.
            labelQuestion.Text = Question;
        }
    }
}
