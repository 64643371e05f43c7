/*
 * Loads one thermostat's normal and vacation schedules for a page and uploads edited schedules.
 * The constructor starts the load through Loader.Load(Initialize), which fetches the schedule and
 * hydrates the page. Refresh fetches again through Loader.PerformRefresh with the last argument
 * set to true instead of false. Hydrate keeps the latest response in scheduleResponse, and uploads
 * take the thermostat's identity fields from it. After a successful upload, the cached value for
 * that thermostat is invalidated.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Fusillade;
using TeltaLor.Controls;
using TeltaLor.Domain.Models;
using TeltaLor.Services;
using TeltaLor.Utils;
using MvvmHelpers.Commands;

namespace TeltaLor.ViewModels.Scheduling
{
    public class ThermostatSchedulesPageViewModel : HydratedViewModel<TstatSchedule, ThermostatScheduleResponse>
    {
        readonly Guid thermostatId;
        readonly IDialogsService dialogsService;
        readonly IThermostatService thermostatService;

        ThermostatScheduleData normalScheduleData;
        ThermostatScheduleData vacationScheduleData;
        string title;

        /// <summary>
        /// Last response passed to Hydrate. It stays null until a load has hydrated it.
        /// </summary>
        ThermostatScheduleResponse scheduleResponse;

        public ThermostatScheduleData NormalScheduleData
        {
            get => normalScheduleData;
            private set => SetProperty(ref normalScheduleData, value);
        }

        public ThermostatScheduleData VacationScheduleData
        {
            get => vacationScheduleData;
            private set => SetProperty(ref vacationScheduleData, value);
        }

        public string Title
        {
            get => title;
            private set => SetProperty(ref title, value);
        }

        public ThermostatSchedulesPageViewModel(
            Guid thermostatId,
            IThermostatService thermostatService = null,
            IDialogsService dialogsService = null
        )
        {
            this.thermostatId = thermostatId;
            this.dialogsService = dialogsService.Locate();
            this.thermostatService = thermostatService.Locate();
            Loader.Load(Initialize);
        }

        protected override async Task<TstatSchedule> Initialize(bool isRefreshing)
        {
            // Initialize and Refresh differ only in the final boolean passed to
            // GetThermostatSchedule: false here, true in Refresh.
            var result = await thermostatService.GetThermostatSchedule(thermostatId, Priority.UserInitiated, false);

            // Hydration happens before the failure check, so a response with Success false still
            // goes to SafeHydrate before the exception is thrown.
            SafeHydrate(result, Hydrate);

            // A null result does not throw here. The method then returns null through the
            // null-conditional below.
            if (result != null && !result.Success)
            {
                throw new Exception(result.Message);
            }

            return result?.TStatSchedule;
        }

        /// <summary>
        /// A null payload, or one with no TStatSchedule, counts as empty.
        /// </summary>
        protected override bool CheckPayloadIsEmpty(ThermostatScheduleResponse payload) => payload?.TStatSchedule == null;

        public override async Task Refresh()
        {
            // The refreshed response goes through SafeHydrate just like the initial load, so the
            // page and scheduleResponse are updated together.
            SafeHydrate(await Loader.PerformRefresh(thermostatService.GetThermostatSchedule(thermostatId, Priority.UserInitiated, true)), Hydrate);
        }

        void Hydrate(ThermostatScheduleResponse response)
        {
            scheduleResponse = response;

            // Schedule values come from the response's TStatSchedule. The change metadata comes
            // from top-level fields of the response.
            NormalScheduleData = new ThermostatScheduleData
            {
                Schedule = response.TStatSchedule.Normal,
                ChangedBy = response.NormalChangedBy,
                ChangedOn = response.NormalChangedOn
            };

            VacationScheduleData = new ThermostatScheduleData
            {
                Schedule = response.TStatSchedule.Vacation,
                ChangedBy = response.NormalChangedBy,
                ChangedOn = response.NormalChangedOn
            };

            Title = response.TStatSchedule.Name;
        }

        /// <summary>
        /// Each read of the property creates a new AsyncCommand.
        /// </summary>
        public ICommand UploadCommand => new AsyncCommand<UploadThermostatsRequest>(UploadThermostatSchedule);

        async Task UploadThermostatSchedule(UploadThermostatsRequest uploadRequest)
        {
            // This needs a completed load, because scheduleResponse stays null until Hydrate has run.
            TstatSchedule loadedSchedule = scheduleResponse.TStatSchedule;

            // Identity fields (thermostat, gateway, name and conversion support) are copied from
            // the loaded schedule. Only Normal and Vacation come from the upload request.
            var request = new TstatSchedule
            {
                TstatGuid = loadedSchedule.TstatGuid,
                ConversionSupported = loadedSchedule.ConversionSupported,
                GatewayGuid = loadedSchedule.GatewayGuid,
                Name = loadedSchedule.Name,
                Normal = uploadRequest.Normal,
                Vacation = uploadRequest.Vacation
            };

            var result = await thermostatService.SetThermostatSchedule(request);

            if (result.Success)
            {
                dialogsService.ShowSuccessToast(result.Message);
                // Invalidation runs only on success, keyed by the thermostat guid, after the
                // success toast is shown.
                await thermostatService.InvalidateCachedValue(loadedSchedule.TstatGuid);
                return;
            }

            // On failure the service message is shown as an error and the cache is left alone.
            dialogsService.ShowErrorToast(result.Message);
        }
    }
}
