/*
 * Flattens a shade switch leg into an export record. Shade and window settings are copied
 * directly, and the zone and the controller's parent device are kept as ids. The first assigned
 * fixture becomes a nested ShadeFixtureDTO, and the leg's default drawing is captured together
 * with its sheet id. IsStandalone then looks at the parent enclosure's link nodes and the leg's
 * links to set IsStandAlone.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace AsBuilt.DTO
{
    public class ShadeSwitchLegDTO : AsBuiltDomainObjectsBaseDTO
    {

        public ShadeSwitchLegDTO() { }
        public ShadeSwitchLegDTO(ShadeSwitchLeg shadeSwitchLeg) : base(shadeSwitchLeg.ObjectType, shadeSwitchLeg.Id, shadeSwitchLeg.Name)
        {
            ShadeType = shadeSwitchLeg.ShadeType;
            ShadeCommunicationType = shadeSwitchLeg.ShadeCommunicationType;
            // Only the zone id is stored here. Building a ShadeZoneDTO at this point would
            // construct this leg again and recurse without end.
            AssociatedZoneId = shadeSwitchLeg.AssociatedZone.Id;
            // Records the device two levels up: the parent of the controller the leg is assigned
            // to, which is the same object IsStandalone treats as an EnclosureDevice.
            if (shadeSwitchLeg.ZonableControllerAssignedTo != null)
                ConnectedDeviceID = shadeSwitchLeg.ZonableControllerAssignedTo.BelridorParent.Id;
            WindowWidths = shadeSwitchLeg.WindowWidths;
            OperatorSideType = shadeSwitchLeg.OperatorSideType;
            ShadeOperator = shadeSwitchLeg.ShadeOperator;
            // The leg must have at least one assigned fixture, and the first one must be a
            // ShadeFixture, because it is indexed and cast directly.
            ShadeFixture = new ShadeFixtureDTO((ShadeFixture)shadeSwitchLeg.AssignedFixture[0]);
            // Without a default graphical object, GraphicalShadeSwitchLeg stays null. Otherwise
            // the drawing's parent sheet supplies GraphicalSheetId next to the drawing data.
            if (shadeSwitchLeg.DefaultAssignedGraphicalObject != null)
            {
                var graphicalShade = shadeSwitchLeg.DefaultAssignedGraphicalObject as GraphicalShadeSwitchLeg;
                var graphicalSheet = graphicalShade.BelridorParent as GraphicalSheet;
                GraphicalShadeSwitchLeg = new GraphicalShadeSwitchLegDTO
                {
                    GraphicalSheetId = graphicalSheet.Id,
                    DrawingData = graphicalShade.GetDrawingData()
                };
            }

            TopTreatment = shadeSwitchLeg.TopTreatment;
            Fabric = shadeSwitchLeg.Fabric;
            WindowHeight = shadeSwitchLeg.WindowHeight;
            OtherShadeDetails = shadeSwitchLeg.OtherShadeDetails;
            MountType = shadeSwitchLeg.MountType;
            SideChannels = shadeSwitchLeg.SideChannels;
            WindowCount = shadeSwitchLeg.WindowCount;
            Fullness = shadeSwitchLeg.Fullness;
            IsStandAlone = IsStandalone(shadeSwitchLeg);
        }

       

        public ShadeType ShadeType { get; set; }
        public ShadeCommunicationType ShadeCommunicationType { get; set; }
        public GraphicalShadeSwitchLegDTO GraphicalShadeSwitchLeg { get; set; }
        public ShadeOperatorType ShadeOperator { get; set; }
        public OperatorSideType OperatorSideType { get; set; }
        public List<double> WindowWidths { get; set; }
        public uint AssociatedZoneId { get; set; }
        public ShadeFixtureDTO ShadeFixture { get; set; }
        public TopTreatment TopTreatment { get; set; }
        public FabricType Fabric { get; set; }
        public double WindowHeight { get; set; }
        public string OtherShadeDetails { get; set; }
        public string MountType { get; set; }
        public SideChannelTypes SideChannels { get; set; }
        public ushort WindowCount { get; set; }

        public ShadeFullness Fullness { get; set; }
        public uint ConnectedDeviceID { get; set; }
        public bool IsStandAlone { get; set; }


        // Checks if the device given as parameter
        // is part of a standalone configuration.
        private bool IsStandalone(SwitchLeg switchLeg)
        {
            // Without an enclosure device or its link nodes, the leg is always standalone. When link
            // nodes exist, the leg is standalone only if at least one of its assigned links has an
            // owner-less link type. For example, two link nodes and only owned links give false.
            var linknodes = switchLeg.ZonableControllerAssignedTo?.BelridorParent as EnclosureDevice;
            if (linknodes?.GetLinkNodes().Any() == true)
            {
                return switchLeg.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType.IsOwnerLess());
            }
            else
            {
                return true;
            }
        }

    }
}
