/*
 * Downloads a JSON list of services from the site's populate_services endpoint and shows it in a
 * Syncfusion list view that can be filtered from a search bar. The constructor records an
 * analytics event, styles the navigation bar and starts GetServices without awaiting it, and
 * pull-to-refresh repeats the same request. The search bar is captured on text change and then
 * read by the filter predicate. Tapping an item builds and pushes a page whose type name comes
 * from that item's service_code.
 */
namespace Lanvidex
{
    using System;
    using System.Collections.ObjectModel;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using Microsoft.AppCenter.Analytics;
    using Newtonsoft.Json;
    using Syncfusion.XForms.PopupLayout;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Services : ContentPage
    {
        /// <summary>
        /// Stays null until the first text change, and while null FilterService lets every item
        /// through.
        /// </summary>
        private Xamarin.Forms.SearchBar searchBar;

        private SfPopupLayout popupLayout;

        public Services()
        {
            this.InitializeComponent();

            Analytics.TrackEvent(this.Title, null);

            // The casts below require the app's MainPage to be a NavigationPage, otherwise they
            // throw.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            ((NavigationPage)App.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)App.Current.MainPage).BarTextColor = Color.White;

            // The constructor returns while the request is still running, so the list fills in
            // later.
            this.GetServices();
        }

        private void OnFilterTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            this.searchBar = sender as Xamarin.Forms.SearchBar;
            // DataSource may not exist before items load, and in that case no filter is applied.
            if (this.ListViewServices.DataSource != null)
            {
                // RefreshFilter makes the list view check every item again with FilterService.
                this.ListViewServices.DataSource.Filter = this.FilterService;
                this.ListViewServices.DataSource.RefreshFilter();
            }
        }

        private bool FilterService(object obj)
        {
            if (this.searchBar == null || this.searchBar.Text == null)
                return true;
            var service = obj as ServicesData;
            // Case-insensitive substring match, so the text "tax" keeps an item named "Income Tax
            // Filing", and an empty search keeps every item.
            if (service.service_name.ToLower().Contains(this.searchBar.Text.ToLower()))
                return true;
            else
                return false;
        }

        /// <summary>
        /// On a non-success status the current items stay in place, and any exception only shows an
        /// alert.
        /// </summary>
        async void PullToRefresServices_Refreshing(object sender, System.EventArgs e)
        {
            this.PullToRefreshServices.IsRefreshing = true;

            try
            {
                // GetAsync below gets the full absolute URL, so it does not depend on BaseAddress.
                var httpClient = new HttpClient() { BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_services.php") };

                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var response = await httpClient.GetAsync(App.WebsiteHostUrl + "/ws/populate_services.php");

                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();

                    var services = new ObservableCollection<ServicesData>(JsonConvert.DeserializeObject<System.Collections.Generic.List<ServicesData>>(data));

                    this.ListViewServices.ItemsSource = services;
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
            }
            // The refresh indicator stays on for two more seconds after the fetch or the alert
            // ends.
            await Task.Delay(2000);
            this.PullToRefreshServices.IsRefreshing = false;
        }

        public async void GetServices()
        {
            try
            {
                // The list stays hidden behind the busy indicator until a result or an error
                // arrives.
                this.ListViewServices.IsVisible = false;
                this.loadingServices.IsBusy = true;
                this.loadingServices.IsVisible = true;

                var httpClient = new HttpClient() { BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_services.php") };

                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var response = await httpClient.GetAsync(App.WebsiteHostUrl + "/ws/populate_services.php");
                // A non-success status throws here, so the catch block handles it and shows the
                // list again.
                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    var data = await response.Content.ReadAsStringAsync();

                    var services = new ObservableCollection<ServicesData>(JsonConvert.DeserializeObject<System.Collections.Generic.List<ServicesData>>(data));

                    this.ListViewServices.ItemsSource = services;

                    this.loadingServices.IsVisible = false;
                    this.loadingServices.IsBusy = false;
                    this.ListViewServices.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Shows the exception text first and then the generic connection message, and only
                // after both does it restore the list.
                await Application.Current.MainPage.DisplayAlert("Home", ex.Message, "Ok");
                await Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                this.loadingServices.IsVisible = false;
                this.loadingServices.IsBusy = false;
                this.ListViewServices.IsVisible = true;
            }
        }

        private void ListViewServices_ItemTapped(
            object sender,
            Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                // service_code must name a Page type in the Lanvidex namespace with a
                // parameterless constructor, so "Tax" gives "Lanvidex.Tax". An unknown name
                // returns null from Type.GetType, and CreateInstance then throws into the catch.
                var page = (Page)Activator.CreateInstance(
                    Type.GetType("Lanvidex." + (e.ItemData as ServicesData).service_code));

                Application.Current.MainPage.Navigation.PushAsync(page);
            }
            catch (Exception ex)
            {
                // A constructor failure comes wrapped in a TargetInvocationException, so the inner
                // exception is shown when there is one.
                this.DisplayAlert("Error", (ex.InnerException ?? ex).ToString(), "ok");
            }
        }

        /// <summary>
        /// JSON fields map onto these properties by name, and this page only reads service_code and
        /// service_name.
        /// </summary>
        public class ServicesData
        {
            public string service_code { get; set; }

            public string service_name { get; set; }

            public string service_description { get; set; }

            public string stored_procedure { get; set; }

            public bool signin_required { get; set; }
        }
    }
}
