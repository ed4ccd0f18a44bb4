/*
 * Shows one news article. The page keeps the id passed to its constructor and fetches that article
 * again from the web services each time it appears. The image stays hidden behind a loading
 * indicator until the first row of the JSON answer fills the image, title, date and text. Any
 * failure ends in two alerts.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Lanvidex
{
    public partial class NewsArticle : ContentPage
    {
        int id;
        public NewsArticle(int news_id)
        {
            InitializeComponent();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Title);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");

            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.White;

            id = news_id;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GetNewsArticle();
        }

        public async void GetNewsArticle()
        {
            try
            {
                ImageNewsArticle.IsVisible = false;
                loadingNewsArticle.IsVisible = true;

                var client = new HttpClient
                {
                    BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/get_news_details.php?id=" + id)
                };
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.GetAsync(App.WebsiteHostUrl + "/ws/get_news_details.php?id=" + id);
                // A status outside 200–299 throws an HttpRequestException here, and the catch
                // below shows its message.
                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    // The answer is a JSON array. An empty one, such as for an id with no article,
                    // makes obj[0] throw and ends in the catch.
                    dynamic obj = JsonConvert.DeserializeObject(jsonResult);

                    ImageNewsArticle.Source = new Uri("https://www.community-center.example/gallery/news/" + Convert.ToString(obj[0].news_id) + ".png");
                    LabelNewsArticleTitle.Text = Convert.ToString(obj[0].news_title);
                    // The ar-AE culture supplies the day and month names for this format. A
                    // created_date that cannot be cast to DateTime throws into the catch.
                    LabelNewsArticleDate.Text = ((DateTime)obj[0].created_date).ToString("ddd d MMMM yyyy", new CultureInfo("ar-AE"));
                    LabelNewsArticleDetails.Text = Convert.ToString(obj[0].news_details);

                    Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Convert.ToString(obj[0].news_title));
                }

                loadingNewsArticle.IsVisible = false;
                ImageNewsArticle.IsVisible = true;
            }
            catch (Exception e)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", (e.Message), "Ok");
                // A second, general alert follows the error's own message. Only the loading
                // indicator is reset here, so the image stays hidden.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", ("Please check your internet connection!"), "Ok");
                loadingNewsArticle.IsVisible = false;
            }
        }
    }
}
