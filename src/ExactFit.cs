/*
 * Maps points between two planar coordinate systems using an affine transform fitted exactly to
 * three control-point pairs. UVatXY picks three of four pairs suited to the query point and passes
 * them to PQ2RS; the UV2XY overloads do the same fit directly for an integer query point. When the
 * three source points are nearly collinear, each solver shows a message box and returns the first
 * target point instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUADG {
    static class ExactFit {
        //==================================================================
        public static PointD UVatXY(PointD XYnew, PointD UV1, PointD UV2, PointD UV3, PointD UV4,
                                                  PointD XY1, PointD XY2, PointD XY3, PointD XY4) {
            PointD newxy;

            PointD XYa = XY1;
            PointD XYb = XY2;
            PointD XYc = XY3;
            PointD UVa = UV1;
            PointD UVb = UV2;
            PointD UVc = UV3;

            if (d(XYnew, XY1) > d(XYnew, XY4) && d(XYnew, XY1) >= d(XYnew, XY2) && d(XYnew, XY1) >= d(XYnew, XY3)) {
                XYa = XY4;
                UVa = UV4;
            } else if (d(XYnew, XY2) > d(XYnew, XY4) && d(XYnew, XY2) >= d(XYnew, XY3)) {
                XYb = XY4;
                UVb = UV4;
            } else if (d(XYnew, XY3) > d(XYnew, XY4)) {
                XYc = XY4;
                UVc = UV4;
            }

            newxy = PQ2RS(XYa, XYb, XYc, UVa, UVb, UVc, XYnew);
            return newxy;
        }
        //==================================================================
        private static double d(PointD A, PointD B) {
            return Math.Sqrt((A.x - B.x) * (A.x - B.x) + (A.y - B.y) * (A.y - B.y));
        }
        //==================================================================
        public static PointD PQ2RS(PointD PQ0, PointD PQ1, PointD PQ2, PointD RS0, PointD RS1, PointD RS2, PointD PQnew) {
            Mapack.Matrix A = new Mapack.Matrix(2, 2);
            Mapack.Matrix x;
            Mapack.Matrix b = new Mapack.Matrix(2, 2);
            double X = 0, Y = 0;

            A[0, 0] = PQ1.x - PQ0.x; A[0, 1] = PQ1.y - PQ0.y;
            A[1, 0] = PQ2.x - PQ0.x; A[1, 1] = PQ2.y - PQ0.y;

            // The threshold is absolute, so its meaning depends on coordinate scale; a near-zero
            // determinant means the three source points are close to collinear.
            if (Math.Abs(A.Determinant) < 0.000001) {
                MessageBox.Show(string.Format("Singular A in Ax=b. Determinant:  {0}", A.Determinant),
                                "Non-fatal Error in PQ2RS", MessageBoxButtons.OK);
                X = RS0.x;
                Y = RS0.y;
            } else {
                b[0, 0] = RS1.x - RS0.x; b[0, 1] = RS1.y - RS0.y;
                b[1, 0] = RS2.x - RS0.x; b[1, 1] = RS2.y - RS0.y;

                x = A.Solve(b);
                // The offset from PQ0 acts as a row vector times x: column 0 of x yields the X
                // change and column 1 the Y change.
                X = RS0.x + x[0, 0] * (PQnew.x - PQ0.x) + x[1, 0] * (PQnew.y - PQ0.y);
                Y = RS0.y + x[0, 1] * (PQnew.x - PQ0.x) + x[1, 1] * (PQnew.y - PQ0.y);
            }
            return new PointD(X, Y);
        }
        //==================================================================

        //==================================================================
        public static PointD UV2XY(PointD UV0, PointD UV1, PointD UV2, PointD XY0, PointD XY1, PointD XY2, Point UVnew) {
            Mapack.Matrix A = new Mapack.Matrix(2, 2);
            Mapack.Matrix x;
            Mapack.Matrix b = new Mapack.Matrix(2, 2);
            double X = 0, Y = 0;

            A[0, 0] = UV1.x - UV0.x; A[0, 1] = UV1.y - UV0.y;
            A[1, 0] = UV2.x - UV0.x; A[1, 1] = UV2.y - UV0.y;

            if (Math.Abs(A.Determinant) < 0.000001) {
                MessageBox.Show(string.Format("Singular A in Ax=b. Determinant:  {0}", A.Determinant),
                                "Non-fatal Error in LonLatGuesser", MessageBoxButtons.OK);
                X = XY0.x;
                Y = XY0.y;
            } else {
                b[0, 0] = XY1.x - XY0.x; b[0, 1] = XY1.y - XY0.y;
                b[1, 0] = XY2.x - XY0.x; b[1, 1] = XY2.y - XY0.y;

                x = A.Solve(b);
                X = XY0.x + x[0, 0] * (UVnew.X - UV0.x) + x[1, 0] * (UVnew.Y - UV0.y);
                Y = XY0.y + x[0, 1] * (UVnew.X - UV0.x) + x[1, 1] * (UVnew.Y - UV0.y);
            }
            return new PointD(X, Y);
        }
        //==================================================================
        public static PointD UV2XY(Point UV0, Point UV1, Point UV2, PointD XY0, PointD XY1, PointD XY2, Point UVnew) {
            Mapack.Matrix A = new Mapack.Matrix(2, 2);
            Mapack.Matrix x;
            Mapack.Matrix b = new Mapack.Matrix(2, 2);
            double X = 0, Y = 0;

            A[0, 0] = UV1.X - UV0.X; A[0, 1] = UV1.Y - UV0.Y;
            A[1, 0] = UV2.X - UV0.X; A[1, 1] = UV2.Y - UV0.Y;

            if (Math.Abs(A.Determinant) < 0.000001) {
                MessageBox.Show(string.Format("Singular A in Ax=b. Determinant:  {0}", A.Determinant),
                                "Non-fatal Error in LonLatGuesser", MessageBoxButtons.OK);
                X = XY0.x;
                Y = XY0.y;
            } else {
                b[0, 0] = XY1.x - XY0.x; b[0, 1] = XY1.y - XY0.y;
                b[1, 0] = XY2.x - XY0.x; b[1, 1] = XY2.y - XY0.y;

                x = A.Solve(b);
                X = XY0.x + x[0, 0] * (UVnew.X - UV0.X) + x[1, 0] * (UVnew.Y - UV0.Y);
                Y = XY0.y + x[0, 1] * (UVnew.X - UV0.X) + x[1, 1] * (UVnew.Y - UV0.Y);
            }
            return new PointD(X, Y);
        }
        //==================================================================
    }
}
