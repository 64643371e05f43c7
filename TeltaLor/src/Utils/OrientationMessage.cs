/*
 * Message keys for MessagingCenter orientation requests; each constant's value equals its own
 * name.
 */
namespace TeltaLor.Utils
{
    public class OrientationMessage
    {
        public const string ForcePortrait = nameof(ForcePortrait);
        public const string ForceLandscape = nameof(ForceLandscape);
        public const string Unspecified = nameof(Unspecified);
    }
}
