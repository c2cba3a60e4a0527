/*
 * Locates the four corners of a scanned map's neatline by searching narrow windows along each
 * image edge and choosing the quadrilateral that best fits the expected size and shape.
 * FindCorners first returns corners already stored in the scan's window grid when the scan's state
 * says they are known. Otherwise it searches the middle window of each side. Four passes then
 * search the two end windows of each side, and IdentifyEdges builds candidate segments from the
 * three point lists, which DrawEdges shows. FindQuadCorners picks the quadrilateral, and its
 * result or a 10% margin frame goes into the shared corn1PT..corn4PT fields and the grid.
 * SaveEdges and BuildMergedEdgeWindows write diagnostic files into neatlineFolder.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using OSGeo.GDAL;
using OSGeo.OSR;

namespace QUADG {
   public sealed partial class FRM_MainForm : System.Windows.Forms.Form {
      // Rubber-sheet transformation to USGS Quad 

      /// <summary>Searches for corners of Neatline (for trimming). Uses DRG-specific corner identification
      /// Returns true if successful, false otherwise</summary>
      public bool FindCorners()
      {
         // One mark object serves all of the up to twelve FindPossEdges calls. Its Type is reset
         // before each call, and the tic width and collar colour settings are copied in once
         // below.
         CMark        mark = new CMark(MarkType.None);

         // Corners live in the four corner cells of the scan's window grid. Row 0 holds the bottom
         // corners (corn1, corn4) and the last row holds the top corners (corn2, corn3), the same
         // layout used when they are stored at the end of this method.
         int        columnIndex = 0;                       // Index of first column
         int        lastColumnIndex = totalThumbColumns - 1;  //  and of the last column.
         int        rowIndex = 0;                          // Index of first row
         int        lastRowIndex = totalThumbRows - 1;        //  and of the last row

         // When the scan's state says corners are known, the four grid cells are copied into
         // corn1PT..corn4PT and the method returns true with no search, drawing or report.
         if (scanStates[currentFileSelected].haveCorners)
         {  /// Corners already known for this scan
            ScanState state = scanStates[currentFileSelected];
            corn1PT = new PT(state.windows[rowIndex, columnIndex].x, state.windows[rowIndex, columnIndex].y);
            corn2PT = new PT(state.windows[lastRowIndex, columnIndex].x, state.windows[lastRowIndex, columnIndex].y);
            corn3PT = new PT(state.windows[lastRowIndex, lastColumnIndex].x, state.windows[lastRowIndex, lastColumnIndex].y);
            corn4PT = new PT(state.windows[rowIndex, lastColumnIndex].x, state.windows[rowIndex, lastColumnIndex].y);
            return true;
         }
         /// Info about image
         int footerMargin= (int)((1-MaxBotMargin)*imageHeight),       // Footer =  south margin
             headerMargin= (int)(MaxTopMargin*imageHeight);
         // The Max*Margin fractions become pixel positions measured from the top and left, not
         // margin widths. For example, with imageHeight 10000, MaxBotMargin 0.1 gives footerMargin
         // 9000 and MaxTopMargin 0.1 gives headerMargin 1000.
         int westMargin= (int)(MaxLeftMargin*imageWidth),
             eastMargin= (int)((1-MaxRightMargin)*imageWidth);
         // This is the long side of each search window. Side windows are westMargin by 200 pixels,
         // and top or bottom windows are 200 by headerMargin.
         int probableMarkHalfHeight= 200;  /// Expected size of collar mark (not exact)

      
         // There are three windows per side. Side windows begin at the header line, at the
         // midpoint, and at a position chosen so they end on the footer line; for header 1000 and
         // footer 9000, WestMid starts at y 5000 and WestBot at y 8800. Top and bottom windows
         // follow the same scheme along x between westMargin and eastMargin.
         System.Drawing.Rectangle WestTop = new  System.Drawing.Rectangle (0, headerMargin, westMargin, probableMarkHalfHeight),
               WestMid = new  System.Drawing.Rectangle (0, (headerMargin+footerMargin)/2, westMargin, probableMarkHalfHeight),
               WestBot = new  System.Drawing.Rectangle (0, footerMargin-probableMarkHalfHeight, westMargin, probableMarkHalfHeight),
               EastTop = new  System.Drawing.Rectangle (eastMargin, headerMargin, imageWidth-eastMargin, probableMarkHalfHeight),
               EastMid = new  System.Drawing.Rectangle (eastMargin, (headerMargin+footerMargin)/2, imageWidth-eastMargin, probableMarkHalfHeight),
               EastBot = new  System.Drawing.Rectangle (eastMargin, footerMargin-probableMarkHalfHeight, imageWidth-eastMargin, probableMarkHalfHeight),
               TopWest = new  System.Drawing.Rectangle(westMargin, 0, probableMarkHalfHeight, headerMargin),
               TopMid = new  System.Drawing.Rectangle((westMargin+eastMargin)/2, 0, probableMarkHalfHeight, headerMargin),
               TopEast = new  System.Drawing.Rectangle(eastMargin-probableMarkHalfHeight, 0, probableMarkHalfHeight, headerMargin),
               BotWest = new  System.Drawing.Rectangle(westMargin, footerMargin, probableMarkHalfHeight, imageHeight-footerMargin),
               BotMid = new  System.Drawing.Rectangle((westMargin+eastMargin)/2, footerMargin, probableMarkHalfHeight, imageHeight-footerMargin),
               BotEast = new  System.Drawing.Rectangle(eastMargin-probableMarkHalfHeight, footerMargin, probableMarkHalfHeight, imageHeight-footerMargin);
                           
          // The panel is cleared so the candidate edges and final outline are drawn on a blank
          // area. ClearThumbPanel(false) near the end is not reached if a search is stopped.
          ClearThumbPanel(true) ;
         //// Search for extreme points of possible marks all along four edges.
         TBX_Output.AppendText ("Working on edge searches,");
         // Refresh and DoEvents let the progress text appear, and let the form handle pending
         // messages, before the long searches begin.
         TBX_Output.Refresh();
         Application.DoEvents ();

         // These hold candidate segments for each side and are filled by IdentifyEdges in the pass
         // loop. They start empty, so a side whose end searches give no points falls through to
         // its fallback segment.
         List<EdgeSeg> LeftEdges = new List<EdgeSeg> (),
                     BotEdges= new List<EdgeSeg> (),
                     TopEdges= new List<EdgeSeg>() ,
                     RightEdges= new List<EdgeSeg>();

         // These hold points from each side's middle window. They are found once, before the pass
         // loop, and are the middle argument to IdentifyEdges for that side.
         List<PTxyval> LeftMidEdgePoints = new List<PTxyval>(),
                     TopMidEdgePoints= new List<PTxyval> (),
                     RightMidEdgePoints= new List<PTxyval>  (),
                     BotMidEdgePoints= new List<PTxyval>  ();
         mark.TicWidth= markTicWidth;
         mark.CollarColor = scanFile.CollarColor ;
         mark.IgnoreCollarColor = ignoreCollarColor;
         System.Drawing.Point LB_WestBot= Image2PNL(new PT (WestBot.Left, WestBot.Bottom ));
         System.Drawing.Point LT_BotWest= Image2PNL(new PT(BotWest.Left, BotWest.Top));
         int WindowOverlap= 50;

        // The middle searches run first so each pass has its side's middle points ready. The same
        // rectangle is passed twice, and the debug folder name is used only when debugSearches is
        // set.
        mark.Type = MarkType.LeftEdge;
        LeftMidEdgePoints = FindPossEdges(mark, WestMid, WestMid, WindowOverlap,
            debugSearches ? neatlineFolder + "\\LeftEdgeCenter" : "");
        // A stop request returns false at once, before the corner fields or the scan's stored
        // corners are changed.
        if (stoppedProcessing) return false;

        if (LeftMidEdgePoints.Count < 1)
        {
            // With no middle point found, a point on the west margin line at mid-height is
            // supplied so IdentifyEdges still gets a middle list, and the miss is logged to the
            // error box.
            LeftMidEdgePoints.Add(new PTxyval(westMargin, (headerMargin + footerMargin) / 2, .90));
            TBX_Errors.AppendText (
               string.Format("Left edge apparently not w/in {0:d} pixels of image boundary\n", westMargin));
        }

        mark.Type = MarkType.RightEdge;
        RightMidEdgePoints = FindPossEdges(mark, EastMid, EastMid, WindowOverlap,
          debugSearches ? neatlineFolder + "\\RightEdgeCenter" : "");
        if (stoppedProcessing) return false;

        if (RightMidEdgePoints.Count < 1)
        {
            // This is the same fallback as the left side, placed on the east margin line.
            RightMidEdgePoints.Add(new PTxyval(eastMargin, (headerMargin + footerMargin) / 2, .90));
             TBX_Errors.AppendText (
               string.Format("Right edge apparently not w/in {0:d} pixels of image boundary\n", eastMargin));
        }

        mark.Type = MarkType.TopEdge;
        TopMidEdgePoints = FindPossEdges(mark, TopMid, TopMid, WindowOverlap,
            debugSearches ? neatlineFolder + "\\TopEdgeCenter" : "");
        if (stoppedProcessing) return false;

        if (TopMidEdgePoints.Count < 1)
        {
            // The top fallback sits on the header line at the horizontal middle of the margins;
            // for westMargin 600 and eastMargin 5400, that is x 3000.
            TopMidEdgePoints.Add(new PTxyval((westMargin + eastMargin) / 2, headerMargin, .90));
             TBX_Errors.AppendText (
               string.Format("Top edge apparently not w/in {0:d} pixels of image boundary\n", headerMargin));
        }
        mark.Type = MarkType.BotEdge;
        BotMidEdgePoints = FindPossEdges(mark, BotMid, BotMid, WindowOverlap,
            debugSearches ? neatlineFolder + "\\BotEdgeCenter" : "");
        if (stoppedProcessing) return false;

        if (BotMidEdgePoints.Count < 1)
        {
            BotMidEdgePoints.Add(new PTxyval((westMargin + eastMargin) / 2, footerMargin, .90));
             TBX_Errors.AppendText (
               string.Format("Bottom edge apparently not w/in {0:d} pixels of image boundary\n", footerMargin));
        }

        TBX_Output.AppendText (" Found...")  ;    
        // These are reused each pass for the two end-window results. On the left pass they hold
        // the lower and then the upper west window; on the bottom pass, the west and then the east
        // window.
        List<PTxyval> TopEdgePoints = new List<PTxyval> ();
        List<PTxyval> BotEdgePoints= new List<PTxyval> ();

    // There are four passes, one per side, in the order left, bottom, top, right. Each pass
    // searches one end window and searches the other end only if the first gave points. It then
    // builds segments from the end, middle and end lists and falls back to one margin-line segment
    // if none result.
    for (int pass= 0; pass < 4; pass++) {
        TopEdgePoints.Clear(); BotEdgePoints.Clear();

        if (pass == 0)
        {  /// Left edges
            mark.Type = MarkType.LeftEdge;
            // Unlike the middle searches, this call gets two different rectangles, WestBot and
            // BotWest.
            TopEdgePoints = FindPossEdges(mark, WestBot, BotWest, WindowOverlap,
                debugSearches ? neatlineFolder + "\\LeftEdgeLower" : "");
            if (stoppedProcessing) return false;

            if (TopEdgePoints.Count > 0)
            {
                BotEdgePoints = FindPossEdges(mark, WestTop, WestTop, WindowOverlap,
                    debugSearches ? neatlineFolder + "\\LeftEdgeUpper" : "");
                if (stoppedProcessing) return false;
            }
            // IdentifyEdges runs only when both end windows produced points. Otherwise LeftEdges
            // keeps the empty list from its declaration, and the fallback below applies.
            if (TopEdgePoints.Count > 0 && BotEdgePoints.Count > 0)
                LeftEdges = IdentifyEdges(TopEdgePoints, LeftMidEdgePoints, BotEdgePoints);
            if (LeftEdges.Count < 1)
            {
                TBX_Errors.AppendText("Missed left edge for" + LBL_File_NameText.Text + newLine);
                // The fallback is a vertical segment on the west margin line from y 0 to 1000.
                // DrawEdges extends it to the full scan height when drawing.
                LeftEdges.Add(new EdgeSeg(new PT (westMargin, 0), new PT(westMargin, 1000), .90));
            }
            // Each side's candidates are drawn as soon as its pass ends, so progress shows on the
            // panel between passes.
            DrawEdges(LeftEdges);
        }// end Left Edge identification
        else if (pass == 1)  // bottom edge identification
        {
            mark.Type = MarkType.BotEdge;
            TopEdgePoints = FindPossEdges(mark, BotWest, BotWest, WindowOverlap,
                debugSearches ? neatlineFolder + "\\BotEdgeLeft" : "");
            if (stoppedProcessing) return false;

            if (TopEdgePoints.Count > 0)
            {
                BotEdgePoints = FindPossEdges(mark, BotEast, BotEast, WindowOverlap,
                    debugSearches ? neatlineFolder + "\\BotEdgeRight" : "");
                if (stoppedProcessing) return false;
            }
            if (TopEdgePoints.Count > 0 && BotEdgePoints.Count > 0)
                BotEdges = IdentifyEdges(TopEdgePoints, BotMidEdgePoints, BotEdgePoints);
            if (BotEdges.Count < 1)
            {
                TBX_Errors.AppendText("Missed bottom edge for " + LBL_File_NameText.Text + newLine);
                BotEdges.Add(new EdgeSeg(new PT(0, footerMargin), new PT(1000, footerMargin), .90));
            }
            // Bottom candidates are reversed before drawing and before FindQuadCorners receives
            // them. The right side is reversed as well, while the left and top keep the order
            // IdentifyEdges returned.
            BotEdges.Reverse();
            DrawEdges(BotEdges);
        }
        else if (pass == 2)  // top edge identification
        {
            mark.Type = MarkType.TopEdge;
            TopEdgePoints = FindPossEdges(mark, TopWest, TopWest, WindowOverlap,
                debugSearches ? neatlineFolder + "\\TopEdgeLeft" : "");
            if (stoppedProcessing) return false;

            if (TopEdgePoints.Count > 0)
            {
                BotEdgePoints = FindPossEdges(mark, TopEast, TopEast, WindowOverlap,
                    debugSearches ? neatlineFolder + "\\TopEdgeRight" : "");
                if (stoppedProcessing) return false;
            }
            if (TopEdgePoints.Count > 0 && BotEdgePoints.Count > 0)
                TopEdges = IdentifyEdges(TopEdgePoints, TopMidEdgePoints, BotEdgePoints);
            if (TopEdges.Count < 1)
            {
                TBX_Errors.AppendText("Missed top edge for " + LBL_File_NameText.Text + newLine);
                TopEdges.Add(new EdgeSeg(new PT(0, headerMargin), new PT(1000, headerMargin), .90));
            }
            DrawEdges(TopEdges);
        }
        else // Right edge (pass== 3)
        {
            mark.Type = MarkType.RightEdge;
            // On the right side, the first list comes from the upper east window and the second
            // from the lower one, the opposite order from the left pass.
            TopEdgePoints = FindPossEdges(mark, EastTop, EastTop, WindowOverlap,
                debugSearches ? neatlineFolder + "\\RightEdgeBot" : "");
            if (stoppedProcessing) return false;

            if (TopEdgePoints.Count > 0)
            {
                // As in the left edge's pass, a second window is passed; here BotEast is handed
                // alongside EastBot.
                BotEdgePoints = FindPossEdges(mark, EastBot, BotEast, WindowOverlap,
                    debugSearches ? neatlineFolder + "\\RightEdgeTop" : "");
                if (stoppedProcessing) return false;
            }
            if (TopEdgePoints.Count > 0 && BotEdgePoints.Count > 0)
                RightEdges = IdentifyEdges(TopEdgePoints, RightMidEdgePoints, BotEdgePoints);
            if (RightEdges.Count < 1)
            {
                TBX_Errors.AppendText("Missed right edge for " + LBL_File_NameText.Text + newLine);
                RightEdges.Add(new EdgeSeg(new PT(eastMargin, 0), new PT(eastMargin, 1000), .90));
            }
            RightEdges.Reverse();
            DrawEdges(RightEdges);
        }

        // Each progress entry reports how many candidate segments the side just finished has, and
        // that count includes a fallback segment if one was added.
        if (pass== 0)
          TBX_Output.AppendText("left(" + LeftEdges.Count + ")...");
         else if (pass == 1)
           TBX_Output.AppendText("bottom(" + BotEdges.Count + ")...");
        else if (pass == 2)
           TBX_Output.AppendText ("top(" + TopEdges.Count + ")...");
        else TBX_Output.AppendText ("right(" + RightEdges.Count + ").");
        TBX_Output.Refresh ();
        Application.DoEvents ();
    } // end pass on four edges *****************************************************
 
       // With debugSearches set, every side's candidates are written as text under
       // neatlineFolder\Edges before the quadrilateral search.
       if (debugSearches)
      {
         SaveEdges("LeftEdges", LeftEdges);
         SaveEdges("rightEdges", RightEdges);
         SaveEdges("TopEdges", TopEdges);
         SaveEdges("BottomEdges", BotEdges);
      }
       // The radius is an eighth of the image DPI, rounded. At 300 DPI that is 37.5, which
       // Math.Round's default round-to-even makes 38 pixels; the value is also quoted in the
       // report below.
       cornerMatchRadius= (int)Math.Round (imageDPI * 0.125);
      ////// Now look at the possibilities -- Find the true quadrilateral
      PT [] ScanQuadCorners= FindQuadCorners (LeftEdges, RightEdges, TopEdges, BotEdges,
               out double AspectError, out double WidthError, out double HeightError,
               out int QuadCt, out _, out _, out _, out _, out int BadEdgesCt, out int CheckedForCornersCt, out _,
               out int QuadsWithCorners, out int bestWidth, out int bestHeight);

      // FindQuadCorners returns four corners or null, along with error ratios and counts used for
      // the reports. The result is accepted when corners exist and the largest of the aspect,
      // width and height errors is below quadSizeErrorTolerance; for errors 0.02, 0.01 and 0.03,
      // the value compared is 0.03.
      bool QuadOK= ((ScanQuadCorners != null) && Math.Max (AspectError, Math.Max (WidthError, HeightError)) < quadSizeErrorTolerance) ;
      string SuccessReport= "";
        /// Are any significant errors?
      string ErrorReport= string.Format ("Edge counts:   left({0})   top({1})    right({2})    bottom({3})  yielded {4} quadrilaterals.", 
                LeftEdges.Count, TopEdges.Count, RightEdges.Count, BotEdges.Count(),  QuadCt) + newLine + newLine;
      // When no quadrilateral formed, QuadCt and BadEdgesCt are both zero, so this branch still
      // reports that none met the requirements.
      if (BadEdgesCt == QuadCt)
         ErrorReport+= string.Format ("None met epected size/shape requirements.\n");
      else if (BadEdgesCt > 0)
         ErrorReport+= BadEdgesCt.ToString () +  " failed size/shape tests\n";
      
      // Corner-match details are added only when at least one quadrilateral passed the size and
      // shape tests.
      if (QuadCt > BadEdgesCt) {                           // Are any good ones?
         if (QuadsWithCorners == 0)
            ErrorReport+= newLine+ "No candidate quadrilateral had corners.";
         else if (CheckedForCornersCt > 0)
            ErrorReport+= string.Format (newLine + "{0} were checked for corners, {1} had acceptable matches within the search radius of intersections ({2} pixels)", CheckedForCornersCt, 
            QuadsWithCorners, cornerMatchRadius);
      }
      // On failure, the report gets the best-fit errors, and the corner fields are set to a
      // default frame the user can drag into place. The branch is skipped after a stop request.
      if (!QuadOK && !stoppedProcessing){          /// Check best edges and present those for manual adjustment
         SuccessReport = newLine + ErrorReport;
         if (QuadsWithCorners > 0)  //corner points are all to actual image corners if QuadsWithCorners == 0
         {
            // When AspectError is negative, the separate width and height errors are reported
            // instead of an aspect error.
            if (AspectError >= 0)
               SuccessReport+= string.Format ("Best fit has aspect error of {0:f1}%." + newLine, 100 * AspectError);
            if (AspectError >= 0)
               SuccessReport+= string.Format("     aspect: " + newLine, 100 * AspectError);
            else SuccessReport += string.Format("Best fit has " + newLine + " width and height errors of {0:f1}% and {1:f1}% respectively." +
               newLine, WidthError * 100, HeightError * 100);
         }
          // When a best width and height are known, the frame is offered with 10% left and top
          // margins using those sizes. Each far corner is clamped to 10 pixels inside the scan.
          // For example, with a height of 10000, offeredTop is 1000; with bestHeight 9500, offeredBottom is
          // min(9990, 10500) = 9990.
          if (bestWidth > 0 && bestHeight> 0)
          {
              SuccessReport += "Assuming 10% margins on left and top as shown in red. Drag corners to correct locations." + newLine;
             //// First, try a partial solution: 10% margins on left and top
              int offeredLeft= (int) (0.1* scanFile.Width);
              int offeredTop= (int)(0.1 * scanFile.Height);
              int offeredBottom= Math.Min (scanFile.Height - 10, offeredTop + bestHeight);
              int offeredRight= Math.Min (scanFile.Width - 10, offeredLeft + bestWidth);
              corn1PT= new PT(offeredLeft, offeredBottom);  corn2PT = new PT(offeredLeft, offeredTop) ;
              corn3PT = new PT(offeredRight, offeredTop) ;   corn4PT = new PT(offeredRight, offeredBottom);
          } else /// Never got close on either width or height; offer 10% margins along all four egdes
         {
            // Without a best width and height, the frame is inset 10% on every side. For a 6000 by
            // 8000 scan, corn1 is (600, 7200) and corn3 is (5400, 800).
            SuccessReport += "Assuming 10% margins on all sides as shown in red. Drag corners to correct locations." + newLine;
            corn1PT = new PT((int)(0.10 * scanFile.Width), (int)(0.90 * scanFile.Height)); corn2PT = new PT((int)(0.10 * scanFile.Width), (int)(0.10 * scanFile.Height));
            corn3PT = new PT((int)(0.90 * scanFile.Width), (int)(0.10 * scanFile.Height)); corn4PT = new PT((int)(0.90 * scanFile.Width), (int)(0.90 * scanFile.Height));
         }
      }
      else if (!stoppedProcessing) {             /// Corners and all 4 fairly reasonable distances apart, but can we adjust
         /// edges to make them more consistent.  Angles come from left and top, right and down are exact
         SuccessReport = newLine + ErrorReport + newLine;
         if (AspectError >= 0)
            SuccessReport+= string.Format ("Aspect error is {0:f1}%" + newLine, 100 * AspectError);
         else SuccessReport+= string.Format ("Width and height errors of the best fit are {0:f1}% and {1:f1}% respectively" +
            newLine, WidthError * 100, HeightError * 100);

         // Corners are copied in the order bottom-left, top-left, top-right, bottom-right, the
         // same order the default frames above use for corn1PT..corn4PT.
         corn1PT = ScanQuadCorners [0]; corn2PT = ScanQuadCorners[1]; 
         corn3PT = ScanQuadCorners[2]; corn4PT = ScanQuadCorners[3]; 
         SuccessReport += newLine + "Neatline angles:" + newLine;
         // Each angle runs from the side's lower or left corner to its upper or right corner: left
         // is corn1 to corn2, right is corn4 to corn3, top is corn2 to corn3, and bottom is corn1
         // to corn4.
         SuccessReport += string.Format("     Left: {0,7:f2} degrees\n   Right: {1,7:f2} degrees\n     Top: {2,7:f2} degrees\nBottom: {3,7:f2} degrees\n",
              SegAngleRHS(corn1PT, corn2PT), SegAngleRHS(corn4PT, corn3PT), 
           SegAngleRHS(corn2PT, corn3PT), SegAngleRHS(corn1PT, corn4PT));

         // The position is the integer mean of the side's two corner coordinates, and the border
         // width is that position as a percentage of the image size. For corner x values 600 and
         // 620 on a 6000-pixel-wide image, the position is 610 and the width is 10.2%.
         string neatlineReport = newLine +  string.Format("Left neatline:\tbest match at {0:d5}, border width of {1,4:f1}%.\tNeatline angle {2,7:f2} degrees",
             (corn1PT.x + corn2PT.x) / 2, (((corn1PT.x + corn2PT.x) / 2.0) * 100.0 / imageWidth),
             SegAngleRHS(corn1PT, corn2PT));
         if (scanFile.rotatedScan) neatlineReport += "   (coordinate and angle in rotated system)";
         TBX_Output.AppendText(neatlineReport + newLine);

         // Right and bottom widths are measured from the far edge as 100 times one minus the mean
         // over the size; a mean x of 5400 out of 6000 gives 10.0%.
         neatlineReport = string.Format ("Right neatline:\tbest match at {0:d5}, border width of {1,4:f1}%.\tNeatline angle {2,7:f2} degrees",
                (corn3PT.x + corn4PT.x) / 2, 100.0* (1 - (corn3PT.x + corn4PT.x) / 2.0/  imageWidth), SegAngleRHS (corn4PT, corn3PT));
         if (scanFile.rotatedScan) neatlineReport += "   (coordinate and angle in rotated system)";
         TBX_Output.AppendText(neatlineReport + newLine);

         neatlineReport = string.Format("Top neatline:\tbest match at {0:d5}, border width of {1,4:f1}%.\tNeatline angle {2,7:f2} degrees",
               (corn2PT.y + corn3PT.y) / 2, 100.0 * (corn2PT.y + corn3PT.y) / 2 / imageHeight,
               SegAngleRHS ( corn2PT, corn3PT));
         if (scanFile.rotatedScan) neatlineReport += "   (coordinate and angle in rotated system)";
         TBX_Output.AppendText(neatlineReport + newLine);
         neatlineReport = string.Format("Bottom neatline:\tbest match at {0:d5}, border width of {1,4:f1}%.\tNeatline angle {2,7:f2} degrees",
                (corn4PT.y + corn1PT.y) / 2, 100.0*(1 - (corn4PT.y + corn1PT.y) / 2.0  / imageHeight),
                 SegAngleRHS(corn1PT, corn4PT));
         if (scanFile.rotatedScan) neatlineReport += "   (coordinate and angle in rotated system)";
         TBX_Output.AppendText(neatlineReport + newLine);
      } //  and that's it

      /// Show the results in the clipboard window/temporary panel

      using (Graphics GRP = PNL_ThumbArea.CreateGraphics ()) //panel where the quadrilateral is drawn in RT frame
      {
         Pen pen;
         // The outline is green when the quadrilateral was accepted and red otherwise, drawn 5
         // pixels wide after each image corner is mapped to panel coordinates with Image2PNL.
         if (QuadOK) pen = new Pen(Color.FromArgb(64, 223, 64));
         else        pen = new Pen(Color.FromArgb(223, 64, 64));
         pen.Width = 5.0f;
         System.Drawing.Point Q1= Image2PNL (corn1PT.x, corn1PT.y), 
                               Q2= Image2PNL (corn2PT.x, corn2PT.y), 
                               Q3= Image2PNL (corn3PT.x, corn3PT.y),
                               Q4 = Image2PNL(  corn4PT.x,  corn4PT.y);

         GRP.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
         GRP.DrawLine (pen, Q1, Q2); GRP.DrawLine (pen, Q2, Q3); GRP.DrawLine (pen, Q3, Q4); GRP.DrawLine (pen, Q4, Q1);
      }
      // In automatic mode no dialog opens, and the outline stays on screen for one second instead.
      if (RBN_Automatic.Checked && !stoppedProcessing) System.Threading.Thread.Sleep(1000);
      else if (!stoppedProcessing) {
            // The panel image and one strip per side are saved when debugging. They are also saved
            // on failure, but only when results are shown and edge strips are requested.
            if (debugSearches || (!QuadOK && showNeatLineResults && saveEdgeStrips))
              {
            SaveControlAsPng (PNL_ThumbArea, neatlineFolder + "\\FullQuadScaled.png");
            // Backslashes in the path are replaced with the platform's directory separator before
            // each strip is saved.
            BuildMergedEdgeWindows(WestBot, WestMid, WestTop, true).Save((neatlineFolder + "\\EdgeStripsLeft.png").Replace('\\', Path.DirectorySeparatorChar));
            BuildMergedEdgeWindows(EastBot, EastMid, EastTop, true).Save((neatlineFolder + "\\EdgeStripsRight.png").Replace('\\', Path.DirectorySeparatorChar));
            BuildMergedEdgeWindows(TopWest, TopMid, TopEast, false).Save((neatlineFolder + "\\EdgeStripsTop.png").Replace('\\', Path.DirectorySeparatorChar));
            BuildMergedEdgeWindows(BotWest, BotMid, BotEast, false).Save((neatlineFolder + "\\EdgeStripsBottom.png").Replace('\\', Path.DirectorySeparatorChar));
              }
         // The results dialog opens modally only when showNeatLineResults is set. On failure, its
         // text also names the strip folder when strips are saved.
         if (QuadOK)  //Have results
         {  if (showNeatLineResults)
                 new NeatLineResults(this, SuccessReport, scanFile.CollarColor, ignoreCollarColor).ShowDialog();
         }
         else {
             if(saveEdgeStrips )
                  SuccessReport += newLine + "See image edge strips in " + neatlineFolder + ".";
             if (showNeatLineResults)
               new NeatLineResults(this, SuccessReport, scanFile.CollarColor, ignoreCollarColor).ShowDialog();
         }
      } /// user needs to see failure messages.

      // Because && binds tighter than ||, PNGs are deleted when the quadrilateral was accepted
      // outside debug mode, or whenever automatic mode is on. Only top-level *.png files are
      // removed, so the Edges text files from SaveEdges remain.
      if (Directory.Exists (neatlineFolder))   // delete EdgeStrip images if success, or automatic adjust,
            if (!debugSearches && QuadOK || RBN_Automatic.Checked) {  
               foreach (string file in Directory.GetFiles(neatlineFolder, "*.png"))
                  File.Delete(file);
            }
      ClearThumbPanel(false);

      // The corners, including a default frame after a failure, go into the grid cells the early
      // return reads. corn1 and corn4 go to row 0 and corn2 and corn3 to the last row, and
      // haveCorners is left false here.
      scanStates[currentFileSelected].haveCorners = false;
      scanStates [currentFileSelected].windows [rowIndex, columnIndex] = corn1PT;
      scanStates [currentFileSelected].windows [lastRowIndex, columnIndex] = corn2PT;
      scanStates [currentFileSelected].windows [lastRowIndex, lastColumnIndex] = corn3PT;
      scanStates [currentFileSelected].windows [rowIndex, lastColumnIndex] = corn4PT;
      Application.DoEvents ();
      // The return value says whether the quadrilateral passed; on failure, the default frame has
      // still been stored above.
      return QuadOK;
      }

      /// <summary>
      /// Writes one line per candidate segment, giving its endpoints, angle and search error, to
      /// edgeType.txt in neatlineFolder's Edges subfolder. It creates the folder when absent and
      /// overwrites an existing file.
      /// </summary>
      public void SaveEdges (string edgeType, List<EdgeSeg> Edges)
      {
         string folder = neatlineFolder + "\\Edges";
         if (!Directory.Exists(folder)) Directory.CreateDirectory(folder); // create directory if it doesn't exist
         // The d5 format zero-pads coordinates to five digits, so x 610 is written as 00610,
         // keeping the columns aligned for values under 100000.
         using (StreamWriter S = new StreamWriter (folder + "\\" + edgeType + ".txt"))
             foreach (EdgeSeg edgeSeg in Edges)
                S.WriteLine (string.Format ("Edge {0:d5},{1:d5}  {2:d5},{3:d5}  angle: {4:f2} error: {5:f5}",
                    edgeSeg.p1.x, edgeSeg.p1.y, edgeSeg.p2.x, edgeSeg.p2.y,
                    edgeSeg.angle, edgeSeg.searchError));
      }

      /// <summary>
      /// Draws each candidate across the whole scan rather than between its endpoints. A vertical
      /// segment is intersected with the top and bottom scan borders, any other with the left and
      /// right borders, and both intersections are mapped to panel coordinates.
      /// </summary>
      public void DrawEdges(List<EdgeSeg> Edges)
      {
         using (Graphics GRP = PNL_ThumbArea.CreateGraphics())   //panel where edges are drawn
         {
            // The candidate pen is a 1-pixel dark cyan line, unlike the 5-pixel green or red
            // outline drawn for the final quadrilateral.
            Pen EdgePen= new Pen (Brushes.DarkCyan, 1.0f);
            foreach (EdgeSeg Edge in Edges)
            {
               PT P1, P2;
               if (Edge.vertical) {
                  P1 = IntersectEdges(Edge, new EdgeSeg(new PT(0, 0), new PT(scanFile.Width, 0), 0.9));
                  P2 = IntersectEdges (Edge, new EdgeSeg (new PT (0, scanFile.Height), new PT (scanFile.Width, scanFile.Height), 0.9));
               }
               else {
                  P1 = IntersectEdges (Edge, new EdgeSeg (new PT (0,0), new PT (0, scanFile.Height), 0.9));
                  P2 = IntersectEdges(Edge, new EdgeSeg (new PT(scanFile.Width,0), new PT(scanFile.Width, scanFile.Height), 0.9));
               }
               GRP.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
               GRP.DrawLine(EdgePen, Image2PNL(P1), Image2PNL(P2));
            }
         }
      }
      /// <summary>
      /// Builds one diagnostic image from a side's three windows. For a vertical edge, Rect3 goes
      /// on top, Rect2 in the middle and Rect1 at the bottom, each shifted right by its offset from
      /// the leftmost window. Otherwise Rect1, Rect2 and Rect3 run left to right, each shifted down
      /// by its top offset, so caller arguments keep the image's own layout.
      /// </summary>
      public Bitmap BuildMergedEdgeWindows (System.Drawing.Rectangle Rect1, 
                          System.Drawing.Rectangle Rect2, System.Drawing.Rectangle Rect3, bool VerticalEdge) {
          // Divide the edge strip into thirds, build and return single image with those methodically arranged
         Bitmap Bmap1 = scanFile.ExtractRectangle (Rect1),
                 Bmap2 = scanFile.ExtractRectangle(Rect2),
                 Bmap3 = scanFile.ExtractRectangle(Rect3);
         Bitmap BMap;
         if (VerticalEdge)
         {
            int LeftX= Math.Min(Rect1.Left, Math.Min(Rect2.Left, Rect3.Left)),
                RightX= Math.Max (Rect1.Right, Math.Max (Rect2.Right, Rect3.Right));
            // The width spans the leftmost to rightmost window plus one pixel, and the height is
            // the sum of the three heights, so 200-pixel side windows give 600 rows.
            BMap = new Bitmap(RightX - LeftX + 1, Rect1.Height + Rect2.Height + Rect3.Height);
            Graphics GR = Graphics.FromImage(BMap);
            GR.DrawImage(Bmap3,  new System.Drawing.Point(Rect3.Left-LeftX, 0));
            GR.DrawImage(Bmap2,  new System.Drawing.Point(Rect2.Left-LeftX, Bmap3.Height));
            GR.DrawImage(Bmap1,  new System.Drawing.Point(Rect1.Left-LeftX, Bmap3.Height + Bmap2.Height));
            // 4-pixel magenta lines mark the seams between the stacked windows, at the bottom of
            // the first and second pieces.
            GR.DrawLine( new System.Drawing.Pen (Color.Magenta, 4) , 0, Bmap3.Height, BMap.Width, Bmap3.Height);
             GR.DrawLine(new System.Drawing.Pen(Color.Magenta, 4), 0, Bmap3.Height + Bmap2.Height, BMap.Width, Bmap3.Height + Bmap2.Height);
         }
         else //merge images horizontally 
         {
            int  TopY= Math.Min(Rect1.Top , Math.Min( Rect2.Top , Rect3.Top)), 
               BottomY = Math.Max (Rect1.Bottom, Math.Max (Rect2.Bottom, Rect3.Bottom));
            // The height spans the highest to lowest window plus one, and the width is the sum of
            // the three widths, so 200-pixel top or bottom windows give 600 columns.
            BMap = new Bitmap(Rect1.Width + Rect2.Width + Rect3.Width, BottomY - TopY + 1);
            Graphics GR = Graphics.FromImage(BMap);
            GR.DrawImage(Bmap1,  new System.Drawing.Point(0,Rect1.Top-TopY));
            GR.DrawImage(Bmap2,  new System.Drawing.Point(Bmap1.Width, Rect2.Top-TopY));
            GR.DrawImage(Bmap3,  new System.Drawing.Point(Bmap1.Width+ Bmap2.Width, Rect3.Top-TopY));
            GR.DrawLine( new System.Drawing.Pen (Color.Magenta, 4) , Bmap1.Width, 0, Bmap1.Width, BMap.Height);
             GR.DrawLine(new System.Drawing.Pen(Color.Magenta, 4), Bmap1.Width + Bmap2.Width, 0, Bmap1.Width + Bmap2.Width, BMap.Height);
         }
         return BMap;
      }
   }
}
