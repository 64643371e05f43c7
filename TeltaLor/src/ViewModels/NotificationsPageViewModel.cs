/*
 * Shows the notification list. The list comes from the energy data service's Notifications stream
 * and is bound into a read-only collection on the main thread. The inherited Loader only tracks
 * loading, error and empty state from the default payload. Initialize feeds the first load, and
 * Refresh fetches again and lets SafeHydrate set the flags.
 */
using DynamicData;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using TeltaLor.Domain.Models;
using Fusillade;

namespace TeltaLor.ViewModels
{
    public class NotificationsPageViewModel : HydratedViewModel<IEnumerable<Notification>, IEnumerable<NotificationViewModel>>
    {
        readonly IEnergyDataService energyDataService;
        readonly ReadOnlyObservableCollection<NotificationViewModel> notifications;
        public ReadOnlyObservableCollection<NotificationViewModel> Notifications => notifications;

        public NotificationsPageViewModel():this(energyDataService: null)
        {
        }

        public NotificationsPageViewModel(IEnergyDataService energyDataService = null){
            // The parameterless constructor passes null here, and the service used is whatever
            // Locate returns.
            this.energyDataService = energyDataService.Locate();
            // Work for the stream runs on the task pool, and results move to the main thread
            // before Bind writes them into notifications.
            this.energyDataService
                .Notifications()
                .SubscribeOn(TaskPoolScheduler.Default)
                .ObserveOnMainThread()
                .Bind(out notifications)
                .Subscribe();
            Loader.Load(Initialize);
        }

        protected override async Task<IEnumerable<Notification>> Initialize(bool isRefreshing)
        {
            var payload = await energyDataService.GetDefaultPayload(Priority.UserInitiated, false, false);
            // A null payload does not count as an error: it falls through, and Initialize returns
            // null.
            if (payload != null && !payload.Success)
            {
                throw new Exception(payload.Message);
            }
            return payload?.NotificationsPage?.Notifications;
        }

        public override async Task Refresh()
        {
            // Sends the same request as Initialize except that the third argument is true.
            var data = await Loader.PerformRefresh(energyDataService.GetDefaultPayload(Priority.UserInitiated, false, true));
            // Refresh only updates the state flags; the no-op hydrate leaves the list to the
            // Notifications binding. A failed payload keeps the error PerformRefresh showed.
            if (data?.Success == true)
                this.SafeHydrate(data?.NotificationsPage?.Notifications.ToNotificationViewModels(), _=>{});
        }
    }
}
