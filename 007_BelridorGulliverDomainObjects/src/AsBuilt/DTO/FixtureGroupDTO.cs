/*
 * Summarises a fixture group from its assigned fixtures: distinct load types, voltages and
 * wattages, the fixture count, either a white-tunable flag or the first controller model info id,
 * and the ballast info ids of its lighting fixtures.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace AsBuilt.DTO
{
    public class FixtureGroupDTO : AsBuiltDomainObjectsBaseDTO
    {
        public FixtureGroupDTO() { }

        public FixtureGroupDTO(Belridor.Gulliver.DomainObjects.FixtureGroup fixtureGroup) : base(fixtureGroup.ObjectType, fixtureGroup.Id, fixtureGroup.Name)
        {
            // For example, three fixtures at 50, 50 and 75 watts give Wattages of 50 and 75 and
            // GetAssignedFixturesCount of 3.
            LoadTypes = fixtureGroup.GetAssignedFixtures().Select(f => f.LoadType).Distinct();
            Voltages = fixtureGroup.GetAssignedFixtures().Select(f => f.Voltage).Distinct();
            Wattages = fixtureGroup.GetAssignedFixtures().Select(f => f.FixtureWattage).Distinct();
            GetAssignedFixturesCount = fixtureGroup.GetAssignedFixtures().Count;

            // White-tunable groups skip the controller lookup, so their
            // FixtureControllerModelInfoId stays null. Otherwise the id comes from the first
            // fixture, in returned order, that has controller model info.
            if (fixtureGroup.IsWhiteTunableFixtureGroup)
            {
                IsWhiteTunable = fixtureGroup.IsWhiteTunableFixtureGroup;
            }
            else if (fixtureGroup.GetAssignedFixtures().Any(f => f.FixtureControllerModelInfo != null))
            {
                FixtureControllerModelInfoId = fixtureGroup.GetAssignedFixtures().First(fix => fix.FixtureControllerModelInfo != null).FixtureControllerModelInfo.Id;
            }

            // Non-lighting fixtures and lighting fixtures without ballast info map to null and are
            // dropped. Ids are not deduplicated, so one shared ballast id appears once per
            // fixture.
            BallastInfoIds = fixtureGroup.GetAssignedFixtures().Select(fixtr => fixtr.CurrentLoadTypePropertiesType.IsLighting() ? fixtr.BallastInfo?.Id : default)
                .Where(ballastInfoId => ballastInfoId.HasValue)
                .Select(ballastInfoId => ballastInfoId.Value)
                .ToList();
        }

        public uint? FixtureControllerModelInfoId { get; set; }
        public bool IsWhiteTunable { get; set; }
        public IEnumerable<LoadType> LoadTypes { get; set; }
        public IEnumerable<VoltageTypes> Voltages { get; set; }
        public IEnumerable<uint> Wattages { get; set; }
        public int GetAssignedFixturesCount { get; set; }
        public List<uint> BallastInfoIds { get; set; }
    }
}
