using System.Linq;
using Xunit;

public class DeviceTests : PhoneTest
{
    [Fact]
    public void ContactPopupDialsItsNumbersAndTheLinksOpenTheirPages()
    {
        // Only navigates here, so the returned screen is not checked.
        Do("tap btnContact");
        // The popup frames its heading with "--" and lists both numbers under it, one per line.
        Assert.Contains("-- اتصل بنا --\nالهاتف\n17000000\n17000001", Do("tap ContactNumbers"));
        Assert.Contains("» dial 17000001", Do("tap 17000001"));
        // Back closes the popup, so no "--" heading is left on the screen.
        Assert.DoesNotContain("--", Do("back"));
        Assert.Contains("» open https://www.instagram.com/sample_center/", Do("tap ContactInstagram"));
        Assert.Contains("» open https://www.facebook.com/sample.center/", Do("tap ContactFacebook"));
        Assert.Contains("» open https://twitter.com/sample_center", Do("tap ContactTwitter"));
        Assert.Contains("» open https://www.youtube.com/user/SampleCenter", Do("tap ContactYoutube"));
        Assert.Contains("» open https://api.whatsapp.com/send?phone=+971500000000", Do("tap ContactWhatsapp"));
    }

    [Fact]
    public void SettingsRegisterForPushShowThePlayerIdUnsubscribeSwitchSegmentsAndShowAbout()
    {
        Assert.Contains("SwitchPushNotifications: off\n[حول التطبيق]", Do("tap btnSettings"));
        // Single throws unless exactly one line carries the register prefix; the last
        // space-separated word of that line is the player id checked on the next line.
        var registered = Do("toggle SwitchPushNotifications").Split('\n').Single(l => l.StartsWith("» push register ONESIGNAL_APP_ID player "));
        // Reopening settings must show the switch on, followed by that same player id.
        Assert.Contains("SwitchPushNotifications: on\n" + registered.Split(' ').Last(), Do("back", "tap btnSettings"));
        Assert.Contains("» push subscription off", Do("toggle SwitchPushNotifications"));
        Assert.Contains("SwitchPushNotifications: off", Do("back", "tap btnSettings"));
        // Segment 1 hides the push switch and segment 0 brings it back.
        Assert.DoesNotContain("SwitchPushNotifications", Do("select SegmentSettings 1"));
        Assert.Contains("SwitchPushNotifications", Do("select SegmentSettings 0"));
        Assert.Contains("-- حول التطبيق --\nLanvidex\n1.0.0", Do("tap btnAboutApp"));
        Do("back");
    }
}
