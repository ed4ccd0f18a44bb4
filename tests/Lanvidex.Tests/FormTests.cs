/*
 * Fills the service forms and the signup form through the phone. Each empty required field gives
 * its own error before anything is stored. A 500 from the applications or users route is shown as
 * an error line and leaves the form open for a retry. The next tap then saves, returns to the home
 * page and appends a row to the in-process web services' data.
 */
using System.Text.Json.Nodes;
using Xunit;

public class FormTests : PhoneTest
{
    /// <summary>
    /// Reads the live table each time it is used, so Last is always the row appended by the latest
    /// save.
    /// </summary>
    JsonArray Applications => WebServices.Data["applications"].AsArray();
    JsonNode Last => Applications[Applications.Count - 1];

    [Fact]
    public void ReligiousConsultationChecksItsFieldsThenStoresAndSendsTheMessages()
    {
        Do("tap btnServices", "tap ListViewServices 0");
        Assert.Contains("! خطأ: يرجى إدخال موضوع الاستشارة", Do("tap btnSaveNewServicesReligiousConsultation"));
        Assert.Contains("! خطأ: يرجى كتابة تفصيل الاستشارة", Do("type txtServicesReligiousConsultationSubject زكاة", "tap btnSaveNewServicesReligiousConsultation"));
        // Four rows are still there after two validation errors, so neither failed tap stored
        // anything.
        Assert.Equal(4, Applications.Count);
        // Failing removes the applications table only for these two commands, so the save gets a
        // 500; the fields typed here stay filled for the plain retry on the next line.
        Assert.Contains("! Error: Response status code does not indicate success: 500 (Internal Server Error).", Failing("applications", "type txtServicesReligiousConsultationDetails كم نصاب الزكاة؟", "tap btnSaveNewServicesReligiousConsultation"));
        Assert.Contains("== الرئيسية ==", Do("tap btnSaveNewServicesReligiousConsultation"));
        // The stored row is checked by joining number, service name, subject and details with
        // spaces; for example, the new row gets number 1005.
        Assert.Equal("1005 استشارة دينية زكاة كم نصاب الزكاة؟", $"{Last["application_number"]} {Last["service_name"]} {Last["application_subject"]} {Last["details"]}");
        // Sent collects the email and SMS lines the web services produced for the saved
        // application.
        Assert.Contains("email: استشارة دينية #1005 جديد زكاة", WebServices.Sent);
        // No name follows the greeting here; in the signup test the greeting carries the new
        // user's first name.
        Assert.Contains("sms to : السلام عليكم . تم استلام طلبكم. نوع الطلب: استشارة دينية. رقم الطلب: 1005 الحالة: جديد", WebServices.Sent);
    }

    [Fact]
    public void SMSSubscriptionChecksTheMobileThenStoresIt()
    {
        Do("tap btnServices", "tap ListViewServices 1");
        Assert.Contains("! خطأ: يرجى إدخال رقم الهاتف النقال", Do("tap btnSaveNewServicesSMSSubscription"));
        Assert.Contains("! Error: Response status code does not indicate success: 500 (Internal Server Error).", Failing("applications", "type txtServicesSMSSubscriptionMobile 36000000", "tap btnSaveNewServicesSMSSubscription"));
        Assert.Contains("== الرئيسية ==", Do("tap btnSaveNewServicesSMSSubscription"));
        // Only the service name and the mobile number of the stored row are checked.
        Assert.Equal("الاشتراك في الرسائل النصية 36000000", $"{Last["service_name"]} {Last["mobile"]}");
    }

    [Fact]
    public void FeedbackFromContactChecksItsFieldsThenStoresIt()
    {
        // Reaches the feedback form through the message entry on the contact page, not through the
        // services list.
        Do("tap btnContact", "tap ContactMessage");
        Assert.Contains("! خطأ: يرجى إدخال موضوع الملاحظة", Do("tap btnSaveNewServicesFeedback"));
        Assert.Contains("! خطأ: يرجى كتابة تفاصيل الملاحظة", Do("type txtServicesFeedbackSubject اقتراح", "tap btnSaveNewServicesFeedback"));
        Assert.Contains("! Error: Response status code does not indicate success: 500 (Internal Server Error).", Failing("applications", "type txtServicesFeedbackDetails تمديد ساعات المكتبة", "tap btnSaveNewServicesFeedback"));
        Assert.Contains("== الرئيسية ==", Do("tap btnSaveNewServicesFeedback"));
        Assert.Equal("الملاحظات والاقتراحات اقتراح تمديد ساعات المكتبة", $"{Last["service_name"]} {Last["application_subject"]} {Last["details"]}");
    }

    [Fact]
    public void SignupChecksItsFieldsThenRegistersTheUserForLaterApplicationsAndTheirList()
    {
        Do("tap btnSignin", "tap btnGoToSignup");
        Assert.Contains("! خطأ: يرجى إدخال الاسم الأول", Do("tap btnSaveNewUser"));
        Assert.Contains("! خطأ: يرجى إدخال رقم الهاتف النقال", Do("type txtSignupFirstName زينب", "tap btnSaveNewUser"));
        // Removing the users table makes the signup route answer 500 while the form keeps its
        // fields.
        Assert.Contains("! Error: Response status code does not indicate success: 500 (Internal Server Error).", Failing("users", "type txtSignupMobile 36000000", "tap btnSaveNewUser"));
        Assert.Contains("== الرئيسية ==", Do("tap btnSaveNewUser"));
        // Files a consultation after signing up to show that later applications carry the new
        // user.
        Do("tap btnServices", "tap ListViewServices 0", "type txtServicesReligiousConsultationSubject صلاة", "type txtServicesReligiousConsultationDetails سؤال", "tap btnSaveNewServicesReligiousConsultation");
        // JsonNode needs the explicit cast to compare with the int id that the web services gave
        // the new user.
        Assert.Equal(3, (int)Last["user_id"]);
        Assert.Contains(WebServices.Sent, line => line.StartsWith("sms to : السلام عليكم زينب."));
        // Goes back twice from the consultation page to reach the home page, then opens My
        // Account.
        var mine = Do("back", "back", "tap btnMyAccount");
        Assert.Contains("0. 1005 | استشارة دينية | صلاة", mine);
        // 1003 belongs to user 1, as the My Account list test shows, so it must not appear in the
        // new user's list.
        Assert.DoesNotContain("1003", mine);
    }
}
