/*
 * Describes one popup message: a fixed title and text, an optional image, and a creation
 * timestamp. ImageSource and ShowTimestamp can change later and notify; the other values are set
 * once.
 */
using System;

namespace TeltaLor.ViewModels.Entities
{
    public class PopupViewModel : EntityViewModelBase
    {
        string imageSource;
        bool showTimestamp;

        public PopupViewModel(string title, string text, string imageSource = null)
        {
            Title = title;
            Text = text;
            ImageSource = imageSource;
            // The time is captured once, at construction, in the "g" short date and time pattern
            // of the current culture. It is not updated afterwards.
            Timestamp = DateTime.Now.ToString("g");
        }

        /// <summary>
        /// Title, Text and Timestamp have only getters, so they never raise PropertyChanged.
        /// </summary>
        public string Title { get; }

        public string Text { get; }

        public string ImageSource
        {
            get => imageSource;
            set
            {
                if (String.Equals(imageSource, value, StringComparison.Ordinal))
                {
                    return;
                }

                imageSource = value;
                OnPropertyChanged();
            }
        }

        public string Timestamp { get; }

        /// <summary>
        /// Starts false, so the timestamp flag is off until a caller sets it.
        /// </summary>
        public bool ShowTimestamp
        {
            get => showTimestamp;
            set
            {
                if (showTimestamp == value)
                {
                    return;
                }

                showTimestamp = value;
                OnPropertyChanged();
            }
        }
    }
}
