using System;
using System.Globalization;
using Xamarin.Forms;

namespace TeltaLor.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class NegatedBoolConverter : IValueConverter
    {
        /// <summary>
        /// Unboxes without a check, so null or non-bool input throws in both directions.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool) value;
        }
    }
}
