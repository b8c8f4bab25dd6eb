/*
 * On upgrade, adds a required string column PostID to the CervicalCancer table; on downgrade,
 * drops it.
 */
namespace FormPlugin_CervicalCancer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PostID : DbMigration
    {
        public override void Up()
        {
            AddColumn("CervicalCancer","PostID", c => c.String(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("CervicalCancer", "PostID");
        }
    }
}
