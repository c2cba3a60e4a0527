/*
 * Applies 3x3 convolution filters to System.Drawing bitmaps. Smooth and Sharpen change the given
 * bitmap in place, while the edge filters build and return new grayscale bitmaps. Each filter
 * loads its nine weights and Factor into the shared static fields and then calls Conv3x3, which
 * reads them, so the fields hold whatever the last filter set. EdgeX and EdgeY each produce a
 * Sobel gradient image that is inverted so edges show dark on white, and EdgeBoth combines the two
 * by summed squares.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace QUADG
{
    static class Convolve3x3
    {
        /// <summary>
        /// Kernel weights laid out as the 3x3 neighbourhood, plus the divisor and bias that Conv3x3
        /// applies to every weighted sum; the shown filters never change Offset, so it stays 0.
        /// </summary>
        static int TopLeft = 0, TopMid = 0, TopRight = 0, MidLeft = 0, Pixel = 1, MidRight = 0, BottomLeft = 0, BottomMid = 0, BottomRight = 0, Factor = 1, Offset = 0;
        #region Convolution

        /// <summary>
        /// Weighted blur: the centre counts 8, edge neighbours 5 and diagonals 3, and Factor is
        /// their total of 40, so a uniform area keeps its value (100*40/40 = 100).
        /// </summary>
        public static bool Smooth(Bitmap b)
        {
            TopLeft = 3; TopMid = 5; TopRight = 3;
            MidLeft = 5; Pixel = 8; MidRight = 5;
            BottomLeft = 3; BottomMid = 5; BottomRight = 3;
            Factor = TopLeft + TopMid + TopRight +
                      MidLeft + Pixel + MidRight +
                      BottomLeft + BottomMid + BottomRight;

            return Conv3x3(b, false);
        }

        public static Bitmap EdgeX(Bitmap b)
        {
            // The grayscale copy is what gets convolved, so b itself is left as it was and the
            // caller owns the returned bitmap.
            Bitmap temp = new Bitmap(b.Width, b.Height);
            for (int row = 0; row < b.Height; row++)
            {
                for (int col = 0; col < b.Width; col++)
                {
                    // GetBrightness is HSL lightness, (max+min)/2, so the colour (200,100,0) gives
                    // 0.392 and v = 100.
                    int v = (int)(255f * b.GetPixel(col, row).GetBrightness());
                    temp.SetPixel(col, row, Color.FromArgb(v, v, v));
                }
            }

            TopLeft = -1; TopMid = 0; TopRight = 1;
            MidLeft = -2; Pixel = 0; MidRight = 2;
            BottomLeft = -1; BottomMid = 0; BottomRight = 1;
            Factor = TopLeft + TopMid + TopRight +
                      MidLeft + Pixel + MidRight +
                      BottomLeft + BottomMid + BottomRight;

            // The Sobel weights sum to zero, which Conv3x3 refuses, so Factor is set to 1 and the
            // raw gradient is kept; with UseAbs a dark-to-light step and a light-to-dark step give
            // the same strength.
            Factor = 1;
            Conv3x3(temp, true);

            for (int row = 1; row < b.Height - 1; row++)
            {
                for (int col = 0; col < b.Width; col++)
                {
                    // Inverts the result so strong gradients turn dark; reading R alone is enough
                    // because the image went in gray.
                    int v = 255 - temp.GetPixel(col, row).R;
                    temp.SetPixel(col, row, Color.FromArgb(v, v, v));
                }
            }

            // Conv3x3 never writes the one-pixel frame, so the frame is painted white to match the
            // no-edge background.
            for (int col = 0; col < b.Width; col++)
            {
                temp.SetPixel(col, 0, Color.FromArgb(255, 255, 255));
                temp.SetPixel(col, temp.Height - 1, Color.FromArgb(255, 255, 255));
            }
            for (int row = 0; row < b.Height; row++)
            {
                temp.SetPixel(0, row, Color.FromArgb(255, 255, 255));
                temp.SetPixel(temp.Width - 1, row, Color.FromArgb(255, 255, 255));
            }
            return temp;
        }

        public static Bitmap EdgeY(Bitmap b)
        {

            Bitmap temp = new Bitmap(b.Width, b.Height);
            // Only interior pixels get the gray copy; the frame is painted white before
            // convolution, so those white values are what the first interior ring reads as
            // neighbours.
            for (int row = 1; row < b.Height - 1; row++)
            {
                for (int col = 1; col < b.Width - 1; col++)
                {
                    int v = (int)(255f * b.GetPixel(col, row).GetBrightness());
                    temp.SetPixel(col, row, Color.FromArgb(v, v, v));
                }
            }

            for (int col = 0; col < b.Width; col++)
            {
                temp.SetPixel(col, 0, Color.FromArgb(255, 255, 255));
                temp.SetPixel(col, temp.Height - 1, Color.FromArgb(255, 255, 255));
            }
            for (int row = 0; row < b.Height; row++)
            {
                temp.SetPixel(0, row, Color.FromArgb(255, 255, 255));
                temp.SetPixel(temp.Width - 1, row, Color.FromArgb(255, 255, 255));
            }
            // Vertical Sobel kernel: bottom row minus top row, middle column weighted 2; Factor is
            // forced to 1 for the same zero-sum reason as in EdgeX.
            TopLeft = -1; TopMid = -2; TopRight = -1;
            MidLeft = 0; Pixel = 0; MidRight = 0;
            BottomLeft = 1; BottomMid = 2; BottomRight = 1;
            Factor = TopLeft + TopMid + TopRight +
                      MidLeft + Pixel + MidRight +
                      BottomLeft + BottomMid + BottomRight;

            Factor = 1;
            Conv3x3(temp, true);
            for (int row = 0; row < b.Height; row++)
            {
                for (int col = 0; col < b.Width; col++)
                {
                    int v = 255 - temp.GetPixel(col, row).R;
                    temp.SetPixel(col, row, Color.FromArgb(v, v, v));
                }
            }
            return temp;
        }

        /// <summary>
        /// Gradient magnitude from the two inverted edge maps: the squared red values are summed
        /// and scaled by 255/(2*255*255). Flat areas read 255 in both and stay 255; Xr = Yr = 128
        /// gives R = 32768 and v = 64; Xr = 255 with Yr = 0 gives 127.
        /// </summary>
        public static Bitmap EdgeBoth(Bitmap b)
        {
            Bitmap Xr = EdgeX(b);
            Bitmap Yr = EdgeY(b);
            Bitmap temp = new Bitmap(b.Width, b.Height);
            double R;

            for (int row = 1; row < b.Height-1; row++)
            {
                for (int col = 1; col < b.Width-1; col++)
                {
                    R = (double)((Xr.GetPixel(col, row).R * Xr.GetPixel(col, row).R) +
                                 (Yr.GetPixel(col, row).R * Yr.GetPixel(col, row).R));
                    int v = (int)(255 * R / (255 * 255 + 255 * 255));
                    temp.SetPixel(col, row, Color.FromArgb(v, v, v));
                }
            }

            for (int col = 0; col < b.Width; col++)
            {
                temp.SetPixel(col, 0, Color.FromArgb(255, 255,255));
                temp.SetPixel(col, temp.Height - 1, Color.FromArgb(255,255,255));
            }
            for (int row = 0; row < b.Height; row++)
            {
                temp.SetPixel(0, row, Color.FromArgb(255, 255, 255));
                temp.SetPixel(temp.Width - 1, row, Color.FromArgb(255, 255, 255));
            }
            Xr.Dispose();
            Yr.Dispose();
            return temp;
        }

        /// <summary>
        /// These weights sum to 1, so flat areas are unchanged; a centre of 100 with four
        /// neighbours of 80 gives 5*100 - 4*80 = 180.
        /// </summary>
        public static bool Sharpen(Bitmap b)
        {
            TopLeft = 0; TopMid = -1; TopRight = 0;
            MidLeft = -1; Pixel = 5; MidRight = -1;
            BottomLeft = 0; BottomMid = -1; BottomRight = 0;
            Factor = TopLeft + TopMid + TopRight +
                      MidLeft + Pixel + MidRight +
                      BottomLeft + BottomMid + BottomRight;

            return Conv3x3(b, false);
        }

        /// <summary>
        /// Returns false, leaving b untouched, only when Factor is 0. Neighbours are read from a
        /// clone, so values already written never feed later pixels; each result lands on the
        /// window's centre pixel, one row and one column in, so the outer frame is never written.
        /// </summary>
        public static bool Conv3x3(Bitmap b, bool UseAbs)
        {

            if (Factor == 0) return false;

            Bitmap tbsrc = (Bitmap)b.Clone();

            // Both bitmaps are locked as 24bpp, so each pixel is three bytes in blue, green, red
            // order and offsets 2, 5 and 8 are the red bytes of three adjacent pixels.
            BitmapData bmData = b.LockBits(new Rectangle(0, 0, b.Width, b.Height),
                              ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            BitmapData bmSrc = tbsrc.LockBits(new Rectangle(0, 0, tbsrc.Width, tbsrc.Height),
                               ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            int stride = bmData.Stride;
            int stride2 = stride * 2;
            System.IntPtr Scan0 = bmData.Scan0;
            System.IntPtr SrcScan0 = bmSrc.Scan0;

            unsafe
            {
                byte* p = (byte*)(void*)Scan0;
                byte* pSrc = (byte*)(void*)SrcScan0;

                // x stops two pixels short, so nOffset is the row padding plus those two pixels'
                // 6 bytes, taking the pointers to the start of the next row.
                int nOffset = stride - b.Width * 3 + 6;
                // The window needs a pixel on each side, so only width-2 by height-2 centres are
                // visited; an image under 3 pixels wide or high gets no iterations.
                int nWidth = b.Width - 2;
                int nHeight = b.Height - 2;

                int nPixel;

                for (int y = 0; y < nHeight; ++y)
                {
                    for (int x = 0; x < nWidth; ++x)
                    {
                        // Integer division truncates toward zero before clamping, so with Factor
                        // 40 a sum of -39 becomes 0.
                        nPixel = ((pSrc[2] * TopLeft) + (pSrc[5] * TopMid) + (pSrc[8] * TopRight) +
                            (pSrc[2 + stride] * MidLeft) + (pSrc[5 + stride] * Pixel) + (pSrc[8 + stride] * MidRight) +
                            (pSrc[2 + stride2] * BottomLeft) + (pSrc[5 + stride2] * BottomMid) + (pSrc[8 + stride2] * BottomRight)) / Factor + Offset;

                        // With UseAbs a response of -120 becomes 120; otherwise negative results
                        // clamp to 0, and anything above 255 clamps to 255.
                        if (nPixel < 0 & UseAbs) nPixel = -nPixel;
                        if (nPixel < 0) nPixel = 0;
                        if (nPixel > 255) nPixel = 255;
                        p[5 + stride] = (byte)nPixel;

                        nPixel = ((pSrc[1] * TopLeft) + (pSrc[4] * TopMid) + (pSrc[7] * TopRight) +
                            (pSrc[1 + stride] * MidLeft) + (pSrc[4 + stride] * Pixel) + (pSrc[7 + stride] * MidRight) +
                            (pSrc[1 + stride2] * BottomLeft) + (pSrc[4 + stride2] * BottomMid) + (pSrc[7 + stride2] * BottomRight)) / Factor + Offset;

                        if (nPixel < 0 & UseAbs) nPixel = -nPixel;
                        if (nPixel < 0) nPixel = 0;
                        if (nPixel > 255) nPixel = 255;
                        p[4 + stride] = (byte)nPixel;

                        nPixel = ((pSrc[0] * TopLeft) + (pSrc[3] * TopMid) + (pSrc[6] * TopRight) +
                            (pSrc[0 + stride] * MidLeft) + (pSrc[3 + stride] * Pixel) + (pSrc[6 + stride] * MidRight) + (
                            pSrc[0 + stride2] * BottomLeft) + (pSrc[3 + stride2] * BottomMid) + (pSrc[6 + stride2] * BottomRight)) / Factor + Offset;

                        if (nPixel < 0) nPixel = 0;
                        if (nPixel > 255) nPixel = 255;
                        p[3 + stride] = (byte)nPixel;

                        p += 3;
                        pSrc += 3;
                    }
                    p += nOffset;
                    pSrc += nOffset;
                }
            }

            b.UnlockBits(bmData);
            tbsrc.UnlockBits(bmSrc);
            tbsrc.Dispose();

            return true;
        }

        #endregion
    }
}
