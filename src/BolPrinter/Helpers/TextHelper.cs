/*
 * Word-wraps text into lines of at most maxLength characters, breaking on spaces. A word longer
 * than maxLength is cut into pieces of that length, and null or empty text gives an empty array.
 */
using System.Collections.Generic;

namespace Ixrodex.BolUtils.BolPrinter.Helpers
{
    public static class TextHelper
    {
        /// <summary>
        /// Divide il testo in righe di al più maxLength caratteri, andando a capo sugli spazi.
        /// </summary>
        public static string[] SplitText(string text, int maxLength)
        {
            List<string> lines = new List<string>();
            string line = "";

            foreach (string word in (text ?? "").Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string rest = word;
                // A word joins the current line only if it fits along with its separating space.
                // Otherwise the line is flushed and the word starts a new one.
                if (line.Length > 0 && line.Length + 1 + rest.Length <= maxLength)
                {
                    line += " " + rest;
                    continue;
                }
                if (line.Length > 0) lines.Add(line);
                // With maxLength 4, "abcdefghij" emits "abcd" and "efgh", and "ij" begins the next
                // line.
                while (rest.Length > maxLength)
                {
                    lines.Add(rest.Substring(0, maxLength));
                    rest = rest.Substring(maxLength);
                }
                line = rest;
            }
            if (line.Length > 0) lines.Add(line);

            return lines.ToArray();
        }
    }
}
