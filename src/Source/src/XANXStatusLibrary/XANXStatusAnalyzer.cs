/*
 * reads the status attribute from the root of each given XML file and renders an HTML page with a
 * count per status and a row per file. IsXANXFile looks at a file's root element alone, so callers
 * can choose files before passing them to Analyze, and Analyze sets ResultHTML only when every
 * file loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace XANXStatusLibrary
{
    public class XANXStatusAnalyzer
    {
        /// <summary>
        /// null until Analyze succeeds; a failed call leaves any earlier page in place.
        /// </summary>
        private string m_resultHTML;

        public string ResultHTML
        {
            get { return m_resultHTML; }
        }

        public static bool IsXANXFile(string path)
        {
            //only the root element is read.
            try
            {
                // MoveToContent skips comments and whitespace before the root, so only the root's
                // name decides the result.
                using (XmlReader reader = XmlReader.Create(path))
                    return reader.MoveToContent() == XmlNodeType.Element && reader.Name == "XANX";
            }
            catch (XmlException)
            {
                // a malformed document counts as not XANX instead of throwing.
                return false;
            }
        }

        public bool Analyze(List<string> files)
        {
            //the status of each file is its root's status attribute.
            List<string> statuses = new List<string>();
            foreach (string file in files)
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(file);
                }
                catch (XmlException e)
                {
                    Console.WriteLine("Cannot read " + file + ": " + e.Message);
                    // the first unreadable file ends the whole analysis, so no partial page is
                    // built.
                    return false;
                }
                XmlAttribute status = doc.DocumentElement.Attributes["status"];
                // a root without status is listed as "(none)"; statuses stays index-aligned with
                // files, which the file table relies on.
                statuses.Add(status == null ? "(none)" : status.Value);
            }

            //a count for each status, then each file with its status.
            StringBuilder sb = new StringBuilder();
            sb.Append("<html><head><title>XDKML Status</title></head><body>\n<h1>XDKML Status</h1>\n");
            sb.Append("<table>\n<tr><th>Status</th><th>Files</th></tr>\n");
            // statuses Draft, Draft, "Review & Edit" give rows Draft 2 then "Review &amp; Edit" 1,
            // sorted by status.
            foreach (IGrouping<string, string> group in statuses.GroupBy(s => s).OrderBy(g => g.Key))
                sb.Append("<tr><td>" + WebUtility.HtmlEncode(group.Key) + "</td><td>" + group.Count() + "</td></tr>\n");
            sb.Append("</table>\n<table>\n<tr><th>File</th><th>Status</th></tr>\n");
            for (int i = 0; i < files.Count; i++)
                sb.Append("<tr><td>" + WebUtility.HtmlEncode(files[i]) + "</td><td>" + WebUtility.HtmlEncode(statuses[i]) + "</td></tr>\n");
            sb.Append("</table>\n</body></html>\n");
            m_resultHTML = sb.ToString();
            return true;
        }
    }
}
