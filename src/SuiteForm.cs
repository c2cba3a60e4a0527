using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUADG
{
    /// <summary>
    /// This class is the form to contain a set of suite forms, limited to maxFiles (4) of them.
    /// </summary>
    public partial class SuiteForm : Form
    {
        /// <summary>
        /// The main form is told to refresh its output label whenever OK rebuilds propertysuites.
        /// </summary>
        public FRM_MainForm thisParent;
        public List<PropertyBox> propertyBoxes;
        /// <summary>
        /// Rebuilt on every OK from the checked boxes, with duplicates left out. Its indexes need
        /// not match positions in propertyBoxes when some boxes are unchecked or duplicated.
        /// </summary>
        public List<PropertySuite> propertysuites;
        public int maxFiles;
        /// <summary>
        /// Set by ShowActiveBoxes to the number of boxes created, not the number in use.
        /// </summary>
        public int nFiles;

        //Environment for Laying out widgets
        int subBoxVGap;
        int subBoxWidth;
        int subBoxLeft;
        int subBoxMargin;
        int interBoxGap;

        int SRSBottom;
        int TypeBottom;
        int CompressionBottom;
        int OverlayBottom;
        public int buttonLeftMargin;
        public int interButtonVgap;
        public int topButtonVgap;

        public SuiteForm(FRM_MainForm Parent)
        {
            InitializeComponent();
            thisParent = Parent;
            maxFiles = 4;
            nFiles = 1;
            subBoxVGap = 15;
            subBoxWidth = 225;
            subBoxLeft = 10;
            subBoxMargin = 20;
            interBoxGap = 25;
            
            buttonLeftMargin = 10;
            interButtonVgap = 1;
            topButtonVgap = 20;

            propertyBoxes = new List<PropertyBox>();
            // The dialog always starts with at least one box, so propertyBoxes[0] exists for the
            // sizing below.
            AddSuite();   //always one initial one

            this.BTN_OK.Top = this.BTN_AddSuite.Top = (propertyBoxes[0].Bottom + 20);
            // The client width is the first box's Right plus a 25 px margin. For example, Left 25
            // plus Width 250 gives Right 275, so the width is 300.
            this.ClientSize = new Size(propertyBoxes[0].Right + interBoxGap, BTN_OK.Bottom + 20);
            this.BTN_OK.Left = this.Width / 2 - this.BTN_OK.Width / 2;

            //automatically fall through the initial suite
            BTN_OK_Click(null, null);
        }


        private void BTN_AddSuite_Click(object sender, EventArgs e)
        {
            // Creation stops at maxFiles (4). Clicks after that only refresh the layout.
            if (propertyBoxes.Count < maxFiles)
            {
                this.AddSuite();
            }
            ShowActiveBoxes();
        }


        private void AddSuite()
        {
            // Numbering is 1-based and taken from the count before this box is added.
            PropertyBox suite = new PropertyBox(this, (propertyBoxes.Count + 1));

            //the only unusual behavior is that he groupbox must be placed in THIS parent
            this.Controls.Add(suite);

            //it's location is immediately to the right of the last one, and 20 pixels down
            if (propertyBoxes.Count > 0)
            {
                // Boxes run left to right with a 25 px gap. For example, a first box ending at 275
                // puts the second at Left 300.
                suite.Left = propertyBoxes[propertyBoxes.Count - 1].Right + this.interBoxGap;
            }
            else
            {
                suite.Left = this.interBoxGap;
            }
            suite.Top = 20;

            //by making , it will appear,
            suite.Visible = true;
            propertyBoxes.Add(suite);
        }



        /// <summary>
        /// Runs each time the dialog is shown or hidden, so the size and the Add button state are
        /// refreshed on every showing.
        /// </summary>
        private void SuiteForm_VisibleChanged(object sender, EventArgs e)
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            ShowActiveBoxes();
        }


        /// <summary>
        /// This handle a click on the OK button
        /// Each PropertyBox whose use checkbox is checked is turned into a PropertySuite from its
        /// checked radio buttons. A suite that duplicates an earlier one is not included.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BTN_OK_Click(object sender, EventArgs e)
        {
            this.propertysuites = new List<PropertySuite>();
            int k = 0;
            // k counts every box, checked or not, so messages refer to the number shown in the box
            // title. boxNumbers holds that number for each suite included.
            List<int> boxNumbers = new List<int>();
            foreach (PropertyBox p in this.propertyBoxes)
            {
                k++;
                if (p.cbUseProperties.Checked)
                {
                    PropertySuite thisPs = new PropertySuite();

                    //check compression
                    if (p.rbDeflate.Checked) { thisPs.compression = Compression.DEFLATE; }
                    if (p.rbJpeg.Checked) { thisPs.compression = Compression.JPEG; }
                    if (p.rbNone.Checked) { thisPs.compression = Compression.NONE; }

                    //check SRS
                    if (p.rbPoly.Checked) { thisPs.srsType = SRStype.poly; }
                    if (p.rbInput.Checked) { thisPs.srsType = SRStype.userSRS; }
                    if (p.rbUtm.Checked) { thisPs.srsType = SRStype.utm; }

                    //check output type
                    if (p.rbGCP.Checked) { thisPs.outputType = OutputType.gcp; }
                    if (p.rbWarp.Checked) { thisPs.outputType = OutputType.warped; }

                    //check overview
                    if (p.rbOverviews.Checked) { thisPs.overviews = true; }
                    if (p.rbNoOverviews.Checked) { thisPs.overviews = false; }

                    //Now there's a check to see if this exact propertty suite has already been used.
                    int dupIndex = this.DupWith(thisPs);

                    //Either use, or debug about not usingthis suite.
                    if (dupIndex < 0)
                    {
                        propertysuites.Add(thisPs);
                        boxNumbers.Add(k);
                    }
                    else
                    {
                        MessageBox.Show("Suite " + k + " duplicates suite " + boxNumbers[dupIndex] + ", won't include.");
                    }

                }

            }
            // Notifies the main form before the dialog closes, including on the automatic call
            // from the constructor.
            this.thisParent.UpdateOutputLabel();

            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// This verifies that a given PropertySuite object is different from any in an existing list
        /// </summary>
        /// <param name="Ps"></param>
        /// <returns></returns>
        private int DupWith(PropertySuite Ps)
        {
            for (int k = 0; k < this.propertysuites.Count; k++)
            {
                PropertySuite ps = this.propertysuites[k];
                if ((ps.compression == Ps.compression)
                    && (ps.outputType == Ps.outputType)
                    && (ps.overviews == Ps.overviews)
                    && (ps.srsType == Ps.srsType))
                {
                    return k; //if true returns the duplicated entry's index
                }
            }
            return -1; //returned if loop ends
        }


        public void ShowActiveBoxes()
        {
            this.nFiles = this.propertyBoxes.Count;
            for (int k = 0; k < this.nFiles; k++)
            {
                // Boxes at or beyond maxFiles are hidden rather than removed.
                if (k < this.maxFiles)
                {
                    this.propertyBoxes[k].Visible = true;
                }
                else //supports incrementing maxFiles after dialog started
                {
                    this.propertyBoxes[k].Visible = false;
                }
            }

            if (nFiles > 0)
            {
                // The width follows the rightmost box, and the height keeps 20 px below the
                // buttons.
                this.ClientSize = new Size(this.propertyBoxes[this.nFiles-1].Right + this.interBoxGap, this.BTN_OK.Bottom + 20);
            }
            // The buttons are centred as a pair with 40 px between them. For example, a client
            // width of 300 puts OK at 55 and Add at 170.
            this.BTN_OK.Left = this.ClientSize.Width / 2 - this.BTN_OK.Width - 20;
            this.BTN_AddSuite.Left = this.ClientSize.Width / 2 + 20;
            // The Add button is disabled once maxFiles boxes exist.
            this.BTN_AddSuite.Enabled = (this.nFiles < this.maxFiles) ? true : false;

        }


    }
}
