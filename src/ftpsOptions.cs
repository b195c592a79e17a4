/*
 * Keeps program options in memory and in ftpsOptions.txt in the working directory, one KEY#value
 * line each. The constructor sets the version and then reads the file. A missing file, or a VER
 * value that differs from the current version, replaces the options with defaults based on the
 * application's culture and writes them back. writeOptions writes every field, so a parse culture
 * changed elsewhere in memory is saved with the next write.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace FTPstats
{
    public class ftpsOptions
    {
        public CultureInfo parseCulture {get; set;}
        public CultureInfo displayCulture { get; set; }
        public string logLocation {get; set;}
        public string windowGeo { get; set; }
        public string version { get; set; }

        public ftpsOptions()
        {
            // The version must be set before readOptions runs, because the version check compares
            // the file's VER value against it.
            this.version = "0.7.1b";
            this.readOptions();
        }

        //read the options file to ftpsOptions class
        public void readOptions()
        {
            String[] bits;
            // Starts at "0", so a file without a VER line counts as a version mismatch and is
            // reset to defaults.
            String ver = "0";

            if (File.Exists(Environment.CurrentDirectory + "\\ftpsOptions.txt"))
            {
                using StreamReader sRd = new StreamReader(Environment.CurrentDirectory + "\\ftpsOptions.txt");
                while (sRd.EndOfStream == false)
                {
                    // Header lines start with '#', so bits[0] is empty and they fall to default;
                    // unknown keys are skipped the same way. A value keeps any '#' after the first.
                    bits = sRd.ReadLine().Split(new char[] { '#' }, 2);
                    switch (bits[0])
                    {
                        case "VER":
                            ver = bits[1];
                            break;
                        case "PCLT":
                            // An unrecognized culture name makes the CultureInfo constructor
                            // throw, and nothing here catches it.
                            this.parseCulture = new CultureInfo(bits[1]);
                            break;
                        case "DCLT":
                            this.displayCulture = new CultureInfo(bits[1]);
                            break;
                        case "LOC":
                            this.logLocation = bits[1];
                            break;
                        case "GEO":
                            this.windowGeo = bits[1];
                            break;
                        default:
                            break;
                    }
                }
                sRd.Close();
            }
            else
            {
                this.writeDefaults();//default options
            }

            if (this.version != ver)
            {
                this.writeDefaults();//default options
            }
        }//end readOptions

        //set default option values
        private void writeDefaults()
        {
            // Defaults take both cultures from the running application. "unset" marks the location
            // and window geometry as not yet chosen.
            this.displayCulture = Application.CurrentCulture;
            this.parseCulture = Application.CurrentCulture;
            this.logLocation = "unset";
            this.windowGeo = "unset";

            this.writeOptions();
        }//end writeDefaults

        //write current values to file
        public void writeOptions()
        {
            // The false argument overwrites the file. The leading '#' header lines are ignored by
            // readOptions, and each key here matches a case in its switch.
            StreamWriter sWr = new StreamWriter(Environment.CurrentDirectory + "\\ftpsOptions.txt", false);
            sWr.WriteLine("# Use care if modifying this file manually;");
            sWr.WriteLine("# unrecognized data is not currently handled programmatically.");
            sWr.WriteLine("# If manual changes cause errors, delete this file and let FTPstats regenerate it.");
            sWr.WriteLine("VER#" + this.version);
            sWr.WriteLine("PCLT#" + this.parseCulture.Name);
            sWr.WriteLine("DCLT#" + displayCulture.Name);
            sWr.WriteLine("LOC#" + this.logLocation);
            sWr.WriteLine("GEO#" + this.windowGeo);
            sWr.Close();
        }//end writeOptions
    }
}
