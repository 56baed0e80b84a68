/*
 * Provides the switched-load behaviour of the partial SwitchLeg class. This covers checks for
 * daylighting and sensor links, and sharing one feed across sibling switch leg controllers on a
 * device. It also sets high and low ends, converts them from processor percentages, applies
 * emergency and manual override defaults from project preferences, and selects a ballast
 * interface. The feed helpers climb from ZonableControllerAssignedTo to its parent device, and
 * that device chooses which controllers must share a feed. Ballast interface choice first reuses
 * an interface already held by a linked leg in the zone, then falls back to zone results and
 * finally to this leg's own filtered results. Preference initialization sets SuppressEvent around
 * its property writes and clears it at the end. Graphical and connection requests are passed on to
 * the fixture assignments and a connection provider.
 */
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Compiler;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using I18N = Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a Schema SwitchLeg entity.
    /// </summary>
    public partial class SwitchLeg
    {
        /// <summary>
        /// Indicates whether this instance supports daylighting
        /// </summary>
        /// <returns>true if daylighting is supported, false otherwise</returns>
        public bool SupportsDaylighting()
        {
            // All four conditions must hold: a lighting control type, a load type that supports
            // daylighting, not a stairwell load, and no LedLimelight fixture assigned. If any one
            // fails, the method falls through to false.
            if ((ControlType.IsLightingControlType()) &&
                (LoadType.SupportsDaylighting()) && !IsStairwellLoad && !IsLimelightLoad())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns Associated Link
        /// </summary>
        /// <returns>If Non Dimming Switch Leg is assigned to Link, when there Register or Photo Sensor returns Link
        /// Otherwise Returns Null
        /// </returns>
        public Link GetAssociatedLink()
        {
            // Only the first link the leg is assigned to is considered. If that link does not
            // support sensor link association, the result is null, even when a later link would
            // qualify.
            var link = GetLinksAssignedTo().FirstOrDefault();
            // With no link, the null-conditional gives null, which is not equal to true, so null
            // is returned.
            return link?.SupportsSensorLinkAssociation() == true ? link : null;
        }
        /// <summary>
        /// True as soon as any observable fixture assignment points at a fixture whose object type
        /// is LedLimelight. An empty assignment list gives false.
        /// </summary>
        internal bool IsLimelightLoad()
        {
            return ObservableFixtureAssignments.Any(fa => fa.AssignedFixture.ObjectType == ObjectType.LedLimelight);
        }
        /// <summary>
        /// Updates feed of all other switched legs in the same cluster assigned to the same device.
        /// </summary>
        /// <param name="value">value is new feed selected.</param>
        internal void UpdateFeedForAllSWLCAssignedToDevice(string value)
        {
            List<SwitchLegController> switchLegControllers = null;

            // A leg with no zonable controller has no device to share a feed with, so no feed is
            // changed.
            if (ZonableControllerAssignedTo == null)
            {
                return;
            }

            // The parent device decides which controllers must carry the same feed. A null list
            // means the controller's parent is not a DomainDeviceBase, and the loop is skipped.
            switchLegControllers = GetSwitchLegControllersForWhichSameFeedIsRequired();
            if (switchLegControllers != null)
            {
                foreach (SwitchLegController swtLegController in switchLegControllers)
                {
                    // Controllers with no switch leg, and legs whose feed circuit rules do not
                    // apply, keep their feed. This leg is not excluded here, so it is also written
                    // if its own controller is in the list.
                    if ((swtLegController.AssignedSwitchLeg != null) &&
                        (swtLegController.AssignedSwitchLeg.AreFeedCircuitRulesApplicable))
                    {
                        swtLegController.AssignedSwitchLeg.Feed = value;
                    }
                }
            }
        }

        /// <summary>
        /// Get list of the SwitchLegController for which rules needs to applied to update feed.
        /// </summary>
        /// <returns>
        /// list of SwitchLegController.
        /// null if device is not child of Ethernet/Radio RA3 controller.
        /// </returns>
        private List<SwitchLegController> GetSwitchLegControllersForWhichSameFeedIsRequired()
        {
            List<SwitchLegController> switchLegControllers = null;
            // Both a missing controller and a parent that is not a DomainDeviceBase leave the list
            // null.
            DomainDeviceBase device = ZonableControllerAssignedTo?.BelridorParent as DomainDeviceBase;

            if (device != null)
            {
                switchLegControllers = device.GetSwitchLegControllersForWhichSameFeedIsRequired();
            }

            return switchLegControllers;
        }

        /// <summary>
        /// Sets the HighEnd And Low End Values Of Switched Leg on Project Load
        /// </summary>
        /// <remarks>
        /// Sets the LowEnd First only when New High End If Less than the Existing Low End Value.
        /// </remarks>
        /// <param name="newHighEnd">High End Value to set</param>
        /// <param name="newLowEnd">Low End Value to set</param>
        public void SetHighEndAndLowEndValues(ushort newHighEnd, ushort newLowEnd)
        {
            // The order of the two writes depends on the current LowEnd. Example: LowEnd is 30,
            // new high is 20, new low is 10. Since 20 <= 30, LowEnd becomes 10 before HighEnd
            // drops to 20, so the pair never holds high 20 with low 30. With a new high of 80,
            // HighEnd is raised first and LowEnd is set afterwards. A new high equal to LowEnd
            // also takes the low-first path.
            if (newHighEnd <= LowEnd)
            {
                SetLowEnd(newLowEnd);
                HighEnd = newHighEnd;
            }
            else
            {
                HighEnd = newHighEnd;
                SetLowEnd(newLowEnd);
            }
        }

        /// <summary>
        /// Gets feed value from switch legs which are not supporting emulated zone(direct connect mode for designer PRO).
        /// </summary>
        /// <returns>feed </returns>
        private string GetFeedValueFromNonSmartSwitchLegsAssignedToDevice()
        {
            // Starts from this leg's own feed, which is returned unchanged when no other
            // qualifying leg is found.
            string feed = Feed;
            List<SwitchLegController> switchLegControllers = GetSwitchLegControllersForWhichSameFeedIsRequired();

            if (switchLegControllers != null)
            {
                foreach (SwitchLegController swtLegController in switchLegControllers)
                {
                    var device = swtLegController.BelridorParent as DomainDeviceBase;
                    // The first other leg that has applicable feed rules, on a device that does
                    // not report SupportsLoadsOfSameVoltage, supplies the feed. The loop stops at
                    // that match, so list order decides which feed wins.
                    if ((swtLegController.AssignedSwitchLeg != null) &&
                        (swtLegController.AssignedSwitchLeg.AreFeedCircuitRulesApplicable) &&
                        (swtLegController.AssignedSwitchLeg != this) &&
                        !device.SupportsLoadsOfSameVoltage())
                    {
                        feed = swtLegController.AssignedSwitchLeg.Feed;
                        break;
                    }
                }
            }

            return feed;
        }

        /// <summary>
        /// Update Default Fixture Assignment Data
        /// </summary>
        public void UpdateDefaultFixtureAssignmentData()
        {
            // Only the graphical fixture assignment whose drawing data, read as SinglePointData,
            // is flagged as the connection representative gets its default data refreshed. Other
            // assignments are left alone.
            var gfa = GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().
                FirstOrDefault(gfa => ((SinglePointData)gfa.DrawingData).IsConnectionRepresentative);

            if (gfa != null)
            {
                gfa.UpdateDefaultFixtureAssignmentData();
            }
        }

        /// <summary>
        /// Converts the processor-level high end percentage into this leg's value range. It passes
        /// the high and low end bounds and the allowable limits to the compiler Utilities
        /// conversion.
        /// </summary>
        internal void EvaluateHighEndOfSwitchlegFromProcessorLevel()
        {
            HighEnd = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertPercentToValue(MinValueOfHighEnd(), MaxValueOfLowEnd(),
                                                      Processor_High_End, MinAllowableLowEnd(), MaxAllowableHighEnd());
        }

        /// <summary>
        /// Uses the same bound arguments as the high end conversion, so both ends are mapped onto
        /// one scale and only the input percentage differs.
        /// </summary>
        internal void EvaluateLowEndOfSwitchlegFromProcessorLevel()
        {
            LowEnd = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertPercentToValue(MinValueOfHighEnd(), MaxValueOfLowEnd(),
                                                     Processor_Low_End, MinAllowableLowEnd(), MaxAllowableHighEnd());
        }

        #region DaylightAssociationWOScheme

        /// <summary>
        /// Every daylight property change is relayed and marks the leg dirty.
        /// </summary>
        private void DaylightValueObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChangeAndMarkDirty(e.PropertyName);
            // A gain group change also redraws every assigned graphical object.
            if (e.PropertyName == nameof(GainGroupAssignedTo))
            {
                UpdateGraphicalObjectData();
            }
            else if (e.PropertyName == nameof(DaylightingDesignType))
            {
                // A design type change is pushed up to the parent area along with this leg, so the
                // area can react across its legs.
                ParentArea.UpdateDaylightingDesignType(this);
            }
        }

        #endregion

        /// <summary>
        /// Gets the ballast interface results, verifying the wattage.
        /// </summary>
        /// <returns>The ballast interface results.</returns>
        public ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults()
        {
            // The public entry point always verifies wattage. The internal overload with false
            // lists interfaces without applying power limits or quantity calculation.
            return GetBallastInterfaceResults(true);
        }

        /// <summary>
        /// Gets the ModelInfo object associated to BallastInterfaceResults
        /// </summary>
        public ReadOnlyCollection<ModelInfo> BallastInterfaceResults
        {
            get
            {
                // Projects each result to its interface ModelInfo, keeping result order. A fresh
                // collection is built on every get, and the results are recomputed each time.
                return new ReadOnlyCollection<ModelInfo>((from interfaceModelInfo in GetBallastInterfaceResults()
                                                          select interfaceModelInfo.LoadInterfaceModelInfo).ToList());
            }
        }

        internal ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(bool verifyWattage)
        {
             List<BallastInterfaceResult> ballastInterfaceResult = new List<BallastInterfaceResult>();
             // Load types that do not support ballast interfaces for the configured product type
             // get an empty collection, not null.
             if (!LoadType.SupportsBallastInterfaces(GulliverConfiguration.Instance.ProductType))
             {
                 return ballastInterfaceResult.AsReadOnly();
             }
             Project project = Project.Fetch();

             IEnumerable<FixtureAssignment> whereClauseEval = from fa in ChildFixtureAssignments
                                                              where fa.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting()
                                                              select fa;
             // All lighting fixtures on this leg must share one ballast info. Two or more distinct
             // values raise an exception with a localized message. When there are no lighting
             // fixtures, the check is skipped.
             if (whereClauseEval.Any())
             {
                 if ((from fa in whereClauseEval
                      select fa.AssignedFixture.BallastInfo).Distinct().Count() != 0x01)
                 {
                     throw new NotImplementedException(I18N.BelridorI18NReader.GetReader().GetInstance().GetExceptionString((I18N.I18NStringKey)ExceptionNumberLookup.FIXTURE_BALLAST_INTERFACE_SAME_VALIDATE_ERROR));
                 } 
             }
             // The first child fixture assignment stands for the whole leg. The other assignments
             // only took part in the uniformity check above.
             Fixture fixtureInfo = ChildFixtureAssignments[0x00].AssignedFixture;
             if ((fixtureInfo.CurrentLoadTypePropertiesType.IsLighting()) && (fixtureInfo.LoadType.SupportsBallastInterfaces()))
             {
                 // A user-defined fixture with its own ballast interface yields a single result,
                 // using that interface and the total fixture quantity, flagged true. The catalog
                 // interface list is not consulted in that case.
                 if (fixtureInfo.IsUserDefined && fixtureInfo.BallastInterface != null)
                 {
                     ballastInterfaceResult.Add(new BallastInterfaceResult(fixtureInfo.BallastInterface, Convert.ToInt32(TotalFixtureQuantity), true));
                 }
                 else if (fixtureInfo.BallastInfo != null)
                 {
                     foreach (BallastInterfaceInfo bInfo in fixtureInfo.BallastInfo.BallastInfo.BallastInterfaceInfoList)
                     {
                         // Power limits and the driver count are looked up for this leg's voltage
                         // in watts. Any of them may be null.
                         double? maxPower = bInfo.InterfaceModelInfo.GetMaximumPowerFromPowerLookupInfo(Voltage, PowerUnitType.Watts);
                         double? minPower = bInfo.InterfaceModelInfo.GetMinimumPower(Voltage, PowerUnitType.Watts);
                         // maxWattage is the largest total wattage of any single fixture
                         // assignment, not the sum across assignments.
                         uint maxWattage = this.GetFixtureAssignments().Max(fa => fa.TotalWattage);
                         double? maxDrivers = bInfo.InterfaceModelInfo.GetMaximumDrivers(Voltage, fixtureInfo.BallastInfo);
                         // With verification on, an interface is skipped unless the largest
                         // assignment fits under its maximum power. A null maximum makes the
                         // lifted comparison false, so that interface is skipped too. Example:
                         // assignments of 150 W and 400 W against a 300 W maximum gives 400 <=
                         // 300, which fails, so the interface is skipped.
                         if (verifyWattage && !(maxWattage <= maxPower))
                         {
                             continue;
                         }
                         // Only models allowed for the user channel and passing the project's
                         // model filter become results.
                         if (ProductInfoHelper.IsModelInfoAllowedForUserChannel(bInfo.InterfaceModelInfo) && project.IsModelFiltered(bInfo.InterfaceModelInfo))
                         {
                             // The minimum power test uses the leg's total wattage and is skipped
                             // when the largest assignment is 0 W. A null minimum makes the test
                             // fail and drops the interface.
                             if (verifyWattage && (maxWattage != 0))
                             {
                                 if (!(TotalWattage >= minPower))
                                 {
                                     continue;
                                 }
                             }
                             // Without verification each interface counts as a single unit.
                             var numberofBallastInterfaces = 1;
                             if (verifyWattage)
                             {
                                 // With verification, the data manager works out how many
                                 // junction-box interfaces the total wattage and fixture count
                                 // need, given the interface's maximum power and driver count.
                                 numberofBallastInterfaces = CoreInfrastructure.Singleton<BallastInterfaceDataManager>.Instance.CalculateNumberOfJunctionBoxBallastInterfacesRequired(TotalWattage, TotalFixtureQuantity, maxPower, maxDrivers);
                             }
                             ballastInterfaceResult.Add(new BallastInterfaceResult(bInfo.InterfaceModelInfo, numberofBallastInterfaces, false));
                         }
                     }
                 }
             }
             if (ballastInterfaceResult != null)
             {
                 // Only results needing exactly one interface are returned. Example: a catalog
                 // interface that needs 2 units is filtered out, and a user-defined result
                 // survives only when TotalFixtureQuantity converts to 1.
                 return ballastInterfaceResult.Where(result => result.LoadInterfaceQuantity == 1).ToList().AsReadOnly();
             }
             return null;
        }

        private ModelInfo GetDefaultBallastInterface(Link ecoLink)
        {
            List<BallastInterfaceResult> bResults = new List<BallastInterfaceResult>();
            if (AssociatedZone != null)
            {
                // Zone-level results for the given link come first when the leg belongs to a zone.
                bResults = AssociatedZone.GetBallastInterfaceResults(AssociatedZone, ecoLink).ToList();
            }
            // When the zone offers results and has more than one switch leg, the interface already
            // held by the first linked leg is reused, provided the zone results still include it.
            // This keeps legs in one zone on the same interface.
            if (bResults.Count > 0 && AssociatedZone != null && AssociatedZone.GetAssignedSwitchLegs().Count() > 1)
            {
                ModelInfo alreadyAssignedBallastInterface = null;
                var assignedSwitchLeg = AssociatedZone.GetAssignedSwitchLegs().FirstOrDefault(swl => swl.IsAssignedToLink);
                if (assignedSwitchLeg != null)
                {
                    // A user-defined fixture's own interface takes precedence over the linked
                    // leg's BallastInterface.
                    FixtureAssignment uFixture = assignedSwitchLeg.ObservableFixtureAssignments.FirstOrDefault(fa => fa.AssignedFixture.IsUserDefined && fa.AssignedFixture.BallastInterface != null);
                    if (uFixture != null)
                    {
                        alreadyAssignedBallastInterface = uFixture.AssignedFixture.BallastInterface;
                    }
                    else if (assignedSwitchLeg.BallastInterface != null)
                    {
                        alreadyAssignedBallastInterface = assignedSwitchLeg.BallastInterface;
                    }
                }
                if (alreadyAssignedBallastInterface != null && bResults.Any(ballast => ballast.LoadInterfaceModelInfo.Equals(alreadyAssignedBallastInterface)))
                {
                    return alreadyAssignedBallastInterface;
                }
            }

            // Without zone results, this leg's own wattage-verified results are used. A demo
            // project that gets none retries without verification.
            if (bResults.Count == 0)
            {
                bResults = GetBallastInterfaceResults().ToList();
                if (!bResults.Any() && Project.Fetch().IsDemoProject)
                {
                    bResults = GetBallastInterfaceResults(false).ToList();
                }
            }

            // Interfaces whose enclosure is not fixture-mounted are preferred. Otherwise the first
            // result in list order is taken.
            BallastInterfaceResult bInterface = bResults.FirstOrDefault(bi => bi.LoadInterfaceModelInfo.EnclosureDeviceInfo.IsFixtureMount == false);
            if (bInterface != null)
            {
                return bInterface.LoadInterfaceModelInfo;
            }
            return bResults.FirstOrDefault()?.LoadInterfaceModelInfo;
        }

        /// <summary>
        /// Set the preference values of Manual Override Level, Low End, High End, CompensationAlgorithm based on the preference value
        /// </summary>
        private void InitializeDefaultValuesFromPreference(bool suppressEvent, Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType oldLoadType)
        {
            // Preference types come from the current LoadType. oldLoadType is used only to decide
            // whether emergency defaults are applied again.
            var domainPreferenceTypes = LoadType.GetPreferences();

            // SuppressEvent holds the passed value during the writes below and is reset to false
            // at the end, whatever value was passed.
            SuppressEvent = suppressEvent;

            ManualOverrideLevel = GetManualOverrideLevelPreferenceValue();

            // Emergency defaults always apply for QuantumResi or RadioRa3 products. Otherwise they
            // are skipped when the old and new load types both support emergency mode, or both
            // support emergency only with an emergency controller. Example: moving between two
            // types that both support emergency mode keeps the existing emergency settings.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                ||
                ((!oldLoadType.SupportsEmergencyMode() || !LoadType.SupportsEmergencyMode())
                && (!oldLoadType.SupportsEmergencyOnlyWithEmergencyController() || !LoadType.SupportsEmergencyOnlyWithEmergencyController())))
            {
                PreferenceDomainObjectBase emergencyLevelSwitchPreference = GetProjectPreference(domainPreferenceTypes.EmergencyLevelSwitchPreference);
                if (emergencyLevelSwitchPreference != null)
                {
                    // The preference string is parsed as a LevelValuesForSwitchedLoadEmergency
                    // name or number, and its integer value becomes the preset level. A negative
                    // value selects Normal mode; zero or above selects Emergency mode, written
                    // through SetPropertyInternal.
                    int levelValue =
                        (int)
                            (LevelValuesForSwitchedLoadEmergency)
                                Enum.Parse(typeof(LevelValuesForSwitchedLoadEmergency),
                                    emergencyLevelSwitchPreference.PreferenceValue.ToString());
                    SetPropertyInternal(nameof(EmergencyModeType), levelValue >= 0 ?
                                                                                            EmergencyModeType.Emergency :
                                                                                            EmergencyModeType.Normal);
                    if (EmergencyModePresetAssignment != null)
                        EmergencyModePresetAssignment.SetAssignmentCommandParameter(EmergencyModePresetAssignment.LevelParameter.ParameterType, levelValue);
                }
                // The per-load-type default preference, when present, overrides the mode and level
                // set above. A value of -2 becomes level 0xFF00 with Emergency mode. A value of -1
                // selects Normal mode and passes -1 on as the level. Any other value selects
                // Emergency mode and is used as the level directly.
                int? emergencyLevelFromPreferences = GetEmergencyLevelFromPreferences(LoadType);
                if (emergencyLevelFromPreferences.HasValue)
                {
                    switch (emergencyLevelFromPreferences.Value)
                    {
                        case -2: 
                            emergencyLevelFromPreferences = 0xFF00;
                            EmergencyModeType = EmergencyModeType.Emergency;
                            break;
                        case -1:
                            EmergencyModeType = EmergencyModeType.Normal;
                            break;
                        default:
                            EmergencyModeType = EmergencyModeType.Emergency;
                            break;
                    }
                    if (EmergencyModePresetAssignment != null)
                        EmergencyModePresetAssignment.SetAssignmentCommandParameter(EmergencyModePresetAssignment.LevelParameter.ParameterType, emergencyLevelFromPreferences.Value);
                }
            }
            // The high end is written before the low end. Each value is parsed with ushort.Parse,
            // which throws on text that is not a valid ushort.
            PreferenceDomainObjectBase highEndPreference = GetProjectPreference(domainPreferenceTypes.HighEndPreference);
            if (highEndPreference != null)
            {
                HighEnd = ushort.Parse(highEndPreference.PreferenceValue.ToString());
            }
            PreferenceDomainObjectBase lowEndPreference = GetProjectPreference(domainPreferenceTypes.LowEndPreference);
            if (lowEndPreference != null)
            {
                SetLowEnd(ushort.Parse(lowEndPreference.PreferenceValue.ToString()));
            }
            // Only the first assigned fixture receives the compensation setting.
            PreferenceDomainObjectBase voltageCompensationAlgoithmPreference = GetProjectPreference(domainPreferenceTypes.VoltageCompensationPreference);
            if (voltageCompensationAlgoithmPreference != null)
            {
                AssignedFixture.First().VoltageCompensationAlgorithm = bool.Parse(voltageCompensationAlgoithmPreference.PreferenceValue.ToString());
            }
            else if (LoadType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType.OccupancyTimeClockOutput)
            {
                //If relay is OccupancyTimeClockOutput then Set the following Name values as Preference values
                PreferenceDomainObjectBase jogTimePreference = GetProjectPreference(PreferenceInfoType.LoadShedUnitJogTimePreference);
                // Load shed timing preferences are applied only to OccupancyTimeClockOutput legs,
                // and only when no voltage compensation preference exists, because they sit in the
                // else branch. Each value again goes to the first assigned fixture only.
                if (jogTimePreference != null)
                {
                     AssignedFixture.First().JogTime = byte.Parse(jogTimePreference.PreferenceValue.ToString());
                }
                PreferenceDomainObjectBase timeToOffPreference = GetProjectPreference(PreferenceInfoType.LoadShedUnitTimeToOffPreference);
                if (timeToOffPreference != null)
                {
                     AssignedFixture.First().TimeToOff = byte.Parse(timeToOffPreference.PreferenceValue.ToString());
                }
                PreferenceDomainObjectBase interlockDelayPreference = GetProjectPreference(PreferenceInfoType.LoadShedUnitInterlockDelayPreference);
                if (interlockDelayPreference != null)
                {
                     // Interlock delay and jog-to-latch values are parsed as enum names or
                     // numbers.
                     AssignedFixture.First().InterlockDelay = (InterlockDelay)Enum.Parse(typeof(InterlockDelay),
                        interlockDelayPreference.PreferenceValue.ToString());
                }
                PreferenceDomainObjectBase jogToLatchPreference = GetProjectPreference(PreferenceInfoType.LoadShedUnitJogToLatchPreference);
                if (jogToLatchPreference != null)
                {
                     AssignedFixture.First().JogToLatchTime = (JogToLatchTime)Enum.Parse(typeof(JogToLatchTime),
                        jogToLatchPreference.PreferenceValue.ToString());
                }
            }
            // The reset here ends the suppression window opened at the start of the method.
            SuppressEvent = false;
        }

        internal byte GetManualOverrideLevelPreferenceValue()
        {
            var domainPreferenceTypes = LoadType.GetPreferences();
            PreferenceDomainObjectBase manualOverrideLevelPreference = GetProjectPreference(domainPreferenceTypes.ManualOverrideLevelPreference);
            // 100 is the fallback when neither manual override preference exists.
            byte manualOverrideLevelValue = 100;
            if (manualOverrideLevelPreference != null)
            {
                manualOverrideLevelValue = byte.Parse(manualOverrideLevelPreference.PreferenceValue.ToString());
            }
            // The level-switch preference, when present, overrides the numeric one. Its enum value
            // is cast through int down to byte.
            PreferenceDomainObjectBase levelSwitchPreference = GetProjectPreference(domainPreferenceTypes.ManualOverrideLevelSwitchPreference);
            if (levelSwitchPreference != null)
            {
                manualOverrideLevelValue = (byte)(int)Enum.Parse(typeof(LevelValuesForSwitchedLoad), levelSwitchPreference.PreferenceValue.ToString());
            }

            return manualOverrideLevelValue;
        }        

        /// <summary>
        /// Maps the load type to its emergency default preference key and reads that key's
        /// DefaultPreference value as an int. The result is null when no such preference is stored.
        /// </summary>
        internal static int? GetEmergencyLevelFromPreferences(Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType loadTypeToSet)
        {
            // Load types not listed in the switch keep default(PreferenceInfoType), and that key
            // is still looked up.
            PreferenceInfoType preferenceEmergencyTypesForSP2SPL = default(PreferenceInfoType);
            int? gettingLevelFromPreferences = null;
            switch (loadTypeToSet)
            {
                case LoadType.EmergencyIncandescent:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_INCAND;
                    break;
                case LoadType.ELV:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_ELV;
                    break;
                case LoadType.EmergencyMagneticLowVoltage:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_MAG_LV;
                    break;
                case LoadType.ElectronicLED:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_ELECTRONIC_LED;
                    break;
                case LoadType.EmergencyFluorescent:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_FLUOR;
                    break;
                case LoadType.MLVLED:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_MAGNETIC_LED;
                    break;
                case LoadType.EmergencyMagneticLowVoltageNonDimming:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_MAG_LV_NONDIMMING;
                    break;
                case LoadType.EmergencyFluorescentNonDimming:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_FLUOR_NONDIMMING;
                    break;
                case LoadType.NEMAReceptacle:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_NEMA_RECEPTACLE;
                    break;
                case LoadType.EmergencyMagneticLowVoltageTransformer:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_MAG_LV_TRANSFORMER;
                    break;
                case LoadType.EmergencyMagneticLowVoltageTransformerNonDimming:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_MAG_LV_TRANSFORMER_NON_DIMMING;
                    break;
                case LoadType.EmergencyPowerTransport:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_EMRG_POWER_TRANSPORT;
                    break;
                case LoadType.Motor:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_MOTOR;
                    break;
                case LoadType.DriverModule:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_DRIVER_MODULE;
                    break;
                case LoadType.EmigrationExit:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_EMIGRATION_EXIT;
                    break;
                case LoadType.EmergencyZeroToTenVolt:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_ZERO_TO_TEN_VOLT;
                    break;
                case LoadType.LimelightLED:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_LIMELIGHT_LED;
                    break;
                case LoadType.NonSwitchedTouchscreen:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_NONSWITCHED_TOUCHSCREEN;
                    break;
                case LoadType.EmergencyNeonColdCathode:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_NEON_COLD_CATHODE;
                    break;
                case LoadType.FanSpeedControl:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_FAN;
                    break;
                case LoadType.EmergencyHID:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_HID;
                    break;
                // Switched LED and emergency switched LED share one preference key.
                case LoadType.SwitchedLED:
                case LoadType.EmergencySwitchedLED:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_SWITCHED_LED;
                    break;
                case LoadType.EmergencyElectronicLowVoltageNonDimming:
                    preferenceEmergencyTypesForSP2SPL = PreferenceInfoType.SWL_EMRG_SP2_ELV_NONDIMMING;
                    break;
            }
            PreferenceDomainObjectBase defaultPreferenceClassForSP2 = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.GetPreference(preferenceEmergencyTypesForSP2SPL,
                                                                                                                    Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.DefaultPreference);
            if (defaultPreferenceClassForSP2 != null)
            {
                // Parsed with int.Parse. InitializeDefaultValuesFromPreference gives special
                // meaning to -1 and -2.
                gettingLevelFromPreferences = int.Parse(defaultPreferenceClassForSP2.PreferenceValue.ToString());
            }
            return gettingLevelFromPreferences;
        }
        #region ILampSettingsContainerOwner Members

        /// <summary>
        /// Gets or Sets instance of Lamp Settings containter for this instance
        /// </summary>
        public LampSettingsContainer LampSettingsContainer
        {
            get
            {
                // Created lazily on first access, with this leg as owner, and reused afterwards.
                if (lampSettingsContainer == null)
                {
                    lampSettingsContainer = new LampSettingsContainer(this);
                }
                return lampSettingsContainer;
            }
        }

        /// <summary>
        /// Gets the instance of parent object owning the LampSettingsContainer for this instance
        /// </summary>
        public ILampSettingsContainerOwner LampSettingsContainerParent
        {
            get
            {
                // Null when the parent does not implement ILampSettingsContainerOwner.
                return BelridorParent as ILampSettingsContainerOwner;
            }
        }

        /// <summary>
        /// Invokes when property of lampsettings container is changed.
        /// </summary>
        /// <param name="propertyName">propertyName which is changed.</param>
        void ILampSettingsContainerOwner.RaisePropertyChange(string propertyName)
        {
            // Lamp setting changes mark the leg dirty as well as raising notification.
            RaisePropertyChangeAndMarkDirty(propertyName);
        }

        #endregion

        /// <summary>
        /// Get the device to which interface is assigned
        /// </summary>
        /// <returns> Returns the device info/Fixture info to which Interface is attached to</returns>
        public ModelInfo GetInterfaceSolution()
        {
            ModelInfo assignedDevice = null;
            // Priority order: a non-deleted controller's power booster model, then the first
            // fixture's interface when that fixture is lighting, then the leg's own
            // BallastInterface.
            if (SwitchLegControllerAssignedTo?.IsDeleted == false && SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null)
            {
                return SwitchLegControllerAssignedTo.PowerBoosterModelInfo;
            }
            else if (AssignedFixture[0].CurrentLoadTypePropertiesType.IsLighting() && AssignedFixture[0].BallastInterface != null)
            {
                return AssignedFixture[0].BallastInterface;
            }
            else if(BallastInterface!=null)
            {
                return BallastInterface;
            }
            // Reached only when none of the three sources is present, and returns null.
            return assignedDevice;
        }

        /// <summary>
        /// Update associated graphical object data with current data.
        /// </summary>
        internal void UpdateAssociatedGraphicalObject()
        {
            // Updates connection representatives only and does not recreate connections.
            UpdateAssociatedGraphicalObject(false);
        }

	    /// <summary>
        /// Update associated graphical object data with current data, optionally recreating connections at connection points.
        /// </summary>
		/// <param name="recreateConnections">Whether to recreate connections at connection points rather than just updating the connection representatives.</param>
        internal virtual void UpdateAssociatedGraphicalObject(bool recreateConnections)
        {
            // Fans the update out to every observable fixture assignment, passing the flag through
            // unchanged.
            foreach (FixtureAssignment fixtureAssignment in ObservableFixtureAssignments)
            {
                fixtureAssignment.UpdateAssociatedGraphicalObject(recreateConnections);
            }
        }

        /// <summary>
        /// Update the graphical object's representation of displayed information
        /// (used when project is Panel level and parent object is updated).
        /// </summary>
        private void UpdateGraphicalObjectData()
        {
            // Each assigned graphical object's UpdateGraphicalData is called with true.
            GetAssignedGraphicalObjects().ForEach(gO => gO.UpdateGraphicalData(true));
        }
        #region Connection Point Implementation
        /// <summary>
        /// Get connections to the specified connection type.
        /// </summary>
        /// <param name="connectionType">the connection type.</param>
        /// <returns>a connection result.</returns>
        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, false);
        }

        /// <summary>
        /// Get all connections to the specified connection type.
        /// </summary>
        /// <param name="connectionType">the connection type.</param>
        /// <returns>a connection result.</returns>
        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, true);
        }

        private ConnectionResult GetConnectionsInternal(ConnectionType connectionType, bool getAll)
        {
            // The factory picks a provider for this connection type and this leg.
            IConnectionProvider connectionProvider = Belridor.Gulliver.CoreInfrastructure.Singleton<ConnectionProviderFactory>.Instance.GetConnectionProvider(connectionType, this);

            if (connectionProvider != null)
            {
                // getAll chooses between the provider's full connection list and its regular one.
                // GetAllConnections passes true and GetConnections passes false.
                return getAll ? connectionProvider.GetAllConnections(this, connectionType) : connectionProvider.GetConnections(this, connectionType);
            }
            else
            {
                // With no provider, an empty result with IncompatibleConnection is returned rather
                // than null.
                return new ConnectionResult(new List<IConnection>(), ConnectionErrorCode.IncompatibleConnection);
            }
        }

        #endregion

        /// <summary>
        /// Gets the list of Graphical Objects
        /// </summary>
        /// <returns>List of Graphical Objects.</returns>
        public virtual List<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            // Flattens the graphical objects of all fixture assignments into a new list. A leg
            // with no assignments gets an empty list.
            return GetFixtureAssignments().SelectMany(fa => fa.GetAssignedGraphicalObjects()).ToList();
        }
    }
}
