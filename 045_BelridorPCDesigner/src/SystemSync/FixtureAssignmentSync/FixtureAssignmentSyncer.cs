/*
 * Applies staged fixture-assignment changes to the domain model. Deleted markers go to
 * DomainObjectDeleter, new records go to FixtureAssignmentCreator, and existing ones are fetched
 * by id and passed to FixtureAssignmentPropertySetter. Problems end up in the shared
 * IDiagnosticCollector. A missing object is recoverable, while thrown failures are non-recoverable
 * and are logged.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.FixtureAssignmentSync
{
    [BelridorLogging]
    internal sealed class FixtureAssignmentSyncer : IDomainObjectSyncer
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private IDomainObjectLoader domainObjectLoader;
        private IDiagnosticCollector diagnosticCollector;
        public FixtureAssignmentSyncer(IDomainObjectLoader domainObjectLoader,
                                        IDiagnosticCollector diagnosticCollector)
        {
            this.domainObjectLoader = domainObjectLoader;
            this.diagnosticCollector = diagnosticCollector;
        }
        /// <summary>
        /// Each object is processed independently. An exception from one is logged, recorded as an
        /// ObjectSyncFailedError, and the loop continues.
        /// </summary>
        public void Sync(IEnumerable<IStagedObject> stagedObjects)
        {
            foreach (var stagedObject in stagedObjects)
            {
                // handling deletion
                if (stagedObject is DeletedStagedObject stagedObjectMarkedForDeletion)
                {
                    // A deleted marker never reaches the cast below, so it can be any staged type.
                    var domainObjectDeleter = new DomainObjectDeleter(stagedObjectMarkedForDeletion, domainObjectLoader, diagnosticCollector);
                    continue;
                }

                // Every other object must be a StagedFixtureAssignment. Because this cast is
                // outside the try, a different type ends the loop.
                var stagedFixtureAssignment = (StagedFixtureAssignment)stagedObject;
                try
                {
                    if (stagedFixtureAssignment.IsNewObject)
                    {
                        CreateFixtureAssignment(stagedFixtureAssignment);
                    }
                    else
                    {
                        UpdateFixtureAssignment(stagedFixtureAssignment);
                    }
                }
                catch (System.Exception ex)
                {
                    // Exceptions from the update path land here, because UpdateFixtureAssignment
                    // does not catch property-setting failures itself. Creation catches its own.
                    Log.LogError(ex);
                    diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedFixtureAssignment, ObjectType.FixtureAssignment, ex));
                }
            }
        }

        private void CreateFixtureAssignment(StagedFixtureAssignment stagedFixtureAssignment)
        {
            FixtureAssignmentCreator.Create(stagedFixtureAssignment, domainObjectLoader, diagnosticCollector);
        }

        private void UpdateFixtureAssignment(StagedFixtureAssignment stagedFixtureAssignment)
        {
            // The "as" cast means that an object of another type is treated the same as a missing
            // one and reported as a recoverable error.
            var fixtureAssignment = domainObjectLoader.Fetch(stagedFixtureAssignment.ObjectId, ObjectType.FixtureAssignment) as FixtureAssignment;
            if (fixtureAssignment is null)
            {
                diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedFixtureAssignment>(stagedFixtureAssignment, ObjectType.FixtureAssignment));
                return;
            }
            // Unlike the creator, this call is not wrapped. A failure here becomes an
            // ObjectSyncFailedError in Sync rather than a DomainObjectUpdationError.
            FixtureAssignmentPropertySetter.SetAll(fixtureAssignment, stagedFixtureAssignment);
        }
    }
}
