/*
 * Refit generates the implementation of this interface. Each method becomes one HTTP request to
 * the relative path in its attribute: {name} segments are filled from the parameter of that name,
 * [Query] parameters are added to the query string, and [Body] arguments are serialized as the
 * request body.
 */
using System;
using System.Threading.Tasks;
using Refit;
using TeltaLor.Domain.Models;

namespace TeltaLor.Services.Api
{
    /// <summary>
    /// The portal's mobile REST API. The "Authorization: Bearer" header marks a call as
    /// authenticated: AuthenticatedHttpClientHandler puts the current token into it.
    /// </summary>
    public interface IJalnoliaApi
    {
        [Get("/api/mobilev2/default")]
        [Headers("Authorization: Bearer")]
        Task<DefaultPayLoad> GetDefaultData();

        [Get("/api/mobilev2/control")]
        [Headers("Authorization: Bearer")]
        Task<ControlPage> GetControlSettings();

        [Post("/api/mobilev2/thermostats/settings")]
        [Headers("Authorization: Bearer")]
        Task<ControlPage> UpdateThermostatSettings([Body] Settings settings);

        [Post("/api/mobilev2/thermostats/override/cancel")]
        [Headers("Authorization: Bearer")]
        Task<ControlPage> CancelThermostatOverride([Body] TstatOverrideCancellationRequest request);

        [Get("/api/mobilev2/historical")]
        [Headers("Authorization: Bearer")]
        Task<HistoricalPayLoad> GetHistoricalData();

        /// <summary>
        /// Both values travel in the query string, so this request has no body, and the Task
        /// reports only completion.
        /// </summary>
        [Post("/api/mobilev2/push/devices")]
        [Headers("Authorization: Bearer")]
        Task RegisterDeviceForPushNotifications([Query] string token, [Query] string platform);

        [Post("/api/mobilev2/push/tags/{installationId}")]
        [Headers("Authorization: Bearer")]
        Task AddTagsForPushNotifications(string installationId);

        /// <summary>
        /// The gateway Guid fills the route segment and the flag goes in the query, so this is a
        /// POST with no body.
        /// </summary>
        [Post("/api/mobilev2/gateways/{gatewayId}/demandcontrol")]
        [Headers("Authorization: Bearer")]
        Task<SetDemandManagementResponse> SetDemandControl(Guid gatewayId, [Query] bool enabled);

        [Get("/api/mobilev2/gateways/{gatewayId}/demandlimits")]
        [Headers("Authorization: Bearer")]
        Task<DemandProfileResponse> GetDemandLimits(string gatewayId);

        [Get("/api/mobilev2/gateways/{gatewayId}/demandpriorities")]
        [Headers("Authorization: Bearer")]
        Task<DemandPrioritiesResponse> GetDemandPriorities(string gatewayId);

        /// <summary>
        /// Both identifiers are route segments and the requested state is a query value. The Simple
        /// reply carries the Success and Message that the switch view reads.
        /// </summary>
        [Post("/api/mobilev2/devices/{hostDeviceId}/switches/{switchGuid}")]
        [Headers("Authorization: Bearer")]
        Task<Simple> SetSwitchStatus(Guid hostDeviceId, Guid switchGuid, [Query] bool state);

        [Post("/api/mobilev2/demandpriorities")]
        [Headers("Authorization: Bearer")]
        Task<Simple> SetDemandPriorities([Body] SetDemandPrioritiesRequest request);

        [Post("/api/mobilev2/demandlimits")]
        [Headers("Authorization: Bearer")]
        Task<Simple> SetDemandProfile([Body] SetDemandProfileRequest request);

        [Get("/api/mobilev2/thermostats/{thermostatId}/schedule")]
        [Headers("Authorization: Bearer")]
        Task<ThermostatScheduleResponse> GetThermostatSchedule(Guid thermostatId);

        [Post("/api/mobilev2/thermostats/schedule")]
        [Headers("Authorization: Bearer")]
        Task<Simple> SetThermostatSchedule([Body] TstatSchedule schedule);

        /// <summary>
        /// Without the Bearer header no token is added to this call, and Refit returns the response
        /// body as an unparsed string.
        /// </summary>
        [Get("/api/mobilev2/healthcheck")]
        Task<string> HealthCheck();
    }
}
