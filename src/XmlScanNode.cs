/*
 * Holds one scan record's values, each setting kept as a string, plus two bool flags.
 */
namespace QUADG
{
    public struct XmlScanNode
    {
        public string fileName;
        public string mapName;
        public string mapID;
        public string mapScale;
        public string SRS;
        public string resolution;
        public string markLonSpacing;
        public string markLatSpacing;
        public string perimeterMarksOnly;
        public string quadEdgeWidth;
        public string markTicLength;
        public string markTicWidth;
        public string ignoreCollarColor;
        /// <summary>
        /// The four bounds are held as text, in south, north, east, west order.
        /// </summary>
        public string south;
        public string north;
        public string east;
        public string west;
        /// <summary>
        /// Mark row and column counts are also held as strings.
        /// </summary>
        public string markRows;
        public string markCols;
        public bool valuesOk;
        public bool rotated;
    }
}
