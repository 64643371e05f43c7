using System.Globalization;

namespace TeltaLor
{
    /// <summary>
    /// Values with their units as the pages show them.
    /// </summary>
    public static class UnitFormatters
    {
        public static string SimpleKW(double kilowatts) => kilowatts.ToString("0.00", CultureInfo.InvariantCulture) + " kW";
    }
}
