/*
 * Reads batch lists of map scans from CSV or XML into XmlScanNode records that are appended to
 * scanListArray, fills defaults, and derives missing bounds, mark spacing or mark counts.
 * LoadCsvBatch maps header columns to fields through LoadCsvHeaderAsScanNode, and LoadXmlBatch
 * reads named child elements of each Scan element; both count the loaded entries in
 * totalFilesInList. FillFileListBox sizes scanStates to that count and selects the first entry.
 * That selection raises LBX_ListOfFiles_SelectedIndexChanged, which copies the chosen node into
 * the labels, the quad bounds and the shared xmlScanNode field. MakeControlMarks builds the
 * controlMarks grid from xmlScanNode and then resets the quad bounds and UTMzone from the marks.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace QUADG
{
public sealed partial class FRM_MainForm : Form
{

        #region Load Files
        
        
        /// <summary>
        /// Parses a comma-separated batch file: the first line is the header, and each later line
        /// becomes one XmlScanNode appended to scanListArray. Fields are placed by the column
        /// indexes that LoadCsvHeaderAsScanNode found in the header. Header or row errors show a
        /// message box and end the load. Rows already added stay in the list.
        /// </summary>
        private void LoadCsvBatch(string FileName)
        {

            // load csv's with revised extension

            if (jebLoadOnlyExistingFiles & !FileName.Contains(".Revised.csv"))
            {
                // The filtered copy sits next to the source, named by appending ".Revised.csv" to
                // the full file name, so "batch.csv" gives "batch.csv.Revised.csv".
                string FileName0 = FileName + ".Revised.csv";
                // The copy is made only once. An existing revised file is left as it is and is not
                // rebuilt from the source.
                if (!File.Exists(FileName0))
                {
                    // Both streams are disposed at the end of this block, so the revised file is
                    // complete and closed before the parse below opens any file.
                    using (StreamWriter sw = new StreamWriter(FileName0))
                    using (StreamReader sr0 = new StreamReader(FileName))
                    {
                        // ReadLine never returns a trailing "\n", so this always takes the
                        // WriteLine path. An empty source file gives an empty first line.
                        string record0 = (sr0.ReadLine() ?? "").Trim();
                        if (record0.EndsWith("\n"))
                            sw.Write(record0);
                        else
                            sw.WriteLine(record0);
                        // The header line is always copied. The loop then keeps only data lines
                        // that name an existing image.
                        while ((record0 = sr0.ReadLine()) != null)
                        { // its not an empty line
                            // Split always returns at least one element, so fields0[0] exists even
                            // for a blank line. A blank line gives "" and is then tested as the
                            // directory path itself.
                            string[] fields0 = record0.Split(',');
                            // The image name is taken from the first column here, whatever the
                            // header calls that column.
                            if (File.Exists(sourceImageDirectory + @"\" + fields0[0].Trim()))
                            {
                                if (record0.EndsWith("\n"))
                                    sw.Write(record0);
                                else
                                    sw.WriteLine(record0);
                            }
                        }
                    }
                }
            }
            // A null record at the end of the stream ends the data loop below.
            string record;
            string[] fields;
            int headerDepth;
            // Counts data lines only, so record 1 in messages is the first line after the header.
            int lineCount = 0;

            XmlScanNode CSVheaders;
            CSVheaders = new XmlScanNode();
            // Only the count is reset here. Entries are appended to scanListArray, so
            // totalFilesInList counts just the rows added by this call.
            totalFilesInList = 0;
            try
            {
                using (StreamReader sr = new StreamReader(FileName))
                {
                    // An empty file returns null here, so the ToUpper on the next line throws and
                    // the outer catch shows the exception message.
                    record = sr.ReadLine();

                    record = record.ToUpper().Replace(" ", "").Replace("_", "");  // clean out whitespace and underscore chars from all column names
                    fields = record.Split(',');
                    // LoadCsvHeaderAsScanNode returns the same length, so every data row must
                    // split into exactly as many fields as the header has columns.
                    headerDepth = fields.Count();

                    // scan the header line (first line of CSV)
                    try
                    {
                        // LoadCsvHeaderAsScanNode returns an integer count of the fields
                        // the scan node is returned as an out variable
                        headerDepth = LoadCsvHeaderAsScanNode(fields, out CSVheaders);
                    }
                    catch (Exception e)
                    {
                        // Returning here skips every data row. The using block still closes the
                        // reader.
                        MessageBox.Show("Failed reading header for: " + FileName + "\nException:\n" + e.ToString());
                        return;
                    }


                    // scan the data lines 
                    try
                    {
                        // ReadLine returns "" for a blank line, so blank lines do count as records
                        // and go through the field-count check.
                        while ((record = sr.ReadLine()) != null)// its not an empty line
                        {
                            lineCount += 1;
                            // Split does not treat quotes specially, so a quoted value containing
                            // a comma gives extra fields. Such a row fails the count check, shows
                            // one message box per row and is not added.
                            fields = record.Split(',');
                            // check column count and skip import if wrong
                            if (System.Linq.Enumerable.Count(fields) != headerDepth)
                            {
                                MessageBox.Show("CSV field count of " + System.Linq.Enumerable.Count(fields).ToString() + " on record " + lineCount.ToString() + " does not match header count of " + headerDepth.ToString() + "." + newLine + "Skipping this row.", "Invalid CSV entry");
                            }
                            else
                            {
                                XmlScanNode CSVdataLine;
                                // Each header index is stored as a string such as "3" and turned
                                // back into an array index with Convert.ToInt16. A column the
                                // header did not match stays null, so the field is skipped and
                                // left null on the row node.
                                CSVdataLine = new XmlScanNode();
                                // read all fields of record and trim whitespace
                                for (int i = 0; i < headerDepth; i++)
                                {
                                    // Values are trimmed in place, so every index lookup below
                                    // sees the values without surrounding whitespace.
                                    fields[i] = fields[i].Trim();
                                }
                                // read based on node index - could be an alpha-indexed array but not supported in this version
                                if (CSVheaders.fileName != null)
                                    CSVdataLine.fileName = fields[Convert.ToInt16(CSVheaders.fileName)];
                                if (CSVheaders.mapName != null)
                                    CSVdataLine.mapName = fields[Convert.ToInt16(CSVheaders.mapName)];
                                if (CSVheaders.mapID != null)
                                    CSVdataLine.mapID = fields[Convert.ToInt16(CSVheaders.mapID)];
                                // Surrounding double quotes are stripped from the SRS value, then
                                // the space they enclosed is trimmed. For example, "\" WGS84 \""
                                // becomes "WGS84".
                                if (CSVheaders.SRS != null)
                                    CSVdataLine.SRS = fields[Convert.ToInt16(CSVheaders.SRS)].Trim(new char[] { '"' }).Trim();
                                if (CSVheaders.mapScale != null)
                                    CSVdataLine.mapScale = fields[Convert.ToInt16(CSVheaders.mapScale)];
                                if (CSVheaders.markTicLength != null)
                                    CSVdataLine.markTicLength = fields[Convert.ToInt16(CSVheaders.markTicLength)];
                                if (CSVheaders.markTicWidth != null)
                                    CSVdataLine.markTicWidth = fields[Convert.ToInt16(CSVheaders.markTicWidth)];
                                if (CSVheaders.resolution != null)
                                    CSVdataLine.resolution = fields[Convert.ToInt16(CSVheaders.resolution)];
                                if (CSVheaders.markLonSpacing != null)
                                    CSVdataLine.markLonSpacing = fields[Convert.ToInt16(CSVheaders.markLonSpacing)];
                                if (CSVheaders.markLatSpacing != null)
                                    CSVdataLine.markLatSpacing = fields[Convert.ToInt16(CSVheaders.markLatSpacing)];
                                // The value is read as false when it is empty, contains an F in
                                // any case, or equals "0". For example, "off", "FALSE" and "" give
                                // "False", while "1", "yes" and "True" give "True".
                                if (CSVheaders.perimeterMarksOnly != null)
                                {
                                    // text class is indeterminate without testing for null
                                    if (fields[Convert.ToInt16(CSVheaders.perimeterMarksOnly)].Length < 1 || fields[Convert.ToInt16(CSVheaders.perimeterMarksOnly)].ToUpper().Contains("F") || fields[Convert.ToInt16(CSVheaders.perimeterMarksOnly)] == "0")
                                        CSVdataLine.perimeterMarksOnly = "False";
                                    else
                                        CSVdataLine.perimeterMarksOnly = "True";
                                }
                                else
                                {
                                    // Without the column, every row defaults to "False" instead of
                                    // leaving the field null.
                                    CSVdataLine.perimeterMarksOnly = "False";
                                }
                                // Uses the same rule as the perimeter flag: empty, any F, or "0"
                                // means "False".
                                if (CSVheaders.ignoreCollarColor != null)
                                {
                                    // text class is indeterminate without testing for null
                                    if (fields[Convert.ToInt16(CSVheaders.ignoreCollarColor)].Length < 1 || fields[Convert.ToInt16(CSVheaders.ignoreCollarColor)].ToUpper().Contains("F") || fields[Convert.ToInt16(CSVheaders.ignoreCollarColor)] == "0")
                                        CSVdataLine.ignoreCollarColor = "False";
                                    else
                                        CSVdataLine.ignoreCollarColor = "True";
                                }
                                else
                                {
                                    CSVdataLine.ignoreCollarColor = "False";
                                }

                                // Bounds are copied as raw strings. Any conversion to degrees
                                // happens later, through DMSDD.ToDD.
                                if (CSVheaders.south != null)
                                    CSVdataLine.south = fields[Convert.ToInt16(CSVheaders.south)];
                                if (CSVheaders.north != null)
                                    CSVdataLine.north = fields[Convert.ToInt16(CSVheaders.north)];
                                if (CSVheaders.east != null)
                                    CSVdataLine.east = fields[Convert.ToInt16(CSVheaders.east)];
                                if (CSVheaders.west != null)
                                    CSVdataLine.west = fields[Convert.ToInt16(CSVheaders.west)];
                                if (CSVheaders.markRows != null)
                                    CSVdataLine.markRows = fields[Convert.ToInt16(CSVheaders.markRows)];
                                if (CSVheaders.markCols != null)
                                    CSVdataLine.markCols = fields[Convert.ToInt16(CSVheaders.markCols)];




                                CSVdataLine.quadEdgeWidth = CSVdataLine.markTicWidth;       // hardcode expected layout to use tic width
                                CSVdataLine.valuesOk = true;               // default to true - test values when collected
                                // With jebLoadOnlyExistingFiles set, a row is kept only when
                                // sourceImageDirectory plus a backslash plus its fileName exists.
                                // The count and the list grow together so they stay in step.
                                if (jebLoadOnlyExistingFiles)
                                {
                                    if (File.Exists(sourceImageDirectory + @"\" + CSVdataLine.fileName))
                                    {
                                        scanListArray.Add(CSVdataLine);
                                        totalFilesInList += 1;
                                    }
                                }
                                else // add whether or not the file exists
                                {
                                    scanListArray.Add(CSVdataLine);
                                    totalFilesInList += 1;
                                }
                            }

                        } // END While Loop for data lines

                    }
                    catch (Exception e)
                    {
                        // Rows parsed before the failure remain in scanListArray, and
                        // totalFilesInList still counts them.
                        MessageBox.Show("Failed reading data from " + FileName + "\nException:\n" + e.Message);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures opening the file and the null header line, showing only the
                // message text.
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Maps each header column to a scan field by keyword and stores the column index as a
        /// string in the matching field of HdrCols. The return value is the total column count.
        /// Matching columns are unaffected by unmatched ones.
        /// </summary>
        private int LoadCsvHeaderAsScanNode(string[] fields, out XmlScanNode HdrCols)
        {
            int headerDepth = 0;
            HdrCols = new XmlScanNode();
            // An unmatched column leaves its field null. When two columns match the same field,
            // the later column's index wins, because each match overwrites the field.
            headerDepth = System.Linq.Enumerable.Count(fields);
            for (var i = 0; i < headerDepth; i++)
            {
                // Quotes, underscores and spaces are removed after upper-casing, so "\"Mark
                // Cols\"" and "mark_cols" both become "MARKCOLS".
                var col = fields[i].ToUpper().Trim().Replace("\"", "").Replace("_", "").Replace(" ", "");
                // The else-if chain stops at the first match, so the order of the tests decides
                // ambiguous names. IGNORECOLLAR is tested before the COL test, and the latitude
                // and longitude tests come before the plain NORTH and WEST tests.
                if (col.Contains("FILENAME") || col == "FILE")
                {
                    HdrCols.fileName = i.ToString();
                }
                else if (col.Contains("RESOLUTION"))
                {
                    HdrCols.resolution = i.ToString();
                }
                else if (col == "TICKLENGTH" || (col.Contains("MARK") && col.Contains("SIZE")))
                {
                    // Matches "TICKLENGTH" exactly, or any name containing both MARK and SIZE,
                    // such as "MARKSIZE".
                    HdrCols.markTicLength = i.ToString();
                }
                else if (col == "TICKWIDTH")
                {
                    HdrCols.markTicWidth = i.ToString();
                }
                // grid column options
                else if (col.Contains("IGNORECOLLAR"))
                {
                    // "IGNORECOLLARCOLOR" contains COL but not MARK. Testing it here keeps it away
                    // from the column-count rule.
                    HdrCols.ignoreCollarColor = i.ToString();
                }
                else if (col.Contains("MARK") && col.Contains("COL") || col == "COLS" || col == "COLUMNS")
                {
                    // && binds tighter than ||, so this matches MARK together with COL, or the
                    // exact names "COLS" or "COLUMNS". For example, "MARKCOLUMNS" matches here,
                    // while "PERIMETERMARKSONLY" has no COL and falls through to PERIMETER.
                    HdrCols.markCols = i.ToString();
                }
                else if (col.Contains("MARK") && col.Contains("ROW") || col == "ROWS")
                {
                    HdrCols.markRows = i.ToString();
                }
                else if (col.Contains("SOUTH") || col.Contains("LATITUDE") && !col.Contains("NORTH") && !col.Contains("SPACING"))
                {
                    // This reads SOUTH, or else LATITUDE without NORTH or SPACING. So
                    // "SOUTHLATITUDE" and "LATITUDE" land here, while "NORTHLATITUDE" and
                    // "LATITUDESPACING" go on to later tests.
                    HdrCols.south = i.ToString();
                }
                else if (col.Contains("EAST") || col.Contains("LONGITUDE") && !col.Contains("WEST") && !col.Contains("SPACING"))
                {
                    // This reads EAST, or else LONGITUDE without WEST or SPACING. So "LONGITUDE"
                    // alone is taken as the east bound.
                    HdrCols.east = i.ToString();
                }
                else if (col.Contains("WEST"))
                {
                    HdrCols.west = i.ToString();
                }
                else if (col.Contains("NORTH"))
                {
                    // Reached by "NORTHLATITUDE", because the south test above excludes names
                    // containing NORTH.
                    HdrCols.north = i.ToString();
                }
                else if (col.Contains("LON") && col.Contains("SPACING"))
                {
                    HdrCols.markLonSpacing = i.ToString();
                }
                else if (col.Contains("LAT") && col.Contains("SPACING"))
                {
                    // "LATITUDESPACING" arrives here after failing the LON test, since it does not
                    // contain LON.
                    HdrCols.markLatSpacing = i.ToString();
                }
                else if (col.Contains("SPACING"))
                {
                    // A spacing column with no latitude or longitude keyword sets both spacings to
                    // the same column.
                    HdrCols.markLatSpacing = HdrCols.markLonSpacing = i.ToString();
                }
                else if (col.Contains("PERIMETER"))
                {
                    HdrCols.perimeterMarksOnly = i.ToString();
                }
                else if (col.Contains("MAPNAME"))
                {
                    HdrCols.mapName = i.ToString();
                }
                else if (col.Contains("MAPID"))
                {
                    HdrCols.mapID = i.ToString();
                }
                else if ((col.Contains("DATUM") || col == "SRS" || col.Contains("SPATIALREFERENCESYSTEM") || col.Contains("PROJ")))
                {
                    // DATUM, PROJ and similar names all feed the same SRS field, so a file with
                    // both a datum and a projection column keeps the later one.
                    HdrCols.SRS = i.ToString();
                }
                else if (col.Contains("SCALE"))
                {
                    HdrCols.mapScale = i.ToString();
                }

            }

            // This equals fields.Length, whether or not any column matched.
            return headerDepth;
        }

        /// <summary>
        /// Loads every Scan element of an XML batch into a new XmlScanNode appended to
        /// scanListArray. The shared xmlScanNode field is reused as the working node, so after the
        /// loop it holds the last scan read. When a later child element covers the same field as an
        /// earlier one, the later element wins.
        /// </summary>
        void LoadXmlBatch(string FileName)
        {
            int scanCount = 0;
            XmlElement scan = null;
            XmlDocument document = new XmlDocument();
            try
            {
                // A load failure ends the method before totalFilesInList is reset, leaving the
                // earlier count in place.
                document.Load(FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to load XML file with exception " + newLine + ex.Message + newLine + "Verify file is proper XML document.");
                return;
            }

            try
            {
                // GetElementsByTagName finds Scan elements at any depth, in document order.
                XmlNodeList scans = document.GetElementsByTagName("Scan");
                totalFilesInList = 0;

                foreach (XmlNode scanNode in scans)
                {
                    scanCount += 1;
                    scan = (XmlElement)scanNode;
                    // A new instance is made for each scan, so the list entries stay separate even
                    // though they pass through one field.
                    xmlScanNode = new XmlScanNode();
                    // FileName is required. When it is missing, SelectSingleNode returns null, the
                    // InnerText access throws, and the catch ends the whole loop at this scan.
                    xmlScanNode.fileName = scan.SelectSingleNode("FileName").InnerText;
                    if (scan.SelectSingleNode("ControlMarkLayout") != null)
                    {
                        // The layout is lowered and trimmed, so "3X4" is read like "3x4": 3 rows
                        // first, then 4 columns.
                        string layout = scan.SelectSingleNode("ControlMarkLayout").InnerText.ToLower().Trim();   // A9.0.143 - fixed case mismatch
                        // A layout with no "x", such as "3", makes the index-1 lookup on the next
                        // line throw, which stops parsing at this scan.
                        xmlScanNode.markRows = layout.Split('x')[0];
                        xmlScanNode.markCols = layout.Split('x')[1];
                    }
                    if (scan.SelectSingleNode("Longitude") != null)
                        xmlScanNode.east = scan.SelectSingleNode("Longitude").InnerText;
                    if (scan.SelectSingleNode("Latitude") != null)
                        xmlScanNode.south = scan.SelectSingleNode("Latitude").InnerText;
                    if (scan.SelectSingleNode("Resolution") != null)
                        xmlScanNode.resolution = scan.SelectSingleNode("Resolution").InnerText;

                    if (scan.SelectSingleNode("ControlMarkSize") != null)
                        xmlScanNode.markTicLength = scan.SelectSingleNode("ControlMarkSize").InnerText;
                    // When both ControlMarkSize and MarkTickLength are present, MarkTickLength
                    // wins because it is read second.
                    if (scan.SelectSingleNode("MarkTickLength") != null)
                        xmlScanNode.markTicLength = scan.SelectSingleNode("MarkTickLength").InnerText;
                    if (scan.SelectSingleNode("MarkTickWidth") != null)
                        xmlScanNode.markTicWidth = scan.SelectSingleNode("MarkTickWidth").InnerText;
                    // Explicit count elements override the layout split. Of the two spellings,
                    // ControlMarkCols and ControlMarkRows are read last, so they win.
                    if (scan.SelectSingleNode("ControlMarkColCount") != null)
                        xmlScanNode.markCols = scan.SelectSingleNode("ControlMarkColCount").InnerText;
                    if (scan.SelectSingleNode("ControlMarkRowCount") != null)
                        xmlScanNode.markRows = scan.SelectSingleNode("ControlMarkRowCount").InnerText;
                    if (scan.SelectSingleNode("ControlMarkCols") != null)
                        xmlScanNode.markCols = scan.SelectSingleNode("ControlMarkCols").InnerText;
                    if (scan.SelectSingleNode("ControlMarkRows") != null)
                        xmlScanNode.markRows = scan.SelectSingleNode("ControlMarkRows").InnerText;
                    // "South", "North", "East", "West" are less ambigious
                    if (scan.SelectSingleNode("South") != null)
                        xmlScanNode.south = scan.SelectSingleNode("South").InnerText;
                    if (scan.SelectSingleNode("North") != null)
                        xmlScanNode.north = scan.SelectSingleNode("North").InnerText;
                    if (scan.SelectSingleNode("East") != null)
                        xmlScanNode.east = scan.SelectSingleNode("East").InnerText;
                    if (scan.SelectSingleNode("West") != null)
                        xmlScanNode.west = scan.SelectSingleNode("West").InnerText;

                    // One combined spacing is copied to both axes. The per-axis elements that
                    // follow can replace either value.
                    if (scan.SelectSingleNode("ControlMarkSpacing") != null)
                    {
                        string spacing = scan.SelectSingleNode("ControlMarkSpacing").InnerText;
                        xmlScanNode.markLatSpacing = spacing; //	Deg, Min, Sec strings
                        xmlScanNode.markLonSpacing = spacing;
                    }

                    if (scan.SelectSingleNode("ControlMarkLonSpacing") != null)
                        xmlScanNode.markLonSpacing = scan.SelectSingleNode("ControlMarkLonSpacing").InnerText;
                    if (scan.SelectSingleNode("ControlMarkLatSpacing") != null)
                        xmlScanNode.markLatSpacing = scan.SelectSingleNode("ControlMarkLatSpacing").InnerText;
                    // The raw text is kept here, unlike the CSV loader, which reduces the flag to
                    // "True" or "False".
                    if (scan.SelectSingleNode("PerimeterMarksOnly") != null)
                    {
                        xmlScanNode.perimeterMarksOnly = scan.SelectSingleNode("PerimeterMarksOnly").InnerText;
                    }
                    else
                    {
                        xmlScanNode.perimeterMarksOnly = "False";
                    }

                    if (scan.SelectSingleNode("IgnoreCollarColor") != null)
                    {
                        xmlScanNode.ignoreCollarColor = scan.SelectSingleNode("IgnoreCollarColor").InnerText;
                    }
                    else
                    {
                        xmlScanNode.ignoreCollarColor = "False";
                    }

                    if (scan.SelectSingleNode("MapName") != null)
                        xmlScanNode.mapName = scan.SelectSingleNode("MapName").InnerText;
                    if (scan.SelectSingleNode("MapID") != null)
                        xmlScanNode.mapID = scan.SelectSingleNode("MapID").InnerText;

                    // SRS takes precedence over Datum. When neither is present, SRS is set to
                    // null, which ReconcileElements replaces with defaultDatum.
                    if (scan.SelectSingleNode("SRS") != null)
                        xmlScanNode.SRS = scan.SelectSingleNode("SRS").InnerText;
                    else if (scan.SelectSingleNode("Datum") != null) // for backwards compatibility
                        xmlScanNode.SRS = scan.SelectSingleNode("Datum").InnerText;
                    else
                        xmlScanNode.SRS = null;

                    if (scan.SelectSingleNode("Scale") != null)
                        xmlScanNode.mapScale = scan.SelectSingleNode("Scale").InnerText;




                    xmlScanNode.quadEdgeWidth = xmlScanNode.markTicWidth;       // hardcode expected layout to use tic width
                    xmlScanNode.valuesOk = true;               // default to true - test values when collected
                    // Uses the same existence filter as the CSV loader, so totalFilesInList
                    // matches the entries this call adds.
                    if (jebLoadOnlyExistingFiles)
                    {
                        if (File.Exists(sourceImageDirectory + @"\" + xmlScanNode.fileName))
                        {
                            scanListArray.Add(xmlScanNode);
                            totalFilesInList += 1;
                        }
                    }
                    else // add whether or not the file exists
                    {
                        scanListArray.Add(xmlScanNode);
                        totalFilesInList += 1;
                    }
                } // End foreach scan in scans
            }
            catch (Exception ex)
            {
                // scanCount is 1-based and counts the scan where parsing stopped. Scans before it
                // are already in the list.
                string msg = "Parsing XML file failed with exception" + newLine + ex.Message + newLine + "at scan entry " + scanCount;
                if (scan != null)
                    msg = msg + newLine + scan;
                MessageBox.Show(msg);
            }
        }
      
        /// <summary>
        /// Fills empty fields of Node with defaults, completes the mark grid from whichever two of
        /// bound, spacing and count are present on each axis, and then validates it. The same
        /// instance is changed in place and returned. When validation fails, valuesOk is cleared
        /// and the error is reported by CheckNodeCoordinateValues.
        /// </summary>
        public XmlScanNode ReconcileElements(int NodeNum, XmlScanNode Node)
        {
            
            // fill data members with defaults if not listed
            if (string.IsNullOrEmpty(Node.markTicLength))
                Node.markTicLength = defaultMarkTicLength;
            if (string.IsNullOrEmpty(Node.markTicWidth))
                Node.markTicWidth = defaultMarkTicWidth;
            // quadEdgeWidth follows the width after defaulting. The next test resets
            // ignoreCollarColor to its default whenever LBL_IgnoreCollarColor is hidden or the
            // width is still empty, so a per-scan value survives only while that label is visible.
            Node.quadEdgeWidth = Node.markTicWidth;
            
            // A1.0.28
            if (string.IsNullOrEmpty(Node.markTicWidth) || !LBL_IgnoreCollarColor.Visible)
                Node.ignoreCollarColor = defaultIgnoreCollarColor;
            // An empty or null SRS becomes defaultDatum.
            if (string.IsNullOrEmpty(Node.SRS))
                Node.SRS = defaultDatum;
            if (string.IsNullOrEmpty(Node.resolution))
                Node.resolution = defaultResolution;

            // 20170726 - fixed logic
            if ((Node.markCols != null) && Node.markCols == "0" )
                Node.markCols = "2";
            else if (string.IsNullOrEmpty(Node.markCols) )
            {
                // A count of "0" always becomes 2. An empty count becomes 2 only when the east or
                // west bound or the longitude spacing needed to derive it is missing. Otherwise it
                // stays empty, and the column-count derivation below can only fill it while it is
                // still null.
                if ((Node.east == null) || (Node.west == null) || (Node.markLonSpacing == null))
                    Node.markCols = "2";
            }

            if ((Node.markRows != null) && Node.markRows == "0" )
                Node.markRows = "2";
            else if (string.IsNullOrEmpty(Node.markRows) )
            {
                // Follows the same rule as the columns: a missing north or south bound or latitude
                // spacing gives 2 rows.
                if ((Node.north == null) || (Node.south == null) || (Node.markLatSpacing == null))
                    Node.markRows = "2";
            }

            // 20170726 - case handling in segregated if blocks:

            if (Node.north == null && Node.south != null && Node.markRows != null && Node.markLatSpacing != null)
            {
                // North is south plus one spacing per row step. For example, with south at 45.0,
                // spacing 0.0625 and 3 rows, north is 45.0 + 0.0625 × 2 = 45.125, converted back
                // with DMSDD.ToDMS.
                double northValue = DMSDD.ToDD(Node.south) + DMSDD.ToDD(Node.markLatSpacing) * (Convert.ToInt16(Node.markRows) - 1);
                Node.north = DMSDD.ToDMS(northValue);
            }
            else if (Node.markLatSpacing == null && Node.north != null && Node.south != null && Node.markCols != null)
            {
                // Math.Max keeps the divisor at least 1. With north 45.125, south 45.0 and 3 rows,
                // the spacing is 0.125 / 2 = 0.0625. With 1 row, the full span is used.
                double markLatSpacingValue = (DMSDD.ToDD(Node.north) - DMSDD.ToDD(Node.south)) / Math.Max(1, Convert.ToInt16(Node.markRows) - 1);
                Node.markLatSpacing = DMSDD.ToDMS(markLatSpacingValue);
            }
            else if (Node.markRows == null && Node.north != null && Node.south != null && Node.markLatSpacing != null)
            {
                // Rows are the span over the spacing plus one. For example, (45.125 − 45.0) /
                // 0.0625 + 1 = 3. Math.Round uses round-half-to-even, so 2.5 becomes 2.
                double markRowsValue = (DMSDD.ToDD(Node.north) - DMSDD.ToDD(Node.south)) / DMSDD.ToDD(Node.markLatSpacing) + 1;
                Node.markRows = Convert.ToString(Math.Round(markRowsValue));
            }

            if (Node.west == null && Node.east != null && Node.markCols != null && Node.markLonSpacing != null)
            {
                // West steps back from east. For example, with east at −120.0, spacing 0.125 and 3
                // columns, west is −120.0 − 0.125 × 2 = −120.25.
                double westValue = DMSDD.ToDD(Node.east) - DMSDD.ToDD(Node.markLonSpacing) * (Convert.ToInt16(Node.markCols) - 1);
                Node.west = DMSDD.ToDMS(westValue);
            }
            else if (Node.markLonSpacing == null && Node.east != null && Node.west != null && Node.markCols != null && Node.markRows != null)
            {
                // 20170726 - prevent div by zero
                double markLonSpacingValue = (DMSDD.ToDD(Node.east) - DMSDD.ToDD(Node.west)) / Math.Max(1, Convert.ToInt16(Node.markCols) - 1);
                // With east −120.0, west −120.25 and 3 columns, the spacing is 0.25 / 2 = 0.125.
                // With 1 column, the divisor stays 1.
                Node.markLonSpacing = DMSDD.ToDMS(markLonSpacingValue);
            }
            else if (Node.markCols == null && Node.east != null && Node.west != null && Node.markLonSpacing != null && Node.markLatSpacing != null)
            {
                // Columns are the longitude span over the spacing plus one, rounded half-to-even.
                double markColsValue = (DMSDD.ToDD(Node.east) - DMSDD.ToDD(Node.west)) / DMSDD.ToDD(Node.markLonSpacing) + 1;
                Node.markCols = Convert.ToString(Math.Round(markColsValue));
            }
            // Validation runs after every derivation, so it sees the completed values.
            if (!CheckNodeCoordinateValues(NodeNum, Node))
                Node.valuesOk = false;

            // The caller gets back the same object it passed in, now changed.
            return Node;

            
        }

        /// <summary>
        /// Returns false and reports the node when east is not greater than west, north is not
        /// greater than south, either spacing is zero or less, or either count is below 2.
        /// Convert.ToInt16 of a null string gives 0, so a missing count fails the test.
        /// </summary>
        public bool CheckNodeCoordinateValues(int NodeNum, XmlScanNode Node)
        {
            // check count not north<south,west>east, and spacings > 0
        
            if ((DMSDD.ToDD(Node.east) <= DMSDD.ToDD(Node.west)) || (DMSDD.ToDD(Node.north) <= DMSDD.ToDD(Node.south)) || DMSDD.ToDD(Node.markLatSpacing) <= 0 || DMSDD.ToDD( Node.markLonSpacing) <= 0 || Convert.ToInt16(Node.markRows) < 2 || Convert.ToInt16(Node.markCols) < 2)
            {
                String errortxt;
                // A NodeNum of zero or less omits the quad number from the message.
                if (NodeNum > 0)
                    errortxt = "Quad " + NodeNum.ToString() + " is not properly described." + newLine + newLine;
                else
                    errortxt = "Quad is not properly described." + newLine + newLine;
                errortxt = errortxt + "File: " + Node.fileName + newLine;
                errortxt = errortxt + "North: " + Node.north + " South: " + Node.south + newLine;
                errortxt = errortxt + "East: " + Node.east + " West: " + Node.west + newLine;
                errortxt = errortxt + "Mark Cols: " + Node.markCols + " Mark Rows: " + Node.markRows + newLine;
                errortxt = errortxt + "Lon Spacing: " + Node.markLonSpacing + " Lat Spacing: " + Node.markLatSpacing;
                // In automatic mode, errors go to the error text box and AppendErrorFile so a
                // batch run is not held up. Otherwise a modal message box waits for the user.
                if (RBN_Automatic.Checked)
                {
                    TBX_Errors.AppendText(errortxt + newLine);
                    AppendErrorFile();     // v14.0.150 moved write to input directory to here
                }
                else
                    MessageBox.Show(errortxt);

                // Callers such as ReconcileElements use this result to clear valuesOk.
                return false;
            }
            else
            {
                return true;
            }

        }

        #endregion

        #region List/Program Functions

        /// <summary>
        /// Rebuilds the list box from the first totalFilesInList entries of scanListArray and gives
        /// each entry a new, empty ScanState at the same index, so list index, scan index and state
        /// index stay aligned.
        /// </summary>
        private void FillFileListBox()
        {
            LBX_ListOfFiles.Items.Clear(); // clear
            // Every earlier state is discarded here, including corners, windows and fits found for
            // previous entries.
            scanStates = new ScanState[totalFilesInList];
            for (int i = 0; i < totalFilesInList; i++)
            {
                LBX_ListOfFiles.Items.AddRange(new object[] { ((XmlScanNode)(scanListArray[i])).fileName });
                scanStates[i] = new ScanState(false, false, false, null);
            }
            // With no selection left, setting index 0 below counts as a change and raises
            // LBX_ListOfFiles_SelectedIndexChanged, which loads the first scan.
            LBX_ListOfFiles.ClearSelected();
            if (LBX_ListOfFiles.Items.Count > 0)
                LBX_ListOfFiles.SelectedIndex = 0;
            LBX_ListOfFiles.Refresh();
        }

        /// <summary>
        /// Loads the selected scan into the shared xmlScanNode, the labels and the quad bounds.
        /// Outside automatic mode it also replays whatever steps scanStates records as done for
        /// that scan: corners, then windows, then the fit.
        /// </summary>
        private void LBX_ListOfFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The | operator evaluates both tests. This resets the group caption when nothing
            // valid is selected, for example index −1 after the list is cleared.
            if (LBX_ListOfFiles.SelectedIndex < 0 | LBX_ListOfFiles.SelectedIndex >= LBX_ListOfFiles.Items.Count)
                GBX_File_Info.Text = "Scan Information";
            if (LBX_ListOfFiles.SelectedIndex > -1)
            {
                GBX_File_Info.Text = "Scan Information (No. " + (LBX_ListOfFiles.SelectedIndex + 1).ToString() + " of " + LBX_ListOfFiles.Items.Count.ToString() + ")";
                DisableButtons();
                ClearThumbPanel(false);
                thumbBoxesCreated = false;
                // scanListArray is indexed by list position, which holds only while
                // FillFileListBox built the list from it in the same order.
                xmlScanNode = (XmlScanNode)(scanListArray[LBX_ListOfFiles.SelectedIndex]);
                LBL_File_NameText.Text = xmlScanNode.fileName.ToString();
                LBL_Map_NameText.Text = (xmlScanNode.mapName == null || xmlScanNode.mapName == "") ? "n/a" : xmlScanNode.mapName;
                LBL_Map_IDText.Text = (xmlScanNode.mapID == null || xmlScanNode.mapID == "") ? "n/a" : xmlScanNode.mapID;
                LBL_Mark_Lat_SpacingText.Text = xmlScanNode.markLatSpacing;
                LBL_Mark_Lon_SpacingText.Text = xmlScanNode.markLonSpacing;
                LBL_Mark_LayoutText.Text = xmlScanNode.markRows + "x" + xmlScanNode.markCols;
                LBL_IgnoreCollarColorText.Text = xmlScanNode.ignoreCollarColor;
                LBL_Perimeter_OnlyText.Text = xmlScanNode.perimeterMarksOnly;
                LBL_ScaleText.Text = xmlScanNode.mapScale;
                // Bounds are turned into degrees here from the node strings. MakeControlMarks
                // later replaces them with values taken from the mark grid.
                quadSouth = DMSDD.ToDD(xmlScanNode.south);
                quadNorth = DMSDD.ToDD(xmlScanNode.north);
                quadWest = DMSDD.ToDD(xmlScanNode.west);
                quadEast = DMSDD.ToDD(xmlScanNode.east);
                // Midpoints are simple averages. For example, north 45.125 and south 45.0 give
                // latMid 45.0625.
                latMid = (quadNorth + quadSouth) / 2;
                lonMid = (quadEast + quadWest) / 2;
                // The projection setup is called before the perimeter flag and current index are
                // updated below.
                MakeSRSs(xmlScanNode.SRS);
                LBL_ResolutionText.Text = xmlScanNode.resolution;
                LBL_TickLength_Text.Text = xmlScanNode.markTicLength;
                LBL_TickWidthText.Text = xmlScanNode.markTicWidth;
                LBL_SRSText.Text = xmlScanNode.SRS;
                // The flag is true when the text contains a T in any case, such as "True" or "t".
                // "False" contains no T.
                perimeterMarksOnly = xmlScanNode.perimeterMarksOnly.ToUpper().Contains("T");
                currentFileSelected = LBX_ListOfFiles.SelectedIndex;
                LBL_Quad_WestText.Text = xmlScanNode.west;
                LBL_Quad_EastText.Text = xmlScanNode.east;
                LBL_Quad_NorthText.Text = xmlScanNode.north;
                LBL_Quad_SouthText.Text = xmlScanNode.south;
                LBL_Scan_WidthText.Text = "-";

                // 20170720 - begin automatically-run pipeline:
                PBR_ProgressTransform.Value = (int)Math.Round(100 * LBX_ListOfFiles.SelectedIndex / Math.Max(1d, LBX_ListOfFiles.Items.Count - 1));
                // The value set just above is 100 × index / max(1, count − 1), so entry 3 of 5
                // (index 2) shows 200 / 4 = 50, and the last entry shows 100.
                PBR_ProgressTransform.Refresh();
                // DoEvents lets pending window messages run so the bar repaints before the work
                // that follows.
                Application.DoEvents();

                if (runningAutoMode)
                {
                     BTN_Process.Enabled = false;
                     BTN_Stop.Enabled = true;
                    
                    // Automatic mode uses index / count instead, so index 2 of 5 shows 40 and the
                    // last entry never reaches 100.
                    PBR_ProgressTransform.Value = Convert.ToInt32(Convert.ToDouble(LBX_ListOfFiles.SelectedIndex) / Convert.ToDouble(LBX_ListOfFiles.Items.Count) * 100);
                    PBR_ProgressTransform.Refresh();
                    Application.DoEvents();
                }
                else
                {
                    // display results active:
                    BTN_Process.Enabled = true;
                    BTN_Stop.Enabled = false;
                    CB_CVerrors.Enabled = true;
                    BTN_ChangeOutput.Enabled = true;
                    GBX_Mode.Enabled = true;
                    GBX_TextOutput.Enabled = true;

                    // Each replay step depends on the one before. Windows are shown only after the
                    // corners are restored, and the fit only after the windows.
                    if (scanStates[currentFileSelected].haveCorners)
                    {
                        StartSelectedScan(this, null);

                        BTN_FindWindows.Enabled = true;

                        if (scanStates[currentFileSelected].haveWindows)
                        {
                            BTN_SearchWindows_Click(this, null);
                            // Saved window positions are copied over whatever the window search
                            // just found, so the marks show the stored positions.
                            for (int r = 0; r < totalThumbRows; r++)
                            {
                                for (int c = 0; c < totalThumbColumns; c++)
                                {
                                    // 20170720 - added back data drawing - needed in the automatic case:
                                    controlMarks[r, c].uImage = scanStates[currentFileSelected].windows[r, c].x;
                                    controlMarks[r, c].vImage = scanStates[currentFileSelected].windows[r, c].y;
                                    thumbBoxArray[r, c].Redraw();
                                }
                            }
                            BTN_SearchWindows.Enabled = true;

                            // The fit is redone from the restored mark positions before the
                            // extrapolation check.
                            if (scanStates[currentFileSelected].haveFit)
                            {
                                PerformLSFit();
                                CheckExtrapolation();
                            }

                        }
                    }

                }
               PNL_File_Info.Update();
               GBX_File_Info.Update();

            }
        }



        /// <summary>
        /// Repositions existing thumb boxes when the area is resized, then resizes the feedback
        /// tabs and text boxes to the bottom-left panel.
        /// </summary>
        private void PNL_ThumbArea_SizeChanged(object sender, EventArgs e)
        {
            // adjust window components based on new thumb area size and margins
            if ((thumbBoxesCreated))
            {
                AdjustThumbSizes();

                for (int r = 0; r < totalThumbRows; r++)
                {
                    for (int c = 0; c < totalThumbColumns; c++)
                    {
                        // The x position comes from the column index and the y position from the
                        // row index.
                        if (thumbBoxArray[r, c] != null) // 20170719 - some could be null if there are only twox2 marks
                            thumbBoxArray[r, c].Location = new Point(CenterThumbBoxesVertical(c), CenterThumbBoxesHorizontal(r));
                    }
                }
            }

            // A 20-pixel margin is kept for the tab control, and another 20 inside it for each
            // text box.
            int lPnl = PNL_BottomLeft.Width - 20;
            TCL_Feedback.Width = lPnl;
            TBP_Output.Width = lPnl;
            TBP_Error.Width = lPnl;
            TBX_Output.Width = lPnl - 20;
            TBX_Errors.Width = lPnl - 20;
        }

        /// <summary>
        /// Only the file name of the preferences path is shown in the title. The dialog is modal.
        /// </summary>
        private void PreferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            preferencesDialog.Text = "Preferences File: " + Path.GetFileName(preferencesXMLFile);
            preferencesDialog.ShowDialog();
        }

        /// <summary>
        /// Starts from the full thumb size in pixels and shrinks it first to fit the rows into the
        /// panel height, then to fit the columns into the width, keeping the width-to-height ratio
        /// each time.
        /// </summary>
        public void AdjustThumbSizes()
        {
            // adjust thumb sizes to fit thumb area
            // try to keep aspect ratio as near to original as possible, but don't exceed the pnl_ThumbArea bounds
            adjustedThumbWidth = (int)thumbWidth.Pixels;
            adjustedThumbHeight = (int)thumbHeight.Pixels;
            double thumbRatio = thumbWidth.Pixels / thumbHeight.Pixels;
            // first heigth
            if (adjustedThumbHeight * totalThumbRows > 10 + PNL_ThumbArea.Height)
            {
                // The cast applies before the division, so this is integer division. For example,
                // a panel 610 high with 3 rows gives 600 / 3 = 200, and a ratio of 1.5 then gives
                // a width of 300.
                adjustedThumbHeight = (int)Math.Round(PNL_ThumbArea.Height - 10d) / totalThumbRows;
                adjustedThumbWidth = (int)Math.Round(adjustedThumbHeight * thumbRatio);
            }
            // then width
            if (adjustedThumbWidth * totalThumbColumns > 10 + PNL_ThumbArea.Width)
            {
                // The width pass can shrink a size already reduced by the height pass. Only this
                // second pass is guaranteed to fit the width, while the height then scales down
                // with it.
                adjustedThumbWidth = (int)Math.Round(PNL_ThumbArea.Width - 10d) / totalThumbColumns;
                adjustedThumbHeight = (int)Math.Round(adjustedThumbWidth / thumbRatio);
            }
        }


        #endregion
        

        #region Native Functions

        /// <summary>
        /// Builds the totalThumbRows by totalThumbColumns grid of control marks from the current
        /// xmlScanNode. Row 0 is the south edge and column 0 the west edge. Afterwards the quad
        /// bounds, midpoints and UTMzone are reset from the corner marks.
        /// </summary>
        public void MakeControlMarks()
        {
            // create mark array
            controlMarks = new CMark[totalThumbRows, totalThumbColumns];
            // Tick sizes are turned into whole pixels at imageDPI through MapLength.
            markTicLength = (int)Math.Round(new MapLength(xmlScanNode.markTicLength, imageDPI).Pixels);
            markTicWidth = (int)Math.Round(new MapLength(xmlScanNode.markTicWidth, imageDPI).Pixels);
            // Only a case-insensitive "TRUE" enables this, unlike the perimeter flag, which
            // accepts any text containing T.
            ignoreCollarColor = xmlScanNode.ignoreCollarColor.ToUpper() == "TRUE";
            quadEdgeWidth = markTicWidth;

            // locate marks
            double y0 = DMSDD.ToDD(xmlScanNode.south);
            double x0 = DMSDD.ToDD(xmlScanNode.west);

            // With only 2 columns or rows, the step is the full span, so the corner marks land
            // exactly on the bounds whatever spacing is stored.
            double lonStep;
            if (totalThumbColumns == 2)
                lonStep = DMSDD.ToDD(xmlScanNode.east) - DMSDD.ToDD(xmlScanNode.west);
            else
                lonStep = DMSDD.ToDD(xmlScanNode.markLonSpacing);

            double latStep;
            if (totalThumbRows == 2)
                latStep = DMSDD.ToDD(xmlScanNode.north) - DMSDD.ToDD(xmlScanNode.south);
            else
                latStep = DMSDD.ToDD(xmlScanNode.markLatSpacing);
            // set control points to circles
            for (int row = 0; row < totalThumbRows; row++)
            {
                for (int col = 0; col < totalThumbColumns; col++)
                {
                    // Every mark starts with the same tick size, collar settings and
                    // sparse-template flag. Only the type and the true coordinates differ per
                    // cell.
                    controlMarks[row, col] = new CMark(MarkType.None); // shape
                    controlMarks[row, col].IgnoreCollarColor = ignoreCollarColor;
                    controlMarks[row, col].TicLength = markTicLength; // these values are calculated by QUAD-G
                    controlMarks[row, col].TicWidth = markTicWidth; //   "
                    controlMarks[row, col].SparseTemplate = sparseTemplates; // very useful for working with low-contrast subtle or fuzzy marks
                                                                             // set type
                    controlMarks[row, col].excludeFromFit = false; // will be set to true for interior cross points when perimeterMarksOnly is true

                    // Because row 0 is the south row, it gets the bottom corner and tee types.
                    // Corners are tested before edges, so in a 3×4 grid there are 4 corners, 2
                    // bottom tees, 2 top tees, 1 left tee, 1 right tee and 2 plus marks.
                    if (row == 0 && col == 0)
                        controlMarks[row, col].Type = MarkType.BotLeftCorn;
                    else if (row == 0 && col == totalThumbColumns - 1)
                        controlMarks[row, col].Type = MarkType.BotRightCorn;
                    else if (row == totalThumbRows - 1 && col == 0)
                        controlMarks[row, col].Type = MarkType.TopLeftCorn;
                    else if (row == totalThumbRows - 1 && col == totalThumbColumns - 1)
                        controlMarks[row, col].Type = MarkType.TopRightCorn;
                    else if (row == 0)
                        controlMarks[row, col].Type = MarkType.BotTee;
                    else if (row == totalThumbRows - 1)
                        controlMarks[row, col].Type = MarkType.TopTee;
                    else if (col == 0)
                        controlMarks[row, col].Type = MarkType.LeftTee;
                    else if (col == totalThumbColumns - 1)
                        controlMarks[row, col].Type = MarkType.RightTee;
                    else
                    {
                        // Only interior plus marks can be left out of the fit. Corner and edge
                        // marks are always fitted.
                        controlMarks[row, col].Type = MarkType.Plus;
                        if (perimeterMarksOnly)
                            controlMarks[row, col].excludeFromFit = true;
                    }

                    // initialize its coordinates
                    controlMarks[row, col].Reset_UV_values(); // start out marks at prediction
                    // True coordinates grow from the south-west corner. For example, with south
                    // 45.0, latStep 0.0625 and row 2, latTrue is 45.125.
                    controlMarks[row, col].latTrue = y0 + row * latStep;
                    controlMarks[row, col].lonTrue = x0 + col * lonStep;

                    // The line thickness in pixels is the DPI times the neat-line thickness in
                    // inches. For example, 300 × 0.01 = 3.
                    controlMarks[row, col].LineThickness = (int)Math.Round(imageDPI * neatLineThicknessIN);
                    
                    controlMarks[row, col].CollarColor = scanFile.CollarColor;
                   
                }
            }

            // redefine quad boundaries by controls
            quadEast = controlMarks[0, totalThumbColumns - 1].lonTrue;
            // The bounds now come from the grid, so with more than 2 rows or columns the north and
            // east bounds equal south or west plus the stored spacing times the steps, which can
            // differ from the stored north and east.
            quadWest = controlMarks[0, 0].lonTrue;
            quadNorth = controlMarks[totalThumbRows - 1, 0].latTrue;
            quadSouth = controlMarks[0, 0].latTrue;
            latMid = (quadNorth + quadSouth) / 2;
            lonMid = (quadEast + quadWest) / 2;
            // The UTM zone comes from the centre longitude in 6-degree bands. For example, −75
            // gives floor(105 / 6) + 1 = 18, and 10 gives floor(10 / 6) + 31 = 32, the same as
            // floor((10 + 180) / 6) + 1.
            if (lonMid < 0)
                UTMzone = (int)Math.Floor((lonMid + 180) / 6) + 1;
            else
                UTMzone = (int)Math.Floor(lonMid / 6) + 31;


        }

        /// <summary>
        /// Returns true only when all four working directories exist.
        /// </summary>
        private bool CheckDirectories()
        {
            // The | operator evaluates all four Directory.Exists checks even after one fails.
            if ((Directory.Exists(GCPtextDirectory) == false) | (Directory.Exists(outputImageDirectory) == false) | (Directory.Exists(errorDirectory) == false) | (Directory.Exists(sourceImageDirectory) == false))
                return false;
            else
                return true;
        }

        #endregion

}
}
