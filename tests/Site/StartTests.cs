/*
 * Checks that a signed-in user opening a new form gets the page in edit mode, with a header naming
 * the referral's patient and clinic and with every question block present.
 */
using System.Net;
using NUnit.Framework;

namespace FormPlugin_CervicalCancer.Tests.Site
{
    public class StartTests
    {
        [Test]
        public void NewFormPageAnswersWithTheEditPanelHeaderAndQuestions()
        {
            var browser = Browser.SignedIn("clinician1");
            browser.Get(Browser.NewForm);

            Assert.AreEqual(HttpStatusCode.OK, browser.Response.StatusCode, browser.Html);
            Assert.IsTrue(browser.Shows("pnlEdit"));
            Assert.IsFalse(browser.Shows("pnlRead"));
            // Contains rather than equality, so other text may surround the patient and clinic in
            // the header.
            StringAssert.Contains("Jane Molefe (P-1001), Gaborone Clinic", browser.Text("ViewDocumentHeader"));
            foreach (var question in new[] { "fiFormType", "fiVisitType", "fiReason", "fiPH", "fiPHHIV", "fiCOLP", "fiCommentsAdditionalInfo" })
                Assert.IsTrue(browser.Shows(question), question);
        }
    }
}
