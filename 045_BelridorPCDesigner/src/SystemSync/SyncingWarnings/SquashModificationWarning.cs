/*
 * Warning that pairs a modification with text describing a problem met while squashing it. The
 * type constraints require the modification to implement IModification over its ID and type, which
 * supplies ObjectID and ModificationType.
 */
using System;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingWarnings;

[BelridorLogging]
public record SquashModificationWarning<TModification, TObjectId, TObjectType>(TModification Modification, string Warning) : IWarning
    where TModification : IModification<TObjectId, TObjectType> where TObjectId : IEquatable<TObjectId>
{
    private static ILogger<SquashModificationWarning<TModification, TObjectId, TObjectType>> Log => BelridorLogging<SquashModificationWarning<TModification, TObjectId, TObjectType>>.Log;

    public void LogWarning()
    {
        // Only the object ID and modification type are taken from the modification, alongside the
        // warning text.
        Log.LogWarning(
            "DragonSync | Squash modification warning for Object ID: {ObjectId} and modification type: {ModificationType}. Warning encountered: {Warning}",
            Modification.ObjectID, Modification.ModificationType, Warning);
    }
}
