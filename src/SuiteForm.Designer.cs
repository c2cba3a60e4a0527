namespace QUADG
{
    partial class SuiteForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.BTN_OK = new System.Windows.Forms.Button();
            this.BTN_AddSuite = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // BTN_OK
            // 
            this.BTN_OK.Location = new System.Drawing.Point(47, 528);
            this.BTN_OK.Name = "BTN_OK";
            this.BTN_OK.Size = new System.Drawing.Size(75, 23);
            this.BTN_OK.TabIndex = 0;
            this.BTN_OK.Text = "OK";
            this.BTN_OK.UseVisualStyleBackColor = true;
            this.BTN_OK.Click += new System.EventHandler(this.BTN_OK_Click);
            // 
            // BTN_AddSuite
            // 
            this.BTN_AddSuite.AutoSize = true;
            this.BTN_AddSuite.Location = new System.Drawing.Point(181, 528);
            this.BTN_AddSuite.Name = "BTN_AddSuite";
            this.BTN_AddSuite.Size = new System.Drawing.Size(102, 23);
            this.BTN_AddSuite.TabIndex = 1;
            this.BTN_AddSuite.Text = "Add Propery Suite";
            this.BTN_AddSuite.UseVisualStyleBackColor = true;
            this.BTN_AddSuite.Click += new System.EventHandler(this.BTN_AddSuite_Click);
            // 
            // SuiteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(723, 584);
            this.Controls.Add(this.BTN_AddSuite);
            this.Controls.Add(this.BTN_OK);
            this.Name = "SuiteForm";
            this.Text = "Output Image Properties";
            this.VisibleChanged += new System.EventHandler(this.SuiteForm_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button BTN_OK;
        private System.Windows.Forms.Button BTN_AddSuite;
    }
}
