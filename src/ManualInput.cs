/*
 * Lets the user edit one XmlScanNode in a dialog. The constructor copies the node's string fields
 * into the text boxes. The OK handler checks the boxes one at a time in a fixed order and writes
 * each value that passes back onto the same node. At the first value that fails, it shows a
 * message, focuses that box and returns. KeyPress handlers block non-digit characters in the
 * numeric boxes before the OK checks run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace QUADG
{
    public partial class ManualInput : Form
    {
        private FRM_MainForm thisParent;
        
        public bool canceled;

        /// <summary>
        /// Edited in place, so the caller reads its results from this same object. A failed check
        /// leaves fields assigned by earlier checks already changed on the node.
        /// </summary>
        public XmlScanNode node;

        /// <summary>
        /// Prefix joined directly to the typed file name when checking that the scan exists; it may
        /// or may not end with a backslash.
        /// </summary>
        public string sourceImageDirectory;
        

        public ManualInput(FRM_MainForm Thisparent, XmlScanNode Node, string imageDirectory)
        {
            thisParent = Thisparent;

            node = Node;

            sourceImageDirectory = imageDirectory;

            InitializeComponent();

            // A node with no file name leaves every box empty, as for a new entry.
            if (node.fileName != null)
            {

                TBX_ScanFile.Text = node.fileName;

                TBX_TickLength.Text = node.markTicLength;

                TBX_TickWidth.Text = node.markTicWidth;

                TBX_LatSpacing.Text = node.markLatSpacing;

                TBX_LonSpacing.Text = node.markLonSpacing;

                // The flag is stored as "True" or "False", so looking for a "T" in upper case
                // tells them apart: "FALSE" has no T.
                CB_PerimeterMarksOnly.Checked = node.perimeterMarksOnly.ToUpper().Contains("T");

                TBX_Rows.Text = node.markRows;

                TBX_Columns.Text = node.markCols;

                TBX_SRS.Text = node.SRS;

                TBX_Latitude.Text = node.south;

                TBX_Longitude.Text = node.east;

                TBX_QuadName.Text = node.mapName;

                // The node keeps the scale as text such as "1:24000"; the parent parses it and the
                // box shows only the rounded denominator, which OK prefixes with "1:" again.
                double scale;
                Thisparent.ParseMapScale(node.mapScale, out scale);
                TBX_MapScale.Text = Math.Round(scale).ToString();

                // "0" means the resolution is read from the image file; OK maps any text
                // containing "from" or "file" back to "0".
                if (node.resolution == "0")
                    TBX_Resolution.Text = "0 (From File)";
                else TBX_Resolution.Text = node.resolution;
            }

            TBX_ScanFile.Focus();
        }

        private void BTN_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel; 
        }

        private void BTN_OK_Click(object sender, EventArgs e)
        {
            // Both joins are tried so the check works whether or not the directory string ends
            // with a separator.
            if (System.IO.File.Exists(sourceImageDirectory + TBX_ScanFile.Text) ||
                System.IO.File.Exists(sourceImageDirectory + "\\" + TBX_ScanFile.Text))
                node.fileName = TBX_ScanFile.Text;
            else
            {
                MessageBox.Show("Scan file does not exist.");
                TBX_ScanFile.Focus();
                return;
            }

            // CheckControlMarkSize returns -1 for empty or unparsable text, so this accepts only a
            // positive number, with or without a unit suffix.
            if (CheckControlMarkSize(TBX_TickLength.Text) > 0)
                node.markTicLength = TBX_TickLength.Text;
            else
            {
                MessageBox.Show("Invalid mark tick length.");
                TBX_TickLength.Focus();
                return;
            }

            if (CheckControlMarkSize(TBX_TickWidth.Text) > 0)
                node.markTicWidth = TBX_TickWidth.Text;
            else
            {
                MessageBox.Show("Invalid mark tick width.");
                TBX_TickWidth.Focus();
                return;
            }

            // Spacings go through the same degree conversion as the coordinates and must come out
            // above zero.
            if (DMSDD.ToDD(TBX_LatSpacing.Text)>0)             
                node.markLatSpacing = TBX_LatSpacing.Text;
            else
            {
                MessageBox.Show("Invalid control mark latitude spacing.");
                TBX_LatSpacing.Focus();
                return;
            }

            if (DMSDD.ToDD(TBX_LonSpacing.Text)>0)
                node.markLonSpacing= TBX_LonSpacing.Text;
            else
            {
                MessageBox.Show("Invalid control mark longitude spacing.");
                TBX_LonSpacing.Focus();
                return;
            }

            // Rows and columns are checked together, so focus goes to Rows even when only Columns
            // is bad.
            if (CheckForPositiveInt(TBX_Rows.Text) && CheckForPositiveInt(TBX_Columns.Text))
            {
                node.markRows = TBX_Rows.Text;
                node.markCols = TBX_Columns.Text;
            }
            else
            {
                MessageBox.Show("Invalid row and/or column number.");
                TBX_Rows.Focus();
                return;
            }

            if (TBX_SRS.Text!="")
                node.SRS = TBX_SRS.Text;
            else
            {
                MessageBox.Show("Datum is missing.");
                TBX_SRS.Focus();
                return;
            }

            // A latitude from -90 to 90 passes.
            if (DMSDD.ToDD(TBX_Latitude.Text) >= -90 && DMSDD.ToDD(TBX_Latitude.Text) <= 90)
                node.south = TBX_Latitude.Text;
            else
            {
                MessageBox.Show("Invalid latitude.");
                TBX_Latitude.Focus();
                return;
            }

            if (DMSDD.ToDD(TBX_Longitude.Text) >= -180)
                node.east = TBX_Longitude.Text;
            else
            {
                MessageBox.Show("Invalid longitude.");
                TBX_Longitude.Focus();
                return;
            }

            // Checked before parsing so the "0 (From File)" text the constructor shows passes as
            // zero.
            if (TBX_Resolution.Text.ToLower().Contains("from") || TBX_Resolution.Text.ToLower().Contains("file"))
            {
                node.resolution="0";
            }
            else
            {
                int resolutionValue;

                // A parse failure or overflow sets -1, so it joins negative values in the single
                // error branch below; zero passes and is stored as "0".
                try
                {
                    resolutionValue = Convert.ToInt32(TBX_Resolution.Text);
                    if (resolutionValue >= 0)
                        node.resolution = resolutionValue.ToString();
                }
                catch { resolutionValue = -1; }

                if (resolutionValue < 0)
                {
                    MessageBox.Show("Scan resolution must be positive. " +
                        "\nEnter in pixels/inch (e.g., \"300\", \"500\", etc.)." +
                        "\nOr enter 0 to acquire from scan image file");
                    TBX_Resolution.Focus();
                    return;
                }
            }

            // CheckForPositiveInt has already parsed the text as a positive Int32, so these Int64
            // conversions cannot throw. Denominators above 250000 or at most 1000 need
            // confirmation, with No as the default button; for example 24000 is stored straight
            // away as "1:24000".
            if (CheckForPositiveInt(TBX_MapScale.Text))
            {
                if (Convert.ToInt64(TBX_MapScale.Text) > 250000)
                {
                    if (MessageBox.Show("Map scale is very small. Are you sure?", "",
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                                   == DialogResult.No)
                    {
                        TBX_MapScale.Focus();
                        return;
                    }
                    else
                        node.mapScale = "1:" + TBX_MapScale.Text;
                }
                else if (Convert.ToInt64(TBX_MapScale.Text) <= 1000)
                {
                    if (MessageBox.Show("Map scale is very large. Are you sure?", "",
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                                   == DialogResult.No)
                    {
                        TBX_MapScale.Focus();
                        return;
                    }
                    else
                        node.mapScale = "1:" + TBX_MapScale.Text;
                }
                else
                    node.mapScale = "1:" + TBX_MapScale.Text;
            }
            else
            {
                MessageBox.Show("Map scale must be positive.");
                TBX_MapScale.Focus();
                return;
            }

            if (CB_PerimeterMarksOnly.Checked)
                node.perimeterMarksOnly = "True";
            else node.perimeterMarksOnly = "False";

            node.mapName = TBX_QuadName.Text;

            // Only the southeast corner is taken from this dialog, so the opposite corner fields
            // are cleared on the node.
            node.north = node.west = null;

            //If I haven't dropped out, we're good
            node.valuesOk = true;

            // Setting DialogResult closes a form shown with ShowDialog; every early return above
            // leaves the dialog open for correction.
            DialogResult = DialogResult.OK; 
        }

        private void TBX_Latitude_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void TBX_Longitude_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void TBX_Rows_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace pass, so editing still works; every other key
            // that is not a digit is swallowed.
            if (!Char.IsControl(e.KeyChar))
            {
                if (!Regex.IsMatch(e.KeyChar.ToString(), @"\d+"))
                    e.Handled = true;
            }
        }

        private void TBX_Columns_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar))
            {
                if (!Regex.IsMatch(e.KeyChar.ToString(), @"\d+"))
                    e.Handled = true;
            }
        }

        private void TBX_Spacing_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar))
            {
                // Spacing also allows dots and spaces besides digits.
                if (e.KeyChar.ToString() != "." && e.KeyChar.ToString() != " ")
                {
                    if (!Regex.IsMatch(e.KeyChar.ToString(), @"\d+"))
                        e.Handled = true;
                }
            }
        }

        private void TBX_Size_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void TBX_Resolution_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void TBX_MapScale_KeyPress(object sender, KeyPressEventArgs e)
        {
            
            if (!Char.IsControl(e.KeyChar))
            {
                if (!Regex.IsMatch(e.KeyChar.ToString(), @"\d+"))
                    e.Handled = true;
            }

        }

        /// <summary>
        /// Returns the number in front of an optional unit suffix, or -1 when the text is empty or
        /// the prefix does not parse. It looks for "in", then "m", then "p". A match at position 0
        /// counts as none, so a value must come before its unit. Examples: "0.5in" gives 0.5, "2mm"
        /// cuts at the "m" and gives 2, "12" parses whole to 12, and "in" alone fails to parse and
        /// gives -1.
        /// </summary>
        private double CheckControlMarkSize(string SizeString)
        {
            if (SizeString.Length < 1)
                return -1;

            int index;

            index = SizeString.ToLower().IndexOf("in");

            if (index < 1)
                index = SizeString.ToLower().IndexOf("m");

            if (index < 1)
                index = SizeString.ToLower().IndexOf("p");

            if (index < 1)
                index = SizeString.Length;

            try
            {
                return Convert.ToDouble(SizeString.Substring(0,index));
            }
            catch { return -1; }
        }

        /// <summary>
        /// Returns false for empty text, text that is not a number, values that overflow Int32, and
        /// zero or negatives; for example "0" gives false and "3" gives true.
        /// </summary>
        public bool CheckForPositiveInt(String S)
        {
            if (S.Length < 1)
                return false;

            try
            {
                if ((Convert.ToInt32(S) > 0))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }   




    }

}
