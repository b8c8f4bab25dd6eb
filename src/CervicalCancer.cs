namespace FormPlugin_CervicalCancer
{
    /// <summary>
    /// The answers of one cervical cancer form, linked by DocumentID to the host's Document.
    /// PostID is the mobile app's id of the post that created the row, used to find repeated posts.
    /// </summary>
    public class CervicalCancer
    {
        public int CervicalCancerID { get; set; }
        public int DocumentID { get; set; }
        public string PostID { get; set; }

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
}
