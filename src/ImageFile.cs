using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using OSGeo.GDAL;
using OSGeo.OSR;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace QUADG
  {
  /// <summary>
  /// class deals with the images used by QUAD-G - methods are used for loading, writing and managing images in QUAD-G
  /// </summary>
  /// 
  public class ImageFile
    {



    private FRM_MainForm thisParent;
    private Dataset DS;
    CoordinateTransformation xformLonLat2XY, xformXY2LonLat;

    private double[] geoT = new double[6];
    private int gcpCount;
    private GCP[] gcpArray;
    private SpatialReference gcpProjection;
    private SpatialReference projection;

    public string fileName;



    int scanImageHeight;
    int scanImageWidth;

    Color collarColor;
    private Bitmap bitmapProcess = new Bitmap(1, 1);
    private unsafe byte* pBase = null;   // pointer to first pixel

    int bitmapWidthBytes;
    int bitmapHeightBytes;
    int bitmapWidthPixels;
    int bitmapHeightPixels;
    BitmapData bitmapData = null;

    public bool rotatedScan;
    public string tempPpmName;


    /// <summary>
    /// Field order is b, g, r with Pack = 1 so that one Pixel is exactly 3 bytes and matches the
    /// byte order of a Format24bppRgb row. CopyToBitmap and PixelAt cast raw bitmap bytes to
    /// Pixel*, so reordering or padding this struct would corrupt the image.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public unsafe struct Pixel
      {

      public Pixel(byte R, byte G, byte B)
        {
        r = R;
        g = G;
        b = B;
        }

      public byte b;
      public byte g;
      public byte r;

      }
    private Pixel[] ColorTable;

    public unsafe ImageFile(FRM_MainForm ThisParent)
      {
      thisParent = ThisParent;
      }

    public bool PaletteFile
      {
      get
        {
        return (ColorTable != null);
        }
      set { }
      }

    public Color CollarColor
      {
      get { return collarColor; }
      set { }
      }

    public int Height
      {
      get { return scanImageHeight; }
      set { }
      }

    public int Width
      {
      get { return scanImageWidth; }
      set { }
      }

    public double Xres
      {
      get { return geoT[1]; }
      set { }
      }

    public double Yres
      {
      get { return geoT[5]; }
      set { }
      }

    public int GCPcount
      {
      get { return gcpCount; }
      set { }
      }

    public GCP[] GCPs
      {
      get { return gcpArray; }
      set { }
      }

    public SpatialReference GCPprojection
      {
      get { return gcpProjection; }
      set { }
      }

    public SpatialReference Projection
      {
      get { return projection; }
      set { }
      }

    public List<string> Metadata
      {
      get { return (DS.GetMetadata("").ToList()); }
      set { }
      }

    public double DPI
      {
      get
        {
        double DPI = 0.0;
        try
          {

          double xres = 0;
          string resunit = "1";
          foreach (string s in DS.GetMetadata(""))
            {
            string ss = s.ToLower();
            int k = ss.IndexOf('=');
            // Only the first character after '=' is kept: 2 means inches, 3 means centimetres. The
            // value is then multiplied by 2.54 to give dots per inch.
            if (k> 0 && ss.Contains("resolutionunit"))
              resunit = ss.Substring(k + 1, 1);

            if (k > 0 && ss.Contains("xresolution"))  // need lower case for this to work
              xres = Convert.ToDouble(ss.Substring(k + 1));

            }
          // what is the unit specification

          if (resunit == "1")  // no unit specified
            { DPI = 0; }
          else if (resunit == "2")
            { DPI = xres; }
          else if (resunit == "3")
            { DPI = xres * 2.54; }


          }
        catch { return 0; }
        return (DPI);
        }
      }

    public bool CloseFiles()
      {

      if (DS != null)
        {
        DS.Dispose();
        DS = null;
        return (true);
        }
      return (false);
      }

    public bool LoadFile(string FileName)
      {
      // load file to "Destination" - just header is read, not image data
      // parameters: string FileName

      // need to detect different types of files and modify the processes somehow - so far only tested on single band, 8 bit color paletted tif


      try
        {
        // Any dataset that is already open is released before opening the new file. On failure,
        // the catch block leaves the object empty.
        CloseFiles();
        DS = Gdal.Open(FileName, Access.GA_ReadOnly);



        scanImageHeight = DS.RasterYSize;
        scanImageWidth = DS.RasterXSize;

        geoT = new double[6];
        gcpCount = DS.GetGCPCount();

        if (GCPcount == 0)
          {
          gcpArray = null;
          gcpProjection = null;
          projection = new SpatialReference(DS.GetProjection());
          // affine transformation
          DS.GetGeoTransform(geoT);


          //These values are linked to the coordinate system of the projection. Later in the file,
          //we will need to know where in the georeferenced coordinate system the image should be displayed.
          //That is the purpose of the affine transform. It maps between input image raster space and the
          //projection coordinate space. The dataset object has a GetGeoTransform()
          //method on it that returns this information. 
          MakeTransforms();
          }

        else
          {

          OSGeo.GDAL.GCP[] gcp = DS.GetGCPs();
          projection = null;

          gcpProjection = new SpatialReference(DS.GetGCPProjection());
          // make kml coordinate transformations
          MakeTransforms();


          gcpArray = new GCP[GCPcount];
          for (int i = 0; i < GCPcount; ++i)
            {
            gcpArray[i].id = gcp[i].Id;
            gcpArray[i].u = gcp[i].GCPPixel;
            gcpArray[i].v = gcp[i].GCPLine;
            // GCP coordinates are stored as either lon/lat or projected x/y, depending on the GCP
            // spatial reference. The other pair is derived, so both are always filled, provided
            // the transforms exist.
            if (gcpProjection.IsGeographic() > 0)
              {
              gcpArray[i].lon = gcp[i].GCPX;
              gcpArray[i].lat = gcp[i].GCPY;
              LL2XY(gcpArray[i].lon, gcpArray[i].lat, out gcpArray[i].x, out gcpArray[i].y);

              }
            else
              {
              gcpArray[i].x = gcp[i].GCPX;
              gcpArray[i].y = gcp[i].GCPY;
              XY2LL(gcpArray[i].x, gcpArray[i].y, out gcpArray[i].lon, out gcpArray[i].lat);
              }

            }
          }

        // load a color table if it exists
        ColorTable = LoadColorTable();

        // find the collar color
        collarColor = FindCollarColor();

        // does the scan have rotation or shear?
        // These are common for scans of fragile maps. It is necessary to process the coordinates
        // but ignore rotation and shear in Viewpointer
        if (geoT[2]!=0.0|| geoT[4] != 0.0)
          {
          MessageBox.Show(FileName + " \nhas rotation and/or shear, will ignore.");
          }

        fileName = FileName;

        return true; // no errors
        }
      catch
        {

        // The catch does not reset geoT, projection, the GCPs or fileName, so those can still hold
        // values from the previous file.
        scanImageWidth = scanImageHeight = 0;

        CloseFiles();

        xformLonLat2XY = xformXY2LonLat = null;

        return (false); // LOADfile problem
        }
      }





    Color FindCollarColor()
      {
      Color C;

      // find the collar color - the one that occurs often 
      Dictionary<Color, int> ColorCount = new Dictionary<Color, int>();

      // look near the left margin: a 200 x 200 pixel block, 200 pixels inside the left edge, starting at the vertical center of the map
      Rectangle R = new Rectangle(200, scanImageHeight / 2, 200, 200);
      Bitmap BM = ExtractRectangle(R);

      for (int i = 0; i < BM.Width; i++)
        {
        for (int j = 0; j < BM.Height; j++)
          {
          C = BM.GetPixel(i, j);
          // if color is bright enough
          if (Math.Sqrt(C.R * C.R + C.G * C.G + C.B * C.B) > 0.6 * Math.Sqrt(3.0) * 255.0)
            {
            if (ColorCount.ContainsKey(C))
              ColorCount[C]++;
            else
              ColorCount.Add(C, 1);
            }
          }
        }
      BM.Dispose();
      int maxCount = 0;
      // White is returned when no pixel in the sample block passes the brightness test. On a tie
      // in count, the first colour found in dictionary order wins.
      C = Color.White;   // assume white if nothing found
      foreach (KeyValuePair<Color, int> kvp in ColorCount)
        {
        // pick out color that has maximum count
        if (kvp.Value > maxCount)
          {
          maxCount = kvp.Value;
          C = kvp.Key;
          }
        }

      return (C);

      }




    private void ProcessError(string ErrorString)
      {
      // Errors appear as a message box only in debug mode when not running automatically.
      // Otherwise they are appended to the error text box, so batch runs are not blocked.
      if (thisParent.debugGeneral && !thisParent.RBN_Automatic.Checked)
        MessageBox.Show(ErrorString);
      else
        thisParent.TBX_Errors.AppendText(ErrorString);
      }


    private Pixel[] LoadColorTable()
      {
      Band band = DS.GetRasterBand(1);
      // check if it has a color table and color interpertation
      if (band.GetColorInterpretation() == ColorInterp.GCI_PaletteIndex)
        {
        // get color table
        OSGeo.GDAL.ColorTable colorTable;
        colorTable = band.GetColorTable();

        // now write it to a pixel array
        int ColorTableLength = colorTable.GetCount();
        Pixel[] pal = new Pixel[ColorTableLength];
        for (int i = 0; i < ColorTableLength; i++)
          {
          // this is a single entry
          ColorEntry CE = colorTable.GetColorEntry(i);
          byte red = (byte)CE.c1;
          byte green = (byte)CE.c2;
          byte blue = (byte)CE.c3;

          // write it to the pixel structure array
          pal[i].r = red;
          pal[i].g = green;
          pal[i].b = blue;
          }
        return pal;
        }

      else return null;




      }

    private bool MakeTransforms()
      {
      // assume projection or gcpProjection are good...
      SpatialReference srLL = (projection == null) ? gcpProjection : projection;
      // If the reference is neither projected nor geographic, for example empty, both transforms
      // are cleared and every LL/XY conversion reports false.
      if ((srLL == null) || (srLL.IsProjected() == 0 && srLL.IsGeographic() == 0))
        {
        xformXY2LonLat = xformLonLat2XY = null;
        return false;   // no projection exists to transform
        }
      SpatialReference sr2 = new SpatialReference(null);
      sr2.CopyGeogCSFrom(srLL);

      xformXY2LonLat = new CoordinateTransformation(srLL, sr2);
      xformLonLat2XY = new CoordinateTransformation(sr2, srLL);

      return true;
      }

    public bool UV2LL(double U, double V, out double Lon, out double Lat)
      {
      // this function is a one-step process that takes a pixel location and figures out the lon and lat

      Lon = Lat = 0;
      if (xformXY2LonLat == null) return false;
      double[] x = new double[2];
      if (!UV2XY(U, V, out x[0], out x[1])) return false;
      xformXY2LonLat.TransformPoint(x);
      Lon = x[0];
      Lat = x[1];
      return true;
      }


    public bool LL2XY(double Lon, double Lat, out double X, out double Y)
      {
      // from lon and lat to projection coordinates
      X = Y = 0;
      if (xformLonLat2XY == null) return false;
      double[] x = new double[2];
      x[0] = Lon; x[1] = Lat;
      xformLonLat2XY.TransformPoint(x);
      X = x[0];
      Y = x[1];
      return true;
      }

    public bool XY2LL(double X, double Y, out double Lon, out double Lat)
      {
      // from projection coordinates to lon and lat

      Lon = Lat = -999;
      if (xformXY2LonLat == null) return false;
      double[] x = new double[2];
      x[0] = X; x[1] = Y;
      xformXY2LonLat.TransformPoint(x);
      Lon = x[0];
      Lat = x[1];
      return true;
      }

    public bool UV2XY(double U, double V, out double X, out double Y)
      {
      // from this raster file's pixel coordinates and project units (whatever they are)

      X = geoT[0] + U * geoT[1];
      Y = geoT[3] + V * geoT[5];

      // A GCP-only file has no geotransform (geoT stays zero), so its pixels have no projected
      // coordinates.
      return (geoT[1] != 0.0 && geoT[5] != 0.0);
      }

    public bool LL2UV(double Lon, double Lat, out double U, out double V)
      {
      // open versions uses gdal libraries

      U = V = 0;
      // A zero pixel size would make the division below fail. This is always the case for GCP-only
      // files, whose geoT stays zero.
      if (geoT[1] == 0.0 || geoT[5] == 0.0) return (false);
      double X, Y;
      // The result of LL2XY is not checked, so without a transform X and Y are 0 and U and V are
      // computed from the origin.
      LL2XY(Lon, Lat, out X, out Y);
      U = ((X - geoT[0]) / geoT[1]);
      V = (Y - geoT[3]) / geoT[5];

      return true;
      }
    public Bitmap ExtractRectangle(Rectangle RectIn)
      {
      // take in a rectangle and create a bitmap from the area of the input that falls within the image
      Rectangle NewRect;

      if (!rotatedScan)
        NewRect = RectIn;
      else
        {
        // set up new rectangle based on an inverse rotation
        Point P = InvertRotation(new Point(RectIn.Left, RectIn.Top));
        // Under a rotation the rectangle's width and height swap. The result is rotated back by
        // 270 degrees in the extract step so the caller gets a bitmap in the orientation it asked
        // for.
        NewRect = new Rectangle(P.X - RectIn.Height, P.Y, RectIn.Height, RectIn.Width);
        }

      // correct for out of bounds, preserving rectangle size  -   
      if (NewRect.Left < 0)

        NewRect = new Rectangle(0, NewRect.Top, NewRect.Width, NewRect.Height);
      else if (NewRect.Right > Width)
        NewRect = new Rectangle(Width - NewRect.Width, NewRect.Top, NewRect.Width, NewRect.Height);

      if (NewRect.Top < 0)
        NewRect = new Rectangle(NewRect.Left, 0, NewRect.Width, NewRect.Height);
      else if (NewRect.Bottom > Height)
        NewRect = new Rectangle(NewRect.Left, Height - NewRect.Height, NewRect.Width, NewRect.Height);




      try
        {

        Bitmap BM = MakeBitmap(DS, NewRect.Left, NewRect.Top, NewRect.Width, NewRect.Height);

        if (rotatedScan)
          BM.RotateFlip(RotateFlipType.Rotate270FlipNone);

        return BM;
        }
      catch
        {
        string ErrString = string.Format("File: " + Path.GetFileName(fileName) + Environment.NewLine +
          "Problem extracting rectangle (left, top, right, bottom, width, height):" + Environment.NewLine +
          "{0:d5} {1:d5} {2:d5} {3:d5} {4:d5} {5:d5}", NewRect.Left, NewRect.Top, NewRect.Right, NewRect.Bottom, NewRect.Width, NewRect.Height) + Environment.NewLine;
        ProcessError(ErrString);
        // On failure the caller gets a blank 100 x 100 bitmap, not the requested size.
        return new Bitmap(100, 100);   // return something if it doesn't work
        }


      }

    public Point Rotate(Point P)
      {
      if (rotatedScan)
        return new Point(P.Y, -P.X + Width);
      else
        return new Point(P.X, P.Y);
      }

    public Point InvertRotation(Point P)
      {
      if (rotatedScan)
        return new Point(-P.Y + Width, P.X);
      else
        return new Point(P.X, P.Y);
      }



    public Bitmap MakeBitmap(Dataset DS, int X0, int Y0, int Cols, int Rows)
      {
      // convert pixels in the scan to a bitmap but keep it fast - use pixel pointers

      byte[] R, G, B;

      LoadPixels(DS, X0, Y0, Cols, Rows, out R, out G, out B);
      return (CopyToBitmap(R, G, B, Cols, Rows));
      }

    public Bitmap MakeBitmapSlow(Dataset DS, int X0, int Y0, int Cols, int Rows)
      {
    

      // This does the same job as MakeBitmap but uses SetPixel per pixel. It reads the palette
      // from the band, not from ColorTable.
      Pixel[,] Pixels = LoadPixels(DS, X0, Y0, Cols, Rows);

      Bitmap NewBM = new Bitmap(Cols, Rows, PixelFormat.Format24bppRgb);
      for (int ix = 0; ix < Cols; ix++)
        for (int iy = 0; iy < Rows; iy++)
          NewBM.SetPixel(ix, iy, Color.FromArgb(Pixels[ix, iy].r, Pixels[ix, iy].g, Pixels[ix, iy].b));

      return (NewBM);
      }


    public bool LoadPixels(Dataset DS, int X0, int Y0, int Cols, int Rows, out byte[] R, out byte[] G, out byte[] B)
      {
      // The specified X0 and Y0 parameters define the window we will read from the dataset.
      // The Cols and Rows arguments are for the width and height of the window.
      // They are usually the size of the dataset.
      // Lastly, the nBufXSize and nBufYSize arguments manage possible resampling if desired. In this example, we do not resample so the size is the same as the dataset.

      R = new byte[Cols * Rows];
      G = new byte[Cols * Rows];
      B = new byte[Cols * Rows];


      // Error check the bounds of X0 and Y0
      if (X0 < 0 || Y0 < 0 || X0 + Cols > DS.RasterXSize || Y0 + Rows > DS.RasterYSize)
        {

        ProcessError("LoadPixels probem: window extent out of bounds");
        return (false);
        }

      // Extract the data
      // NOTE: In a 24-bit image, the first band is the Red Channel.
      // The second is the Green Channel, and the third is the Blue Channel.
      // They must be extracted and stored separately, then copied back individually to form an image.
      // A fourth band, such as the alpha of an RGBA scan, is not read.
      if (DS.RasterCount >= 3)
        {
        if (DS.GetRasterBand(1).ReadRaster(X0, Y0, Cols, Rows, R, Cols, Rows, 0, 0) != CPLErr.CE_None ||
          DS.GetRasterBand(2).ReadRaster(X0, Y0, Cols, Rows, G, Cols, Rows, 0, 0) != CPLErr.CE_None ||
            DS.GetRasterBand(3).ReadRaster(X0, Y0, Cols, Rows, B, Cols, Rows, 0, 0) != CPLErr.CE_None)
          {
          ProcessError("LoadPixels problem with ReadRaster");
          return (false);
          }
        }

      // see if this is a color indexed image
      else if (DS.RasterCount == 1)
        {
        Band band = DS.GetRasterBand(1);

        // check if it has a color table and color interpertation
        if (band.GetColorInterpretation() == ColorInterp.GCI_PaletteIndex)
          {
          // this is an indexed image - convert each pixel to an RGB
          // read the data into a linear array
          byte[] Idata = new byte[Cols * Rows];
          if (band.ReadRaster(X0, Y0, Cols, Rows, Idata, Cols, Rows, 0, 0) != CPLErr.CE_None)
            {
            ProcessError("LoadPixels problem with ReadRaster");
            return (false);
            }

          // swap in the values from the palette
          for (int i = 0; i < Cols * Rows; i++)
            {
            // The index byte is used directly into ColorTable, so a palette shorter than 256
            // entries can throw when an index exceeds it.
            R[i] = ColorTable[Idata[i]].r;
            G[i] = ColorTable[Idata[i]].g;
            B[i] = ColorTable[Idata[i]].b;
            }
          }

        else
          {
          // this is a gray scale image, R, G, and B all the same
          if (band.ReadRaster(X0, Y0, Cols, Rows, R, Cols, Rows, 0, 0) != CPLErr.CE_None)
            {
            ProcessError("LoadPixels problem with ReadRaster");
            return (false);
            }
          for (int i = 0; i < Cols * Rows; i++)
            G[i] = B[i] = R[i];

          }
        }


      return (true);


      }


    public Pixel[,] LoadPixels(Dataset DS, int X0, int Y0, int Cols, int Rows)
      {
      // The specified X0 and Y0 parameters define the window we will read from the dataset.
      // The Cols and Rows arguments are for the width and height of the window.
      // They are usually the size of the dataset.
      // Lastly, the nBufXSize and nBufYSize arguments manage possible resampling if desired. In this example, we do not resample so the size is the same as the dataset.

      Pixel[,] PixelColors = new Pixel[Cols, Rows];

      // Error check the bounds of X0 and Y0
      if (X0 < 0 || Y0 < 0 || X0 + Cols > DS.RasterXSize || Y0 + Rows > DS.RasterYSize)
        {

        ProcessError("LoadPixels probem: window extent out of bounds");

        return (PixelColors);
        }

      // Extract the data
      // NOTE: In a 24-bit image, the first band is the Red Channel.
      // The second is the Green Channel, and the third is the Blue Channel.
      // They must be extracted and stored separately, then copied back individually to form an image.
      if (DS.RasterCount >= 3)
        {
        byte[] R = new byte[Cols * Rows];
        byte[] G = new byte[Cols * Rows];
        byte[] B = new byte[Cols * Rows];

        if (DS.GetRasterBand(1).ReadRaster(X0, Y0, Cols, Rows, R, Cols, Rows, 0, 0) != CPLErr.CE_None ||
          DS.GetRasterBand(2).ReadRaster(X0, Y0, Cols, Rows, G, Cols, Rows, 0, 0) != CPLErr.CE_None ||
            DS.GetRasterBand(3).ReadRaster(X0, Y0, Cols, Rows, B, Cols, Rows, 0, 0) != CPLErr.CE_None)
          {

          // On a read failure the error is logged but the conversion still runs over whatever the
          // buffers hold.
          ProcessError("LoadPixels problem with ReadRaster");

          }
        int I = 0;
        for (int iy = 0; iy < Rows; iy++)
          {
          for (int ix = 0; ix < Cols; ix++)
            {

            PixelColors[ix, iy] = new Pixel(R[I], G[I], B[I]);
            I++;
            }
          }
        }

      else if (DS.RasterCount == 1)
        {
        byte[] I = new byte[Cols * Rows];

        Band band = DS.GetRasterBand(1);

        // check if it has a color table and color interpretation
        if (band.GetColorInterpretation() == ColorInterp.GCI_PaletteIndex)
          {
          // get color table
          OSGeo.GDAL.ColorTable colorTable;
          colorTable = band.GetColorTable();

          // this is an indexed image - convert each pixel to an RGB
          // read the data into a linear array

          if (band.ReadRaster(X0, Y0, Cols, Rows, I, Cols, Rows, 0, 0) != CPLErr.CE_None)
            {
            ProcessError("LoadPixels problem with ReadRaster");
            }

          // swap in the values from the palette
          // make a 2-d array out of it
          int iI = 0;
          for (int iy = 0; iy < Rows; iy++)
            {
            for (int ix = 0; ix < Cols; ix++)
              {

              ColorEntry CE = colorTable.GetColorEntry(I[iI]);
              PixelColors[ix, iy] = new Pixel((byte)CE.c1, (byte)CE.c2, (byte)CE.c3);
              iI++;
              }
            }
          }

        else
          {
          // this is a gray scale image, R, G, and B all the same

          if (band.ReadRaster(X0, Y0, Cols, Rows, I, Cols, Rows, 0, 0) != CPLErr.CE_None)
            {
            ProcessError("LoadPixels problem with ReadRaster");
            }
          int iI = 0;
          for (int iy = 0; iy < Rows; iy++)
            {
            for (int ix = 0; ix < Cols; ix++)
              {
              PixelColors[ix, iy] = new Pixel(I[iI], I[iI], I[iI]);
              iI++;
              }
            }
          }
        }

      return (PixelColors);


      }

    public unsafe Bitmap CopyToBitmap(Byte[] R, Byte[] G, Byte[] B, int Cols, int Rows)
      {
      // copy image data into Bitmap

      Bitmap BM = new Bitmap(Cols, Rows);
      // set up the bitmap pixel format manager
      LockBitmap(BM);
      int I = 0;
      for (int iy = 0; iy < Rows; iy++)
        {
        for (int ix = 0; ix < Cols; ix++)
          {
          // We are not using SetPixel because this next bit is much faster

          Pixel* tmPixel = (Pixel*)(pBase + iy * bitmapWidthBytes + ix * 3);
          tmPixel->r = R[I];
          tmPixel->g = G[I];
          tmPixel->b = B[I];


          I++;
          }



        }
      UnlockBitmap(BM, bitmapData);
      return BM;
      }

    public unsafe Bitmap CopyToBitmap(Pixel[,] Pixels, int Cols, int Rows)
      {
      // copy Pixels into Bitmap

      Bitmap BM = new Bitmap(Cols, Rows);
      // set up the bitmap pixel format manager
      LockBitmap(BM);
      for (int iy = 0; iy < Rows; iy++)
        {
        for (int ix = 0; ix < Cols; ix++)
          {
          // We are not using SetPixel because this next bit is much faster
          Pixel* tmPixel = (Pixel*)(pBase + iy * bitmapWidthBytes + ix * 3);

          tmPixel->r = Pixels[ix, iy].r;
          tmPixel->g = Pixels[ix, iy].g;
          tmPixel->b = Pixels[ix, iy].b;





          }

        }
      UnlockBitmap(BM, bitmapData);
      return BM;
      }


    unsafe public void LockBitmap(Bitmap bmp)
      {
      // set up the bitmap pixel manager

      GraphicsUnit unit = GraphicsUnit.Pixel;
      RectangleF boundsF = bmp.GetBounds(ref unit);
      Rectangle bm = new Rectangle((int)boundsF.X, (int)boundsF.Y, (int)boundsF.Width, (int)boundsF.Height);

      // Each row is padded to a multiple of 4 bytes, matching the GDI+ stride for 24bpp. Example:
      // width 101 gives 303 bytes, rounded up to 304. The pointer maths in CopyToBitmap and
      // PixelAt depends on this value, not on bitmapData.Stride.
      bitmapWidthBytes = (int)boundsF.Width * sizeof(Pixel);
      bitmapHeightBytes = (int)boundsF.Height * sizeof(Pixel);
      bitmapWidthPixels = (int)boundsF.Width;
      bitmapHeightPixels = (int)boundsF.Height;

      if (bitmapWidthBytes % 4 != 0)
        bitmapWidthBytes = (4 * (bitmapWidthBytes / 4 + 1));

      // This sets pBase and bitmapData as shared instance state, so only one bitmap can be locked
      // at a time and UnlockBitmap must run before the next lock.
      bitmapData = bmp.LockBits(bm, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

      pBase = (byte*)bitmapData.Scan0.ToPointer();
      }


    unsafe public void UnlockBitmap(Bitmap Bmp, BitmapData BitmapData)
      {
      Bmp.UnlockBits(BitmapData);
      // pBase is cleared so that a stale pointer into the unlocked bitmap cannot be reused by
      // PixelAt.
      bitmapData = null;
      pBase = null;
      }

    public unsafe Pixel* PixelAt(int x, int y)
      {
      return (Pixel*)(pBase + y * bitmapWidthBytes + x * sizeof(Pixel));
      }



    public double[,] ExtractBrightness(Rectangle RectIn)
      {
      // returns a 2d array of pixel brightness values from a rectangle

      Bitmap BM = ExtractRectangle(RectIn);

      // The array is sized from the requested rectangle. If extraction failed and returned the
      // 100 x 100 fallback, only the part both share is filled.
      double[,] Out = new double[RectIn.Width, RectIn.Height];

      for (int y = 0; y < Math.Min(BM.Height, RectIn.Height); y++)
        for (int x = 0; x < Math.Min(BM.Width, RectIn.Width); x++)
          {

          Out[x, y] = BM.GetPixel(x, y).GetBrightness();
          }

      BM.Dispose();
      return Out;
      }





    //##############################################################################
    }   // End of class
  }   // End of namespace
