/*
 * Drives the test site over HTTP the way a browser would, one page at a time. Each Get, Delete or
 * PostBack stores the response and its HTML. Text, Shows, IsChecked, Value and the next PostBack
 * all read that last page. Redirects are not followed, so a test sees a 302 and its Location
 * header itself. A shared cookie container keeps the sign-in session across requests. HTML is read
 * with regular expressions that expect double-quoted attributes.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace FormPlugin_CervicalCancer.Tests.Site
{
    /// <summary>A browser session on the test site: it keeps its cookies and posts pages back with their own fields.</summary>
    public class Browser
    {
        public const string NewForm = "Plugins/CervicalCancer/CervicalCancerForm.aspx?ParentIDType=Referral&ParentID=1";

        private readonly HttpClient _Client;

        public HttpResponseMessage Response { get; private set; }
        public string Html { get; private set; }

        public Browser()
        {
            _Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = SiteSetUp.Url };
        }

        public static string SavedForm(long documentID)
        {
            return "Plugins/CervicalCancer/CervicalCancerForm.aspx?id=" + documentID;
        }

        public static Browser SignedIn(string userName)
        {
            var browser = new Browser();
            browser.Get("signin.aspx");
            // Posts the sign-in page's own fields back with the user name and the clicked button,
            // so any hidden state on that page goes along.
            browser.PostBack("signin.aspx", "txtUserName", userName, "btnSignIn", "Sign in");
            return browser;
        }

        public string Get(string path)
        {
            // .Result blocks until the response arrives, so every call completes before the test's
            // next assertion.
            return Read(_Client.GetAsync(path).Result);
        }

        public string Delete(string path)
        {
            return Read(_Client.DeleteAsync(path).Result);
        }

        /// <summary>
        /// Posts the last page back as a browser would: its hidden and text inputs and its checked
        /// radios, overridden by these name and value pairs.
        /// </summary>
        public string PostBack(string path, params string[] namesAndValues)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string type = Attribute(input.Value, "type");
                // Only these input kinds are sent, and unchecked radios are left out. Buttons and
                // other inputs go only when named in namesAndValues.
                if (type == "hidden" || type == "text" || (type == "radio" && input.Value.Contains("checked")))
                    fields[Attribute(input.Value, "name")] = Attribute(input.Value, "value") ?? "";
            }
            // Arguments alternate name, then value; for example ("btnEdit", "Edit") adds one
            // field, replacing any value read from the page, so the array must hold whole pairs.
            for (int i = 0; i < namesAndValues.Length; i += 2)
                fields[namesAndValues[i]] = namesAndValues[i + 1];
            return Read(_Client.PostAsync(path, new FormUrlEncodedContent(fields)).Result);
        }

        /// <summary>The text of the element with that ID, or null when the page does not show it.</summary>
        public string Text(string id)
        {
            // Captures text up to the first '<' after the element's opening tag, so only a leading
            // text node is returned; an empty element gives "", not null.
            var element = Regex.Match(Html, "id=\"" + id + "\"[^>]*>([^<]*)<");
            return element.Success ? WebUtility.HtmlDecode(element.Groups[1].Value) : null;
        }

        public bool Shows(string id)
        {
            return Html.Contains("id=\"" + id + "\"");
        }

        public bool IsChecked(string radioID)
        {
            // Expects id to be the first attribute of the input tag and checked to be written as
            // checked="checked".
            return Regex.IsMatch(Html, "<input id=\"" + radioID + "\"[^>]*checked=\"checked\"");
        }

        public string Value(string inputID)
        {
            // When no such input exists, Match yields an empty string, Attribute finds nothing,
            // and the result is "", the same as an empty value attribute.
            return Attribute(Regex.Match(Html, "<input[^>]*id=\"" + inputID + "\"[^>]*>").Value, "value") ?? "";
        }

        private string Read(HttpResponseMessage response)
        {
            Response = response;
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }

        private static string Attribute(string tag, string name)
        {
            // The \b stops a match inside a longer word, so "type" does not match in "subtype=";
            // values come back HTML-decoded, so &amp; reads as &.
            var attribute = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
            return attribute.Success ? WebUtility.HtmlDecode(attribute.Groups[1].Value) : null;
        }
    }
}
