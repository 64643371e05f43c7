/*
 * Holds mutable static debug switches shared process-wide; only task statistics logging starts
 * enabled.
 */
namespace TeltaLor.HCDebug
{
    public static class DebugFlags
    {
        public static bool MockThermostats = false;

        public static bool ExpiredSubscription = false;

        public static bool LogTaskStatistics = true;

        public static bool HttpLoggingEnabled = false;
    }
}
