/*
 * Collects a mobile number and sends it to the site's web service in an HTTP GET query string,
 * along with a fixed subject and the current user's ID. On success the app returns to the root
 * page. The click handler checks the input first. It then hides the submit button and shows a busy
 * indicator while the request runs. If any step throws, it shows the error and puts the button
 * back. The JSON reply is parsed, but nothing in it is read.
 */
using System;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using Plugin.MediaManager;
using Plugin.MediaManager.Abstractions.EventArguments;
using Syncfusion.XForms.PopupLayout;
using Plugin.MediaManager.Abstractions.Implementations;

namespace Lanvidex
{
    public partial class ServicesSMSSubscription : ContentPage
    {
        ApplicationMessaging AppMessaging = new ApplicationMessaging();

        /// <summary>
        /// The click handler replaces this with a new indicator on each attempt, so the catch block
        /// hides the one from the current attempt.
        /// </summary>
        SfBusyIndicator busyIndicator = new SfBusyIndicator();

        string body = "";

        public ServicesSMSSubscription()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so a Title set in XAML is the event name sent to App
            // Center.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Title);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
        }

        private async void btnSaveNewServicesSMSSubscription_Clicked(object sender, EventArgs e)
        {
            // Empty or whitespace-only input stops here, before the button is hidden or any
            // request is made.
            if (string.IsNullOrWhiteSpace(txtServicesSMSSubscriptionMobile.Text))
            {
                await DisplayAlert("خطأ", "يرجى إدخال رقم الهاتف النقال", "عودة");
                return;
            }

            try
            {
                // Hiding the button blocks a second submission while the request is in flight;
                // only the catch block shows it again.
                btnSaveNewServicesSMSSubscription.IsVisible = false;
                string subject = "الاشتراك في الرسائل النصية";

                busyIndicator = new SfBusyIndicator();
                busyIndicator.AnimationType = AnimationTypes.ZoomingTarget;
                busyIndicator.WidthRequest = 30;
                busyIndicator.HeightRequest = 30;
                busyIndicator.ViewBoxWidth = 30;
                busyIndicator.ViewBoxHeight = 30;
                busyIndicator.TextColor = Color.Maroon;
                // Grid.Children.Add(view, left, top) places the indicator in column 0, row 2.
                GridServicesSMSSubscription.Children.Add(busyIndicator, 0, 2);

                HttpClient client = new HttpClient();
                // Uri.EscapeDataString encodes the typed number, so a leading "+" reaches the
                // server intact. GetAsync below gets the same absolute URL, so BaseAddress plays
                // no part in resolving it.
                client.BaseAddress = new Uri($"{App.WebsiteHostUrl}/ws/save_new_religious_consultation.php?subject={subject}&mobile={Uri.EscapeDataString(txtServicesSMSSubscriptionMobile.Text)}&user={App.getUserInfo("UserID")}");
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage response = await client.GetAsync($"{App.WebsiteHostUrl}/ws/save_new_religious_consultation.php?subject={subject}&mobile={Uri.EscapeDataString(txtServicesSMSSubscriptionMobile.Text)}&user={App.getUserInfo("UserID")}");
                // A non-2xx status throws here and goes to the catch block with its message, so
                // the block below runs only for a success.
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    object DeserializedObject = JsonConvert.DeserializeObject(result);
                    // Leaving for the root page takes this page off the stack, so the indicator is
                    // not hidden on this path.
                    await Navigation.PopToRootAsync();
                }
            }
            catch (Exception ex)
            {
                // The alert is shown through the application's main page, not through this page.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Try Again");
                busyIndicator.IsBusy = false;
                busyIndicator.IsVisible = false;
                btnSaveNewServicesSMSSubscription.IsVisible = true;
                return;
            }
        }
    }
}
