/*
 * Shows a search report with a swatch of the collar color, sizes the window to the report text,
 * and on OK tells the parent form whether to show this dialog again. The constructor must set the
 * text and color before PositionComponents, which measures the text and prints the color's RGB
 * values.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QUADG
{
    public partial class NeatLineResults : Form
    {
        private FRM_MainForm thisParent;

        public NeatLineResults(FRM_MainForm ThisParent, string SearchReport, Color CollarColor, bool DarkCollar)
        {
            InitializeComponent();
            thisParent = ThisParent;
            LBL_SearchReport.Text = SearchReport;
            PB_CollarColor.BackColor = CollarColor;
            PositionComponents();
            // Runs after layout, so a dark collar only hides the label and swatch without changing
            // the window size.
            LBL_CollarColor.Visible = PB_CollarColor.Visible = !DarkCollar;
        }

        private void PositionComponents()
        {
            int Pad = 15;

            Size SZ = TextRenderer.MeasureText(LBL_SearchReport.Text, this.Font);
            LBL_SearchReport.Height = SZ.Height;  // Avoids textbox that's too small

            // Height is seven pads plus the label, checkbox and button heights; with a 13-pixel
            // report line this is 105 + 13 + CheckBox + Button.
            this.ClientSize = new Size(Pad + SZ.Width + Pad, Pad + LBL_SearchReport.Height + Pad + CB_NeverAgain.Height + Pad + BTN_OK.Height + 2 * Pad);

            PB_CollarColor.Top = Pad;
            LBL_SearchReport.Top = Pad;
            CB_NeverAgain.Top = LBL_SearchReport.Bottom + Pad;
            BTN_OK.Top = CB_NeverAgain.Bottom + Pad;

            if (LBL_SearchReport.Text.Contains("Drag"))
            {
                LBL_CollarColor.Top = (int)(0.55 * ClientSize.Height);
            }
            else
            {
                LBL_CollarColor.Top = (int)(0.5 * ClientSize.Height);
            }
            LBL_CollarColor.Left = (int)(0.5 * ClientSize.Width);

            LBL_CollarColor.Text = "Collar Color: (" + PB_CollarColor.BackColor.R.ToString() + "," + PB_CollarColor.BackColor.G.ToString() + "," + PB_CollarColor.BackColor.B.ToString() + ")";

            // Overrides the top set earlier, so the swatch always sits one pad below the collar
            // label.
            PB_CollarColor.Top = LBL_CollarColor.Bottom + Pad;
            PB_CollarColor.Left = (int)(0.6 * ClientSize.Width);
        }

        private void BTN_OK_Click(object sender, EventArgs e)
        {
            // A checked box sets the flag false.
            thisParent.showNeatLineResults = !CB_NeverAgain.Checked;
            DialogResult = DialogResult.OK;
        }

        private void CB_NeverAgain_CheckedChanged(object sender, EventArgs e)
        {
            BTN_OK.Focus();
        }

    }
}
