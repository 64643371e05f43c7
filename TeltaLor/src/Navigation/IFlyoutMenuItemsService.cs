using System;
using System.Threading.Tasks;
using DynamicData;
using TeltaLor.ViewModels;

namespace TeltaLor.Navigation
{
    /// <summary>
    /// The flyout's menu items, enabled from the payload's equipment.
    /// </summary>
    public interface IFlyoutMenuItemsService
    {
        IObservable<IChangeSet<FlyoutItemViewModel>> Connect();
        Task LoadMenuItems();
        void SetMenuItemEnabled(string key, bool enable);
    }
}
