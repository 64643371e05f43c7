// Stand-in for Syncfusion.XForms.Core of Syncfusion.Core.XForms (paid, not served here): the args of
// cancellable events such as SfPopupLayout.Closing (ConfirmationPopup handles it).
using System;

namespace Syncfusion.XForms.Core
{
    public class CancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
