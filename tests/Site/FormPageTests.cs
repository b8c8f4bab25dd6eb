/*
 * Runs the plug-in's form page end to end on the running site. It covers installation on the first
 * visit, submitting a new form, and opening, editing and cancelling a saved one. It also covers
 * the web view reached with an auth token and the host's delete API. Each test signs in through
 * Browser and posts the page back with chosen radio and text values. It then checks the rendered
 * HTML and the rows in the site's database through SiteSetUp's Query and Count, including the
 * audit rows.
 */
using System.Net;
using NUnit.Framework;
using static FormPlugin_CervicalCancer.Tests.Site.SiteSetUp;

namespace FormPlugin_CervicalCancer.Tests.Site
{
    public class FormPageTests
    {
        /// <summary>
        /// Name and value pairs for PostBack. Radio groups are sent by group name with the chosen
        /// radio's ID as the value, text boxes by their own ID, and btnSubmit names the clicked
        /// button. The comment contains &lt; and &amp;, so later checks also show they are stored
        /// and displayed as typed.
        /// </summary>
        private static readonly string[] Answers =
        {
            "FormType", "rbFormTypeNew", "VisitType", "rbVisitTypeOther", "txtVisitTypeOther", "Referred twice",
            "Reason", "rbReasonLesion", "txtGravida", "3", "txtPara", "2", "HIVStatus", "rbPHHIVPos",
            "OnHAART", "rbPHHIVHAARTYes", "COLP", "rbCOLPHSIL", "txtCommentsAdditionalInfo", "Seen at clinic, lesion < 1 cm & friable", "btnSubmit", "Submit"
        };

        /// <summary>clinician1 fills in a new form for the seeded referral; returns its document's ID.</summary>
        private static long SubmitNewForm(Browser browser)
        {
            browser.Get(Browser.NewForm);
            // Posts to the page just loaded, so its hidden state fields go back along with the
            // answers.
            browser.PostBack(Browser.NewForm, Answers);
            // The highest DocumentID is taken as the form just created. SQLite returns integers as
            // Int64, which is why the cast is to long.
            return (long)Query("SELECT max(DocumentID) FROM CervicalCancer");
        }

        private static long Audits(string action, string source, long documentID)
        {
            // Audit rows point at the answers row by its own key, so they are joined to
            // CervicalCancer to count them per document; @p0 to @p2 follow the order of the values
            // passed.
            return Count("SELECT count(*) FROM AuditParams a JOIN CervicalCancer c ON a.ObjectID = c.CervicalCancerID " +
                "WHERE a.ObjectType = 'Plugin' AND a.Action = @p0 AND a.Source = @p1 AND c.DocumentID = @p2", action, source, documentID);
        }

        [Test]
        public void InstallRegistersThePluginOnceThenRedirectsToSignIn()
        {
            // Two anonymous visits: the second must not register the plug-in again, which the
            // counts of exactly one below check.
            for (int visit = 0; visit < 2; visit++)
            {
                var visitor = new Browser();
                visitor.Get(Browser.NewForm);
                Assert.AreEqual(HttpStatusCode.Found, visitor.Response.StatusCode);
                // Browser does not follow redirects, so the 302 and its Location are checked
                // directly.
                StringAssert.EndsWith("/signin.aspx", visitor.Response.Headers.Location.ToString());
            }
            Assert.AreEqual(1, Count("SELECT count(*) FROM PAssembly p JOIN PRelationship r ON r.PAssembly_PAssemblyID = p.PAssemblyID " +
                "WHERE p.Namespece = 'FormPlugin_CervicalCancer' AND r.Table2 = 'cervicalcancer'"));
            Assert.AreEqual(1, Count("SELECT count(*) FROM DocumentType WHERE GUID = 'cea4d8c1-d294-424b-9cb1-a4bab2146b8e' " +
                "AND ViewPageName = 'Plugins/CervicalCancer/CervicalCancerForm.aspx' AND PAssembly_PAssemblyID IS NOT NULL"));
            Assert.AreEqual(1, Count("SELECT count(*) FROM Specialty WHERE Name = 'Gynecology'"));
        }

        [Test]
        public void SubmitOnANewFormCreatesTheDocumentAndAnswersAndShowsThem()
        {
            var browser = Browser.SignedIn("clinician1");
            long documentID = SubmitNewForm(browser);

            // Radio choices are stored as readable text, not control IDs. For example,
            // rbVisitTypeOther with its text box becomes "Other: Referred twice", and
            // rbReasonLesion becomes the full reason wording.
            Assert.AreEqual("Other: Referred twice|Lesion too large for cryotherapy|3|2|Positive|Yes|HSIL|Seen at clinic, lesion < 1 cm & friable", Query(
                "SELECT VisitType || '|' || Reason || '|' || Gravida || '|' || Para || '|' || HIVStatus || '|' || OnHAART || '|' || COLP || '|' || CommentsAndAdditInfo " +
                "FROM CervicalCancer WHERE DocumentID = @p0", documentID));
            // The document must belong to referral 1, from NewForm's ParentID=1, with patient 1
            // and user 2 as its author.
            Assert.AreEqual(1, Count("SELECT count(*) FROM Document d JOIN DocumentType t ON d.DocumentType_DocumentTypeID = t.DocumentTypeID " +
                "WHERE d.DocumentID = @p0 AND t.Name = 'Cervical Cancer Form' AND d.Referral_ReferralID = 1 AND d.Patient_PatientID = 1 AND d.Author_UserID = 2", documentID));
            Assert.AreEqual(1, Audits("Create", "Form", documentID));
            // After Submit the page switches to read mode instead of staying in edit mode.
            Assert.IsTrue(browser.Shows("pnlRead") && !browser.Shows("pnlEdit"));
            Assert.AreEqual("Other: Referred twice", browser.Text("lblVisitType"));
            // The navigate call back to the referral appears with its apostrophes HTML-encoded as
            // &#39;.
            StringAssert.Contains("navigate(&#39;Referral&#39;, &#39;1&#39;", browser.Html);
        }

        [Test]
        public void OpeningASavedFormShowsItsAnswersAndAuditsOpen()
        {
            long documentID = SubmitNewForm(Browser.SignedIn("clinician1"));
            var browser = Browser.SignedIn("clinician1");
            // Opened in a new session by document ID, so the answers shown come from the database,
            // not from the submitting page.
            browser.Get(Browser.SavedForm(documentID));

            Assert.IsTrue(browser.Shows("pnlRead") && browser.Shows("btnEdit") && !browser.Shows("pnlEdit"));
            Assert.AreEqual("HSIL", browser.Text("lblCOLP"));
            // Text decodes the label, so this shows the < and & come back exactly as typed.
            Assert.AreEqual("Seen at clinic, lesion < 1 cm & friable", browser.Text("lblCommentsandAdditional"));
            Assert.AreEqual(1, Audits("Open", "Form", documentID));
        }

        [Test]
        public void EditRestoresTheAnswersAndSubmitUpdatesThem()
        {
            long documentID = SubmitNewForm(Browser.SignedIn("clinician1"));
            var browser = Browser.SignedIn("clinician1");
            string form = Browser.SavedForm(documentID);
            browser.Get(form);
            // Edit is a postback on the read page; it swaps to the edit panel with the stored
            // answers put back into the controls.
            browser.PostBack(form, "btnEdit", "Edit");

            Assert.IsTrue(browser.Shows("pnlEdit"));
            foreach (var radio in new[] { "rbFormTypeNew", "rbVisitTypeOther", "rbReasonLesion", "rbPHHIVPos", "rbPHHIVHAARTYes", "rbCOLPHSIL" })
                Assert.IsTrue(browser.IsChecked(radio), radio);
            Assert.AreEqual("Referred twice", browser.Value("txtVisitTypeOther"));
            // COLP was HSIL, so the Other text box for COLP stays empty.
            Assert.AreEqual("", browser.Value("txtCOLPOther"));

            // Continues from the restored edit page, so only COLP, its Other text and the HIV
            // status change; every other answer is posted back as restored.
            browser.PostBack(form, "COLP", "rbCOLPOther", "txtCOLPOther", "Polyp", "HIVStatus", "rbPHHIVNeg", "btnSubmit", "Submit");
            Assert.AreEqual("Other: Polyp|Negative", Query("SELECT COLP || '|' || HIVStatus FROM CervicalCancer WHERE DocumentID = @p0", documentID));
            // UpdatedDt later than CreatedDt shows that the document row itself was touched, not
            // only the answers.
            Assert.AreEqual(1, Count("SELECT count(*) FROM Document WHERE DocumentID = @p0 AND UpdatedDt > CreatedDt", documentID));
            Assert.AreEqual(1, Audits("Update", "Form", documentID));
            Assert.AreEqual("Other: Polyp", browser.Text("lblCOLP"));
        }

        [Test]
        public void CancelReturnsASavedFormToItsStoredAnswersAndClosesAnUnsavedOne()
        {
            var browser = Browser.SignedIn("clinician1");
            long documentID = SubmitNewForm(browser);
            string form = Browser.SavedForm(documentID);
            browser.Get(form);
            browser.PostBack(form, "btnEdit", "Edit");
            // Gravida is changed on the page but Cancel is pressed, so both the label and the
            // stored row must keep 3.
            browser.PostBack(form, "txtGravida", "9", "btnCancel", "Cancel");
            Assert.IsTrue(browser.Shows("pnlRead") && !browser.Shows("pnlEdit"));
            Assert.AreEqual("3", browser.Text("lblGravida"));
            Assert.AreEqual("3", Query("SELECT Gravida FROM CervicalCancer WHERE DocumentID = @p0", documentID));

            browser.Get(Browser.NewForm);
            // Cancel on an unsaved form closes it with document ID 0, and the unchanged
            // max(DocumentID) shows that nothing was saved.
            browser.PostBack(Browser.NewForm, "btnCancel", "Cancel");
            StringAssert.Contains("parent.ObjHandler.formClose('Document', '0')", browser.Html);
            Assert.AreEqual(documentID, Query("SELECT max(DocumentID) FROM Document"));
        }

        [Test]
        public void WebViewShowsTheAnswersWithoutButtonsOrHeaderAndAuditsTheRestApi()
        {
            long documentID = SubmitNewForm(Browser.SignedIn("clinician1"));
            var app = new Browser();
            // There is no sign-in here: web view with an AuthToken identifies the user, and the
            // open is audited with source RESTApi instead of Form.
            app.Get(Browser.SavedForm(documentID) + "&webview=1&AuthToken=token-clinician1");

            Assert.AreEqual("HSIL", app.Text("lblCOLP"));
            foreach (var hidden in new[] { "btnEdit", "btnNavigate", "btnOpen", "ViewDocumentHeader" })
                Assert.IsFalse(app.Shows(hidden), hidden);
            Assert.AreEqual(1, Audits("Open", "RESTApi", documentID));

            var stranger = new Browser();
            stranger.Get(Browser.SavedForm(documentID) + "&webview=1&AuthToken=unknown");
            // An unknown token is redirected with a 302 and the answers are not rendered.
            Assert.AreEqual(HttpStatusCode.Found, stranger.Response.StatusCode);
            Assert.IsFalse(stranger.Shows("lblCOLP"));
        }

        [Test]
        public void HostDeleteApiRemovesTheAnswersCommentsAndDocument()
        {
            long documentID = SubmitNewForm(Browser.SignedIn("clinician1"));
            // The comment's text embeds the document ID, so the count below can still find it
            // after the document is gone.
            Query("INSERT INTO Comment (Text, Document_DocumentID) VALUES ('On ' || @p0, @p0)", documentID);
            var client = new Browser();

            client.Delete("api/Document/" + documentID + "?AuthToken=token-clinician1");
            Assert.AreEqual(HttpStatusCode.OK, client.Response.StatusCode, client.Html);
            Assert.AreEqual("true", client.Html);
            // Three counts are summed, so any leftover answers row, comment or document makes the
            // total non-zero.
            Assert.AreEqual(0, Count("SELECT (SELECT count(*) FROM CervicalCancer WHERE DocumentID = @p0) + (SELECT count(*) FROM Comment WHERE Text = 'On ' || @p0) " +
                "+ (SELECT count(*) FROM Document WHERE DocumentID = @p0)", documentID));

            // Deleting the same ID again answers 404 with false rather than reporting a second
            // success.
            client.Delete("api/Document/" + documentID + "?AuthToken=token-clinician1");
            Assert.AreEqual(HttpStatusCode.NotFound, client.Response.StatusCode);
            Assert.AreEqual("false", client.Html);
        }
    }
}
