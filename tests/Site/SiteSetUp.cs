using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using NUnit.Framework;

namespace FormPlugin_CervicalCancer.Tests.Site
{
    /// <summary>
    /// Starts the site as the README does (stubs/start.sh), in a new folder and on the port that
    /// TEST_SITE_PORT names (default 18080), and stops it after the tests.
    /// </summary>
    [SetUpFixture]
    public class SiteSetUp
    {
        public static string Folder { get; private set; }
        public static Uri Url { get; private set; }

        private Process _Server;
        private readonly StringBuilder _ServerOutput = new StringBuilder();

        [OneTimeSetUp]
        public void StartSite()
        {
            Folder = Path.Combine(Path.GetTempPath(), "cervicalcancer-site-" + Guid.NewGuid().ToString("N"));
            string port = Environment.GetEnvironmentVariable("TEST_SITE_PORT") ?? "18080";
            Url = new Uri("http://127.0.0.1:" + port + "/");

            var start = new ProcessStartInfo("bash", Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../stubs/start.sh"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["PORT"] = port;
            start.EnvironmentVariables["SITE"] = Folder;
            _Server = Process.Start(start);
            _Server.OutputDataReceived += (sender, e) => _ServerOutput.AppendLine(e.Data);
            _Server.ErrorDataReceived += (sender, e) => _ServerOutput.AppendLine(e.Data);
            _Server.BeginOutputReadLine();
            _Server.BeginErrorReadLine();

            using (var client = new HttpClient { BaseAddress = Url })
            {
                for (int second = 0; !_Server.HasExited && second < 300; second++)
                {
                    try
                    {
                        if (client.GetAsync("signin.aspx").Result.IsSuccessStatusCode)
                        {
                            InstallPlugin();
                            return;
                        }
                    }
                    catch (AggregateException)
                    {
                    }
                    Thread.Sleep(1000);
                }
            }
            Assert.Fail("The site did not start:\n" + _ServerOutput);
        }

        /// <summary>
        /// As in the host, where the plug-in is in use before these tests run: a visitor who is not
        /// signed in installs it, and a signed-in user's visit makes its table.
        /// </summary>
        private static void InstallPlugin()
        {
            new Browser().Get(Browser.NewForm);
            Browser.SignedIn("clinician1").Get(Browser.NewForm);
        }

        [OneTimeTearDown]
        public void StopSite()
        {
            Process.Start("kill", "-TERM " + _Server.Id).WaitForExit();
            _Server.WaitForExit(30000);
            Directory.Delete(Folder, true);
        }

        /// <summary>The first column of the first row of that query on the site's database.</summary>
        public static object Query(string sql, params object[] values)
        {
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(Folder, "App_Data", "SecondOpinion.db")))
            using (var command = new SQLiteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public static long Count(string sql, params object[] values)
        {
            return (long)Query(sql, values);
        }

        /// <summary>The site's log, where the stand-in host records SignalR calls and notifications.</summary>
        public static string Log()
        {
            using (var log = new FileStream(Path.Combine(Folder, "App_Data", "site.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(log))
                return reader.ReadToEnd();
        }
    }
}
