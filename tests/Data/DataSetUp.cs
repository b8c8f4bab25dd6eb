using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using NUnit.Framework;

namespace FormPlugin_CervicalCancer.Tests.Data
{
    /// <summary>
    /// The plug-in's context on a new SQLite file, with its initializer set as the form page sets it.
    /// The EF6 settings are made in code: Mono does not read a test assembly's config file here.
    /// </summary>
    [SetUpFixture]
    public class DataSetUp
    {
        private static string _Folder;

        [OneTimeSetUp]
        public void UseNewDatabase()
        {
            _Folder = Path.Combine(Path.GetTempPath(), "cervicalcancer-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Folder);
            DbConfiguration.SetConfiguration(new SQLiteConfiguration());
            new CervicalCancerForm().setDBInitializer();
        }

        [OneTimeTearDown]
        public void RemoveDatabase()
        {
            Directory.Delete(_Folder, true);
        }

        private class SQLiteConfiguration : DbConfiguration, IDbConnectionFactory
        {
            public SQLiteConfiguration()
            {
                SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
                // As EF loads a provider named in a config file: by the static Instance of its type.
                SetProviderServices("System.Data.SQLite", (DbProviderServices)Type.GetType("System.Data.SQLite.EF6.SQLiteProviderServices, System.Data.SQLite.EF6")
                    .GetField("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
                SetDefaultConnectionFactory(this);
            }

            public DbConnection CreateConnection(string nameOrConnectionString)
            {
                return new SQLiteConnection("Data Source=" + Path.Combine(_Folder, "plugin.db"));
            }
        }
    }
}
