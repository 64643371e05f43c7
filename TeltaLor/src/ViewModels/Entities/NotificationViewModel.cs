/*
 * Builds a display notification from a domain Notification by parsing its local timestamp,
 * trimming its message and copying its priority.
 */
using TeltaLor.Domain.Models;
using System;

namespace TeltaLor.ViewModels.Entities
{
    public class NotificationViewModel
    {
        public DateTime Date { get; set; }

        public string Text { get; set; }

        public int Priority { get; set; }

        public static NotificationViewModel FromModel(Notification notification)
        {
            return new NotificationViewModel
            {
                Date = DateTime.Parse(notification.DateTimeLocal),
                Text = notification?.Message?.Trim(),
                Priority = notification.Priority
            };
        }
    }
}
