using System.ComponentModel;
using System.Windows.Input;
using Sharpnado.TaskLoaderView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// A button whose command runs through Notifier; the loader shows instead of the text while
    /// the command runs or while ShowLoader is set.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaderButton : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(LoaderButton));
        /// <summary>
        /// Swaps the old command's notifier for the new one, so the loader follows only the bound
        /// command; a command that is not a TaskLoaderCommand adds no notifier.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LoaderButton), propertyChanged: OnCommandChanged);
        /// <summary>
        /// Either flag can show the loader, so setting ShowLoader re-evaluates both.
        /// </summary>
        public static readonly BindableProperty ShowLoaderProperty = BindableProperty.Create(nameof(ShowLoader), typeof(bool), typeof(LoaderButton), propertyChanged: (view, _, __) => ((LoaderButton)view).UpdateLoader());

        public LoaderButton()
        {
            InitializeComponent();
            // Subscribed once for the control's lifetime; the composite is never replaced, only
            // its children.
            Notifier.PropertyChanged += Notifier_PropertyChanged;
        }

        /// <summary>
        /// Holds the notifier of the current command, so one subscription follows every command
        /// the binding hands in.
        /// </summary>
        public CompositeTaskLoaderNotifier Notifier { get; } = new CompositeTaskLoaderNotifier();

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool ShowLoader
        {
            get => (bool)GetValue(ShowLoaderProperty);
            set => SetValue(ShowLoaderProperty, value);
        }

        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var notifier = ((LoaderButton)bindable).Notifier;
            if (oldValue is TaskLoaderCommand oldCommand) notifier.Remove(oldCommand.Notifier);
            if (newValue is TaskLoaderCommand newCommand) notifier.Add(newCommand.Notifier);
        }

        private void Notifier_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Notifier.ShowLoader)) UpdateLoader();
        }

        private void UpdateLoader()
        {
            // The text turns transparent rather than hidden, so the button keeps its size while
            // the loader shows.
            var showLoader = ShowLoader || Notifier.ShowLoader;
            Loader.IsVisible = Loader.IsRunning = showLoader;
            InnerButton.TextColor = showLoader ? Color.Transparent : Color.Default;
        }
    }
}
