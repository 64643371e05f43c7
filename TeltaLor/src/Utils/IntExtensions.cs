/*
 * Converts a month number from 1 to 12 into its name by formatting a date in that month with
 * invariant culture. With the default "MMM", 3 gives "Mar". Any other number throws
 * ArgumentException.
 */
using System;
using System.Globalization;

namespace TeltaLor.Utils
{
    public static class IntExtensions
    {
        public static string ToMonthName(this int monthNumber, string format = "MMM")
        {
            if (monthNumber > 12 || monthNumber < 1)
            {
                throw new ArgumentException("Month number must be between 1 and 12 inclusive.");
            }

            var monthName = new DateTime(1990, monthNumber, 1).ToString(format, CultureInfo.InvariantCulture);

            return monthName;
        }
    }
}
