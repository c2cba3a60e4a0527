using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;

namespace QUADG.Tests
{
    /// <summary>A synthetic quad sheet: its batch values and how it is drawn.</summary>
    class Sheet
    {
        public string FileName = "scan.tif";
        public double South = 34, North = 34.125, West = -117.5, East = -117.375;
        /// <summary>Rows and columns of marks, corners included; interior marks are crosses.</summary>
        public int Rows = 2, Cols = 3;
        public double Scale = 250000, MarginIn = 0.25, TickIn = 0.1, LineIn = 0.01;
        public int Dpi = 300;
        /// <summary>Colour of the paper; a gray one gives a one-band TIFF, any other three bands.</summary>
        public Color Paper = Color.White;
        /// <summary>Written as the batch's SRS column / element.</summary>
        public string Srs = "NAD27+poly";
        /// <summary>Pixel positions of the marks drawn, [row, col], row 0 south and column 0 west.</summary>
        public Point[,] Marks;
    }

    /// <summary>Makes synthetic scans and the batch files that name them.</summary>
    static class Scans
    {
        /// <summary>
        /// Draws the sheet into folder/sheet.FileName: plain paper, a black neatline of LineIn with
        /// tees of TickIn pointing inward from it and crosses inside, as CMark's templates expect.
        /// The neatline is the trapezoid the map's scale gives (Clarke 1866), so the program's
        /// expected size fits. The TIFF carries its DPI. Returns and stores sheet.Marks.
        /// </summary>
        public static Point[,] Make(string folder, Sheet sheet)
        {
            Directory.CreateDirectory(folder);
            double k = sheet.Dpi * 39.3700787 / sheet.Scale, dLat = sheet.North - sheet.South, dLon = sheet.East - sheet.West;
            double height = k * DegLat((sheet.North + sheet.South) / 2) * dLat;
            double botWidth = k * DegLon(sheet.South) * dLon, topWidth = k * DegLon(sheet.North) * dLon;
            int margin = (int)Math.Round(sheet.MarginIn * sheet.Dpi), w = (int)Math.Round(sheet.LineIn * sheet.Dpi), len = (int)Math.Round(sheet.TickIn * sheet.Dpi);
            int width = (int)Math.Ceiling(botWidth) + 2 * margin, imageHeight = (int)Math.Ceiling(height) + 2 * margin;
            double cx = width / 2.0, bottom = margin + height;
            Func<double, double, PointF> at = (fx, fy) =>
            {
                double rowWidth = botWidth + fy * (topWidth - botWidth);
                return new PointF((float)(cx - rowWidth / 2 + fx * rowWidth), (float)(bottom - fy * height));
            };
            Point[,] marks = new Point[sheet.Rows, sheet.Cols];
            using (Bitmap bmp = new Bitmap(width, imageHeight, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(sheet.Paper);
                // A w-pixel square centred on each point drawn; lines are runs of them.
                Action<double, double> dot = (x, y) => g.FillRectangle(Brushes.Black, (int)Math.Round(x) - w / 2, (int)Math.Round(y) - w / 2, w, w);
                Action<PointF, PointF> line = (a, b) =>
                {
                    int n = (int)Math.Ceiling(Math.Max(Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y)));
                    for (int i = 0; i <= n; i++)
                        dot(a.X + (b.X - a.X) * i / Math.Max(n, 1), a.Y + (b.Y - a.Y) * i / Math.Max(n, 1));
                };
                PointF bl = at(0, 0), tl = at(0, 1), tr = at(1, 1), br = at(1, 0);
                line(bl, tl); line(tl, tr); line(tr, br); line(br, bl);
                for (int r = 0; r < sheet.Rows; r++)
                    for (int c = 0; c < sheet.Cols; c++)
                    {
                        PointF p = at((double)c / (sheet.Cols - 1), (double)r / (sheet.Rows - 1));
                        marks[r, c] = new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
                        bool west = c == 0, east = c == sheet.Cols - 1, south = r == 0, north = r == sheet.Rows - 1;
                        if ((west || east) && (south || north))
                            continue;
                        // Tees on the neatline point inward; crosses have all four arms.
                        if (!west && !east && !north)
                            line(p, new PointF(p.X, p.Y - len));
                        if (!west && !east && !south)
                            line(p, new PointF(p.X, p.Y + len));
                        if (!south && !north && !east)
                            line(p, new PointF(p.X + len, p.Y));
                        if (!south && !north && !west)
                            line(p, new PointF(p.X - len, p.Y));
                    }
                string png = Path.Combine(folder, Path.GetFileNameWithoutExtension(sheet.FileName) + ".png");
                bmp.Save(png, ImageFormat.Png);
                string res = sheet.Dpi.ToString(CultureInfo.InvariantCulture);
                string bands = sheet.Paper.R == sheet.Paper.G && sheet.Paper.G == sheet.Paper.B ? "-b 1 " : "-b 1 -b 2 -b 3 ";
                Run("gdal_translate", "-q -of GTiff " + bands + "-mo TIFFTAG_XRESOLUTION=" + res + " -mo TIFFTAG_YRESOLUTION=" + res +
                    " -mo TIFFTAG_RESOLUTIONUNIT=2 \"" + png + "\" \"" + Path.Combine(folder, sheet.FileName) + "\"");
                File.Delete(png);
            }
            return sheet.Marks = marks;
        }

        public const string CsvHeader = "FileName,South,North,West,East,LatSpacing,LonSpacing,Rows,Columns,TickLength,TickWidth,Scale,SRS,Resolution";

        /// <summary>The sheet's row under CsvHeader.</summary>
        public static string CsvRow(Sheet s)
        {
            return string.Join(",", Values(s));
        }

        /// <summary>Writes a CSV batch: CsvHeader, then the rows as given.</summary>
        public static string WriteCsv(string path, params string[] rows)
        {
            File.WriteAllLines(path, new[] { CsvHeader }.Concat(rows));
            return path;
        }

        /// <summary>Writes an XML batch of the sheets with the element names of README's example.</summary>
        public static string WriteXml(string path, params Sheet[] sheets)
        {
            string[] names = { "FileName", "South", "North", "West", "East", "ControlMarkLatSpacing", "ControlMarkLonSpacing",
                               "ControlMarkRows", "ControlMarkCols", "MarkTickLength", "MarkTickWidth", "Scale", "SRS", "Resolution" };
            File.WriteAllText(path, "<Scans>\n" + string.Concat(sheets.Select(s =>
                "  <Scan>" + string.Concat(Values(s).Select((v, i) => "<" + names[i] + ">" + v + "</" + names[i] + ">")) + "</Scan>\n")) + "</Scans>\n");
            return path;
        }

        static string[] Values(Sheet s)
        {
            Func<double, string> inch = v => v.ToString(CultureInfo.InvariantCulture) + " in";
            return new[] { s.FileName, Dms(s.South), Dms(s.North), Dms(s.West), Dms(s.East),
                           Dms((s.North - s.South) / (s.Rows - 1)), Dms((s.East - s.West) / (s.Cols - 1)),
                           s.Rows.ToString(), s.Cols.ToString(), inch(s.TickIn), inch(s.LineIn),
                           "1:" + s.Scale.ToString(CultureInfo.InvariantCulture), s.Srs, s.Dpi.ToString() };
        }

        /// <summary>Degrees as "D M S", as "-117 22 30"; seconds keep up to 3 decimals.</summary>
        public static string Dms(double degrees)
        {
            double a = Math.Round(Math.Abs(degrees) * 3600, 3);
            int d = (int)(a / 3600), m = (int)((a - d * 3600) / 60);
            double sec = Math.Round(a - d * 3600 - m * 60, 3);
            return (degrees < 0 ? "-" : "") + d + " " + m.ToString("00") + " " + sec.ToString("00.###", CultureInfo.InvariantCulture);
        }

        // Meters per degree on Clarke 1866, as FRM_MainForm.DegreeLength falls back to.
        static double E2 { get { return 1 - Math.Pow(6356583.8 / 6378206.4, 2); } }
        static double DegLat(double lat)
        {
            double s = Math.Sin(lat * Math.PI / 180);
            return 6378206.4 * (1 - E2) / Math.Pow(1 - E2 * s * s, 1.5) * Math.PI / 180;
        }
        static double DegLon(double lat)
        {
            double s = Math.Sin(lat * Math.PI / 180);
            return 6378206.4 / Math.Sqrt(1 - E2 * s * s) * Math.Cos(lat * Math.PI / 180) * Math.PI / 180;
        }

        static void Run(string file, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardError = true };
            using (Process p = Process.Start(info))
            {
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new Exception(file + " failed: " + err);
            }
        }
    }
}
