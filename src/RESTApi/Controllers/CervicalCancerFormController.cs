/*
 * Handles the cervical cancer form over the REST API. Get authenticates a token and returns the
 * stored form records for one referral, one author or one document, narrowed to patients the
 * caller may see. Post checks for a repeated PostID, then finds or creates the patient and creates
 * a referral and a document in the main SecondOpinion store, each saved at once so its generated
 * ID can feed SignalR pushes and audit entries. Only after the document is saved does it write the
 * form record to the plugin's own store, linked only by DocumentID, and then start a background
 * notification. The two stores use separate UnitOfWorkScope types, so entities are never shared
 * between them; only plain IDs and copied values cross over.
 */
namespace FormPlugin_CervicalCancer.RESTApi.Controllers
{
    using log4net;
    using log4net.Config;
    using Microsoft.AspNet.SignalR;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using System.Web;
    using System.Web.Http;
    using FormPlugin_CervicalCancer;
    using SecondOpinion;
    using SecondOpinion.RESTApi.v1;
    using SecondOpinion.Dashboard;
    using SecondOpinion.SignalRHubs;

    public class CervicalCancerFormController : ApiController
    {
        /// <summary>
        /// Bus is taken from SecondOpinionBus.Instance when the controller is created; Post writes
        /// SessionName on it, and both actions use it for access checks and audit entries.
        /// </summary>
        private ISecondOpinionBus Bus = SecondOpinionBus.Instance;
        private ILog _Log = SecondOpinionBus.Instance.Log;

        /// <summary>
        /// By is matched case-insensitively: "referral" filters on the referral's ID, "author" on
        /// the author's user ID, and any other value, including the default empty string, treats id
        /// as a DocumentID. The response code stays Unauthorized with an empty list when the token
        /// does not resolve to a user.
        /// </summary>
        public HttpResponseMessage Get(string AuthToken = "", int id = 0, string By = "")
        {
            var responseCode = HttpStatusCode.Unauthorized;
            IList<CCRACResponse.CervicalCancerFormResponse> objResponse = new List<CCRACResponse.CervicalCancerFormResponse>();
            IList<CervicalCancer> CervicalCancers = new List<CervicalCancer>();

            IList<Document> documents = new List<Document>();
            User AuthorizedUser = null;

            using (SecondOpinion.UnitOfWorkScope scope = new SecondOpinion.UnitOfWorkScope()) //rollback on dispose
            {
                AuthorizedUser = CRAM.Auth(AuthToken, scope);

                if (null != AuthorizedUser)
                {
                    // The whole Documents table is loaded with ToList before filtering, so the
                    // predicate runs in memory over navigation properties. The GUID is the same
                    // document type string that Post assigns, which is how Get finds only this
                    // plugin's documents.
                    if (By.ToLower() == "referral")
                        documents = scope.DbContext.Documents.ToList().Where(d => d.Referral.ReferralID == id && d.DocumentType.isPlugin && d.DocumentType.GUID == "cea4d8c1-d294-424b-9cb1-a4bab2146b8e").ToList();
                    else if (By.ToLower() == "author")
                        documents = scope.DbContext.Documents.ToList().Where(d => d.Author.UserID == id && d.DocumentType.isPlugin && d.DocumentType.GUID == "cea4d8c1-d294-424b-9cb1-a4bab2146b8e").ToList();
                    else
                        documents = scope.DbContext.Documents.ToList().Where(d => d.DocumentID == id && d.DocumentType.isPlugin && d.DocumentType.GUID == "cea4d8c1-d294-424b-9cb1-a4bab2146b8e").ToList();

                    // The role comparison ignores case; only a user whose Roles value is exactly
                    // "serviceadmin" skips the per-patient filter.
                    if (AuthorizedUser.Roles.ToLower() != "serviceadmin")
                    {
                        //filter down by user's site(s)
                        documents = documents.ToList().Where(d =>
                            Bus.UserHasAccessToPatient(AuthorizedUser, d.Referral.Patient)
                        ).ToList();
                    }
                    // OK is set for any authorized caller, even when no documents match, so an
                    // empty list with 200 means "nothing found" rather than "not allowed".
                    responseCode = HttpStatusCode.OK;
                }

            }//end using

            // The document list was materialized inside the first scope; from here on only its
            // DocumentID values are read, so the disposed context is no longer needed.
            if (documents.Count > 0)
            {
                if (null != AuthorizedUser)
                {
                    using (FormPlugin_CervicalCancer.UnitOfWorkScope cervi_scope = new FormPlugin_CervicalCancer.UnitOfWorkScope())
                    {
                        // Form records are matched to documents by ID in memory. For example,
                        // documents 5 and 9 select only the plugin rows whose DocumentID is 5 or
                        // 9; a document without a plugin row adds nothing.
                        CervicalCancers = cervi_scope.DbContext.CervicalCancers.ToList().Where(c => documents.Any(d => d.DocumentID == c.DocumentID)).ToList();
                    }
                    // Each stored record is wrapped in a response object, in the order the plugin
                    // table was enumerated.
                    objResponse = CervicalCancers.ToList().Select(c => new CCRACResponse.CervicalCancerFormResponse(c)).ToList();
                }
            }


            // Unauthorized callers get an empty list body rather than null, so clients can always
            // expect an array.
            return Request.CreateResponse<IList<CCRACResponse.CervicalCancerFormResponse>>(responseCode, objResponse);
        }


        /// <summary>
        /// The form arrives in the body and the token in the query string; a missing token defaults
        /// to an empty string and then fails authorization.
        /// </summary>
        public HttpResponseMessage Post(CCRACRequest.CervicalCancerFormRequest CervicalCancerFormRequest, [FromUri(Name = "AuthToken")] string AuthToken = "")
        {
            // SessionName is set before any validation, so it is written even for requests that
            // are rejected.
            Bus.SessionName = AuthToken;

            // A body that could not be bound arrives as null and is answered with 400 and no
            // content before anything is logged or read.
            if (null == CervicalCancerFormRequest)
                return Request.CreateResponse<CCRACResponse.CervicalCancerFormResponse>(HttpStatusCode.BadRequest, null);

            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : Params => [ Patient_VisibleID=" + CervicalCancerFormRequest.Patient_VisibleID + ", Patient_DOB=" + CervicalCancerFormRequest.Patient_DOB + " ]");

            try
            {
                // Unauthorized is the default result; it survives to the final response when the
                // token fails or the user has no sites, and then the body is null.
                var responseCode = HttpStatusCode.Unauthorized;

                CCRACResponse.CervicalCancerFormResponse objResponse = null;

                // One hub context is fetched up front and reused for every broadcast and
                // per-connection push below.
                IHubContext hubCtx = GlobalHost.ConnectionManager.GetHubContext<ReviewHub>(); // for Dashboard.CDM
                Patient patient = null;
                Referral referral = null;
                Document document = null;
                User AuthorizedUser = null;
                CervicalCancer CervicalCancer = null;
                // The site count is read while the first scope is open, because Sites is a
                // navigation property that needs its context.
                int sitescount = 0;


                using (SecondOpinion.UnitOfWorkScope scope = new SecondOpinion.UnitOfWorkScope()) //rollback on dispose
                {
                    _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Authorizing User)");
                    AuthorizedUser = CRAM.Auth(AuthToken, scope);
                    if (null != AuthorizedUser)
                    {
                        _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (User " + AuthorizedUser.UserName + " Authorized)");
                    }
                    else
                    {
                        _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : User Not Authorized");
                    }

                    sitescount = null != AuthorizedUser ? AuthorizedUser.Sites.Count : 0;

                }//end using

                // A user with no sites is treated like an unauthorized one, since a new patient
                // must be placed on one of the user's sites.
                if (null != AuthorizedUser && sitescount > 0)
                {
                    _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : PostID=" + CervicalCancerFormRequest.PostID);
                    // PostID makes posts repeatable: a client resending the same PostID gets the
                    // existing record back instead of a second patient, referral and document. An
                    // empty or null PostID skips this check, so every such post creates new rows.
                    if (!string.IsNullOrEmpty(CervicalCancerFormRequest.PostID))
                    {
                        _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Checking for duplicate Post)");
                        using (FormPlugin_CervicalCancer.UnitOfWorkScope dupe_scope = new FormPlugin_CervicalCancer.UnitOfWorkScope()) //rollback on dispose
                        {
                            // FirstOrDefault returns a single match; if several rows share a
                            // PostID, the first one the query returns is used.
                            CervicalCancer = dupe_scope.DbContext.CervicalCancers.Where(x => x.PostID == CervicalCancerFormRequest.PostID).FirstOrDefault();
                        }

                        if (CervicalCancer != null)
                        {
                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Duplicate Post found)");
                            bool hasAccess = AuthorizedUser.Roles.ToLower() == "serviceadmin";
                            if (!hasAccess)
                            {
                                // The IDs are copied into plain locals so that the lambdas in the
                                // main-store scope compare integers rather than entities from the
                                // plugin context.
                                var dupeDocumentId = CervicalCancer.DocumentID;
                                var dupeUserId = AuthorizedUser.UserID;
                                using (SecondOpinion.UnitOfWorkScope access_scope = new SecondOpinion.UnitOfWorkScope()) //rollback on dispose
                                {
                                    // The user is loaded again in a new scope because the earlier
                                    // context was disposed and its navigation data cannot be
                                    // followed.
                                    var accessUser = access_scope.DbContext.Users.Where(u => u.UserID == dupeUserId).FirstOrDefault();
                                    var dupeDocument = access_scope.DbContext.Documents.Where(d => d.DocumentID == dupeDocumentId).FirstOrDefault();
                                    // Access needs the user, the document and its referral to all
                                    // exist and the patient check to pass; any missing piece
                                    // denies access.
                                    hasAccess = null != accessUser && null != dupeDocument && null != dupeDocument.Referral
                                        && Bus.UserHasAccessToPatient(accessUser, dupeDocument.Referral.Patient);
                                }
                            }
                            if (!hasAccess)
                            {
                                // A repeated PostID that belongs to a patient the caller cannot
                                // see returns 401 with no body, so the existing record is not
                                // disclosed.
                                return Request.CreateResponse<CCRACResponse.CervicalCancerFormResponse>(HttpStatusCode.Unauthorized, null);
                            }
                            // A permitted repeat returns the stored record with 200; nothing new
                            // is created and no notification is sent.
                            objResponse = new CCRACResponse.CervicalCancerFormResponse(CervicalCancer);
                            return Request.CreateResponse<CCRACResponse.CervicalCancerFormResponse>(HttpStatusCode.OK, objResponse);
                        }
                    }

                    _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Duplicate Post not found)");

                    // These locals hold values read while create_scope is open, so the plugin
                    // audit entry can be written after that scope is disposed.
                    int siteid = 0;
                    string sitename = "";
                    int patientid = 0;
                    string patientvisibleid = "";
                    int referralid = 0;
                    string referralsecondaryid = "";

                    using (SecondOpinion.UnitOfWorkScope create_scope = new SecondOpinion.UnitOfWorkScope()) //rollback on dispose
                    {

                        // The user is loaded into create_scope so that its Sites and the Author
                        // references below belong to the same context as the new entities.
                        AuthorizedUser = create_scope.DbContext.Users.Where(u => u.UserID == AuthorizedUser.UserID).FirstOrDefault();

                        // When validation fails, nothing is created: document and referral stay
                        // null, no notification runs, and the final response is 400 with a null
                        // body.
                        responseCode = checkRequired(CervicalCancerFormRequest);

                        if (responseCode == HttpStatusCode.OK)
                        {
                            //see if we already have this patient by this MRN for this Origin
                            patient = AuthorizedUser.Sites.ToList().SelectMany(s => s.Patients.ToList(), (s, p) => new { s, p }).Where(b => b.p.VisibleID == CervicalCancerFormRequest.Patient_VisibleID).Select(b => b.p).FirstOrDefault();

                            if (null == patient)
                            {
                                // see if there's a PatientSearch match
                                var ePatientLookup = create_scope.DbContext.ePatientLookups.ToList().Where(e => e.OMANGID.ToLower() == CervicalCancerFormRequest.Patient_VisibleID.ToLower()).FirstOrDefault();

                                if (null != ePatientLookup)
                                {
                                    CervicalCancerFormRequest.Patient_DOB = ePatientLookup.DOB;
                                    CervicalCancerFormRequest.Patient_SecondaryID = ePatientLookup.FacilityNumber;
                                    // The name is split on single spaces. "Jane Ann Doe" gives
                                    // first "Jane" and last "Doe"; "Jane" alone gives first "Jane"
                                    // and an empty last name, which the next check turns into the
                                    // anonymous form.
                                    string[] ePatientData = ePatientLookup.PatientName.Split(' ');
                                    string firstName = ePatientData.Count() >= 1 ? ePatientData[0] : "";
                                    string lastName = ePatientData.Count() >= 2 ? ePatientData[ePatientData.Count() - 1] : "";
                                    CervicalCancerFormRequest.Patient_FirstName = firstName;
                                    CervicalCancerFormRequest.Patient_LastName = lastName;
                                }

                                // If either name part is empty, both are replaced: first becomes
                                // "" and last becomes "Anonymous". For example, a posted "Jane"
                                // with no last name is stored as "" / "Anonymous".
                                if (string.IsNullOrEmpty(CervicalCancerFormRequest.Patient_FirstName) || string.IsNullOrEmpty(CervicalCancerFormRequest.Patient_LastName))
                                {
                                    CervicalCancerFormRequest.Patient_FirstName = "";
                                    CervicalCancerFormRequest.Patient_LastName = "Anonymous";
                                }

                                _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Creating Patient)");
                                // A new patient goes on the first of the user's sites. Its dates
                                // come from the request's DateTime rather than the server clock,
                                // and Gender is always "F".
                                patient = new Patient()
                                {
                                    Site = AuthorizedUser.Sites.FirstOrDefault()
                                    ,
                                    Author = AuthorizedUser
                                    ,
                                    CreatedDt = CervicalCancerFormRequest.DateTime
                                    ,
                                    UpdatedDt = CervicalCancerFormRequest.DateTime
                                    ,
                                    FirstName = CervicalCancerFormRequest.Patient_FirstName
                                    ,
                                    LastName = CervicalCancerFormRequest.Patient_LastName
                                    ,
                                    VisibleID = CervicalCancerFormRequest.Patient_VisibleID
                                    ,
                                    SPatientID = CervicalCancerFormRequest.Patient_SecondaryID
                                    ,
                                    DateOfBirth = CervicalCancerFormRequest.Patient_DOB
                                    ,
                                    Gender = "F"
                                };

                                create_scope.DbContext.Add(patient);
                                // Saving here gives the patient its PatientID, which the site
                                // broadcast and the audit entry need.
                                create_scope.SaveChanges();
                                _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Patient Created)");

                                // Every connected client is told that this site's data changed.
                                hubCtx.Clients.All.UpdateReview("Site", patient.Site.SiteID.ToString());

                                // PatientID is 0 and PatientVisibleID is empty because the patient
                                // is itself the audited object, identified by ObjectID and
                                // ObjectAddtnl.
                                Bus.AuditEntry(new AuditParams() { Action = "Create", Source = "RESTApi", CUID = AuthorizedUser.UserID, CUUsername = AuthorizedUser.UserName, SiteID = patient.Site.SiteID, SiteName = patient.Site.Name,
                                                                    PatientID = 0, PatientVisibleID = "", ReferralID = 0, ReferralVisibleID = "", ObjectType="Patient", ObjectID=patient.PatientID, ObjectAddtnl = patient.VisibleID} );

                            }

                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Creating Referral)");
                            // The referral is created already marked Ready and not public. Its
                            // specialty is the one named "Gynecology", or null if no such row
                            // exists. Its dates again come from the request.
                            referral = new Referral()
                            {
                                SecondaryID = CervicalCancerFormRequest.Referral_SecondaryID
                                ,
                                Author = AuthorizedUser
                                ,
                                Patient = patient
                                ,
                                Ready = true
                                ,
                                Summary = CervicalCancerFormRequest.Referral_Summary
                                ,
                                Body = CervicalCancerFormRequest.Referral_Body
                                ,
                                Urgency = CervicalCancerFormRequest.Referral_Urgency
                                ,
                                Specialty = create_scope.DbContext.Specialties.ToList().Where(s => s.Name == "Gynecology").FirstOrDefault()
                                ,
                                ClinicLocation = CervicalCancerFormRequest.Referral_ClinicLocation
                                ,
                                CreatedDt = CervicalCancerFormRequest.DateTime
                                ,
                                UpdatedDt = CervicalCancerFormRequest.DateTime
                                ,
                                isPublic = false
                            };
                            create_scope.DbContext.Add(referral);
                            // Saving assigns the ReferralID, which the notification task, the
                            // audit entry and the dashboard rows use.
                            create_scope.SaveChanges();
                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Referral Created)");

                            // Clients are told that this patient's data changed.
                            hubCtx.Clients.All.UpdateReview("Patient", referral.Patient.PatientID.ToString());

                            Bus.AuditEntry(new AuditParams()
                            {
                                Action = "Create",
                                Source = "RESTApi",
                                CUID = AuthorizedUser.UserID,
                                CUUsername = AuthorizedUser.UserName,
                                SiteID = referral.Patient.Site.SiteID,
                                SiteName = referral.Patient.Site.Name,
                                PatientID = referral.Patient.PatientID,
                                PatientVisibleID = referral.Patient.VisibleID,
                                ReferralID = 0,
                                ReferralVisibleID = "",
                                ObjectType = "Referral",
                                ObjectID = referral.ReferralID,
                                ObjectAddtnl = referral.SecondaryID
                            });

                            // send signalR message to push dashboard row out
                            var allHubMembers = create_scope.DbContext.SigRConnections.ToList();
                            // Every stored SignalR connection is checked. Its DashGroup decides
                            // whether it gets a new dashboard row; groups other than the three
                            // below get nothing.
                            foreach (var s in allHubMembers)
                            {
                                switch (s.DashGroup)
                                {
                                    // Only connections owned by the referral's author get the new
                                    // row.
                                    case "tabWRIHC":
                                        // WRIHC
                                        if (s.User.UserID == referral.Author.UserID)
                                        {
                                            hubCtx.Clients.Client(s.ConnectionId).addDashRow(s.DashGroup, CDM.newRowForWRIHC(referral, false, s.User));
                                        }
                                        break;

                                    // The row goes only to connections whose user is among the
                                    // referral's assigned doctors.
                                    case "tabWRATM":
                                        // WRATM
                                        if (referral.Doctors.Any(d => d.User.UserID == s.User.UserID))
                                        {
                                            hubCtx.Clients.Client(s.ConnectionId).addDashRow(s.DashGroup, CDM.newRowForWRATM_PR_UR(referral, s.User));
                                        }
                                        break;

                                    case "tabUR":
                                        // UR
                                        bool restrictedUser = s.User.RestrictedSpecialist;
                                        // Restricted specialists are limited to the specialties
                                        // they are a doctor in. For other users the list stays
                                        // null, which is never enumerated because the condition
                                        // below short-circuits on !restrictedUser.
                                        IList<Specialty> UserSpecialties;
                                        if (restrictedUser)
                                        {
                                            UserSpecialties = create_scope.DbContext.Specialties.Where(sp => sp.Doctors.Any(d => d.User.UserID == s.User.UserID)).ToList();
                                        }
                                        else
                                        {
                                            UserSpecialties = null;
                                        }

                                        // The row is pushed only when the referral is not public,
                                        // has no assigned doctors, is on a site the user can
                                        // access, and, for restricted specialists, matches one of
                                        // their specialties.
                                        if ((!referral.isPublic) && ((referral.Doctors == null || referral.Doctors.Count() == 0) && Bus.UserHasAccessToSite(s.User, referral.Patient.Site)) && (!restrictedUser || UserSpecialties.Any(us => us.SpecialtyID == referral.Specialty.SpecialtyID)))
                                        {
                                            hubCtx.Clients.Client(s.ConnectionId).addDashRow(s.DashGroup, CDM.newRowForWRATM_PR_UR(referral, s.User));
                                        }
                                        break;
                                }
                            }

                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Creating Document)");
                            // The document is built through the context's Create factory and then
                            // filled in. It points at the same patient and referral created or
                            // found above.
                            document = create_scope.DbContext.Create<Document>();
                            document.UpdatedDt = CervicalCancerFormRequest.DateTime;
                            document.CreatedDt = CervicalCancerFormRequest.DateTime;
                            document.FileName = "Cervical Cancer Form";
                            document.Description = "Cervical Cancer Form";
                            document.Referral = referral;
                            document.Patient = patient;
                            document.Author = AuthorizedUser;
                            // This uses the same type GUID that Get filters on; if no document
                            // type has it, DocumentType is null and Get will not return this form.
                            document.DocumentType = create_scope.DbContext.DocumentTypes.ToList().Where(dt => dt.GUID == "cea4d8c1-d294-424b-9cb1-a4bab2146b8e").FirstOrDefault();

                            create_scope.DbContext.Add(document);
                            // Saving assigns the DocumentID that links the plugin record to this
                            // document.
                            create_scope.SaveChanges();
                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Document Created)");

                            // Values are copied while the context is still open, because the
                            // entities' navigation properties cannot be read after the scope is
                            // disposed.
                            siteid = document.Patient.Site.SiteID;
                            sitename = document.Patient.Site.Name;
                            patientid = document.Patient.PatientID;
                            patientvisibleid = document.Patient.VisibleID;
                            referralid = document.Referral.ReferralID;
                            referralsecondaryid = document.Referral.SecondaryID;

                        }

                    }//end using

                    // document is null when validation failed, so the plugin record and the final
                    // audit entry are skipped.
                    if (null != document)
                    {
                        using (FormPlugin_CervicalCancer.UnitOfWorkScope cervi_scope = new FormPlugin_CervicalCancer.UnitOfWorkScope()) //rollback on dispose
                        {
                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (Creating CervicalCancer)");
                            // The form record lives in the plugin's own store and refers to the
                            // main store only by the DocumentID number.
                            CervicalCancer = cervi_scope.DbContext.Create<CervicalCancer>();
                            CervicalCancer.DocumentID = document.DocumentID;
                            CervicalCancer.PostID = CervicalCancerFormRequest.PostID;
                            //Initialise to empty string in case we don't get a value posted from the mobile app
                            CervicalCancer.COLP = "";
                            CervicalCancer.CommentsAndAdditInfo = "";
                            CervicalCancer.FormType = "";
                            CervicalCancer.Gravida = "";
                            CervicalCancer.HIVStatus = "";
                            CervicalCancer.OnHAART = "";
                            CervicalCancer.Para = "";
                            CervicalCancer.Reason = "";
                            CervicalCancer.VisitType = "";
                            // A field posted as null keeps the empty-string default; a field
                            // posted as an empty string is stored as empty.
                            if(CervicalCancerFormRequest.COLP != null)
                                CervicalCancer.COLP = CervicalCancerFormRequest.COLP;
                            if (CervicalCancerFormRequest.CommentsAndAdditInfo != null)
                                CervicalCancer.CommentsAndAdditInfo = CervicalCancerFormRequest.CommentsAndAdditInfo;
                            if (CervicalCancerFormRequest.FormType != null)
                                CervicalCancer.FormType = CervicalCancerFormRequest.FormType;
                            if (CervicalCancerFormRequest.Gravida != null)
                                CervicalCancer.Gravida = CervicalCancerFormRequest.Gravida;
                            if (CervicalCancerFormRequest.HIVStatus != null)
                                CervicalCancer.HIVStatus = CervicalCancerFormRequest.HIVStatus;
                            if (CervicalCancerFormRequest.OnHAART != null)
                                CervicalCancer.OnHAART = CervicalCancerFormRequest.OnHAART;
                            if (CervicalCancerFormRequest.Para != null)
                                CervicalCancer.Para = CervicalCancerFormRequest.Para;
                            if (CervicalCancerFormRequest.Reason != null)
                                CervicalCancer.Reason = CervicalCancerFormRequest.Reason;
                            if (CervicalCancerFormRequest.VisitType != null)
                                CervicalCancer.VisitType = CervicalCancerFormRequest.VisitType;
                            cervi_scope.DbContext.Add(CervicalCancer);
                            // Saving assigns the CervicalCancerID used in the audit entry and
                            // returned in the response.
                            cervi_scope.SaveChanges();
                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : (CervicalCancer Created)");

                            // The "Referral" update is broadcast with the DocumentID as its value.
                            hubCtx.Clients.All.UpdateReview("Referral", CervicalCancer.DocumentID.ToString());


                        }//end using

                        // The audit entry is written after both scopes are closed, using the
                        // copied site, patient and referral values.
                        Bus.AuditEntry(new AuditParams()
                        {
                            Action = "Create",
                            Source = "RESTApi",
                            CUID = AuthorizedUser.UserID,
                            CUUsername = AuthorizedUser.UserName,
                            SiteID = siteid,
                            SiteName = sitename,
                            PatientID = patientid,
                            PatientVisibleID = patientvisibleid,
                            ReferralID = referralid,
                            ReferralVisibleID = referralsecondaryid,
                            ObjectType = "Plugin",
                            ObjectID = CervicalCancer.CervicalCancerID,
                            ObjectAddtnl = "FormPlugin_CervicalCancer"
                        });
                        // The response code is still OK from the validation step, so the client
                        // gets 200 with the new record.
                        objResponse = new CCRACResponse.CervicalCancerFormResponse(CervicalCancer);
                    }
                }

                // referral is set only when a new referral was saved, so repeated posts and failed
                // validations send nothing. The task runs without being awaited: the HTTP response
                // does not wait for it, and its result appears only in the log.
                if (null != referral)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : Sending SMS in another thread");
                            // The task captures the referral and the caller's token, so the
                            // notification request carries the same AuthToken used for this post.
                            var notificationsRequest = new SecondOpinion.ws.utility.NotificationsRequest()
                            {
                                Type = "ReferralReady",
                                ObjectID = referral.ReferralID,
                                AuthToken = AuthToken
                            };

                            var notificationsService = new SecondOpinion.ws.utility();
                            var senttext = notificationsService.sendNotifications(notificationsRequest);

                            _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : Sending SMS in another thread " + (senttext ? "successful" : "failed"));
                    });
                }

                // The response is 200 with the new record, 400 with null after failed validation,
                // or 401 with null for an unauthorized caller.
                return Request.CreateResponse(responseCode, objResponse);
            }
            catch (Exception e)
            {
                // Any exception in the creation path is logged and answered with 500 and the
                // exception text as the body. Rows saved before the exception are not cleaned up
                // here.
                _Log.Info("CervicalCancerFormController RESTAPI POST : Post() : Exception=" + e.ToString());
                return Request.CreateResponse(HttpStatusCode.InternalServerError, e.ToString());
            }

        }

        /// <summary>
        /// Every required field is checked and each failure is logged before returning, so one
        /// request can log several reasons; any failure gives BadRequest, otherwise OK.
        /// </summary>
        private HttpStatusCode checkRequired(CCRACRequest.CervicalCancerFormRequest CervicalCancerFormRequest)
        {
            bool failRequest = false;
            // Any DOB on or before this parsed date fails, including an unset value such as
            // DateTime.MinValue.
            DateTime epochDate = DateTime.Parse("1/1/1000");
            ILog log = SecondOpinionBus.Instance.Log;

            // check required
            if (string.IsNullOrEmpty(CervicalCancerFormRequest.Patient_VisibleID))
            {
                log.Info("CervicalCancerFormController RESTAPI POST : checkRequired() : BadRequest : Patient_VisibleID is null or empty");
                failRequest = true;
            }
            if (CervicalCancerFormRequest.Patient_DOB <= epochDate)
            {
                log.Info("CervicalCancerFormController RESTAPI POST : checkRequired() : BadRequest : Patient_DOB is <= epochDate");
                failRequest = true;
            }
            if (string.IsNullOrEmpty(CervicalCancerFormRequest.Referral_Summary))
            {
                log.Info("CervicalCancerFormController RESTAPI POST : checkRequired() : BadRequest : Referral_Summary is null or empty");
                failRequest = true;
            }
            // Urgency must be strictly positive; 0 and negative values fail.
            if (!(CervicalCancerFormRequest.Referral_Urgency > 0))
            {
                log.Info("CervicalCancerFormController RESTAPI POST : checkRequired() : BadRequest : Referral_Urgency is <= 0");
                failRequest = true;
            }
            if (failRequest) return HttpStatusCode.BadRequest;

            return HttpStatusCode.OK;

        }
    }
}
