// Stand-in for Shiny.Push (not served here): access is granted as the device's user decides (PushManager.Access),
// and a push arrives when PushManager.Deliver is called (the tests call it); it reaches WhenReceived and the IPushDelegate(s).
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace Shiny.Push
{
    public enum AccessState
    {
        Denied,
        Available,
    }

    public class PushAccessState
    {
        public PushAccessState(AccessState status, string registrationToken)
        {
            Status = status;
            RegistrationToken = registrationToken;
        }

        public AccessState Status { get; }
        public string RegistrationToken { get; }
    }

    public class Notification
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }

    public class PushNotification
    {
        public PushNotification(IDictionary<string, string> data, Notification notification = null)
        {
            Data = data ?? new Dictionary<string, string>();
            Notification = notification;
        }

        public IDictionary<string, string> Data { get; }
        public Notification Notification { get; }
    }

    public interface IPushDelegate
    {
        Task OnEntry(PushNotification push);
        Task OnReceived(PushNotification push);
        Task OnTokenRefreshed(string token);
    }

    public interface IPushManager
    {
        Task<PushAccessState> RequestAccess();
        IObservable<PushNotification> WhenReceived();
    }

    public class PushManager : IPushManager
    {
        private readonly IServiceProvider services;
        private readonly Subject<PushNotification> received = new Subject<PushNotification>();

        public PushManager(IServiceProvider services)
        {
            this.services = services;
        }

        // The user's answer to the access prompt; a host or test may set another.
        public AccessState Access { get; set; } = AccessState.Available;
        public string CurrentRegistrationToken { get; private set; }

        public async Task<PushAccessState> RequestAccess()
        {
            Console.WriteLine("[Shiny] Push access: " + Access);
            if (Access != AccessState.Available)
            {
                return new PushAccessState(Access, null);
            }
            if (CurrentRegistrationToken == null)
            {
                CurrentRegistrationToken = Guid.NewGuid().ToString("N");
                foreach (var pushDelegate in services.GetServices<IPushDelegate>())
                {
                    await pushDelegate.OnTokenRefreshed(CurrentRegistrationToken);
                }
            }
            Console.WriteLine("[Shiny] Push registration: " + CurrentRegistrationToken);
            return new PushAccessState(AccessState.Available, CurrentRegistrationToken);
        }

        public IObservable<PushNotification> WhenReceived() => received;

        // A push arriving (opened: false) goes to WhenReceived and OnReceived; the user opening the
        // app from a push (opened: true) goes to OnEntry only.
        public async Task Deliver(PushNotification push, bool opened = false)
        {
            Console.WriteLine($"[Shiny] Push {(opened ? "opened" : "received")}: {push.Notification?.Title} {push.Notification?.Message}");
            if (!opened)
            {
                received.OnNext(push);
            }
            foreach (var pushDelegate in services.GetServices<IPushDelegate>())
            {
                await (opened ? pushDelegate.OnEntry(push) : pushDelegate.OnReceived(push));
            }
        }
    }
}
