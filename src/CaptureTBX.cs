/*
 * Shows a read-only-style copy of another text box's text, titled "Error Tab" when the source
 * control's name contains "error" in any case, otherwise "Output Tab". OK sets DialogResult, which
 * closes the form when shown with ShowDialog.
 */
using System;
using System.Windows.Forms;

namespace QUADG
{
    public class CaptureTBX : Form
    {
        System.ComponentModel.IContainer components;
        private TextBox textBox;
        private Button btn_OK;

        public CaptureTBX(TextBox tbx)
        { //clones tbx
            this.InitializeComponent();
            if (tbx.Name.ToLower().Contains("error"))
            {
                this.Text = "Error Tab";
            }
            else
            {
                this.Text = "Output Tab";
            }

            this.textBox.Text = tbx.Text;
            // Moving the caret to the end and clearing the selection keeps the copied text from
            // appearing all selected.
            this.textBox.SelectionStart = this.textBox.Text.Length;
            this.textBox.DeselectAll();

            // Overrides the designer's tab order so OK, not the text box, starts focused.
            this.btn_OK.TabIndex = 0;
            this.btn_OK.Focus();
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (this.components != null)
                    this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox = new System.Windows.Forms.TextBox();
            this.btn_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.textBox.Location = new System.Drawing.Point(22, 25);
            this.textBox.Multiline = true;
            this.textBox.Name = "textBox";
            this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox.Size = new System.Drawing.Size(726, 411);
            this.textBox.TabIndex = 0;

            this.btn_OK.Location = new System.Drawing.Point(92, 447);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 23);
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = "OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(782, 487);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.textBox);
            this.Name = "CaptureTBX";
            this.Text = "Output Tab";

            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
