/*
 * Entity Framework context for CervicalCancer records, using the connection named
 * DbContextCervicalCancerPlugin unless another name or connection string is passed. The set is
 * exposed as a DbSet and, through the interface, as a query only, with generic add, remove and
 * create helpers over Set<T>. RemoveByID deletes by key without loading the row: it attaches a
 * stub carrying only the key and marks it deleted, so the delete is issued when changes are saved.
 */
namespace FormPlugin_CervicalCancer
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Infrastructure;

    public class fpCervicalCancerDbContext : DbContext, IfpCervicalCancerDbContext
    {
        public fpCervicalCancerDbContext()
            : base("DbContextCervicalCancerPlugin")
        {

        }

        public fpCervicalCancerDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {

        }

        public DbSet<CervicalCancer> CervicalCancers { get; set; }
        IQueryable<CervicalCancer> IfpCervicalCancerDbContext.CervicalCancers { get { return CervicalCancers; } }

        /// <summary>
        /// Without pluralization the entity maps to a table named CervicalCancer, the name the
        /// PostID migration alters.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            //remove the Pluralization convention
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
        }

        public void Add<T>(T entity) where T : class
        {
            this.Set<T>().Add(entity);
        }

        public void Remove<T>(T entity) where T : class
        {
            this.Set<T>().Remove(entity);
        }

        public T Create<T>() where T : class
        {
            return this.Set<T>().Create();
        }

        public void RemoveByID<T>(object id) where T : class, new()
        {
            T entity = new T();
            Type itemType = entity.GetType();

            var objectContext = ((IObjectContextAdapter)this).ObjectContext;

            var container = objectContext.MetadataWorkspace
                                .GetEntityContainer(objectContext.DefaultContainerName,
                                    System.Data.Entity.Core.Metadata.Edm.DataSpace.CSpace);

            // First throws if no entity set's element type has T's name.
            string setName = container.BaseEntitySets
                    .First(meta => meta.ElementType.Name == itemType.Name).Name;


            // Only the first key member is set, and id must have that property's type for SetValue
            // to succeed.
            var key = objectContext.CreateEntityKey(setName, entity).EntityKeyValues[0];
            itemType.GetProperty(key.Key).SetValue(entity, id, null);


            objectContext.CreateObjectSet<T>().Attach(entity);
            objectContext.ObjectStateManager.ChangeObjectState(entity, System.Data.Entity.EntityState.Deleted);
        }
    }
}
