/*
 * Exercises fpCervicalCancerDbContext against the database. Add, Create and Remove are each
 * followed by SaveChanges, and RemoveByID marks a row deleted by its key alone. Every check of the
 * result opens a fresh context through Saved, so it reads what was committed rather than what a
 * tracking context still holds.
 */
using System.Data.Entity;
using System.Linq;
using NUnit.Framework;

namespace FormPlugin_CervicalCancer.Tests.Data
{
    public class fpCervicalCancerDbContextTests
    {
        private static bool Saved(int cervicalCancerID)
        {
            using (var context = new fpCervicalCancerDbContext())
                return context.CervicalCancers.Any(c => c.CervicalCancerID == cervicalCancerID);
        }

        private static int SaveNewRow()
        {
            using (var context = new fpCervicalCancerDbContext())
            {
                // The new row's key is read back only after SaveChanges, which fills it in for the
                // inserted row.
                var row = context.Create<CervicalCancer>();
                // DocumentID and FormType are set before Add; the test below reads the stored
                // FormType back.
                row.DocumentID = 41;
                row.FormType = "New";
                context.Add(row);
                context.SaveChanges();
                return row.CervicalCancerID;
            }
        }

        [Test]
        public void AddCreateAndRemovePersistThroughSaveChanges()
        {
            int id = SaveNewRow();
            using (var context = new fpCervicalCancerDbContext())
            {
                var row = context.CervicalCancers.Single(c => c.CervicalCancerID == id);
                Assert.AreEqual("New", row.FormType);
                context.Remove(row);
                context.SaveChanges();
            }
            Assert.IsFalse(Saved(id));
        }

        [Test]
        public void RemoveByIDDeletesASavedRowByItsKeyWithoutLoadingIt()
        {
            int id = SaveNewRow();
            using (var context = new fpCervicalCancerDbContext())
            {
                context.RemoveByID<CervicalCancer>(id);
                // Single proves that RemoveByID left exactly one tracked CervicalCancer entry, the
                // one it attached by key, and no loaded copy.
                var removed = context.ChangeTracker.Entries<CervicalCancer>().Single();
                Assert.AreEqual(EntityState.Deleted, removed.State);
                Assert.AreEqual(id, removed.Entity.CervicalCancerID);
                Assert.IsNull(removed.Entity.FormType, "the row must not be loaded");
                context.SaveChanges();
            }
            Assert.IsFalse(Saved(id));
        }
    }
}
