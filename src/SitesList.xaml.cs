/*
 * Shows a page listing the sites of one category. The constructor sets the title from the category
 * code and starts GetSites. GetSites fetches JSON from the web service and binds it to the list
 * view, switching between a busy indicator and the list. Tapping an item opens SiteDetails for
 * that site.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvidex
{
	public partial class SitesList : ContentPage
	{
        /// <summary>
        /// The category code, which selects the page title and is sent as the query parameter.
        /// </summary>
        string site_category;
        /// <summary>
        /// Receives items deserialized from the service JSON by matching property names.
        /// </summary>
        public class SitesListingData
        {
            public int site_id { get; set; }
            public string site_name { get; set; }
            /// <summary>
            /// The image URL is built from the id, so site_id 12 gives ".../sites/12.png".
            /// </summary>
            public string site_image { get { return string.Format("https://www.sites-directory.example/gallery/sites/{0}.png", site_id); } }
        }
        public SitesList (string category)
		{

            InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            site_category = category;
            // Only "M", "T" and "C" set a title; any other code leaves Title as it was.
            if(site_category == "M")
            {
                Title = "المساجد";
            }
            else if (site_category == "T")
            {
                Title = "المآتم";
            }
            else if (site_category == "C")
            {
                Title = "المراكز الدينية";
            }
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Title);
            // GetSites is async void and not awaited, so the constructor returns before loading
            // finishes.
            GetSites();

        }
        public async void GetSites()
        {
            // The category is appended to the query string as is, without escaping.
            string Url = App.WebsiteHostUrl + "/ws/populate_sites.php?category=" + site_category;
            try
            {
                ListViewSites.IsVisible = false;
                loadingSites.IsBusy = true;
                loadingSites.IsVisible = true;
                var client = new HttpClient();
                client.BaseAddress = new Uri(Url);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var response = await client.GetAsync(Url);
                // This throws on any non-success status, so the following check is always true
                // once reached.
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // If the JSON body is the literal null, the collection constructor throws and
                    // the catch block runs.
                    ObservableCollection<SitesListingData> list = new ObservableCollection<SitesListingData>(JsonConvert.DeserializeObject<List<SitesListingData>>(content));
                    ListViewSites.ItemsSource = list;
                    loadingSites.IsVisible = false;
                    loadingSites.IsBusy = false;
                    ListViewSites.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Two alerts are awaited one after another, then the list is shown again even
                // though it holds no new data.
                await Application.Current.MainPage.DisplayAlert("Home", ex.Message, "Ok");
                await Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                loadingSites.IsVisible = false;
                loadingSites.IsBusy = false;
                ListViewSites.IsVisible = true;
            }
        }

        private void ListViewSites_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // The tapped item is cast back to SitesListingData so its id and name can be passed to
            // the details page.
            Application.Current.MainPage.Navigation.PushAsync(new SiteDetails((e.ItemData as SitesListingData).site_id, (e.ItemData as SitesListingData).site_name));
        }
    }
}
