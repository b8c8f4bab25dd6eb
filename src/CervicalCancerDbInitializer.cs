namespace FormPlugin_CervicalCancer
{
    using System.Data.Entity;

    /// <summary>
    /// Creates the plug-in's CervicalCancer table when it is missing; the host's tables are left alone.
    /// </summary>
    public class CervicalCancerDbInitializer : IDatabaseInitializer<fpCervicalCancerDbContext>
    {
        public void InitializeDatabase(fpCervicalCancerDbContext context)
        {
            context.Database.ExecuteSqlCommand(
                "CREATE TABLE IF NOT EXISTS CervicalCancer (" +
                "CervicalCancerID INTEGER PRIMARY KEY AUTOINCREMENT, DocumentID int NOT NULL, PostID nvarchar, " +
                "FormType nvarchar, VisitType nvarchar, Reason nvarchar, Gravida nvarchar, Para nvarchar, " +
                "HIVStatus nvarchar, OnHAART nvarchar, COLP nvarchar, CommentsAndAdditInfo nvarchar)");
        }
    }
}
