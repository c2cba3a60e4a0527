namespace QUADG
{
    public sealed partial class FRM_MainForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.PBX_MainImage = new System.Windows.Forms.PictureBox();
            this.PNL_Bottom = new System.Windows.Forms.Panel();
            this.PNL_BottomLeft = new System.Windows.Forms.Panel();
            this.TCL_Feedback = new System.Windows.Forms.TabControl();
            this.TBP_Output = new System.Windows.Forms.TabPage();
            this.TBX_Output = new System.Windows.Forms.TextBox();
            this.TBP_Error = new System.Windows.Forms.TabPage();
            this.TBX_Errors = new System.Windows.Forms.TextBox();
            this.PNL_BottomRight = new System.Windows.Forms.Panel();
            this.BTN_ChangeOutput = new System.Windows.Forms.Button();
            this.TLP_PropertySuite = new System.Windows.Forms.TableLayoutPanel();
            this.GBX_TextOutput = new System.Windows.Forms.GroupBox();
            this.RBN_No_Text_Output = new System.Windows.Forms.RadioButton();
            this.RBN_CSV_Output = new System.Windows.Forms.RadioButton();
            this.RBN_XML_Output = new System.Windows.Forms.RadioButton();
            this.LBL_OutputFileCounts = new System.Windows.Forms.Label();
            this.CB_GrayThumbs = new System.Windows.Forms.CheckBox();
            this.CB_CVerrors = new System.Windows.Forms.CheckBox();
            this.BTN_SearchWindows = new System.Windows.Forms.Button();
            this.BTN_Stop = new System.Windows.Forms.Button();
            this.BTN_Fit = new System.Windows.Forms.Button();
            this.BTN_Export = new System.Windows.Forms.Button();
            this.GBX_Mode = new System.Windows.Forms.GroupBox();
            this.RBN_Manual = new System.Windows.Forms.RadioButton();
            this.RBN_Automatic = new System.Windows.Forms.RadioButton();
            this.BTN_FindWindows = new System.Windows.Forms.Button();
            this.BTN_Process = new System.Windows.Forms.Button();
            this.PNL_Right = new System.Windows.Forms.Panel();
            this.GBX_File_Info = new System.Windows.Forms.GroupBox();
            this.PNL_File_Info = new System.Windows.Forms.Panel();
            this.LBL_IgnoreCollarColorText = new System.Windows.Forms.Label();
            this.LBL_IgnoreCollarColor = new System.Windows.Forms.Label();
            this.LBL_TickWidthText = new System.Windows.Forms.Label();
            this.LBL_TickWidth = new System.Windows.Forms.Label();
            this.LBL_Scan_WidthText = new System.Windows.Forms.Label();
            this.LBL_Scan_Width = new System.Windows.Forms.Label();
            this.LBL_Map_IDText = new System.Windows.Forms.Label();
            this.LBL_Map_ID = new System.Windows.Forms.Label();
            this.LBL_Quad_SouthText = new System.Windows.Forms.Label();
            this.LBL_Quad_EastText = new System.Windows.Forms.Label();
            this.LBL_Quad_WestText = new System.Windows.Forms.Label();
            this.LBL_Quad_South = new System.Windows.Forms.Label();
            this.LBL_Quad_East = new System.Windows.Forms.Label();
            this.LBL_Quad_West = new System.Windows.Forms.Label();
            this.LBL_Output_FileText = new System.Windows.Forms.Label();
            this.LBL_Output_File = new System.Windows.Forms.Label();
            this.LBL_Quad_NorthText = new System.Windows.Forms.Label();
            this.LBL_Quad_North = new System.Windows.Forms.Label();
            this.LBL_Perimeter_OnlyText = new System.Windows.Forms.Label();
            this.LBL_Perimeter_Only = new System.Windows.Forms.Label();
            this.LBL_Mark_Lat_SpacingText = new System.Windows.Forms.Label();
            this.LBL_Mark_Lon_Spacing = new System.Windows.Forms.Label();
            this.LBL_TickLength_Text = new System.Windows.Forms.Label();
            this.LBL_Mark_Lon_SpacingText = new System.Windows.Forms.Label();
            this.LBL_Tick_Length = new System.Windows.Forms.Label();
            this.LBL_Mark_Lat_Spacing = new System.Windows.Forms.Label();
            this.LBL_Mark_LayoutText = new System.Windows.Forms.Label();
            this.LBL_ScaleText = new System.Windows.Forms.Label();
            this.LBL_Scale = new System.Windows.Forms.Label();
            this.LBL_ResolutionText = new System.Windows.Forms.Label();
            this.LBL_Resolution = new System.Windows.Forms.Label();
            this.LBL_Mark_Layout = new System.Windows.Forms.Label();
            this.LBL_SRSText = new System.Windows.Forms.Label();
            this.LBL_SRS = new System.Windows.Forms.Label();
            this.LBL_Map_NameText = new System.Windows.Forms.Label();
            this.LBL_Map_Name = new System.Windows.Forms.Label();
            this.LBL_File_NameText = new System.Windows.Forms.Label();
            this.LBL_File_Name = new System.Windows.Forms.Label();
            this.PBR_ProgressTransform = new System.Windows.Forms.ProgressBar();
            this.LBL_FileList = new System.Windows.Forms.Label();
            this.LBX_ListOfFiles = new System.Windows.Forms.ListBox();
            this.PNL_ThumbArea = new System.Windows.Forms.Panel();
            this.LBL_ThumbTitle = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openBatchFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.singleScanProcessingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CMS_TBX_output = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TSMItem_CaptureOutput = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMItem_ClearOutput = new System.Windows.Forms.ToolStripMenuItem();
            this.CMS_TBX_errors = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TSMItem_CaptureErrors = new System.Windows.Forms.ToolStripMenuItem();
            this.TSMItem_ClearErrors = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.PBX_MainImage)).BeginInit();
            this.PNL_Bottom.SuspendLayout();
            this.PNL_BottomLeft.SuspendLayout();
            this.TCL_Feedback.SuspendLayout();
            this.TBP_Output.SuspendLayout();
            this.TBP_Error.SuspendLayout();
            this.PNL_BottomRight.SuspendLayout();
            this.GBX_TextOutput.SuspendLayout();
            this.GBX_Mode.SuspendLayout();
            this.PNL_Right.SuspendLayout();
            this.GBX_File_Info.SuspendLayout();
            this.PNL_File_Info.SuspendLayout();
            this.PNL_ThumbArea.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.CMS_TBX_output.SuspendLayout();
            this.CMS_TBX_errors.SuspendLayout();
            this.SuspendLayout();
            // 
            // PBX_MainImage
            // 
            this.PBX_MainImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PBX_MainImage.Location = new System.Drawing.Point(116, 237);
            this.PBX_MainImage.Name = "PBX_MainImage";
            this.PBX_MainImage.Size = new System.Drawing.Size(100, 100);
            this.PBX_MainImage.TabIndex = 0;
            this.PBX_MainImage.TabStop = false;
            // 
            // PNL_Bottom
            // 
            this.PNL_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this.PNL_Bottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PNL_Bottom.Controls.Add(this.PNL_BottomLeft);
            this.PNL_Bottom.Controls.Add(this.PNL_BottomRight);
            this.PNL_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PNL_Bottom.Location = new System.Drawing.Point(0, 596);
            this.PNL_Bottom.Name = "PNL_Bottom";
            this.PNL_Bottom.Size = new System.Drawing.Size(1370, 153);
            this.PNL_Bottom.TabIndex = 7;
            // 
            // PNL_BottomLeft
            // 
            this.PNL_BottomLeft.Controls.Add(this.TCL_Feedback);
            this.PNL_BottomLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PNL_BottomLeft.Location = new System.Drawing.Point(0, 0);
            this.PNL_BottomLeft.Name = "PNL_BottomLeft";
            this.PNL_BottomLeft.Size = new System.Drawing.Size(389, 151);
            this.PNL_BottomLeft.TabIndex = 12;
            // 
            // TCL_Feedback
            // 
            this.TCL_Feedback.Controls.Add(this.TBP_Output);
            this.TCL_Feedback.Controls.Add(this.TBP_Error);
            this.TCL_Feedback.Location = new System.Drawing.Point(11, 12);
            this.TCL_Feedback.Name = "TCL_Feedback";
            this.TCL_Feedback.SelectedIndex = 0;
            this.TCL_Feedback.Size = new System.Drawing.Size(347, 130);
            this.TCL_Feedback.TabIndex = 0;
            // 
            // TBP_Output
            // 
            this.TBP_Output.Controls.Add(this.TBX_Output);
            this.TBP_Output.Location = new System.Drawing.Point(4, 22);
            this.TBP_Output.Name = "TBP_Output";
            this.TBP_Output.Padding = new System.Windows.Forms.Padding(3);
            this.TBP_Output.Size = new System.Drawing.Size(339, 104);
            this.TBP_Output.TabIndex = 0;
            this.TBP_Output.Text = "Output";
            this.TBP_Output.UseVisualStyleBackColor = true;
            // 
            // TBX_Output
            // 
            this.TBX_Output.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Mono's text box has a menu of its own, which would be shown instead.
            this.TBX_Output.ContextMenu = null;
            this.TBX_Output.ContextMenuStrip = this.CMS_TBX_output;
            this.TBX_Output.Location = new System.Drawing.Point(8, 10);
            this.TBX_Output.Multiline = true;
            this.TBX_Output.Name = "TBX_Output";
            this.TBX_Output.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TBX_Output.Size = new System.Drawing.Size(325, 86);
            this.TBX_Output.TabIndex = 0;
            this.TBX_Output.TextChanged += new System.EventHandler(this.TBX_Output_TextChanged);
            // 
            // TBP_Error
            // 
            this.TBP_Error.Controls.Add(this.TBX_Errors);
            this.TBP_Error.Location = new System.Drawing.Point(4, 22);
            this.TBP_Error.Name = "TBP_Error";
            this.TBP_Error.Padding = new System.Windows.Forms.Padding(3);
            this.TBP_Error.Size = new System.Drawing.Size(339, 104);
            this.TBP_Error.TabIndex = 1;
            this.TBP_Error.Text = "Error Log";
            this.TBP_Error.UseVisualStyleBackColor = true;
            // 
            // TBX_Errors
            // 
            this.TBX_Errors.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Mono's text box has a menu of its own, which would be shown instead.
            this.TBX_Errors.ContextMenu = null;
            this.TBX_Errors.ContextMenuStrip = this.CMS_TBX_errors;
            this.TBX_Errors.Location = new System.Drawing.Point(8, 10);
            this.TBX_Errors.Multiline = true;
            this.TBX_Errors.Name = "TBX_Errors";
            this.TBX_Errors.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TBX_Errors.Size = new System.Drawing.Size(325, 86);
            this.TBX_Errors.TabIndex = 1;
            this.TBX_Errors.TextChanged += new System.EventHandler(this.TBX_Errors_TextChanged);
            // 
            // PNL_BottomRight
            // 
            this.PNL_BottomRight.Controls.Add(this.BTN_ChangeOutput);
            this.PNL_BottomRight.Controls.Add(this.TLP_PropertySuite);
            this.PNL_BottomRight.Controls.Add(this.GBX_TextOutput);
            this.PNL_BottomRight.Controls.Add(this.LBL_OutputFileCounts);
            this.PNL_BottomRight.Controls.Add(this.CB_GrayThumbs);
            this.PNL_BottomRight.Controls.Add(this.CB_CVerrors);
            this.PNL_BottomRight.Controls.Add(this.BTN_SearchWindows);
            this.PNL_BottomRight.Controls.Add(this.BTN_Stop);
            this.PNL_BottomRight.Controls.Add(this.BTN_Fit);
            this.PNL_BottomRight.Controls.Add(this.BTN_Export);
            this.PNL_BottomRight.Controls.Add(this.GBX_Mode);
            this.PNL_BottomRight.Controls.Add(this.BTN_FindWindows);
            this.PNL_BottomRight.Controls.Add(this.BTN_Process);
            this.PNL_BottomRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.PNL_BottomRight.Location = new System.Drawing.Point(389, 0);
            this.PNL_BottomRight.Name = "PNL_BottomRight";
            this.PNL_BottomRight.Size = new System.Drawing.Size(979, 151);
            this.PNL_BottomRight.TabIndex = 10;
            // 
            // BTN_ChangeOutput
            // 
            this.BTN_ChangeOutput.AutoSize = true;
            this.BTN_ChangeOutput.Location = new System.Drawing.Point(244, 8);
            this.BTN_ChangeOutput.Name = "BTN_ChangeOutput";
            this.BTN_ChangeOutput.Size = new System.Drawing.Size(120, 23);
            this.BTN_ChangeOutput.TabIndex = 28;
            this.BTN_ChangeOutput.Text = "Change Output Setup";
            this.BTN_ChangeOutput.UseVisualStyleBackColor = true;
            this.BTN_ChangeOutput.Click += new System.EventHandler(this.BTN_ChangeOutput_Click);
            // 
            // TLP_PropertySuite
            // 
            this.TLP_PropertySuite.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TLP_PropertySuite.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.TLP_PropertySuite.ColumnCount = 4;
            this.TLP_PropertySuite.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.TLP_PropertySuite.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 26.56766F));
            this.TLP_PropertySuite.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.26733F));
            this.TLP_PropertySuite.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.TLP_PropertySuite.Location = new System.Drawing.Point(5, 48);
            this.TLP_PropertySuite.Name = "TLP_PropertySuite";
            this.TLP_PropertySuite.RowCount = 2;
            this.TLP_PropertySuite.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TLP_PropertySuite.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TLP_PropertySuite.Size = new System.Drawing.Size(626, 39);
            this.TLP_PropertySuite.TabIndex = 27;
            // 
            // GBX_TextOutput
            // 
            this.GBX_TextOutput.Controls.Add(this.RBN_No_Text_Output);
            this.GBX_TextOutput.Controls.Add(this.RBN_CSV_Output);
            this.GBX_TextOutput.Controls.Add(this.RBN_XML_Output);
            this.GBX_TextOutput.Location = new System.Drawing.Point(641, 11);
            this.GBX_TextOutput.Name = "GBX_TextOutput";
            this.GBX_TextOutput.Size = new System.Drawing.Size(106, 93);
            this.GBX_TextOutput.TabIndex = 26;
            this.GBX_TextOutput.TabStop = false;
            this.GBX_TextOutput.Text = "GCP Text Info";
            // 
            // RBN_No_Text_Output
            // 
            this.RBN_No_Text_Output.AutoSize = true;
            this.RBN_No_Text_Output.Location = new System.Drawing.Point(7, 70);
            this.RBN_No_Text_Output.Name = "RBN_No_Text_Output";
            this.RBN_No_Text_Output.Size = new System.Drawing.Size(51, 17);
            this.RBN_No_Text_Output.TabIndex = 2;
            this.RBN_No_Text_Output.Text = "None";
            this.RBN_No_Text_Output.UseVisualStyleBackColor = true;
            // 
            // RBN_CSV_Output
            // 
            this.RBN_CSV_Output.AutoSize = true;
            this.RBN_CSV_Output.Location = new System.Drawing.Point(7, 47);
            this.RBN_CSV_Output.Name = "RBN_CSV_Output";
            this.RBN_CSV_Output.Size = new System.Drawing.Size(46, 17);
            this.RBN_CSV_Output.TabIndex = 1;
            this.RBN_CSV_Output.Text = "CSV";
            this.RBN_CSV_Output.UseVisualStyleBackColor = true;
            // 
            // RBN_XML_Output
            // 
            this.RBN_XML_Output.AutoSize = true;
            this.RBN_XML_Output.Checked = true;
            this.RBN_XML_Output.Location = new System.Drawing.Point(6, 23);
            this.RBN_XML_Output.Name = "RBN_XML_Output";
            this.RBN_XML_Output.Size = new System.Drawing.Size(47, 17);
            this.RBN_XML_Output.TabIndex = 0;
            this.RBN_XML_Output.TabStop = true;
            this.RBN_XML_Output.Text = "XML";
            this.RBN_XML_Output.UseVisualStyleBackColor = true;
            // 
            // LBL_OutputFileCounts
            // 
            this.LBL_OutputFileCounts.AutoSize = true;
            this.LBL_OutputFileCounts.Location = new System.Drawing.Point(2, 8);
            this.LBL_OutputFileCounts.Name = "LBL_OutputFileCounts";
            this.LBL_OutputFileCounts.Size = new System.Drawing.Size(226, 13);
            this.LBL_OutputFileCounts.TabIndex = 25;
            this.LBL_OutputFileCounts.Text = "Making 1 of 4 possible output images per scan";
            // 
            // CB_GrayThumbs
            // 
            this.CB_GrayThumbs.AutoSize = true;
            this.CB_GrayThumbs.Location = new System.Drawing.Point(762, 98);
            this.CB_GrayThumbs.Name = "CB_GrayThumbs";
            this.CB_GrayThumbs.Size = new System.Drawing.Size(89, 17);
            this.CB_GrayThumbs.TabIndex = 23;
            this.CB_GrayThumbs.Text = "Gray Thumbs";
            this.CB_GrayThumbs.UseVisualStyleBackColor = true;
            this.CB_GrayThumbs.CheckStateChanged += new System.EventHandler(this.CB_GrayThumbs_CheckStateChanged);
            // 
            // CB_CVerrors
            // 
            this.CB_CVerrors.AutoSize = true;
            this.CB_CVerrors.Location = new System.Drawing.Point(762, 120);
            this.CB_CVerrors.Name = "CB_CVerrors";
            this.CB_CVerrors.Size = new System.Drawing.Size(95, 17);
            this.CB_CVerrors.TabIndex = 22;
            this.CB_CVerrors.Text = "CV Predictions";
            this.CB_CVerrors.UseVisualStyleBackColor = true;
            this.CB_CVerrors.CheckedChanged += new System.EventHandler(this.CB_CVerrors_CheckedChanged);
            // 
            // BTN_SearchWindows
            // 
            this.BTN_SearchWindows.Location = new System.Drawing.Point(867, 65);
            this.BTN_SearchWindows.Name = "BTN_SearchWindows";
            this.BTN_SearchWindows.Size = new System.Drawing.Size(104, 23);
            this.BTN_SearchWindows.TabIndex = 21;
            this.BTN_SearchWindows.Text = "Search Windows";
            this.BTN_SearchWindows.UseVisualStyleBackColor = true;
            this.BTN_SearchWindows.Click += new System.EventHandler(this.BTN_SearchWindows_Click);
            // 
            // BTN_Stop
            // 
            this.BTN_Stop.Enabled = false;
            this.BTN_Stop.Location = new System.Drawing.Point(867, 120);
            this.BTN_Stop.Name = "BTN_Stop";
            this.BTN_Stop.Size = new System.Drawing.Size(104, 24);
            this.BTN_Stop.TabIndex = 20;
            this.BTN_Stop.Text = "Stop";
            this.BTN_Stop.UseVisualStyleBackColor = true;
            this.BTN_Stop.Click += new System.EventHandler(this.BTN_Stop_Click);
            // 
            // BTN_Fit
            // 
            this.BTN_Fit.Enabled = false;
            this.BTN_Fit.Location = new System.Drawing.Point(867, 92);
            this.BTN_Fit.Name = "BTN_Fit";
            this.BTN_Fit.Size = new System.Drawing.Size(50, 24);
            this.BTN_Fit.TabIndex = 15;
            this.BTN_Fit.Text = "Fit";
            this.BTN_Fit.UseVisualStyleBackColor = true;
            this.BTN_Fit.Click += new System.EventHandler(this.BTN_Fit_Click);
            // 
            // BTN_Export
            // 
            this.BTN_Export.Enabled = false;
            this.BTN_Export.Location = new System.Drawing.Point(921, 92);
            this.BTN_Export.Name = "BTN_Export";
            this.BTN_Export.Size = new System.Drawing.Size(50, 24);
            this.BTN_Export.TabIndex = 11;
            this.BTN_Export.Text = "Export";
            this.BTN_Export.UseVisualStyleBackColor = true;
            this.BTN_Export.Click += new System.EventHandler(this.BTN_Export_Click);
            // 
            // GBX_Mode
            // 
            this.GBX_Mode.Controls.Add(this.RBN_Manual);
            this.GBX_Mode.Controls.Add(this.RBN_Automatic);
            this.GBX_Mode.Location = new System.Drawing.Point(756, 11);
            this.GBX_Mode.Name = "GBX_Mode";
            this.GBX_Mode.Size = new System.Drawing.Size(101, 80);
            this.GBX_Mode.TabIndex = 9;
            this.GBX_Mode.TabStop = false;
            this.GBX_Mode.Text = "Mode";
            // 
            // RBN_Manual
            // 
            this.RBN_Manual.AutoSize = true;
            this.RBN_Manual.Checked = true;
            this.RBN_Manual.Location = new System.Drawing.Point(10, 22);
            this.RBN_Manual.Name = "RBN_Manual";
            this.RBN_Manual.Size = new System.Drawing.Size(60, 17);
            this.RBN_Manual.TabIndex = 2;
            this.RBN_Manual.TabStop = true;
            this.RBN_Manual.Text = "Manual";
            this.RBN_Manual.UseVisualStyleBackColor = true;
            this.RBN_Manual.CheckedChanged += new System.EventHandler(this.ModeButtonClick);
            this.RBN_Manual.Click += new System.EventHandler(this.ModeButtonClick);
            // 
            // RBN_Automatic
            // 
            this.RBN_Automatic.AutoSize = true;
            this.RBN_Automatic.Location = new System.Drawing.Point(10, 48);
            this.RBN_Automatic.Name = "RBN_Automatic";
            this.RBN_Automatic.Size = new System.Drawing.Size(72, 17);
            this.RBN_Automatic.TabIndex = 1;
            this.RBN_Automatic.Text = "Automatic";
            this.RBN_Automatic.UseVisualStyleBackColor = true;
            this.RBN_Automatic.CheckedChanged += new System.EventHandler(this.ModeButtonClick);
            this.RBN_Automatic.Click += new System.EventHandler(this.ModeButtonClick);
            // 
            // BTN_FindWindows
            // 
            this.BTN_FindWindows.Enabled = false;
            this.BTN_FindWindows.Location = new System.Drawing.Point(867, 36);
            this.BTN_FindWindows.Name = "BTN_FindWindows";
            this.BTN_FindWindows.Size = new System.Drawing.Size(104, 24);
            this.BTN_FindWindows.TabIndex = 10;
            this.BTN_FindWindows.Text = "Find Windows";
            this.BTN_FindWindows.UseVisualStyleBackColor = true;
            this.BTN_FindWindows.Click += new System.EventHandler(this.BTN_FindWindows_Click);
            // 
            // BTN_Process
            // 
            this.BTN_Process.Enabled = false;
            this.BTN_Process.Location = new System.Drawing.Point(867, 8);
            this.BTN_Process.Name = "BTN_Process";
            this.BTN_Process.Size = new System.Drawing.Size(104, 24);
            this.BTN_Process.TabIndex = 8;
            this.BTN_Process.Text = "Find Corners";
            this.BTN_Process.UseVisualStyleBackColor = true;
            this.BTN_Process.Click += new System.EventHandler(this.BTN_Process_Click);
            this.BTN_Process.Enter += new System.EventHandler(this.BTN_Process_Enter);
            // 
            // PNL_Right
            // 
            this.PNL_Right.AutoScroll = true;
            this.PNL_Right.BackColor = System.Drawing.SystemColors.Control;
            this.PNL_Right.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PNL_Right.Controls.Add(this.GBX_File_Info);
            this.PNL_Right.Controls.Add(this.PBR_ProgressTransform);
            this.PNL_Right.Controls.Add(this.LBL_FileList);
            this.PNL_Right.Controls.Add(this.LBX_ListOfFiles);
            this.PNL_Right.Dock = System.Windows.Forms.DockStyle.Right;
            this.PNL_Right.Location = new System.Drawing.Point(1135, 24);
            this.PNL_Right.Name = "PNL_Right";
            this.PNL_Right.Size = new System.Drawing.Size(235, 572);
            this.PNL_Right.TabIndex = 8;
            // 
            // GBX_File_Info
            // 
            this.GBX_File_Info.Controls.Add(this.PNL_File_Info);
            this.GBX_File_Info.Location = new System.Drawing.Point(10, 300);
            this.GBX_File_Info.Name = "GBX_File_Info";
            this.GBX_File_Info.Size = new System.Drawing.Size(225, 489);
            this.GBX_File_Info.TabIndex = 8;
            this.GBX_File_Info.TabStop = false;
            this.GBX_File_Info.Text = "Scan Information";
            // 
            // PNL_File_Info
            // 
            this.PNL_File_Info.AutoScroll = true;
            this.PNL_File_Info.Controls.Add(this.LBL_IgnoreCollarColorText);
            this.PNL_File_Info.Controls.Add(this.LBL_IgnoreCollarColor);
            this.PNL_File_Info.Controls.Add(this.LBL_TickWidthText);
            this.PNL_File_Info.Controls.Add(this.LBL_TickWidth);
            this.PNL_File_Info.Controls.Add(this.LBL_Scan_WidthText);
            this.PNL_File_Info.Controls.Add(this.LBL_Scan_Width);
            this.PNL_File_Info.Controls.Add(this.LBL_Map_IDText);
            this.PNL_File_Info.Controls.Add(this.LBL_Map_ID);
            this.PNL_File_Info.Controls.Add(this.LBL_Quad_SouthText);
            this.PNL_File_Info.Controls.Add(this.LBL_Quad_EastText);
            this.PNL_File_Info.Controls.Add(this.LBL_Quad_WestText);
            this.PNL_File_Info.Controls.Add(this.LBL_Quad_South);
            this.PNL_File_Info.Controls.Add(this.LBL_Quad_East);
            this.PNL_File_Info.Controls.Add(this.LBL_Quad_West);
            this.PNL_File_Info.Controls.Add(this.LBL_Output_FileText);
            this.PNL_File_Info.Controls.Add(this.LBL_Output_File);
            this.PNL_File_Info.Controls.Add(this.LBL_Quad_NorthText);
            this.PNL_File_Info.Controls.Add(this.LBL_Quad_North);
            this.PNL_File_Info.Controls.Add(this.LBL_Perimeter_OnlyText);
            this.PNL_File_Info.Controls.Add(this.LBL_Perimeter_Only);
            this.PNL_File_Info.Controls.Add(this.LBL_Mark_Lat_SpacingText);
            this.PNL_File_Info.Controls.Add(this.LBL_Mark_Lon_Spacing);
            this.PNL_File_Info.Controls.Add(this.LBL_TickLength_Text);
            this.PNL_File_Info.Controls.Add(this.LBL_Mark_Lon_SpacingText);
            this.PNL_File_Info.Controls.Add(this.LBL_Tick_Length);
            this.PNL_File_Info.Controls.Add(this.LBL_Mark_Lat_Spacing);
            this.PNL_File_Info.Controls.Add(this.LBL_Mark_LayoutText);
            this.PNL_File_Info.Controls.Add(this.LBL_ScaleText);
            this.PNL_File_Info.Controls.Add(this.LBL_Scale);
            this.PNL_File_Info.Controls.Add(this.LBL_ResolutionText);
            this.PNL_File_Info.Controls.Add(this.LBL_Resolution);
            this.PNL_File_Info.Controls.Add(this.LBL_Mark_Layout);
            this.PNL_File_Info.Controls.Add(this.LBL_SRSText);
            this.PNL_File_Info.Controls.Add(this.LBL_SRS);
            this.PNL_File_Info.Controls.Add(this.LBL_Map_NameText);
            this.PNL_File_Info.Controls.Add(this.LBL_Map_Name);
            this.PNL_File_Info.Controls.Add(this.LBL_File_NameText);
            this.PNL_File_Info.Controls.Add(this.LBL_File_Name);
            this.PNL_File_Info.Location = new System.Drawing.Point(1, 19);
            this.PNL_File_Info.Name = "PNL_File_Info";
            this.PNL_File_Info.Size = new System.Drawing.Size(223, 424);
            this.PNL_File_Info.TabIndex = 0;
            // 
            // LBL_IgnoreCollarColorText
            // 
            this.LBL_IgnoreCollarColorText.AutoSize = true;
            this.LBL_IgnoreCollarColorText.Location = new System.Drawing.Point(98, 253);
            this.LBL_IgnoreCollarColorText.Name = "LBL_IgnoreCollarColorText";
            this.LBL_IgnoreCollarColorText.Size = new System.Drawing.Size(10, 13);
            this.LBL_IgnoreCollarColorText.TabIndex = 74;
            this.LBL_IgnoreCollarColorText.Text = "-";
            // 
            // LBL_IgnoreCollarColor
            // 
            this.LBL_IgnoreCollarColor.AutoSize = true;
            this.LBL_IgnoreCollarColor.Location = new System.Drawing.Point(2, 253);
            this.LBL_IgnoreCollarColor.Name = "LBL_IgnoreCollarColor";
            this.LBL_IgnoreCollarColor.Size = new System.Drawing.Size(96, 13);
            this.LBL_IgnoreCollarColor.TabIndex = 73;
            this.LBL_IgnoreCollarColor.Text = "Ignore Collar Color:";
            // 
            // LBL_TickWidthText
            // 
            this.LBL_TickWidthText.AutoSize = true;
            this.LBL_TickWidthText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_TickWidthText.Location = new System.Drawing.Point(98, 236);
            this.LBL_TickWidthText.Name = "LBL_TickWidthText";
            this.LBL_TickWidthText.Size = new System.Drawing.Size(10, 13);
            this.LBL_TickWidthText.TabIndex = 72;
            this.LBL_TickWidthText.Text = "-";
            // 
            // LBL_TickWidth
            // 
            this.LBL_TickWidth.AutoSize = true;
            this.LBL_TickWidth.Location = new System.Drawing.Point(2, 236);
            this.LBL_TickWidth.Name = "LBL_TickWidth";
            this.LBL_TickWidth.Size = new System.Drawing.Size(89, 13);
            this.LBL_TickWidth.TabIndex = 71;
            this.LBL_TickWidth.Text = "Mark Tick Width:";
            // 
            // LBL_Scan_WidthText
            // 
            this.LBL_Scan_WidthText.AutoSize = true;
            this.LBL_Scan_WidthText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Scan_WidthText.Location = new System.Drawing.Point(98, 395);
            this.LBL_Scan_WidthText.Name = "LBL_Scan_WidthText";
            this.LBL_Scan_WidthText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Scan_WidthText.TabIndex = 70;
            this.LBL_Scan_WidthText.Text = "-";
            // 
            // LBL_Scan_Width
            // 
            this.LBL_Scan_Width.AutoSize = true;
            this.LBL_Scan_Width.Location = new System.Drawing.Point(-1, 395);
            this.LBL_Scan_Width.Name = "LBL_Scan_Width";
            this.LBL_Scan_Width.Size = new System.Drawing.Size(63, 13);
            this.LBL_Scan_Width.TabIndex = 69;
            this.LBL_Scan_Width.Text = "Scan width:";
            // 
            // LBL_Map_IDText
            // 
            this.LBL_Map_IDText.AutoSize = true;
            this.LBL_Map_IDText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Map_IDText.Location = new System.Drawing.Point(98, 50);
            this.LBL_Map_IDText.Name = "LBL_Map_IDText";
            this.LBL_Map_IDText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Map_IDText.TabIndex = 68;
            this.LBL_Map_IDText.Text = "-";
            // 
            // LBL_Map_ID
            // 
            this.LBL_Map_ID.AutoSize = true;
            this.LBL_Map_ID.Location = new System.Drawing.Point(2, 50);
            this.LBL_Map_ID.Name = "LBL_Map_ID";
            this.LBL_Map_ID.Size = new System.Drawing.Size(45, 13);
            this.LBL_Map_ID.TabIndex = 67;
            this.LBL_Map_ID.Text = "Map ID:";
            // 
            // LBL_Quad_SouthText
            // 
            this.LBL_Quad_SouthText.AutoSize = true;
            this.LBL_Quad_SouthText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Quad_SouthText.Location = new System.Drawing.Point(98, 310);
            this.LBL_Quad_SouthText.Name = "LBL_Quad_SouthText";
            this.LBL_Quad_SouthText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Quad_SouthText.TabIndex = 66;
            this.LBL_Quad_SouthText.Text = "-";
            // 
            // LBL_Quad_EastText
            // 
            this.LBL_Quad_EastText.AutoSize = true;
            this.LBL_Quad_EastText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Quad_EastText.Location = new System.Drawing.Point(98, 331);
            this.LBL_Quad_EastText.Name = "LBL_Quad_EastText";
            this.LBL_Quad_EastText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Quad_EastText.TabIndex = 65;
            this.LBL_Quad_EastText.Text = "-";
            // 
            // LBL_Quad_WestText
            // 
            this.LBL_Quad_WestText.AutoSize = true;
            this.LBL_Quad_WestText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Quad_WestText.Location = new System.Drawing.Point(98, 355);
            this.LBL_Quad_WestText.Name = "LBL_Quad_WestText";
            this.LBL_Quad_WestText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Quad_WestText.TabIndex = 64;
            this.LBL_Quad_WestText.Text = "-";
            // 
            // LBL_Quad_South
            // 
            this.LBL_Quad_South.AutoSize = true;
            this.LBL_Quad_South.Location = new System.Drawing.Point(2, 310);
            this.LBL_Quad_South.Name = "LBL_Quad_South";
            this.LBL_Quad_South.Size = new System.Drawing.Size(67, 13);
            this.LBL_Quad_South.TabIndex = 63;
            this.LBL_Quad_South.Text = "Quad South:";
            // 
            // LBL_Quad_East
            // 
            this.LBL_Quad_East.AutoSize = true;
            this.LBL_Quad_East.Location = new System.Drawing.Point(2, 331);
            this.LBL_Quad_East.Name = "LBL_Quad_East";
            this.LBL_Quad_East.Size = new System.Drawing.Size(60, 13);
            this.LBL_Quad_East.TabIndex = 62;
            this.LBL_Quad_East.Text = "Quad East:";
            // 
            // LBL_Quad_West
            // 
            this.LBL_Quad_West.AutoSize = true;
            this.LBL_Quad_West.Location = new System.Drawing.Point(2, 352);
            this.LBL_Quad_West.Name = "LBL_Quad_West";
            this.LBL_Quad_West.Size = new System.Drawing.Size(64, 13);
            this.LBL_Quad_West.TabIndex = 61;
            this.LBL_Quad_West.Text = "Quad West:";
            // 
            // LBL_Output_FileText
            // 
            this.LBL_Output_FileText.AutoSize = true;
            this.LBL_Output_FileText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Output_FileText.Location = new System.Drawing.Point(98, 373);
            this.LBL_Output_FileText.Name = "LBL_Output_FileText";
            this.LBL_Output_FileText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Output_FileText.TabIndex = 60;
            this.LBL_Output_FileText.Text = "-";
            // 
            // LBL_Output_File
            // 
            this.LBL_Output_File.AutoSize = true;
            this.LBL_Output_File.Location = new System.Drawing.Point(2, 373);
            this.LBL_Output_File.Name = "LBL_Output_File";
            this.LBL_Output_File.Size = new System.Drawing.Size(92, 13);
            this.LBL_Output_File.TabIndex = 59;
            this.LBL_Output_File.Text = "Output Files Root:";
            // 
            // LBL_Quad_NorthText
            // 
            this.LBL_Quad_NorthText.AutoSize = true;
            this.LBL_Quad_NorthText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Quad_NorthText.Location = new System.Drawing.Point(98, 287);
            this.LBL_Quad_NorthText.Name = "LBL_Quad_NorthText";
            this.LBL_Quad_NorthText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Quad_NorthText.TabIndex = 58;
            this.LBL_Quad_NorthText.Text = "-";
            // 
            // LBL_Quad_North
            // 
            this.LBL_Quad_North.AutoSize = true;
            this.LBL_Quad_North.Location = new System.Drawing.Point(2, 287);
            this.LBL_Quad_North.Name = "LBL_Quad_North";
            this.LBL_Quad_North.Size = new System.Drawing.Size(65, 13);
            this.LBL_Quad_North.TabIndex = 57;
            this.LBL_Quad_North.Text = "Quad North:";
            // 
            // LBL_Perimeter_OnlyText
            // 
            this.LBL_Perimeter_OnlyText.AutoSize = true;
            this.LBL_Perimeter_OnlyText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Perimeter_OnlyText.Location = new System.Drawing.Point(98, 266);
            this.LBL_Perimeter_OnlyText.Name = "LBL_Perimeter_OnlyText";
            this.LBL_Perimeter_OnlyText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Perimeter_OnlyText.TabIndex = 56;
            this.LBL_Perimeter_OnlyText.Text = "-";
            // 
            // LBL_Perimeter_Only
            // 
            this.LBL_Perimeter_Only.AutoSize = true;
            this.LBL_Perimeter_Only.Location = new System.Drawing.Point(2, 266);
            this.LBL_Perimeter_Only.Name = "LBL_Perimeter_Only";
            this.LBL_Perimeter_Only.Size = new System.Drawing.Size(78, 13);
            this.LBL_Perimeter_Only.TabIndex = 55;
            this.LBL_Perimeter_Only.Text = "Perimeter Only:";
            // 
            // LBL_Mark_Lat_SpacingText
            // 
            this.LBL_Mark_Lat_SpacingText.AutoSize = true;
            this.LBL_Mark_Lat_SpacingText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Mark_Lat_SpacingText.Location = new System.Drawing.Point(98, 191);
            this.LBL_Mark_Lat_SpacingText.Name = "LBL_Mark_Lat_SpacingText";
            this.LBL_Mark_Lat_SpacingText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Mark_Lat_SpacingText.TabIndex = 54;
            this.LBL_Mark_Lat_SpacingText.Text = "-";
            // 
            // LBL_Mark_Lon_Spacing
            // 
            this.LBL_Mark_Lon_Spacing.AutoSize = true;
            this.LBL_Mark_Lon_Spacing.Location = new System.Drawing.Point(2, 173);
            this.LBL_Mark_Lon_Spacing.Name = "LBL_Mark_Lon_Spacing";
            this.LBL_Mark_Lon_Spacing.Size = new System.Drawing.Size(70, 13);
            this.LBL_Mark_Lon_Spacing.TabIndex = 53;
            this.LBL_Mark_Lon_Spacing.Text = "Lon Spacing:";
            // 
            // LBL_TickLength_Text
            // 
            this.LBL_TickLength_Text.AutoSize = true;
            this.LBL_TickLength_Text.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_TickLength_Text.Location = new System.Drawing.Point(98, 212);
            this.LBL_TickLength_Text.Name = "LBL_TickLength_Text";
            this.LBL_TickLength_Text.Size = new System.Drawing.Size(10, 13);
            this.LBL_TickLength_Text.TabIndex = 52;
            this.LBL_TickLength_Text.Text = "-";
            // 
            // LBL_Mark_Lon_SpacingText
            // 
            this.LBL_Mark_Lon_SpacingText.AutoSize = true;
            this.LBL_Mark_Lon_SpacingText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Mark_Lon_SpacingText.Location = new System.Drawing.Point(98, 173);
            this.LBL_Mark_Lon_SpacingText.Name = "LBL_Mark_Lon_SpacingText";
            this.LBL_Mark_Lon_SpacingText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Mark_Lon_SpacingText.TabIndex = 51;
            this.LBL_Mark_Lon_SpacingText.Text = "-";
            // 
            // LBL_Tick_Length
            // 
            this.LBL_Tick_Length.AutoSize = true;
            this.LBL_Tick_Length.Location = new System.Drawing.Point(2, 212);
            this.LBL_Tick_Length.Name = "LBL_Tick_Length";
            this.LBL_Tick_Length.Size = new System.Drawing.Size(94, 13);
            this.LBL_Tick_Length.TabIndex = 50;
            this.LBL_Tick_Length.Text = "Mark Tick Length:";
            // 
            // LBL_Mark_Lat_Spacing
            // 
            this.LBL_Mark_Lat_Spacing.AutoSize = true;
            this.LBL_Mark_Lat_Spacing.Location = new System.Drawing.Point(2, 191);
            this.LBL_Mark_Lat_Spacing.Name = "LBL_Mark_Lat_Spacing";
            this.LBL_Mark_Lat_Spacing.Size = new System.Drawing.Size(67, 13);
            this.LBL_Mark_Lat_Spacing.TabIndex = 49;
            this.LBL_Mark_Lat_Spacing.Text = "Lat Spacing:";
            // 
            // LBL_Mark_LayoutText
            // 
            this.LBL_Mark_LayoutText.AutoSize = true;
            this.LBL_Mark_LayoutText.Location = new System.Drawing.Point(98, 151);
            this.LBL_Mark_LayoutText.Name = "LBL_Mark_LayoutText";
            this.LBL_Mark_LayoutText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Mark_LayoutText.TabIndex = 48;
            this.LBL_Mark_LayoutText.Text = "-";
            // 
            // LBL_ScaleText
            // 
            this.LBL_ScaleText.AutoSize = true;
            this.LBL_ScaleText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_ScaleText.Location = new System.Drawing.Point(98, 103);
            this.LBL_ScaleText.Name = "LBL_ScaleText";
            this.LBL_ScaleText.Size = new System.Drawing.Size(10, 13);
            this.LBL_ScaleText.TabIndex = 47;
            this.LBL_ScaleText.Text = "-";
            // 
            // LBL_Scale
            // 
            this.LBL_Scale.AutoSize = true;
            this.LBL_Scale.Location = new System.Drawing.Point(2, 98);
            this.LBL_Scale.Name = "LBL_Scale";
            this.LBL_Scale.Size = new System.Drawing.Size(37, 13);
            this.LBL_Scale.TabIndex = 46;
            this.LBL_Scale.Text = "Scale:";
            // 
            // LBL_ResolutionText
            // 
            this.LBL_ResolutionText.AutoSize = true;
            this.LBL_ResolutionText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_ResolutionText.Location = new System.Drawing.Point(98, 119);
            this.LBL_ResolutionText.Name = "LBL_ResolutionText";
            this.LBL_ResolutionText.Size = new System.Drawing.Size(10, 13);
            this.LBL_ResolutionText.TabIndex = 45;
            this.LBL_ResolutionText.Text = "-";
            // 
            // LBL_Resolution
            // 
            this.LBL_Resolution.AutoSize = true;
            this.LBL_Resolution.Location = new System.Drawing.Point(2, 119);
            this.LBL_Resolution.Name = "LBL_Resolution";
            this.LBL_Resolution.Size = new System.Drawing.Size(60, 13);
            this.LBL_Resolution.TabIndex = 42;
            this.LBL_Resolution.Text = "Resolution:";
            // 
            // LBL_Mark_Layout
            // 
            this.LBL_Mark_Layout.AutoSize = true;
            this.LBL_Mark_Layout.Location = new System.Drawing.Point(2, 151);
            this.LBL_Mark_Layout.Name = "LBL_Mark_Layout";
            this.LBL_Mark_Layout.Size = new System.Drawing.Size(89, 13);
            this.LBL_Mark_Layout.TabIndex = 39;
            this.LBL_Mark_Layout.Text = "Mark rows x cols:";
            // 
            // LBL_SRSText
            // 
            this.LBL_SRSText.AutoSize = true;
            this.LBL_SRSText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_SRSText.Location = new System.Drawing.Point(98, 83);
            this.LBL_SRSText.Name = "LBL_SRSText";
            this.LBL_SRSText.Size = new System.Drawing.Size(10, 13);
            this.LBL_SRSText.TabIndex = 27;
            this.LBL_SRSText.Text = "-";
            // 
            // LBL_SRS
            // 
            this.LBL_SRS.AutoSize = true;
            this.LBL_SRS.Cursor = System.Windows.Forms.Cursors.Default;
            this.LBL_SRS.Location = new System.Drawing.Point(2, 79);
            this.LBL_SRS.Name = "LBL_SRS";
            this.LBL_SRS.Size = new System.Drawing.Size(35, 13);
            this.LBL_SRS.TabIndex = 26;
            this.LBL_SRS.Text = "SRS: ";
            // 
            // LBL_Map_NameText
            // 
            this.LBL_Map_NameText.AutoSize = true;
            this.LBL_Map_NameText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Map_NameText.Location = new System.Drawing.Point(98, 25);
            this.LBL_Map_NameText.Name = "LBL_Map_NameText";
            this.LBL_Map_NameText.Size = new System.Drawing.Size(10, 13);
            this.LBL_Map_NameText.TabIndex = 25;
            this.LBL_Map_NameText.Text = "-";
            // 
            // LBL_Map_Name
            // 
            this.LBL_Map_Name.AutoSize = true;
            this.LBL_Map_Name.Location = new System.Drawing.Point(2, 27);
            this.LBL_Map_Name.Name = "LBL_Map_Name";
            this.LBL_Map_Name.Size = new System.Drawing.Size(62, 13);
            this.LBL_Map_Name.TabIndex = 24;
            this.LBL_Map_Name.Text = "Map Name:";
            // 
            // LBL_File_NameText
            // 
            this.LBL_File_NameText.AutoSize = true;
            this.LBL_File_NameText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_File_NameText.Location = new System.Drawing.Point(98, 5);
            this.LBL_File_NameText.Name = "LBL_File_NameText";
            this.LBL_File_NameText.Size = new System.Drawing.Size(10, 13);
            this.LBL_File_NameText.TabIndex = 14;
            this.LBL_File_NameText.Text = "-";
            // 
            // LBL_File_Name
            // 
            this.LBL_File_Name.AutoSize = true;
            this.LBL_File_Name.Location = new System.Drawing.Point(2, 5);
            this.LBL_File_Name.Name = "LBL_File_Name";
            this.LBL_File_Name.Size = new System.Drawing.Size(57, 13);
            this.LBL_File_Name.TabIndex = 13;
            this.LBL_File_Name.Text = "File Name:";
            // 
            // PBR_ProgressTransform
            // 
            this.PBR_ProgressTransform.Location = new System.Drawing.Point(10, 280);
            this.PBR_ProgressTransform.Name = "PBR_ProgressTransform";
            this.PBR_ProgressTransform.Size = new System.Drawing.Size(198, 12);
            this.PBR_ProgressTransform.Step = 100;
            this.PBR_ProgressTransform.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.PBR_ProgressTransform.TabIndex = 2;
            this.PBR_ProgressTransform.Visible = false;
            // 
            // LBL_FileList
            // 
            this.LBL_FileList.AutoSize = true;
            this.LBL_FileList.Location = new System.Drawing.Point(7, 11);
            this.LBL_FileList.Name = "LBL_FileList";
            this.LBL_FileList.Size = new System.Drawing.Size(42, 13);
            this.LBL_FileList.TabIndex = 1;
            this.LBL_FileList.Text = "File List";
            // 
            // LBX_ListOfFiles
            // 
            this.LBX_ListOfFiles.FormattingEnabled = true;
            this.LBX_ListOfFiles.Location = new System.Drawing.Point(10, 27);
            this.LBX_ListOfFiles.Name = "LBX_ListOfFiles";
            this.LBX_ListOfFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.LBX_ListOfFiles.Size = new System.Drawing.Size(225, 238);
            this.LBX_ListOfFiles.TabIndex = 0;
            this.LBX_ListOfFiles.SelectedIndexChanged += new System.EventHandler(this.LBX_ListOfFiles_SelectedIndexChanged);
            // 
            // PNL_ThumbArea
            // 
            this.PNL_ThumbArea.AutoScroll = true;
            this.PNL_ThumbArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PNL_ThumbArea.Controls.Add(this.LBL_ThumbTitle);
            this.PNL_ThumbArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PNL_ThumbArea.Location = new System.Drawing.Point(0, 24);
            this.PNL_ThumbArea.Name = "PNL_ThumbArea";
            this.PNL_ThumbArea.Size = new System.Drawing.Size(1135, 572);
            this.PNL_ThumbArea.TabIndex = 10;
            this.PNL_ThumbArea.Paint += new System.Windows.Forms.PaintEventHandler(this.PNL_ThumbArea_Paint);
            // 
            // LBL_ThumbTitle
            // 
            this.LBL_ThumbTitle.AutoSize = true;
            this.LBL_ThumbTitle.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.LBL_ThumbTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_ThumbTitle.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.LBL_ThumbTitle.Location = new System.Drawing.Point(88, 90);
            this.LBL_ThumbTitle.Name = "LBL_ThumbTitle";
            this.LBL_ThumbTitle.Size = new System.Drawing.Size(125, 20);
            this.LBL_ThumbTitle.TabIndex = 0;
            this.LBL_ThumbTitle.Text = "LBL_ThumbTitle";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.preferencesToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1370, 24);
            this.menuStrip1.TabIndex = 11;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openBatchFileToolStripMenuItem,
            this.singleScanProcessingToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openBatchFileToolStripMenuItem
            // 
            this.openBatchFileToolStripMenuItem.Name = "openBatchFileToolStripMenuItem";
            this.openBatchFileToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.openBatchFileToolStripMenuItem.Text = "Open Batch File";
            this.openBatchFileToolStripMenuItem.Click += new System.EventHandler(this.TSM_OpenFile_Click);
            // 
            // singleScanProcessingToolStripMenuItem
            // 
            this.singleScanProcessingToolStripMenuItem.Name = "singleScanProcessingToolStripMenuItem";
            this.singleScanProcessingToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.singleScanProcessingToolStripMenuItem.Text = "Single Scan Processing";
            this.singleScanProcessingToolStripMenuItem.Click += new System.EventHandler(this.ManualInputToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
            this.preferencesToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
            this.preferencesToolStripMenuItem.Text = "Preferences";
            this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.PreferencesToolStripMenuItem_Click);
            // 
            // CMS_TBX_output
            // 
            this.CMS_TBX_output.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSMItem_CaptureOutput,
            this.TSMItem_ClearOutput});
            this.CMS_TBX_output.Name = "CMS_TBX_output";
            this.CMS_TBX_output.Size = new System.Drawing.Size(187, 48);
            // 
            // TSMItem_CaptureOutput
            // 
            this.TSMItem_CaptureOutput.Name = "TSMItem_CaptureOutput";
            this.TSMItem_CaptureOutput.Size = new System.Drawing.Size(186, 22);
            this.TSMItem_CaptureOutput.Text = "Capture output text...";
            this.TSMItem_CaptureOutput.Click += new System.EventHandler(this.CaptureOutputClick);
            // 
            // TSMItem_ClearOutput
            // 
            this.TSMItem_ClearOutput.Name = "TSMItem_ClearOutput";
            this.TSMItem_ClearOutput.Size = new System.Drawing.Size(186, 22);
            this.TSMItem_ClearOutput.Text = "Clear";
            this.TSMItem_ClearOutput.Click += new System.EventHandler(this.ClearOutputClick);
            // 
            // CMS_TBX_errors
            // 
            this.CMS_TBX_errors.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSMItem_CaptureErrors,
            this.TSMItem_ClearErrors});
            this.CMS_TBX_errors.Name = "CMS_TBX_output";
            this.CMS_TBX_errors.Size = new System.Drawing.Size(176, 48);
            // 
            // TSMItem_CaptureErrors
            // 
            this.TSMItem_CaptureErrors.Name = "TSMItem_CaptureErrors";
            this.TSMItem_CaptureErrors.Size = new System.Drawing.Size(175, 22);
            this.TSMItem_CaptureErrors.Text = "Capture error text...";
            this.TSMItem_CaptureErrors.Click += new System.EventHandler(this.CaptureErrorsClick);
            // 
            // TSMItem_ClearErrors
            // 
            this.TSMItem_ClearErrors.Name = "TSMItem_ClearErrors";
            this.TSMItem_ClearErrors.Size = new System.Drawing.Size(175, 22);
            this.TSMItem_ClearErrors.Text = "Clear";
            this.TSMItem_ClearErrors.Click += new System.EventHandler(this.ClearErrorsClick);
            // 
            // FRM_MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(1370, 749);
            this.Controls.Add(this.PNL_ThumbArea);
            this.Controls.Add(this.PNL_Right);
            this.Controls.Add(this.PNL_Bottom);
            this.Controls.Add(this.PBX_MainImage);
            this.Controls.Add(this.menuStrip1);
            this.Name = "FRM_MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.PBX_MainImage)).EndInit();
            this.PNL_Bottom.ResumeLayout(false);
            this.PNL_BottomLeft.ResumeLayout(false);
            this.TCL_Feedback.ResumeLayout(false);
            this.TBP_Output.ResumeLayout(false);
            this.TBP_Output.PerformLayout();
            this.TBP_Error.ResumeLayout(false);
            this.TBP_Error.PerformLayout();
            this.PNL_BottomRight.ResumeLayout(false);
            this.PNL_BottomRight.PerformLayout();
            this.GBX_TextOutput.ResumeLayout(false);
            this.GBX_TextOutput.PerformLayout();
            this.GBX_Mode.ResumeLayout(false);
            this.GBX_Mode.PerformLayout();
            this.PNL_Right.ResumeLayout(false);
            this.PNL_Right.PerformLayout();
            this.GBX_File_Info.ResumeLayout(false);
            this.PNL_File_Info.ResumeLayout(false);
            this.PNL_File_Info.PerformLayout();
            this.PNL_ThumbArea.ResumeLayout(false);
            this.PNL_ThumbArea.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.CMS_TBX_output.ResumeLayout(false);
            this.CMS_TBX_errors.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox PBX_MainImage;
        private System.Windows.Forms.Panel PNL_Bottom;
        private System.Windows.Forms.Panel PNL_BottomLeft;
        private System.Windows.Forms.TabControl TCL_Feedback;
        private System.Windows.Forms.TabPage TBP_Output;
        private System.Windows.Forms.TextBox TBX_Output;
        private System.Windows.Forms.TabPage TBP_Error;
        public System.Windows.Forms.TextBox TBX_Errors;
        private System.Windows.Forms.Panel PNL_BottomRight;
        private System.Windows.Forms.Button BTN_ChangeOutput;
        private System.Windows.Forms.TableLayoutPanel TLP_PropertySuite;
        private System.Windows.Forms.GroupBox GBX_TextOutput;
        private System.Windows.Forms.RadioButton RBN_No_Text_Output;
        private System.Windows.Forms.RadioButton RBN_CSV_Output;
        private System.Windows.Forms.RadioButton RBN_XML_Output;
        private System.Windows.Forms.Label LBL_OutputFileCounts;
        private System.Windows.Forms.CheckBox CB_GrayThumbs;
        private System.Windows.Forms.CheckBox CB_CVerrors;
        private System.Windows.Forms.Button BTN_SearchWindows;
        private System.Windows.Forms.Button BTN_Stop;
        public System.Windows.Forms.Button BTN_Fit;
        public System.Windows.Forms.Button BTN_Export;
        private System.Windows.Forms.GroupBox GBX_Mode;
        private System.Windows.Forms.RadioButton RBN_Manual;
        public System.Windows.Forms.RadioButton RBN_Automatic;
        public System.Windows.Forms.Button BTN_FindWindows;
        private System.Windows.Forms.Button BTN_Process;
        private System.Windows.Forms.Panel PNL_Right;
        private System.Windows.Forms.GroupBox GBX_File_Info;
        private System.Windows.Forms.Panel PNL_File_Info;
        private System.Windows.Forms.Label LBL_IgnoreCollarColorText;
        private System.Windows.Forms.Label LBL_IgnoreCollarColor;
        private System.Windows.Forms.Label LBL_TickWidthText;
        private System.Windows.Forms.Label LBL_TickWidth;
        private System.Windows.Forms.Label LBL_Scan_WidthText;
        private System.Windows.Forms.Label LBL_Scan_Width;
        private System.Windows.Forms.Label LBL_Map_IDText;
        private System.Windows.Forms.Label LBL_Map_ID;
        private System.Windows.Forms.Label LBL_Quad_SouthText;
        private System.Windows.Forms.Label LBL_Quad_EastText;
        private System.Windows.Forms.Label LBL_Quad_WestText;
        private System.Windows.Forms.Label LBL_Quad_South;
        private System.Windows.Forms.Label LBL_Quad_East;
        private System.Windows.Forms.Label LBL_Quad_West;
        private System.Windows.Forms.Label LBL_Output_FileText;
        private System.Windows.Forms.Label LBL_Output_File;
        private System.Windows.Forms.Label LBL_Quad_NorthText;
        private System.Windows.Forms.Label LBL_Quad_North;
        private System.Windows.Forms.Label LBL_Perimeter_OnlyText;
        private System.Windows.Forms.Label LBL_Perimeter_Only;
        private System.Windows.Forms.Label LBL_Mark_Lat_SpacingText;
        private System.Windows.Forms.Label LBL_Mark_Lon_Spacing;
        private System.Windows.Forms.Label LBL_TickLength_Text;
        private System.Windows.Forms.Label LBL_Mark_Lon_SpacingText;
        private System.Windows.Forms.Label LBL_Tick_Length;
        private System.Windows.Forms.Label LBL_Mark_Lat_Spacing;
        private System.Windows.Forms.Label LBL_Mark_LayoutText;
        private System.Windows.Forms.Label LBL_ScaleText;
        private System.Windows.Forms.Label LBL_Scale;
        private System.Windows.Forms.Label LBL_ResolutionText;
        private System.Windows.Forms.Label LBL_Resolution;
        private System.Windows.Forms.Label LBL_Mark_Layout;
        private System.Windows.Forms.Label LBL_SRSText;
        private System.Windows.Forms.Label LBL_SRS;
        private System.Windows.Forms.Label LBL_Map_NameText;
        private System.Windows.Forms.Label LBL_Map_Name;
        private System.Windows.Forms.Label LBL_File_NameText;
        private System.Windows.Forms.Label LBL_File_Name;
        private System.Windows.Forms.ProgressBar PBR_ProgressTransform;
        private System.Windows.Forms.Label LBL_FileList;
        private System.Windows.Forms.ListBox LBX_ListOfFiles;
        private System.Windows.Forms.Panel PNL_ThumbArea;
        private System.Windows.Forms.Label LBL_ThumbTitle;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openBatchFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem singleScanProcessingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem preferencesToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip CMS_TBX_output;
        private System.Windows.Forms.ToolStripMenuItem TSMItem_CaptureOutput;
        private System.Windows.Forms.ToolStripMenuItem TSMItem_ClearOutput;
        private System.Windows.Forms.ContextMenuStrip CMS_TBX_errors;
        private System.Windows.Forms.ToolStripMenuItem TSMItem_CaptureErrors;
        private System.Windows.Forms.ToolStripMenuItem TSMItem_ClearErrors;
    }
}
