/*
 * Decodes raw gateway values: scaled integers become decimals and fixed-width digit strings become
 * DateTime values.
 */
using System;

namespace Ixrodex.BolUtils.BolPrinter.Helpers
{
    /// <summary>
    /// Statiche di utilità per la decodifica dei dati emessi
    /// </summary>
    public static class GatewayHelper
    {
        /// <summary>
        /// Divides by 100, so 1250 becomes 12.50; a null value gives 0.
        /// </summary>
        public static decimal DecodeBolGatewayDecimalValue(object value)
        {
            return Convert.ToDecimal(value) / 100;
        }

        /// <summary>
        /// Expects a string whose first 14 characters are the year (4 digits) and then month, day,
        /// hour, minute and second (2 digits each); shorter input or out-of-range parts throw.
        /// </summary>
        public static DateTime DecodeBolGatewayDateTimeValue(object value)
        {
            string completeDateTime = (string)value;
            int year = Convert.ToInt32(completeDateTime.Substring(0, 4));
            int month = Convert.ToInt32(completeDateTime.Substring(4, 2));
            int day = Convert.ToInt32(completeDateTime.Substring(6, 2));
            int hour = Convert.ToInt32(completeDateTime.Substring(8, 2));
            int minute = Convert.ToInt32(completeDateTime.Substring(10, 2));
            int second = Convert.ToInt32(completeDateTime.Substring(12, 2));

            return new DateTime(year, month, day, hour, minute, second);
        }
    }
}
