using System;
using System.Reactive.Linq;
using System.Threading;
using DynamicData;
using TeltaLor.Services;
using TeltaLor.Utils;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// The control page: it shows the relays and switches tab beside the thermostats once the
    /// site has switches.
    /// </summary>
    public class ControlPageViewModel : ViewModelBase
    {
        bool switchesAvailable;

        public ControlPageViewModel() : this(null)
        {
        }

        public ControlPageViewModel(IControlService controlService = null)
        {
            controlService.Locate()
                .SwitchesConnect()
                .QueryWhenChanged(switches => switches.Count > 0)
                .ObserveOn(SynchronizationContext.Current ?? new SynchronizationContext())
                .Subscribe(available => SwitchesAvailable = available);
        }

        public bool SwitchesAvailable
        {
            get => switchesAvailable;
            private set => SetProperty(ref switchesAvailable, value);
        }
    }
}
