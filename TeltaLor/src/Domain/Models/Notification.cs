namespace TeltaLor.Domain.Models
{
    public class NotificationsPage
    {
        public Notification[] Notifications { get; set; }
    }

    public class Notification
    {
        /// <summary>Local time as text, parsed by the app with DateTime.Parse.</summary>
        public string DateTimeLocal { get; set; }
        public string Message { get; set; }
        public int Priority { get; set; }
    }
}
