/*
 * Changes a string's case according to the first letter of the converter parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TeltaLor.Converters
{
    public class StringCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the first letter matters, in either case: "lower" gives 'L', "Upper" gives 'U',
            // a null parameter gives the unchanged default, and an empty one throws
            // IndexOutOfRangeException.
            char method = ((string) parameter)?.ToUpper()[0] ?? 'd';
            switch (method)
            {
                // Uses the current culture's casing rules; a null value throws here but passes
                // through the default branch.
                case 'L': return ((string) value).ToLower();
                case 'U': return ((string) value).ToUpper();
                default: return (string) value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
