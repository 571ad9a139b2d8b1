using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace BolPrinter.Tests
{
    /// <summary>
    /// Waits for the PDF that a print to the CUPS queue PDFCreator writes into ~/PDF, and reads it with poppler-utils.
    /// </summary>
    public static class PrintedPdf
    {
        public const string Printer = "PDFCreator";
        private static readonly string Folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");

        public static string[] Existing()
        {
            // A missing folder counts as empty, so the first print's PDF is still seen as new.
            return Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.pdf") : new string[0];
        }

        /// <summary>The path of the first PDF that is not in 'before', once cups-pdf has finished writing it.</summary>
        public static string WaitForNew(string[] before)
        {
            // 120 tries of 250 ms give about 30 s before the timeout.
            for (int i = 0; i < 120; i++)
            {
                string file = Existing().Except(before).FirstOrDefault();
                // cups-pdf creates the file before finishing it. Until pdfinfo reports "Pages:",
                // the loop waits another round.
                if (file != null && Run("pdfinfo", "\"" + file + "\"").Contains("Pages:")) return file;
                Thread.Sleep(250);
            }
            throw new TimeoutException("No PDF came from the " + Printer + " queue.");
        }

        public static string Text(string file)
        {
            return Run("pdftotext", string.Format("\"{0}\" -", file));
        }

        public static int ImageCount(string file)
        {
            // pdfimages -list starts with two header lines. Each further non-blank line is one
            // image.
            return Run("pdfimages", string.Format("-list \"{0}\"", file)).Split('\n').Skip(2).Count(l => l.Trim().Length > 0);
        }

        private static string Run(string command, string arguments)
        {
            var start = new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                // Read to the end before WaitForExit, so a full output pipe cannot stall the
                // child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
