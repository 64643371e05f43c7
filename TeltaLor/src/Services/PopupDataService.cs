/*
 * Stores and reads popup view models by string key in the data store. A missing key on read yields
 * null instead of an exception, so callers can treat null as "no popup saved".
 */
using System.Threading.Tasks;
using System.Reactive.Linq;
using TeltaLor.Data;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.Services
{
    public class PopupDataService : IPopupDataService
    {
        readonly IDataStore storage;
        public PopupDataService(IDataStore storage = null)
        {
            this.storage = storage.Locate();
        }

        /// <summary>
        /// Builds the view model from title and text, stores it, then returns the same instance so
        /// the caller can use it without reading it back.
        /// </summary>
        public async Task<PopupViewModel> Save(string key, string title, string text)
        {
            var popupViewModel = new PopupViewModel(title: title, text: text);

            await storage.InsertObject(key, popupViewModel);

            return popupViewModel;
        }

        public async Task Save(string key, PopupViewModel popupViewModel) => await storage.InsertObject(key, popupViewModel);

        public async Task<PopupViewModel> Get(string key)
        {
            try
            {
                return await storage.GetObject<PopupViewModel>(key);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                // Only a missing key becomes null; any other storage error still reaches the
                // caller.
                return null;
            }
        }
    }
}
