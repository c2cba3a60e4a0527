/*
 * Bundles two flags with the output, SRStype and compression choices.
 */
namespace QUADG
{
    public struct PropertySuite
    {
        public bool overviews;
        public bool active;
        public OutputType outputType;
        public SRStype srsType;
        public Compression compression;
    }
}
