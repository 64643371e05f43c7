/*
 * Presents the server's control settings as editable values and sends the user's changes back.
 * Hydrate copies a ControlPage into the properties and keeps the page in serverPage for
 * comparison. Any change to the selected schedule, the override duration or a thermostat calls
 * KeepChanges. KeepChanges compares the current values with serverPage and stores a snapshot in
 * the static cache, or clears it when nothing differs. Hydrate puts the cached edits back on top
 * of the server values. ApplyChanges and CancelOverride send their requests and then refresh.
 * SetDemandControl sends only the demand control switch.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Fusillade;
using Sharpnado.TaskLoaderView;
using TeltaLor.Authentication;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// The control page's thermostats: demand control, the active schedule, the override duration
    /// and each thermostat's mode and set points, as the server's control settings give them.
    /// Apply changes sends the edited thermostats; edits not applied yet are kept in a
    /// ThermostatsControlPageInMemoryCache, so a refresh (or a new page) shows them again until the
    /// server's settings match them.
    /// </summary>
    public class ThermostatsControlPageViewModel : HydratedViewModel<ControlPage>
    {
        /// <summary>
        /// The cache is static, so a new instance of the page picks up edits made on an earlier
        /// one. Null means there are no pending edits.
        /// </summary>
        static ThermostatsControlPageInMemoryCache cache;

        readonly IControlService controlService;
        readonly IDialogsService dialogsService;

        /// <summary>
        /// This is the last page the server returned, and every check for edits compares against
        /// it. Until the first load it is null, and then KeepChanges, ApplyChanges and
        /// SetDemandControl do nothing.
        /// </summary>
        ControlPage serverPage;
        /// <summary>
        /// While this is true, the setters Hydrate calls don't snapshot a half-built page into the
        /// cache.
        /// </summary>
        bool hydrating;
        /// <summary>
        /// This is the demand control value the server last confirmed. A failed update puts the
        /// switch back to it.
        /// </summary>
        bool demandControlOnServer;
        bool isDemandControlEnabled;
        /// <summary>
        /// The arrays start out empty rather than null, so IndexOf and ElementAtOrDefault work
        /// before the first load.
        /// </summary>
        string[] schedules = new string[0];
        string[] overrideDurations = new string[0];
        /// <summary>
        /// An index of -1 means nothing is selected, and ElementAtOrDefault then gives null.
        /// </summary>
        int selectedScheduleIndex = -1;
        int selectedOverrideDurationIndex = -1;
        ObservableCollection<ThermostatViewModel> thermostats = new ObservableCollection<ThermostatViewModel>();

        public ThermostatsControlPageViewModel() : this(null)
        {
        }

        public ThermostatsControlPageViewModel(IControlService controlService = null, IDialogsService dialogsService = null, IAuthenticationService authenticationService = null)
        {
            this.controlService = controlService.Locate();
            this.dialogsService = dialogsService.Locate();
            // The kept edits belong to the signed-in user.
            authenticationService.Locate()?.LoggedIn.Where(loggedIn => !loggedIn).Subscribe(_ => cache = null);
            ApplyChangesCommand = new TaskLoaderCommand(ApplyChanges);
            Loader.Load(Initialize);
        }

        public string SchedulingPopupKey => "SchedulingPopup";
        public string ThermostatsPopupKey => "ThermostatsPopup";

        public TaskLoaderCommand ApplyChangesCommand { get; }

        public bool IsDemandControlEnabled
        {
            get => isDemandControlEnabled;
            set => SetProperty(ref isDemandControlEnabled, value);
        }

        public string[] Schedules
        {
            get => schedules;
            private set => SetProperty(ref schedules, value);
        }

        public string[] OverrideDurations
        {
            get => overrideDurations;
            private set => SetProperty(ref overrideDurations, value);
        }

        public int SelectedScheduleIndex
        {
            get => selectedScheduleIndex;
            set
            {
                // KeepChanges runs only when SetProperty reports a real change, so setting the
                // same index again does nothing.
                if (SetProperty(ref selectedScheduleIndex, value)) KeepChanges();
            }
        }

        public int SelectedOverrideDurationIndex
        {
            get => selectedOverrideDurationIndex;
            set
            {
                if (SetProperty(ref selectedOverrideDurationIndex, value)) KeepChanges();
            }
        }

        public ObservableCollection<ThermostatViewModel> Thermostats
        {
            get => thermostats;
            private set
            {
                // AnyThermostats is computed, so its change is raised by hand whenever the
                // collection is replaced.
                if (SetProperty(ref thermostats, value)) OnPropertyChanged(nameof(AnyThermostats));
            }
        }

        public bool AnyThermostats => Thermostats.Any();

        /// <summary>
        /// An index of -1 or one past the end gives null. IsScheduleEdited then sees that null as
        /// different from a non-null active schedule.
        /// </summary>
        string SelectedSchedule => Schedules.ElementAtOrDefault(SelectedScheduleIndex);
        string SelectedOverrideDuration => OverrideDurations.ElementAtOrDefault(SelectedOverrideDurationIndex);

        protected override async Task<ControlPage> Initialize(bool isRefreshing)
        {
            var page = await controlService.GetControlSettings(Priority.UserInitiated, isRefreshing);
            // A null page is returned without hydrating. A failed page throws, so the loader shows
            // its message.
            if (page != null && !page.Success) throw new Exception(page.Message);
            if (page != null) Hydrate(page);
            return page;
        }

        public override async Task Refresh()
        {
            // The refreshed page goes through the same Hydrate as the first load, by way of
            // SafeHydrate.
            var page = await Loader.PerformRefresh<ControlPage>(controlService.GetControlSettings(Priority.UserInitiated, true));
            SafeHydrate(page, Hydrate);
        }

        /// <summary>
        /// Sends demand control for the site's gateway when it differs from the server's; a
        /// failure puts the switch back. Only a value the bound switch gave IsDemandControlEnabled
        /// counts: the switch also reports the values it shows while it has no binding context.
        /// </summary>
        public async Task SetDemandControl(bool enabled)
        {
            // Nothing is sent when the gateway is unknown or when the value doesn't match the
            // property. Nothing is sent either when the value already equals the server's, as when
            // Hydrate sets the switch to the server value.
            if (serverPage?.GatewayGuid == null || enabled != IsDemandControlEnabled || enabled == demandControlOnServer) return;
            Simple result;
            try
            {
                result = await controlService.SetDemandControl(serverPage.GatewayGuid.Value, enabled);
            }
            catch (Exception)
            {
                // A thrown call is treated as a failed result with the update-failed message, so
                // the switch reverts and a toast appears.
                result = new Simple { Success = false, Message = AppResource.UpdateFailed };
            }

            // A null result also reverts the switch, but ShowResult shows no toast for it.
            if (result?.Success == true) demandControlOnServer = enabled;
            else IsDemandControlEnabled = demandControlOnServer;
            ShowResult(result);
        }

        void Hydrate(ControlPage page)
        {
            hydrating = true;
            // serverPage is replaced first, so the comparisons made by KeepChanges at the end of
            // Hydrate use the new page.
            serverPage = page;
            demandControlOnServer = page.IsDemandControlEnabled;
            IsDemandControlEnabled = page.IsDemandControlEnabled;
            Schedules = page.Schedules ?? new string[0];
            OverrideDurations = page.OverrideDurations ?? new string[0];
            // The cache is read once, so the selections and the thermostat edits all come from the
            // same snapshot.
            var kept = cache;
            // Kept edits take priority over the server. Without them, the server's active schedule
            // is looked up: with Schedules {"A","B"} and "B" active the index is 1, and a schedule
            // not in the list gives -1.
            SelectedScheduleIndex = kept?.SelectedScheduleIndex ?? Array.IndexOf(Schedules, page.ActiveSchedule);
            SelectedOverrideDurationIndex = kept?.SelectedOverrideDurationIndex ?? Array.IndexOf(OverrideDurations, page.OverrideDuration);
            // Each server thermostat is wrapped by Track, which puts back that thermostat's kept
            // edits.
            Thermostats = new ObservableCollection<ThermostatViewModel>((page.Tstats ?? new Tstat[0]).Select(tstat => Track(tstat, kept)));
            hydrating = false;
            // Drops the kept edits once the server shows them.
            KeepChanges();
        }

        ThermostatViewModel Track(Tstat tstat, ThermostatsControlPageInMemoryCache kept)
        {
            var thermostat = new ThermostatViewModel(tstat);
            // Kept edits are matched by Guid. A thermostat with no kept entry starts from its
            // server values.
            var edited = kept?.Thermostats.FirstOrDefault(t => t.Id == tstat.Guid);
            if (edited != null)
            {
                // Only the mode and the two set points are restored; everything else comes from
                // the server.
                thermostat.Mode = edited.Mode;
                thermostat.CoolTemperature = edited.CoolTemperature;
                thermostat.HeatTemperature = edited.HeatTemperature;
            }

            thermostat.CancelOverrideCommand = new TaskLoaderCommand(() => CancelOverride(thermostat));
            // The handler is attached after the edits are restored, so restoring them fires
            // nothing. After that, any property change reruns KeepChanges.
            thermostat.PropertyChanged += (sender, e) => KeepChanges();
            return thermostat;
        }

        void KeepChanges()
        {
            if (hydrating || serverPage == null) return;
            // A new snapshot of the whole page replaces the cache whenever anything differs from
            // the server.
            cache = Thermostats.Any(IsEdited) || IsScheduleEdited() ? new ThermostatsControlPageInMemoryCache(this) : null;
        }

        bool IsScheduleEdited() => SelectedSchedule != serverPage.ActiveSchedule || SelectedOverrideDuration != serverPage.OverrideDuration;

        bool IsEdited(ThermostatViewModel thermostat)
        {
            // A thermostat missing from the server page never counts as edited.
            var tstat = serverPage.Tstats?.FirstOrDefault(t => t.Guid == thermostat.Id);
            if (tstat == null) return false;
            // The server's mode is parsed without regard to case. Text that doesn't parse leaves
            // mode at the enum's default value, and that default is what gets compared.
            Enum.TryParse(tstat.Mode, true, out ThermostatMode mode);
            return mode != thermostat.Mode || tstat.CoolTemp != thermostat.CoolTemperature || tstat.HeatTemp != thermostat.HeatTemperature;
        }

        /// <summary>
        /// Sends each edited thermostat (every thermostat when only the schedule or the override
        /// duration changed) with the chosen schedule and override duration, then reloads.
        /// </summary>
        async Task ApplyChanges()
        {
            if (serverPage == null) return;
            var edited = Thermostats.Where(IsEdited).ToList();
            // The schedule and override duration travel inside each thermostat's settings. So a
            // change to only those is sent through every thermostat.
            if (edited.Count == 0 && IsScheduleEdited()) edited = Thermostats.ToList();
            // Thermostats missing either set point are left out, and if none remain nothing is
            // sent and no toast appears.
            edited = edited.Where(t => t.CoolTemperature.HasValue && t.HeatTemperature.HasValue).ToList();
            if (edited.Count == 0) return;

            Simple result = null;
            try
            {
                foreach (var thermostat in edited)
                {
                    result = await controlService.UpdateThermostatSettings(thermostat.ToSettings(SelectedSchedule, SelectedOverrideDuration));
                    // Sending stops at the first failure. Thermostats sent before it stay updated,
                    // and the toast shows the failing result.
                    if (result?.Success != true) break;
                }
            }
            catch (Exception)
            {
                result = new Simple { Success = false, Message = AppResource.UpdateFailed };
            }

            ShowResult(result);
            if (result?.Success == true)
            {
                // The cache is cleared before the refresh, so Hydrate shows the server's new
                // values rather than the old kept edits.
                cache = null;
                await Refresh();
            }
        }

        async Task CancelOverride(ThermostatViewModel thermostat)
        {
            Simple result;
            try
            {
                result = await controlService.CancelThermostatOverride(thermostat.Id);
            }
            catch (Exception)
            {
                // An exception is handled like a null result: both lead to the error toast below.
                result = null;
            }

            if (result?.Success != true)
            {
                dialogsService.ShowErrorToast(AppResource.ThermostatOverrideCancelError);
                return;
            }

            dialogsService.ShowSuccessToast(AppResource.ThermostatOverrideCancelled);
            // Only this thermostat's kept edits are dropped, so the refresh shows its server state
            // while other pending edits survive.
            cache?.Thermostats.RemoveAll(t => t.Id == thermostat.Id);
            await Refresh();
        }

        void ShowResult(Simple result)
        {
            // A null result shows no toast.
            if (result == null) return;
            // A copy goes to the toast, with a null message replaced by an empty string.
            dialogsService.ShowResultToast(new Simple { Success = result.Success, Message = result.Message ?? string.Empty });
        }
    }
}
