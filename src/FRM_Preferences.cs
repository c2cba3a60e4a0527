/*
 * Runs a modal settings dialog for the values the main form works with: thumb and search sizes,
 * three error thresholds with four band colours, two crosshair colours, four working directories
 * and several flags. The main form (thisParent) is the one store. ReadPreferences copies an XML
 * file into it, GatherParentValues copies it into the controls, UpdateParentValues copies the
 * controls back and asks it to refresh, and WritePreferences writes it out to preferencesXMLFile.
 * Most edits stay in the controls until OK, Save or a menu save pushes them to the parent. The
 * threshold boxes share one TextChanged handler that keeps thresh1–thresh3, their unit suffix and
 * the range labels in step, and the OK, Save and Save As paths check the fields before anything is
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace QUADG
{
	/// <summary>
	/// Preferences dialog bound to one main form; it holds no settings of its own beyond what the
	/// controls and the thresh fields show.
	/// </summary>
	public class FRM_Preferences : Form
	{
		/// <summary>
		/// Main form whose public fields are both the source and the destination of every setting
		/// shown here; ReadPreferences and WritePreferences also work on its fields, not on the
		/// controls.
		/// </summary>
		private FRM_MainForm thisParent;
		private System.ComponentModel.IContainer components;
		private GroupBox GBX_Thresholds;
		private Button BTN_Thresh1Color;
		private TextBox TBX_Threshold1;
		private Label LBL_Level1;
		private Button BTN_Cancel;
		private Button BTN_Save;
		private Button BTN_Thresh3Color;
		private TextBox TBX_Threshold3;
		private Button BTN_Thresh2Color;
		private TextBox TBX_Threshold2;
		private GroupBox GBX_ThumbDimensions;
		private Label LBL_Width;
		private TextBox TBX_ThumbHeight;
		private Label LBL_Height;
		private TextBox TBX_ThumbWidth;
		private GroupBox GBX_Crosshair;
		private Button BTN_CrosshairColor;
		private Label LBL_ActualCrosshairColor;
		private GroupBox GBX_Directories;
		private Button BTN_BrowseTransformationDirectory;
		private TextBox TBX_GCP_Directory;
		private Label LBL_GCP_Directory;
		private Label LBL_ErrorDirectory;
		private Button BTN_BrowseErrorDirectory;
		private TextBox TBX_ErrorDirectory;
		private ColorDialog CDG_SelectColor;
		private Button BTN_BrowseSourceImageDirectory;
		private TextBox TBX_SourceImageDirectory;
		private Label LBL_SourceImageDirectory;
		private FolderBrowserDialog FBD_SelectFolder;
		private Label LBL_OutputImageDirectory;
		private Button BTN_BrowseOutputImageDirectory;
		private TextBox TBX_OutputImageDirectory;
		private Button BTN_Thresh4Color;
		private Label LBL_Level4;
		private Label LBL_Level3;
		private Label LBL_Level2;
		private Label label6;
		private Label label4;
		private Label label7;
		private Label label5;
		private MenuStrip MSP_Preferences;
		private ToolStripMenuItem fileToolStripMenuItem;
		private ToolStripMenuItem openFileToolStripMenuItem;
		private ToolStripMenuItem saveToolStripMenuItem;
		private ToolStripMenuItem saveAsToolStripMenuItem;
		private TextBox TBX_SearchRadius;
		private Label LBL_SearchWindow;
		private Button BTN_PredictionColor;
		private Label LBL_PredictionCrosshairColor;
		private CheckBox CB_NoRotation;
		private CheckBox CB_NoSaveQA_Images;
		private CheckBox CB_LinearOnly;
		private Button BTN_Defaults;
		private Button BTN_OK;
		/// <summary>
		/// Parsed copies of the three threshold boxes; the ordering checks in OK, Save, Save As and
		/// SizesOK compare their Values rather than re-reading the text boxes.
		/// </summary>
		private MapLength thresh1;
		private MapLength thresh2;
		private MapLength thresh3;
		/// <summary>
		/// Scratch MapLength for the text most recently typed into any threshold box; its Units
		/// decide the suffix applied to all three thresholds.
		/// </summary>
		private MapLength lastThresh;
		private Label label1;
		private CheckBox CB_SparseTemplates;

		/// <summary>
		/// Order matters: thisParent must be set before anything reads it. The thresh fields must
		/// exist before AssignDefaults, because assigning a threshold box raises
		/// TBX_ThresholdTextChanged, which reads them. Defaults are put in the controls first, the
		/// file then overwrites the parent's values, and GatherParentValues finally shows the
		/// parent's values.
		/// </summary>
		public FRM_Preferences(FRM_MainForm ThisParent)
		{
			this.thisParent = ThisParent;
			InitializeComponent();
			// The three other bottom buttons take the OK button's width, so all four stay equal if
			// this number is changed.
			this.BTN_OK.Width = 60;
			this.BTN_Cancel.Width = this.BTN_OK.Width;
			this.BTN_Save.Width = this.BTN_OK.Width;
			this.BTN_Defaults.Width = this.BTN_OK.Width;
			this.thresh1 = new MapLength("1");
			this.thresh2 = new MapLength("2");
			this.thresh3 = new MapLength("3");
			this.lastThresh = new MapLength(this.thresh1.Text);
			this.AssignDefaults();
			this.ReadPreferences(this.thisParent.preferencesXMLFile);
			this.GatherParentValues();
			ToolTip toolTip = new ToolTip();
			toolTip.SetToolTip(this.GBX_ThumbDimensions, "Express in pixels, inches or mm");
			toolTip.SetToolTip(this.TBX_SearchRadius, "Scan area used for pattern matching");
			toolTip.SetToolTip(this.TBX_ThumbHeight, "Mark display height (scan region)");
			toolTip.SetToolTip(this.TBX_ThumbWidth, "Mark display width (scan region)");
			toolTip.SetToolTip(this.GBX_Thresholds, "Express in pixels, inches or mm");
			toolTip.SetToolTip(this.LBL_ActualCrosshairColor, "Mark locations as set or found by pattern search");
			toolTip.SetToolTip(this.LBL_PredictionCrosshairColor, "Mark locations predicted by model");
			toolTip.SetToolTip(this.GBX_Crosshair, "Click sample to change color");
			toolTip.SetToolTip(this.BTN_Thresh1Color, "Click to change color");
			toolTip.SetToolTip(this.BTN_Thresh2Color, "Click to change color");
			toolTip.SetToolTip(this.BTN_Thresh3Color, "Click to change color");
			toolTip.SetToolTip(this.BTN_Thresh4Color, "Click to change color");
			// The labels reuse the tooltips of their text boxes, so those must be set first or the
			// labels get an empty tip.
			toolTip.SetToolTip(this.LBL_SearchWindow, toolTip.GetToolTip(this.TBX_SearchRadius));
			toolTip.SetToolTip(this.LBL_Height, toolTip.GetToolTip(this.TBX_ThumbHeight));
			toolTip.SetToolTip(this.LBL_Width, toolTip.GetToolTip(this.TBX_ThumbWidth));
			toolTip.SetToolTip(this.CB_NoSaveQA_Images, "Examine output images, but don't save screen shots");
			toolTip.SetToolTip(this.CB_NoRotation, "Assume all images scanned north-up");
			toolTip.SetToolTip(this.CB_LinearOnly, "Don't fit quadratic models, always use affine transformation");
			toolTip.SetToolTip(this.TBX_SourceImageDirectory, "Scanned map files");
			toolTip.SetToolTip(this.TBX_GCP_Directory, "Control mark coordinates and model errors");
			toolTip.SetToolTip(this.LBL_GCP_Directory, "Control mark coordinates and model errors");
			toolTip.SetToolTip(this.LBL_ErrorDirectory, "Scan batch file for failed scans");
			toolTip.SetToolTip(this.TBX_ErrorDirectory, "Scan batch file for failed scans");
			toolTip.SetToolTip(this.CB_SparseTemplates, "Use only critical pixels in templates for faster searches");
		}

		/// <summary>
		/// Resets only the controls and thresh fields; the parent keeps its values until OK or Save
		/// calls UpdateParentValues. Each threshold box assignment raises the shared TextChanged
		/// handler, which may reformat the boxes and labels.
		/// </summary>
		public void AssignDefaults()
		{
			// A chained assignment stores to thresh1 first and then to the text box, so thresh1
			// already holds the new value when the box's TextChanged handler runs.
			this.TBX_Threshold1.Text = this.thresh1.Text = "2";
			this.TBX_Threshold2.Text = this.thresh2.Text = "5";
			this.TBX_Threshold3.Text = this.thresh3.Text = "10";
			this.lastThresh.Text = this.thresh1.Text;
			this.LBL_Level1.Text = "0 - 2";
			this.LBL_Level2.Text = "2 - 5";
			this.LBL_Level3.Text = "5 - 10";
			this.LBL_Level4.Text = "> 10";
			this.BTN_Thresh1Color.BackColor = Color.FromArgb(241, 238, 246);
			this.BTN_Thresh2Color.BackColor = Color.FromArgb(215, 181, 216);
			this.BTN_Thresh3Color.BackColor = Color.FromArgb(234, 149, 234);
			this.BTN_Thresh4Color.BackColor = Color.FromArgb(221, 28, 119);
			this.TBX_SearchRadius.Text = "2 mm";
			this.TBX_ThumbWidth.Text = "10 mm";
			this.TBX_ThumbHeight.Text = "10 mm";
			// All four directories default to the process's current working directory, which
			// passes DirectoriesOK as long as it exists.
			this.TBX_GCP_Directory.Text = Directory.GetCurrentDirectory();
			this.TBX_OutputImageDirectory.Text = Directory.GetCurrentDirectory();
			this.TBX_ErrorDirectory.Text = Directory.GetCurrentDirectory();
			this.TBX_SourceImageDirectory.Text = Directory.GetCurrentDirectory();
			this.CB_LinearOnly.Checked = false;
			this.CB_NoSaveQA_Images.Checked = false;
			this.CB_NoRotation.Checked = false;
			this.CB_SparseTemplates.Checked = false;
			this.Update();
		}

		/// <summary>
		/// Loads the file into the parent's fields, not into the controls; a caller must run
		/// GatherParentValues afterwards to show the values. Returns true only when every element
		/// was read.
		/// </summary>
		public bool ReadPreferences(string preferenceFile)
		{
			// A missing file is replaced by one written from the parent's current values, and
			// false is returned so callers such as the Open menu keep their old file path.
			if (!File.Exists(preferenceFile))
			{
				MessageBox.Show("Preferences.xml does not exist.  A new preferences XML file will be created.");
				this.WritePreferences();
				return false;
			}
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver the loader does not fetch external resources such as DTDs that
				// the file refers to.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(preferenceFile);
				// Every Preferences element in the file is applied in turn, so if there are
				// several, the last one wins. Any expected child that is missing gives a null node
				// and throws, which lands in the catch below.
				foreach (object preferencesNode in xmlDocument.GetElementsByTagName("Preferences"))
				{
					XmlElement xmlElement = (XmlElement)preferencesNode;
					this.thisParent.thumbWidth.Text = xmlElement.SelectSingleNode("ThumbWidth").InnerText;
					this.thisParent.thumbHeight.Text = xmlElement.SelectSingleNode("ThumbHeight").InnerText;
					this.thisParent.searchRadius.Text = xmlElement.SelectSingleNode("SearchWindowSize").InnerText;
					string crosshairColorField = xmlElement.SelectSingleNode("CrosshairColor").InnerText;
					// Colours are stored as "R,G,B"; a field with fewer than three parts, a
					// non-number or a part outside 0–255 throws and is caught below.
					this.thisParent.crosshairColor = Color.FromArgb(this.ParseRBGValues(crosshairColorField, 0), this.ParseRBGValues(crosshairColorField, 1), this.ParseRBGValues(crosshairColorField, 2));
					string predictionColorField = xmlElement.SelectSingleNode("PredictionColor").InnerText;
					this.thisParent.predictionColor = Color.FromArgb(this.ParseRBGValues(predictionColorField, 0), this.ParseRBGValues(predictionColorField, 1), this.ParseRBGValues(predictionColorField, 2));
					this.thisParent.threshold1.Text = xmlElement.SelectSingleNode("ThresholdLevel1").InnerText;
					this.thisParent.threshold2.Text = xmlElement.SelectSingleNode("ThresholdLevel2").InnerText;
					this.thisParent.threshold3.Text = xmlElement.SelectSingleNode("ThresholdLevel3").InnerText;
					string threshold1ColorField = xmlElement.SelectSingleNode("ThresholdColor1").InnerText;
					this.thisParent.threshold1Color = Color.FromArgb(this.ParseRBGValues(threshold1ColorField, 0), this.ParseRBGValues(threshold1ColorField, 1), this.ParseRBGValues(threshold1ColorField, 2));
					string threshold2ColorField = xmlElement.SelectSingleNode("ThresholdColor2").InnerText;
					this.thisParent.threshold2Color = Color.FromArgb(this.ParseRBGValues(threshold2ColorField, 0), this.ParseRBGValues(threshold2ColorField, 1), this.ParseRBGValues(threshold2ColorField, 2));
					string threshold3ColorField = xmlElement.SelectSingleNode("ThresholdColor3").InnerText;
					this.thisParent.threshold3Color = Color.FromArgb(this.ParseRBGValues(threshold3ColorField, 0), this.ParseRBGValues(threshold3ColorField, 1), this.ParseRBGValues(threshold3ColorField, 2));
					string threshold4ColorField = xmlElement.SelectSingleNode("ThresholdColor4").InnerText;
					this.thisParent.threshold4Color = Color.FromArgb(this.ParseRBGValues(threshold4ColorField, 0), this.ParseRBGValues(threshold4ColorField, 1), this.ParseRBGValues(threshold4ColorField, 2));
					this.thisParent.GCPtextDirectory = xmlElement.SelectSingleNode("GCPtextDirectory").InnerText;
					this.thisParent.outputImageDirectory = xmlElement.SelectSingleNode("OutputImageDirectory").InnerText;
					this.thisParent.errorDirectory = xmlElement.SelectSingleNode("ErrorDirectory").InnerText;
					this.thisParent.sourceImageDirectory = xmlElement.SelectSingleNode("SourceImageDirectory").InnerText;
					// Flags are true when the upper-cased text contains TRUE, which matches the
					// "True" that WritePreferences writes; anything else, such as an empty
					// element, reads as false.
					if (xmlElement.SelectSingleNode("AddOverviews").InnerText.ToUpper().Contains("TRUE"))
						this.thisParent.addOverviews = true;
					else
						this.thisParent.addOverviews = false;
					if (xmlElement.SelectSingleNode("NoRotation").InnerText.ToUpper().Contains("TRUE"))
						this.thisParent.noRotation = true;
					else
						this.thisParent.noRotation = false;
					if (xmlElement.SelectSingleNode("LinearOnly").InnerText.ToUpper().Contains("TRUE"))
						this.thisParent.linearOnly = true;
					else
						this.thisParent.linearOnly = false;
					if (xmlElement.SelectSingleNode("NoSaveQA_Images").InnerText.ToUpper().Contains("TRUE"))
						this.thisParent.noSaveQA_Images = true;
					else
						this.thisParent.noSaveQA_Images = false;
					if (xmlElement.SelectSingleNode("SparseTemplates").InnerText.ToUpper().Contains("TRUE"))
						this.thisParent.sparseTemplates = true;
					else
						this.thisParent.sparseTemplates = false;
				}
				return true;
			}
			catch (Exception)
			{
				// The dialog is shown modally from here, unless it is already showing, so the user
				// can fix the settings and save them.
				MessageBox.Show("Error reading preference XML file. \nFile:" + preferenceFile + "\n\n" + "Most likely your preference file is incompatible with this program version." + "\n\n" + "Save your preferences to prevent this from happening again.");
				this.BTN_Save.Focus();
				// During construction the form is not yet visible, so the dialog opens modally
				// here; when the error comes from the Open menu the form is already showing and
				// only the message appears.
				if (!this.Visible)
					this.ShowDialog();
				return false;
			}
		}

		/// <summary>
		/// Returns one component of an "R,G,B" string by splitting on commas and converting part
		/// colorIndex. For "221,28,119" and index 2 it returns 119; spaces around a number are
		/// accepted by the conversion, while a missing part or a non-number throws.
		/// </summary>
		private int ParseRBGValues(string colorField, int colorIndex)
		{
			return Convert.ToInt32(colorField.Split(new char[1]
      {
        ',' }
			)[colorIndex]);
		}

		/// <summary>
		/// Copies every parent setting into the controls; used at start-up, after opening a file
		/// and on Cancel to throw away unsaved edits. addOverviews and transformFormat have no
		/// control here and are left alone.
		/// </summary>
		private void GatherParentValues()
		{
			this.TBX_ThumbWidth.Text = this.thisParent.thumbWidth.Text;
			this.TBX_ThumbHeight.Text = this.thisParent.thumbHeight.Text;
			this.TBX_SearchRadius.Text = this.thisParent.searchRadius.Text;
			this.BTN_Thresh1Color.BackColor = this.thisParent.threshold1Color;
			this.BTN_Thresh2Color.BackColor = this.thisParent.threshold2Color;
			this.BTN_Thresh3Color.BackColor = this.thisParent.threshold3Color;
			this.BTN_Thresh4Color.BackColor = this.thisParent.threshold4Color;
			this.BTN_CrosshairColor.BackColor = this.thisParent.crosshairColor;
			this.BTN_PredictionColor.BackColor = this.thisParent.predictionColor;
			// Each label's lower bound is the previous threshold's Value and its upper bound the
			// threshold's Text. With plain numbers 2, 5 and 10 this gives "0 - 2", "2 - 5", "5 -
			// 10" and "> 10".
			this.LBL_Level1.Text = "0 - " + this.thisParent.threshold1.Text;
			this.LBL_Level2.Text = this.thisParent.threshold1.Value.ToString() + " - " + this.thisParent.threshold2.Text;
			this.LBL_Level3.Text = this.thisParent.threshold2.Value.ToString() + " - " + this.thisParent.threshold3.Text;
			this.LBL_Level4.Text = "> " + this.thisParent.threshold3.Value.ToString();
			this.TBX_SourceImageDirectory.Text = this.thisParent.sourceImageDirectory;
			this.TBX_GCP_Directory.Text = this.thisParent.GCPtextDirectory;
			this.TBX_OutputImageDirectory.Text = this.thisParent.outputImageDirectory;
			this.TBX_ErrorDirectory.Text = this.thisParent.errorDirectory;
			// Assigning these boxes raises TBX_ThresholdTextChanged, which can rewrite all three
			// boxes with a common suffix and overwrite the labels set above.
			this.TBX_Threshold1.Text = this.thresh1.Text = this.thisParent.threshold1.Text;
			this.TBX_Threshold2.Text = this.thresh2.Text = this.thisParent.threshold2.Text;
			this.TBX_Threshold3.Text = this.thresh3.Text = this.thisParent.threshold3.Text;
			this.CB_LinearOnly.Checked = this.thisParent.linearOnly;
			this.CB_NoRotation.Checked = this.thisParent.noRotation;
			this.CB_NoSaveQA_Images.Checked = this.thisParent.noSaveQA_Images;
			this.CB_SparseTemplates.Checked = this.thisParent.sparseTemplates;
		}

		/// <summary>
		/// The colour dialog opens on the current colour. The button colour is copied to the parent
		/// at once, even when the dialog is dismissed (then the value is unchanged), so a later
		/// Cancel, which reloads from the parent, keeps the new colour.
		/// </summary>
		private void BTN_Thresh1Color_Click(object sender, EventArgs e)
		{
			this.CDG_SelectColor.Color = this.BTN_Thresh1Color.BackColor;
			if (this.CDG_SelectColor.ShowDialog() == DialogResult.OK)
				this.BTN_Thresh1Color.BackColor = this.CDG_SelectColor.Color;
			this.thisParent.threshold1Color = this.BTN_Thresh1Color.BackColor;
		}

		private void BTN_CrosshairColor_Click(object sender, EventArgs e)
		{
			this.CDG_SelectColor.Color = this.BTN_CrosshairColor.BackColor;
			if (this.CDG_SelectColor.ShowDialog() == DialogResult.OK)
				this.BTN_CrosshairColor.BackColor = this.CDG_SelectColor.Color;
			this.thisParent.crosshairColor = this.BTN_CrosshairColor.BackColor;
		}

		private void BTN_Thresh2Color_Click(object sender, EventArgs e)
		{
			this.CDG_SelectColor.Color = this.BTN_Thresh2Color.BackColor;
			if (this.CDG_SelectColor.ShowDialog() == DialogResult.OK)
				this.BTN_Thresh2Color.BackColor = this.CDG_SelectColor.Color;
			this.thisParent.threshold2Color = this.BTN_Thresh2Color.BackColor;
		}

		private void BTN_Thresh3Color_Click(object sender, EventArgs e)
		{
			this.CDG_SelectColor.Color = this.BTN_Thresh3Color.BackColor;
			if (this.CDG_SelectColor.ShowDialog() == DialogResult.OK)
				this.BTN_Thresh3Color.BackColor = this.CDG_SelectColor.Color;
			this.thisParent.threshold3Color = this.BTN_Thresh3Color.BackColor;
		}

		private void BTN_Thresh4Color_Click(object sender, EventArgs e)
		{
			this.CDG_SelectColor.Color = this.BTN_Thresh4Color.BackColor;
			if (this.CDG_SelectColor.ShowDialog() == DialogResult.OK)
				this.BTN_Thresh4Color.BackColor = this.CDG_SelectColor.Color;
			this.thisParent.threshold4Color = this.BTN_Thresh4Color.BackColor;
		}

		/// <summary>
		/// The folder browser starts at the current text, or at the working directory when the box
		/// is empty. Unlike the other browse handlers, this one also writes the choice straight to
		/// the parent.
		/// </summary>
		private void BTN_BrowseSourceImagesDirectory_Click(object sender, EventArgs e)
		{
			this.FBD_SelectFolder.Description = "Please specify input image directory";
			this.FBD_SelectFolder.SelectedPath = this.TBX_SourceImageDirectory.Text;
			if (this.FBD_SelectFolder.SelectedPath == "")
				this.FBD_SelectFolder.SelectedPath = Directory.GetCurrentDirectory();
			if (this.FBD_SelectFolder.ShowDialog() != DialogResult.OK)
				return;
			this.TBX_SourceImageDirectory.Text = this.FBD_SelectFolder.SelectedPath;
			this.thisParent.sourceImageDirectory = this.TBX_SourceImageDirectory.Text;
		}

		/// <summary>
		/// The checks run in order and stop at the first failure, so DirectoriesOK's message
		/// appears only after the fields, sizes and threshold order have passed. Setting
		/// DialogResult closes the modal form.
		/// </summary>
		private void BTN_OK_Click(object sender, EventArgs e)
		{
			if (!(this.TextFieldsOK() && this.SizesOK() && this.thresh1.Value < this.thresh2.Value && this.thresh2.Value < this.thresh3.Value && this.DirectoriesOK()))
				return;
			this.UpdateParentValues();
			this.DialogResult = DialogResult.OK;
		}

		private void BTN_Defaults_Click(object sender, EventArgs e)
		{
			this.AssignDefaults();
		}

		/// <summary>
		/// Directories are checked first here, unlike OK. The parent is updated before the
		/// overwrite question, so answering No leaves the parent changed and the dialog open
		/// without writing the file.
		/// </summary>
		private void BTN_Save_Click(object sender, EventArgs e)
		{
			if (!this.DirectoriesOK())
			{
				MessageBox.Show("One or more directories does not exist. Can't save.");
			}
			else
			{
				if (!(this.TextFieldsOK() && this.SizesOK() && this.thresh1.Value < this.thresh2.Value && this.thresh2.Value < this.thresh3.Value))
					return;
				this.UpdateParentValues();
				if (File.Exists(this.thisParent.preferencesXMLFile) && MessageBox.Show(this.thisParent.preferencesXMLFile + " exists. \n\nOK to overwrite?", "", MessageBoxButtons.YesNo) != DialogResult.Yes)
					return;
				this.WritePreferences();
				// Closing with OK happens only after WritePreferences has run.
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Restores the controls from the parent so edits not yet applied are lost. Because the
		/// form has no control box, this button (also the form's CancelButton for Esc) and OK/Save
		/// are the ways to close it.
		/// </summary>
		private void BTN_Cancel_Click(object sender, EventArgs e)
		{
			this.GatherParentValues();
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// All ten text fields (three sizes, three thresholds, four directories) must be non-empty;
		/// whitespace counts as filled and is left for SizesOK or DirectoriesOK to reject.
		/// </summary>
		private bool TextFieldsOK()
		{
			if (this.TBX_ThumbWidth.Text != "" && this.TBX_ThumbHeight.Text != "" && (this.TBX_SearchRadius.Text != "" && this.TBX_Threshold1.Text != "") && (this.TBX_Threshold2.Text != "" && this.TBX_Threshold3.Text != "" && (this.TBX_SourceImageDirectory.Text != "" && this.TBX_GCP_Directory.Text != "")) && this.TBX_OutputImageDirectory.Text != "" && this.TBX_ErrorDirectory.Text != "")
				return true;
			MessageBox.Show("Preferences contain empty fields.");
			return false;
		}

		/// <summary>
		/// Shared Leave handler for the three size boxes and the three threshold boxes: while
		/// SizesOK fails, focus is pulled back to the box that was left. Cancel is exempt so the
		/// user can still leave the dialog.
		/// </summary>
		private void Size_TBX_Leave(object sender, EventArgs e)
		{
			if (this.SizesOK() || this.BTN_Cancel.Focused)
				return;
			((Control)sender).Focus();
		}

		/// <summary>
		/// Shared TextChanged handler for the three threshold boxes. Partial input is ignored so
		/// typing is not disrupted: empty text, text ending in '.', and a decimal without an "in"
		/// or "mm" unit. For example "2." and "2.5" are skipped, while "2.5mm" is processed.
		/// </summary>
		private void TBX_ThresholdTextChanged(object sender, EventArgs e)
		{
			string upper = ((Control)sender).Text.ToUpper();
			if (upper.Length == 0 || upper.Last<char>() == '.')
				return;
			if (upper.Contains('.') && !upper.Contains("IN") && !upper.Contains("MM"))
				return;
			// The text is parsed through lastThresh first, so a negative Value is rejected before
			// any thresh field changes.
			this.lastThresh.Text = ((Control)sender).Text;
			if (this.lastThresh.Value < 0.0)
				return;
			if (sender == this.TBX_Threshold1)
				this.thresh1.Text = this.lastThresh.Text;
			else if (sender == this.TBX_Threshold2)
				this.thresh2.Text = this.lastThresh.Text;
			else if (sender == this.TBX_Threshold3)
				this.thresh3.Text = this.lastThresh.Text;
			// All three thresholds are then rewritten in the units of the entry just typed.
			this.UpdateThreshUnitsAndLabels(this.lastThresh.Units);
		}

		/// <summary>
		/// Rewrites each threshold as its Value plus the suffix for Units (none for pixels, "in" or
		/// "mm") and rebuilds the four range labels. Returns true when thresh1 ≤ thresh2 ≤ thresh3,
		/// and false otherwise.
		/// </summary>
		private bool UpdateThreshUnitsAndLabels(UnitType Units)
		{
			string unitSuffix = "";
			if (Units == UnitType.pixels)
				unitSuffix = "";
			else if (Units == UnitType.inches)
				unitSuffix = "in";
			else if (Units == UnitType.mm)
				unitSuffix = "mm";
			// Setting a box here raises TBX_ThresholdTextChanged again; it settles once the
			// rewritten text no longer changes, since TextChanged fires only when the text
			// changes.
			this.TBX_Threshold1.Text = this.thresh1.Text = this.thresh1.Value.ToString() + unitSuffix;
			this.thresh2.Text = this.TBX_Threshold2.Text = this.thresh2.Value.ToString() + unitSuffix;
			this.thresh3.Text = this.TBX_Threshold3.Text = this.thresh3.Value.ToString() + unitSuffix;
			this.LBL_Level1.Text = "0 - " + this.TBX_Threshold1.Text;
			this.LBL_Level2.Text = this.thresh1.Value.ToString() + " - " + this.TBX_Threshold2.Text;
			this.LBL_Level3.Text = this.thresh2.Value.ToString() + " - " + this.TBX_Threshold3.Text;
			this.LBL_Level4.Text = "> " + this.TBX_Threshold3.Text;
			if (this.thresh2.Value < this.thresh1.Value)
				return false;
			if (this.thresh3.Value >= this.thresh2.Value)
				return true;
			return false;
		}

		/// <summary>
		/// Checks that the width, height, search radius and three thresholds each parse to a Value
		/// above zero, and gathers every failure into one message rather than stopping at the
		/// first. One MapLength is reused by resetting its Text for each box.
		/// </summary>
		private bool SizesOK()
		{
			string invalidEntries = "";
			MapLength mapLength = new MapLength(this.TBX_ThumbWidth.Text);
			if (mapLength.Value <= 0.0)
				invalidEntries = invalidEntries + "Invalid Thumb Width: \"" + this.TBX_ThumbWidth.Text + "\"\n";
			mapLength.Text = this.TBX_ThumbHeight.Text;
			if (mapLength.Value <= 0.0)
				invalidEntries = invalidEntries + "Invalid Thumb Height: \"" + this.TBX_ThumbHeight.Text + "\"\n";
			mapLength.Text = this.TBX_SearchRadius.Text;
			if (mapLength.Value <= 0.0)
				invalidEntries = invalidEntries + "Invalid Search Radius Size: \"" + this.TBX_SearchRadius.Text + "\"\n";
			mapLength.Text = this.TBX_Threshold1.Text;
			if (mapLength.Value <= 0.0)
				invalidEntries = invalidEntries + "Invalid Threshold 1: \"" + this.TBX_Threshold1.Text + "\"\n";
			mapLength.Text = this.TBX_Threshold2.Text;
			if (mapLength.Value <= 0.0)
				invalidEntries = invalidEntries + "Invalid Threshold 2: \"" + this.TBX_Threshold2.Text + "\"\n";
			mapLength.Text = this.TBX_Threshold3.Text;
			if (mapLength.Value <= 0.0)
				invalidEntries = invalidEntries + "Invalid Threshold 3: \"" + this.TBX_Threshold3.Text + "\"\n";
			// The ordering checks use the thresh fields, which follow the text boxes as they are
			// edited, not the MapLength built above. They show messages and move focus but do not
			// add to invalidEntries, so a wrong order on its own does not make this method return false and
			// a size box can be left to fix it. OK, Save and Save As check the order themselves.
			if (this.thresh1.Value >= this.thresh2.Value)
			{
				MessageBox.Show("Threshold 2 must be greater than threshold 1. Change one of them.");
				this.TBX_Threshold2.Focus();
			}
			if (this.thresh2.Value >= this.thresh3.Value)
			{
				MessageBox.Show("Threshold 3 must be greater than threshold 2. Change one of them.");
				this.TBX_Threshold3.Focus();
			}
			if (invalidEntries.Length > 0)
			{
				MessageBox.Show(invalidEntries + "Provide positive value in pixels, inches or mm.  Examples:\n        200\n     2.5in\n   50mm");
				// Threshold boxes whose parsed thresh Value is negative are cleared so the user
				// retypes them; the other invalid boxes keep their text.
				if (this.thresh1.Value < 0.0)
					this.TBX_Threshold1.Text = "";
				if (this.thresh2.Value < 0.0)
					this.TBX_Threshold2.Text = "";
				if (this.thresh3.Value < 0.0)
					this.TBX_Threshold3.Text = "";
				return false;
			}
			// A pixel search radius above 100 asks for confirmation, quoting the square of the
			// radius: 150 pixels gives 22500. Answering No puts back the parent's radius, and the
			// method still returns true.
			mapLength.Text = this.TBX_SearchRadius.Text;
			if (mapLength.Units == UnitType.pixels && mapLength.Pixels > 100.0 && MessageBox.Show("Search radius of " + mapLength.Text + " requires searching " + (mapLength.Pixels * mapLength.Pixels).ToString() + " pixels.\nThis might be slow. Are you sure?", "", MessageBoxButtons.YesNo) == DialogResult.No)
				this.TBX_SearchRadius.Text = this.thisParent.searchRadius.Text;
			return true;
		}

		/// <summary>
		/// Checks the four directory boxes and lists each one that is missing in a single message.
		/// An empty box fails, because no directory exists under an empty path.
		/// </summary>
		private bool DirectoriesOK()
		{
			string missingDirectories = "";
			if (!Directory.Exists(this.TBX_SourceImageDirectory.Text))
				missingDirectories = missingDirectories + "Source directory doesn't exist" + Environment.NewLine;
			if (!Directory.Exists(this.TBX_GCP_Directory.Text))
				missingDirectories = missingDirectories + "Transformation directory doesn't exist" + Environment.NewLine;
			if (!Directory.Exists(this.TBX_OutputImageDirectory.Text))
				missingDirectories = missingDirectories + "Transformed image directory doesn't exist" + Environment.NewLine;
			if (!Directory.Exists(this.TBX_ErrorDirectory.Text))
				missingDirectories = missingDirectories + "Error directory doesn't exist" + Environment.NewLine;
			if (missingDirectories.Length <= 0)
				return true;
			MessageBox.Show(missingDirectories);
			return false;
		}

		/// <summary>
		/// Writes the parent's values, not the controls, so UpdateParentValues must run first for
		/// edits to be saved. The output is a PreferencesList root holding one Preferences element,
		/// whose children match the names ReadPreferences looks for, plus TransformFormat.
		/// </summary>
		public void WritePreferences()
		{
			try
			{
				// Writes to whatever path preferencesXMLFile holds at call time; Save As sets that
				// path before calling here.
				XmlTextWriter xmlTextWriter = new XmlTextWriter(this.thisParent.preferencesXMLFile, null);
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlTextWriter.WriteStartDocument();
				xmlTextWriter.WriteStartElement("PreferencesList");
				xmlTextWriter.WriteStartElement("Preferences");
				xmlTextWriter.WriteStartElement("ThumbWidth", "");
				xmlTextWriter.WriteString(this.thisParent.thumbWidth.Text);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ThumbHeight", "");
				xmlTextWriter.WriteString(this.thisParent.thumbHeight.Text);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("SearchWindowSize", "");
				xmlTextWriter.WriteString(this.thisParent.searchRadius.Text);
				xmlTextWriter.WriteEndElement();
				Color crosshairColor = this.thisParent.crosshairColor;
				Color predictionColor = this.thisParent.predictionColor;
				Color threshold1Color = this.thisParent.threshold1Color;
				Color threshold2Color = this.thisParent.threshold2Color;
				Color threshold3Color = this.thisParent.threshold3Color;
				Color threshold4Color = this.thisParent.threshold4Color;
				xmlTextWriter.WriteStartElement("CrosshairColor", "");
				// The colour bytes are joined as "R,G,B", the format that ParseRBGValues splits
				// on.
				xmlTextWriter.WriteString(Convert.ToString(crosshairColor.R + "," + crosshairColor.G + "," + crosshairColor.B));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("PredictionColor", "");
				xmlTextWriter.WriteString(Convert.ToString(predictionColor.R + "," + predictionColor.G + "," + predictionColor.B));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ThresholdLevel1", "");
				xmlTextWriter.WriteString(this.thisParent.threshold1.Text);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ThresholdLevel2", "");
				xmlTextWriter.WriteString(this.thisParent.threshold2.Text);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ThresholdLevel3", "");
				xmlTextWriter.WriteString(this.thisParent.threshold3.Text);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ThresholdColor1", "");
				xmlTextWriter.WriteString(Convert.ToString(threshold1Color.R + "," + threshold1Color.G + "," + threshold1Color.B));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ThresholdColor2", "");
				xmlTextWriter.WriteString(Convert.ToString(threshold2Color.R + "," + threshold2Color.G + "," + threshold2Color.B));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ThresholdColor3", "");
				xmlTextWriter.WriteString(Convert.ToString(threshold3Color.R + "," + threshold3Color.G + "," + threshold3Color.B));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ThresholdColor4", "");
				xmlTextWriter.WriteString(Convert.ToString(threshold4Color.R + "," + threshold4Color.G + "," + threshold4Color.B));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("GCPtextDirectory", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.GCPtextDirectory));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("OutputImageDirectory", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.outputImageDirectory));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("ErrorDirectory", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.errorDirectory));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("SourceImageDirectory", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.sourceImageDirectory));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("AddOverviews", "");
				// Booleans are written as "True" or "False", which ReadPreferences accepts through
				// its contains-TRUE test.
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.addOverviews));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("NoRotation", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.noRotation));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("LinearOnly", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.linearOnly));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("NoSaveQA_Images", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.noSaveQA_Images));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("SparseTemplates", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.sparseTemplates));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("TransformFormat", "");
				xmlTextWriter.WriteString(Convert.ToString(this.thisParent.transformFormat));
				xmlTextWriter.WriteEndElement();
				// This closes Preferences; Close then ends the still-open PreferencesList element
				// and the file.
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.Close();
				MessageBox.Show("Preferences saved to:\n" + this.thisParent.preferencesXMLFile);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Could not write preferences file.+\n" + ex);
			}
		}

		/// <summary>
		/// Pushes every control value into the parent and asks it to refresh labels and marks.
		/// thumbSizeChanged is computed before the copy because afterwards parent and controls
		/// always match.
		/// </summary>
		public void UpdateParentValues()
		{
			bool thumbSizeChanged = this.thisParent.thumbWidth.Text != this.TBX_ThumbWidth.Text || this.thisParent.thumbHeight.Text != this.TBX_ThumbHeight.Text;
			this.thisParent.thumbWidth.Text = this.TBX_ThumbWidth.Text;
			this.thisParent.thumbHeight.Text = this.TBX_ThumbHeight.Text;
			this.thisParent.searchRadius.Text = this.TBX_SearchRadius.Text;
			this.thisParent.threshold1.Text = this.TBX_Threshold1.Text;
			this.thisParent.threshold2.Text = this.TBX_Threshold2.Text;
			this.thisParent.threshold3.Text = this.TBX_Threshold3.Text;
			this.thisParent.threshold1Color = this.BTN_Thresh1Color.BackColor;
			this.thisParent.threshold2Color = this.BTN_Thresh2Color.BackColor;
			this.thisParent.threshold3Color = this.BTN_Thresh3Color.BackColor;
			this.thisParent.threshold4Color = this.BTN_Thresh4Color.BackColor;
			this.thisParent.sourceImageDirectory = this.TBX_SourceImageDirectory.Text;
			this.thisParent.GCPtextDirectory = this.TBX_GCP_Directory.Text;
			this.thisParent.outputImageDirectory = this.TBX_OutputImageDirectory.Text;
			this.thisParent.errorDirectory = this.TBX_ErrorDirectory.Text;
			this.thisParent.predictionColor = this.BTN_PredictionColor.BackColor;
			this.thisParent.crosshairColor = this.BTN_CrosshairColor.BackColor;
			this.thisParent.noRotation = this.CB_NoRotation.Checked;
			this.thisParent.linearOnly = this.CB_LinearOnly.Checked;
			this.thisParent.noSaveQA_Images = this.CB_NoSaveQA_Images.Checked;
			this.thisParent.sparseTemplates = this.CB_SparseTemplates.Checked;
			this.thisParent.UpdateOutputLabel();
			this.thisParent.UpdateMarkAppearances();
			// Thumb boxes are rebuilt only when the width or height text changed and the boxes
			// already exist; every other case just redraws them.
			if (thumbSizeChanged && this.thisParent.thumbBoxesCreated)
				this.thisParent.CreateThumbBoxes();
			else
				this.thisParent.RedrawThumbBoxes();
		}

		/// <summary>
		/// Applies and writes the controls straight away to the current file, without the field,
		/// size, order or directory checks and without an overwrite question.
		/// </summary>
		private void SaveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.UpdateParentValues();
			this.WritePreferences();
		}

		/// <summary>
		/// The dialog starts in the folder of the current preferences file. The path, folder and
		/// title change only when ReadPreferences returns true; the controls are then refreshed
		/// from the parent it just filled.
		/// </summary>
		private void OpenFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog()
			{
				Filter = "XML Files|*.xml",
				Title = "Select an XML File",
				InitialDirectory = this.thisParent.preferenceFolder,
				FileName = this.thisParent.preferencesXMLFile
			};
			if (openFileDialog.ShowDialog() != DialogResult.OK || !this.ReadPreferences(openFileDialog.FileName))
				return;
			this.thisParent.preferencesXMLFile = openFileDialog.FileName;
			this.thisParent.preferenceFolder = Path.GetDirectoryName(this.thisParent.preferencesXMLFile);
			this.Text = "Preferences File: " + Path.GetFileName(this.thisParent.preferencesXMLFile);
			this.GatherParentValues();
		}

		/// <summary>
		/// The file dialog opens only after every check has passed. The new path is stored before
		/// UpdateParentValues and WritePreferences so the write goes to the chosen file;
		/// OverwritePrompt handles confirmation here, unlike the Save button.
		/// </summary>
		private void SaveAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog()
			{
				DefaultExt = "xml",
				Filter = "XML Files|*.xml",
				FileName = this.thisParent.preferencesXMLFile,
				AddExtension = true,
				RestoreDirectory = true,
				Title = "Save preferences XML file",
				InitialDirectory = this.thisParent.preferenceFolder,
				OverwritePrompt = true
			};
			if (!this.DirectoriesOK())
			{
				MessageBox.Show("One or more directories does not exist. Can't save.");
			}
			else if (this.TextFieldsOK() && this.SizesOK() && this.thresh1.Value < this.thresh2.Value && this.thresh2.Value < this.thresh3.Value && saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.thisParent.preferencesXMLFile = saveFileDialog.FileName;
				this.thisParent.preferenceFolder = Path.GetDirectoryName(this.thisParent.preferencesXMLFile);
				this.Text = "Preferences File: " + Path.GetFileName(this.thisParent.preferencesXMLFile);
				this.UpdateParentValues();
				this.WritePreferences();
			}
			saveFileDialog.Dispose();
			saveFileDialog = null;
		}

		/// <summary>
		/// Changes only the text box; the parent sees the new error directory when OK or a save
		/// runs UpdateParentValues.
		/// </summary>
		private void BTN_BrowseErrorDirectory_Click(object sender, EventArgs e)
		{
			this.FBD_SelectFolder.Description = "Please specify output directory for error reports";
			this.FBD_SelectFolder.SelectedPath = this.TBX_ErrorDirectory.Text;
			if (this.FBD_SelectFolder.SelectedPath == "")
				this.FBD_SelectFolder.SelectedPath = Directory.GetCurrentDirectory();
			if (this.FBD_SelectFolder.ShowDialog() != DialogResult.OK)
				return;
			this.TBX_ErrorDirectory.Text = this.FBD_SelectFolder.SelectedPath;
		}

		private void BTN_BrowseTransformedImageDirectory_Click(object sender, EventArgs e)
		{
			this.FBD_SelectFolder.Description = "Please specify output directory for georeferenced images";
			this.FBD_SelectFolder.SelectedPath = this.TBX_OutputImageDirectory.Text;
			if (this.FBD_SelectFolder.SelectedPath == "")
				this.FBD_SelectFolder.SelectedPath = Directory.GetCurrentDirectory();
			if (this.FBD_SelectFolder.ShowDialog() != DialogResult.OK)
				return;
			this.TBX_OutputImageDirectory.Text = this.FBD_SelectFolder.SelectedPath;
		}

		private void BTN_BrowseTransformationDirectory_Click(object sender, EventArgs e)
		{
			this.FBD_SelectFolder.Description = "Please specify output directory for transform statistics";
			this.FBD_SelectFolder.SelectedPath = this.TBX_GCP_Directory.Text;
			if (this.FBD_SelectFolder.SelectedPath == "")
				this.FBD_SelectFolder.SelectedPath = Directory.GetCurrentDirectory();
			if (this.FBD_SelectFolder.ShowDialog() != DialogResult.OK)
				return;
			this.TBX_GCP_Directory.Text = this.FBD_SelectFolder.SelectedPath;
		}

		private void TBX_Threshold1_TextChanged(object sender, EventArgs e)
		{
			this.thresh1.Text = this.TBX_Threshold1.Text;
			this.LBL_Level1.Text = "0 - " + this.thresh1.Text;
			this.LBL_Level2.Text = this.thresh1.Value.ToString() + " - " + this.thresh2.Text;
			this.lastThresh = this.thresh1;
		}

		private void TBX_Threshold2_TextChanged(object sender, EventArgs e)
		{
			this.thresh2.Text = this.TBX_Threshold2.Text;
			this.LBL_Level2.Text = this.thresh1.Value.ToString() + " - " + this.thresh2.Text;
			this.LBL_Level3.Text = this.thresh2.Value.ToString() + " - " + this.thresh3.Text;
			this.lastThresh = this.thresh2;
		}

		private void TBX_Threshold3_TextChanged(object sender, EventArgs e)
		{
			this.thresh3.Text = this.TBX_Threshold3.Text;
			this.LBL_Level3.Text = this.thresh2.Value.ToString() + " - " + this.thresh3.Text;
			this.LBL_Level4.Text = "> " + this.thresh3.Text;
			this.lastThresh = this.thresh3;
		}

		private void TBX_Threshold1_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		private void TBX_Threshold2_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		private void TBX_Threshold3_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Unlike the other colour buttons, this one only recolours the button; the parent's
		/// prediction colour changes when UpdateParentValues runs.
		/// </summary>
		private void BTN_PredictionColor_Click(object sender, EventArgs e)
		{
			this.CDG_SelectColor.Color = this.BTN_PredictionColor.BackColor;
			if (this.CDG_SelectColor.ShowDialog() != DialogResult.OK)
				return;
			this.BTN_PredictionColor.BackColor = this.CDG_SelectColor.Color;
		}

		/// <summary>
		/// Releases designer components, then the form itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and wires their events. Each threshold box gets its
		/// Text before its TextChanged handler is attached, so these initial values raise no
		/// events; the three threshold boxes share TBX_ThresholdTextChanged, and those three plus
		/// the size boxes share Size_TBX_Leave. Enter triggers OK and Esc triggers Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.GBX_Thresholds = new GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.LBL_Level4 = new System.Windows.Forms.Label();
			this.LBL_Level3 = new System.Windows.Forms.Label();
			this.LBL_Level2 = new System.Windows.Forms.Label();
			this.BTN_Thresh4Color = new System.Windows.Forms.Button();
			this.BTN_Thresh3Color = new System.Windows.Forms.Button();
			this.TBX_Threshold3 = new System.Windows.Forms.TextBox();
			this.BTN_Thresh2Color = new System.Windows.Forms.Button();
			this.TBX_Threshold2 = new System.Windows.Forms.TextBox();
			this.LBL_Level1 = new System.Windows.Forms.Label();
			this.BTN_Thresh1Color = new System.Windows.Forms.Button();
			this.TBX_Threshold1 = new System.Windows.Forms.TextBox();
			this.BTN_Cancel = new System.Windows.Forms.Button();
			this.BTN_Save = new System.Windows.Forms.Button();
			this.BTN_OK = new System.Windows.Forms.Button();
			this.GBX_ThumbDimensions = new GroupBox();
			this.TBX_SearchRadius = new System.Windows.Forms.TextBox();
			this.LBL_SearchWindow = new System.Windows.Forms.Label();
			this.TBX_ThumbHeight = new System.Windows.Forms.TextBox();
			this.LBL_Height = new System.Windows.Forms.Label();
			this.TBX_ThumbWidth = new System.Windows.Forms.TextBox();
			this.LBL_Width = new System.Windows.Forms.Label();
			this.GBX_Crosshair = new GroupBox();
			this.BTN_PredictionColor = new System.Windows.Forms.Button();
			this.LBL_PredictionCrosshairColor = new System.Windows.Forms.Label();
			this.BTN_CrosshairColor = new System.Windows.Forms.Button();
			this.LBL_ActualCrosshairColor = new System.Windows.Forms.Label();
			this.GBX_Directories = new GroupBox();
			this.LBL_OutputImageDirectory = new System.Windows.Forms.Label();
			this.BTN_BrowseOutputImageDirectory = new System.Windows.Forms.Button();
			this.TBX_OutputImageDirectory = new System.Windows.Forms.TextBox();
			this.BTN_BrowseSourceImageDirectory = new System.Windows.Forms.Button();
			this.TBX_SourceImageDirectory = new System.Windows.Forms.TextBox();
			this.LBL_SourceImageDirectory = new System.Windows.Forms.Label();
			this.LBL_ErrorDirectory = new System.Windows.Forms.Label();
			this.BTN_BrowseErrorDirectory = new System.Windows.Forms.Button();
			this.TBX_ErrorDirectory = new System.Windows.Forms.TextBox();
			this.BTN_BrowseTransformationDirectory = new System.Windows.Forms.Button();
			this.TBX_GCP_Directory = new System.Windows.Forms.TextBox();
			this.LBL_GCP_Directory = new System.Windows.Forms.Label();
			this.CDG_SelectColor = new ColorDialog();
			this.FBD_SelectFolder = new FolderBrowserDialog();
			this.MSP_Preferences = new MenuStrip();
			this.fileToolStripMenuItem = new ToolStripMenuItem();
			this.openFileToolStripMenuItem = new ToolStripMenuItem();
			this.saveToolStripMenuItem = new ToolStripMenuItem();
			this.saveAsToolStripMenuItem = new ToolStripMenuItem();
			this.CB_NoRotation = new CheckBox();
			this.CB_NoSaveQA_Images = new CheckBox();
			this.CB_LinearOnly = new CheckBox();
			this.BTN_Defaults = new Button();
			this.CB_SparseTemplates = new CheckBox();
			this.GBX_Thresholds.SuspendLayout();
			this.GBX_ThumbDimensions.SuspendLayout();
			this.GBX_Crosshair.SuspendLayout();
			this.GBX_Directories.SuspendLayout();
			this.MSP_Preferences.SuspendLayout();
			this.SuspendLayout();
			this.GBX_Thresholds.Controls.Add((Control)this.label1);
			this.GBX_Thresholds.Controls.Add((Control)this.label7);
			this.GBX_Thresholds.Controls.Add((Control)this.label5);
			this.GBX_Thresholds.Controls.Add((Control)this.label4);
			this.GBX_Thresholds.Controls.Add((Control)this.label6);
			this.GBX_Thresholds.Controls.Add((Control)this.LBL_Level4);
			this.GBX_Thresholds.Controls.Add((Control)this.LBL_Level3);
			this.GBX_Thresholds.Controls.Add((Control)this.LBL_Level2);
			this.GBX_Thresholds.Controls.Add((Control)this.BTN_Thresh4Color);
			this.GBX_Thresholds.Controls.Add((Control)this.BTN_Thresh3Color);
			this.GBX_Thresholds.Controls.Add((Control)this.TBX_Threshold3);
			this.GBX_Thresholds.Controls.Add((Control)this.BTN_Thresh2Color);
			this.GBX_Thresholds.Controls.Add((Control)this.TBX_Threshold2);
			this.GBX_Thresholds.Controls.Add((Control)this.LBL_Level1);
			this.GBX_Thresholds.Controls.Add((Control)this.BTN_Thresh1Color);
			this.GBX_Thresholds.Controls.Add((Control)this.TBX_Threshold1);
			this.GBX_Thresholds.Location = new Point(184, 26);
			this.GBX_Thresholds.Name = "GBX_Thresholds";
			this.GBX_Thresholds.Size = new Size(225, 180);
			this.GBX_Thresholds.TabIndex = 0;
			this.GBX_Thresholds.TabStop = false;
			this.GBX_Thresholds.Text = "Error Thresholds";
			this.label1.AutoSize = true;
			this.label1.Location = new Point(87, 19);
			this.label1.Name = "label1";
			this.label1.Size = new Size(90, 13);
			this.label1.TabIndex = 16;
			this.label1.Text = "Color         Range";
			this.label7.AutoSize = true;
			this.label7.Location = new Point(4, 19);
			this.label7.Name = "label7";
			this.label7.Size = new Size(42, 13);
			this.label7.TabIndex = 15;
			this.label7.Text = "Level 1";
			this.label5.AutoSize = true;
			this.label5.Location = new Point(6, 97);
			this.label5.Name = "label5";
			this.label5.Size = new Size(42, 13);
			this.label5.TabIndex = 14;
			this.label5.Text = "Level 3";
			this.label4.AutoSize = true;
			this.label4.Location = new Point(4, 58);
			this.label4.Name = "label4";
			this.label4.Size = new Size(42, 13);
			this.label4.TabIndex = 13;
			this.label4.Text = "Level 2";
			this.label6.AutoSize = true;
			this.label6.Location = new Point(6, 153);
			this.label6.Name = "label6";
			this.label6.Size = new Size(75, 13);
			this.label6.TabIndex = 12;
			this.label6.Text = "No Output File";
			this.LBL_Level4.AutoSize = true;
			this.LBL_Level4.ForeColor = Color.Gray;
			this.LBL_Level4.Location = new Point(147, 153);
			this.LBL_Level4.Name = "LBL_Level4";
			this.LBL_Level4.Size = new Size(28, 13);
			this.LBL_Level4.TabIndex = 11;
			this.LBL_Level4.Text = "> 10";
			this.LBL_Level3.AutoSize = true;
			this.LBL_Level3.ForeColor = Color.Gray;
			this.LBL_Level3.Location = new Point(147, 117);
			this.LBL_Level3.Name = "LBL_Level3";
			this.LBL_Level3.Size = new Size(34, 13);
			this.LBL_Level3.TabIndex = 10;
			this.LBL_Level3.Text = "5 - 10";
			this.LBL_Level2.AutoSize = true;
			this.LBL_Level2.ForeColor = Color.Gray;
			this.LBL_Level2.Location = new Point(147, 81);
			this.LBL_Level2.Name = "LBL_Level2";
			this.LBL_Level2.Size = new Size(28, 13);
			this.LBL_Level2.TabIndex = 9;
			this.LBL_Level2.Text = "2 - 5";
			this.BTN_Thresh4Color.BackColor = Color.FromArgb(221, 28, 119);
			this.BTN_Thresh4Color.FlatStyle = FlatStyle.Flat;
			this.BTN_Thresh4Color.Location = new Point(90, 149);
			this.BTN_Thresh4Color.Name = "BTN_Thresh4Color";
			this.BTN_Thresh4Color.Size = new Size(39, 20);
			this.BTN_Thresh4Color.TabIndex = 8;
			this.BTN_Thresh4Color.UseVisualStyleBackColor = false;
			this.BTN_Thresh4Color.Click += new EventHandler(this.BTN_Thresh4Color_Click);
			this.BTN_Thresh3Color.BackColor = Color.FromArgb(234, 149, 234);
			this.BTN_Thresh3Color.FlatStyle = FlatStyle.Flat;
			this.BTN_Thresh3Color.Location = new Point(90, 112);
			this.BTN_Thresh3Color.Name = "BTN_Thresh3Color";
			this.BTN_Thresh3Color.Size = new Size(39, 20);
			this.BTN_Thresh3Color.TabIndex = 6;
			this.BTN_Thresh3Color.UseVisualStyleBackColor = false;
			this.BTN_Thresh3Color.Click += new EventHandler(this.BTN_Thresh3Color_Click);
			this.TBX_Threshold3.Location = new Point(7, 113);
			this.TBX_Threshold3.Name = "TBX_Threshold3";
			this.TBX_Threshold3.Size = new Size(42, 20);
			this.TBX_Threshold3.TabIndex = 5;
			this.TBX_Threshold3.Text = "10";
			this.TBX_Threshold3.TextChanged += new EventHandler(this.TBX_ThresholdTextChanged);
			this.TBX_Threshold3.KeyPress += new KeyPressEventHandler(this.TBX_Threshold3_KeyPress);
			this.TBX_Threshold3.Leave += new EventHandler(this.Size_TBX_Leave);
			this.BTN_Thresh2Color.BackColor = Color.FromArgb(215, 181, 216);
			this.BTN_Thresh2Color.FlatStyle = FlatStyle.Flat;
			this.BTN_Thresh2Color.Location = new Point(90, 74);
			this.BTN_Thresh2Color.Name = "BTN_Thresh2Color";
			this.BTN_Thresh2Color.Size = new Size(39, 20);
			this.BTN_Thresh2Color.TabIndex = 4;
			this.BTN_Thresh2Color.UseVisualStyleBackColor = false;
			this.BTN_Thresh2Color.Click += new EventHandler(this.BTN_Thresh2Color_Click);
			this.TBX_Threshold2.Location = new Point(7, 74);
			this.TBX_Threshold2.Name = "TBX_Threshold2";
			this.TBX_Threshold2.Size = new Size(42, 20);
			this.TBX_Threshold2.TabIndex = 3;
			this.TBX_Threshold2.Text = "5";
			this.TBX_Threshold2.TextChanged += new EventHandler(this.TBX_ThresholdTextChanged);
			this.TBX_Threshold2.KeyPress += new KeyPressEventHandler(this.TBX_Threshold2_KeyPress);
			this.TBX_Threshold2.Leave += new EventHandler(this.Size_TBX_Leave);
			this.LBL_Level1.AutoSize = true;
			this.LBL_Level1.ForeColor = Color.Gray;
			this.LBL_Level1.Location = new Point(147, 39);
			this.LBL_Level1.Name = "LBL_Level1";
			this.LBL_Level1.Size = new Size(28, 13);
			this.LBL_Level1.TabIndex = 0;
			this.LBL_Level1.Text = "0 - 2";
			this.BTN_Thresh1Color.BackColor = Color.FromArgb(231, 238, 246);
			this.BTN_Thresh1Color.FlatStyle = FlatStyle.Flat;
			this.BTN_Thresh1Color.Location = new Point(90, 35);
			this.BTN_Thresh1Color.Name = "BTN_Thresh1Color";
			this.BTN_Thresh1Color.Size = new Size(39, 20);
			this.BTN_Thresh1Color.TabIndex = 2;
			this.BTN_Thresh1Color.UseVisualStyleBackColor = false;
			this.BTN_Thresh1Color.Click += new EventHandler(this.BTN_Thresh1Color_Click);
			this.TBX_Threshold1.AcceptsReturn = true;
			this.TBX_Threshold1.Location = new Point(7, 35);
			this.TBX_Threshold1.Name = "TBX_Threshold1";
			this.TBX_Threshold1.Size = new Size(42, 20);
			this.TBX_Threshold1.TabIndex = 1;
			this.TBX_Threshold1.Text = "2";
			this.TBX_Threshold1.TextChanged += new EventHandler(this.TBX_ThresholdTextChanged);
			this.TBX_Threshold1.KeyPress += new KeyPressEventHandler(this.TBX_Threshold1_KeyPress);
			this.TBX_Threshold1.Leave += new EventHandler(this.Size_TBX_Leave);
			this.BTN_Cancel.DialogResult = DialogResult.Cancel;
			this.BTN_Cancel.Location = new Point(329, 536);
			this.BTN_Cancel.Name = "BTN_Cancel";
			this.BTN_Cancel.Size = new Size(80, 24);
			this.BTN_Cancel.TabIndex = 1;
			this.BTN_Cancel.Text = "Cancel";
			this.BTN_Cancel.UseVisualStyleBackColor = true;
			this.BTN_Cancel.Click += new EventHandler(this.BTN_Cancel_Click);
			this.BTN_Save.Location = new Point(119, 536);
			this.BTN_Save.Name = "BTN_Save";
			this.BTN_Save.Size = new Size(80, 24);
			this.BTN_Save.TabIndex = 2;
			this.BTN_Save.Text = "Save";
			this.BTN_Save.UseVisualStyleBackColor = true;
			this.BTN_Save.Click += new EventHandler(this.BTN_Save_Click);
			this.BTN_OK.Location = new Point(12, 536);
			this.BTN_OK.Name = "BTN_OK";
			this.BTN_OK.Size = new Size(80, 24);
			this.BTN_OK.TabIndex = 3;
			this.BTN_OK.Text = "OK";
			this.BTN_OK.UseVisualStyleBackColor = true;
			this.BTN_OK.Click += new EventHandler(this.BTN_OK_Click);
			this.GBX_ThumbDimensions.Controls.Add((Control)this.TBX_SearchRadius);
			this.GBX_ThumbDimensions.Controls.Add((Control)this.LBL_SearchWindow);
			this.GBX_ThumbDimensions.Controls.Add((Control)this.TBX_ThumbHeight);
			this.GBX_ThumbDimensions.Controls.Add((Control)this.LBL_Height);
			this.GBX_ThumbDimensions.Controls.Add((Control)this.TBX_ThumbWidth);
			this.GBX_ThumbDimensions.Controls.Add((Control)this.LBL_Width);
			this.GBX_ThumbDimensions.Location = new Point(12, 26);
			this.GBX_ThumbDimensions.Name = "GBX_ThumbDimensions";
			this.GBX_ThumbDimensions.Size = new Size(154, 110);
			this.GBX_ThumbDimensions.TabIndex = 4;
			this.GBX_ThumbDimensions.TabStop = false;
			this.GBX_ThumbDimensions.Text = "Image Windows";
			this.TBX_SearchRadius.Location = new Point(11, 83);
			this.TBX_SearchRadius.Name = "TBX_SearchRadius";
			this.TBX_SearchRadius.Size = new Size(55, 20);
			this.TBX_SearchRadius.TabIndex = 5;
			this.TBX_SearchRadius.Text = "200";
			this.TBX_SearchRadius.Leave += new EventHandler(this.Size_TBX_Leave);
			this.LBL_SearchWindow.AutoSize = true;
			this.LBL_SearchWindow.Location = new Point(6, 66);
			this.LBL_SearchWindow.Name = "LBL_SearchWindow";
			this.LBL_SearchWindow.Size = new Size(77, 13);
			this.LBL_SearchWindow.TabIndex = 4;
			this.LBL_SearchWindow.Text = "Search Radius";
			this.TBX_ThumbHeight.Location = new Point(88, 36);
			this.TBX_ThumbHeight.Name = "TBX_ThumbHeight";
			this.TBX_ThumbHeight.Size = new Size(55, 20);
			this.TBX_ThumbHeight.TabIndex = 3;
			this.TBX_ThumbHeight.Text = "200";
			this.TBX_ThumbHeight.Leave += new EventHandler(this.Size_TBX_Leave);
			this.LBL_Height.AutoSize = true;
			this.LBL_Height.Location = new Point(76, 20);
			this.LBL_Height.Name = "LBL_Height";
			this.LBL_Height.Size = new Size(49, 13);
			this.LBL_Height.TabIndex = 2;
			this.LBL_Height.Text = "x  Height";
			this.TBX_ThumbWidth.Location = new Point(9, 36);
			this.TBX_ThumbWidth.Name = "TBX_ThumbWidth";
			this.TBX_ThumbWidth.Size = new Size(55, 20);
			this.TBX_ThumbWidth.TabIndex = 1;
			this.TBX_ThumbWidth.Text = "200";
			this.TBX_ThumbWidth.Leave += new EventHandler(this.Size_TBX_Leave);
			this.LBL_Width.AutoSize = true;
			this.LBL_Width.Location = new Point(6, 20);
			this.LBL_Width.Name = "LBL_Width";
			this.LBL_Width.Size = new Size(71, 13);
			this.LBL_Width.TabIndex = 0;
			this.LBL_Width.Text = "Thumb Width";
			this.GBX_Crosshair.Controls.Add((Control)this.BTN_PredictionColor);
			this.GBX_Crosshair.Controls.Add((Control)this.LBL_PredictionCrosshairColor);
			this.GBX_Crosshair.Controls.Add((Control)this.BTN_CrosshairColor);
			this.GBX_Crosshair.Controls.Add((Control)this.LBL_ActualCrosshairColor);
			this.GBX_Crosshair.Location = new Point(12, 145);
			this.GBX_Crosshair.Name = "GBX_Crosshair";
			this.GBX_Crosshair.Size = new Size(154, 75);
			this.GBX_Crosshair.TabIndex = 5;
			this.GBX_Crosshair.TabStop = false;
			this.GBX_Crosshair.Text = "Crosshair Colors";
			this.BTN_PredictionColor.BackColor = Color.Blue;
			this.BTN_PredictionColor.FlatStyle = FlatStyle.Flat;
			this.BTN_PredictionColor.Location = new Point(104, 44);
			this.BTN_PredictionColor.Name = "BTN_PredictionColor";
			this.BTN_PredictionColor.Size = new Size(39, 20);
			this.BTN_PredictionColor.TabIndex = 9;
			this.BTN_PredictionColor.UseVisualStyleBackColor = false;
			this.BTN_PredictionColor.Click += new EventHandler(this.BTN_PredictionColor_Click);
			this.LBL_PredictionCrosshairColor.AutoSize = true;
			this.LBL_PredictionCrosshairColor.Location = new Point(8, 48);
			this.LBL_PredictionCrosshairColor.Name = "LBL_PredictionCrosshairColor";
			this.LBL_PredictionCrosshairColor.Size = new Size(54, 13);
			this.LBL_PredictionCrosshairColor.TabIndex = 8;
			this.LBL_PredictionCrosshairColor.Text = "Prediction";
			this.BTN_CrosshairColor.BackColor = Color.Red;
			this.BTN_CrosshairColor.FlatStyle = FlatStyle.Flat;
			this.BTN_CrosshairColor.Location = new Point(104, 18);
			this.BTN_CrosshairColor.Name = "BTN_CrosshairColor";
			this.BTN_CrosshairColor.Size = new Size(39, 20);
			this.BTN_CrosshairColor.TabIndex = 7;
			this.BTN_CrosshairColor.UseVisualStyleBackColor = false;
			this.BTN_CrosshairColor.Click += new EventHandler(this.BTN_CrosshairColor_Click);
			this.LBL_ActualCrosshairColor.AutoSize = true;
			this.LBL_ActualCrosshairColor.Location = new Point(6, 21);
			this.LBL_ActualCrosshairColor.Name = "LBL_ActualCrosshairColor";
			this.LBL_ActualCrosshairColor.Size = new Size(37, 13);
			this.LBL_ActualCrosshairColor.TabIndex = 0;
			this.LBL_ActualCrosshairColor.Text = "Actual";
			this.GBX_Directories.Controls.Add((Control)this.LBL_OutputImageDirectory);
			this.GBX_Directories.Controls.Add((Control)this.BTN_BrowseOutputImageDirectory);
			this.GBX_Directories.Controls.Add((Control)this.TBX_OutputImageDirectory);
			this.GBX_Directories.Controls.Add((Control)this.BTN_BrowseSourceImageDirectory);
			this.GBX_Directories.Controls.Add((Control)this.TBX_SourceImageDirectory);
			this.GBX_Directories.Controls.Add((Control)this.LBL_SourceImageDirectory);
			this.GBX_Directories.Controls.Add((Control)this.LBL_ErrorDirectory);
			this.GBX_Directories.Controls.Add((Control)this.BTN_BrowseErrorDirectory);
			this.GBX_Directories.Controls.Add((Control)this.TBX_ErrorDirectory);
			this.GBX_Directories.Controls.Add((Control)this.BTN_BrowseTransformationDirectory);
			this.GBX_Directories.Controls.Add((Control)this.TBX_GCP_Directory);
			this.GBX_Directories.Controls.Add((Control)this.LBL_GCP_Directory);
			this.GBX_Directories.Location = new Point(12, 226);
			this.GBX_Directories.Name = "GBX_Directories";
			this.GBX_Directories.Size = new Size(397, 208);
			this.GBX_Directories.TabIndex = 6;
			this.GBX_Directories.TabStop = false;
			this.GBX_Directories.Text = "Directories";
			this.LBL_OutputImageDirectory.AutoSize = true;
			this.LBL_OutputImageDirectory.Location = new Point(6, 68);
			this.LBL_OutputImageDirectory.Name = "LBL_OutputImageDirectory";
			this.LBL_OutputImageDirectory.Size = new Size(137, 13);
			this.LBL_OutputImageDirectory.TabIndex = 11;
			this.LBL_OutputImageDirectory.Text = "Output Images (Successes)";
			this.BTN_BrowseOutputImageDirectory.Location = new Point(285, 81);
			this.BTN_BrowseOutputImageDirectory.Name = "BTN_BrowseOutputImageDirectory";
			this.BTN_BrowseOutputImageDirectory.Size = new Size(74, 24);
			this.BTN_BrowseOutputImageDirectory.TabIndex = 10;
			this.BTN_BrowseOutputImageDirectory.Text = "Browse";
			this.BTN_BrowseOutputImageDirectory.UseVisualStyleBackColor = true;
			this.BTN_BrowseOutputImageDirectory.Click += new EventHandler(this.BTN_BrowseTransformedImageDirectory_Click);
			this.TBX_OutputImageDirectory.Location = new Point(9, 84);
			this.TBX_OutputImageDirectory.Name = "TBX_OutputImageDirectory";
			this.TBX_OutputImageDirectory.Size = new Size(264, 20);
			this.TBX_OutputImageDirectory.TabIndex = 9;
			this.TBX_OutputImageDirectory.Text = "D:\\Geography\\Projects\\USGS\\Images";
			this.BTN_BrowseSourceImageDirectory.Location = new Point(285, 34);
			this.BTN_BrowseSourceImageDirectory.Name = "BTN_BrowseSourceImageDirectory";
			this.BTN_BrowseSourceImageDirectory.Size = new Size(74, 24);
			this.BTN_BrowseSourceImageDirectory.TabIndex = 8;
			this.BTN_BrowseSourceImageDirectory.Text = "Browse";
			this.BTN_BrowseSourceImageDirectory.UseVisualStyleBackColor = true;
			this.BTN_BrowseSourceImageDirectory.Click += new EventHandler(this.BTN_BrowseSourceImagesDirectory_Click);
			this.TBX_SourceImageDirectory.Location = new Point(10, 37);
			this.TBX_SourceImageDirectory.Name = "TBX_SourceImageDirectory";
			this.TBX_SourceImageDirectory.Size = new Size(263, 20);
			this.TBX_SourceImageDirectory.TabIndex = 7;
			this.TBX_SourceImageDirectory.Text = "D:\\Geography\\Projects\\USGS\\Grabs";
			this.LBL_SourceImageDirectory.AutoSize = true;
			this.LBL_SourceImageDirectory.Location = new Point(6, 21);
			this.LBL_SourceImageDirectory.Name = "LBL_SourceImageDirectory";
			this.LBL_SourceImageDirectory.Size = new Size(78, 13);
			this.LBL_SourceImageDirectory.TabIndex = 6;
			this.LBL_SourceImageDirectory.Text = "Source Images";
			this.LBL_ErrorDirectory.AutoSize = true;
			this.LBL_ErrorDirectory.Location = new Point(6, 157);
			this.LBL_ErrorDirectory.Name = "LBL_ErrorDirectory";
			this.LBL_ErrorDirectory.Size = new Size(207, 13);
			this.LBL_ErrorDirectory.TabIndex = 5;
			this.LBL_ErrorDirectory.Text = "Output Error XML Files (Level 3 exceeded)";
			this.BTN_BrowseErrorDirectory.Location = new Point(285, 173);
			this.BTN_BrowseErrorDirectory.Name = "BTN_BrowseErrorDirectory";
			this.BTN_BrowseErrorDirectory.Size = new Size(74, 24);
			this.BTN_BrowseErrorDirectory.TabIndex = 4;
			this.BTN_BrowseErrorDirectory.Text = "Browse";
			this.BTN_BrowseErrorDirectory.UseVisualStyleBackColor = true;
			this.BTN_BrowseErrorDirectory.Click += new EventHandler(this.BTN_BrowseErrorDirectory_Click);
			this.TBX_ErrorDirectory.Location = new Point(9, 173);
			this.TBX_ErrorDirectory.Name = "TBX_ErrorDirectory";
			this.TBX_ErrorDirectory.Size = new Size(264, 20);
			this.TBX_ErrorDirectory.TabIndex = 3;
			this.TBX_ErrorDirectory.Text = "D:\\Geography\\Projects\\USGS\\Errors";
			this.BTN_BrowseTransformationDirectory.Location = new Point(285, 126);
			this.BTN_BrowseTransformationDirectory.Name = "BTN_BrowseTransformationDirectory";
			this.BTN_BrowseTransformationDirectory.Size = new Size(74, 24);
			this.BTN_BrowseTransformationDirectory.TabIndex = 2;
			this.BTN_BrowseTransformationDirectory.Text = "Browse";
			this.BTN_BrowseTransformationDirectory.UseVisualStyleBackColor = true;
			this.BTN_BrowseTransformationDirectory.Click += new EventHandler(this.BTN_BrowseTransformationDirectory_Click);
			this.TBX_GCP_Directory.Location = new Point(9, 129);
			this.TBX_GCP_Directory.Name = "TBX_GCP_Directory";
			this.TBX_GCP_Directory.Size = new Size(264, 20);
			this.TBX_GCP_Directory.TabIndex = 1;
			this.TBX_GCP_Directory.Text = "D:\\Geography\\Projects\\USGS\\Output";
			this.LBL_GCP_Directory.AutoSize = true;
			this.LBL_GCP_Directory.Location = new Point(6, 113);
			this.LBL_GCP_Directory.Name = "LBL_GCP_Directory";
			this.LBL_GCP_Directory.Size = new Size(148, 13);
			this.LBL_GCP_Directory.TabIndex = 0;
			this.LBL_GCP_Directory.Text = "Output Text Files (Successes)";
			this.MSP_Preferences.BackColor = SystemColors.Control;
			this.MSP_Preferences.Items.AddRange(new ToolStripItem[1]
      {
        (ToolStripItem) this.fileToolStripMenuItem
      }
			);
			this.MSP_Preferences.Location = new Point(0, 0);
			this.MSP_Preferences.Name = "MSP_Preferences";
			this.MSP_Preferences.Size = new Size(421, 24);
			this.MSP_Preferences.TabIndex = 9;
			this.MSP_Preferences.Text = "menuStrip1";
			this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[3]
      {
        (ToolStripItem) this.openFileToolStripMenuItem,
        (ToolStripItem) this.saveToolStripMenuItem,
        (ToolStripItem) this.saveAsToolStripMenuItem
      }
			);
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
			this.openFileToolStripMenuItem.Size = new Size(133, 22);
			this.openFileToolStripMenuItem.Text = "Open File...";
			this.openFileToolStripMenuItem.Click += new EventHandler(this.OpenFileToolStripMenuItem_Click);
			this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
			this.saveToolStripMenuItem.Size = new Size(133, 22);
			this.saveToolStripMenuItem.Text = "Save";
			this.saveToolStripMenuItem.Click += new EventHandler(this.SaveToolStripMenuItem_Click);
			this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
			this.saveAsToolStripMenuItem.Size = new Size(133, 22);
			this.saveAsToolStripMenuItem.Text = "Save As...";
			this.saveAsToolStripMenuItem.Click += new EventHandler(this.SaveAsToolStripMenuItem_Click);
			this.CB_NoRotation.AutoSize = true;
			this.CB_NoRotation.Location = new Point(24, 474);
			this.CB_NoRotation.Name = "CB_NoRotation";
			this.CB_NoRotation.Size = new Size(150, 17);
			this.CB_NoRotation.TabIndex = 10;
			this.CB_NoRotation.Text = "Never Rotate Scan Image";
			this.CB_NoRotation.UseVisualStyleBackColor = true;
			this.CB_NoSaveQA_Images.AutoSize = true;
			this.CB_NoSaveQA_Images.Location = new Point(24, 451);
			this.CB_NoSaveQA_Images.Name = "CB_NoSaveQA_Images";
			this.CB_NoSaveQA_Images.Size = new Size(134, 17);
			this.CB_NoSaveQA_Images.TabIndex = 12;
			this.CB_NoSaveQA_Images.Text = "Don't Save QA Images";
			this.CB_NoSaveQA_Images.UseVisualStyleBackColor = true;
			this.CB_LinearOnly.AutoSize = true;
			this.CB_LinearOnly.Location = new Point(24, 499);
			this.CB_LinearOnly.Name = "CB_LinearOnly";
			this.CB_LinearOnly.Size = new Size(93, 17);
			this.CB_LinearOnly.TabIndex = 14;
			this.CB_LinearOnly.Text = "Linear Fit Only";
			this.CB_LinearOnly.UseVisualStyleBackColor = true;
			this.BTN_Defaults.Location = new Point(224, 536);
			this.BTN_Defaults.Name = "BTN_Defaults";
			this.BTN_Defaults.Size = new Size(80, 24);
			this.BTN_Defaults.TabIndex = 15;
			this.BTN_Defaults.Text = "Defaults";
			this.BTN_Defaults.UseVisualStyleBackColor = true;
			this.BTN_Defaults.Click += new EventHandler(this.BTN_Defaults_Click);
			this.CB_SparseTemplates.AutoSize = true;
			this.CB_SparseTemplates.Location = new Point(224, 451);
			this.CB_SparseTemplates.Name = "CB_SparseTemplates";
			this.CB_SparseTemplates.Size = new Size(148, 17);
			this.CB_SparseTemplates.TabIndex = 16;
			this.CB_SparseTemplates.Text = "Sparse Search Templates";
			this.CB_SparseTemplates.UseVisualStyleBackColor = true;
			this.AcceptButton = (IButtonControl)this.BTN_OK;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = (IButtonControl)this.BTN_Cancel;
			this.ClientSize = new Size(421, 587);
			this.ControlBox = false;
			this.Controls.Add((Control)this.CB_SparseTemplates);
			this.Controls.Add((Control)this.CB_LinearOnly);
			this.Controls.Add((Control)this.CB_NoRotation);
			this.Controls.Add((Control)this.CB_NoSaveQA_Images);
			this.Controls.Add((Control)this.BTN_Defaults);
			this.Controls.Add((Control)this.GBX_Directories);
			this.Controls.Add((Control)this.GBX_Crosshair);
			this.Controls.Add((Control)this.GBX_ThumbDimensions);
			this.Controls.Add((Control)this.BTN_OK);
			this.Controls.Add((Control)this.BTN_Save);
			this.Controls.Add((Control)this.BTN_Cancel);
			this.Controls.Add((Control)this.GBX_Thresholds);
			this.Controls.Add((Control)this.MSP_Preferences);
			this.MainMenuStrip = this.MSP_Preferences;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FRM_Preferences";
			this.ShowInTaskbar = false;
			this.Text = "Preferences";
			this.GBX_Thresholds.ResumeLayout(false);
			this.GBX_Thresholds.PerformLayout();
			this.GBX_ThumbDimensions.ResumeLayout(false);
			this.GBX_ThumbDimensions.PerformLayout();
			this.GBX_Crosshair.ResumeLayout(false);
			this.GBX_Crosshair.PerformLayout();
			this.GBX_Directories.ResumeLayout(false);
			this.GBX_Directories.PerformLayout();
			this.MSP_Preferences.ResumeLayout(false);
			this.MSP_Preferences.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
