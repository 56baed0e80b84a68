/*
 * Removes from the project an object that was deleted from the installed system; constructing a
 * DomainObjectDeleter performs the deletion at once. It fetches the object by id and type and
 * records a warning if the object is not in the project. Otherwise it deletes the object through
 * the application dispatcher, turning any exception into a logged non-recoverable error.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;

[BelridorLogging]
internal sealed class DomainObjectDeleter
{
    private readonly DeletedStagedObject deletedStagedObject;
    private readonly IDiagnosticCollector diagnosticCollector;
    private readonly IDomainObjectLoader domainObjectLoader;

    public DomainObjectDeleter(DeletedStagedObject deletedStagedObject, IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        this.deletedStagedObject = deletedStagedObject;
        this.domainObjectLoader = domainObjectLoader;
        this.diagnosticCollector = diagnosticCollector;

        // Runs last so that all three fields are set before Delete reads them.
        Delete();
    }

    private void Delete()
    {
        var toBeDeleted =
            domainObjectLoader.Fetch(deletedStagedObject.ObjectId, deletedStagedObject.ObjectType);

        if (toBeDeleted == null)
        {
            // A missing object is only a warning, and nothing is deleted.
            IWarning warning =
                new MissingDeletedDomainObjectWarning(deletedStagedObject.ObjectId, deletedStagedObject.ObjectType);
            diagnosticCollector.AddWarning(warning);
            return;
        }

        DeleteDomainObject(toBeDeleted);
    }

    private void DeleteDomainObject(Gulliver.DomainObjects.ProjectDomainObjectBase domainObjectBase)
    {
        // The whole try/catch runs inside the dispatched delegate, so an exception from Delete is
        // caught there and recorded with the object's id, type and path.
        UtilityFunctions.RunOnApplicationDispatcher((() =>
        {
            try
            {
                domainObjectBase.Delete();
            }
            catch (Exception e)
            {
                Log.LogError(e);
                INonRecoverableError error = new DomainObjectDeletionError(deletedStagedObject.ObjectId,
                    deletedStagedObject.ObjectType,
                    domainObjectBase.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
                    e.Message);
                diagnosticCollector.AddNonRecoverableError(error);
            }
        }));
    }

    private static ILogger<DomainObjectDeleter> Log => BelridorLogging<DomainObjectDeleter>.Log;
}
