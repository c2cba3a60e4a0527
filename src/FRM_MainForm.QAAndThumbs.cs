/*
 * Handles the map verification pass, the thumbnail grid, output settings display and the button
 * and menu handlers of the main form. For a map file, DoMapQAcheck searches for each control mark
 * near the position the file's own georeferencing predicts and records how far off it is. It draws
 * the results into the thumb boxes and can save the panel as a PNG. For the duration, the shared
 * scanFile field points at the map, and the form's metersPerPixel is overwritten. CreateThumbBoxes
 * must run before any code that indexes thumbBoxArray, because it rebuilds that array to match
 * totalThumbRows by totalThumbColumns. ResetButtons and the click handlers move the buttons
 * through the Find Windows, Search Windows, Fit and Export steps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using OSGeo.OSR;

namespace QUADG
{
    public sealed partial class FRM_MainForm : Form
    {
        /// <summary>
        /// Checks a georeferenced map against the control marks. For each mark, a reference pixel
        /// comes from the map's own georeferencing, the mark pattern is searched for around it, and
        /// the pixel distance between the two is stored as the mark's GeoTiffError. If the file is
        /// missing or fails to load, the method returns before scanFile is changed, so the form's
        /// current scan is left as it was.
        /// </summary>
        private void DoMapQAcheck(string MapFileName)
        {
            // The current scan is kept here and put back at the end, because scanFile is
            // reassigned to the map file while the check runs.
            ImageFile holdScanFile = scanFile;

            ImageFile mapFile = new ImageFile(this);

            if (!File.Exists(MapFileName) || !mapFile.LoadFile(MapFileName))
            {
                return;
            }

            // From here on, scanFile refers to the map being verified, not the scan being
            // processed.
            scanFile = mapFile;

            // fix files with no GCPs (these are assumed to be north up)
            if (scanFile.GCPcount == 0)
            {
                mapFile.rotatedScan = false;
            }

            TBX_Output.AppendText("Verifying " + Path.GetFileName(MapFileName) + newLine);
            TBX_Output.Refresh();
            Application.DoEvents();

            // Rebuilds thumbBoxArray for the current grid size, so the loops below can index every
            // [r, c] cell.
            CreateThumbBoxes();

            for (int r = 0; r < this.totalThumbRows; r++)
            {
                for (int c = 0; c < this.totalThumbColumns; c++)
                {
                    thumbBoxArray[r, c].includeCB.Checked = !controlMarks[r, c].excludeFromFit;
                }
            }

            // The SW and NE corner marks span the whole sheet, so they give the pixel distance for
            // the fallback scale.
            CMark cmSW = controlMarks[0, 0];
            CMark cmNE = controlMarks[this.totalThumbRows - 1, this.totalThumbColumns - 1];

            // A known map scale takes priority. Meters per pixel is inches per pixel (0.0254 m per
            // inch over DPI) times the scale denominator. For example, at 600 DPI and 1:24000 this
            // gives 0.0254 / 600 * 24000 = about 1.016 m.
            if (this.inverseMapScale > 0.0)
            {
                this.metersPerPixel = (0.0254 / imageDPI) * this.inverseMapScale;
            }
            else if (!mapFile.rotatedScan)
            {
                // For example, a 0.125 degree span with an mPerDegLat of 111000 gives 13875 m. If
                // the marks are 6000 rows apart, that is about 2.31 m per pixel.
                this.metersPerPixel = ((this.quadNorth - this.quadSouth) * this.mPerDegLat) /
                    (cmSW.vImage - cmNE.vImage);
            }
            else
            {
                // For a rotated scan, the latitude span runs along the image u axis instead, so
                // the column difference is used.
                this.metersPerPixel = ((this.quadNorth - this.quadSouth) * this.mPerDegLat) /
                    (cmNE.uImage - cmSW.uImage);
            }

            int count = 0;
            double e, sumsq, min, max;
            double u_reference;
            double v_reference;

            e = sumsq = 0.0;
            // The min and max start at opposite extremes, so the first measured error replaces
            // both.
            min = 1e100;
            max = -min;

            for (int r = 0; r < this.totalThumbRows; r++)
            {
                for (int c = 0; c < this.totalThumbColumns; c++)
                {
                    // When only perimeter marks are in use, interior marks get no search. Their
                    // thumbnails are still captioned and redrawn by the lines after this block,
                    // because the continue skips everything below it.
                    if (this.perimeterMarksOnly && IsInteriorMark(r, c))
                    {
                        continue;
                    }

                    // With no GCPs, the reference pixel comes from projecting the mark's true
                    // lon/lat through the map's transform. A second point 100 m east, converted to
                    // degrees with mPerDegLon, shows how east-west runs in the image.
                    if (scanFile.GCPcount == 0) // correct the scaling for rotation
                    {
                        mapFile.LL2UV(controlMarks[r, c].lonTrue, controlMarks[r, c].latTrue, out u_reference, out v_reference);
                        double lon2 = controlMarks[r, c].lonTrue + 100 / mPerDegLon;
                        double lat2 = controlMarks[r, c].latTrue;
                        double u2, v2;
                        mapFile.LL2UV(lon2, lat2, out u2, out v2);
                        // Atan2 of the pixel offset gives the angle of that eastward line in
                        // degrees. For example, du = 50, dv = 0 gives 0, and du = dv gives 45.
                        // This angle is added to the mark as its rotation.
                        double rot = Math.Atan2((v2 - v_reference), (u2 - u_reference));
                        rot *= (180 / Math.PI);
                        controlMarks[r, c].AddRotation(rot);
                    }
                    else
                    {
                        // With GCPs, the mark's predicted uHat/vHat is the fallback. It is used
                        // only when no GCP matches this mark.
                        u_reference = controlMarks[r, c].uHat;
                        v_reference = controlMarks[r, c].vHat;
                        foreach (GCP gcp in mapFile.GCPs)
                        {
                            // Because && binds tighter than ||, a GCP matches if either its
                            // lon/lat pair or its x/y pair agrees with the mark's true values
                            // within AreClose's tolerance. The first match wins.
                            if (AreClose(gcp.lon, controlMarks[r, c].lonTrue) && AreClose(gcp.lat, controlMarks[r, c].latTrue)
                                || AreClose(gcp.x, controlMarks[r, c].xTrue) && AreClose(gcp.y, controlMarks[r, c].yTrue))
                            {
                                u_reference = gcp.u;
                                v_reference = gcp.v;
                                break;
                            }
                        }
                    }

                    int uTemp = 0, vTemp = 0;
                    string tempFileBase;
                    // With debugSearches set, the pattern search is given a per-mark file base in
                    // markFolder, named by row and column. Otherwise it gets an empty string.
                    if (this.debugSearches)
                    {
                        tempFileBase = markFolder + "\\MarkQACheck_" + r.ToString() + "_" + c.ToString();
                    }
                    else
                    {
                        tempFileBase = "";
                    }

                    // The default 999.0 value is only seen for marks with Type None. Those skip
                    // the search, so p is never read for them.
                    PTuvval p = new PTuvval(0, 0, 999.0);
                    if (controlMarks[r, c].Type != MarkType.None)
                    {
                        // Searches within the search radius, rounded up to whole pixels, around
                        // the rounded reference pixel on the map image.
                        p = controlMarks[r, c].MatchPattern((int)Math.Round(u_reference), (int)Math.Round(v_reference), (int)Math.Ceiling(this.searchRadius.Pixels), mapFile, tempFileBase);

                        double xError = p.U - u_reference;
                        double yError = p.V - v_reference;
                        double xPixelSize = Math.Abs(mapFile.Xres);
                        double yPixelSize = Math.Abs(mapFile.Yres);
                        // The error is the straight-line pixel distance between the found and
                        // reference positions. For example, an offset of (3, 4) gives 5.
                        double psi = Math.Sqrt(Math.Pow(xError, 2.0) + Math.Pow(yError, 2.0));
                        sumsq += (psi * psi);
                        e += psi;
                        min = Math.Min(psi, min);
                        max = Math.Max(psi, max);
                        count += 1;

                        // The mark's scan coordinates are saved and replaced with the reference
                        // pixel while CenterThumbImage and Redraw run. They are restored
                        // afterward, so the mark's uImage/vImage from the scan are unchanged after
                        // this pass.
                        uTemp = controlMarks[r, c].uImage;
                        vTemp = controlMarks[r, c].vImage;
                        controlMarks[r, c].uImage = (int)Math.Round(u_reference);
                        controlMarks[r, c].vImage = (int)Math.Round(v_reference);
                        controlMarks[r, c].uGeoRef = p.U;
                        controlMarks[r, c].vGeoRef = p.V;
                        // A match value of 0.6 or more is treated as a failed match. The 999.999
                        // sentinel is stored instead of the distance, and it appears in the
                        // GeoTiffError caption.
                        if (p.value < 0.6) //count GTiff values above 0.6 as bad
                        {
                            controlMarks[r, c].GeoTiffError = psi;
                        }
                        else
                        {
                            controlMarks[r, c].GeoTiffError = 999.999;
                        }
                        thumbBoxArray[r, c].bitmapUnsized = CenterThumbImage(r, c);
                    }

                    thumbBoxArray[r, c].CaptionType = ThumbCaptionType.GeoTiffError;
                    thumbBoxArray[r, c].Redraw();
                    if (controlMarks[r, c].Type != MarkType.None)
                    {
                        controlMarks[r, c].uImage = uTemp;
                        controlMarks[r, c].vImage = vTemp;
                    }
                }
            }
            // The sum of squares becomes the RMS error, and e becomes the mean error, both over
            // the count of marks actually searched.
            sumsq = Math.Sqrt(sumsq / count);
            e /= count;

            // Putting the file name in the title label makes the panel paint handler position and
            // show it.
            this.LBL_ThumbTitle.Text = Path.GetFileName(MapFileName);
            this.PNL_ThumbArea.Refresh();
            Application.DoEvents();

            // The saved image is written next to the map file, named after it with a "_Verify.png"
            // suffix.
            if (!this.noSaveQA_Images)
            {
                SaveControlAsPng(this.PNL_ThumbArea, Path.GetDirectoryName(MapFileName) // dir name
                                            + @"\" + Path.GetFileNameWithoutExtension(MapFileName) + "_Verify.png");
            }

            mapFile.CloseFiles();

            // done with mapFile
            scanFile = holdScanFile;
        }

        /// <summary>
        /// Compares two doubles with a fixed absolute tolerance of 1e-8. This suits degree or
        /// coordinate values that should be identical apart from rounding. The relative size of the
        /// inputs is not taken into account.
        /// </summary>
        bool AreClose(double a, double b)
        {
            if (Math.Abs(a - b) < 1e-8)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the same verification as DoMapQAcheck, with two differences. It searches every
        /// mark, whatever the perimeter-only setting. It matches a GCP to a mark only by exact
        /// equality of lon and lat.
        /// </summary>
        private void sysavelDoMapQAcheck(string MapFileName)
        {
            ImageFile holdScanFile = scanFile;

            ImageFile mapFile = new ImageFile(this);
            bool csvAppend = false; // always false

            if (!File.Exists(MapFileName) || !mapFile.LoadFile(MapFileName))
            {
                return;
            }

            scanFile = mapFile;

            // fix files with no GCPs (these are assumed to be north up)
            if (scanFile.GCPcount == 0)
            {
                mapFile.rotatedScan = false;
            }

            TBX_Output.AppendText("Verifying " + Path.GetFileName(MapFileName) + newLine);
            TBX_Output.Refresh();
            Application.DoEvents();

            CreateThumbBoxes();

            for (int r = 0; r < this.totalThumbRows; r++)
            {
                for (int c = 0; c < this.totalThumbColumns; c++)
                {
                    thumbBoxArray[r, c].includeCB.Checked = !controlMarks[r, c].excludeFromFit;
                }
            }

            CMark cmSW = controlMarks[0, 0];
            CMark cmNE = controlMarks[this.totalThumbRows - 1, this.totalThumbColumns - 1];

            // Same scale rule as in DoMapQAcheck. The scale denominator times the ground size of
            // one scanned pixel, derived from imageDPI.
            if (this.inverseMapScale > 0.0)
            {
                this.metersPerPixel = (0.0254 / this.imageDPI) * this.inverseMapScale;
            }
            else if (!mapFile.rotatedScan)
            {
                this.metersPerPixel = ((this.quadNorth - this.quadSouth) * this.mPerDegLat) /
                    (cmSW.vImage - cmNE.vImage);
            }
            else
            {
                this.metersPerPixel = ((this.quadNorth - this.quadSouth) * this.mPerDegLat) /
                    (cmNE.uImage - cmSW.uImage);
            }

            string csvPath = Path.GetDirectoryName(MapFileName) + @"\" + verifyCSVFilename;

            int count = 0;
            double e, sumsq, min, max;
            double u_reference;
            double v_reference;
            double xError, yError;
            e = sumsq = 0.0;
            min = 1e100;
            max = -min;

            for (int r = 0; r < this.totalThumbRows; r++)
            {
                for (int c = 0; c < this.totalThumbColumns; c++)
                {
                    if (scanFile.GCPcount == 0) // correct the scaling for rotation
                    {
                        mapFile.LL2UV(controlMarks[r, c].lonTrue, controlMarks[r, c].latTrue, out u_reference, out v_reference);
                        double lon2 = controlMarks[r, c].lonTrue + 100 / mPerDegLon;
                        double lat2 = controlMarks[r, c].latTrue;
                        double u2, v2;
                        mapFile.LL2UV(lon2, lat2, out u2, out v2);
                        double rot = Math.Atan2((v2 - v_reference), (u2 - u_reference));
                        rot *= (180 / Math.PI);
                        controlMarks[r, c].AddRotation(rot);
                    }
                    else
                    {
                        u_reference = controlMarks[r, c].uHat;
                        v_reference = controlMarks[r, c].vHat;
                        foreach (GCP gcp in mapFile.GCPs)
                        {
                            // Uses exact double equality, so a GCP whose lon/lat differ from the
                            // mark's by any rounding leaves the uHat/vHat fallback in place.
                            if (gcp.lon == controlMarks[r, c].lonTrue && gcp.lat == controlMarks[r, c].latTrue)
                            {
                                u_reference = gcp.u;
                                v_reference = gcp.v;
                                break;
                            }
                        }
                    }

                    int uTemp = 0, vTemp = 0;
                    string tempFileBase;
                    if (this.debugSearches)
                    {
                        tempFileBase = markFolder + "\\MarkQACheck_" + r.ToString() + "_" + c.ToString();
                    }
                    else
                    {
                        tempFileBase = "";
                    }

                    PTuvval p = new PTuvval(0, 0, 999.0);
                    if (controlMarks[r, c].Type != MarkType.None)
                    {
                        p = controlMarks[r, c].MatchPattern((int)Math.Round(u_reference), (int)Math.Round(v_reference), (int)Math.Ceiling(this.searchRadius.Pixels), mapFile, tempFileBase);

                        xError = p.U - u_reference;
                        yError = p.V - v_reference;
                        double xPixelSize = Math.Abs(mapFile.Xres);
                        double yPixelSize = Math.Abs(mapFile.Yres);
                        double psi = Math.Sqrt(Math.Pow(xError, 2.0) + Math.Pow(yError, 2.0));
                        sumsq += (psi * psi);
                        e += psi;
                        min = Math.Min(psi, min);
                        max = Math.Max(psi, max);
                        count += 1;

                        // As in DoMapQAcheck, the scan coordinates are swapped for the reference
                        // pixel during thumbnail drawing and restored after Redraw.
                        uTemp = controlMarks[r, c].uImage;
                        vTemp = controlMarks[r, c].vImage;
                        controlMarks[r, c].uImage = (int)Math.Round(u_reference);
                        controlMarks[r, c].vImage = (int)Math.Round(v_reference);
                        controlMarks[r, c].uGeoRef = p.U;
                        controlMarks[r, c].vGeoRef = p.V;
                        if (p.value < 0.6) //count GTiff values above 0.6 as bad
                        {
                            controlMarks[r, c].GeoTiffError = psi;
                        }
                        else
                        {
                            controlMarks[r, c].GeoTiffError = 999.999;
                        }
                        thumbBoxArray[r, c].bitmapUnsized = CenterThumbImage(r, c);
                    }

                    thumbBoxArray[r, c].CaptionType = ThumbCaptionType.GeoTiffError;
                    thumbBoxArray[r, c].Redraw();
                    if (controlMarks[r, c].Type != MarkType.None)
                    {
                        controlMarks[r, c].uImage = uTemp;
                        controlMarks[r, c].vImage = vTemp;
                    }
                }
            }
            sumsq = Math.Sqrt(sumsq / count);
            e /= count;

            if (csvAppend)
            {
                //save to text file
                string tempStr;
                StreamWriter csv = File.AppendText(csvPath);

                try
                {
                    FileInfo csvInfo = new FileInfo(csvPath);
                    if (csvInfo.Length < 10)
                    {
                        tempStr = "Mean Error (m), RMS Error (m), Max Error (m), Min Error (m), n, Georeferenced File";
                        csv.WriteLine(tempStr);
                    }

                    tempStr = (string.Format("{0:f3}, {1:f3}, {2:f3}, {3:f3}, {4:d3}, ", e, sumsq, max, min, count));
                    tempStr += Path.GetFileName(MapFileName);
                    csv.WriteLine(tempStr);
                }
                finally
                {
                    csv.Close();
                }
            }

            this.LBL_ThumbTitle.Text = Path.GetFileName(MapFileName);
            this.PNL_ThumbArea.Refresh();
            Application.DoEvents();

            if (!this.noSaveQA_Images)
            {
                SaveControlAsPng(this.PNL_ThumbArea, Path.GetDirectoryName(MapFileName) // dir name
                                            + @"\" + Path.GetFileNameWithoutExtension(MapFileName) + "_Verify.png");
            }

            mapFile.CloseFiles();

            // done with mapFile
            scanFile = holdScanFile;
        }

        /// <summary>
        /// Starts the export step. All step buttons and the file list are locked, and only Stop
        /// stays enabled. The output images are built only when the fit errors pass the threshold
        /// and image output is on. The transform file is written whether the errors pass or not.
        /// </summary>
        void BTN_Export_Click(object sender, EventArgs e)
        {
            this.BTN_Process.Enabled = false;
            this.BTN_FindWindows.Enabled = false;
            this.BTN_SearchWindows.Enabled = false;
            this.BTN_Fit.Enabled = false;
            this.BTN_Export.Enabled = false;
            this.BTN_Stop.Enabled = true;
            this.LBX_ListOfFiles.Enabled = false;

            // If the errors pass but makingImages is off, neither branch runs, and the method goes
            // straight on to write the transform file.
            if (ErrorsBelowThreshold() && this.makingImages)
            {
                TransformImage();
            }
            else if (!ErrorsBelowThreshold())
            {
                TBX_Output.AppendText("Did not meet ouput error threshold" + Environment.NewLine +
                    "Finished with " + Path.GetFileName(scanFile.fileName) + Environment.NewLine);
            }

            // After a stop, the method returns before the transform file is written. The buttons
            // are left as BTN_Stop_Click reset them.
            if (stoppedProcessing)
            {
                return;
            }

            WriteTransformFile();

            // The thumb boxes are cleared only when no output images were made.
            if (!this.makingImages)
            {
                ResetButtons(false, true);
            }
            else
            {
                ResetButtons(false, false);
            }

            this.LBX_ListOfFiles.Focus();
        }

        /// <summary>
        /// Writes output image parameters to the output labels
        /// </summary>
        public void UpdateOutputLabel()
        {
            // This branch is reached before the suite form or its list exists. A placeholder is
            // shown and the table is not touched.
            if (this.suiteForm == null || this.suiteForm.propertysuites == null)
            {
                LBL_OutputFileCounts.Text = "first call";
                return;
            }

            this.TLP_PropertySuite.Visible = true;

            int thisCount = this.suiteForm.propertysuites.Count;
            if (thisCount == 0)
            {
                LBL_OutputFileCounts.Text = "Not making output images (up to 4 allowed).";
            }
            else if (thisCount == 1)
            {
                LBL_OutputFileCounts.Text = "Making 1 output image per scan (up to 4 allowed).";
            }
            else
            {
                LBL_OutputFileCounts.Text = "Making " + thisCount.ToString() + " output images per scan (up to 4 allowed).";
            }

            // Row 0 of the table layout is skipped, so table row j shows suite j - 1. outputLabels
            // is indexed [column, row], with columns for SRS type, output type, compression and
            // overviews. Rows beyond the number of suites are blanked with a space.
            for (int j = 1; j < this.TLP_PropertySuite.RowCount; j++)
            {
                int propNum = j - 1;
                if (propNum < this.suiteForm.propertysuites.Count)
                {
                    PropertySuite ps = this.suiteForm.propertysuites[propNum];

                    //Populate the output labels with information from the SuiteForm
                    string SRStypeStr = "n/a";
                    if (ps.srsType == SRStype.utm)
                    {
                        SRStypeStr = "UTM + Input Datum";
                    }
                    else if (ps.srsType == SRStype.poly)
                    {
                        SRStypeStr = "Polyconic + Input Datum";
                    }
                    else if (ps.srsType == SRStype.userSRS)
                    {
                        SRStypeStr = "Input SRS (Datum or Datum + Projection)";
                    }
                    outputLabels[0, j].Text = SRStypeStr;

                    string outputTypeStr = "n/a";
                    if (ps.outputType == OutputType.gcp)
                    {
                        outputTypeStr = "Raw scan with GCPs";
                    }
                    else if (ps.outputType == OutputType.warped)
                    {
                        outputTypeStr = "Warped to SRS";
                    }
                    outputLabels[1, j].Text = outputTypeStr;

                    string compressionStr = "";
                    if (ps.compression == Compression.DEFLATE)
                    {
                        compressionStr = "Deflate (png/zip) Lossless";
                    }
                    else if (ps.compression == Compression.JPEG)
                    {
                        compressionStr = "Jpeg (Quality = 75) Lossy";
                    }
                    else if (ps.compression == Compression.NONE)
                    {
                        compressionStr = "None";
                    }
                    outputLabels[2, j].Text = compressionStr;

                    string overviewStr = "";
                    if (ps.overviews)
                    {
                        overviewStr = "Yes";
                    }
                    else
                    {
                        overviewStr = "No";
                    }
                    outputLabels[3, j].Text = overviewStr;
                }
                else
                {
                    this.outputLabels[0, j].Text = this.outputLabels[1, j].Text = this.outputLabels[2, j].Text = this.outputLabels[3, j].Text = " ";
                }
            }
            // If the selected scan already has a fit, the fit and the extrapolation check are run
            // again. This refreshes results that depend on the output settings just shown.
            if (scanStates != null && scanStates.Count() > currentFileSelected && scanStates[currentFileSelected].haveFit)
            {
                PerformLSFit();
                CheckExtrapolation();
            }
        }

        void RBN_CollarCheckedChanged(object sender, EventArgs e)
        {
            UpdateOutputLabel();
        }

        void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Clears all thumb boxes and mark pixel values, then looks for a window at every grid cell
        /// in row-major order. The projected SRS entered by the user is used when it has one.
        /// Otherwise the polyconic SRS is used.
        /// </summary>
        void BTN_FindWindows_Click(object sender, EventArgs e)
        {
            SpatialReference useSRS;
            if (this.userSRS.IsProjected() > 0)
            {
                useSRS = this.userSRS;
            }
            else
            {
                useSRS = this.polySRS;
            }

            double WestLL, EastLL, NorthLL, SouthLL; // lat = N & S, lon = E & W

            // The lat/lon bounds returned here are not used further in this handler.
            ProjectControlMarks(useSRS, out WestLL, out EastLL, out NorthLL, out SouthLL);

            for (int r = 0; r < this.totalThumbRows; r++)
            {
                for (int c = 0; c < this.totalThumbColumns; c++)
                {
                    thumbBoxArray[r, c].CaptionType = ThumbCaptionType.Nothing;
                    thumbBoxArray[r, c].EmptyThumbBoxes(bitmapGray);
                    controlMarks[r, c].Reset_UV_values();
                }
            }

            UpdateCorners();

            for (int r = 0; r < this.totalThumbRows; r++)
            {
                for (int c = 0; c < this.totalThumbColumns; c++)
                {
                    // Setting r to the row count before the break ends the outer loop too, so a
                    // stop halts the whole scan of cells at once.
                    if (this.stoppedProcessing)
                    {
                        r = this.totalThumbRows;
                        break;
                    }
                    FindWindow(r, c);
                }
            }

            if (!this.stoppedProcessing)
            {
                // Only after a full pass are Find Windows disabled and the Search Windows step
                // enabled.
                this.scanStates[this.currentFileSelected].haveWindows = false;

                this.BTN_FindWindows.Enabled = false;
                this.BTN_SearchWindows.Enabled = true;
                this.BTN_SearchWindows.Focus();
            }
        }

        
        /// <summary>
        /// Sets the four corner points to the centres of the corner thumb boxes. The order is
        /// [0,0], then [last row, 0], then [last row, last column], then [0, last column]. The
        /// centre is the box origin plus half the thumb size, using integer division, so a 101
        /// pixel width adds 50. It always returns true.
        /// </summary>
        public bool UpdateCorners()
        {
            Rectangle thisBoundingBox;

            thisBoundingBox = thumbBoxArray[0, 0].thisBoundingBoxCurrent;
            corn1PT.x = thisBoundingBox.X + adjustedThumbWidth / 2;
            corn1PT.y = thisBoundingBox.Y + adjustedThumbHeight / 2;

            thisBoundingBox = thumbBoxArray[this.totalThumbRows - 1, 0].thisBoundingBoxCurrent;
            corn2PT.x = thisBoundingBox.X + adjustedThumbWidth / 2;
            corn2PT.y = thisBoundingBox.Y + adjustedThumbHeight / 2;

            thisBoundingBox = thumbBoxArray[this.totalThumbRows - 1, this.totalThumbColumns - 1].thisBoundingBoxCurrent;
            corn3PT.x = thisBoundingBox.X + adjustedThumbWidth / 2;
            corn3PT.y = thisBoundingBox.Y + adjustedThumbHeight / 2;

            thisBoundingBox = thumbBoxArray[0, this.totalThumbColumns - 1].thisBoundingBoxCurrent;
            corn4PT.x = thisBoundingBox.X + adjustedThumbWidth / 2;
            corn4PT.y = thisBoundingBox.Y + adjustedThumbHeight / 2;

            return true;
        }
        /// <summary>
        /// Ignores repeated clicks once a stop is in progress. It ends any running GDAL process,
        /// resets the buttons and clears the thumbnails, then switches the form to manual mode. Any
        /// exception raised while closing the process is swallowed, so the stop always completes.
        /// </summary>
        private void BTN_Stop_Click(object sender, EventArgs e)
        {
            if (this.stoppedProcessing)
            {
                return;
            }

            this.stoppedProcessing = true;
            try
            {
                if (gdalProc != null && this.gdalProcInProcess)
                {
                    // CloseMainWindow asks the process to close its main window. Close then
                    // releases this form's handle to the process.
                    gdalProc.CloseMainWindow();

                    gdalProc.Close();
                }
            }
            catch
            {
            }
            ResetButtons(true, true);
            this.RBN_Automatic.Checked = false;
            this.RBN_Manual.Checked = true;
            this.runningAutoMode = false;
        }

        /// <summary>
        /// Deletes each listed file, continuing past failures, and returns false if any delete
        /// threw. A null list counts as success. With TempOnly set, only paths that begin with
        /// tempFolder as a plain string prefix are deleted.
        /// </summary>
        bool DeleteOutputFiles(List<string> Filenames, bool TempOnly)
        {
            bool success = true;
            if (Filenames != null)
            {
                foreach (string file in Filenames)
                {
                    if (TempOnly)
                    {
                        if (!file.StartsWith(this.tempFolder))
                        {
                            continue;
                        }
                    }
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                        success = false;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Returns true when the file is already absent or was deleted, and false only when the
        /// delete threw.
        /// </summary>
        bool DeleteOutputFile(string FileName)
        {
            if (!File.Exists(FileName))
            {
                return true;
            }
            try
            {
                File.Delete(FileName);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the form to its idle state. Process is enabled only when a file is selected in
        /// the list. All step buttons and Stop are disabled, and the list, the mode group, the
        /// output settings button and the text output are enabled again. The thumbnails and title
        /// are cleared if either flag is set, provided thumbBoxArray exists. The stop message is
        /// written only when StopClicked is set.
        /// </summary>
        private void ResetButtons(bool StopClicked, bool ClearThumbBoxes)
        {
            if (LBX_ListOfFiles.SelectedIndex >= 0)
            {
                BTN_Process.Enabled = true;
            }
            else
            {
                BTN_Process.Enabled = false;
            }

            BTN_SearchWindows.Enabled = false;
            BTN_FindWindows.Enabled = false;
            BTN_Fit.Enabled = false;
            BTN_Export.Enabled = false;
            BTN_Stop.Enabled = false;
            LBX_ListOfFiles.Enabled = true;

            GBX_Mode.Enabled = true;
            BTN_ChangeOutput.Enabled = true;
            GBX_TextOutput.Enabled = true;

            this.CB_CVerrors.Enabled = true;

            if ((StopClicked || ClearThumbBoxes) && thumbBoxArray != null)
            {
                for (int r = 0; r < thumbBoxArray.GetLength(0); r++)
                {
                    for (int c = 0; c < thumbBoxArray.GetLength(1); c++)
                    {
                        thumbBoxArray[r, c].EmptyThumbBoxes(this.bitmapGray);
                    }
                }
                LBL_ThumbTitle.Text = "";
                PNL_ThumbArea.Refresh();
            }
            if (StopClicked)
            {
                TBX_Output.AppendText(newLine + "Operation stopped by user." + newLine);
            }
        }

        /// <summary>
        /// Replaces every control in the thumb panel with a new grid of thumb boxes sized to
        /// totalThumbRows by totalThumbColumns. A width or height setting of zero or less falls
        /// back to baseThumbSize.
        /// </summary>
        public void CreateThumbBoxes()
        {
            PNL_ThumbArea.Controls.Clear();
            //destroy title created with every new scan, new title will be created when needed
            LBL_ThumbTitle.Text = "";

            thumbBoxArray = new ThumbBox[this.totalThumbRows, totalThumbColumns];
            // Thumb boxes are numbered from 1 in row-major order. With 3 columns, the box at [1,
            // 0] is number 4.
            int tbNum = 1;

            this.adjustedThumbWidth = this.thumbWidth.Pixels <= 0 ? this.baseThumbSize : (int)this.thumbWidth.Pixels;
            this.adjustedThumbHeight = this.thumbHeight.Pixels <= 0 ? this.baseThumbSize : (int)this.thumbHeight.Pixels;

            for (int thumbRow = 0; thumbRow < this.totalThumbRows; thumbRow++)
            {
                for (int thumbCol = 0; thumbCol < this.totalThumbColumns; thumbCol++)
                {
                    // The column index sets the box's x position and the row index sets its y
                    // position.
                    thumbBoxArray[thumbRow, thumbCol] = new ThumbBox(this,
                        CenterThumbBoxesVertical(thumbCol), // proper x position
                        CenterThumbBoxesHorizontal(thumbRow),  // proper y position
                        this.adjustedThumbWidth,
                        this.adjustedThumbHeight,
                        "ThumbBox_" + thumbRow.ToString() + "_" + thumbCol.ToString(),
                        this.bitmapGray, tbNum, thumbRow, thumbCol);
                    PNL_ThumbArea.Controls.Add(thumbBoxArray[thumbRow, thumbCol]);
                    thumbBoxArray[thumbRow, thumbCol].EmptyThumbBoxes(this.bitmapGray);
                    thumbBoxArray[thumbRow, thumbCol].Visible = true;
                    // the following assures that if Perimeter marks only is checked on the scan that is to be loaded initially
                    // then the interior boxes will start as being excluded
                    if (perimeterMarksOnly && IsInteriorMark(thumbRow, thumbCol))
                    {
                        this.thumbBoxArray[thumbRow, thumbCol].includeCB.Checked = false;
                    }

                    tbNum++;
                }
            }
            // if the scanStates.windows is null, the scan has not been searched
            if (scanStates[currentFileSelected].windows == null)
            {
                scanStates[currentFileSelected] = new ScanState(false, false, false, new PT[this.totalThumbRows, this.totalThumbColumns]);
            }
        }

        /// <summary>
        /// Shows or hides every thumb box in the current grid.
        /// </summary>
        public void SetThumbsVisible(Boolean Vis)
        {
            for (int r = 0; r < totalThumbRows; r++)
            {
                for (int c = 0; c < totalThumbColumns; c++)
                {
                    if (Vis)
                    {
                        this.thumbBoxArray[r, c].Visible = true;
                    }
                    else
                    {
                        this.thumbBoxArray[r, c].Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Centres the title horizontally in the panel. If the grid exists, the title is placed 20
        /// px above the box at [last row, 0], but never closer than 10 px to the panel top.
        /// Otherwise it goes to mid-height. Painting is skipped while the title is empty, which is
        /// how a cleared panel hides it.
        /// </summary>
        void PNL_ThumbArea_Paint(object sender, PaintEventArgs e)
        {
            if (LBL_ThumbTitle.Text == "")
            {
                return;
            }
            int titleBoxSpacing = 20;
            LBL_ThumbTitle.Left = (PNL_ThumbArea.Width / 2) - (LBL_ThumbTitle.Width / 2);
            if (totalThumbRows == 0 || thumbBoxArray == null || thumbBoxArray[this.totalThumbRows - 1, 0] == null)
            {
                LBL_ThumbTitle.Top = PNL_ThumbArea.Height / 2;
            }
            else
            {
                LBL_ThumbTitle.Top = Math.Max(10, thumbBoxArray[this.totalThumbRows - 1, 0].Top - LBL_ThumbTitle.Height - titleBoxSpacing);
            }
            LBL_ThumbTitle.Parent = PNL_ThumbArea;
            LBL_ThumbTitle.BringToFront();
        }

        /// <summary>
        /// The Process button's caption and the visibility of the transform progress bar follow the
        /// selected mode. Manual shows Find Corners with no bar, and any other mode shows Run Batch
        /// with the bar.
        /// </summary>
        void ModeButtonClick(object sender, EventArgs e)
        {
            if (this.RBN_Manual.Checked)
            {
                this.BTN_Process.Text = "Find Corners";
                this.PBR_ProgressTransform.Visible = false;
            }
            else
            {
                this.BTN_Process.Text = "Run Batch";
                this.PBR_ProgressTransform.Visible = true;
            }
        }

        /// <summary>
        /// Searches all windows, then moves the workflow on to the Fit step and enables the output
        /// settings button again.
        /// </summary>
        void BTN_SearchWindows_Click(object sender, EventArgs e)
        {
            SearchAllWindows(sender);

            BTN_FindWindows.Enabled = false;
            BTN_Fit.Enabled = true;
            BTN_Fit.Focus();
            Application.DoEvents();

            BTN_ChangeOutput.Enabled = true;
        }
        
        /// <summary>
        /// Opens the manual input dialog on the selected scan's node, or on a new node when nothing
        /// is selected. On OK with a selection, that scan's state is reset and its list entry
        /// reconciled and reloaded. With no selection, the file list is replaced by a single entry
        /// built from the dialog's node, with one fresh scan state.
        /// </summary>
        void ManualInputToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (LBX_ListOfFiles.SelectedIndex >= 0)
            {
                xmlScanNode = (XmlScanNode)(scanListArray[LBX_ListOfFiles.SelectedIndex]);
            }
            else
            {
                xmlScanNode = new XmlScanNode();
            }

            manualInputDialog = new ManualInput(this, xmlScanNode, sourceImageDirectory);
            if (manualInputDialog.ShowDialog(this) == DialogResult.OK)
            {
                xmlScanNode = manualInputDialog.node;

                if (LBX_ListOfFiles.SelectedIndex >= 0)
                {
                    scanStates[this.currentFileSelected] = new ScanState(false, false, false, null);
                    // ReconcileElements is given the 1-based list position for an existing entry,
                    // and -1 for a node that starts a new list.
                    this.scanListArray[LBX_ListOfFiles.SelectedIndex] = ReconcileElements(LBX_ListOfFiles.SelectedIndex + 1, xmlScanNode);
                    LBX_ListOfFiles_SelectedIndexChanged(this, e);
                }
                else
                {
                    DisableButtons();
                    LBX_ListOfFiles.Items.Clear();
                    if (scanListArray == null)
                    {
                        scanListArray = new ArrayList();
                    }
                    else
                    {
                        scanListArray.Clear();
                    }

                    xmlScanNode = ReconcileElements(-1, xmlScanNode);

                    scanListArray.Add(xmlScanNode);
                    scanStates = new ScanState[1];
                    scanStates[0] = new ScanState(false, false, false, null);
                    this.totalFilesInList = 1;
                    FillFileListBox();
                }
            }
        }

        /// <summary>
        /// Stores whether cross-validation errors are wanted, then redraws the thumbnails so their
        /// captions reflect the choice.
        /// </summary>
        void CB_CVerrors_CheckedChanged(object sender, EventArgs e)
        {
            if (this.CB_CVerrors.Checked)
            {
                this.wantCVErrors = true;
            }
            else
            {
                this.wantCVErrors = false;
            }
            if (this.controlMarks != null)
            {
                RedrawThumbBoxes();
            }
            RedrawThumbBoxes();
        }

        /// <summary>
        /// Thumbnails are drawn in colour exactly when the gray box is unchecked.
        /// </summary>
        void CB_GrayThumbs_CheckStateChanged(object sender, System.EventArgs e)
        {
            this.thumbBoxesAreColor = !CB_GrayThumbs.Checked;
            RedrawThumbBoxes();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }        
    } // end of FRM_MainForm class
} // end of QUAD-G namespace
