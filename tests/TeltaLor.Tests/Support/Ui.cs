using System.Collections.Generic;
using System.Linq;
using FormsPlatform;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace TeltaLor.Tests.Support
{
    public static class Ui
    {
        /// <summary>
        /// The texts of every label under the element, in order.
        /// </summary>
        public static string[] Texts(Element root)
            => Platform.Invoke(() => Descendants(root).OfType<Label>().Select(label => label.Text).Where(text => text != null).ToArray());

        /// <summary>
        /// The element and everything under it, an open popup's view included.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element root)
        {
            var children = ((IElementController)root).LogicalChildren.AsEnumerable();
            if (root is SfPopupLayout popup) children = children.Prepend(popup.PopupView);
            return children.SelectMany(Descendants).Prepend(root);
        }
    }
}
