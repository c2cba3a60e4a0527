using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUADG
{
    /// <summary>
    /// This class is the main output property widget - it contains all output property drop downs and
    /// is contained by another widget that presents all properties.
    /// </summary>
    public class PropertyBox : GroupBox
    {
        /// <summary>
        /// Receives the choices made in this box through Rb_CheckedChanged, and is also written
        /// directly by each Make*Box method when it sets its default.
        /// </summary>
        public PropertySuite propertySuite;

        //output property GroupBoxes
        public GroupBox gbSRS;
        public GroupBox gbType;
        public GroupBox gbCompression;
        public GroupBox gbOverView;

        //radio buttons
        public RadioButton rbUtm;
        public RadioButton rbPoly;
        public RadioButton rbInput;

        public RadioButton rbGCP;
        public RadioButton rbWarp;

        public RadioButton rbDeflate;
        public RadioButton rbJpeg;
        public RadioButton rbNone;

        public RadioButton rbOverviews;
        public RadioButton rbNoOverviews;

        //check
        public CheckBox cbUseProperties;

        /// <summary>
        /// The owning dialog and this box's 1-based position in it. The position only appears in
        /// the title text.
        /// </summary>
        SuiteForm thisParent;
        int suiteNumber;

        //Environment for Makingwidgets
        int subBoxVGap = 15;
        int subBoxWidth = 225;
        int subBoxMargin = 10;
        int buttonLeftMargin = 10;
        int interButtonVgap = 1;
        int topButtonVgap = 20;

        /// <summary>
        /// This constructor makes all needed widgets to edit all output properties
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="SuiteNumber"></param>
        public PropertyBox(SuiteForm parent, int SuiteNumber)
        {
            //remember my parent and my suite
            thisParent = parent;
            suiteNumber = SuiteNumber;

            //Make 4 sub boxes containing output propertie choices, includind width
            gbSRS = MakeSRSBox(this);  //keep the containing boxes for later location adjustment
            gbType = MakeTypeBox(this);
            gbCompression = MakeCompressionBox(this);
            gbOverView = MakeOverViewBox(this);

            //add the sub boxes to this more general one
            this.Controls.Add(gbSRS);
            this.Controls.Add(gbType);
            this.Controls.Add(gbCompression);
            this.Controls.Add(gbOverView);

            //adjust the length of this widget and set property text
            this.Text = "File " + SuiteNumber + " Property Suite";

            //add a select button to include this set of Properties in file production
            this.cbUseProperties = new CheckBox();
            this.Controls.Add(this.cbUseProperties);

            this.cbUseProperties.Left = this.subBoxMargin;
            // The checkbox sits below the last sub box, and the height is taken from it. For this
            // to work, gbOverView must stay the lowest box.
            this.cbUseProperties.Top = this.gbOverView.Bottom + subBoxVGap;
            this.cbUseProperties.Text = "Make Output Files With These Attributes";
            this.cbUseProperties.Checked = true;
            this.cbUseProperties.AutoSize = true;

            // Leaves the same 15 px gap below the checkbox as between the sub boxes.
            this.Height = this.cbUseProperties.Bottom + subBoxVGap;

            this.Width = 250;

            //clear all states for this suite
            this.rbDeflate.Checked = this.rbGCP.Checked = this.rbInput.Checked = this.rbJpeg.Checked = this.rbNone.Checked = this.rbNoOverviews.Checked = this.rbOverviews.Checked = this.rbPoly.Checked = this.rbUtm.Checked = this.rbWarp.Checked = false;

            //define default states for this suite
            this.rbGCP.Checked = true;
            this.rbNone.Checked = true;
            this.rbNoOverviews.Checked = true;
            this.rbInput.Checked = true;

            //make tool tips
            var toolTip1 = new ToolTip()
            {
                IsBalloon = true,
                AutoPopDelay = 10000
            };
            toolTip1.SetToolTip(this.rbDeflate, "Used in png images and zip files");
            toolTip1.SetToolTip(this.rbJpeg, "Created for photos, not line art. Can produce visual \nartifacts but provides much more compression than Deflate");
            toolTip1.SetToolTip(this.rbGCP, "Original raster bundled with GCPs. The GCPs use the output SRS above. \nRaster pixels are unchanged (unless Jpeg compression applied)");
            toolTip1.SetToolTip(this.rbWarp, "Original raster warped to output SRS above");
            toolTip1.SetToolTip(this.rbInput, "Scan SRS used for output image (warped or GCP)");
            toolTip1.SetToolTip(this.rbPoly, "Polyconic projection used with input datum\nfor output image (warped or GCP)");
            toolTip1.SetToolTip(this.rbUtm, "UTM projection used with input datum\nfor output image (warped or GCP)");
            toolTip1.SetToolTip(this.gbOverView, "Optionally include lower-resolution views (pyramids) in output image");
            toolTip1.SetToolTip(this.rbOverviews, "Include lower-resolution views (pyramids) in output image");
        }


        /// <summary>
        /// Produce widgets that control Spatial Reference System of products
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public GroupBox MakeSRSBox(GroupBox parent)
        {
            //make a new group box of class GroupBox
            this.gbSRS = new GroupBox();

            //make it visible, initialize with the argument parent and give it a header name
            GroupBox thisBox = this.gbSRS;
            thisBox.Visible = true;
            // Assigning Parent already puts the box inside the PropertyBox. The constructor's
            // Controls.Add then finds it already present.
            thisBox.Parent = parent;
            thisBox.Text = "Output SRS";

            //locate it
            thisBox.Top = 2 * this.subBoxVGap;
            thisBox.Left = this.subBoxMargin;

            //add options within it
            rbUtm = new System.Windows.Forms.RadioButton();
            rbPoly = new System.Windows.Forms.RadioButton();
            rbInput = new System.Windows.Forms.RadioButton();

            RadioButton utm = rbUtm;
            RadioButton poly = rbPoly;
            RadioButton inputSRS = rbInput;

            // The buttons are first parented to the outer box and then moved into thisBox by
            // Controls.Add. A control has only one parent, so they end up in the SRS box. That box
            // is their radio group, which keeps these three exclusive of the buttons in the other
            // sub boxes.
            utm.Parent = parent;
            poly.Parent = parent;
            inputSRS.Parent = parent;

            thisBox.Controls.Add(utm);
            thisBox.Controls.Add(poly);
            thisBox.Controls.Add(inputSRS);

            utm.Text = "UTM + Input Datum";
            poly.Text = "Polyconic + Input Datum";
            inputSRS.Text = "Input SRS (Datum or Datum+Projection)";

            utm.Left = poly.Left = inputSRS.Left = this.buttonLeftMargin;
            // Buttons stack downward. Each Top is the previous Bottom plus 1 px, and Bottom
            // already reflects AutoSize.
            utm.Top = this.topButtonVgap;
            poly.Top = utm.Bottom + this.interButtonVgap;
            inputSRS.Top = poly.Bottom + this.interButtonVgap;

            poly.AutoSize = inputSRS.AutoSize = utm.AutoSize = true;

            //register self to receive changed boxes
            utm.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);
            poly.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);
            inputSRS.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);

            //set default and defaults of parameters
            inputSRS.Checked = true;
            this.propertySuite.srsType = SRStype.userSRS;

            //resize and return the widget
            thisBox.Width = subBoxWidth;
            // The height leaves topButtonVgap (20 px) of padding below the last button.
            thisBox.Height = inputSRS.Bottom + topButtonVgap;
            return thisBox;
        }

        /// <summary>
        /// Shared handler. On each change it copies the newly checked choice into propertySuite.
        /// Unchecking fires the event too, and those calls are ignored so that a group's value is
        /// set only once per change.
        /// </summary>
        void Rb_CheckedChanged(object sender, EventArgs e)
        {
            //the shared event handler dialogs sender object to first figure out which designator to update
            RadioButton button = (RadioButton)sender;

            if (button.Checked)
            {
                if (button == rbDeflate)
                    this.propertySuite.compression = Compression.DEFLATE;
                else if (button == rbJpeg)
                    this.propertySuite.compression = Compression.JPEG;
                else if (button == rbNone)
                    this.propertySuite.compression = Compression.NONE;
                else if (button == rbGCP)
                    this.propertySuite.outputType = OutputType.gcp;
                else if (button == rbWarp)
                    this.propertySuite.outputType = OutputType.warped;
                else if (button == rbUtm)
                    this.propertySuite.srsType = SRStype.utm;
                else if (button == rbPoly)
                    this.propertySuite.srsType = SRStype.poly;
                else if (button == rbInput)
                    this.propertySuite.srsType = SRStype.userSRS;
                else if (button == rbOverviews)
                    this.propertySuite.overviews = true;
                else if (button == rbNoOverviews)
                    this.propertySuite.overviews = false;
            }
        }



        /// <summary>
        /// Produce widgets that control output image type
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public GroupBox MakeTypeBox(GroupBox parent)
        {
            //make a new group box of class GroupBox
            this.gbType = new GroupBox();

            //initialize with the argument parent and give it a header name
            GroupBox thisBox = this.gbType;
            thisBox.Parent = parent;
            thisBox.Text = "Output Image Type";

            //locate it
            thisBox.Top = this.gbSRS.Bottom + this.subBoxVGap;
            thisBox.Left = this.subBoxMargin;

            //add options within it
            rbWarp = new System.Windows.Forms.RadioButton();
            rbGCP = new System.Windows.Forms.RadioButton();
            RadioButton warped = rbWarp;
            RadioButton GCPs = rbGCP;

            //add options within it
            warped.Parent = parent;
            GCPs.Parent = parent;

            warped.Text = "Warped/Projected to SRS";
            GCPs.Text = "Raw scan with GCPs";

            warped.Left = GCPs.Left = this.buttonLeftMargin;
            warped.Top = this.topButtonVgap;
            GCPs.Top = warped.Bottom + this.interButtonVgap;

            warped.AutoSize = GCPs.AutoSize = true;

            
            //now that box is long enough put it in
            thisBox.Controls.Add(warped);
            thisBox.Controls.Add(GCPs);
            warped.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);
            GCPs.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);

            //set default and defaults of parameters
            GCPs.Checked = true;
            this.propertySuite.outputType = OutputType.gcp;

            //resize and return the widget
            thisBox.Width = subBoxWidth;
            thisBox.Height = GCPs.Bottom + topButtonVgap;
            return thisBox;
        }


        /// <summary>
        /// Produce widgets that control output image compression
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public GroupBox MakeCompressionBox(GroupBox parent)
        {
            //make a new group box of class GroupBox
            this.gbCompression = new GroupBox();

            //initialize with the argument parent and give it a header name
            GroupBox thisCompressionBox = this.gbCompression;
            thisCompressionBox.Parent = parent;
            thisCompressionBox.Text = "Compression";

            //locate it
            thisCompressionBox.Top = this.gbType.Bottom + this.subBoxVGap;
            thisCompressionBox.Left = this.subBoxMargin;

            //add options within it
            rbDeflate = new System.Windows.Forms.RadioButton();
            rbJpeg = new System.Windows.Forms.RadioButton();
            rbNone = new System.Windows.Forms.RadioButton();
            RadioButton deflate = rbDeflate;
            RadioButton jpeg = rbJpeg;
            RadioButton none = rbNone;

            //add options within it
            deflate.Parent = parent;
            jpeg.Parent = parent;
            none.Parent = parent;

            deflate.Text = "Deflate (png/zip) Lossless";
            // The quality figure in this label is text only. Nothing in this box sets it.
            jpeg.Text = "Jpeg (Quality = 75) Lossy";
            none.Text = "None";

            jpeg.Left = none.Left = deflate.Left = this.buttonLeftMargin;

            deflate.Top = this.topButtonVgap;
            jpeg.Top = deflate.Bottom + this.interButtonVgap;
            none.Top = jpeg.Bottom + this.interButtonVgap;

            deflate.AutoSize = jpeg.AutoSize = none.AutoSize = true;

            //now that box is long enough put it in
            thisCompressionBox.Controls.Add(deflate);
            thisCompressionBox.Controls.Add(jpeg);
            thisCompressionBox.Controls.Add(none);
            deflate.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);
            jpeg.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);
            none.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);

            //set default and defaults of parameters
            none.Checked = true;
            this.propertySuite.compression = Compression.NONE;

            //resize and return the widget
            thisCompressionBox.Width = subBoxWidth;
            thisCompressionBox.Height = none.Bottom + topButtonVgap;
            return thisCompressionBox;
        }


        /// <summary>
        /// Produce widgets that control inclusion or not of lower-resolution views of output image
        /// "pyramids". Use of lower resolution views allows software to prepare lower resolution
        /// displays while panning and zooming so that the corresponding full resolution data is
        /// available for actual presentation.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public GroupBox MakeOverViewBox(GroupBox parent)
        {
            //make a new group box of class GroupBox
            this.gbOverView = new GroupBox();

            //initialize with the argument parent and give it a header name
            GroupBox thisBox = this.gbOverView;
            thisBox.Parent = parent;
            thisBox.Text = "Overviews";

            //locate it
            thisBox.Top = this.gbCompression.Bottom + this.subBoxVGap;
            thisBox.Left = this.subBoxMargin;

            //add options within it
            rbOverviews = new System.Windows.Forms.RadioButton();
            rbNoOverviews = new System.Windows.Forms.RadioButton();
            RadioButton yesPyramids = rbOverviews;
            RadioButton noPyramids = rbNoOverviews;

            //add options within it
            yesPyramids.Parent = parent;
            noPyramids.Parent = parent;

            yesPyramids.Text = "Yes";
            noPyramids.Text = "No";

            yesPyramids.Left = noPyramids.Left = this.buttonLeftMargin;
            yesPyramids.Top = this.topButtonVgap;
            noPyramids.Top = yesPyramids.Bottom + this.interButtonVgap;

            yesPyramids.AutoSize = noPyramids.AutoSize = true;

            //now that box is long enough put it in
            thisBox.Controls.Add(yesPyramids);
            thisBox.Controls.Add(noPyramids);
            yesPyramids.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);
            noPyramids.CheckedChanged += new System.EventHandler(Rb_CheckedChanged);

            //set default and defaults of parameters
            noPyramids.Checked = true;
            this.propertySuite.overviews = false;

            //resize and return the widget
            thisBox.Width = subBoxWidth;
            thisBox.Height = noPyramids.Bottom + topButtonVgap;
            return thisBox;
        }
    }
}
