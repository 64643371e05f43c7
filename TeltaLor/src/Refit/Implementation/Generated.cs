/*
 * Turns calls on the IJalnoliaApi interface into HTTP requests through Refit. The nested class
 * stores an HttpClient and an IRequestBuilder from its constructor. Every method packs its
 * parameters into an object array and asks the builder for a request delegate named by the method
 * name and its ordered parameter types. It runs that delegate against the client and casts the
 * result to the method's Task type. Each operation exists twice, as a public method and as an
 * explicit interface implementation with the same body. Nothing changes after construction, so the
 * calls need no order.
 */
#pragma warning disable

namespace Refit.Implementation
{
    using global::System;
    using global::System.Net;
    using global::System.Net.Http;
    using global::System.Threading.Tasks;
    using global::Refit;

    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::TeltaLorRefitInternalGenerated.PreserveAttribute]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal static partial class GeneratedTeltaLor
    {
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::TeltaLorRefitInternalGenerated.PreserveAttribute]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1812", Justification = "Auto-generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1506", Justification = "Auto-generated code.")]
        private partial class TeltaLorServicesApiIJalnoliaApi : global::TeltaLor.Services.Api.IJalnoliaApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }

            /// <summary>
            /// Source of the per-method request delegates. Every method goes through it, so a
            /// working builder has to be supplied before any call is made.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public TeltaLorServicesApiIJalnoliaApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                // The constructor stores both values exactly as given. Every request delegate
                // later receives this client, so the client's base address and handlers apply to
                // every call.
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.DefaultPayLoad> GetDefaultData()
            {
                // An empty array is still passed, because each delegate is invoked with the client
                // and an argument array even when the method has no parameters.
                var arguments = new object[] {  };
                // The name string and the Type array together pick out the interface method.
                // Renaming GetDefaultData or changing its parameters means changing both literals
                // here, or the builder will not find a matching method.
                var func = requestBuilder.BuildRestResultFuncForMethod("GetDefaultData", new Type[] {  });
                // The delegate's result is typed as object. The cast assumes it is a Task of
                // DefaultPayLoad; a task of any other result type would throw InvalidCastException
                // here, before any await.
                return (Task<global::TeltaLor.Domain.Models.DefaultPayLoad>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.ControlPage> GetControlSettings()
            {
                var arguments = new object[] {  };
                // The empty Type array selects the parameterless GetControlSettings. An overload
                // with parameters would need its own Type array to be told apart.
                var func = requestBuilder.BuildRestResultFuncForMethod("GetControlSettings", new Type[] {  });
                return (Task<global::TeltaLor.Domain.Models.ControlPage>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.ControlPage> UpdateThermostatSettings(global::TeltaLor.Domain.Models.Settings settings)
            {
                // The delegate pairs arguments with parameters by position, so settings in slot 0
                // must line up with the Settings type in slot 0 of the Type array.
                var arguments = new object[] { settings };
                var func = requestBuilder.BuildRestResultFuncForMethod("UpdateThermostatSettings", new Type[] { typeof(global::TeltaLor.Domain.Models.Settings) });
                // Returns the same ControlPage type as GetControlSettings, so both calls can be
                // handled by one consumer of that model.
                return (Task<global::TeltaLor.Domain.Models.ControlPage>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.ControlPage> CancelThermostatOverride(global::TeltaLor.Domain.Models.TstatOverrideCancellationRequest request)
            {
                // The cancellation request object is the only argument. It is placed in the array
                // by reference exactly as the caller passed it.
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("CancelThermostatOverride", new Type[] { typeof(global::TeltaLor.Domain.Models.TstatOverrideCancellationRequest) });
                return (Task<global::TeltaLor.Domain.Models.ControlPage>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.HistoricalPayLoad> GetHistoricalData()
            {
                // HistoricalPayLoad comes back through the same cast pattern. Only the type
                // argument of the Task differs from GetDefaultData.
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetHistoricalData", new Type[] {  });
                return (Task<global::TeltaLor.Domain.Models.HistoricalPayLoad>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task RegisterDeviceForPushNotifications(string token, string platform)
            {
                // Order matters: token goes in slot 0 and platform in slot 1. Both are strings, so
                // swapping them here would still match the Type array and pass unnoticed, but a
                // call with token "t1" and platform "p1" would then send "p1" where the token
                // belongs.
                var arguments = new object[] { token, platform };
                var func = requestBuilder.BuildRestResultFuncForMethod("RegisterDeviceForPushNotifications", new Type[] { typeof(string), typeof(string) });
                // The cast is to the non-generic Task, so the caller learns only whether the call
                // completed or failed. No response body is handed back.
                return (Task) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task AddTagsForPushNotifications(string installationId)
            {
                // A single string argument. The matching Type array below holds exactly one
                // typeof(string).
                var arguments = new object[] { installationId };
                var func = requestBuilder.BuildRestResultFuncForMethod("AddTagsForPushNotifications", new Type[] { typeof(string) });
                return (Task) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.SetDemandManagementResponse> SetDemandControl(Guid gatewayId, bool enabled)
            {
                // Guid and bool are value types, so they are boxed into the object array. The Type
                // array still names the unboxed types Guid and bool to match the interface
                // signature.
                var arguments = new object[] { gatewayId, enabled };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetDemandControl", new Type[] { typeof(Guid), typeof(bool) });
                return (Task<global::TeltaLor.Domain.Models.SetDemandManagementResponse>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.DemandProfileResponse> GetDemandLimits(string gatewayId)
            {
                // Here the gateway id is a string, while SetDemandControl takes a Guid. The Type
                // array must keep typeof(string) for this method to be found.
                var arguments = new object[] { gatewayId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetDemandLimits", new Type[] { typeof(string) });
                return (Task<global::TeltaLor.Domain.Models.DemandProfileResponse>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.DemandPrioritiesResponse> GetDemandPriorities(string gatewayId)
            {
                // Same string gateway id as GetDemandLimits, with a different result type. Each
                // method's own cast decides what the caller receives.
                var arguments = new object[] { gatewayId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetDemandPriorities", new Type[] { typeof(string) });
                return (Task<global::TeltaLor.Domain.Models.DemandPrioritiesResponse>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.Simple> SetSwitchStatus(Guid hostDeviceId, Guid switchGuid, bool state)
            {
                // Three values in fixed order: host device, switch, state. The two Guids share a
                // type, so swapping hostDeviceId and switchGuid would still match the signature
                // and go unnoticed by the builder.
                var arguments = new object[] { hostDeviceId, switchGuid, state };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetSwitchStatus", new Type[] { typeof(Guid), typeof(Guid), typeof(bool) });
                return (Task<global::TeltaLor.Domain.Models.Simple>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.Simple> SetDemandPriorities(global::TeltaLor.Domain.Models.SetDemandPrioritiesRequest request)
            {
                // The whole request object is one argument. How it becomes the request depends on
                // the interface method's Refit attributes, not on this code.
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetDemandPriorities", new Type[] { typeof(global::TeltaLor.Domain.Models.SetDemandPrioritiesRequest) });
                return (Task<global::TeltaLor.Domain.Models.Simple>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.Simple> SetDemandProfile(global::TeltaLor.Domain.Models.SetDemandProfileRequest request)
            {
                // Same single-object pattern as SetDemandPriorities, with the profile request type
                // in both the argument array and the Type array.
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetDemandProfile", new Type[] { typeof(global::TeltaLor.Domain.Models.SetDemandProfileRequest) });
                return (Task<global::TeltaLor.Domain.Models.Simple>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.ThermostatScheduleResponse> GetThermostatSchedule(Guid thermostatId)
            {
                // The thermostat Guid is boxed into slot 0; typeof(Guid) in the Type array must
                // stay in step with it.
                var arguments = new object[] { thermostatId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetThermostatSchedule", new Type[] { typeof(Guid) });
                return (Task<global::TeltaLor.Domain.Models.ThermostatScheduleResponse>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<global::TeltaLor.Domain.Models.Simple> SetThermostatSchedule(global::TeltaLor.Domain.Models.TstatSchedule schedule)
            {
                // The schedule object is passed as given. The result is the shared Simple model
                // that the other setters return.
                var arguments = new object[] { schedule };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetThermostatSchedule", new Type[] { typeof(global::TeltaLor.Domain.Models.TstatSchedule) });
                return (Task<global::TeltaLor.Domain.Models.Simple>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            public Task<string> HealthCheck()
            {
                // Takes no arguments and has the same shape as GetDefaultData, but its result type
                // differs.
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("HealthCheck", new Type[] {  });
                // The cast requires the delegate to produce exactly a Task<string>; a task of any
                // other result type fails here.
                return (Task<string>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.DefaultPayLoad> global::TeltaLor.Services.Api.IJalnoliaApi.GetDefaultData()
            {
                // Calls made through an IJalnoliaApi reference land here and not on the public
                // GetDefaultData, because an explicit implementation takes precedence for
                // interface calls. Keep this body identical to the public one, since each path can
                // only be reached from its own kind of reference.
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetDefaultData", new Type[] {  });
                return (Task<global::TeltaLor.Domain.Models.DefaultPayLoad>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.ControlPage> global::TeltaLor.Services.Api.IJalnoliaApi.GetControlSettings()
            {
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetControlSettings", new Type[] {  });
                return (Task<global::TeltaLor.Domain.Models.ControlPage>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.ControlPage> global::TeltaLor.Services.Api.IJalnoliaApi.UpdateThermostatSettings(global::TeltaLor.Domain.Models.Settings settings)
            {
                // Mirrors the public UpdateThermostatSettings. If the argument order or the Type
                // array changes there, change it here too, or interface callers and class callers
                // will build different requests.
                var arguments = new object[] { settings };
                var func = requestBuilder.BuildRestResultFuncForMethod("UpdateThermostatSettings", new Type[] { typeof(global::TeltaLor.Domain.Models.Settings) });
                return (Task<global::TeltaLor.Domain.Models.ControlPage>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.ControlPage> global::TeltaLor.Services.Api.IJalnoliaApi.CancelThermostatOverride(global::TeltaLor.Domain.Models.TstatOverrideCancellationRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("CancelThermostatOverride", new Type[] { typeof(global::TeltaLor.Domain.Models.TstatOverrideCancellationRequest) });
                return (Task<global::TeltaLor.Domain.Models.ControlPage>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.HistoricalPayLoad> global::TeltaLor.Services.Api.IJalnoliaApi.GetHistoricalData()
            {
                // Identical to the public GetHistoricalData; the same method name string reaches
                // the same interface method in the builder.
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetHistoricalData", new Type[] {  });
                return (Task<global::TeltaLor.Domain.Models.HistoricalPayLoad>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task global::TeltaLor.Services.Api.IJalnoliaApi.RegisterDeviceForPushNotifications(string token, string platform)
            {
                // Interface callers reach this copy. The token and platform order must match the
                // public version and the Type array.
                var arguments = new object[] { token, platform };
                var func = requestBuilder.BuildRestResultFuncForMethod("RegisterDeviceForPushNotifications", new Type[] { typeof(string), typeof(string) });
                return (Task) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task global::TeltaLor.Services.Api.IJalnoliaApi.AddTagsForPushNotifications(string installationId)
            {
                var arguments = new object[] { installationId };
                var func = requestBuilder.BuildRestResultFuncForMethod("AddTagsForPushNotifications", new Type[] { typeof(string) });
                return (Task) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.SetDemandManagementResponse> global::TeltaLor.Services.Api.IJalnoliaApi.SetDemandControl(Guid gatewayId, bool enabled)
            {
                // Boxing of the Guid and the bool happens here just as in the public
                // SetDemandControl.
                var arguments = new object[] { gatewayId, enabled };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetDemandControl", new Type[] { typeof(Guid), typeof(bool) });
                return (Task<global::TeltaLor.Domain.Models.SetDemandManagementResponse>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.DemandProfileResponse> global::TeltaLor.Services.Api.IJalnoliaApi.GetDemandLimits(string gatewayId)
            {
                var arguments = new object[] { gatewayId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetDemandLimits", new Type[] { typeof(string) });
                return (Task<global::TeltaLor.Domain.Models.DemandProfileResponse>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.DemandPrioritiesResponse> global::TeltaLor.Services.Api.IJalnoliaApi.GetDemandPriorities(string gatewayId)
            {
                var arguments = new object[] { gatewayId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetDemandPriorities", new Type[] { typeof(string) });
                return (Task<global::TeltaLor.Domain.Models.DemandPrioritiesResponse>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.Simple> global::TeltaLor.Services.Api.IJalnoliaApi.SetSwitchStatus(Guid hostDeviceId, Guid switchGuid, bool state)
            {
                // The same three-slot order as the public SetSwitchStatus: host device, switch,
                // state.
                var arguments = new object[] { hostDeviceId, switchGuid, state };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetSwitchStatus", new Type[] { typeof(Guid), typeof(Guid), typeof(bool) });
                return (Task<global::TeltaLor.Domain.Models.Simple>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.Simple> global::TeltaLor.Services.Api.IJalnoliaApi.SetDemandPriorities(global::TeltaLor.Domain.Models.SetDemandPrioritiesRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetDemandPriorities", new Type[] { typeof(global::TeltaLor.Domain.Models.SetDemandPrioritiesRequest) });
                return (Task<global::TeltaLor.Domain.Models.Simple>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.Simple> global::TeltaLor.Services.Api.IJalnoliaApi.SetDemandProfile(global::TeltaLor.Domain.Models.SetDemandProfileRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetDemandProfile", new Type[] { typeof(global::TeltaLor.Domain.Models.SetDemandProfileRequest) });
                return (Task<global::TeltaLor.Domain.Models.Simple>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.ThermostatScheduleResponse> global::TeltaLor.Services.Api.IJalnoliaApi.GetThermostatSchedule(Guid thermostatId)
            {
                // The explicit form of GetThermostatSchedule. Its result type
                // ThermostatScheduleResponse must agree with the interface declaration, or the
                // cast fails.
                var arguments = new object[] { thermostatId };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetThermostatSchedule", new Type[] { typeof(Guid) });
                return (Task<global::TeltaLor.Domain.Models.ThermostatScheduleResponse>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<global::TeltaLor.Domain.Models.Simple> global::TeltaLor.Services.Api.IJalnoliaApi.SetThermostatSchedule(global::TeltaLor.Domain.Models.TstatSchedule schedule)
            {
                var arguments = new object[] { schedule };
                var func = requestBuilder.BuildRestResultFuncForMethod("SetThermostatSchedule", new Type[] { typeof(global::TeltaLor.Domain.Models.TstatSchedule) });
                return (Task<global::TeltaLor.Domain.Models.Simple>) func(Client, arguments);
            }

            
            /// <inheritdoc />
            Task<string> global::TeltaLor.Services.Api.IJalnoliaApi.HealthCheck()
            {
                // The explicit HealthCheck, reached through the interface. It returns the same
                // Task<string> as the public copy.
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("HealthCheck", new Type[] {  });
                return (Task<string>) func(Client, arguments);
            }
        }
    }
}
