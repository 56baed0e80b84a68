/*
 * Builds a flat, JSON-serializable snapshot of a switch leg. The main constructor copies scalar
 * settings, converts each fixture assignment into its own DTO and adds a ZoneDTO for the
 * associated zone. The assigned zonable controller, its communications master device and, for
 * link-assigned legs, the ballast are recorded by id only. A private helper walks up to the
 * controller's parent device or dimming panel to see whether neighbouring emergency-capable loads
 * use a different emergency mode. Two computed properties flatten the fixture assignments and are
 * left out of JSON.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Newtonsoft.Json;
using static Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadTypeExtensionMethods;

namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built data of a switch leg
    /// </summary>
    public class SwitchLegDTO : AsBuiltDomainObjectsBaseDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegDTO"/> class.
        /// </summary>
        public SwitchLegDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegDTO"/> class.
        /// </summary>
        /// <param name="switchLeg">The source switch leg</param>
        public SwitchLegDTO(SwitchLeg switchLeg)
            : base(switchLeg.ObjectType, switchLeg.Id, switchLeg.Name)
        {
            // Fixture assignment DTOs are built first, and the GraphicalObjects and
            // AssignedFixtures properties are derived from this list.
            FixtureAssignmentsDTOs = GetFixtureAssignments(switchLeg);
            IsStandAlone = AsBuiltUtility.IsStandaloneDevice(switchLeg);
            Voltage = switchLeg.Voltage;
            // Checks every switch leg on the same controller device, or across the whole dimming
            // panel, rather than this leg alone.
            ConnectedDeviceHasLoadsWithDifferentEmergencyStatus = HasLoadsAssignedWithDifferentEmergencyStatus(switchLeg);
            ContainsMixedEmergencyFixtures = switchLeg.ContainsMixedEmergencyFixtures;
            Voltage = switchLeg.Voltage;
            WiringControlType = switchLeg.WiringControlType;
            AbsoluteMaximumLevel = switchLeg.AbsoluteMaximumLevel;
            AbsoluteMinimumLevel = switchLeg.AbsoluteMinimumLevel;
            BurnInTime = switchLeg.BurnInTime;
            ElectronicBypassLevel = switchLeg.ElectronicBypassLevel;
            EmergencyModeType = switchLeg.EmergencyModeType;
            Feed = switchLeg.Feed;
            Gain = switchLeg.Gain;
            InrushDelay = switchLeg.InrushDelay;
            IsNightLight = switchLeg.IsNightLight;
            LampRunHoursThreshold = switchLeg.LampRunHoursThreshold;
            ManualOverrideLevel = switchLeg.ManualOverrideLevel;
            ProgrammedOffLevel = switchLeg.ProgrammedOffLevel;
            HighEnd = switchLeg.HighEnd;
            LowEnd = switchLeg.LowEnd;
            AFCI = switchLeg.AFCI;
            IsStairwellLoad = switchLeg.IsStairwellLoad;
            LoadType = switchLeg.LoadType;
            TotalFixtureQuantity = switchLeg.TotalFixtureQuantity;

            if (switchLeg.AssociatedZone != null)
            {
                // The nested zone is built with the ZoneDTO constructor only, so its SwitchLegs
                // stays null and no switch leg DTOs are created from inside it.
                AssociatedZone = new ZoneDTO(switchLeg.AssociatedZone);
            }

            // Without an assigned controller, the communication ids stay null, the flags stay
            // false and no BallastDTO is created.
            if (switchLeg.ZonableControllerAssignedTo != null)
            {
                IsCommunicationsMasterDeviceStandAlone = AsBuiltUtility.IsStandaloneDevice(switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice);
                // The null-conditional reads leave the ids null when the controller has no
                // communications master device or when that device has no link node.
                CommunicationsMasterDeviceId = switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice?.Id;
                LinkNodeToCommunicationsMasterDeviceId = switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice?.LinkNodeToCommunicationsMasterDevice?.Id;
                HasZonableControllerAssignedTo = true;

                if (switchLeg.IsAssignedToLink)
                {
                    IsAssignedToLink = true;
                    // The ballast is identified by the controller's parent. ParentId comes from
                    // that parent's own parent, and LinkNodeId from the ballast link node of the
                    // switch leg controller.
                    this.BallastDTO = new BallastDTO
                    {
                        Id = switchLeg.ZonableControllerAssignedTo.BelridorParent.Id,
                        LinkNodeId = switchLeg.SwitchLegControllerAssignedTo.GetCorrespondingBallastLinkNode().Id,
                        ParentId = switchLeg.ZonableControllerAssignedTo.BelridorParent.BelridorParent.Id
                    };
                }
            }

            // Only the first associated switch leg group is kept, and FirstSwitchLegGroupId stays
            // null when there is none.
            if (switchLeg.GetAssociatedSwitchLegGroups().Any())
            {
                FirstSwitchLegGroupId = switchLeg.GetAssociatedSwitchLegGroups().First().Id;
            }

            // Without a preset assignment, the matching level parameter keeps its default value.
            if (switchLeg.EmergencyModePresetAssignment != null)
            {
                EmergencyModePresetAssignmentLevelParameter = switchLeg.EmergencyModePresetAssignment.LevelParameter;
            }

            if (switchLeg.NightlightPresetAssignment != null)
            {
                NightlightPresetAssignmentLevelParameter = switchLeg.NightlightPresetAssignment.LevelParameter;
            }
        }

        public bool IsStairwellLoad { get; set; }

        public uint TotalFixtureQuantity { get; set; }

        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.VoltageTypes Voltage { get; set; }

        public bool HasZonableControllerAssignedTo { get; set; }

        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType LoadType { get; set; }

        public EmergencyModeType EmergencyModeType { get; set; }

        public bool ContainsMixedEmergencyFixtures { get; set; }

        public ZoneDTO AssociatedZone { get; set; }

        /// <summary>
        /// Graphical objects of all fixture assignments
        /// </summary>
        [JsonIgnore]
        public List<GraphicalDomainObjectBaseDTO> GraphicalObjects
        {
            // Each read builds a new list from FixtureAssignmentsDTOs, so changes to the returned
            // list are not kept; JsonIgnore keeps this derived data out of the output.
            get { return FixtureAssignmentsDTOs.SelectMany(faDTO => faDTO.GraphicalObjects).ToList(); }
        }

        /// <summary>
        /// Fixtures of all fixture assignments
        /// </summary>
        [JsonIgnore]
        public List<FixtureDTO> AssignedFixtures
        {
            // Returns one entry per fixture assignment, in list order. Like GraphicalObjects, it
            // reads FixtureAssignmentsDTOs, which the parameterless constructor leaves unset until
            // deserialization fills it.
            get { return FixtureAssignmentsDTOs.Select(faDTO => faDTO.Fixture).ToList(); }
        }

        public byte AbsoluteMaximumLevel { get; set; }

        public byte AbsoluteMinimumLevel { get; set; }

        public byte BurnInTime { get; set; }

        public byte ElectronicBypassLevel { get; set; }

        public uint? Gain { get; set; }

        public string Feed { get; set; }

        public byte InrushDelay { get; set; }

        public bool IsNightLight { get; set; }

        public ushort LampRunHoursThreshold { get; set; }

        public byte ManualOverrideLevel { get; set; }

        public byte ProgrammedOffLevel { get; set; }

        public ushort HighEnd { get; set; }

        public ushort LowEnd { get; set; }

        public bool AFCI { get; set; }

        public AssignmentCommandParameter EmergencyModePresetAssignmentLevelParameter { get; set; }

        public AssignmentCommandParameter NightlightPresetAssignmentLevelParameter { get; set; }

        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.WiringControlType WiringControlType { get; set; }

        public uint? LinkNodeToCommunicationsMasterDeviceId { get; set; }

        public uint? CommunicationsMasterDeviceId { get; set; }

        public BallastDTO BallastDTO { get; set; }

        public bool IsAssignedToLink { get; set; }

        public bool ConnectedDeviceHasLoadsWithDifferentEmergencyStatus { get; set; }

        public uint? FirstSwitchLegGroupId { get; set; }

        public bool IsStandAlone { get; set; }

        public List<FixtureAssignmentDTO> FixtureAssignmentsDTOs { get; set; }

        public bool IsCommunicationsMasterDeviceStandAlone { get; set; }

        /// <summary>
        /// Creates the fixture assignment DTOs of the switch leg
        /// </summary>
        /// <param name="switchLeg">The switch leg</param>
        /// <returns>List of fixture assignment DTOs</returns>
        private List<FixtureAssignmentDTO> GetFixtureAssignments(SwitchLeg switchLeg)
        {
            // Converts each fixture assignment in the order the switch leg returns them, and a leg
            // without assignments gives an empty list rather than null.
            List<FixtureAssignmentDTO> fixtureAssignments = new List<FixtureAssignmentDTO>();
            foreach (FixtureAssignment fixtureAssignment in switchLeg.GetFixtureAssignments())
            {
                FixtureAssignmentDTO fixtureAssignmentDTO = new FixtureAssignmentDTO(fixtureAssignment);
                fixtureAssignments.Add(fixtureAssignmentDTO);
            }
            return fixtureAssignments;
        }

        /// <summary>
        /// Checks whether the connected device has emergency capable loads with a different emergency mode
        /// </summary>
        /// <param name="switchLeg">The switch leg</param>
        /// <returns>True if such loads exist</returns>
        private bool HasLoadsAssignedWithDifferentEmergencyStatus(SwitchLeg switchLeg)
        {
            bool hasDifferentStatus = false;
            // The parent of the assigned controller is the starting device. When there is no
            // controller, or the parent is not a DomainDeviceBase, the method returns false.
            DomainDeviceBase controllerParent = switchLeg.ZonableControllerAssignedTo?.BelridorParent as DomainDeviceBase;
            if (controllerParent != null)
            {
                Enclosure enclosure = controllerParent.BelridorParent as Enclosure;
                List<DomainDeviceBase> devices = new List<DomainDeviceBase>();
                // Inside an LP dimming panel every device of the enclosure is checked; otherwise
                // only the controller's own parent device is checked.
                if (enclosure != null && enclosure.IsLPDimmingPanel)
                {
                    devices.AddRange(enclosure.ObservableEnclosureDevices);
                }
                else
                {
                    devices.Add(controllerParent);
                }

                // Smart loads and load types without emergency support are skipped. This leg is
                // among those checked but shares its own mode, so it never counts. For example,
                // legs A (this one, mode X) and B (mode Y) on one panel give true, while A and B
                // both in mode X give false.
                hasDifferentStatus = devices
                    .SelectMany(ed => ed.GetLocallyAssignedSwitchLegs())
                    .Any(swl => !swl.IsSmartLoad && swl.LoadType.SupportsEmergencyMode() && swl.EmergencyModeType != switchLeg.EmergencyModeType);
            }
            return hasDifferentStatus;
        }
    }
}
