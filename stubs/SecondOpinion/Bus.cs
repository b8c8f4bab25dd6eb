// Stand-in for the host application's services that the plug-in calls (the host is not part of
// this project): the bus with its audit trail, access rules, user look-up and log; the REST token
// check; the dashboard rows; the review hub; and the notification service, which records each
// notification in the log instead of sending it.
using System.Linq;
using log4net;

namespace SecondOpinion
{
    public interface ISecondOpinionBus
    {
        SecondOpinionDal Dal { get; }
        ILog Log { get; }
        string SessionName { get; set; }
        void AuditEntry(AuditParams auditParams);
        bool UserHasAccessToPatient(User user, Patient patient);
        bool UserHasAccessToSite(User user, Site site);
    }

    public class SecondOpinionBus : ISecondOpinionBus
    {
        public static readonly SecondOpinionBus Instance = new SecondOpinionBus();

        public SecondOpinionDal Dal { get; } = new SecondOpinionDal();
        public ILog Log { get; } = LogManager.GetLogger("SecondOpinion");
        public string SessionName { get; set; }

        /// <summary>Records the entry in the AuditParams table.</summary>
        public void AuditEntry(AuditParams auditParams)
        {
            using (var scope = new UnitOfWorkScope())
            {
                scope.DbContext.Add(auditParams);
                scope.SaveChanges();
            }
        }

        public bool UserHasAccessToPatient(User user, Patient patient)
        {
            return UserHasAccessToSite(user, patient.Site);
        }

        /// <summary>A service admin sees every site; anyone else only their own.</summary>
        public bool UserHasAccessToSite(User user, Site site)
        {
            return user.Roles.ToLower() == "serviceadmin" || user.Sites.Any(s => s.SiteID == site.SiteID);
        }
    }

    public class SecondOpinionDal
    {
        /// <summary>The user, or null; its navigation properties load inside the caller's scope.</summary>
        public User GetUserByUserID(int userID)
        {
            using (var scope = new UnitOfWorkScope())
            {
                return scope.DbContext.Users.FirstOrDefault(u => u.UserID == userID);
            }
        }
    }

    public class AuditParams
    {
        public int AuditParamsID { get; set; }
        public string Action { get; set; }
        public string Source { get; set; }
        public int CUID { get; set; }
        public string CUUsername { get; set; }
        public int SiteID { get; set; }
        public string SiteName { get; set; }
        public int PatientID { get; set; }
        public string PatientVisibleID { get; set; }
        public int ReferralID { get; set; }
        public string ReferralVisibleID { get; set; }
        public string ObjectType { get; set; }
        public int ObjectID { get; set; }
        public string ObjectAddtnl { get; set; }
    }
}

namespace SecondOpinion.RESTApi.v1
{
    public static class CRAM
    {
        /// <summary>The user whose AuthToken this is, else null.</summary>
        public static User Auth(string authToken, UnitOfWorkScope scope)
        {
            if (string.IsNullOrEmpty(authToken))
                return null;
            return scope.DbContext.Users.FirstOrDefault(u => u.AuthToken == authToken);
        }
    }
}

namespace SecondOpinion.Dashboard
{
    /// <summary>Rows of the dashboard's tabs: the referral's id, patient, summary and urgency.</summary>
    public static class CDM
    {
        public static object[] newRowForWRIHC(Referral referral, bool highlight, User user)
        {
            return newRowForWRATM_PR_UR(referral, user);
        }

        public static object[] newRowForWRATM_PR_UR(Referral referral, User user)
        {
            return new object[] { referral.ReferralID, referral.Patient.FirstName + " " + referral.Patient.LastName, referral.Summary, referral.Urgency };
        }
    }
}

namespace SecondOpinion.SignalRHubs
{
    /// <summary>The hub that pushes review and dashboard updates to the host's pages.</summary>
    public class ReviewHub
    {
    }
}

namespace SecondOpinion.ws
{
    public class utility
    {
        public class NotificationsRequest
        {
            public string Type { get; set; }
            public int ObjectID { get; set; }
            public string AuthToken { get; set; }
        }

        /// <summary>Records the notification in the log; no SMS or mail is sent.</summary>
        public bool sendNotifications(NotificationsRequest request)
        {
            SecondOpinionBus.Instance.Log.Info("Notification " + request.Type + " for " + request.ObjectID);
            return true;
        }
    }
}
