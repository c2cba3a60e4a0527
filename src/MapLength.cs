/*
 * Holds a length written as text and turns it into a pixel count. The unit is read from the text,
 * the number before the unit is parsed, and the result is scaled by the DPI. Setting Text or DPI
 * recomputes the pixel count from the stored unit and number.
 */
using System.Runtime.CompilerServices;
using System.Linq;

namespace QUADG {
    public class MapLength {
        private UnitType units;
        private string text;
        private double numericValue;
        private double dpi;
        private double pixels;

        /// <summary>
        /// With no DPI, only a pixel length gets a pixel count; mm and inch lengths keep 0 until
        /// DPI is set.
        /// </summary>
        public MapLength(string S) {
            text = S;
            // "mm" is tested first, so "25.4mm" is millimetres even though it has a dot. Otherwise
            // any dot means inches, so "1.5" is taken as 1.5 inches.
            if (text.ToLower().Contains( "mm"))
                units = UnitType.mm;
            else if (text.ToLower().Contains("in") || text.Contains('.'))
                units = UnitType.inches;
            else units = UnitType.pixels;

            numericValue = extractValue();

            //If there is no DPI passed, it can be treated pretty much as pixels.
            if (units == UnitType.pixels)
                pixels = numericValue;
            else pixels = 0;

            dpi = 0;
        }

        public MapLength(string S, double DPI) {
            
            // Null or empty text becomes "0", which parses as zero pixels.
            if ((S==null) || (S.Length==0))
                text = "0"; 
            else text=S;
            
            if (text.ToLower().Contains( "mm"))
                units = UnitType.mm;
            else if (text.ToLower().Contains("in") || text.Contains('.'))
                units = UnitType.inches;
            else units = UnitType.pixels;
            
            // DPI is clamped at zero, which makes every mm or inch length count as 0 pixels.
            dpi = System.Math.Max(0,DPI);

            numericValue = extractValue();

            pixels = pixelCount();
        }

        public UnitType Units {
            get {
                return units;
            }

            set {
            }
        }

        ///<summary>The physical length in pixels.</summary>
        public double Pixels {
            get {
                return pixels;
            }

            // Stores a count directly; the next Text or DPI assignment replaces it with a computed
            // one.
            set {
                pixels = value;
            }
        }

        ///<summary>The numeric part of the represented unit.</summary>
        public double Value {
            get {
                return numericValue;
            }

            set {
            }
        }

        ///<summary>The string describing the represented unit.</summary>
        public string Text {
            get {
                return text;
            }

            set {
                text = value;
                // As in the constructors, a dot alone means inches, so "0.5" is taken as inches.
                if (text.ToLower().Contains( "mm"))
                    units = UnitType.mm;
                else if (text.ToLower().Contains("in") || text.Contains('.'))
                    units = UnitType.inches;
                else units = UnitType.pixels;

                numericValue = extractValue();

                pixels = pixelCount();
            }
        }

        ///<summary>Dots/pixels per inch resolution.</summary>
        public double DPI {
            get {
                return dpi;
            }

            set {
                dpi = System.Math.Max(0,value); 

                pixels = pixelCount();
            }
        }

        /// <summary>
        /// Rounds to whole pixels and gives 0 for zero, negative or unparsable (-1) values. At 300
        /// DPI, "2in" gives 600, "25.4mm" gives 300, "1.5" gives 450 and "40" gives 40.
        /// </summary>
        private int pixelCount() {
            if (numericValue <= 0)
                return 0;

            if (units == UnitType.mm)
                return (int)System.Math.Round(numericValue * dpi / 25.4);
            else if (units == UnitType.inches)
                return (int)System.Math.Round(numericValue * dpi);
            else return (int)System.Math.Round(numericValue);
        }

        /// <summary>
        /// Cuts at the first "in", then "mm", then "p", or keeps the whole text. Unlike the
        /// dialog's check, a match at position 0 still cuts, leaving an empty string that fails to
        /// parse and returns -1.
        /// </summary>
        private double extractValue() {
            int index;

            index = text.ToLower().IndexOf("in");

            if (index < 0)
                index = text.ToLower().IndexOf("mm");

            if (index < 0)
                index = text.ToLower().IndexOf("p");

            if (index < 0)
                index = text.Length;

            double theValue;

            try {
                theValue = System.Convert.ToDouble(text.Substring(0, index));
                return theValue;
            } catch {
                return -1;
            }
        }
    }
}
