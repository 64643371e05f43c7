/*
 * Builds the shell in code: a flyout of grouped menu, version and logout rows, plus hidden routed
 * flyout items for each page.
 */
namespace TeltaLor
{
    using System;

    using Syncfusion.DataSource;
    using Syncfusion.ListView.XForms;

    using Xamarin.Forms;

    using TeltaLor.Markup.Extensions;
    using TeltaLor.ViewModels;
    using TeltaLor.Views;
    using TeltaLor.Views.Energy;
    using TeltaLor.Views.Scheduling;
    using TeltaLor.Views.Solar;
    using TeltaLor.Views.Thermal;

    public partial class AppShell : Xamarin.Forms.Shell
    {
        /// <summary>
        /// Set to this instance first in InitializeComponent, before FlyoutContent is assigned
        /// through it.
        /// </summary>
        private AppShell Shell;

        private SfListView NavigationMenu;

        private TapGestureRecognizer LogoutGestureRecognizer;

        private void InitializeComponent()
        {
            this.Shell = this;
            this.NavigationMenu = new SfListView();
            this.LogoutGestureRecognizer = new TapGestureRecognizer();

            var viewModel = new AppShellViewModel();
            this.SetDynamicResource(Xamarin.Forms.Shell.FlyoutBackgroundColorProperty, "BackgroundColor");
            this.BindingContext = viewModel;
            var grid = new Grid
                {
                    RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Star },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        }
                };
            Grid.SetRow(this.NavigationMenu, 0);
            NavigationMenu.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 20, 0, 0) : default(Thickness);
            this.NavigationMenu.AllowGroupExpandCollapse = true;
            this.NavigationMenu.ItemSpacing = new Thickness(0, 0, 0, 10);
            NavigationMenu.ItemTapped += this.NavigationMenu_OnItemTapped;
            this.NavigationMenu.SetBinding(SfListView.ItemsSourceProperty, new Binding { Path = "NavigationMenuItems" });
            this.NavigationMenu.SetBinding(
                SfListView.SelectedItemProperty,
                new Binding
                    {
                        Mode = BindingMode.TwoWay, 
                        Path = "Selected"
                    }
            );
            this.NavigationMenu.SelectionChanging += this.NavigationMenu_OnSelectionChanging;
            var dataSource = new DataSource();
            dataSource.GroupDescriptors.Add(new GroupDescriptor { PropertyName = "Group" });
            dataSource.SortDescriptors.Add(
                new SortDescriptor { PropertyName = "SortOrder", Direction = ListSortDirection.Ascending }
            );
            this.NavigationMenu.DataSource = dataSource;
            this.NavigationMenu.GroupHeaderTemplate = new DataTemplate(
                () => new GroupHeaderTemplateLoader { parentValues = new object[] { this.NavigationMenu, this } }.LoadDataTemplate()
            );
            this.NavigationMenu.SelectedItemTemplate = new DataTemplate(
                () => new SelectedItemTemplateLoader { parentValues = new object[] { this.NavigationMenu, this } }.LoadDataTemplate()
            );
            this.NavigationMenu.ItemTemplate = this.CreateFlyoutMenuItemTemplate();
            grid.Children.Add(this.NavigationMenu);
            var versionStack = new StackLayout
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    HorizontalOptions = LayoutOptions.End
                };
            Grid.SetRow(versionStack, 1);
            var versionLabel = new Label { TextColor = Color.Gray };
            versionLabel.SetBinding(Label.TextProperty, new Binding { StringFormat = "Version: {0}", Path = "CurrentVersion" });
            versionStack.Children.Add(versionLabel);
            grid.Children.Add(versionStack);
            var logoutStack = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 20),
                    Orientation = StackOrientation.Horizontal
                };
            Grid.SetRow(logoutStack, 2);
            LogoutGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Path = "LogoutCommand" });
            logoutStack.GestureRecognizers.Add(LogoutGestureRecognizer);
            var logoutIconSource = new FontImageSource
                {
                    FontFamily = (OnPlatform<string>)this.FindResource("FontAwesome5ProLight"),
                    Glyph = "\uF08B",
                    Size = 15
                };
            logoutIconSource.SetDynamicResource(FontImageSource.ColorProperty, "MenuItemTextColor");
            logoutStack.Children.Add(
                new Image
                    {
                        Margin = (Thickness)this.FindResource("MenuItemIconMargin"),
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 25,
                        Source = logoutIconSource
                    });
            var logoutLabel = new Label
                {
                    Text = (string)new TranslateExtension { Format = "u", Text = "Logout" }.ProvideValue(null),
                    VerticalOptions = LayoutOptions.Center
                };
            logoutLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuItemLabel");
            logoutStack.Children.Add(logoutLabel);
            grid.Children.Add(logoutStack);
            this.Shell.FlyoutContent = grid;

            var nowItem = new FlyoutItem { Title = "Now", FlyoutItemIsVisible = false };
            nowItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(NowPage)), Route = "NowPage" });
            this.Items.Add(nowItem);

            var controlItem = new FlyoutItem { Title = "Control", FlyoutItemIsVisible = false };
            controlItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(ControlPage)), Route = "ControlPage" });
            this.Items.Add(controlItem);

            var costingItem = new FlyoutItem { Title = "Costing", FlyoutItemIsVisible = false };
            costingItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(CostingPage)), Route = "CostingPage" });
            this.Items.Add(costingItem);

            var energyItem = new FlyoutItem { Title = "Energy", FlyoutItemIsVisible = false };
            energyItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(EnergyPage)), Route = "EnergyPage" });
            this.Items.Add(energyItem);

            var thermalItem = new FlyoutItem { Title = "Thermal", FlyoutItemIsVisible = false };
            thermalItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(ThermalPage)), Route = "ThermalPage" });
            this.Items.Add(thermalItem);

            var solarItem = new FlyoutItem { Title = "Solar", FlyoutItemIsVisible = false };
            solarItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(SolarPage)), Route = "SolarPage" });
            this.Items.Add(solarItem);

            var notificationsItem = new FlyoutItem { Title = "Notifications", FlyoutItemIsVisible = false };
            notificationsItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(NotificationsPage)), Route = "NotificationsPage" });
            this.Items.Add(notificationsItem);

            var schedulingItem = new FlyoutItem { Title = "Scheduling", FlyoutItemIsVisible = false };
            schedulingItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(SchedulingPage)), Route = "SchedulingPage" });
            this.Items.Add(schedulingItem);

            var thermostatSchedulesItem = new FlyoutItem { Title = "ThermostatSchedules", FlyoutItemIsVisible = false };
            thermostatSchedulesItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(ThermostatSchedulesPage)), Route = "ThermostatSchedulesPage" });
            this.Items.Add(thermostatSchedulesItem);

            var demandLimitsItem = new FlyoutItem { Title = "Demand Limits", FlyoutItemIsVisible = false };
            demandLimitsItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(DemandLimitsPage)), Route = "DemandLimitsPage" });
            this.Items.Add(demandLimitsItem);

            var demandPrioritiesItem = new FlyoutItem { Title = "Demand Priorities", FlyoutItemIsVisible = false };
            demandPrioritiesItem.Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(DemandPrioritiesPage)), Route = "DemandPrioritiesPage" });
            this.Items.Add(demandPrioritiesItem);
        }
    }
}
