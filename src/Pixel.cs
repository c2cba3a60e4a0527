/*
 * Holds one color as three bytes, declared blue, green, red.
 */
namespace QUADG
{
    public struct Pixel
    {
        public byte blue;
        public byte green;
        public byte red;
    }
}
