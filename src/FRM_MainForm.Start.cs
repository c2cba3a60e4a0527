/*
 * Sets up the application's main form and its entry point. The fields hold the scan being worked
 * on, preference values with their defaults, batch defaults, search tolerances and working state.
 * The constructor creates the temporary work folders, builds a four-column by five-row label table
 * for the output suites, finds the preferences file beside the executable, and creates the
 * preferences, suite and debug dialogs. Main starts the message loop on this form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mapack;

using OSGeo.GDAL;
using OSGeo.OSR;

namespace QUADG
{
    /// <summary>
    /// This is the MainForm class, a subclass of Form. Within it resides all application logic
    /// and nearly all logic for working with GDAL
    /// </summary>
    public sealed partial class FRM_MainForm : Form
    {
        // Scan and its marks
        public ImageFile scanFile;
        public CMark[,] controlMarks;
        public ThumbBox[,] thumbBoxArray;
        public ScanState[] scanStates;
        public int totalThumbRows, totalThumbColumns;
        public int currentFileSelected;
        public double imageDPI;
        public double metersPerPixel;
        public int markTicLength, markTicWidth;
        public bool perimeterMarksOnly;
        /// <summary>
        /// Starts at 1; the other value fields start at the language default of zero or false until
        /// they are set.
        /// </summary>
        public int degreeFit = 1;
        public int bitmapWidthPixels, bitmapHeightPixels;
        public SpatialReference userSRS;
        public bool showNeatLineResults = true;
        public bool thumbBoxesAreColor = true;
        public bool wantCVErrors;
        public bool debugGeneral, debugSearches, debugSRS;

        // Preferences, as FRM_Preferences.AssignDefaults sets its controls
        public MapLength thumbWidth = new MapLength("10 mm");
        /// <summary>
        /// Thumb size and search radius are parsed from text with units; the three thresholds carry
        /// no unit.
        /// </summary>
        public MapLength thumbHeight = new MapLength("10 mm");
        public MapLength searchRadius = new MapLength("2 mm");
        public MapLength threshold1 = new MapLength("2");
        public MapLength threshold2 = new MapLength("5");
        public MapLength threshold3 = new MapLength("10");
        public Color threshold1Color = Color.FromArgb(241, 238, 246);
        public Color threshold2Color = Color.FromArgb(215, 181, 216);
        public Color threshold3Color = Color.FromArgb(234, 149, 234);
        public Color threshold4Color = Color.FromArgb(221, 28, 119);
        public Color crosshairColor = Color.Red;
        public Color predictionColor = Color.Blue;
        /// <summary>
        /// All four folders take the working directory as it is when the form is constructed, not
        /// when they are first used.
        /// </summary>
        public string GCPtextDirectory = Directory.GetCurrentDirectory();
        public string outputImageDirectory = Directory.GetCurrentDirectory();
        public string errorDirectory = Directory.GetCurrentDirectory();
        public string sourceImageDirectory = Directory.GetCurrentDirectory();
        /// <summary>
        /// These switches all start false.
        /// </summary>
        public bool addOverviews, noRotation, linearOnly, noSaveQA_Images, sparseTemplates;
        public TransformFormat transformFormat = TransformFormat.XML;
        public string preferencesXMLFile, preferenceFolder;

        // Batch defaults for fields a batch leaves out
        private string defaultMarkTicLength = "0.2 in";
        /// <summary>
        /// Stored as text with units, in the same form a batch field would hold.
        /// </summary>
        private string defaultMarkTicWidth = "0.01 in";
        private string defaultIgnoreCollarColor = "False";
        private string defaultDatum = "NAD27+poly";
        private string defaultResolution = "300";

        // Search tolerances: angles in degrees, sizes relative, matches 0 (perfect) to 1
        private double maxRotation = 10.0;
        private double edgeChangeTolerance = 2.0;
        private double edgeNonCardinalTolerance = 10.0;
        private double interiorAngleTolerance = 2.0;
        private double quadSideAngleTolerance = 2.0;
        /// <summary>
        /// 0.03 allows a 3 percent size difference; bestQuadSizeTolerance is tighter at 2 percent.
        /// </summary>
        private double quadSizeErrorTolerance = 0.03;
        private double bestQuadSizeTolerance = 0.02;
        private double cornerMatchTolerance = 0.5;
        private double neatLineThicknessIN = 0.01;
        private int cornerMatchRadius;
        private int baseThumbSize = 100;

        // Working state
        private string newLine = Environment.NewLine;
        private XmlScanNode xmlScanNode;
        private ArrayList scanListArray;
        private int totalFilesInList;
        private int imageWidth, imageHeight;
        private double inverseMapScale;
        private int quadEdgeWidth;
        private bool ignoreCollarColor;
        private double quadNorth, quadSouth, quadEast, quadWest, latMid, lonMid, quadAspect;
        private double mPerDegLat, mPerDegLon;
        private int UTMzone;
        private PT corn1PT, corn2PT, corn3PT, corn4PT;
        private PossibleQuad trueQuad;
        private int adjustedThumbWidth, adjustedThumbHeight;
        /// <summary>
        /// Public and false until set.
        /// </summary>
        public bool thumbBoxesCreated;
        private Bitmap bitmapGray;
        private Matrix polyFit;
        private LSFitParms uv2xyParms, xy2uvParms;
        /// <summary>
        /// The four Affine objects exist from construction, so they are never null before a fit
        /// fills them.
        /// </summary>
        private Affine scaleXY = new Affine(), scaleuv = new Affine();
        private Affine fitXY2UVscaleXY = new Affine(), fitXY2UVscaleuv = new Affine();
        private SpatialReference datumSRS, polySRS, utmSRS, QA_SRS;
        private string QA_filename;
        private string verifyCSVFilename = "Verify.csv";
        private List<string> outputImages;
        private Process gdalProc;
        private bool gdalProcInProcess;
        private bool runningAutoMode, stoppedProcessing;
        private bool makingImages = true;
        private bool saveEdgeStrips, jebLoadOnlyExistingFiles;
        private string timeStamp, tempFolder, neatlineFolder, cornerFolder, markFolder;
        private Label[,] outputLabels;
        private OpenFileDialog OFD_batchfile;
        private FRM_Preferences preferencesDialog;
        private SuiteForm suiteForm;
        private ManualInput manualInputDialog;
        private DebugDialog debugDialog;

        public FRM_MainForm()
        {
            InitializeComponent();
            GDALtools.SetEnvironment();

            // Work folders for the export batch and the debug images of the searches
            timeStamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            // A fixed folder under the user's temporary directory, so every run reuses the same
            // subfolders.
            tempFolder = Path.Combine(Path.GetTempPath(), "Quad-G");
            neatlineFolder = Path.Combine(tempFolder, "Neatline");
            cornerFolder = Path.Combine(tempFolder, "Corners");
            markFolder = Path.Combine(tempFolder, "Marks");
            // CreateDirectory also creates tempFolder along the way and does nothing for folders
            // that already exist.
            foreach (string folder in new string[] { neatlineFolder, cornerFolder, markFolder })
                Directory.CreateDirectory(folder);

            scanFile = new ImageFile(this);
            // A one-pixel bitmap whose single pixel is set to gray once here.
            bitmapGray = new Bitmap(1, 1);
            bitmapGray.SetPixel(0, 0, Color.Gray);
            OFD_batchfile = new OpenFileDialog();
            // Both extensions sit in one filter entry, so CSV and XML batch files appear together.
            OFD_batchfile.Filter = "Batch files (*.csv;*.xml)|*.csv;*.xml";

            // The output table: headings in row 0, then a row for each of SuiteForm's 4 suites
            string[] headings = { "Output SRS", "Output Type", "Compression", "Overviews" };
            // Row 0 holds the headings and rows 1 to 4 hold one suite each.
            TLP_PropertySuite.RowCount = 5;
            TLP_PropertySuite.RowStyles.Clear();
            // Gives each row 17 pixels, 85 in all; the five 20 percent row styles split that
            // height evenly.
            TLP_PropertySuite.Height = 17 * TLP_PropertySuite.RowCount;
            // Indexed by column first, then row, matching the col, row order of Controls.Add
            // below.
            outputLabels = new Label[headings.Length, TLP_PropertySuite.RowCount];
            for (int row = 0; row < TLP_PropertySuite.RowCount; row++)
            {
                TLP_PropertySuite.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
                for (int col = 0; col < headings.Length; col++)
                {
                    outputLabels[col, row] = new Label();
                    outputLabels[col, row].Dock = DockStyle.Fill;
                    // Rows below the headings get a single space.
                    outputLabels[col, row].Text = row == 0 ? headings[col] : " ";
                    TLP_PropertySuite.Controls.Add(outputLabels[col, row], col, row);
                }
            }

            // The file is looked for beside the executable, so preferenceFolder becomes the
            // executable's folder.
            preferencesXMLFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Preferences.xml");
            preferenceFolder = Path.GetDirectoryName(preferencesXMLFile);
            preferencesDialog = new FRM_Preferences(this);
            // The SuiteForm constructor runs its own OK handler, which already calls
            // UpdateOutputLabel on this form with one default suite.
            suiteForm = new SuiteForm(this);
            UpdateOutputLabel();

            debugDialog = new DebugDialog();
            // The menu item is added in code and bound to DebugSettingsClick.
            menuStrip1.Items.Add("Debug Settings", null, DebugSettingsClick);

            LBL_ThumbTitle.Text = "";
            ResetButtons(false, false);
            // The mode handler is called directly with this form as sender, so the start mode is
            // applied before Application.Run shows the form.
            ModeButtonClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the debug dialog modally and then copies its three checkboxes into the public
        /// debug flags.
        /// </summary>
        private void DebugSettingsClick(object sender, EventArgs e)
        {
            debugDialog.ShowDialog(this);
            // The flags are read once the dialog closes, however it was closed, so changes take
            // effect only then.
            debugGeneral = debugDialog.cb_General.Checked;
            debugSearches = debugDialog.cb_Searches.Checked;
            debugSRS = debugDialog.cb_SRS.Checked;
        }
    }



    /// <summary>
    /// Main routine for "Quad-G" quad georectification program
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main routine. Nothing special here.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before any window is created; SetCompatibleTextRenderingDefault
            // throws if a window already exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Run shows the form and returns only when it closes, which ends the program.
            Application.Run(new FRM_MainForm());
        }
    }
}
