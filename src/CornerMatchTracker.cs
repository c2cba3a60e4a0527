/*
 * Holds one corner template for each of the four corner orientations, all built from the same tick
 * size, collar colour and template options, together with a list per orientation meant for matched
 * corners.
 */
using System.Drawing;
using System.Collections.Generic;

namespace QUADG
{
    class CornerMatchTracker
    {
        /// <summary>
        /// One list per corner orientation; the constructor starts each of them empty.
        /// </summary>
        List<PTuvval> LLcornersFound;
        List<PTuvval> ULcornersFound;
        List<PTuvval> URcornersFound;
        List<PTuvval> LRcornersFound;

        CMark LLmark, ULmark, URmark, LRmark;
        double maxError;

        //=====================================================================
        public CornerMatchTracker(int TickLength, int TickWidth, Color CollarColor, bool IgnoreCollar,
                                  bool SparseTemplate, double MaxError, int SearchRadius, int NeighborhoodRadius)
        {
            // Only the MarkType differs among the four templates.
            LLmark = new CMark(MarkType.BotLeftCorn,  TickLength, TickWidth, CollarColor, IgnoreCollar, SparseTemplate);
            ULmark = new CMark(MarkType.TopLeftCorn,  TickLength, TickWidth, CollarColor, IgnoreCollar, SparseTemplate);
            URmark = new CMark(MarkType.TopRightCorn, TickLength, TickWidth, CollarColor, IgnoreCollar, SparseTemplate);
            LRmark = new CMark(MarkType.BotRightCorn, TickLength, TickWidth, CollarColor, IgnoreCollar, SparseTemplate);

            LLcornersFound = new List<PTuvval>();
            ULcornersFound = new List<PTuvval>();
            URcornersFound = new List<PTuvval>();
            LRcornersFound = new List<PTuvval>();
        }
        //=====================================================================
    }
}
