namespace QUADG
{
    partial class DebugDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cb_General = new System.Windows.Forms.CheckBox();
            this.cb_Searches = new System.Windows.Forms.CheckBox();
            this.cb_SRS = new System.Windows.Forms.CheckBox();
            this.btn_OK = new System.Windows.Forms.Button();
            this.cb_ShowVersion = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cb_General
            // 
            this.cb_General.AutoSize = true;
            this.cb_General.Location = new System.Drawing.Point(34, 36);
            this.cb_General.Name = "cb_General";
            this.cb_General.Size = new System.Drawing.Size(63, 17);
            this.cb_General.TabIndex = 0;
            this.cb_General.Text = "General";
            this.cb_General.UseVisualStyleBackColor = true;
            // 
            // cb_Searches
            // 
            this.cb_Searches.AutoSize = true;
            this.cb_Searches.Location = new System.Drawing.Point(34, 95);
            this.cb_Searches.Name = "cb_Searches";
            this.cb_Searches.Size = new System.Drawing.Size(71, 17);
            this.cb_Searches.TabIndex = 1;
            this.cb_Searches.Text = "Searches";
            this.cb_Searches.UseVisualStyleBackColor = true;
            // 
            // cb_SRS
            // 
            this.cb_SRS.AutoSize = true;
            this.cb_SRS.Location = new System.Drawing.Point(34, 65);
            this.cb_SRS.Name = "cb_SRS";
            this.cb_SRS.Size = new System.Drawing.Size(48, 17);
            this.cb_SRS.TabIndex = 2;
            this.cb_SRS.Text = "SRS";
            this.cb_SRS.UseVisualStyleBackColor = true;
            // 
            // btn_OK
            // 
            this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_OK.Location = new System.Drawing.Point(49, 164);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 23);
            this.btn_OK.TabIndex = 4;
            this.btn_OK.Text = "OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            // 
            // cb_ShowVersion
            // 
            this.cb_ShowVersion.AutoSize = true;
            this.cb_ShowVersion.Checked = true;
            this.cb_ShowVersion.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_ShowVersion.Location = new System.Drawing.Point(159, 36);
            this.cb_ShowVersion.Name = "cb_ShowVersion";
            this.cb_ShowVersion.Size = new System.Drawing.Size(157, 17);
            this.cb_ShowVersion.TabIndex = 5;
            this.cb_ShowVersion.Text = "Always show as Version 1.1";
            this.cb_ShowVersion.UseVisualStyleBackColor = true;
            // 
            // DebugDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(325, 261);
            this.Controls.Add(this.cb_ShowVersion);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.cb_SRS);
            this.Controls.Add(this.cb_Searches);
            this.Controls.Add(this.cb_General);
            this.Name = "DebugDialog";
            this.Text = "Debug Settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.CheckBox cb_General;
        public System.Windows.Forms.CheckBox cb_Searches;
        public System.Windows.Forms.CheckBox cb_SRS;
        private System.Windows.Forms.Button btn_OK;
        public System.Windows.Forms.CheckBox cb_ShowVersion;
    }
}
