/*
 * Shows a masked text box limited to 20 characters and checks its text against the password given
 * to the constructor when ENTER is pressed in the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImprestCE2
{
    /// <summary>
    /// Asks for the password. ShowDialog returns OK only when the right one is typed and ENTER
    /// pressed; a wrong or empty one returns No, and ESC cancels.
    /// </summary>
    public class FormPassword : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelPrompt;
        private TextBox textBoxPassword;
        private string ThePassword;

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
            this.labelPrompt = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelPrompt
            // 
            this.labelPrompt.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelPrompt.Location = new System.Drawing.Point(8, 60);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new System.Drawing.Size(224, 28);
            this.labelPrompt.Text = "Enter Password";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.textBoxPassword.Location = new System.Drawing.Point(8, 94);
            this.textBoxPassword.MaxLength = 20;
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(224, 29);
            this.textBoxPassword.TabIndex = 0;
            this.textBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPassword_KeyDown);
            // 
            // FormPassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.labelPrompt);
            this.Controls.Add(this.textBoxPassword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormPassword";
            this.Text = "Password";
            this.ResumeLayout(false);
        }

        public FormPassword(string Password)
        {
            InitializeComponent();
            ThePassword = Password;
        }

        private void textBoxPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // The comparison is exact and case-sensitive. Setting DialogResult closes the
                // modal dialog, so the caller can tell a wrong entry (No) from ESC (Cancel).
                DialogResult = (textBoxPassword.Text == ThePassword) ? DialogResult.OK : DialogResult.No;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
            }
        }
    }
}
