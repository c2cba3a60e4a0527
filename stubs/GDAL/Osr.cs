// A stand-in for GDAL's C# bindings (OSGeo.OSR), over libgdal's C API by P/Invoke.
// Only the members this program calls are here. Every spatial reference uses traditional
// GIS axis order (longitude/easting first), as the bindings did before GDAL 3.
using System;
using System.Runtime.InteropServices;
using OSGeo.GDAL;

namespace OSGeo.OSR
{
    /// <summary>A coordinate reference system; methods return OGRErr codes (0 = success).</summary>
    public class SpatialReference
    {
        internal IntPtr h;

        /// <summary>Builds from WKT; null or "" gives an empty reference.</summary>
        public SpatialReference(string wkt)
            : this(OSRNewSpatialReference(wkt))
        {
        }

        private SpatialReference(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new ApplicationException("OSR: " + Gdal.LastError());
            }
            h = handle;
            OSRSetAxisMappingStrategy(h, 0); // OAMS_TRADITIONAL_GIS_ORDER
        }

        ~SpatialReference()
        {
            if (h != IntPtr.Zero)
            {
                OSRRelease(h);
            }
        }

        /// <summary>Accepts WKT, PROJ strings, EPSG:n, well-known names or a file name.</summary>
        public int SetFromUserInput(string definition)
        {
            // On systems whose separator is '/', Gdal.LocalPath turns every backslash of the
            // definition into a slash before GDAL reads it; the real bindings pass the string
            // unchanged.
            return OSRSetFromUserInput(h, Gdal.LocalPath(definition));
        }

        /// <summary>Sets a geographic system by name, e.g. WGS84 or NAD27.</summary>
        public int SetWellKnownGeogCS(string name)
        {
            return OSRSetWellKnownGeogCS(h, name);
        }

        public int SetUTM(int zone, int north)
        {
            return OSRSetUTM(h, zone, north);
        }

        public int SetPolyconic(double clat, double clong, double fe, double fn)
        {
            return OSRSetPolyconic(h, clat, clong, fe, fn);
        }

        public int CopyGeogCSFrom(SpatialReference src)
        {
            return OSRCopyGeogCSFrom(h, src.h);
        }

        /// <summary>Replaces this reference with the one the WKT describes.</summary>
        public int ImportFromWkt(ref string wkt)
        {
            IntPtr buf = Marshal.StringToHGlobalAnsi(wkt);
            IntPtr cursor = buf;
            int err = OSRImportFromWkt(h, ref cursor);
            Marshal.FreeHGlobal(buf);
            return err;
        }

        public int ImportFromProj4(string proj4)
        {
            return OSRImportFromProj4(h, proj4);
        }

        public int ExportToWkt(out string wkt)
        {
            int err = OSRExportToWkt(h, out IntPtr p);
            wkt = Gdal.Take(p);
            return err;
        }

        public int ExportToPrettyWkt(out string wkt, int simplify)
        {
            int err = OSRExportToPrettyWkt(h, out IntPtr p, simplify);
            wkt = Gdal.Take(p);
            return err;
        }

        public int ExportToProj4(out string proj4)
        {
            int err = OSRExportToProj4(h, out IntPtr p);
            proj4 = Gdal.Take(p);
            return err;
        }

        public SpatialReference Clone()
        {
            return new SpatialReference(OSRClone(h));
        }

        /// <summary>A new reference holding only the geographic part of this one.</summary>
        public SpatialReference CloneGeogCS()
        {
            return new SpatialReference(OSRCloneGeogCS(h));
        }

        public int IsSame(SpatialReference other)
        {
            return OSRIsSame(h, other.h);
        }

        public int IsSameGeogCS(SpatialReference other)
        {
            return OSRIsSameGeogCS(h, other.h);
        }

        public int IsProjected()
        {
            return OSRIsProjected(h);
        }

        public int IsGeographic()
        {
            return OSRIsGeographic(h);
        }

        /// <summary>Value of child number iChild of the named WKT node, or null.</summary>
        public string GetAttrValue(string name, int iChild)
        {
            return Gdal.Str(OSRGetAttrValue(h, name, iChild));
        }

        [DllImport(Gdal.Lib)] private static extern IntPtr OSRNewSpatialReference(string wkt);
        [DllImport(Gdal.Lib)] private static extern void OSRSetAxisMappingStrategy(IntPtr h, int strategy);
        [DllImport(Gdal.Lib)] private static extern void OSRRelease(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern int OSRSetFromUserInput(IntPtr h, string def);
        [DllImport(Gdal.Lib)] private static extern int OSRSetWellKnownGeogCS(IntPtr h, string name);
        [DllImport(Gdal.Lib)] private static extern int OSRSetUTM(IntPtr h, int zone, int north);
        [DllImport(Gdal.Lib)] private static extern int OSRSetPolyconic(IntPtr h, double clat, double clong, double fe, double fn);
        [DllImport(Gdal.Lib)] private static extern int OSRCopyGeogCSFrom(IntPtr h, IntPtr src);
        [DllImport(Gdal.Lib)] private static extern int OSRImportFromWkt(IntPtr h, ref IntPtr wkt);
        [DllImport(Gdal.Lib)] private static extern int OSRImportFromProj4(IntPtr h, string proj4);
        [DllImport(Gdal.Lib)] private static extern int OSRExportToWkt(IntPtr h, out IntPtr wkt);
        [DllImport(Gdal.Lib)] private static extern int OSRExportToPrettyWkt(IntPtr h, out IntPtr wkt, int simplify);
        [DllImport(Gdal.Lib)] private static extern int OSRExportToProj4(IntPtr h, out IntPtr proj4);
        [DllImport(Gdal.Lib)] private static extern IntPtr OSRClone(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern IntPtr OSRCloneGeogCS(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern int OSRIsSame(IntPtr h, IntPtr other);
        [DllImport(Gdal.Lib)] private static extern int OSRIsSameGeogCS(IntPtr h, IntPtr other);
        [DllImport(Gdal.Lib)] private static extern int OSRIsProjected(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern int OSRIsGeographic(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern IntPtr OSRGetAttrValue(IntPtr h, string name, int iChild);
    }

    /// <summary>Transforms points from one spatial reference to another.</summary>
    public class CoordinateTransformation
    {
        private readonly IntPtr h;

        public CoordinateTransformation(SpatialReference src, SpatialReference dst)
        {
            h = OCTNewCoordinateTransformation(src.h, dst.h);
            if (h == IntPtr.Zero)
            {
                throw new ApplicationException("OSR: " + Gdal.LastError());
            }
        }

        ~CoordinateTransformation()
        {
            if (h != IntPtr.Zero)
            {
                OCTDestroyCoordinateTransformation(h);
            }
        }

        /// <summary>Transforms {x, y} or {x, y, z} in place.</summary>
        public void TransformPoint(double[] inout)
        {
            double x = inout[0], y = inout[1], z = inout.Length > 2 ? inout[2] : 0.0;
            OCTTransform(h, 1, ref x, ref y, ref z);
            inout[0] = x;
            inout[1] = y;
            if (inout.Length > 2)
            {
                inout[2] = z;
            }
        }

        [DllImport(Gdal.Lib)] private static extern IntPtr OCTNewCoordinateTransformation(IntPtr src, IntPtr dst);
        [DllImport(Gdal.Lib)] private static extern void OCTDestroyCoordinateTransformation(IntPtr h);
        [DllImport(Gdal.Lib)] private static extern int OCTTransform(IntPtr h, int n, ref double x, ref double y, ref double z);
    }
}
