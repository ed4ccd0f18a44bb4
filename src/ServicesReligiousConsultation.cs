/*
 * Lets a signed-in user submit a religious consultation from a button click. Blank subject or
 * details stop it with an alert; otherwise the button is swapped for a busy indicator and both
 * texts plus the user ID go as escaped query parameters in a GET request. The first element of the
 * returned JSON array supplies the service name, application number and status name, which feed an
 * email and a text message through ApplicationMessaging before navigation pops to the root page.
 * Any exception shows its message and brings the button back.
 */
using Newtonsoft.Json;
using Plugin.MediaManager;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Syncfusion.SfPullToRefresh.XForms;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;
using Com.OneSignal;

namespace Lanvidex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesReligiousConsultation : ContentPage
    {
        ApplicationMessaging AppMessaging = new ApplicationMessaging();
        /// <summary>
        /// This instance is replaced on every submission, and the catch block hides whichever one
        /// was created last.
        /// </summary>
        Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator busyIndicator = new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator();
        
        String body = "";
        /// <summary>
        /// The cast on MainPage throws InvalidCastException if the app's main page is not a
        /// NavigationPage.
        /// </summary>
        public ServicesReligiousConsultation()
        {            
            InitializeComponent();
            Analytics.TrackEvent(Title, null);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.White;

        }
        private async void btnSaveNewServicesReligiousConsultation_Clicked(object sender, EventArgs e)
        {

            // Whitespace-only input counts as empty, and each failed check returns before any UI
            // change or request.
            if (string.IsNullOrWhiteSpace(txtServicesReligiousConsultationSubject.Text))
            {
                await DisplayAlert("خطأ", "يرجى إدخال موضوع الاستشارة", "عودة");
                return;
            }
            if (string.IsNullOrWhiteSpace(txtServicesReligiousConsultationDetails.Text))
            {
                await DisplayAlert("خطأ", "يرجى كتابة تفصيل الاستشارة", "عودة");
                return;
            }


            try
            {
                // Hiding the button blocks a second submission while the request is pending; only
                // the catch block shows it again.
                btnSaveNewServicesReligiousConsultation.IsVisible = false;
                busyIndicator = new Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator()
                {
                    AnimationType = Syncfusion.SfBusyIndicator.XForms.AnimationTypes.Gear,
                    WidthRequest = 30,
                    HeightRequest = 30,
                    ViewBoxHeight = 30,
                    ViewBoxWidth = 30,
                    TextColor = Color.Maroon,
                };
                // The indicator takes column 0, row 2 of the grid.
                GridServicesReligiousConsultation.Children.Add(busyIndicator, 0, 2);
                HttpClient _client = new HttpClient();
                // EscapeDataString keeps spaces, ampersands and Arabic text from breaking the
                // query string; for example, "a&b" is sent as "a%26b".
                _client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/save_new_religious_consultation.php?subject=" + Uri.EscapeDataString(txtServicesReligiousConsultationSubject.Text) + "&details=" + Uri.EscapeDataString(txtServicesReligiousConsultationDetails.Text) + "&user=" + App.getUserInfo("UserID"));
                _client.DefaultRequestHeaders.Accept.Clear();
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage response = await _client.GetAsync(App.WebsiteHostUrl + "/ws/save_new_religious_consultation.php?subject=" + Uri.EscapeDataString(txtServicesReligiousConsultationSubject.Text) + "&details=" + Uri.EscapeDataString(txtServicesReligiousConsultationDetails.Text) + "&user=" + App.getUserInfo("UserID"));
                // A non-2xx status throws HttpRequestException here, so the catch block reports it
                // and restores the button.
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    // The code expects a JSON array; an empty array makes data[0] throw, and the
                    // catch block handles that too.
                    dynamic data = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());

                    AppMessaging.SendEmail(Convert.ToString(data[0].application_status_name), txtServicesReligiousConsultationSubject.Text, Convert.ToString(data[0].service_name), Convert.ToString(data[0].application_number));
                    // The text message combines the user's first name with the three values read
                    // from the response.
                    string msg = "السلام عليكم " + App.getUserInfo("UserFirstName") + ". ";
                    msg = msg + "تم استلام طلبكم. نوع الطلب: " + Convert.ToString(data[0].service_name) + ". ";
                    msg = msg + "رقم الطلب: " + Convert.ToString(data[0].application_number) + " ";
                    msg = msg + "الحالة: " + Convert.ToString(data[0].application_status_name);
                    AppMessaging.SendSMS("", msg);

                    // The busy indicator is not reset on success, because leaving for the root
                    // page discards this view.
                    await Navigation.PopToRootAsync();
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Try Again");
                busyIndicator.IsBusy= false;
                busyIndicator.IsVisible= false;
                btnSaveNewServicesReligiousConsultation.IsVisible = true;
            }

        }
    }
     
}
