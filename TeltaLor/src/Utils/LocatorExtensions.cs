/*
 * Returns the given object, or, when it is null, the service of type T registered with Splat's
 * current locator.
 */
using Splat;

namespace TeltaLor.Utils
{
    public static class LocatorExtensions
    {
        public static T Locate<T>(this T obj)
            where T : class
        {
            var service = obj;
            if (obj == null)
            {
                service = Locator.Current.GetService<T>();
            }
            return service;
        }
    }
}
