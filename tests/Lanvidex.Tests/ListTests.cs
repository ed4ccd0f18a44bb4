/*
 * Opens each list page on the phone and checks its rows, which render as "index. field | field".
 * Several tests edit WebServices.Data in place and then pull to refresh or reopen the page to show
 * that the screen reloads from the web services. The final theory removes one page's table while
 * its last tap runs, to check the error line and that the "…" loading mark is gone.
 */
using System;
using System.Globalization;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

public class ListTests : PhoneTest
{
    [Fact]
    public void BoardsOpenTheirMembersAndEachMembersBoards()
    {
        // Row 1 of the boards list shows its two years separated by "|".
        Assert.Contains("1. 2020 | 2023", Do("tap btnBoards"));
        var members = Do("tap ListViewBoards 1");
        Assert.Contains("== مرسوم لسنة 2020 ==", members);
        Assert.Contains("| عباس الحسيني | نائب الرئيس", members);
        // A member of another board must be missing, so only the tapped board's memberships are
        // listed.
        Assert.DoesNotContain("محمد العلوي", members);
        var member = Do("tap ListViewBoardMembers 0");
        // A member's page lists every board of that member, one row per year.
        Assert.Contains("حسن الموسوي\n0. رئيس | 2016\n1. رئيس | 2020", member);
    }

    [Fact]
    public void SitesListEachCategoryAndShowInfoMapAndShare()
    {
        // Images render as the URL in angle brackets, before the name.
        Assert.Contains("== المآتم ==\n0. <https://www.sites-directory.example/gallery/sites/3.png> | مأتم الحاج أحمد", Do("tap btnMatams"));
        Assert.Contains("== المراكز الدينية ==", Do("back", "tap btnCentres"));
        // The centre at index 0 has no opening line, while the mosque at index 1 below shows one.
        Assert.DoesNotContain("الافتتاح", Do("tap ListViewSites 0"));
        var project = Do("back", "back", "tap btnMosques", "tap ListViewSites 1");
        Assert.Contains("== مسجد الخير ==\n[Info] | Location | S", project);
        Assert.Contains("الافتتاح : الاثنين 1 سبتمبر 2031\nمسجد الخير\nالسنابس\nقيد الإنشاء", project);
        // Tapping the area label moves to the Location tab, marked by brackets, and shows a map
        // line with the coordinates and a marker.
        Assert.Contains("[Location] | S\nmap 26.236, 50.548 marker Dubai 26.236, 50.548", Do("tap LabelSiteArea"));
        // Selecting tab 2 shares the site and leaves the Location tab selected.
        var shared = Do("select SiteDetailsTabView 2");
        Assert.Contains("» share مسجد الخير: مسجد الخير  قيد الإنشاء   لمزيد من المعلومات يرجى تنزيل تطبيقنا www.endowments.example", shared);
        Assert.Contains("Info | [Location] | S", shared);
    }

    [Fact]
    public void NewsListRefreshesAndOpensAnArticle()
    {
        Assert.Contains("2. <https://www.community-center.example/gallery/news/3.png> | دورة القرآن | الاثنين 10 يونيو 2024", Do("tap btnNews"));
        // Editing the live data shows that the pull reloads the rows rather than reusing the first
        // load.
        WebServices.Data["news"][0]["news_title"] = "خبر جديد";
        Assert.Contains("0. <https://www.community-center.example/gallery/news/1.png> | خبر جديد", Do("pull PullToRefreshNews"));
        Assert.Contains("== الخبر ==\n<https://www.community-center.example/gallery/news/3.png>\nدورة القرآن\nالاثنين 10 يونيو 2024\nدورة للناشئة.", Do("tap ListViewNews 2"));
    }

    [Fact]
    public void LibraryFiltersCountsHitsAndPlays()
    {
        // Renaming item 2 to Latin text lets the search below show that matching ignores case,
        // since "dUA" finds "Dua Kumayl".
        WebServices.Data["library"][2]["library_name"] = "Dua Kumayl";
        Do("tap btnLibrary");
        var filtered = Do("type SearchBarLibrary يس");
        Assert.Contains("0. سورة يس | 85", filtered);
        // Filtering numbers the matches from 0, so no row 1 may exist.
        Assert.DoesNotContain("1.", filtered);
        Assert.Contains("0. Dua Kumayl | 40", Do("type SearchBarLibrary dUA"));
        // Typing with no text clears the filter and restores the full list, with the renamed item
        // back at index 2.
        Assert.Contains("2. Dua Kumayl | 40", Do("type SearchBarLibrary"));
        Assert.Contains("» play https://www.community-center.example/library/quran/2.mp3", Do("tap ListViewLibrary 1"));
        // The count for that item grows from 85 to 86 after the play, and the refresh shows the
        // new count.
        Assert.Contains("1. سورة يس | 86", Do("pull PullToRefreshLibrary"));
    }

    [Fact]
    public void ServicesFilterRefreshAndOpenThePageOfTheirCode()
    {
        Do("tap btnServices");
        var filtered = Do("type SearchBarServices الرسائل");
        Assert.Contains("0. الاشتراك في الرسائل النصية", filtered);
        Assert.DoesNotContain("1.", filtered);
        WebServices.Data["services"][2]["service_name"] = "شاركنا";
        // The empty search clears the filter before the pull, so the renamed service shows at
        // index 2.
        Assert.Contains("2. شاركنا", Do("type SearchBarServices", "pull PullToRefreshServices"));
        Assert.Contains("== الملاحظات والاقتراحات ==", Do("tap ListViewServices 2"));
    }

    [Fact]
    public void MyAccountListsUserOnesApplicationsNewestFirst()
    {
        // Setting UserID directly acts as user 1 without signing in.
        Xamarin.Forms.Application.Current.Properties["UserID"] = "1";
        var list = Do("tap btnMyAccount");
        Assert.Contains("0. 1003 | الملاحظات والاقتراحات | مواقف السيارات | جديد | الجمعة 20 سبتمبر 2024\n1. 1002", list);
        Assert.Contains("2. 1001", list);
        // 1004 belongs to another user until the next line moves it to user 1; the pull then lists
        // it.
        Assert.DoesNotContain("1004", list);
        WebServices.Data["applications"][3]["user_id"] = 1;
        Assert.Contains("1004", Do("pull PullToRefreshMyApplications"));
    }

    [Fact]
    public void CalendarLoadsTheEventsOfTheSelectedGregorianOrHijriDay()
    {
        var today = DateTime.Today;
        // A Gregorian event (hijri 0) on today's day and month makes the calendar show an event as
        // soon as it opens.
        WebServices.Data["calendar"].AsArray().Add(new JsonObject { ["calendar_id"] = 9, ["calendar_description"] = "درس اليوم", ["day"] = today.Day, ["month"] = today.Month, ["hijri"] = 0 });
        var opened = Do("tap btnCalendar");
        Assert.Contains(today.ToString("MMMM yyyy", new CultureInfo("ar-EG")), opened);
        Assert.Contains(". درس اليوم", opened);
        var hijri = new HijriCalendar();
        // The 10th day of month 1 of the next Hijri year, converted to a Gregorian date, always
        // lies after today; it is selected in yyyy-MM-dd form.
        var ashura = hijri.ToDateTime(hijri.GetYear(today) + 1, 1, 10, 0, 0, 0, 0);
        var events = Do("select CalendarLanvidex " + ashura.ToString("yyyy-MM-dd"));
        // The header follows the selected date's month, and the day's first event is listed at
        // index 0.
        Assert.Contains(ashura.ToString("MMMM yyyy", new CultureInfo("ar-EG")) + "\n0. عاشوراء", events);
        Assert.Contains("0. الحفل السنوي\n1. الجمعية العمومية", Do("select CalendarLanvidex 2026-12-25"));
        // A day with no events shows the empty message instead of rows.
        Assert.Contains("لا توجد مناسبات في هذا اليوم", Do("select CalendarLanvidex 2026-12-26"));
    }

    [Fact]
    public async Task ListPageWithoutTheWebServicesShowsTheAlerts()
    {
        // With the server stopped, the request cannot connect, so the page shows the internet
        // connection alert rather than a 500.
        await WebServices.StopAsync();
        var news = Do("tap btnNews");
        Assert.Contains("! Home: Please check your internet connection!", news);
        Assert.DoesNotContain("…", news);
    }

    [Theory]
    [InlineData("boards", "tap btnBoards")]
    [InlineData("memberships", "tap btnBoards", "tap ListViewBoards 1")]
    [InlineData("board_members", "tap btnBoards", "tap ListViewBoards 1", "tap ListViewBoardMembers 0")]
    [InlineData("sites", "tap btnMosques")]
    [InlineData("sites", "tap btnMosques", "tap ListViewSites 1")]
    [InlineData("news", "tap btnNews")]
    [InlineData("news", "tap btnNews", "tap ListViewNews 0")]
    [InlineData("library", "tap btnLibrary")]
    [InlineData("services", "tap btnServices")]
    [InlineData("applications", "tap btnMyAccount")]
    [InlineData("calendar", "tap btnCalendar")]
    public void PageWhoseWebServiceAnswersAnErrorSaysSoAndStopsLoading(string table, params string[] taps)
    {
        // Runs all but the last tap normally to reach the page; only the last tap runs without the
        // table. For example, the board_members row opens the boards and board 1 first, then taps
        // member 0 while board_members is missing.
        Do(taps[..^1]);
        var screen = Failing(table, taps[^1]);
        Assert.Contains(": Response status code does not indicate success: 500 (Internal Server Error).", screen);
        // After the error, the "…" loading mark must be gone.
        Assert.DoesNotContain("…", screen);
    }
}
