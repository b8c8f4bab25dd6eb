/*
 * Checks the contact-info page without signing in, both for a known user with phone numbers and an
 * address and for an unknown user shown in web view.
 */
using NUnit.Framework;

namespace FormPlugin_CervicalCancer.Tests.Site
{
    public class ContactInfoTests
    {
        [Test]
        public void ShowsTheUsersNameEmailPhoneNumbersAndAddresses()
        {
            var page = new Browser();
            page.Get("contactinfo.aspx?UserID=2");

            Assert.AreEqual("Neo Kgosi", page.Text("ContactInfo_lblUserName"));
            Assert.AreEqual("neo.kgosi@example.org", page.Text("ContactInfo_lblEmail"));
            // Each phone number and address must appear as its own list item.
            foreach (var item in new[] { "<li>+267 71 000 001</li>", "<li>+267 39 000 002</li>", "<li>Plot 12, Nyerere Drive, Gaborone</li>" })
                StringAssert.Contains(item, page.Html);
            Assert.IsTrue(page.Shows("ContactInfo_lnkContactInfo"));
        }

        [Test]
        public void AnUnknownUserLeavesTheControlAsItWasAndWebViewHidesTheLink()
        {
            var page = new Browser();
            page.Get("contactinfo.aspx?UserID=99&webview=1");

            // For an unknown user the label stays on the page but empty, so Text finds the element
            // and returns "", not null.
            Assert.AreEqual("", page.Text("ContactInfo_lblUserName"));
            StringAssert.DoesNotContain("<li>", page.Html);
            Assert.IsFalse(page.Shows("ContactInfo_lnkContactInfo"));
        }
    }
}
