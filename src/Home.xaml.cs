/*
 * Code behind of the start page: each button handler pushes a newly built page onto the navigation
 * stack, so every tap adds a new instance rather than returning to an earlier one. The mosque,
 * matam and centre buttons all open SitesList and differ only in the one-letter code each passes.
 */
using System;
using Xamarin.Forms;

namespace Lanvidex
{
    public partial class Home : ContentPage
    {
        public Home()
        {
            // Must run first, since it builds the XAML buttons and hooks their Clicked events to
            // the handlers below.
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // Pages pushed over Home take their back button's text from this title, so the empty
            // string leaves that button without a label.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void btnNews_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new News());
        }

        private void btnServices_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Services());
        }

        private void btnLibrary_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Library());
        }

        private void btnCalendar_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Calendar());
        }

        private void btnBoards_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Boards());
        }

        private void btnMosques_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SitesList("M"));
        }

        private void btnMatams_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SitesList("T"));
        }

        private void btnCentres_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SitesList("C"));
        }

        private void btnContact_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Contact());
        }

        private void btnSettings_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Settings());
        }

        private void btnMyAccount_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MyAccount());
        }

        private void btnSignin_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Signin());
        }
    }
}
