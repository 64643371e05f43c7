/*
 * Base for view models whose page state is driven by a Sharpnado TaskLoaderNotifier. Subclasses
 * load data in Initialize and reload it in Refresh, then pass each payload through SafeHydrate,
 * which sets error, empty or result state on the shared Loader before handing the payload over.
 * The constructor builds the loader with a refresh command bound to Refresh.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Domain.Models;
using Sharpnado.TaskLoaderView;
using Refit;
using Xamarin.Essentials;

namespace TeltaLor.ViewModels
{
    public abstract class HydratedViewModel<TPayload> : ViewModelBase
    {
        TaskLoaderNotifier<TPayload> _loader;

        public TaskLoaderNotifier<TPayload> Loader {
            get => _loader;
            // Skips the property-changed notification when the same instance, or null again, is
            // assigned.
            protected set {
                if (Equals(Loader, value)) return;
                _loader = value;
                OnPropertyChanged(nameof(Loader));
            }
        }

        protected HydratedViewModel():base(){
            Loader = new TaskLoaderNotifier<TPayload>{
                RefreshCommand = RefreshCommand
            };
        }

        protected TaskLoaderCommand RefreshCommand
        {
            // Each read builds a new command wrapping Refresh, and the constructor reads it once.
            get => new TaskLoaderCommand(Refresh);
        }

        protected abstract Task<TPayload> Initialize(bool isRefreshing);
        public abstract Task Refresh();

        protected virtual bool CheckPayloadIsEmpty(TPayload payload){
            return payload == null;
        }

        protected void SafeHydrate(TPayload payload, Action<TPayload> hydrate)
        {
            // A failed Simple response is checked before emptiness, so its Message is shown as the
            // error even if the payload has content.
            if(payload is Simple response && !response.Success){
                Loader.ShowResult = false;
                Loader.ShowEmptyState = false;
                Loader.Error = new Exception(response.Message);
                Loader.ShowError = true;
                return;
            }
            // Null is tested first, so overrides of CheckPayloadIsEmpty never receive null.
            if (payload == null || CheckPayloadIsEmpty(payload))
            {
                Loader.ShowResult = false;
                Loader.ShowError = false;
                Loader.ShowEmptyState = true;
                HandleEmptyPayload();
                return;
            }
            Loader.ShowError = false;
            Loader.ShowEmptyState = false;
            Loader.ShowResult = true;
            hydrate(payload);
        }
        
        protected virtual void HandleEmptyPayload(){
        }
    }
}
