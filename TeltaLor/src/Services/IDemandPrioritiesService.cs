/*
 * Has the same shape as the demand limits service: a change-set stream of DemandPriorityViewModel
 * items, a page fetch that takes priority and forceRefresh arguments, and a save that returns a
 * Simple result.
 */
using System;
using System.Threading.Tasks;
using DynamicData;
using Fusillade;
using TeltaLor.Domain.Models;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.Services
{
    /// <summary>
    /// The gateway's device demand priorities.
    /// </summary>
    public interface IDemandPrioritiesService
    {
        IObservable<IChangeSet<DemandPriorityViewModel>> Connect();
        Task<DemandPrioritiesPage> GetDemandPriorities(Priority priority = Priority.UserInitiated, bool forceRefresh = false);
        Task<Simple> SetDemandPriorities(SetDemandPrioritiesRequest request, Priority priority = Priority.UserInitiated);
    }
}
