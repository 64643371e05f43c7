/*
 * Handles Shiny push callbacks by showing an opened notification in a popup. The constructor
 * passes each optional dependency through Locate and keeps the result. Received pushes and token
 * refreshes complete immediately.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Authentication;
using TeltaLor.Controls;
using TeltaLor.Domain.Models;
using TeltaLor.Services;
using TeltaLor.Utils;
using Shiny.Notifications;
using Shiny.Push;

namespace TeltaLor.Notifications
{
    public class PushDelegate : IPushDelegate
	{
		readonly IAuthenticationService authenticationService;
		readonly IPushNotificationService pushNotificationService;
		readonly IForegroundStateManager foregroundStateManager;
		readonly INotificationManager notificationManager;
		readonly IPopupService popupService;

		/// <summary>
		/// Every parameter defaults to null, so the delegate can be built without arguments.
		/// </summary>
		public PushDelegate(
					INotificationManager notificationManager = null,
					IForegroundStateManager foregroundStateManager = null,
					IPushNotificationService pushNotificationService = null,
					IPopupService popupService = null,
					IAuthenticationService authenticationService = null)
		{
			this.authenticationService = authenticationService.Locate();
			this.pushNotificationService = pushNotificationService.Locate();
			this.foregroundStateManager = foregroundStateManager.Locate();
			this.notificationManager = notificationManager.Locate();
			this.popupService = popupService.Locate();
		}

		public async Task OnEntry(PushNotification response)
		{
			// The null-conditional guards a push with no notification payload; the title then
			// falls back to "TeltaLor", while the message may stay null.
			await this.popupService.ShowNotificationPopup(response.Notification?.Title ?? "TeltaLor",
														  response.Notification?.Message);
		}

		/// <summary>
		/// Returns a completed task, so receiving a push shows no popup; only OnEntry displays one.
		/// </summary>
		public Task OnReceived(PushNotification notification)
        {
			return Task.FromResult(true);
        }

		/// <summary>
		/// The refreshed token is ignored and passed to no service.
		/// </summary>
		public Task OnTokenRefreshed(string token)
        {
			return Task.FromResult(true);
        }
	}
}
