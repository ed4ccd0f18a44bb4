/*
 * Shows one site's details inside a tab of a tab view. The constructor stores the site id and the
 * owning tab view and styles the navigation bar. GetSiteInfo must then be called to fetch the
 * site's JSON record by id, fill the labels and image, and pass the name, details and coordinates
 * to SiteDetails. Tapping the area label switches the tab view to another tab.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;

namespace Lanvidex
{
    public partial class SiteInfo : ContentView
    {
        /// <summary>
        /// Tab view passed in by the caller, kept so the area label's tap handler can change its
        /// selected tab.
        /// </summary>
        SfTabView SiteTabView;
        AppLinkEntry _applink;

        int site_id;
        string site_name;
        string site_area;
        string site_details;
        dynamic site_data;
        double site_latitude;
        double site_longitude;
        /// <summary>
        /// The app's main page must be a NavigationPage, or the casts that set the bar colors
        /// throw.
        /// </summary>
        public SiteInfo(int id, SfTabView tabView)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            site_id = id;
            SiteTabView = tabView;
        }
        /// <summary>
        /// Declared async void, so callers cannot await it. Any failure is caught here and shown as
        /// an alert.
        /// </summary>
        public async void GetSiteInfo()
        {
            try
            {
                // Hides the content and shows the loading indicator while the request runs. The
                // opening-date label is only shown again for projects.
                ImageSiteDetails.IsVisible = false;
                LabelSiteOpeningDate.IsVisible = false;
                LabelSiteName.IsVisible = false;
                LabelSiteArea.IsVisible = false;
                LabelSiteDetails.IsVisible = false;
                loadingSiteDetails.IsVisible = true;
                var url = App.WebsiteHostUrl + "/ws/get_site_details.php?id=" + site_id;
                var client = new HttpClient
                {
                    BaseAddress = new Uri(url)
                };
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var response = await client.GetAsync(url);
                // A non-success status throws here, so the catch block shows the error message
                // instead of the content.
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    var responseBody = await response.Content.ReadAsStringAsync();
                    // Parses the body into dynamic JSON. Only the first array element is read, so
                    // an empty array throws and lands in the catch.
                    site_data = JsonConvert.DeserializeObject(responseBody);
                    // is_project is cast to int, so 1 shows the opening date and 0 leaves it
                    // hidden.
                    if (Convert.ToBoolean((int)site_data[0].is_project))
                    {
                        var cultureinfo = new CultureInfo("ar-AE");
                        // Uses the ar-AE culture for the pattern of day name, day, month name and
                        // four-digit year.
                        LabelSiteOpeningDate.Text = "الافتتاح : " + ((DateTime)site_data[0].opening_date).ToString("ddd d MMMM yyyy", cultureinfo);
                        LabelSiteOpeningDate.IsVisible = true;
                    }
                    ImageSiteDetails.Source = ImageSource.FromUri(new Uri("https://www.sites-portal.example/gallery/sites/" + site_data[0].site_id + ".png"));
                    site_name = Convert.ToString(site_data[0].site_name);
                    site_area = Convert.ToString(site_data[0].site_area);
                    site_details = Convert.ToString(site_data[0].site_details);
                    site_latitude = Convert.ToDouble(site_data[0].site_latitude);
                    site_longitude = Convert.ToDouble(site_data[0].site_longitude);
                    // The same values are also stored on SiteDetails.
                    SiteDetails.site_name = site_name;
                    SiteDetails.site_details = site_details;
                    SiteDetails.site_latitude = site_latitude;
                    SiteDetails.site_longitude = site_longitude;
                    LabelSiteName.Text = site_data[0].site_name;
                    LabelSiteArea.Text = site_data[0].site_area;
                    LabelSiteDetails.Text = site_data[0].site_details;
                }
                loadingSiteDetails.IsVisible = false;
                ImageSiteDetails.IsVisible = true;
                LabelSiteName.IsVisible = true;
                LabelSiteArea.IsVisible = true;
                LabelSiteDetails.IsVisible = true;
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "Try Again");
                // After a failure only the indicator is hidden; the content labels stay hidden.
                loadingSiteDetails.IsVisible = false;
            }
        }
        void LabelSiteArea_Tapped(System.Object sender, System.EventArgs e)
        {
            // Index 1 selects the second tab.
            SiteTabView.SelectedIndex = 1;
        }
    }
}
