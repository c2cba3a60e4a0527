using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace QUADG
{
	public class ThumbBox : PictureBox
	{
		private FRM_MainForm thisParent;
		private string thisName;

		public int	thisXPos,thisYPos,thisWidth,thisHeight;
		private int lastMousePositionX,lastMousePositionY;
		private bool mousePressed= false;
		public int cornerXSquare,cornerYSquare;
		public int bitmapWidth;                                    // for search window bitmap
		public Bitmap bitmapWindowSized= new Bitmap( 200,200 );
		public Bitmap bitmapUnsized = new Bitmap (200, 200);       // for image sized bitmap

		public BitmapData bitmapData;
        public bool thisHasFocus;

		private int thisThumbBoxNumber;
		public  Rectangle thisBoundingBoxStart;       // Originally a null object
		public Rectangle thisBoundingBoxCurrent;      // Lower left corner as of last move; originally a null object
		private int thisRow,thisColumn;
		private ThumbCaptionType captionType;
		public CheckBox includeCB;
		

		/// <summary>
		/// Constructor
		/// </summary>
		public unsafe ThumbBox( FRM_MainForm xThisParent, int xThisXPos, int xThisYPos, int xThisWidth, int xThisHeight, string xThisName, Bitmap BmpIn, int xThumbBoxNumber, int xThisRow, int xThisColumn)
		{
			thisParent = xThisParent;
			thisXPos= xThisXPos; thisYPos= xThisYPos;
			thisWidth= xThisWidth; thisHeight= xThisHeight;

			thisName= xThisName;
			thisRow= xThisRow; thisColumn= xThisColumn;
			thisThumbBoxNumber= xThumbBoxNumber;
			bitmapUnsized = BmpIn;
			// This runs before EstablishProperties and before any bounding box is set, so here it
			// acts on the 200 by 200 field initialiser, not on BmpIn.
			MakeGrayscale();
			EstablishProperties();
			captionType= ThumbCaptionType.Nothing;
			if (CanFocus) { }
			includeCB = new CheckBox();                 // Sized at 16 square
			includeCB.Parent = this;
			includeCB.FlatStyle = FlatStyle.Flat;
			includeCB.BackColor = Color.White;
			includeCB.Width = 15;
			includeCB.Height = 15;
			includeCB.Left = 1;
			includeCB.Top = thisHeight - includeCB.Height - 3;
			includeCB.Visible = false;
			// The check box starts unchecked only if a control mark exists and is flagged as
			// excluded. With no controlMarks array at all, every tile starts included.
			if (thisParent.controlMarks != null && thisParent.controlMarks[thisRow, thisColumn].excludeFromFit)
				includeCB.Checked = false;
			else
				includeCB.Checked = true;
			includeCB.CheckStateChanged += new System.EventHandler(CB_CheckStateChanged);
			Redraw();

		}

		private void CB_CheckStateChanged(object sender, EventArgs e)
		{
			if (!includeCB.Checked)
			{
				// IncludedThumbBoxes is read after the box has already been unchecked. Whether it
				// counts this box decides if the floor of 3 and the quadratic threshold of 6 fire
				// one step early or exactly on time.
				if (thisParent.IncludedThumbBoxes() <= 3 )
				{
					// Setting Checked back to true raises CheckStateChanged again, re-entering
					// this handler with Checked true. That re-entry skips this block, and the
					// exclusion flag below is written twice with the same value.
					includeCB.Checked = true;
					MessageBox.Show("Must have at least 3 control points for fit.");
				}
				else if (thisParent.IncludedThumbBoxes() == 6 && !thisParent.linearOnly)   // minimum 6 required for Level 2 

				{
					if (MessageBox.Show("Cannot fit a quadratic model With" +

						   " fewer than 6 marks. Ok" + " to proceed?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						includeCB.Checked = false;
					}
					else
						includeCB.Checked = true;
				}
			}

			// Update this setting
			thisParent.controlMarks[thisRow, thisColumn].excludeFromFit = !includeCB.Checked;
            // must be at least 3, but at least 6 for level 2
            if (thisParent.IncludedThumbBoxes() < 6 || thisParent.linearOnly)
            {
                thisParent.degreeFit = 1;
            }
            else
            {
                thisParent.degreeFit = 2;
            }
			// Fit is only re-enabled once Export is enabled, which ties re-fitting to a state
			// where a fit has already been made.
			if (thisParent.BTN_Export.Enabled)
				thisParent.BTN_Fit.Enabled = true;
			
		}

		/// <summary>
		/// Gets changed when the user assigns coordinates to a thumb box
		/// </summary>
		public ThumbCaptionType CaptionType
		{
			set
			{
				captionType = value;
			}
			get
			{
				return captionType;
			}
		
		}

		/// <summary>
		/// Defines the picture box of the marks
		/// </summary>
		public void EstablishProperties()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			BorderStyle = BorderStyle.FixedSingle;  
			Location = new Point(thisXPos,thisYPos);
			Name = thisName;
			Size = new System.Drawing.Size(thisWidth,thisHeight);
			TabIndex = 0;
			TabStop = false;

			MouseDown += new System.Windows.Forms.MouseEventHandler(this.ThumbBox_MouseDown);
			MouseMove += new System.Windows.Forms.MouseEventHandler(this.ThumbBox_MouseMove);
			MouseUp += new System.Windows.Forms.MouseEventHandler(this.ThumbBox_MouseUp);
			KeyDown += new System.Windows.Forms.KeyEventHandler(this.ThumbBox_KeyDown);
			KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ThumbBox_KeyPress);
			KeyUp += new System.Windows.Forms.KeyEventHandler(this.ThumbBox_KeyUp);


			BackgroundImage = bitmapUnsized ;
			Refresh();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		/// <summary>
		/// Starts dragging the tile and gives this thumb box the focus
		/// </summary>
		private void ThumbBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Until a bounding box has been assigned the tile has no image position, so clicks
			// neither start a drag nor take the focus.
			if (!thisBoundingBoxCurrent.IsEmpty)
			{
				captionType = ThumbCaptionType.Nothing;
				mousePressed= true;
				lastMousePositionX = e.X;
				lastMousePositionY = e.Y;
				thisHasFocus = true;
				Redraw();
				// The previously selected tile is deselected before this one takes keyboard focus.
				// Arrow keys then reach only this tile.
				thisParent.DeselectLastThumbBox(this);
				this.Focus(); // this may cause an error by reentering the mouse down event
			}

		}


		private bool BoundingBoxOk( int xOffset, int yOffset)
		{
			int 
				BoundingLeftX,
				BoundingTopY;

			BoundingLeftX = thisBoundingBoxCurrent.X + xOffset;
			BoundingTopY = thisBoundingBoxCurrent.Y + yOffset;

			// This tests only the top-left corner against the whole bitmap. AdjustBoundingBox does
			// the stricter test that the full tile fits, so a move can pass here and still be
			// refused there.
			if ((BoundingLeftX >= 0 ) && (BoundingLeftX < thisParent.bitmapWidthPixels ) && (BoundingTopY >= 0) && (BoundingTopY < thisParent.bitmapHeightPixels ))
				return true;
			else
				return false;

		}

		/// <summary>
		/// Pans the tile while the mouse button is held down
		/// </summary>

		private void ThumbBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The offsets are last minus current position, so dragging the mouse right moves the
			// box left over the image. The map content follows the pointer, like panning.
			if (mousePressed && BoundingBoxOk(lastMousePositionX - e.X, lastMousePositionY - e.Y))
			{
				captionType = ThumbCaptionType.Set;
				// The image is panned before the pattern match, so the match is taken at the new
				// box centre (box corner plus half the tile size).
				AdjustBoundingBox(lastMousePositionX - e.X, lastMousePositionY - e.Y);
				PanMapSquare();
				lastMousePositionX = e.X;
				lastMousePositionY = e.Y;

				PTuvval S = (thisParent.controlMarks[thisRow, thisColumn].MatchPattern( thisBoundingBoxCurrent.X + bitmapWindowSized.Width / 2, thisBoundingBoxCurrent.Y + bitmapWindowSized.Height / 2,0, thisParent.scanFile, ""));
				thisParent.controlMarks[thisRow, thisColumn].SearchError = S.value;

				Redraw();
			}

		}

		/// <summary>
		/// Ends dragging the tile and updates the pattern mismatch
		/// </summary>
		private void ThumbBox_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mousePressed = false;
			if (IsCorner())
			{
				thisParent.BTN_FindWindows.Enabled = true;
			}
			// A Set caption only triggers a rematch when the tile is not in column 0 or in the
			// last row. The lower-left tile, which carries the legend, is then forced to Set and
			// redrawn as well.
			if (captionType == ThumbCaptionType.Searched || (captionType == ThumbCaptionType.Set &&  /* for center search box */
				thisColumn != 0 && thisRow != thisParent.totalThumbRows - 1))  
			{
				int otherRow = thisParent.totalThumbRows - 1;
				int otherCol = 0;
				thisParent.thumbBoxArray[otherRow, otherCol].captionType = ThumbCaptionType.Set;

				captionType = ThumbCaptionType.Set;
				PTuvval S = (thisParent.controlMarks[thisRow, thisColumn].MatchPattern( thisBoundingBoxCurrent.X + bitmapWindowSized.Width / 2, thisBoundingBoxCurrent.Y + bitmapWindowSized.Height / 2,0, thisParent.scanFile, ""));
				thisParent.controlMarks[thisRow, thisColumn].SearchError = S.value;

				Redraw();
				thisParent.thumbBoxArray[otherRow, otherCol].Redraw();
			}

		}

		/// <summary>
		/// Returns true if the thumbbox occupies a corner position in the Coordnum.xml array
		/// Used to determine if Find Windws button should be enabled or disabled
		/// </summary>
		/// <returns></returns>
		private bool IsCorner()
		{
			// This is true for the four extreme positions of the row and column grid. Moving any
			// of them re-enables the Find Windows button.
			return ((thisRow == 0 && (thisColumn == 0 || thisColumn == thisParent.totalThumbColumns - 1)) ||
						(thisRow == thisParent.totalThumbRows - 1 && (thisColumn == 0 || thisColumn == thisParent.totalThumbColumns - 1)));
		}
		/// <summary>
		/// Raise mousedown, mousemove, or mouseup to move the current tile in increments
		/// of offset= 1 pixel. Restricts tile movements to the bitmap edges.
		/// </summary>
		/// <param name="offsetX">How much you want to move it</param>
		/// <param name="offsetY">Same thing</param>
		private bool AdjustBoundingBox( int offsetX, int offsetY)
		{
			int 
				BoundingLeftX,
				BoundingTopY;

			BoundingLeftX = thisBoundingBoxCurrent.X + offsetX;
			BoundingTopY = thisBoundingBoxCurrent.Y + offsetY;

            // The tests use strict less-than, so the tile can reach at most one pixel short of the
            // right and bottom edges of the bitmap.
            if ((BoundingLeftX >= 0) && 
				((BoundingLeftX + thisWidth) < thisParent.bitmapWidthPixels) && 
				(BoundingTopY >= 0) && 
				((BoundingTopY + thisHeight) < thisParent.bitmapHeightPixels))
			{
					thisBoundingBoxCurrent.X += offsetX;
					thisBoundingBoxCurrent.Y += offsetY;
					thisParent.controlMarks[thisRow, thisColumn].uImage+= offsetX;
					thisParent.controlMarks[thisRow, thisColumn].vImage+= offsetY;
					thisParent.scanStates[thisParent.currentFileSelected].windows[thisRow, thisColumn].x= 
						thisParent.controlMarks[thisRow, thisColumn].uImage;
					thisParent.scanStates[thisParent.currentFileSelected].windows[thisRow, thisColumn].y= 
						thisParent.controlMarks[thisRow, thisColumn].vImage;
					return true;
			}
			else
				return false;

		}

		
		public void EmptyThumbBoxes(Bitmap solidColor)
		{
			// Loads an empty box into coordinates of blank windows
			// Used initially and by UT_Remove
			BackgroundImage = solidColor;
			includeCB.Visible = false;
			Refresh();

		}

		/// <summary>
		/// More sloppiness. Should be combined with above code
		/// </summary>
		private void RestrictBoundingBox()
		{
			// This clamps the box into [0, bitmap size - tile size] on each axis, so GetThumbImage
			// never asks for pixels outside the scan.
			thisBoundingBoxCurrent.X = thisBoundingBoxCurrent.X < 0 ? 0 : thisBoundingBoxCurrent.X;
			thisBoundingBoxCurrent.X = thisBoundingBoxCurrent.X > thisParent.bitmapWidthPixels - thisWidth ? thisParent.bitmapWidthPixels - thisWidth : thisBoundingBoxCurrent.X;
			thisBoundingBoxCurrent.Y = thisBoundingBoxCurrent.Y < 0 ? 0 : thisBoundingBoxCurrent.Y;
			thisBoundingBoxCurrent.Y = thisBoundingBoxCurrent.Y > thisParent.bitmapHeightPixels - thisHeight ? thisParent.bitmapHeightPixels - thisHeight : thisBoundingBoxCurrent.Y;
		}

		/// <summary>
		/// This may possibly have a potential error in it ... I always have trouble with pixel index errors... who knows!
		/// </summary>
		private void PanMapSquare()
		{
			string S, T;

			const int maxFontSize = 9; int fontSize ;
			int TICLTH = thisParent.markTicLength;
			StringFormat justify = new StringFormat();
			justify.Alignment = StringAlignment.Center;
			Pen crossPen = new Pen(Color.White, 2);
			int RowUse, ColumnUse;
			
			// Row and column are clamped into the grid so that an out-of-range index cannot throw
			// when the control mark is looked up.
			RowUse = Math.Max(0, Math.Min(thisRow, thisParent.totalThumbRows - 1));
			ColumnUse = Math.Max(0, Math.Min(thisColumn, thisParent.totalThumbColumns - 1));


			CMark TheMark = thisParent.controlMarks[RowUse, ColumnUse];

			// The check box only shows the stored state here, so CheckStateChanged, which runs the
			// minimum-count rules and writes the state back, is detached while it is set.
			includeCB.CheckStateChanged -= new System.EventHandler(CB_CheckStateChanged);
			includeCB.Checked = thisParent.controlMarks[RowUse, ColumnUse].excludeFromFit ? false : true;
			includeCB.CheckStateChanged += new System.EventHandler(CB_CheckStateChanged);
			
			SolidBrush whiteBrush = new SolidBrush( Color.White);
			SolidBrush blackBrush = new SolidBrush( Color.Black);
	
			
			// Take the image of the mark
			/* Always bring in an image from the scanFile MapFile.TIFF, thisXwindow, thisYwindow, ThisBmp */

			/* This has changed. Now we bring in the TileSquare, according to size and color specified by user from user
			 * As a nuissance, it is stored as an 16-bit image more often then not, so it has to be transferred to 24-bit
			 * */


            Bitmap previous = bitmapWindowSized;
            if (TheMark.Type == MarkType.None)
                bitmapWindowSized = new Bitmap(thisWidth, thisHeight);
            else if (thisBoundingBoxCurrent.IsEmpty)
                bitmapWindowSized = bitmapUnsized.Clone(new System.Drawing.Rectangle(0, 0, thisWidth, thisHeight), PixelFormat.Format24bppRgb);         // It is 24bpp grayscale
            else
            {
                RestrictBoundingBox();
                bitmapWindowSized = thisParent.GetThumbImage(thisBoundingBoxCurrent);
                if (!thisParent.thumbBoxesAreColor)
                    MakeGrayscale();
            }

            T = "(" + DMSDD.ToDMS(TheMark.lonTrue) + ",  " + DMSDD.ToDMS(TheMark.latTrue) + ")";



            Graphics MarkGraph = Graphics.FromImage(bitmapWindowSized);
            MarkGraph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // The bottom 18 pixels hold the caption. The middle rectangle starts after the check
            // box's width so the text does not run under it.
            Rectangle rectText = new Rectangle(0, thisHeight-18, thisWidth, 18);
			Rectangle rectTextMiddle = new Rectangle(includeCB.Width, thisHeight-18, thisWidth - includeCB.Width,18);
			Rectangle rectLegend;
			// Only the lower-left tile gets a real legend strip. The 1 by 1 rectangle elsewhere is
			// how the later Width > 2 tests skip drawing the legend.
			if (ColumnUse == 0 && RowUse == thisParent.totalThumbRows - 1)        // lower left corner
				rectLegend = new Rectangle(0, 0, thisWidth, 18);

			else
				rectLegend = new Rectangle(0, 0, 1, 1);

			if (TheMark.Type == MarkType.None || thisBoundingBoxCurrent.IsEmpty)
			{
				MarkGraph.FillRectangle(new SolidBrush(Color.Wheat), rectText);

				S = "n/a: Perimeter Only";  fontSize = MaxFontSize(S, rectText.Width, maxFontSize);
				MarkGraph.DrawString(S,new Font("Arial", fontSize),
					Brushes.Black, rectText , justify);

				includeCB.Visible = false;
			}
			else
			{
				

				SolidBrush bkgColor = new SolidBrush(Color.White);
				SolidBrush textColor = new SolidBrush(Color.Black);
				Pen crosshairPen = new Pen(thisParent.crosshairColor, 1);
				Pen targetPen	= new Pen(thisParent.predictionColor, 1);	

				double error;
				double err1 = thisParent.threshold1.Pixels;
				double err2 = thisParent.threshold2.Pixels;
				double err3 = thisParent.threshold3.Pixels;


				int xMid = thisWidth / 2, yMid = thisHeight / 2;

				if (captionType == ThumbCaptionType.TransformError)
				// transform error
				{
					double uHat, vHat;                  // Px based on prediction
					if (!thisParent.wantCVErrors)   // error based on actual fit
					{
						error = TheMark.PixelError;
						uHat = TheMark.uHat;
						vHat = TheMark.vHat;
					}
					else
					{
						error = TheMark.PixelErrorCV;	// error based on LOO-CV fit
						uHat = TheMark.uHatCV;
						vHat = TheMark.vHatCV;
					}
                    // Compose the text message

                    if (TheMark.excludeFromFit)
                        bkgColor.Color = Color.BurlyWood;
                    else if (error <= err1)
                        bkgColor.Color = thisParent.threshold1Color;
                    else if (error > err1 && error <= err2)
                        bkgColor.Color = thisParent.threshold2Color;
                    else if (error > err2 && error <= err3)
                        bkgColor.Color = thisParent.threshold3Color;
                    else if (error > err3)
                        bkgColor.Color = thisParent.threshold4Color;
                    // Background color determined, paint the message area of the tile
                    MarkGraph.FillRectangle(bkgColor, rectText);
					if (TheMark.excludeFromFit)
					{
						S = "Mark not used in fit";
						
					}
					else
					{
						// The error is kept in pixels. Inches divide by imageDPI, and millimetres
						// multiply that by 25.4. For example, 6 pixels at 300 DPI is 0.020 inches,
						// or 0.51 mm.
						S = thisParent.wantCVErrors ? "CV Error: " : "Error: ";
						
						if (thisParent.threshold3.Units == UnitType.pixels)
							S += String.Format("{0:f1} pixels", error); // 1 decimal
						else if (thisParent.threshold3.Units == UnitType.inches)
							S += String.Format("{0:f3} inches", error / thisParent.imageDPI); // 3 decimal
						else if (thisParent.threshold3.Units == UnitType.mm)
							S += String.Format("{0:f2} mm", 25.4 * error / thisParent.imageDPI); // metric 2 decimal
					}

					fontSize = MaxFontSize(S, rectTextMiddle.Width, maxFontSize);

					MarkGraph.DrawString(S,
						new Font("Arial", fontSize),
						Brushes.Black, rectTextMiddle, justify);
					MarkGraph.DrawRectangle(crosshairPen, xMid - 3, yMid - 3, 6, 6);
					bitmapWindowSized.SetPixel(xMid, yMid, thisParent.crosshairColor);

					MarkGraph.DrawLine(crosshairPen, xMid - TICLTH, yMid, xMid - 3, yMid);
					MarkGraph.DrawLine(crosshairPen, xMid + 4, yMid, xMid + TICLTH, yMid);
					MarkGraph.DrawLine(crosshairPen, xMid, yMid - TICLTH, xMid, yMid - 3);
					MarkGraph.DrawLine(crosshairPen, xMid, yMid + 4, xMid, yMid + TICLTH);

					// The predicted position is in full-image pixels, so the box's top-left is
					// subtracted to place it in tile coordinates.
					int uHatThumb = (int)Math.Round(uHat - thisBoundingBoxCurrent.Left);          // Forgot this hard part originally
					int vHatThumb = (int)Math.Round(vHat - thisBoundingBoxCurrent.Top);

					// SetPixel throws outside the tile, so the predicted point is set only inside it
					try
					{
						MarkGraph.DrawRectangle(targetPen, uHatThumb - 3, vHatThumb - 3, 6, 6);
						if (uHatThumb >= 0 && uHatThumb < bitmapWindowSized.Width && vHatThumb >= 0 && vHatThumb < bitmapWindowSized.Height)
							bitmapWindowSized.SetPixel(uHatThumb, vHatThumb, thisParent.predictionColor);
						MarkGraph.DrawLine(targetPen, uHatThumb - TICLTH, vHatThumb, uHatThumb - 3, vHatThumb);
						MarkGraph.DrawLine(targetPen, uHatThumb + 4, vHatThumb, uHatThumb + TICLTH, vHatThumb);
						MarkGraph.DrawLine(targetPen, uHatThumb, vHatThumb - TICLTH, uHatThumb, vHatThumb - 3);
						MarkGraph.DrawLine(targetPen, uHatThumb, vHatThumb + 4, uHatThumb, vHatThumb + TICLTH);

						
					}
					catch { }

					// In lower left corner, add the caption

					if (rectLegend.Width > 2)
					{
						// Clear out the area
						MarkGraph.FillRectangle(whiteBrush, rectLegend);

						// Draw first line and text
						MarkGraph.DrawLine(targetPen, 5, 8, 19, 8);
						MarkGraph.DrawString("Prediction", new Font("Arial", fontSize), 
							new SolidBrush(targetPen.Color), new Point( 20,0));
						

						// Center cross hair on next line
						MarkGraph.DrawLine(crosshairPen, xMid + 5, 8, xMid + 19, 8);
						MarkGraph.DrawString("Actual", new Font("Arial", fontSize),
							new SolidBrush(crosshairPen.Color), new Point(xMid + 20,0));

					}
					includeCB.BackColor = bkgColor.Color;
					includeCB.Visible = true;

				}
				else if (captionType == ThumbCaptionType.GeoTiffError)
				// transform error
				{

					Color legendText = targetPen.Color;  // used in lower left corner 
					Color peakText = Color.FromArgb(255, 0, 255);  // red + blue = magenta

					// GeoTiffError is compared in metres, so the pixel threshold is scaled by
					// metersPerPixel. This scaled err3 is local and does not change the stored
					// threshold.
					err3 *= thisParent.metersPerPixel; 


					error = TheMark.GeoTiffError;
					Color pixText;
					if (error < err3)
					{
						bkgColor.Color = Color.White;
						textColor.Color = legendText; // Green or Blue
						pixText = legendText;

					}
					else
					{
						bkgColor.Color = Color.White;
						textColor.Color = peakText; // Red!! 
						pixText = peakText;

					}

					if (TheMark.excludeFromFit)
						bkgColor.Color = Color.BurlyWood;

					int uGeoRefThumb = (int)Math.Round(TheMark.uGeoRef - thisBoundingBoxCurrent.Left),
						vGeoRefThumb = (int)Math.Round(TheMark.vGeoRef - thisBoundingBoxCurrent.Top);

					// Sketch in the peaks of the mark
					foreach (Point p in TheMark.BlackPoints)
					{
						// Each peak point is drawn only if it lands inside the tile, because
						// SetPixel throws outside the bitmap bounds.
						if (uGeoRefThumb + p.X >= 0 && uGeoRefThumb + p.X < bitmapWindowSized.Width &&
							vGeoRefThumb + p.Y >= 0 && vGeoRefThumb + p.Y < bitmapWindowSized.Height)
							bitmapWindowSized.SetPixel(uGeoRefThumb + p.X, vGeoRefThumb + p.Y, pixText);



					}

					MarkGraph.DrawEllipse(targetPen, xMid - 5, yMid - 5, 10, 10);
					bitmapWindowSized.SetPixel(xMid, yMid, targetPen.Color);

					if (includeCB.Checked)
						S = T + String.Format(" {0:f1}p",  error);
					else
						S = T;

					fontSize = MaxFontSize(S, rectTextMiddle.Width, maxFontSize);

					MarkGraph.FillRectangle(bkgColor, rectText);

					MarkGraph.DrawString(S,
						new Font("Arial", fontSize),
						textColor, rectTextMiddle, justify);

					// Add legend
					if (rectLegend.Width  > 2)
					{
						// Clear out the area
						MarkGraph.FillRectangle(whiteBrush, rectLegend);
						MarkGraph.DrawString("O Expected", new Font("Arial", fontSize),
							new SolidBrush(targetPen.Color), new Point(0, 0));
						MarkGraph.DrawLine(targetPen, xMid, 8, xMid + 15, 8);
						MarkGraph.DrawString("As Found", new Font("Arial", fontSize),
							new SolidBrush(targetPen.Color), new Point(xMid + 20, 0));

					}
					includeCB.BackColor = bkgColor.Color;
					includeCB.Visible = true;

				}
				else if (captionType == ThumbCaptionType.GeogCoords)
				{
					MarkGraph.FillRectangle(bkgColor, rectText);
					
					S = T;
					fontSize = MaxFontSize(S, rectText.Width, maxFontSize);

					includeCB.Visible = false;
					MarkGraph.DrawString(S,
						new Font("Arial", fontSize),
						Brushes.Black, rectText, justify);
					MarkGraph.DrawRectangle(crosshairPen, xMid - 3, yMid - 3, 6, 6);
					bitmapWindowSized.SetPixel(xMid, yMid, thisParent.crosshairColor);
					MarkGraph.DrawLine(crosshairPen, xMid - TICLTH, yMid, xMid - 3, yMid);
					MarkGraph.DrawLine(crosshairPen, xMid + 4, yMid, xMid + TICLTH, yMid);
					MarkGraph.DrawLine(crosshairPen, xMid, yMid - TICLTH, xMid, yMid - 3);
					MarkGraph.DrawLine(crosshairPen, xMid, yMid + 4, xMid, yMid + TICLTH);
				}
				else if (captionType == ThumbCaptionType.ReadyForSearch)
				{
					
					MarkGraph.FillRectangle(bkgColor, rectText);
					
					S = T;
					fontSize = MaxFontSize(S, rectTextMiddle.Width - includeCB.Width, maxFontSize);

					MarkGraph.DrawString(S,
						new Font("Arial", fontSize),
						Brushes.Black, rectTextMiddle, justify);
					Pen legendPen = new Pen(Color.FromArgb(128, 128, 255), 2);
					// The search window is drawn as a square with half-side equal to searchRadius
					// in pixels, centred on the tile.
					int pxThumb = (int)Math.Round(thisParent.searchRadius.Pixels);
					MarkGraph.DrawRectangle(legendPen, xMid - pxThumb, yMid - pxThumb, 2 * pxThumb, 2 * pxThumb);

					// In lower left corner, add the caption

					if (rectLegend.Width > 2)
					{
						// Clear out the area
						MarkGraph.FillRectangle(whiteBrush, rectLegend);

						// Draw first line and text
						MarkGraph.DrawLine(legendPen, 5, 8, 29, 8);
						MarkGraph.DrawString("Search Window", new Font("Arial", fontSize),
							new SolidBrush(legendPen.Color), new Point(30, 0));

					}
					legendPen.Dispose();

					includeCB.BackColor = bkgColor.Color;
					includeCB.Visible = true;
				}
				else if (captionType == ThumbCaptionType.Searched || captionType == ThumbCaptionType.Set)
				{

					MarkGraph.FillRectangle(bkgColor, rectText);
					// Do not reset the crosshair position

					if (captionType == ThumbCaptionType.Searched || captionType == ThumbCaptionType.Set)
						S = "Pattern mismatch: " +  Math.Round  (thisParent.controlMarks[RowUse, ColumnUse].SearchError,3).ToString();
					else
						S = T;
					fontSize = MaxFontSize(S, rectTextMiddle.Width - includeCB.Width, maxFontSize);

					MarkGraph.DrawString(S,
						new Font("Arial", fontSize),
						Brushes.Black, rectTextMiddle, justify);
					// Narrow tics draw a crosshair. The arms that a corner or tee mark lacks on a
					// side are left out, so the drawing matches the mark's shape.
					if (TheMark.TicWidth < 2)
					{
						MarkGraph.DrawRectangle(crosshairPen, xMid - 3, yMid - 3, 6, 6);
						bitmapWindowSized.SetPixel(xMid, yMid, thisParent.crosshairColor);
						if (TheMark.Type != MarkType.LeftTee && TheMark.Type != MarkType.TopLeftCorn && TheMark.Type != MarkType.BotLeftCorn)
							MarkGraph.DrawLine(crosshairPen, xMid - TICLTH, yMid, xMid - 3, yMid);
						if (TheMark.Type != MarkType.RightTee && TheMark.Type != MarkType.TopRightCorn && TheMark.Type != MarkType.BotRightCorn)
							MarkGraph.DrawLine(crosshairPen, xMid + 4, yMid, xMid + TICLTH, yMid);
						if (TheMark.Type != MarkType.TopTee && TheMark.Type != MarkType.TopLeftCorn && TheMark.Type != MarkType.TopRightCorn)
							MarkGraph.DrawLine(crosshairPen, xMid, yMid - TICLTH, xMid, yMid - 3);
						if (TheMark.Type != MarkType.BotTee && TheMark.Type != MarkType.BotLeftCorn && TheMark.Type != MarkType.BotRightCorn)
							MarkGraph.DrawLine(crosshairPen, xMid, yMid + 4, xMid, yMid + TICLTH);
					}
					else  // We are at a peninsula
					{
						// Sketch in the peaks of the mark
						int uImageThumb = TheMark.uImage - thisBoundingBoxCurrent.Left,
							vImageThumb = TheMark.vImage - thisBoundingBoxCurrent.Top;
						foreach (Point p in TheMark.BlackPoints)
						{
							if (uImageThumb + p.X >= 0 && uImageThumb + p.X < bitmapWindowSized.Width &&
								vImageThumb + p.Y >= 0 && vImageThumb + p.Y < bitmapWindowSized.Height)
								bitmapWindowSized.SetPixel(uImageThumb + p.X, vImageThumb + p.Y, crosshairPen.Color);

						}
					}
					// In lower left corner, add the caption
					if (rectLegend.Width > 2)
					{
						MarkGraph.FillRectangle(whiteBrush, rectLegend);
						// Draw first line and text
						MarkGraph.DrawLine(crosshairPen, 5, 8, 29, 8);
						if (captionType == ThumbCaptionType.Searched)
							S = "As found";
						else
							S = "As found or set";
						MarkGraph.DrawString(S, new Font("Arial", fontSize),
							new SolidBrush(crosshairPen.Color), new Point(30, 0));

					}
					includeCB.BackColor = bkgColor.Color;
					includeCB.Visible = true;
				}

				textColor.Dispose();
				bkgColor.Dispose();
				crosshairPen.Dispose();
				targetPen.Dispose();
				
				
				
			}	// if mark type == none
			// Outline the thumb box that has the focus
			if (thisHasFocus)
				MarkGraph.DrawRectangle(crossPen, 1, 1, thisWidth - 5, thisHeight - 5);
			crossPen.Dispose();
			whiteBrush.Dispose();
			blackBrush.Dispose();
			justify.Dispose();
			MarkGraph.Dispose();
			
			// Reset the bitmap as a background image; the one it replaces is no longer used.
			BackgroundImage = bitmapWindowSized ;
			if (previous != bitmapWindowSized)
				previous.Dispose();
			
		}
		/// <summary>
		/// Used for optimal font fit to bit map into textboxes. Since Imaging.PixelFormat.Format16bppGrayscale
		/// Does not work with the String.measureString command, turn it back into 24bpp image simply by setting
		/// the r,g, and b values equal to the new pixel format.
		/// </summary> 
		/// <param name="S"></param>
		/// <param name="BoxWidth"></param>
		/// <param name="MaxFontSize"></param>
		/// <returns></returns>
		public int MaxFontSize (string S, int BoxWidth, int MaxFontSize )
		{
			int fontSize= MaxFontSize;
			// The scratch 1 by 1 bitmap exists only to get a Graphics for measuring. The rendering
			// hint matches the one used when drawing, so the measured widths agree with the drawn
			// text.
			Bitmap scratch = new Bitmap(1,1);
			Graphics g = Graphics.FromImage(scratch);
            
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			SizeF stringSize;
			using (Font font = new Font("Arial", fontSize))
				stringSize = g.MeasureString(S, font,200);

			// The size shrinks one point at a time until the text fits, but never below 1. Text
			// too wide even at size 1 is returned at 1 and clipped.
			while ( stringSize.Width> BoxWidth && fontSize >1)
			{
				fontSize--;
				using (Font font = new Font("Arial", fontSize))
					stringSize = g.MeasureString(S, font,200);

			}
			g.Dispose();
			scratch.Dispose();
			return fontSize;
		}

		/// <summary>
		/// Called by ThumbBoxRedraw and ControlForm loop to establish defaults for initial bitmap
		/// </summary>
		public void Redraw()
		{
			if (!thisBoundingBoxCurrent.IsEmpty)
			{
				// Exceptions thrown while composing or refreshing the tile are swallowed, leaving
				// the previous image on screen.
				try { 
					PanMapSquare(); 
					Refresh(); 
				}
				catch { }
			}

		}
		/// <summary>
		/// The field order blue, green, red follows the in-memory byte order of a 24bpp GDI+
		/// bitmap; reordering the fields would swap channels in every pixel read through PixelAt.
		/// </summary>
		public struct Pixel
		{
			public byte blue, green, red;
			
		}
		public unsafe Pixel * PixelAt(int x, int y)
		{
			
			// The stride is bitmapWidth, not the locked BitmapData's own stride, so the two must
			// agree. For a 200-pixel-wide 24bpp image the row is 200*3 = 600 bytes, already a
			// multiple of 4; a 201-pixel row is 603 bytes, rounded up to 604.
			return (Pixel *)(pBase + y * bitmapWidth + x*sizeof (Pixel));
		}
		public unsafe byte * pBase = null;

		public unsafe void LockBitmap()
		{
		
			GraphicsUnit  unit = GraphicsUnit.Pixel;
	
			RectangleF boundsF = bitmapWindowSized.GetBounds(ref unit) ;
			Rectangle bounds = new Rectangle((int)(boundsF.X),(int)(boundsF.Y),(int)(boundsF.Width),(int)(boundsF.Height));
			
			bitmapWidth = ((int)(boundsF.Width)) * sizeof (Pixel); // had to use sizeof because csc command line just does not work interdependently with the ide
			// GDI+ pads each locked row to a 4-byte boundary, so the computed stride rounds up.
			// For example 5 pixels * 3 bytes = 15 becomes 4*(15/4+1) = 16.
			if ((bitmapWidth % 4 )!= 0)
				bitmapWidth = 4 * (bitmapWidth / 4 + 1);
			// The lock asks for Format24bppRgb, so each Pixel is three bytes in blue, green, red
			// order, matching the field order of the Pixel struct.
			bitmapData = bitmapWindowSized.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			pBase = (byte *)bitmapData.Scan0.ToPointer();
		}
		public unsafe void  UnlockBitmap()
		{
		
			bitmapWindowSized.UnlockBits(bitmapData);
			bitmapData = null;
			pBase = null;
		}

		public Point PixelSize
		{
			get
			{
				GraphicsUnit unit = GraphicsUnit.Pixel;
				RectangleF boundsF = bitmapWindowSized.GetBounds(ref unit);
				return new Point((int)(boundsF.Width), (int)(boundsF.Height));
			}
		}

		/// <summary>
		/// It only locks and walks pixels when the bitmap is at least thisWidth by thisHeight, so
		/// the loops stay inside the locked rows. A missing or smaller bitmap is replaced by a gray
		/// one of the box size.
		/// </summary>
		public unsafe void  MakeGrayscale()
		{
			if (bitmapWindowSized == null || bitmapWindowSized.Width < thisWidth || bitmapWindowSized.Height < thisHeight)
			{
				bitmapWindowSized = new Bitmap(thisWidth, thisHeight);
				
				using (Graphics G = Graphics.FromImage(bitmapWindowSized))
				{
					G.FillRectangle(Brushes.Gray, 0, 0, thisWidth, thisHeight);
				}

			}
			else
			{
				LockBitmap();
				for (int y = 0; y < thisHeight; y++)
				{
					for (int x = 0; x < thisWidth; x++)
					{
						Pixel *px;
						px = PixelAt(x, y);

						// The sum of three bytes is at most 765, computed in int, so dividing by 3
						// keeps the average within a byte. For example (200+100+30)/3 = 110.
						byte gray = (byte)((px->red + px->green + px->blue) / 3);
						px->red = gray;
						px->green = gray;
						px->blue = gray;
					}

				}
				// Every LockBitmap must be paired with UnlockBitmap before the bitmap is drawn or
				// used again. Returning early between the two would leave it locked.
				UnlockBitmap();
			}
		}

		/// <summary>
		/// Moves the current tile with the arrow keys by 1 pixel, or by 10 pixels with Shift held.
		/// Restricts tile movements to the bitmap edges.
		/// </summary>
		private void ThumbBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Up adds to Y, and Right subtracts from X. Like mouse dragging, the keys move the
			// image under a fixed crosshair, not the box itself. Shift moves 10 pixels instead of
			// 1.
			if (e.KeyCode.ToString() == "Up")
			{
				if ((e.Modifiers & Keys.Shift) == Keys.Shift )
				{
					if (!AdjustBoundingBox(0, 10))
						return;

					PanMapSquare();
				}
				else
				{
					if (!AdjustBoundingBox(0, 1))
						return;

					PanMapSquare();
				}

				PTuvval S = (thisParent.controlMarks[thisRow, thisColumn].MatchPattern( thisBoundingBoxCurrent.X + bitmapWindowSized.Width / 2, thisBoundingBoxCurrent.Y + bitmapWindowSized.Height / 2, 0, thisParent.scanFile, ""));
				thisParent.controlMarks[thisRow, thisColumn].SearchError = S.value;
				Redraw();
			}
			else if (e.KeyCode .ToString() == "Down")
			{
				if ((e.Modifiers & Keys.Shift)== Keys.Shift)
				{
					if (!AdjustBoundingBox(0, -10))
						return;

					PanMapSquare();
				}
				else
				{
					if (!AdjustBoundingBox(0, -1))
						return;

					PanMapSquare();
				}
				PTuvval S =  (thisParent.controlMarks[thisRow, thisColumn].MatchPattern( thisBoundingBoxCurrent.X + bitmapWindowSized.Width / 2, thisBoundingBoxCurrent.Y + bitmapWindowSized.Height / 2,0, thisParent.scanFile, ""));
				thisParent.controlMarks[thisRow, thisColumn].SearchError = S.value;
				Redraw();
			}
			else if (e.KeyCode == Keys.Left)
			{
				if ((e.Modifiers & Keys.Shift)== Keys.Shift)
				{
					if (!AdjustBoundingBox(10, 0))
						return;

					PanMapSquare();
				}
				else
				{
					if (!AdjustBoundingBox(1, 0))
						return;

					PanMapSquare();
				}
				PTuvval S =  (thisParent.controlMarks[thisRow, thisColumn].MatchPattern( thisBoundingBoxCurrent.X + bitmapWindowSized.Width / 2, thisBoundingBoxCurrent.Y + bitmapWindowSized.Height / 2, 0,thisParent.scanFile, ""));
				thisParent.controlMarks[thisRow, thisColumn].SearchError = S.value;
				Redraw();
			}
			else if (e.KeyCode == Keys.Right)
			{
				if ((e.Modifiers & Keys.Shift)==Keys.Shift)
				{
					if (!AdjustBoundingBox(-10, 0))
						return;

					PanMapSquare();
				}
				else
				{
					if (!AdjustBoundingBox(-1, 0))
						return;

					PanMapSquare();
				}
				PTuvval S =  (thisParent.controlMarks[thisRow, thisColumn].MatchPattern( thisBoundingBoxCurrent.X + bitmapWindowSized.Width / 2, thisBoundingBoxCurrent.Y + bitmapWindowSized.Height / 2,0, thisParent.scanFile, ""));
				thisParent.controlMarks[thisRow, thisColumn].SearchError = S.value;
				Redraw();
			}
		}




		private void ThumbBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Marking every key press as handled stops character input from being processed
			// further while the tile has focus.
			e.Handled = true;
		}

		private void ThumbBox_KeyUp(object sender, KeyEventArgs e)
		{
			mousePressed = false;
			if (IsCorner())
				thisParent.BTN_FindWindows.Enabled = true;
			// Releasing any key sets the caption to Set and repeats the pattern match, even for
			// keys that did not move the tile.
			captionType = ThumbCaptionType.Set;
			PTuvval S =  (thisParent.controlMarks[thisRow, thisColumn].MatchPattern( thisBoundingBoxCurrent.X + bitmapWindowSized.Width / 2, thisBoundingBoxCurrent.Y + bitmapWindowSized.Height / 2, 0, thisParent.scanFile, ""));
			thisParent.controlMarks[thisRow, thisColumn].SearchError = S.value;
			Redraw();
			e.Handled = true;
		}

		protected override void OnLostFocus (EventArgs e)
		{
			thisHasFocus = false;
			Redraw();
		}



	}
}
