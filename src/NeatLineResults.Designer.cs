namespace QUADG
{
	partial class NeatLineResults
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BTN_OK = new System.Windows.Forms.Button();
			this.LBL_SearchReport = new System.Windows.Forms.Label();
			this.CB_NeverAgain = new System.Windows.Forms.CheckBox();
			this.PB_CollarColor = new System.Windows.Forms.PictureBox();
			this.LBL_CollarColor = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.PB_CollarColor)).BeginInit();
			this.SuspendLayout();
			// 
			// BTN_OK
			// 
			this.BTN_OK.Location = new System.Drawing.Point(77, 104);
			this.BTN_OK.Name = "BTN_OK";
			this.BTN_OK.Size = new System.Drawing.Size(75, 23);
			this.BTN_OK.TabIndex = 0;
			this.BTN_OK.Text = "OK";
			this.BTN_OK.UseVisualStyleBackColor = true;
			this.BTN_OK.Click += new System.EventHandler(this.BTN_OK_Click);
			// 
			// LBL_SearchReport
			// 
			this.LBL_SearchReport.AutoSize = true;
			this.LBL_SearchReport.Location = new System.Drawing.Point(15, 30);
			this.LBL_SearchReport.Name = "LBL_SearchReport";
			this.LBL_SearchReport.Size = new System.Drawing.Size(76, 13);
			this.LBL_SearchReport.TabIndex = 1;
			this.LBL_SearchReport.Text = "Search Report";
			// 
			// CB_NeverAgain
			// 
			this.CB_NeverAgain.AutoSize = true;
			this.CB_NeverAgain.Location = new System.Drawing.Point(18, 64);
			this.CB_NeverAgain.Name = "CB_NeverAgain";
			this.CB_NeverAgain.Size = new System.Drawing.Size(134, 17);
			this.CB_NeverAgain.TabIndex = 2;
			this.CB_NeverAgain.Text = "Don\'t Show This Again";
			this.CB_NeverAgain.UseVisualStyleBackColor = true;
			this.CB_NeverAgain.CheckedChanged += new System.EventHandler(this.CB_NeverAgain_CheckedChanged);
			// 
			// PB_CollarColor
			// 
			this.PB_CollarColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PB_CollarColor.Location = new System.Drawing.Point(186, 211);
			this.PB_CollarColor.Name = "PB_CollarColor";
			this.PB_CollarColor.Size = new System.Drawing.Size(40, 40);
			this.PB_CollarColor.TabIndex = 3;
			this.PB_CollarColor.TabStop = false;
			// 
			// LBL_CollarColor
			// 
			this.LBL_CollarColor.AutoSize = true;
			this.LBL_CollarColor.Location = new System.Drawing.Point(155, 171);
			this.LBL_CollarColor.Name = "LBL_CollarColor";
			this.LBL_CollarColor.Size = new System.Drawing.Size(63, 13);
			this.LBL_CollarColor.TabIndex = 4;
			this.LBL_CollarColor.Text = "Collar Color:";
			// 
			// NeatLineResults
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 324);
			this.Controls.Add(this.LBL_CollarColor);
			this.Controls.Add(this.PB_CollarColor);
			this.Controls.Add(this.CB_NeverAgain);
			this.Controls.Add(this.LBL_SearchReport);
			this.Controls.Add(this.BTN_OK);
			this.Name = "NeatLineResults";
			this.Text = "Neatline Search Results";
			((System.ComponentModel.ISupportInitialize)(this.PB_CollarColor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Button BTN_OK;
		private System.Windows.Forms.Label LBL_SearchReport;
		public System.Windows.Forms.CheckBox CB_NeverAgain;
		private System.Windows.Forms.PictureBox PB_CollarColor;
		private System.Windows.Forms.Label LBL_CollarColor;
	}
}
