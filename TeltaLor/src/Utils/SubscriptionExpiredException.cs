using System;
using TeltaLor.Resources;

namespace TeltaLor.Utils
{
    /// <summary>
    /// The server answered that the user's subscription has expired; the page's error view shows it.
    /// </summary>
    public class SubscriptionExpiredException : Exception
    {
        public SubscriptionExpiredException() : base(AppResource.SubscriptionExpiredMessage)
        {
        }
    }
}
