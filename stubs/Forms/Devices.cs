// Stands in for the device services src/ calls: AppCenter analytics, Xamarin.Essentials (dialer, app info), the OneSignal push
// service, Plugin.MediaManager's player and Plugin.Share's share sheet. Each says in one line what the device was asked to do.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.OneSignal.Abstractions;
using Plugin.MediaManager.Abstractions;
using Plugin.MediaManager.Abstractions.EventArguments;
using Plugin.MediaManager.Abstractions.Implementations;
using Plugin.Share.Abstractions;
using StandIn;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// This stub only writes the event to the log, unlike App Center, which queues it for
        /// upload.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Log.Say("» analytics " + name + (properties == null ? "" : " " + string.Join(", ", properties)));
    }
}

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number) => Log.Say("» dial " + number);
    }

    public static class AppInfo
    {
        /// <summary>
        /// This stub gives the Application subclass's assembly name and the first three parts of
        /// its version. Xamarin.Essentials gives the installed app's display name and version
        /// instead.
        /// </summary>
        public static string Name => Xamarin.Forms.Application.Current.GetType().Assembly.GetName().Name;
        public static string VersionString => Xamarin.Forms.Application.Current.GetType().Assembly.GetName().Version.ToString(3);
    }
}

namespace Com.OneSignal.Abstractions
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public static class IOSSettings
    {
        public const string kOSSettingsKeyAutoPrompt = "kOSSettingsKeyAutoPrompt";
        public const string kOSSettingsKeyInAppLaunchURL = "kOSSettingsKeyInAppLaunchURL";
    }
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        string appId, playerId, pushToken;
        public static OneSignal Current { get; } = new OneSignal();

        public void IdsAvailable(IdsAvailableCallback callback) => callback(playerId, pushToken);

        public OneSignal StartInit(string appId)
        {
            this.appId = appId;
            return this;
        }

        public OneSignal Settings(Dictionary<string, bool> settings) => this;

        public void EndInit()
        {
            playerId = playerId ?? Guid.NewGuid().ToString();
            pushToken = pushToken ?? Guid.NewGuid().ToString("N");
            Log.Say("» push register " + appId + " player " + playerId);
        }

        public void SetSubscription(bool enable)
        {
            pushToken = enable ? pushToken ?? Guid.NewGuid().ToString("N") : null;
            Log.Say("» push subscription " + (enable ? "on" : "off"));
        }
    }
}

namespace Plugin.MediaManager.Abstractions
{
    public interface IPlaybackController { }
}

namespace Plugin.MediaManager.Abstractions.Implementations
{
    public class MediaFile
    {
        public MediaFile(string url) { Url = url; }
        public string Url { get; }
    }
}

namespace Plugin.MediaManager.Abstractions.EventArguments
{
    public class PlayingChangedEventArgs : EventArgs { }
}

namespace Plugin.MediaManager
{
    public class CrossMediaManager
    {
        public static CrossMediaManager Current { get; } = new CrossMediaManager();
        /// <summary>
        /// This is never set, so it is null here, unlike Plugin.MediaManager, which supplies a
        /// controller.
        /// </summary>
        public IPlaybackController PlaybackController { get; }
        public event EventHandler<PlayingChangedEventArgs> PlayingChanged;

        /// <summary>
        /// No media is played in this stub: the file is only logged and the returned task is
        /// already complete.
        /// </summary>
        public Task Play(MediaFile file)
        {
            Log.Say("» play " + file.Url);
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions
    {
        public string ChooserTitle { get; set; }
    }
}

namespace Plugin.Share
{
    public class CrossShare
    {
        public static CrossShare Current { get; } = new CrossShare();

        public Task<bool> Share(ShareMessage message, ShareOptions options)
        {
            Log.Say("» share " + message.Title + ": " + message.Text.Replace("\n", " ").Trim() + " " + message.Url);
            return Task.FromResult(true);
        }
    }
}
