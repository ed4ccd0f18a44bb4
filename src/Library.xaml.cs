using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.PopupLayout;
using Plugin.MediaManager;
using Plugin.MediaManager.Abstractions.Implementations;
using Plugin.MediaManager.Abstractions;
using Plugin.MediaManager.Abstractions.EventArguments;
using Microsoft.AppCenter.Analytics;

namespace Lanvidex
{
    public partial class Library : ContentPage
    {
        SearchBar searchBar;

        public class LibraryData
        {
            public int library_id { get; set; }
            public string library_category { get; set; }
            public string library_name { get; set; }
            public int total_hits { get; set; }
        }

        IPlaybackController PlaybackController => CrossMediaManager.Current.PlaybackController;

        public Library()
        {
            InitializeComponent();
            Analytics.TrackEvent(Title);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.White;
            CrossMediaManager.Current.PlayingChanged += (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                });
            };
            GetLibrary();
        }

        private void OnFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            searchBar = sender as SearchBar;
            if (ListViewLibrary.DataSource != null)
            {
                ListViewLibrary.DataSource.Filter = FilterLibrary;
                ListViewLibrary.DataSource.RefreshFilter();
            }
        }
        private bool FilterLibrary(object obj)
        {
            if (searchBar == null || searchBar.Text == null)
                return true;
            var item = obj as LibraryData;
            if (item.library_name.ToLower().Contains(searchBar.Text.ToLower()))
            {
                return true;
            }
            return false;
        }

        async void PullToRefresLibrary_Refreshing(object sender, EventArgs e)
        {
            PullToRefreshLibrary.IsRefreshing = true;
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_library.php");
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage client_response = await client.GetAsync(App.WebsiteHostUrl + "/ws/populate_library.php");
                if (client_response.IsSuccessStatusCode)
                {
                    ObservableCollection<LibraryData> libraries = new ObservableCollection<LibraryData>(JsonConvert.DeserializeObject<List<LibraryData>>(await client_response.Content.ReadAsStringAsync()));
                    ListViewLibrary.ItemsSource = libraries;
                }
            }
            catch
            {
                PullToRefreshLibrary.IsRefreshing = false;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                return;
            }
            await Task.Delay(2000);
            PullToRefreshLibrary.IsRefreshing = false;
        }
        public async void GetLibrary()
        {
            try
            {
                ListViewLibrary.IsVisible = false;
                loadingLibrary.IsBusy = true;
                loadingLibrary.IsVisible = true;
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_library.php");
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage client_response = await client.GetAsync(App.WebsiteHostUrl + "/ws/populate_library.php");
                client_response.EnsureSuccessStatusCode();
                if (client_response.IsSuccessStatusCode)
                {
                    ObservableCollection<LibraryData> libraries = new ObservableCollection<LibraryData>(JsonConvert.DeserializeObject<List<LibraryData>>(await client_response.Content.ReadAsStringAsync()));
                    ListViewLibrary.ItemsSource = libraries;
                    loadingLibrary.IsVisible = false;
                    loadingLibrary.IsBusy = false;
                    ListViewLibrary.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", ex.Message, "Ok");
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                loadingLibrary.IsVisible = false;
                loadingLibrary.IsBusy = false;
                ListViewLibrary.IsVisible = true;
                return;
            }
        }
        private async void ListViewLibrary_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/update_library_hit.php?id=" + Convert.ToString((e.ItemData as LibraryData).library_id));
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage client_response = await client.GetAsync(App.WebsiteHostUrl + "/ws/update_library_hit.php?id=" + Convert.ToString((e.ItemData as LibraryData).library_id));
                if (client_response.IsSuccessStatusCode)
                {
                    var audUrl = "https://www.community-center.example/library/" + (e.ItemData as LibraryData).library_category.ToLower() + "/" + Convert.ToString((e.ItemData as LibraryData).library_id) + ".mp3";
                    await CrossMediaManager.Current.Play(new MediaFile(audUrl));
                }
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("Error", (ex.InnerException ?? ex).ToString(), "ok");
            }
        }
    }
}
