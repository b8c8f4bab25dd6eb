/*
 * Tests the plug-in's JSON API at api/CervicalCancerForm. GET finds saved forms by document,
 * referral or author, limited to the caller's sites. POST creates or reuses the patient, creates
 * the referral, document and answers, pushes referral rows to connected clients and logs a
 * ReferralReady notification. Post and Get return the status code and the parsed body so tests can
 * check refusals, while Posted and DocumentIDs assert success first. Created sums four table
 * counts so a test can prove that a refused or repeated POST added nothing.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static FormPlugin_CervicalCancer.Tests.Site.SiteSetUp;

namespace FormPlugin_CervicalCancer.Tests.Site
{
    public class RestApiTests
    {
        /// <summary>
        /// Builds a full POST body for the patient with that visible ID; each anonymous-type member
        /// becomes a JSON property of the same name, and PostID stays null unless given.
        /// </summary>
        private static JObject Form(string visibleID, string postID = null)
        {
            return JObject.FromObject(new
            {
                Patient_VisibleID = visibleID, Patient_DOB = "1980-03-02", Referral_Summary = "VIA positive", Referral_Urgency = 2,
                Referral_SecondaryID = "APP-" + visibleID, DateTime = "2026-12-13T10:00:00", PostID = postID, COLP = "HSIL"
            });
        }

        private static HttpStatusCode Post(string authToken, JObject form, out JToken answer)
        {
            using (var client = new HttpClient { BaseAddress = Url })
            {
                var response = client.PostAsync("api/CervicalCancerForm?AuthToken=" + authToken, new StringContent(form.ToString(), Encoding.UTF8, "application/json")).Result;
                // Every answer is parsed as JSON, refusals included, so a body that is not JSON
                // fails here rather than in the caller's assertion.
                answer = JToken.Parse(response.Content.ReadAsStringAsync().Result);
                return response.StatusCode;
            }
        }

        private static JToken Posted(string authToken, JObject form)
        {
            JToken answer;
            // The answer text is the failure message, so a refused POST reports the server's
            // reason.
            Assert.AreEqual(HttpStatusCode.OK, Post(authToken, form, out answer), answer.ToString());
            return answer;
        }

        private static HttpStatusCode Get(string query, out JArray forms)
        {
            using (var client = new HttpClient { BaseAddress = Url })
            {
                var response = client.GetAsync("api/CervicalCancerForm?" + query).Result;
                forms = JArray.Parse(response.Content.ReadAsStringAsync().Result);
                return response.StatusCode;
            }
        }

        private static long[] DocumentIDs(string query)
        {
            JArray forms;
            Assert.AreEqual(HttpStatusCode.OK, Get(query, out forms));
            // Reads DocumentID as a number from each form object in the returned array.
            return forms.Select(f => (long)f["DocumentID"]).ToArray();
        }

        private static long Created()
        {
            // One total across the four tables that POST writes to, so a new row in any of them
            // changes it.
            return Count("SELECT (SELECT count(*) FROM Patient) + (SELECT count(*) FROM Referral) + (SELECT count(*) FROM Document) + (SELECT count(*) FROM CervicalCancer)");
        }

        [Test]
        public void GetFindsFormsByDocumentReferralAndAuthorAtTheUsersSites()
        {
            var saved = Posted("token-clinician1", Form("P-1001"));
            long documentID = (long)saved["DocumentID"];

            // Without By, id is looked up as a document ID.
            CollectionAssert.AreEqual(new[] { documentID }, DocumentIDs("AuthToken=token-clinician1&id=" + documentID));
            CollectionAssert.AreEqual(new[] { documentID }, DocumentIDs("AuthToken=token-clinician1&By=referral&id=" + saved["ReferralID"]));
            CollectionAssert.Contains(DocumentIDs("AuthToken=token-clinician1&By=author&id=2"), documentID);
            // clinician2 gets an empty list rather than an error, because the form is not at that
            // user's sites; admin sees it.
            CollectionAssert.IsEmpty(DocumentIDs("AuthToken=token-clinician2&id=" + documentID));
            CollectionAssert.AreEqual(new[] { documentID }, DocumentIDs("AuthToken=token-admin&id=" + documentID));

            JArray forms;
            // An unknown token gives 401 with an empty JSON array as the body.
            Assert.AreEqual(HttpStatusCode.Unauthorized, Get("AuthToken=unknown&id=" + documentID, out forms));
            CollectionAssert.IsEmpty(forms);
        }

        [Test]
        public void PostCreatesThePatientFromTheLookupAndTheReferralDocumentAndAnswers()
        {
            var saved = Posted("token-clinician1", Form("OM-900100"));
            long documentID = (long)saved["DocumentID"], referralID = (long)saved["ReferralID"];

            Assert.AreEqual("HSIL", (string)saved["COLP"]);
            // The stored names, patient ID, birth date and gender are not in the POST body, which
            // carries only the visible ID and 1980-03-02. substr keeps only the date part of
            // DateOfBirth.
            Assert.AreEqual("Boitumelo|Seretse|GC-5521|1985-04-12|F|1", Query("SELECT FirstName || '|' || LastName || '|' || SPatientID || '|' || " +
                "substr(DateOfBirth, 1, 10) || '|' || Gender || '|' || Site_SiteID FROM Patient WHERE PatientID = @p0", (long)saved["PatientID"]));
            Assert.AreEqual(1, Count("SELECT count(*) FROM Referral r JOIN Specialty s ON r.Specialty_SpecialtyID = s.SpecialtyID " +
                "WHERE r.ReferralID = @p0 AND s.Name = 'Gynecology' AND r.Ready = 1 AND r.isPublic = 0 AND r.Summary = 'VIA positive'", referralID));
            // Fields absent from the body are stored as empty strings; a NULL in any of them would
            // make the whole || concatenation NULL.
            Assert.AreEqual("HSIL||", Query("SELECT COLP || '|' || VisitType || '|' || CommentsAndAdditInfo FROM CervicalCancer WHERE DocumentID = @p0", documentID));
            // Three Create audits from the REST API are expected: the patient and the referral by
            // object ID, and the plug-in row matched by its ReferralID.
            Assert.AreEqual(3, Count("SELECT count(*) FROM AuditParams WHERE Action = 'Create' AND Source = 'RESTApi' AND " +
                "((ObjectType = 'Patient' AND ObjectID = @p0) OR (ObjectType = 'Referral' AND ObjectID = @p1) OR (ObjectType = 'Plugin' AND ReferralID = @p1))",
                (long)saved["PatientID"], referralID));

            // row is a format pattern with the referral ID already inside; {0} takes the tab name,
            // so each check looks for one addDashRow call on one connection and tab.
            string log = Log(), row = ".addDashRow([\"{0}\",[" + referralID + ",";
            StringAssert.Contains("Client(conn-wrihc-clinician1)" + string.Format(row, "tabWRIHC"), log);
            StringAssert.Contains("Client(conn-ur-clinician1)" + string.Format(row, "tabUR"), log);
            // Each entry is "connection|tab"; none of these pairs may have received the row.
            foreach (var notPushed in new[] { "conn-wrihc-clinician2|tabWRIHC", "conn-wratm-clinician1|tabWRATM", "conn-ur-clinician2|tabUR", "conn-ur-specialist|tabUR" })
                StringAssert.DoesNotContain("Client(" + notPushed.Split('|')[0] + ")" + string.Format(row, notPushed.Split('|')[1]), log);

            // The notification may be logged after the response returns, so the log is polled up
            // to 50 times at 100 ms, about 5 s, before the final check.
            for (int wait = 0; wait < 50 && !Log().Contains("Notification ReferralReady for " + referralID + "\n"); wait++)
                Thread.Sleep(100);
            StringAssert.Contains("Notification ReferralReady for " + referralID + "\n", Log());
        }

        [Test]
        public void PostReusesAPatientOnlyAtTheUsersSitesElseCreatesAnAnonymousOne()
        {
            // P-1001 resolves to existing patient 1 for clinician1.
            Assert.AreEqual(1, (long)Posted("token-clinician1", Form("P-1001"))["PatientID"]);

            // P-2001 must not reuse patient 2; instead a new patient with an empty first name and
            // last name Anonymous is made at site 1.
            long patientID = (long)Posted("token-clinician1", Form("P-2001"))["PatientID"];
            Assert.AreNotEqual(2, patientID);
            Assert.AreEqual("|Anonymous|1", Query("SELECT FirstName || '|' || LastName || '|' || Site_SiteID FROM Patient WHERE PatientID = @p0", patientID));
        }

        [Test]
        public void PostRefusesMissingRequiredValuesAndUnauthorizedUsers()
        {
            long before = Created();
            JToken answer;
            // Each required field is removed in turn from an otherwise complete body, and each
            // removal must give 400.
            foreach (var required in new[] { "Patient_VisibleID", "Patient_DOB", "Referral_Summary", "Referral_Urgency" })
            {
                var form = Form("P-1001");
                form.Remove(required);
                Assert.AreEqual(HttpStatusCode.BadRequest, Post("token-clinician1", form, out answer), required);
            }
            Assert.AreEqual(HttpStatusCode.Unauthorized, Post("unknown", Form("P-1001"), out answer));
            Assert.AreEqual(HttpStatusCode.Unauthorized, Post("token-nosites", Form("P-1001"), out answer));
            // None of the refused requests may have left any rows behind.
            Assert.AreEqual(before, Created());
        }

        [Test]
        public void RepeatedPostIDReturnsTheSavedFormAndCreatesNothing()
        {
            // A new GUID makes this PostID unique to this test.
            var form = Form("P-1001", "app-" + Guid.NewGuid());
            long documentID = (long)Posted("token-clinician1", form)["DocumentID"];
            long before = Created();

            Assert.AreEqual(documentID, (long)Posted("token-clinician1", form)["DocumentID"]);
            // The same PostID returns the first document to its author and to admin, clinician2 is
            // refused, and the totals show no second copy was made.
            Assert.AreEqual(documentID, (long)Posted("token-admin", form)["DocumentID"]);
            JToken answer;
            Assert.AreEqual(HttpStatusCode.Unauthorized, Post("token-clinician2", form, out answer));
            Assert.AreEqual(before, Created());
        }
    }
}
