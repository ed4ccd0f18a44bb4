/*
 * Shows a contact page that logs its visit to App Center analytics when built, styles the shared
 * navigation bar, and handles taps. One tap builds a right-to-left popup from a template in the
 * page's resources. Another dials the tapped label's text, one opens a feedback page, and the rest
 * open fixed links to social services. Every popup tap replaces the single popup field.
 */
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.PopupLayout;
using System;
using Syncfusion.SfMaps.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace Lanvidex
{
    public partial class Contact : ContentPage
    {
        /// <summary>
        /// Reassigned on each ContactNumbers tap, so it holds only the most recently shown popup.
        /// </summary>
        SfPopupLayout popupLayout;
        public Contact()
        {
            InitializeComponent();
            // Title comes from the XAML that InitializeComponent loads, so that call has to run
            // first.
            Analytics.TrackEvent(Title);
            // The bar colour lines below cast the app's main page to NavigationPage and throw
            // InvalidCastException if it is any other page type.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
        }




        private void ContactNumbers_Tapped(object sender, EventArgs e)
        {
            popupLayout = new SfPopupLayout();
            popupLayout.FlowDirection = FlowDirection.RightToLeft;
            popupLayout.PopupView.HeightRequest = 350;
            popupLayout.PopupView.ShowFooter = false;

            // The resources indexer throws KeyNotFoundException if the page lacks this template
            // key.
            popupLayout.PopupView.ContentTemplate = (DataTemplate)Resources["ContactDetailsTemplate"];
            popupLayout.PopupView.AnimationMode = AnimationMode.Zoom;
            popupLayout.PopupView.ShowCloseButton = true;
            popupLayout.PopupView.HeaderTitle = "اتصل بنا";
            popupLayout.Show(this.Content);
        }

        private void ContactTelephoneDial_Tapped(object sender, EventArgs e)
        {
            // Only a Label sender works here, since the cast throws for anything else; its
            // displayed text is used as the number to dial.
            var text = ((Label)sender).Text;
            PhoneDialer.Open(text);
        }

        private void ContactMessage_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ServicesFeedback());
        }

        private void ContactInstagram_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.instagram.com/sample_center/"));
        }

        private void ContactFacebook_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.facebook.com/sample.center/"));
        }

        private void ContactTwitter_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://twitter.com/sample_center"));
        }

        private void ContactYoutube_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.youtube.com/user/SampleCenter"));
        }

        private void ContactWhatsapp_Tapped(object sender, EventArgs e)
        {
            // The phone number and a pre-filled, URL-encoded message travel in the query string.
            Device.OpenUri(new Uri("https://api.whatsapp.com/send?phone=+971500000000&text=I%27m%20interested%20in%20your%20car%20for%20sale"));
        }
    }
}
