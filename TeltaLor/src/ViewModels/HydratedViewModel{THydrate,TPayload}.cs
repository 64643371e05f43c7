/*
 * Routes payloads into error, empty or result state like the one-type base, but the loader carries
 * THydrate, which is what Initialize returns, while SafeHydrate checks a separate TPayload type. A
 * subclass can therefore load one shape and hydrate from another. Unlike the one-type base, the
 * hydrate callback is posted to the main thread, so it runs after SafeHydrate has returned and the
 * visibility flags are already set.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Domain.Models;
using Sharpnado.TaskLoaderView;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TeltaLor.ViewModels
{
    public abstract class HydratedViewModel<THydrate, TPayload> : ViewModelBase
    {
        TaskLoaderNotifier<THydrate> _loader;

        public TaskLoaderNotifier<THydrate> Loader {
            get => _loader;
            protected set {
                if (Equals(Loader, value)) return;
                _loader = value;
                OnPropertyChanged(nameof(Loader));
            }
        }

        protected HydratedViewModel():base(){
            Loader = new TaskLoaderNotifier<THydrate>{
                RefreshCommand = RefreshCommand
            };
        }

        protected TaskLoaderCommand RefreshCommand
        {
            get => new TaskLoaderCommand(Refresh);
        }

        protected abstract Task<THydrate> Initialize(bool isRefreshing);
        public abstract Task Refresh();

        protected virtual bool CheckPayloadIsEmpty(TPayload payload){
            return payload == null;
        }

        /// <summary>
        /// Every branch leaves exactly one of ShowError, ShowEmptyState and ShowResult true,
        /// because the other two are cleared before the chosen one is set.
        /// </summary>
        protected void SafeHydrate(TPayload payload, Action<TPayload> hydrate)
        {
            if(payload is Simple response && !response.Success){
                Loader.ShowResult = false;
                Loader.ShowEmptyState = false;
                Loader.Error = new Exception(response.Message);
                Loader.ShowError = true;
                return;
            }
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
            Device.BeginInvokeOnMainThread(()=>hydrate(payload));
        }
        
        /// <summary>
        /// Hook for subclasses that runs after the empty state is shown. By default it does
        /// nothing.
        /// </summary>
        protected virtual void HandleEmptyPayload(){
        }
    }
}
