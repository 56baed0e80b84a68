/*
 * Builds FixtureAssignmentData records: one per FixtureAssignment object through GetDataObjects,
 * and at construction one more per smart lamp to be written, linking its emitter to its assigned
 * fixture. Those smart-lamp records go straight into SystemDataObjects under every system the lamp
 * transfers to.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using CacheLoader = Belridor.Gulliver.DomainObjects.CacheLoader;

namespace Belridor.Gulliver.DataProviderObjects;

public class FixtureAssignmentDataProvider : DataProviderBase
{
    #region Data Members

    /// <summary>
    /// Count written into every smart-lamp record; as a field initializer it is already 1 when the
    /// constructor body runs.
    /// </summary>
    private readonly long defaultNumberOfFixtures = 1;

    #endregion

    #region Constructor
    
    public FixtureAssignmentDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
        // Runs after the base constructor, so the base class has received the system ids before
        // smart-lamp records are added.
        GenerateFixtureAssignmentsForSmartLamps(systemIds);
    }

    #endregion
    
    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.FixtureAssignment;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new FixtureAssignmentData(domainObject)];

    #endregion

    #region Internal Methods

    private void GenerateFixtureAssignmentsForSmartLamps(IEnumerable<uint> systemIds)
    {
        CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.SmartLamp);

        var smartLampMaster = CacheManager.GetAll(ObjectType.SmartLamp);

        var smartLamps = smartLampMaster.Where(domainObj => IsObjectToBeWritten(domainObj));

        foreach (var domainObject in smartLamps)
        {
            var accessibleSystems = GetTransferToSystemIds(domainObject, systemIds);

            if (accessibleSystems.Any())
            {
                var smartLamp = domainObject as SmartLamp;

                // One record per lamp; the same instance is added to each target system's list,
                // and a list is created the first time a system id is met.
                var fixtureAssignmentDataObject = new FixtureAssignmentData(
                    (long)smartLamp.Emitter.Id,
                    (long)ObjectType.Emitter,
                    (long)smartLamp.AssignedFixture.Id,
                    defaultNumberOfFixtures
                );

                foreach (var systemId in accessibleSystems)
                {
                    if (!SystemDataObjects.ContainsKey(systemId))
                    {
                        SystemDataObjects.Add(systemId, new List<IDataObject>());
                    }

                    SystemDataObjects[systemId].Add(fixtureAssignmentDataObject);
                }
            }
        }
    }

    #endregion
}
