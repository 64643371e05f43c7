/*
 * Drives a landscape page that edits a thermostat's normal and vacation schedules and uploads
 * them. Navigation query attributes supply the thermostat id used to create the page view model.
 * The Upload button reads the day rows from both schedule controls' view models and converts each
 * into a jagged array of day entries. Both arrays then go to the page view model's upload command
 * in one request.
 */
using TeltaLor.Controls.Scheduling;
using TeltaLor.Domain.Models;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Scheduling;
using System;
using System.Collections.Generic;
using System.Web;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThermostatSchedulesPage : ForcedLandscapePage, IQueryAttributable
    {
        public ThermostatSchedulesPage()
        {
            InitializeComponent();
        }

        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            // If the decoded id does not parse, TryParse leaves id as Guid.Empty, and the view
            // model is still created with that value.
            Guid.TryParse(HttpUtility.UrlDecode(query["id"]), out Guid id);
            BindingContext = new ThermostatSchedulesPageViewModel(id, null, null);
        }

        void Upload_Clicked(object sender, EventArgs e)
        {
            TstatScheduleEntry[][] normalSchedule = null;
            TstatScheduleEntry[][] vactionSchedule = null;

            if (NormalSchedule.BindingContext is ThermostatSchedulePageViewModel normalScheduleViewModel)
            {
                normalSchedule = ConvertScheduleRowsToTStatEntry(normalScheduleViewModel.Days);
            }

            if (VacationSchedule.BindingContext is ThermostatSchedulePageViewModel vacationScheduleViewModel)
            {
                vactionSchedule = ConvertScheduleRowsToTStatEntry(vacationScheduleViewModel.Days);
            }

            if (BindingContext is ThermostatSchedulesPageViewModel schedulesPageModel)
            {
                // Upload goes ahead only when both schedules converted; a missing view model or a
                // null Days list on either side cancels it with no message.
                if (normalSchedule == null || vactionSchedule == null)
                    return;

                schedulesPageModel.UploadCommand?.Execute(new UploadThermostatsRequest
                {
                    Normal = normalSchedule,
                    Vacation = vactionSchedule
                });
            }
        }

        private TstatScheduleEntry[][] ConvertScheduleRowsToTStatEntry(List<ScheduleRow> scheduleDays)
        {
            if (scheduleDays == null)
                return null;

            // One inner array per day row, kept in the same order as the Days list.
            var tstatScheduleDays = new TstatScheduleEntry[scheduleDays.Count][];

            for (var rowIndex = 0; rowIndex < scheduleDays.Count; rowIndex++)
            {
                var dayRow = scheduleDays[rowIndex];

                // Each day holds at most five entries, and any slot past the row's block count
                // stays null.
                var tStatTableRow = new TstatScheduleEntry[5];
                var blocks = dayRow.Manager.Blocks;
                for (var blockIndex = 0; blockIndex < blocks.Count; blockIndex++)
                {
                    var block = blocks[blockIndex];

                    //Blocks are only filled based on actually being required, so entries may be null for
                    //columns that are unused. startHour/endHour map to the [Block]Start properties in the
                    //thermostat, which has no hour 24. Thus, if this block is the last one, the endHour
                    //is 24 (i.e. 12:00am the next day.)
                    //Otherwise, we read the start time of the next block and use that as the end time.
                    var scheduleEntry = new TstatScheduleEntry
                    {
                        coolTemp = block.CoolTemp,
                        endHour =
                            blockIndex != blocks.Count - 1 ? ConvertPostionToValue(blocks[blockIndex + 1].Position) : 24,
                        heatTemp = block.HeatTemp,
                        startHour = ConvertPostionToValue(block.Position)
                    };

                    // Blocks go into columns in list order, so each block's start time is the next
                    // block's end time.
                    tStatTableRow[blockIndex] = scheduleEntry;
                }

                tstatScheduleDays[rowIndex] = tStatTableRow;
            }

            return tstatScheduleDays;
        }

        /// <summary>
        /// A position counts half-hour steps, so position 13 gives 6.5, which is 6:30.
        /// </summary>
        double ConvertPostionToValue(int position)
        {
            return position / 2d;
        }
    }
}
