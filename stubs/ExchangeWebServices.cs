// Stand-in for Microsoft.Exchange.WebServices.Data (EWS), which no registry serves. Office 365 is
// a sign-in service: nothing here reaches a network. AutodiscoverUrl takes the endpoint from the
// address's domain and throws for an address with no domain; Folder.Bind needs a Url and
// credentials and then returns a Folder.
using System;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion { Exchange2013 }

    public enum ConnectingIdType { SmtpAddress }

    public enum WellKnownFolderName { MsgFolderRoot }

    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public abstract class ExchangeCredentials
    {
    }

    public class WebCredentials : ExchangeCredentials
    {
        public WebCredentials(string username, string password)
        {
        }
    }

    public class ImpersonatedUserId
    {
        public ImpersonatedUserId(ConnectingIdType idType, string id)
        {
        }
    }

    public class ExchangeService
    {
        public ExchangeService(ExchangeVersion requestedServerVersion)
        {
        }

        public bool TraceEnabled { get; set; }
        public bool EnableScpLookup { get; set; }
        public ExchangeCredentials Credentials { get; set; }
        public Uri Url { get; set; }
        public ImpersonatedUserId ImpersonatedUserId { get; set; }
        public int Timeout { get; set; }

        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            int iAt = emailAddress.IndexOf('@');
            if (iAt < 0 || iAt == emailAddress.Length - 1)
            {
                throw new FormatException("No domain in the address: " + emailAddress);
            }
            Url = new UriBuilder(Uri.UriSchemeHttps, emailAddress.Substring(iAt + 1)).Uri;
        }
    }

    public class Folder
    {
        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            if (service.Url == null || service.Credentials == null)
            {
                throw new InvalidOperationException("Bind needs a Url and credentials.");
            }
            return new Folder();
        }
    }
}
