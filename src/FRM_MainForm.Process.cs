using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace QUADG
{
    public sealed partial class FRM_MainForm : Form
    {
        /// <summary>Largest top margin, as a fraction of the scan height, searched for the neatline.</summary>
        private const double MaxTopMargin = 0.2;
        /// <summary>Largest bottom margin, as a fraction of the scan height; the bottom collar is the widest.</summary>
        private const double MaxBotMargin = 0.25;
        /// <summary>Largest left margin, as a fraction of the scan width.</summary>
        private const double MaxLeftMargin = 0.2;
        /// <summary>Largest right margin, as a fraction of the scan width.</summary>
        private const double MaxRightMargin = 0.2;

        /// <summary>
        /// File > Open Batch File: reads a CSV or XML batch into the scan list, fills in the
        /// defaults of every scan and lists them, selecting the first.
        /// </summary>
        private void TSM_OpenFile_Click(object sender, EventArgs e)
        {
            if (OFD_batchfile.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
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
            // The loaders count what they add, but the XML loader returns before resetting the
            // count when the document does not parse.
            totalFilesInList = 0;
            if (Path.GetExtension(OFD_batchfile.FileName).ToLower() == ".xml")
            {
                LoadXmlBatch(OFD_batchfile.FileName);
            }
            else
            {
                LoadCsvBatch(OFD_batchfile.FileName);
            }
            // A scan that is not properly described is reported as it is checked, and in automatic
            // mode AppendErrorFile records the scan selected in the list; so each scan is listed
            // and selected, without being shown, while it is checked.
            LBX_ListOfFiles.SelectedIndexChanged -= LBX_ListOfFiles_SelectedIndexChanged;
            for (int i = 0; i < scanListArray.Count; i++)
            {
                LBX_ListOfFiles.Items.Add(((XmlScanNode)scanListArray[i]).fileName);
                LBX_ListOfFiles.ClearSelected();
                LBX_ListOfFiles.SelectedIndex = i;
                scanListArray[i] = ReconcileElements(i + 1, (XmlScanNode)scanListArray[i]);
            }
            LBX_ListOfFiles.SelectedIndexChanged += LBX_ListOfFiles_SelectedIndexChanged;
            FillFileListBox();
        }

        /// <summary>
        /// Loads the selected scan, builds its marks and thumbnails and searches its neatline. The
        /// corner thumbnails then show the corners found or offered. Returns false when the scan
        /// could not be opened, the corners were not found or processing was stopped.
        /// </summary>
        private bool StartSelectedScan(object sender, EventArgs e)
        {
            string fileName = Path.Combine(sourceImageDirectory, xmlScanNode.fileName);
            if (!scanFile.LoadFile(fileName))
            {
                if (RBN_Manual.Checked)
                {
                    MessageBox.Show("Can't open scan " + fileName);
                }
                else
                {
                    TBX_Errors.AppendText("Can't open scan " + fileName + newLine);
                    AppendErrorFile();
                }
                return false;
            }
            imageWidth = bitmapWidthPixels = scanFile.Width;
            imageHeight = bitmapHeightPixels = scanFile.Height;
            // The scan's own resolution wins; the batch's resolution is used when it has none.
            imageDPI = scanFile.DPI;
            if (imageDPI <= 0)
            {
                imageDPI = Convert.ToDouble(xmlScanNode.resolution);
            }
            foreach (MapLength length in new MapLength[] { thumbWidth, thumbHeight, searchRadius, threshold1, threshold2, threshold3 })
            {
                length.DPI = imageDPI;
            }
            ParseMapScale(xmlScanNode.mapScale, out inverseMapScale);
            totalThumbRows = Convert.ToInt32(xmlScanNode.markRows);
            totalThumbColumns = Convert.ToInt32(xmlScanNode.markCols);
            LBL_Scan_WidthText.Text = imageWidth + " pixels";

            MakeControlMarks();
            // The fit is linear when the preferences ask for it or when there are too few marks
            // for PerformLSFit to fit and cross-validate a quadratic (7).
            degreeFit = linearOnly || IncludedThumbBoxes() < 7 ? 1 : 2;
            // The spatial references are made again now that the marks give the UTM zone.
            MakeSRSs(xmlScanNode.SRS);
            DegreeLength(latMid, out mPerDegLon, out mPerDegLat);
            CreateThumbBoxes();
            thumbBoxesCreated = true;
            LBL_ThumbTitle.Text = xmlScanNode.fileName;

            bool found = FindCorners();
            if (stoppedProcessing)
            {
                ClearThumbPanel(false);
                return false;
            }
            // FindCorners writes corners 1 to 4 into the corner cells of the windows, in the order
            // bottom-left, top-left, top-right, bottom-right. Centring each corner thumbnail on its
            // corner is what UpdateCorners reads back when windows are found.
            int last = totalThumbRows - 1, lastCol = totalThumbColumns - 1;
            int[] rows = { 0, last, last, 0 }, cols = { 0, 0, lastCol, lastCol };
            for (int k = 0; k < 4; k++)
            {
                int r = rows[k], c = cols[k];
                controlMarks[r, c].uImage = scanStates[currentFileSelected].windows[r, c].x;
                controlMarks[r, c].vImage = scanStates[currentFileSelected].windows[r, c].y;
                thumbBoxArray[r, c].bitmapUnsized = CenterThumbImage(r, c);
                thumbBoxArray[r, c].CaptionType = ThumbCaptionType.GeogCoords;
                thumbBoxArray[r, c].Redraw();
            }
            if (!found && RBN_Automatic.Checked)
            {
                TBX_Errors.AppendText("Neatline corners not found for " + xmlScanNode.fileName + newLine);
                AppendErrorFile();
            }
            return found;
        }

        /// <summary>
        /// Find Corners for the selected scan in manual mode. In automatic mode (Run Batch) every
        /// scan of the list in turn goes through corners, windows, search, fit and export, until
        /// the list ends or Stop is clicked.
        /// </summary>
        private void BTN_Process_Click(object sender, EventArgs e)
        {
            if (!CheckDirectories())
            {
                MessageBox.Show("A source, output, GCP text or error directory of the preferences does not exist.");
                return;
            }
            stoppedProcessing = false;
            runningAutoMode = RBN_Automatic.Checked;
            DisableButtons();
            BTN_Process.Enabled = false;
            BTN_Stop.Enabled = true;
            LBX_ListOfFiles.Enabled = false;

            if (!runningAutoMode)
            {
                bool found = StartSelectedScan(this, e);
                // Stop has already reset the buttons.
                if (stoppedProcessing)
                {
                    return;
                }
                ResetButtons(false, false);
                // Offered corners are dragged first; releasing a corner enables Find Windows.
                BTN_FindWindows.Enabled = found;
                if (found)
                {
                    BTN_FindWindows.Focus();
                }
                return;
            }

            for (int i = 0; i < LBX_ListOfFiles.Items.Count && !stoppedProcessing; i++)
            {
                // Selecting a scan loads its details and moves the progress bar. The list allows
                // several selected items, so the selection is cleared before each scan is selected.
                LBX_ListOfFiles.ClearSelected();
                LBX_ListOfFiles.SelectedIndex = i;
                LBX_ListOfFiles.Enabled = false;
                // A scan that is not properly described was reported when the batch was loaded.
                if (!xmlScanNode.valuesOk)
                {
                    continue;
                }
                try
                {
                    if (!StartSelectedScan(this, e))
                    {
                        continue;
                    }
                    BTN_FindWindows_Click(this, e);
                    // The search runs only when the sender is the Search Windows button.
                    if (!stoppedProcessing)
                    {
                        BTN_SearchWindows_Click(BTN_SearchWindows, e);
                    }
                    if (!stoppedProcessing)
                    {
                        BTN_Fit_Click(this, e);
                    }
                    if (!stoppedProcessing)
                    {
                        BTN_Export_Click(this, e);
                    }
                }
                catch (Exception ex)
                {
                    TBX_Errors.AppendText(xmlScanNode.fileName + ": " + ex.Message + newLine);
                    AppendErrorFile();
                }
            }
            runningAutoMode = false;
            if (stoppedProcessing)
            {
                return;
            }
            PBR_ProgressTransform.Value = 100;
            ResetButtons(false, false);
        }

        /// <summary>
        /// Candidate neatline points of the mark's edge type in window and, when it differs, in
        /// window2, in scan pixels. Each window is searched in pieces that overlap by overlap
        /// pixels across the edge; a point found twice in an overlap is kept once, and only the
        /// points of the lowest tolerance step that any piece needed are returned. A non-empty
        /// debugName is the root name of the images and logs the search saves.
        /// </summary>
        public List<PTxyval> FindPossEdges(CMark mark, Rectangle window, Rectangle window2, int overlap, string debugName)
        {
            List<PTxyval> found = new List<PTxyval>();
            bool vertical = mark.Type == MarkType.LeftEdge || mark.Type == MarkType.RightEdge;
            Rectangle[] windows = window == window2 ? new Rectangle[] { window } : new Rectangle[] { window, window2 };
            int piece = 0;
            foreach (Rectangle w in windows)
            {
                Rectangle r = Rectangle.Intersect(w, new Rectangle(0, 0, imageWidth, imageHeight));
                if (r.Width < 1 || r.Height < 1)
                {
                    continue;
                }
                int across = vertical ? r.Width : r.Height;
                int along = vertical ? r.Height : r.Width;
                // Pieces are square, unless the overlap needs them longer; the last one ends at
                // the window's far side.
                int size = Math.Min(across, Math.Max(along, 2 * overlap));
                for (int start = 0; ; start += size - overlap)
                {
                    int s = Math.Min(start, across - size);
                    Rectangle sub = vertical ? new Rectangle(r.X + s, r.Y, size, along) : new Rectangle(r.X, r.Y + s, along, size);
                    using (Bitmap bmp = scanFile.ExtractRectangle(sub))
                    {
                        string root = debugName == "" ? "" : debugName + "_" + piece;
                        foreach (PTxyval p in mark.FindPossibleEdgePoints(bmp, sub.X, sub.Y, root, 0.1, quadEdgeWidth))
                        {
                            PTxyval q = new PTxyval(p.x + sub.X, p.y + sub.Y, p.value);
                            int k = found.FindIndex(f => vertical ? f.y == q.y && Math.Abs(f.x - q.x) <= 3 * mark.TicWidth
                                                                  : f.x == q.x && Math.Abs(f.y - q.y) <= 3 * mark.TicWidth);
                            if (k < 0)
                            {
                                found.Add(q);
                            }
                            else if (q.value < found[k].value)
                            {
                                found[k] = q;
                            }
                        }
                    }
                    piece++;
                    if (s + size >= across)
                    {
                        break;
                    }
                }
            }
            // A piece raises its tolerance by 0.1 until it finds a point, so a piece of blank paper
            // returns the paper. Only the points under the lowest step that any piece needed are
            // kept, as one search of the whole window would keep them.
            double step = 0.1;
            while (step < 0.76 && !found.Exists(f => f.value < step))
            {
                step += .1;
            }
            found.RemoveAll(f => f.value >= step);
            return found;
        }

        /// <summary>
        /// The point of PNL_ThumbArea where scan pixel (x, y) lies in the scaled scan that
        /// ClearThumbPanel(true) shows: the whole scan, fitted and centred in the panel.
        /// </summary>
        public Point Image2PNL(int x, int y)
        {
            Size panel = PNL_ThumbArea.ClientSize;
            double scale = Math.Min((double)panel.Width / imageWidth, (double)panel.Height / imageHeight);
            return new Point((int)Math.Round((panel.Width - scale * imageWidth) / 2 + scale * x),
                             (int)Math.Round((panel.Height - scale * imageHeight) / 2 + scale * y));
        }

        /// <summary>Image2PNL for a scan point.</summary>
        public Point Image2PNL(PT P)
        {
            return Image2PNL(P.x, P.y);
        }

        /// <summary>
        /// Angle in degrees of the segment from P1 to P2, counter-clockwise from the +x axis with
        /// y pointing up: a left neatline from bottom to top gives about 90.
        /// </summary>
        public double SegAngleRHS(PT P1, PT P2)
        {
            return Math.Atan2(P1.y - P2.y, P2.x - P1.x) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Saves what the control and its visible child controls show as a PNG. Lines drawn over
        /// the control with CreateGraphics are not kept by the control, so they are not saved.
        /// </summary>
        public void SaveControlAsPng(Control control, string fileName)
        {
            using (Bitmap bmp = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bmp, new Rectangle(Point.Empty, control.Size));
                // Mono's DrawToBitmap leaves the child controls out, so each visible one is drawn
                // in at its place, the lowest first.
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    for (int i = control.Controls.Count - 1; i >= 0; i--)
                    {
                        Control child = control.Controls[i];
                        if (child.Visible && child.Width > 0 && child.Height > 0)
                        {
                            using (Bitmap part = new Bitmap(child.Width, child.Height))
                            {
                                child.DrawToBitmap(part, new Rectangle(Point.Empty, child.Size));
                                g.DrawImage(part, child.Bounds);
                            }
                        }
                    }
                }
                // libgdiplus takes the name as it is, without MONO_IOMAP's mapping of backslashes.
                bmp.Save(fileName.Replace('\\', Path.DirectorySeparatorChar), ImageFormat.Png);
            }
        }

        /// <summary>
        /// With true, hides the thumbnails and shows the whole scan scaled into PNL_ThumbArea, for
        /// the neatline search to draw on; with false, removes the scan and shows the thumbnails.
        /// </summary>
        public void ClearThumbPanel(bool showScan)
        {
            foreach (Control control in PNL_ThumbArea.Controls)
            {
                control.Visible = !showScan;
            }
            Image old = PNL_ThumbArea.BackgroundImage;
            PNL_ThumbArea.BackgroundImage = null;
            if (old != null)
            {
                old.Dispose();
            }
            if (showScan)
            {
                Bitmap view = new Bitmap(PNL_ThumbArea.ClientSize.Width, PNL_ThumbArea.ClientSize.Height);
                using (Graphics g = Graphics.FromImage(view))
                using (ImageAttributes edges = new ImageAttributes())
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // Mirroring at the strip edges keeps the joins between strips from showing.
                    edges.SetWrapMode(WrapMode.TileFlipXY);
                    // The scan is read in strips so a full-resolution copy is never held at once.
                    int strip = 256;
                    for (int y = 0; y < imageHeight; y += strip)
                    {
                        int h = Math.Min(strip, imageHeight - y);
                        using (Bitmap bmp = scanFile.ExtractRectangle(new Rectangle(0, y, imageWidth, h)))
                        {
                            Point p1 = Image2PNL(0, y), p2 = Image2PNL(imageWidth, y + h);
                            g.DrawImage(bmp, new Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, edges);
                        }
                    }
                }
                PNL_ThumbArea.BackgroundImageLayout = ImageLayout.None;
                PNL_ThumbArea.BackgroundImage = view;
            }
            PNL_ThumbArea.Refresh();
        }

        /// <summary>Redraws every thumbnail, for example after a display setting changed.</summary>
        public void RedrawThumbBoxes()
        {
            if (thumbBoxArray == null)
            {
                return;
            }
            foreach (ThumbBox thumbBox in thumbBoxArray)
            {
                if (thumbBox != null)
                {
                    thumbBox.Redraw();
                }
            }
        }

        /// <summary>Takes the selection off the thumbnail that had it before Current was selected.</summary>
        public void DeselectLastThumbBox(ThumbBox Current)
        {
            foreach (ThumbBox thumbBox in thumbBoxArray)
            {
                if (thumbBox != null && thumbBox != Current && thumbBox.thisHasFocus)
                {
                    thumbBox.thisHasFocus = false;
                    thumbBox.Redraw();
                }
            }
        }

        /// <summary>
        /// The y position of thumbnail row Row, with the grid centred vertically in PNL_ThumbArea.
        /// Row 0 holds the south marks, so it is the bottom row.
        /// </summary>
        public int CenterThumbBoxesHorizontal(int Row)
        {
            int top = Math.Max(0, (PNL_ThumbArea.ClientSize.Height - totalThumbRows * adjustedThumbHeight) / 2);
            return top + (totalThumbRows - 1 - Row) * adjustedThumbHeight;
        }

        /// <summary>
        /// The x position of thumbnail column Col, with the grid centred horizontally in
        /// PNL_ThumbArea. Column 0 holds the west marks.
        /// </summary>
        public int CenterThumbBoxesVertical(int Col)
        {
            int left = Math.Max(0, (PNL_ThumbArea.ClientSize.Width - totalThumbColumns * adjustedThumbWidth) / 2);
            return left + Col * adjustedThumbWidth;
        }
    }
}
