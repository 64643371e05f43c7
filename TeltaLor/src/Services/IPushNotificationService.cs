using System.Threading.Tasks;
using Fusillade;

namespace TeltaLor.Services
{
    /// <summary>
    /// Push registration on the portal and the popups of pushes received while the app is open.
    /// </summary>
    public interface IPushNotificationService
    {
        void SubscribeToForegroundNotifications();
        void UnsubscribeFromForegroundNotifications();
        Task AddTags(string registrationId, Priority priority = Priority.UserInitiated);
        Task RegisterDevice(string deviceToken, Priority priority = Priority.UserInitiated);
        Task<bool> IsRegisteredForPushNotifications();
        Task SaveDeviceToken(string deviceToken);
        Task<string> GetDeviceToken();
    }
}
