using System;

using System.Windows.Forms;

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
            // Visual styles and text rendering must be set before the first control is created, so
            // these calls stay ahead of constructing the main form.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Run blocks until the main form closes. The STAThread attribute on Main is required
            // because Windows Forms dialogs and the clipboard need a single-threaded apartment.
            Application.Run(new FRM_MainForm());
        }
    }
}
