/*
 * Runs serverInfo's loaders against a live MariaDB. Database is a collection fixture created once,
 * and every test's constructor calls Reset, which empties both databases' tables and clears
 * serverInfo's static lists, attempt callback and recorded error, so no state carries from one
 * test to the next. Tests seed rows with raw SQL as root, call DataReadFromSql or
 * KidsDataReadFromSql, and check the static lists and the error state.
 */
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

namespace Brivevia.Tests;

/// <summary>
/// The MariaDB that scripts/db.sh starts. scripts/test.sh writes the connection strings into this
/// test host's config before the run, as the installer writes them into the program's.
/// </summary>
public sealed class Database
{
    /// <summary>
    /// Falls back to port 3307 when the variable is unset.
    /// </summary>
    private static readonly string Port = Environment.GetEnvironmentVariable("BRIVEVIA_DB_PORT") ?? "3307";
    public const string Main = "brivevia", Kid = "brivevia_kid";

    public void Execute(string database, string sql)
    {
        // Connects as root with no password, which is used both for seeding and for locking the
        // program's own account.
        using var conn = new MySqlConnection($"Server=127.0.0.1;Port={Port};Database={database};Uid=root");
        conn.Open();
        using var cmd = new MySqlCommand(sql, conn);
        cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// values is raw SQL row tuples in the listed column order, so one call can insert several
    /// rows.
    /// </summary>
    public void AddServer(string database, string values) => Execute(database,
        "INSERT INTO pb_masterserverlist2024 (Production, IPAddress, ActiveUsers, CPUStatus, Country, ServerName, `Long`, Lati) VALUES " + values);

    /// <summary>Empty tables, and serverInfo as at the program's start.</summary>
    public void Reset()
    {
        foreach (string database in new[] { Main, Kid })
        {
            Execute(database, "DELETE FROM pb_masterserverlist2024");
            Execute(database, "DELETE FROM mastercustomerall2024");
        }

        // serverInfo keeps its lists in statics across instances, and the main list is kept for
        // the day, so without this a test would see the last test's data.
        serverInfo._serverinfo = null;
        serverInfo._kidsserverinfo = null;
        serverInfo._kidsusers = null;
        serverInfo.ConnectionAttempt = null;
        serverInfo.ResetInitializationError();
    }
}

/// <summary>
/// xUnit runs the tests of one collection one after another, so tests that share these tables never
/// interleave.
/// </summary>
[CollectionDefinition("database")]
public class DatabaseCollection : ICollectionFixture<Database>
{
}

[Collection("database")]
public class ServerInfoTests
{
    private readonly Database _db;

    public ServerInfoTests(Database db)
    {
        _db = db;
        _db.Reset();
    }

    /// <summary>
    /// Renders each server as "country users/cpu", so order and values are compared in one array.
    /// </summary>
    private static string[] Listed(List<serverInfo>? servers) =>
        servers!.Select(s => $"{s.IPAddress_Country} {s.ActiveUser}/{s.CPU}").ToArray();

    [Fact]
    public void DataReadFromSql_lists_production_servers_by_users_then_CPU_and_keeps_them_for_the_day()
    {
        // The padded ' DE ' and ' S1 ' come back trimmed, and the Production 0 row is left out.
        _db.AddServer(Database.Main, "(1, '10.0.0.1', 3, 50, ' DE ', ' S1 ', 13, 52), (1, '10.0.0.2', 3, 20, 'FR', 'S2', 2, 48), " +
                                     "(1, '10.0.0.3', 1, 90, 'US', 'S3', -77, 38), (0, '10.0.0.4', 0, 0, 'XX', 'Off', 0, 0)");
        // A row with only Production set, whose nulls must read as empty strings and zeros.
        _db.Execute(Database.Main, "INSERT INTO pb_masterserverlist2024 (Production) VALUES (1)");

        new serverInfo().DataReadFromSql();

        // Sorted by users and then CPU: 0/0, 1/90, 3/20, 3/50; the two rows with 3 users are
        // ordered by CPU 20 before 50.
        Assert.Equal(new[] { "  --   0/0", "US  --  S3 1/90", "FR  --  S2 3/20", "DE  --  S1 3/50" }, Listed(serverInfo._serverinfo));
        serverInfo empty = serverInfo._serverinfo![0];
        Assert.Equal((1, "", "", "", 0, 0), (empty.Available, empty.IPAddress, empty.IPAddress_Name, empty.ServerName, empty.Long, empty.Lati));
        Assert.Equal((13, 52), (serverInfo._serverinfo[3].Long, serverInfo._serverinfo[3].Lati));

        // A second call after adding a row still yields 4 entries, because the list read earlier
        // is kept.
        _db.AddServer(Database.Main, "(1, '10.0.0.5', 0, 0, 'JP', 'S5', 139, 35)");
        new serverInfo().DataReadFromSql();

        Assert.Equal(4, serverInfo._serverinfo!.Count);
    }

    [Fact]
    public void KidsDataReadFromSql_reads_the_kid_database_on_every_call_and_its_user_names()
    {
        _db.AddServer(Database.Kid, "(1, '10.1.0.1', 5, 10, 'DE', 'K1', 0, 0), (0, '10.1.0.2', 0, 0, 'XX', 'Off', 0, 0)");
        _db.Execute(Database.Kid, "INSERT INTO mastercustomerall2024 (UserName) VALUES ('anna'), (NULL)");

        // The kid loader reads the kid database on every call and leaves the main list null.
        new serverInfo().KidsDataReadFromSql();

        Assert.Equal(new[] { "DE  --  K1 5/10" }, Listed(serverInfo._kidsserverinfo));
        // A NULL user name is read as an empty string.
        Assert.Equal(new[] { "anna", "" }, serverInfo._kidsusers);
        Assert.Null(serverInfo._serverinfo);

        _db.AddServer(Database.Kid, "(1, '10.1.0.3', 2, 10, 'US', 'K2', 0, 0)");
        new serverInfo().KidsDataReadFromSql();

        // The new row shows up at once, and 2 users sorts before 5.
        Assert.Equal(new[] { "US  --  K2 2/10", "DE  --  K1 5/10" }, Listed(serverInfo._kidsserverinfo));
    }

    [Fact]
    public void A_failed_connection_is_tried_5_times_recorded_shown_and_not_retried_until_reset()
    {
        _db.AddServer(Database.Main, "(1, '10.0.0.1', 1, 1, 'DE', 'S1', 0, 0)");
        _db.AddServer(Database.Kid, "(1, '10.1.0.1', 1, 1, 'DE', 'K1', 0, 0)");
        new serverInfo().DataReadFromSql();
        List<serverInfo>? servers = serverInfo._serverinfo, kidServers = serverInfo._kidsserverinfo;
        var attempts = new List<(int, int)>();
        serverInfo.ConnectionAttempt = (attempt, max) => attempts.Add((attempt, max));
        // Locking the program's account makes its logins fail; clearing the pools stops a cached
        // connection from hiding that.
        _db.Execute(Database.Main, "ALTER USER 'brivevia'@'127.0.0.1' ACCOUNT LOCK");
        MySqlConnection.ClearAllPools();
        try
        {
            new serverInfo().DataReadFromSql();

            // The callback receives (attempt, max) for each of the 5 tries, in order.
            Assert.Equal(Enumerable.Range(1, 5).Select(n => (n, 5)), attempts);
            Assert.NotNull(serverInfo.LastInitializationErrorCode);
            Assert.Contains("brivevia", serverInfo.LastInitializationErrorMessage);
            // After the failure the earlier lists are kept as the same objects.
            Assert.Same(servers, serverInfo._serverinfo);
            Assert.Same(kidServers, serverInfo._kidsserverinfo);

            // With an empty list, the window shows the recorded error message as its only line.
            serverInfo._serverinfo = new List<serverInfo>();
            using (var window = new MainWindow())
                Assert.Equal(new[] { serverInfo.LastInitializationErrorMessage }, Ui.Lines(Ui.Find<ListBox>(window)));

            _db.Execute(Database.Main, "ALTER USER 'brivevia'@'127.0.0.1' ACCOUNT UNLOCK");
            // While an error is recorded, no attempt is made even though the account is unlocked:
            // still 5 attempts and the same list.
            new serverInfo().KidsDataReadFromSql();
            Assert.Equal(5, attempts.Count);
            Assert.Same(kidServers, serverInfo._kidsserverinfo);

            // After the reset, one attempt succeeds, the list is new and the error code is
            // cleared.
            serverInfo.ResetInitializationError();
            new serverInfo().KidsDataReadFromSql();
            Assert.Equal(6, attempts.Count);
            Assert.NotSame(kidServers, serverInfo._kidsserverinfo);
            Assert.Null(serverInfo.LastInitializationErrorCode);
        }
        finally
        {
            // Unlocks again here so a failed assertion cannot leave the account locked for later
            // tests.
            _db.Execute(Database.Main, "ALTER USER 'brivevia'@'127.0.0.1' ACCOUNT UNLOCK");
        }
    }
}
