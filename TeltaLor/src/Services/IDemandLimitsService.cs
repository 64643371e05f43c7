/*
 * Pairs a DynamicData stream of demand limit view models with a fetch that returns the whole
 * DemandLimitPage and a save that answers with a Simple result. Both default to UserInitiated
 * priority.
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
    /// The gateway's monthly demand limits.
    /// </summary>
    public interface IDemandLimitsService
    {
        IObservable<IChangeSet<DemandLimitViewModel>> Connect();
        Task<DemandLimitPage> GetDemandLimits(Priority priority = Priority.UserInitiated, bool forceRefresh = false);
        Task<Simple> SetDemandProfile(SetDemandProfileRequest request, Priority priority = Priority.UserInitiated);
    }
}
