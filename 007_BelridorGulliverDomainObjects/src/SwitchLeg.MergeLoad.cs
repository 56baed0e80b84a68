/*
 * Extends the switch leg with load-level operations. It checks whether a fixture assignment may
 * join it given breaker size ratings, keeps a single connection-representative graphic, lists the
 * link and output connection types it allows, and merges another switch leg into it. Merging runs
 * in two stages: MergeLoad first reconciles phase control and third-level programming values that
 * would block the merge, then runs MergeLoadCommand, which calls back into MergeLoadInternal to
 * move or combine fixture assignments, delete the source and refresh drawings. Emergency mode is
 * pushed through a command and pulled back from the assigned graphics by ResetEmergencyModeType.
 * Cloud sync and project map records are created lazily and cleared by their delete methods.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLeg 
    {
        /// <summary>
        /// Check if the fixture assignment can be merged with this Receptacle Load 
        /// </summary>
        /// <returns></returns>
        internal Boolean CanMergeFixtureAssignmentWithReceptacleLoad(FixtureAssignment fixtureAssignmentToMove)
        {
            // Starts true, so an assignment with no downstream receptacles, or a switch leg with
            // no controller, counts as mergeable.
            bool isBreakerCompatiable = true;
            // Only downstream receptacles are checked; other receptacle devices tied to the
            // assignment take no part.
            var DownStreamReceptacles = fixtureAssignmentToMove.GetAssociatedReceptacleDevices().Where(device => device.IsDownstreamReceptacle);

            foreach (var downstreamReceptacle in DownStreamReceptacles)
            {
                // When there is no zonable controller or no communications master, the check is
                // skipped for every receptacle and the result stays true.
                var controllerDevice = this.ZonableControllerAssignedTo?.CommunicationsMasterDevice;
                // One incompatible receptacle is enough; break stops scanning the rest.
                if (controllerDevice != null && !this.CheckBreakerSizeTypesCompatibility(controllerDevice, downstreamReceptacle))
                {
                    isBreakerCompatiable = false;
                    break;
                }
            }
            return isBreakerCompatiable;
        }

        /// <summary>
        /// Check if the controller's breaker size is compatible with the downstream receptacle
        /// </summary>
        /// <returns></returns>
        private Boolean CheckBreakerSizeTypesCompatibility(DomainDeviceBase controllerDevice, ReceptacleControlStationDevice downstreamReceptacle)
        {
                // Compares the breaker size types as numbers: the controller passes if its value
                // is at least the receptacle's. E.g. controller 2 with receptacle 3 fails, while 3
                // with 3 passes. A controller model with no receptacle info always passes.
                if (controllerDevice.ModelInfo.ReceptacleInfo != null && controllerDevice.ModelInfo.ReceptacleInfo.BreakerSizeType.GetValue() < downstreamReceptacle.ModelInfo.ReceptacleInfo.BreakerSizeType.GetValue())
                {
                    return false;
                }
                return true;
        }

        /// <summary>
        /// Returns the default graphical object for this switch leg based on conditions in the following order
        /// 1. If there is a default fixture assignment, then return that.
        /// 2. If it contains a graphical fixture assignment with default connection representative, then return that.
        /// 3. If it contains any graphical fixture assignments, get the first graphical fixture assignment,
        ///    make it the default connection and return that. 
        /// </summary>
        /// <returns>The default graphical object for this switch leg.</returns>
        internal GraphicalDomainObjectBase GetDefaultGraphicalObject()
        {
            // Looking up the default fixture assignment also clears the representative flag on
            // every other graphic, so this call can change drawing data even though it only
            // returns a value.
            FixtureAssignment defaultFixtureAssignment = this.GetDefaultFixtureAssignment();
            if (defaultFixtureAssignment != null)
            {
                return defaultFixtureAssignment.DefaultAssignedGraphicalObject;
            }
            else
            {
                // Reached only when no fixture assignment's graphic is flagged; OfType drops
                // graphical objects of other kinds.
                var graphicalFixtureAssignments = this.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>();
                // get gfa with connection representative 
                var gfaWithConnectionRep = graphicalFixtureAssignments.FirstOrDefault(gFA => ((SinglePointData)gFA.GetDrawingData()).IsConnectionRepresentative);
                // if no gfa with connection representative, then get the first gfa and set it has connection representative
                if (gfaWithConnectionRep == null && graphicalFixtureAssignments.Any())
                {
                    // Promotes the first graphic by writing the flag into its drawing data;
                    // marking DrawingData dirty lets the change be saved and reach listeners. When
                    // the switch leg has no graphical fixture assignments, null is returned.
                    gfaWithConnectionRep = graphicalFixtureAssignments.First();
                    Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData(gfaWithConnectionRep.DrawingData as SinglePointData, true);
                    gfaWithConnectionRep.RaisePropertyChangeAndMarkDirty("DrawingData");
                }
                return gfaWithConnectionRep;
            }
        }

        /// <summary>
        /// Returns the default fixture assignment for this switch leg: the fixture assignment whose
        /// assigned graphical object is the connection representative.
        /// If one is found, all other graphical fixture assignments of this switch leg are no longer
        /// marked as connection representative.
        /// </summary>
        /// <returns>The default fixture assignment for this switch leg, or null.</returns>
        internal FixtureAssignment GetDefaultFixtureAssignment()
        {
            // The first fixture assignment whose graphic carries the representative flag wins;
            // assignments without a graphic are filtered out before the cast.
            var defaultFA = GetFixtureAssignments().FirstOrDefault(fA => fA.GetAssignedGraphicalObject() != null
            &&((SinglePointData)((IGraphicalDomainObject)fA.GetAssignedGraphicalObject()).GetDrawingData()).IsConnectionRepresentative);
            if (defaultFA != null)
            {
                // Keeps one representative per switch leg: every other flagged graphic is
                // unflagged. The query is lazy and is evaluated when ForEach runs.
                var otherGFAsWithConnectionRepresentative = GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>(
                    ).Where( gFA => ((SinglePointData)gFA.GetDrawingData()).IsConnectionRepresentative
                    && !defaultFA.GetAssignedGraphicalObject().Equals(gFA));
                
                // Each cleared graphic is marked dirty on DrawingData so the flag change is saved.
                otherGFAsWithConnectionRepresentative.ForEach(gfa => { Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData(gfa.DrawingData as SinglePointData, false);
                                                                gfa.RaisePropertyChangeAndMarkDirty("DrawingData"); });
            }
            return defaultFA;
        }

        /// <summary>
        /// Returns all connection types applicable to this switchleg
        /// </summary>
        /// <returns>List of connection types (could be link or output)</returns>
        public virtual IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                // A new list is built on every get, so callers can change it without affecting the
                // switch leg.
                List<ConnectionType> connectionTypes = new List<ConnectionType>();
                if (this.LoadType == LoadType.DT)
                {
                    // This digital link type is offered only for DT loads.
                    connectionTypes.Add(LinkConnection.HomeWorksDigital);
                }
                // These link types and the Load output are offered for every load type.
                connectionTypes.Add(LinkConnection.Eco);
                connectionTypes.Add(LinkConnection.EcoLoad);
                connectionTypes.Add(LinkConnection.Dali);
                connectionTypes.Add(LinkConnection.DaliSimplyWhite);
                connectionTypes.Add(LinkConnection.DaliCCT);
                connectionTypes.Add(OutputConnection.Load);
                // At most one zone output type is added, and only when a zone is associated.
                // Checks run in order, so a smart load gets EcoDaliZone even if its load type is
                // also HVAC or CCO; anything not matched gets NonEcoDaliZone.
                if (AssociatedZone != null)
                {
                    if (IsSmartLoad)
                    {
                        connectionTypes.Add(OutputConnection.EcoDaliZone);
                    }
                    else if (LoadType.IsHvac())
                    {
                        connectionTypes.Add(OutputConnection.HVACZone);
                    }
                    else if (LoadType.IsCCOLoadType())
                    {
                        connectionTypes.Add(OutputConnection.CCOLoad);
                    }
                    else
                    {
                        connectionTypes.Add(OutputConnection.NonEcoDaliZone);
                    }

                }
                return connectionTypes;

            }
        }

        /// <summary>
        /// Get all the Link associated with this switchleg
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Links come only through the zonable controller; a switch leg without one returns an
            // empty list, not null.
            List<Link> links = new List<Link>();
            if (ZonableControllerAssignedTo != null)
            {
                links.AddRange(ZonableControllerAssignedTo.GetLinksAssignedTo());
            }
            return links;
        }

        /// <summary>
        /// Updates lamp life expectancy of switch leg from fixture.
        /// </summary>
        internal void UpdateLampLifeExpectancy()
        {
            // Takes the value from the first assigned fixture only, so at least one fixture must
            // be assigned before this is called.
            this.LampSettingsContainer.LampLifeExpectancy = AssignedFixture[0].LampLifeExpectancy;
        }

        /// <summary>
        /// Returns whether any fixture assigned to this switch leg is always emergency.
        /// </summary>
        /// <returns>True if any assigned fixture is always emergency.</returns>
        internal bool IsAlwaysEmergency()
        {
            // Used by ResetEmergencyModeType to keep emergency mode set even when no graphic is
            // flagged as emergency.
            return AssignedFixture.Any(fixture => fixture.IsAlwaysEmergency);
        }

        /// <summary>
        /// Method to merge all FixtureAssignments for MLV to first FixtureAssignment
        /// </summary>
        internal void MergeFixtureAssignmentsOnReplaceFixture()
        {
            // With one or no fixture assignments there is nothing to merge.
            if (this.ObservableFixtureAssignments.Count > 1)
            {
                // The first assignment is the target; every other switch leg fixture assignment is
                // folded into it.
                var fA = this.ObservableFixtureAssignments.First() as SwitchLegFixtureAssignment;
                // ToList iterates over a copy, so the loop is not disturbed if merging changes the
                // observable collection.
                foreach (var fixtureAssignment in this.ObservableFixtureAssignments.OfType<SwitchLegFixtureAssignment>().ToList())
                {
                    if (!fixtureAssignment.Equals(fA))
                    {
                        fA.MergeFixtureCircuitInternal(fixtureAssignment);
                    }
                }
            }
        }

        /// <summary>
        /// Merges this lighting load with the given switch leg.
        /// </summary>
        /// <param name="source">The switch leg that has to be merged with lighting load.</param>
        public void MergeLoad(SwitchLeg source)
        {
            // Conflicting properties are reconciled first because the command's rule checks would
            // otherwise reject the merge for them.
            this.FixSomeConflictingPropertiesBeforeMerge(source);
            MergeLoadCommand mergeLoadCommand = new MergeLoadCommand(this, source);
            mergeLoadCommand.Execute();
        }

        /// <summary>
        /// Called by the MergeLoadCommand to merge loads.
        /// </summary>
        /// <param name="source">Switch leg which should be merged with this object.</param>
        internal void MergeLoadInternal(SwitchLeg source)
        {
            //Save the state of this and the source
            var targetFixtureAssignments = this.GetFixtureAssignments();
            // The source's representative graphic is captured before its assignments move, since
            // the source is deleted afterwards.
            GraphicalFixtureAssignment defaultGFAOfSourceSWL = source.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>(
                ).FirstOrDefault(gfa => ((SinglePointData)gfa.DrawingData).IsConnectionRepresentative);
            // The source's first graphic of any kind, kept so its reference note can be refreshed
            // once the merge is done.
            GraphicalDomainObjectBase defaultGraphicalObjectOfSourceSWL = source.GetAssignedGraphicalObjects().FirstOrDefault();

            // while moving fas from the source to target, move only only fas that do not already exist in the target
            source.GetFixtureAssignments().OfType<SwitchLegFixtureAssignment>().ToList().ForEach(fa =>
            {
                // Assignments are matched by assigned fixture: if this switch leg already holds
                // the same fixture the circuits are combined, otherwise the whole assignment moves
                // over. E.g. source A,B and target B,C: B merges into the target's B and A moves,
                // giving A,B,C. ToList lets moves happen while iterating the source.
                var tfa = targetFixtureAssignments.FirstOrDefault(tfa => tfa.AssignedFixture.Equals(fa.AssignedFixture)) as SwitchLegFixtureAssignment;
                if (tfa != null)
                {
                    tfa.MergeFixtureCircuitInternal(fa);
                }
                else
                {
                    this.MoveChildInternal(fa);
                }
            });

            //Now delete the source
            source.Delete();

            // The source's former representative graphic refreshes its default fixture assignment
            // data after the move and deletion.
            if (defaultGFAOfSourceSWL != null)
            {
                defaultGFAOfSourceSWL.UpdateDefaultFixtureAssignmentData();
            }

            // Reference notes are recomputed on this switch leg's first graphic and on the
            // source's former first graphic, which may be different objects.
            GraphicalDomainObjectBase newDefaultGraphicalObject = GetAssignedGraphicalObjects().FirstOrDefault();
            if (newDefaultGraphicalObject != null)
            {
                newDefaultGraphicalObject.AddOrRemoveReferenceNote();
            }
            if (defaultGraphicalObjectOfSourceSWL != null)
            {
                defaultGraphicalObjectOfSourceSWL.AddOrRemoveReferenceNote();
            }
            // Graphical data is refreshed last, after assignments and notes have settled.
            this.UpdateGraphicalData();
        }

        /// <summary>
        /// Acts only when the single blocking rule error is a breaker hardware type mismatch; with
        /// no errors or any other error, nothing is changed and the command's own checks decide.
        /// </summary>
        private void FixSomeConflictingPropertiesBeforeMerge(SwitchLeg sourceSwl)
        {
            // The command is built only to run its checks; it is not executed here.
            var errors = new MergeLoadCommand(this, sourceSwl).CanExecuteAll();

            // An attempt to reduce code duplication will lead to circular dependency issue.

            //Not merge if phasecontrol is different and swl has controller and properties are not eqaul
            if (errors.Count == 1 && errors[0] == BusinessRulesErrorCodeEnum.LOAD_BREAKER_HARDWARE_TYPE_MISMATCH)
            {
                // Compares the first fixture of each switch leg and returns the names of the
                // properties that differ, so each switch leg needs at least one fixture
                // assignment.
                sourceSwl.GetFixtureAssignments().First().AssignedFixture.IsValidForMergingInLoad(this.GetFixtureAssignments()[0].AssignedFixture,out IReadOnlyList<string> properties);
                // if phase, software pll,slushing, softstart is different and swls are in controller then update fixtures phasecontrol value to default existing phecontrol value.     
                if (properties.Contains(DomainUtilityFunctions.GetPropertyDisplayName(typeof(Fixture), nameof(PhaseControl))) && GulliverConfiguration.Instance.ProductType == ProductType.Radionova && sourceSwl.LoadType == this.LoadType)
                {
                    // Reached only when phase control differs, the product type matches and both
                    // load types are equal. With no controller on either side, both sides reset to
                    // the load type's default phase control; otherwise the side without a
                    // controller takes the phase control of the side that has one. When both have
                    // controllers, nothing changes.
                    if (this.associatedController == null && sourceSwl.associatedController == null)
                    {
                        var phaseControlToSet = PhaseControlHelper.GetDefaultPhaseControl(this.LoadType);
                        this.AssignedFixture.ForEach(f =>
                        {
                            f.PhaseControl = phaseControlToSet;
                        });
                        sourceSwl.AssignedFixture.ForEach(f =>
                        {
                            f.PhaseControl = phaseControlToSet;
                        });
                    }
                    else if (this.associatedController == null && sourceSwl.associatedController != null)
                    {
                        this.AssignedFixture.ForEach(f =>
                        {
                            f.PhaseControl = sourceSwl.PhaseControl;
                        });                    
                    }
                    else if (this.associatedController != null && sourceSwl.associatedController == null)
                    {
                        sourceSwl.AssignedFixture.ForEach (f =>
                        {
                            f.PhaseControl = this.PhaseControl;
                        });
                    }
                        
                }
                // These property names are matched with nameof, while phase control above is
                // matched by its display name.
                if ( properties.Any(p => p == nameof(Fixture.SoftwarePll) 
                                        || p == nameof(Fixture.Slushing) 
                                        || p == nameof(Fixture.SoftStart)))
                {
                    var fixtures = sourceSwl.AssignedFixture;
                    // For user-defined fixtures the values are copied onto the fixtures
                    // themselves, not onto the switch leg.
                    var userDefinedFixture = fixtures.Where(f => f.IsUserDefined);
                    if (userDefinedFixture.Any())
                    {
                        // Gathers every fixture on every switch leg that uses any of these
                        // user-defined fixtures; if any of them is not on the source, copying
                        // would reach other loads, so nothing is copied.
                        if (!userDefinedFixture.SelectMany(f => f.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>().Select(fa => (SwitchLeg)fa.BelridorParent))
                            .SelectMany(swl => swl.AssignedFixture).Distinct().Where(f => !sourceSwl.AssignedFixture.Contains(f)).Any())
                        {
                            if (fixtures.Count == 1)
                            {
                                // All three values come from this switch leg's first fixture.
                                fixtures[0].CopyPropertiesForThirdLevelProgramming(this.AssignedFixture.First());
                            }
                            else
                            {
                                // With several fixtures, validation is suspended for the whole
                                // batch of copies rather than running after each fixture.
                                using (Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock())
                                {
                                    fixtures.ForEach(fix => fix.CopyPropertiesForThirdLevelProgramming(this.AssignedFixture.First()));
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        // Without user-defined fixtures the values are copied at switch leg level,
                        // from this switch leg onto the source.
                        sourceSwl.CopyPropertiesForThirdLevelProgramming(this);
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites this switch leg's software PLL, soft start and slushing with the given switch
        /// leg's values.
        /// </summary>
        private void CopyPropertiesForThirdLevelProgramming(SwitchLeg switchLegToCopy)
        {
            SoftwarePll = switchLegToCopy.SoftwarePll;
            SoftStart = switchLegToCopy.SoftStart;
            Slushing = switchLegToCopy.Slushing;
        }

        /// <summary>
        /// Sets the given switch leg to the given state, for eg emergency, normal.
        /// </summary>
        /// <param name="emergencyLevel">Emergency type which has to be set.</param>
        /// <param name="selectedGraphicalItemsOfSWL">List of selected graphical items of the switch leg, for only the selected graphical items the emergency level will be set.</param>      
        public void SetEmergencyForSWLAndGraphicalItem(EmergencyModeType emergencyLevel, List<GraphicalObjectBase> selectedGraphicalItemsOfSWL)
        {
            // The change runs through a command, and only the given graphical items receive the
            // new level.
            var cmd = new SetEmergencyLevelForSwitchLegAndGraphicalItem(emergencyLevel, this, selectedGraphicalItemsOfSWL);
            cmd.Execute();
        }

        /// <summary>
        /// Resets the emergency mode of this switch leg from its assigned graphical objects
        /// </summary>
        internal void ResetEmergencyModeType()
        {
            // Nothing changes for load types without emergency support or for a switch leg with no
            // assigned graphics.
            var relatedGraphicalDomainObjects = GetAssignedGraphicalObjects();
            if (LoadType.SupportsEmergencyMode() && relatedGraphicalDomainObjects.Any())
            {
                // Any flagged fixture graphic or switch leg group graphic makes the switch leg
                // emergency. The property is set only when the current mode is not already an
                // emergency type, so an existing emergency variant is kept.
                if (relatedGraphicalDomainObjects.OfType<GraphicalFixtureAssignment>().Any(gdo => gdo.IsSetAsEmergency) ||
                    relatedGraphicalDomainObjects.OfType<GraphicalSwitchLegGroup>().Any(gdo => gdo.IsSetAsEmergency))
                {
                    if (!EmergencyModeType.IsEmergencyModeType())
                    {
                        this.SetProperty("EmergencyModeType", EmergencyModeType.Emergency);
                    }
                }
                else if (EmergencyModeType.IsEmergencyModeType() && !IsAlwaysEmergency())
                {
                    // Falls back to Normal only when no graphic is flagged, the mode is an
                    // emergency type and no assigned fixture is always emergency.
                    this.SetProperty("EmergencyModeType", EmergencyModeType.Normal);
                }
            }
        }

        /// <summary>
        /// Updates the Fixture assignment orders in a switchleg for a retrofit controller.
        /// </summary>
        /// <param name="newlyOrderedGFAs">Dict{GraphicalFixtureAssignment, newOrder}</param>
        public void UpdateCircuitOrder(IDictionary<GraphicalFixtureAssignment, ushort> newlyOrderedGFAs)
        {
            // Keys are the fixture assignment graphics and values their new order positions; the
            // command applies them.
            var cmd =  new UpdateCircuitOrderCommand(this, newlyOrderedGFAs);
            cmd.Execute();
        }

        public void DeleteCloudSyncableObjectDetails()
        {
            // Deletes the record and drops the reference, so the next Get builds a new one.
            if (cloudSyncableObjectDetails != null)
            {
                cloudSyncableObjectDetails.Delete();
                cloudSyncableObjectDetails = null;
            }
        }

        public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
        {
            if (cloudSyncableObjectDetails == null)
            {
                // Created on first request from this switch leg's Id and object type, with the
                // last two values null, then cached for later calls.
                cloudSyncableObjectDetails = new CloudSyncableObjectDetails(Id, (ushort)ObjectType, null, null);
            }

            return cloudSyncableObjectDetails;
        }

        public void DeleteMyProjectItemsToDomainObjectMap()
        {
            // Follows the same pattern as the cloud sync record: delete, then clear so it can be
            // rebuilt.
            if (myProjectItemsToDomainObjectMap != null)
            {
                myProjectItemsToDomainObjectMap.Delete();
                myProjectItemsToDomainObjectMap = null;
            }
        }

        public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap == null)
            {
                // Built on first request from Id and object type, then reused.
                myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(Id, (ushort)ObjectType);
            }

            return myProjectItemsToDomainObjectMap;
        }
    }

}
