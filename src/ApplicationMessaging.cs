/*
 * Asks the website's web services to send an email about an application or an SMS to a mobile
 * number. Each argument is escaped and put into the query of a GET request, and the request is
 * started without waiting for it.
 */
using System;
using System.Net.Http;

namespace Lanvidex
{
    public class ApplicationMessaging
    {
        public void SendEmail(string status, string subject, string serviceName, string applicationNumber)
        {
            // A null argument makes Uri.EscapeDataString throw here, before Send runs, so that
            // error does reach the caller.
            Send(App.WebsiteHostUrl + "/ws/send_email.php?status=" + Uri.EscapeDataString(status) + "&subject=" + Uri.EscapeDataString(subject) + "&service=" + Uri.EscapeDataString(serviceName) + "&number=" + Uri.EscapeDataString(applicationNumber));
        }

        public void SendSMS(string mobile, string message)
        {
            Send(App.WebsiteHostUrl + "/ws/send_sms.php?mobile=" + Uri.EscapeDataString(mobile) + "&message=" + Uri.EscapeDataString(message));
        }

        // Fire and forget: the application is already stored, so a failed send must not escape to the caller.
        async void Send(string url)
        {
            try
            {
                HttpClient client = new HttpClient();
                await client.GetAsync(url);
            }
            catch
            {
            }
        }
    }
}
