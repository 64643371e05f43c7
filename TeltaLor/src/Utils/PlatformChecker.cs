/*
 * Maps the running Xamarin.Forms platform to its push-notification service identifier; any
 * platform other than iOS, Android or UWP throws ArgumentException.
 */
using System;
using Xamarin.Forms;

namespace TeltaLor.Utils
{
    class PlatformChecker : IPlatformChecker
    {
        public string GetCurrentPlatform()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return "apns";
                case Device.Android:
                    return "gcm";
                case Device.UWP:
                    return "wns";
                default:
                    throw new ArgumentException("Missing case value");
            }
        }
    }
}
