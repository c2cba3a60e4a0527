namespace QUADG
{
    /// <summary>
    /// A second-order fit between normalised ground and pixel coordinates: the origins and scales
    /// that normalise each side, and the coefficients a..f of the first output, g..l of the second.
    /// </summary>
    public class LSFitParms
    {
        public double x0, y0, xScale, yScale;
        public double u0, v0, uScale, vScale;
        public double a, b, c, d, e, f, g, h, i, j, k, l;
    }
}
