using System;
using System.Net.Http;

namespace Lanvidex
{
    public class ApplicationMessaging
    {
        public async void SendEmail(string status, string subject, string serviceName, string applicationNumber)
        {
            try
            {
                HttpClient client = new HttpClient();
                await client.GetAsync(App.WebsiteHostUrl + "/ws/send_email.php?status=" + Uri.EscapeDataString(status) + "&subject=" + Uri.EscapeDataString(subject) + "&service=" + Uri.EscapeDataString(serviceName) + "&number=" + Uri.EscapeDataString(applicationNumber));
            }
            catch
            {
            }
        }

        public async void SendSMS(string mobile, string message)
        {
            try
            {
                HttpClient client = new HttpClient();
                await client.GetAsync(App.WebsiteHostUrl + "/ws/send_sms.php?mobile=" + Uri.EscapeDataString(mobile) + "&message=" + Uri.EscapeDataString(message));
            }
            catch
            {
            }
        }
    }
}
