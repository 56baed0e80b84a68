/*
 * Base for the SQL generators, holding the shared context, a lazily built cache of record id
 * assignments keyed by type name and id, and path helpers for each database's project layout, such
 * as OutputPath/ModelInfoSQLDatabase/DataScripts/Generated.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.CodeGen.ModelBridj.Integration;

namespace Belridor.CodeGen.ModelBridj.Sql;

public abstract class SqlProcessorBase
{
    protected SqlProcessorBase(InfoDataContext context)
    {
        Context = context;
    }

    public InfoDataContext Context { get; }

    /// <summary>
    /// Null until first use and again after ClearAssignmentCache.
    /// </summary>
    Dictionary<(string TypeName, long Id), IdAssignment>? assignmentsById;

    protected void ClearAssignmentCache() => assignmentsById = null;

    protected Dictionary<(string TypeName, long Id), IdAssignment> GetAssignmentsById(bool refreshFromContext = false)
    {
        if (refreshFromContext)
            ClearAssignmentCache();

        // Keeps only Auto and Specified assignments. The descending sort means DistinctBy
        // keeps, for a repeated (TypeName, Id), the assignment with the higher IdAssignmentType
        // value.
        return assignmentsById ??= Context
            .RecordAssignments
            .Where(assignment => assignment.AssignmentType is IdAssignmentType.Auto or IdAssignmentType.Specified)
            .OrderByDescending(assignment => assignment.AssignmentType)
            .Select(assignment => KeyValuePair.Create((assignment.TypeName, assignment.IdValue), assignment))
            .DistinctBy(kv => kv.Key)
            .ToDictionary();
    }

    /// <summary>
    /// Built on first access and reused until the cache is cleared, so later context changes are
    /// not seen until then.
    /// </summary>
    protected Dictionary<(string TypeName, long Id), IdAssignment> AssignmentsById => GetAssignmentsById();

    public string GetProjectDirectoryPath(InfoDatabase database) =>
        Path.Combine(Context.OutputPath, $"{database}SQLDatabase");

    public string GetDataScriptsDirectoryPath(InfoDatabase database) =>
        Path.Combine(GetProjectDirectoryPath(database), "DataScripts");

    public string GetOutputDirectoryPath(InfoDatabase database)
    {
        string path = Path.Combine(GetDataScriptsDirectoryPath(database), "Generated");
        // Creates the folder on every call, so callers can write files without checking that it
        // exists.
        Directory.CreateDirectory(path);
        return path;
    }

    public string GetOutputFilePath(InfoDatabase database, string filename) =>
        Path.Combine(GetOutputDirectoryPath(database), filename);

    public string GetProjectFilePath(InfoDatabase database) =>
        Path.Combine(GetProjectDirectoryPath(database), $"{database}SQLDatabase.sqlproj");
}
