/*
 * Each time the page appears, it sets up the loads list, resets the demand gauge and then redraws
 * the demand display from the bound view model. SetupGauge hooks the view model's TaskLoader once
 * per view model. On an error, that handler blanks the value cards. On a shown result, it calls
 * SetupDemandPointer again. SetupDemandPointer fills the demand card, moves and restyles the
 * gauge, and retitles the headers by UsageType. The isAnimatingCircularPoint flag stops a second
 * run from starting while one is still in progress.
 */
using TeltaLor.HCControls;
using TeltaLor.Interfaces.Services;
using TeltaLor.ViewModels.Entities;
using Syncfusion.XForms.ProgressBar;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppResources = TeltaLor.Resources.AppResource;

namespace TeltaLor.Views
{
    public partial class NowPage : ContentPageBase
    {
        /// <summary>
        /// Resolved in OnAppearing before the first SetupDemandPointer call, which uses it for its
        /// delay.
        /// </summary>
        IUIThread uiThread;

        ViewModels.NowPageViewModel _vm;

        /// <summary>
        /// Set for the whole of SetupDemandPointer, so a call arriving meanwhile returns at once
        /// and is dropped rather than queued.
        /// </summary>
        bool isAnimatingCircularPoint = false;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            SetupMajorLoadsTemplate();
            SetupGauge();

            uiThread = DependencyService.Resolve<IUIThread>();
            // Started without awaiting, so OnAppearing finishes before the pointer update does.
            _ = SetupDemandPointer();
        }

        protected override bool OnBackButtonPressed()
        {
            // Turns swipe-back off, then returns false so the default back handling still runs.
            Xamarin.Forms.Application.Current.SetSwipeBackNavigationEnabled(false);

            return false;
        }

        void SetupMajorLoadsTemplate()
        {
            // Later appearances keep the template already set.
            if (MajorLoadsList.ItemTemplate != null)
                return;

            MajorLoadsList.ItemTemplate = new DataTemplate(() =>
            {
                var card = new InformationCard();
                // Each card shows the item's Name as its label and its Value as its value.
                card.SetBinding(InformationCard.LabelProperty, nameof(MajorLoadViewModel.Name));
                card.SetBinding(InformationCard.ValueProperty, nameof(MajorLoadViewModel.Value));
                return card;
            });
        }

        void SetupGauge()
        {
            // Runs on every appearance, before the view-model check below, so the needle restarts
            // from zero.
            DemandGaugeNeedle.Value = 0;
            DemandGauge.RadiusFactor = 1;

            // The handler below is attached once per view model, not on every appearance.
            if (_vm == BindingContext) return;
            _vm = BindingContext as ViewModels.NowPageViewModel;
            if (_vm == null) return;

            _vm.TaskLoader.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName.Equals(nameof(Sharpnado.TaskLoaderView.TaskLoader.IsError)))
                {
                    if (_vm.TaskLoader.IsError)
                    {
                        // Error state shows "--" in every value card this page fills.
                        DemandCard.Value = "--";

                        UsageCard.Value = "--";

                        VoltageOneCard.Value = "--";
                        VoltageTwoCard.Value = "--";

                        GenerationCurrentCard.Value = "--";
                        GenerationDayToNowCard.Value = "--";
                    }
                }
                // Each result, including those the background sync brings, moves the needle again.
                if (e.PropertyName.Equals(nameof(Sharpnado.TaskLoaderView.TaskLoader.ShowResult)) && _vm.TaskLoader.ShowResult)
                    _ = SetupDemandPointer();
            };
        }

        async Task SetupDemandPointer()
        {
            if (isAnimatingCircularPoint)
                return;

            isAnimatingCircularPoint = true;

            // Demand is read only after this wait, so the value current at that point is the one
            // drawn.
            await uiThread.Delay(250);

            var demandFloat = _vm.Demand;

            DemandCard.CustomContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new Label
                    {
                        TextColor = Color.White,
                        Text = UnitFormatters.SimpleKW(demandFloat),
                    },
                    new Label
                    {
                        TextColor = Color.White,
                        FontAttributes = FontAttributes.Italic,
                        Text = (demandFloat/24).ToString("0.000", CultureInfo.InvariantCulture) +
                        $" kWh/hr \n({AppResources.Average.ToLower()})",
                    },
                }
            };

            // A zero or negative limit is overwritten with 1 on the view model itself, keeping the
            // division below finite.
            if (_vm.DemandKva <= 0)
                _vm.DemandKva = 1;

            // With DemandKva 5, a demand of 3 gives 60, while a demand of 7 gives 140, which is
            // capped to 100.
            var percentBar = demandFloat / _vm.DemandKva * 100f;
            DemandGaugeNeedle.Value = percentBar > 100 ? 100 : percentBar;

            _ = DemandGaugeNeedle.AnimateSpin(between: new int[] { 0, 90 });

            // Uses the uncapped demand, and equality already counts as reaching the limit.
            if (demandFloat >= _vm.DemandKva)
            {
                FlashingFrame.IsFlashing = true;

                DemandGauge.MajorTickStyle.Color = Color.Red;
                // Over the limit, the first range ends at 90 instead of 50, and the second pointer
                // is recoloured.
                DemandGauge.Scales[0].Ranges[0].EndValue = 90;
                DemandGauge.Scales[0].Pointers[1].Color = Color.FromHex("#d06e4a");
            }
            else
            {
                FlashingFrame.IsFlashing = false;

                DemandGauge.MajorTickStyle.Color = Color.White;
                DemandGauge.Scales[0].Ranges[0].EndValue = 50;
                DemandGauge.Scales[0].Pointers[1].Color = Color.FromHex("#6dc0c9");
            }

            // A null or unrecognised UsageType falls to the default case.
            switch (_vm.UsageType)
            {
                case "Import":
                    CurrentDemandHeader.Title = AppResources.CurrentImport;

                    WholeHomeSectionHeader.Title = AppResources.WholeHomeImports;
                    DemandCard.Label = AppResources.DayToNowImport;
                    UsageCard.Label = AppResources.ExportFromGrid;
                    break;
                case "Export":
                    CurrentDemandHeader.Title = AppResources.CurrentExport;

                    WholeHomeSectionHeader.Title = AppResources.WholeHomeExports;
                    DemandCard.Label = AppResources.DayToNowExport;
                    UsageCard.Label = AppResources.ExportToGrid;
                    break;
                case "Idle":
                    CurrentDemandHeader.Title = AppResources.Idle;

                    WholeHomeSectionHeader.Title = "0kW";
                    DemandCard.Label = AppResources.WholeHome;
                    UsageCard.Label = AppResources.Idle;
                    break;
                default:
                    CurrentDemandHeader.Title = "--";

                    WholeHomeSectionHeader.Title = "--";
                    DemandCard.Label = AppResources.WholeHome;
                    UsageCard.Label = "--";
                    break;
            }

            // Prefixes the raw UsageType, so "Import" gives "(Import) " followed by the resource
            // title, and null gives "() --".
            CurrentDemandHeader.Title = $"({_vm.UsageType}) {CurrentDemandHeader.Title}";

            // Cleared only at the end, after the awaited delay, so a later result can redraw the
            // display.
            isAnimatingCircularPoint = false;
        }
    }
}
