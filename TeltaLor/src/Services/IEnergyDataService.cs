/*
 * The default payload and a flag for whether it is being fetched are connectable observables,
 * which emit only once connected. The historical data is a plain observable. The Get methods take
 * a Fusillade priority and a forceRefresh flag.
 */
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using DynamicData;
using Fusillade;
using TeltaLor.Domain.Models;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.Services
{
    /// <summary>
    /// The home's energy data: the default payload, the historical payload and the notifications.
    /// </summary>
    public interface IEnergyDataService
    {
        IConnectableObservable<DefaultPayLoad> DefaultData { get; }
        IConnectableObservable<bool> FetchingDefaultData { get; }
        IObservable<HistoricalPayLoad> HistoricalData { get; }

        Task<DefaultPayLoad> GetDefaultPayload(Priority priority = Priority.UserInitiated, bool updatePopups = true, bool forceRefresh = false);
        Task<HistoricalPayLoad> GetHistoricalData(Priority priority = Priority.UserInitiated, bool forceRefresh = false);
        Task<Guid> GetGatewayId();
        IObservable<IChangeSet<NotificationViewModel>> Notifications();
    }
}
