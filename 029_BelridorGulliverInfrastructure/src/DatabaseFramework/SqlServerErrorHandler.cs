/*
 * Classifies SqlException values by error number and severity class, and builds the Belridor
 * exception for a corrupted database, choosing its message key by whether the database is one of
 * the static databases.
 */
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework;

public static class SqlServerErrorHandler
{
    private static readonly HashSet<int> SQLCorruptionErrorCodes = new()
    {
        605, 823, 824, 829, 8966, 8939, 5181
    };

    private static readonly HashSet<int> SQLRecoverableErrorCodes = new()
    {
        -1983577849, -1983577846, -1983577832, 233
    };

    private static readonly List<string> StaticDatabaseNames = new()
    {
        "SqlModelInfo",
        "SqlReferenceInfo",
        "SqlGlobalPreferenceInfoData"
    };

    /// <summary>
    /// Corrupted when the number is in SQLCorruptionErrorCodes or when the severity class is 23 or
    /// 24, whatever the number.
    /// </summary>
    internal static bool IsCorrupted(SqlException ex) => SQLCorruptionErrorCodes.Contains(ex.Number) || ex.Class is 23 or 24;

    /// <summary>
    /// Case-insensitive substring match, so a name such as "Project_SqlModelInfo_1" counts as
    /// static.
    /// </summary>
    internal static bool IsStaticDatabase(string databaseName) => StaticDatabaseNames.Any(staticDBName => databaseName.Contains(staticDBName, System.StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Unlike IsCorrupted, this ignores the severity class.
    /// </summary>
    public static bool IsSQLRecoverableError(SqlException ex) => SQLRecoverableErrorCodes.Contains(ex.Number);

    public static BelridorException BuildCorruptionException(SqlException ex, bool isStaticDatabase)
        => new BelridorException(I18NStringKey.Get(isStaticDatabase ? "errors.staticDatabase.corruption" : "errors.projectDatabase.corruption"), ex);

    public static BelridorException BuildCorruptionException(SqlException ex, string databaseName) => BuildCorruptionException(ex, IsStaticDatabase(databaseName));
}
