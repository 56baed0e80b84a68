/*
 * Captures a shade fixture's type, communication, fabric, top treatment, draw side, closure type
 * and user-defined flag, plus a standalone flag worked out from its switch legs.
 * GraphicalShadeSwitchLegDTO stores a placement with only the sheet id rather than a nested sheet
 * copy.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace AsBuilt.DTO
{
    public class ShadeFixtureDTO : AsBuiltDomainObjectsBaseDTO
    {
        public ShadeFixtureDTO() { }
        public ShadeFixtureDTO(ShadeFixture shadeFixture) : base(shadeFixture.ObjectType, shadeFixture.Id, shadeFixture.Name)
        {
            ShadeType = shadeFixture.ShadeType;
            ShadeCommunicationType = shadeFixture.ShadeCommunicationType;
            Fabric = shadeFixture.Fabric;
            FabricModelNumber = shadeFixture.FabricModelNumber;
            TopTreatment = shadeFixture.TopTreatment;
            DrawSide = shadeFixture.DrawSide;
            ClosureType = shadeFixture.ClosureType;
            IsStandAlone = ShouldPreserveShadeFixture(shadeFixture);
            IsUserDefined = shadeFixture.IsUserDefined;
        }
        public ShadeType ShadeType { get; set; }
        public bool IsUserDefined { get; set; }
        public ShadeCommunicationType ShadeCommunicationType { get; set; }
        public ShadeClosureType ClosureType { get; set; }
        public TopTreatment TopTreatment { get; set; }
        public string FabricModelNumber { get; set; }
        public FabricType Fabric { get; set; }
        public bool IsStandAlone { get; set; }
        public ShadeDrawSide DrawSide { get; set; }

        private bool ShouldPreserveShadeFixture(Fixture fixture)
        {
            // True when at least one assignment's switch leg is kept. A fixture with no
            // assignments gives false, because Any is false on an empty sequence. Each
            // assignment's parent must be a SwitchLeg, since the result of the as-cast is
            // dereferenced.
            return fixture.GetAllFixtureAssignments().Any(fa => ShouldPreserveSwitchleg(fa.BelridorParent as SwitchLeg));
        }

        private bool ShouldPreserveSwitchleg(SwitchLeg switchLeg)
        {
            // A switch leg whose controller sits on an enclosure device without link nodes is
            // always kept. With link nodes, it is kept only if one of its assigned links has an
            // owner-less link type.
            if ((switchLeg.ZonableControllerAssignedTo?.BelridorParent as EnclosureDevice)?.GetLinkNodes().Any() == true)
            {
                return switchLeg.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType.IsOwnerLess());
            }
            return true;
        }
    }

    public class GraphicalShadeSwitchLegDTO
    {
        public IDrawingData DrawingData {  get; set; }
        public UInt32 GraphicalSheetId { get; set; }
        public GraphicalShadeSwitchLegDTO() { }
    }
}
