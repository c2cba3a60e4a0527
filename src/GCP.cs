/*
 * Holds one identified point in three forms: pixel, degree and meter coordinates.
 */
namespace QUADG
{
    public struct GCP
    {
        public string id;
        public double u;
        public double v;     // pixels
        public double lon;
        public double lat;   // degrees
        public double x;
        public double y;     // meters
    }
}
