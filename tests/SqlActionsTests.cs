using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SqlAuto;
using Xunit;

namespace AutomationFramework.Tests
{
    /// <summary>Builds and starts the SQL Server stand-in on a free loopback port with a fresh data folder.</summary>
    public class SqlServerFixture : IDisposable
    {
        public readonly string Server;
        private readonly Process server;
        /// <summary>
        /// Each fixture gets its own data folder, so the SQLite files from one run never reach the
        /// next.
        /// </summary>
        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public SqlServerFixture()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until it reaches the folder that holds
            // stubs/SqlServer.
            while (!Directory.Exists(Path.Combine(root, "stubs", "SqlServer")))
                root = Path.GetDirectoryName(root);
            var project = Path.Combine(root, "stubs", "SqlServer");
            Process.Start(new ProcessStartInfo("dotnet", "build -v q \"" + project + "\"") { UseShellExecute = false }).WaitForExit();

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = Process.Start(new ProcessStartInfo("dotnet",
                "\"" + Path.Combine(project, "bin", "Debug", "net10.0", "SqlServer.dll") + "\" " + port + " tester s3cret \"" + dataFolder + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
            // The host and port are joined with a comma, as SQL Server connection strings expect.
            Server = "127.0.0.1," + port;
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            Directory.Delete(dataFolder, true);
        }
    }

    public class SqlActionsTests : TestBase, IClassFixture<SqlServerFixture>
    {
        private const string Select = "SELECT id, name FROM people ORDER BY id";
        private readonly string server;

        public SqlActionsTests(SqlServerFixture fixture)
        {
            server = fixture.Server;
            // CREATE TABLE IF NOT EXISTS followed by DELETE makes the setup repeatable, since the
            // database file lasts across all the tests of the class.
            SqlActions.RunASqlQuery("CREATE TABLE IF NOT EXISTS people (id INTEGER, name TEXT); DELETE FROM people; " +
                                    "INSERT INTO people VALUES (1, 'Ann'), (2, NULL)", server, "shop", "tester", "s3cret", null);
        }

        [Fact]
        public void QueryGivesEveryCellAsText()
        {
            // The NULL name comes back as an empty string, and the integer id comes back as the
            // text "1".
            Assert.Equal(new[,] { { "1", "Ann" }, { "2", "" } }, SqlActions.RunASqlQuery(Select, server, "shop", "tester", "s3cret", null));
        }

        [Fact]
        public void QueryThroughTheStringBuilderGivesTheSameGrid()
        {
            Assert.Equal(new[,] { { "1", "Ann" }, { "2", "" } }, SqlActions.RunASqlQueryStringBuilder(Select, server, "shop", "tester", "s3cret", null));
        }

        [Fact]
        public void FailuresAndNoRowsGiveEmptyGrids()
        {
            // A wrong password gives an empty 0 by 0 grid, and the server's login error is logged.
            Assert.Equal(new string[0, 0], SqlActions.RunASqlQuery(Select, server, "shop", "tester", "wrong", null));
            Assert.Contains("Login failed for user 'tester'.", Log);
            // A SQLite query error is logged with its message and also gives an empty grid.
            Assert.Equal(new string[0, 0], SqlActions.RunASqlQueryStringBuilder("SELECT * FROM nowhere", server, "shop", "tester", "s3cret", null));
            Assert.Contains("no such table: nowhere", Log);
            var earlier = SqlActions.RunASqlQuery(Select, server, "shop", "tester", "s3cret", null);
            // With no rows and an earlier grid passed as the last argument, both methods return no
            // rows but keep the two columns.
            Assert.Equal(new string[0, 2], SqlActions.RunASqlQuery(Select + " LIMIT 0", server, "shop", "tester", "s3cret", earlier));
            Assert.Equal(new string[0, 2], SqlActions.RunASqlQueryStringBuilder(Select + " LIMIT 0", server, "shop", "tester", "s3cret", earlier));
        }
    }
}
