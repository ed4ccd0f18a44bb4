using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Net.Http.Headers;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfPullToRefresh.XForms;
using System.Globalization;
using Microsoft.AppCenter.Analytics;

namespace Lanvidex
{
    public partial class News : ContentPage
    {
        public class NewsArticles
        {
            public int news_id { get; set; }
            public string news_title { get; set; }
            public DateTime created_date { get; set; }
            public string news_image
            {
                get
                {
                    return string.Format("https://www.community-center.example/gallery/news/{0}.png", news_id);
                }
            }
            public string created_date_arabic
            {
                get
                {
                    return created_date.ToString("ddd d MMMM yyyy", new CultureInfo("ar-AE"));
                }
            }
        }

        public News()
        {
            InitializeComponent();
            Analytics.TrackEvent(Title);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.White;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GetNews();
        }
        async void PullToRefreshNews_Refreshing(object sender, EventArgs e)
        {
            PullToRefreshNews.IsRefreshing = true;
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_news.php");
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage client_response = await client.GetAsync(App.WebsiteHostUrl + "/ws/populate_news.php");
                if (client_response.IsSuccessStatusCode)
                {
                    ObservableCollection<NewsArticles> articles = new ObservableCollection<NewsArticles>(JsonConvert.DeserializeObject<List<NewsArticles>>(await client_response.Content.ReadAsStringAsync()));
                    ListViewNews.ItemsSource = articles;
                }
            }
            catch
            {
                PullToRefreshNews.IsRefreshing = false;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                return;
            }
            await Task.Delay(2000);
            PullToRefreshNews.IsRefreshing = false;
        }

        public async void GetNews()
        {
            try
            {
                ListViewNews.IsVisible = false;
                loadingNews.IsBusy = true;
                loadingNews.IsVisible = true;
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_news.php");
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage client_response = await client.GetAsync(App.WebsiteHostUrl + "/ws/populate_news.php");
                client_response.EnsureSuccessStatusCode();
                if (client_response.IsSuccessStatusCode)
                {
                    ObservableCollection<NewsArticles> articles = new ObservableCollection<NewsArticles>(JsonConvert.DeserializeObject<List<NewsArticles>>(await client_response.Content.ReadAsStringAsync()));
                    ListViewNews.ItemsSource = articles;
                    loadingNews.IsVisible = false;
                    loadingNews.IsBusy = false;
                    ListViewNews.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", ex.Message, "Ok");
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                loadingNews.IsVisible = false;
                loadingNews.IsBusy = false;
                ListViewNews.IsVisible = true;
                return;
            }
        }
        private void ListViewNews_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new NewsArticle((e.ItemData as NewsArticles).news_id));
        }
    }
}
