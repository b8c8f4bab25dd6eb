// Stand-in for the host application's data layer (the host is not part of this project): the
// entities and fields that the plug-in reads or sets, an EF6 context on the site's SQLite file
// (tables made by App_Data/schema.sql), and the ambient UnitOfWorkScope over that context.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Web;

namespace SecondOpinion
{
    public class Site
    {
        public int SiteID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Patient> Patients { get; set; } = new HashSet<Patient>();
    }

    public class User
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Roles { get; set; }
        public bool RestrictedSpecialist { get; set; }
        public string AuthToken { get; set; }
        public virtual ICollection<Site> Sites { get; set; } = new HashSet<Site>();
        public virtual ICollection<PhoneNumber> PhoneNumbers { get; set; } = new HashSet<PhoneNumber>();
        public virtual ICollection<Address> Addresses { get; set; } = new HashSet<Address>();
    }

    public class PhoneNumber
    {
        public int PhoneNumberID { get; set; }
        public string Number { get; set; }
    }

    public class Address
    {
        public int AddressID { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
    }

    public class Patient
    {
        public int PatientID { get; set; }
        public string VisibleID { get; set; }
        public string SPatientID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string Gender { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
        public virtual Site Site { get; set; }
        public virtual User Author { get; set; }
    }

    public class Specialty
    {
        public int SpecialtyID { get; set; }
        public string Name { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
        public virtual ICollection<Doctor> Doctors { get; set; } = new HashSet<Doctor>();
    }

    /// <summary>A user working as a doctor: of a specialty, or assigned to a referral.</summary>
    public class Doctor
    {
        public int DoctorID { get; set; }
        public virtual User User { get; set; }
    }

    public class Referral
    {
        public int ReferralID { get; set; }
        public string SecondaryID { get; set; }
        public string Summary { get; set; }
        public string Body { get; set; }
        public int Urgency { get; set; }
        public string ClinicLocation { get; set; }
        public bool Ready { get; set; }
        public bool isPublic { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
        public virtual User Author { get; set; }
        public virtual Patient Patient { get; set; }
        public virtual Specialty Specialty { get; set; }
        public virtual ICollection<Doctor> Doctors { get; set; } = new HashSet<Doctor>();
    }

    public class PAssembly
    {
        public int PAssemblyID { get; set; }
        public string DLL { get; set; }
        public string Namespece { get; set; }
        public string DbContextClass { get; set; }
        public string FormClass { get; set; }
        public virtual ICollection<PRelationship> Relationships { get; set; } = new HashSet<PRelationship>();
    }

    public class PRelationship
    {
        public int PRelationshipID { get; set; }
        public string Table1 { get; set; }
        public string Table1Field { get; set; }
        public string Table2 { get; set; }
        public string Table2Field { get; set; }
    }

    public class DocumentType
    {
        public int DocumentTypeID { get; set; }
        public string Name { get; set; }
        public string GUID { get; set; }
        public bool isPlugin { get; set; }
        public string ViewPageName { get; set; }
        public string LargeIcon { get; set; }
        public string ParentIDType { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
        public virtual PAssembly PAssembly { get; set; }
    }

    public class Comment
    {
        public int CommentID { get; set; }
        public string Text { get; set; }
    }

    public class Document
    {
        public int DocumentID { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public DateTime CreatedDt { get; set; }
        public DateTime UpdatedDt { get; set; }
        public virtual Referral Referral { get; set; }
        public virtual Patient Patient { get; set; }
        public virtual User Author { get; set; }
        public virtual DocumentType DocumentType { get; set; }
        public virtual ICollection<Comment> Comments { get; set; } = new HashSet<Comment>();
    }

    public class ePatientLookup
    {
        public int ePatientLookupID { get; set; }
        public string OMANGID { get; set; }
        public string PatientName { get; set; }
        public DateTime DOB { get; set; }
        public string FacilityNumber { get; set; }
    }

    /// <summary>A SignalR connection of a user's dashboard tab.</summary>
    public class SigRConnection
    {
        public int SigRConnectionID { get; set; }
        public string ConnectionId { get; set; }
        public string DashGroup { get; set; }
        public virtual User User { get; set; }
    }

    public class SecondOpinionDbContext : DbContext
    {
        public SecondOpinionDbContext() : base("SecondOpinion") { }

        public DbSet<Document> Documents { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<DocumentType> DocumentTypes { get; set; }
        public DbSet<PAssembly> PAssemblys { get; set; }
        public DbSet<Specialty> Specialties { get; set; }
        public DbSet<ePatientLookup> ePatientLookups { get; set; }
        public DbSet<SigRConnection> SigRConnections { get; set; }
        public DbSet<AuditParams> AuditEntries { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
            modelBuilder.Entity<User>().HasMany(u => u.Sites).WithMany().Map(m => m.ToTable("UserSite"));
        }

        public void Add<T>(T entity) where T : class { Set<T>().Add(entity); }

        public void Remove<T>(T entity) where T : class { Set<T>().Remove(entity); }

        public T Create<T>() where T : class { return Set<T>().Create(); }
    }

    /// <summary>
    /// Ambient unit of work, nested like the plug-in's own: a scope joins the current scope's
    /// context, or else opens its own and disposes it with the scope.
    /// </summary>
    public class UnitOfWorkScope : IDisposable
    {
        [ThreadStatic]
        private static UnitOfWorkScope _CurrentScope;

        private readonly UnitOfWorkScope _ParentScope;
        private readonly bool _DbContextOwned;

        public SecondOpinionDbContext DbContext { get; private set; }

        /// <summary>The current scope: per request inside one, else per thread.</summary>
        public static UnitOfWorkScope Current
        {
            get { return HttpContext.Current == null ? _CurrentScope : (UnitOfWorkScope)HttpContext.Current.Items["SecondOpinion.UnitOfWorkScope"]; }
            private set
            {
                if (HttpContext.Current == null)
                    _CurrentScope = value;
                else
                    HttpContext.Current.Items["SecondOpinion.UnitOfWorkScope"] = value;
            }
        }

        public UnitOfWorkScope()
        {
            _ParentScope = Current;
            Current = this;
            _DbContextOwned = _ParentScope == null;
            DbContext = _DbContextOwned ? new SecondOpinionDbContext() : _ParentScope.DbContext;
        }

        public int SaveChanges()
        {
            return DbContext.SaveChanges();
        }

        public void Dispose()
        {
            if (_DbContextOwned)
                DbContext.Dispose();
            Current = _ParentScope;
        }
    }
}
