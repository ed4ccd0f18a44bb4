/*
 * Shows the members of one board. The constructor stores the board id, builds a title from the
 * year of the passed date, then starts an asynchronous fetch. That fetch downloads the member list
 * as JSON from the site's web service and binds it to a list view. While the request runs, the
 * list is hidden behind a busy indicator; on success or on an exception the indicator is hidden
 * and the list shown again. Tapping a member pushes a details page for that member's id.
 */
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvidex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardMembers : ContentPage
    {
        int board_id;

        /// <summary>
        /// Shape of one JSON item. Newtonsoft fills these properties by matching their names to the
        /// JSON keys, so renaming a property stops that field from being filled.
        /// </summary>
        public class BoardDetails
        {
            public int board_member_id { get; set; }
            public string board_member_guid { get; set; }
            public string board_member_name { get; set; }
            public string member_title { get; set; }

            /// <summary>
            /// Computed rather than read from JSON: the photo address is built from the numeric id,
            /// so a member with id 42 maps to an image file named 42.png in the gallery folder.
            /// </summary>
            public string member_photo
            {
                get
                {
                    return string.Format("https://www.board-portal.example/gallery/board_members/{0}.png", board_member_id);
                }
            }
        }

        public BoardMembers (int board, DateTime title)
		{
			InitializeComponent ();
            // Logged with the title set by the XAML, because the year-based title is only assigned
            // further down.
            Analytics.TrackEvent(this.Title, null);

            // The bar colour lines below cast the application's main page to NavigationPage, so
            // they throw if the main page is any other page type.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            
            this.board_id = board;
            // Only the year of the passed date is used: a board starting in 2015 shows the fixed
            // Arabic prefix followed by 2015.
            this.Title = "مرسوم لسنة " + title.Year.ToString();

            // Not awaited, so the constructor returns while the request is still running, and the
            // method updates the page itself when the request finishes.
            GetBoardMembers();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public async void GetBoardMembers()
        {
            try
            {
                ListViewBoardMembers.IsVisible = false;
                loadingBoardMembers.IsBusy = true;
                loadingBoardMembers.IsVisible = true;

                HttpClient _client = new HttpClient();
                _client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_board_members.php?board=" + Convert.ToString(board_id));
                _client.DefaultRequestHeaders.Accept.Clear();
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The full address, with the board id as a query parameter, is passed here as
                // well, so the request does not depend on BaseAddress.
                HttpResponseMessage response = await _client.GetAsync(App.WebsiteHostUrl + "/ws/populate_board_members.php?board=" + Convert.ToString(board_id));
                // Throws for any non-success status, which sends control to the catch block
                // instead of past the check below.
                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    ObservableCollection<BoardDetails> _item_collection = new ObservableCollection<BoardDetails>(JsonConvert.DeserializeObject<List<BoardDetails>>(await response.Content.ReadAsStringAsync()));
                    ListViewBoardMembers.ItemsSource = _item_collection;

                    loadingBoardMembers.IsVisible = false;
                    loadingBoardMembers.IsBusy = false;
                    ListViewBoardMembers.IsVisible = true;
                }
            }
            catch (Exception exception)
            {
                // Two alerts are shown in turn, first the exception text and then a connectivity
                // hint. The list is then made visible again, still holding whatever it held
                // before.
                await Application.Current.MainPage.DisplayAlert("Home", exception.Message, "Ok");
                await Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                loadingBoardMembers.IsVisible = false;
                loadingBoardMembers.IsBusy = false;
                ListViewBoardMembers.IsVisible = true;
            }
        }

        void ListViewBoardMembers_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // ItemData is the tapped BoardDetails item, and its id selects the member shown on the
            // pushed page.
            Application.Current.MainPage.Navigation.PushAsync(new BoardMemberDetails((e.ItemData as BoardDetails).board_member_id));
        }
    }
}
