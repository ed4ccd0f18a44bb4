/*
 * Registers a new user from a first name and a mobile number. Once both hold more than whitespace,
 * the save button gives way to a busy indicator and the two values go to the web services as a GET
 * query. The user id from the first row of the JSON answer and the typed first name are stored in
 * Application.Current.Properties, and then the app returns to its root page. A failure shows the
 * error and restores the button.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;

namespace Lanvidex
{
    public partial class Signup : ContentPage
    {
        SfBusyIndicator busyIndicator = new SfBusyIndicator();

        public Signup()
        {
            InitializeComponent();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Title);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
        }

        private async void btnSaveNewUser_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtSignupFirstName.Text))
            {
                await DisplayAlert("خطأ", "يرجى إدخال الاسم الأول", "عودة");
                return;
            }
            if (string.IsNullOrWhiteSpace(txtSignupMobile.Text))
            {
                await DisplayAlert("خطأ", "يرجى إدخال رقم الهاتف النقال", "عودة");
                return;
            }

            try
            {
                btnSaveNewUser.IsVisible = false;

                busyIndicator = new SfBusyIndicator();
                busyIndicator.AnimationType = AnimationTypes.ZoomingTarget;
                busyIndicator.TextColor = Color.Maroon;
                GridSignup.Children.Add(busyIndicator, 0, 2);

                HttpClient client = new HttpClient();
                // Escaping keeps typed text inside its own parameter. For example, a first name
                // such as "A & B" is sent as A%20%26%20B instead of starting a new parameter at
                // the ampersand.
                client.BaseAddress = new Uri($"{App.WebsiteHostUrl}/ws/save_new_user.php?first_name={Uri.EscapeDataString(txtSignupFirstName.Text)}&mobile={Uri.EscapeDataString(txtSignupMobile.Text)}");
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage response = await client.GetAsync($"{App.WebsiteHostUrl}/ws/save_new_user.php?first_name={Uri.EscapeDataString(txtSignupFirstName.Text)}&mobile={Uri.EscapeDataString(txtSignupMobile.Text)}");
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    // An empty array in the answer makes data[0] throw, so nothing is stored and
                    // the catch restores the button.
                    dynamic data = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                    Application.Current.Properties["UserID"] = Convert.ToString(data[0].user_id);
                    Application.Current.Properties["UserFirstName"] = txtSignupFirstName.Text;
                    // The values are stored before the pop because the root page appears again on
                    // PopToRootAsync and can then already read UserID and UserFirstName.
                    await Navigation.PopToRootAsync();
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Try Again");
                busyIndicator.IsBusy = false;
                busyIndicator.IsVisible = false;
                btnSaveNewUser.IsVisible = true;
                return;
            }
        }
    }
}
