/*
 * Turns an exception into an image source for binding: a switch on the exception's type chooses an
 * embedded resource path, which a shared ImageResourceExtension resolves. Null yields no image.
 */
using System;
using System.Globalization;
using TeltaLor.Utils;
using Xamarin.Forms;

namespace TeltaLor.Converters
{
    public class ExceptionToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Created on first use and shared by every instance; its Source is overwritten on each
        /// conversion before ProvideValue reads it.
        /// </summary>
        private static ImageResourceExtension imageResourceExtension;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            if (imageResourceExtension == null) imageResourceExtension = new ImageResourceExtension();
            // The discard arm covers exceptions of any other type and non-exception values.
            imageResourceExtension.Source = value switch
            {
                SubscriptionExpiredException _ => "TeltaLor.Images.logo_small.png",
                LocationDataException _ => "TeltaLor.Images.logo_small.png",
                _ => "TeltaLor.Images.logo_small.png"
            };
            return (ImageSource)imageResourceExtension.ProvideValue(null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
