using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace QUADG
{
    public sealed class CMark
    {
        private int maxWidth = 11;            // With the way its implemented, even numbers might give weird results
        private bool wantSparseTemplate = true;
        public bool excludeFromFit =false;
        private MarkType type = MarkType.None;

        //values
        public int uImage, vImage;
        public double uHat, vHat;       // where we found the mark (or tried)
        public double uHatCV, vHatCV;   // by cross validation
        public double uGeoRef, vGeoRef; // where the image geo-referencing function says the mark should be
        public double lonTrue, latTrue; // where the image says the mark is really at
        public double lonHat, latHat;   // where we calculated the mark should be
        public double xTrue, yTrue;  // map coordinates corresponding to the geodetic coordinates
        public double xHat, yHat;    // map coordinates corresponding to the geodetic coordinates
                //editable values
        private int ticLength = 25;
        private int ticWidth = 1;
        private Color collarColor;    // Body color surrounding mark, usually white or black
        private int lineThickness = 2;
        private bool allBlack = false;       // If all the mark's pixels are black, then we can skip some calculations checking for colors, just count intensities
        private bool ignoreCollarColor = false;      // ignore the mark's collar color; only check black pixels
        private double searchError = 0;
        private double maxError = 0;    // Added for the Match_Pattern calculation
        private List<Point> blackPoints;// list of the black pixels that need to be antialiased
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct Pixel { public byte blue, green, red; }
        private int xmin, xmax, ymin, ymax;
        /// <summary>
        /// Valid only between LockBitmap and UnlockBitmap. Outside that window it is null, and
        /// every pixel read goes through it.
        /// </summary>
        private unsafe byte* pBase = null;    // needed later for most anything to do with bitmaps
        private int bitmapWidthBytes, bitmapWidth, bitmapHeight; // temporary storage during bitmap process
        private BitmapData bitmapData = null;
        private Bitmap bitmapProcess = new Bitmap(1, 1);
        public double GeoTiffError, LSFitError;
        private PTrgb[] pts;                    // array of structures, do it this way to make it easier to add tolerances and boldness
        private int npts;                       // total number of points
        private double angle;                   // angle of rotation, in degrees.
        private int edgeStart,
            edgeEnd, ticStart, ticEnd;         // start and ending values for the lines surrounding the mark

        /// <summary>
        /// Constructor to be called when setting up custom marks
        /// </summary>
        /// <param name="Type"></param>
        public unsafe CMark(MarkType Type)
        {
            type = Type;
            // A value of -1 marks a pixel position as not yet set. PixelError and PixelErrorCV
            // test for exactly -1 before computing.
            uHat = vHat = uHatCV = vHatCV = uGeoRef = vGeoRef = uImage = vImage = -1;
            // A value of -999 marks a geodetic position as unset. EarthError treats anything below
            // -360 as unset.
            lonTrue = latTrue = lonHat = latHat = -999;
            xTrue = xHat = yTrue = yHat = -1e20;
            wantSparseTemplate = false; // custom templates are what they are.
            ticWidth = 1;
            ticLength = 24;
            collarColor = Color.White;
            SetPoints();
        }
        /// <summary>
        /// Constructor to be called when setting up standard mark templates, or template matches using
        /// tolerances or boldness.
        /// </summary>
        /// <param name="Type">Type of mark (crosses, tees, etc)</param>
        /// <param name="TicLength">length of the marks, excluding the collar size</param>
        /// <param name="TicWidth">width of the marks</param>
        /// <param name="Collar_Color">Color surrounding the mark, usually white or black</param>
        /// <param name="IgnoreCollar">ignore the effect of the collar color, for example if its unclear whether the background is black or white, or maybe 128-grey</param>
        /// <param name="WantSparseTemplate">only test on the corners, edges and center of the mark.  Allows for template matches when antialiasing
        /// or when the center point is unclear, or when the marks are bolded.</param>
        public unsafe CMark(MarkType Type, int TicLength, int TicWidth, Color Collar_Color,
             bool IgnoreCollar, bool WantSparseTemplate)
        {
            type = Type;
            uHat = vHat = uHatCV = vHatCV = uGeoRef = vGeoRef = uImage = vImage = -1;
            lonTrue = latTrue = lonHat = latHat = -999;
            xTrue = xHat = yTrue = yHat = -1e20;
            ticLength = TicLength;
            ticStart = -ticLength;
            ticEnd = ticLength;
            // Widths are capped at maxWidth, so TicWidth 15 becomes 11.
            ticWidth = Math.Min(maxWidth, TicWidth);
            // These give the column offsets of the tic across its width, centred on 0. Width 3
            // gives -1..1. Width 4 gives -2..2, and the increment below moves that to -1..2, so
            // the tic stays exactly 4 columns wide.
            edgeStart = -(ticWidth / 2);
            edgeEnd = ticWidth / 2;
            if (ticWidth % 2 == 0)
            {
                edgeStart++;
            }
            collarColor = Collar_Color;
            ignoreCollarColor = IgnoreCollar;
            wantSparseTemplate = WantSparseTemplate;
            SetPoints();
        }

        /// <summary>
        /// This is the Euclidean distance in pixels between the expected image position and the
        /// found one. It returns -9999 while either position is still at its -1 sentinel. For
        /// example, (100,50) against (103,54) gives 5.
        /// </summary>
        public double PixelError
        {
            get
            {
                if (uImage == -1 || vImage == -1 ||
                    uHat == -1 || vHat == -1)
                {
                    return -9999;
                }

                return Math.Sqrt((uImage - uHat) * (uImage - uHat) + (vImage - vHat) * (vImage - vHat));
            }
        }

        /// <summary>
        /// This is the same distance as PixelError, but measured against the cross-validated
        /// position.
        /// </summary>
        public double PixelErrorCV
        {
            get
            {
                if (uImage == -1 || vImage == -1 ||
                    uHatCV == -1 || vHatCV == -1)
                {
                    return -9999;
                }

                return Math.Sqrt(((double)uImage - uHatCV) * ((double)uImage - uHatCV) + ((double)vImage - vHatCV) * ((double)vImage - vHatCV));
            }
        }

        public double SearchError
        {
            get { return searchError; }
            set { searchError = value; }
        }

        public double MaxError
        {
            get { return maxError; }
            // The setter ignores the value. maxError is always derived from the template points
            // when they are built.
            set { }
        }

        /// <summary>
        /// This is the ground distance in metres between the calculated and true geodetic
        /// positions. It uses the spherical law of cosines with an Earth radius of 6.371e6 m. It
        /// returns -999 while either the calculated lon/lat or the found pixel position is unset.
        /// </summary>
        public double EarthError
        {
            get
            {
                if (lonHat < -360 || latHat < -360 || uHat == -1 || vHat == -1)
                {
                    return -999;
                }
                return 6.371e6 * Math.Acos(Math.Sin(latHat * Math.PI / 180.0) * Math.Sin(latTrue * Math.PI / 180.0) +
                    Math.Cos(latHat * Math.PI / 180.0) * Math.Cos(latTrue * Math.PI / 180.0) * Math.Cos((lonHat - lonTrue) * Math.PI / 180.0));
            }
        }

        public void Reset_UV_values()
        {
            uHat = vHat = uHatCV = vHatCV = -1;
        }

        public List<Point> BlackPoints
        {
            get { return blackPoints; }
            set { }
        }

        /// <summary>
        /// Every template-shaping setter below re-runs SetPoints. That keeps pts, npts, the bounds
        /// and maxError consistent with the new setting.
        /// </summary>
        public Color CollarColor
        {
            get { return collarColor; }
            set { collarColor = value; SetPoints(); }
        }

        public bool SparseTemplate
        {
            get { return wantSparseTemplate; }
            set { wantSparseTemplate = value; SetPoints(); }
        }

        public bool IgnoreCollarColor
        {
            get { return ignoreCollarColor; }
            set { ignoreCollarColor = value; SetPoints(); }
        }

        public int LineThickness
        {
            get { return lineThickness; }
            set { lineThickness = value; SetPoints(); }
        }

        public int TicWidth
        {
            get { return ticWidth; }
            set
            {
                ticWidth = Math.Min(maxWidth, value);
                edgeStart = -(ticWidth / 2);
                edgeEnd = ticWidth / 2;
                if (ticWidth % 2 == 0)
                {
                    edgeStart++;
                }
                SetPoints();
            }
        }

        public int TicLength
        {
            get { return ticLength; }
            set { ticLength = value; ticStart = -ticLength; ticEnd = ticLength; SetPoints(); }
        }

        public double Angle
        {
            get { return angle; }
            set { angle = value; SetPoints(); }
        }

        public MarkType Type
        {
            get { return type; }
            set { type = value; SetPoints(); }
        }

        public int Xmax
        {
            get { return xmax; }
            set { }
        }

        public int Ymax
        {
            get { return ymax; }
            set { }
        }

        public int Xmin
        {
            get { return xmin; }
            set { }
        }

        public int Ymin
        {
            get { return ymin; }
            set { }
        }

        public bool jebSetMarkSizes(int NewTicLength, int NewTicWidth)
        {
            // The new sizes are applied only when the current tic length and width are both
            // positive. Otherwise the object is left unchanged and false is returned.
            if (TicLength > 0 && TicWidth > 0)
            {
                TicLength = NewTicLength;
                TicWidth = NewTicWidth;
                SetPoints();
                return true;
            }
            // else its not set for this mark object so don't do anything and return.
            return false;
        }
        
        /// <summary>
        /// Returns a pointer to the pixel at (x,y) in the locked bitmap. Rows are bitmapWidthBytes
        /// apart, and pixels within a row are 3 bytes apart. The result is meaningful only while
        /// the bitmap is locked, and no bounds check is made.
        /// </summary>
        public unsafe Pixel* PixelAt(int x, int y)
        {
            return (Pixel*)(pBase + y * bitmapWidthBytes + x * sizeof(Pixel));
        }

        /// <summary>
        /// Locks the bitmap as 24bpp so its pixels can be read through pBase.
        /// </summary>
        private unsafe void LockBitmap(Bitmap bmp)
        {
            GraphicsUnit unit = GraphicsUnit.Pixel;
            RectangleF boundsF = bmp.GetBounds(ref unit);
            Rectangle bounds = new Rectangle((int)boundsF.X, (int)boundsF.Y, (int)boundsF.Width, (int)boundsF.Height);
            // The stride computed here must match the 24bpp layout that LockBits produces. Rows
            // are padded up to a multiple of 4 bytes, so a 5-pixel row of 15 bytes becomes 16.
            bitmapWidthBytes = (int)boundsF.Width * sizeof(Pixel);
            bitmapWidth = (int)boundsF.Width;
            bitmapHeight = (int)boundsF.Height;
            // rows are padded to a multiple of 4 bytes
            if (bitmapWidthBytes % 4 != 0)
            {
                bitmapWidthBytes = 4 * (bitmapWidthBytes / 4 + 1);
            }
            bitmapData = bmp.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            pBase = (byte*)bitmapData.Scan0.ToPointer();
        }

        private unsafe void UnlockBitmap(Bitmap bmp)
        {
            bmp.UnlockBits(bitmapData);
            bitmapData = null;
            pBase = null;
        }

        /// <summary>
        /// Used after the panel has been clicked,
        /// to get the edge points to mark, CV check, fit, etc.
        /// </summary>
        /// <param name="Bmp">the sub-image we are working with</param>
        /// <param name="FileU0">used for the quad edge outputs in the log file</param>
        /// <param name="FileV0">used for the quad edge outputs in the log file</param>
        /// <param name="ResultsRootName">root name of the saved results files</param>
        /// <param name="QuadEdgeWidth">width of the edges</param>
        /// <returns></returns>
        public List<PTxyval> FindPossibleEdgePoints(Bitmap Bmp, int FileU0, int FileV0, string ResultsRootName, double InitialTol, int QuadEdgeWidth) // QuadEdgeWidth is ticWidth when not computing quad markings
        {
            // Scans an edge template along one axis of the sub-image and scores every position. It
            // then keeps local minima under a tolerance that rises in steps, and merges minima
            // that lie close together. When ResultsRootName is non-empty, the image and a text log
            // are saved under that root name.
            System.Diagnostics.Debug.WriteLine("bmp width is " + Bmp.Width.ToString() + ", including collar color (and edge width for the edge detector)");
            System.Diagnostics.Debug.WriteLine("bmp height is " + Bmp.Height.ToString() + ", including collar color");
            double InitialTolerance = InitialTol;
            bool stillLooking = true;
            int topEdge, botEdge, leftEdge, rightEdge, start_x, start_y;

            List<PTxyval> AllErrors = new List<PTxyval>();      // holds all the lines errors values
            List<PTxyval> PossiblePoints = new List<PTxyval>(); // holds all the filtered points from the lines errors
            StreamWriter outEdgeFile = null;
            string outstring;

            if (ResultsRootName != "")
            {
                Bmp.Save((ResultsRootName + ".png").Replace('\\', Path.DirectorySeparatorChar), ImageFormat.Png);
                outEdgeFile = new StreamWriter(ResultsRootName + ".txt");
            }
            // The bitmap must be locked before SetEdgePts runs. The edge template's length is
            // taken from bitmapWidth or bitmapHeight, which LockBitmap sets.
            LockBitmap(Bmp);
            SetEdgePts(QuadEdgeWidth);

            // Template offsets run from xmin..xmax and ymin..ymax, so these limits keep the whole
            // template inside the bitmap. For example, width 100 with xmin -5 and xmax 5 scans x
            // from 5 to 94.
            leftEdge = -xmin;
            rightEdge = (bitmapWidth - xmax - 1);
            topEdge = -ymin;
            botEdge = (bitmapHeight - ymax - 1);
            PTxyval temp;
            start_x = leftEdge;
            start_y = topEdge;
            // Top and bottom edges step through y at a fixed x. Left and right edges step through
            // x at a fixed y. In both cases the result is one score per row or column, in scan
            // order.
            if (type == MarkType.TopEdge || type == MarkType.BotEdge)
            {   // Horizontal Edge
                start_x = leftEdge;
                for (start_y = topEdge; start_y <= botEdge; start_y++)
                {
                    temp.x = start_x;
                    temp.y = start_y;
                    temp.value = CheckLocation(start_x, start_y);
                    AllErrors.Add(temp);
                    if (outEdgeFile != null)
                    {
                        outstring = string.Format("{0:d5} {1:d5} {2:f6},  file coords {3:d5} {4:d5}", start_x, start_y, temp.value, start_x + FileU0, start_y + FileV0);
                        outEdgeFile.WriteLine(outstring);
                    }
                }
            }
            else
            {   //vertical edge
                start_y = topEdge;
                for (start_x = leftEdge; start_x <= rightEdge; start_x++)
                {
                    temp.x = start_x;
                    temp.y = start_y;
                    temp.value = CheckLocation(start_x, start_y);
                    AllErrors.Add(temp);
                    if (outEdgeFile != null)
                    {
                        outstring = string.Format("{0:d5} {1:d5} {2:f6},  file coords {3:d5} {4:d5}", start_x, start_y, temp.value, start_x + FileU0, start_y + FileV0);
                        outEdgeFile.WriteLine(outstring);
                    }
                }
            }
            // All pixel reads are finished at this point. What follows works only on the stored
            // scores.
            UnlockBitmap(Bmp);
            // tolerance is limited, otherwise its quite slow without returning much
            while (stillLooking && InitialTolerance < 0.76)
            {
                // Only interior entries are tested, because each one needs a neighbour on both
                // sides. The first and last scan positions can never be reported.
                for (int ii = 1; ii < (AllErrors.Count - 1); ii++)
                {
                    if (AllErrors[ii].value < InitialTolerance &&
                    AllErrors[ii].value <= AllErrors[ii - 1].value &&
                    AllErrors[ii].value <= AllErrors[ii + 1].value)
                    {
                        PossiblePoints.Add(AllErrors[ii]);
                        if (outEdgeFile != null)
                        {
                            outstring = string.Format("possible edge at ({0:d5},{1:d5}) ({2:d5},{3:d5}) error is {4:f6}", AllErrors[ii].x, AllErrors[ii].y, AllErrors[ii].x + FileU0, AllErrors[ii].y + FileV0, AllErrors[ii].value);
                            outEdgeFile.WriteLine(outstring);
                        }
                        // Once one pass finds any minima, no further passes run. PossiblePoints
                        // therefore stays in scan order and holds the results of a single
                        // tolerance.
                        stillLooking = false;
                    }
                }
                InitialTolerance += .1;
            }
            List<PTxyval> FinalPoints = new List<PTxyval>();
            if (PossiblePoints.Count > 0)
            {
                // Minima within 3*ticWidth of the last kept point are merged into it, keeping the
                // lower error. With ticWidth 2, points at x=10, 14 and 17 collapse into one, while
                // x=20 starts a new one.
                FinalPoints.Add(PossiblePoints[0]);
                foreach (PTxyval pt in PossiblePoints)
                {
                    if (type == MarkType.LeftEdge || type == MarkType.RightEdge)
                    {
                        if ((pt.x - FinalPoints.Last().x) > 3 * ticWidth)
                        {
                            FinalPoints.Add(pt);
                        }
                        else
                        {
                            if (pt.value < FinalPoints.Last<PTxyval>().value)
                            {
                                FinalPoints[FinalPoints.Count - 1] = pt;
                            }
                        }
                    }
                    else
                    {
                        if ((pt.y - FinalPoints.Last().y) > (3 * ticWidth))
                        {
                            FinalPoints.Add(pt);
                        }
                        else
                        {
                            if (pt.value < FinalPoints.Last().value)
                            {
                                FinalPoints[FinalPoints.Count - 1] = pt;
                            }
                        }
                    }
                }
            }
            if (outEdgeFile != null)
            {
                outEdgeFile.WriteLine("Reduced " + PossiblePoints.Count.ToString() + " to following " + FinalPoints.Count.ToString() + ":");
                foreach (PTxyval err in FinalPoints)
                {
                    outstring = string.Format("possible edge at ({0:d5},{1:d5}) ({2:d5},{3:d5}) error is {4:f6}", err.x, err.y, err.x + FileU0, err.y + FileV0, err.value);
                    outEdgeFile.WriteLine(outstring);
                }
                // The log file is only created, and so only closed, when a results root name was
                // given.
                outEdgeFile.Close();
            }
            return FinalPoints;
        }

        /// <summary>
        /// Match a template to the ImageFile, given its location in the image uvFile.
        /// First, we extract the rectangle around the U0 and V0 marker location to avoid repeated 
        /// image cropping (much quicker).
        /// </summary>
        /// <param name="U0"></param>
        /// <param name="V0"></param>
        /// <param name="SearchRadius"></param>
        /// <param name="IFile"></param>
        /// <param name="ResultsRootName">Results_File_Path with no extensions</param>
        /// <returns>PTuvval(u, v, value)</returns>
        public PTuvval MatchPattern(int U0, int V0, int SearchRadius, ImageFile IFile, string ResultsRootName)
        {
            // Searches a square of radius SearchRadius around (U0,V0) in the image file. It
            // returns the best position in file coordinates, together with its normalized error.
            double error, bestError;
            int start_u, end_u, start_v, end_v, best_u, best_v;
            // This sets how many best matches are kept for the optional log.
            int numResults = 50;
            double maxError = 1000;
            string outstring;
            StreamWriter outFile = null;
            PTxyval[] outResults = null;
            Bitmap sub;
            // start off very far off the mark, find the best match in the search radius

            // if we pass any edges in the Image File assume exactly at the edge (don't deal with negatives)
            start_u = U0 - SearchRadius + xmin;
            end_u = U0 + SearchRadius + xmax;
            start_v = V0 - SearchRadius + ymin;
            end_v = V0 + SearchRadius + ymax;

            int file_Left = Math.Max(start_u, 0);
            int file_Right = Math.Min(end_u, IFile.Width - 1);
            int file_Top = Math.Max(start_v, 0);
            int file_Bot = Math.Min(end_v, IFile.Height - 1);

            try
            {
                sub = IFile.ExtractRectangle(new Rectangle(file_Left, file_Top, file_Right - file_Left + 1, file_Bot - file_Top + 1));
            }
            catch
            {
                // If extraction fails, the result is (0,0) with error 1e20, so any caller
                // comparing errors ranks it last.
                return new PTuvval(0, 0, 1e20);
            }
            LockBitmap(sub);

            if (ResultsRootName != "")
            {
                sub.Save((ResultsRootName + ".png").Replace('\\', Path.DirectorySeparatorChar), ImageFormat.Png);
                outFile = new StreamWriter(ResultsRootName + ".txt");
                outResults = new PTxyval[numResults];
                for (int ii = 0; ii < numResults; ii++) // set upper limits for retaining within the range
                {
                    outResults[ii].value = maxError;
                }
            }

            // Any normalized error below 1001 will replace this starting value.
            bestError = maxError + 1;
            best_u = best_v = 0;

            // Loop indices are positions within the extracted sub-image. They are shifted back to
            // file coordinates by adding file_Left and file_Top when the result is built.
            for (int u = Math.Max(U0 - SearchRadius - file_Left, 0);
                u <= Math.Min(U0 + SearchRadius - file_Left, sub.Width - 1); u++)
            {
                for (int v = Math.Max(V0 - SearchRadius - file_Top, 0);
                    v <= Math.Min(V0 + SearchRadius - file_Top, sub.Height - 1); v++)
                {
                    error = CheckLocation(u, v);

                    // Each time, record the best match.
                    if (outFile != null)
                    {   // add results to a structure of best matches
                        Insert(outResults, u, v, error);
                    }
                    if (error < bestError)
                    {
                        best_u = u;
                        best_v = v;
                        bestError = error;
                    }
                }
            }
            UnlockBitmap(sub);
            sub.Dispose();

            if (outFile != null)
            {   // look at all the results and output them to file
                for (int ii = 0; ii < outResults.Length; ii++)
                {
                    // Unused slots still hold the 1000 sentinel. Reaching one means the rest of
                    // the array is empty too.
                    if (outResults[ii].value >= maxError)
                    {
                        break;
                    }
                    outstring = string.Format("{0:d5} {1:d5} {2:f6}  {3:d5} {4:d5} {5:f6}",
                    outResults[ii].x, outResults[ii].y, outResults[ii].value, outResults[ii].x + file_Left, outResults[ii].y + file_Top, outResults[ii].value);
                    outFile.WriteLine(outstring);
                }
                outFile.Close();
            }

            PTuvval Result;
            Result.U = best_u + file_Left;
            Result.V = best_v + file_Top;
            Result.value = bestError;
            return Result;
        }

        /// <summary>
        /// Match a template to the given sub-image, searching every position
        /// where the whole template fits.
        /// </summary>
        /// <param name="Bmp"> 
        /// The rectangular sub-image around the actual barcode location.
        /// </param> 
        /// <param name="ResultsRootName">this is the root name of the results_file_path name with no extensions</param>
        /// <returns>PTuvval(u, v, value)</returns>
        public PTuvval MatchPattern(Bitmap Bmp, string ResultsRootName)
        {
            // Scores every position in Bmp where the whole template fits. The returned coordinates
            // are relative to Bmp. If the template cannot fit anywhere, the result stays (0,0)
            // with error 1e20.
            double error, bestError;
            int startX, endX, startY, endY, bestX, bestY;
            int numResults = 50;
            double maxError = 1000;
            string outstring;
            StreamWriter outFile = null;
            PTxyval[] outResults = null;
            LockBitmap(Bmp);

            if (ResultsRootName != "")
            {
                Bmp.Save((ResultsRootName + ".png").Replace('\\', Path.DirectorySeparatorChar), ImageFormat.Png);
                outFile = new StreamWriter(ResultsRootName + ".txt");
                outResults = new PTxyval[numResults];
                for (int ii = 0; ii < numResults; ii++) // set upper limits for retaining within the range
                {
                    outResults[ii].value = maxError;
                }
            }

            bestError = 1e20;
            bestX = bestY = 0;
            startX = -xmin;
            endX = bitmapWidth - xmax - 1;
            startY = -ymin;
            endY = bitmapHeight - ymax - 1;

            for (int u_sub = startX; u_sub <= endX; u_sub++)
            {
                for (int v_sub = startY; v_sub <= endY; v_sub++)
                {
                    error = CheckLocation(u_sub, v_sub);
                    // Each time, record the best match.
                    if (outFile != null)  // add results to a structure of best matches
                    {
                        Insert(outResults, u_sub, v_sub, error);
                    }

                    if (error < bestError)
                    {
                        bestX = u_sub;
                        bestY = v_sub;
                        bestError = error;
                    }
                }
            }
            UnlockBitmap(Bmp);

            if (outFile != null) // look at all the results and output them to file
            {
                for (int ii = 0; ii < outResults.Length; ii++)
                {
                    if (outResults[ii].value >= maxError)
                    {
                        break;
                    }
                    outstring = string.Format("{0:d5} {1:d5} {2:f6}", outResults[ii].x, outResults[ii].y, outResults[ii].value);
                    outFile.WriteLine(outstring);
                }
                outFile.Close();
            }

            return new PTuvval(bestX, bestY, bestError);
        }

        /// <summary>
        /// Checks for points surrounding a given location based on the image's template and how well the Template matches image.
        ///  low value for error means better match + perfect template. 
        ///  smaller sum of blacks means closer to black.
        /// </summary>
        /// <param name="bmp">bitmap of the image which is getting cross correllated around, with the (0,0) location as this CMark's r=0, g=0, b=0 template piece.</param>
        /// <param name="x">The x location of the template's (0,0) relative to the image file's x coordinate.</param>
        /// <param name="y">The y location of the template's (0,0) relative to the image file's y coordinate.</param>
        /// <returns></returns>
        public double CheckLocation(Bitmap bmp, int x, int y)
        {
            // This overload locks and unlocks on every call. Scanning loops lock once and call the
            // private overload instead.
            LockBitmap(bmp);
            double error = CheckLocation(x, y);
            UnlockBitmap(bmp);
            return error;
        }

        /// <summary>
        /// Finds the error of a given location from the specified template appearance.
        ///  gets called by MatchPattern for each position in the sub-image that the template covers 
        /// </summary>
        /// <param name="x">x coordinate of the template position relative to the lockedBitmap</param> 
        /// <param name="y">y coordinate of the template position relative to the lockedBitmap</param>
        /// <returns></returns>
        private unsafe double CheckLocation(int x, int y)
        {
            int checkX, checkY;
            double error = 0;
            Pixel* p;
            // Scores the template at (x,y) as a sum of absolute channel differences divided by
            // maxError. A perfect match gives 0. Template points that fall outside the bitmap add
            // nothing.
            if (allBlack) // faster to handle checking for all blacks seperately because it skips the colorCollar checking.
            {
                for (int ii = 0; ii < npts; ii++)
                {
                    checkX = x + pts[ii].x;
                    checkY = y + pts[ii].y;
                    if (checkX >= 0 && checkX < bitmapWidth && checkY >= 0 && checkY < bitmapHeight)
                    {
                        // For all-black templates the expected value is 0 in every channel, so the
                        // pixel's channel sum is the error itself. An all-white pixel adds 765.
                        p = (Pixel*)(pBase + checkY * bitmapWidthBytes + checkX * sizeof(Pixel));
                        error += p->blue + p->green + p->red;
                    }
                }
            }
            else // at least one color is non-zero...
            {
                for (int ii = 0; ii < npts; ii++)
                {
                    checkX = x + pts[ii].x;
                    checkY = y + pts[ii].y;
                    if (checkX >= 0 && checkX < bitmapWidth && checkY >= 0 && checkY < bitmapHeight)
                    {
                        p = (Pixel*)(pBase + checkY * bitmapWidthBytes + checkX * sizeof(Pixel));
                        error += Math.Abs(p->blue - pts[ii].b) + Math.Abs(p->green - pts[ii].g) + Math.Abs(p->red - pts[ii].r);
                    }
                }
            }
            // maxError is the worst possible sum over all points. For an all-black cross it is 765
            // per point, so a fully white patch scores 1.0.
            return error / maxError;
        }

        /// <summary>
        /// Returns the RMS channel error scaled into 0..1. The squared sum is divided by 255², by
        /// npts and by 3 channels, through the final division by √3. For example, every channel off
        /// by 255 gives 1.0.
        /// </summary>
        private unsafe double CheckLocationMSE(int x, int y)
        {
            int checkX, checkY;
            double MSE = 0.0;
            Pixel* p;
            for (int ii = 0; ii < npts; ii++)
            {
                checkX = x + pts[ii].x;
                checkY = y + pts[ii].y;
                if (checkX >= 0 && checkX < bitmapWidth && checkY >= 0 && checkY < bitmapHeight)
                {
                    p = (Pixel*)(pBase + checkY * bitmapWidthBytes + checkX * sizeof(Pixel));
                    MSE += (p->red - pts[ii].r) * (p->red - pts[ii].r) + (p->green - pts[ii].g) * (p->green - pts[ii].g) + (p->blue - pts[ii].b) * (p->blue - pts[ii].b);
                }
            }
            return Math.Sqrt(MSE / 255.0 / 255.0 / (double)npts) / Math.Sqrt(3);
        }

        /// <summary>
        /// insert into a sorted array of structures at the ii-th position.
        /// </summary>
        /// <param name="PTxyvals"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Value"></param>
        /// <returns>new sorted array with (X,Y,value) at its ii-th entry.</returns>
        private PTxyval[] Insert(PTxyval[] PTxyvals, int X, int Y, double Value)
        {
            // Keeps the array sorted by ascending value and works in place. The new entry goes
            // before the first strictly larger value, so ties go after existing entries. The last
            // entry falls off the end. A value not below any entry is dropped.
            for (int ii = 0; ii < PTxyvals.Length; ii++)
            {
                if (Value < PTxyvals[ii].value)
                {
                    for (int jj = PTxyvals.Length - 1; jj > ii; jj--)
                        PTxyvals[jj] = PTxyvals[jj - 1];
                    PTxyvals[ii].x = X;
                    PTxyvals[ii].y = Y;
                    PTxyvals[ii].value = Value;
                    break;
                }
                // else go to the ii+1-th value.
            }
            return PTxyvals;
        }

        #region setPointsAndMark_N_Location
        /// <summary>
        /// Edge marks are not set up here; their points depend on the bitmap size
        /// and are created when the edges are searched.
        /// </summary>
        private void SetPoints()
        {
            npts = 0;
            // None and the edge types leave npts at 0 here. Edge points are built later from the
            // bitmap size by SetEdgePts.
            if (type == MarkType.None)
            {
                return;
            }
            if (type == MarkType.RightEdge || type == MarkType.LeftEdge ||
                type == MarkType.BotEdge || type == MarkType.TopEdge)
            {
                return;
            }
            if (type == MarkType.Custom)
            {
                SetCustomPts();
                return;
            }
            SetStdPoints();
        }

        /// <summary>
        ///  Rotates the template points by Theta degrees about the mark's center.
        /// </summary>
        public void AddRotation(double Theta)
        {
            // Rotation is counter-clockwise in x/y for positive Theta, and each result is rounded
            // to whole pixels. For example, 90° maps (3,0) to (0,3). The bounds are not recomputed
            // here, so callers must refresh xmin..ymax afterwards.
            if (npts < 1 || Theta == 0)
                return;
            int tempX;
            double cosTheta, sinTheta;

            cosTheta = Math.Cos(Theta * Math.PI / 180.0);
            sinTheta = Math.Sin(Theta * Math.PI / 180.0);
            for (int ii = 0; ii < npts; ii++)
            {
                // The new x is held in tempX because the new y must still use the old x.
                tempX = (int)Math.Round(pts[ii].x * cosTheta - pts[ii].y * sinTheta);
                pts[ii].y = (int)Math.Round(pts[ii].x * sinTheta + pts[ii].y * cosTheta);
                pts[ii].x = tempX;
            }
        }

        private void SetCustomPts()
        {
            xmax = 0;
        }

        private void SetEdgePts(int QuadEdgeWidth)
        {
            // The collar sample sits 2+lineThickness pixels outside the tic. With the default
            // thickness of 2, it lies 4 columns beyond edgeStart.
            int offset = 2 + lineThickness;
            int limit;
            List<PTrgb> points = new List<PTrgb>();
            if (type == MarkType.TopEdge || type == MarkType.BotEdge)
            {
                limit = bitmapWidth;
            }
            else
            {
                limit = bitmapHeight;
            }
            if (ignoreCollarColor)
            {
                allBlack = true;
            }
            allBlack = false;

            npts = 0;
            maxError = 0;
            int j;
            int quadEdgeStart = -(QuadEdgeWidth / 2);
            int quadEdgeEnd = QuadEdgeWidth / 2;
            if (QuadEdgeWidth % 2 == 0)
            {
                quadEdgeStart++;
            }
            // The template spans the scanned dimension minus 2 pixels at each end. A 100-pixel
            // height gives rows -48..47.
            for (int i = -limit / 2 + 2; i < limit / 2 - 2; i++)
            {
                // create the middle edge, could be black or white.
                for (j = quadEdgeStart; j <= quadEdgeEnd; j++)
                {
                    // A sparse template keeps only the two outer columns and the centre column of
                    // each row. This makes the score tolerant of bolded or antialiased lines.
                    if (!wantSparseTemplate || j == quadEdgeStart || j == 0 || j == quadEdgeEnd)
                    {
                        points.Add(new PTrgb { x = j, y = i, r = 0, g = 0, b = 0 });
                        maxError += 255 * 3; // for black marks.
                        npts++;
                    }
                }
                if (!ignoreCollarColor)
                {
                    points.Add(new PTrgb { x = edgeStart - offset, y = i, r = collarColor.R, g = collarColor.G, b = collarColor.B });
                    // This adds the per-channel worst case for a collar pixel. A channel above 128
                    // can be off by at most its own value, and a channel at or below 128 by at
                    // most 255 minus its value. For white, each channel adds 255.
                    if (collarColor.R > 128)
                    {
                        maxError += collarColor.R;
                    }
                    else
                    {
                        maxError += 255 - collarColor.R;
                    }
                    if (collarColor.G > 128)
                    {
                        maxError += collarColor.G;
                    }
                    else
                    {
                        maxError += 255 - collarColor.G;
                    }
                    if (collarColor.B > 128)
                    {
                        maxError += collarColor.B;
                    }
                    else
                    {
                        maxError += 255 - collarColor.B;
                    }
                    npts++;
                }
            }
            pts = points.ToArray();
            npts = pts.Count();
            if (type == MarkType.TopEdge)
            {
                // The base edge is vertical. These rotations orient it for the other edges before
                // any extra Angle is applied.
                AddRotation(90);
            }
            else if (type == MarkType.RightEdge)
            {
                AddRotation(180);
            }
            else if (type == MarkType.BotEdge)
            {
                AddRotation(-90);
            }
            if (Angle != 0)
            {
                AddRotation(Angle);
            }

            // The bounds start from opposite sentinels and are tightened over every point. With no
            // points they stay at ±10000.
            xmax = ymax = -10000;
            xmin = ymin = 10000;
            for (int ii = 0; ii < npts; ii++)
            {
                xmin = Math.Min(xmin, pts[ii].x);
                ymin = Math.Min(ymin, pts[ii].y);
                xmax = Math.Max(xmax, pts[ii].x);
                ymax = Math.Max(ymax, pts[ii].y);
            }
            // blackPoints lists the template's black offsets after rotation, for use when drawing
            // or antialiasing the mark.
            blackPoints = new List<Point>();
            foreach (PTrgb pt in pts)
            {
                if (pt.r == 0 && pt.g == 0 && pt.b == 0)
                {
                    blackPoints.Add(new Point(pt.x, pt.y));
                }
            }
        }

        private void SetStdPoints()
        {
            int offset = 2 + lineThickness;
            npts = 0;
            List<PTrgb> points = new List<PTrgb>();
            blackPoints = new List<Point>();
            // maxError accumulates 765 per black point plus the collar worst case for each collar
            // sample. This keeps CheckLocation's result within 0..1.
            maxError = 0; // maxError is computed once per mark because the tics don't change.
            // A tee is built as a vertical bar from ticStart to ticEnd plus a horizontal arm from
            // edgeStart to ticEnd. The base form points toward +x, and the other tees are
            // rotations of it.
            if (type == MarkType.LeftTee || type == MarkType.RightTee || type == MarkType.TopTee || type == MarkType.BotTee)
            {

                // Ignoring the collar leaves only black points, so the faster intensity-sum path
                // in CheckLocation applies.
                if (ignoreCollarColor)
                {
                    allBlack = true;
                }
                else
                {
                    allBlack = false;
                }

                for (int ii = ticStart; ii <= ticEnd; ii++)
                {
                    // create the middle tic, could be black or white.
                    for (int jj = edgeStart; jj <= edgeEnd; jj++)
                    {
                        if (!wantSparseTemplate || jj == edgeStart || jj == 0 || jj == edgeEnd)
                        {
                            points.Add(new PTrgb { x = jj, y = ii, r = 0, g = 0, b = 0 });
                            maxError += 255 * 3; // for black marks.
                            npts++;
                        }
                    }
                    if (!ignoreCollarColor)
                    {
                        // The collar samples run down the side of the bar opposite the arm.
                        points.Add(new PTrgb { x = edgeStart - offset, y = ii, r = collarColor.R, g = collarColor.G, b = collarColor.B });
                        if (collarColor.R > 128)
                        {
                            maxError += collarColor.R;
                        }
                        else
                        {
                            maxError += 255 - collarColor.R;
                        }
                        if (collarColor.G > 128)
                        {
                            maxError += collarColor.G;
                        }
                        else
                        {
                            maxError += 255 - collarColor.G;
                        }
                        if (collarColor.B > 128)
                        {
                            maxError += collarColor.B;
                        }
                        else
                        {
                            maxError += 255 - collarColor.B;
                        }
                        npts++;
                    }
                }
                for (int jj = edgeStart; jj <= ticEnd; jj++)
                {
                    // create the middle tic, could be black or white.
                    for (int ii = edgeStart; ii <= edgeEnd; ii++)
                    {
                        if (!wantSparseTemplate || ii == edgeStart || ii == 0 || ii == edgeEnd)
                        {
                            points.Add(new PTrgb { x = jj, y = ii, r = 0, g = 0, b = 0 });
                            maxError += 255 * 3; // for black marks.
                            npts++;
                        }
                    }
                }
                pts = points.ToArray();
                npts = pts.Count();
                if (type == MarkType.RightTee)
                {
                    AddRotation(180);
                }
                else if ((type == MarkType.TopTee))
                {
                    AddRotation(90);
                }
                else if (type == MarkType.BotTee)
                {
                    AddRotation(-90);
                }
            }
            else if (type == MarkType.BotLeftCorn || type == MarkType.TopLeftCorn || type == MarkType.BotRightCorn || type == MarkType.TopRightCorn)
            {

                if (ignoreCollarColor)
                {
                    allBlack = true;
                }
                else
                {
                    allBlack = false;
                }

                // A corner is a horizontal arm along +x with its collar below, joined to a
                // vertical arm from ticStart with its collar to the left. The other corners are
                // rotations of it.
                for (int jj = edgeStart; jj <= ticEnd; jj++)
                {
                    // create the middle tic, could be black or white.
                    for (int ii = edgeStart; ii <= edgeEnd; ii++)
                    {
                        if (!wantSparseTemplate || ii == edgeStart || ii == 0 || ii == edgeEnd)
                        {
                            points.Add(new PTrgb { x = jj, y = ii, r = 0, g = 0, b = 0 });
                            maxError += 255 * 3; // for black marks.
                            npts++;
                        }
                    }
                    if (!ignoreCollarColor)
                    {
                        points.Add(new PTrgb { x = jj, y = edgeEnd + offset, r = collarColor.R, g = collarColor.G, b = collarColor.B });
                        if (collarColor.R > 128)
                        {
                            maxError += collarColor.R;
                        }
                        else
                        {
                            maxError += 255 - collarColor.R;
                        }
                        if (collarColor.G > 128)
                        {
                            maxError += collarColor.G;
                        }
                        else
                        {
                            maxError += 255 - collarColor.G;
                        }
                        if (collarColor.B > 128)
                        {
                            maxError += collarColor.B;
                        }
                        else
                        {
                            maxError += 255 - collarColor.B;
                        }
                        npts++;
                    }
                }
                for (int ii = ticStart; ii <= edgeEnd; ii++)
                {
                    // create the middle tic, could be black or white.
                    for (int jj = edgeStart; jj <= edgeEnd; jj++)
                    {
                        if (!wantSparseTemplate || jj == edgeStart || jj == 0 || jj == edgeEnd)
                        {
                            points.Add(new PTrgb { x = jj, y = ii, r = 0, g = 0, b = 0 });
                            maxError += 255 * 3; // for black marks.
                            npts++;
                        }
                    }
                    if (!ignoreCollarColor)
                    {
                        points.Add(new PTrgb { x = edgeStart - offset, y = ii, r = collarColor.R, g = collarColor.G, b = collarColor.B });
                        if (collarColor.R > 128)
                        {
                            maxError += collarColor.R;
                        }
                        else
                        {
                            maxError += 255 - collarColor.R;
                        }
                        if (collarColor.G > 128)
                        {
                            maxError += collarColor.G;
                        }
                        else
                        {
                            maxError += 255 - collarColor.G;
                        }
                        if (collarColor.B > 128)
                        {
                            maxError += collarColor.B;
                        }
                        else
                        {
                            maxError += 255 - collarColor.B;
                        }
                        npts++;
                    }
                }
                pts = points.ToArray();
                npts = pts.Count();
                if (type == MarkType.TopLeftCorn)
                {
                    AddRotation(90);
                }
                else if (type == MarkType.TopRightCorn)
                {
                    AddRotation(180);
                }
                else if (type == MarkType.BotRightCorn)       // need to correct for clockwise rotations in addRotation()
                {                                            // added -90 to rotate clockwise...
                    AddRotation(-90);
                }
            }
            else
            {
                // Crosses, and any type not handled above, are all black with no collar samples,
                // so maxError is simply 765 per point. Points where the two bars overlap are added
                // twice and so count twice.
                allBlack = true;
                for (int ii = ticStart; ii <= ticEnd; ii++)
                {
                    // create the middle tic, could be black or white.
                    for (int jj = edgeStart; jj <= edgeEnd; jj++)
                    {
                        if (!wantSparseTemplate || jj == edgeStart || jj == 0 || jj == edgeEnd)
                        {
                            points.Add(new PTrgb { x = ii, y = jj, r = 0, g = 0, b = 0 });
                        }
                    }
                }
                for (int jj = ticStart; jj <= ticEnd; jj++)
                {
                    // create the middle tic, could be black or white.
                    for (int ii = edgeStart; ii <= edgeEnd; ii++)
                    {
                        if (!wantSparseTemplate || ii == edgeStart || ii == 0 || ii == edgeEnd)
                        {
                            points.Add(new PTrgb { x = ii, y = jj, r = 0, g = 0, b = 0 });
                        }
                    }
                }
                pts = points.ToArray();
                npts = pts.Count();
                maxError = 255 * 3 * npts; // for black marks.
            }
            // The user angle is applied after the type's own rotation, so it tilts the
            // already-oriented mark.
            if (Angle != 0)
            {
                AddRotation(Angle);

            }
            // The bounds are computed after all rotations. The scan limits in
            // FindPossibleEdgePoints and both MatchPattern overloads depend on them.
            xmax = ymax = -10000;
            xmin = ymin = 10000;
            for (int ii = 0; ii < npts; ii++)
            {
                xmin = Math.Min(xmin, pts[ii].x);
                ymin = Math.Min(ymin, pts[ii].y);
                xmax = Math.Max(xmax, pts[ii].x);
                ymax = Math.Max(ymax, pts[ii].y);
            }

            foreach (PTrgb pt in pts)
            {
                if (pt.r == 0 && pt.g == 0 && pt.b == 0)
                {
                    blackPoints.Add(new Point(pt.x, pt.y));
                }
            }
        }
        #endregion
    }

}
