using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaLor.Navigation;
using TeltaLor.Utils;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// Base for page view models: property change notification, and the navigation calls that
    /// ContentPageBase makes when its page appears and disappears.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        protected readonly INavigationService NavigationService;

        protected ViewModelBase(INavigationService navigationService = null)
        {
            NavigationService = navigationService.Locate();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnNavigatedTo()
        {
        }

        public virtual void OnNavigatedFrom()
        {
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected void RaisePropertyChanged(string propertyName) => OnPropertyChanged(propertyName);

        /// <summary>
        /// Sets the field and notifies only when the value changes.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
