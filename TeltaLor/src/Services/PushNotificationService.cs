/*
 * Handles push notifications for the app in three ways. While subscribed, it turns each received
 * push into a notification popup. It sends device registration and tag requests through the base
 * class's retry and connectivity wrappers. It keeps the registration flag and the device token in
 * local storage. Pushes only show once SubscribeToForegroundNotifications has run, and
 * UnsubscribeFromForegroundNotifications ends that. Reading a stored value that was never saved
 * returns false or an empty string and reports the missing key to error reporting.
 */
using Fusillade;
using TeltaLor.Abstractions;
using TeltaLor.Data;
using TeltaLor.Services.Api;
using TeltaLor.Utils;
using Newtonsoft.Json;
using Shiny.Push;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace TeltaLor.Services
{
    public class PushNotificationService : ApiServiceBase, IPushNotificationService
    {
        readonly IPlatformChecker platformChecker;
        readonly IPopupService popupService;
        readonly IPushManager pushManager;
        /// <summary>
        /// Set by SubscribeToForegroundNotifications. It is null until then, which the unsubscribe
        /// path tolerates through the null-conditional call.
        /// </summary>
        IDisposable foregroundNotificationSubscription;

        public PushNotificationService(
            IJalnoliaApiService apiService = null,
            IConnectivityService connectivityService = null,
            IDataStore store = null,
            IPlatformChecker platformChecker = null,
            IErrorReportingService errorReportingService = null,
            IPushManager pushManager = null,
            IPopupService popupService=null)
                : base(apiService, connectivityService, store, errorReportingService)
        {
            this.popupService = popupService.Locate();
            this.pushManager = pushManager.Locate();
            this.platformChecker = platformChecker.Locate();
        }

        public void SubscribeToForegroundNotifications()
        {
            foregroundNotificationSubscription = pushManager.WhenReceived().Subscribe(push =>
            {
                try
                {
                    // Prefers the notification's visible message. For data-only pushes it falls
                    // back to the "message" data entry; when that entry is absent, a standard
                    // dictionary throws and the catch below handles it.
                    var messageString = push.Notification?.Message ?? push.Data["message"];

                    // The returned task is not awaited. The title falls back to "TeltaLor" when
                    // the push has no notification part.
                    popupService.ShowNotificationPopup(push.Notification?.Title ?? "TeltaLor", messageString);
                }
                catch (Exception exc)
                {
                    // Reports the failure with a copy of the push data as context, so one
                    // malformed push does not throw out of the handler.
                    ErrorReportingService.TrackError(exc, new Dictionary<string, string>(push.Data));
                }
            });
        }

        public void UnsubscribeFromForegroundNotifications()
        {
            foregroundNotificationSubscription?.Dispose();
        }

        public async Task AddTags(string registrationId, Priority priority = Priority.UserInitiated)
        {
            var apiTask = GetChannel(priority).AddTagsForPushNotifications(registrationId);

            // The API task is first wrapped for retry, and that result is then wrapped for the
            // connectivity check. Both helpers come from ApiServiceBase.
            await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(apiTask));
        }

        public async Task RegisterDevice(string deviceToken, Priority priority = Priority.UserInitiated)
        {
            var api = GetChannel(priority);
            var currentPlatform = platformChecker.GetCurrentPlatform();

            var apiTask = api.RegisterDeviceForPushNotifications(deviceToken, currentPlatform);

            // Only a true result stores the flag, under the key IsRegisteredForPushNotifications
            // reads back. A false result leaves any earlier stored value as it was.
            var isRegistered = await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(apiTask));
            if (isRegistered)
            {
                await Storage.InsertObject(nameof(IsRegisteredForPushNotifications), true);
            }
        }

        public async Task<bool> IsRegisteredForPushNotifications()
        {
            bool isRegisteredForPushNotifications = false;

            try
            {
                isRegisteredForPushNotifications = await Storage.GetObject<bool>(nameof(IsRegisteredForPushNotifications));
            }
            catch (System.Collections.Generic.KeyNotFoundException exc)
            {
                var data = new Dictionary<string, string>
                {
                    { "Key", nameof(IsRegisteredForPushNotifications) }
                };

                ErrorReportingService.TrackError(exc, data);
            }

            return isRegisteredForPushNotifications;
        }

        public async Task SaveDeviceToken(string deviceToken)
        {
            // The literal "DeviceToken" key must match the one GetDeviceToken reads.
            await Storage.InsertObject("DeviceToken", deviceToken);
        }

        public async Task<string> GetDeviceToken()
        {
            // Returns an empty string, not null, when no token has been saved. Storage errors
            // other than a missing key still propagate.
            string deviceToken = string.Empty;

            try
            {
                deviceToken = await Storage.GetObject<string>("DeviceToken");
            }
            catch (System.Collections.Generic.KeyNotFoundException exc)
            {
                var data = new Dictionary<string, string>
                {
                    { "Key", "DeviceToken" }
                };

                ErrorReportingService.TrackError(exc, data);
            }

            return deviceToken;
        }
    }
}
