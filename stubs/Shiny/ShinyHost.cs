// Stand-in for Shiny's host (not served here): ShinyHost.Init builds the service provider from the
// stand-in's push and notification managers plus what the app's ShinyStartup registers.
using System;
using Microsoft.Extensions.DependencyInjection;
using Shiny.Notifications;
using Shiny.Push;

namespace Shiny
{
    public abstract class ShinyStartup
    {
        public abstract void ConfigureServices(IServiceCollection services);
    }

    public static class ShinyHost
    {
        public static IServiceProvider ServiceProvider { get; private set; }

        public static void Init(ShinyStartup startup)
        {
            var services = new ServiceCollection();
            services.AddSingleton<IPushManager, PushManager>();
            services.AddSingleton<INotificationManager, NotificationManager>();
            startup.ConfigureServices(services);
            ServiceProvider = services.BuildServiceProvider();
        }

        public static T Resolve<T>() => ServiceProvider.GetService<T>();
    }

    public static class ShinyServiceCollectionExtensions
    {
        // The delegate is made anew for each call, so it sees the app's services as they are then.
        public static IServiceCollection UsePush<TDelegate>(this IServiceCollection services)
            where TDelegate : class, IPushDelegate
            => services.AddTransient<IPushDelegate, TDelegate>();
    }
}
