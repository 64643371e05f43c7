/*
 * Converts a nullable double to an int for binding, with null as 0.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TeltaLor.Converters
{
    [ValueConversion(typeof(double?), typeof(int))]
    public class NullableDoubleToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed double? is either null or a plain double, so this check fails only for null
            // or other types, which become 0.
            if (!(value is double?))
                return 0;
            // Convert.ToInt32 rounds to the nearest integer with ties to even: 2.5 gives 2 and 3.5
            // gives 4; values outside int range throw OverflowException.
            return System.Convert.ToInt32(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int) value;
        }
    }
}
