using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Security;
using OSGeo.GDAL;
using OSGeo.OSR;
using Mapack;

namespace QUADG
{
/// <summary>
/// This is the main form for the application.
/// </summary>
public sealed partial class FRM_MainForm : Form
	{
  #region Summary
  /// <summary>
  /// write the error log file
  /// </summary>
  #endregion 
  private void AppendErrorFile()
    {
    // There is one error log for each run timestamp; each failed scan is added as another Scan
    // element.
    string fn = errorDirectory + "\\Errors_" + timeStamp + ".xml";

    // When the file does not exist yet, it is created with an empty ScanList root so that Load and
    // AppendChild below have an element to attach to.
    if (File.Exists(fn) == false)
      {
      // Before we do anything else, create an exception file if we don't have it already.
      XmlTextWriter xtr = new XmlTextWriter(fn,null);

      // Output the start elements
      xtr.WriteStartDocument();
      xtr.Formatting = Formatting.Indented;

      xtr.WriteStartElement("ScanList");
      xtr.WriteEndElement();

      xtr.WriteEndDocument();

      xtr.Close();      
      }

    XmlDocument doc = new XmlDocument();
    // Clearing the resolver stops the document from fetching any external resources while loading.
    doc.XmlResolver = null;
    doc.Load(fn);

    XmlNode node = doc.CreateNode(XmlNodeType.Element, "Scan", null);

    // the data we need is in scanFileInfo if we are not verifying
    // otherwise there will be an xmlscanmap item in the listbox
    XmlScanNode xsmm = (XmlScanNode) scanListArray[LBX_ListOfFiles.SelectedIndex];

    // Text values are escaped because they are joined into InnerXml, which is reparsed as markup.
    node.InnerXml += "<FileName>" + SecurityElement.Escape(xsmm.fileName) + "</FileName>\n";

    if (xsmm.mapName != null)
      node.InnerXml += "<MapName>" + SecurityElement.Escape(xsmm.mapName) + "</MapName>\n";

    if (xsmm.mapID != null)
      node.InnerXml += "<MapID>" + SecurityElement.Escape(xsmm.mapID) + "</MapID>\n";

    if (xsmm.SRS != null)
      node.InnerXml += "<SRS>" + SecurityElement.Escape(xsmm.SRS) + "</SRS>\n";

    node.InnerXml += "<East>" + DMSDD.ToDD(xsmm.east) + "</East>\n";
    node.InnerXml += "<West>" + DMSDD.ToDD(xsmm.west) + "</West>\n";
    node.InnerXml += "<North>" + DMSDD.ToDD(xsmm.north) + "</North>\n";
    node.InnerXml += "<South>" + DMSDD.ToDD(xsmm.south) + "</South>\n";
    node.InnerXml += "<Resolution>" + xsmm.resolution + "</Resolution>\n";
    
    if (xsmm.mapScale != null) 
      node.InnerXml += "<Scale>" + xsmm.mapScale + "</Scale>\n";

    node.InnerXml += "<ControlMarkRows>" + xsmm.markRows + "</ControlMarkRows>\n";
    node.InnerXml += "<ControlMarkCols>" + xsmm.markCols + "</ControlMarkCols>\n";
    node.InnerXml += "<MarkTickLength>" + xsmm.markTicLength + "</MarkTickLength>\n";
    node.InnerXml += "<MarkTickWidth>" + xsmm.markTicWidth + "</MarkTickWidth>\n";
    node.InnerXml += "<IgnoreCollarColor>" + xsmm.ignoreCollarColor + "</IgnoreCollarColor>\n";
    node.InnerXml += "<PerimeterMarksOnly>" + xsmm.perimeterMarksOnly + "</PerimeterMarksOnly>\n";
    doc.DocumentElement.AppendChild(node);

    doc.Save(fn);
    }

  public bool IsInteriorMark(int row, int col)
    {
    return (row > 0 && row < totalThumbRows - 1 &&
      col > 0 && col < totalThumbColumns - 1);
    }
  public bool IsCornerMark(int row, int col)
    {
    if (!(row == 0 && col == 0) &&
      !(row == 0 && col == totalThumbColumns-1) &&
      !(row == totalThumbRows-1 && col == 0) &&
      !(row == totalThumbRows-1 && col == totalThumbColumns-1))
      return false;

    return true;
    }
  /// <summary>
  /// Guess the initial marker location
  /// </summary>
  /// <param name="row">The row.</param>
  /// <param name="col">The col.</param>
  #region Summary
  private void FindWindow(int row, int col)
    {
    // This is what we will save:
    int x = 0;
    int y = 0;

    // if we are only matching the perimeter marks
    // we need to create the interior marks but exclude them from the calculations
    if ( perimeterMarksOnly && IsInteriorMark(row,col))
      {
      controlMarks[row,col].excludeFromFit = true;
      controlMarks[row,col].Type = MarkType.None;
      thumbBoxArray[row,col].CaptionType = ThumbCaptionType.Nothing;
      return;
      }
    if (scanStates[currentFileSelected].haveWindows)
      {
      x = scanStates[currentFileSelected].windows[row,col].x;
      y = scanStates[currentFileSelected].windows[row,col].y;
      }
    else if (scanStates[currentFileSelected].haveCorners)
      {
      if (row == 0 && col == 0)
        {
        x = scanStates[currentFileSelected].windows[0,0].x;
        y = scanStates[currentFileSelected].windows[0,0].y;
        }
      else if (row == totalThumbRows-1 && col == 0)
        {
        x = scanStates[currentFileSelected].windows[row,col].x;
        y = scanStates[currentFileSelected].windows[row,col].y;
        }
      else if (row == totalThumbRows-1 && col == totalThumbColumns-1)
        {
        x = scanStates[currentFileSelected].windows[row,col].x;
        y = scanStates[currentFileSelected].windows[row,col].y;
        }
      else if (row == 0 && col == totalThumbColumns-1)
        {
        x = scanStates[currentFileSelected].windows[row,col].x;
        y = scanStates[currentFileSelected].windows[row,col].y;
        }
      else
        {
        x = y = 0;
        }
      }
    // A stored window of 0,0 is taken to mean "no window", so a real mark at pixel 0,0 would
    // always be guessed again.
    if (x == 0 && y == 0)
      {
      // Labels: (row,col) and (x,y)
      // top left of below is (0,0) on screen;  subtract 1 from totalThumbRows and totalThumbColumns
      //
      // Convert col and row into fractional distances.  Col/Row 0 as number 0.0
      // col/row totalCols/totalRows - 1 is 1.0 the fractions are separated by 1/(N-1) where N is the total.
      double fx = (double) col / (totalThumbColumns - 1);
      double fy = (double) row / (totalThumbRows - 1);

      // we need to 
      // 1 - convert from integer thumbnail (row,col) into floating point b/t 0.0f and 1.0f
      // 2 - calculate for top line and for bottom line the locations where the horizontal
      //     line should be.
      // 3 - interpolate between those in the vertical direction.
      GuessMarkLocation(fx, fy, out x, out y);
      // Corner marks keep the interpolated guess. Every other mark is placed with an exact
      // four-corner fit from the corner marks' ground and image positions, so the corners must
      // already be set.
      if (!IsCornerMark(row,col))
        {
        PointD v_data1original = new PointD(controlMarks[0,0].xTrue, controlMarks[0,0].yTrue);
        PointD v_data2original = new PointD(controlMarks[totalThumbRows-1,0].xTrue, controlMarks[totalThumbRows-1,0].yTrue);
        PointD v_data3original = new PointD(controlMarks[totalThumbRows-1,totalThumbColumns-1].xTrue, controlMarks[totalThumbRows-1,totalThumbColumns-1].yTrue);
        PointD v_data4original = new PointD(controlMarks[0,totalThumbColumns-1].xTrue, controlMarks[0,totalThumbColumns-1].yTrue);

        PointD v_image1original = new PointD(controlMarks[0,0].uImage,controlMarks[0,0].vImage);
        PointD v_image2original = new PointD(controlMarks[totalThumbRows-1,0].uImage,controlMarks[totalThumbRows-1,0].vImage);
        PointD v_image3original = new PointD(controlMarks[totalThumbRows-1,totalThumbColumns-1].uImage,controlMarks[totalThumbRows-1,totalThumbColumns-1].vImage);
        PointD v_image4original = new PointD(controlMarks[0,totalThumbColumns-1].uImage,controlMarks[0,totalThumbColumns-1].vImage);

        PointD v_data = new PointD(controlMarks[row,col].xTrue,controlMarks[row,col].yTrue);
        PointD oxy = ExactFit.UVatXY(v_data, v_image1original,v_image2original,v_image3original,v_image4original,
          v_data1original,v_data2original,v_data3original,v_data4original);

        x = (int) Math.Round(oxy.x);
        y = (int) Math.Round(oxy.y);
        }
      // we want to save the window so we can reinitialize our search.
      scanStates[currentFileSelected].windows[row,col].x = x;
      scanStates[currentFileSelected].windows[row,col].y = y;
      }

    // first assume the windows are centered at the expected marker position.
    controlMarks[row,col].uImage = x;
    controlMarks[row,col].vImage = y;
    
    thumbBoxArray[row,col].CaptionType = ThumbCaptionType.ReadyForSearch;	// unfortunate internal name.  Be careful.
    thumbBoxArray[row,col].bitmapUnsized = CenterThumbImage(row,col);
	  thumbBoxArray[row,col].Redraw();
    }
  #endregion

  /// <summary>
  /// Find the marker and adjusts the former control point position to the new control point.
  /// </summary>
  /// <param name="row">The row.</param>
  /// <param name="col">The col.</param>
  /// <param name="needSearch">if set to <c>true</c> [need search].</param>
  private double SearchForMark(int row, int col, bool needSearch)
    {
    // number of rows,cols that we have come up with.
    if (controlMarks.GetUpperBound(0) < row || controlMarks.GetUpperBound(1) < col)
      return 1.0;

    PTuvval structUVval;

    if (needSearch)
		{
      structUVval = controlMarks[row,col].MatchPattern(  controlMarks[row,col].uImage
															  ,controlMarks[row,col].vImage
															  ,(int) Math.Ceiling(searchRadius.Pixels)
															  ,scanFile,
                (debugSearches ? 
                  (markFolder + "\\Mark_" + row.ToString() + "_" + col.ToString() + "_" + controlMarks[row,col].Type.ToString()) :
                  ""));

		    controlMarks[row,col].uImage =  structUVval.U;
		    controlMarks[row,col].vImage =  structUVval.V;
		    controlMarks[row,col].SearchError =  structUVval.value;
		    }
    else
      {
      // restore search state
      controlMarks[row,col].uImage = scanStates[currentFileSelected].windows[row,col].x;
      controlMarks[row,col].vImage = scanStates[currentFileSelected].windows[row,col].y;
      structUVval.value = 0.0;
      }

    thumbBoxArray[row,col].bitmapUnsized = CenterThumbImage(row,col);  
    thumbBoxArray[row,col].CaptionType = ThumbCaptionType.Searched;
    thumbBoxArray[row,col].Redraw();
    return structUVval.value;
    }
  // This function recreates a thumbnail such that the column/row midpoint is in the center of the thumbnail
  // if the thumbnail goes out of bounds of the scan image, then we need to pad it.
  private Bitmap CenterThumbImage(int row, int col)
		{
		  // The box is centred on the mark, and padding beyond the scan edge is left to
		  // ExtractRectangle.
		  int boxLeft = (controlMarks[row,col].uImage) - adjustedThumbWidth/2;
		  int boxTop = (controlMarks[row,col].vImage) - adjustedThumbHeight/2;

		  Rectangle boundingbox = new Rectangle(boxLeft,boxTop,adjustedThumbWidth,adjustedThumbHeight);
      thumbBoxArray[row,col].thisBoundingBoxStart = boundingbox;
      thumbBoxArray[row,col].thisBoundingBoxCurrent = boundingbox;

		  return scanFile.ExtractRectangle(boundingbox);
		}

  public Bitmap GetThumbImage(Rectangle xBoundingBox)
    {
    return (scanFile.ExtractRectangle(xBoundingBox));
    }

  /// <summary>
  /// Bilinear interpolation between the four corner guesses: corners 1 and 4 lie on the top edge,
  /// corners 2 and 3 on the bottom edge. For example, with fx = 0.5 and fy = 0, x is the midpoint
  /// of corner 1 and corner 4.
  /// </summary>
  private void GuessMarkLocation(double fx, double fy, out int x, out int y)
	{
	// fx is the fractional distance of the left edge, fy is the fractional distance below the top
	double Top = (1.0 - fx) * corn1PT.x + fx * corn4PT.x;
	double Bot = (1.0 - fx) * corn2PT.x + fx * corn3PT.x;
	double LeftEdge = (1.0 - fx) * corn1PT.y + fx * corn4PT.y;
	double RightEdge =  (1.0 - fx) * corn2PT.y + fx * corn3PT.y;

  x = (int) Math.Round((1.0 - fy) * Top + (fy) * Bot);
	y = (int) Math.Round((1.0 - fy) * LeftEdge + (fy) * RightEdge);

	return;
	}

  /// <summary>
  /// Fits image u,v as a polynomial in ground x,y by least squares, first order (3 terms) or second
  /// order (6 terms), and returns the RMS pixel error over every included mark. The mark at
  /// ExcludeRow, ExcludeCol is left out of the fit but still counted in the error.
  /// </summary>
  public double FitUV2XY(int ExcludeRow, int ExcludeCol)
    {
    double RMSpixels;
    int N;
    int Order;

    if (this.degreeFit == 2)
      Order = 6;
    else
      Order = 3;

    // Determine number of marks available
    N = 0;
		for (int CtrlRow=0; CtrlRow < this.totalThumbRows; CtrlRow++)
			{
			for (int CtrlCol=0; CtrlCol < this.totalThumbColumns; CtrlCol++)
				{
				if (this.controlMarks[CtrlRow,CtrlCol].Type != MarkType.None && !this.controlMarks[CtrlRow,CtrlCol].excludeFromFit)
          {
          // Passing a row and column that match no mark, for example -1,-1, fits with every mark.
          if (CtrlRow == ExcludeRow && CtrlCol == ExcludeCol)
            continue;
          else
            N++;
          }
	      }
      }
    // Build matrices
    Matrix mXY;
    if (this.degreeFit == 2)
      mXY = new Matrix(N,Order);
    else
      mXY = new Matrix(N,3);

    Matrix mUV = new Matrix(N,2);
    double sumXY2 = 0.0;
    double u0 = 0.0;
    double v0 = 0.0;
    // Both image axes are divided by the image height, so u and v keep the same scale; a 10000
    // pixel tall scan maps v from 0 to 1.0, and u ends up in the same units.
    double uScale = 1.0 / this.imageHeight;
    double vScale = uScale;
    double x0 = this.controlMarks[0,0].xTrue;
    double y0 = this.controlMarks[0,0].yTrue;
    // The scale is the reciprocal of the distance between the top-left and top-right marks; if
    // those two marks share an x value this divides by zero and the scale becomes infinite.
    double xScale = 1.0/Math.Abs(this.controlMarks[0,0].xTrue - this.controlMarks[0,this.totalThumbColumns-1].xTrue);
    double yScale = 1.0/Math.Abs(this.controlMarks[0,0].yTrue - this.controlMarks[this.totalThumbRows-1,0].yTrue);
    this.uv2xyParms = new LSFitParms();
    this.uv2xyParms.x0 = x0;
    this.uv2xyParms.y0 = y0;
    this.uv2xyParms.xScale = xScale;
    this.uv2xyParms.yScale = yScale;
 
    this.uv2xyParms.u0 = u0;
    this.uv2xyParms.v0 = v0;
    this.uv2xyParms.uScale = uScale;
    this.uv2xyParms.vScale = vScale;

    this.scaleXY.Init();
    this.scaleXY.AddTranslation(-x0,-y0);
    this.scaleXY.AddScale(xScale,yScale);
    this.scaleuv.Init();
    this.scaleuv.AddTranslation(-u0,-v0);
    this.scaleuv.AddScale(uScale,vScale);
    int count = 0;
    double x, y;
    double uhat, vhat;

		for (int CtrlRow=0; CtrlRow < this.totalThumbRows; CtrlRow++)
			{
			for (int CtrlCol=0; CtrlCol < this.totalThumbColumns; CtrlCol++)
				{
				if (this.controlMarks[CtrlRow,CtrlCol].Type != MarkType.None && !this.controlMarks[CtrlRow,CtrlCol].excludeFromFit)
          {
          if (CtrlRow == ExcludeRow && CtrlCol == ExcludeCol)
            continue;

          // Ground coordinates are shifted to the top-left mark and divided by the sheet width and
          // height, so a full-sheet span becomes about 1.0 and the columns of the design matrix
          // stay comparable in size for the decomposition.
          scaleXY.Forward(
              this.controlMarks[CtrlRow,CtrlCol].xTrue,
              this.controlMarks[CtrlRow,CtrlCol].yTrue,
              out x,
              out y);
          mXY[count,0] = 1.0;
          mXY[count,1] = x;
          mXY[count,2] = y;
          if (Order > 3)
            {
            mXY[count,3] = x * x;
            mXY[count,4] = y * y;
            mXY[count,5] = x * y;
            }
          scaleuv.Forward(this.controlMarks[CtrlRow,CtrlCol].uImage,
            this.controlMarks[CtrlRow,CtrlCol].vImage,
            out uhat,
            out vhat);
          mUV[count,0] = uhat;
          mUV[count,1] = vhat;
          count++;
          }
        }
      }
    // The count here must match N from the first pass; both loops use the same filter, so they
    // only differ if a mark changes between the passes.
    if (count != N)
      throw new ArgumentException("Error building Least Squares matrices");

    // We get our solutions via singular value decomposition
    SingularValueDecomposition svd = new SingularValueDecomposition(mXY) ;

    int rank, nullity;
    // Solving through the decomposition gives a least-squares result even when the design matrix
    // is rank deficient; rank and nullity are returned but never checked.
    this.polyFit = svd.Solve(mUV, out rank, out nullity);
    
    this.uv2xyParms.a = this.polyFit[0,0];
    this.uv2xyParms.b = this.polyFit[1,0];
    this.uv2xyParms.c = this.polyFit[2,0];
    this.uv2xyParms.g = this.polyFit[0,1];
    this.uv2xyParms.h = this.polyFit[1,1];
    this.uv2xyParms.i = this.polyFit[2,1];
    // In a first-order fit the quadratic coefficients are set to zero, so the same six-term
    // formula can be used for either order.
    if (Order > 3)
    {
      this.uv2xyParms.d = this.polyFit[3,0];
      this.uv2xyParms.e = this.polyFit[4,0];
      this.uv2xyParms.f = this.polyFit[5,0];
      this.uv2xyParms.j = this.polyFit[3,1];
      this.uv2xyParms.k = this.polyFit[4,1];
      this.uv2xyParms.l = this.polyFit[5,1];
    }

    else
      {
      this.uv2xyParms.d = this.uv2xyParms.e = this.uv2xyParms.f = 0.0;
      this.uv2xyParms.j = this.uv2xyParms.k = this.uv2xyParms.l = 0.0;
      }
 
    // Calculate error between control points and this fit
    RMSpixels = 0.0;
    count = 0;

		for (int CtrlRow=0; CtrlRow < this.totalThumbRows; CtrlRow++)
			{
			for (int CtrlCol=0; CtrlCol < this.totalThumbColumns; CtrlCol++)
				{
				if (this.controlMarks[CtrlRow,CtrlCol].Type != MarkType.None && !this.controlMarks[CtrlRow,CtrlCol].excludeFromFit)
          {
          // XY2uv reads polyFit and scaleXY, which were just set above, so this error loop has to
          // run after the solve.
          this.XY2uv(this.controlMarks[CtrlRow,CtrlCol].xTrue,
            this.controlMarks[CtrlRow,CtrlCol].yTrue,
            out this.controlMarks[CtrlRow,CtrlCol].uHat,
            out this.controlMarks[CtrlRow,CtrlCol].vHat);

          double err = this.controlMarks[CtrlRow,CtrlCol].PixelError;
          this.controlMarks[CtrlRow,CtrlCol].LSFitError = err;
          sumXY2 += err*err;
          count++;
          }
          else
            this.controlMarks[CtrlRow,CtrlCol].LSFitError = 0.0;
        } 
      }
    // With no included marks, count is zero and the result is NaN rather than an exception.
    RMSpixels = Math.Sqrt(sumXY2/count);
    return RMSpixels;
    }

  /// <summary>
  /// The inverse fit maps image u,v to ground x,y. It uses its own pair of scalers, so it does not
  /// overwrite the scalers that XY2uv depends on.
  /// </summary>
  public double FitXY2UV()
    {
    double RMSpixels;
    int N;
    int Order;

    if (this.degreeFit == 2)
      Order = 6;
    else
      Order = 3;

    // Determine number of marks available
    N = 0;
		for (int CtrlRow=0; CtrlRow < this.totalThumbRows; CtrlRow++)
			{
			for (int CtrlCol=0; CtrlCol < this.totalThumbColumns; CtrlCol++)
				{
				if (this.controlMarks[CtrlRow,CtrlCol].Type != MarkType.None && !this.controlMarks[CtrlRow,CtrlCol].excludeFromFit)
					N++;
	      }
      }
    // Build matrices
    Matrix mXY;
    if (this.degreeFit == 2)
      mXY = new Matrix(N,Order);
    else
      mXY = new Matrix(N,3);
    Matrix mUV = new Matrix(N,2);
    double sumXY2 = 0.0;
    double u0 = 0.0;
    double v0 = 0.0;
    double uScale = 1.0 / this.imageHeight;
    double vScale = uScale;
    double x0 = this.controlMarks[0,0].xTrue;
    double y0 = this.controlMarks[0,0].yTrue;
    double xScale = 1.0/Math.Abs(this.controlMarks[0,0].xTrue - this.controlMarks[0,this.totalThumbColumns-1].xTrue);
    double yScale = 1.0/Math.Abs(this.controlMarks[0,0].yTrue - this.controlMarks[this.totalThumbRows-1,0].yTrue);
    this.xy2uvParms = new LSFitParms();
    this.xy2uvParms.x0 = x0;
    this.xy2uvParms.y0 = y0;
    this.xy2uvParms.xScale = xScale;
    this.xy2uvParms.yScale = yScale;
 
    this.xy2uvParms.u0 = u0;
    this.xy2uvParms.v0 = v0;
    this.xy2uvParms.uScale = uScale;
    this.xy2uvParms.vScale = vScale;
    this.fitXY2UVscaleXY.Init();
    this.fitXY2UVscaleXY.AddTranslation(-x0,-y0);
    this.fitXY2UVscaleXY.AddScale(xScale,yScale);
    this.fitXY2UVscaleuv.Init();
    this.fitXY2UVscaleuv.AddTranslation(-u0,-v0);
    this.fitXY2UVscaleuv.AddScale(uScale,vScale);
    int count = 0;
    double u, v;
    double xhat, yhat;

		for (int CtrlRow=0; CtrlRow < this.totalThumbRows; CtrlRow++)
			{
			for (int CtrlCol=0; CtrlCol < this.totalThumbColumns; CtrlCol++)
				{
				if (this.controlMarks[CtrlRow,CtrlCol].Type != MarkType.None && !this.controlMarks[CtrlRow,CtrlCol].excludeFromFit)
          {
          fitXY2UVscaleuv.Forward(
              this.controlMarks[CtrlRow,CtrlCol].uImage,
              this.controlMarks[CtrlRow,CtrlCol].vImage,
              out u,
              out v);
          mXY[count,0] = 1.0;
          mXY[count,1] = u;
          mXY[count,2] = v;
          if (Order > 3)
            {
            mXY[count,3] = u * u;
            mXY[count,4] = v * v;
            mXY[count,5] = u * v;
            }
          fitXY2UVscaleXY.Forward(this.controlMarks[CtrlRow,CtrlCol].xTrue,
            this.controlMarks[CtrlRow,CtrlCol].yTrue,
            out xhat,
            out yhat);
          mUV[count,0] = xhat;
          mUV[count,1] = yhat;
          count++;
          }
        }
      }
    if (count != N)
      throw new ArgumentException("Error building Least Squares matrices");

    // We get our solutions via singular value decomposition
    SingularValueDecomposition svd = new SingularValueDecomposition(mXY) ;

    int rank, nullity;
    Matrix polyFit = svd.Solve(mUV, out rank, out nullity);
    
    this.xy2uvParms.a = polyFit[0,0];
    this.xy2uvParms.b = polyFit[1,0];
    this.xy2uvParms.c = polyFit[2,0];
    this.xy2uvParms.g = polyFit[0,1];
    this.xy2uvParms.h = polyFit[1,1];
    this.xy2uvParms.i = polyFit[2,1];
    if (Order > 3)
    {
      this.xy2uvParms.d = polyFit[3,0];
      this.xy2uvParms.e = polyFit[4,0];
      this.xy2uvParms.f = polyFit[5,0];
      this.xy2uvParms.j = polyFit[3,1];
      this.xy2uvParms.k = polyFit[4,1];
      this.xy2uvParms.l = polyFit[5,1];
    }

    else
      {
      this.xy2uvParms.d = this.xy2uvParms.e = this.xy2uvParms.f = 0.0;
      this.xy2uvParms.j = this.xy2uvParms.k = this.xy2uvParms.l = 0.0;
      }
 
    // Calculate error between control points and this fit
    RMSpixels = 0.0;
    count = 0;

		for (int CtrlRow=0; CtrlRow < this.totalThumbRows; CtrlRow++)
			{
			for (int CtrlCol=0; CtrlCol < this.totalThumbColumns; CtrlCol++)
				{
				if (this.controlMarks[CtrlRow,CtrlCol].Type != MarkType.None && !this.controlMarks[CtrlRow,CtrlCol].excludeFromFit)
          {
          UV2xy(this.controlMarks[CtrlRow,CtrlCol].uImage,
            this.controlMarks[CtrlRow,CtrlCol].vImage,
            out xhat,
            out yhat);

          // This error is measured in ground units, not pixels, whatever the variable name says.
          double err = Math.Sqrt(
            Math.Pow(this.controlMarks[CtrlRow,CtrlCol].xTrue - xhat,2) +
            Math.Pow(this.controlMarks[CtrlRow,CtrlCol].yTrue - yhat,2));
          sumXY2 += err*err;
          count++;
          }
        } 
      }
    RMSpixels = Math.Sqrt(sumXY2/count);
    return RMSpixels;
    }

  public void UV2xy(double u, double v, out double x, out double y)
    {
    double uu = this.xy2uvParms.uScale * (u - this.xy2uvParms.u0);
    double vv = this.xy2uvParms.vScale * (v - this.xy2uvParms.v0);
    // The scaler output replaces uu and vv computed just above, so the u0, v0 and scale fields
    // only matter through fitXY2UVscaleuv.
    fitXY2UVscaleuv.Forward(u,v,out uu,out vv);
    double xhat = xy2uvParms.a + xy2uvParms.b * uu + xy2uvParms.c * vv +
      xy2uvParms.d * uu * uu + xy2uvParms.e * vv * vv + xy2uvParms.f * uu * vv;
    double yhat = xy2uvParms.g + xy2uvParms.h * uu + xy2uvParms.i * vv +
      xy2uvParms.j * uu * uu + xy2uvParms.k * vv * vv + xy2uvParms.l * uu * vv;    
    x = xhat / this.xy2uvParms.xScale  + this.xy2uvParms.x0;
    y = yhat / this.xy2uvParms.yScale + this.xy2uvParms.y0;
    // The inverse scaler output replaces x and y computed just above; it undoes the ground
    // normalisation used in FitXY2UV.
    fitXY2UVscaleXY.Inverse(xhat,yhat,out x,out y);
    }
  /// <summary>
  /// This uses polyFit and the scalers from the last FitUV2XY call, so a fit has to run before it
  /// is used.
  /// </summary>
  public void XY2uv(double x, double y, out double uhat, out double vhat)
    {
    double xx,yy;
    this.scaleXY.Forward(x,y,out xx,out yy);
    double uu = polyFit[0,0] + polyFit[1,0] * xx + polyFit[2,0] * yy;
    double vv = polyFit[0,1] + polyFit[1,1] * xx + polyFit[2,1] * yy;
    // If rows > 3, we have second order coefficients
    if (polyFit.Rows > 3)
      {
      uu += polyFit[3,0] * xx * xx + polyFit[4,0] * yy * yy + polyFit[5,0] * xx * yy;
      vv += polyFit[3,1] * xx * xx + polyFit[4,1] * yy * yy + polyFit[5,1] * xx * yy;
      }
    this.scaleuv.Inverse(uu,vv,out uhat,out vhat);
    }

	#region image transformation stuff

  /// <summary>
  /// transform the output image
  /// </summary>
  public void TransformImage( )
    {
    if (this.suiteForm.propertysuites.Count < 1)
      return;

    StreamWriter outputSW;
    string fn;
    string RootFileName;
    string BatchFile;
    string ErrorFile;
    string UTMwktFile;
    string PolyWktFile;
    string DatumWktFile;
    string UserPrjFile;
    string outputFile;
    string outputBat;

    // The output name comes from the map name when one is set, and otherwise from the scan file
    // name.
    if (((XmlScanNode) scanListArray[LBX_ListOfFiles.SelectedIndex]).mapName != null &&
        ((XmlScanNode) scanListArray[LBX_ListOfFiles.SelectedIndex]).mapName != "")
      RootFileName = Path.GetFileNameWithoutExtension(((XmlScanNode) scanListArray[LBX_ListOfFiles.SelectedIndex]).mapName);
    else
      RootFileName = Path.GetFileNameWithoutExtension(((XmlScanNode) scanListArray[LBX_ListOfFiles.SelectedIndex]).fileName);


    outputFile = outputImageDirectory + "\\" + RootFileName;
    outputBat = tempFolder + "\\" + RootFileName;


    BatchFile = tempFolder + "\\Quad-G.bat";
    DatumWktFile = tempFolder + "\\Datum.wkt";
    UTMwktFile = tempFolder + "\\UTM.wkt";
    PolyWktFile = tempFolder + "\\Poly.wkt";
    UserPrjFile = tempFolder + "\\User.prj";
    ErrorFile = tempFolder + "\\Error.txt";

    // Save the Datum coordinate system
    string sDatum = null;

    datumSRS.ExportToWkt(out sDatum);
    using ( StreamWriter sw = new StreamWriter(DatumWktFile)) 
        {sw.Write(sDatum);sw.Close();}

    // Save the UTM Coordinate System
    if (utmSRS != null)
      {
      string sUTMwkt = null;
      utmSRS.ExportToWkt(out sUTMwkt);
      using ( StreamWriter sw = new StreamWriter(UTMwktFile)) 
        {sw.Write(sUTMwkt);sw.Close();}
      }
    // Save the Polyconic Coordinate System
    if (polySRS != null)
      {
      string sPolywkt = null;
      polySRS.ExportToWkt(out sPolywkt);
      using ( StreamWriter sw = new StreamWriter(PolyWktFile)) 
        {sw.Write(sPolywkt);sw.Close();}
      }

    // Save the User Custom Coordinate System
    if (userSRS != null)
      {
        string sUserWkt = null;
        userSRS.ExportToWkt(out sUserWkt);
        string proj4;
        userSRS.ExportToProj4(out proj4);

        using ( StreamWriter sw = new StreamWriter(UserPrjFile)) 
          {sw.Write(sUserWkt);sw.Close();}
      }

    
    ///<summary>
    ///Create a list with output images.
    ///Each output image is cumulated for Quality Assurance
    ///</summary>
    this.outputImages = new List<string>();

    // If we want to warp our image, create the gcp output file and then warp it

    outputSW = new StreamWriter(BatchFile);
    try
      {
      fn = "call \"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\gdal\\gdalshell.bat\" ";
      outputSW.WriteLine(fn);

      for (int i=0; i < this.suiteForm.propertysuites.Count ;i++)
        AddCmds(i,outputSW,this.suiteForm.propertysuites[i], this.scanFile.fileName,RootFileName,tempFolder,outputImageDirectory);
      if (this.RBN_Manual.Checked)
        {
        outputSW.WriteLine("pause");
        }
      }
    finally
      {
      outputSW.Close();
      }

    // close the image file so we don't get the Access Denied error.
    this.scanFile.CloseFiles();
    string output = this.ExecuteBatch("\"" + BatchFile + "\"",out int ExitCode,
      false, false, true);

    // An exit code of -1 means the run was aborted; that path only cleans up.
    if (ExitCode == -1)
      {
      //Execution aborted
      }
    else if (ExitCode != 0)      //some error
      {
      //We want to show what has been put into the batch file so we don't have to
      //hunt for it.
      fn = newLine + "Batch file failed, contents are:" + newLine +
        File.ReadAllText(BatchFile)+newLine;

      //...but also into the textbox
      this.TBX_Output.AppendText(fn + newLine + output);
      if (this.RBN_Manual.Checked)
        MessageBox.Show(output + newLine + "See output window for batch file listing.");
      }
    else
      {
      fn = ((XmlScanNode) scanListArray[LBX_ListOfFiles.SelectedIndex]).fileName;
      this.TBX_Output.AppendText(newLine +
        "Starting QA. ");
      // QA checks the last output written by AddCmds: the warped file if warping was done,
      // otherwise the file with the control points attached.
      this.ValidateSavedSRS(this.QA_filename,this.QA_SRS);
      this.DoMapQAcheck(this.QA_filename);
      this.TBX_Output.AppendText(newLine +
        "All done with " + fn + ".");
      }

    // If the user aborted, make sure no image remains.
    if (this.stoppedProcessing)
      this.DeleteOutputFiles(this.outputImages,false);

    this.DeleteOutputFile(BatchFile);
    this.DeleteOutputFile(ErrorFile);
    this.DeleteOutputFile(UTMwktFile);
    this.DeleteOutputFile(PolyWktFile);
    this.DeleteOutputFile(UserPrjFile);

    //Finished with the temp image file(s) so delete them
    this.DeleteOutputFiles(this.outputImages,true);
    this.ResetButtons(false,false);
    }

  #region Summary
  /// <summary>
  /// Adds the commands to create the ouput files (may be an in memory or warped image) 
  /// and a QA check.
  /// </summary>
  /// <param name="SuiteNo">Index of the property suite.</param>
  /// <param name="Writer">The text file that will contain all file commands.</param>
  /// <param name="PS">PropertySuite selections determine what up to two output files will look like.</param>
  /// <param name="ScanFileName">Name of the scan file.</param>
  /// <param name="RootFileName">Name of the root file to start from.</param>
  /// <param name="TempFolder">The temp folder.</param>
  /// <param name="PermFolder">The perm folder.</param>
  #endregion
  public bool AddCmds(int SuiteNo, StreamWriter Writer,PropertySuite PS, string ScanFileName, string RootFileName, string TempFolder, string PermFolder)
    {
    string GCPoutputFile;
    string WarpedOutputFile;
    string StringCoordSystem;
    string Cmds;
    string CoordSystemName;
    string compression, overviews;
    double Xmin,Ymin,Xmax,Ymax;
    SpatialReference outputSRS;

    if (!TempFolder.EndsWith("\\"))
      TempFolder += "\\";
    if (!PermFolder.EndsWith("\\"))
      PermFolder += "\\";
    Writer.WriteLine("Echo .");
    Writer.WriteLine("Echo .");
    Writer.WriteLine("Echo Making ouput file " + (SuiteNo+1).ToString() + "...");
    if (PS.srsType == SRStype.utm)
      {
      outputSRS = this.utmSRS;
      CoordSystemName = "_UTM";
      }
    else if (PS.srsType == SRStype.poly)
      {
      outputSRS = this.polySRS;
      CoordSystemName = "_Polyconic";
      }
    else 
      {
      // User datum can be either projected or else geographic if they didn't choose a projection
      // We need to know the difference when determining whether or not to suggest a reprojection
      // of the path in the map index.  That is to say, we don't translate lonlat coordinates to
      // easting/northing in relative terms when translating the index path.
      outputSRS = this.userSRS;
      if (outputSRS.IsProjected() > 0)
        CoordSystemName = "_ProjCS";
      else
        CoordSystemName = "_GeogCS";
      }
    if (PS.compression == Compression.DEFLATE)
      compression = "_Deflate";
    else if (PS.compression == Compression.JPEG)
      compression = "_JPEG";
    else 
      compression = "";
    if (PS.overviews)
      overviews = "_OV";
    else
      overviews = "";

    // An in-memory output writes the control-point file straight to the permanent folder under its
    // final name. A warped output keeps it in the temp folder as an intermediate file.
    if (PS.outputType == OutputType.gcp)
      GCPoutputFile = PermFolder + RootFileName + CoordSystemName + compression + overviews + "_GCP.tif";
    else
      GCPoutputFile = TempFolder + RootFileName + CoordSystemName + "_GCP.tif";

    WarpedOutputFile = PermFolder + RootFileName + CoordSystemName + compression + overviews + ".tif";

    this.QA_SRS = outputSRS.Clone();
    outputSRS.ExportToWkt(out StringCoordSystem);

    // Remove previous copy if we're overwriting.
    if (File.Exists(GCPoutputFile))
      this.DeleteOutputFile(GCPoutputFile);

    // Push out the commands to the batch file, removing the GCP file
    // This is more for debugging.
    if (File.Exists(GCPoutputFile))
      {
      Writer.WriteLine("Echo .");
      Writer.WriteLine("Echo Deleting " + Quote(GCPoutputFile));
      Writer.WriteLine("del " + Quote(GCPoutputFile));
      }

    Cmds = "GDAL_Translate -co TILED=YES";
    if (PS.outputType == OutputType.gcp)
      {
      Cmds += " -co COMPRESS=" + PS.compression.ToString();
      // The predictor option is only passed to GDAL when the compression is NONE or DEFLATE, never
      // with JPEG.
      if (PS.compression == Compression.DEFLATE || PS.compression == Compression.NONE) // none or deflate take a tweak parameter

        Cmds += " -co PREDICTOR=2";
      }
    // The WKT goes on the command line without quotes; it has to stay a single argument to the
    // shell.
    Cmds += " -a_SRS " + StringCoordSystem;

    // Project each mark to user coordinate system and save it in each controlMark
    ProjectControlMarks(outputSRS , out Xmin, out Ymin, out Xmax , out Ymax);

    string GCPList = "";
    // Marks excluded from the fit, including interior marks in perimeter-only mode, are never
    // written as control points.
    foreach (CMark cm in this.controlMarks)
        {
        if( cm.excludeFromFit)
          continue;
        
        // we need to adjust the u,v values for image rotation.
        Point p = scanFile.InvertRotation(new Point(cm.uImage, cm.vImage));
        GCPList += string.Format(System.Globalization.CultureInfo.InvariantCulture, " -GCP {0} {1} {2} {3}",
          p.X, p.Y, cm.xTrue, cm.yTrue);
                      }

    // Quote is expected to add its own leading space; nothing else separates these arguments.
    Cmds += GCPList + Quote(this.scanFile.fileName) + Quote(GCPoutputFile);

    Writer.WriteLine("ECHO. ");
    Writer.WriteLine("ECHO Adding GCPs to image...");
    Writer.WriteLine(Cmds);
    Writer.WriteLine("ECHO Output file: " + Quote(GCPoutputFile));

    if (PS.outputType == OutputType.gcp)
      {
        // NOTE on overviews and HDF5 image types: these show up as subsets in ArcMap 9.2
        // because regular GIS professionals will see them as data layers.
        if ( PS.overviews )
          {
          Writer.WriteLine("ECHO Adding overviews (pyramids) to image...");
          Cmds = "gdaladdo -r average --config USE_RRD NO " + 
            "--config TILED YES " +
            Quote(GCPoutputFile) + " 2 4 8 16 32 64";
          Writer.WriteLine(Cmds);
          Writer.WriteLine("ECHO Output file: " + Quote(GCPoutputFile));
          }
      }
    this.outputImages.Add(GCPoutputFile);
	  this.QA_filename = GCPoutputFile;

	  // create a file with gdal information about this output.
    if (this.debugSRS)
    {
      Writer.WriteLine("GDALINFO " + Quote(GCPoutputFile) + " >> " +
        Quote(TempFolder + "GdalInfo" + this.timeStamp + ".txt"));
    }

    if (PS.outputType == OutputType.warped)
      {
      //Remove previous file if we're overwriting.
      if (File.Exists(WarpedOutputFile))
        this.DeleteOutputFile(WarpedOutputFile);

      // Push out the commands to the batch file, removing the GCP file
      if (File.Exists(WarpedOutputFile))
        {
        Writer.WriteLine("Echo.");
        Writer.WriteLine("Echo Deleting " + Quote(WarpedOutputFile));
        Writer.WriteLine("del " + Quote(WarpedOutputFile));
        }

      string s;
      // Palette images use nearest-neighbour resampling, so warping never blends colour indices
      // into values that are not in the palette.
      if (this.scanFile.PaletteFile)
        s = " near ";
      else
        s = " bilinear ";

      Cmds = "gdalwarp -r" + s + "-multi -wm 500 "
						+ "-order " + this.degreeFit.ToString()
						+ " -co TILED=YES ";
      Cmds += " -co COMPRESS=" + PS.compression.ToString();
      if (PS.compression == Compression.DEFLATE || PS.compression == Compression.NONE) // none or deflate take a tweak parameter
        Cmds += " -co PREDICTOR=2 ";
      Cmds += Quote(GCPoutputFile) + Quote(WarpedOutputFile);

      Writer.WriteLine("ECHO. ");
      Writer.WriteLine("ECHO Warping image...");
      Writer.WriteLine(Cmds);
      Writer.WriteLine("ECHO Output file: " + Quote(WarpedOutputFile));
      // need to track output for deletion if aborted
      this.outputImages.Add(WarpedOutputFile);
      this.QA_filename = WarpedOutputFile;

      if (this.debugSRS)
        Writer.WriteLine("GDALINFO " + Quote(WarpedOutputFile) + " >> " +
          Quote(TempFolder + "GdalInfo" + this.timeStamp + ".txt"));

      // NOTE on overviews and HDF5 image types: these show up as subsets in ArcMap 9.2
      // because regular GIS professionals will see them as data layers.
      // do it on the warped file, since that is what they will see.
      if ( PS.overviews )
        {
        Writer.WriteLine("ECHO Adding overviews (pyramids) to image...");
        Cmds = "gdaladdo -r average --config USE_RRD NO " + 
          "--config TILED YES " +
          Quote(WarpedOutputFile) + " 2 4 8 16 32 64";
        Writer.WriteLine(Cmds);
        Writer.WriteLine("ECHO Output file: " + Quote(WarpedOutputFile));
        }
      }
    return true;
    }

  // Save the coordinates from datum coordinate system into a user coordinate sytem
  private bool ProjectControlMarks(SpatialReference SRS,out double Xmin, out double Ymin, out double Xmax, out double Ymax)
    {
    #region summary
    // controlmarks contains a matrix of control points.
    // each control point has in/out xy,uv information
    #endregion
    Xmin = Ymin = 1e+50;
    Xmax = Ymax = -1e+50;

	  CoordinateTransformation ct;
	  double[] p = {0.0F,0.0F};
    try
      {
      ct = new CoordinateTransformation(this.datumSRS, SRS);

      for (int CtrlRow=0; CtrlRow < this.totalThumbRows; CtrlRow++)
        {
        for (int CtrlCol=0; CtrlCol < this.totalThumbColumns; CtrlCol++)
          {
          p[0] = this.controlMarks[CtrlRow,CtrlCol].lonTrue;
          p[1] = this.controlMarks[CtrlRow,CtrlCol].latTrue;
          // TransformPoint updates the array in place, so p holds the projected x,y after this
          // call.
          ct.TransformPoint(p);
          this.controlMarks[CtrlRow,CtrlCol].xTrue = p[0];
          this.controlMarks[CtrlRow,CtrlCol].yTrue = p[1];
          Xmin = Math.Min(Xmin,p[0]);
          Xmax = Math.Max(Xmax,p[0]);
          Ymin = Math.Min(Ymin,p[1]);
          Ymax = Math.Max(Ymax,p[1]);
          }
        }
      return true;
      }
    catch
      {
      return false;
      }
    }

  #endregion // image transformation stuff

  }
}
