/*
 * Drives the loads grid of a room for the commercial variant, with the base SwitchLegsViewModel
 * supplying most behaviour and this class overriding feature flags, fixture assignment, renaming,
 * deletion, keyboard handling and clipboard handling. Each area is shown in either a Default or a
 * Segmented layout. areaViews remembers that choice per area: OnSelectedAreaChanged sets it when
 * an area is selected, and UpdateView rebuilds the loads list and publishes a layout switch
 * whenever the area's HasSwitchLegGroupWithMultipleZone state and the remembered layout disagree.
 * Cut, copy, paste and delete of a switch leg group go through the four FixtureAssignmentUI
 * commands and the shared clipboard singleton, keyed by UIContext, while loads without a group
 * fall back to the base load and zone commands. Fixture changes pass through AssignFixture, which
 * either updates one zone in place or moves linked switch leg groups across zones, and which
 * recovers from some PreValidationException codes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Preferences = Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Commercial variant of SwitchLegsViewModel; selection properties, AllLoads, the zone and load
    /// commands and the Execute helpers used below come from the base class and are not declared
    /// here.
    /// </summary>
    public class CommercialSwitchLegsViewModel : SwitchLegsViewModel
    {
        #region Properties
        /// <summary>
        /// Returns the list of BallastInfo models
        /// </summary>
        public ReadOnlyCollection<ModelInfo> BallastList
        {
            get
            {
                // Recomputed on every read from the fixture assigned to the selected load, so
                // nothing is cached and the list always follows the current selection; it needs a
                // selected load with an assigned fixture to read from.
                return ApplicationViewModel.GetDistictBallast(this.SelectedLoadViewModel.AssignedFixtureModelView);
            }
        }
        /// <summary>
        /// Gets a value indicating whether is phase control supported
        /// </summary>
        public override bool IsPhaseControlSupported
        {
            get
            {
                // Reads the global configuration on each call, so phase control is offered for
                // every configured product type except QsnetC4Room, and a configuration change
                // takes effect on the next read.
                return (GulliverConfiguration.Instance.ProductType != ProductType.QsnetC4Room);
            }
        }
        /// <summary>
        /// Gets a value indicating whether is AFCI supported
        /// </summary>
        public override bool IsAFCISupported
        {
            get
            {
                // AFCI, manual override and fixture wattage are switched off for this variant,
                // while the flags below switch on lamp wattage, lamp quantity, nightlight, ballast
                // driver, integrated control, minimum level and color temperature support.
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is Manual override supported
        /// </summary>
        public override bool IsManualOverrideSupported
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is fixture wattage supported
        /// </summary>
        public override bool IsFixtureWattageSupported
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is lamp wattage supported
        /// </summary>
        public override bool IsLampWattageSupported
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is lamp quantity supported
        /// </summary>
        public override bool IsLampQuantitySupported
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is nightlight supported
        /// </summary>
        public override bool IsNightlightSupported
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is ballast driver supported
        /// </summary>
        public override bool IsBallastDriverSupported
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is integrated control column visible
        /// </summary>
        public override bool IsIntegratedControlColumnVisible
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is minimum level supported
        /// </summary>
        public override bool IsMinimumLevelSupported
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is color temperature supported
        /// </summary>
        public override bool IsColorTemperatureSupported
        {
            get
            {
                return true;
            }
        }

        #endregion Properties

        /// <summary>
        /// Remembers, per area, whether the loads grid uses the Default or the Segmented layout. An
        /// entry is added on the first selection of a leaf area, upgraded there or in UpdateView,
        /// written by SwitchToView, and removed when the area stops being a leaf or is deleted. The
        /// whole map is cleared on dispose.
        /// </summary>
        private readonly Dictionary<AreaModelView, LoadsViewType> areaViews = new Dictionary<AreaModelView, LoadsViewType>();

        /// <summary>
        /// The four FixtureAssignmentUI commands act on switch leg groups shown as rows of the
        /// segmented layout; they are created in ConfigureCommands and invoked from
        /// ExecuteSegmentedUICommands as well as from bindings.
        /// </summary>
        public ICommand CutFixtureAssignmentUICommand { get; private set; }

        public ICommand CopyFixtureAssignmentUICommand { get; private set; }

        public ICommand PasteFixtureAssignmentUICommand { get; private set; }

        public ICommand DeleteFixtureAssignmentUICommand { get; private set; }

        #region Commands
        /// <summary>
        /// Configures various commands to operate on Load
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are built first so that shared ones such as PasteCommand and the
            // zone commands exist before the commands of this class are added on top.
            base.ConfigureCommands();
            // DeleteSwitchLegGroupCommand is declared in the delete region further down but is
            // built here together with the other commands.
            DeleteSwitchLegGroupCommand = new DelegateCommand<object>(DeleteSwitchLegGroup, CanExecuteDeleteSwitchLegGroup);
            // Cut, copy and delete share one guard that only checks that the parameter is an
            // ILoadViewModel; paste instead uses CanExecutePaste, which looks at the clipboard
            // rather than at the parameter.
            CopyFixtureAssignmentUICommand = new DelegateCommand<object>(CopyFixtureAssignmentUI, CanExecuteCutCopyDeleteFixtureAssignmentUI);
            CutFixtureAssignmentUICommand = new DelegateCommand<object>(CutFixtureAssignmentUI, CanExecuteCutCopyDeleteFixtureAssignmentUI);
            PasteFixtureAssignmentUICommand = new DelegateCommand<object>(PasteFixtureAssignmentUI, CanExecutePaste);
            DeleteFixtureAssignmentUICommand = new DelegateCommand<object>(DeleteFixtureAssignmentUI, CanExecuteCutCopyDeleteFixtureAssignmentUI);
        }

        /// <summary>
        /// Places the switch legs of a freshly pasted group into new zones of the selected area and
        /// returns the last zone it created, or null for a null group. If the legs do not all share
        /// the first leg's control type, each leg gets its own new zone; otherwise all legs share
        /// one new zone. Example: legs with control types A, A, B create three zones and the
        /// returned zone holds only the B leg, while legs A, A create one zone holding both. The
        /// caller deletes the returned zone if it ends up empty.
        /// </summary>
        ZoneModelView AssignZoneToSwithchLegGroupSegmentedView(SwitchLegGroupModelView switchLegGroup)
        {
            ZoneModelView zone = null;
            if (switchLegGroup != null)
            {
                var switchLegModelViewCollection = switchLegGroup.AssociatedSwitchLegModelViews;
                // Every leg is compared with the first leg's control type; an empty group makes
                // Any false and takes the single-zone branch, which still creates one zone with no
                // legs in it.
                if (switchLegModelViewCollection.Any(swl => swl.AssignableObject.ControlType != switchLegModelViewCollection.ToList()[0].AssignableObject.ControlType))
                {
                    // Case for selecting multiple fixture assignments. We need to assign only fixtureAssignments within
                    // the switchLegGroup to be assigned to separate zones since EA/ViewA will allow mixing of FAs.
                    switchLegGroup.AssociatedSwitchLegModelViews.ToList().ForEach(swl =>
                    {
                        // zone is overwritten on every pass, so only the zone created for the last
                        // leg reaches the caller.
                        zone = SelectedAreaModelView.AddNewZoneModelView();
                        zone.AssignSwitchLeg(swl);
                    });
                }
                else
                {
                    zone = SelectedAreaModelView.AddNewZoneModelView();
                    switchLegGroup.AssociatedSwitchLegModelViews.ToList().ForEach(swl =>
                    {
                        zone.AssignSwitchLeg(swl);
                    });
                }
            }
            return zone;
        }

        /// <summary>
        /// Checks if load can be added to the zone.
        /// </summary>
        protected override bool CanAddLoadToZone(ZoneModelView zone, string propertyPath)
        {
            // Starts from the base verdict and can only turn it to false. Handheld interface zones
            // always refuse with an error message; nightlight zones always refuse, with an
            // information message that depends on the edited column.
            bool result = base.CanAddLoadToZone(zone, propertyPath);
            if (zone.ControlType == ControlType.HandheldInterfaceControl)
            {
                MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(
                                 I18NStringKey.CannotAddMoreHandheldInterfaceFixtures,
                                 I18NManager.CurrentCulture));
                result = false;
            }
            if (zone.ControlType == ControlType.NightlightControl)
            {
                // Only the "Zone#" and "ZoneName" columns produce a message; any other property
                // path on a nightlight zone is refused without one.
                if (propertyPath.Equals("Zone#"))
                {
                    MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().
                                                      GetString(I18NStringKey.CannotMoveNightlight, zone.ZoneNumber));
                }
                else if (propertyPath.Equals("ZoneName"))
                {
                    MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().
                                                      GetString(I18NStringKey.CannotRenameNightLight, zone.Name));
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// HandleFixtureAssignmentPropertyChange
        /// </summary>
        protected override void HandleFixtureAssignmentPropertyChange(string propertyPath, object newValue, FixtureAssignmentModelView fixtureAssignmentModelView)
        {
            SwitchLegModelView switchLeg = fixtureAssignmentModelView.SwitchLegModelView;
            try
            {
                // After a successful base update the layout is re-evaluated, because the edit can
                // make a group span several zones or stop doing so, which flips the area between
                // Default and Segmented.
                base.HandleFixtureAssignmentPropertyChange(propertyPath, newValue, fixtureAssignmentModelView);
                this.UpdateView(this.SelectedAreaModelView);
            }
            catch (PreValidationException ex)
            {
                // Only CannotMergeExistingFixtureAssignments is recovered, by running the same
                // base update a second time and re-evaluating the layout; every other
                // pre-validation error is rethrown unchanged to the caller.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotMergeExistingFixtureAssignments)
                {
                    // Code is here to merge 3 loads using Segmented Layout.
                    // For some reason, while creating new fixtureType in load 1, the call is going to multiple Zone assignment - UpdateMultipleZoneFixtureAssignment
                    // instead of Single Zone Assignment - UpdateExistingZone (area Model View).
                    // UpdateMultipleZoneFixtureAssignment throws pre-validation error - CannotMergeExistingFixtureAssignments
                    // and after this the control goes to HandleFaPropertyChange which checks on fixture assignment type and the switch path.
                    // Later, since no pre-validation error, it calls AssignFixturetoFixtureAssignment which inturn goes to single zone assignmment (UpdateExistingZone).
                    // Live scenario when this does not happen : Gang 2 to Gang 3 (without permanant merge)
                    // Hence only for this scenario initial if has been made false to go for UpdateExistingZone (SingleZone assignment) and rest of the steps 
                    // are not removed.
                    base.HandleFixtureAssignmentPropertyChange(propertyPath, newValue, fixtureAssignmentModelView);
                    this.UpdateView(this.SelectedAreaModelView);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Calculate number of switch legs while editing total fixture quantity
        /// </summary>
        /// <param name="totalFixtureQuantity"></param>
        /// <returns></returns>
        protected override uint CalculateNumberOfSwitchlegsChanged(uint totalFixtureQuantity)
        {
            // Without a fixture group the base calculation decides. With a group, the new quantity
            // is compared with the number of switch leg groups in the selected leg's zone that use
            // that same fixture group, and each extra group adds one switch leg per fixture in the
            // group. A quantity at or below the existing group count returns 0.
            uint numberOfSwitchLegsChanged = 0;
            if (this.SelectedLoadViewModel.AssignedFixtureModelView.AssociatedFixtureGroup == null)
            {
                // Calculates the number of switch legs changed based on the total fixture quantity when the total fixture quantity(column fixture quantity) is edited.
                numberOfSwitchLegsChanged = base.CalculateNumberOfSwitchlegsChanged(totalFixtureQuantity);
            }
            else
            {
                // Only groups in the zone of the selected switch leg are counted, so that leg must
                // have a zone when a fixture group is involved.
                uint numberOfSwitchLegGroups = (uint)this.SelectedSwitchLegModelView.AssociatedZone.AssociatedSwitchLegGroupModelViews.Count(swlg => swlg.AssociatedFixtureGroup == this.SelectedLoadViewModel.AssignedFixtureModelView.AssociatedFixtureGroup);
                if (totalFixtureQuantity > numberOfSwitchLegGroups)
                {
                    uint numberOfgenericFixtures = (uint)this.SelectedLoadViewModel.AssignedFixtureModelView.AssociatedFixtureGroup.AssociatedFixtureModelViewCollection.Count;
                    // Worked example: two matching groups exist, the user types 5 and the fixture
                    // group holds 3 fixtures, so (5 - 2) * 3 = 9 switch legs change. The > check
                    // above keeps this unsigned subtraction from wrapping around.
                    numberOfSwitchLegsChanged = (totalFixtureQuantity - numberOfSwitchLegGroups) * numberOfgenericFixtures;
                }
            }
            return numberOfSwitchLegsChanged;
        }

        /// <summary>
        /// Refresh the assigned fixtures in case of open/Close dimmer/switch
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        protected override bool EditLoadType(dynamic newValue)
        {
            // The base edit runs first; only when it succeeds for a fixture assignment load, and
            // the new load type supports zoning, is the switch leg given a new zone in the
            // selected area.
            bool result = base.EditLoadType((object)newValue);
            if(this.SelectedLoadViewModel != null)
            {
                FixtureAssignmentModelView fixtureAssignmentModelView = this.SelectedLoadViewModel.LoadModelView as FixtureAssignmentModelView;
                if (fixtureAssignmentModelView != null && result)
                {
                    // newValue must be a KeyValuePair<string, LoadType>; a value of any other type
                    // makes this cast throw.
                    if (((KeyValuePair<string, LoadType>)newValue).Value.DoesLoadTypeSupportZoning())
                    {
                        SwitchLegsViewModel.AssignNewZoneToNewSwitchLeg(SelectedAreaModelView, fixtureAssignmentModelView.SwitchLegModelView);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// AssignFixture
        /// </summary>
        protected override SwitchLegModelView AssignFixture(FixtureAssignmentModelView fixtureAssignmentModelView, FixtureModelView fixtureModelView)
        {
            // Assigns fixtureModelView to the load and returns the first switch leg touched. Two
            // prompts, one for an extra ten-volt module and one for daylighting programming, can
            // cancel the assignment, in which case only the current leg is returned unchanged.
            // With a zone, a plain fixture on a leg whose groups stay within one zone updates that
            // zone in place; otherwise the leg's group and every group linked to it move together
            // through UpdateMultipleZoneFixtureAssignment. Changing to a handheld interface
            // finally resets the high and low ends of the touched legs.
            List<SwitchLegModelView> modifiedSwitchLegs = new List<SwitchLegModelView>();
            SwitchLegModelView switchLegModelView = fixtureAssignmentModelView.SwitchLegModelView;
            bool isFixtureGroup = false;
            bool isAssignFixture = true;
            // The update target is the fixture itself, or its fixture group when it has one;
            // isFixtureGroup is true only when that group maps more than one control type, e.g. a
            // group covering two control types is sent to the multi-zone path below.
            DomainObjectModelViewBase fixtureModelViewBase = fixtureModelView;
            if (fixtureModelView != null && null != fixtureModelView.AssociatedFixtureGroup)
            {
                fixtureModelViewBase = fixtureModelView.AssociatedFixtureGroup;
                isFixtureGroup = fixtureModelView.AssociatedFixtureGroup.ControlTypeToFixtureListMap.Count > 1;
            }

            // The ten-volt prompt appears only when a fixture is given and the leg is assigned to
            // an enclosure that supports ten-volt modules; answering No cancels the assignment.
            if (fixtureModelView != null && (switchLegModelView.IsAssignedToTenVoltModuleSupportedEnclosure && DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(switchLegModelView, fixtureModelView) == CustomDialogResults.No))
            {
                isAssignFixture = false;
            }

            if (isAssignFixture)
            {
                // Asked only if the first check passed; when fixtureModelView is null the ?.
                // operator passes null as the fixture.
                var daylightConfirmation = DevicePropertiesChangeHandler.ShowConfirmationForDaylightingProgramming(fixtureAssignmentModelView.FixtureAssignment, fixtureModelView?.Fixture);
                if (daylightConfirmation == CustomDialogResults.No)
                {
                    isAssignFixture = false;
                }
            }

            // Captured before any change so that the legs still holding the old fixture can be
            // found after the update.
            FixtureModelView oldFixture = fixtureAssignmentModelView.AssignedFixtureModelView;

            if (isAssignFixture)
            {
                if (null != switchLegModelView.AssociatedZone)
                {
                    try
                    {
                        ZoneModelView zoneModelView = switchLegModelView.AssociatedZone;
                        bool isZoneFixtureUpdated = false;
                        if (!isFixtureGroup)
                        {
                            // The in-place update applies when the leg is in no group, or when at
                            // least one of its groups keeps all its legs in a single zone; a leg
                            // whose every group spans several zones goes to the move path instead.
                            if (switchLegModelView.AssociatedSwitchLegGroupModelViews.Count == 0 ||
                            switchLegModelView.AssociatedSwitchLegGroupModelViews.Any(swlg => swlg.AssociatedSwitchLegModelViews.Select(swl => swl.AssociatedZone).Distinct().Count() == 1))
                            {
                                // Legs limited to a single fixture type change together: either
                                // every leg in the zone holding the old fixture, or every leg of
                                // each group in the zone that uses the old fixture group, is
                                // updated in one zone call.
                                if (switchLegModelView.CanAllowSingleFixtureOnly)
                                {
                                    if (null == oldFixture.AssociatedFixtureGroup)
                                    {
                                        modifiedSwitchLegs.AddRange(zoneModelView.GetAssignedSwitchLegModelViews().Where(swlModelView => swlModelView.CanAllowSingleFixtureOnly && swlModelView.FixtureAssignmentModelView.AssignedFixtureModelView == oldFixture));
                                    }
                                    else
                                    {
                                        modifiedSwitchLegs.AddRange(zoneModelView.AssociatedSwitchLegGroupModelViews.Where(swlgModelView => swlgModelView.AssociatedFixtureGroup.Equals(oldFixture.AssociatedFixtureGroup)).
                                                                           SelectMany(swlgMV => swlgMV.AssociatedSwitchLegModelViews));
                                    }
                                    zoneModelView.UpdateAssignedFixture(modifiedSwitchLegs.SelectMany(swlMV => swlMV.AssociatedFixtureAssignmentModelViewCollection).ToList(), fixtureModelViewBase);
                                }
                                else if (switchLegModelView.AssociatedFixtureAssignmentModelViewCollection.Count > 1)
                                {
                                    // A leg carrying several fixture assignments changes only this
                                    // one assignment, leaving the fixtures of its other
                                    // assignments as they were.
                                    modifiedSwitchLegs.Add(switchLegModelView);
                                    fixtureAssignmentModelView.AssignedFixtureModelView = fixtureModelView as FixtureModelView;
                                }
                                else
                                {
                                    // A leg with a single assignment is updated through the zone,
                                    // in the same call shape as the single-fixture branch but
                                    // limited to this leg.
                                    modifiedSwitchLegs.Add(switchLegModelView);
                                    zoneModelView.UpdateAssignedFixture(modifiedSwitchLegs.SelectMany(swlMV => swlMV.AssociatedFixtureAssignmentModelViewCollection).ToList(), fixtureModelViewBase);
                                }
                                isZoneFixtureUpdated = true;
                            }
                        }

                        // Reached for fixture groups that map several control types and for legs
                        // whose groups all span more than one zone.
                        if (!isZoneFixtureUpdated)
                        {
                            // ***************************************************************************************************** //
                            // Create a new zone if the previous zone will be empty after moving this switchleggroup to it.
                            // ***************************************************************************************************** //
                            List<SwitchLegGroupModelView> movingSwitchLegGroups = new List<SwitchLegGroupModelView>();
                            List<FixtureAssignmentModelView> movingFixtureAssignments = new List<FixtureAssignmentModelView>() { fixtureAssignmentModelView };

                            // Collects the leg's first group plus every group reachable through
                            // shared legs, together with all their fixture assignments, so the
                            // whole connected set moves in one call.
                            AddMovingSwitchLegGroupsAndSwitchLegs(movingFixtureAssignments, movingSwitchLegGroups, switchLegModelView.AssociatedSwitchLegGroupModelViews.FirstOrDefault());

                            // The non-short-circuit & evaluates both flags but yields the same
                            // result as &&. When both hold, one new zone is created for each
                            // control type of the group other than the leg's own; e.g. a group
                            // mapping A and B with the leg on A gives the map {B: new zone},
                            // telling the area where legs of each control type go.
                            if (isLoadCreatedThroughEmptyRow & isFixtureGroup)
                            {
                                //all switchleggroups within a zone can either get the new fixture type or all of them can remain unassigned.
                                Dictionary<ControlType, ZoneModelView> controlTypeZoneMap =
                                    fixtureModelView.AssociatedFixtureGroup.ControlTypeToFixtureListMap.Where(map => map.Key != switchLegModelView.ControlType)
                                                                                                        .ToDictionary(map => map.Key, map => switchLegModelView.AreaModelView.AddNewZoneModelView());

                                switchLegModelView.AreaModelView.UpdateMultipleZoneFixtureAssignment(movingFixtureAssignments, movingSwitchLegGroups, fixtureModelViewBase, controlTypeZoneMap);
                            }
                            else
                            {
                                switchLegModelView.AreaModelView.UpdateMultipleZoneFixtureAssignment(movingFixtureAssignments, movingSwitchLegGroups, fixtureModelViewBase);
                            }
                            // Every leg that owns a moved assignment is reported once, in order,
                            // so the caller can refresh all of them.
                            modifiedSwitchLegs.AddRange(movingFixtureAssignments.Select(fA => fA.SwitchLegModelView).Distinct().ToList());
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        // For UpdateExistingFixtureAssignmentZone the message is shown and the
                        // assignment is left as it was.
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.UpdateExistingFixtureAssignmentZone)
                        {
                            MessageDialogService.ShowError(ex.Message);
                            modifiedSwitchLegs.Add(switchLegModelView);
                        }
                        else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.WarnChangingLoadTypeOfSmartLamp)
                        {
                            // The smart lamp warning shows a fixed message and still reports the
                            // current leg as touched.
                            MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShowMessageForLTEmitterInLimitedPackage));
                            modifiedSwitchLegs.Add(switchLegModelView);
                        }
                        else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotMergeExistingFixtureAssignments)
                        {
                            // Merge recovery works on the selected switch leg's zone: only when
                            // that zone has no switch leg groups are its legs unassigned, given
                            // the new fixture and set to emergency level 100, after which the zone
                            // is deleted.
                            ZoneModelView zone = this.SelectedSwitchLegModelView.AssociatedZone;
                            IEnumerable<SwitchLegModelView> switchLegs = null;
                            if(zone.AssociatedSwitchLegGroupModelViews.Count == 0)
                            {
                                switchLegs = this.GetFixtureAssignmentAssociatedSwitchLegs();
                                if (switchLegs != null)
                                {
                                    foreach (var switchLeg in switchLegs)
                                    {
                                        zone.UnassignSwitchLeg(switchLeg);
                                        switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView = fixtureModelView;
                                        switchLeg.EmergencyLevel = 100;
                                        modifiedSwitchLegs.Add(switchLeg);
                                    }
                                    SwitchLegsViewModel.DeleteZone(zone);
                                }
                            }

                            // No legs were found, so the merge cannot be handled here and the
                            // original exception propagates to the caller.
                            if (switchLegs == null)
                            {
                                throw;
                            }
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                else
                {
                    // Without a zone the assignment is changed directly and no zone bookkeeping is
                    // needed.
                    fixtureAssignmentModelView.AssignedFixtureModelView = fixtureModelView as FixtureModelView;
                    modifiedSwitchLegs.Add(switchLegModelView);
                }
            }
            else
            {
                // A cancelled assignment still reports the current leg, with nothing changed.
                modifiedSwitchLegs.Add(switchLegModelView);
            }

            // The reset runs only on a change into a handheld interface: the old fixture is absent
            // or of another object type, and the new one is a handheld interface.
            if (oldFixture == null || (oldFixture.ObjectType != ObjectType.HandheldInterface))
            {
                // Only when the handheldInterface is being changed to other fixture will the High/LowEnd be set. Otherwise no action to take.
                if (fixtureModelView != null && (fixtureModelView.ObjectType == ObjectType.HandheldInterface))
                {
                    // For locked high high/low end fixture, set low end to 28 and high end to 99 as defaults.
                    modifiedSwitchLegs.ForEach(
                        swlModelView =>
                        {
                            // Legs deleted during the update are skipped so only live legs receive
                            // the new ends.
                            if (!swlModelView.IsDeleted)
                            {
                                swlModelView.HighEnd = 99;
                                swlModelView.LowEnd = 28;
                            }
                        });
                }
            }
            // Returns the first leg in the order added; in the move path that is the leg of the
            // assignment passed in, because it heads the moving list.
            return modifiedSwitchLegs.First();
        }

        /// <summary>
        /// Depth-first walk over switch leg groups linked through shared switch legs, adding each
        /// group once and each fixture assignment once to the caller's lists. The Contains check on
        /// the group list is what ends the recursion, since every leg also belongs to the group
        /// being visited. Example: group G1 with legs L1 and L2, where L2 also belongs to G2,
        /// yields groups [G1, G2] and the assignments of L1, L2 and G2's legs. A null group adds
        /// nothing.
        /// </summary>
        private void AddMovingSwitchLegGroupsAndSwitchLegs(List<FixtureAssignmentModelView> fixtureAssignments, List<SwitchLegGroupModelView> switchLegGroupList, SwitchLegGroupModelView movingSwitchLegGroup)
        {
            if (movingSwitchLegGroup != null && !switchLegGroupList.Contains(movingSwitchLegGroup))
            {
                switchLegGroupList.Add(movingSwitchLegGroup);
                movingSwitchLegGroup.AssociatedSwitchLegModelViews.SelectMany(swlMV => swlMV.AssociatedFixtureAssignmentModelViewCollection)
                                                                  .ToList()
                                                                  .ForEach(fA =>
                {
                    if (!fixtureAssignments.Contains(fA))
                    {
                        fixtureAssignments.Add(fA);
                    }
                });
                movingSwitchLegGroup.AssociatedSwitchLegModelViews.SelectMany(swl => swl.AssociatedSwitchLegGroupModelViews)
                                                                  .ForEach(swlg => AddMovingSwitchLegGroupsAndSwitchLegs(fixtureAssignments, switchLegGroupList, swlg));
            }
        }

        /// <summary>
        /// Update the SwitchLeg Name
        /// </summary>
        /// <param name="switchLegModelView">SwitchLegModelView</param>
        /// <param name="newValue">New switch leg name</param>
        protected override void EditSwitchLegName(SwitchLegModelView switchLegModelView, dynamic newValue)
        {
            // A blank or whitespace name is ignored without calling the base. When another leg in
            // the same zone already has the new name and its assignment allows mixing fixtures,
            // renaming becomes a merge: every assignment of this leg moves to that leg and the
            // base rename is skipped. Example: renaming leg B to A in a zone that has a leg A
            // moves B's assignments under A.
            string newSwitchLegName = newValue.ToString().Trim();
            if (!string.IsNullOrEmpty(newSwitchLegName))
            {
                ZoneModelView associatedZone = switchLegModelView.AssociatedZone;
                // A leg without a zone finds no match and is renamed normally; the match is
                // case-sensitive, so a name differing only in case is not merged.
                SwitchLegModelView switchLegWithSameName = associatedZone?.GetAssignedSwitchLegModelViews().FirstOrDefault(swl => swl.Name.Equals(newSwitchLegName));
                // If this leg already carries the new name, the match may be the leg itself, and
                // the name check sends it to the base rename rather than a merge.
                if (switchLegWithSameName != null && !switchLegModelView.Name.Equals(newSwitchLegName) &&
                    switchLegWithSameName.FixtureAssignmentModelView.IsMixingFixturesInLoadSupported)
                {
                    // ToList takes a snapshot so the loop does not enumerate a collection that the
                    // moves may alter.
                    switchLegModelView.AssociatedFixtureAssignmentModelViewCollection.ToList().ForEach(fixtureAssignmentModeView =>
                    {
                        switchLegWithSameName.MoveFixtureAssignmentModelView(fixtureAssignmentModeView);
                    });
                    return;
                }
                base.EditSwitchLegName(switchLegModelView, (object)newValue);
            }
        }
        /// <summary>
        /// This function handles switching of the selected tabs
        /// </summary>
        /// <param name="viewType"></param>
        private void SwitchToView(LoadsViewType viewType)
        {
            // The layout is stored before publishing, so later reads of areaViews agree with the
            // ActionSelectorChangedEvent sent with this view model's UIContext.
            areaViews[SelectedAreaModelView] = viewType;
            EventMessenger.PublishEvent<ActionSelectorChangedEvent<LoadsViewType>, UIEventArgs<LoadsViewType>>(
            new UIEventArgs<LoadsViewType>(this.UIContext, areaViews[SelectedAreaModelView]));
        }

        /// <summary>
        /// Checks if the cut/copy/delete of fixture assignment UI is executable.
        /// </summary>
        /// <param name="parameter">object to check for execution</param>
        /// <returns>bool indicating if command can execute</returns>
        private bool CanExecuteCutCopyDeleteFixtureAssignmentUI(object parameter)
        {
            // Only the parameter type is checked; whether the load resolves to a switch leg group
            // is decided inside each command.
            return parameter is ILoadViewModel;
        }

        /// <summary>
        /// Delete fixture assignment UI command
        /// </summary>
        /// <param name="parameter">switch leg group model view</param>
        private void DeleteFixtureAssignmentUI(object parameter)
        {
            // A load that resolves to a switch leg group through ModelViewCache is deleted as a
            // whole group, after a confirmation that names its zones; a load with no group goes to
            // DeleteLoad instead.
            ILoadViewModel loadViewModel = parameter as ILoadViewModel;
            if (loadViewModel != null)
            {
                SwitchLegGroupModelView switchLegGroup = (SwitchLegGroupModelView)ModelViewCache.GetModelView(loadViewModel.Id, typeof(SwitchLegGroupModelView));
                if (switchLegGroup != null)
                {
                    List<ZoneModelView> associatedZones = switchLegGroup.AssociatedSwitchLegModelViews.Select(swl => swl.AssociatedZone).Distinct().ToList();
                    CustomDialogResults result;
                    // Zones are deduplicated first, so a group whose legs all sit in one zone
                    // counts as one. Exactly two zones get the dual message; any other count uses
                    // the single message with the first zone's name.
                    if (associatedZones.Count == 2) // Two zones will be deleted
                    {
                        result = MessageDialogService.ShowDeleteCancel(ViewModelBase.languageManager.GetString(
                            I18NStringKey.ModelViewDeleteDualConfirmationMessage, associatedZones[0].Name, associatedZones[1].Name), CustomDialogProminentButton.Cancel);
                    }
                    else
                    {
                        result = MessageDialogService.ShowDeleteCancel(ViewModelBase.languageManager.GetString(
                            I18NStringKey.ModelViewDeleteSingleConfirmationMessage, associatedZones[0].Name), CustomDialogProminentButton.Cancel);
                    }
                    if (result == CustomDialogResults.Delete)
                    {
                        switchLegGroup.DeleteSwitchLegGroupAndAssociatedSwitchLegs();
                    }
                }
                else
                {
                    this.DeleteLoad(loadViewModel);
                }
            }
        }

        /// <summary>
        /// Checks if the switch leg group/fixture assignment UI is executable.
        /// </summary>
        /// <returns>bool indicating if command can execute</returns>
        protected override bool CanExecutePaste(object parameter)
        {
            // True when a switch leg group can be pasted, or when the base allows pasting anything
            // else.
            return CanPasteSwitchLegGroup() || base.CanExecutePaste(parameter);
        }

        /// <summary>
        /// Checks if switch leg group is pasteable.
        /// </summary>
        /// <returns>bool indicating if switch leg group is pasteable</returns>
        private bool CanPasteSwitchLegGroup()
        {
            bool result = false;
            // Only a group put on the clipboard from this same UIContext counts. A copied group
            // may be pasted into any area, including its own; a cut group only into a different
            // area. Example: cut in area X with X selected gives false, with area Y selected gives
            // true.
            if (Singleton<UIFramework.WpfCore.Clipboard>.Instance.CurrentUIContext == this.UIContext)
            {
                SwitchLegGroupModelView switchLegGroupModelView = Singleton<UIFramework.WpfCore.Clipboard>.Instance.CurrentClipboardObject as SwitchLegGroupModelView;
                return switchLegGroupModelView != null && (this.SelectedAreaModelView != switchLegGroupModelView.ParentModelView || !switchLegGroupModelView.IsCut[this.UIContext]);
            }
            return result;
        }

        /// <summary>
        /// Paste fixture assignment UI command
        /// </summary>
        /// <param name="parameter">parameter to paste</param>
        private void PasteFixtureAssignmentUI(object parameter)
        {
            // Handles a switch leg group on the clipboard; any other content goes to Paste. A cut
            // group is moved into the selected area, while a copied group is duplicated there and
            // its legs are placed in new zones. PasteCommandInProgress is set around the work and
            // always cleared in finally, even when an exception escapes.
            SwitchLegGroupModelView target = Singleton<UIFramework.WpfCore.Clipboard>.Instance.CurrentClipboardObject as SwitchLegGroupModelView;
            if (target != null)
            {
                if (this.SelectedAreaModelView != null)
                {
                    ZoneModelView associatedZone = null;
                    AreaModelView currentArea = this.SelectedAreaModelView;

                    SwitchLegGroupModelView lastPastedSwitchLegGroup = null;
                    try
                    {
                        ProjectModelView.PasteCommandInProgress = true;
                        if (target.IsCut[this.UIContext])
                        {
                            currentArea.MoveSwitchLegGroup(target);
                        }
                        else
                        {
                            lastPastedSwitchLegGroup = currentArea.PasteSwitchLegGroup(target);
                            associatedZone = AssignZoneToSwithchLegGroupSegmentedView(lastPastedSwitchLegGroup);
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        // When the pasted copy turns out to belong to a multi-zone group, the
                        // half-pasted copy is removed again. Every pre-validation error is shown
                        // to the user and not rethrown.
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ToComeSwitchLegGroupIsPartOfMultiZone && null != lastPastedSwitchLegGroup)
                        {
                            lastPastedSwitchLegGroup.DeleteSwitchLegGroupAndAssociatedSwitchLegs();
                        }
                        MessageDialogService.ShowError(ex.Message);
                    }
                    finally
                    {
                        // A zone created for the paste that ends up with no zonables is deleted,
                        // so the paste leaves no empty zone behind.
                        if (associatedZone != null && associatedZone.AssociatedZonableModelViewCollection.Count == 0)
                        {
                            associatedZone.Delete();
                        }
                        ProjectModelView.PasteCommandInProgress = false;
                    }
                }
                // The layout is re-checked after the paste, because adding a group can create a
                // multi-zone group that needs the Segmented layout.
                this.UpdateView(this.SelectedAreaModelView);
                return;
            }
            // Reached only when the clipboard holds no switch leg group, so the Paste override
            // hands it to the base paste without routing back here.
            this.Paste(parameter);
        }

        /// <summary>
        /// Cut fixture assignment UI command
        /// </summary>
        /// <param name="parameter">parameter to cut</param>
        private void CutFixtureAssignmentUI(object parameter)
        {
            // Groups in Segmented_Layout mode are never cut; the command returns without touching
            // the clipboard. Other groups go onto the clipboard flagged as cut, and loads without
            // a group use CutLoad.
            ILoadViewModel loadViewModel = parameter as ILoadViewModel;
            if (loadViewModel != null)
            {
                SwitchLegGroupModelView switchLegGroup = (SwitchLegGroupModelView)ModelViewCache.GetModelView(loadViewModel.Id, typeof(SwitchLegGroupModelView));
                if (switchLegGroup != null)
                {
                    if (switchLegGroup.Mode == ModelViewModes.Segmented_Layout)
                    {
                        return;
                    }
                    SetSwitchLegGroupAsClipBoardData(switchLegGroup, true);
                }
                else
                {
                    this.CutLoad(loadViewModel);
                }
            }
        }

        /// <summary>
        /// Copy fixture assignment UI command
        /// </summary>
        /// <param name="parameter">parameter to copy</param>
        private void CopyFixtureAssignmentUI(object parameter)
        {
            // Unlike cut, copy places any resolved group on the clipboard regardless of its layout
            // mode; loads without a group use CopyLoad.
            ILoadViewModel loadViewModel = parameter as ILoadViewModel;
            if (loadViewModel != null)
            {
                SwitchLegGroupModelView switchLegGroup = (SwitchLegGroupModelView)ModelViewCache.GetModelView(loadViewModel.Id, typeof(SwitchLegGroupModelView));
                if (switchLegGroup != null)
                {
                    SetSwitchLegGroupAsClipBoardData(switchLegGroup, false);
                }
                else
                {
                    this.CopyLoad(loadViewModel);
                }
            }
        }

        /// <summary>
        /// Setting switch leg group model view as clip board data for cut/copy/paste operation.
        /// </summary>
        /// <param name="switchLegGroupModelView">SwitchLegGroupModelView Object</param>
        /// <param name="isCutOperation">data for cut/copy operation</param>
        private void SetSwitchLegGroupAsClipBoardData(SwitchLegGroupModelView switchLegGroupModelView, bool isCutOperation)
        {
            // Order matters: the data and the Switchleggroup paste option are set, then the cut
            // flag for this UIContext, and only then are both paste commands asked to re-query
            // CanExecute, which reads IsCut through CanPasteSwitchLegGroup.
            Singleton<UIFramework.WpfCore.Clipboard>.Instance.SetData(switchLegGroupModelView, this.UIContext);
            ClipboardContext.Instance.Options.Add(Preferences.PasteTypes.SwitchLegGroup, true);
            switchLegGroupModelView.IsCut[this.UIContext] = isCutOperation;
            RaiseCanExecuteChanged<object>(PasteFixtureAssignmentUICommand);
            RaiseCanExecuteChanged<object>(PasteCommand);
            var args = new UIEventArgs(this.UIContext, this.GetEditOptions()); // publish the event that the particular load has been selected
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }

        #endregion Commands

        /// <summary>
        /// parameters must hold, in order, the column's property path, the load view model, the
        /// action string and a LoadsViewType; index 3 is cast directly, so a shorter array or
        /// another type throws. In the Default layout a load outside any zone always receives load
        /// commands; otherwise the column decides whether the action hits the assignment, the
        /// group, the load or the zone. The Segmented layout sends every action to the group
        /// commands.
        /// </summary>
        protected override void HandleKeyboardKeyUp(object[] parameters)
        {
            string propertyPath = parameters[0] as string;
            var viewModel = parameters[1] as ILoadViewModel;
            string action = parameters[2] as string;
            var loadViewType = (LoadsViewType)parameters[3];
            if (loadViewType == LoadsViewType.Default)
            {
                if (viewModel != null && viewModel.ZonableModelView.AssociatedZone == null)
                {
                    ExecuteLoadModelViewCommands(viewModel, action);
                    return;
                }
                var zone = viewModel?.ZonableModelView.AssociatedZone;

                switch (propertyPath)
                {
                    case "FixtureType":
                    case "FixtureQty":
                        FixtureAssignmentModelView fixtureAssignment = viewModel?.LoadModelView as FixtureAssignmentModelView;
                        SwitchLegModelView switchLegModelView = fixtureAssignment?.SwitchLegModelView;
                        EmitterFixtureAssignmentModelView emitterFixtureAssignment = fixtureAssignment as EmitterFixtureAssignmentModelView;
                        EmitterModelView emitterModelView = emitterFixtureAssignment?.ParentEmitterModelView;
                        // Fixture type and quantity columns: when the fixture column is merged, a
                        // leg with several assignments acts on the single assignment and a leg
                        // with one acts on its whole group; emitter assignments act on the load;
                        // everything else acts on the zone.
                        if (switchLegModelView != null && SwitchLegsViewModel.IsFixtureColumnMerged(switchLegModelView))
                        {
                            if (switchLegModelView.AssociatedFixtureAssignmentModelViewCollection.Count > 1)
                            {
                                //Fixture assignment UI has been moved
                                ExecuteFixtureAssignmentCommands(viewModel, action);
                            }
                            else
                            {
                                ExecuteSwitchLegGroupCommands(switchLegModelView, action);
                            }
                        }
                        else if (emitterModelView != null)
                        {
                            ExecuteLoadModelViewCommands(viewModel, action);
                        }
                        else
                        {
                            ExecuteZoneCommands(zone, action);
                        }
                        break;
                    case "Raise/Lower":
                    case "OutputName":
                    case "TotalWatts":
                    case "AssignedTo":
                    case "Nightlight":
                    case "Normal/Emergency":
                    case "Interface":
                    case "Feed":
                    case "LowEnd":
                    case "HighEnd":
                    case "ChicagoSetting":
                        // For these columns the zone takes the action only when it has an assigned
                        // fixture and a total fixture quantity of at most 1. Example:
                        // TotalFixtureQuantity 3 sends Delete to the load row, 1 sends it to the
                        // zone. A null zone also goes to ExecuteZoneCommands.
                        if (null != zone)
                        {
                            if (zone.AssignedFixtureModelView == null || (zone.TotalFixtureQuantity > 1))
                            {
                                this.ExecuteLoadModelViewCommands(viewModel, action);
                                break;
                            }
                        }
                        this.ExecuteZoneCommands(zone, action);
                        break;
                    default:
                        // Might be for fixture assignment ui - so call common and break
                        base.HandleKeyboardKeyUp(parameters);
                        return;
                }
            }
            else
            {
                // Reads the same action string as index 2 above.
                string actionParameter = parameters[2] as string;
                ExecuteSegmentedUICommands(viewModel, actionParameter);
            }
        }

        /// <summary>
        /// Same rule as the column switch: a zone with one assigned fixture and quantity at most 1,
        /// or no zone, takes the action; otherwise a leg with several assignments acts on the
        /// assignment and any other leg on the load.
        /// </summary>
        protected override void ExecuteCommandsForKeyUp(ILoadViewModel loadViewModel, string actionParameter, ZoneModelView associatedZone, SwitchLegModelView switchLegModelView)
        {
            if (null != associatedZone)
            {
                if (associatedZone.AssignedFixtureModelView == null || (associatedZone.TotalFixtureQuantity > 1))
                {
                    if (switchLegModelView != null && switchLegModelView.AssociatedFixtureAssignmentModelViewCollection.Count > 1)
                    {
                        //Fixture assignment UI has been moved
                        this.ExecuteFixtureAssignmentCommands(loadViewModel, actionParameter);
                    }
                    else
                    {
                        this.ExecuteLoadModelViewCommands(loadViewModel, actionParameter);
                    }
                    return;
                }
            }
            this.ExecuteZoneCommands(associatedZone, actionParameter);
        }
        /// <summary>
        /// This method handles the segmented layout UI commands
        /// </summary>
        /// <param name="viewModel">Fixture Assignment UI ViewModel</param>
        /// <param name="action">Action value of the corresponding menu item.</param>
        private void ExecuteSegmentedUICommands(ILoadViewModel viewModel, string action)
        {
            // Empty and unknown actions are ignored. Paste is checked and run with null because
            // the pasted object comes from the clipboard, not from the row.
            if (!string.IsNullOrEmpty(action))
            {
                switch (action)
                {
                    case "Cut":
                        if (this.CutFixtureAssignmentUICommand.CanExecute(viewModel))
                        {
                            this.CutFixtureAssignmentUICommand.Execute(viewModel);
                        }
                        break;
                    case "Copy":
                        if (this.CopyFixtureAssignmentUICommand.CanExecute(viewModel))
                        {
                            this.CopyFixtureAssignmentUICommand.Execute(viewModel);
                        }
                        break;
                    case "Paste":
                        if (this.PasteFixtureAssignmentUICommand.CanExecute(null))
                        {
                            this.PasteFixtureAssignmentUICommand.Execute(null);
                        }
                        break;
                    case "Delete":
                        if (this.DeleteFixtureAssignmentUICommand.CanExecute(viewModel))
                        {
                            this.DeleteFixtureAssignmentUICommand.Execute(viewModel);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Only Delete is specific here, aimed at the underlying LoadModelView; cut, copy, paste
        /// and any other action fall through to the load commands.
        /// </summary>
        private void ExecuteFixtureAssignmentCommands(ILoadViewModel loadViewModel, string action)
        {
            if (!string.IsNullOrEmpty(action))
            {
                switch (action)
                {
                    case "Delete":
                        if (this.DeleteSelectedFixtureAssignmentCommand.CanExecute(loadViewModel.LoadModelView))
                        {
                            this.DeleteSelectedFixtureAssignmentCommand.Execute(loadViewModel.LoadModelView);
                        }
                        break;
                    default:
                        this.ExecuteLoadModelViewCommands(loadViewModel, action);
                        break;
                }
            }
        }

        /// <summary>
        /// This method handles the switch leg group commands
        /// </summary>
        /// <param name="switchLegModelView">Switch leg of the switch leg group</param>
        /// <param name="action">Action value of the corresponding menu item.</param>
        private void ExecuteSwitchLegGroupCommands(SwitchLegModelView switchLegModelView, string action)
        {
            // Cut and copy go through the zone commands with the leg as parameter; Delete uses
            // DeleteSwitchLegGroupCommand, which can remove every leg sharing the fixture.
            if (!string.IsNullOrEmpty(action))
            {
                switch (action)
                {
                    case "Cut":
                        if (this.CutZoneCommand.CanExecute(switchLegModelView))
                        {
                            this.CutZoneCommand.Execute(switchLegModelView);
                        }
                        break;
                    case "Copy":
                        if (this.CopyZoneCommand.CanExecute(switchLegModelView))
                        {
                            this.CopyZoneCommand.Execute(switchLegModelView);
                        }
                        break;
                    case "Paste":
                        if (this.PasteCommand.CanExecute(null))
                        {
                            this.PasteCommand.Execute(null);
                        }
                        break;
                    case "Delete":
                        if (this.DeleteSwitchLegGroupCommand.CanExecute(switchLegModelView))
                        {
                            this.DeleteSwitchLegGroupCommand.Execute(switchLegModelView);
                        }
                        break;
                }
            }
        }

        #region delete
        /// <summary>
        /// Command associated with the delete operations.
        /// </summary>
        public ICommand DeleteSwitchLegGroupCommand { get; private set; }

        /// <summary>
        /// Method which implements whether the delete command can be executed or not
        /// </summary>
        /// <param name="parameter">Any object that is passed to the command</param>
        /// <returns>true if the delete can be executed</returns>
        protected bool CanExecuteDeleteSwitchLegGroup(object parameter)
        {
            // Enabled when a leg is passed in or a leg is selected, the same fallback order
            // DeleteSwitchLegGroup uses.
            return parameter is SwitchLegModelView || null != this.SelectedSwitchLegModelView;
        }

        private void DeleteSwitchLegGroup(object parameter)
        {
            SwitchLegModelView switchLegModelView = parameter as SwitchLegModelView;
            if (switchLegModelView == null)
            {
                switchLegModelView = this.SelectedSwitchLegModelView;
            }
            if (switchLegModelView != null)
            {
                // For a user-defined fixture on a single-fixture leg, one confirmation deletes
                // every leg in the zone using that fixture, or every group in the zone using its
                // fixture group; all other legs go to DeleteSwitchLegModelView. When
                // IsCCXControllerActivated holds for any assignment of the fixture, a
                // continue/cancel warning replaces the normal delete prompt.
                FixtureModelView assignedFixture = switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView;
                if (assignedFixture.IsUserDefined && switchLegModelView.CanAllowSingleFixtureOnly)
                {
                    bool deleteSwitchLegGroup = true;
                    if (assignedFixture.Fixture.ObservableAssociatedFixtureAssignments.Any(fa => DeviceUtils.IsCCXControllerActivated(fa)))
                    {
                        deleteSwitchLegGroup = MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.ShowMessgaeOnDeleteOfActivatedLoad),
                                                                ViewModelBase.languageManager.GetString(I18NStringKey.Warning)) == CustomDialogResults.Continue;
                    }
                    else
                    {
                        deleteSwitchLegGroup = MessageDialogService.ShowDeleteCancel(ViewModelBase.languageManager.GetString(
                                                                I18NStringKey.ModelViewDeleteConfirmationMessage, assignedFixture.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;
                    }
                    if (deleteSwitchLegGroup)
                    {
                        if (assignedFixture.AssociatedFixtureGroup == null)
                        {
                            // ToList fixes the set of matching legs before the first one is
                            // deleted.
                            switchLegModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Where(switchLeg =>
                                switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView == assignedFixture).ToList().ForEach(swlModelView =>
                                {
                                    swlModelView.Delete();
                                });
                        }
                        else
                        {
                            switchLegModelView.AssociatedZone.AssociatedSwitchLegGroupModelViews.Where(swlg => swlg.AssociatedFixtureGroup == assignedFixture.AssociatedFixtureGroup).ToList().ForEach(switchLegGroup => switchLegGroup.DeleteSwitchLegGroupAndAssociatedSwitchLegs());
                        }
                    }
                }
                else
                {
                    this.DeleteSwitchLegModelView(switchLegModelView);
                }
            }
        }

        #endregion delete

        #region Event Handling

        /// <summary>
        /// Checks if grid rows can be cut and cuts a right leg. Called by Event.
        /// </summary>
        /// <param name="eventArgs">The event args for the cut switch leg.</param>
        protected override void OnCutSwitchLeg(UICommunicationEventArgs eventArgs)
        {
            // Cutting a leg through the event cuts its whole zone; a leg without a zone, or data
            // of another type, is ignored.
            SwitchLegModelView switchLegModelView = eventArgs.Data as SwitchLegModelView;
            if (switchLegModelView != null && switchLegModelView.AssociatedZone != null)
            {
                this.CutZone(switchLegModelView.AssociatedZone);
            }
        }

        /// <summary>
        /// Checks if grid rows can be copied and copies a right leg. Called by Event.
        /// </summary>
        /// <param name="eventArgs">The event args for the copy switch leg.</param>
        protected override void OnCopySwitchLeg(UICommunicationEventArgs eventArgs)
        {
            // Same rule as cut: the leg's whole zone is copied, and legs without a zone are
            // ignored.
            SwitchLegModelView switchLegModelView = eventArgs.Data as SwitchLegModelView;
            if (switchLegModelView != null && switchLegModelView.AssociatedZone != null)
            {
                this.CopyZone(switchLegModelView.AssociatedZone);
            }
        }

        /// <summary>
        /// Handles the Paste Right Leg event. Called by Event.
        /// </summary>
        /// <param name="eventArgs">UIEventArgs</param>
        protected override void OnPasteSwitchLeg(UICommunicationEventArgs eventArgs)
        {
            // Whatever data the event carries is passed to PasteZone without a type check here.
            PasteZone(eventArgs.Data);
        }

        /// <summary>
        /// Handles 'Paste' of fixture assignment UI after cut/copy operation.
        /// </summary>
        /// <param name="parameter">parameter to hold the context menu control</param>
        protected override void Paste(object parameter)
        {
            // Clipboard content decides the route: a switch leg group always uses the group paste
            // command, whose own check sends any other content back here to the base paste.
            if (Singleton<UIFramework.WpfCore.Clipboard>.Instance.CurrentClipboardObject is SwitchLegGroupModelView)
            {
                this.PasteFixtureAssignmentUICommand.Execute(null);
            }
            else
            {
                base.Paste(parameter);
            }
        }

        /// <summary>
        /// Paste copied switch leg event handler.
        /// </summary>
        /// <param name="switchLegToPaste">SwitchLegModelView instance</param>
        /// <param name="areaModelView">current area model view</param>
        protected override void PasteCopiedSwitchLeg(SwitchLegModelView switchLegToPaste, AreaModelView areaModelView)
        {
            // A leg that belongs to a group is pasted by duplicating its first group rather than
            // the leg alone. The paste option is switched from Switchleg to Switchleggroup first,
            // adding it only when missing, and then all legs of the copy go into one new zone when
            // the load type supports zoning.
            if (switchLegToPaste.AssociatedSwitchLegGroupModelViews.Any())
            {
                ZoneModelView associatedZone = null;
                try
                {
                    ClipboardContext.Instance.Options.Remove(Preferences.PasteTypes.SwitchLeg);
                    if (!ClipboardContext.Instance.Options.Keys.Contains(Preferences.PasteTypes.SwitchLegGroup))
                    {
                        ClipboardContext.Instance.Options.Add(Preferences.PasteTypes.SwitchLegGroup, true);
                    }
                    SwitchLegGroupModelView switchLegGroup = areaModelView.PasteSwitchLegGroup(switchLegToPaste.AssociatedSwitchLegGroupModelViews.First());
                    if (switchLegToPaste.LoadType.DoesLoadTypeSupportZoning())
                    {
                        associatedZone = areaModelView.AddNewZoneModelView();
                    }
                    switchLegGroup.AssociatedSwitchLegModelViews.ToList().ForEach(swl =>
                    {
                        associatedZone?.AssignSwitchLeg(swl);
                    });
                }
                finally
                {
                    // As in the group paste, a new zone that received no zonables is deleted, even
                    // when an exception ends the paste early.
                    if (associatedZone != null && associatedZone.AssociatedZonableModelViewCollection.Count == 0)
                    {
                        associatedZone.Delete();
                    }
                }
            }
            else
            {
                base.PasteCopiedSwitchLeg(switchLegToPaste, areaModelView);
            }
        }

        /// <summary>
        /// Method to create a new zone and assign to moving zonable modelview.
        /// </summary>
        /// <param name="cutZonable">Zonable modelview which is moved during cut/paste release.</param>
        protected override void MoveZonableModelView(IZonableModelView cutZonable)
        {
            // Daylighting retention has to be checked before the move: when it can be kept, retain
            // info is captured now and reapplied afterwards; otherwise the user is asked, and a
            // negative answer cancels the whole move. A leg in a group moves its first group as a
            // whole with all of its legs, while any other zonable uses the base move.
            AreaModelView areaModelView = this.SelectedAreaModelView;
            var retainInfoToReapply = new List<DaylightRetainInfo>();
            SwitchLegModelView switchLegModelView = cutZonable as SwitchLegModelView;
            if (switchLegModelView != null && switchLegModelView.AssociatedSwitchLegGroupModelViews.Any())
            {
                //Fixtures are added to SwitchlegGroup, not to SwitchLeg in case of Zone form layout
                var switchLegGroup = switchLegModelView.AssociatedSwitchLegGroupModelViews.First();
                var sourceSwitchLegs = switchLegGroup.AssociatedSwitchLegModelViews;
                
                if (DaylightingUtility.Instance.CanRetainDaylightingOnMove(areaModelView, sourceSwitchLegs))
                {
                    var daylightables = switchLegModelView.AssociatedSwitchLegGroupModelViews.SelectMany(sg => sg.AssociatedSwitchLegModelViews.OfType<IDaylightableModelView>().Select(d => d.Daylightable));
                    retainInfoToReapply.AddRange(DaylightingUtility.Instance.GetDaylightRetainInfo(daylightables));
                }
                else if (!DevicePropertiesChangeHandler.ShowMessageOnUpdateLoadTypeForDaylight())
                {
                    return;
                }
                areaModelView.MoveSwitchLegGroup(switchLegModelView.AssociatedSwitchLegGroupModelViews.First());
            }
            else
            {
                IDaylightableModelView daylightableModelView = cutZonable as IDaylightableModelView;
                if (DaylightingUtility.Instance.CanRetainDaylightingOnMove(areaModelView, daylightableModelView))
                {
                    // Need to checks if daylighting can be retained when move occurs, this can only be checked prior to the move
                    DaylightRetainInfo daylightRetainInfo = DaylightingUtility.Instance.GetDaylightRetainInfo(daylightableModelView.Daylightable);
                    // A null retain info is skipped so only real entries are reapplied.
                    if (daylightRetainInfo != null)
                    {
                        retainInfoToReapply.Add(daylightRetainInfo);
                    }                
                }
                else if (!DevicePropertiesChangeHandler.ShowMessageOnUpdateLoadTypeForDaylight())
                {
                    return;
                }
                // This method must be called after the check above, otherwise it will always be false
                base.MoveZonableModelView(cutZonable);          
            }
            // Reached after either kind of move, with an empty list when retention was not
            // possible.
            DaylightingUtility.Instance.SetDaylightInfo(retainInfoToReapply);
        }

        /// <summary>
        /// Method handles when the selected area changes.
        /// </summary>
        /// <param name="args">The event args</param>
        protected override void OnSelectedAreaChanged(UIEventArgs args)
        {
            // The handler is detached from the old area before the base changes
            // SelectedAreaModelView; otherwise the old area would keep notifying this view model.
            if (SelectedAreaModelView != null)
            {
                this.SelectedAreaModelView.PropertyChanged -= SelectedAreaModelView_PropertyChanged;
            }
            base.OnSelectedAreaChanged(args);
            if (this.IsLeaf)
            {
                // The first visit to a leaf area picks Segmented when it has a multi-zone group,
                // else Default. A remembered Default is upgraded to Segmented when a multi-zone
                // group has appeared since, while a remembered Segmented is kept as it is.
                // Non-leaf areas get no entry, no handler and no layout event.
                if (!areaViews.ContainsKey(this.SelectedAreaModelView))
                {
                    var loadsViewType = this.SelectedAreaModelView.HasSwitchLegGroupWithMultipleZone.GetValueOrDefault() ? LoadsViewType.Segmented : LoadsViewType.Default;
                    //SelectedAreaModelView.HasSwitchLegGroupWithMultipleZone may return null during the project/area deletion, in this case, we use Default Layout
                    areaViews.Add(this.SelectedAreaModelView, loadsViewType);
                }
                else if(this.SelectedAreaModelView.HasSwitchLegGroupWithMultipleZone.GetValueOrDefault() && areaViews[this.SelectedAreaModelView] == LoadsViewType.Default)
                {
                    areaViews[this.SelectedAreaModelView] = LoadsViewType.Segmented;
                }
                // Removing before adding keeps exactly one subscription, even when this area was
                // already subscribed.
                this.SelectedAreaModelView.PropertyChanged -= SelectedAreaModelView_PropertyChanged;
                this.SelectedAreaModelView.PropertyChanged += SelectedAreaModelView_PropertyChanged;
                // The stored layout is published on every selection of a leaf area, not only when
                // it changes.
                this.SwitchToView(areaViews[this.SelectedAreaModelView]);
            }
        }


        /// <summary>
        /// The event handler called when the collection changes.
        /// </summary>
        protected override void PopulateLoadsCollection()
        {
            // For a leaf area with a multi-zone group, the loads list is built from fixture
            // assignment UIs, smart lamp emitters and emitter fixture assignments, then sorted by
            // Id, and the three source collections are watched. In every case, if AllLoads is
            // still null afterwards, the base builds the list.
            if (this.IsLeaf)
            {
                //The last column view of this area has a switchleg group with multiple zone
                if (SelectedAreaModelView.HasSwitchLegGroupWithMultipleZone == true)
                {
                    allLoads = new ObservableCollection<ILoadViewModel>();

                    this.SelectedAreaModelView.NonShadeFixtureAssignmentUIs.ForEach(this.AddFixtureAssignmentUIViewModel);
                    this.SelectedAreaModelView.SmartLampModelViewCollection.ForEach(smartLamp => this.AddEmitterViewModel(smartLamp.EmitterModelView));
                    this.SelectedAreaModelView.EmitterModelViewCollection.SelectMany(e => e.FixtureAssignmentModelViewCollection).
                                                                            OfType<EmitterFixtureAssignmentModelView>().
                                                                            ForEach(fa => AddEmitterFixtureAssignmentViewModel(fa));
                    //instead of add range to list binding on column view data grid issue ,  the alloads should be added one by one
                    this.AllLoads = new ObservableCollection<ILoadViewModel>(this.AllLoads.OrderBy(load => load.Id).ToList());

                    // From here on, added or removed fixture assignment UIs update AllLoads
                    // through OnFixtureAssignmentsUICollectionChange.
                    this.SelectedAreaModelView.NonShadeFixtureAssignmentUIs.CollectionChanged += this.OnFixtureAssignmentsUICollectionChange;
                    this.SelectedAreaModelView.SmartLampModelViewCollection.CollectionChanged += this.OnSmartLampsCollectionChange;
                    this.SelectedAreaModelView.EmitterModelViewCollection.CollectionChanged += this.OnEmitterCollectionChange;
                    this.SetFilteredLoadsList();
                }
            }

            if (this.AllLoads == null)
            {
                base.PopulateLoadsCollection();
            }
        }

        protected override void ClearLoadsCollection()
        {
            // The fixture assignment UI handler is unhooked before the base clears the list, so no
            // add or remove event lands while the list is being rebuilt.
            this.SelectedAreaModelView.NonShadeFixtureAssignmentUIs.CollectionChanged -= this.OnFixtureAssignmentsUICollectionChange;
            base.ClearLoadsCollection();
        }

        /// <summary>
        /// The event handler called when the collection changes.
        /// </summary>
        /// <param name="sender">The collection.</param>
        /// <param name="e">The event args that includes the event type.</param>
        private void OnFixtureAssignmentsUICollectionChange(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset leave AllLoads as it is.
            // Items that are not FixtureAssignmentUI are skipped by OfType.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (FixtureAssignmentUI fixtureAssignmentUI in e.NewItems.OfType<FixtureAssignmentUI>())
                    {
                        this.AddFixtureAssignmentUIViewModel(fixtureAssignmentUI);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (FixtureAssignmentUI fixtureAssignmentUI in e.OldItems.OfType<FixtureAssignmentUI>())
                    {
                        this.RemoveFixtureAssignmentUIViewModel(fixtureAssignmentUI);
                    }
                    break;
            }
        }

        private void AddFixtureAssignmentUIViewModel(FixtureAssignmentUI fixtureAssignmentUI)
        {
            // Initialize runs before the row is added to AllLoads.
            ILoadViewModel viewModel = new FixtureAssignmentUIViewModel(fixtureAssignmentUI);
            viewModel.Initialize();
            this.AllLoads.Add(viewModel);
        }

        private void RemoveFixtureAssignmentUIViewModel(FixtureAssignmentUI fixtureAssignmentUI)
        {
            // Removes every row whose Id equals the UI's Id; ToList collects the matches before
            // any removal from AllLoads starts.
            this.AllLoads.Where(load => load.Id.Equals(fixtureAssignmentUI.Id)).ToList().ForEach(viewModel => this.RemoveLoadViewModel(viewModel));
        }

        /// <summary>
        /// The event handler called when a property of the selected area changes.
        /// </summary>
        /// <param name="sender">The area.</param>
        /// <param name="e">The event args that include the property name.</param>
        private void SelectedAreaModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to the multi-zone state or to the fixture assignment lists can flip the
            // layout; an area that stops being a leaf or is deleted drops its remembered layout,
            // so a later visit chooses afresh.
            var areaModelView = sender as AreaModelView;
            if (e.PropertyName == "HasSwitchLegGroupWithMultipleZone" || e.PropertyName == "NonShadeFixtureAssignmentModelViews" || e.PropertyName == "NonShadeFixtureAssignmentUIs")
            {
                this.UpdateView(areaModelView);
            }
            else if (e.PropertyName == "IsLeaf" && !areaModelView.IsLeaf && areaViews.ContainsKey(areaModelView))
            {
                areaViews.Remove(areaModelView);
            }
            else if (e.PropertyName == "IsDeleted" && areaModelView.IsDeleted && areaViews.ContainsKey(areaModelView))
            {
                areaViews.Remove(areaModelView);
            }
        }

        private void UpdateView(AreaModelView selectedAreaModelView)
        {
            // Rebuilds only when the multi-zone state and the remembered layout disagree:
            // multi-zone with Default switches to Segmented, no multi-zone with Segmented switches
            // to Default, and matching states do nothing. A null flag counts as false. The flag
            // comes from the argument but the layout is read for SelectedAreaModelView. Clear runs
            // before Populate, and SwitchToView runs last so the published layout matches the
            // rebuilt list.
            bool isSwitchLegGroupWithMultipleZone = selectedAreaModelView.HasSwitchLegGroupWithMultipleZone == true;
            if (isSwitchLegGroupWithMultipleZone && areaViews[this.SelectedAreaModelView] == LoadsViewType.Default)
            {
                this.ClearLoadsCollection();
                this.PopulateLoadsCollection();
                this.SwitchToView(LoadsViewType.Segmented);
            }
            else if (!isSwitchLegGroupWithMultipleZone && areaViews[this.SelectedAreaModelView] == LoadsViewType.Segmented)
            {
                this.ClearLoadsCollection();
                this.PopulateLoadsCollection();
                this.SwitchToView(LoadsViewType.Default);
            }
        }

        protected override bool IsRaiseLowerConfigurationSupported(RaiseLowerConfiguration raiseLowerConfigurationType)
        {
            // Every raise/lower configuration is allowed except ProgrammingInProgress.
            var isSupported = true;
            if (raiseLowerConfigurationType == RaiseLowerConfiguration.ProgrammingInProgress)
            {
                isSupported = false;
            }
            return isSupported;
        }

        #endregion

        #region Cleanup
        protected override void OnDispose()
        {
            // Unhooks the area handler and forgets all remembered layouts before the base cleanup
            // runs.
            if (SelectedAreaModelView != null)
            {
                this.SelectedAreaModelView.PropertyChanged -= SelectedAreaModelView_PropertyChanged;
            }
            this.areaViews.Clear();
            base.OnDispose();
        }

        protected override bool CanShowCreeLoad(object parameter)
        {
            // Always false, whatever the parameter.
            return false;
        }

        #endregion
    }
}
