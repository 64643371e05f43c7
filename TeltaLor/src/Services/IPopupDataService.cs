using System.Threading.Tasks;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.Services
{
    /// <summary>
    /// Stores the information popups by key.
    /// </summary>
    public interface IPopupDataService
    {
        Task<PopupViewModel> Save(string key, string title, string text);
        Task Save(string key, PopupViewModel popupViewModel);
        Task<PopupViewModel> Get(string key);
    }
}
