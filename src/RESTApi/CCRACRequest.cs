/*
 * Defines the body that the plug-in's REST service reads for one posted cervical cancer form. The
 * outer class only nests that request type.
 */
using System;

namespace FormPlugin_CervicalCancer.RESTApi
{
    public class CCRACRequest
    {

        #region Request

        /// <summary>
        /// Request of RESTService with the form's data: the patient and referral to file it under,
        /// and the answers
        /// </summary>
        public class CervicalCancerFormRequest
        {
            public string Patient_VisibleID { get; set; }
            /// <summary>
            /// Patient_DOB, Referral_Urgency and DateTime are value types, so they cannot be null:
            /// a request that leaves one out keeps its default, DateTime.MinValue or 0.
            /// </summary>
            public DateTime Patient_DOB { get; set; }
            public string Patient_SecondaryID { get; set; }
            public string Patient_FirstName { get; set; }
            public string Patient_LastName { get; set; }

            public string Referral_SecondaryID { get; set; }
            public string Referral_Summary { get; set; }
            public string Referral_Body { get; set; }
            public int Referral_Urgency { get; set; }
            public string Referral_ClinicLocation { get; set; }

            public DateTime DateTime { get; set; }
            public string PostID { get; set; }


            /// <summary>
            /// These nine answers have the same names and string types as the answer properties of
            /// CervicalCancer, so each can be copied field by field.
            /// </summary>
            public string FormType { get; set; }
            public string VisitType { get; set; }
            public string Reason { get; set; }
            public string Gravida { get; set; }
            public string Para { get; set; }
            public string HIVStatus { get; set; }
            public string OnHAART { get; set; }
            public string COLP { get; set; }
            public string CommentsAndAdditInfo { get; set; }
        }

        #endregion

    }
}
