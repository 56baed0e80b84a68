/*
 * Builds the text replacements and insertion points that place one lighting zone's label block on
 * a printed one-line page. FillTextReplacementContext is the entry point. It either fills the
 * dimming-load labels of a panel-schedule reference item and stops, or fills the zone, area,
 * fixture, load and remote-assignment labels from the decorated zone, using the static helpers
 * GetLoadName, GetQTYFixtureNameType and GetLoadTypeText. The isEmergency flag passes through all
 * three helpers, so the emergency and non-emergency halves of a mixed emergency switch leg get
 * separate labels. A remote zone's label gets an "{on page ZZ}" placeholder, which
 * AddAllDevicePageReferences later fills once the pages exist.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Zone Decorator. Decorates a one-line zone object.
    /// </summary>
    class ZoneDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Placeholder keys that appear in the label block text; AddTextReplacement swaps each key
        /// for the computed value.
        /// </summary>
        private const string ToDimmingLoads = "{To {xx} {Dimmed} Loads}";
        private const string Dimmed = "Dimmed";
        private const string xx = "{xx}";
        private const string PSText = "{PS Text}";
        private const string ZeroToTenLoadBlockName = "0-10V Load";
        private const string MixedFixtureType = "Mixed";
        private const string OnDevice = "on device ";
        public const string OnPageOne = "on page 01";
        public const string RemoteZone = "{Remote Zone Text}";
        private const string OverrideFixture = "Override Fixture";
        private const string UnspecifiedFixtureType = "Unspecified Fixture Type";

        public ZoneDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType) { }

        /// <summary>
        /// Always fills the non-emergency labels; callers that need the emergency half of a mixed
        /// emergency switch leg use the internal overload with true.
        /// </summary>
        public override void FillTextReplacementContext()
        {
            FillTextReplacementContext(false);
        }

        internal void FillTextReplacementContext(bool isEmergency = false)
        {
            // Panel-schedule reference items get only the dimming-load, panel-station and
            // switch-leg-count texts, and the early return at the end of this block skips all zone
            // handling.
            if (OneLineItemType.IsReferenceForLoadsToPanelSchedule())
            {
                var dimmerZone = this.GetObjectOfType<OneLineInformationItem>();

                // Determine type of dimmer zone and set appropriate context
                if (this.OneLineItemType == OneLineItemType.WiringControlNeutralizerDimmer)
                    AddTextReplacement(ToDimmingLoads, VisualIdManager.GetManager().GetString(I18NStringKey.ToDimmingLoads, ReportUtilities.ReportCultureInfo, VisualIdManager.GetManager().GetString(I18NStringKey.WIRING_CONTROL, ReportUtilities.ReportCultureInfo)));
                else if (this.OneLineItemType == OneLineItemType.ControlLinkNeutralizerDimmer)
                    AddTextReplacement(ToDimmingLoads, VisualIdManager.GetManager().GetString(I18NStringKey.ToDimmingLoads, ReportUtilities.ReportCultureInfo, VisualIdManager.GetManager().GetString(I18NStringKey.WIRING_CONTROL_WALL, ReportUtilities.ReportCultureInfo)));
                else
                    AddTextReplacement(ToDimmingLoads, VisualIdManager.GetManager().GetString(I18NStringKey.ToDimmingLoads, ReportUtilities.ReportCultureInfo, VisualIdManager.GetManager().GetString(I18NStringKey.ControlLinkTypes, ReportUtilities.ReportCultureInfo)));

                // Conditionally replace PanelStation text
                AddTextReplacement(PSText, VisualIdManager.GetManager().GetString(GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct() ? I18NStringKey.LVLoadControlRCP : I18NStringKey.PanelStation, ReportUtilities.ReportCultureInfo));
                // Requires the item's parent to be an IOneLinePanel; the "{xx}" key receives that
                // panel's switch leg count.
                AddTextReplacement(xx, ((IOneLinePanel)dimmerZone.Parent).SwitchLegsCount.ToString());

                return;
            }

            // Every label below reads from this zone, so the decorated object must expose
            // IOneLineZone from here on.
            var oneLineZone = this.GetObjectOfType<IOneLineZone>();
            AddTextReplacement("{inpv1}", oneLineZone.Voltage);

            //Remote zone
            if (oneLineZone.IsZoneRemotelyAssigned)
            {
                // The remote label names the zone as "AreaName - ZoneName", e.g. "Lobby -
                // Downlights".
                string remoteZone = string.Format("{0} - {1}", oneLineZone.AreaName, oneLineZone.ZoneName);
                string remotelyAssignedDevice = string.Empty;
                // The area text starts as the localized "scheduled" word and is replaced by the
                // assigned device's own area only when that device is an IOneLineDevice.
                string scheduledArea = VisualIdManager.GetManager().GetString(I18NStringKey.Scheduled, ReportUtilities.ReportCultureInfo);

                if (oneLineZone.ZonePhysicallyAssigneTo != null)
                {
                    remotelyAssignedDevice = oneLineZone.ZonePhysicallyAssigneTo.DisplayName;
                    // For a processor, the localized format combines the ballast loop index with
                    // the device name, so the label shows which loop carries the zone.
                    if (oneLineZone.ZonePhysicallyAssigneTo is OneLineProcessor)
                    {
                        //For processors, append ballast loop index.
                        remotelyAssignedDevice = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OneLine_Zone_Ballast_Processor, oneLineZone.BallastLoopIndex, remotelyAssignedDevice);
                    }

                    IOneLineDevice deviceBase = oneLineZone.ZonePhysicallyAssigneTo as IOneLineDevice;

                    if (deviceBase != null)
                        scheduledArea = deviceBase.AreaName;
                }
                else
                {
                    remotelyAssignedDevice = "unknown device";
                }

                // Exactly one remote text is chosen: the slider form with the area, the
                // page-reference form when a device is assigned, or the outside-system form when
                // nothing is assigned.
                if (IsConnectedToGrafikTSlider(oneLineZone))
                {
                    AddTextReplacement(RemoteZone, VisualIdManager.GetManager().GetString(I18NStringKey.ScheduledToGrafikT, ReportUtilities.ReportCultureInfo, remoteZone, remotelyAssignedDevice, scheduledArea));
                }
                else if (oneLineZone.ZonePhysicallyAssigneTo != null)
                {
                    // The page number is not known yet, so "{on page ZZ}" is left in the text;
                    // AddAllDevicePageReferences later adds a replacement for this same key.
                    AddTextReplacement(RemoteZone, VisualIdManager.GetManager().GetString(I18NStringKey.ScheduledInPageX, ReportUtilities.ReportCultureInfo, remoteZone, remotelyAssignedDevice, "{on page ZZ}"));
                }
                else
                {
                    // no assignment
                    AddTextReplacement(RemoteZone, VisualIdManager.GetManager().GetString(I18NStringKey.ScheduledOutsideSystem, ReportUtilities.ReportCultureInfo, remoteZone, remotelyAssignedDevice));
                }
            }
            else if (oneLineZone.IsDeviceZone)
            {
                // Devices
                var parameters = new List<OneLineItemDescriptionParameter>()
                {
                    new OneLineItemDescriptionParameter(oneLineZone.ZoneName),
                    new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.Zone, ReportUtilities.ReportCultureInfo))
                };
                // Device zones set "{Text}" here, but every path further down also sets "{Text}"
                // again for the same zone.
                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));
                AddTextReplacement("{HVAC}", VisualIdManager.GetManager().GetString(I18NStringKey.HVAC, ReportUtilities.ReportCultureInfo));
            }

            // Enclosures of the PRESETS_AVAC_DESIGN type show no zone sequence number; all other
            // parents show the formatted ZoneSequenceNumber.
            IOneLineESN esn = oneLineZone.Parent as IOneLineESN;
            if (esn != null && esn.ESNType == EnclosureDeviceType.PRESETS_AVAC_DESIGN)
            {
                AddTextReplacement("{X}", string.Empty);
            }
            else
            {
                AddTextReplacement("{X}", OneLineUtils.GetZoneSequenceNumberString(oneLineZone.ZoneSequenceNumber));
            }

            AddTextReplacement("{Area}", oneLineZone.AreaName);

            // The zone name may gain a switch-leg or load-count suffix, and the fixture and load
            // texts follow the same emergency split. All three are computed once and reused in the
            // "{Text}" description below.
            string zoneName = GetLoadName(oneLineZone, isEmergency);
            AddTextReplacement("{Zone}", zoneName, true);
            // The "Output {##}" label is overwritten with the area name rather than with an output
            // number.
            AddTextReplacement("Output {##}", oneLineZone.AreaName);

            string qtyFixtureName = GetQTYFixtureNameType(oneLineZone, isEmergency);
            string loadTypeValue = GetLoadTypeText(oneLineZone, isEmergency);
            AddTextReplacement("{Fixture}", qtyFixtureName, true);
            AddTextReplacement("{Load}", loadTypeValue, true);

            // Handle Receptacle Controller Assignments
            // 117222: Adding an extra label for the RCP Assigned physical receptacles. This will be dispalyed on the relay label under the zone area.
            if (oneLineZone is IOneLineTriacZone triacLoad
                && triacLoad.AssignedSwitchLeg != null
                && triacLoad.AssignedSwitchLeg.GetFixtureAssignments()
                    .Where(fa => fa.GetAssociatedReceptacleDevices().Any(rcsd => !rcsd.ModelInfo.ReceptacleInfo.IsReceptacleController)) is IEnumerable<FixtureAssignment> fixtureAssignments
                && fixtureAssignments.Count() > 0)
            {
                // Inside this branch, only LVReceptacle zones set "{Text}"; other load types that
                // reach here keep whatever "{Text}" was set earlier, because the general
                // description in the else below is never reached.
                if (oneLineZone.LoadType == LoadType.LVReceptacle)
                {
                    // A null parent or a parent that is not a control station device fails the
                    // pattern, so it falls through to the attached-device label.
                    if (oneLineZone.Parent as IOneLineControlStationDevice is IOneLineControlStationDevice IOCSDLoad
                        && IOCSDLoad.ControlStationDeviceType == ControlStationDeviceType.SphereRCP)
                    {
                        var description = string.Empty;
                        // The receptacle appearance is read only from the first associated
                        // receptacle of the first matching assignment.
                        var associatedReceptacle = fixtureAssignments.First().GetAssociatedReceptacleDevices().First();
                        if (associatedReceptacle.ModelInfo.ModelAppearance is ModelAppearanceType.ThirdPartyDownstreamReceptacles receptacleAppearance
                            && receptacleAppearance == ModelAppearanceType.ThirdPartyDownstreamReceptacles.Wiser)
                        {
                            // The third-party downstream receptacle appearance gets its own uplink
                            // text without a count.
                            description = VisualIdManager.GetManager().GetString(I18NStringKey.Text_UplinkWiser, ReportUtilities.ReportCultureInfo);
                        }
                        else
                        {
                            // Other receptacles get the uplink text with the number of matching
                            // fixture assignments, e.g. 2 when two assignments link to
                            // non-controller receptacles.
                            description = VisualIdManager.GetManager().GetString(I18NStringKey.Text_Uplink, ReportUtilities.ReportCultureInfo, fixtureAssignments.Count());
                        }
                        AddTextReplacement("{Text}", description);
                    }
                    else
                    {
                        //116076 Updating attached device label
                        var parameters = new List<OneLineItemDescriptionParameter>()
                        {
                        new OneLineItemDescriptionParameter(oneLineZone.AreaName),
                        new OneLineItemDescriptionParameter(zoneName),
                        new OneLineItemDescriptionParameter(oneLineZone.ModelNumber)
                        };
                        // The attached-device label lists area, zone name and model number,
                        // without load type or fixture text.
                        AddTextReplacement("{Text}", GenerateOneLineDescription(parameters), true);
                    }
                }
            }
            else
            {
                // The general description joins area, zone name, load type text, model number and
                // fixture text in that order.
                var parameters = new List<OneLineItemDescriptionParameter>()
                {
                    new OneLineItemDescriptionParameter(oneLineZone.AreaName),
                    new OneLineItemDescriptionParameter(zoneName),
                    new OneLineItemDescriptionParameter(loadTypeValue),
                    new OneLineItemDescriptionParameter(oneLineZone.ModelNumber),
                    new OneLineItemDescriptionParameter(qtyFixtureName)
                };

                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters), true);
            }
        }

        /// <summary>
        /// Gets the quantity text appended by fixture name or load type based on availability.
        /// </summary>
        /// <param name="oneLineZone">The One Line zone.</param>
        /// <returns>The quantity text appended by fixture name or load type based on availability.</returns>
        internal static string GetQTYFixtureNameType(IOneLineZone oneLineZone, bool isEmergency)
        {
            // Builds the fixture label as a name with a count, a localized count, a "multiple"
            // form or a white-tunable form, and returns empty when the wattage text equals the
            // localized "see fixture" text.
            var tempStr = string.Empty;

            I18NStringKey key = I18NStringKey.Fixture;
            uint fixtureQty = 0;
            string qtyFixtureName = string.Empty;
            string wattageText = String.Empty;

            // Only the first child switch leg decides whether the zone is a mixed emergency load
            // with an ELCD, and its numbers alone are used for the split.
            if (oneLineZone.ChildSwitchLegs.Any() && oneLineZone.ChildSwitchLegs.First().IsMixedEmergencyLoadWithELCD)
            {
                if (isEmergency)
                {
                    // The emergency half uses the emergency fixture count and wattage, e.g. 3 of
                    // 10 fixtures.
                    fixtureQty = oneLineZone.ChildSwitchLegs[0].NumberOfEmergencyFixtures;
                    wattageText = GetWattageString(oneLineZone.ChildSwitchLegs[0].TotalWattageForEmergencyFixtures);
                }
                else
                {
                    // The non-emergency half is the merged quantity minus the emergency count,
                    // e.g. 10 - 3 = 7 fixtures, and its wattage is the total minus the emergency
                    // wattage.
                    fixtureQty = oneLineZone.ChildSwitchLegs[0].MergedFixtureQuantity - oneLineZone.ChildSwitchLegs[0].NumberOfEmergencyFixtures;
                    wattageText = GetWattageString((oneLineZone.ChildSwitchLegs[0].TotalWattage - oneLineZone.ChildSwitchLegs[0].TotalWattageForEmergencyFixtures));
                }
            }
            else
            {
                // NumberOfFixtures is a string, so it must hold an unsigned integer for uint.Parse
                // to succeed.
                fixtureQty = uint.Parse(oneLineZone.NumberOfFixtures);
                wattageText = GetWattageString(oneLineZone.TotalWattage);
            }

            qtyFixtureName = oneLineZone.FixtureType;

            // A count above one selects the plural fixture key; 0 and 1 both use the singular.
            if (fixtureQty > 1)
            {
                key = I18NStringKey.FixtureS;
            }

            // A fixture type of "-" means no name is shown, only the localized count, e.g. the
            // plural fixture text with 7.
            if (qtyFixtureName == "-")
            {
                tempStr = VisualIdManager.GetManager().GetString(key, ReportUtilities.ReportCultureInfo, fixtureQty);
            }
            else if (qtyFixtureName == MixedFixtureType)
            {
                //108982 - The AHU Overlay may include multiple zones with "Mixed" fixture types. It's currently displaying the "(1)" in the overlay even
                //when the zone includes more than one "Mixed" fixture type.  Fix the display to read "Multiple, (x)" where (x) represent the actual count.  
                //This will only affect displays in the overlays.  Home and balance schedules will remain as they currently are.

                var availableFixtureNames = oneLineZone.ChildSwitchLegs.SelectMany(swlg => swlg.AssignedFixtureNames).Distinct();

                // Mixed with no assigned fixture names falls back to the zone's own fixture count.
                if (!availableFixtureNames.Any())
                {
                    tempStr = VisualIdManager.GetManager().GetString(I18NStringKey.MultipleNumber, fixtureQty.ToString());
                }
                else if (availableFixtureNames.Count() > 1)
                {
                    // Several distinct names show the sum of merged quantities over all switch
                    // legs, e.g. legs of 4 and 6 give 10.
                    tempStr = VisualIdManager.GetManager().GetString(I18NStringKey.MultipleNumber, oneLineZone.ChildSwitchLegs.Sum(swl => swl.MergedFixtureQuantity).ToString());
                }
                else
                {
                    // A single distinct name shows that name followed by the fixture count in
                    // parentheses.
                    tempStr = availableFixtureNames.FirstOrDefault() + " (" + fixtureQty.ToString() + ")";

                    if (!string.IsNullOrWhiteSpace(oneLineZone.AdditionalFixtureMapInfoForWhiteTuning))
                    {
                        //WhiteTunable Mixed Fixture Type.
                        tempStr = availableFixtureNames.FirstOrDefault() + " " + VisualIdManager.GetManager().GetString(I18NStringKey.WhiteTunable);
                    }
                }
            }
            else
            {
                // The override fixture type is printed as the unspecified fixture type text.
                if (qtyFixtureName.Equals(OverrideFixture))
                {
                    qtyFixtureName = UnspecifiedFixtureType;
                }

                tempStr = qtyFixtureName;

                // Group ballast zones show the bare fixture name; all others append the count,
                // e.g. "Downlight (7)".
                if (!(oneLineZone is OneLineGroupBallastZone))
                {
                    tempStr = qtyFixtureName + " (" + fixtureQty.ToString() + ")";
                }

                // White-tuning data replaces the count with the localized white-tunable suffix for
                // both group and non-group zones.
                if (!string.IsNullOrWhiteSpace(oneLineZone.AdditionalFixtureMapInfoForWhiteTuning))
                {
                    //WhiteTunable Non Mixed Fixture Type.
                    tempStr = qtyFixtureName + " " + VisualIdManager.GetManager().GetString(I18NStringKey.WhiteTunable);
                }
            }

            // This check runs last, so a "see fixture" wattage clears every form built above.
            if (wattageText == VisualIdManager.GetManager().GetString(I18NStringKey.SeeFixture, ReportUtilities.ReportCultureInfo))
            {
                tempStr = string.Empty;
            }

            return tempStr;
        }

        /// <summary>
        /// Gets the load type text.
        /// </summary>
        /// <param name="oneLineZone">The One Line zone.</param>
        /// <returns>The load type text.</returns>
        internal static string GetLoadTypeText(IOneLineZone oneLineZone, bool isEmergency = false)
        {
            // Produces "wattage + load type" through the LoadTLoadTypeFormat string. T-series
            // loads use the T-unit text instead of a load type, a wiring control type overrides
            // the load type, and LVReceptacle or CCO loads show the load type alone.
            string tempStr = string.Empty;
            // The zone's total wattage is the default; the mixed emergency split below replaces it
            // using only the first switch leg, as in GetQTYFixtureNameType.
            string wattageText = GetWattageString(oneLineZone.TotalWattage);

            if (oneLineZone.ChildSwitchLegs.Any() && oneLineZone.ChildSwitchLegs.First().IsMixedEmergencyLoadWithELCD)
            {
                if (isEmergency)
                {
                    wattageText = GetWattageString(oneLineZone.ChildSwitchLegs[0].TotalWattageForEmergencyFixtures);
                }
                else
                {
                    wattageText = GetWattageString(oneLineZone.ChildSwitchLegs[0].TotalWattage - oneLineZone.ChildSwitchLegs[0].TotalWattageForEmergencyFixtures);
                }
            }

            string wattageLoadType = string.Empty;

            // CCO load types take their localized enum attribute text; every other load type goes
            // through GetLoadTypeValue for abbreviations and the mixed or white-tunable forms.
            wattageLoadType = oneLineZone.LoadType.IsCCOLoadType() ? oneLineZone.LoadType.GetValueString(typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo) : GetLoadTypeValue(oneLineZone);

            if (oneLineZone.LoadType.IsTSeries())
            {
                tempStr = VisualIdManager.GetManager().GetString(I18NStringKey.TUnit, ReportUtilities.ReportCultureInfo);

                tempStr = VisualIdManager.GetManager().GetString(I18NStringKey.LoadTLoadTypeFormat, ReportUtilities.ReportCultureInfo, wattageText, tempStr);
            }
            else
            {
                tempStr = VisualIdManager.GetManager().GetString(I18NStringKey.LoadTLoadTypeFormat, ReportUtilities.ReportCultureInfo, wattageText, wattageLoadType);
                // When a wiring control type is set, its localized name replaces the load type
                // text, but the wattage stays.
                if (oneLineZone.WiringControlType != WiringControlType.None)
                {
                    tempStr = VisualIdManager.GetManager().GetString(I18NStringKey.LoadTLoadTypeFormat, ReportUtilities.ReportCultureInfo, wattageText, oneLineZone.WiringControlType.GetValueString(ReportUtilities.ReportCultureInfo));
                }

                // Checked after the wiring control override, so LVReceptacle and CCO zones always
                // end up with the load type text alone, with no wattage.
                if (oneLineZone.LoadType == LoadType.LVReceptacle || oneLineZone.LoadType.IsCCOLoadType())
                {
                    tempStr = wattageLoadType;
                }
            }

            return tempStr;
        }

        /// <summary>
        /// Returns the zone name, adding a suffix only when the zone is an emergency split or when
        /// its own fixture count differs from the total in the zone.
        /// </summary>
        internal static string GetLoadName(IOneLineZone oneLineZone, bool isEmergency = false)
        {
            var zoneName = oneLineZone.ZoneName;

            if (oneLineZone.ChildSwitchLegs.Count() > 0 && oneLineZone.ChildSwitchLegs.First().IsMixedEmergencyLoadWithELCD)
            {
                if (isEmergency)
                {
                    uint fixtureQty = oneLineZone.ChildSwitchLegs[0].NumberOfEmergencyFixtures;
                    I18NStringKey key = I18NStringKey.Fixture;

                    if (fixtureQty > 1)
                    {
                        key = I18NStringKey.FixtureS;
                    }

                    // The emergency label is the zone name, then the first switch leg's display
                    // name, then the localized emergency fixture count, each in parentheses.
                    zoneName = zoneName + " (" + oneLineZone.ChildSwitchLegs[0].DisplayName + ") (" + VisualIdManager.GetManager().GetString(key, ReportUtilities.ReportCultureInfo, fixtureQty) + ")";
                }
                else
                {
                    // Uses the same non-emergency count as GetQTYFixtureNameType, e.g. 10 merged
                    // minus 3 emergency gives 7.
                    uint fixtureQty = oneLineZone.ChildSwitchLegs[0].MergedFixtureQuantity - oneLineZone.ChildSwitchLegs[0].NumberOfEmergencyFixtures;
                    I18NStringKey key = I18NStringKey.Fixture;

                    if (fixtureQty > 1)
                    {
                        key = I18NStringKey.FixtureS;
                    }

                    zoneName = zoneName + " (" + oneLineZone.ChildSwitchLegs[0].DisplayName + ") (" + VisualIdManager.GetManager().GetString(key, ReportUtilities.ReportCultureInfo, fixtureQty) + ")";
                }
            }
            else if (oneLineZone.NumberOfFixtures != Convert.ToString(oneLineZone.TotalFixturesInZone))
            {
                if (oneLineZone is IOneLineTriacZone)
                {
                    IOneLineTriacZone triacZone = (IOneLineTriacZone)oneLineZone;
                    // A triac zone names its assigned switch leg, or keeps the plain zone name
                    // when none is assigned.
                    zoneName = triacZone.AssignedSwitchLeg != null ? oneLineZone.ZoneName + " (" + triacZone.AssignedSwitchLeg.Name + ")" : oneLineZone.ZoneName;
                }
                else if (oneLineZone.ChildSwitchLegs.Any())
                {
                    // One child switch leg is named by its display name; several are shown as a
                    // count with the localized "loads" word, e.g. "(3 loads)".
                    if (oneLineZone.ChildSwitchLegs.Count == 1)
                    {
                        zoneName = oneLineZone.ZoneName + " (" + oneLineZone.ChildSwitchLegs[0].DisplayName + ")";
                    }
                    else
                    {
                        zoneName = oneLineZone.ZoneName + " (" + oneLineZone.ChildSwitchLegs.Count + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Loads, ReportUtilities.ReportCultureInfo) + ")";
                    }
                }
                else
                {
                    // With no child switch legs, the zone's own fixture count is shown with the
                    // localized "loads" word.
                    zoneName = oneLineZone.ZoneName + " (" + oneLineZone.NumberOfFixtures + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Loads, ReportUtilities.ReportCultureInfo) + ")";
                }
            }

            return zoneName;
        }

        /// <summary>
        /// Determine if a control station is connected to a Grafik T shade
        /// </summary>
        /// <param name="zone"></param>
        /// <returns>True if the control station is connected to a shade,
        /// False otherwise</returns>
        private bool IsConnectedToGrafikTSlider(IOneLineZone zone)
        {
            // The result is false unless the zone's parent is a control station device; the device
            // type is then read through the decorator's own Parent.
            bool isConnectedToSlider = false;
            if (zone.Parent != null && zone.Parent is IOneLineControlStationDevice)
            {
                isConnectedToSlider = ((this.Parent as OneLineControlStationDevice).ControlStationDeviceType == ControlStationDeviceType.ShadeGrafikTranslatedGlassSlider);
            }
            return isConnectedToSlider;
        }

        /// <summary>
        /// Gets the friendly value of the load type.
        /// </summary>
        /// <param name="oneLineZone">The one line zone.</param>
        /// <returns>The friendly value of the load type.</returns>
        private static string GetLoadTypeValue(IOneLineZone oneLineZone)
        {
            // Starts from the load type abbreviation; a mixed zone replaces it, and a
            // white-tunable intensity fixture appends to it.
            string tempStr = oneLineZone.LoadType.Abreviation();


            if (oneLineZone.IsMixed)
            {
                // The distinct fixture names across all child switch legs decide the mixed text:
                // more than one gives the localized "multiple fixture types" text, and exactly one
                // gives that name.
                var names = oneLineZone.ChildSwitchLegs.SelectMany(swlg => swlg.AssignedFixtureNames).Distinct();
                if (names.Count() > 1)
                {
                    tempStr = string.Format("{0} {1}", VisualIdManager.GetManager().GetString(I18NStringKey.MultipleFixture, ReportUtilities.ReportCultureInfo), VisualIdManager.GetManager().GetString(I18NStringKey.Type_S, ReportUtilities.ReportCultureInfo));
                }
                else
                {
                    // FirstOrDefault yields null when no switch leg has assigned fixture names.
                    tempStr = names.FirstOrDefault();
                }
            }
            else if (oneLineZone.IsWhiteTunableIntensityFixture)
            {
                // Appends the localized intensity-with-Kelvin text, with the Kelvin symbol passed
                // in as its argument.
                tempStr = tempStr + " " + VisualIdManager.GetManager().GetString(I18NStringKey.IntensityParensKelvin, ReportUtilities.ReportCultureInfo, VisualIdManager.GetManager().GetString(I18NStringKey.KelvinSymbol, ReportUtilities.ReportCultureInfo));
            }

            return tempStr;
        }

        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // The zone can be null here; every use below checks for that, so a non-zone item still
            // gets the default offsets.
            var objectToDecorate = this.GetObjectOfType<IOneLineZone>();
            // A zone with a switch leg that is assigned on DVTV and has an ELCD uses a fixed 0.1
            // vertical offset; all others use the standard load insertion Y.
            var heightOffset = objectToDecorate != null &&
                objectToDecorate.ChildSwitchLegs.Any(swl => swl.IsAssignedOnDVTV && swl.OneLineELCD != null) ?
                        0.1 : OneLineDrawingConstants.LoadInsertionPointY;

            // D-size pages shift HVAC loads by their own X offset and move down by subtracting the
            // height offset. Other page sizes always add the standard load X and Y offsets.
            if (PageSizeType == PageSizeType.D)
            {
                bottmLeftCornerOfCell.X += objectToDecorate != null && objectToDecorate.LoadType == LoadType.HVAC ?
                    OneLineDrawingConstants.HVACLoadInsertionPointX : OneLineDrawingConstants.LoadInsertionPointX;

                bottmLeftCornerOfCell.Y -= heightOffset;
                // Point is a value type, so the adjusted copy returned by
                // SetInsertionPointWithOffset must be assigned back to take effect.
                bottmLeftCornerOfCell = SetInsertionPointWithOffset(bottmLeftCornerOfCell);
            }
            else
            {
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointY;
            }

            InsertionPoint = PageSizeType == PageSizeType.D ? bottmLeftCornerOfCell : SetInsertionPointWithOffset(bottmLeftCornerOfCell);

            // The page number is stored with the insertion point so the label can be matched to
            // its page later.
            PageNumber = pageNumber;
        }

        private Point SetInsertionPointWithOffset(Point bottmLeftCornerOfCell)
        {
            // Adds the container's height offset only when the zone's parent is a OneLineDevice
            // that is part of a container with a nonzero offset; otherwise the point comes back
            // unchanged.
            var oneLineZone = this.GetObjectToDecorateOfType<IOneLineZone>();
            if (oneLineZone != null)
            {
                var objectToDecorate = oneLineZone.Parent as OneLineDevice;
                if (objectToDecorate != null && objectToDecorate.OneLineItemContainerData != null
                        && objectToDecorate.OneLineItemContainerData.IsPartOfContainer
                        && objectToDecorate.OneLineItemContainerData.HeightOffsetForContainer != 0.0)
                    bottmLeftCornerOfCell.Y += objectToDecorate.OneLineItemContainerData.HeightOffsetForContainer;
            }

            return bottmLeftCornerOfCell;
        }

        /// <summary>
        /// Adds the page reference of the device the zone is remotely assigned to into the TextReplacementContext.
        /// </summary>
        /// <param name="pageCollection"> A collection of all the current pages. </param>
        public override void AddAllDevicePageReferences(IList<IPage> pageCollection, PageSizeType pageSizeType)
        {
            // Requires the decorated object to be a OneLineZoneBase, since the result is
            // dereferenced without a null check. Only remotely assigned zones with a known device
            // get a page reference.
            OneLineZoneBase oneLineZone = this.ObjToDecorate as OneLineZoneBase;
            if (oneLineZone.IsZoneRemotelyAssigned && oneLineZone.ZonePhysicallyAssigneTo != null)
            {
                if (pageSizeType == PageSizeType.D)
                {
                    // On D-size pages the first page whose grid contains the device's ID wins.
                    // First throws when no page contains it, so the device must be placed before
                    // this runs.
                    var pageReference = pageCollection.First(page => page.AllGridContents.Any(gridContent => gridContent != null && gridContent.Items.Any(gridItem => gridItem.ID == oneLineZone.ZonePhysicallyAssigneTo.ID)));
                    AddTextReplacement("{on page ZZ}", "on page " + pageReference.PageNumber.ToString());
                }
                else
                {
                    // Other page sizes walk every section, column and row. Every match replaces
                    // the previous one, so the last page that contains the device decides the
                    // number.
                    foreach (var currentPage in pageCollection)
                    {
                        foreach (KeyValuePair<int, PageSection> sectionpair in currentPage.Sections)
                        {
                            foreach (Column column in sectionpair.Value.Columns)
                            {
                                for (int Row = 0; Row < column.RowCount; Row++)
                                {
                                    List<PhysicalPositionAwareDecorator> CellContents = column.GetColumnContent(Row);
                                    if (CellContents != null)
                                    {
                                        // Each cell entry is cast to OneLineItemDecorator by the
                                        // foreach, so cells must hold only that decorator type.
                                        foreach (OneLineItemDecorator ChildItem in CellContents)
                                        {
                                            if (oneLineZone.ZonePhysicallyAssigneTo.ID == ChildItem.ID)
                                            {
                                                var pageReference = currentPage;
                                                AddTextReplacement("{on page ZZ}", "on page " + pageReference.PageNumber.ToString());
                                            }

                                        }
                                    }
                                }
                            }
                        }

                    }
                }

            }
        }
    }
}
