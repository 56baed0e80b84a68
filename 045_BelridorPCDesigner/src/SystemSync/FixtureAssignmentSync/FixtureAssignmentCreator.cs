/*
 * Binds a staged fixture assignment to an assignment that already exists under its parent switch
 * leg. The staged ids are applied to that object and then its properties are copied. Create runs
 * CreateDomainObject first and runs UpdateProperties only when it returns an object. Each step
 * catches its own exceptions and records them as non-recoverable errors, so Create itself never
 * throws for these failures.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.FixtureAssignmentSync
{
    internal static class FixtureAssignmentCreator
    {
        internal static void Create(StagedFixtureAssignment stagedFixtureAssignment, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {

            // A null result means the parent or its assignment was missing, and that has already
            // been reported as a creation error.
            var fixtureAssignment = CreateDomainObject(stagedFixtureAssignment, domainObjectLoader, diagnosticCollector);
            if (fixtureAssignment != null)
            {
                UpdateProperties(stagedFixtureAssignment, diagnosticCollector, fixtureAssignment);
            }
        }

        private static FixtureAssignment CreateDomainObject(StagedFixtureAssignment stagedFixtureAssignment, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            FixtureAssignment fixtureAssignment = null;
            try
            {
                // The cast is inside the try, so a parent of the wrong type is reported as a
                // creation error instead of escaping to the syncer.
                var parentObject = (SwitchLeg)domainObjectLoader.Fetch(stagedFixtureAssignment.ParentId, (ObjectType)stagedFixtureAssignment.ParentType);

                if (parentObject == null)
                {
                    throw new BelridorException($"Parent switchleg {stagedFixtureAssignment.ParentId} is missing for Fixture Assignment");
                }
                // Nothing is constructed here. The switch leg's first existing assignment is taken
                // as the one to bind, and any further ones are ignored.
                fixtureAssignment = parentObject.ObservableFixtureAssignments.FirstOrDefault();
                if (fixtureAssignment == null)
                {
                    throw new BelridorException($"Fixture Assignment is missing for parent switchleg {stagedFixtureAssignment.ParentId}");
                }
                // This gives the existing object the staged ObjectId and ExtendedObjectId, so
                // later updates can fetch it by that id.
                fixtureAssignment.UpdateDomainObject(stagedFixtureAssignment.ObjectId, stagedFixtureAssignment.ExtendedObjectId);

            }
            catch (System.Exception ex)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedFixtureAssignment, ObjectType.FixtureAssignment, ex.Message));
                fixtureAssignment = null;
            }

            // If any step threw, including UpdateDomainObject, null is returned, so no properties
            // are set after the creation error is recorded.
            return fixtureAssignment;
        }

        private static void UpdateProperties(StagedFixtureAssignment stagedFixtureAssignment, IDiagnosticCollector diagnosticCollector, FixtureAssignment fixtureAssignment)
        {
            try
            {
                // This setter takes no collector. Its only failure path is an exception, which is
                // recorded as an update error.
                FixtureAssignmentPropertySetter.SetAll(fixtureAssignment, stagedFixtureAssignment);
            }
            catch (System.Exception ex)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedFixtureAssignment, ObjectType.FixtureAssignment, ex.Message));
            }
        }
    }
}
