using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Threading;
using DynamicData;
using DynamicData.Binding;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// The site's relays and switches as ControlService holds them, by name; each refresh of the
    /// control settings replaces them, while a switch the user set keeps its state until the
    /// server reports it.
    /// </summary>
    public class RelayAndSwitchControlPageViewModel : ViewModelBase
    {
        readonly ReadOnlyObservableCollection<RelayAndSwitchViewModel> relaysAndSwitches;

        public RelayAndSwitchControlPageViewModel() : this(null)
        {
        }

        public RelayAndSwitchControlPageViewModel(IControlService controlService = null)
        {
            controlService = controlService.Locate();
            controlService.SwitchesConnect()
                .Transform(@switch => new RelayAndSwitchViewModel(@switch, controlService))
                .ObserveOn(SynchronizationContext.Current ?? new SynchronizationContext())
                .SortAndBind(out relaysAndSwitches, SortExpressionComparer<RelayAndSwitchViewModel>.Ascending(s => s.Name))
                .Subscribe();
        }

        public ReadOnlyObservableCollection<RelayAndSwitchViewModel> RelaysAndSwitches => relaysAndSwitches;
    }
}
