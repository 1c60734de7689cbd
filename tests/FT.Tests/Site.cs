using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace FT.Tests
{
    /// <summary>A browser session on the site: signs in through the sign-in stand-in, then calls the page.</summary>
    public class Site
    {
        public const string Retail = "http://127.0.0.1:8080";
        public const string Admin = "http://127.0.0.1:8081";

        // Submit and confirm values that every order carries.
        public const string Order = "2=C1001|3=G1|7=P|39=MF01|12=test|10=NORMAL|11=|25=0|27=E123456|28=Y|29=BANK01|30=50100012345|32=|31=";

        private readonly HttpClient client;

        public Site(string userId, string groupId, string baseUrl = Retail)
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(baseUrl) };
            Get("/stubs/Login.aspx?UserId=" + userId + "&GroupId=" + groupId).EnsureSuccessStatusCode();
        }

        public HttpResponseMessage Get(string path)
        {
            return client.GetAsync(path).Result;
        }

        /// <summary>The page's answer to param (N=value|N=value...).</summary>
        public string Call(string param)
        {
            return Get("/frmOrderEntryAJAX.aspx?param=" + Uri.EscapeDataString(param)).Content.ReadAsStringAsync().Result;
        }

        /// <summary>Confirms an order and answers its number.</summary>
        public string Place(string param)
        {
            string answer = Call("1=5|15=C|" + param + "|" + Order);
            return Regex.Match(answer, @"Order No\. (\d+) placed").Groups[1].Value;
        }
    }
}
