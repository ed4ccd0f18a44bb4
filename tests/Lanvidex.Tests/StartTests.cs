/*
 * Checks that each home menu button opens a page with its own title and that back returns to the
 * home page.
 */
using Xunit;

public class StartTests : PhoneTest
{
    [Theory]
    [InlineData("btnNews", "الأخبار")]
    [InlineData("btnServices", "الخدمات الإلكترونية")]
    [InlineData("btnLibrary", "المكتبة الصوتية")]
    [InlineData("btnCalendar", "التقويم")]
    [InlineData("btnBoards", "مجالس الإدارة")]
    [InlineData("btnMosques", "المساجد")]
    [InlineData("btnMatams", "المآتم")]
    [InlineData("btnCentres", "المراكز الدينية")]
    [InlineData("btnContact", "اتصل بنا")]
    [InlineData("btnSettings", "الإعدادات")]
    [InlineData("btnMyAccount", "حسابي")]
    [InlineData("btnSignin", "تسجيل الدخول")]
    public void HomeMenuEntryOpensItsPage(string button, string title)
    {
        // Going back first shows that the start screen is the home page before each button is
        // tried.
        Assert.StartsWith("== الرئيسية ==", Do("back"));
        Assert.Contains("== " + title + " ==", Do("tap " + button));
        Assert.StartsWith("== الرئيسية ==", Do("back"));
    }
}
