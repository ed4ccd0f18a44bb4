/*
 * Declares a single method, GetMyPhoneNumber, that returns a string.
 */
using System.Net.Mail;

namespace Lanvidex
{
    public interface IPhoneNumberService
    {
        string GetMyPhoneNumber();
    }
}
