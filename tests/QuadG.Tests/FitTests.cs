/*
 * Checks the coordinate fits: an Affine round trip, ExactFit's three-point mapping, and
 * FRM_MainForm's least-squares fits over control marks. SetMarks fills a 3 by 4 grid of CMark on
 * 1000 m spacing whose pixels come from a given mapping, rounded to whole pixels. A fit of
 * matching degree then reproduces every mark almost exactly. FitUV2XY is called with (-1, -1) and
 * with one mark's row and column, which the first-order test expects to be left out of the fit.
 */
using System;
using Xunit;

namespace QUADG.Tests
{
    public class FitTests
    {
        [Fact]
        public void AffineInverseUndoesForward()
        {
            Affine a = new Affine();
            a.AddTranslation(-500000, -4000000);
            a.AddScale(1e-4, 2e-4);
            a.AddRotation(30);
            a.Forward(512345.6, 4012345.6, out double r, out double s);
            // r differing from the input shows Forward changed the point, and Inverse must bring
            // it back to 6 decimals.
            a.Inverse(r, s, out double p, out double q);
            Assert.Equal(512345.6, p, 6);
            Assert.Equal(4012345.6, q, 6);
            Assert.NotEqual(512345.6, r, 0);
        }

        [Fact]
        public void ExactFitMapsItsReferencePointsOntoThemselves()
        {
            PointD[] pq = { new PointD(10, 20), new PointD(400, 30), new PointD(50, 600) };
            PointD[] rs = { new PointD(-117.5, 34.0), new PointD(-117.375, 34.01), new PointD(-117.49, 34.125) };
            for (int i = 0; i < 3; i++)
            {
                // Each of the three reference pixels must map onto its own ground point to 9
                // decimals.
                PointD got = ExactFit.PQ2RS(pq[0], pq[1], pq[2], rs[0], rs[1], rs[2], pq[i]);
                Assert.Equal(rs[i].x, got.x, 9);
                Assert.Equal(rs[i].y, got.y, 9);
            }
        }

        /// <summary>Marks on a 1000 m grid whose pixels come from map(x, y).</summary>
        static void SetMarks(FRM_MainForm form, Func<double, double, double[]> map)
        {
            form.totalThumbRows = 3;
            form.totalThumbColumns = 4;
            Ui.Set(form, "imageHeight", 6000);
            form.controlMarks = new CMark[3, 4];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 4; c++)
                {
                    CMark m = new CMark(MarkType.Plus);
                    m.xTrue = 1000.0 * c;
                    m.yTrue = 1000.0 * r;
                    double[] uv = map(m.xTrue, m.yTrue);
                    // Rounding loses nothing when the mapping gives whole pixels at every mark.
                    m.uImage = (int)Math.Round(uv[0]);
                    m.vImage = (int)Math.Round(uv[1]);
                    form.controlMarks[r, c] = m;
                }
        }

        [Fact]
        public void FirstOrderFitIsExactAndPredictsTheMarkLeftOut()
        {
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                // Whole pixels at each mark, e.g. x = 1000, y = 2000 gives u = 100 + 500 + 20 =
                // 620 and v = 5000 - 20 - 1000 = 3980.
                SetMarks(form, (x, y) => new[] { 100 + 0.5 * x + 0.01 * y, 5000 - 0.02 * x - 0.5 * y });
                form.degreeFit = 1;
                Assert.True(form.FitUV2XY(-1, -1) < 1e-6);

                // A mark found 10 pixels off does not pull a fit that leaves it out.
                form.controlMarks[1, 2].uImage += 10;
                form.FitUV2XY(1, 2);
                // The mark's error equals its 10-pixel shift and its uHat is the unshifted value,
                // so the fit did not use it.
                Assert.Equal(10.0, form.controlMarks[1, 2].LSFitError, 6);
                Assert.Equal(form.controlMarks[1, 2].uImage - 10, form.controlMarks[1, 2].uHat, 6);
            });
        }

        [Fact]
        public void SecondOrderFitFollowsACurvedScan()
        {
            Ui.Run(_ =>
            {
                FRM_MainForm form = Ui.MainForm();
                // At x = 3000, y = 2000: u = 100 + 1500 + 90 = 1690 and v = 5000 - 1000 + 60 =
                // 4060; a first-order fit misses these curved terms by more than a pixel.
                SetMarks(form, (x, y) => new[] { 100 + 0.5 * x + 1e-5 * x * x, 5000 - 0.5 * y + 1e-5 * x * y });
                form.degreeFit = 1;
                Assert.True(form.FitUV2XY(-1, -1) > 1.0);
                form.degreeFit = 2;
                Assert.True(form.FitUV2XY(-1, -1) < 1e-6);

                // Newton's inversion of the fit takes a mark's pixel back to its ground point.
                form.FitXY2UV();
                // The mark at row 2, column 3 sits at ground (3000, 2000).
                Assert.True(form.uv2xyNewton(form.controlMarks[2, 3].uImage, form.controlMarks[2, 3].vImage, out double x, out double y));
                Assert.Equal(3000.0, x, 3);
                Assert.Equal(2000.0, y, 3);
            });
        }
    }
}
