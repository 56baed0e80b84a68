/*
 * Reduces a batch of change records to a minimal sequence per object, then wraps the survivors as
 * processor or cloud syncable edits. Records are read in order, and each is checked against the
 * latest surviving record with the same object ID in the growing result list. Redundant records
 * are dropped, contradictory ones are dropped and reported to the diagnostic collector as warnings
 * or recoverable errors, and a delete can erase earlier surviving records. Records that survive
 * keep their input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSync.SyncingWarnings;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.Preprocess;

internal static class ModificationsSquasher
{
    public static List<ProcSyncableEdit> SquashModifications(List<ProcessorModification> processorEdits, IDiagnosticCollector diagnosticCollector)
    {
        return SquashModifications<ProcessorModification, uint, ushort>(processorEdits, diagnosticCollector)
            .Select(edit => new ProcSyncableEdit(edit))
            .ToList();
    }

    public static List<CloudSyncableEdit> SquashModifications(List<CloudModification> cloudEdits, ICloudDataSyncSource dataSource, IDiagnosticCollector diagnosticCollector)
    {
        return SquashModifications<CloudModification, string, CloudEntityType>(cloudEdits, diagnosticCollector)
            .Select(edit => new CloudSyncableEdit(edit, dataSource))
            .ToList();
    }

    /// <summary>
    /// Shared core for both sources: processor records use uint IDs and ushort type codes, and
    /// cloud records use string IDs and CloudEntityType. IDs are compared with Equals, so two cloud
    /// IDs match only when the strings are equal.
    /// </summary>
    private static List<TModification> SquashModifications<TModification, TObjectId, TObjectType>(List<TModification> modifications, IDiagnosticCollector diagnosticCollector)
        where TModification : IModification<TObjectId, TObjectType>
        where TObjectId : IEquatable<TObjectId>
    {
        List<TModification> filteredModifications = new List<TModification>();

        foreach (TModification modification in modifications)
        {
            ProcessAndFilterModification<TModification, TObjectId, TObjectType>(filteredModifications, modification, diagnosticCollector);
        }

        return filteredModifications;
    }

    private static void ProcessAndFilterModification<TModification, TObjectId, TObjectType>(List<TModification> filteredModifications, TModification modification, IDiagnosticCollector diagnosticCollector)
        where TModification : IModification<TObjectId, TObjectType>
        where TObjectId : IEquatable<TObjectId>
    {
        // A record whose type is none of Create, Update or Delete falls through and is dropped
        // without a report.
        switch (modification.ModificationType)
        {
            case EntityModificationType.Create:
                ProcessCreateModificationType<TModification, TObjectId, TObjectType>(filteredModifications, modification, diagnosticCollector);
                break;
            case EntityModificationType.Update:
                ProcessUpdateModificationType<TModification, TObjectId, TObjectType>(filteredModifications, modification, diagnosticCollector);
                break;
            case EntityModificationType.Delete:
                ProcessDeleteModificationType<TModification, TObjectId, TObjectType>(filteredModifications, modification, diagnosticCollector);
                break;
        }
    }

    private static void ProcessCreateModificationType<TModification, TObjectId, TObjectType>(List<TModification> filteredModifications, TModification modification, IDiagnosticCollector diagnosticCollector)
        where TModification : IModification<TObjectId, TObjectType>
        where TObjectId : IEquatable<TObjectId>
    {
        // Only the latest surviving record for this object decides the outcome; earlier ones are
        // not consulted.
        TModification? lastModification = filteredModifications.LastOrDefault(edit => edit.ObjectID.Equals(modification.ObjectID));

        if (lastModification == null)
        {
            filteredModifications.Add(modification);
            return;
        }

        // A Create after a Delete is kept so the object is recreated: [Delete 7] followed by
        // Create 7 gives [Delete 7, Create 7]. A repeated Create, or a Create after an Update, is
        // dropped and reported as a warning or a recoverable error.
        switch (lastModification.ModificationType)
        {
            case EntityModificationType.Create:
                diagnosticCollector.AddWarning(new SquashModificationWarning<TModification, TObjectId, TObjectType>(modification, "Duplicate create modifications for same object"));
                break;
            case EntityModificationType.Update:
                diagnosticCollector.AddRecoverableError(new SquashModificationError<TModification, TObjectId, TObjectType>(modification, "Create modification for already created object"));
                break;
            case EntityModificationType.Delete:
                filteredModifications.Add(modification);
                break;
        }
    }

    private static void ProcessUpdateModificationType<TModification, TObjectId, TObjectType>(List<TModification> filteredModifications, TModification modification, IDiagnosticCollector diagnosticCollector)
        where TModification : IModification<TObjectId, TObjectType>
        where TObjectId : IEquatable<TObjectId>
    {
        TModification? lastModification = filteredModifications.LastOrDefault(edit => edit.ObjectID.Equals(modification.ObjectID));

        // Nothing survives for this object, so the update stands on its own.
        if (lastModification == null)
        {
            filteredModifications.Add(modification);
            return;
        }

        // An update after a surviving Create or Update is dropped silently, and the earlier record
        // stands for it; after a Delete it is dropped and reported.
        if (lastModification.ModificationType == EntityModificationType.Delete)
        {
            diagnosticCollector.AddRecoverableError(new SquashModificationError<TModification, TObjectId, TObjectType>(modification, "Update modification for deleted object"));
        }
    }

    private static void ProcessDeleteModificationType<TModification, TObjectId, TObjectType>(List<TModification> filteredModifications, TModification modification, IDiagnosticCollector diagnosticCollector)
        where TModification : IModification<TObjectId, TObjectType>
        where TObjectId : IEquatable<TObjectId>
    {
        // Walks backwards, so the latest surviving record for this object is met first. Examples:
        // [Create 7, Delete 9] plus Delete 7 removes Create 7 and adds nothing; [Update 7] plus
        // Delete 7 removes the Update and ends as [Delete 7]; [Delete 7, Create 7] plus Delete 7
        // leaves [Delete 7].
        for (int index = filteredModifications.Count - 1; index >= 0; index--)
        {
            if (!filteredModifications[index].ObjectID.Equals(modification.ObjectID))
            {
                continue;
            }

            switch (filteredModifications[index].ModificationType)
            {
                case EntityModificationType.Create:
                    // Created and deleted within the same batch: nothing to sync
                    filteredModifications.RemoveAt(index);
                    return;
                case EntityModificationType.Update:
                    filteredModifications.RemoveAt(index);
                    // Removing at the current index is sound while counting down, because
                    // unvisited entries keep their positions; the scan goes on to earlier records
                    // for the same object.
                    break;
                case EntityModificationType.Delete:
                    // The existing Delete already stands, so this one is reported and not added.
                    diagnosticCollector.AddWarning(new SquashModificationWarning<TModification, TObjectId, TObjectType>(modification, "Duplicate delete modifications for same object"));
                    return;
            }
        }

        // Reached when no Create or Delete ended the scan; the delete is appended at the end,
        // after any updates it removed.
        filteredModifications.Add(modification);
    }
}
