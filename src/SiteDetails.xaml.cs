/*
 * Shows one site in a Syncfusion tab view. The constructor puts a SiteInfo control for the given
 * id in the info tab and starts its load. Selecting tab 0 rebuilds that control, and selecting tab
 * 1 builds a SiteLocation map from the static coordinates. Tapping the tab titled "S" shares the
 * static name and details instead of switching tabs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Net.Http;

namespace Lanvidex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SiteDetails : ContentPage
    {
        AppLinkEntry _applink;

        private int site_id;
        /// <summary>
        /// Static, so these values persist across page instances, and sharing uses whatever was
        /// last stored.
        /// </summary>
        public static string site_name, site_details;

        public static double site_latitude, site_longitude;
        private object site_data;

        public SiteDetails(int id, string name)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            site_id = id;
            this.Title = name;

            var info = new SiteInfo(site_id, SiteDetailsTabView);
            tabInfo.Content = info;
            info.GetSiteInfo();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void SiteDetailsTabView_TabItemTapped(object sender, Syncfusion.XForms.TabView.TabItemTappedEventArgs e)
        {
            // The body is the name, the details, then a fixed closing line, separated by blank
            // lines.
            if(e.TabItem.Title == "S")
            {                
                string body = site_name + "\n\n" + site_details + "\n\n\n" + "لمزيد من المعلومات يرجى تنزيل تطبيقنا" + "\n\n";
                CrossShare.Current.Share(new Plugin.Share.Abstractions.ShareMessage
                {
                    Text = body,
                    Title = site_name,
                    Url = "www.endowments.example"
                }, new ShareOptions { ChooserTitle = site_name });

                // Cancelling keeps the "S" tab from becoming selected, so the current tab stays
                // visible after sharing.
                e.Cancel = true;
            }
        }

        private void SiteDetailsTabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            var i = e.Index;
            // Each return to tab 0 creates a fresh SiteInfo and loads again, and indexes other
            // than 0 or 1 are ignored.
            if(i == 0)
            {
                var info = new SiteInfo(site_id, SiteDetailsTabView);
                tabInfo.Content = info;
                info.GetSiteInfo();
            }
            else if(i==1)
            {
                // The coordinates are read at selection time, and they are 0 if never assigned.
                var maps = new SiteLocation(site_latitude, site_longitude);
                tabLocation.Content = maps;
            }
        }

        private void Location_ItemTapped(object sender, Syncfusion.SfRadialMenu.XForms.ItemTappedEventArgs e)
        {
        }
    }
}
