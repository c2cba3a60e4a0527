/*
 * Runs a scan through the main form from batch file to fit by calling the form's own handlers,
 * with no user input. Each test builds a fresh folder of drawn scans and a CSV or XML batch file,
 * then creates the form inside Ui.Run. It opens the batch through the menu handler and calls
 * button, list, thumbnail and check box handlers through Ui.Call, reading private controls and
 * fields with Ui.Get. Dialogs raised during a call go to a callback, which at least presses Open
 * on the file dialog, and message boxes land in the list Ui.Run passes in. The calls must follow
 * the form's order: Open, then Find Corners, then Find Windows, Search Windows and Fit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace QUADG.Tests
{
    /// <summary>
    /// A scan's way through the main form, driven through its own handlers: Open Batch File, Find
    /// Corners, Find Windows, Search Windows, Fit, the thumbnails, and Run Batch.
    /// </summary>
    public class ScanWorkflowTests
    {
        /// <summary>A fresh folder for the test's scans, with an out folder for the form's output directories.</summary>
        static string Folder(string name)
        {
            // One folder per test name under the temp directory; deleting it first keeps files
            // from an earlier run out, which matters where a test expects exactly one Errors_*.xml
            // file.
            string dir = Path.Combine(Path.GetTempPath(), "QuadG.ScanWorkflow", name);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            // Creates the test folder and its out folder in one call.
            Directory.CreateDirectory(Path.Combine(dir, "out"));
            return dir;
        }

        /// <summary>
        /// Sets the form's source folder to the scans and its error, GCP text and output folders
        /// all to out, where the batch test later looks for the error file.
        /// </summary>
        static FRM_MainForm Form(string dir)
        {
            FRM_MainForm form = Ui.MainForm();
            form.sourceImageDirectory = dir;
            form.errorDirectory = form.GCPtextDirectory = form.outputImageDirectory = Path.Combine(dir, "out");
            return form;
        }

        /// <summary>
        /// File > Open Batch File; the file dialog opens in the batch's folder with its name filled
        /// in (as after an earlier choice of it), and OpenFileDialog answers it.
        /// </summary>
        static void Open(FRM_MainForm form, string batch)
        {
            // The file name is set before the handler runs, so when the handler shows the dialog
            // and the callback presses Open, this is the file the form reads.
            Ui.Get<OpenFileDialog>(form, "OFD_batchfile").FileName = batch;
            Ui.Call(form, "TSM_OpenFile_Click", form, EventArgs.Empty);
        }

        /// <summary>Clicks Open in Mono's file dialog. Other dialogs are left to Ui.Run.</summary>
        static bool OpenFileDialog(Form dialog, string text)
        {
            // Only a form whose runtime type is named DialogForm is treated as the file dialog;
            // returning false hands any other form back.
            if (dialog.GetType().Name != "DialogForm")
                return false;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The dialog form's non-public owner field holds the FileDialog, and the Open handler
            // is invoked on that object with it as sender.
            object owner = dialog.GetType().GetField("owner", flags).GetValue(dialog);
            // What a click on its Open button runs.
            typeof(FileDialog).GetMethod("OnClickOpenSaveButton", flags).Invoke(owner, new object[] { owner, EventArgs.Empty });
            return true;
        }

        /// <summary>Find Corners, Find Windows, Search Windows and Fit on the selected scan, in manual mode.</summary>
        static void Process(FRM_MainForm form)
        {
            // Asserting that Find Windows is enabled stops the run here when Find Corners only
            // offered corners for dragging, as it does for a scan at the wrong scale.
            Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
            Assert.True(form.BTN_FindWindows.Enabled);
            Ui.Call(form, "BTN_FindWindows_Click", form, EventArgs.Empty);
            Ui.Call(form, "BTN_SearchWindows_Click", Ui.Get<Button>(form, "BTN_SearchWindows"), EventArgs.Empty);
            Ui.Call(form, "BTN_Fit_Click", form, EventArgs.Empty);
        }

        /// <summary>The last "Prediction RMSE" the fit wrote to the output tab.</summary>
        static double Rms(FRM_MainForm form)
        {
            // Captures a signed decimal or NaN after the label; the last match is taken because
            // each fit appends to the output tab, so after two fits only the second counts.
            MatchCollection m = Regex.Matches(Ui.Get<TextBox>(form, "TBX_Output").Text, @"Prediction RMSE = ([-\d.]+|NaN)");
            Assert.NotEmpty(m);
            // Invariant culture keeps the period as decimal separator and parses NaN, whatever
            // culture the thread has, and one test sets it to de-DE.
            return double.Parse(m[m.Count - 1].Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The message boxes shown, but for those of the first start that makes Preferences.xml.</summary>
        static string[] Shown(List<string> messages)
        {
            // Drops every message containing the word Preferences; all the others are returned in
            // their order.
            return messages.Where(m => !m.Contains("Preferences")).ToArray();
        }

        /// <summary>Selects item index alone, as a click on it does.</summary>
        static void Select(ListBox list, int index)
        {
            // In a multi-select list, setting SelectedIndex alone adds to the selection, so the
            // old selection is cleared first.
            list.ClearSelected();
            list.SelectedIndex = index;
        }

        /// <summary>A click on a check box; Mono raises CheckStateChanged for it but not for setting Checked.</summary>
        static void Click(CheckBox box)
        {
            // OnClick is protected, so it is reached through Ui.Call with the check box as target.
            Ui.Call(box, "OnClick", EventArgs.Empty);
        }

        /// <summary>
        /// Preferences > OK with the thumb width and height set to size. The dialog first takes the
        /// settings the test gave the form, as in the program it holds the form's settings.
        /// </summary>
        static void ThumbSize(FRM_MainForm form, string size)
        {
            // The dialog is the form's own preferencesDialog field, not a new one, so OK writes
            // back into this form.
            FRM_Preferences preferences = Ui.Get<FRM_Preferences>(form, "preferencesDialog");
            Ui.Call(preferences, "GatherParentValues");
            // Width and height get the same text, such as 15 mm; the corners test then expects a
            // width of (int)(15 / 25.4 * Dpi) pixels, 59 at 100 dpi.
            Ui.Get<TextBox>(preferences, "TBX_ThumbWidth").Text = Ui.Get<TextBox>(preferences, "TBX_ThumbHeight").Text = size;
            Ui.Call(preferences, "BTN_OK_Click", preferences, EventArgs.Empty);
        }

        /// <summary>
        /// Passes when each axis differs by at most tolerance, so with truth 100,200, found 101,198
        /// and tolerance 2 it passes, and with found 103,200 it fails.
        /// </summary>
        static void Near(Point truth, int u, int v, double tolerance)
        {
            Assert.True(Math.Abs(truth.X - u) <= tolerance && Math.Abs(truth.Y - v) <= tolerance,
                string.Format("found {0},{1}, drawn at {2},{3}", u, v, truth.X, truth.Y));
        }

        [Fact]
        public void OpenBatchFileListsTheScansReportsBadRowsAndShowsTheFirstScan()
        {
            string dir = Folder("open");
            // flipped has its south above its north; it is still listed, and is reported as quad
            // 2, its place in the list.
            Sheet a = new Sheet { FileName = "a.tif" }, flipped = new Sheet { FileName = "flipped.tif", South = 34.125, North = 34 },
                  c = new Sheet { FileName = "c.tif", Rows = 3, Scale = 100000 };
            // ne.tif's coordinates carry a leading N or E.
            string ne = Scans.CsvRow(new Sheet { FileName = "ne.tif", West = 10, East = 10.125 }).Replace(",34", ",N 34").Replace(",10", ",E 10");
            // The three-field short.tif row is left out of the list and reported as record 2, the
            // second data row.
            string csv = Scans.WriteCsv(Path.Combine(dir, "batch.csv"), Scans.CsvRow(a), "short.tif,34 00 00,34 07 30", Scans.CsvRow(flipped), Scans.CsvRow(c), ne);
            // The XML names c before a, and the list keeps that order.
            string xml = Scans.WriteXml(Path.Combine(dir, "batch.xml"), c, a);
            string named = Path.Combine(dir, "named.csv");
            // Same row as a, but under the long column names.
            File.WriteAllLines(named, new[] { Scans.CsvHeader.Replace("South,North,West,East,LatSpacing,LonSpacing", "South Latitude,North Latitude,West Longitude,East Longitude,Latitude Spacing,Longitude Spacing"), Scans.CsvRow(a) });
            Ui.Run(shown =>
            {
                FRM_MainForm form = Form(dir);
                Open(form, csv);
                ListBox list = Ui.Get<ListBox>(form, "LBX_ListOfFiles");
                Assert.Equal(new[] { "a.tif", "flipped.tif", "c.tif", "ne.tif" }, list.Items.Cast<string>());
                string[] reported = Shown(shown);
                // Exactly two reports: the short row and the flipped quad.
                Assert.Equal(2, reported.Length);
                Assert.Contains("CSV field count of 3 on record 2 does not match header count of 14", reported[0]);
                Assert.Contains("Quad 2 is not properly described", reported[1]);
                Assert.Contains("File: flipped.tif", reported[1]);
                Assert.Equal(0, list.SelectedIndex);
                Assert.Equal("a.tif", Ui.Get<Label>(form, "LBL_File_NameText").Text);
                Assert.Equal("34 07 30", Ui.Get<Label>(form, "LBL_Quad_NorthText").Text);
                Assert.Equal("-117 30 00", Ui.Get<Label>(form, "LBL_Quad_WestText").Text);
                // Layout reads rows by columns: the default sheet has two rows of three marks, c
                // three rows.
                Assert.Equal("2x3", Ui.Get<Label>(form, "LBL_Mark_LayoutText").Text);
                Assert.True(Ui.Get<Button>(form, "BTN_Process").Enabled);
            }, OpenFileDialog);
            // Ui.Run hands each dialog form to OpenFileDialog once, and the file dialog keeps its form.
            Ui.Run(shown =>
            {
                FRM_MainForm form = Form(dir);
                Open(form, xml);
                ListBox list = Ui.Get<ListBox>(form, "LBX_ListOfFiles");
                Assert.Equal(new[] { "c.tif", "a.tif" }, list.Items.Cast<string>());
                Assert.Equal("c.tif", Ui.Get<Label>(form, "LBL_File_NameText").Text);
                Assert.Equal("3x3", Ui.Get<Label>(form, "LBL_Mark_LayoutText").Text);
                Assert.Equal("1:100000", Ui.Get<Label>(form, "LBL_ScaleText").Text);
                // For c the 7.5-minute quad has three mark rows, so two gaps of 3 minutes 45
                // seconds.
                Assert.Equal("0 03 45", Ui.Get<Label>(form, "LBL_Mark_Lat_SpacingText").Text);
                Select(list, 1);
                Assert.Equal("a.tif", Ui.Get<Label>(form, "LBL_File_NameText").Text);
                // Columns named by side and by latitude or longitude.
                form = Form(dir);
                Open(form, named);
                Assert.Equal("34 07 30", Ui.Get<Label>(form, "LBL_Quad_NorthText").Text);
                Assert.Equal("34 00 00", Ui.Get<Label>(form, "LBL_Quad_SouthText").Text);
                Assert.Equal("-117 22 30", Ui.Get<Label>(form, "LBL_Quad_EastText").Text);
                // No message at all for either open in this run.
                Assert.Empty(Shown(shown));
            }, OpenFileDialog);
        }

        [Fact]
        public void FindCornersFindsTheNeatlineCornersOrOffersThemWhenTheScanIsNotTheBatchsSize()
        {
            string dir = Folder("corners");
            // Four rows of 15 mm thumbnails are taller than the thumb area, which then scrolls.
            Sheet sheet = new Sheet { Rows = 4, MarginIn = 0.4 };
            // A neatline one pixel wide, whose edge template scores little better on blank paper.
            Sheet thin = new Sheet { FileName = "thin.tif", Dpi = 100, Scale = 24000, MarginIn = 0.4 };
            Scans.Make(dir, sheet);
            Scans.Make(dir, thin);
            // The same scan described at another scale: no quadrilateral has the expected size.
            Sheet other = new Sheet { Scale = 150000 };
            // Margins of nearly a fifth of the scan, the widest searched.
            Sheet wide = new Sheet { FileName = "wide.tif", MarginIn = 0.58 };
            Scans.Make(dir, wide);
            // other carries sheet's default file name, so Find Corners on it reads sheet's image.
            string csv = Scans.WriteCsv(Path.Combine(dir, "batch.csv"), Scans.CsvRow(sheet), Scans.CsvRow(thin), Scans.CsvRow(other), Scans.CsvRow(wide));
            // The first scan described as on a system whose decimal separator is a comma.
            string german = Scans.WriteXml(Path.Combine(dir, "german.xml"), sheet);
            // Rewrites the decimal points in the XML's 0.1 in and 0.01 in values to commas, to be
            // read under the de-DE culture set below.
            File.WriteAllText(german, File.ReadAllText(german).Replace("0.1 in", "0,1 in").Replace("0.01 in", "0,01 in"));
            List<string> reports = new List<string>();
            // One second early, so a file time with coarse resolution written after start still
            // compares as later.
            DateTime start = DateTime.Now.AddSeconds(-1);
            Ui.Run(_ =>
            {
                FRM_MainForm form = Form(dir);
                // Makes the corner search write its search images, checked after the loop.
                form.debugSearches = true;
                // A new thumb size, before any batch is open and before the selected scan is started.
                ThumbSize(form, "12 mm");
                Open(form, csv);
                ThumbSize(form, "15 mm");
                for (int i = 0; i < 2; i++)
                {
                    Sheet drawn = i == 0 ? sheet : thin;
                    Select(Ui.Get<ListBox>(form, "LBX_ListOfFiles"), i);
                    Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
                    // Each Find Corners shows one neatline report, which the callback adds to
                    // reports, so the count grows by one per scan.
                    Assert.Equal(i + 1, reports.Count);
                    Assert.Contains("yielded 1 quadrilaterals", reports[i]);
                    Assert.True(form.BTN_FindWindows.Enabled);
                    // Corners 1 to 4 are bottom-left, top-left, top-right, bottom-right.
                    int top = drawn.Rows - 1;
                    Point[] truth = { drawn.Marks[0, 0], drawn.Marks[top, 0], drawn.Marks[top, 2], drawn.Marks[0, 2] };
                    int[,] cells = { { 0, 0 }, { top, 0 }, { top, 2 }, { 0, 2 } };
                    // The thumbnail is centred on its corner, so its box starts half a thumb width
                    // up and left of it.
                    int half = Ui.Get<int>(form, "adjustedThumbWidth") / 2;
                    for (int k = 0; k < 4; k++)
                    {
                        PT corner = Ui.Get<PT>(form, "corn" + (k + 1) + "PT");
                        Near(truth[k], corner.x, corner.y, 2);
                        ThumbBox thumb = form.thumbBoxArray[cells[k, 0], cells[k, 1]];
                        Rectangle box = thumb.thisBoundingBoxCurrent;
                        Assert.Equal(new Point(corner.x, corner.y), new Point(box.X + half, box.Y + half));
                        // 15 mm at the scan's dpi, truncated.
                        Assert.Equal((int)(15 / 25.4 * drawn.Dpi), thumb.Width);
                        Assert.Equal(thumb.Size, box.Size);
                        Assert.Equal(ThumbCaptionType.GeogCoords, thumb.CaptionType);
                    }
                }
                // With Searches on, the search images land in the work folder's Neatline folder.
                Assert.True(File.GetLastWriteTime(Path.Combine(Ui.Get<string>(form, "neatlineFolder"), "LeftEdgeCenter_0.png")) >= start);

                form.debugSearches = false;
                // The third entry is the scan described at 1:150000, where no quadrilateral has
                // the expected size.
                Select(Ui.Get<ListBox>(form, "LBX_ListOfFiles"), 2);
                Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
                Assert.Equal(3, reports.Count);
                Assert.Contains("Drag corners to correct locations", reports[2]);
                // The offered corners are to be dragged first; Find Windows waits for that.
                Assert.False(form.BTN_FindWindows.Enabled);
                // Find Corners stays enabled, so it can be run again after the dragging.
                Assert.True(Ui.Get<Button>(form, "BTN_Process").Enabled);

                // The fourth entry, wide.tif, with margins of 0.58 in.
                Select(Ui.Get<ListBox>(form, "LBX_ListOfFiles"), 3);
                Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
                // On failure the message shows that scan's search report.
                Assert.True(form.BTN_FindWindows.Enabled, reports[3]);
                PT bottomRight = Ui.Get<PT>(form, "corn4PT");
                Near(wide.Marks[0, 2], bottomRight.x, bottomRight.y, 2);

                // Under de-DE the comma is the decimal separator, so german.xml's values must read
                // as written.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                form = Form(dir);
                Open(form, german);
                Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
                // The fifth report belongs to german.xml's only scan.
                Assert.True(form.BTN_FindWindows.Enabled, reports[4]);
            }, (dialog, text) =>
            {
                // Neatline reports are recorded and closed with OK; every other form goes to
                // OpenFileDialog.
                if (!(dialog is NeatLineResults))
                    return OpenFileDialog(dialog, text);
                reports.Add(Ui.Get<Label>(dialog, "LBL_SearchReport").Text);
                Ui.Get<Button>(dialog, "BTN_OK").PerformClick();
                return true;
            });
        }

        [Fact]
        public void WindowsSearchAndFitPlaceEveryMarkWithinAPixel()
        {
            string dir = Folder("fit");
            Sheet sheet = new Sheet { Rows = 3 };
            // Its neatline 0.1 in from the scan's edges, so the corner searches run past them.
            Sheet edge = new Sheet { FileName = "edge.tif", Rows = 3, MarginIn = 0.1 };
            Point[,] marks = Scans.Make(dir, sheet);
            Scans.Make(dir, edge);
            string xml = Scans.WriteXml(Path.Combine(dir, "batch.xml"), sheet, edge);
            Ui.Run(messages =>
            {
                FRM_MainForm form = Form(dir);
                // The neatline report is not shown, and this test's callback only presses Open on
                // the file dialog.
                form.showNeatLineResults = false;
                Open(form, xml);
                Process(form);
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 3; c++)
                    {
                        // Each of the nine marks within a pixel, with fit error under a pixel and
                        // its thumbnail captioned with the transform error after the fit.
                        Near(marks[r, c], form.controlMarks[r, c].uImage, form.controlMarks[r, c].vImage, 1);
                        Assert.True(form.controlMarks[r, c].LSFitError < 1);
                        Assert.Equal(ThumbCaptionType.TransformError, form.thumbBoxArray[r, c].CaptionType);
                    }
                Assert.Contains("Window Pattern Match Results", Ui.Get<TextBox>(form, "TBX_Output").Text);
                Assert.True(Rms(form) < 1);
                Assert.True(Ui.Get<Button>(form, "BTN_Export").Enabled);
                Assert.Empty(Shown(messages));
                // The error tab stays empty.
                Assert.Equal("", Ui.Get<TextBox>(form, "TBX_Errors").Text);

                // The corner thumbnails stay inside the scan, away from its corner marks; a 3 mm
                // search reaches the marks from there.
                form.searchRadius.Text = "3 mm";
                Select(Ui.Get<ListBox>(form, "LBX_ListOfFiles"), 1);
                Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
                // With the 3 mm radius, the bottom-right corner lands exactly on the drawn mark,
                // not merely within a tolerance.
                Assert.Equal(edge.Marks[0, 2], new Point(Ui.Get<PT>(form, "corn4PT").x, Ui.Get<PT>(form, "corn4PT").y));
                // Process starts again with Find Corners, on the selected second scan.
                Process(form);
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 3; c++)
                        Near(edge.Marks[r, c], form.controlMarks[r, c].uImage, form.controlMarks[r, c].vImage, 1);
            }, OpenFileDialog);
        }

        [Fact]
        public void DraggingOrKeyingAThumbnailMovesItsMarkAndItsCheckBoxLeavesItOutOfTheFit()
        {
            string dir = Folder("drag");
            Sheet sheet = new Sheet { Rows = 3 };
            Point[,] marks = Scans.Make(dir, sheet);
            string csv = Scans.WriteCsv(Path.Combine(dir, "batch.csv"), Scans.CsvRow(sheet));
            Ui.Run(messages =>
            {
                FRM_MainForm form = Form(dir);
                form.showNeatLineResults = false;
                Open(form, csv);
                Process(form);
                ThumbBox thumb = form.thumbBoxArray[1, 1];
                CMark mark = form.controlMarks[1, 1];
                // Dragging the picture 6 pixels left brings the scan 6 pixels further right under the crosshair.
                Ui.Call(thumb, "ThumbBox_MouseDown", thumb, new MouseEventArgs(MouseButtons.Left, 1, 50, 50, 0));
                Ui.Call(thumb, "ThumbBox_MouseMove", thumb, new MouseEventArgs(MouseButtons.Left, 0, 44, 50, 0));
                Ui.Call(thumb, "ThumbBox_MouseUp", thumb, new MouseEventArgs(MouseButtons.Left, 1, 44, 50, 0));
                Assert.Equal(new Point(marks[1, 1].X + 6, marks[1, 1].Y), new Point(mark.uImage, mark.vImage));
                // The mark no longer sits on the window pattern, so the search error is above
                // zero.
                Assert.True(mark.SearchError > 0, "mismatch " + mark.SearchError);
                // The Up arrow moves it one pixel down the scan, with Shift ten.
                Ui.Call(thumb, "ThumbBox_KeyDown", thumb, new KeyEventArgs(Keys.Up));
                Ui.Call(thumb, "ThumbBox_KeyDown", thumb, new KeyEventArgs(Keys.Up | Keys.Shift));
                Ui.Call(thumb, "ThumbBox_KeyUp", thumb, new KeyEventArgs(Keys.Up));
                Assert.Equal(new Point(marks[1, 1].X + 6, marks[1, 1].Y + 11), new Point(mark.uImage, mark.vImage));
                // The scan state's window 1,1 follows the mark, as the fit below uses it.
                Assert.Equal(mark.uImage, form.scanStates[0].windows[1, 1].x);
                Ui.Call(form, "BTN_Fit_Click", form, EventArgs.Empty);
                // With one mark 6 and 11 pixels off, the RMSE rises above 2 pixels.
                Assert.True(Rms(form) > 2, "RMS " + Rms(form));

                // Unchecking the thumbnail's include box sets excludeFromFit on its mark.
                Click(thumb.includeCB);
                Assert.True(mark.excludeFromFit);
                Ui.Call(form, "BTN_Fit_Click", form, EventArgs.Empty);
                // Without the moved mark, the remaining eight fit within a pixel again.
                Assert.True(Rms(form) < 1, "RMS " + Rms(form));
                // The mark left out is placed where the others put it.
                Near(marks[1, 1], (int)Math.Round(mark.uHat), (int)Math.Round(mark.vHat), 1);
                Assert.Empty(Shown(messages));
            }, OpenFileDialog);
        }

        [Fact]
        public void GrayThumbsAndCvPredictionsRedrawTheThumbnails()
        {
            string dir = Folder("thumbs");
            // Paper with red 250 and blue 190, so a colour thumbnail has R unlike B and a gray one
            // has them equal.
            Sheet sheet = new Sheet { Rows = 3, Paper = Color.FromArgb(250, 235, 190) };
            Scans.Make(dir, sheet);
            string csv = Scans.WriteCsv(Path.Combine(dir, "batch.csv"), Scans.CsvRow(sheet));
            Ui.Run(messages =>
            {
                FRM_MainForm form = Form(dir);
                form.showNeatLineResults = false;
                Open(form, csv);
                Process(form);
                ThumbBox thumb = form.thumbBoxArray[1, 1];
                // Reads the thumbnail's current background image each time, at 5,25, a point on
                // the paper.
                Func<Color> paper = () => ((Bitmap)thumb.BackgroundImage).GetPixel(5, 25);
                Assert.NotEqual(paper().R, paper().B);
                CheckBox gray = Ui.Get<CheckBox>(form, "CB_GrayThumbs");
                Click(gray);
                Assert.False(form.thumbBoxesAreColor);
                Assert.True(paper().R == paper().G && paper().G == paper().B, "gray thumbnail: " + paper());
                Click(gray);
                Assert.NotEqual(paper().R, paper().B);

                // A copy of the fitted thumbnail's pixels, compared after the CV check box redraws
                // it.
                Bitmap fitted = new Bitmap(thumb.BackgroundImage);
                Click(Ui.Get<CheckBox>(form, "CB_CVerrors"));
                Assert.True(form.wantCVErrors);
                Bitmap crossValidated = (Bitmap)thumb.BackgroundImage;
                // Index i stands for pixel i % Width, i / Width, so with width 100 index 250 is
                // 50,2; one differing pixel is enough.
                Assert.Contains(Enumerable.Range(0, fitted.Width * fitted.Height),
                    i => fitted.GetPixel(i % fitted.Width, i / fitted.Width) != crossValidated.GetPixel(i % fitted.Width, i / fitted.Width));
                Assert.Empty(Shown(messages));
                Assert.Equal("", Ui.Get<TextBox>(form, "TBX_Errors").Text);
            }, OpenFileDialog);
        }

        [Fact]
        public void RunBatchProcessesTheScansUnattendedAndReportsTheBadOnes()
        {
            string dir = Folder("batch");
            // a has the default two mark rows and b three; both are drawn in the folder.
            Sheet a = new Sheet { FileName = "a.tif" }, b = new Sheet { FileName = "b.tif", Rows = 3 };
            Point[,] marksA = Scans.Make(dir, a), marksB = Scans.Make(dir, b);
            Sheet flipped = new Sheet { FileName = "a.tif", South = 34.125, North = 34 };
            // lost & found.tif is never drawn, and flipped reuses a.tif with south above north.
            string csv = Scans.WriteCsv(Path.Combine(dir, "batch.csv"), Scans.CsvRow(a), Scans.CsvRow(new Sheet { FileName = "lost & found.tif" }), Scans.CsvRow(flipped), Scans.CsvRow(b));
            Ui.Run(messages =>
            {
                FRM_MainForm form = Form(dir);
                form.RBN_Automatic.Checked = true;
                Open(form, csv);
                // In automatic mode the process button reads Run Batch.
                Assert.Equal("Run Batch", Ui.Get<Button>(form, "BTN_Process").Text);
                Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
                // The batch reports its failures in the error tab, not in message boxes.
                Assert.Empty(Shown(messages));
                string errors = Ui.Get<TextBox>(form, "TBX_Errors").Text;
                Assert.Contains("Quad 3 is not properly described", errors);
                Assert.Contains("Can't open scan " + Path.Combine(dir, "lost & found.tif"), errors);
                // The error file names the scans that failed.
                Assert.Contains("<FileName>lost &amp; found.tif</FileName>", File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "out"), "Errors_*.xml").Single()));
                // The first and fourth rows are the good scans; their windows must each lie within
                // a pixel of the drawn marks.
                foreach (var scan in new[] { Tuple.Create(0, marksA), Tuple.Create(3, marksB) })
                    for (int r = 0; r < scan.Item2.GetLength(0); r++)
                        for (int c = 0; c < scan.Item2.GetLength(1); c++)
                            Near(scan.Item2[r, c], form.scanStates[scan.Item1].windows[r, c].x, form.scanStates[scan.Item1].windows[r, c].y, 1);
                // The flipped row never reached the window search.
                Assert.Null(form.scanStates[2].windows);
                // One fit per good scan.
                Assert.Equal(2, Regex.Matches(Ui.Get<TextBox>(form, "TBX_Output").Text, "Prediction RMSE").Count);
                // The 2 x 3 marks of a.tif are fitted linearly, so their cross-validation has a value.
                Assert.DoesNotContain("NaN", Ui.Get<TextBox>(form, "TBX_Output").Text);
                Assert.True(Rms(form) < 1);
                // The progress bar ends full after a run with failures in it.
                Assert.Equal(100, Ui.Get<ProgressBar>(form, "PBR_ProgressTransform").Value);
                Assert.True(Ui.Get<Button>(form, "BTN_Process").Enabled);
                Assert.False(Ui.Get<Button>(form, "BTN_Stop").Enabled);
            }, OpenFileDialog);
        }

        [Fact]
        public void StopEndsARunningBatchAndResetsTheButtons()
        {
            string dir = Folder("stop");
            Sheet a = new Sheet { FileName = "a.tif" };
            Scans.Make(dir, a);
            // Three rows of the same scan, so the batch has more to do than the first scan.
            string csv = Scans.WriteCsv(Path.Combine(dir, "batch.csv"), Scans.CsvRow(a), Scans.CsvRow(a), Scans.CsvRow(a));
            Ui.Run(messages =>
            {
                FRM_MainForm form = Form(dir);
                form.RBN_Automatic.Checked = true;
                Open(form, csv);
                // A Windows Forms timer ticks on the UI thread, so it fires only while the batch
                // lets the message loop run during BTN_Process_Click.
                Timer timer = new Timer { Interval = 300 };
                bool running = false;
                timer.Tick += (s, e) =>
                {
                    // Stopped first so the tick runs once.
                    timer.Stop();
                    // Records whether the batch was running at the tick: Stop enabled and Run
                    // Batch disabled.
                    running = Ui.Get<Button>(form, "BTN_Stop").Enabled && !Ui.Get<Button>(form, "BTN_Process").Enabled;
                    Ui.Call(form, "BTN_Stop_Click", form, EventArgs.Empty);
                };
                timer.Start();
                Ui.Call(form, "BTN_Process_Click", form, EventArgs.Empty);
                // Proves the tick came during the run, not after it.
                Assert.True(running);
                Assert.Contains("Operation stopped by user.", Ui.Get<TextBox>(form, "TBX_Output").Text);
                // Stopping leaves automatic mode, and the button reads Find Corners again.
                Assert.True(Ui.Get<RadioButton>(form, "RBN_Manual").Checked);
                Assert.Equal("Find Corners", Ui.Get<Button>(form, "BTN_Process").Text);
                Assert.True(Ui.Get<Button>(form, "BTN_Process").Enabled);
                Assert.False(Ui.Get<Button>(form, "BTN_Stop").Enabled);
                Assert.True(Ui.Get<ListBox>(form, "LBX_ListOfFiles").Enabled);
                // The later scans were never started.
                Assert.Null(form.scanStates[2].windows);
                Assert.Empty(Shown(messages));
            }, OpenFileDialog);
        }
    }
}
