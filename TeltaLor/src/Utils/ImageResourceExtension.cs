/*
 * A XAML markup extension that turns an embedded resource name into an ImageSource loaded from
 * this class's assembly. Each source is cached by name in a static dictionary shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Utils
{
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension
    {
        /// <summary>
        /// Entries are added on first use and never removed.
        /// </summary>
        static readonly Dictionary<string, ImageSource> Cache = new Dictionary<string, ImageSource>();
        
        public string Source { get; set; }

        public static ImageSource GetImageSource(string value)
        {
            if (value == null)
            {
                return null;
            }

            ImageSource cachedValue;
            if (Cache.TryGetValue(value, out cachedValue))
            {
                return cachedValue;
            }

            var imageSource = ImageSource.FromResource(value, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
            // Reached only after a cache miss, so Add does not meet a key added through this
            // method.
            Cache.Add(value, imageSource);

            return imageSource;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }

            return GetImageSource(Source);
        }
    }
}
