/*
 * Checks the program's spatial code against GDAL's own command-line tools: spatial references
 * built from each form of batch SRS text, scan files read for size, resolution, palette and ground
 * control points, 3x3 smoothing, and control-mark projection. Tool runs an external program and
 * Numbers turns its printed output into doubles, which become the expected values. Tests that use
 * FRM_MainForm run inside Ui.Run and reach its private fields and methods through Ui.Set, Ui.Get
 * and Ui.Call. They set quadSouth, lonMid and UTMzone before calling MakeSRSs, whose spatial
 * references the later calls use.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using OSGeo.OSR;
using Xunit;

namespace QUADG.Tests
{
    public class SpatialTests
    {
        /// <summary>
        /// Writes input as one line to standard input when given, then closes standard input so a
        /// tool reading it sees its end. Returns standard output; a nonzero exit code fails the
        /// test with the tool's standard error text.
        /// </summary>
        static string Tool(string name, string args, string input = null)
        {
            ProcessStartInfo start = new ProcessStartInfo(name, args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process p = Process.Start(start))
            {
                if (input != null)
                    p.StandardInput.WriteLine(input);
                p.StandardInput.Close();
                // Standard output is read to its end before WaitForExit, so a tool that fills the
                // output pipe is not left blocked while the test waits for it.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, name + " " + args + ": " + p.StandardError.ReadToEnd());
                return output;
            }
        }

        static double[] Numbers(string line)
        {
            // gdaltransform prints as "-117.375 34 0", which gives [-117.375, 34, 0]; invariant
            // culture keeps the decimal point readable in any locale.
            return line.Split(new[] { ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        static string Proj4(SpatialReference srs)
        {
            // The PROJ.4 text lets tests check parameters by substring, such as "+proj=poly" or
            // "+lon_0=...".
            srs.ExportToProj4(out string proj4);
            return proj4;
        }

        [Fact]
        public void SpatialReferencesAreBuiltFromEachFormOfTheBatchSRS()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "quadg-srs")).FullName;
            // The .prj holds the WKT1 text of NAD27 / UTM zone 11N; MakeSRSs is later given only
            // its file name, after sourceImageDirectory is set to this folder.
            File.WriteAllText(Path.Combine(folder, "quad.prj"), Tool("gdalsrsinfo", "-o wkt1 EPSG:26711"));
            Ui.Run(messages =>
            {
                FRM_MainForm form = Ui.MainForm();
                form.sourceImageDirectory = folder;
                Ui.Set(form, "quadSouth", 34.0);
                // -117.4375 is the midpoint of -117.5 and -117.375, and it shows up as +lon_0 of
                // polySRS below.
                Ui.Set(form, "lonMid", -117.4375);
                Ui.Set(form, "UTMzone", 11);

                // "NAD27+poly" makes userSRS polyconic and also fills utmSRS, polySRS and
                // datumSRS, checked on the next lines.
                Assert.True((bool)Ui.Call(form, "MakeSRSs", "NAD27+poly"));
                Assert.Contains("+proj=poly", Proj4(form.userSRS));
                Assert.Contains("+proj=utm +zone=11", Proj4(Ui.Get<SpatialReference>(form, "utmSRS")));
                Assert.Contains("+lon_0=-117.4375", Proj4(Ui.Get<SpatialReference>(form, "polySRS")));
                Assert.Contains("+datum=NAD27", Proj4(Ui.Get<SpatialReference>(form, "datumSRS")));

                Assert.True((bool)Ui.Call(form, "MakeSRSs", "NAD27+utm"));
                Assert.Contains("+proj=utm +zone=11", Proj4(form.userSRS));

                Assert.True((bool)Ui.Call(form, "MakeSRSs", "EPSG:4267"));
                Assert.Equal(1, form.userSRS.IsGeographic());

                Assert.True((bool)Ui.Call(form, "MakeSRSs", "quad.prj"));
                Assert.Contains("+proj=utm +zone=11", Proj4(form.userSRS));
                // None of the four accepted forms showed a message box.
                Assert.Empty(messages);

                // An unknown datum name makes MakeSRSs return false and show a message rather than
                // throw.
                Assert.False((bool)Ui.Call(form, "MakeSRSs", "NOSUCHDATUM+utm"));
                Assert.Contains(messages, m => m.Contains("Can't decode input SRS"));
            });
        }

        [Fact]
        public void ScanFilesGiveTheirSizeResolutionPaletteAndGeoreference()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "quadg-images")).FullName;
            string png = Path.Combine(folder, "pal.png"), paletted = Path.Combine(folder, "pal.tif"), gcps = Path.Combine(folder, "gcp.tif"), rgba = Path.Combine(folder, "rgba.tif");
            // Makes a 64x48 PNG of at most four colours, white with a red square at its top left.
            Tool("convert", "-size 64x48 xc:white -fill red -draw \"rectangle 0,0 10,10\" -colors 4 PNG8:" + png);
            // Corners 440000,3770000 and 440640,3769520 give 640/64 = 10 m pixels across and
            // 480/48 = 10 m down in NAD27 UTM zone 11; resolution unit 2 means the 300 is per
            // inch.
            Tool("gdal_translate", "-q -of GTiff -a_srs EPSG:26711 -a_ullr 440000 3770000 440640 3769520 " +
                 "-mo TIFFTAG_XRESOLUTION=300 -mo TIFFTAG_YRESOLUTION=300 -mo TIFFTAG_RESOLUTIONUNIT=2 " + png + " " + paletted);
            // Expanded to RGB, with four corner ground control points in lon/lat and no
            // geotransform.
            Tool("gdal_translate", "-q -of GTiff -expand rgb -a_srs EPSG:4267 -gcp 0 0 -117.5 34.125 -gcp 64 0 -117.375 34.125 " +
                 "-gcp 64 48 -117.375 34 -gcp 0 48 -117.5 34 " + png + " " + gcps);
            // An RGBA copy with no georeference, used only for pixel extraction.
            Tool("gdal_translate", "-q -of GTiff -expand rgba " + png + " " + rgba);
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                ImageFile scan = new ImageFile(form);
                Assert.True(scan.LoadFile(paletted));
                Assert.Equal(64, scan.Width);
                Assert.Equal(48, scan.Height);
                Assert.Equal(300.0, scan.DPI);
                Assert.True(scan.PaletteFile);
                Assert.Equal(0, scan.GCPcount);
                Assert.True(scan.UV2LL(10, 20, out double lon, out double lat));
                // gdaltransform turns pixel 10,20 into NAD27 lon/lat; the values must agree to 7
                // decimal places.
                double[] expected = Numbers(Tool("gdaltransform", "-t_srs EPSG:4267 " + paletted, "10 20"));
                Assert.Equal(expected[0], lon, 7);
                Assert.Equal(expected[1], lat, 7);

                Assert.True(scan.LoadFile(gcps));
                Assert.False(scan.PaletteFile);
                // This file carries no resolution tags, so DPI reads as 0.
                Assert.Equal(0.0, scan.DPI);
                Assert.Equal(4, scan.GCPcount);
                // GCPs[2] is the third point given, pixel 64,48 at -117.375, 34.
                Assert.Equal(64.0, scan.GCPs[2].u);
                Assert.Equal(-117.375, scan.GCPs[2].lon);
                Assert.Equal(34.0, scan.GCPs[2].lat);
                Assert.Equal(1, scan.GCPprojection.IsGeographic());
                // Its pixels have no geotransform to take them to lon/lat.
                Assert.False(scan.UV2LL(10, 20, out lon, out lat));

                Assert.True(scan.LoadFile(rgba));
                using (Bitmap bmp = scan.ExtractRectangle(new Rectangle(0, 0, 20, 20)))
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(5, 5).ToArgb());

                // A missing file gives false rather than an exception.
                Assert.False(scan.LoadFile(Path.Combine(folder, "missing.tif")));
            });
        }

        [Fact]
        public void SmoothingKeepsEachRowInPlace()
        {
            // A black column on white: its rows are alike, and stay so smoothed.
            using (Bitmap bmp = new Bitmap(8, 6))
            {
                for (int y = 0; y < 6; y++)
                    for (int x = 0; x < 8; x++)
                        bmp.SetPixel(x, y, x == 4 ? Color.Black : Color.White);
                Assert.True(Convolve3x3.Smooth(bmp));
                // Rows 2 to 4 are compared with row 1; the edge rows and columns, where the 3x3
                // kernel reaches past the image, are left out.
                for (int y = 2; y < 5; y++)
                    for (int x = 1; x < 7; x++)
                        Assert.Equal(bmp.GetPixel(x, 1), bmp.GetPixel(x, y));
            }
        }

        [Fact]
        public void ControlMarksAreProjectedAsGdaltransformDoes()
        {
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                Ui.Set(form, "quadSouth", 34.0);
                Ui.Set(form, "lonMid", -117.4375);
                Ui.Set(form, "UTMzone", 11);
                Assert.True((bool)Ui.Call(form, "MakeSRSs", "NAD27+poly"));
                // A one-row grid of the two bottom corners, both at latitude 34.
                form.totalThumbRows = 1;
                form.totalThumbColumns = 2;
                form.controlMarks = new CMark[1, 2] { { new CMark(MarkType.BotLeftCorn), new CMark(MarkType.BotRightCorn) } };
                form.controlMarks[0, 0].lonTrue = -117.5;
                form.controlMarks[0, 1].lonTrue = -117.375;
                form.controlMarks[0, 0].latTrue = form.controlMarks[0, 1].latTrue = 34.0;
                // The SRS to project into, followed by four zeros for the method's other
                // parameters.
                object[] args = { Ui.Get<SpatialReference>(form, "utmSRS"), 0.0, 0.0, 0.0, 0.0 };
                Assert.True((bool)Ui.Call(form, "ProjectControlMarks", args));
                // gdaltransform gives the expected NAD27 UTM easting and northing; they must agree
                // to 3 decimal places, which is millimetres.
                double[] expected = Numbers(Tool("gdaltransform", "-s_srs EPSG:4267 -t_srs \"+proj=utm +zone=11 +datum=NAD27\"", "-117.375 34.0"));
                Assert.Equal(expected[0], form.controlMarks[0, 1].xTrue, 3);
                Assert.Equal(expected[1], form.controlMarks[0, 1].yTrue, 3);
                // The west corner must come out with the smaller easting.
                Assert.True(form.controlMarks[0, 0].xTrue < form.controlMarks[0, 1].xTrue);
            });
        }
    }
}
