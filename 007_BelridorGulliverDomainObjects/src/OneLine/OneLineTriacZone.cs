/*
 * Builds the one-line item for a phase-control zone and wraps the zone's switch leg in a child
 * OneLineSwitchLeg. With no switch leg given, the zone's first assigned switch leg is used and
 * only the emergency, white-tuning and wattage values are set in this class. With a switch leg
 * given, its voltage, fixture type, load type and mixed flag are also set. In both cases the total
 * wattage is scaled to the fixture count passed in.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    internal class OneLineTriacZone : OneLineZoneBase, IOneLineTriacZone
    {
        /// <summary>
        /// Passes the zone's whole fixture quantity, so the scaled total wattage equals the zone's
        /// total wattage.
        /// </summary>
        public OneLineTriacZone(Zone zone, IOneLineItem parent)
            : this(zone, parent, zone.TotalFixtureQuantity, null)
        { }

        public OneLineTriacZone(Zone zone, IOneLineItem parent, uint fixtureCount, SwitchLeg switchLeg)
            : base(zone, parent, fixtureCount)
        {
            IOneLineSwitchLeg oneLineSwitchLeg;
            if (switchLeg == null)
            {
                // Assumes the zone has at least one switch leg whose first fixture assignment
                // exists; otherwise First throws.
                switchLeg = zone.GetAssignedSwitchLegs().First();
                IsEmergency = zone.EmergencyModeType.Contains(EmergencyModeType.Emergency) || zone.EmergencyModeType.Contains(EmergencyModeType.NormalEmergency);
                Fixture fixture = zone.GetAssignedSwitchLegs().First().ObservableFixtureAssignments.First().AssignedFixture;
                IsWhiteTunableIntensityFixture = fixture.IsWhiteTunableFixture && !fixture.IsColorTempFixture;
                AdditionalFixtureMapInfoForWhiteTuning = ReportUtilities.GetFixtureRelationWithFixtureGroupInfo(fixture);

                ZoneWattage = zone.GetAssignedSwitchLegs().First().Wattage.First().ToString();
                // Wattage per fixture times the requested count, rounded. For example, a 600 W
                // zone of 10 fixtures with fixtureCount 4 gives 240.
                double totalWattage = ((double)zone.TotalWattage / (double)zone.TotalFixtureQuantity) * fixtureCount;
                TotalWattage = (Int64)Math.Round(totalWattage);
            }
            else
            {
                IsEmergency = switchLeg.EmergencyModeType.IsEmergencyModeType();
                // Get the wattage for zone.
                ZoneWattage = switchLeg.Wattage[0].ToString();
                double totalWattage = ((double)switchLeg.TotalWattage / (double)switchLeg.TotalFixtureQuantity) * fixtureCount;
                TotalWattage = (Int64)Math.Round(totalWattage);

                this.Voltage = OneLineUtils.GetVoltageStringForLoad(switchLeg);

                ReadOnlyCollection<Fixture> fixtureCollection = switchLeg.AssignedFixture;
                // Several fixtures show the multiple-types text, and the load type becomes
                // Unspecified when any of them differs from the first. A single fixture that is
                // not user defined shows "-". Any other case takes the first fixture's name and
                // white-tuning details.
                if (fixtureCollection.Count > 1)
                {
                    FixtureType = VisualIdManager.GetManager().GetString(I18NStringKey.Fixture_Multiple_Types, ReportUtilities.ReportCultureInfo);
                    if (fixtureCollection.Any(fixture => fixture.LoadType != fixtureCollection[0].LoadType))
                    {
                        LoadType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType.Unspecified;
                    }
                    else
                    {
                        LoadType = fixtureCollection[0].LoadType;
                    }
                }
                else if (fixtureCollection.Count == 1 && fixtureCollection[0].IsUserDefined == false)
                {
                    FixtureType = "-";
                    LoadType = fixtureCollection[0].LoadType;
                }
                else
                {
                    FixtureType = fixtureCollection[0].Name.ToString();
                    LoadType = fixtureCollection[0].LoadType;
                    Fixture fixture = fixtureCollection.First();
                    IsWhiteTunableIntensityFixture = fixture.IsWhiteTunableFixture && !fixture.IsColorTempFixture;
                    AdditionalFixtureMapInfoForWhiteTuning = ReportUtilities.GetFixtureRelationWithFixtureGroupInfo(fixture);
                }

                if (switchLeg.IsSwitchLegOfMultiLoadType)
                {
                    IsMixed = true;
                }
                else
                {
                    IsMixed = false;
                }
            }

            // Always empty for this zone type.
            this.PowerBoosters = new List<IOneLinePowerBooster>().AsReadOnly();

            AssignedSwitchLeg = switchLeg;

            // The child switch leg takes this zone as its parent, so it carries the
            // OneLineSwitchLeg constructor's requirements, such as at least one fixture
            // assignment.
            oneLineSwitchLeg = new OneLineSwitchLeg(switchLeg, this);

            this.childSwitchLegs.Add(oneLineSwitchLeg);

            if (AssignedSwitchLeg.IsSwitchLegOfMultiLoadType)
            {
                // For multi-load legs, the wiring control type is looked up from the load type of
                // the first fixture assignment.
                WiringControlType = LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(AssignedSwitchLeg.ObservableFixtureAssignments[0].AssignedFixture.LoadType);
            }

            if (!IsZoneRemotelyAssigned && switchLeg.ZonableControllerAssignedTo != null)
            {
                this.ZoneSequenceNumber = new List<int>();
                // The sequence number is the controller's SortOrder made 1-based. For example,
                // SortOrder 0 gives 1.
                this.ZoneSequenceNumber.Add(switchLeg.ZonableControllerAssignedTo.SortOrder + 1);
            }

            if (LoadType.IsReceptacleLoad())
            {
                // For receptacle loads, the area name and model number come from the first
                // non-controller receptacle device of the first fixture assignment that has any
                // non-controller receptacle device. The area is taken from that device's grandparent.
                var fixtureAssignment = AssignedSwitchLeg.GetFixtureAssignments().FirstOrDefault(fa => fa.GetAssociatedReceptacleDevices().Any(rcsd => !rcsd.ModelInfo.ReceptacleInfo.IsReceptacleController));
                if (fixtureAssignment != null)
                {
                    ReceptacleControlStationDevice rcsd = fixtureAssignment.GetAssociatedReceptacleDevices().FirstOrDefault(d => !d.ModelInfo.ReceptacleInfo.IsReceptacleController);
                    Area area = rcsd.BelridorParent.BelridorParent as Area;
                    AreaName = area.Name;
                    ModelNumber = rcsd.BelridorModelNumber;
                }
            }
        }

        /// <summary>
        /// Gets or sets Power Boosters for Zone
        /// </summary>
        public ReadOnlyCollection<IOneLinePowerBooster> PowerBoosters
        {
            get;
            set;
        }

        /// <summary>
        /// Gets total Zone Wattage.
        /// </summary>
        public string ZoneWattage { get; private set; }

        /// <summary>
        /// Gets switch leg which is assigned to given triac zone.
        /// </summary>
        public SwitchLeg AssignedSwitchLeg { get; private set; }
    }
}
