/*
 * Splits an eight-character season code into fixed-position fields and keeps the original string.
 * The constructor is the only entry point. It checks the length, converts characters 0-2 and 3-4
 * to integers through B36Helper, and decodes character 5 as a seat order and character 6 as a fare
 * code through the FromInt lookup tables. Character 7 is kept as the suffix. All fields are
 * readonly, so an instance never changes after construction, and ToString returns the input
 * unchanged.
 */
using System;

namespace Ixrodex.BolUtils
{
	/// <summary>
	/// Abstraction of a season's code, useful for comparison of seasons.
	/// </summary>
	public class SeasonCode
	{
		#region Members
		/// <summary>
		/// Location's id (dosage1).
		/// </summary>
		public readonly int LocationId;

		/// <summary>
		/// Season's id (dosage2).
		/// </summary>
		public readonly int SeasonId;

		/// <summary>
		/// Event's seat order.
		/// </summary>
		public readonly string SeatOrder;

		/// <summary>
		/// Event's tariff.
		/// </summary>
		public readonly string FareCode;

		/// <summary>
		/// Season code suffix.
		/// </summary>
		public readonly string Suffix;

        /// <summary>
        /// The full iniatial season code.
        /// </summary>
        private readonly string _SeasonCode;
		#endregion

		
		#region Converter methods
		/// <summary>
		/// Maps a two-letter seat order to its number. GA, G2 and G3 all give 9, and 10 is never
		/// produced. Any other string, including a lower-case one, throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private int FromSeatOrderToInt(string seatOrder)
		{
            switch (seatOrder)
            {
                case "UN": return 0;
                case "TA": return 1;
                case "TB": return 2;
                case "TC": return 3;
                case "TD": return 4;
                case "PA": return 5;
                case "PB": return 6;
                case "PC": return 7;
                case "PD": return 8;
                case "GA":
                case "G2":
                case "G3": return 9;
                case "GB": return 11;
                case "GC": return 12;
                case "GD": return 13;
                case "LA": return 14;
                case "LB": return 15;
                case "LC": return 16;
                case "LD": return 17;
                case "SA": return 18;
                case "SB": return 19;
                case "SC": return 20;
                case "SD": return 21;
                case "UA": return 22;
                case "UB": return 23;
                case "UC": return 24;
                case "UD": return 25;

                default:
                    throw new ArgumentOutOfRangeException("seatOrder", String.Format("L'ordine di posto {0} non è valido.", seatOrder));
            }
		}

		/// <summary>
		/// Reverse lookup used by the constructor. 9 always decodes to GA, so a code built from G2
		/// or G3 reads back as GA. The number 10, and anything below 0 or above 25, throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private string FromIntToSeatOrder(int number)
		{
            switch (number)
            {
                case 0:  return "UN";
                case 1:  return "TA";
                case 2:  return "TB";
                case 3:  return "TC";
                case 4:  return "TD";
                case 5:  return "PA";
                case 6:  return "PB";
                case 7:  return "PC";
                case 8:  return "PD";
                case 9:  return "GA";
                case 11: return "GB";
                case 12: return "GC";
                case 13: return "GD";
                case 14: return "LA";
                case 15: return "LB";
                case 16: return "LC";
                case 17: return "LD";
                case 18: return "SA";
                case 19: return "SB";
                case 20: return "SC";
                case 21: return "SD";
                case 22: return "UA";
                case 23: return "UB";
                case 24: return "UC";
                case 25: return "UD";

                default:
                    throw new ArgumentOutOfRangeException("seatOrder", String.Format("Il numero {0} non corrisponde ad alcun ordine di posto.", number));
            }
		}

		/// <summary>
		/// Maps a fare code to its number. The numbering is not sequential by letter, e.g. R5 gives
		/// 16 while R6 gives 8, so the table cannot be replaced by arithmetic on the letters.
		/// </summary>
		private int FromFareCodeToInt(string fareCode)
		{
            switch (fareCode)
            {
                case "I1": return 2;
                case "P1": return 3;
                case "R1": return 4;
                case "R2": return 5;
                case "R3": return 6;
                case "R4": return 7;
                case "R5": return 16;
                case "R6": return 8;
                case "R7": return 17;
                case "R8": return 18;
                case "R9": return 19;
                case "RA": return 20;
                case "RB": return 21;
                case "RX": return 9;
                case "RY": return 27;
                case "O1": return 10;
                case "O2": return 11;
                case "O3": return 12;
                case "O4": return 13;
                case "O6": return 14;
                case "O7": return 22;
                case "O8": return 23;
                case "O9": return 24;
                case "OA": return 25;
                case "OB": return 26;
                case "OX": return 15;
                case "SA": return 28;

                default:
                    throw new ArgumentOutOfRangeException("fareCode", String.Format("Il codice tariffa {0} non è valido.", fareCode));
            }
		}

		/// <summary>
		/// Reverse lookup used by the constructor, covering 0 to 28. It decodes 0 and 1 to I2 and
		/// I3, which FromFareCodeToInt has no entries for. Any number above 28 or below 0 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private string FromIntToFareCode(int number)
		{
            switch (number)
            {
                case 2: return "I1";
                case 0: return "I2";
                case 1: return "I3";
                case 3: return "P1";
                case 4: return "R1";
                case 5: return "R2";
                case 6: return "R3";
                case 7: return "R4";
                case 16: return "R5";
                case 8: return "R6";
                case 17: return "R7";
                case 18: return "R8";
                case 19: return "R9";
                case 20: return "RA";
                case 21: return "RB";
                case 9: return "RX";
                case 27: return "RY";
                case 10: return "O1";
                case 11: return "O2";
                case 12: return "O3";
                case 13: return "O4";
                case 14: return "O6";
                case 22: return "O7";
                case 23: return "O8";
                case 24: return "O9";
                case 25: return "OA";
                case 26: return "OB";
                case 15: return "OX";
                case 28: return "SA";

                default:
                    throw new ArgumentOutOfRangeException("fareCode", String.Format("Il numero {0} non corrisponde ad alcuna tariffa.", number));
            }
		}
		#endregion


		#region Constructors
		/// <summary>
        /// Constructor.
		/// </summary>
		public SeasonCode(string seasonCode)
		{
            // A null seasonCode fails here with NullReferenceException. Checking for exactly 8
            // characters keeps every Substring below in range.
            if (seasonCode.Length != 8)
            {
                throw new ArgumentException("Codice abbonamento non valido", "seasonCode");
            }

            // Stored as given, with no trimming or case change, because ToString returns exactly
            // this value.
            this._SeasonCode = seasonCode;

            // Characters 0-2 give LocationId and characters 3-4 give SeasonId; whatever
            // B36Helper.FromB36toB10 throws for an invalid character passes out of the
            // constructor.
            this.LocationId = B36Helper.FromB36toB10(this._SeasonCode.Substring(0, 3));
            this.SeasonId = B36Helper.FromB36toB10(this._SeasonCode.Substring(3, 2));

            // A single character decides the seat order: if it converts to 3, SeatOrder is TC; if
            // it converts to 10, the constructor throws.
            int seatOrderInt = B36Helper.FromB36toB10(this._SeasonCode.Substring(5, 1));
            this.SeatOrder = FromIntToSeatOrder(seatOrderInt);

            // Character 6 is decoded the same way: a value of 4 gives R1, and a value above 28
            // makes the constructor throw.
            int fareCodeInt = B36Helper.FromB36toB10(this._SeasonCode.Substring(6, 1));
            this.FareCode = FromIntToFareCode(fareCodeInt);

            // Kept as a one-character string with no conversion or validation.
            this.Suffix = this._SeasonCode.Substring(7, 1);
		}
		#endregion

        /// <summary>
        /// Returns the iniatal season code.
        /// </summary>
        public override string ToString()
        {
            // Returns the stored input rather than rebuilding it from the fields, so original
            // spellings such as G2 are preserved.
            return this._SeasonCode;
        }
	}
}
