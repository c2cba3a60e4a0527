/*
 * Small value types carry integer and fractional XY points, sampled pixels with RGB or a scalar
 * score, and four-corner candidates scored in UV coordinates. PossibleQuad folds its corner scores
 * and geometric errors into one totalError, so candidates can be compared by a single number.
 * EdgeSeg puts two endpoints into a fixed order by the segment's dominant direction, then derives
 * a slope angle and a rounded midpoint from them. ScanState bundles three progress flags with a
 * two-dimensional grid of window positions.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using OSGeo.OSR;
using OSGeo.GDAL;
using System.Xml.Serialization;


namespace QUADG
{
    // XY structure to use for sampling the bull's eyes
    public struct PT
    {
        public int x; public int y;
        public PT(int X, int Y)
        {
            x = X;
            y = Y;
        }

    }
    // XY structure to use for locations that are more than integers
    public struct PointD
    {
        public double x; public double y;
        public PointD(double X, double Y)
        {
            x = X;
            y = Y;
        }

    }
    // XY and RGB values structure to use for sampling the bull's eyes
    public struct PTrgb
    {
        public int x; public int y; public int r; public int g; public int b;
        public PTrgb(int X, int Y, int R, int G, int B)
        {
            x = X;
            y = Y;
            r = R;
            g = G;
            b = B;
        }
    }
    /// <summary>
    /// Pixel location paired with a real-valued score; EdgeSeg's first constructor reads its x and
    /// y but discards the value.
    /// </summary>
    public struct PTxyval
    {
        public int x; public int y; public double value;
        public PTxyval(int X, int Y, double V)
        {
            x = X;
            y = Y;
            value = V;
        }
    }

    public struct PossibleQuad
    {
        public PTuvval p1;
        public PTuvval p2;
        public PTuvval p3;
        public PTuvval p4;
        public double sizeError;
        public double widthError;
        public double heightError;
        public double diagError;
        public double aspectError;
        public double matchError;
        public double totalError;
        public PossibleQuad(PTuvval pt1, PTuvval pt2, PTuvval pt3, PTuvval pt4, double SizeError, double WidthError, double HeightError, double AspectError, double DiagError)
        {
            p1 = pt1;
            p2 = pt2;
            p3 = pt3;
            p4 = pt4;
            sizeError = SizeError;
            widthError = WidthError;
            heightError = HeightError;
            aspectError = AspectError;
            diagError = DiagError;
            // Mean of the four corner values, e.g. values 2, 4, 6 and 8 give 5.
            matchError = (p1.value + p2.value + p3.value + p4.value) / 4.0;
            // Only size, diagonal and a tenth of the match error enter the total; width, height
            // and aspect errors are kept but not summed. With the values above, matchError 5 adds
            // 0.5.
            totalError = sizeError + diagError + (matchError / 10.0);
        }
    }

    /// <summary>
    /// Integer U and V coordinates with a score; PossibleQuad averages the scores of its four
    /// corners.
    /// </summary>
    public struct PTuvval
    {
        public int U; public int V; public double value;
        public PTuvval(int u, int v, double val)
        {
            U = u;
            V = v;
            value = val;
        }
    }
    public struct ScanState // Don't need to scan region, if you have already scanned it
    {
        public bool haveCorners;
        public bool haveWindows;
        public bool haveFit;
        public PT[,] windows; // Use arrays to save locations for scanning windows
        public ScanState(bool corn, bool win, bool fit, PT[,] w)
        {
            haveCorners = corn;
            haveWindows = win;
            haveFit = fit;
            windows = w;
        }
    }

    public struct EdgeSeg
    {
        public PT p1;
        public PT p2;
        public PT pMid;
        public double angle;
        public double searchError;
        public bool vertical;
        /// <summary>
        /// Orders the endpoints so p1 and p2 always mean the same end. For a mostly horizontal
        /// segment (|dx| &gt; |dy|), p1 is the left point. Otherwise, ties included, p1 is the
        /// point with the larger y.
        /// </summary>
        public EdgeSeg(PTxyval P1, PTxyval P2, double SearchError)
        {
            searchError = SearchError;
            if (Math.Abs(P1.x - P2.x) > Math.Abs(P1.y - P2.y))
            {
                vertical = false;
                if (P1.x < P2.x)
                {
                    p1.x = P1.x;
                    p1.y = P1.y;
                    p2.x = P2.x;
                    p2.y = P2.y;
                }
                else
                {
                    p2.x = P1.x;
                    p2.y = P1.y;
                    p1.x = P2.x;
                    p1.y = P2.y;
                }
            }
            else
            {
                vertical = true;
                if (P1.y < P2.y)
                {
                    p1.x = P2.x;
                    p1.y = P2.y;
                    p2.x = P1.x;
                    p2.y = P1.y;
                }
                else
                {
                    p1.x = P1.x;
                    p1.y = P1.y;
                    p2.x = P2.x;
                    p2.y = P2.y;
                }
            }
            // Coordinates are integers, so this is a nonzero dx test that avoids dividing by zero;
            // equal endpoints fall through to an angle of 0.
            if (Math.Abs(P1.x - P2.x) > 1e-10)
            {
                // Slope in degrees with the y difference negated, so a rise toward smaller y reads
                // as a positive angle; folding at -45 keeps results between -45 and 135. E.g. p1
                // (0,10) and p2 (-1,0) give atan(-10) ≈ -84.3, plus 180 is 95.7, while p2 (1,0)
                // gives 84.3.
                angle = Math.Atan((double)(p2.y - p1.y) / (double)(p1.x - p2.x)) * 180.0 / Math.PI;
                if (angle <= -45) angle += 180;
            }
            else if (Math.Abs(p1.y - p2.y) > 1e-10)
            {
                angle = 90.0;
            }
            else
            {
                angle = 0.0;
            }
            // Math.Round rounds halves to even, so x ends of 1 and 4 give a midpoint x of 2.
            pMid.x = (int)Math.Round(0.5 * (p1.x + p2.x));
            pMid.y = (int)Math.Round(0.5 * (p1.y + p2.y));
        }
        /// <summary>
        /// Same ordering, angle and midpoint rules as the PTxyval overload, but copying whole PT
        /// values.
        /// </summary>
        public EdgeSeg(PT P1, PT P2, double SearchError)
        {
            searchError = SearchError;
            if (Math.Abs(P1.x - P2.x) > Math.Abs(P1.y - P2.y))
            {
                vertical = false;
                if (P1.x < P2.x)
                {
                    p1 = P1;
                    p2 = P2;
                }
                else
                {
                    p2 = P1;
                    p1 = P2;
                }
            }
            else
            {
                vertical = true;
                if (P1.y < P2.y)
                {
                    p1 = P2;
                    p2 = P1;
                }
                else
                {
                    p1 = P1;
                    p2 = P2;
                }
            }
            if (Math.Abs(P1.x - P2.x) > 1e-10)
            {
                angle = Math.Atan((double)(p2.y - p1.y) / (double)(p1.x - p2.x)) * 180.0 / Math.PI;
                if (angle <= -45) angle += 180;
            }
            else if (Math.Abs(p1.y - p2.y) > 1e-10)
            {
                angle = 90.0;
            }
            else
            {
                angle = 0.0;
            }
            pMid.x = (int)Math.Round(0.5 * (p1.x + p2.x));
            pMid.y = (int)Math.Round(0.5 * (p1.y + p2.y));
        }
    }
}
