/*
 * Fits a transformation between control marks found in a scanned map image and their true ground
 * positions, reports the fit errors, and writes the results as CSV or XML. SearchAllWindows
 * locates each mark and stores its image position in the current scan state. BTN_Fit_Click then
 * calls PerformLSFit, which picks a spatial reference, projects the marks, fits once per mark and
 * once over all windows, and fills each mark's error fields. ErrorsBelowThreshold checks those
 * errors to decide whether export is allowed. WriteTransformFile writes an error file, an XML file
 * or a CSV file, using ComputeFinalErrors for the summary statistics. All methods share the
 * controlMarks grid, thumbBoxArray and scanStates[currentFileSelected], so the fit must run before
 * any export.
 */
#undef TRACE
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;
using OSGeo.OSR;

namespace QUADG
{
	//==========================================================================================================
	public sealed partial class FRM_MainForm : Form
	{
		/// <summary>
		/// Returns true only when the P1-to-P3 segment lies within maxRotation of 0 or 90 degrees
		/// and the P1-P2 and P2-P3 angles differ by less than edgeChangeTolerance. For example,
		/// with maxRotation 5 and tolerance 1, a P1-P3 angle of 88 passes the vertical test
		/// (|88-90| = 2), and sub-angles of 87.5 and 88.4 differ by 0.9, so the result is true.
		/// </summary>
		public bool Collinear(PTxyval P1, PTxyval P2, PTxyval P3)
		{
			//three points are defined to be collinear if the segment from the first to the third point lies
			//within the maximum allowed rotation of horizontal or vertical, and the angles of the two
			//sub-segments are the same to within a tolerance.

			double Angle, Angle12, Angle23;

			// The whole segment's angle decides which orientation test applies; each EdgeSeg is
			// built with its starting point's value.
			Angle = (new EdgeSeg(P1, P3, P1.value)).angle;

			// Near-horizontal case; a result of exactly maxRotation fails because the comparison
			// is strict.
			if (Math.Abs(Angle) < maxRotation)
			{
				Angle12 = (new EdgeSeg(P1, P2, P1.value)).angle;
				Angle23 = (new EdgeSeg(P2, P3, P2.value)).angle;

				if (Math.Abs(Angle12-Angle23) < edgeChangeTolerance)
					return true;
				else
					return false;
			}

			// Near-vertical case, compared against +90 only, so an angle of -88 gives |-88-90| =
			// 178 and fails this test.
			if (Math.Abs(Angle-90) < maxRotation)
			{
				Angle12 = (new EdgeSeg(P1, P2, P1.value)).angle;
				Angle23 = (new EdgeSeg(P2, P3, P2.value)).angle;

				if (Math.Abs(Angle12-Angle23) < edgeChangeTolerance)
					return true;
				else
					return false;
			}

			// Segments that are neither near horizontal nor near vertical are never treated as
			// collinear.
			return false;
		}
		//--------------------------------------------------------------------
		public static Bitmap ResizeBmp(Bitmap bmp, int width, int height)
		{
			Bitmap newBmp = new Bitmap(width, height);

			using (var g = Graphics.FromImage(newBmp))
			{
				g.DrawImage(bmp, 0, 0, width, height);
			}
			return newBmp;
		}
		//---------------------------------------------------------------
		public void UpdateMarkAppearances()
		{
			// With no grid yet, there is nothing to update.
			if (controlMarks == null)
				return;
			for (int row=0; row<=controlMarks.GetUpperBound(0); row++)
				for (int col=0; col<=controlMarks.GetUpperBound(1); col++)
				{
					// Assigns only where the value differs, so the SparseTemplate setter runs only
					// for marks that actually change.
					if (controlMarks[row,col].SparseTemplate != this.sparseTemplates)
						controlMarks[row,col].SparseTemplate = this.sparseTemplates;
				}
		}
		//-------------------------------------------------------------------------
		private void SearchAllWindows(object sender)
		{
			int W, row, col;
			double Match;
			string tmpS;
			bool VisualFeedback = (sender == this.BTN_SearchWindows);

			// The header is built before the loop so that the rotated-system note and the column
			// titles come before any result row.
			tmpS = this.newLine + "Window Pattern Match Results:" + this.newLine;
			if (scanFile.rotatedScan)
				tmpS = tmpS + "U and V expressed in rotated system" + this.newLine;
			tmpS = tmpS + String.Format("{0,5}\t{1,6}\t{2,6}\t{3,10}\t{4,12}\t{5,6}\t{6}", "Point","     U",
				"     V"," Longitude","   Latitude"," Match","Mark Type") + this.newLine;
			if (VisualFeedback)
				this.TBX_Output.AppendText(tmpS);

			// Nothing in this method sets haveWindows back to true.
			scanStates[currentFileSelected].haveWindows = false;		//reset the find-windows flag

			W = 1;									//W = Window number, used for output purposes only
			for (row=0;row<totalThumbRows;row++)
			{
				for (col=0;col<totalThumbColumns;col++)
				{
					if (controlMarks[row,col].Type != MarkType.None)	//non-existent window
					{
						// When perimeterMarksOnly is set, interior marks are not searched and get
						// no output row.
						if ( ! (perimeterMarksOnly && IsInteriorMark(row, col)) )
						{
							// The returned value is printed as 1.0-Match in the Match column, so a
							// returned 0.15 shows as 0.85.
							Match = SearchForMark(row, col, VisualFeedback);
							tmpS = String.Format("{0,5:d}\t{1,6:d}\t{2,6:d}\t{3,10}\t{4,10}\t{5,6:f2}\t{6}",
								W, controlMarks[row,col].uImage, controlMarks[row,col].vImage,
								DMSDD.ToDMS(controlMarks[row,col].lonTrue),
								DMSDD.ToDMS(controlMarks[row,col].latTrue)
								,1.0-Match, controlMarks[row,col].Type.ToString());
							if (VisualFeedback)
							{
								this.TBX_Output.AppendText(tmpS + this.newLine);
								this.TBX_Output.Refresh();
							}
							thumbBoxArray[row,col].Redraw();	//redraw with color and captions to indicate match
							// The found u,v are kept per scan, so they survive switching to
							// another file in the list.
							this.scanStates[currentFileSelected].windows[row, col].x = controlMarks[row,col].uImage;
							this.scanStates[currentFileSelected].windows[row, col].y = controlMarks[row,col].vImage;
							// W advances only for searched marks, so skipped windows use up no
							// number.
							W++;			//so output count matches visual display
						}			//if not a skipped interior mark
					}			//if a real window
				}			//for each column
			}			//for each row

		}			//_SearchAllWindows_
		//-------------------------------------------------------------------------------------
		private void BTN_Fit_Click(object sender, EventArgs e)
		{
			// The fit runs before the extrapolation check, and the export buttons are enabled only
			// if neither step set stoppedProcessing.
			PerformLSFit();				//Compute least squares fit for selected transformation order
			CheckExtrapolation();
			if ( ! stoppedProcessing)
			{
				this.BTN_Export.Enabled = true;
				this.BTN_Export.Focus();
				this.BTN_ChangeOutput.Enabled = true;
			}
		}
		//-------------------------------------------------------------------------------------
		public int IncludedThumbBoxes()
		{ //Count the number of windows actually used in the transformation

			// Marks count as empty when they have no type, are excluded from the fit, or are Plus
			// marks while perimeterMarksOnly is set.
			int empty = 0;								//count of un-indentified windows

			//for fastest performance, we use the Array iterator, hence the next two lines
			int UBound0 = controlMarks.GetUpperBound(0);
			int UBound1 = controlMarks.GetUpperBound(1);
			for (int row=controlMarks.GetLowerBound(0);row<=UBound0;row++)
			{
				for (int col=controlMarks.GetLowerBound(1);col<=UBound1;col++)
				{
				CMark controlMark = controlMarks[row,col];
				if (controlMark.Type == MarkType.None || controlMark.excludeFromFit)
					empty++;
				else if (this.perimeterMarksOnly && (controlMark.Type == MarkType.Plus))
					empty++;
				}
			}
			// The total comes from totalThumbRows*totalThumbColumns, not from the array bounds the
			// loop walks. For example, a 4x4 grid with two untyped marks and one excluded mark
			// gives 16 - 3 = 13.
			return totalThumbRows*totalThumbColumns - empty;
		}			//_IncludedWindows_
		//-------------------------------------------------------------------------------------
		private void PerformLSFit()
		{
			int row, col, Included;
			string tmpS;
			double RA, RMS, PredMax, PredMin;
			SpatialReference fitSRS;
			bool webmercExists, polyExists;
			Double uMin, uMax, vMin, vMax;

			// The suite flags decide the default spatial reference below.
			webmercExists = false;
			polyExists = false;
			foreach (PropertySuite aSuite in suiteForm.propertysuites)
			{
				if (aSuite.srsType == SRStype.poly)	//this map, use polynomial srs
					polyExists = true;
				if (aSuite.srsType == SRStype.webmerc)
					webmercExists = true;
			}

			// A projected user SRS wins. Otherwise UTM is used only when some suite is web
			// mercator and none is polynomial; for example, suites {webmerc, poly} give polySRS.
			if (this.userSRS.IsProjected() > 0)	//user preferences over-rides automatic selection
				fitSRS = userSRS;
			else if (webmercExists && !polyExists)
				fitSRS = utmSRS;
			else
				fitSRS = polySRS;
			
			// Projection runs once, before both fit passes, using the SRS chosen above.
			ProjectControlMarks(fitSRS, out uMin, out uMax, out vMin, out vMax);		//Puts UTM or Poly coords into xUTM,yUTM
			
			try
			{
				//Calculate Cross Validated Residual for NKFit marks when not using all of the windows
				RMS = 0;
				// The extreme values start as large sentinels so that the first real error
				// replaces them.
				PredMax = -1.0E10;
				PredMin = 1.0E10;
				Included = 0;
				for (row=0;row<totalThumbRows;row++)
				{
					for (col=0;col<totalThumbColumns;col++)
					{
						if (controlMarks[row,col]==null)
						{
							tmpS = String.Format("Trap 0: controlMarks[{0},{1}] doesn't exist.\n",row,col);
							tmpS = tmpS + "string rep is:" + controlMarks[row, col].ToString() + this.newLine;
							tmpS = tmpS + String.Format("have {0} rows {1} cols in controlMark array",totalThumbRows,totalThumbColumns);
							MessageBox.Show(tmpS);
						}
						//To exclude a window from the fit, make sure that it retains its default values for UV fit variables
						if (controlMarks[row,col].Type == MarkType.None				//window in the tools position, but not designated a recognized mark
							|| controlMarks[row,col].excludeFromFit				//window designated by an exclamation mark
							|| IncludedThumbBoxes() < 4										//user has selected too few windows for fit
							|| (IncludedThumbBoxes() < 7 && degreeFit == 2))				//user has selected too few windows for fit
						{
							// Excluded marks, and every mark when too few are included (under 4,
							// or under 7 for a degree-2 fit), have their fitted u,v reset and are
							// skipped. With 6 included marks and degreeFit 2, every mark is
							// skipped.
							controlMarks[row,col].Reset_UV_values();
							continue;
						}
						try			//FitXY2UV							
						{
							// If this fails, the whole method returns after the message, so the
							// all-windows pass, captions and export state are not updated.
							FitUV2XY(row,col);					//first compute xHat,yHat and LSFitError with all windows
						}
						catch
						{
							tmpS = String.Format("Trap 1: Error calling FitUV2XY for row {0}, col {1}.\n",row,col);
							tmpS = tmpS + String.Format("We have {0} rows {1} cols in controlMark array",totalThumbRows,totalThumbColumns);
							MessageBox.Show(tmpS);
							RA = -999;
							return;
						}		//_FitXY2UV_ catch statement

						//Calculate the control mark's true u,v by repeating the fit without it
						try //controlMark info
						{
						// Only marks whose include checkbox is checked add to the cross-validated
						// statistics; their uHatCV and vHatCV are copied from the u,v produced by
						// the per-mark call above.
						if (thumbBoxArray[row,col].includeCB.Checked)	//work with only windows used in the fit
						{
							controlMarks[row,col].uHatCV = controlMarks[row,col].uHat;
							controlMarks[row,col].vHatCV = controlMarks[row,col].vHat;
							RMS += controlMarks[row,col].PixelErrorCV * controlMarks[row,col].PixelErrorCV;
							PredMax = Math.Max(PredMax, controlMarks[row,col].PixelErrorCV);
							PredMin = Math.Min(PredMin, controlMarks[row,col].PixelErrorCV);
							Included++;
						}			//computing residuals
						}
						catch
						{
							tmpS = String.Format("Trap 2: Accessing control mark properties row {0}, col {1}.\n",row,col);
							tmpS = tmpS + String.Format("We have {0} rows {1} cols in controlMark array",totalThumbRows,totalThumbColumns);
							MessageBox.Show(tmpS);
							RA = -999;
							return;
						}			//_controlMark information_ catch statement
					}			//for each column
				}			//for each row
				// For example, CV errors of 1, 2 and 2 give sqrt(9/3) = 1.73. If no mark was
				// counted, 0/0 gives NaN and that is what gets printed.
				RMS = Math.Sqrt(RMS/Included);			//Dx RMS
				tmpS = String.Format("Cross-validated RMSE = {0:f2} pixels, max,min: {1:f2}, {2:f2}", RMS, PredMax, PredMin);
				this.TBX_Output.AppendText(tmpS + this.newLine);
				//
				//Calculate the Regular Residual for NKFit marks when using all of the windows
				//
				try	//FitXY2UV							
				{
					//Even if we presently have an include/exclude scheme in place, to determine the residuals for the
					//include group, we need to fit using all of the windows.
					RA = FitUV2XY(-1,-1);						//first compute xHat,yHat and LSFitError with all windows
				}
				catch
				{
					// On failure RA becomes -999 and processing continues, so -999 appears as the
					// prediction RMSE below.
					tmpS = String.Format("Trap 3: calling FitUV2XY(-1,-1)");
					MessageBox.Show(tmpS);
					RA = -999;
				}		//_FitXY2UV_ catch statement

				// RMS and PredMin are reused here as the maximum and minimum of LSFitError, not as
				// a root mean square.
				RMS = -1.0E10;			//maximum
				PredMin = 1.0E10;		//minimum
				for (row=0;row<totalThumbRows;row++)
				{
					for (col=0;col<totalThumbColumns;col++)
					{
						// Excluded marks get uHat,vHat predicted from their true x,y by the
						// all-windows model, and their LSFitError is left unchanged. Included
						// typed marks copy PixelError into LSFitError and feed the max/min.
						try			//controlMark information
						{
							//recompute model-fit u,v values for any Removed Windows (whose u,v were set to zero)
							//This must be done now, outside the residual-computing if-then logic because
							//it is where Removed window locations are interpolated geometrically from
							//all of the other windows.
							if (controlMarks[row,col].excludeFromFit)
								this.XY2uv(controlMarks[row,col].xTrue,controlMarks[row,col].yTrue,
									out controlMarks[row,col].uHat,out controlMarks[row,col].vHat);
							else if (controlMarks[row,col].Type != MarkType.None
								&& (! controlMarks[row,col].excludeFromFit))	//window used in the fit
							{
								// LSFitError is the value that ErrorsBelowThreshold and the XML
								// output read later.
								controlMarks[row,col].LSFitError = controlMarks[row,col].PixelError;
								RMS = Math.Max(RMS, controlMarks[row,col].LSFitError);
								PredMin = Math.Min(PredMin, controlMarks[row,col].LSFitError);
							}
							else	//Window not used in the fit, but still needed for reporting purposes (point residual)
							{
								// Reached only for marks of type None; their error is stored but
								// does not affect the max/min.
								controlMarks[row,col].LSFitError = controlMarks[row,col].PixelError;
							}
						}
						catch
						{
							tmpS = String.Format("Trap 4: Accessing control mark properties row {0}, col {1}.\n",row,col);
							tmpS = tmpS + String.Format("We have {0} rows {1} cols in controlMark array",totalThumbRows,totalThumbColumns);
							MessageBox.Show(tmpS);
							RA = -999;
						}			//_controlMark information_ catch statement
					}			//for each column
				}			//for each row
				// RA is the value returned by the all-windows fit, printed with the max and min
				// from the second loop.
				tmpS = String.Format("        Prediction RMSE = {0:f2} pixels,  max,min: {1:f2}, {2:f2}", RA, RMS, PredMin);
				this.TBX_Output.AppendText(tmpS + this.newLine);
				// haveFit is cleared here and is not set to true anywhere in this method.
				this.scanStates[currentFileSelected].haveFit = false;
				for (row=0;row<totalThumbRows;row++)
					for (col=0;col<totalThumbColumns;col++)
					{
						// Every thumbnail switches to showing the transform error, including marks
						// that were not fitted.
						thumbBoxArray[row,col].CaptionType = ThumbCaptionType.TransformError;
						thumbBoxArray[row,col].Redraw();
					}
				// In manual mode export is allowed only when all errors pass the threshold and
				// images are being made; in automatic mode the button is left as it was.
				if ( ! RBN_Automatic.Checked)
				{
					if ((ErrorsBelowThreshold() && this.makingImages))
						BTN_Export.Enabled = true;
					else
						BTN_Export.Enabled = false;
				}
			}
			catch
			{
				// Errors are always logged to TBX_Errors; the message box is skipped in auto mode
				// so unattended runs do not block.
				tmpS = String.Format("Exception in FitXY2UV/n");
				TBX_Errors.AppendText(tmpS);
				if ( ! this.runningAutoMode)
					MessageBox.Show(tmpS);
				RA = -999;
			}
		}					//_PerformLSFit_
		//-------------------------------------------------------------------------
		private bool ErrorsBelowThreshold()
		{
			int UBound0 = controlMarks.GetUpperBound(0);
			int UBound1 = controlMarks.GetUpperBound(1);
			for (int row=controlMarks.GetLowerBound(0);row<=UBound0;row++)
				for (int col=controlMarks.GetLowerBound(1);col<=UBound1;col++)
				{
					CMark controlMark = controlMarks[row,col];
					if ((! controlMark.excludeFromFit) && controlMark.LSFitError > threshold3.Pixels)	// only error-check windows included
						return false;
				}
			return true;
		}			//_ErrorsBelowThreshold_
		//---------------------------------------------------------------------
		public bool ParseMapScale(string Scale, out double InverseScale)
		{
			try
			{
				double num, den;
				int colon = Scale.IndexOf(':');		//returns index to first occurance of ":", -1 if none found
				if (colon < 0)						//no colon found
				{
					num = 1;
					den = Convert.ToDouble(Scale);
				}
				else
				{
					num = Convert.ToDouble(Scale.Substring(0, colon));
					den = Convert.ToDouble(Scale.Substring(colon+1));
				}
				// Double division does not throw, so "0:5" gives infinity and still returns true.
				InverseScale = den/num;
				return true;
			}
			catch
			{
				InverseScale = 0;
				return false;
			}
		}			//_ParseMapScale_
		//------------------------------------------------------------------------
		public void DisableButtons()
		{
			BTN_Fit.Enabled = false;
			BTN_FindWindows.Enabled = false;
			BTN_SearchWindows.Enabled = false;
			BTN_Export.Enabled = false;
			BTN_ChangeOutput.Enabled = false;
			GBX_TextOutput.Enabled = false;
			GBX_Mode.Enabled = false;
		}			//_DisableButtons_
		//--------------------------------------
		public void EnableButtons()
		{
			// Re-enables the controls that DisableButtons locked, except GBX_Mode, and also
			// enables CB_CVerrors.
			BTN_Fit.Enabled = true;
			BTN_FindWindows.Enabled = true;
			BTN_SearchWindows.Enabled = true;
			BTN_Export.Enabled = true;
			CB_CVerrors.Enabled = true;
			BTN_ChangeOutput.Enabled = true;
			GBX_TextOutput.Enabled = true;
			// This overrides the earlier true, so export stays disabled until a fit enables it.
			BTN_Export.Enabled = false;			//until they fit
		}
		//--------------------------------------------------------------------------
		public void WriteTransformFile()
		{
			// Every scan written with the same timeStamp goes to the same file, so repeated calls
			// accumulate results in one CSV or XML file.
			string LonLatFileName = this.GCPtextDirectory + "\\Quad-G_Transforms_" + this.timeStamp;
			// When any included error is over the threshold, only the error file is appended and
			// no transform output is written; the message box appears only in manual mode.
			if (!ErrorsBelowThreshold())
			{
				if (RBN_Manual.Checked)
					MessageBox.Show("At least one mark error above upper theshold.  Error file will be created.");
				AppendErrorFile();
			}
			else if (this.RBN_XML_Output.Checked)
				WriteTransformXMLFile(LonLatFileName + ".xml");
			else if (this.RBN_CSV_Output.Checked)
				WriteTransformCSVFile(LonLatFileName + ".csv");
		}			//_WriteTransformFile_
		//--------------------------------------------------------------------------
		public void WriteTransformCSVFile(string FileName)
		{
			// Rows from an existing file are kept, and the header is widened to fit the widest row
			// seen.
			int MarkColumns = 0;
			string[] AllLines = new string[0];
			string Hdr, MapNameX, MapIDX, TotalRMS, MaxCV, MinCV;

			XmlScanNode scanNode = (XmlScanNode)this.scanListArray[this.LBX_ListOfFiles.SelectedIndex];
			if (scanNode.mapName == null || scanNode.mapName == "")
				MapNameX = "null";
			else
				MapNameX = scanNode.mapName;
			if (scanNode.mapID == null || scanNode.mapID == "")
				MapIDX = "null";
			else
				MapIDX = scanNode.mapID;

			if (File.Exists(FileName))
			{
				using (StreamReader sr = new StreamReader(FileName))
				{
					AllLines = sr.ReadToEnd().Split(new char[]{'\n'});
				}
				// The width comes from the first line's field count using integer division. For
				// example, a header with 32 fields gives (32-10)/6 = 3 mark groups.
				MarkColumns = (AllLines[0].Split(new char[]{','}).Length - 10)/6;		//How many later windows can we accommodate
			}

			// The header never has fewer mark groups than the current scan needs.
			MarkColumns = Math.Max(MarkColumns, IncludedThumbBoxes());
			
			// The file is read completely before this writer opens it, because the writer replaces
			// the whole file.
			using (StreamWriter swTransformOutput = new StreamWriter(FileName))		//created here so we don't lock up the file before CSV handling completes
			{
				Hdr = "Scan File, Map Name, Map ID,Total Marks, Included Marks, Excluded Marks, Prediction RMSE, ";
				Hdr += "Max Error, Min Error, CV RMSE, Max CVError, Min CVError, Process Date, User";
				for (int i = 1; i <= MarkColumns; i++)
					Hdr += String.Format(",Lon{0},Lat{0},U{0},V{0},Error{0},CV Error{0}", i.ToString());
				swTransformOutput.WriteLine(Hdr);

				for (int i = 1; i < AllLines.Length; i++)
				{
					if (AllLines[i].Length > 10)
						swTransformOutput.WriteLine(AllLines[i].Trim());
				}
				double RMS, CVRMS, MaxError, MaxCVError, MinError, MinCVError;
				this.ComputeFinalErrors(out RMS, out CVRMS, out MaxError, out MaxCVError, out MinError, out MinCVError);
				MaxCV = MinCV = TotalRMS = "n/a";
				// ComputeFinalErrors returns -999 when any included mark lacks a CV error, so the
				// summary CV fields become "n/a".
				if (CVRMS >= 0)
				{
					TotalRMS = String.Format(CultureInfo.InvariantCulture, "{0:f2}", CVRMS);
					MaxCV = String.Format(CultureInfo.InvariantCulture, "{0:f2}", MaxCVError);
					MinCV = String.Format(CultureInfo.InvariantCulture, "{0:f2}", MinCVError);
				}
				string tmpOut = "\"{0}\",{1},{2},{3},{4},{5},{6:f2},{7:f2},{8:f2},{9},{10},{11},{12},\"{13}\"";

				// The invariant culture keeps decimal points as '.' so that numbers add no extra
				// commas. The date string is made by DateTime.Now.ToString() beforehand, so it
				// follows the current culture. Only the scan file name and the user are quoted.
				tmpOut = String.Format(CultureInfo.InvariantCulture, tmpOut, new object[]{
					Path.GetFileName(scanNode.fileName), Path.GetFileName(MapNameX), MapIDX,
					totalThumbColumns*totalThumbRows, IncludedThumbBoxes(),
					totalThumbColumns*totalThumbRows - IncludedThumbBoxes(),RMS, MaxError, MinError,
					TotalRMS, MaxCV, MinCV, DateTime.Now.ToString(), WindowsIdentity.GetCurrent().Name});
				int UBound0 = controlMarks.GetUpperBound(0);
				int UBound1 = controlMarks.GetUpperBound(1);
				for (int row=controlMarks.GetLowerBound(0);row<=UBound0;row++)
					{
						for (int col=controlMarks.GetLowerBound(1);col<=UBound1;col++)
						{
							CMark controlMark = controlMarks[row,col];
							if (controlMark.Type != MarkType.None && ! controlMark.excludeFromFit)
							{
								// TotalRMS is reused here to hold each mark's own CV error text.
								if (controlMark.PixelErrorCV >= 0)
									TotalRMS = String.Format(CultureInfo.InvariantCulture, "{0:f2}", controlMark.PixelErrorCV);
								else
									TotalRMS = "n/a";
							// One group of six fields goes out for each mark that exists and is
							// not excluded from the fit, in row-major order.
							tmpOut += String.Format(CultureInfo.InvariantCulture, ",{0},{1},{2},{3},{4:f2},{5}",
								controlMark.lonTrue,controlMark.latTrue,
								controlMark.uImage,controlMark.vImage,
								controlMark.PixelError,TotalRMS);
							}
						}
					}
				// The new scan's row goes after all the preserved rows.
				swTransformOutput.WriteLine(tmpOut);
			}
		}			//_WriteTransformCSVFile_
		//--------------------------------------------------------------------------
		public void WriteTransformXMLFile(string FileName)
		{
			XmlNode scanNode, incNode, excNode, outNode;
			XmlDocument transformXML = new XmlDocument();
			// With no resolver, loading the file does not fetch any external DTDs or entities.
			transformXML.XmlResolver = null;

			if (!File.Exists(FileName))
			{
				XmlTextWriter newXmlFile = new XmlTextWriter(FileName, null);
				newXmlFile.WriteStartDocument();
				newXmlFile.Formatting = Formatting.Indented;
				newXmlFile.WriteStartElement("ScanList");
				newXmlFile.WriteEndElement();
				newXmlFile.WriteEndDocument();
				newXmlFile.Close();
			}
			

			transformXML.Load(FileName);			
			scanNode = transformXML.CreateNode(XmlNodeType.Element, "Scan", null);
			
			XmlScanNode scanInfo = (XmlScanNode)this.scanListArray[this.LBX_ListOfFiles.SelectedIndex];
			
			// Each InnerXml append reparses the whole accumulated content, so every fragment must
			// be well-formed XML; the file name, map name and map ID are escaped for that reason.
			scanNode.InnerXml = scanNode.InnerXml + "<FileName>" + SecurityElement.Escape(scanInfo.fileName) + "</FileName>\n";
			if (scanInfo.mapName != null && scanInfo.mapName != "")
				scanNode.InnerXml = scanNode.InnerXml + "<MapName>" + SecurityElement.Escape(scanInfo.mapName) + "</MapName>\n";
			else
				scanNode.InnerXml = scanNode.InnerXml + "<MapName>null</MapName>\n";
			if (scanInfo.mapID != null && scanInfo.mapID != "")
				scanNode.InnerXml = scanNode.InnerXml + "<MapID>" + SecurityElement.Escape(scanInfo.mapID) + "</MapID>\n";
			else
				scanNode.InnerXml = scanNode.InnerXml + "<MapID>null</MapID>\n";
					scanNode.InnerXml = scanNode.InnerXml + "<ProcessDate>" + DateTime.Now.ToString() + "</ProcessDate>";
			scanNode.InnerXml = scanNode.InnerXml + "<User>" + WindowsIdentity.GetCurrent().Name + "</User>";
			scanNode.InnerXml = scanNode.InnerXml + "<TotalMarks>" + (totalThumbColumns*totalThumbRows).ToString() + "</TotalMarks>";
			scanNode.InnerXml = scanNode.InnerXml + "<MarksUsedInFit>" + IncludedThumbBoxes().ToString() + "</MarksUsedInFit>";
			scanNode.InnerXml = scanNode.InnerXml + "<ExcludedMarks>" + (totalThumbColumns*totalThumbRows - IncludedThumbBoxes()).ToString() + "</ExcludedMarks>";
			//accomodating cross-validation mode
			double Final, CVError, MaxError, MaxCVError, MinError, MinCVError;

			// The errors below are rounded to one decimal, use current-culture number formatting,
			// and have the unit appended as text.
			ComputeFinalErrors(out Final, out CVError, out MaxError, out MaxCVError, out MinError, out MinCVError);
			scanNode.InnerXml = scanNode.InnerXml + "<PredictionRMSE>" + Math.Round(Final,1).ToString() + "pixels</PredictionRMSE>";
			scanNode.InnerXml = scanNode.InnerXml + "<MaxError>" + Math.Round(MaxError,1).ToString() + "pixels</MaxError>";
			scanNode.InnerXml = scanNode.InnerXml + "<MinError>" + Math.Round(MinError,1).ToString() + "pixels</MinError>";
			// A negative CVError means at least one included mark lacked a CV error, so all three
			// CV fields are written as n/a.
			if (CVError >= 0)
			{
				scanNode.InnerXml = scanNode.InnerXml + "<Cross-validatedRMSE>" + Math.Round(CVError,1).ToString() + "pixels</Cross-validatedRMSE>";
				scanNode.InnerXml = scanNode.InnerXml + "<MaxCVError>" + Math.Round(MaxCVError,1).ToString() + "pixels</MaxCVError>";
				scanNode.InnerXml = scanNode.InnerXml + "<MinCVError>" + Math.Round(MinCVError,1).ToString() + "pixels</MinCVError>";
			}
			else
			{
				scanNode.InnerXml = scanNode.InnerXml + "<Cross-validatedRMSE>n/a</Cross-validatedRMSE>";
				scanNode.InnerXml = scanNode.InnerXml + "<MaxCVError>n/a</MaxCVError>";
				scanNode.InnerXml = scanNode.InnerXml + "<MinCVError>n/a</MinCVError>";
			}
			incNode = transformXML.CreateNode(XmlNodeType.Element, "IncludedMarks", "");

			int ctr = 0;				//Marks that we have written a node for
			int UBound0 = controlMarks.GetUpperBound(0);
			int UBound1 = controlMarks.GetUpperBound(1);
			for (int row=controlMarks.GetLowerBound(0);row<=UBound0;row++)
			{
				for (int col=controlMarks.GetLowerBound(1);col<=UBound1;col++)
				{
					CMark controlMark = controlMarks[row,col];
			
					if (controlMark.Type != MarkType.None && (! controlMark.excludeFromFit))
					{
						ctr++;
						// The counter makes each element name unique (Mark1, Mark2, ...) in
						// row-major order.
						outNode = transformXML.CreateNode(XmlNodeType.Element, "Mark" + ctr.ToString(), "");
						outNode.InnerXml = outNode.InnerXml + "<UV>" + controlMark.uImage.ToString() + "," + controlMark.vImage.ToString() + "</UV>";
						// Lon/lat use the invariant culture, while UV and the error values use the
						// current culture.
						outNode.InnerXml = outNode.InnerXml + "<LonLat>" + controlMark.lonTrue.ToString(CultureInfo.InvariantCulture)	+ "," + controlMark.latTrue.ToString(CultureInfo.InvariantCulture) + "</LonLat>";
						outNode.InnerXml = outNode.InnerXml + "<PredictionError>" + Math.Round(controlMark.LSFitError,1).ToString() + "pixels</PredictionError>";
						if (controlMark.PixelErrorCV >= 0)
							outNode.InnerXml = outNode.InnerXml + "<CVError>" + Math.Round(controlMark.PixelErrorCV,1).ToString() + "pixels</CVError>";
						else
							outNode.InnerXml = outNode.InnerXml + "<CVError>n/a</CVError>";
						// OutputMapError is written only when output images are being made.
						if (this.makingImages)
							outNode.InnerXml = outNode.InnerXml + "<OutputMapError>" + Math.Round(controlMark.GeoTiffError,1).ToString() + "pixels</OutputMapError>";
						incNode.AppendChild(outNode);
					}
				}
			}
			scanNode.AppendChild(incNode);

			// The difference also counts untyped marks and perimeter-mode Plus marks, but the loop
			// writes only typed marks that are excluded, so this section can be present with no
			// children.
			if ((totalThumbColumns*totalThumbRows - IncludedThumbBoxes()) > 0)
			{
				excNode = transformXML.CreateNode(XmlNodeType.Element, "ExcludedMarks", "");

				ctr = 0;
				UBound0 = controlMarks.GetUpperBound(0);
				UBound1 = controlMarks.GetUpperBound(1);
				for (int row=controlMarks.GetLowerBound(0);row<=UBound0;row++)
				{
					for (int col=controlMarks.GetLowerBound(1);col<=UBound1;col++)
					{
						CMark controlMark = controlMarks[row,col];
						if (controlMark.Type != MarkType.None && controlMark.excludeFromFit)
						{
							ctr++;
							outNode = transformXML.CreateNode(XmlNodeType.Element, "ExcludedMark" + ctr.ToString(), "");
							outNode.InnerXml = outNode.InnerXml + "<UV>" + controlMark.uImage.ToString() + "," + controlMark.vImage.ToString() + "</UV>";
							outNode.InnerXml = outNode.InnerXml + "<LonLat>" + controlMark.lonTrue.ToString(CultureInfo.InvariantCulture)	+ "," + controlMark.latTrue.ToString(CultureInfo.InvariantCulture) + "</LonLat>";
							excNode.AppendChild(outNode);
						}
					}
				}
				scanNode.AppendChild(excNode);
			}

			// DocumentElement is the ScanList root, either newly created above or loaded from the
			// existing file.
			transformXML.DocumentElement.AppendChild(scanNode);
			transformXML.Save(FileName);
		}			//_WriteTransformXMLFile_
		//--------------------------------------------------------------------------
		public void ComputeFinalErrors(out double ModelError, out double CVError, out double MaxError, out double MaxCVError, out double MinError, out double MinCVError)
		{
			CVError = ModelError = 0;
			MaxCVError = MaxError = -1.0E10;
			MinCVError = MinError = 1.0E10;
			int UBound0 = controlMarks.GetUpperBound(0);
			int UBound1 = controlMarks.GetUpperBound(1);
			for (int row=controlMarks.GetLowerBound(0);row<=UBound0;row++)
				for (int col=controlMarks.GetLowerBound(1);col<=UBound1;col++)
				{
					CMark controlMark = controlMarks[row,col];
					if ( ! controlMark.excludeFromFit)
					{
						ModelError = ModelError + controlMark.PixelError*controlMark.PixelError;
						MaxError = Math.Max(controlMark.PixelError, MaxError);
						MinError = Math.Min(controlMark.PixelError, MinError);
						// A mark without a CV error drives the CV sum to a large negative value
						// that later squares cannot lift back above zero, so the CV statistics all
						// become -999.
						if (controlMark.PixelErrorCV >= 0)
						{
							CVError = CVError + controlMark.PixelErrorCV*controlMark.PixelErrorCV;
							MaxCVError = Math.Max(controlMark.PixelErrorCV, MaxCVError);
							MinCVError = Math.Min(controlMark.PixelErrorCV, MinCVError);
						}
						else
							CVError = -1.0E50;		//can't be neg zero
					}
				}
			ModelError = Math.Sqrt(ModelError / IncludedThumbBoxes());
			if (CVError >= 0)
				CVError = Math.Sqrt(CVError / IncludedThumbBoxes());
			else
				MinCVError = MaxCVError = CVError = -999;
		}
		//---------------------------------------------------------------------
		//Old Output style (keep around just a bit for reference
		public void sysavelOldWriteTransformXMLFile(string FileName)
		{
			// A null encoding makes the writer produce UTF-8.
			XmlTextWriter xmlTransformData = new XmlTextWriter(FileName, null);

			xmlTransformData.WriteStartDocument();
			xmlTransformData.Formatting = Formatting.Indented;
			xmlTransformData.WriteStartElement("Scan");

			xmlTransformData.WriteStartElement("FileName");
			xmlTransformData.WriteString(((XmlScanNode)this.scanListArray[this.LBX_ListOfFiles.SelectedIndex]).fileName);
			xmlTransformData.WriteEndElement();

			if (((XmlScanNode)this.scanListArray[this.LBX_ListOfFiles.SelectedIndex]).mapName != null)
			{
				xmlTransformData.WriteStartElement("MapName");
				xmlTransformData.WriteString(((XmlScanNode)this.scanListArray[this.LBX_ListOfFiles.SelectedIndex]).mapName);
				xmlTransformData.WriteEndElement();
			}
			if (((XmlScanNode)this.scanListArray[this.LBX_ListOfFiles.SelectedIndex]).mapID != null)
			{
				xmlTransformData.WriteStartElement("MapID");
				xmlTransformData.WriteString(((XmlScanNode)this.scanListArray[this.LBX_ListOfFiles.SelectedIndex]).mapID);
				xmlTransformData.WriteEndElement();
			}
			xmlTransformData.WriteStartElement("ProcessDate");
			xmlTransformData.WriteString(DateTime.Now.ToString());
			xmlTransformData.WriteEndElement();
			xmlTransformData.WriteStartElement("User");
			xmlTransformData.WriteString(WindowsIdentity.GetCurrent().Name);
			xmlTransformData.WriteEndElement();
			xmlTransformData.WriteStartElement("TotalMarks");
			xmlTransformData.WriteString((totalThumbColumns*totalThumbRows).ToString());
			xmlTransformData.WriteEndElement();
			xmlTransformData.WriteStartElement("MarksUsedInFit");
			xmlTransformData.WriteString(IncludedThumbBoxes().ToString());
			xmlTransformData.WriteEndElement();
			xmlTransformData.WriteStartElement("ExcludedMarks");
			xmlTransformData.WriteString((totalThumbColumns*totalThumbRows - IncludedThumbBoxes()).ToString());
			xmlTransformData.WriteEndElement();
			xmlTransformData.WriteStartElement("IncludedMarks");

			int cnt = 0;
			for (int row=0;row<totalThumbRows;row++)
				for (int col=0;col<totalThumbColumns;col++)
				{
				if (controlMarks[row,col].Type != MarkType.None && (! controlMarks[row,col].excludeFromFit))
					{
						cnt++;
						xmlTransformData.WriteStartElement("Mark" + cnt.ToString());
						xmlTransformData.WriteStartElement("UV");
						xmlTransformData.WriteString(controlMarks[row,col].uImage.ToString() + "," + controlMarks[row,col].vImage.ToString());
						xmlTransformData.WriteEndElement();
						xmlTransformData.WriteStartElement("LonLat");
						xmlTransformData.WriteString(controlMarks[row,col].lonTrue.ToString() + "," + controlMarks[row,col].latTrue.ToString());
						xmlTransformData.WriteEndElement();
						xmlTransformData.WriteStartElement("LSFitError");
						xmlTransformData.WriteString(Math.Round(controlMarks[row,col].LSFitError, 1).ToString() + "pixels");
						xmlTransformData.WriteEndElement();
						if (this.makingImages)
						{
							xmlTransformData.WriteStartElement("MarkOutputMapError");
							// Here GeoTiffError is labelled in meters, whereas
							// WriteTransformXMLFile labels the same value in pixels.
							xmlTransformData.WriteString(Math.Round(controlMarks[row,col].GeoTiffError, 1).ToString() + "meters");
							xmlTransformData.WriteEndElement();
						}
						// Closes the numbered Mark element opened above.
						xmlTransformData.WriteEndElement();
					}
				}
			// Closes IncludedMarks, which is written even when it has no children.
			xmlTransformData.WriteEndElement();

			if ((totalThumbColumns*totalThumbRows - IncludedThumbBoxes()) > 0)
			{
				xmlTransformData.WriteStartElement("ExcludedMarks");

				cnt = 0;
				for (int row=0;row<totalThumbRows;row++)
					for (int col=0;col<totalThumbColumns;col++)
					{
					if (controlMarks[row,col].Type != MarkType.None && controlMarks[row,col].excludeFromFit)
						{
							cnt++;
							xmlTransformData.WriteStartElement("ExcludedMark" + cnt.ToString());
							xmlTransformData.WriteStartElement("UV");
							xmlTransformData.WriteString(controlMarks[row,col].uImage.ToString() + "," + controlMarks[row,col].vImage.ToString());
							xmlTransformData.WriteEndElement();
							xmlTransformData.WriteStartElement("LonLat");
							xmlTransformData.WriteString(controlMarks[row,col].lonTrue.ToString() + "," + controlMarks[row,col].latTrue.ToString());
							xmlTransformData.WriteEndElement();
							xmlTransformData.WriteEndElement();
						}
					}
				xmlTransformData.WriteEndElement();
			}

			// WriteEndDocument closes any elements still open, including the root Scan element.
			xmlTransformData.WriteEndDocument();
			xmlTransformData.Close();
		}			//_WriteTransformXMLFile_
	}				//_FRM_MainForm class_
	#pragma warning restore 0108		//new warning	
}				//_namespace_
