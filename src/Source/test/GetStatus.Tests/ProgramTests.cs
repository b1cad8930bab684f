/*
 * runs the GetStatus program in-process against temporary directories and checks its console
 * messages and the HTML it writes. Each test captures output through Run, builds XML files on
 * disk, and reads back the page, so the checks depend on the program's exact message text and on
 * the table format produced by XANXStatusAnalyzer.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace GetStatus.Tests
{
    public class ProgramTests
    {
        //runs the program through its entry point and returns what it prints.
        private static string Run(params string[] args)
        {
            StringWriter writer = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(writer);
            // args is wrapped in an object array so the whole array reaches the entry point as its
            // single parameter instead of being spread into separate arguments.
            Assembly.Load("GetStatus").EntryPoint.Invoke(null, new object[] { args });
            Console.SetOut(old);
            return writer.ToString();
        }

        [Fact]
        public void NoArgumentsPrintsUsage()
        {
            Assert.Contains("The proper usage of this tool is GetStatus inPath [outFile]", Run());
        }

        [Fact]
        public void WritesStatusOfXANXFiles()
        {
            // each test gets its own fresh directory so files from other runs cannot change the
            // counts.
            string dir = Directory.CreateTempSubdirectory().FullName;
            string outFile = dir + "/out.html";
            Directory.CreateDirectory(dir + "/sub");
            File.WriteAllText(dir + "/a.xml", "<XANX status=\"Draft\"/>");
            File.WriteAllText(dir + "/c.xml", "<XANX status=\"Draft\"/>");
            // the status is escaped in the XML, read back as "Review & Edit", and must be encoded
            // again in the page.
            File.WriteAllText(dir + "/sub/b.xml", "<XANX status=\"Review &amp; Edit\"/>");
            File.WriteAllText(dir + "/other.xml", "<Other/>");
            Assert.Contains("Status written successfully to: " + outFile, Run(dir, outFile));

            //counts sorted by status, then each XANX file with its status.
            string html = File.ReadAllText(outFile);
            int review = html.IndexOf("<tr><td>Review &amp; Edit</td><td>1</td></tr>");
            // InRange from 0 to the Review row's index proves the Draft row exists and comes first
            // in sorted order.
            Assert.InRange(html.IndexOf("<tr><td>Draft</td><td>2</td></tr>"), 0, review);
            // b.xml sits in a subdirectory, so its row shows the program searches below inPath.
            Assert.Contains("<tr><td>" + dir + "/sub/b.xml</td><td>Review &amp; Edit</td></tr>", html);
            Assert.DoesNotContain("other.xml", html);

            //with no outFile the page is named for today's date.
            string cwd = Directory.GetCurrentDirectory();
            // the default page is expected in the current directory, so that is moved to dir and
            // restored afterwards.
            Directory.SetCurrentDirectory(dir);
            Run(dir);
            Directory.SetCurrentDirectory(cwd);
            // yyyy-M-d gives month and day without leading zeros; the page must match the one
            // written to outFile.
            Assert.Equal(html, File.ReadAllText(dir + "/" + DateTime.Now.ToString("yyyy-M-d") + "_XDKML_Status.html"));
        }

        [Fact]
        public void ReportsEachFailure()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string outFile = dir + "/out.html";
            Assert.Contains("inPath is invalid:" + dir + "/missing", Run(dir + "/missing", outFile));
            Assert.Contains("No XDKML files found in " + dir, Run(dir, outFile));

            // the unclosed p element makes loading throw an XmlException, which yields both the
            // read message and the false result.
            File.WriteAllText(dir + "/broken.xml", "<XANX status=\"Draft\"><p></XANX>");
            string output = Run(dir, outFile);
            Assert.Contains("Cannot read " + dir + "/broken.xml: ", output);
            Assert.Contains("StatusAnalyzer.Analyze returned false.", output);

            File.WriteAllText(dir + "/broken.xml", "<XANX status=\"Draft\"/>");
            File.WriteAllText(outFile, "");
            // an existing read-only outFile must be reported by name.
            File.SetAttributes(outFile, FileAttributes.ReadOnly);
            Assert.Contains("Cannot write to " + outFile + ": file is read-only.", Run(dir, outFile));
        }
    }
}
