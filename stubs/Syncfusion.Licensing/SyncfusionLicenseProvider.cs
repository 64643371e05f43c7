// Stand-in for Syncfusion.Licensing (paid, not served here): the registered key is neither kept nor
// checked, and no key is made.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
