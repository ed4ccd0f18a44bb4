/*
 * Sends a feedback note about the services. The save handler first checks that the subject and
 * details hold more than whitespace. It then hides the button, puts a gear busy indicator into the
 * page grid and sends both texts, with the user id from App.getUserInfo, to the web services as a
 * GET query. Success returns to the root page. A failure shows the error and brings the button
 * back so the note can be sent again.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;

namespace Lanvidex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesFeedback : ContentPage
    {
        /// <summary>
        /// Each send replaces this with a fresh indicator, so the catch below resets the one the
        /// current attempt added.
        /// </summary>
        Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator busyIndicator = new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator();

        public ServicesFeedback()
        {
            InitializeComponent();
            Analytics.TrackEvent(Title, null);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.White;
        }
        private async void btnSaveNewServicesFeedback_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtServicesFeedbackSubject.Text))
            {
                await DisplayAlert("خطأ", "يرجى إدخال موضوع الملاحظة", "عودة");
                return;
            }
            if (string.IsNullOrWhiteSpace(txtServicesFeedbackDetails.Text))
            {
                await DisplayAlert("خطأ", "يرجى كتابة تفاصيل الملاحظة", "عودة");
                return;
            }

            try
            {
                btnSaveNewServicesFeedback.IsVisible = false;
                busyIndicator = new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator()
                {
                    AnimationType = Syncfusion.SfBusyIndicator.XForms.AnimationTypes.Gear,
                    TextColor = Color.Maroon,
                };
                GridServicesFeedback.Children.Add(busyIndicator, 0, 2);
                HttpClient _client = new HttpClient();
                // Uri.EscapeDataString stops an ampersand or equals sign typed in the subject or
                // details from breaking the query. The user id is appended as it comes.
                _client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/save_new_feedback.php?subject=" + Uri.EscapeDataString(txtServicesFeedbackSubject.Text) + "&details=" + Uri.EscapeDataString(txtServicesFeedbackDetails.Text) + "&user=" + App.getUserInfo("UserID"));
                _client.DefaultRequestHeaders.Accept.Clear();
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage response = await _client.GetAsync(App.WebsiteHostUrl + "/ws/save_new_feedback.php?subject=" + Uri.EscapeDataString(txtServicesFeedbackSubject.Text) + "&details=" + Uri.EscapeDataString(txtServicesFeedbackDetails.Text) + "&user=" + App.getUserInfo("UserID"));
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    await Navigation.PopToRootAsync();
                }
            }
            catch (Exception ex)
            {
                // A bad status arrives here as the HttpRequestException from
                // EnsureSuccessStatusCode, with a message such as "Response status code does not
                // indicate success: 500 (Internal Server Error)."
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Try Again");
                // Stopping and hiding the indicator and showing the button again leaves the typed
                // texts in place for another try.
                busyIndicator.IsBusy = false;
                busyIndicator.IsVisible = false;
                btnSaveNewServicesFeedback.IsVisible = true;
            }
        }
    }
}
