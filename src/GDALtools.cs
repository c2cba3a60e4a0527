/*
 * Locates a GDAL installation on the local drives and prepares the process environment for it. The
 * static constructor runs the search on first use of the class, filling Dir and, where found, the
 * paths of gdal_translate and gdalwarp; if nothing is found the process exits. SetEnvironment then
 * puts Dir on PATH and points GDAL_DATA at its gdal-data folder.
 */
using OSGeo.GDAL;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace QUADG {
    static class GDALtools {
        public static string Dir, GDAL_Translate, GDAL_Warp;

        //=====================================================================
        static GDALtools() {
            // Dir has no initializer, so it is null here and the search runs once per process.
            if (Dir == null) FindGDALtools();
        }
        //=====================================================================
        public static bool SetEnvironment() {
            // Returns false only when no directory has been recorded.
            if (Dir == null) return false;

            string path = Environment.GetEnvironmentVariable("PATH");
            string data = Dir + "\\gdal-data";
            // Prepending Dir puts it ahead of every other PATH entry, for this process only; the
            // parent environment keeps its own PATH.
            path = Dir + Path.PathSeparator + path;

            Environment.SetEnvironmentVariable("PATH", path, EnvironmentVariableTarget.Process);
            // GDAL_DATA is set both as a GDAL configuration option and as a process environment
            // variable.
            Gdal.SetConfigOption("GDAL_DATA", data);
            Environment.SetEnvironmentVariable("GDAL_DATA", data, EnvironmentVariableTarget.Process);

            return true;
        }
        //=====================================================================
        public static bool FindGDALtools() {
            bool FoundGDAL = false;
            // Drives are tried from C to Z, and the first drive on which CheckDriveForGDAL
            // succeeds ends the search.
            for (int i = Convert.ToInt16('C'); i <= Convert.ToInt16('Z') && !FoundGDAL; i++) {
                string drive = Convert.ToChar(i).ToString() + ":";
                if (CheckDriveForGDAL(drive)) {
                    FoundGDAL = true;
                    break;
                }
            }
            if (!FoundGDAL) {
                MessageBox.Show("Can't find GDAL parent (see www.gdal.org).", "GDAL is Required");
                Dir = "";
                // Environment.Exit ends the process, so callers never continue without a GDAL
                // directory.
                Environment.Exit(-1);
                return false;
            }
            return true;
        }
        //=====================================================================
        private static bool CheckDriveForGDAL(string Drive) {
            string ParentDir;

            for (int i = 0; i < 4; i++) {
                if (i == 0) {
                    // The code is in GDAL and GDAL is in the same path as the executable
                    ParentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\gdal";
                } else if (i == 1) {
                    ParentDir = Drive + "\\Program Files (x86)";
                } else if (i == 2) {
                    ParentDir = Drive + "\\Program Files";
                } else {
                    ParentDir = Drive + "\\osgeo4w";
                }

                if (Directory.Exists(ParentDir)) {
                    if (ParentDir.ToLower().Contains("osgeo4w")) {
                        Dir = ParentDir + "\\bin";
                        // Each tool is looked for in Dir and then in Dir\bin; the directory is
                        // accepted even if neither file exists, leaving that path field null.
                        if (File.Exists(Dir + "\\gdal_translate.exe")) {
                            GDAL_Translate = Dir + "\\gdal_translate.exe";
                        } else if (File.Exists(Dir + "\\bin\\gdal_translate.exe")) {
                            GDAL_Translate = Dir + "\\bin\\gdal_translate.exe";
                        }

                        if (File.Exists(Dir + "\\gdalwarp.exe")) {
                            GDAL_Warp = Dir + "\\gdalwarp.exe";
                        } else if (File.Exists(Dir + "\\bin\\gdalwarp.exe")) {
                            GDAL_Warp = Dir + "\\bin\\gdalwarp.exe";
                        }
                        return true;
                    } else if (ParentDir.ToLower().Contains("gdal")) {
                        Dir = ParentDir;
                        if (File.Exists(Dir + "\\gdal_translate.exe")) {
                            GDAL_Translate = Dir + "\\gdal_translate.exe";
                        } else if (File.Exists(Dir + "\\bin\\gdal_translate.exe")) {
                            GDAL_Translate = Dir + "\\bin\\gdal_translate.exe";
                        }

                        if (File.Exists(Dir + "\\gdalwarp.exe")) {
                            GDAL_Warp = Dir + "\\gdalwarp.exe";
                        } else if (File.Exists(Dir + "\\bin\\gdalwarp.exe")) {
                            GDAL_Warp = Dir + "\\bin\\gdalwarp.exe";
                        }
                        return true;
                    } else {
                        // If no subdirectory matches, the loop moves on to the next candidate
                        // parent.
                        string[] Dirs = Directory.GetDirectories(ParentDir);
                        foreach (string GDALdir in Dirs) {
                            if (GDALdir.ToUpper().Contains("GDAL")) {
                                Dir = GDALdir;
                                if (File.Exists(Dir + "\\gdal_translate.exe")) {
                                    GDAL_Translate = Dir + "\\gdal_translate.exe";
                                } else if (File.Exists(Dir + "\\bin\\gdal_translate.exe")) {
                                    GDAL_Translate = Dir + "\\bin\\gdal_translate.exe";
                                }

                                if (File.Exists(Dir + "\\gdalwarp.exe")) {
                                    GDAL_Warp = Dir + "\\gdalwarp.exe";
                                } else if (File.Exists(Dir + "\\bin\\gdalwarp.exe")) {
                                    GDAL_Warp = Dir + "\\bin\\gdalwarp.exe";
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        //=====================================================================
    }
}
