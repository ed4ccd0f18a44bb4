/*
 * Exposes the installed app's name and version string for binding.
 */
using Xamarin.Essentials;

namespace Lanvidex
{
    public class AppInfoViewModel
    {
        public string AppName => AppInfo.Name;
        public string AppVersion => AppInfo.VersionString;
    }
}
