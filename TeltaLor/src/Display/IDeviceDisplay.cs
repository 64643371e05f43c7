/*
 * Exposes screen details, the current orientation and a connectable stream of orientation changes.
 */
using Xamarin.Essentials;

namespace TeltaLor.Display
{
    public interface IDeviceDisplay
    {

        DisplayInfo GetDisplayInfo();

        DisplayOrientation GetCurrentOrientation();

        System.Reactive.Subjects.IConnectableObservable<DisplayOrientation> Orientation { get; }
    }
}
