/*
 * Shows a month calendar and, for the selected day, the events the web service returns for that
 * date's Gregorian and Hijri day and month. The constructor and the selection handler follow the
 * same path: store the date, keep its Gregorian and Hijri day and month as strings in fields, then
 * call GetCalendar. GetCalendar reads those fields to build Arabic date descriptions for an
 * analytics event and to form the request query. It then shows the event list, a no-events label
 * or an error alert. A custom header label is created when the header loads and is rewritten on
 * each month change.
 */
using Syncfusion.ListView.XForms;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvidex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar : ContentPage
    {
        /// <summary>
        /// Shared state: written before every GetCalendar call and read by it both for the
        /// descriptions and for the query string.
        /// </summary>
        DateTime date;
        string selected_day;
        string selected_month;
        /// <summary>
        /// Day and month of the same date under the HijriCalendar field below, also kept as strings
        /// for the query.
        /// </summary>
        string hijri_day;
        string hijri_month;

        /// <summary>
        /// Arabic day-plus-month texts built by GetCalendar and used only as analytics properties.
        /// </summary>
        string gregorian_description;
        string hijri_description;

        /// <summary>
        /// Created in Handle_OnHeaderLoaded and reused by Handle_MonthChanged, which only changes
        /// its text.
        /// </summary>
        Label label;
        public class CalendarData
        {
            public int calendar_id { get; set; }
            public string calendar_description { get; set; }
        }

        /// <summary>
        /// A field initializer runs before the constructor body, so this calendar is ready when the
        /// constructor reads today's Hijri parts.
        /// </summary>
        HijriCalendar hijri = new HijriCalendar();
        public Calendar()
        {
            InitializeComponent();
            Analytics.TrackEvent(this.Title, null);

            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.Black;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            // Sets the control's culture; the header label below formats its text separately with
            // ar-EG.
            CalendarLanvidex.Locale = new CultureInfo("ar-AE");
            MonthViewSettings settings = new MonthViewSettings();
            settings.HeaderTextColor = Color.Blue;
            CalendarLanvidex.MonthViewSettings = settings;

            // Starts on the device's local today, so events for today load before the user selects
            // anything.
            date = DateTime.Now;
            selected_day = date.Day.ToString();
            selected_month = date.Month.ToString();
            
            hijri_day = hijri.GetDayOfMonth(date).ToString();
            hijri_month = hijri.GetMonth(date).ToString();

            GetCalendar();

        }

        void Handle_OnHeaderLoaded(object sender, CalendarHeaderEventArgs args)
        {
            label = new Label();
            // The first header text comes from SelectedDate. The month-change handler switches to
            // DisplayDate, so after paging the header follows the shown month rather than the
            // selection.
            label.Text = args.Calendar.SelectedDate.ToString("MMMM yyyy", new CultureInfo("ar-EG"));
            label.VerticalTextAlignment = TextAlignment.Center;
            label.HorizontalTextAlignment = TextAlignment.Center;
            args.View = label;
        }

        void Handle_MonthChanged(object sender, MonthChangedEventArgs args)
        {
            // Depends on label having already been set by Handle_OnHeaderLoaded, because it
            // rewrites that label instead of building a new view.
            label.Text = args.Calendar.DisplayDate.ToString("MMMM yyyy", new CultureInfo("ar-EG"));
        }

        void Handle_SelectionChanged(object sender, Syncfusion.SfCalendar.XForms.SelectionChangedEventArgs args)
        {
            // Reads the control's SelectedDate rather than the event args, then refreshes the same
            // fields the constructor sets before fetching again.
            date = CalendarLanvidex.SelectedDate;
            selected_day = date.Day.ToString();
            selected_month = date.Month.ToString();

            hijri_day = hijri.GetDayOfMonth(date).ToString();
            hijri_month = hijri.GetMonth(date).ToString();

            GetCalendar();

        }

        public async void GetCalendar()
        {

            // The month string comes from DateTime.Month, so it is always "1" to "12" and exactly
            // one branch matches. For example, day "5" of month "3" gives 5, a space, and the
            // Arabic name for March.
            if (selected_month == "1")
            {
                gregorian_description = selected_day + " يناير";
            }
            else if (selected_month == "2")
            {
                gregorian_description = selected_day + " فبراير";
            }
            else if (selected_month == "3")
            {
                gregorian_description = selected_day + " مارس";
            }
            else if (selected_month == "4")
            {
                gregorian_description = selected_day + " إبريل";
            }
            else if (selected_month == "5")
            {
                gregorian_description = selected_day + " مايو";
            }
            else if (selected_month == "6")
            {
                gregorian_description = selected_day + " يونيو";
            }
            else if (selected_month == "7")
            {
                gregorian_description = selected_day + " يوليو";
            }
            else if (selected_month == "8")
            {
                gregorian_description = selected_day + " أغسطس";
            }
            else if (selected_month == "9")
            {
                gregorian_description = selected_day + " سبتمبر";
            }
            else if (selected_month == "10")
            {
                gregorian_description = selected_day + " أكتوبر";
            }
            else if (selected_month == "11")
            {
                gregorian_description = selected_day + " نوفمبر";
            }
            else if (selected_month == "12")
            {
                gregorian_description = selected_day + " ديسمبر";
            }

            //Hijri Conversion
            if (hijri_month == "1")
            {
                // HijriCalendar.GetMonth also returns 1 to 12, so one name is always chosen. Month
                // 9, for instance, gives the day number followed by the name of Ramadan.
                hijri_description = hijri_day + " محرم";
            }
            else if (hijri_month == "2")
            {
                hijri_description = hijri_day + " صفر";
            }
            else if (hijri_month == "3")
            {
                hijri_description = hijri_day + " ربيع الأول";
            }
            else if (hijri_month == "4")
            {
                hijri_description = hijri_day + " ربيع الثاني";
            }
            else if (hijri_month == "5")
            {
                hijri_description = hijri_day + " جمادى الأولى";
            }
            else if (hijri_month == "6")
            {
                hijri_description = hijri_day + " جمادى الثانية";
            }
            else if (hijri_month == "7")
            {
                hijri_description = hijri_day + " رجب";
            }
            else if (hijri_month == "8")
            {
                hijri_description = hijri_day + " شعبان";
            }
            else if (hijri_month == "9")
            {
                hijri_description = hijri_day + " رمضان";
            }
            else if (hijri_month == "10")
            {
                hijri_description = hijri_day + " شوال";
            }
            else if (hijri_month == "11")
            {
                hijri_description = hijri_day + " ذو القعدة";
            }
            else if (hijri_month == "12")
            {
                hijri_description = hijri_day + " ذو الحجة";
            }

            // The page title is the event name, and the two descriptions are its properties, keyed
            // by the Arabic words for Gregorian and Hijri.
            Analytics.TrackEvent(this.Title, (new Dictionary<string, string> {
                                 { "الميلادي", gregorian_description },
                                 { "الهجري", hijri_description }

            }));



            try
            {
                // Both result views are hidden first, so a previous day's list or no-events label
                // is not shown beside the spinner.
                LabelNoEvents.IsVisible = false;
                ListViewCalendar.IsVisible = false;
                loadingCalendar.IsBusy = true;
                loadingCalendar.IsVisible = true;
                var client = new HttpClient();
                client.BaseAddress = new Uri(App.WebsiteHostUrl + "/ws/populate_calendar.php?day=" + selected_day + "&month=" + selected_month + "&hijri_day=" + hijri_day + "&hijri_month=" + hijri_month);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // All four numeric strings travel as query parameters, so the service receives
                // both calendars' day and month for the one selected date.
                HttpResponseMessage response = await client.GetAsync(App.WebsiteHostUrl + "/ws/populate_calendar.php?day=" + selected_day + "&month=" + selected_month + "&hijri_day=" + hijri_day + "&hijri_month=" + hijri_month);
                // Throws for any non-success status, sending control to the catch block.
                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    var jsonResult = await response.Content.ReadAsStringAsync();

                    // A literal body of false marks a day with no events, instead of an empty
                    // array. That case stops the spinner, shows LabelNoEvents and leaves the list
                    // hidden.
                    if (jsonResult != "false")
                    {
                        // Any other body must be a JSON array of objects with calendar_id and
                        // calendar_description. A body that does not parse throws and reaches the
                        // catch block.
                        ObservableCollection<CalendarData> item_collection = new ObservableCollection<CalendarData>(JsonConvert.DeserializeObject<List<CalendarData>>(jsonResult));
                        ListViewCalendar.ItemsSource = item_collection;

                        loadingCalendar.IsVisible = false;
                        loadingCalendar.IsBusy = false;
                        ListViewCalendar.IsVisible = true;
                    }
                    else
                    {
                        loadingCalendar.IsVisible = false;
                        loadingCalendar.IsBusy = false;

                        LabelNoEvents.IsVisible = true;
                    }
                }
            }
            catch (Exception exception)
            {
                // Alerts the exception text and a connectivity hint, then stops the spinner. Both
                // the list and the no-events label stay hidden afterwards.
                await Application.Current.MainPage.DisplayAlert("Home", exception.Message, "Ok");
                await Application.Current.MainPage.DisplayAlert("Home", "Please check your internet connection!", "Ok");
                loadingCalendar.IsVisible = false;
                loadingCalendar.IsBusy = false;
            }
        }

        void ListViewCalendar_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
        }
    }
}
