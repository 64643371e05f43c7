/*
 * Maps a bool to one of two icon glyph strings for an expander, true to the first and false to the
 * second; it works one way only.
 */
using System;
using System.Globalization;
using TeltaLor.Utils;
using Xamarin.Forms;

namespace TeltaLor.Converters
{
    internal class BoolToGroupExpanderIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so null or a non-bool throws.
            return ((bool) value) ? "\uF107" : "\uF106";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
