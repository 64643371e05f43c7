/*
 * Holds the bindable state of one flyout menu entry: its key, title, icon, target, group, sort
 * order and its enabled, visible and navigating flags. Each setter compares the new value with the
 * stored one, strings ordinally, and raises PropertyChanged only when they differ. The property
 * name comes from CallerMemberName. IsEnabled can be changed from outside only through
 * SetIsEnabled, which uses the same change check.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using TeltaLor.Annotations;
using TeltaLor.Navigation;

namespace TeltaLor.ViewModels
{
    public class FlyoutItemViewModel : INotifyPropertyChanged
    {
        private string key;
        private string title;
        private string icon;
        private string target;
        /// <summary>
        /// A new item starts enabled and visible, and it sits in the standard group unless Group is
        /// set.
        /// </summary>
        private bool isEnabled = true;
        private string group = NavigationMenuItemKeys.Groups.Standard;
        private int sortOrder;
        private bool navigatingTo;
        private bool isVisible = true;

        public string Key
        {
            get => key;
            set
            {
                // Ordinal comparison makes "Home" and "home" count as different values, so
                // switching between them notifies, while null to null does not.
                if (string.Equals(key, value, StringComparison.Ordinal))
                {
                    return;
                }

                key = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                OnPropertyChanged();
            }
        }

        public string Icon
        {
            get => icon;
            set
            {
                if (string.Equals(icon, value, StringComparison.Ordinal))
                {
                    return;
                }

                icon = value;
                OnPropertyChanged();
            }
        }

        public string Target
        {
            get => target;
            set
            {
                if (string.Equals(target, value, StringComparison.Ordinal))
                {
                    return;
                }

                target = value;
                OnPropertyChanged();
            }
        }

        public bool IsEnabled
        {
            get => isEnabled;
            // The setter is private, so outside code changes this flag only through SetIsEnabled.
            private set
            {
                if (isEnabled == value)
                {
                    return;
                }

                isEnabled = value;
                OnPropertyChanged();
            }
        }

        public string Group
        {
            get => group;
            set
            {
                if (string.Equals(group, value, StringComparison.Ordinal))
                {
                    return;
                }

                group = value;
                OnPropertyChanged();
            }
        }

        public int SortOrder
        {
            get => sortOrder;
            set
            {
                if (sortOrder == value)
                {
                    return;
                }

                sortOrder = value;
                OnPropertyChanged();
            }
        }

        public bool NavigatingTo
        {
            get => navigatingTo;
            set
            {
                if (navigatingTo == value)
                {
                    return;
                }

                navigatingTo = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if (isVisible == value)
                {
                    return;
                }

                isVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Routes through the private setter, so passing the current value raises nothing: with the
        /// item enabled, SetIsEnabled(true) gives no event.
        /// </summary>
        public void SetIsEnabled(bool value)
        {
            IsEnabled = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Nothing is raised while no handler is attached, and setters pass no argument because
            // CallerMemberName fills in the calling property's name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
