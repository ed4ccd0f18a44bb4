/*
 * Lists the boards fetched from the site's web service and lets the user open one. The constructor
 * styles the navigation bar and starts an unawaited fetch. That fetch hides the list behind a busy
 * indicator, deserializes the JSON array into BoardDetails items and binds them. Tapping a board
 * passes its id and start date to the members page, which loads that board's members under a title
 * built from the start year.
 */
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvidex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Boards : ContentPage
    {
        /// <summary>
        /// One board from the JSON array. The two year strings are derived on each read rather than
        /// stored.
        /// </summary>
        public class BoardDetails
        {
            public int board_id { get; set; }
            public DateTime board_from { get; set; }
            public DateTime board_to { get; set; }
            public string board_from_arabic
            {
                get
                {
                    // Formats only the year part under the ar-AE culture, so every start date
                    // within the same year yields the same string. board_to_arabic does the same
                    // for the end date.
                    CultureInfo arabic = new CultureInfo("ar-AE");
                    return board_from.ToString("yyyy", arabic);
                }
            }
            public string board_to_arabic
            {
                get
                {
                    CultureInfo arabic = new CultureInfo("ar-AE");
                    return board_to.ToString("yyyy", arabic);
                }
            }
        }

        public Boards()
		{
			InitializeComponent ();
            Analytics.TrackEvent(this.Title, null);

            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            // Runs without await, so the page appears first and the list fills in when the
            // response arrives.
            GetBoards();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public async void GetBoards()
        {
            try
            {
                ListViewBoards.IsVisible = false;
                loadingBoards.IsBusy = true;
                loadingBoards.IsVisible = true;

                HttpClient _client = new HttpClient();
                _client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_boards.php");
                _client.DefaultRequestHeaders.Accept.Clear();
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Sent without parameters; whatever array comes back is bound in full, in the
                // order received.
                HttpResponseMessage response = await _client.GetAsync(App.WebsiteHostUrl + "/ws/populate_boards.php");
                // Throws for any non-success status, so the failure path is handled only by the
                // catch block.
                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    ObservableCollection<BoardDetails> _item_collection = new ObservableCollection<BoardDetails>(JsonConvert.DeserializeObject<List<BoardDetails>>(await response.Content.ReadAsStringAsync()));
                    ListViewBoards.ItemsSource = _item_collection;

                    loadingBoards.IsVisible = false;
                    loadingBoards.IsBusy = false;
                    ListViewBoards.IsVisible = true;
                }
            }
            catch (Exception exception)
            {
                // On any failure, including a network error or a body that does not parse as a
                // list of boards, the user sees the exception message and a connectivity hint. The
                // list is then shown again without its contents being replaced.
                await Application.Current.MainPage.DisplayAlert("Home", exception.Message, "Ok");
                await Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                loadingBoards.IsVisible = false;
                loadingBoards.IsBusy = false;
                ListViewBoards.IsVisible = true;
            }
        }

        void ListViewBoards_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Both values come from the tapped item: board_id picks the members to load, and
            // board_from supplies the year for that page's title.
            Application.Current.MainPage.Navigation.PushAsync(new BoardMembers((e.ItemData as BoardDetails).board_id, (e.ItemData as BoardDetails).board_from));
        }
    }
}
