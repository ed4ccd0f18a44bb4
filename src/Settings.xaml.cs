/*
 * Settings page that shows whether this device has a push token and which ID OneSignal reports for
 * it. It also opens an About popup and lets the user turn push notifications on or off. Each time
 * the page appears it asks OneSignal for the IDs through a callback, which sets the switch and the
 * ID label. A segmented control shows or hides the general settings grid. The switch handler
 * unsubscribes when turned off, and re-initialises OneSignal and subscribes when turned on.
 */
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.MediaManager;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;

namespace Lanvidex
{
    public partial class Settings : ContentPage
    {
        /// <summary>
        /// A new popup is made on every About tap; this field keeps only the latest one.
        /// </summary>
        SfPopupLayout popupLayout;

        public Settings()
        {
            InitializeComponent();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Title);
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            // Index 0 is the segment for which SegmentSettings_SelectionChanged shows
            // GridSettingsGeneral.
            SegmentSettings.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs on every appearance, so the switch and ID refresh when the user comes back. It also
        /// makes the general grid visible whatever segment is selected.
        /// </summary>
        protected override void OnAppearing()
        {
            GridSettingsGeneral.IsVisible = true;
            GeneralSettings();
        }

        private void GeneralSettings()
        {
            OneSignal.Current.IdsAvailable(IdsAvailable);
        }

        void IdsAvailable(string userID, string pushToken)
        {
            // A non-blank push token means the device is registered, so the switch shows on; null,
            // empty or blank shows off.
            if (!string.IsNullOrWhiteSpace(pushToken))
            {
                SwitchPushNotifications.IsToggled = true;
            }
            else
            {
                SwitchPushNotifications.IsToggled = false;
            }
            LabelSettingsGeneralPlayerID.Text = userID;
        }

        void AboutApp_Clicked(object sender, System.EventArgs e)
        {
            popupLayout = new SfPopupLayout();
            popupLayout.PopupView.HeightRequest = 350;
            popupLayout.PopupView.ShowFooter = false;
            // The About template from the page resources binds to this view model.
            popupLayout.BindingContext = new AppInfoViewModel();
            popupLayout.PopupView.ContentTemplate = (DataTemplate)Resources["AboutAppTemplate"];
            popupLayout.PopupView.AnimationMode = AnimationMode.Zoom;
            popupLayout.PopupView.ShowCloseButton = true;
            popupLayout.PopupView.HeaderTitle = "حول التطبيق";
            popupLayout.Show();
        }

        void SegmentSettings_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            // Any index other than 0 hides the general grid.
            if (e.Index == 0)
            {
                GridSettingsGeneral.IsVisible = true;
            }
            else
            {
                GridSettingsGeneral.IsVisible = false;
            }
        }

        void Handle_Toggled(object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            // Turning the switch off only drops the subscription, with no re-initialisation.
            if (!e.Value)
            {
                OneSignal.Current.SetSubscription(false);
                return;
            }
            // Turning it on re-runs OneSignal setup with the iOS auto prompt off and launch URLs
            // opened inside the app, then subscribes.
            OneSignal.Current.StartInit("ONESIGNAL_APP_ID")
                     .Settings(new Dictionary<string, bool>() {
                          { IOSSettings.kOSSettingsKeyAutoPrompt, false },
                          { IOSSettings.kOSSettingsKeyInAppLaunchURL, true }
                     })
                     .EndInit();
            OneSignal.Current.SetSubscription(true);
        }
    }
}
