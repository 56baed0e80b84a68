/*
 * Builds the one-line diagram item for a single switch leg, copying its wattage, fixture, voltage,
 * area and emergency details when it is constructed. It also creates child ballast-interface and
 * ELCD items when the leg has them. The Schedule of Loads grouping then merges other legs into
 * this one through UpdateSwitchlegPropertiesAfterGrouping, which adds up quantities and wattages
 * and marks mixed load or fixture types. ConnectionOwnerWireIndex passes its value down to the
 * ballast interface and the ELCD, so both children must exist before it is set; the constructor
 * creates them, so this holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Class representing IOneLineSwitchLeg items.
    /// </summary>
    public class OneLineSwitchLeg : OneLineItem, IOneLineSwitchLeg
    {
        /// <summary>
        /// Backing value for ConnectionOwnerWireIndex, kept so the setter can also pass it to the
        /// child items.
        /// </summary>
        private int connectionOwnerWireIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineSwitchLeg"/> class. 
        /// </summary>
        /// <param name="switchLeg">Switch leg</param>
        /// <param name="parent">Area on which the one line switch leg resides.</param>
        public OneLineSwitchLeg(SwitchLeg switchLeg, IOneLineItem parent)
            : base(OneLineItemType.SwitchLeg, false, false, parent)
        {
            Wattage = switchLeg.TotalWattage;
            IsAssignedToLink = switchLeg.IsAssignedToLink;
            // The ballast interface of the first assigned fixture is used, and the leg's own
            // ballast interface is the fallback when the fixture has none or the leg has no
            // fixture assignments.
            ModelInfo ballastInterface = switchLeg.GetFixtureAssignments().FirstOrDefault()?.AssignedFixture.BallastInterface;
            if (ballastInterface == null)
            {
                ballastInterface = switchLeg.BallastInterface;
            }

            LoadType = switchLeg.LoadType;
            AssignedFixtureNames = switchLeg.AssignedFixtureNames;
            NumberOfFixtures = switchLeg.TotalFixtureQuantity;
            DisplayName = switchLeg.Name;
            // Grouping starts from one leg and its own fixture count, and
            // UpdateSwitchlegPropertiesAfterGrouping adds to these values.
            MergedFixtureQuantity = NumberOfFixtures;
            Voltage = OneLineUtils.GetVoltageStringForLoad(switchLeg);
            MergedSwitchLegQuantity = 1;
            // When the leg has no zonable controller, or the controller's parent is not a control
            // station device, IsAssignedOnDVTV keeps its default false.
            ControlStationDevice zcDevice = switchLeg.ZonableControllerAssignedTo?.BelridorParent as ControlStationDevice;

            if (zcDevice != null)
            {
                if (zcDevice.ModelInfo.ControlStationDeviceInfo != null)
                {
                    if (zcDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SingleZoneDockingTablet)
                    {
                        IsAssignedOnDVTV = true;
                    }
                    else
                    {
                        IsAssignedOnDVTV = false;
                    }
                }
            }

            // White-tuning details are filled in only when the leg has exactly one fixture
            // assignment. Otherwise they stay false and null.
            if (switchLeg.ObservableFixtureAssignments.Count == 1)
            {
                Fixture fixture = switchLeg.AssignedFixture.First();
                IsWhiteTunableIntensityFixture = fixture.IsWhiteTunableFixture && !fixture.IsColorTempFixture;
                AdditionalFixtureMapInfoForWhiteTuning = ReportUtilities.GetFixtureRelationWithFixtureGroupInfo(fixture);
            }

            // For legs that are not of multi-load type, WiringControlType keeps the enum's default
            // value.
            if (switchLeg.IsSwitchLegOfMultiLoadType)
            {
                WiringControlType = switchLeg.WiringControlType;
            }

            // TotalWattage starts equal to Wattage. Grouping later adds other legs to
            // TotalWattage, while Wattage keeps this leg's own value.
            TotalWattage = switchLeg.TotalWattage;
            IsEmergency = switchLeg.EmergencyModeType.IsEmergencyModeType();
            // When the leg has no Area ancestor, AreaId, AreaMultiplier and AreaLabel keep their
            // defaults.
            Area mmAreaSwitchLeg = switchLeg.GetAncestorObject(ObjectType.Area) as Area;

            if (mmAreaSwitchLeg != null)
            {
                AreaId = mmAreaSwitchLeg.Id;
                AreaMultiplier = mmAreaSwitchLeg.MultiplierCount;
                AreaLabel = mmAreaSwitchLeg.Path.FullPathWithoutRootArea.ToString();
            }

            if (ballastInterface != null)
            {
                bool isEmergency = IsEmergency;

                // The emergency flag passed to the ballast interface can only be lowered, never
                // raised. It starts from the leg's own flag, and the communications master's
                // IsEmergencyController is used only when the leg is emergency and a master
                // exists.
                if (isEmergency
                    && switchLeg.ZonableControllerAssignedTo != null
                    && switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice != null)
                {
                    isEmergency = switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.IsEmergencyController;
                }

                this.OneLineBallastInterface = new OneLineBallastInterface(ballastInterface, this, parent, isEmergency);
            }

            if (switchLeg.ELCDModelInfo != null)
            {
                // Without a controller or its master device there is no voltage to show.
                DomainDeviceBase elcdMasterDevice = switchLeg.ZonableControllerAssignedTo?.CommunicationsMasterDevice;
                string elcdVoltage = elcdMasterDevice == null ? null : OneLineUtils.GetDeviceVoltageString(elcdMasterDevice);
                this.OneLineELCD = new OneLineELCD(switchLeg.ELCDModelInfo, this, elcdVoltage);

                // Emergency fixture counts and wattages are filled in only for legs that have an
                // ELCD and contain mixed emergency fixtures. Otherwise NumberOfEmergencyFixtures
                // and TotalWattageForEmergencyFixtures stay 0.
                if (switchLeg.ContainsMixedEmergencyFixtures)
                {
                    IsMixedEmergencyLoadWithELCD = true;
                    this.SetPropertiesForMixedEmergencyFixtures(switchLeg);
                }
            }

            // FixtureType is set last because each branch returns early. More than one fixture
            // name gives the localized multiple-types text, a single fixture that is not user
            // defined or no names at all gives "-", and anything else gives the single name.
            if (switchLeg.AssignedFixtureNames.Count > 1)
            {
                this.FixtureType = VisualIdManager.GetManager().GetString(I18NStringKey.Fixture_Multiple_Types, ReportUtilities.ReportCultureInfo);
                return;
            }

            if ((switchLeg.AssignedFixture.Count == 1 && !switchLeg.AssignedFixture[0].IsUserDefined) || switchLeg.AssignedFixtureNames.Count == 0)
            {
                this.FixtureType = "-";
                return;
            }

            this.FixtureType = switchLeg.AssignedFixtureNames[0].ToString();
        }

        /// <summary>
        /// Gets total Switch leg Wattage.
        /// </summary>
        public uint Wattage { get; private set; }

        /// <summary>
        /// Gets a value indicating whether or not the switch leg is assigned on Devcie Panel.
        /// </summary>
        public bool IsAssignedOnDVTV { get; private set; }

        /// <summary>
        /// Get's the Ballast Interface.
        /// </summary>
        public IOneLineBallastInterface OneLineBallastInterface { get; private set; }

        /// <summary>
        /// Get's the ELCD.
        /// </summary>
        public IOneLineELCD OneLineELCD { get; private set; }

        /// <summary>
        /// Gets the LoadType.
        /// </summary>
        public LoadType LoadType { get; private set; }

        /// <summary>
        /// Gets the WiringControlType.
        /// </summary>
        public WiringControlType WiringControlType { get; private set; }

        /// <summary>
        /// Gets the FixtureType.
        /// </summary>
        public string FixtureType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this switch leg is assigned with link device Link/TLink
        /// </summary>
        public bool IsAssignedToLink { get; private set; }

        /// <summary>
        /// Gets or sets the number of fixtures.
        /// </summary>
        public uint NumberOfFixtures { get; set; }

        /// <summary>
        /// Gets or sets the number of emergency fixtures.
        /// </summary>
        public uint NumberOfEmergencyFixtures { get; set; }

        /// <summary>
        /// Gets or sets the merged switch leg quantity. This property keeps track of number of switch legs being grouped into a switch block.
        /// </summary>
        public uint MergedSwitchLegQuantity { get; set; }

        /// <summary>
        /// Gets the area multiplier count of one line switch leg
        /// </summary>
        public int AreaMultiplier { get; protected set; }

        /// <summary>
        /// Gets the area id of one line switch leg
        /// </summary>
        public uint AreaId { get; protected set; }

        /// <summary>
        /// Gets the multiplier path of one line switch leg
        /// </summary>
        public string AreaLabel { get; protected set; }

        /// <summary>
        /// Gets read only collection of links which are associated with Zone referred from switch leg.
        /// </summary>
        public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

        /// <summary>
        /// Gets or sets the merged fixture quantity. This property keeps track of number of fixtures being grouped into a switch block.
        /// </summary>
        public uint MergedFixtureQuantity { get; set; }

        /// <summary>
        /// Gets or sets the total wattage.
        /// </summary>
        public long TotalWattage { get; set; }

        /// <summary>
        /// Gets or sets the total wattage for emergency fixtures
        /// </summary>
        public long TotalWattageForEmergencyFixtures { get; set; }

        /// <summary>
        /// Gets or sets whether the load is Emergency load.
        /// </summary>
        public bool IsEmergency { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this switch leg is intensity based white tunable fixture.
        /// </summary>
        public bool IsWhiteTunableIntensityFixture { get; set; }

        /// <summary>
        /// Gets or sets additional fixture map info required for white tunable fixtures.
        /// </summary>
        public string AdditionalFixtureMapInfoForWhiteTuning { get; set; }

        /// <summary>
        /// Gets the assigned fixture names list
        /// </summary>
        public ReadOnlyCollection<string> AssignedFixtureNames { get; set; }

        /// <inheritdoc/>
        public int ConnectionOwnerWireIndex
        {
            get
            {
                return this.connectionOwnerWireIndex;
            }

            set
            {
                this.connectionOwnerWireIndex = value;

                // Both children are created only in the constructor, so a null check here just
                // skips a leg without a ballast interface or ELCD.
                if (this.OneLineBallastInterface != null)
                {
                    this.OneLineBallastInterface.ConnectionOwnerWireIndex = this.connectionOwnerWireIndex;
                }

                if (this.OneLineELCD != null)
                {
                    this.OneLineELCD.ConnectionOwnerWireIndex = this.connectionOwnerWireIndex;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the switchleg has Mixed qualifier. Used in Schedule of Loads report.
        /// </summary>
        public bool IsMixed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this switchleg contains mixed emergency fixtures.
        /// </summary>
        public bool IsMixedEmergencyLoadWithELCD { get; set; }

        /// <summary>
        /// Sets the property after switchleg grouping.
        /// Used in Schedule of loads report.
        /// </summary>
        /// <param name="swlg">The switchleg which is being grouped into a block.</param>
        public void UpdateSwitchlegPropertiesAfterGrouping(IOneLineSwitchLeg swlg)
        {
            // The switch-leg count goes up by exactly one per call, but the fixture count adds the
            // other leg's merged quantity. For example, a leg of 4 fixtures merged with a leg of 6
            // gives MergedSwitchLegQuantity 2 and MergedFixtureQuantity 10.
            this.MergedSwitchLegQuantity++;
            this.MergedFixtureQuantity += swlg.MergedFixtureQuantity;
            this.NumberOfEmergencyFixtures += swlg.NumberOfEmergencyFixtures;
            this.TotalWattage += swlg.TotalWattage;
            this.TotalWattageForEmergencyFixtures += swlg.TotalWattageForEmergencyFixtures;

            // IsMixed is only ever set to true here, so once one merged leg has a different load
            // type the block stays mixed.
            if (this.LoadType != swlg.LoadType)
            {
                this.IsMixed = true;
            }

            // FixtureType is never null after construction, so this comparison is safe to make.
            // Once the multiple-types text is set, any later leg with a single name will also
            // differ and keep it.
            if (!this.FixtureType.Equals(swlg.FixtureType))
            {
                this.FixtureType = VisualIdManager.GetManager().GetString(I18NStringKey.Fixture_Multiple_Types, ReportUtilities.ReportCultureInfo);
            }
        }


        /// <summary>
        /// Sets the number of Emergency fixtures. Used in Schedule of loads report.
        /// </summary>
        private void SetPropertiesForMixedEmergencyFixtures(SwitchLeg switchLeg)
        {
            // Only the type of the first assigned graphical object decides which branch runs.
            // Objects of the other type are then ignored by the OfType filter.
            this.NumberOfEmergencyFixtures = 0;

            var fix = switchLeg.GetAssignedGraphicalObjects().FirstOrDefault();

            if (fix is GraphicalFixtureAssignment)
            {
                foreach (GraphicalFixtureAssignment gFixture in switchLeg.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>())
                {

                    if (gFixture.IsSetAsEmergency)
                    {
                        this.NumberOfEmergencyFixtures++;
                        FixtureAssignment dFixture = gFixture.AssociatedDomainObject;
                        // Each emergency fixture adds its wattage times the load boost for its
                        // load type, rounded and cast to uint. For example, a 40 W fixture with a
                        // boost of 1.25 would add 50.
                        this.TotalWattageForEmergencyFixtures += (uint)Math.Round(Math.Round(dFixture.AssignedFixture.FixtureWattage * FixtureAssignment.GetLoadBoost(dFixture.AssignedFixture.LoadType)));
                    }
                }
            }
            else if (fix is GraphicalSwitchLegGroup)
            {
                foreach (GraphicalSwitchLegGroup gFixture in switchLeg.GetAssignedGraphicalObjects().OfType<GraphicalSwitchLegGroup>())
                {
                    if (gFixture.IsSetAsEmergency)
                    {
                        // A whole emergency switch-leg group counts as one emergency fixture. Its
                        // wattage is the sum over all the group's fixture assignments whose parent
                        // is this switch leg.
                        this.NumberOfEmergencyFixtures++;
                        gFixture.AssociatedDomainObject.GetAssociatedFixtureAssignments().Where(fa => fa.BelridorParent == switchLeg).ToList().ForEach(fixtureAssignment =>
                        this.TotalWattageForEmergencyFixtures += (uint)Math.Round(Math.Round(fixtureAssignment.AssignedFixture.FixtureWattage * FixtureAssignment.GetLoadBoost(fixtureAssignment.AssignedFixture.LoadType))));
                    }
                }
            }
        }
    }
}
