// Stand-in for Shiny.Notifications (not served here): the device's notification channels, kept in memory,
// and the Android defaults the startup sets.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shiny.Notifications
{
    public enum ChannelImportance
    {
        Low,
        Normal,
        High,
        Critical,
    }

    public class Channel
    {
        public string Identifier { get; set; }
        public string Description { get; set; }
        public ChannelImportance Importance { get; set; }
    }

    public static class AndroidOptions
    {
        public static string DefaultLargeIconResourceName { get; set; }
        public static string DefaultSmallIconResourceName { get; set; }
        public static bool DefaultUseBigTextStyle { get; set; }
    }

    public interface INotificationManager
    {
        Task<IList<Channel>> GetChannels();
        Task AddChannel(Channel channel);
    }

    public class NotificationManager : INotificationManager
    {
        private readonly List<Channel> channels = new List<Channel>();

        public Task<IList<Channel>> GetChannels()
        {
            lock (channels)
            {
                return Task.FromResult<IList<Channel>>(channels.ToArray());
            }
        }

        // A channel with the same identifier is replaced, as on Android.
        public Task AddChannel(Channel channel)
        {
            lock (channels)
            {
                channels.RemoveAll(c => c.Identifier == channel.Identifier);
                channels.Add(channel);
            }
            System.Console.WriteLine("[Shiny] Channel added: " + channel.Identifier);
            return Task.CompletedTask;
        }
    }
}
