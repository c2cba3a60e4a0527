/*
 * Tests FRM_MainForm's window and dialogs: the layout at start, creating, saving and rereading
 * preferences, the output suite table, the context menus of the feedback tabs, debug settings,
 * exit, and manual input of one scan. Where a second lambda is passed, it gets a dialog and a
 * text, sets controls or copies values into locals, and returns a bool. The first lambda asserts
 * on those locals after the call that raised the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace QUADG.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void StartOpensTheMainWindowWithItsParts()
        {
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                Assert.True(form.Visible);
                MenuStrip menu = Ui.Get<MenuStrip>(form, "menuStrip1");
                Assert.Equal(new[] { "File", "Preferences", "Debug Settings" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.NotNull(Ui.Get<ListBox>(form, "LBX_ListOfFiles"));
                Assert.NotNull(Ui.Get<TabControl>(form, "TCL_Feedback"));
                // No scan yet: nothing to process.
                Assert.False(Ui.Get<Button>(form, "BTN_Process").Enabled);
                Assert.Equal("Find Corners", Ui.Get<Button>(form, "BTN_Process").Text);
                // The output table shows SuiteForm's first suite under its headings.
                Label[,] labels = Ui.Get<Label[,]>(form, "outputLabels");
                Assert.Equal("Output SRS", labels[0, 0].Text);
                // Row 0 has a value in column 1 but column 2 stays a single space.
                Assert.NotEqual(" ", labels[0, 1].Text);
                Assert.Equal(" ", labels[0, 2].Text);
            });
        }

        [Fact]
        public void FirstStartCreatesThePreferencesAndSaveIsReadBackAtTheNextStart()
        {
            // Deleting the file beside the program's assembly makes the first start the first-run
            // case.
            string file = Path.Combine(Path.GetDirectoryName(typeof(FRM_MainForm).Assembly.Location), "Preferences.xml");
            File.Delete(file);
            Ui.Run(messages =>
            {
                Ui.MainForm();
                Assert.Contains(messages, m => m.Contains("does not exist"));
                Assert.True(File.Exists(file));
            });
            string old = Path.Combine(Path.GetTempPath(), "quadg-old-preferences.xml");
            // An unclosed root element, so the file is not readable XML.
            File.WriteAllText(old, "<PreferencesList>");
            Exception openingOld = null;
            string threshold2 = null;
            // Starting at pixels lets the later assert show that the units changed.
            UnitType widthUnits = UnitType.pixels;
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                Ui.Call(form, "PreferencesToolStripMenuItem_Click", form, EventArgs.Empty);
                Assert.Equal("3 mm", form.searchRadius.Text);
                Assert.True(form.linearOnly);
                // A file it cannot read, opened while the dialog shows, is reported; OK takes no
                // threshold 2 below threshold 1, and takes a thumb width of 0.5 as inches.
                Assert.Null(openingOld);
                Assert.Equal("5", threshold2);
                Assert.Equal(UnitType.inches, widthUnits);
            }, (dialog, text) =>
            {
                if (text != null)
                {
                    // A message mentioning overwrite is answered Yes, any other OK.
                    dialog.DialogResult = text.Contains("overwrite") ? DialogResult.Yes : DialogResult.OK;
                    return true;
                }
                FRM_MainForm parent = Ui.Get<FRM_MainForm>(dialog, "thisParent");
                // Record.Exception returns null when nothing is thrown, which the first lambda
                // requires.
                openingOld = Record.Exception(() => Ui.Call(dialog, "ReadPreferences", old));
                TextBox level2 = Ui.Get<TextBox>(dialog, "TBX_Threshold2"), width = Ui.Get<TextBox>(dialog, "TBX_ThumbWidth");
                // Threshold 2 of 1 lies below threshold 1, so this OK must leave the parent's
                // value at 5.
                level2.Text = "1";
                Ui.Call(dialog, "BTN_OK_Click", dialog, EventArgs.Empty);
                threshold2 = parent.threshold2.Text;
                level2.Text = "5";
                // A width with no unit, 0.5, must come through as inches.
                width.Text = "0.5";
                Ui.Call(dialog, "BTN_OK_Click", dialog, EventArgs.Empty);
                widthUnits = parent.thumbWidth.Units;
                // The width gets a valid value before saving.
                width.Text = "10 mm";
                Ui.Get<TextBox>(dialog, "TBX_SearchRadius").Text = "3 mm";
                Ui.Get<CheckBox>(dialog, "CB_LinearOnly").Checked = true;
                // Saving writes the 3 mm search radius and linear-only flag, checked in the file
                // and at a third start.
                Ui.Call(dialog, "BTN_Save_Click", dialog, EventArgs.Empty);
                return true;
            });
            Assert.Contains("3 mm", File.ReadAllText(file));
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                Assert.Equal("3 mm", form.searchRadius.Text);
                Assert.True(form.linearOnly);
            });
        }

        [Fact]
        public void TwoOutputSuitesFillTwoRowsOfTheOutputTable()
        {
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                Ui.Call(form, "BTN_ChangeOutput_Click", form, EventArgs.Empty);
                // The choice reaches the box's own suite as it is picked.
                Assert.Equal(OutputType.warped, Ui.Get<SuiteForm>(form, "suiteForm").propertyBoxes[1].propertySuite.outputType);
                Label[,] labels = Ui.Get<Label[,]>(form, "outputLabels");
                // Row 1 has a value in column 2 but column 3 stays a single space.
                Assert.NotEqual(" ", labels[1, 2].Text);
                Assert.Equal(" ", labels[1, 3].Text);
                Assert.StartsWith("Making 2 output images", Ui.Get<Label>(form, "LBL_OutputFileCounts").Text);
            }, (dialog, text) =>
            {
                if (text != null)
                    return false;
                SuiteForm suites = (SuiteForm)dialog;
                Ui.Call(suites, "BTN_AddSuite_Click", suites, EventArgs.Empty);
                suites.propertyBoxes[1].rbWarp.Checked = true;
                Ui.Call(suites, "BTN_OK_Click", suites, EventArgs.Empty);
                dialog.DialogResult = DialogResult.OK;
                return true;
            });
        }

        [Fact]
        public void OutputAndErrorTabsCaptureAndClear()
        {
            string captured = null;
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                foreach (string name in new[] { "TBX_Errors", "TBX_Output" })
                {
                    TextBox box = Ui.Get<TextBox>(form, name);
                    box.AppendText(name + " text");
                    // Mono's text box has a menu of its own, which a right-click would show instead.
                    Assert.Null(typeof(Control).GetField("context_menu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    ContextMenuStrip menu = box.ContextMenuStrip;
                    // A right-click on the box shows the menu; a click on an item moves the mouse
                    // over it on the menu, presses and releases.
                    Action<int> rightClickAndChoose = i =>
                    {
                        Ui.Call(box, "WndProc", Message.Create(box.Handle, 0x007B, box.Handle, (IntPtr)(-1)));
                        Assert.True(menu.Visible);
                        Rectangle item = menu.Items[i].Bounds;
                        // The point packs y into the high 16 bits and x into the low, e.g. an item
                        // at X 2, Y 4, width 100, height 20 gives y 14, x 52, so 14 × 65536 + 52 =
                        // 917556.
                        IntPtr at = (IntPtr)(((item.Y + item.Height / 2) << 16) | (item.X + item.Width / 2));
                        foreach (int message in new[] { 0x0200, 0x0201, 0x0202 })
                            Ui.Call(menu, "WndProc", Message.Create(menu.Handle, message, (IntPtr)(message == 0x0201 ? 1 : 0), at));
                    };
                    rightClickAndChoose(0);
                    // Item 0 passes the box text into a dialog whose textBox the second lambda
                    // reads; item 1 empties the box.
                    Assert.Equal(name + " text", captured);
                    Assert.Equal(name + " text", box.Text);
                    rightClickAndChoose(1);
                    Assert.Equal("", box.Text);
                }
            }, (dialog, text) =>
            {
                // Copies the dialog's text, then returns false.
                captured = Ui.Get<TextBox>(dialog, "textBox").Text;
                return false;
            });
        }

        [Fact]
        public void DebugSettingsReachTheirFields()
        {
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                MenuStrip menu = Ui.Get<MenuStrip>(form, "menuStrip1");
                // The menu item is clicked by its caption.
                menu.Items.Cast<ToolStripItem>().First(i => i.Text == "Debug Settings").PerformClick();
                Assert.True(form.debugSearches);
                Assert.True(form.debugSRS);
                // General debugging is left unchecked, so it stays false.
                Assert.False(form.debugGeneral);
            }, (dialog, text) =>
            {
                DebugDialog debug = (DebugDialog)dialog;
                // Only the searches and SRS boxes are checked before OK.
                debug.cb_Searches.Checked = debug.cb_SRS.Checked = true;
                debug.DialogResult = DialogResult.OK;
                return true;
            });
        }

        [Fact]
        public void ExitClosesTheProgram()
        {
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                Ui.Get<MenuStrip>(form, "menuStrip1");
                // The exit is seen as the form no longer being visible.
                Ui.Call(form, "ExitToolStripMenuItem_Click", form, EventArgs.Empty);
                Ui.Pump(300);
                Assert.False(form.Visible);
            });
        }

        [Fact]
        public void SingleScanProcessingDescribesOneScanByHand()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "quadg-manual")).FullName;
            // An empty hand.tif exists; nosuch.tif does not, so the first OK must report that the
            // scan file does not exist.
            File.WriteAllText(Path.Combine(folder, "hand.tif"), "");
            Ui.Run(messages =>
            {
                FRM_MainForm form = Ui.MainForm();
                form.sourceImageDirectory = folder;
                Ui.Call(form, "ManualInputToolStripMenuItem_Click", form, EventArgs.Empty);
                Assert.Contains(messages, m => m.Contains("Scan file does not exist."));
                Assert.Equal(new[] { "hand.tif" }, Ui.Get<ListBox>(form, "LBX_ListOfFiles").Items.Cast<string>());
                XmlScanNode node = Ui.Get<XmlScanNode>(form, "xmlScanNode");
                // Latitude 34 00 00 plus one 7' 30" spacing (0.125°) gives 34.125; longitude -117
                // 22 30 (-117.375) less one spacing gives -117.5.
                Assert.Equal(34.125, DMSDD.ToDD(node.north), 9);
                Assert.Equal(-117.5, DMSDD.ToDD(node.west), 9);
                // A map scale entered as 24000 is stored as 1:24000.
                Assert.Equal("1:24000", node.mapScale);
            }, (dialog, text) =>
            {
                if (text != null)
                    return false;
                foreach (string scan in new[] { "nosuch.tif", "hand.tif" })
                {
                    // Pairs of text box name and value, set two at a time below.
                    string[] fields = { "TBX_ScanFile", scan, "TBX_TickLength", "0.1 in", "TBX_TickWidth", "0.01 in",
                        "TBX_LatSpacing", "0 07 30", "TBX_LonSpacing", "0 07 30", "TBX_Rows", "2", "TBX_Columns", "2",
                        "TBX_SRS", "NAD27+poly", "TBX_Latitude", "34 00 00", "TBX_Longitude", "-117 22 30",
                        "TBX_Resolution", "300", "TBX_MapScale", "24000" };
                    for (int i = 0; i < fields.Length; i += 2)
                        Ui.Get<TextBox>(dialog, fields[i]).Text = fields[i + 1];
                    Ui.Call(dialog, "BTN_OK_Click", dialog, EventArgs.Empty);
                }
                // After both scans have been entered, the lambda returns true.
                return true;
            });
        }
    }
}
