/*
 * Builds a response for a cervical cancer form. The constructor copies the form's answer fields
 * from a CervicalCancer instance. Inside a SecondOpinion unit-of-work scope, it also looks up the
 * matching document to fill in the document, referral, patient and author IDs.
 */
using SecondOpinion;
using System.Linq;

namespace FormPlugin_CervicalCancer.RESTApi
{
    public class CCRACResponse
    {

        #region Response

        /// <summary>
        /// Response of RESTService for form's formdata
        /// </summary>
        public class CervicalCancerFormResponse
        {
            public int DocumentID { get; set; }
            public int ReferralID { get; set; }
            public int PatientID { get; set; }
            public int Author_UserID { get; set; }


            public string FormType { get; set; }
            public string VisitType { get; set; }
            public string Reason { get; set; }
            public string Gravida { get; set; }
            public string Para { get; set; }
            public string HIVStatus { get; set; }
            public string OnHAART { get; set; }
            public string COLP { get; set; }
            public string CommentsAndAdditInfo { get; set; }
            public CervicalCancerFormResponse(CervicalCancer c)
            {
                using (var scope = new SecondOpinion.UnitOfWorkScope())
                {
                    // Matches on c.DocumentID and yields null when no document has that ID. In
                    // that case the four ID properties keep their default of 0, while the form
                    // fields below are still copied.
                    var DocumentData = scope.DbContext.Documents.ToList().Where(d => d.DocumentID == c.DocumentID).FirstOrDefault();
                    if (DocumentData != null)
                    {
                        DocumentID = DocumentData.DocumentID;
                        // These IDs are read through the document's Referral, Patient and Author
                        // navigation properties while the scope is still open.
                        ReferralID = DocumentData.Referral.ReferralID;
                        PatientID = DocumentData.Patient.PatientID;
                        Author_UserID = DocumentData.Author.UserID;
                    }
                }
                FormType = c.FormType;
                VisitType = c.VisitType;
                Reason = c.Reason;
                Gravida = c.Gravida;
                Para = c.Para;
                HIVStatus = c.HIVStatus;
                OnHAART = c.OnHAART;
                COLP = c.COLP;
                CommentsAndAdditInfo = c.CommentsAndAdditInfo;
            }
        }

        #endregion

    }
}
