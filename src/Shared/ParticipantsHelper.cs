using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixrodex.BolUtils.Shared
{
    /// <summary>
    /// Provides helper methods for handling participants info.
    /// </summary>
    public static class ParticipantsHelper
    {
        #region Static Methods

        /// <summary>
        /// Splits the person's fullName into its constituent parts, first name and last name;
        /// false if the operation fails (fullName is null or empty).
        /// </summary>
        /// <remarks>
        /// Due to Bol's knowledge, names without any spaces are supposed to be used only with
        /// organizations, ghost organizers, companies etc., so they can all be put in 'lastName'.
        /// Names composed by 2 parts: the first one is the 'firstName', the second one the 'lastName'.
        /// For names composed by 3 parts with the length of the second part (the middle one) less or equal to 3,
        /// it is assumed that there is a second 'firstName' (i.e. john von neumann).
        /// For names of 4 parts they are always grouped in 2 parts 'firstName' and 2 'lastName' (i.e.
        /// carla de la fuente).
        /// </remarks>
        public static bool BreakFullName(string fullName, out string firstName, out string lastName)
        {
            firstName = "";
            lastName = "";

            if (String.IsNullOrEmpty(fullName))
            {
                return false;
            }

            // Only the space character separates parts, and runs of spaces count as one. A
            // whitespace-only name yields no parts, so the method returns true with both names
            // empty.
            string[] parts = fullName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1)
            {
                firstName = "";
                lastName = parts[0];
            }
            else if (parts.Length == 2)
            {
                firstName = parts[0];
                lastName = parts[1];
            }
            else if (parts.Length == 3)
            {
                firstName = parts[0];
                lastName = parts[2];
                // "Anna de Rossi" gives first "Anna" and last "de Rossi". "Anna Maria Rossi" gives
                // first "Anna Maria" and last "Rossi".
                if (parts[1].Length <= 3)
                {
                    // it is supposed that is a composed surname, so
                    // it has to join to lastName
                    lastName = String.Format("{0} {1}", parts[1], lastName);
                }
                else
                {
                    // it is supposed that firstName has two parts
                    firstName = String.Format("{0} {1}", firstName, parts[1]);
                }
            }
            else if (parts.Length > 3)
            {
                //we group the first two as name, the others as surname
                firstName = String.Format("{0} {1}", parts[0], parts[1]);
                // "Carla Maria de la Fuente" gives first "Carla Maria" and last "de la Fuente".
                lastName = String.Join(" ", parts, 2, parts.Length - 2);
            }

            return true;
        }

        /// <summary>
        /// Splits the person's fullInfo into its constituent parts, fullName and phoneNumber;
        /// false if the operation fails (fullInfo is null or format is wrong).
        /// </summary>
        public static bool BreakParticipantInfo(string fullInfo, out string fullName, out string phoneNumber)
        {
            fullName = "";
            phoneNumber = "";

            if (fullInfo == null)
            {
                return false;
            }

            // The $ anchor means a match must reach the end of the text. "Mario Rossi +39 333
            // 1234567" gives phone "+39 333 1234567" and name "Mario Rossi".
            Regex re = new Regex(@"[+]*[(]{0,1}[0-9]{1,4}[)]{0,1}[-\s\./0-9]*$");
            MatchCollection mc = re.Matches(fullInfo);
            if (mc.Count == 0)
            {
                return false;
            }

            phoneNumber = mc[mc.Count - 1].Value;
            // Replace removes every occurrence of the matched text, not just the trailing one,
            // before trailing spaces are trimmed.
            fullName = fullInfo.Replace(phoneNumber, "").TrimEnd();

            return true;
        }

        /// <summary>
        /// Splits the person's fullInfo into its constituent parts, first name, last name and phone number;
        /// false if the operation fails (fullInfo is null or format is wrong).
        /// </summary>
        public static bool BreakParticipantInfo(string fullInfo, out string firstName, out string lastName, out string phoneNumber)
        {
            firstName = "";
            lastName = "";
            phoneNumber = "";

            string fullName;
            if (!BreakParticipantInfo(fullInfo, out fullName, out phoneNumber))
            {
                return false;
            }

            // Text that holds only a phone number leaves fullName empty, so this fails.
            if (!BreakFullName(fullName, out firstName, out lastName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the two given names are the same.
        /// Case and space differences are ignored.
        /// </summary>
        public static bool SamePerson(string firstPersonFullName, string secondPersonFullName)
        {
            if (String.IsNullOrEmpty(firstPersonFullName))
            {
                return String.IsNullOrEmpty(secondPersonFullName);  // only true if both are null or both are empty
            }
            if (String.IsNullOrEmpty(secondPersonFullName))
            {
                return false;
            }

            // build fist person array
            string[] firstParts = firstPersonFullName.Split(' ');
            // The comparison ignores order but counts repeats. "Rossi Mario" equals "mario rossi",
            // but "Mario Mario" does not equal "Mario Rossi". ToLower uses the current culture.
            List<string> firstNames = new List<string>(firstParts.Length);
            foreach (string firstPart in firstParts)
            {
                if (firstPart.Length > 0)
                {
                    firstNames.Add(firstPart.ToLower());
                }
            }

            // build second person array
            string[] secondParts = secondPersonFullName.Split(' ');
            List<string> secondNames = new List<string>(secondParts.Length);
            foreach (string secondPart in secondParts)
            {
                if (secondPart.Length > 0)
                {
                    secondNames.Add(secondPart.ToLower());
                }
            }

            // Equal counts are required so that removing each second-name part also uses up every
            // first-name part.
            if (secondNames.Count != firstNames.Count)
            {
                return false;
            }

            // now compare arrays
            foreach (string secondName in secondNames)
            {
                if (!firstNames.Remove(secondName))
                {
                    return false;
                }
            }

            return true;
        }


        public static bool BreakConvCardHolderInfo(string fullInfo, out string firstName, out string lastName, out string vatCode, out string email, out string phone,
            out string address, out string city, out string zipCode, out string province, out string provinceId, out string stateId, out string birthPlace, out string birthDate)
        {
            firstName = "";
            lastName = "";
            vatCode = "";
            email = "";
            phone = "";
            address = "";
            city = "";
            zipCode = "";
            province = "";
            provinceId = "";
            stateId = "";
            birthPlace = "";
            birthDate = "";

            // A null fullInfo throws here. There must be exactly 13 fields, and values are taken
            // as they are, without trimming.
            string[] items = fullInfo.Split(';');
            if (items.Length != 13)
            {
                return false;
            }

            // The field order differs from the parameter order: phone comes before email, zip
            // before city, and birth date before birth place.
            firstName = items[0];
            lastName = items[1];
            vatCode = items[2];
            phone = items[3];
            email = items[4];
            address = items[5];
            zipCode = items[6];
            city = items[7];
            province = items[8];
            provinceId = items[9];
            stateId = items[10];
            birthDate = items[11];
            birthPlace = items[12];

            return true;
        }

        /// <summary>
        /// Every field gets the same trim-and-strip treatment, so the argument order in the
        /// sanitize call does not change the result.
        /// </summary>
        public static string BuildConvCardHolderInfo(string firstName, string lastName, string vatCode, string email, string phone,
            string address, string city, string zipCode, string province, string provinceId, string stateId, string birthPlace, string birthDate)
        {
            // sanitize the fields
            SanitizeConvCardData(ref firstName, ref lastName, ref vatCode, ref phone, ref email, ref address, ref zipCode, ref city, ref province, ref provinceId, ref stateId, ref birthDate, ref birthPlace);

            // put together
            string fullInfo = String.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11};{12}",
                firstName, lastName, vatCode, phone, email, address, zipCode, city, province, provinceId, stateId, birthDate, birthPlace);

            // The field positions must match the indexes read by BreakConvCardHolderInfo.
            return fullInfo;
        }

        public static string BuildConvCardHolderInfo(string firstName, string lastName, string vatCode, string email, string phone,
            string address, string city, string zipCode, string province, int provinceId, int stateId, string birthPlace, DateTime birthDate)
        {
            // The birth date is formatted as yyyyMMdd, so 5 March 1980 becomes "19800305".
            return BuildConvCardHolderInfo(firstName, lastName, vatCode, email, phone, address, city, zipCode, province,
                String.Format("{0}", provinceId), String.Format("{0}", stateId), birthPlace, String.Format("{0:yyyyMMdd}", birthDate));
        }

        #endregion


        #region Private Methods

        private static void SanitizeConvCardData(ref string firstName, ref string lastName, ref string vatCode, ref string email, ref string phone, ref string address, ref string city, ref string zipCode, ref string province, ref string provinceId, ref string stateId, ref string birthPlace, ref string birthDate)
        {
            // The ';' character is stripped because it is the field separator, and '|' is stripped
            // as well. A null field throws on Trim.
            string charsToStrip = ";|";
            firstName = Text.Tricks.StripChars(firstName.Trim(), charsToStrip);
            lastName = Text.Tricks.StripChars(lastName.Trim(), charsToStrip);
            vatCode = Text.Tricks.StripChars(vatCode.Trim(), charsToStrip);
            email = Text.Tricks.StripChars(email.Trim(), charsToStrip);
            phone = Text.Tricks.StripChars(phone.Trim(), charsToStrip);
            address = Text.Tricks.StripChars(address.Trim(), charsToStrip);
            city = Text.Tricks.StripChars(city.Trim(), charsToStrip);
            zipCode = Text.Tricks.StripChars(zipCode.Trim(), charsToStrip);
            province = Text.Tricks.StripChars(province.Trim(), charsToStrip);
            provinceId = Text.Tricks.StripChars(provinceId.Trim(), charsToStrip);
            stateId = Text.Tricks.StripChars(stateId.Trim(), charsToStrip);
            birthPlace = Text.Tricks.StripChars(birthPlace.Trim(), charsToStrip);
            birthDate = Text.Tricks.StripChars(birthDate.Trim(), charsToStrip);
        }

        #endregion
    }
}
