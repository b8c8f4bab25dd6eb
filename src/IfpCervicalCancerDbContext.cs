namespace FormPlugin_CervicalCancer
{
    using System.Linq;

    /// <summary>
    /// What a UnitOfWorkScope and its callers use of the plug-in's DbContext.
    /// </summary>
    public interface IfpCervicalCancerDbContext
    {
        IQueryable<CervicalCancer> CervicalCancers { get; }

        void Add<T>(T entity) where T : class;

        void Remove<T>(T entity) where T : class;

        T Create<T>() where T : class;

        int SaveChanges();
    }
}
