/*
 * Creates, shows, edits and deletes a cervical cancer screening record attached to a referral
 * document, on a Web Forms page. Each record lives in two stores linked by DocumentID: a core
 * Document row reached through SecondOpinion.UnitOfWorkScope, and a CervicalCancer row reached
 * through the unqualified UnitOfWorkScope. Saves write the Document first so its key exists before
 * the plugin row copies it. Signed-in loads register scripts, the input manager and the database
 * initializer, then call ProcessRequest; anonymous loads seed plugin metadata and redirect.
 * InEditMode switches between a read panel of HTML-encoded labels and an edit panel of inputs, and
 * radio choices are stored as the chosen button's Text.
 */
using System;
using System.Web.UI;
using SecondOpinion;
using MediaFuture.Web.FormInput;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace FormPlugin_CervicalCancer
{
    /// <summary>
    /// The page relies on DocumentID, PatientID, ReferralID, InEditMode and CurrentUserID from
    /// SOFormBasePage to carry state between the handlers below, so each handler reads DocumentID
    /// rather than taking an ID argument.
    /// </summary>
    public class CervicalCancerForm : SOFormBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ScriptManagerProxy ScriptManagerProxy1;
        /// <summary>
        /// UpdateControls sets Submit, Edit and Cancel visibility from InEditMode: Submit and
        /// Cancel show in edit mode, and Edit shows otherwise.
        /// </summary>
        protected Button btnSubmit;
        protected Button btnEdit;
        protected Button btnCancel;
        /// <summary>
        /// Navigate and Open are shown only when LoadControls receives a non-empty referral ID, and
        /// that method also writes their client-side click scripts.
        /// </summary>
        protected Button btnNavigate;
        protected Button btnOpen;

        //Patient/Site form header
        protected ViewDocumentHeader ViewDocumentHeader;

        //Read Panel Controls
        protected Panel pnlRead;
        /// <summary>
        /// Read-panel labels receive HTML-encoded copies of the stored strings, so typed text
        /// renders as text and not as markup.
        /// </summary>
        protected Label lblFormType;
        protected Label lblVisitType;
        protected Label lblReason;
        protected Label lblGravida;
        protected Label lblPara;
        protected Label lblHIVStatus;
        protected Label lblOnHAART;
        protected Label lblCOLP;
        protected Label lblCommentsandAdditional;

        //Edit Panel Controls
        protected Panel pnlEdit;
        /// <summary>
        /// For each radio group in the edit panel, UpdateCervicalCancer stores the checked button's
        /// Text. Changing a button's Text therefore changes what gets saved and stops existing rows
        /// from matching that button in LoadControls.
        /// </summary>
        protected FormInputField fiFormType;       
        protected RadioButton rbFormTypeNew;
        protected RadioButton rbFormTypeFollowUp;

        protected FormInputField fiVisitType;
        protected RadioButton rbVisitTypeInitial;
        protected RadioButton rbVisitTypeNoTreatment;
        protected RadioButton rbVisitTypePostBio;
        protected RadioButton rbVisitTypePostTreatment;
        protected RadioButton rbVisitTypeUnscheduled;
        protected RadioButton rbVisitTypeOther;
        /// <summary>
        /// Free text for the Other visit type, saved after the button Text and a colon-space
        /// separator.
        /// </summary>
        protected TextBox txtVisitTypeOther;

        protected FormInputField fiReason;
        protected RadioButton rbReasonUncertAssess;
        protected RadioButton rbReasonLesion;
        protected RadioButton rbReasonSuspicious;
        protected RadioButton rbReasonOther;
        protected TextBox txtReasonOther;

        protected FormInputField fiPH;
        /// <summary>
        /// Gravida and Para are stored exactly as typed, with no numeric parsing or range check.
        /// </summary>
        protected TextBox txtGravida;
        protected TextBox txtPara;

        protected FormInputField fiPHHIV;
        protected RadioButton rbPHHIVPos;
        protected RadioButton rbPHHIVNeg;
        protected RadioButton rbPHHIVUnk;

        /// <summary>
        /// The HAART pair is a group separate from HIV status, and LoadControls clears the opposite
        /// button explicitly when loading either group.
        /// </summary>
        protected Label lblPHHIV;
        protected RadioButton rbPHHIVHAARTYes;
        protected RadioButton rbPHHIVHAARTNo;

        protected FormInputField fiCOLP;
        protected RadioButton rbCOLPClinicalCancer;
        protected RadioButton rbCOLPVIAPos;
        protected RadioButton rbCOLPVIAUncertain;
        protected RadioButton rbCOLPInadequate;
        protected RadioButton rbCOLPLesionOutTZ;
        protected RadioButton rbCOLPASCH;
        protected RadioButton rbCOLPHSIL;
        protected RadioButton rbCOLPAGC;
        protected RadioButton rbCOLPAGCFN;
        protected RadioButton rbCOLPAIS;
        protected RadioButton rbCOLPSCC;
        protected RadioButton rbCOLPADENOCARCINOMA;
        protected RadioButton rbCOLPLSILx2;
        protected RadioButton rbCOLPASCUSx2;
        protected RadioButton rbCOLPOther;
        /// <summary>
        /// Free text for the Other COLP choice, combined with the button Text in the same way as
        /// the other Other fields.
        /// </summary>
        protected TextBox txtCOLPOther;

        protected FormInputField fiCommentsAdditionalInfo;
        protected TextBox txtCommentsAdditionalInfo;

        // File Input Manager
        private FormInputManager _FormInputManager;

        //Docuement GUID
        private string DocGUID = "cea4d8c1-d294-424b-9cb1-a4bab2146b8e";


        /// <summary>
        /// Treats a positive CurrentUserID as a signed-in user. The initializer is registered
        /// before ProcessRequest, so it is in place before anything opens the plugin context.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentUserID > 0)
            {
                // Appending Version as a query string gives each version its own script URL, so
                // browsers fetch the new file instead of a cached one.
                ScriptManager1.Scripts.Add(new ScriptReference(ResolveUrl("~/scripts/common.js?v=" + Version)));
                ScriptManager1.Scripts.Add(new ScriptReference(ResolveUrl("~/scripts/soform.js?v=" + Version)));

                // Init file manager to render our attachments after update 
                _FormInputManager = FormInputManager.InitInstance(this);
                
                // set the Initializer class--> run once in first update 
                setDBInitializer();

                ProcessRequest();

                // The return value is ignored here. Running after ProcessRequest lets the webview
                // hiding apply after anything that call made visible.
                isWebView();
                
                
            }
            else
            {
                //If the user is not signed in, we'll redirect them to the sign-in page.
                installPlugin();

                // Response.Redirect(string) ends the current response, so nothing further runs on
                // the page for an anonymous request.
                Page.Response.Redirect(ResolveUrl("~/signin.aspx"));
            }
        }
        /// <summary>
        /// Any request value named webview counts, even an empty one, because only null is tested
        /// and the Request indexer searches the query string, form, cookies and server variables.
        /// OpenObject also uses the result to label the audit source as RESTApi or Form.
        /// </summary>
        private bool isWebView()
        {
            if (Request["webview"] != null)
            {

                btnEdit.Visible = false;
                btnNavigate.Visible = false;
                btnOpen.Visible = false;

                ViewDocumentHeader.Visible = false;

                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// This method is for the WebAPI for delete plugin object it's called by API delete method 
        /// </summary>
        /// <param name="id"> the plugin object ID</param>
        /// <returns></returns>
        public bool delete(int id)
        {
            // The plugin row is removed first, in its own scope, and that SaveChanges runs even
            // when no row matched. The core document is removed afterwards.
            using (UnitOfWorkScope UOW = new UnitOfWorkScope())
            {

                // SingleOrDefault throws if more than one plugin row shares this DocumentID, and
                // returns null when none does.
                var cervicalCancer = UOW.DbContext.CervicalCancers.SingleOrDefault(a => a.DocumentID == id);
                if (cervicalCancer != null)
                    UOW.DbContext.Remove(cervicalCancer);
                UOW.SaveChanges();

            }
            using (SecondOpinion.UnitOfWorkScope UOW = new SecondOpinion.UnitOfWorkScope())
            {
                var Document = UOW.DbContext.Documents.Where(d => d.DocumentID == id).FirstOrDefault();
                if (Document != null)
                {
                    // Comments are copied to a list first, so the navigation collection is not
                    // enumerated while its entities are being removed.
                    var comments = Document.Comments.ToList();

                    foreach (var comment in comments)
                    {
                        UOW.DbContext.Remove(comment);
                    }

                    UOW.DbContext.Remove(Document);
                    UOW.SaveChanges();

                    // Returns true only when the core document existed; a missing plugin row on
                    // its own does not change the result.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            
        }
        /// <summary>
        /// overrite the page compleat event to load compitable with FM frameWork
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void Page_LoadComplete(object sender, EventArgs e)
        {
            // Registers the page's form input controls with the manager before the base
            // LoadComplete handling runs.
            _FormInputManager.AddAndRegisterFormInputControls();

            base.Page_LoadComplete(sender, e);
        }
        /// <summary>
        /// Starts an unsaved document under the given parent and shows the patient in the header.
        /// Open and Navigate are hidden because LoadControls, which wires their scripts, is not
        /// called here.
        /// </summary>
        protected override void CreateObject(IDType parentIDType, int parentID)
        {
            using (SecondOpinion.UnitOfWorkScope UOW = new SecondOpinion.UnitOfWorkScope())
            {
                StartNewDocument(parentIDType, parentID);
                ViewDocumentHeader.LoadPatient(Referral.Patient);
                UpdateControls();

                btnOpen.Visible = false;
                btnNavigate.Visible = false;
            }
        }

        /// <summary>
        /// Loads in two steps. First, the core document supplies the header and the site, patient
        /// and referral values needed for the audit. Then the plugin row is fetched by DocumentID
        /// and pushed into the controls. Values are copied into locals inside each scope so they
        /// remain usable after it is disposed.
        /// </summary>
        protected override void OpenObject(int objectID)
        {
            int SiteID;
            string SiteName;
            string PatientVisibleID;
            string referralSecondaryID;
            string referralObjectID = "";

            Document document = null;
            using (SecondOpinion.UnitOfWorkScope UOW = new SecondOpinion.UnitOfWorkScope())
            {
                LoadExistingDocument(objectID);
                ViewDocumentHeader.LoadDocument(DocumentID);

                // The query uses DocumentID as left by LoadExistingDocument, not objectID, so both
                // lookups follow the base page's notion of the current document.
                document = UOW.DbContext.Documents.Where(d => d.DocumentID == DocumentID).FirstOrDefault();
                DocumentID = document.DocumentID;
                referralObjectID = document.Referral.ReferralID.ToString();

                SiteID = document.Patient.Site.SiteID;
                SiteName = document.Patient.Site.Name;
                PatientID = document.Patient.PatientID;
                ReferralID = document.Referral.ReferralID;
                PatientVisibleID = document.Patient.VisibleID;
                referralSecondaryID = document.Referral.SecondaryID;
            }

            CervicalCancer cervicalCancer = null;
            using (UnitOfWorkScope UOW = new UnitOfWorkScope())
            {
                // The plugin row is looked up by the core document's key, which is the link
                // recorded in the PRelationship added by installPlugin.
                cervicalCancer = UOW.DbContext.CervicalCancers.Where(c => c.DocumentID == DocumentID).FirstOrDefault();
                LoadControls(cervicalCancer, referralObjectID);
            }

            //Audit user opening review
            Bus.AuditEntry(new AuditParams
            {
                Action = "Open",
                Source = isWebView() ? "RESTApi" : "Form",
                CUID = CurrentUserID,
                CUUsername = CurrentUser.UserName,
                SiteID = SiteID,
                SiteName = SiteName,
                PatientID = PatientID,
                PatientVisibleID = PatientVisibleID,
                ReferralID = ReferralID,
                ReferralVisibleID = referralSecondaryID,
                ObjectType = "Plugin",
                ObjectID = cervicalCancer.CervicalCancerID,
                ObjectAddtnl = "FormPlugin_CervicalCancer"
            });

            // Runs last, so panel and button visibility follows InEditMode as it stands after
            // loading.
            UpdateControls();
        }

        /// <summary>
        /// update the screen activities
        /// </summary>
        private void UpdateControls()
        {
            // With InEditMode true, Submit, Cancel and pnlEdit are shown and Edit and pnlRead are
            // hidden; with it false, the opposite applies.
            btnSubmit.Visible = InEditMode;
            if (InEditMode)
            {
                btnEdit.Visible = false;
            }
            else
            {
                btnEdit.Visible = true;
            }
            btnCancel.Visible = InEditMode;

            pnlRead.Visible = !InEditMode;
            pnlEdit.Visible = InEditMode;
        }
        /// <summary>
        /// set the database initializer to crate tbles if not exists
        /// </summary>
        public void setDBInitializer()
        {
            using (UnitOfWorkScope UOW = new UnitOfWorkScope())
            {
                // SetInitializer only registers the initializer for fpCervicalCancerDbContext, and
                // Entity Framework runs it on first use of that context type. Repeating the call
                // on every load just replaces the registration.
                Database.SetInitializer<fpCervicalCancerDbContext>(new CervicalCancerDbInitializer());
            }
        }

        /// <summary>
        /// Method for installing our plugin.
        /// </summary>
        public void installPlugin()
        {
            // Each of the three inserts is guarded by a lookup so repeated runs add no duplicates:
            // the assembly by namespace, the document type by DocGUID and the specialty by name.
            // Each insert is saved immediately.
            using (SecondOpinion.UnitOfWorkScope UOW = new SecondOpinion.UnitOfWorkScope())
            {


                //Add our PAssembly to the database if not already present
                PAssembly PluginAssembly = UOW.DbContext.PAssemblys.FirstOrDefault(p => p.Namespece == "FormPlugin_CervicalCancer");

                // When a row is found, PluginAssembly holds that existing row, so a document type
                // created below links to it instead of to a new assembly.
                if (PluginAssembly == null)
                {
                    PluginAssembly = new PAssembly();
                    PluginAssembly.DLL = "FormPlugin-CervicalCancer.dll";
                    PluginAssembly.Namespece = "FormPlugin_CervicalCancer";
                    PluginAssembly.DbContextClass = "fpCervicalCancerDbContext";
                    PluginAssembly.FormClass = "CervicalCancerForm";

                    // Records the join between the core Document table and the plugin table on
                    // DocumentID, the same key the load and delete queries use.
                    PluginAssembly.Relationships.Add(
                        new PRelationship
                        {
                            Table1 = "Document",
                            Table1Field = "DocumentID",
                            Table2 = "cervicalcancer",
                            Table2Field = "DocumentID",
                        }
                     );

                    UOW.DbContext.Add(PluginAssembly);
                    UOW.SaveChanges();
                }

                //Add the DT to the database if not already present
                IList<DocumentType> dt = UOW.DbContext.DocumentTypes.ToList().Where(u => u.GUID == DocGUID).ToList();

                // All document types are loaded into memory before filtering on GUID, so the
                // comparison runs in C# rather than in the database.
                if (dt.Count <= 0)
                {
                    DocumentType NewDT = new DocumentType();
                    // Both timestamps take a single DateTime.Now reading, so a new row starts with
                    // equal created and updated times.
                    NewDT.CreatedDt = NewDT.UpdatedDt = DateTime.Now;

                    NewDT.isPlugin = true;

                    NewDT.Name = "Cervical Cancer Form";
                    NewDT.GUID = DocGUID;//Plugin GAUD
                    NewDT.ViewPageName = "Plugins/CervicalCancer/CervicalCancerForm.aspx";
                    NewDT.LargeIcon = "CervicalCancer-128.png";
                    // A parent type of Referral matches the code that reads document.Referral when
                    // opening, saving and editing.
                    NewDT.ParentIDType = "Referral";


                    NewDT.PAssembly = PluginAssembly;

                    UOW.DbContext.Add(NewDT);
                    UOW.SaveChanges();
                }
                // Add the specialist type if not already present
                // In the Specialist stored procedure we JOIN to the SpecialtyPermission table using SpecialtyID
                // You should consider the methodology you want to build as it will affect how you manage your form
                if (UOW.DbContext.Specialties.ToList().SingleOrDefault(s => s.Name == "Gynecology") == null)
                {
                    Specialty NewSpecialty = new Specialty();
                    NewSpecialty.CreatedDt = NewSpecialty.UpdatedDt = DateTime.Now;

                    NewSpecialty.Name = "Gynecology";
                    UOW.DbContext.Add(NewSpecialty);
                    UOW.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Enters edit mode and refills the inputs from the stored row, so the edit panel starts
        /// from saved values rather than from whatever was posted.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            string referralObjectID = "";
            InEditMode = true;
            using (SecondOpinion.UnitOfWorkScope UOW = new SecondOpinion.UnitOfWorkScope())
            {
                // This expects DocumentID to name a saved document with a referral, because the
                // result and its Referral are dereferenced without a check.
                var doc = UOW.DbContext.Documents.Where(d => d.DocumentID == DocumentID).FirstOrDefault();
                referralObjectID = doc.Referral.ReferralID.ToString();
            }

            using (UnitOfWorkScope UOW = new UnitOfWorkScope())
            {
                var cervicalCancer = UOW.DbContext.CervicalCancers.Where(c => c.DocumentID == DocumentID).FirstOrDefault();
                LoadControls(cervicalCancer, referralObjectID);
            }

            UpdateControls();
        }

        /// <summary>
        /// Leaves edit mode and either closes an unsaved form or restores the saved values.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            string referralObjectID = "";
            InEditMode = false;

            // A DocumentID of zero or less means nothing has been saved yet, so there is no row to
            // reload and the form close is raised instead.
            if (DocumentID <= 0)
            {
                RaiseFormCloseForDocument();
                UpdateControls();
                return;
            }



            using (SecondOpinion.UnitOfWorkScope UOW = new SecondOpinion.UnitOfWorkScope())
            {
                var doc = UOW.DbContext.Documents.Where(d => d.DocumentID == DocumentID).FirstOrDefault();
                referralObjectID = doc.Referral.ReferralID.ToString();
            }

            // Reloading from the database discards any unsaved changes in the edit inputs.
            using (UnitOfWorkScope UOW = new UnitOfWorkScope())
            {
                var cervicalCancer = UOW.DbContext.CervicalCancers.Where(c => c.DocumentID == DocumentID).FirstOrDefault();
                LoadControls(cervicalCancer, referralObjectID);
            }
            UpdateControls();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {

            // A DocumentID of zero or below marks a form that has no stored document yet, which
            // selects the create branch.
            bool IsNew = DocumentID <= 0;

            CervicalCancer cervicalCancer = null;

            Document document = null;
            string referralObjectID = "";
            int SiteID;
            string SiteName;
            string PatientVisibleID;
            string referralSecondaryID;
            if (IsNew)
            {

                using (SecondOpinion.UnitOfWorkScope UOW = new SecondOpinion.UnitOfWorkScope())
                {
                    // Passing DocGUID gives the new document this plugin's document type, the same
                    // GUID that installPlugin registers.
                    document = CreateDocument(UOW, DocGUID, string.Empty, null);

                    document.CreatedDt = document.UpdatedDt = DateTime.Now;

                    // The save happens here so that document.DocumentID holds the stored key
                    // before UpdateCervicalCancer copies it onto the plugin row.
                    UOW.SaveChanges();

                    DocumentID = document.DocumentID;
                    referralObjectID = document.Referral.ReferralID.ToString();
                    ViewDocumentHeader.LoadDocument(DocumentID);

                    SiteID = document.Patient.Site.SiteID;
                    SiteName = document.Patient.Site.Name;
                    PatientID = document.Patient.PatientID;
                    PatientVisibleID = document.Patient.VisibleID;
                    ReferralID = document.Referral.ReferralID;
                    referralSecondaryID = document.Referral.SecondaryID;
                }

                using (UnitOfWorkScope UOW = new UnitOfWorkScope())
                {
                    // Create<T> builds the entity from the context, UpdateCervicalCancer fills it
                    // from the inputs, and Add marks it for insertion on SaveChanges.
                    cervicalCancer = UOW.DbContext.Create<CervicalCancer>();
                    UpdateCervicalCancer(cervicalCancer, document);
                    UOW.DbContext.Add(cervicalCancer);
                    UOW.SaveChanges();
                }

                //Audit user create
                Bus.AuditEntry(new AuditParams
                {
                    Action = "Create",
                    Source = "Form",
                    CUID = CurrentUserID,
                    CUUsername = CurrentUser.UserName,
                    SiteID = SiteID,
                    SiteName = SiteName,
                    PatientID = PatientID,
                    PatientVisibleID = PatientVisibleID,
                    ReferralID = ReferralID,
                    ReferralVisibleID = referralSecondaryID,
                    ObjectType = "Plugin",
                    ObjectID = cervicalCancer.CervicalCancerID,
                    ObjectAddtnl = "FormPlugin_CervicalCancer"
                });
            }

            else
            {

                using (SecondOpinion.UnitOfWorkScope UOW = new SecondOpinion.UnitOfWorkScope())
                {
                    // Update branch: the core document's UpdatedDt is refreshed and saved before
                    // the plugin row is touched.
                    document = UOW.DbContext.Documents.Where(d => d.DocumentID == DocumentID).FirstOrDefault();
                    DocumentID = document.DocumentID;
                    referralObjectID = document.Referral.ReferralID.ToString();
                    document.UpdatedDt = DateTime.Now;
                    UOW.SaveChanges();
                    ViewDocumentHeader.LoadDocument(DocumentID);

                    SiteID = document.Patient.Site.SiteID;
                    SiteName = document.Patient.Site.Name;
                    PatientID = document.Patient.PatientID;
                    PatientVisibleID = document.Patient.VisibleID;
                    ReferralID = document.Referral.ReferralID;
                    referralSecondaryID = document.Referral.SecondaryID;
                }

                using (UnitOfWorkScope UOW = new UnitOfWorkScope())
                {
                    // The plugin row must already exist for a saved document, because its
                    // DocumentID and CervicalCancerID are read without a null check.
                    cervicalCancer = UOW.DbContext.CervicalCancers.Where(c => c.DocumentID == DocumentID).FirstOrDefault();
                    DocumentID = cervicalCancer.DocumentID;
                    UpdateCervicalCancer(cervicalCancer, document);
                    UOW.SaveChanges();
                }

                //Audit user update
                Bus.AuditEntry(new AuditParams
                {
                    Action = "Update",
                    Source = "Form",
                    CUID = CurrentUserID,
                    CUUsername = CurrentUser.UserName,
                    SiteID = SiteID,
                    SiteName = SiteName,
                    PatientID = PatientID,
                    PatientVisibleID = PatientVisibleID,
                    ReferralID = ReferralID,
                    ReferralVisibleID = referralSecondaryID,
                    ObjectType = "Plugin",
                    ObjectID = cervicalCancer.CervicalCancerID,
                    ObjectAddtnl = "FormPlugin_CervicalCancer"
                });

            }


            // Leaves edit mode and refills both panels from the entity just written, so the read
            // labels show the saved values without another query.
            InEditMode = false;
            LoadControls(cervicalCancer, referralObjectID);
            UpdateControls();

            // Raised after both stores are saved and the page is back in read mode.
            RaiseFormChangedForDocument();
        }

        /// <summary>
        /// Fills both the read labels and the edit inputs from one row. A radio button is chosen
        /// when its Text equals the stored string. Buttons are only ever set to checked here, never
        /// cleared, except in the HIV and HAART groups.
        /// </summary>
        private void LoadControls(CervicalCancer cervicalCancer, string referralID)
        {
            txtCommentsAdditionalInfo.Text = cervicalCancer.CommentsAndAdditInfo;
            lblCommentsandAdditional.Text = Server.HtmlEncode(cervicalCancer.CommentsAndAdditInfo);

            lblCOLP.Text = Server.HtmlEncode(cervicalCancer.COLP);
            if (rbCOLPADENOCARCINOMA.Text == cervicalCancer.COLP) { rbCOLPADENOCARCINOMA.Checked = true; }
            if(rbCOLPAGC.Text == cervicalCancer.COLP) { rbCOLPAGC.Checked = true; }
            if (rbCOLPAGCFN.Text == cervicalCancer.COLP) { rbCOLPAGCFN.Checked = true; }
            if (rbCOLPAIS.Text == cervicalCancer.COLP) { rbCOLPAIS.Checked = true; }
            if (rbCOLPASCH.Text == cervicalCancer.COLP) { rbCOLPASCH.Checked = true; }
            if (rbCOLPASCUSx2.Text == cervicalCancer.COLP) { rbCOLPASCUSx2.Checked = true; }
            if (rbCOLPClinicalCancer.Text == cervicalCancer.COLP) { rbCOLPClinicalCancer.Checked = true; }
            if (rbCOLPHSIL.Text == cervicalCancer.COLP) { rbCOLPHSIL.Checked = true; }
            if (rbCOLPInadequate.Text == cervicalCancer.COLP) { rbCOLPInadequate.Checked = true; }
            if (rbCOLPLesionOutTZ.Text == cervicalCancer.COLP) { rbCOLPLesionOutTZ.Checked = true; }
            if (rbCOLPLSILx2.Text == cervicalCancer.COLP) { rbCOLPLSILx2.Checked = true; }
            // Other is matched with Contains instead of equality because its stored value has free
            // text appended. COLP is null-checked here, while Reason and VisitType are always at
            // least empty strings once UpdateCervicalCancer has run.
            if (cervicalCancer.COLP != null && cervicalCancer.COLP.Contains(rbCOLPOther.Text))
            {
                rbCOLPOther.Checked = true;
                // The Length > 6 test keeps Substring(7) from throwing on short values. Example:
                // if the button Text is a five-character word W, the saved value is W, ": ", then
                // the note, and skipping seven characters leaves just the note.
                txtCOLPOther.Text = (cervicalCancer.COLP.Length > 6) ? cervicalCancer.COLP.Substring(7) : "";
            }
            else
            {
                txtCOLPOther.Text = "";
            }
            if (rbCOLPSCC.Text == cervicalCancer.COLP) { rbCOLPSCC.Checked = true; }
            if (rbCOLPVIAPos.Text == cervicalCancer.COLP) { rbCOLPVIAPos.Checked = true; }
            if (rbCOLPVIAUncertain.Text == cervicalCancer.COLP) { rbCOLPVIAUncertain.Checked = true; }

            lblGravida.Text = Server.HtmlEncode(cervicalCancer.Gravida);
            lblPara.Text = Server.HtmlEncode(cervicalCancer.Para);
            txtGravida.Text = cervicalCancer.Gravida;
            txtPara.Text = cervicalCancer.Para;

            lblHIVStatus.Text = Server.HtmlEncode(cervicalCancer.HIVStatus);

            // Each HIV match unchecks its two siblings, so a reload leaves only one button of the
            // group checked.
            if (rbPHHIVPos.Text == cervicalCancer.HIVStatus)
            {
                rbPHHIVNeg.Checked = false;
                rbPHHIVUnk.Checked = false;
                rbPHHIVPos.Checked = true;
            }
            if (rbPHHIVNeg.Text == cervicalCancer.HIVStatus)
            {
                rbPHHIVPos.Checked = false;
                rbPHHIVUnk.Checked = false;
                rbPHHIVNeg.Checked = true;
            }
            if (rbPHHIVUnk.Text == cervicalCancer.HIVStatus)
            {
                rbPHHIVNeg.Checked = false;
                rbPHHIVPos.Checked = false;
                rbPHHIVUnk.Checked = true;
            }

            lblOnHAART.Text = Server.HtmlEncode(cervicalCancer.OnHAART);

            // The HAART pair follows the same pattern as the HIV group: the matching button is
            // checked and the other is cleared.
            if (rbPHHIVHAARTYes.Text == cervicalCancer.OnHAART)
            {
                rbPHHIVHAARTNo.Checked = false;
                rbPHHIVHAARTYes.Checked = true;
            }
            if (rbPHHIVHAARTNo.Text == cervicalCancer.OnHAART)
            {
                rbPHHIVHAARTYes.Checked = false;
                rbPHHIVHAARTNo.Checked = true;
            }

            lblReason.Text = Server.HtmlEncode(cervicalCancer.Reason);
            if (rbReasonLesion.Text == cervicalCancer.Reason) { rbReasonLesion.Checked = true; }
            // Reason is dereferenced without a null check and relies on UpdateCervicalCancer
            // writing at least an empty string.
            if (cervicalCancer.Reason.Contains(rbReasonOther.Text))
            {
                rbReasonOther.Checked = true;
                txtReasonOther.Text = (cervicalCancer.Reason.Length > 6) ? cervicalCancer.Reason.Substring(7) : "";
            }
            else
            {
                txtReasonOther.Text = "";
            }
            if (rbReasonSuspicious.Text == cervicalCancer.Reason) { rbReasonSuspicious.Checked = true; }
            if (rbReasonUncertAssess.Text == cervicalCancer.Reason) { rbReasonUncertAssess.Checked = true; }

            lblVisitType.Text = Server.HtmlEncode(cervicalCancer.VisitType);
            if (rbVisitTypeInitial.Text == cervicalCancer.VisitType) { rbVisitTypeInitial.Checked = true; }
            if (rbVisitTypeNoTreatment.Text == cervicalCancer.VisitType) { rbVisitTypeNoTreatment.Checked = true; }
            // VisitType uses the same Contains-and-skip-seven parsing as COLP and Reason.
            if (cervicalCancer.VisitType.Contains(rbVisitTypeOther.Text))
            {
                rbVisitTypeOther.Checked = true;
                txtVisitTypeOther.Text = (cervicalCancer.VisitType.Length > 6) ? cervicalCancer.VisitType.Substring(7) : "";
            }
            else
            {
                txtVisitTypeOther.Text = "";
            }
            if (rbVisitTypePostBio.Text == cervicalCancer.VisitType) { rbVisitTypePostBio.Checked = true; }
            if (rbVisitTypePostTreatment.Text == cervicalCancer.VisitType) { rbVisitTypePostTreatment.Checked = true; }
            if (rbVisitTypeUnscheduled.Text == cervicalCancer.VisitType) { rbVisitTypeUnscheduled.Checked = true; }


            lblFormType.Text = Server.HtmlEncode(cervicalCancer.FormType);
            if (rbFormTypeNew.Text == cervicalCancer.FormType) { rbFormTypeNew.Checked = true; }
            if (rbFormTypeFollowUp.Text == cervicalCancer.FormType) { rbFormTypeFollowUp.Checked = true; }

            // An empty referral ID hides Open and Navigate, so no click script is built around an
            // empty argument.
            if (string.IsNullOrEmpty(referralID))
            {
                btnOpen.Visible = false;
                btnNavigate.Visible = false;
            }
            else
            {
                btnOpen.Visible = true;
                btnNavigate.Visible = true;
                // referralID arrives as the text of an integer referral key and is placed between
                // single quotes in calls to the parent window's ObjHandler.
                btnNavigate.OnClientClick = "parent.ObjHandler.navigate('Referral', '" + referralID + "', false);parent.ObjHandler.selectHomeTab();";
                btnOpen.OnClientClick = "parent.ObjHandler.open('Referral', '" + referralID + "')";
            }
        }

        /// <summary>
        /// Copies the edit inputs onto the entity without saving; the caller saves. Within each
        /// group, a later check overwrites an earlier one, so if both rbCOLPAGC and
        /// rbCOLPVIAUncertain were checked, the stored COLP would be the latter's Text.
        /// </summary>
        private void UpdateCervicalCancer(CervicalCancer cervicalCancer, Document document)
        {
            // Reason and VisitType are reset so that a group with nothing checked stores an empty
            // string. COLP, HIVStatus, OnHAART and FormType are not reset and keep their prior
            // values when no button in their group is checked.
            cervicalCancer.CommentsAndAdditInfo = "";
            cervicalCancer.Reason = "";
            cervicalCancer.VisitType = "";

            //needed to save document ID
            cervicalCancer.DocumentID = document.DocumentID;
            cervicalCancer.CommentsAndAdditInfo = txtCommentsAdditionalInfo.Text;

            if (rbCOLPADENOCARCINOMA.Checked) cervicalCancer.COLP = rbCOLPADENOCARCINOMA.Text;
            if (rbCOLPAGC.Checked) cervicalCancer.COLP = rbCOLPAGC.Text;
            if (rbCOLPAGCFN.Checked) cervicalCancer.COLP = rbCOLPAGCFN.Text;
            if (rbCOLPAIS.Checked) cervicalCancer.COLP = rbCOLPAIS.Text;
            if (rbCOLPASCH.Checked) cervicalCancer.COLP = rbCOLPASCH.Text;
            if (rbCOLPASCUSx2.Checked) cervicalCancer.COLP = rbCOLPASCUSx2.Text;
            if (rbCOLPClinicalCancer.Checked) cervicalCancer.COLP = rbCOLPClinicalCancer.Text;
            if (rbCOLPHSIL.Checked) cervicalCancer.COLP = rbCOLPHSIL.Text;
            if (rbCOLPInadequate.Checked) cervicalCancer.COLP = rbCOLPInadequate.Text;
            if (rbCOLPLesionOutTZ.Checked) cervicalCancer.COLP = rbCOLPLesionOutTZ.Text;
            if (rbCOLPLSILx2.Checked) cervicalCancer.COLP = rbCOLPLSILx2.Text;
            if (rbCOLPOther.Checked)
            {
                // Other values are saved as the button Text, then ": ", then the free text, which
                // is the layout LoadControls parses back by skipping seven characters.
                cervicalCancer.COLP = rbCOLPOther.Text + ": " + txtCOLPOther.Text;
            }
            if (rbCOLPSCC.Checked) cervicalCancer.COLP = rbCOLPSCC.Text;
            if (rbCOLPVIAPos.Checked) cervicalCancer.COLP = rbCOLPVIAPos.Text;
            if (rbCOLPVIAUncertain.Checked) cervicalCancer.COLP = rbCOLPVIAUncertain.Text;

            // Gravida and Para are saved as raw text, empty when left blank.
            cervicalCancer.Gravida = txtGravida.Text;
            cervicalCancer.Para = txtPara.Text;

            if (rbPHHIVPos.Checked) cervicalCancer.HIVStatus = rbPHHIVPos.Text;
            if (rbPHHIVNeg.Checked) cervicalCancer.HIVStatus = rbPHHIVNeg.Text;
            if (rbPHHIVUnk.Checked) cervicalCancer.HIVStatus = rbPHHIVUnk.Text;

            if (rbPHHIVHAARTYes.Checked) cervicalCancer.OnHAART = rbPHHIVHAARTYes.Text;
            if (rbPHHIVHAARTNo.Checked) cervicalCancer.OnHAART = rbPHHIVHAARTNo.Text;

            if (rbReasonLesion.Checked) cervicalCancer.Reason = rbReasonLesion.Text;
            if (rbReasonOther.Checked) cervicalCancer.Reason = rbReasonOther.Text + ": " + txtReasonOther.Text;
            if (rbReasonSuspicious.Checked) cervicalCancer.Reason = rbReasonSuspicious.Text;
            if (rbReasonUncertAssess.Checked) cervicalCancer.Reason = rbReasonUncertAssess.Text;

            if (rbVisitTypeInitial.Checked) cervicalCancer.VisitType = rbVisitTypeInitial.Text;
            if (rbVisitTypeNoTreatment.Checked) cervicalCancer.VisitType = rbVisitTypeNoTreatment.Text;
            // An Other visit type with blank free text is stored as the button Text followed by ":
            // " and nothing more.
            if (rbVisitTypeOther.Checked) cervicalCancer.VisitType = rbVisitTypeOther.Text + ": " + txtVisitTypeOther.Text;
            if (rbVisitTypePostBio.Checked) cervicalCancer.VisitType = rbVisitTypePostBio.Text;
            if (rbVisitTypePostTreatment.Checked) cervicalCancer.VisitType = rbVisitTypePostTreatment.Text;
            if (rbVisitTypeUnscheduled.Checked) cervicalCancer.VisitType = rbVisitTypeUnscheduled.Text;

            // FormType is written only when one of its two buttons is checked.
            if (rbFormTypeNew.Checked) cervicalCancer.FormType = rbFormTypeNew.Text;
            if (rbFormTypeFollowUp.Checked) cervicalCancer.FormType = rbFormTypeFollowUp.Text;
        }
    }
}
