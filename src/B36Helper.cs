/*
 * Parses a base-36 string into an int. Letters are accepted in either case, and any other
 * character raises an ArgumentException.
 */
using System;

namespace Ixrodex.BolUtils
{
    public static class B36Helper
    {
        private const string DIGITS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Converte un numero in base 36 (0-9, A-Z) in base 10.
        /// </summary>
        public static int FromB36toB10(string value)
        {
            int result = 0;
            foreach (char c in value.ToUpperInvariant())
            {
                int digit = DIGITS.IndexOf(c);
                if (digit < 0)
                {
                    throw new ArgumentException("Cifra in base 36 non valida", "value");
                }
                // Each step shifts the total one digit left. For "1Z": 1*36 + 35 = 71. An empty
                // string gives 0, and long inputs wrap around unless arithmetic is checked.
                result = result * 36 + digit;
            }
            return result;
        }
    }
}
