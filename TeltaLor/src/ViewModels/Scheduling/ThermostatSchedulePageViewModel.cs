/*
 * Turns a thermostat schedule into rows of tappable blocks and lets the user adjust the heat and
 * cool setpoints of a tapped block. Assigning Data starts a load through Initialize, which
 * hydrates Days by mapping each day's entries into blocks managed by a ScheduleRowManager. Each
 * manager's SectionTapped event sets Selected and IsSectionSelected, and the temperature commands
 * then change that block within 60 to 90. The commands never bring the cool-to-heat gap below 3.
 * CloseControlSettings refreshes the block and then clears the selection.
 */
using TeltaLor.ViewModels.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using MvvmHelpers.Commands;
using System.Windows.Input;
using Xamarin.Essentials;
using TeltaLor.Domain.Models;
using TeltaLor.Controls.Scheduling;
using TeltaLor.Utils;

namespace TeltaLor.ViewModels.Scheduling
{
    public class ThermostatSchedulePageViewModel : HydratedViewModel<ThermostatScheduleData>  
    {
        /// <summary>
        /// Positions are startHour times two, so 48 ticks cover 24 hours at two ticks per hour.
        /// </summary>
        private readonly int numberOfTicks = 48;
        /// <summary>
        /// The same spacing is passed to each row manager and used as every block's tab width.
        /// </summary>
        private readonly float tickDistance = 50;
        
        private ThermostatScheduleData data;
        private ScheduleBlock selected;
        private List<ScheduleRow> days;
        private bool isSectionSelected;

        public ScheduleBlock Selected
        {
            get => selected;
            set
            {
                if (Equals(selected, value))
                {
                    return;
                }
                selected = value;
                RaisePropertyChanged(nameof(Selected));
            }
        }

        public List<ScheduleRow> Days
        {
            get => days;
            set
            {
                if (Equals(Days, value))
                {
                    return;
                }
                days = value;
                // ScheduleVisible is derived from Days, so its binding must be notified as well.
                RaisePropertyChanged(nameof(ScheduleVisible));
                RaisePropertyChanged(nameof(Days));
            }
        }

        public bool IsSectionSelected
        {
            get => isSectionSelected;
            set
            {
                if (isSectionSelected == value)
                {
                    return;
                }
                isSectionSelected = value;
                RaisePropertyChanged(nameof(IsSectionSelected));
            }
        }

        public ThermostatScheduleData Data
        {
            get => data;
            set
            {
                if (Equals(data, value))
                {
                    return;
                }

                data = value;

                RaisePropertyChanged(nameof(Data));
                // A new Data instance triggers a reload that rebuilds Days; assigning an equal
                // value does nothing because of the check above.
                Loader.Load(Initialize);
            }
        }

        /// <summary>
        /// False when Days is null or empty.
        /// </summary>
        public bool ScheduleVisible => Days?.Any() ?? false;

        /// <summary>
        /// Each read of a command property creates a new Command instance.
        /// </summary>
        public ICommand CloseControlSettingsCommand => new Command(async () => await CloseControlSettings());

        public ICommand IncreaseHeatTempCommand => new Command(async () => await IncreaseHeatTemp());

        public ICommand DecreaseHeatTempCommand => new Command(async () => await DecreaseHeatTemp());

        public ICommand IncreaseCoolTempCommand => new Command(async () => await IncreaseCoolTemp());

        public ICommand DecreaseCoolTempCommand => new Command(async () => await DecreaseCoolTemp());

        protected override async Task<ThermostatScheduleData> Initialize(bool isRefreshing)
        {
            SafeHydrate(Data, Hydrate);
            // When Data is null, null == false is false, so null is returned. A Success of false
            // surfaces Data.Message as an exception.
            return Data?.Success == false ?
                throw new Exception(Data.Message) :
                await Task.FromResult(Data);
        }

        public void Hydrate(ThermostatScheduleData thermostatScheduleData)
        {
            // A null argument falls back to the current Data, so Hydrate(null) rebuilds from
            // whatever is loaded.
            if (thermostatScheduleData == null)
            {
                thermostatScheduleData = Data;
            }
            
            Days = MapTstatScheduleEntryToDays(thermostatScheduleData?.Schedule);
        }

        public override async Task Refresh()
        {
            // The refreshed result is hydrated again, so Days reflects the data returned by the
            // refresh.
            var data = await Loader.PerformRefresh(Initialize(true));
            SafeHydrate(data, Hydrate);
        }

        private async Task CloseControlSettings()
        {
             // This runs before Selected is cleared, because afterwards there is no block to
             // notify.
             Selected?.Refresh?.Invoke(this, EventArgs.Empty);
             IsSectionSelected = false;
             Selected = null;
             await Task.FromResult(true);
        }

        private async Task IncreaseCoolTemp()
        {
            // Each command assumes a block was tapped first, so Selected must not be null.
            if (Selected.CoolTemp + 1 <= 90) Selected.CoolTemp += 1;
            await Task.FromResult(true);
        }

        private async Task DecreaseCoolTemp()
        {
            // For example, with heat 70 and cool 74 the gap is 4, so cool drops to 73. At a gap of
            // 3, the next press does nothing.
            if (Selected.CoolTemp - 1 >= 60 && Selected.CoolTemp - Selected.HeatTemp > 3) Selected.CoolTemp -= 1;
            await Task.FromResult(true);
        }

        private async Task DecreaseHeatTemp()
        {
            // Lowering heat only widens the gap to cool, so only the lower bound is checked.
            if (Selected.HeatTemp - 1 >= 60) Selected.HeatTemp -= 1;
            await Task.FromResult(true);
        }

        private async Task IncreaseHeatTemp()
        {
            // For example, with heat 70 and cool 74 the check 74 <= 74 passes and heat becomes 71.
            // The next press needs 75 <= 74 and stops.
            if (Selected.HeatTemp + 1 <= 90 && Selected.HeatTemp + 4 <= Selected.CoolTemp) Selected.HeatTemp += 1;
            await Task.FromResult(true);
        }

        private int ConvertValueToPosition(double value)
        {
            // The cast truncates: 6.5 gives 13, and 6.75 also gives 13.
            return (int)(value * 2);
        }

        private List<ScheduleRow> MapTstatScheduleEntryToDays(TstatScheduleEntry[][] schedule)
        {
            try
            {
                var weekSchedule = new List<ScheduleRow>();

                for (int i = 0; i < schedule.Length; i++)
                {
                    var day = schedule[i];
                    // Each day gets its own manager, subscribed so that taps in any row reach
                    // SectionTapped.
                    var manager = new ScheduleRowManager(tickDistance, numberOfTicks);
                    manager.SectionTapped += SectionTapped;

                    for (int p = 0; p < day.Length; p++)
                    {
                        var section = day[p];
                        // The style is chosen by the block's index within its day, so the p-th
                        // block of every day shares colors and icon.
                        var styles = DefaultScheduleBlockStyles.Default[p];
                        var block = new ScheduleBlock(
                            new ScheduleBlockConfiguration
                            {
                                Height = 100,
                                NumberOfTicks = numberOfTicks,
                                Position = ConvertValueToPosition(section.startHour),
                                SectionColor = styles.SectionColor,
                                IconPath = styles.IconPath,
                                TabColor = styles.TabColor,
                                TabWidth = tickDistance,
                            })
                        {
                            CoolTemp = section.coolTemp,
                            HeatTemp = section.heatTemp,
                        };

                        manager.AddBlock(block);
                    }

                    // The first row sits flush and every later row is offset by 50.
                    var margin = i == 0 ? 0 : 50;
                    // A two-entry schedule takes two-day labels; any other length takes seven-day
                    // labels indexed by row.
                    var scheduleRow = new ScheduleRow(schedule.Length == 2 ?
                        DefaultScheduleBlockStyles.TwoDayLabels[i] :
                        DefaultScheduleBlockStyles.SevenDayLabels[i], manager, i, margin);

                    weekSchedule.Add(scheduleRow);
                }
                return weekSchedule;
            }
            catch(Exception)
            {
                // Any mapping failure marks Data as failed and rethrows only the message, so
                // callers see a uniform error.
                this.Data.Success = false;
                this.Data.Message = "There was a problem retrieving this thermostat schedule";
                throw new Exception(this.Data.Message);
            }
        }

        private void SectionTapped(object sender, EventArgs e)
        {
            // The sender is the tapped block; a sender of any other type makes the cast throw.
            Selected = (ScheduleBlock) sender;
            IsSectionSelected = true;
        }
    }
}
