/*
 * Exports one fixture assignment: its sort order, fixture count, parent id and zone id, one record
 * per assigned graphical object, and a full FixtureDTO for the assigned fixture, which in turn
 * pulls in the fixture group and the load settings.
 */
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;

namespace AsBuilt.DTO
{
    public class FixtureAssignmentDTO : AsBuiltDomainObjectsBaseDTO
    {
        public FixtureAssignmentDTO() { }
        public FixtureAssignmentDTO(FixtureAssignment fixtureAssignment) : base(fixtureAssignment.ObjectType, fixtureAssignment.Id, fixtureAssignment.Name)
        {
            SortOrder = fixtureAssignment.SortOrder;
            BelridorParentId = fixtureAssignment.BelridorParent.Id;
            GraphicalObjects = new List<GraphicalDomainObjectBaseDTO>();
            foreach (GraphicalDomainObjectBase graphicalObject in fixtureAssignment.GetAssignedGraphicalObjects())
            {
                GraphicalObjects.Add(new GraphicalDomainObjectBaseDTO(graphicalObject));
            }

            // The parent must implement IZonable for this cast. A parent with no associated zone
            // leaves AssociatedZoneId null rather than zero.
            AssociatedZoneId=((IZonable)fixtureAssignment.BelridorParent).AssociatedZone?.Id;
            NumberOfFixtures = fixtureAssignment.NumberOfFixtures;
            Fixture = new FixtureDTO(fixtureAssignment.AssignedFixture);
        }

        public uint NumberOfFixtures { get; set; }
        public int SortOrder { get; set; }
        public FixtureDTO Fixture { get; set; }
        public uint BelridorParentId { get; set; }
        public uint? AssociatedZoneId { get; set; }

        public List<GraphicalDomainObjectBaseDTO> GraphicalObjects { get; set; }
    }
}
