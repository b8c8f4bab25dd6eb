// Stand-in for the host application's web part (the host is not part of this project): the base
// classes of plug-in pages and controls, the document header, the sign-in page, the application
// start (Web API route, database made from App_Data/schema.sql and seed.sql when it is missing) and
// the host's document delete API, which hands a plug-in's document to the plug-in's form class.
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;
using log4net.Config;
using SecondOpinion.RESTApi.v1;

namespace SecondOpinion
{
    public enum IDType
    {
        Patient,
        Referral
    }

    public abstract class SOFormBasePage : Page
    {
        private User _CurrentUser;
        private bool _CurrentUserRead;

        public ISecondOpinionBus Bus { get { return SecondOpinionBus.Instance; } }

        public string Version { get { return typeof(SOFormBasePage).Assembly.GetName().Version.ToString(); } }

        /// <summary>The user signed in on signin.aspx, or in web view the user of the AuthToken query value.</summary>
        public User CurrentUser
        {
            get
            {
                if (!_CurrentUserRead)
                {
                    _CurrentUserRead = true;
                    using (var scope = new UnitOfWorkScope())
                    {
                        if (Session["UserID"] != null)
                            _CurrentUser = scope.DbContext.Users.Find(Session["UserID"]);
                        else if (Request["webview"] != null)
                            _CurrentUser = CRAM.Auth(Request["AuthToken"], scope);
                    }
                }
                return _CurrentUser;
            }
        }

        public int CurrentUserID { get { return CurrentUser == null ? 0 : CurrentUser.UserID; } }

        public bool InEditMode
        {
            get { return (bool)(ViewState["InEditMode"] ?? false); }
            set { ViewState["InEditMode"] = value; }
        }

        public int DocumentID
        {
            get { return (int)(ViewState["DocumentID"] ?? 0); }
            set { ViewState["DocumentID"] = value; }
        }

        public int PatientID
        {
            get { return (int)(ViewState["PatientID"] ?? 0); }
            set { ViewState["PatientID"] = value; }
        }

        public int ReferralID
        {
            get { return (int)(ViewState["ReferralID"] ?? 0); }
            set { ViewState["ReferralID"] = value; }
        }

        /// <summary>The form's referral, in the current scope's context.</summary>
        public Referral Referral
        {
            get { return UnitOfWorkScope.Current.DbContext.Set<Referral>().Find(ReferralID); }
        }

        /// <summary>
        /// On the first GET, opens the document of the "id" query value, or starts a new one for the
        /// parent of "ParentIDType" and "ParentID".
        /// </summary>
        protected void ProcessRequest()
        {
            int id;
            IDType parentIDType;
            if (IsPostBack)
                return;
            if (int.TryParse(Request["id"], out id) && id > 0)
                OpenObject(id);
            else if (Enum.TryParse(Request["ParentIDType"], out parentIDType))
                CreateObject(parentIDType, Convert.ToInt32(Request["ParentID"]));
        }

        protected abstract void OpenObject(int objectID);

        protected abstract void CreateObject(IDType parentIDType, int parentID);

        /// <summary>The host's LoadComplete step of a form page; this stand-in has nothing to add there.</summary>
        protected virtual void Page_LoadComplete(object sender, EventArgs e)
        {
        }

        protected void StartNewDocument(IDType parentIDType, int parentID)
        {
            InEditMode = true;
            DocumentID = 0;
            ReferralID = parentIDType == IDType.Referral ? parentID : 0;
        }

        protected void LoadExistingDocument(int documentID)
        {
            InEditMode = false;
            DocumentID = documentID;
        }

        /// <summary>A new document of that type for the form's referral and patient, by the current user.</summary>
        protected Document CreateDocument(UnitOfWorkScope uow, string documentTypeGUID, string description, string fileName)
        {
            var referral = uow.DbContext.Set<Referral>().Find(ReferralID);
            var document = uow.DbContext.Create<Document>();
            document.DocumentType = uow.DbContext.DocumentTypes.FirstOrDefault(t => t.GUID == documentTypeGUID);
            document.Referral = referral;
            document.Patient = referral.Patient;
            document.Author = uow.DbContext.Users.Find(CurrentUserID);
            document.Description = description;
            document.FileName = fileName;
            uow.DbContext.Add(document);
            return document;
        }

        protected void RaiseFormChangedForDocument()
        {
            TellParentWindow("formChanged");
        }

        protected void RaiseFormCloseForDocument()
        {
            TellParentWindow("formClose");
        }

        private void TellParentWindow(string handler)
        {
            ClientScript.RegisterStartupScript(GetType(), handler,
                "if (parent.ObjHandler) parent.ObjHandler." + handler + "('Document', '" + DocumentID + "');", true);
        }
    }

    public class SOBaseUserControl : UserControl
    {
        public ISecondOpinionBus Bus { get { return SecondOpinionBus.Instance; } }
    }

    /// <summary>The header above a form: its patient's name, visible ID and site.</summary>
    public class ViewDocumentHeader : Label
    {
        public void LoadPatient(Patient patient)
        {
            Text = HttpUtility.HtmlEncode(patient.FirstName + " " + patient.LastName + " (" + patient.VisibleID + "), " + patient.Site.Name);
        }

        public void LoadDocument(int documentID)
        {
            using (var scope = new UnitOfWorkScope())
            {
                LoadPatient(scope.DbContext.Documents.Find(documentID).Patient);
            }
        }
    }

    /// <summary>Sign-in stand-in: signs in the user of that user name, with no password.</summary>
    public class SignInPage : Page
    {
        protected TextBox txtUserName;
        protected Label lblResult;

        protected void btnSignIn_Click(object sender, EventArgs e)
        {
            string userName = txtUserName.Text;
            using (var scope = new UnitOfWorkScope())
            {
                var user = scope.DbContext.Users.FirstOrDefault(u => u.UserName == userName);
                Session["UserID"] = user == null ? null : (object)user.UserID;
                lblResult.Text = user == null ? "Unknown user." : "Signed in as " + user.UserName + ".";
            }
        }
    }

    public class Global : HttpApplication
    {
        protected void Application_Start()
        {
            XmlConfigurator.Configure();
            Database.SetInitializer<SecondOpinionDbContext>(null);
            string appData = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
            if (!File.Exists(Path.Combine(appData, "SecondOpinion.db")))
            {
                using (var context = new SecondOpinionDbContext())
                {
                    context.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(appData, "schema.sql")) + File.ReadAllText(Path.Combine(appData, "seed.sql")));
                }
            }
            GlobalConfiguration.Configure(config => config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = System.Web.Http.RouteParameter.Optional }));
        }
    }
}

namespace SecondOpinion.RESTApi.v1
{
    /// <summary>The host's document API, its delete only.</summary>
    public class DocumentController : ApiController
    {
        /// <summary>A plug-in's document is deleted by the form class of the plug-in registered for its type.</summary>
        public HttpResponseMessage Delete(int id, string AuthToken = "")
        {
            PAssembly plugin;
            using (var scope = new UnitOfWorkScope())
            {
                if (CRAM.Auth(AuthToken, scope) == null)
                    return Request.CreateResponse(HttpStatusCode.Unauthorized, false);
                var document = scope.DbContext.Documents.Find(id);
                plugin = document == null ? null : document.DocumentType.PAssembly;
            }
            if (plugin == null)
                return Request.CreateResponse(HttpStatusCode.NotFound, false);

            var formClass = Assembly.Load(Path.GetFileNameWithoutExtension(plugin.DLL)).GetType(plugin.Namespece + "." + plugin.FormClass);
            bool deleted = (bool)formClass.GetMethod("delete").Invoke(Activator.CreateInstance(formClass), new object[] { id });
            return Request.CreateResponse(deleted ? HttpStatusCode.OK : HttpStatusCode.NotFound, deleted);
        }
    }
}
