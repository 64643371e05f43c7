// Stand-in for Shiny.Notifications (not served here): the device's notification channels, kept in the
// app-data folder, and the Android defaults the startup sets.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Shiny.Notifications
{
    public enum ChannelImportance
    {
        Normal,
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

    // The device keeps the channels in the app-data folder, so they outlive the app's process.
    public class NotificationManager : INotificationManager
    {
        private static readonly object Gate = new object();

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "Shiny.channels.json");

        public Task<IList<Channel>> GetChannels()
        {
            lock (Gate)
            {
                return Task.FromResult<IList<Channel>>(Load());
            }
        }

        // A channel with the same identifier is replaced, as on Android.
        public Task AddChannel(Channel channel)
        {
            lock (Gate)
            {
                var channels = Load();
                channels.RemoveAll(c => c.Identifier == channel.Identifier);
                channels.Add(channel);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(channels));
            }
            System.Console.WriteLine("[Shiny] Channel added: " + channel.Identifier);
            return Task.CompletedTask;
        }

        private static List<Channel> Load()
            => File.Exists(FilePath) ? JsonSerializer.Deserialize<List<Channel>>(File.ReadAllText(FilePath)) : new List<Channel>();
    }
}
