/*
 * Converts between decimal degrees and degree-minute-second text. ToDD parses space-separated
 * degrees, minutes and seconds, treating a minus sign, W or S as negative, and ToDMS writes a
 * value back as zero-padded whole fields.
 */
using System;

namespace QUADG {
    static class DMSDD {
        static char[] NegFlags = "-WS".ToCharArray();

        //==================================================================
        public static double ToDD(string DMS) {
            bool Neg = false;
            // EAST is blanked before S is used as a flag, since its letter S would otherwise mark
            // the value negative. NORTH, N and E mark a positive value and are blanked too.
            DMS = DMS.ToUpper().
                  Replace("EAST", " ").
                  Replace("SOUTH", "S").Replace("WEST", "W").
                  Replace("NORTH", " ").Replace('N', ' ').Replace('E', ' ');

            double DD;
            try {
                if (DMS.IndexOfAny(NegFlags) >= 0) {
                    Neg = true;

                    DMS = DMS.ToUpper().
                          Replace('-', ' ').Replace('W', ' ').Replace('S', ' ');
                }
                // Missing minutes or seconds add nothing, so "45.5" alone parses as 45.5 degrees.
                string[] DMSvals = DMS.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                DD = Convert.ToDouble(DMSvals[0]);
                if (DMSvals.Length > 1) DD += Convert.ToDouble(DMSvals[1]) / 60.0;
                if (DMSvals.Length > 2) DD += Convert.ToDouble(DMSvals[2]) / 3600.0;
                if (Neg) DD = -DD;
            } catch {
                DD = -999;
            }
            return DD;
        }
        //==================================================================
        //==================================================================
        public static string ToDMS(double DD) {
            int Deg, Min, Sec;
            double temp;
            string retval;

            if (DD >= 0.0) {
                retval = "";
            } else {
                retval = "-";
                DD = Math.Abs(DD);
            }
            Deg = (int)Math.Floor(DD);
            temp = 60.0 * (DD - Deg);
            Min = (int)Math.Floor(temp);
            temp = 60 * (temp - Min);
            Sec = (int)Math.Round(temp);

            while (Sec >= 60) { Min++; Sec -= 60; }
            while (Min >= 60) { Deg++; Min -= 60; }

            retval += string.Format("{0:d2} {1:d2} {2:d2}", Deg, Min, Sec);

            return retval;
        }
        //==================================================================
        public static string ToDMS(string Text) {
            return ToDMS(ToDD(Text));
        }
        //==================================================================
    }
}
