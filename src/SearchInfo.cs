using System.Drawing;

namespace QUADG
{
    /// <summary>
    /// Records one mark search: its kind, where it lies, and the point found.
    /// </summary>
    public struct SearchInfo
    {
        public MarkType markType;
        public Rectangle imageRect;  // mark's pixel rectangle in the original image.
        public double searchRatio;   // final search for pixel match ran in how big of an area? (1.0 = entire quad)

        public PT ptFound;
    }
}
