/*
 * Base for the entity view models, supplying the PropertyChanged event and the helper their
 * setters call.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TeltaLor.ViewModels.Entities
{
    public abstract class EntityViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name. The null-conditional invoke does
        /// nothing when there are no subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
