/*
 * Finds the four corners of a map quadrangle on a scanned image. FindQuadCorners takes lists of
 * candidate left, right, top and bottom edge segments and intersects every combination into four
 * corner points with IntersectEdges. It keeps only near-rectangular quads of the expected size,
 * computing that size from the control-mark bounds through DegreeLength and FindQuadErrors. Each
 * surviving corner is then refined by template matching (CornerMatch with a CMark per corner
 * type), with results cached by intersection point, and the quads are rescored and sorted so the
 * lowest-error corners are returned. IdentifyEdges and EdgeOrder build and order edge lists from
 * triples of collinear points, and the rest are distance, area and matching helpers. Progress goes
 * to TBX_Output, with DoEvents calls that keep the form responsive during the long loops.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace QUADG
{
    public sealed partial class FRM_MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns the refined corners in the order bottom-left, top-left, top-right, bottom-right,
        /// or null when no quad both passed the shape filters and had all four corners matched; in
        /// that case the Min*Error outputs stay at 1000. The out counters report how many
        /// combinations fell out at each stage. controlMarks, totalThumbRows, totalThumbColumns and
        /// scanFile are read before any edge is examined, so they must already be set.
        /// </summary>
        public PT[] FindQuadCorners(System.Collections.Generic.List<EdgeSeg> Left, System.Collections.Generic.List<EdgeSeg> Right, System.Collections.Generic.List<EdgeSeg> Top, System.Collections.Generic.List<EdgeSeg> Bot, out double MinAspectError, out double MinWidthError, out double MinHeightError, out int Nevaluated, out int NgoodSizeAndShape, out int NwrongSizeOrShape, out int NnotRectangular, out int Nrectangular, out int Nskipped, out int NcheckedForCorners, out int NmissingCorners, out int NwithCorners, out int ExpectedQuadWidth, out int ExpectedQuadHeight)
        {
            // Stays null unless at least one quad had all four corners matched.
            PT[] BestCorners = null;
            double Udist;
            double TruBotWid;
            double TruWid;
            double TruHgt;
            double metersPerDegLon;
            double metersPerDegLat;
            StreamWriter SW = null;
            PT P1;
            PT P2;
            PT P3;
            PT P4;
            PTuvval P1Found;
            PTuvval P2Found;
            PTuvval P3Found;
            PTuvval P4Found;
            double AspectError;
            double WidthError;
            double HeightError;
            double DiagError;
            double SizeError;
            // controlMarks is indexed [row, column], with row 0 on the south and column 0 on the
            // west, so these reads take the quad's bounds from its southwest, southeast and
            // northwest marks.
            double longWest = controlMarks[0, 0].lonTrue;
            double longEast = controlMarks[0, totalThumbColumns - 1].lonTrue;
            double latSouth = controlMarks[0, 0].latTrue;
            double latNorth = controlMarks[totalThumbRows - 1, 0].latTrue;
            double deltaLon = longEast - longWest;
            double deltaLat = latNorth - latSouth;
            corn1PT = new PT(-1, -1);
            corn2PT = new PT(-1, -1);
            corn3PT = new PT(-1, -1);
            corn4PT = new PT(-1, -1);
            // Placeholder values; each PnFound is overwritten inside the corner loop before it is
            // read.
            P1Found = new PTuvval(-1, -1, 1D);
            P2Found = new PTuvval(-1, -1, 1D);
            P3Found = new PTuvval(-1, -1, 1D);
            P4Found = new PTuvval(-1, -1, 1D);
            // Holds the corner found for each intersection point already searched, for the whole
            // call and for all four corner types together, so a point already present is not
            // template-matched again.
            System.Collections.Generic.Dictionary<PT, PTuvval> CornersFound = new System.Collections.Generic.Dictionary<PT, PTuvval>();
            System.Collections.Generic.List<PossibleQuad> Quads = new System.Collections.Generic.List<PossibleQuad>();
            // With a positive scale denominator the expected quad size in scan pixels is known and
            // FindQuadErrors checks sizes; otherwise only the expected width-to-height ratio is
            // known and FindQuadErrors checks aspect instead.
            if (this.inverseMapScale > 0D)
            {
                this.DegreeLength((latNorth + latSouth) / 2D, out metersPerDegLon, out metersPerDegLat);
                // Ground meters times 39.3700787 inches per meter, divided by the scale
                // denominator, gives inches on the map; times imageDPI gives pixels. Example:
                // 0.125 degrees at 111000 m per degree is 13875 m, which is 546260 inches of
                // ground, 22.76 inches at a denominator of 24000, and about 6828 pixels at 300
                // DPI.
                TruHgt = this.imageDPI * (metersPerDegLat * deltaLat) * 39.3700787D / this.inverseMapScale;
                // Meters per degree of longitude shrink toward the pole, so the north edge is
                // measured at latNorth and comes out shorter than the south edge measured at
                // latSouth. The metersPerDegLat returned by this call is not used.
                this.DegreeLength(latNorth, out metersPerDegLon, out metersPerDegLat);
                TruWid = this.imageDPI * (metersPerDegLon * deltaLon) * 39.3700787D / this.inverseMapScale;
                this.DegreeLength(latSouth, out metersPerDegLon, out metersPerDegLat);
                // TruBotWid holds the south (bottom) edge width. It is passed to FindQuadErrors as
                // BotQuadWidth, while TruWid is passed as TopQuadWidth.
                TruBotWid = this.imageDPI * (metersPerDegLon * deltaLon) * 39.3700787D / this.inverseMapScale;
                // Udist averages the top and bottom widths and is used only for the reported
                // ExpectedQuadWidth. The per-edge checks use TruWid and TruBotWid separately.
                Udist = (TruWid + TruBotWid) / 2D;
                // Truncated to whole pixels for reporting only, e.g. 6828.3 becomes 6828; the
                // checks below use the unrounded doubles.
                ExpectedQuadHeight = (int)TruHgt;
                ExpectedQuadWidth = (int)Udist;
                // Cleared because FindQuadErrors reads quadAspect only when inverseMapScale is not
                // positive, so it is never divided by here.
                this.quadAspect = 0D;
            }
            else
            {
                this.DegreeLength((latNorth + latSouth) / 2D, out metersPerDegLon, out metersPerDegLat);
                // Ratio of ground width to ground height at the mid latitude. Example: 0.125
                // degrees of longitude at 92000 m per degree is 11500 m, and 0.125 degrees of
                // latitude at 111000 m is 13875 m, which gives 0.829.
                this.quadAspect = deltaLon * metersPerDegLon / (deltaLat * metersPerDegLat);
                // Zero sizes are passed to FindQuadErrors, which ignores them in this mode.
                TruBotWid = 0D;
                TruHgt = TruBotWid;
                TruWid = TruBotWid;
                ExpectedQuadHeight = 0;
                ExpectedQuadWidth = 0;
            }
            System.Collections.Generic.List<EdgeSeg> TopSegs = new System.Collections.Generic.List<EdgeSeg>();
            System.Collections.Generic.List<EdgeSeg> BotSegs = new System.Collections.Generic.List<EdgeSeg>();
            System.Collections.Generic.List<EdgeSeg> LeftSegs = new System.Collections.Generic.List<EdgeSeg>();
            System.Collections.Generic.List<EdgeSeg> RightSegs = new System.Collections.Generic.List<EdgeSeg>();
            System.Collections.Generic.List<PT> BotRightInts = new System.Collections.Generic.List<PT>();
            System.Collections.Generic.List<PT> TopRightInts = new System.Collections.Generic.List<PT>();
            System.Collections.Generic.List<PT> BotLeftInts = new System.Collections.Generic.List<PT>();
            System.Collections.Generic.List<PT> TopLeftInts = new System.Collections.Generic.List<PT>();
            // Each list is thinned by taking every Nskip-th segment. Example: 12000 top segments
            // give Nskip 2 and keep 6000, while 9999 give Nskip 1 and keep all 9999, so a list can
            // still exceed maxList.
            int maxList = 5000;
            int Nskip = System.Math.Max(1, Top.Count / maxList);
            for (int i = 0; i < Top.Count; i += Nskip)
            {
                TopSegs.Add(Top[i]);
            }
            Nskip = System.Math.Max(1, Bot.Count / maxList);
            for (int i = 0; i < Bot.Count; i += Nskip)
            {
                BotSegs.Add(Bot[i]);
            }
            Nskip = System.Math.Max(1, Left.Count / maxList);
            for (int i = 0; i < Left.Count; i += Nskip)
            {
                LeftSegs.Add(Left[i]);
            }
            Nskip = System.Math.Max(1, Right.Count / maxList);
            for (int i = 0; i < Right.Count; i += Nskip)
            {
                RightSegs.Add(Right[i]);
            }
            // These are the values returned when no quad survives to the end.
            MinWidthError = 1000.0;
            MinHeightError = 1000.0;
            MinAspectError = 1000.0;
            double maxError = -1000.0;
            // Equals the number of passes through the four nested loops below; it is used only for
            // the progress message.
            int NtestedEdgeCombos = LeftSegs.Count * RightSegs.Count * TopSegs.Count * BotSegs.Count;
            int NbestQuadCombosTried = 0;
            NwithCorners = (NmissingCorners = (Nskipped = (NcheckedForCorners = (Nrectangular = (NnotRectangular = (NgoodSizeAndShape = (NwrongSizeOrShape = 0)))))));
            this.TBX_Output.AppendText(this.newLine + "Assembling " + (NtestedEdgeCombos).ToString() + " quads for evaluation.");
            this.TBX_Output.Refresh();
            // Lets the text box repaint and the form process pending messages before the long
            // nested loop starts.
            System.Windows.Forms.Application.DoEvents();
            Nevaluated = 0;
            foreach (EdgeSeg LeftSeg in LeftSegs)
            {
                foreach (EdgeSeg RightSeg in RightSegs)
                {
                    foreach (EdgeSeg TopSeg in TopSegs)
                    {
                        foreach (EdgeSeg BotSeg in BotSegs)
                        {
                            Nevaluated = Nevaluated + 1;
                            // Interior angles are formed from the segment angles. Example: Left 91
                            // and Bot 1 give 90 at the bottom left, and Right 89 with Bot 1 gives
                            // 180 - 89 + 1 = 92 at the bottom right, which fails if
                            // interiorAngleTolerance is below 2.
                            double bottomLeftAngle = LeftSeg.angle - BotSeg.angle;
                            double bottomRightAngle = 180 - RightSeg.angle + BotSeg.angle;
                            // The 1E+10 sentinels stay in place for combinations rejected on
                            // angle, so SizeError there is far above any tolerance.
                            AspectError = 1E+10;
                            HeightError = 1E+10;
                            WidthError = 1E+10;
                            DiagError = 1E+10;
                            SizeError = 1E+10;
                            PT BL = new PT(0, 0);
                            PT TL = new PT(0, 0);
                            PT TR = new PT(0, 0);
                            PT BR = new PT(0, 0);
                            bool NOTRECTANGULAR = false;
                            bool WRONGSIZEORSHAPE = false;
                            // A combination that fails here is counted both as not rectangular and
                            // as wrong size or shape, and no intersections are computed for it.
                            if ((System.Math.Abs(bottomLeftAngle - 90) > this.interiorAngleTolerance) | (System.Math.Abs(bottomRightAngle - 90) > this.interiorAngleTolerance) | (System.Math.Abs(bottomLeftAngle - 90) > this.interiorAngleTolerance) | (System.Math.Abs(bottomRightAngle - 90) > this.interiorAngleTolerance))
                            {
                                NOTRECTANGULAR = true;
                                NnotRectangular = NnotRectangular + 1;
                                NwrongSizeOrShape = NwrongSizeOrShape + 1;
                            }
                            else
                            {
                                NOTRECTANGULAR = false;
                                Nrectangular = Nrectangular + 1;
                                // Corners are intersections of the infinite lines through the
                                // segments, so a corner can lie beyond a segment's ends.
                                BL = this.IntersectEdges(LeftSeg, BotSeg);
                                TL = this.IntersectEdges(LeftSeg, TopSeg);
                                TR = this.IntersectEdges(RightSeg, TopSeg);
                                BR = this.IntersectEdges(RightSeg, BotSeg);
                                // The debug lists use Contains, which is linear, so they cost time
                                // only when debugSearches is set. BR is recorded in BotRightInts and
                                // is later printed under the Bottom-Right heading.
                                if (this.debugSearches)
                                {
                                    if (!BotLeftInts.Contains(BL))
                                    {
                                        BotLeftInts.Add(BL);
                                    }
                                    if (!TopLeftInts.Contains(TL))
                                    {
                                        TopLeftInts.Add(TL);
                                    }
                                    if (!TopRightInts.Contains(TR))
                                    {
                                        TopRightInts.Add(TR);
                                    }
                                    if (!BotRightInts.Contains(BR))
                                    {
                                        BotRightInts.Add(BR);
                                    }
                                }
                                // TruWid, the north-edge width, is checked against the top edge
                                // and TruBotWid against the bottom edge.
                                this.FindQuadErrors(BL, TL, TR, BR, TruWid, TruBotWid, TruHgt, out WidthError, out HeightError, out DiagError, out AspectError, out SizeError);
                                maxError = System.Math.Max(maxError, SizeError);
                                // In scale-less mode SizeError is -1, so only the two
                                // parallel-side tests can reject a quad here. Example: Left 90.5
                                // and Right 89 differ by 1.5, which must not exceed
                                // quadSideAngleTolerance.
                                if ((SizeError > this.quadSizeErrorTolerance) | (System.Math.Abs(LeftSeg.angle - RightSeg.angle) > this.quadSideAngleTolerance) | (System.Math.Abs(BotSeg.angle - TopSeg.angle) > this.quadSideAngleTolerance))
                                {
                                    NwrongSizeOrShape = NwrongSizeOrShape + 1;
                                    WRONGSIZEORSHAPE = true;
                                }
                                else
                                {
                                    NgoodSizeAndShape = NgoodSizeAndShape + 1;
                                    WRONGSIZEORSHAPE = false;
                                }
                            }
                            if ((NOTRECTANGULAR | WRONGSIZEORSHAPE | (SizeError > (this.quadSizeErrorTolerance + this.bestQuadSizeTolerance))))
                            {
                                Nskipped = Nskipped + 1;
                            }
                            else if ((!NOTRECTANGULAR && !WRONGSIZEORSHAPE && SizeError <= (this.quadSizeErrorTolerance + this.bestQuadSizeTolerance)))
                            {
                                // These are rectangular quads that pass all tests, at least for now (adjusted these for corner fits below)
                                NcheckedForCorners = NcheckedForCorners + 1;
                                // Corner order p1 bottom-left, p2 top-left, p3 top-right, p4
                                // bottom-right is what FindQuadErrors and the per-corner templates
                                // below depend on; 0.9 is a placeholder match value until the
                                // corners are matched.
                                Quads.Add(new PossibleQuad(new PTuvval(BL.x, BL.y, 0.9D), new PTuvval(TL.x, TL.y, 0.9D), new PTuvval(TR.x, TR.y, 0.9D), new PTuvval(BR.x, BR.y, 0.9D), SizeError, WidthError, HeightError, AspectError, DiagError));
                            }
                        }
                    }
                }
            }
            int updateStepPercent = 2;
            // Progress is printed about every 2 percent of quads. Example: 430 quads give
            // round(8.6) = 9, so counts 9, 18, 27 and so on are written; with fewer than 25 quads
            // the step is 1.
            int updateStep = (int)System.Math.Round(Quads.Count * (updateStepPercent / 100.0));
            updateStep = System.Math.Max(1, updateStep);
            int updateValue = updateStep;
            NbestQuadCombosTried = 0;
            this.TBX_Output.AppendText(this.newLine + Quads.Count.ToString() + " passed size/shape tests" + "\n");
            if (Quads.Count > 0)
            {
                this.TBX_Output.AppendText("Checking for corners, finished...");
            }
            this.TBX_Output.Refresh();
            System.Windows.Forms.Application.DoEvents();
            // Debug output records each matched corner next to the intersection it was searched
            // from.
            if (this.debugSearches)
            {
                SW = new StreamWriter(this.neatlineFolder + "\\CornersFound.txt");
                SW.WriteLine("Result (ajusted coordinates) and entry coordinates");
            }
            // One template per corner type is built once and reused for every quad.
            CMark Mark0 = new CMark(MarkType.BotLeftCorn, this.markTicLength, this.markTicWidth, this.scanFile.CollarColor, this.ignoreCollarColor, this.sparseTemplates);
            CMark Mark1 = new CMark(MarkType.TopLeftCorn, this.markTicLength, this.markTicWidth, this.scanFile.CollarColor, this.ignoreCollarColor, this.sparseTemplates);
            CMark Mark2 = new CMark(MarkType.TopRightCorn, this.markTicLength, this.markTicWidth, this.scanFile.CollarColor, this.ignoreCollarColor, this.sparseTemplates);
            CMark Mark3 = new CMark(MarkType.BotRightCorn, this.markTicLength, this.markTicWidth, this.scanFile.CollarColor, this.ignoreCollarColor, this.sparseTemplates);
            for (var i = 0; i < Quads.Count; i++)
            {
                NbestQuadCombosTried++;
                if ((updateStep != 1 && NbestQuadCombosTried == 2))
                {
                    this.TBX_Output.AppendText("1,");
                    this.TBX_Output.Refresh();
                    System.Windows.Forms.Application.DoEvents();
                }

                // The final count is written after the loop, so it is not printed here as well.
                if ((NbestQuadCombosTried == updateValue && NbestQuadCombosTried != Quads.Count))
                {
                    this.TBX_Output.AppendText(NbestQuadCombosTried.ToString() + ",");
                    updateValue = updateValue + updateStep;
                    this.TBX_Output.Refresh();
                    System.Windows.Forms.Application.DoEvents();
                }

                // Converted to PT so they can serve as keys in CornersFound.
                P1 = new PT(Quads[i].p1.U, Quads[i].p1.V);
                P2 = new PT(Quads[i].p2.U, Quads[i].p2.V);
                P3 = new PT(Quads[i].p3.U, Quads[i].p3.V);
                P4 = new PT(Quads[i].p4.U, Quads[i].p4.V);
                // Search for P1
                if (CornersFound.ContainsKey(P1))
                {
                    // We have already searched for a corner at this point.
                    P1Found = CornersFound[P1];
                }
                else
                {
                    // A cached result within cornerMatchRadius of P1 is reused if one exists,
                    // including one that failed the tolerance, because PreviouslyFoundNearbyCorner
                    // only compares values among nearby results; otherwise the bottom-left
                    // template is matched around P1.
                    if (this.PreviouslyFoundNearbyCorner(P1, CornersFound, out P1Found))
                    {
                        // do nothing, use corner already found
                    }
                    else
                    {
                        this.CornerMatch(P1, Mark0, out P1Found);
                    }
                    // Stored under P1 whether it came from the nearby scan or a new match, so the
                    // next exact hit on P1 skips both.
                    CornersFound.Add(P1, P1Found);
                }
                // Lower values are better matches. Once a corner exceeds cornerMatchTolerance, the
                // remaining corners of this quad are not searched, so no template matching is
                // spent on a quad that already failed.
                if (P1Found.value > this.cornerMatchTolerance)
                {
                    NmissingCorners = NmissingCorners + 1;
                    // In debug runs, a failure within 5 pixels of the known true corner is shown
                    // at once.
                    if (this.debugSearches && this.Dist(this.trueQuad.p1, P1Found) < 5)
                    {
                        System.Windows.Forms.MessageBox.Show("p1 cornermatch fails:" + P1Found.value.ToString());
                    }
                }
                else
                {
                    // Same lookup order as P1, using the top-left template.
                    if (CornersFound.ContainsKey(P2))
                    {
                        P2Found = CornersFound[P2];
                    }
                    else
                    {
                        if (this.PreviouslyFoundNearbyCorner(P2, CornersFound, out P2Found))
                        {
                            // do nothing, use corner already found
                        }
                        else
                        {
                            this.CornerMatch(P2, Mark1, out P2Found);
                        }
                        CornersFound.Add(P2, P2Found);
                    }
                    if (P2Found.value > this.cornerMatchTolerance)
                    {
                        NmissingCorners = NmissingCorners + 1;
                        if (this.debugSearches && this.Dist(this.trueQuad.p2, P2Found) < 5)
                        {
                            System.Windows.Forms.MessageBox.Show("p2 cornermatch fails" + P2Found.value.ToString());
                        }
                    }
                    else
                    {
                        // Same lookup order as P1, using the top-right template.
                        if (CornersFound.ContainsKey(P3))
                        {
                            P3Found = CornersFound[P3];
                        }
                        else
                        {
                            if (this.PreviouslyFoundNearbyCorner(P3, CornersFound, out P3Found))
                            {
                                // do nothing, use corner already found
                            }
                            else
                            {
                                this.CornerMatch(P3, Mark2, out P3Found);
                            }
                            CornersFound.Add(P3, P3Found);
                        }
                        if (P3Found.value > this.cornerMatchTolerance)
                        {
                            NmissingCorners = NmissingCorners + 1;
                            if (this.debugSearches && this.Dist(this.trueQuad.p3, P3Found) < 5)
                            {
                                System.Windows.Forms.MessageBox.Show("p3 cornermatch fails" + P3Found.value.ToString());
                            }
                        }
                        else
                        {
                            // Same lookup order as P1, using the bottom-right template.
                            if (CornersFound.ContainsKey(P4))
                            {
                                P4Found = CornersFound[P4];
                            }
                            else
                            {
                                if (this.PreviouslyFoundNearbyCorner(P4, CornersFound, out P4Found))
                                {
                                    // do nothing, use corner already found
                                }
                                else
                                {
                                    this.CornerMatch(P4, Mark3, out P4Found);
                                }
                                CornersFound.Add(P4, P4Found);
                            }
                            if (P4Found.value > this.cornerMatchTolerance)
                            {
                                NmissingCorners = NmissingCorners + 1;
                                if (this.debugSearches && this.Dist(this.trueQuad.p4, P4Found) < 5)
                                {
                                    System.Windows.Forms.MessageBox.Show("p4 cornermatch fails" + P4Found.value.ToString());
                                }
                            }
                            else
                            {
                                NwithCorners = NwithCorners + 1;
                                // Now we go back and recalculate the size error assuming the found corners
                                FindQuadErrors(P1Found, P2Found, P3Found, P4Found, TruWid, TruBotWid, TruHgt, out WidthError, out HeightError, out DiagError, out AspectError, out SizeError);
                                // Replaced in place at the same index, so the loop's count and
                                // position are unchanged.
                                Quads[i] = new PossibleQuad(P1Found, P2Found, P3Found, P4Found, SizeError, WidthError, HeightError, AspectError, DiagError);
                                if (SW != null)
                                {
                                    SW.WriteLine(string.Format("p1: {0:d5} {1:d5} {2:f5} {3:d5} {4:d5}", P1Found.U, P1Found.V, P1Found.value, P1.x, P1.y));
                                    SW.WriteLine(string.Format("p2: {0:d5} {1:d5} {2:f5} {3:d5} {4:d5}", P2Found.U, P2Found.V, P2Found.value, P2.x, P2.y));
                                    SW.WriteLine(string.Format("p3: {0:d5} {1:d5} {2:f5} {3:d5} {4:d5}", P3Found.U, P3Found.V, P3Found.value, P3.x, P3.y));
                                    SW.WriteLine(string.Format("p4: {0:d5} {1:d5} {2:f5} {3:d5} {4:d5}", P4Found.U, P4Found.V, P4Found.value, P4.x, P4.y));
                                }
                            }
                        }
                    }
                }
            }
            if (SW != null)
            {
                SW.Close();
            }
            if ((Quads.Count > 0))
            {
                this.TBX_Output.AppendText(NbestQuadCombosTried.ToString());
            }
            this.TBX_Output.Refresh();
            System.Windows.Forms.Application.DoEvents();
            if ((Quads.Count > 0) && NwithCorners > 0)
            {
                // After the three sorts the list is ordered by totalError, so Quads[0] has the
                // smallest totalError. Every entry takes part, including quads whose corner search
                // failed, which still carry their intersection corners and 0.9 values.
                Quads.Sort((a, b) => a.matchError.CompareTo(b.matchError));
                Quads.Sort((a, b) => a.p2.value.CompareTo(b.p2.value));
                Quads.Sort((a, b) => a.totalError.CompareTo(b.totalError));
                if (this.debugSearches)
                {
                    // Debug check: every quad within 5 pixels of the known true quad on all four
                    // corners is reported beside the quad ranked first.
                    PossibleQuad QuadF = Quads[0];
                    for (int qd = 0; qd < Quads.Count; qd++)
                    {
                        PossibleQuad QuadT = Quads[qd];
                        double p1D = this.Dist(QuadT.p1, this.trueQuad.p1);
                        double p2D = this.Dist(QuadT.p2, this.trueQuad.p2);
                        double p3D = this.Dist(QuadT.p3, this.trueQuad.p3);
                        double p4D = this.Dist(QuadT.p4, this.trueQuad.p4);
                        if (p1D < 5 && p2D < 5 && p3D < 5 && p4D < 5)
                        {
                            string MSG = "True Quad match:\n" + string.Format("p1: {0:d5},{1:d5},{2:f5}  d:{18:f3}\np2: {3:d5},{4:d5},{5:f5}  d:{19:f3}\np3: {6:d5},{7:d5},{8:f5}  d:{20:f3}\np4: {9:d5},{10:d5},{11:f5}  d:{21:f3}\ntotal: {12:f5}, match: {13:f5}, width: {14:f5}, height: {15:f5}\n diag: {16:f5}, size: {17:f5}", QuadT.p1.U, QuadT.p1.V, QuadT.p1.value, QuadT.p2.U, QuadT.p2.V, QuadT.p2.value, QuadT.p3.U, QuadT.p3.V, QuadT.p3.value, QuadT.p4.U, QuadT.p4.V, QuadT.p4.value, QuadT.totalError, QuadT.matchError, QuadT.widthError, QuadT.heightError, QuadT.diagError, QuadT.sizeError, p1D, p2D, p3D, p4D) + "\n" + "As found:\n" + string.Format("p1: {0:d5},{1:d5},{2:f5}\np2: {3:d5},{4:d5},{5:f5}\np3: {6:d5},{7:d5},{8:f5}\np4: {9:d5},{10:d5},{11:f5}\ntotal: {12:f5}, match: {13:f5}, width: {14:f5}, height: {15:f5}\n, diag: {16:f5}, size: {17:f5}", QuadF.p1.U, QuadF.p1.V, QuadF.p1.value, QuadF.p2.U, QuadF.p2.V, QuadF.p2.value, QuadF.p3.U, QuadF.p3.V, QuadF.p3.value, QuadF.p4.U, QuadF.p4.V, QuadF.p4.value, QuadF.totalError, QuadF.matchError, QuadF.widthError, QuadF.heightError, QuadF.diagError, QuadF.sizeError);
                            // When the true quad kept a poor first corner, all four corners are
                            // matched again directly, bypassing the cache, to show what its errors
                            // would have been.
                            if (QuadT.p1.value > 0.5)
                            {
                                MSG += "\n\nDid not pass match test, would have been:\n";
                                PTuvval p1bm;
                                this.CornerMatch(new PT(QuadT.p1.U, QuadT.p1.V), Mark0, out p1bm);
                                PTuvval p2bm;
                                this.CornerMatch(new PT(QuadT.p2.U, QuadT.p2.V), Mark1, out p2bm);
                                PTuvval p3bm;
                                this.CornerMatch(new PT(QuadT.p3.U, QuadT.p3.V), Mark2, out p3bm);
                                PTuvval p4bm;
                                this.CornerMatch(new PT(QuadT.p4.U, QuadT.p4.V), Mark3, out p4bm);
                                this.FindQuadErrors(p1bm, p2bm, p3bm, p4bm, TruWid, TruBotWid, TruHgt, out WidthError, out HeightError, out DiagError, out AspectError, out SizeError);
                                QuadT = new QUADG.PossibleQuad(p1bm, p2bm, p3bm, p4bm, SizeError, WidthError, HeightError, AspectError, DiagError);
                                p1D = this.Dist(QuadT.p1, this.trueQuad.p1);
                                p2D = this.Dist(QuadT.p2, this.trueQuad.p2);
                                p3D = this.Dist(QuadT.p3, this.trueQuad.p3);
                                p4D = this.Dist(QuadT.p4, this.trueQuad.p4);
                                MSG += string.Format("p1: {0:d5},{1:d5},{2:f5}  d:{18:f3}\np2: {3:d5},{4:d5},{5:f5}  d:{19:f3}\np3: {6:d5},{7:d5},{8:f5}  d:{20:f3}\np4: {9:d5},{10:d5},{11:f5}  d:{21:f3}\ntotal: {12:f5}, match: {13:f5}, width: {14:f5}, height: {15:f5}\n diag: {16:f5}, size: {17:f5}", QuadT.p1.U, QuadT.p1.V, QuadT.p1.value, QuadT.p2.U, QuadT.p2.V, QuadT.p2.value, QuadT.p3.U, QuadT.p3.V, QuadT.p3.value, QuadT.p4.U, QuadT.p4.V, QuadT.p4.value, QuadT.totalError, QuadT.matchError, QuadT.widthError, QuadT.heightError, QuadT.diagError, QuadT.sizeError, p1D, p2D, p3D, p4D);
                            }
                            System.Windows.Forms.MessageBox.Show(MSG);
                        }
                    }

                }
                // In scale mode AspectError is -1, and in scale-less mode the width and height
                // errors are -1, so only the pair for the current mode is meaningful.
                MinAspectError = Quads[0].aspectError;
                MinHeightError = Quads[0].heightError;
                MinWidthError = Quads[0].widthError;

                if (BestCorners == null)
                {
                    BestCorners = new PT[4];
                }
                BestCorners[0] = new PT(Quads[0].p1.U, Quads[0].p1.V);
                BestCorners[1] = new PT(Quads[0].p2.U, Quads[0].p2.V);
                BestCorners[2] = new PT(Quads[0].p3.U, Quads[0].p3.V);
                BestCorners[3] = new PT(Quads[0].p4.U, Quads[0].p4.V);
            }
            // Only intersection points that reached the corner search appear in CornersFound, so
            // points from quads rejected earlier are not written.
            if (this.debugSearches)
            {
                StreamWriter SI = new StreamWriter(this.cornerFolder + "\\Intersections.txt");
                SI.WriteLine("Bottom-Left Intersects (entry and adjusted)");
                foreach (PT C in BotLeftInts)
                {
                    if (CornersFound.ContainsKey(C))
                    {
                        PTuvval CF = CornersFound[C];
                        SI.WriteLine(string.Format("{0:d5},{1:d5},  {2:d5},{3:d6},   {4:f3}", C.x, C.y, CF.U, CF.V, CF.value));
                    }
                }
                SI.WriteLine("Top-Right Intersects (entry and adjusted)");
                foreach (PT C in TopRightInts)
                {
                    if (CornersFound.ContainsKey(C))
                    {
                        PTuvval CF = CornersFound[C];
                        SI.WriteLine(string.Format("{0:d5},{1:d5},  {2:d5},{3:d6},   {4:f3}", C.x, C.y, CF.U, CF.V, CF.value));
                    }
                }
                SI.WriteLine("Top-Left Intersects (entry and adjusted)");
                foreach (PT C in TopLeftInts)
                {
                    if (CornersFound.ContainsKey(C))
                    {
                        PTuvval CF = CornersFound[C];
                        SI.WriteLine(string.Format("{0:d5},{1:d5},  {2:d5},{3:d6},   {4:f3}", C.x, C.y, CF.U, CF.V, CF.value));
                    }
                }
                SI.WriteLine("Bottom-Right Intersects (entry and adjusted)");
                foreach (PT C in BotRightInts)
                {
                    if (CornersFound.ContainsKey(C))
                    {
                        PTuvval CF = CornersFound[C];
                        SI.WriteLine(string.Format("{0:d5},{1:d5},  {2:d5},{3:d6},   {4:f3}", C.x, C.y, CF.U, CF.V, CF.value));
                    }
                }
                SI.Close();
            }
            return BestCorners;
        }

        /// <summary>
        /// Scans all cached results within cornerMatchRadius of TestP and returns the one with the
        /// lowest match value, true if any was in range. When none is in range, Previous is (0, 0)
        /// with value 1E+10 and false is returned. Every cached value is visited, so the cost grows
        /// with the cache.
        /// </summary>
        public bool PreviouslyFoundNearbyCorner(PT TestP, System.Collections.Generic.Dictionary<PT, PTuvval> CornersFound, out PTuvval Previous)
        {
            bool FoundNearby = false;
            double Found = 1E+10;
            Previous = new PTuvval(0, 0, Found);
            foreach (PTuvval PrevC in CornersFound.Values)
            {
                if (Dist(PrevC, TestP) <= cornerMatchRadius && PrevC.value < Found)
                {
                    Previous = PrevC;
                    Found = PrevC.value;
                    FoundNearby = true;
                }
            }
            return FoundNearby;
        }
        /// <summary>
        /// Returns the lowest-valued entry within cornerMatchRadius of TestCorner. When nothing is
        /// in range, or the list is empty, it returns (0, 0) with value 1E+10, so callers must test
        /// the value rather than a flag.
        /// </summary>
        public PTuvval jebPreviouslyFoundCorner(System.Collections.Generic.List<PTuvval> CornersFound, PT TestCorner)
        {
            double Found = 1E+10;
            PTuvval Previous = new PTuvval(0, 0, Found);
            if (CornersFound.Count < 1) { return Previous; }
            foreach (PTuvval PrevC in CornersFound)
            {
                if (Dist(PrevC, TestCorner) <= cornerMatchRadius && PrevC.value < Found)
                {
                    Previous = PrevC;
                    Found = PrevC.value;
                }
            }
            return Previous;
        }

        /// <summary>
        /// Scores a quad whose corners are ordered bottom-left, top-left, top-right, bottom-right.
        /// With a scale, each side's length is compared with its expected length as a relative
        /// error; without one, the quad's width-to-height ratio is compared with quadAspect.
        /// Outputs that do not apply to the current mode are set to -1.
        /// </summary>
        public void FindQuadErrors(PT p1, PT p2, PT p3, PT p4, double TopQuadWidth, double BotQuadWidth, double MidQuadHeight, out double WidthError, out double HeightError, out double DiagError, out double AspectError, out double SizeError)
        {
            if (this.inverseMapScale > 0)
            {
                // Relative error of the top side. Example: an expected 6000 pixels and a measured
                // 6030 give 0.005; the bottom side is compared with BotQuadWidth, and both sides
                // with the same MidQuadHeight.
                double dUup = System.Math.Abs(Dist(p3, p2) - TopQuadWidth) / TopQuadWidth;
                double dUdn = System.Math.Abs(Dist(p4, p1) - BotQuadWidth) / BotQuadWidth;
                double dVUp = System.Math.Abs(Dist(p1, p2) - MidQuadHeight) / MidQuadHeight;
                double dVDn = System.Math.Abs(Dist(p4, p3) - MidQuadHeight) / MidQuadHeight;
                WidthError = (dUup + dUdn) / 2.0;
                HeightError = (dVUp + dVDn) / 2.0;
                AspectError = -1.0;
                SizeError = System.Math.Max(WidthError, HeightError);
                // SizeError ends as the largest of the four per-side relative errors, so a single
                // bad side is enough to fail the size tolerance.
                SizeError = System.Math.Max(dUup, System.Math.Max(dUdn, System.Math.Max(dVUp, dVDn)));
            }
            else
            {
                // dU is the mean x of the right corners minus that of the left corners; dV is the
                // mean y of the bottom corners minus that of the top corners, and it is positive
                // when the bottom corners have larger y.
                double dU = 0.5 * (p3.x + p4.x - (p1.x + p2.x));
                double dV = 0.5 * (p1.y + p4.y - (p2.y + p3.y));
                WidthError = -1.0;
                HeightError = -1.0;
                SizeError = -1.0;
                // Relative aspect error. Example: with quadAspect 0.8, dU 4000 and dV 5000 give 0;
                // dU 4100 gives 0.82 and an error of 0.025.
                AspectError = System.Math.Abs((dU / dV - this.quadAspect) / this.quadAspect);
            }
            // Compares the two diagonals, bottom-left to top-right against top-left to
            // bottom-right; equal diagonals, as in a rectangle, give 0.
            DiagError = System.Math.Abs(1.0 - Dist(p1, p3) / Dist(p2, p4));
        }

        /// <summary>
        /// Lets matched corners be scored directly by dropping their values and keeping only U and
        /// V.
        /// </summary>
        public void FindQuadErrors(PTuvval p1, PTuvval p2, PTuvval p3, PTuvval p4, double TopQuadWidth, double BotQuadWidth, double MidQuadHeight, out double WidthError, out double HeightError, out double DiagError, out double AspectError, out double SizeError)
        {
            FindQuadErrors(new PT(p1.U, p1.V), new PT(p2.U, p2.V), new PT(p3.U, p3.V), new PT(p4.U, p4.V), TopQuadWidth, BotQuadWidth, MidQuadHeight, out WidthError, out HeightError, out DiagError, out AspectError, out SizeError);
        }

        /// <summary>
        /// Runs the template search within cornerMatchRadius of P. Debug images go under
        /// cornerFolder in a path named after the mark type only when debugSearches is set. The
        /// result is both returned and written to SearchResult.
        /// </summary>
        public PTuvval CornerMatch(PT P, CMark Mark, out PTuvval SearchResult)
        {
            string DebugPath = "";
            if (this.debugSearches)
            {
                DebugPath = this.cornerFolder + "\\" + Mark.Type.ToString();
            }
            SearchResult = Mark.MatchPattern(P.x, P.y, this.cornerMatchRadius, this.scanFile, DebugPath);
            return SearchResult;
        }
        /// <summary>
        /// The Dist overloads all give Euclidean distance; PTuvval points use U and V, while PT and
        /// PTxyval points use x and y.
        /// </summary>
        public double Dist(PTuvval P1, PT P2)
        {
            return System.Math.Sqrt(System.Math.Pow(P1.U - P2.x, 2.0) + System.Math.Pow(P1.V - P2.y, 2.0));
        }

        public double Dist(PT P1, PTuvval P2)
        {
            return System.Math.Sqrt(System.Math.Pow(P1.x - P2.U, 2.0) + System.Math.Pow(P1.y - P2.V, 2.0));
        }
        public double Dist(int x1, int y1, int x2, int y2)
        {
            return System.Math.Sqrt(System.Math.Pow(x1 - x2, 2.0) + System.Math.Pow(y1 - y2, 2.0));
        }
        public double Dist(PTxyval P1, PTxyval P2)
        {
            return System.Math.Sqrt(System.Math.Pow(P1.x - P2.x, 2.0) + System.Math.Pow(P1.y - P2.y, 2.0));
        }
        public double Dist(PTuvval P1, PTuvval P2)
        {
            return System.Math.Sqrt(System.Math.Pow(P1.U - P2.U, 2.0) + System.Math.Pow(P1.V - P2.V, 2.0));
        }
        public double Dist(PT P1, PT P2)
        {
            return System.Math.Sqrt(System.Math.Pow(P1.x - P2.x, 2.0) + System.Math.Pow(P1.y - P2.y, 2.0));
        }

        public int jebDropClosestSegment(System.Collections.Generic.List<EdgeSeg> Edges)
        {
            // IF they have a near-identical segment, remove one
            double MaxDX;
            double MaxDY;
            double minDelta = 1E+10;
            int dropIndex = -1;
            // Picks the pair whose larger x extent times larger y extent is smallest, then removes
            // the second of that pair. With fewer than two edges dropIndex stays -1, and RemoveAt throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i <= Edges.Count - 2; i++)
            {
                for (int j = i + 1; j <= Edges.Count - 1; j++)
                {
                    MaxDX = System.Math.Max(System.Math.Abs(Edges[i].p1.x - Edges[i].p2.x), System.Math.Abs(Edges[j].p1.x - Edges[j].p2.x));
                    MaxDY = System.Math.Max(System.Math.Abs(Edges[i].p1.y - Edges[i].p2.y), System.Math.Abs(Edges[j].p1.y - Edges[j].p2.y));
                    // Example: one segment spanning 2 by 400 and another spanning 3 by 380 score 3
                    // times 400 = 1200, so pairs of nearly vertical or nearly horizontal segments
                    // score low.
                    double deltaJI = MaxDX * MaxDY;
                    if (deltaJI < minDelta)
                    {
                        minDelta = deltaJI;
                        dropIndex = j;
                    }
                }
            }
            Edges.RemoveAt(dropIndex);
            return dropIndex;
        }
        /// <summary>
        /// Builds a fresh template on every call, unlike FindQuadCorners, which reuses one per
        /// corner type, and returns only the match value, where lower is better.
        /// </summary>
        public double jebCornerMatchError(PT P, MarkType Marktype, out PTuvval SearchResult)
        {
            CMark CM = new CMark(Marktype, this.markTicLength, this.markTicWidth, this.scanFile.CollarColor, this.ignoreCollarColor, this.sparseTemplates);
            string DebugPath;
            if (this.debugSearches == true)
            {
                DebugPath = this.cornerFolder + "\\" + Marktype.ToString();
            }
            else
            {
                DebugPath = "";
            }
            SearchResult = CM.MatchPattern(P.x, P.y, this.cornerMatchRadius, this.scanFile, DebugPath);
            return SearchResult.value;
        }

        /// <summary>
        /// Shoelace area of the quad with its corners taken in order around the outline. Example:
        /// (0,0), (0,10), (10,10), (10,0) sum to -200, which halves and takes the absolute value as
        /// 100.
        /// </summary>
        public double QuadArea(PT P1, PT P2, PT P3, PT P4)
        {
            // From an online discussion of Surveyors Formula for polygon area    
            return System.Math.Abs(((double)(P1.x * P2.y - P2.x * P1.y) + (double)(P2.x * P3.y - P3.x * P2.y) + (double)(P3.x * P4.y - P4.x * P3.y) + (double)(P4.x * P1.y - P1.x * P4.y)) / 2.0F);
        }

        /// <summary>
        /// Returns meters per degree of latitude and longitude at Lat on an ellipsoid read from
        /// datumSRS when possible, and true only when those parameters were read. On false the
        /// fixed radii below are used, and the outputs are still valid.
        /// </summary>
        public bool DegreeLength(double Lat, out double MetersPerDegreeLon, out double MetersPerDegreeLat)
        {
            //   *  Meters Per degree of latitude and longitude
            //   *  online references:  http://en.wikipedia.org/wiki/Latitude
            bool ok = false;
            double R = 1.0;
            double r = 1.0;
            double f;
            if (datumSRS != null)
            {
                try
                {
                    // WGS 84 datum has this as either ELLIPSOID or SPHEROID depending on the version
                    string DatumType = datumSRS.GetAttrValue("DATUM", 1);
                    if (DatumType == "ELLIPSOID" | DatumType == "SPHEROID")
                    {
                        R = System.Convert.ToDouble(datumSRS.GetAttrValue(DatumType, 1), System.Globalization.CultureInfo.InvariantCulture);
                        // overwrite equatorial radius
                        f = 1.0 / System.Convert.ToDouble(datumSRS.GetAttrValue(DatumType, 2), System.Globalization.CultureInfo.InvariantCulture);
                        // inverse flattening
                        r = R * (1 - f);
                        // polar axis
                        // semiMinorAxis returned in meters, make sure elliptical axes are too                        
                        string Units = datumSRS.GetAttrValue("LENGTHUNIT", 1);
                        if (Units != null)
                        {
                            // The unit factor scales both axes to meters, so the results below are
                            // in meters whatever the datum's length unit.
                            R = R * System.Convert.ToDouble(Units, System.Globalization.CultureInfo.InvariantCulture);
                            r = r * System.Convert.ToDouble(Units, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        ok = true;
                    }
                    else
                    {
                        ok = false;
                    }
                }
                catch
                {
                    // in case any of this fails, use the defaults below
                    ok = false;
                }
            }
            if (!ok)
            {
                R = 6378206.4;
                r = 6356583.8;
                // Clarke 1866 in meters
            }
            // f is reused here to hold the squared eccentricity, 1 - r²/R², rather than the
            // flattening it held above.
            f = 1.0 - (r * r) / (R * R);
            double sinSqLat = System.Math.Pow(System.Math.Sin(System.Math.PI * Lat / 180.0), 2.0);
            // dum is the meridian radius of curvature R(1-e²)/(1-e² sin²φ)^1.5, and dlm the
            // prime-vertical radius R/√(1-e² sin²φ).
            double dum = R * (1 - f) / System.Math.Pow(1.0 - f * sinSqLat, 1.5);
            double dlm = R / System.Math.Sqrt(1 - f * sinSqLat);
            // Example with the fallback radii at the equator: e² is about 0.0067687, so a degree
            // of latitude is about 110567 m, and a degree of longitude is R times π/180, about
            // 111321 m. Longitude degrees shrink with the cosine of latitude.
            MetersPerDegreeLat = dum * System.Math.PI / 180.0;
            MetersPerDegreeLon = dlm * System.Math.Cos(System.Math.PI * Lat / 180.0) * System.Math.PI / 180.0;
            return ok;
        }

        /// <summary>
        /// Every triple drawn from the three point lists that Collinear accepts becomes a segment
        /// from the xyv1 point to the xyv3 point. Segments too far from horizontal or vertical are
        /// dropped. At most 100 segments, the lowest in searchError, are returned in EdgeOrder
        /// order.
        /// </summary>
        public System.Collections.Generic.List<EdgeSeg> IdentifyEdges(System.Collections.Generic.List<PTxyval> xyv1, System.Collections.Generic.List<PTxyval> xyv2, System.Collections.Generic.List<PTxyval> xyv3)
        {
            // Given 3 tested collinear points find orientation of line [Top, Bottom, Left, Right, NonCard]
            System.Collections.Generic.List<EdgeSeg> EdgeList = new System.Collections.Generic.List<EdgeSeg>();
            System.Windows.Forms.Application.DoEvents();
            EdgeSeg Es;
            double nC;
            int maxlist = 100;
            // Collection stops once 1000 segments are gathered, bounding the triple loop; the
            // inner and middle loops test this before each pass.
            int MassiveList = maxlist * 10;

            for (var A = 0; A < xyv1.Count; A++)
            {
                for (var B = 0; B < xyv2.Count; B++)
                {
                    if (!(EdgeList.Count < MassiveList))
                    {
                        break;
                    }

                    for (var C = 0; C < xyv3.Count; C++)
                    {
                        if (!(EdgeList.Count < MassiveList))
                        {
                            break;
                        }

                        if (this.Collinear(xyv1[A], xyv2[B], xyv3[C]))
                        {
                            // The segment takes the worst (largest) value of its three points.
                            Es = new EdgeSeg(xyv1[A], xyv3[C], System.Math.Max(xyv1[A].value, System.Math.Max(xyv2[B].value, xyv3[C].value)));
                            // This break leaves only the innermost loop; the whole result is then
                            // discarded by the empty return at the end.
                            if (this.stoppedProcessing)
                            {
                                break;
                            }

                            // Deviation from cardinal. Example: a vertical segment at 88.5 degrees
                            // is 1.5 off, and a horizontal one at -2 is 2 off; a segment is kept
                            // only when this is below edgeNonCardinalTolerance.
                            if (Es.vertical)
                            {
                                nC = System.Math.Abs(System.Math.Abs(Es.angle) - 90);
                            }
                            else
                            {
                                nC = System.Math.Abs(Es.angle);
                            }
                            if (nC < this.edgeNonCardinalTolerance)
                            {
                                // Duplicates are detected with EdgeSeg's own equality, which
                                // List.Contains uses; this check is linear in the list size.
                                if (!EdgeList.Contains(Es))
                                {
                                    EdgeList.Add(Es);
                                }
                            }
                        }
                    }
                }
            }
            // Keeps the 100 lowest searchError values, e.g. 340 collected segments become 100;
            // lists shorter than 100 keep their order from the loop until the final sort.
            if (EdgeList.Count >= maxlist)
            {
                EdgeList.Sort((a, b) => a.searchError.CompareTo(b.searchError));
                EdgeList.RemoveRange(maxlist, EdgeList.Count - maxlist);
            }
            if (stoppedProcessing)
            {
                return new System.Collections.Generic.List<EdgeSeg>();
            }
            // The final order puts lower x first for vertical segments and lower y first for the
            // others, as EdgeOrder defines.
            EdgeList.Sort(this.EdgeOrder);
            return EdgeList;
        }
        /// <summary>
        /// Only E1.vertical picks the axis: when E1 is vertical the midpoints' x values are
        /// compared, otherwise their y values, so a list should hold one orientation for a
        /// consistent order.
        /// </summary>
        public int EdgeOrder(EdgeSeg E1, EdgeSeg E2)
        {
            // intended to sort vertical lefts and horizontal bottoms first [1]
            // after which they are ordered from lower left to upper right
            if (E1.vertical)
            {
                if (E1.pMid.x > E2.pMid.x)
                {
                    return 1;
                }
                else if (E1.pMid.x < E2.pMid.x)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                if (E1.pMid.y > E2.pMid.y)
                {
                    return 1;
                }
                else if (E1.pMid.y < E2.pMid.y)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Intersects the infinite lines through E1 and E2, not the segments themselves, and rounds
        /// the result to whole pixels.
        /// </summary>
        public PT IntersectEdges(EdgeSeg E1, EdgeSeg E2)
        {
            // Intersect hopefully orthogonal line segments
            PT returnP;
            returnP = new PT(0, 0);
            int x1 = E1.p1.x;
            int y1 = E1.p1.y;
            int x2 = E1.p2.x;
            int y2 = E1.p2.y;
            int x3;
            x3 = E2.p1.x;
            int x4 = E2.p2.x;
            int y3 = E2.p1.y;
            int y4 = E2.p2.y;
            // The denominator is computed in long so that the products of large pixel differences
            // are not limited to int range; zero means the lines are parallel.
            long denominator = (long)(y4 - y3) * (long)(x2 - x1) - (long)(x4 - x3) * (long)(y2 - y1);
            if (denominator != 0)
            {
                // ua is the position of the crossing along E1, from p1 at 0 to p2 at 1. Example:
                // E1 from (100,0) to (100,500) and E2 from (0,400) to (300,400) give denominator
                // -150000 and ua -120000 / -150000 = 0.8, so the point is (100, 400).
                double ua = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) / (double)denominator;
                returnP.x = (int)System.Math.Round(x1 + ua * (x2 - x1));
                returnP.y = (int)System.Math.Round(y1 + ua * (y2 - y1));
            }
            else
            {
                // For parallel lines, x comes from E1's second end and y from E2's first end; for
                // a vertical E1 and a horizontal E2 this lies on both.
                returnP.x = x2;
                returnP.y = y3;
            }
            return returnP;
        }
    }
}
