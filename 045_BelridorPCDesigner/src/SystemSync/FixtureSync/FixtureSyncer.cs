/*
 * Turns staged fixture records into changes on the fixture domain objects. Sync sends each staged
 * object down one of three paths: a deleted marker goes to DomainObjectDeleter, a new fixture goes
 * to FixtureCreator, and an existing fixture is fetched and overwritten by FixturePropertySetter.
 * Failures become entries in the shared IDiagnosticCollector rather than thrown exceptions, so one
 * bad record never stops the others.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.FixtureSync
{
    [BelridorLogging]
    internal sealed class FixtureSyncer : IDomainObjectSyncer
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// These dependencies are injected once and reused for every staged object; the repository
        /// is only passed through to FixtureCreator when a fixture is new.
        /// </summary>
        private IDomainObjectLoader domainObjectLoader;
        private IDiagnosticCollector diagnosticCollector;
        private IStagedObjectsRepository stagedObjectsRepository;
        public FixtureSyncer(IDomainObjectLoader domainObjectLoader,
                                IDiagnosticCollector diagnosticCollector,
                                IStagedObjectsRepository stagedObjectsRepository)
        {
            this.domainObjectLoader = domainObjectLoader;
            this.diagnosticCollector = diagnosticCollector;
            this.stagedObjectsRepository = stagedObjectsRepository;
        }
        /// <summary>
        /// Objects are handled one at a time in input order. An exception while creating or
        /// updating one fixture is logged and recorded as a non-recoverable ObjectSyncFailedError,
        /// and the loop then moves on to the next object.
        /// </summary>
        public void Sync(IEnumerable<IStagedObject> stagedObjects)
        {
            foreach (var stagedObject in stagedObjects)
            {
                // handling deletion
                if (stagedObject is DeletedStagedObject stagedObjectMarkedForDeletion)
                {
                    // Deleted markers are given to a DomainObjectDeleter together with the loader
                    // and collector, and they skip the create/update path entirely.
                    var domainObjectDeleter = new DomainObjectDeleter(stagedObjectMarkedForDeletion, domainObjectLoader, diagnosticCollector);
                    continue;
                }

                // Every non-deleted object must be a StagedFixture. Any other type throws here,
                // outside the try, and the exception leaves the whole loop.
                var stagedFixture = (StagedFixture)stagedObject;
                try
                {
                    if (stagedFixture.IsNewObject)
                    {
                        CreateFixture(stagedFixture);
                    }
                    else
                    {
                        UpdateFixture(stagedFixture);
                    }
                }
                catch (System.Exception ex)
                {
                    // This only catches what escapes CreateFixture or UpdateFixture.
                    // Property-setting failures during an update are already caught inside
                    // UpdateFixture.
                    Log.LogError(ex);
                    diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedFixture, ObjectType.Fixture, ex));
                }
            }
        }
        private void UpdateFixture(StagedFixture stagedFixture)
        {
            // A null result is reported as a recoverable "does not exist" error and the update is
            // skipped. A result of another type fails this direct cast, and Sync's catch handles
            // it.
            var fixture = (Fixture)domainObjectLoader.Fetch(stagedFixture.ObjectId, ObjectType.Fixture);
            if (fixture is null)
            {
                diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedFixture>(stagedFixture, ObjectType.Fixture));
                return;
            }

            try
            {
                // The collector is passed in so the setter can report problems with individual
                // properties. An exception that escapes is recorded with its message only, as a
                // DomainObjectUpdationError.
                FixturePropertySetter.SetAll(fixture, stagedFixture, diagnosticCollector);
            }
            catch (System.Exception ex)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedFixture, ObjectType.Fixture, ex.Message));
            }

        }

        private void CreateFixture(StagedFixture stagedFixture)
        {
            // Creation, its property setting and its error reporting are all delegated, and the
            // staged-objects repository goes along with them.
            FixtureCreator.Create(stagedFixture, domainObjectLoader, diagnosticCollector, stagedObjectsRepository);
        }
    }
}
