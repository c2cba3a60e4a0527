namespace QUADG
{
    partial class ManualInput
    {
        private System.ComponentModel.IContainer components = null;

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
            this.TBX_ScanFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.TBX_QuadName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.TBX_SRS = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.TBX_Longitude = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.TBX_Latitude = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.TBX_TickWidth = new System.Windows.Forms.TextBox();
            this.CB_PerimeterMarksOnly = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.TBX_LonSpacing = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.TBX_TickLength = new System.Windows.Forms.TextBox();
            this.TBX_LatSpacing = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.TBX_Columns = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.TBX_Rows = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.TBX_MapScale = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.TBX_Resolution = new System.Windows.Forms.TextBox();
            this.BTN_OK = new System.Windows.Forms.Button();
            this.BTN_Cancel = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // TBX_ScanFile
            // 
            this.TBX_ScanFile.Location = new System.Drawing.Point(22, 43);
            this.TBX_ScanFile.Name = "TBX_ScanFile";
            this.TBX_ScanFile.Size = new System.Drawing.Size(175, 20);
            this.TBX_ScanFile.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Scan File";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 76);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Map Name (optional)";
            // 
            // TBX_QuadName
            // 
            this.TBX_QuadName.Location = new System.Drawing.Point(23, 94);
            this.TBX_QuadName.Name = "TBX_QuadName";
            this.TBX_QuadName.Size = new System.Drawing.Size(175, 20);
            this.TBX_QuadName.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Datum/Proj";
            // 
            // TBX_SRS
            // 
            this.TBX_SRS.Location = new System.Drawing.Point(23, 39);
            this.TBX_SRS.Name = "TBX_SRS";
            this.TBX_SRS.Size = new System.Drawing.Size(113, 20);
            this.TBX_SRS.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(54, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Longitude";
            // 
            // TBX_Longitude
            // 
            this.TBX_Longitude.Location = new System.Drawing.Point(20, 43);
            this.TBX_Longitude.Name = "TBX_Longitude";
            this.TBX_Longitude.Size = new System.Drawing.Size(100, 20);
            this.TBX_Longitude.TabIndex = 6;
            this.TBX_Longitude.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Longitude_KeyPress);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(22, 76);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Latitude";
            // 
            // TBX_Latitude
            // 
            this.TBX_Latitude.Location = new System.Drawing.Point(20, 94);
            this.TBX_Latitude.Name = "TBX_Latitude";
            this.TBX_Latitude.Size = new System.Drawing.Size(100, 20);
            this.TBX_Latitude.TabIndex = 7;
            this.TBX_Latitude.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Latitude_KeyPress);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.TBX_Longitude);
            this.groupBox1.Controls.Add(this.TBX_Latitude);
            this.groupBox1.Location = new System.Drawing.Point(259, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(179, 138);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Southeast Corner (lower right)";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.TBX_TickWidth);
            this.groupBox2.Controls.Add(this.CB_PerimeterMarksOnly);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.TBX_LonSpacing);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.TBX_TickLength);
            this.groupBox2.Controls.Add(this.TBX_LatSpacing);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.TBX_Columns);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.TBX_Rows);
            this.groupBox2.Location = new System.Drawing.Point(261, 170);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(177, 217);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Control Mark Info";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(101, 127);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(62, 13);
            this.label8.TabIndex = 20;
            this.label8.Text = "Tick Width ";
            // 
            // TBX_TickWidth
            // 
            this.TBX_TickWidth.Location = new System.Drawing.Point(101, 143);
            this.TBX_TickWidth.Name = "TBX_TickWidth";
            this.TBX_TickWidth.Size = new System.Drawing.Size(55, 20);
            this.TBX_TickWidth.TabIndex = 13;
            // 
            // CB_PerimeterMarksOnly
            // 
            this.CB_PerimeterMarksOnly.AutoSize = true;
            this.CB_PerimeterMarksOnly.Location = new System.Drawing.Point(20, 184);
            this.CB_PerimeterMarksOnly.Name = "CB_PerimeterMarksOnly";
            this.CB_PerimeterMarksOnly.Size = new System.Drawing.Size(94, 17);
            this.CB_PerimeterMarksOnly.TabIndex = 19;
            this.CB_PerimeterMarksOnly.Text = "Perimeter Only";
            this.CB_PerimeterMarksOnly.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(101, 73);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(67, 13);
            this.label15.TabIndex = 18;
            this.label15.Text = "Lon Spacing";
            // 
            // TBX_LonSpacing
            // 
            this.TBX_LonSpacing.Location = new System.Drawing.Point(101, 89);
            this.TBX_LonSpacing.Name = "TBX_LonSpacing";
            this.TBX_LonSpacing.Size = new System.Drawing.Size(55, 20);
            this.TBX_LonSpacing.TabIndex = 11;
            this.TBX_LonSpacing.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Spacing_KeyPress);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(15, 73);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(64, 13);
            this.label14.TabIndex = 16;
            this.label14.Text = "Lat Spacing";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(15, 127);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(67, 13);
            this.label12.TabIndex = 15;
            this.label12.Text = "Tick Length ";
            // 
            // TBX_TickLength
            // 
            this.TBX_TickLength.Location = new System.Drawing.Point(15, 143);
            this.TBX_TickLength.Name = "TBX_TickLength";
            this.TBX_TickLength.Size = new System.Drawing.Size(55, 20);
            this.TBX_TickLength.TabIndex = 12;
            this.TBX_TickLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Size_KeyPress);
            // 
            // TBX_LatSpacing
            // 
            this.TBX_LatSpacing.Location = new System.Drawing.Point(15, 89);
            this.TBX_LatSpacing.Name = "TBX_LatSpacing";
            this.TBX_LatSpacing.Size = new System.Drawing.Size(55, 20);
            this.TBX_LatSpacing.TabIndex = 10;
            this.TBX_LatSpacing.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Spacing_KeyPress);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(101, 23);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(47, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Columns";
            // 
            // TBX_Columns
            // 
            this.TBX_Columns.Location = new System.Drawing.Point(101, 39);
            this.TBX_Columns.Name = "TBX_Columns";
            this.TBX_Columns.Size = new System.Drawing.Size(55, 20);
            this.TBX_Columns.TabIndex = 9;
            this.TBX_Columns.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Columns_KeyPress);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 23);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(34, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Rows";
            // 
            // TBX_Rows
            // 
            this.TBX_Rows.Location = new System.Drawing.Point(15, 39);
            this.TBX_Rows.Name = "TBX_Rows";
            this.TBX_Rows.Size = new System.Drawing.Size(55, 20);
            this.TBX_Rows.TabIndex = 8;
            this.TBX_Rows.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Rows_KeyPress);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(19, 73);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(58, 13);
            this.label9.TabIndex = 13;
            this.label9.Text = "Map Scale";
            // 
            // TBX_MapScale
            // 
            this.TBX_MapScale.Location = new System.Drawing.Point(36, 91);
            this.TBX_MapScale.Name = "TBX_MapScale";
            this.TBX_MapScale.Size = new System.Drawing.Size(100, 20);
            this.TBX_MapScale.TabIndex = 4;
            this.TBX_MapScale.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_MapScale_KeyPress);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(19, 122);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(84, 13);
            this.label11.TabIndex = 16;
            this.label11.Text = "Resolution( DPI)";
            // 
            // TBX_Resolution
            // 
            this.TBX_Resolution.Location = new System.Drawing.Point(23, 142);
            this.TBX_Resolution.Name = "TBX_Resolution";
            this.TBX_Resolution.Size = new System.Drawing.Size(113, 20);
            this.TBX_Resolution.TabIndex = 5;
            this.TBX_Resolution.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Resolution_KeyPress);
            // 
            // BTN_OK
            // 
            this.BTN_OK.Location = new System.Drawing.Point(121, 423);
            this.BTN_OK.Name = "BTN_OK";
            this.BTN_OK.Size = new System.Drawing.Size(75, 23);
            this.BTN_OK.TabIndex = 14;
            this.BTN_OK.Text = "OK";
            this.BTN_OK.UseVisualStyleBackColor = true;
            this.BTN_OK.Click += new System.EventHandler(this.BTN_OK_Click);
            // 
            // BTN_Cancel
            // 
            this.BTN_Cancel.Location = new System.Drawing.Point(242, 424);
            this.BTN_Cancel.Name = "BTN_Cancel";
            this.BTN_Cancel.Size = new System.Drawing.Size(75, 23);
            this.BTN_Cancel.TabIndex = 15;
            this.BTN_Cancel.Text = "Cancel";
            this.BTN_Cancel.UseVisualStyleBackColor = true;
            this.BTN_Cancel.Click += new System.EventHandler(this.BTN_Cancel_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.TBX_ScanFile);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.TBX_QuadName);
            this.groupBox3.Location = new System.Drawing.Point(11, 13);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(221, 138);
            this.groupBox3.TabIndex = 21;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "File Names";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(19, 94);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(16, 13);
            this.label10.TabIndex = 14;
            this.label10.Text = "1:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Controls.Add(this.TBX_SRS);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.TBX_Resolution);
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Controls.Add(this.TBX_MapScale);
            this.groupBox4.Location = new System.Drawing.Point(11, 172);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(221, 215);
            this.groupBox4.TabIndex = 22;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Other";
            // 
            // ManualInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(450, 462);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.BTN_Cancel);
            this.Controls.Add(this.BTN_OK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ManualInput";
            this.Text = "Single File Input";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TextBox TBX_ScanFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TBX_QuadName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox TBX_SRS;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox TBX_Longitude;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TBX_Latitude;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox TBX_TickLength;
        private System.Windows.Forms.TextBox TBX_LatSpacing;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox TBX_Columns;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox TBX_Rows;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox TBX_MapScale;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox TBX_Resolution;
        private System.Windows.Forms.Button BTN_OK;
        private System.Windows.Forms.Button BTN_Cancel;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox TBX_LonSpacing;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox CB_PerimeterMarksOnly;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox TBX_TickWidth;
    }
}
