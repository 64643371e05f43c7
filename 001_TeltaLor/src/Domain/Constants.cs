namespace TeltaLor
{
    /// <summary>
    /// App-wide constants. In namespace TeltaLor because AppShell's parts name it as plain
    /// Constants, one of them without a using for TeltaLor.Domain.
    /// </summary>
    public static class Constants
    {
        public const string UseDarkThemePreference = "UseDarkTheme";

        /// <summary>
        /// Screen heights (device-independent units) above which the flyout shows its header.
        /// </summary>
        public const double WheelShow_HeightSwitch_Portrait = 640;
        public const double WheelShow_HeightSwitch_Landscape = 480;
    }
}
