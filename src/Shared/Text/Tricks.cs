/*
 * Static, stateless string helpers. They swap ticket wording for season wording in Italian and
 * English and back, change case, truncate with optional dots, normalise newlines, join with
 * spaces, check for digits, and remove or keep a given character set. FixAccessTitleKind relies on
 * SetCaps to case the words it inserts.
 */
using System;
using System.Text;

namespace Ixrodex.BolUtils.Shared.Text
{
    public static class Tricks
    {
        public static string FixAccessTitleKind(string text, AccessTitleKind kind, bool allCaps)
        {
            CapsChange caps = allCaps ? CapsChange.AllUp : CapsChange.AsIs;
            if (kind == AccessTitleKind.Season)
            {
                // Replace is ordinal, case-sensitive and applied in order. Longer phrases come
                // before the bare nouns so the article changes too: il biglietto gives
                // l'abbonamento, not il abbonamento. Likewise tickets comes before ticket so
                // plurals become seasons. Only the inserted text gets the caps setting.
                return text.Replace("i biglietti", SetCaps("gli abbonamenti", caps))
                           .Replace("dei biglietti", SetCaps("degli abbonamenti", caps))
                           .Replace("il biglietto", SetCaps("l'abbonamento", caps))
                           .Replace("del biglietto", SetCaps("dell'abbonamento", caps))
                           .Replace("biglietto", SetCaps("abbonamento", caps))
                           .Replace("tickets", SetCaps("seasons", caps))
                           .Replace("ticket", SetCaps("season", caps));
            }
            else
            {
                // dell'abbonamento must precede l'abbonamento, which it contains; degli
                // abbonamenti is already caught by the first step because it contains gli
                // abbonamenti.
                return text.Replace("gli abbonamenti", SetCaps("i biglietti", caps))
                           .Replace("degli abbonamenti", SetCaps("dei biglietti", caps))
                           .Replace("dell'abbonamento", SetCaps("del biglietto", caps))
                           .Replace("l'abbonamento", SetCaps("il biglietto", caps))
                           .Replace("abbonamento", SetCaps("biglietto", caps))
                           .Replace("seasons", SetCaps("tickets", caps))
                           .Replace("season", SetCaps("ticket", caps));
            }
        }

        /// <summary>
        /// Case changes use the current culture; FirstUp turns aBC into Abc, and any other value,
        /// such as AsIs, returns the text unchanged.
        /// </summary>
        public static string SetCaps(string text, CapsChange caps)
        {
            if (String.IsNullOrEmpty(text)) return text;
            if (caps == CapsChange.AllLow) return text.ToLower();
            if (caps == CapsChange.FirstUp)
            {
                if (text.Length == 1) return text.ToUpper();
                return String.Format("{0}{1}", text.Substring(0, 1).ToUpper(), text.Substring(1, text.Length - 1).ToLower());
            }
            if (caps == CapsChange.AllUp) return text.ToUpper();
            return text;
        }

        public static string TruncateTextIfNeeded(string text, int maxLength, bool useDots)
        {
            if (String.IsNullOrEmpty(text))
                return text;
            if (text.Length <= maxLength)
                return text;

            // When at most three characters fit, no dots are added and the text is just cut:
            // abcdefgh at 6 gives abc..., at 3 gives abc; a negative maxLength makes Substring
            // throw.
            if (!useDots || maxLength <= "...".Length)
                return text.Substring(0, maxLength);

            return text.Substring(0, maxLength - "...".Length) + "...";
        }

        public static string TruncateTextIfNeeded(string text, int maxLength)
        {
            return TruncateTextIfNeeded(text, maxLength, true);
        }

        public static string FixNewlines(string text, NewlineType desiredType)
        {
            // CRLF is collapsed before lone CR so each pair becomes one LF rather than two, which
            // lets mixed input end up in a single newline style.
            string s = text
                .Replace("\r\n", "\n")
                .Replace("\r", "\n");
            switch (desiredType)
            {
                case NewlineType.CR:
                    return s.Replace("\n", "\r");
                case NewlineType.LF:
                    return s;
                case NewlineType.CRLF:
                default:
                    return s.Replace("\n", "\r\n");
            }
        }

        public static string Join(params object[] values)
        {
            // Convert.ToString turns null into an empty string and Trim removes only outer spaces,
            // so joining a, null and b gives a, two spaces, b.
            return String.Join(" ", Array.ConvertAll(values, Convert.ToString)).Trim();
        }

        public static bool IsNumeric(string value)
        {
            if (String.IsNullOrEmpty(value))
                return false;
            int i;
            // TryParse accepts a sign and surrounding whitespace but fails beyond Int32 range, so
            // 3000000000 is not numeric here though IsNumericStrict accepts it.
            return Int32.TryParse(value, out i);
        }

        public static bool IsNumericStrict(string value)
        {
            if (String.IsNullOrEmpty(value))
                return false;
            // Only ASCII 0-9 pass, with no length limit, so -1 fails.
            foreach (var c in value)
                if (c < '0' || c > '9')
                    return false;
            return true;
        }

        public static string StripChars(string value, string chars)
        {
            StringBuilder resultBuilder = new StringBuilder();
            // Each character is looked up in chars; stripping - from 12-34 gives 1234, and a null
            // value throws.
            foreach (var c in value)
            {
                string s = c.ToString();
                if (!chars.Contains(s))
                    resultBuilder.Append(s);
            }
            return resultBuilder.ToString();
        }

        public static string FilterChars(string value, string chars)
        {
            StringBuilder resultBuilder = new StringBuilder();
            foreach (var c in value)
            {
                string s = c.ToString();
                // Keeps only the listed characters, the inverse of StripChars: a1b2 filtered by
                // 0123456789 gives 12.
                if (chars.Contains(s))
                    resultBuilder.Append(s);
            }
            return resultBuilder.ToString();
        }
    }
}
