/*
 * Completes a staged fixture by taking the Fixture already held by its parent FixtureAssignment,
 * stamping it with the staged ids and copying its properties. Then, on the application dispatcher,
 * it walks from the assignment up to its SwitchLeg and that SwitchLeg's staged record. It links
 * the SwitchLeg to its zone and its controller, and links the zone to the controller's zone
 * control UI. Fetch and property failures are recorded as non-recoverable errors, and each link
 * step records its own failure so the other links still run.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.FixtureSync;
internal static class FixtureCreator
{
    /// <summary>
    /// Creates a <see cref="Fixture"/> domain object and associates with the respective FixtureAssignment.
    /// Calculates and Sets all the properties
    /// Creates and Assigns owned zone and switch controller.
    /// </summary>

    internal static void Create(StagedFixture stagedFixture, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector, IStagedObjectsRepository stagedObjectsRepository)
    {

        // A null result means the fixture could not be obtained and an error is already recorded,
        // so properties and associations are skipped.
        var fixture = CreateDomainObject(stagedFixture, domainObjectLoader, diagnosticCollector);
        if (fixture is not null)
        {
            UpdateProperties(stagedFixture, diagnosticCollector, fixture);
            // The association step runs through UtilityFunctions.RunOnApplicationDispatcher, while
            // the property step before it is called directly.
            UtilityFunctions.RunOnApplicationDispatcher(() => {
                CreateAssociation(stagedFixture, diagnosticCollector, domainObjectLoader, stagedObjectsRepository);
            });
        }
    }

    /// <summary>
    /// Attempts to load a new Fixture domain object based on its parent FixtureAssignment
    /// </summary>
    private static Fixture? CreateDomainObject(StagedFixture stagedFixture, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        Fixture? fixture = null;
        try
        {
            // No new object is built here. The staged parent id and type locate the
            // FixtureAssignment, and a missing assignment or a missing assigned fixture becomes a
            // BelridorException so that the catch below records it.
            var fixtureAssignment = (FixtureAssignment)domainObjectLoader.Fetch(stagedFixture.ParentId, (ObjectType)stagedFixture.ParentType)
                                    ?? throw new BelridorException($"Parent FixtureAssignment {stagedFixture.ParentId} is missing for Fixture");
            fixture = fixtureAssignment.AssignedFixture ?? throw new BelridorException($"Fixture is missing for parent FixtureAssignment {stagedFixture.ParentId}");
            fixture.UpdateDomainObject(stagedFixture.ObjectId, stagedFixture.ExtendedObjectId);
        }
        catch (Exception ex)
        {
            // Any failure here, including a fetch result of the wrong type, becomes a
            // DomainObjectCreationError that carries only the exception message.
            diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedFixture, ObjectType.Fixture, ex.Message));
            fixture = null;
        }
        return fixture;
    }

    /// <summary>
    /// Sets the properties of Fixture
    /// </summary>
    private static void UpdateProperties(StagedFixture stagedFixture, IDiagnosticCollector diagnosticCollector, Fixture fixture)
    {
        try
        {
            // Whatever FixturePropertySetter does not handle itself is caught below and recorded
            // as a non-recoverable DomainObjectUpdationError.
            FixturePropertySetter.SetAll(fixture, stagedFixture, diagnosticCollector);
        }
        catch (Exception ex)
        {
            diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedFixture, ObjectType.Fixture, ex.Message));
        }
    }

    private static void CreateAssociation(StagedFixture stagedFixture, IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader, IStagedObjectsRepository stagedObjectsRepository)
    {
        // The assignment is fetched again here instead of being passed in. Unlike the link steps
        // below, these lookups throw instead of recording an error, so a missing assignment,
        // SwitchLeg or staged SwitchLeg stops all three associations.
        var fixtureAssignment = (FixtureAssignment)domainObjectLoader.Fetch(stagedFixture.ParentId, (ObjectType)stagedFixture.ParentType)
                                ?? throw new BelridorException($"Failed to create associations - Parent FixtureAssignment {stagedFixture.ParentId} not found for fixture {stagedFixture.ObjectId} ");
        // The fixture's SwitchLeg is the assignment's BelridorParent, loaded by that parent's id
        // and object type.
        var switchleg = (SwitchLeg)domainObjectLoader.Fetch(fixtureAssignment.BelridorParent.Id, fixtureAssignment.BelridorParent.ObjectType)
                    ?? throw new BelridorException($"Failed to create associations - Parent SwitchLeg {fixtureAssignment.BelridorParent.Id} not found for fixture assignment {fixtureAssignment.Id} and fixture {stagedFixture.ObjectId} ");

        // The staged SwitchLeg is looked up under the same object type and id, and it supplies the
        // zone and controller ids that the links below need.
        var stagedSwitchLeg = stagedObjectsRepository.Get<StagedSwitchLeg>(fixtureAssignment.BelridorParent.ObjectType, switchleg.Id)
                              ?? throw new BelridorException($"Failed to create associations - SwitchLeg {switchleg.Id} not found in staged repo for fixture assignment {fixtureAssignment.Id} and fixture {stagedFixture.ObjectId} ");

        // Each association catches its own exceptions, so a failed zone link does not stop the
        // controller link or the zone control UI link.
        AssociateZone(switchleg, stagedSwitchLeg, diagnosticCollector, domainObjectLoader);
        AssociateSwitchLegController(switchleg, stagedSwitchLeg, diagnosticCollector, domainObjectLoader);
        AssociateZoneWithZoneControlUI(switchleg, stagedSwitchLeg, diagnosticCollector, domainObjectLoader);
    }

    private static void AssociateZone(SwitchLeg switchLeg, StagedSwitchLeg stagedSwitchLeg, IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader)
    {
        Zone? zone = null;
        try
        {
            // A missing ZoneId and a failed zone fetch are both raised as exceptions, so they
            // reach the single catch below.
            if (!stagedSwitchLeg.ZoneId.HasValue)
                throw new BelridorException("Error occurred while creating association between SwitchLeg and Zone due to missing ZoneId");

            zone = (Zone?)domainObjectLoader.Fetch(stagedSwitchLeg.ZoneId.Value, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Zone);
            if (zone == null)
                throw new BelridorException("Error while loading the zone");
            zone.AssignZonable(switchLeg);
        }
        catch (Exception ex)
        {
            // The failure record uses 0 for a missing ZoneId and an empty path when the zone was
            // never loaded. For example, a ZoneId of 7 whose fetch returns null gives id 7 with an
            // empty path.
            var associationFailureData = new AssociationFailureData(stagedSwitchLeg.ObjectId, switchLeg.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, ObjectType.SwitchLeg,
               stagedSwitchLeg.ZoneId ?? 0, zone?.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator ?? "", ObjectType.Zone);

            diagnosticCollector.AddNonRecoverableError(new DomainObjectAssociationError(associationFailureData, ex.Message));
        }
    }

    private static void AssociateSwitchLegController(SwitchLeg switchLeg, StagedSwitchLeg stagedSwitchLeg, IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader)
    {
        SwitchLegController? switchLegController = null;
        try
        {
            // This mirrors AssociateZone for the controller: a missing ControllerId or a null
            // fetch is raised so the catch records it.
            if (!stagedSwitchLeg.ControllerId.HasValue)
                throw new BelridorException("Error occurred while creating association between SwitchLeg and SwitchlegController due to missing SwitchlegControllerId");

            switchLegController = (SwitchLegController?)domainObjectLoader.Fetch(stagedSwitchLeg.ControllerId.Value, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SwitchLegController);
            if (switchLegController == null)
                throw new BelridorException("Error while loading the SwitchLegController");
            switchLegController.AssignSwitchLeg(switchLeg);
        }
        catch (Exception ex)
        {
            var associationFailureData = new AssociationFailureData(stagedSwitchLeg.ObjectId, switchLeg.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, ObjectType.SwitchLeg,
               stagedSwitchLeg.ControllerId ?? 0, switchLegController?.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator ?? "", ObjectType.SwitchLegController);

            diagnosticCollector.AddNonRecoverableError(new DomainObjectAssociationError(associationFailureData, ex.Message));
        }
    }

    private static void AssociateZoneWithZoneControlUI(SwitchLeg switchLeg, StagedSwitchLeg stagedSwitchLeg, IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader)
    {
        SwitchLegController? switchLegController = null;
        try
        {
            // Both the ControllerId and the ZoneId are needed. The controller and zone are fetched
            // again here instead of being reused from the two earlier steps.
            if (stagedSwitchLeg.ControllerId is null || stagedSwitchLeg.ZoneId is null)
                throw new BelridorException($"SwitchLegController Id {stagedSwitchLeg.ControllerId} and Zone id {stagedSwitchLeg.ZoneId}");
            switchLegController = (SwitchLegController?)domainObjectLoader.Fetch(stagedSwitchLeg.ControllerId.Value, ObjectType.SwitchLegController);
            var zone = (Zone?)domainObjectLoader.Fetch(stagedSwitchLeg.ZoneId.Value, ObjectType.Zone);
            // The UI linked to the zone is the controller's AssociatedZoneControlUI, so a
            // controller without one fails this step even when the controller itself was found.
            // The message lists the ids that were loaded and leaves missing ones blank.
            if (switchLegController == null || switchLegController.AssociatedZoneControlUI == null || zone == null)
            {
                throw new BelridorException($"SwitchLegController Id {switchLegController?.Id}, Zone Id {zone?.Id} and AssociatedZoneControlUI Id {switchLegController?.AssociatedZoneControlUI?.Id}");
            }
            zone.AssignZoneControlUI(switchLegController.AssociatedZoneControlUI);
        }
        catch (Exception ex)
        {
            // Unlike the other two steps, this failure record names the ZoneControlUI instead of a
            // staged id. It gives 0 and an empty path whenever the controller or its UI was not
            // loaded.
            var associationFailureData = new AssociationFailureData(stagedSwitchLeg.ObjectId, switchLeg.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, ObjectType.SwitchLeg,
               switchLegController?.AssociatedZoneControlUI?.Id ?? 0, switchLegController?.AssociatedZoneControlUI?.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator ?? "", ObjectType.ZoneControlUI);

            diagnosticCollector.AddNonRecoverableError(new DomainObjectAssociationError(associationFailureData, ex.Message));
        }
    }
}
