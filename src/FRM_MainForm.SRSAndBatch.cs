/*
 * Checks and repairs the coordinate system stored in saved rasters, builds the datum, user,
 * polyconic and UTM spatial references from an input string, writes gdal_translate and gdalwarp
 * lines into a batch file, runs batch files through cmd, and tests the fitted pixel-to-map
 * polynomial for folds inside the image. The fold tests, Newton inversion and bound finders all
 * read the shared controlMarks grid and the uv2xyParms and xy2uvParms fits. CheckExtrapolation
 * refits through FitXY2UV before using them. MakeSRSs reads quadSouth, lonMid and UTMzone, so
 * those must be set before it runs. Throughout, RBN_Manual decides whether problems go to a
 * message box or only to the text boxes and error file.
 */
using Mapack;
using Microsoft.Win32;
using OSGeo.GDAL;
using OSGeo.OSR;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QUADG
{
	public sealed partial class FRM_MainForm : Form
	{
		/// <summary>
		/// Opens the saved raster for update and stamps the software tag, which is written when the
		/// dataset is closed. It then compares the stored projection with srsWanted. On a mismatch
		/// it writes srsWanted, rebuilt through a PROJ.4 string round trip, then reopens the file
		/// read-only to confirm the change. Returns false if srsWanted is neither geographic nor
		/// projected, if the file is missing or cannot be opened, or if the reopened file still
		/// does not match.
		/// </summary>
		private bool ValidateSavedSRS(string savedMapFile, SpatialReference srsWanted)
		{
			if (srsWanted.IsProjected() == 0 && srsWanted.IsGeographic() == 0)
			{
				srsWanted.ExportToProj4(out string proj);
				MessageBox.Show("Interal coordinate system problem: can't reconcile input SRS with:\n " + proj);
				return false;
			}
			if (!File.Exists(savedMapFile))
			{
				return false;
			}
			Dataset dataset = Gdal.Open(savedMapFile, Access.GA_Update);
			if (dataset == null)
			{
				return false;
			}
			// GeoTIFF files take the TIFF software tag; other formats get a plain SOFTWARE
			// metadata item.
			if (savedMapFile.EndsWith(".tif"))
			{
				dataset.SetMetadataItem("TIFFTAG_SOFTWARE", "QUAD-G+", "");
			}
			else
			{
				dataset.SetMetadataItem("SOFTWARE", "QUAD-G+", "");
			}
			dataset.GetMetadata("").ToList();
			// Files named "_GCP.tif" carry their reference system with their ground control
			// points, not as the dataset projection, so it is read from there.
			string fileWkt = ((!savedMapFile.EndsWith("_GCP.tif")) ? dataset.GetProjection() : dataset.GetGCPProjection());
			SpatialReference fileSRS = new SpatialReference(null);
			fileSRS.ImportFromWkt(ref fileWkt);
			if (ConsistentSRSs(fileSRS, srsWanted))
			{
				// Closing writes the software tag and frees the file.
				dataset.Dispose();
				return true;
			}
			// The wanted system goes out to PROJ.4 and back, and that rebuilt WKT is what gets
			// written into the file.
			srsWanted.ExportToProj4(out string proj2);
			SpatialReference rebuiltSRS = new SpatialReference(null);
			rebuiltSRS.ImportFromProj4(proj2);
			rebuiltSRS.ExportToWkt(out var wkt);
			if (debugSRS)
			{
				fileSRS.ExportToPrettyWkt(out fileWkt, 1);
				string message = "Output dataset SRS not consistent with requested. SRS found:\n" + fileWkt + "\n";
				srsWanted.ExportToPrettyWkt(out var pretty_dest, 1);
				MessageBox.Show(message + "SRS Wanted:\n" + pretty_dest + "\n" + "\n" + "Replacing with:" + wkt);
			}
			dataset.SetProjection(wkt);
			// The update handle must be closed before the file is reopened, or the new projection
			// would not yet be on disk for the check below.
			dataset.Dispose();
			Application.DoEvents();
			Dataset reopenedDataset = Gdal.Open(savedMapFile, Access.GA_ReadOnly);
			fileWkt = ((!savedMapFile.EndsWith("_GCP.tif")) ? reopenedDataset.GetProjection() : reopenedDataset.GetGCPProjection());
			fileSRS = new SpatialReference(null);
			fileSRS.ImportFromWkt(ref fileWkt);
			if (!ConsistentSRSs(fileSRS, srsWanted))
			{
				fileSRS.ExportToProj4(out proj2);
				MessageBox.Show("Coordinate system problem: can't reconcile forced ouput SRS with input SRS.\nForced SRS:" + proj2);
				reopenedDataset.Dispose();
				return false;
			}
			reopenedDataset.Dispose();
			return true;
		}

		/// <summary>
		/// Counts two systems as consistent when both are geographic or both are projected; only
		/// the kind is compared, so two different UTM zones pass. Example: SRS1 geographic and SRS2
		/// projected makes the first test true, SRS1.IsProjected() is 0, and the result is false.
		/// </summary>
		private bool ConsistentSRSs(SpatialReference SRS1, SpatialReference SRS2)
		{
			if (debugGeneral)
			{
				SRS1.IsProjected();
				SRS2.IsProjected();
				SRS1.IsGeographic();
				SRS2.IsGeographic();
				SRS1.IsSameGeogCS(SRS2);
				SRS1.IsSame(SRS2);
				SRS1.ExportToPrettyWkt(out var _, 1);
				SRS2.ExportToPrettyWkt(out var _, 2);
			}
			if (SRS1.IsGeographic() <= 0 || SRS2.IsGeographic() <= 0)
			{
				if (SRS1.IsProjected() <= 0 || SRS2.IsProjected() <= 0)
				{
					return false;
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Refits the map-to-pixel polynomial, then finds the map extent from the midpoints of the
		/// four image edges. The top middle pixel (v = 0) gives yMax, the bottom middle gives yMin,
		/// and the left and right middles give xMin and xMax. Where the polynomial's x or y slope
		/// turns to zero strictly inside that extent, the image folds, and the crossing is reported
		/// with its pixel position. Always returns true, so callers cannot use the result to stop.
		/// </summary>
		private bool CheckExtrapolation()
		{
			FitXY2UV();
			UV2xy(scanFile.Width / 2, 0.0, out var _, out var yMax);
			UV2xy(scanFile.Width / 2, scanFile.Height, out var _, out var yMin);
			UV2xy(0.0, scanFile.Height / 2, out var xMin, out var _);
			UV2xy(scanFile.Width, scanFile.Height / 2, out var xMax, out var _);
			// SlopeX0 returns the x where du/dx is zero along row y. A value between xMin and xMax
			// means u is not monotonic across the image there. A linear fit gives -1E+20, which
			// never passes the range test.
			double ypoly = SlopeX0(yMin);
			XY2uv(ypoly, yMin, out var u, out var v);
			double ypoly2 = SlopeX0(yMax);
			XY2uv(ypoly2, yMax, out var u2, out var v2);
			double xpoly = SlopeY0(xMin);
			XY2uv(xMin, xpoly, out var u3, out var v3);
			double xpoly2 = SlopeY0(xMax);
			XY2uv(xMax, xpoly2, out var u4, out var v4);
			string s = "";
			if (xMin < ypoly && ypoly < xMax)
			{
				s = s + "\nv-fold crosses bottom at x = " + ypoly + ",  (xmin = " + Math.Round(xMin, 2) + " xmax = " + Math.Round(xMax, 2) + ")";
				s = s + "\n (" + u + "," + v + ")\n";
			}
			if (xMin < ypoly2 && ypoly2 < xMax)
			{
				s = s + "\nv-fold crosses    top at x = " + ypoly2 + ",  (xmin = " + Math.Round(xMin, 2) + " xmax = " + Math.Round(xMax, 2) + ")";
				s = s + "\n (" + u2 + "," + v2 + ")\n";
			}
			if (yMin < xpoly && xpoly < yMax)
			{
				s = s + "\nu-fold crosses   left at y = " + xpoly + ",  (ymin = " + Math.Round(yMin, 2) + " ymax = " + Math.Round(yMax, 2) + ")";
				s = s + "\n (" + u3 + "," + v3 + ")\n";
			}
			if (yMin < xpoly2 && xpoly2 < yMax)
			{
				s = s + "\nu-fold crosses  right at y = " + xpoly2 + ",  (ymin = " + Math.Round(yMin, 2) + " ymax = " + Math.Round(yMax, 2) + ")";
				s = s + "\n (" + u4 + "," + v4 + ")\n";
			}
			// The output box always gets the report; the dialog appears only in manual mode, so
			// batch runs are not blocked.
			if (s.Length > 0)
			{
				if (RBN_Manual.Checked)
				{
					MessageBox.Show(s, "Margin extrapolation Error");
				}
				TBX_Output.AppendText(s);
			}
			return true;
		}

		/// <summary>
		/// Walks outward from the outermost control marks one pixel-sized map step at a time,
		/// mapping each point to the image with XY2uv. A side ends when it comes within 10 pixels
		/// of the image edge or after imageWidth or imageHeight steps. If the pixel coordinate
		/// stops moving toward the edge first, the polynomial has turned back, and ReportConcavity
		/// gives the last good pixel. Row 0 of controlMarks is the bottom row and row
		/// totalThumbRows-1 the top.
		/// </summary>
		private bool sysavelCheckExtrapolation()
		{
			double xMin, yMin;
			xMin = yMin = 1E+20;
			double xMax, yMax;
			xMax = yMax = -xMin;
			double xLeft = controlMarks[0, 0].xTrue;
			double xRight = controlMarks[0, totalThumbColumns - 1].xTrue;
			double yTop = controlMarks[totalThumbRows - 1, 0].yTrue;
			double yBottom = controlMarks[0, 0].yTrue;
			double xSpan = Math.Abs(xRight - xLeft);
			double ySpan = Math.Abs(yBottom - yTop);
			double pixelWidth = Math.Sqrt(Math.Pow(controlMarks[0, totalThumbColumns - 1].uImage - controlMarks[0, 0].uImage, 2.0) + Math.Pow(controlMarks[0, totalThumbColumns - 1].vImage - controlMarks[0, 0].vImage, 2.0));
			double pixelHeight = Math.Sqrt(Math.Pow(controlMarks[totalThumbRows - 1, 0].uImage - controlMarks[0, 0].uImage, 2.0) + Math.Pow(controlMarks[totalThumbRows - 1, 0].vImage - controlMarks[0, 0].vImage, 2.0));
			double xMid = (xLeft + xRight) / 2.0;
			double yMid = (yTop + yBottom) / 2.0;
			double xStep;
			double yStep;
			// One shared step is chosen from whichever axis has more pixels per map unit. Example:
			// 5000 pixels over 0.125 in x is 40000, and 6000 pixels over 0.125 in y is 48000, so
			// both steps become 0.125/6000.
			if (pixelWidth / xSpan > pixelHeight / ySpan)
			{
				xStep = xSpan / pixelWidth;
				yStep = xStep;
			}
			else
			{
				yStep = ySpan / pixelHeight;
				xStep = yStep;
			}
			double u;
			double v;
			// Moving left, u must fall on each step, so the starting lastU is the image width. Any
			// u that fails to fall ends the walk as concavity.
			double lastU = imageWidth;
			int step = 0;
			do
			{
				xLeft = controlMarks[0, 0].xTrue - step * xStep;
				XY2uv(xLeft, yMid, out u, out v);
				step++;
				if (u >= lastU)
				{
					u = lastU;
					ReportConcavity("left longitude", (int)Math.Truncate(u), xLeft);
					break;
				}
				lastU = u;
				xMin = Math.Min(xMin, xLeft);
				xMax = Math.Max(xMax, xLeft);
			}
			while (u > 10.0 && step < imageWidth);
			if (step >= imageWidth)
			{
				ReportExtrapolation("left longitude", (int)Math.Truncate(u));
			}
			// Moving right, u must rise, so lastU restarts at 0.
			lastU = (step = 0);
			do
			{
				xRight = controlMarks[0, totalThumbColumns - 1].xTrue + step * xStep;
				XY2uv(xRight, yMid, out u, out v);
				step++;
				if (u < lastU)
				{
					u = lastU;
					ReportConcavity("right longitude", (int)Math.Truncate(u), xRight);
					break;
				}
				lastU = u;
				xMin = Math.Min(xMin, xRight);
				xMax = Math.Max(xMax, xRight);
			}
			while (u < imageWidth - 11 && step < imageWidth);
			if (step >= imageWidth)
			{
				ReportExtrapolation("right longitude", (int)Math.Truncate(u));
			}
			// Image v grows downward, so walking up in latitude must make v fall. The walk starts
			// from the image height, and the bottom walk below starts from 0.
			double lastV = imageHeight;
			step = 0;
			do
			{
				yTop = controlMarks[totalThumbRows - 1, 0].yTrue + step * yStep;
				XY2uv(xMid, yTop, out u, out v);
				step++;
				if (v >= lastV)
				{
					v = lastV;
					ReportConcavity("top latitude", (int)Math.Truncate(v), yTop);
					break;
				}
				lastV = v;
				yMin = Math.Min(yMin, yTop);
				yMax = Math.Max(yMax, yTop);
			}
			while (v > 10.0 && step < imageHeight);
			if (step >= imageHeight)
			{
				ReportExtrapolation("top latitude", (int)Math.Truncate(v));
			}
			lastV = (step = 0);
			do
			{
				yBottom = controlMarks[0, 0].yTrue - step * yStep;
				XY2uv(xMid, yBottom, out u, out v);
				step++;
				if (v <= lastV)
				{
					v = lastV;
					ReportConcavity("bottom latitude", (int)Math.Truncate(v), yBottom);
					break;
				}
				lastV = v;
				yMin = Math.Min(yMin, yBottom);
				yMax = Math.Max(yMax, yBottom);
			}
			while (v < imageHeight - 11 && step < imageHeight);
			if (step >= imageHeight)
			{
				ReportExtrapolation("bottom latitude", (int)Math.Truncate(v));
			}
			// From here on the method repeats the edge-midpoint fold test of CheckExtrapolation
			// after refitting.
			FitXY2UV();
			double x;
			double y;
			UV2xy(controlMarks[totalThumbRows - 1, 0].uImage, controlMarks[totalThumbRows - 1, 0].vImage, out x, out y);
			uv2xyNewton(controlMarks[totalThumbRows - 1, 0].uImage, controlMarks[totalThumbRows - 1, 0].vImage, out x, out y);
			double xHat;
			double yHat;
			uv2xyNewton(controlMarks[totalThumbRows - 1, 0].uHat, controlMarks[totalThumbRows - 1, 0].vHat, out xHat, out yHat);
			UV2xy(scanFile.Width / 2, 0.0, out _, out yMax);
			UV2xy(scanFile.Width / 2, scanFile.Height, out _, out yMin);
			UV2xy(0.0, scanFile.Height / 2, out xMin, out _);
			UV2xy(scanFile.Width, scanFile.Height / 2, out xMax, out _);
			double ypoly = SlopeX0(yMin);
			double ypoly2 = SlopeX0(yMax);
			double xpoly = SlopeY0(xMin);
			double xpoly2 = SlopeY0(xMax);
			XY2uv(ypoly, yMin, out var u1, out var v1);
			XY2uv(ypoly2, yMax, out var u2, out var v2);
			XY2uv(xMin, xpoly, out var u3, out var v3);
			XY2uv(xMax, xpoly2, out var u4, out var v4);
			string s = "";
			if (xMin < ypoly && ypoly < xMax)
			{
				s = s + "\nv-fold crosses bottom at x = " + ypoly + ",  (xmin = " + Math.Round(xMin, 2) + " xmax = " + Math.Round(xMax, 2) + ")";
				s = s + "\n (" + u1 + "," + v1 + ")\n";
			}
			if (xMin < ypoly2 && ypoly2 < xMax)
			{
				s = s + "\nv-fold crosses    top at x = " + ypoly2 + ",  (xmin = " + Math.Round(xMin, 2) + " xmax = " + Math.Round(xMax, 2) + ")";
				s = s + "\n (" + u2 + "," + v2 + ")\n";
			}
			if (yMin < xpoly && xpoly < yMax)
			{
				s = s + "\nu-fold crosses   left at y = " + xpoly + ",  (ymin = " + Math.Round(yMin, 2) + " ymax = " + Math.Round(yMax, 2) + ")";
				s = s + "\n (" + u3 + "," + v3 + ")\n";
			}
			if (yMin < xpoly2 && xpoly2 < yMax)
			{
				s = s + "\nu-fold crosses  right at y = " + xpoly2 + ",  (ymin = " + Math.Round(yMin, 2) + " ymax = " + Math.Round(yMax, 2) + ")";
				s = s + "\n (" + u4 + "," + v4 + ")\n";
			}
			if (s.Length > 0)
			{
				if (RBN_Manual.Checked)
				{
					MessageBox.Show(s, "Margin extrapolation Error");
				}
				TBX_Output.AppendText(s);
			}
			return true;
		}

		/// <summary>
		/// Finds the map point (x, y) whose polynomial image is (u, v) by Newton's method in
		/// normalized coordinates. The residual and Jacobian come from the quadratic in uv2xyParms,
		/// and each step is minus the inverse Jacobian times the residual. The starting point is
		/// the direct UV2xy estimate offset by 10 map units. The loop stops after 10 iterations or
		/// once both normalized coordinates move by no more than 1E-06. Returns false when the
		/// Jacobian cannot be inverted.
		/// </summary>
		public bool uv2xyNewton(double u, double v, out double x, out double y)
		{
			int maxIterations = 10;
			double tolerance = 1E-06;
			Matrix residual = new Matrix(2, 1);
			Matrix jacobian = new Matrix(2, 2);
			Matrix inverse = new Matrix(2, 2);
			double xNorm = 0.5;
			double yNorm = 0.5;
			double uNorm = uv2xyParms.uScale * (u - uv2xyParms.u0);
			double vNorm = uv2xyParms.vScale * (v - uv2xyParms.v0);
			if (uNorm < 0.5)
			{
				xNorm = 0.0;
			}
			else
			{
				xNorm = 1.0;
			}
			if (vNorm < 0.5)
			{
				yNorm = 1.0;
			}
			else
			{
				yNorm = 0.0;
			}
			UV2xy(u, v, out var xStart, out var yStart);
			xNorm = xy2uvParms.xScale * (xStart + 10.0 - xy2uvParms.x0);
			yNorm = xy2uvParms.yScale * (yStart + 10.0 - xy2uvParms.y0);
			int iteration = 0;
			double du;
			double dv;
			double xPrev;
			double yPrev;
			do
			{
				du = uv2xyParms.a + uv2xyParms.b * xNorm + uv2xyParms.c * yNorm + uv2xyParms.d * xNorm * xNorm + uv2xyParms.e * yNorm * yNorm + uv2xyParms.f * xNorm * yNorm - uNorm;
				dv = uv2xyParms.g + uv2xyParms.h * xNorm + uv2xyParms.i * yNorm + uv2xyParms.j * xNorm * xNorm + uv2xyParms.k * yNorm * yNorm + uv2xyParms.l * xNorm * yNorm - vNorm;
				residual[0, 0] = du;
				residual[1, 0] = dv;
				double dudxNorm = uv2xyParms.b + 2.0 * uv2xyParms.d * xNorm + uv2xyParms.f * yNorm;
				double dudyNorm = uv2xyParms.c + 2.0 * uv2xyParms.e * yNorm + uv2xyParms.f * xNorm;
				double dvdxNorm = uv2xyParms.h + 2.0 * uv2xyParms.j * xNorm + uv2xyParms.l * yNorm;
				double dvdyNorm = uv2xyParms.i + 2.0 * uv2xyParms.k * yNorm + uv2xyParms.l * xNorm;
				jacobian[0, 0] = dudxNorm;
				jacobian[0, 1] = dudyNorm;
				jacobian[1, 0] = dvdxNorm;
				jacobian[1, 1] = dvdyNorm;
				try
				{
					inverse = jacobian.Inverse;
				}
				catch
				{
					// A singular Jacobian returns the point whose normalized coordinates are 0.5
					// in each axis, not a solved position.
					x = 0.5 / uv2xyParms.xScale + uv2xyParms.x0;
					y = 0.5 / uv2xyParms.yScale + uv2xyParms.y0;
					return false;
				}
				xPrev = xNorm;
				yPrev = yNorm;
				// Newton update: the 2x2 inverse Jacobian times the residual gives the correction,
				// which is subtracted.
				double xStep = 0.0 - (inverse[0, 0] * du + inverse[0, 1] * dv);
				double yStep = 0.0 - (inverse[1, 0] * du + inverse[1, 1] * dv);
				xNorm += xStep;
				yNorm += yStep;
				iteration++;
			}
			while (iteration < maxIterations && (!(Math.Abs(xPrev - xNorm) <= tolerance) || !(Math.Abs(yPrev - yNorm) <= tolerance)));
			x = xNorm / uv2xyParms.xScale + uv2xyParms.x0;
			y = yNorm / uv2xyParms.yScale + uv2xyParms.y0;
			return true;
		}

		/// <summary>
		/// The derivative of u with respect to x in real units, by the chain rule. The normalized
		/// derivative b + 2d·xNorm + f·yNorm is scaled by xScale, because xNorm moves xScale per
		/// unit of x, and divided by uScale to undo the u normalization.
		/// </summary>
		public double dudx(double x, double y)
		{
			double yNorm = uv2xyParms.yScale * (y - uv2xyParms.y0);
			double xNorm = uv2xyParms.xScale * (x - uv2xyParms.x0);
			return uv2xyParms.xScale / uv2xyParms.uScale * (uv2xyParms.b + 2.0 * uv2xyParms.d * xNorm + uv2xyParms.f * yNorm);
		}

		/// <summary>
		/// Same chain rule as dudx for v with respect to y, using the i, k and l terms with yScale
		/// and vScale.
		/// </summary>
		public double dvdy(double x, double y)
		{
			double yNorm = uv2xyParms.yScale * (y - uv2xyParms.y0);
			double xNorm = uv2xyParms.xScale * (x - uv2xyParms.x0);
			return uv2xyParms.yScale / uv2xyParms.vScale * (uv2xyParms.i + 2.0 * uv2xyParms.k * yNorm + uv2xyParms.l * xNorm);
		}

		/// <summary>
		/// Solves b + 2d·xNorm + f·yNorm = 0 for the x where u stops changing with x along row y,
		/// then converts it back to map units rounded to two decimals. A first-degree fit has no
		/// such point and returns -1E+20. If d is zero, the double division gives an infinity or
		/// NaN, and both fail the callers' strict range tests.
		/// </summary>
		public double SlopeX0(double y)
		{
			if (degreeFit == 1)
			{
				return -1E+20;
			}
			double yNorm = uv2xyParms.yScale * (y - uv2xyParms.y0);
			double x0 = (0.0 - (uv2xyParms.b + uv2xyParms.f * yNorm)) / (2.0 * uv2xyParms.d) / uv2xyParms.xScale + uv2xyParms.x0;
			dudx(x0, y);
			dudx(x0 - 1.0, y);
			dudx(x0 + 1.0, y);
			return Math.Round(x0, 2);
		}

		/// <summary>
		/// The y counterpart of SlopeX0: it solves i + 2k·yNorm + l·xNorm = 0 for the y where v
		/// stops changing with y along column x.
		/// </summary>
		public double SlopeY0(double x)
		{
			if (degreeFit == 1)
			{
				return -1E+20;
			}
			double xNorm = uv2xyParms.xScale * (x - uv2xyParms.x0);
			double y0 = (0.0 - (uv2xyParms.i + uv2xyParms.l * xNorm)) / (2.0 * uv2xyParms.k) / uv2xyParms.yScale + uv2xyParms.y0;
			dvdy(x, y0);
			dvdy(x, y0 - 1.0);
			dvdy(x, y0 + 1.0);
			return Math.Round(y0, 2);
		}

		/// <summary>
		/// Writes a gdal_translate -srcwin line that cuts the GCP image down to the pixel box
		/// enclosing every control mark. Size is inclusive, so uMin 120 and uMax 5120 give a width
		/// of 5001. Returns false without writing if the writer is null or either file name is
		/// empty.
		/// </summary>
		private bool AddGCP_Extract(StreamWriter Writer, string GCPfile, string NoCollarFile)
		{
			if (Writer == null || GCPfile == "" || NoCollarFile == "")
			{
				return false;
			}
			int uMax = -100000000;
			int vMax = -100000000;
			int uMin = 100000000;
			int vMin = 100000000;
			for (int i = 0; i < totalThumbRows; i++)
			{
				int lastRow = controlMarks.GetUpperBound(0);
				int lastCol = controlMarks.GetUpperBound(1);
				int row = controlMarks.GetLowerBound(0);
				while (row <= lastRow)
				{
					for (int j = controlMarks.GetLowerBound(1); j <= lastCol; j++)
					{
						CMark cMark = controlMarks[row, j];
						uMax = Math.Max(uMax, cMark.uImage);
						vMax = Math.Max(vMax, cMark.vImage);
						uMin = Math.Min(uMin, cMark.uImage);
						vMin = Math.Min(vMin, cMark.vImage);
					}
					row++;
				}
			}
			string command = "Gdal_Translate -srcwin " + string.Format("{0} {1} {2} {3} ", new object[4]
			{
				uMin,
				vMin,
				uMax - uMin + 1,
				vMax - vMin + 1
			});
			command = command + Quote(GCPfile) + Quote(NoCollarFile);
			Writer.WriteLine("ECHO. ");
			Writer.WriteLine("ECHO Extracting quad interior...");
			Writer.WriteLine(command);
			Writer.WriteLine("ECHO Output file: " + NoCollarFile);
			return true;
		}

		private bool MakeWarpCommands(StreamWriter Writer, string InputDatumFile, string OutputSRSfile, string InputGCPFile, string InputGCP_NoCollarFile, string OutputCollarFile, string OutputNoCollarFile)
		{
			if (Writer == null || OutputSRSfile == null)
			{
				return false;
			}
			string resampling;
			string warpCommand;
			// Palette images use nearest-neighbour resampling, because interpolating palette
			// indices would blend unrelated colour entries. The -order value makes gdalwarp use a
			// polynomial of the same degree as the fit, -wm 500 sets the warp memory, and -multi
			// allows multiple threads.
			if (scanFile.PaletteFile)
			{
				resampling = " near ";
				warpCommand = "gdalwarp -r" + resampling + "-multi -wm 500 -order " + degreeFit + " ";
			}
			else
			{
				resampling = " bilinear ";
				warpCommand = "gdalwarp -r" + resampling + "-multi -wm 500 -order " + degreeFit + " ";
			}
			if (OutputCollarFile != "")
			{
				string command = warpCommand + " -t_SRS " + Quote(OutputSRSfile) + Quote(InputGCPFile) + Quote(OutputCollarFile);
				Writer.WriteLine("ECHO. ");
				Writer.WriteLine("ECHO Projecting image quadrangle and surrounding collar area...");
				Writer.WriteLine(command);
				Writer.WriteLine("ECHO Output file: " + OutputCollarFile);
			}
			if (OutputNoCollarFile != "")
			{
				// When the collar warp was written first and the marks' map bounds are known, the
				// interior is cropped from that warped file instead of being warped a second time.
				// This relies on the collar command running earlier in the same batch.
				if (OutputCollarFile != "" && FindControlMarkBounds(OutputSRSfile, out var xmin, out var ymin, out var xmax, out var ymax))
				{
					// -projwin takes upper-left then lower-right, hence xmin ymax xmax ymin. The
					// invariant culture keeps the decimal point a period whatever the system
					// locale.
					string command = "Gdal_Translate -projwin " + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3} ", xmin, ymax, xmax, ymin);
					command = command + Quote(OutputCollarFile) + Quote(OutputNoCollarFile);
					Writer.WriteLine("ECHO. ");
					Writer.WriteLine("ECHO Extracting quad interior...");
					Writer.WriteLine(command);
					Writer.WriteLine("ECHO Output file: " + OutputNoCollarFile);
				}
				else
				{
					string command = warpCommand + " -t_SRS " + Quote(OutputSRSfile) + Quote(InputGCP_NoCollarFile) + Quote(OutputNoCollarFile);
					Writer.WriteLine("ECHO. ");
					Writer.WriteLine("ECHO Projecting quad interior...");
					Writer.WriteLine(command);
					Writer.WriteLine("ECHO Output file: " + OutputNoCollarFile);
				}
			}
			return true;
		}

		/// <summary>
		/// Projects every control mark's true longitude and latitude into the system named by
		/// SRSFile, going from a geographic system on the same datum, and returns the bounding box.
		/// Returns false, with the bounds left at their ±1E+10 start values, if the file defines
		/// neither a geographic nor a projected system.
		/// </summary>
		private bool FindControlMarkBounds(string SRSFile, out double xmin, out double ymin, out double xmax, out double ymax)
		{
			xmax = (ymax = -1E+10);
			xmin = (ymin = 1E+10);
			SpatialReference geogSRS = new SpatialReference(null);
			SpatialReference targetSRS = new SpatialReference(null);
			targetSRS.SetFromUserInput(SRSFile);
			if (targetSRS.IsProjected() == 0 && targetSRS.IsGeographic() == 0)
			{
				return false;
			}
			geogSRS.CopyGeogCSFrom(targetSRS);
			CoordinateTransformation coordinateTransformation = new CoordinateTransformation(geogSRS, targetSRS);
			int lastRow = controlMarks.GetUpperBound(0);
			int lastCol = controlMarks.GetUpperBound(1);
			int row = controlMarks.GetLowerBound(0);
			while (row <= lastRow)
			{
				for (int i = controlMarks.GetLowerBound(1); i <= lastCol; i++)
				{
					CMark cMark = controlMarks[row, i];
					double[] point = new double[2]
					{
						cMark.lonTrue,
						cMark.latTrue
					};
					coordinateTransformation.TransformPoint(point);
					xmin = Math.Min(point[0], xmin);
					ymin = Math.Min(point[1], ymin);
					xmax = Math.Max(point[0], xmax);
					ymax = Math.Max(point[1], ymax);
				}
				row++;
			}
			return true;
		}

		/// <summary>
		/// Clears the four stored systems, resolves the input string, and parses it. From the
		/// result it builds datumSRS (geographic only), userSRS (a copy), and polyconic and UTM
		/// systems on the same datum for the current quadrangle. A failed polyconic or UTM setup
		/// nulls only that system and is reported, without stopping the method. Returns false on an
		/// unreadable or unusable input.
		/// </summary>
		private bool MakeSRSs(string SRSInputString)
		{
			bool failed = false;
			string message = "";
			SpatialReference inputSRS = new SpatialReference(null);
			polySRS = null;
			utmSRS = null;
			datumSRS = null;
			userSRS = null;
			// An empty string falls back to defaultDatum. A name that matches a file beside the
			// chosen batch file, or failing that beside the source images, becomes that full path.
			if (SRSInputString == null || SRSInputString == "")
			{
				SRSInputString = defaultDatum;
			}
			else if (OFD_batchfile.FileName != null && OFD_batchfile.FileName.Length > 0 && File.Exists(Path.GetDirectoryName(OFD_batchfile.FileName) + "\\" + SRSInputString))
			{
				SRSInputString = Path.GetDirectoryName(OFD_batchfile.FileName) + "\\" + SRSInputString;
			}
			else if (File.Exists(sourceImageDirectory + "\\" + SRSInputString))
			{
				SRSInputString = sourceImageDirectory + "\\" + SRSInputString;
			}
			if (inputSRS.SetFromUserInput(SRSInputString) != 0)
			{
				failed = true;
				// Fallback form "DATUM+PROJECTION" with exactly one '+': for example "NAD27+UTM"
				// sets the NAD27 datum and then the quadrangle's UTM zone. A second part naming
				// neither UTM nor polyconic leaves failed true.
				string[] parts = SRSInputString.Trim().Split(new char[1]
				{
					'+'
				});
				if (parts.Count() == 2 && inputSRS.SetWellKnownGeogCS(parts[0].Trim().ToUpper()) == 0)
				{
					if (parts[1].ToLower().Contains("utm"))
					{
						int north = 0;
						// The north flag is 1 when the quadrangle's south edge is on or north of
						// the equator.
						if (quadSouth >= 0.0)
						{
							north = 1;
						}
						failed = inputSRS.SetUTM(UTMzone, north) != 0;
					}
					else if (parts[1].ToLower().Contains("poly"))
					{
						failed = inputSRS.SetPolyconic(quadSouth, lonMid, 0.0, 0.0) > 0;
					}
				}
				if (failed)
				{
					if (RBN_Manual.Checked)
					{
						MessageBox.Show("Can't decode input SRS:\n\n" + SRSInputString);
					}
					else
					{
						TBX_Errors.AppendText("Can't decode input SRS " + SRSInputString + "\n");
						AppendErrorFile();
					}
					return false;
				}
			}
			if (inputSRS.IsGeographic() == 0 && inputSRS.IsProjected() == 0)
			{
				if (RBN_Manual.Checked)
				{
					MessageBox.Show("File: " + xmlScanNode.fileName + "\nInput SRS not a projection or datum:\n\n:" + SRSInputString);
				}
				else
				{
					TBX_Errors.AppendText("File: " + xmlScanNode.fileName + "\nInput SRS not a projection or datum:\n" + SRSInputString + "\n");
					AppendErrorFile();
				}
				return false;
			}
			datumSRS = inputSRS.CloneGeogCS();
			userSRS = inputSRS.Clone();
			polySRS = datumSRS.CloneGeogCS();
			// The polyconic system takes the quadrangle's south edge as its latitude of origin and
			// lonMid as its central meridian, with no false easting or northing.
			failed = polySRS.SetPolyconic(quadSouth, lonMid, 0.0, 0.0) > 0;
			if (failed)
			{
				polySRS = null;
				message += "Datum ok, failed setting projection with:\n";
				message = message + "SetPolyconic(" + quadSouth + "," + lonMid + ", 0, 0)";
			}
			utmSRS = datumSRS.CloneGeogCS();
			int utmNorth = ((quadSouth >= 0.0) ? 1 : 0);
			failed = utmSRS.SetUTM(UTMzone, utmNorth) != 0;
			if (failed)
			{
				utmSRS = null;
				message += "Datum ok, failed setting projection with:\n";
				message = message + "SetUTM(" + UTMzone + "," + utmNorth + ")";
			}
			if (message != "")
			{
				if (RBN_Manual.Checked)
				{
					MessageBox.Show(message);
				}
				else
				{
					TBX_Errors.AppendText(message + Environment.NewLine);
					AppendErrorFile();
				}
			}
			if (utmSRS != null || polySRS != null || userSRS != null || datumSRS != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Trims the string and wraps it in quotes with a space on each side, so callers can join
		/// several quoted arguments with no separators. Quote("a") + Quote("b") gives ` "a"  "b" `.
		/// </summary>
		private string Quote(string InString)
		{
			InString = InString.Trim();
			return " \"" + InString + "\" ";
		}

		/// <summary>
		/// Runs the batch through "cmd /c" and polls every 100 ms. Application.DoEvents keeps the
		/// form responsive and lets stoppedProcessing be set meanwhile. The result string holds
		/// standard output, a line with any nonzero exit code, and standard error if more than 20
		/// characters remain after dropping "The handle is invalid." lines. A stop returns "Process
		/// Stopped" with exit code -1, and a start failure returns the exception message with exit
		/// code 1.
		/// </summary>
		private string ExecuteBatch(string BatchFile, out int ExitCode, bool RedirectStandardError, bool RedirectStandardOutput, bool UseShellExecute)
		{
			gdalProc = new Process();
			gdalProc.StartInfo.FileName = "cmd";
			// The caller passes the batch file quoted; quoting it again would leave it bare, where
			// Mono's argument parsing takes its backslashes for escapes.
			gdalProc.StartInfo.Arguments = "/c " + BatchFile;
			gdalProc.StartInfo.RedirectStandardError = RedirectStandardError;
			gdalProc.StartInfo.RedirectStandardOutput = RedirectStandardOutput;
			// The Process class can redirect streams only when shell execution is off, so that
			// setting is forced here.
			if (RedirectStandardError || RedirectStandardOutput)
			{
				gdalProc.StartInfo.UseShellExecute = false;
			}
			else
			{
				gdalProc.StartInfo.UseShellExecute = UseShellExecute;
			}
			gdalProc.Exited += GdalProcExited;
			gdalProcInProcess = true;
			Task<string> output = null;
			Task<string> errors = null;
			try
			{
				gdalProc.Start();
				// Redirected output is read while the batch runs, so that a full pipe cannot
				// leave the batch waiting on this loop.
				output = (RedirectStandardOutput ? gdalProc.StandardOutput.ReadToEndAsync() : null);
				errors = (RedirectStandardError ? gdalProc.StandardError.ReadToEndAsync() : null);
				// The loop ends when the Exited handler or the HasExited check clears
				// gdalProcInProcess, or when processing is stopped.
				while (gdalProcInProcess && !stoppedProcessing)
				{
					gdalProc.Refresh();
					Thread.Sleep(100);
					Application.DoEvents();
					if (stoppedProcessing)
					{
						ExitCode = -1;
						return "Process Stopped";
					}
					if (gdalProc != null && gdalProc.HasExited)
					{
						gdalProcInProcess = false;
					}
				}
			}
			catch (Exception ex)
			{
				if (debugGeneral)
				{
					MessageBox.Show("Exception waiting for CMD proc to finish. Exception string:\n" + ex.ToString() + "\nNot a fatal error but should not happen");
				}
				gdalProcInProcess = false;
				ExitCode = 1;
				return "Batch could not run: " + ex.Message + newLine;
			}
			if (stoppedProcessing)
			{
				ExitCode = -1;
				return "Process Stopped";
			}
			ExitCode = gdalProc.ExitCode;
			string result = "";
			if (!stoppedProcessing && gdalProc.StartInfo.RedirectStandardOutput)
			{
				result = result + output.Result + newLine;
			}
			if (ExitCode != 0)
			{
				result = result + "Batch exit code: " + ExitCode + newLine;
			}
			if (!stoppedProcessing && gdalProc.StartInfo.RedirectStandardError)
			{
				string errorText = errors.Result;
				errorText = errorText.Replace("The handle is invalid.\r\n", "");
				if (errorText.Length > 20)
				{
					result = result + "GDAL Error(s):" + newLine + errorText + newLine;
				}
			}
			if (stoppedProcessing)
			{
				ExitCode = -1;
				return "Process Stopped";
			}
			gdalProc.Dispose();
			gdalProc = null;
			return result;
		}

		/// <summary>
		/// Clears the flag that ExecuteBatch polls, ending its wait loop.
		/// </summary>
		private void GdalProcExited(object sender, EventArgs e)
		{
			gdalProcInProcess = false;
		}

		/// <summary>
		/// The output label is refreshed after the dialog closes, so it shows whatever was chosen
		/// there.
		/// </summary>
		private void BTN_ChangeOutput_Click(object sender, EventArgs e)
		{
			suiteForm.ShowDialog();
			UpdateOutputLabel();
		}

		private void BTN_Process_Enter(object sender, EventArgs e)
		{
		}

		private void ClearErrorsClick(object sender, EventArgs e)
		{
			TBX_Errors.Clear();
		}

		private void ClearOutputClick(object sender, EventArgs e)
		{
			TBX_Output.Clear();
		}

		private void CaptureOutputClick(object sender, EventArgs e)
		{
			// A capture window opens only when there is text to capture.
			if (TBX_Output.Text.Length > 0)
			{
				new CaptureTBX(TBX_Output).ShowDialog();
			}
		}

		private void CaptureErrorsClick(object sender, EventArgs e)
		{
			if (TBX_Errors.Text.Length > 0)
			{
				new CaptureTBX(TBX_Errors).ShowDialog();
			}
		}

		/// <summary>
		/// Keeps the capture and clear menu items enabled only while the output box has text.
		/// </summary>
		private void TBX_Output_TextChanged(object sender, EventArgs e)
		{
			if (TBX_Output.Text.Length > 0)
			{
				TSMItem_CaptureOutput.Enabled = (TSMItem_ClearOutput.Enabled = true);
			}
			else
			{
				TSMItem_CaptureOutput.Enabled = (TSMItem_ClearOutput.Enabled = false);
			}
		}

		/// <summary>
		/// Same pairing as for the output box, applied to the errors box.
		/// </summary>
		private void TBX_Errors_TextChanged(object sender, EventArgs e)
		{
			if (TBX_Errors.Text.Length > 0)
			{
				TSMItem_CaptureErrors.Enabled = (TSMItem_ClearErrors.Enabled = true);
			}
			else
			{
				TSMItem_CaptureErrors.Enabled = (TSMItem_ClearErrors.Enabled = false);
			}
		}

		/// <summary>
		/// The wording switches to latitude when the side name contains "LAT" in any case, as in
		/// "top latitude". Both limits are quoted: the last pixel reached and its map coordinate.
		/// The output box always gets the text; a dialog appears only in manual mode.
		/// </summary>
		private void ReportConcavity(string msg, int pixLimit, double geogLimit)
		{
			string text = $"Polynomial not reliable for extrapolating to {msg}. ";
			if (msg.ToUpper().Contains("LAT"))
			{
				text += "(Latitude not \nmonotonic in v.)";
				text += $" Can extend only to pixel {pixLimit}, latitude {geogLimit}.";
			}
			else
			{
				text += "(Longitude not \nmonotonic in u.)";
				text += $" Can extend only to pixel {pixLimit}, longitude {geogLimit}.";
			}
			text += "\nCollar pixels will likely be distorted. Consider linear fit or excluding collar.";
			if (RBN_Manual.Checked)
			{
				MessageBox.Show(text, "Extrapolation Error");
			}
			TBX_Output.AppendText(text);
		}

		/// <summary>
		/// Used when a side's walk runs out of steps before reaching the image edge; pixLimit is
		/// the last pixel coordinate reached.
		/// </summary>
		private void ReportExtrapolation(string Msg, int pixLimit)
		{
			string text = $"Problem looking for {Msg} \n Will use pixel {pixLimit} \nAre you extrapolating using a 2nd degree fit?";
			if (RBN_Manual.Checked)
			{
				MessageBox.Show(text, "Extrapolation Error");
			}
			TBX_Output.AppendText(text);
		}
	}
}
