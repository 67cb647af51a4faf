/*
 * Loads the list of production servers from two MySQL databases, plus a list of user names from
 * the second one, and keeps them in static caches shared by every serverInfo instance.
 * DataReadFromSql first refreshes the second database's server list through KidsDataReadFromSql,
 * which first refreshes the user-name list through GetKidsUsers; DataReadFromSql then reloads its
 * own list if its one-day window has lapsed. Every database open goes through OpenWithRetry, which
 * applies a five-second connect timeout, retries with a short delay and, after a full failed
 * burst, rejects further opens for thirty seconds. Failures are logged and swallowed, so the
 * previously published lists stay in place.
 */
using System.Collections.Concurrent;
using System.Data;
using MySql.Data.MySqlClient;
using static Brivevia.MainWindow;

namespace Brivevia;

/// <summary>
/// Has no members beyond a parameterless constructor that does nothing.
/// </summary>
public class ClientServer
{
    public ClientServer()
    {
    }
}

/// <summary>
/// Serves two roles: each instance is one server row, and the static members hold the shared caches
/// and the connection state used to fill them.
/// </summary>
public class serverInfo
{
    // Cache durations
    private static readonly TimeSpan KidsCacheDuration = TimeSpan.FromDays(1);
    /// <summary>
    /// Set after each successful load of the second database's server list.
    /// </summary>
    public static DateTime? KidsCacheTimestamp { get; private set; } = null;

    private static readonly object KidsCacheLock = new();

    /// <summary>
    /// The config entry is read and passed through Decrypt only on the first .Value, which happens
    /// inside the loaders' try blocks, so a missing entry or a decrypt failure is logged there
    /// rather than thrown at type load.
    /// </summary>
    private static readonly Lazy<string> DbConnString =
        new(() => Decrypt(System.Configuration.ConfigurationManager.ConnectionStrings["db_connection_strings"]
            .ConnectionString));

    private static readonly Lazy<string> DbKidConnString =
        new(() => Decrypt(System.Configuration
            .ConfigurationManager.ConnectionStrings["db_connection_strings_kid"].ConnectionString));

    public static DateTime? KidsUsersCacheTimestamp { get; private set; } = null;

    public static DateTime? ServerCacheTimestamp { get; private set; } = null;

    private static readonly object ServerCacheLock = new();

    private static List<serverInfo>? _serverinfoField;

    /// <summary>
    /// The cached lists are built in full and then swapped in with Interlocked.Exchange, and reads
    /// use Volatile.Read, so a reader without the lock sees either the old list or the complete new
    /// one.
    /// </summary>
    public static List<serverInfo>? _serverinfo
    {
        get => Volatile.Read(ref _serverinfoField);
        set => Interlocked.Exchange(ref _serverinfoField, value);
    }

    private static List<serverInfo>? _kidsserverinfoField;

    public static List<serverInfo>? _kidsserverinfo
    {
        get => Volatile.Read(ref _kidsserverinfoField);
        set => Interlocked.Exchange(ref _kidsserverinfoField, value);
    }

    private static List<string>? _kidsusersField;

    public static List<string>? _kidsusers
    {
        get => Volatile.Read(ref _kidsusersField);
        set => Interlocked.Exchange(ref _kidsusersField, value);
    }

    public int ServerNo { get; set; }
    public int Available { get; set; }
    public string? IPAddress { get; set; }
    public int ActiveUser { get; set; }
    public int CPU { get; set; }
    public string? IPAddress_Name { get; set; }
    public string? ServerName { get; set; }
    public int Long { get; set; }
    public int Lati { get; set; }

    /// <summary>
    /// Computed for display and the setter discards its value; for example, IPAddress_Name "A" and
    /// ServerName "B" give "A  --  B".
    /// </summary>
    public string? IPAddress_Country
    {
        get => IPAddress_Name + "  --  " + ServerName;
        set { }
    }

    // Per-attempt connect timeout so an unreachable host fails fast instead of hanging.
    public const int MaxConnectionAttempts = 5; // hard cap: no DB connection is ever retried more than 5 times

    /// <summary>
    /// In seconds, as MySqlConnectionStringBuilder.ConnectionTimeout expects.
    /// </summary>
    private const uint ConnectTimeoutSeconds = 5;
    /// <summary>
    /// Maps each raw connection string to its timeout-adjusted form, so the string is parsed once
    /// per distinct value.
    /// </summary>
    private static readonly ConcurrentDictionary<string, string> TimeoutAdjusted = new();

    // Opens a connection, retrying a bounded number of times on failure and NEVER exceeding
    // MaxConnectionAttempts within a single call (each failed connect is followed by a short
    // backoff delay). Cache reads still go through their stale-cache fallback when this throws.
    private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(1);
    public static Action<int, int>? ConnectionAttempt; // (attempt, max) probe/retry progress for the UI

    // A persistently unreachable DB host shouldn't cost the full connect-timeout x attempts in
    // every caller. Once a host fails, calls inside the cool-down window fail fast with the stored error.
    private static readonly TimeSpan UnreachableBackoff = TimeSpan.FromSeconds(30);
    private static readonly object ConnectFailLock = new();
    private static DateTime? _hostUnreachableSince;
    private static MySqlException? _lastConnectionError;

    /// <summary>
    /// If the string cannot be parsed, the original is returned and that result is cached too, so
    /// the warning is logged only the first time.
    /// </summary>
    private static string WithConnectTimeout(string connectionString)
    {
        return TimeoutAdjusted.GetOrAdd(connectionString, cs =>
        {
            try
            {
                var builder = new MySqlConnectionStringBuilder(cs) { ConnectionTimeout = ConnectTimeoutSeconds };
                return builder.ConnectionString;
            }
            catch (Exception ex)
            {
                Serilog.Log.Warning(ex, "Could not apply connect timeout; using connection string as configured");
                return cs;
            }
        });
    }

    // Expose the last initialization failure so code choosing an execution mode can consult it.
    public static int? LastInitializationErrorCode { get; private set; }
    public static string? LastInitializationErrorMessage { get; private set; }

    /// <summary>
    /// Also clears the unreachable marker, so the next OpenWithRetry makes a full set of attempts
    /// instead of rethrowing the stored error.
    /// </summary>
    public static void ResetInitializationError()
    {
        lock (ConnectFailLock)
        {
            LastInitializationErrorCode = null;
            LastInitializationErrorMessage = null;
            _hostUnreachableSince = null;
            _lastConnectionError = null;
        }
    }

    // Records a connection failure: feeds the shared UnreachableBackoff so repeat attempts
    // fail fast, and stores the error so the resulting mode can be determined.
    private static void RecordConnectionFailure(MySqlException ex)
    {
        lock (ConnectFailLock)
        {
            _hostUnreachableSince = DateTime.UtcNow;
            _lastConnectionError = ex;
            LastInitializationErrorCode = ex.Number;
            LastInitializationErrorMessage = ex.Message;
        }
    }

    private static MySqlConnection OpenWithRetry(string connectionString)
    {
        // Host was just marked unreachable — skip the full retry burst entirely.
        lock (ConnectFailLock)
        {
            // Example: a burst fails at time T; a call at T+10s rethrows the stored exception at
            // once, while a call at T+31s tries the host again.
            if (_hostUnreachableSince != null && DateTime.UtcNow - _hostUnreachableSince.Value < UnreachableBackoff &&
                _lastConnectionError != null)
                throw _lastConnectionError;
        }

        // Only MySqlException is caught below; any other exception leaves the loop at once and is
        // neither retried nor recorded.
        MySqlException? last = null;
        for (var attempt = 1; attempt <= MaxConnectionAttempts; attempt++)
        {
            // A throwing progress handler is ignored so it cannot abort the connection attempts.
            try
            {
                ConnectionAttempt?.Invoke(attempt, MaxConnectionAttempts);
            }
            catch
            {
            }

            var conn = new MySqlConnection(WithConnectTimeout(connectionString));
            try
            {
                // On success the caller owns the open connection and must dispose it, which all
                // three loaders do with using.
                conn.Open();
                return conn;
            }
            catch (MySqlException ex)
            {
                conn.Dispose();
                last = ex;
                Serilog.Log.Warning(
                    "MySQL connect attempt {Attempt}/{Max} failed (code {Code}): {Message}",
                    attempt, MaxConnectionAttempts, ex.Number, ex.Message);
                // No sleep after the final attempt. The worst case is five attempts of up to five
                // seconds each plus four one-second delays, about 29 seconds, before the error is
                // recorded.
                if (attempt < MaxConnectionAttempts)
                    Thread.Sleep(RetryDelay);
            }
        }

        // last is non-null here because the loop runs at least once and exits without returning
        // only after a MySqlException on the last attempt.
        RecordConnectionFailure(last!);
        throw last!;
    }

    public void GetKidsUsers()
    {
        try
        {
            // First check without the lock so callers skip locking while the list is under one day
            // old; the check is repeated inside the lock because another thread may have refreshed
            // it while this one waited.
            if (_kidsusers != null && KidsUsersCacheTimestamp.HasValue &&
                DateTime.UtcNow - KidsUsersCacheTimestamp.Value < KidsCacheDuration)
                return; // valid cache — no DB hit

            // populate cache
            lock (KidsCacheLock)
            {
                if (_kidsusers != null && KidsUsersCacheTimestamp.HasValue &&
                    DateTime.UtcNow - KidsUsersCacheTimestamp.Value < KidsCacheDuration)
                    return; // valid cache — no DB hit

                var users = new List<string>();
                using (var conn = OpenWithRetry(DbKidConnString.Value))
                {
                    var sql = "SELECT UserName FROM mastercustomerall2024";

                    using (var cmd = new MySqlCommand(sql, conn))
                    {
                        using var reader = cmd.ExecuteReader();
                        while (reader.Read()) users.Add(reader["UserName"].ToString()!);
                    }
                }

                // The list is published only after every row is read, so a failed query or connect
                // leaves the earlier list and timestamp unchanged.
                _kidsusers = users;
                KidsUsersCacheTimestamp = DateTime.UtcNow;
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "GetKidsUsers failed: {Message}", ex.Message);
        }
    }

    /// <summary>
    /// Unlike the other two loaders it has no freshness check, so each call queries the database
    /// and replaces the list.
    /// </summary>
    public void KidsDataReadFromSql()
    {
        try
        {
            GetKidsUsers();
            // Taking KidsCacheLock again after GetKidsUsers released it is fine; the load of this
            // list is serialised with the user-name load.
            lock (KidsCacheLock)
            {
                var rawData = new List<serverInfo>();

                using (var conn = OpenWithRetry(DbKidConnString.Value))
                {
                    var sql = "SELECT * FROM pb_masterserverlist2024 WHERE Production=1";

                    using (var cmd = new MySqlCommand(sql, conn))
                    {
                        using var reader = cmd.ExecuteReader();
                        // A NULL column maps to 0 or an empty string, but a non-numeric value
                        // makes Convert.ToInt32 throw, which abandons the whole load; the catch
                        // below logs it.
                        while (reader.Read())
                            rawData.Add(new serverInfo
                            {
                                ServerNo = reader["Row_Num"] != DBNull.Value ? Convert.ToInt32(reader["Row_Num"]) : 0,
                                Available = reader["Production"] != DBNull.Value
                                    ? Convert.ToInt32(reader["Production"])
                                    : 0,
                                IPAddress = reader["IPAddress"] != DBNull.Value
                                    ? reader["IPAddress"].ToString()
                                    : string.Empty,
                                ActiveUser = reader["ActiveUsers"] != DBNull.Value
                                    ? Convert.ToInt32(reader["ActiveUsers"])
                                    : 0,
                                CPU = reader["CPUStatus"] != DBNull.Value ? Convert.ToInt32(reader["CPUStatus"]) : 0,
                                IPAddress_Name = reader["Country"] != DBNull.Value
                                    ? reader["Country"].ToString()?.Trim()
                                    : string.Empty,
                                ServerName = reader["ServerName"] != DBNull.Value
                                    ? reader["ServerName"].ToString()?.Trim()
                                    : string.Empty,
                                Long = reader["Long"] != DBNull.Value ? Convert.ToInt32(reader["Long"]) : 0,
                                Lati = reader["Lati"] != DBNull.Value ? Convert.ToInt32(reader["Lati"]) : 0
                            });
                    }
                }

                // Ascending order puts the least loaded server first; for example, rows
                // (ActiveUser 3, CPU 50), (3, 20) and (1, 90) become (1, 90), (3, 20), (3, 50).
                _kidsserverinfo = rawData.OrderBy(x => x.ActiveUser).ThenBy(m => m.CPU)
                    .ToList(); // sorting the items first in terms of ActiveUser then CPU
                KidsCacheTimestamp = DateTime.UtcNow;
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "KidsDataReadFromSql failed: {Message}", ex.Message);
        }
    }

    /// <summary>
    /// The freshness window for this list is the same one-day KidsCacheDuration used for the user
    /// names.
    /// </summary>
    public void DataReadFromSql()
    {
        try
        {
            // make sure kids cache is populated
            KidsDataReadFromSql();

            if (_serverinfo != null && ServerCacheTimestamp.HasValue &&
                DateTime.UtcNow - ServerCacheTimestamp.Value < KidsCacheDuration)
                return; // valid cache — no DB hit

            // populate cache
            lock (ServerCacheLock)
            {
                // Rechecked under ServerCacheLock for the same double-checked reason as in
                // GetKidsUsers.
                if (_serverinfo != null && ServerCacheTimestamp.HasValue &&
                    DateTime.UtcNow - ServerCacheTimestamp.Value < KidsCacheDuration)
                    return; // valid cache — no DB hit

                var rawData = new List<serverInfo>();//arrange database from server

                // Same query as KidsDataReadFromSql, but against the first database's connection
                // string.
                using (var conn = OpenWithRetry(DbConnString.Value))
                {
                    var sql = "SELECT * FROM pb_masterserverlist2024 WHERE Production=1";

                    using (var cmd = new MySqlCommand(sql, conn))
                    {
                        using var reader = cmd.ExecuteReader();
                        while (reader.Read())
                            rawData.Add(new serverInfo
                            {
                                ServerNo = reader["Row_Num"] != DBNull.Value ? Convert.ToInt32(reader["Row_Num"]) : 0,
                                Available = reader["Production"] != DBNull.Value
                                    ? Convert.ToInt32(reader["Production"])
                                    : 0,
                                IPAddress = reader["IPAddress"] != DBNull.Value
                                    ? reader["IPAddress"].ToString()
                                    : string.Empty,
                                ActiveUser = reader["ActiveUsers"] != DBNull.Value
                                    ? Convert.ToInt32(reader["ActiveUsers"])
                                    : 0,
                                CPU = reader["CPUStatus"] != DBNull.Value ? Convert.ToInt32(reader["CPUStatus"]) : 0,
                                IPAddress_Name = reader["Country"] != DBNull.Value
                                    ? reader["Country"].ToString()?.Trim()
                                    : string.Empty,
                                ServerName = reader["ServerName"] != DBNull.Value
                                    ? reader["ServerName"].ToString()?.Trim()
                                    : string.Empty,
                                Long = reader["Long"] != DBNull.Value ? Convert.ToInt32(reader["Long"]) : 0,
                                Lati = reader["Lati"] != DBNull.Value ? Convert.ToInt32(reader["Lati"]) : 0
                            });
                    }
                }

                // Keeps only rows whose Production value is exactly 1, then sorts like the second
                // list, by fewest active users and then lowest CPU.
                _serverinfo = rawData.Where(m => m.Available == 1).OrderBy(x => x.ActiveUser).ThenBy(m => m.CPU)
                    .ToList();
                ServerCacheTimestamp = DateTime.UtcNow;
            }
        }
        catch (Exception ex)
        {
            // The exception is swallowed, so callers get no signal beyond the log and
            // LastInitializationErrorCode, which is set only for connection failures.
            Serilog.Log.Error(ex, "DataReadFromSql failed: {Message}", ex.Message);
        }
    }
}
