/*
 * Looks Text up as a key in the app's resource strings for the current culture and can change the
 * case of the result. A null Text gives null.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using TeltaLor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Markup.Extensions
{
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "TeltaLor.Resources.AppResource";
        public string Format { get; set; }
        public string Text { get; set; }

        public object
            ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null) return null;

            var resourceManager = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            var text = resourceManager.GetString(Text, CultureInfo.CurrentCulture);

            // Only the first letter of Format counts, in any case: "upper" gives 'U', "lower"
            // gives 'L', and a null Format falls to 'd', which returns the text unchanged.
            return (Format?.ToUpper()[0] ?? 'd') switch
            {
                'U' => text?.ToUpper(),
                'L' => text?.ToLower(),
                _ => text
            };
        }
    }
}
