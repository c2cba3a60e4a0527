/*
 * Runs one export end to end on a synthetic three-row scan, then checks what it left on disk with
 * GDAL. The first lambda calls the form's handlers in pipeline order: CSV batch load, corner
 * finding, window search, fit, output choice, export. The second lambda configures three output
 * suites on the SuiteForm. Values held by the form are copied into locals inside the lambda so the
 * file checks can compare against them afterwards. GdalInfo runs the gdalinfo tool and returns its
 * printed report.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSGeo.GDAL;
using OSGeo.OSR;
using Xunit;

namespace QUADG.Tests
{
    /// <summary>
    /// Export on a fitted scan: the batch of GDAL tools the program writes and runs through the
    /// command processor, the transform file, and the QA check of the output.
    /// </summary>
    public class ExportTests
    {
        [Fact]
        public void ExportWritesEachSuitesGeoTiffTheTransformFileAndTheVerifyImage()
        {
            // A space in the folder, as in "My Documents", goes through the batch's quoting.
            string dir = Path.Combine(Path.GetTempPath(), "QuadG.Export", "scans here");
            // Deleting the folder from an earlier run keeps the later Assert.Single on transform
            // files from counting an old file.
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            Sheet sheet = new Sheet { Rows = 3 };
            Scans.Make(dir, sheet);
            string csv = Scans.WriteCsv(Path.Combine(dir, "batch.csv"), Scans.CsvRow(sheet));
            SpatialReference inputSrs = null;
            double[] qaErrors = null;
            Ui.Run(messages =>
            {
                FRM_MainForm form = Ui.MainForm();
                form.sourceImageDirectory = dir;
                // Error, GCP text and output files all go to one folder, so every file the asserts
                // look for sits under outDir.
                form.errorDirectory = form.GCPtextDirectory = form.outputImageDirectory = outDir;
                form.showNeatLineResults = false;
                Ui.Set(form, "scanListArray", new ArrayList());
                Ui.Call(form, "LoadCsvBatch", csv);
                // The batch's first entry is replaced by what ReconcileElements returns for it
                // before FillFileListBox lists it.
                Ui.Get<ArrayList>(form, "scanListArray")[0] = form.ReconcileElements(1, (XmlScanNode)Ui.Get<ArrayList>(form, "scanListArray")[0]);
                Ui.Call(form, "FillFileListBox");
                Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
                Ui.Call(form, "BTN_FindWindows_Click", form, EventArgs.Empty);
                // BTN_SearchWindows_Click is given the button itself as sender, where the other
                // handlers get the form.
                Ui.Call(form, "BTN_SearchWindows_Click", Ui.Get<Button>(form, "BTN_SearchWindows"), EventArgs.Empty);
                Ui.Call(form, "BTN_Fit_Click", form, EventArgs.Empty);
                Ui.Call(form, "BTN_ChangeOutput_Click", form, EventArgs.Empty);
                // The transforms file is later expected to end in .csv, matching this choice.
                Ui.Get<RadioButton>(form, "RBN_CSV_Output").Checked = true;
                // The count is taken after setup, so only messages added by the export itself fail
                // the next assert.
                int shown = messages.Count;
                // A locale whose decimal separator is a comma.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                // The export runs with a comma as decimal separator, where culture-sensitive
                // number formatting would split values across fields of the comma-separated
                // transform file checked at the end.
                Ui.Call(form, "BTN_Export_Click", form, EventArgs.Empty);
                // On failure, the message joins every collected message with the output box text.
                Assert.True(messages.Count == shown, string.Join("\n", messages) + Ui.Get<TextBox>(form, "TBX_Output").Text);
                Assert.Contains("All done with scan.tif", Ui.Get<TextBox>(form, "TBX_Output").Text);
                // Cloning copies the user SRS out of the form so the input-suite file can be
                // compared with it after the lambda returns.
                inputSrs = Ui.Get<SpatialReference>(form, "userSRS").Clone();
                // Every mark's GeoTiffError is kept, and the assert near the end requires each one
                // to be below 2.
                qaErrors = form.controlMarks.Cast<CMark>().Select(m => m.GeoTiffError).ToArray();
            }, (dialog, text) =>
            {
                // Returns false whenever text is set; only the call without text is handled, as
                // the SuiteForm.
                if (text != null)
                    return false;
                // Three suites: UTM warped with DEFLATE and overviews, polyconic with control
                // points in JPEG, and the input SRS warped without compression.
                SuiteForm suites = (SuiteForm)dialog;
                // After two adds, the first three property boxes exist, one per suite.
                Ui.Call(suites, "BTN_AddSuite_Click", suites, EventArgs.Empty);
                Ui.Call(suites, "BTN_AddSuite_Click", suites, EventArgs.Empty);
                PropertyBox[] b = suites.propertyBoxes.Take(3).ToArray();
                b[0].rbUtm.Checked = b[0].rbWarp.Checked = b[0].rbDeflate.Checked = b[0].rbOverviews.Checked = true;
                b[1].rbPoly.Checked = b[1].rbGCP.Checked = b[1].rbJpeg.Checked = b[1].rbNoOverviews.Checked = true;
                b[2].rbInput.Checked = b[2].rbWarp.Checked = b[2].rbNone.Checked = b[2].rbNoOverviews.Checked = true;
                Ui.Call(suites, "BTN_OK_Click", suites, EventArgs.Empty);
                return true;
            });

            // Each file name joins the scan name with the suite's projection, compression,
            // overview and GCP tags; the uncompressed input-SRS suite gets only scan_ProjCS.
            string utm = Path.Combine(outDir, "scan_UTM_Deflate_OV.tif"), poly = Path.Combine(outDir, "scan_Polyconic_JPEG_GCP.tif"),
                   input = Path.Combine(outDir, "scan_ProjCS.tif");
            string info = GdalInfo(utm);
            Assert.Contains("COMPRESSION=DEFLATE", info);
            Assert.Contains("Overviews:", info);
            Assert.Contains("COMPRESSION=JPEG", GdalInfo(poly));
            // gdalinfo prints an Overviews line only when a file has overviews, so the
            // no-overviews suite is checked by its absence.
            Assert.DoesNotContain("Overviews", GdalInfo(poly));
            Assert.DoesNotContain("COMPRESSION", GdalInfo(input));

            // The sheet's corner degrees are in NAD27; its centre is projected into NAD27 UTM zone
            // 11 to find where the cross should fall.
            SpatialReference nad27 = new SpatialReference(null), utm11 = new SpatialReference(null);
            nad27.SetFromUserInput("EPSG:4267");
            utm11.SetFromUserInput("EPSG:26711");
            using (Dataset d = Gdal.Open(utm, Access.GA_ReadOnly))
            {
                // IsSame returns 1 when both systems match.
                Assert.Equal(1, new SpatialReference(d.GetProjection()).IsSame(utm11));
                // The centre cross lies where its projected coordinates put it.
                double[] p = { (sheet.West + sheet.East) / 2, (sheet.South + sheet.North) / 2 }, gt = new double[6];
                new CoordinateTransformation(nad27, utm11).TransformPoint(p);
                d.GetGeoTransform(gt);
                // Pixel column and row from the geotransform: u = (E - gt[0]) / gt[1] and v = (N -
                // gt[3]) / gt[5]; gt[5] is negative for north-up, e.g. gt[3] = 3780000, gt[5] =
                // -2, N = 3779000 gives v = 500.
                double u = (p[0] - gt[0]) / gt[1], v = (p[1] - gt[3]) / gt[5];
                // The 31 by 31 window starts 15 pixels before the truncated position, which puts u
                // and v near its centre.
                int x0 = (int)u - 15, y0 = (int)v - 15;
                byte[] pixels = new byte[31 * 31];
                // The last argument, 31, is the byte spacing between rows, so pixel i lies at
                // column i % 31 and row i / 31.
                d.GetRasterBand(1).ReadRaster(x0, y0, 31, 31, pixels, 31, 31, 1, 31);
                double sum = 0, su = 0, sv = 0;
                // Only dark pixels below 128 count, each weighted by 255 minus its value and
                // placed at its pixel centre; a value of 0 at i = 32 adds weight 255 at (x0 + 1.5,
                // y0 + 1.5).
                for (int i = 0; i < pixels.Length; i++)
                    if (pixels[i] < 128)
                    {
                        sum += 255 - pixels[i];
                        su += (255 - pixels[i]) * (x0 + i % 31 + 0.5);
                        sv += (255 - pixels[i]) * (y0 + i / 31 + 0.5);
                    }
                // The weighted centroid of the dark pixels must lie within 1.5 pixels of the
                // projected centre on both axes.
                Assert.True(Math.Abs(su / sum - u) < 1.5 && Math.Abs(sv / sum - v) < 1.5, string.Format("cross at {0:F1},{1:F1}, expected {2:F1},{3:F1}", su / sum, sv / sum, u, v));
            }
            using (Dataset d = Gdal.Open(poly, Access.GA_ReadOnly))
            {
                Assert.Equal(9, d.GetGCPCount());
                // GCPs carry their own SRS, so it is read from GetGCPProjection rather than
                // GetProjection.
                SpatialReference srs = new SpatialReference(d.GetGCPProjection());
                Assert.Equal("Polyconic", srs.GetAttrValue("PROJECTION", 0));
                Assert.Equal("NAD27", srs.GetAttrValue("GEOGCS", 0));
            }
            using (Dataset d = Gdal.Open(input, Access.GA_ReadOnly))
            {
                // inputSrs was cloned from the form's userSRS during the export.
                Assert.Equal(1, new SpatialReference(d.GetProjection()).IsSame(inputSrs));
                // The QA check stamped the file it checked.
                Assert.Contains("TIFFTAG_SOFTWARE=QUAD-G+", d.GetMetadata(""));
            }
            // The QA check found every mark of the last output within a pixel or two.
            Assert.All(qaErrors, e => Assert.True(e < 2, "QA error " + e));
            Assert.True(File.Exists(Path.Combine(outDir, "scan_ProjCS_Verify.png")));

            string[] transforms = Directory.GetFiles(outDir, "Quad-G_Transforms_*");
            // Only one transforms file is allowed.
            Assert.Single(transforms);
            Assert.EndsWith(".csv", transforms[0]);
            string[] rows = File.ReadAllLines(transforms[0]);
            Assert.Contains("Lon9,Lat9,U9,V9", rows[0]);
            // The row opens with the quoted scan name, two null fields, then 9, 9 and 0.
            Assert.StartsWith("\"scan.tif\",null,null,9,9,0,", rows[1]);
            // The nine lon/lat pairs step 0.0625 degrees from the south-west corner; r = 1, c = 2
            // expects West + 0.125 and South + 0.0625, each with a comma on both sides.
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    Assert.Contains("," + (sheet.West + c * 0.0625) + "," + (sheet.South + r * 0.0625) + ",", rows[1]);
        }

        static string GdalInfo(string file)
        {
            Assert.True(File.Exists(file), file + " missing");
            // The path is quoted because the folder name holds a space, and standard output is
            // redirected so the report can be read.
            ProcessStartInfo info = new ProcessStartInfo("gdalinfo", "\"" + file + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                // Reading all output before WaitForExit keeps a full pipe buffer from blocking
                // both processes.
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return text;
            }
        }
    }
}
