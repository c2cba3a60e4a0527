// A stand-in for GDAL's C# bindings (OSGeo.GDAL), over libgdal's C API by P/Invoke.
// Only the members this program calls are here.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace OSGeo.GDAL
{
    /// <summary>Open mode of a dataset.</summary>
    public enum Access
    {
        GA_ReadOnly = 0,
        GA_Update = 1
    }

    /// <summary>Error class returned by GDAL calls.</summary>
    public enum CPLErr
    {
        CE_None = 0
    }

    /// <summary>Colour interpretation of a band.</summary>
    public enum ColorInterp
    {
        GCI_PaletteIndex = 2
    }

    /// <summary>Library-wide calls; drivers are registered before first use.</summary>
    public static class Gdal
    {
        /// <summary>Shared library name; the soname is the same on x86 and Arm Debian.</summary>
        internal const string Lib = "libgdal.so.32";

        static Gdal()
        {
            GDALAllRegister();
        }

        /// <summary>Sets a configuration option such as GDAL_DATA.</summary>
        public static void SetConfigOption(string key, string value)
        {
            CPLSetConfigOption(key, value);
        }

        /// <summary>Opens a raster, or returns null if GDAL cannot.</summary>
        public static Dataset Open(string fileName, Access access)
        {
            IntPtr h = GDALOpen(LocalPath(fileName), access);
            return h == IntPtr.Zero ? null : new Dataset(h);
        }

        /// <summary>
        /// The program builds paths with backslashes; MONO_IOMAP does not reach the C library.
        /// </summary>
        internal static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }

        /// <summary>Copies a C string owned by GDAL (null stays null).</summary>
        internal static string Str(IntPtr p)
        {
            return Marshal.PtrToStringAnsi(p);
        }

        /// <summary>Copies a C string the caller owns, then frees it with VSIFree.</summary>
        internal static string Take(IntPtr p)
        {
            string s = Marshal.PtrToStringAnsi(p);
            VSIFree(p);
            return s;
        }

        /// <summary>Message of the last GDAL error, for exceptions.</summary>
        internal static string LastError()
        {
            return Marshal.PtrToStringAnsi(CPLGetLastErrorMsg());
        }

        [DllImport(Lib)] private static extern void GDALAllRegister();
        [DllImport(Lib)] private static extern void CPLSetConfigOption(string key, string value);
        [DllImport(Lib)] private static extern IntPtr GDALOpen(string name, Access access);
        [DllImport(Lib)] private static extern void VSIFree(IntPtr p);
        [DllImport(Lib)] private static extern IntPtr CPLGetLastErrorMsg();
    }

    /// <summary>An open raster file; Dispose closes it and flushes any changes.</summary>
    public class Dataset : IDisposable
    {
        private IntPtr h;

        internal Dataset(IntPtr handle)
        {
            h = handle;
        }

        ~Dataset()
        {
            Dispose();
        }

        public int RasterXSize
        {
            get { return GDALGetRasterXSize(h); }
        }

        public int RasterYSize
        {
            get { return GDALGetRasterYSize(h); }
        }

        public int RasterCount
        {
            get { return GDALGetRasterCount(h); }
        }

        /// <summary>Band by 1-based number, or null.</summary>
        public Band GetRasterBand(int n)
        {
            IntPtr b = GDALGetRasterBand(h, n);
            return b == IntPtr.Zero ? null : new Band(b, this);
        }

        /// <summary>Metadata of a domain ("" is the default) as KEY=VALUE strings.</summary>
        public string[] GetMetadata(string domain)
        {
            IntPtr list = GDALGetMetadata(h, domain);
            int n = 0;
            while (list != IntPtr.Zero && Marshal.ReadIntPtr(list, n * IntPtr.Size) != IntPtr.Zero)
            {
                n++;
            }
            string[] items = new string[n];
            for (int i = 0; i < n; i++)
            {
                items[i] = Gdal.Str(Marshal.ReadIntPtr(list, i * IntPtr.Size));
            }
            return items;
        }

        public CPLErr SetMetadataItem(string name, string value, string domain)
        {
            return GDALSetMetadataItem(h, name, value, domain);
        }

        public int GetGCPCount()
        {
            return GDALGetGCPCount(h);
        }

        /// <summary>Copies of the dataset's ground control points.</summary>
        public GCP[] GetGCPs()
        {
            int n = GDALGetGCPCount(h);
            IntPtr p = GDALGetGCPs(h);
            int size = Marshal.SizeOf(typeof(NativeGCP));
            GCP[] gcps = new GCP[n];
            for (int i = 0; i < n; i++)
            {
                NativeGCP g = (NativeGCP)Marshal.PtrToStructure(new IntPtr(p.ToInt64() + (long)i * size), typeof(NativeGCP));
                gcps[i] = new GCP
                {
                    Id = Gdal.Str(g.Id),
                    GCPPixel = g.Pixel,
                    GCPLine = g.Line,
                    GCPX = g.X,
                    GCPY = g.Y
                };
            }
            return gcps;
        }

        /// <summary>WKT of the GCPs' coordinate system ("" if none).</summary>
        public string GetGCPProjection()
        {
            return Gdal.Str(GDALGetGCPProjection(h));
        }

        /// <summary>WKT of the dataset's coordinate system ("" if none).</summary>
        public string GetProjection()
        {
            return Gdal.Str(GDALGetProjectionRef(h));
        }

        public CPLErr SetProjection(string wkt)
        {
            return GDALSetProjection(h, wkt);
        }

        /// <summary>Fills six affine coefficients (0,1,0,0,0,1 if the file has none).</summary>
        public void GetGeoTransform(double[] argout)
        {
            GDALGetGeoTransform(h, argout);
        }

        public void Dispose()
        {
            if (h != IntPtr.Zero)
            {
                GDALClose(h);
                h = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeGCP
        {
            public IntPtr Id, Info;
            public double Pixel, Line, X, Y, Z;
        }

        [DllImport(Gdal.Lib)] private static extern int GDALGetRasterXSize(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern int GDALGetRasterYSize(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern int GDALGetRasterCount(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern IntPtr GDALGetRasterBand(IntPtr h, int n);
        [DllImport(Gdal.Lib)] private static extern IntPtr GDALGetMetadata(IntPtr h, string domain);
        [DllImport(Gdal.Lib)] private static extern CPLErr GDALSetMetadataItem(IntPtr h, string name, string value, string domain);
        [DllImport(Gdal.Lib)] private static extern int GDALGetGCPCount(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern IntPtr GDALGetGCPs(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern IntPtr GDALGetGCPProjection(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern IntPtr GDALGetProjectionRef(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern CPLErr GDALSetProjection(IntPtr h, string wkt);
        [DllImport(Gdal.Lib)] private static extern CPLErr GDALGetGeoTransform(IntPtr h, [Out] double[] t);
        [DllImport(Gdal.Lib)] private static extern void GDALClose(IntPtr h);
    }

    /// <summary>One band of a dataset; valid while the dataset is open.</summary>
    public class Band
    {
        private readonly IntPtr h;
        private readonly Dataset owner; // keeps the dataset from being finalized while in use

        internal Band(IntPtr handle, Dataset ds)
        {
            h = handle;
            owner = ds;
        }

        /// <summary>
        /// Reads a window into buf as bytes, resampled to bufXSize x bufYSize; spacings of 0
        /// mean packed pixels and rows.
        /// </summary>
        public CPLErr ReadRaster(int xOff, int yOff, int xSize, int ySize, byte[] buf, int bufXSize, int bufYSize, int pixelSpace, int lineSpace)
        {
            long ps = pixelSpace == 0 ? 1 : pixelSpace;
            long ls = lineSpace == 0 ? bufXSize * ps : lineSpace;
            if (bufXSize > 0 && bufYSize > 0 && (bufYSize - 1) * ls + (bufXSize - 1) * ps >= buf.Length)
            {
                throw new ArgumentException("Buffer too small for ReadRaster");
            }
            return GDALRasterIO(h, 0, xOff, yOff, xSize, ySize, buf, bufXSize, bufYSize, 1, pixelSpace, lineSpace);
        }

        public ColorInterp GetColorInterpretation()
        {
            return GDALGetRasterColorInterpretation(h);
        }

        /// <summary>The band's palette, or null.</summary>
        public ColorTable GetColorTable()
        {
            IntPtr t = GDALGetRasterColorTable(h);
            return t == IntPtr.Zero ? null : new ColorTable(t, this);
        }

        [DllImport(Gdal.Lib)]
        private static extern CPLErr GDALRasterIO(IntPtr h, int rwFlag, int xOff, int yOff, int xSize, int ySize,
            [Out] byte[] buf, int bufXSize, int bufYSize, int bufType, int pixelSpace, int lineSpace);
        [DllImport(Gdal.Lib)] private static extern ColorInterp GDALGetRasterColorInterpretation(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern IntPtr GDALGetRasterColorTable(IntPtr h);
    }

    /// <summary>A band's palette; owned by the band.</summary>
    public class ColorTable
    {
        private readonly IntPtr h;
        private readonly Band owner; // keeps the band, and so its dataset, alive

        internal ColorTable(IntPtr handle, Band band)
        {
            h = handle;
            owner = band;
        }

        public int GetCount()
        {
            return GDALGetColorEntryCount(h);
        }

        /// <summary>Copy of entry i, or null if out of range.</summary>
        public ColorEntry GetColorEntry(int i)
        {
            IntPtr e = GDALGetColorEntry(h, i);
            if (e == IntPtr.Zero)
            {
                return null;
            }
            return new ColorEntry
            {
                c1 = Marshal.ReadInt16(e, 0),
                c2 = Marshal.ReadInt16(e, 2),
                c3 = Marshal.ReadInt16(e, 4),
                c4 = Marshal.ReadInt16(e, 6)
            };
        }

        [DllImport(Gdal.Lib)] private static extern int GDALGetColorEntryCount(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern IntPtr GDALGetColorEntry(IntPtr h, int i);
    }

    /// <summary>Palette entry: red, green, blue, alpha for RGB tables.</summary>
    public class ColorEntry
    {
        public short c1, c2, c3, c4;
    }

    /// <summary>Ground control point linking a pixel/line to georeferenced X/Y.</summary>
    public class GCP
    {
        public string Id;
        public double GCPPixel, GCPLine, GCPX, GCPY;
    }
}
