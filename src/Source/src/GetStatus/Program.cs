/*
 * Finds XANX files under a directory tree, passes them to XANXStatusAnalyzer, and saves its HTML
 * result to a file. Main reads the input path and an optional output name, using a date-based name
 * if none is given, then builds an XDKMLStatusObj and calls Run. Run fills the file list through
 * RecurseOnDirectory, then stops with a console message and false if the directory is missing, no
 * files are found, the analyzer fails, or the output file is read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using XANXStatusLibrary;

namespace GetStatus
{
    class Program
    {
        static void Main(string[] args)
        {
            // With no arguments, the tool prints usage and exits without creating anything.
            if (args.Length < 1) { usage(); return; }

            string inPath = args[0];
            string outFile;
            if (args.Length > 1)
                outFile = args[1];
            else
                outFile = CreateDateFileName();

            XDKMLStatusObj obj = new XDKMLStatusObj(inPath, outFile);
            if (obj.Run())
                Console.WriteLine("Status written successfully to: " + outFile);
            else
                Console.WriteLine("Status retrieval was unsucessful.");
        }

        static string CreateDateFileName()
        {
            DateTime dt = DateTime.Now;
            // Month and day are not zero-padded, so month 3, day 5 gives "-3-5", not "-03-05".
            return dt.Year + "-" + dt.Month + "-" + dt.Day + "_XDKML_Status.html";
        }

        static void usage()
        {
            Console.WriteLine("This tool writes status on a set of XANX files, using an HTML output document.");
            Console.WriteLine("The proper usage of this tool is GetStatus inPath [outFile]");
            Console.WriteLine("inPath: The top-level directory to begin recursively searching for XANX files.");
            Console.WriteLine("outFile: (optional) The name of the HTML file to write status to. If omitted, the tool will create a file named for the current date.");
        }
    }

    class XDKMLStatusObj
    {

        private string m_inPath;
        private string m_outFile;
        /// <summary>
        /// Run clears this list before searching, so calling Run again does not add files twice.
        /// </summary>
        private List<string> m_Files;

        public XDKMLStatusObj(string inPath, string outFile)
        {
            m_inPath = inPath;
            m_outFile = outFile;
            m_Files = new List<string>();
        }

        public bool Run()
        {
            //first, recursively search the directory for relevant files
            m_Files.Clear();
            if (System.IO.Directory.Exists(m_inPath))
            {
                RecurseOnDirectory(m_inPath);
            }
            else 
            {
                Console.WriteLine("inPath is invalid:" + m_inPath + "does not exist.");
                return false;
            }
            //no files, no reason to continue.
            if (m_Files.Count < 1)
            {
                Console.WriteLine("No XDKML files found in " + m_inPath);
                return false;
            }
            XANXStatusAnalyzer analyzer = new XANXStatusAnalyzer();
            if (!analyzer.Analyze(m_Files))
            {
                Console.WriteLine("StatusAnalyzer.Analyze returned false.");
                return false;
            }
            string resultText = analyzer.ResultHTML;
            if (System.IO.File.Exists(m_outFile))
            {
                // Only the read-only attribute is checked, so an existing writable file is
                // overwritten.
                if ((System.IO.File.GetAttributes(m_outFile) & System.IO.FileAttributes.ReadOnly) != 0)
                {
                    Console.WriteLine("Cannot write to " + m_outFile + ": file is read-only.");
                    return false;
                }
            }
            // ASCIIEncoding writes any non-ASCII character in the HTML as '?'.
            System.IO.File.WriteAllText(m_outFile, resultText, new System.Text.ASCIIEncoding());
            return true;
        }

        private void RecurseOnDirectory(string path)
        {
            //go through all subdirectories recursively.
            foreach (string dir in System.IO.Directory.GetDirectories(path))
                RecurseOnDirectory(dir);

            //take every XANX file that ends in .xml.
            foreach (string file in System.IO.Directory.GetFiles(path,"*.xml"))
                if (XANXStatusAnalyzer.IsXANXFile(file))
                    m_Files.Add(file);
        }
    }
}
