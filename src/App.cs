/*
 * Starts on Home inside a navigation stack and reads saved user values as text.
 */
using System;
using Xamarin.Forms;

namespace Lanvidex
{
    public class App : Application
    {
        public static string WebsiteHostUrl = "https://www.community-center.example";

        public App()
        {
            MainPage = new NavigationPage(new Home());
        }

        public static string getUserInfo(string key)
        {
            // A missing key gives an empty string rather than null.
            return Current.Properties.ContainsKey(key) ? Convert.ToString(Current.Properties[key]) : "";
        }
    }
}
