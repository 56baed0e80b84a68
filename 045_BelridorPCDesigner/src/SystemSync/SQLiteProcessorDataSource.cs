/*
 * Reads the controller's modification log through an already open SQLite connection and turns each
 * row changed after the last sync into a ProcessorModification. It also opens per-object readers
 * over staged object data. GetProcessorModifications runs one select over the log table and walks
 * its reader row by row. For PegasusLinkNode rows it runs a second query to decide whether to keep
 * them. Every query goes through GetDataReader on the shared connection, which records SQLite
 * failures before rethrowing; this class never opens or closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using SQLiteDBInfo = Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync;

[BelridorLogging]
public class SQLiteProcessorDataSource(SQLiteConnection sqliteConnection) : IProcessorDataSyncSource
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly SQLiteConnection _connection = sqliteConnection;
    /// <summary>
    /// Template for every query here: {0} is a comma-separated column list, {1} the table and {2}
    /// the condition without the Where keyword.
    /// </summary>
    private const string SelectQueryFormat = "Select {0} From {1} Where {2}";

    public DataSyncSourceType SourceType => DataSyncSourceType.Processor;

    /// <summary>
    /// Returns the modifications logged after lastSyncTimestamp. Any failure is caught, recorded as
    /// a non-recoverable DbModificationReadingError and logged, and the rows read before the
    /// failure are still returned, so an empty list alone does not mean nothing changed.
    /// </summary>
    public List<ProcessorModification> GetProcessorModifications(IDiagnosticCollector diagnosticCollector, uint lastSyncTimestamp)
    {
        var processorModifications = new List<ProcessorModification>();
        try
        {
            // The timestamp counts seconds from 2000-01-01 UTC, e.g. 86400 gives 2000-01-02 00:00
            // UTC; this value is only logged, while the query formats the raw number itself.
            var lastSyncedOn = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                               .Add(TimeSpan.FromSeconds(lastSyncTimestamp));
            Log.LogInformation("ProcSync | Last synced = {LastSyncDateTime}", lastSyncedOn);

            using var sqliteReader = GetDataReader(GetSelectQuery(lastSyncTimestamp), diagnosticCollector) ??
                               throw new SyncException("Null sqlite reader");
            while (sqliteReader.Read())
            {
                PopulateProcessorModifications(processorModifications, sqliteReader, diagnosticCollector);
            }
            Log.LogInformation("ProcSync | Read {ModificationCount} modifications occurred after {LastSyncDateTime}", processorModifications.Count, lastSyncedOn);
        }
        catch (Exception ex)
        {
            // A SQLite failure inside GetDataReader has already added a SqliteError, so such a
            // failure leaves two errors in the collector.
            diagnosticCollector.AddNonRecoverableError(new DbModificationReadingError(ex.Message, ex.InnerException));
            Log.LogError(ex, "ProcSync | Failed to read Database modifications from sqlite file due to {ExceptionMessage}", ex.Message);
        }

        return processorModifications;
    }

    /// <summary>
    /// Returns an open reader that the caller must dispose. SQLite errors are recorded and
    /// rethrown; other exceptions pass through unrecorded.
    /// </summary>
    private SQLiteDataReader? GetDataReader(string query, IDiagnosticCollector diagnosticCollector)
    {
        try
        {
            using var command = _connection.CreateCommand();
            command.CommandText = query;

            return command.ExecuteReader();
        }
        catch (SQLiteException ex)
        {
            diagnosticCollector.AddNonRecoverableError(new SqliteError(ex));
            Log.LogError(ex, "ProcSync | Failed to get data reader due to {ExceptionMessage}", ex.Message);
            throw;
        }
    }
    
    /// <summary>
    /// Every log row is kept except PegasusLinkNode rows, which must first pass the parent check.
    /// </summary>
    private void PopulateProcessorModifications(List<ProcessorModification> processorModifications, SQLiteDataReader sqliteReader, IDiagnosticCollector diagnosticCollector)
    {
        var objectId = Convert.ToUInt32(sqliteReader[SQLiteDBInfo.DatabaseModificationsTableColumns.ObjectID.ToString()]);
        var objectTypeId = Convert.ToUInt16(sqliteReader[SQLiteDBInfo.DatabaseModificationsTableColumns.ObjectType.ToString()]);
        var entityModificationType = Convert.ToUInt16(sqliteReader[SQLiteDBInfo.DatabaseModificationsTableColumns.DatabaseUpdateAction.ToString()]);
        var modType = (EntityModificationType)Enum.Parse(typeof(EntityModificationType), entityModificationType.ToString());
        var addToProcessorModifications = true;
        if (objectTypeId == (ushort)Gulliver.Infrastructure.DomainObjectFramework.ObjectType.PegasusLinkNode)
        {
            addToProcessorModifications = ShouldAddToProcessorModifications(objectId, diagnosticCollector);
        }
        if (addToProcessorModifications)
        {
            var processorModification = new ProcessorModification(objectId, objectTypeId, modType);
            processorModifications.Add(processorModification);
        }
    }

    /// <summary>
    /// Keeps the link node only if every row found for its object id has parent type ControlStationDevice;
    /// one other parent drops it, and with no rows at all it is kept. This second reader is opened
    /// while the log reader is still reading on the same connection.
    /// </summary>
    private bool ShouldAddToProcessorModifications(uint objectId, IDiagnosticCollector diagnosticCollector)
    {
        var shouldAddToProcessorModifications = true;    
        var query = string.Format(SelectQueryFormat, string.Join(",", [SQLiteDBInfo.PegasusLinkNodeTableColumns.ObjectID.ToString(), SQLiteDBInfo.PegasusLinkNodeTableColumns.ParentType.ToString()]), SQLiteDBInfo.SQLiteTables.PegasusLinkNode.ToString(), $"{SQLiteDBInfo.PegasusLinkTableColumns.ObjectID} = {objectId}");
        using var reader = GetDataReader(query, diagnosticCollector) ??
                     throw new SyncException("ProcSync | Null sqlite reader for reading pegasus link node");
        while (reader.Read())
        {
            var parentType =
                Convert.ToUInt16(reader[SQLiteDBInfo.PegasusLinkNodeTableColumns.ParentType.ToString()]);
            if (parentType != (ushort)ObjectType.ControlStationDevice)
            {
                shouldAddToProcessorModifications = false;
                Log.LogInformation("ProcSync | Excluded PegasusLinkNode with ObjectId {ObjectId} from ProcessorModifications since its parent type is Not a CSD", objectId);
            }
        }
        return shouldAddToProcessorModifications;
    }
    
    private static string GetSelectQuery(uint lastSyncTimestamp)
    {
        return string.Format(SelectQueryFormat, GetColumnNames(), GetTableName(), GetWhereClause(lastSyncTimestamp));
    }

    private static object GetWhereClause(uint lastSyncTimestamp)
    {
        var lastSyncedOn = lastSyncTimestamp.GetISO8601FormatString();
        return SQLiteDBInfo.DatabaseModificationsTableColumns.ModifiedTimestamp + " > \"" + lastSyncedOn + "\"";
    }

    private static string GetTableName()
    {
        return SQLiteDBInfo.SQLiteTables.DatabaseModifications.ToString();
    }

    private static string GetColumnNames()
    {
        string[] colNames = [SQLiteDBInfo.DatabaseModificationsTableColumns.ObjectID.ToString(),  SQLiteDBInfo.DatabaseModificationsTableColumns.ObjectType.ToString(),  SQLiteDBInfo.DatabaseModificationsTableColumns.DatabaseUpdateAction.ToString()];
        return string.Join(",", colNames);
    }

    /// <summary>
    /// Wraps a reader over all columns of the named table for one object id; the open reader is
    /// handed on, not disposed here. Embedded double quotes in the name are doubled so it stays one
    /// quoted identifier, e.g. a"b becomes "a""b".
    /// </summary>
    public IStagedObjectDataReader GetStagedObjectDataReaderFor(string objectSourceName, uint objectId, IDiagnosticCollector diagnosticCollector)
    {
        var stagedObjectReaderQuery = "select * from \"" + objectSourceName?.Replace("\"", "\"\"") + "\" where objectid = " + objectId;
        return new StagedObjectDataReader(GetDataReader(stagedObjectReaderQuery, diagnosticCollector));
    }
}
