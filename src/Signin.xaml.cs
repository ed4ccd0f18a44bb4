/*
 * Sign-in page whose code-behind logs an analytics event, colours the navigation bar, and opens
 * the sign-up page.
 */
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanvidex
{
    public partial class Signin : ContentPage
    {
        public Signin()
        {
            InitializeComponent();
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Title);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
        }

        private void btnGoToSignup_Clicked(object sender, EventArgs e)
        {
            // Signup is pushed onto the same navigation stack, so Back returns here; the push is
            // not awaited.
            Navigation.PushAsync(new Signup());
        }
    }
}
