/*
 * Holds the id, name and type of both objects in a failed association.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

public record AssociationFailureData(uint FromObjectId, string FromObjectName, ObjectType FromObjectType,
    uint ToObjectId, string ToObjectName, ObjectType ToObjectType);
