/*
 * Registers PushDelegate as the app's push handler when services are configured, then sets static
 * Android notification defaults: the ic_notification resource for both large and small icons, and
 * big-text style.
 */
using Microsoft.Extensions.DependencyInjection;
using Shiny;
using Shiny.Notifications;
using Shiny.Push;
using TeltaLor.Notifications;
using Xamarin.Forms.PlatformConfiguration;

namespace TeltaLor
{
    public class TeltaLorShinyStartup : ShinyStartup
    {
        const string HubName = "appnotificationhub";
        const string ConnectionString = "Endpoint=sb://notifications.servicebus.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";

        public override void ConfigureServices(IServiceCollection services)
        {
            services.UsePush<PushDelegate>();
            // These defaults are static settings rather than service registrations, so they apply
            // app-wide once this runs.
            ConfigureAndroidNotifications();
        }

        private static void ConfigureAndroidNotifications()
        {
            Shiny.Notifications.AndroidOptions.DefaultLargeIconResourceName = "ic_notification";
            Shiny.Notifications.AndroidOptions.DefaultSmallIconResourceName = "ic_notification";
            Shiny.Notifications.AndroidOptions.DefaultUseBigTextStyle = true;
        }
    }
}
