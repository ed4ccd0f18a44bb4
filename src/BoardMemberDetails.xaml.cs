/*
 * Shows one board member's page: the constructor keeps the member id and styles the navigation
 * bar, and each time the page appears it loads the member's name and photo from a JSON web
 * service, then the list of boards the member has sat on. Each load hides its view behind a
 * loading indicator while the request runs, shows the view again afterwards, and reports failures
 * in an alert. The nested class is the shape each board entry is read into, with a display year
 * formatted in an Arabic culture.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;

namespace Lanvidex
{
    public partial class BoardMemberDetails : ContentPage
    {
        int id;
        public BoardMemberDetails(int board_member)
        {
            InitializeComponent();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Title);
            NavigationPage.SetHasNavigationBar(this, true);
            // An empty title here sets the back button text that pages pushed on top of this one
            // will show.
            NavigationPage.SetBackButtonTitle(this, "");

            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.White;

            // Both loads in OnAppearing read this id, so going back to the page fetches the same
            // member again.
            id = board_member;
        }

        /// <summary>
        /// The details load is awaited, so the boards request starts only after it has finished or
        /// failed. GetMemberBoards is not awaited, so this method returns while the list is still
        /// loading.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await GetMemberDetails();
            GetMemberBoards();
        }

        /// <summary>
        /// Returns true both on success and after a caught error, so callers await it only for
        /// ordering.
        /// </summary>
        private async Task<bool> GetMemberDetails()
        {
            try
            {
                ImageBoardMemberDetails.IsVisible = false;
                loadingBoardMemberDetails.IsVisible = true;

                var client = new HttpClient
                {
                    BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/get_board_member_details.php?id=" + id)
                };
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.GetAsync(App.WebsiteHostUrl + "/ws/get_board_member_details.php?id=" + id);
                // A non-success status throws here, and the catch shows the exception message in
                // an alert.
                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    // The reply is read as a JSON array and only its first element is used; an id
                    // of 7 gives an image file named 7.png. An empty array makes obj[0] throw,
                    // which the catch reports.
                    dynamic obj = JsonConvert.DeserializeObject(jsonResult);

                    ImageBoardMemberDetails.Source = new Uri("https://www.community-board.example/gallery/board_members/" + Convert.ToString(obj[0].board_member_id) + ".png");
                    LabelBoardMemberDetailsName.Text = Convert.ToString(obj[0].board_member_name);

                    Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Convert.ToString(obj[0].board_member_name));

                }

                loadingBoardMemberDetails.IsVisible = false;
                ImageBoardMemberDetails.IsVisible = true;

                return true;
            }
            catch (Exception e)
            {
                // After an error the spinner is hidden but the image stays hidden.
                await DisplayAlert("Error", e.Message, "Try Again");
                loadingBoardMemberDetails.IsVisible = false;
            }
            return true;
        }

        public async void GetMemberBoards()
        {
            try
            {
                ListViewBoardMemberDetails.IsVisible = false;
                loadingBoardMemberDetailsBoards.IsBusy = true;
                loadingBoardMemberDetailsBoards.IsVisible = true;

                var client = new HttpClient
                {
                    BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/get_member_boards.php?id=" + Convert.ToString(id))
                };
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage response = await client.GetAsync(App.WebsiteHostUrl + "/ws/get_member_boards.php?id=" + Convert.ToString(id));
                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();

                    // JSON property names must match board_from and member_title. A JSON null
                    // makes the collection constructor throw, which the catch handles.
                    IList<BoardDetails> memberBoards = new ObservableCollection<BoardDetails>(JsonConvert.DeserializeObject<List<BoardDetails>>(jsonResult));
                    ListViewBoardMemberDetails.ItemsSource = memberBoards;

                    loadingBoardMemberDetailsBoards.IsVisible = false;
                    loadingBoardMemberDetailsBoards.IsBusy = false;
                    ListViewBoardMemberDetails.IsVisible = true;
                }
            }
            catch (Exception e)
            {
                // The second alert opens only after the first is dismissed. The list is then shown
                // even though no items were loaded.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", (e.Message), "Ok");
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Home", ("Please check your internet connection!"), "Ok");
                loadingBoardMemberDetailsBoards.IsVisible = false;
                loadingBoardMemberDetailsBoards.IsBusy = false;
                ListViewBoardMemberDetails.IsVisible = true;
                return;
            }
            return;
        }

        public class BoardDetails
        {
            public DateTime board_from { get; set; }
            public string member_title { get; set; }
            public string board_from_arabic
            {
                get
                {
                    // Only the year is formatted, and the ar-AE culture decides the calendar and
                    // digits used.
                    var arCulture = new System.Globalization.CultureInfo("ar-AE");
                    string arabicDate = board_from.ToString("yyyy", arCulture);
                    return arabicDate;
                }
            }
        }
    }
}
