/*
 * Holds one month's on-peak and off-peak demand limits for display. Each setter raises
 * PropertyChanged only when the new value differs from the stored one.
 */
using System;
using TeltaLor.Utils;

namespace TeltaLor.ViewModels.Entities
{
    public class DemandLimitViewModel : EntityViewModelBase
    {
        string month;
        double onPeak;
        double offPeak;

        public string Month
        {
            get => month;
            set
            {
                if (String.Equals(month, value, StringComparison.Ordinal))
                {
                    return;
                }

                month = value;
                OnPropertyChanged();
            }
        }

        public double OnPeak
        {
            get => onPeak;
            set
            {
                // Doubles are compared exactly, so 5.0 against 5.0000001 counts as a change and
                // notifies.
                if (onPeak == value)
                {
                    return;
                }

                onPeak = value;
                OnPropertyChanged();
            }
        }

        public double OffPeak
        {
            get => offPeak;
            set
            {
                if (offPeak == value)
                {
                    return;
                }

                offPeak = value;
                OnPropertyChanged();
            }
        }

        public DemandLimitViewModel(int month, double onPeak, double offPeak)
        {
            // The month number is turned into display text by ToMonthName with the "MMM" format.
            // The setters run during construction, when nothing can have subscribed yet, so no
            // notification reaches anyone.
            Month = month.ToMonthName("MMM");
            OnPeak = onPeak;
            OffPeak = offPeak;
        }
    }
}
