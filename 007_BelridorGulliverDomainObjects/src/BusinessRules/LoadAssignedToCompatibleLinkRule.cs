/*
 * Decides whether a command or property change may proceed by checking that each affected load's
 * load type can be driven by the ballast link it sits on or is moving to. The command overload of
 * ValidateRule branches on the command type: zone-control assignment, fixture reassignment,
 * multi-zone load-type change, link assignment and zone-type change. The property overload handles
 * AssignedFixture and LoadType edits on zones, fixture assignments, fixtures and fixture groups.
 * Both overloads use shared helpers: CanBeAssignedOnLink looks up load-to-link compatibility,
 * CheckLinkTypeCompatibility and GetLinkNodeInfoList check per-switchleg link-node metadata, and
 * further validators cover fixture objects and load types. A false result fails the rule; some
 * cases instead throw PreValidationException with a specific message, and DALI-on-hub failures
 * replace the rule's message key before returning false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to verify that the actual Preset or Fixture value can be assigned on the compatible Link
    /// </summary>
    internal class LoadAssignedToCompatibleLinkRule : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// The error message shown when the user tries to assign DALI load to the My Room GCU
        /// </summary>
        public const int daliWithGCUErrorMessage = 36206;

        /// <summary>
        /// The error message shown when the user tries to assign DALI load to the QuantumHub
        /// </summary>
        public const int daliWithQuantumHubErrorMessage = 36205;

        /// <summary>
        /// Private constructor for this rule.
        /// </summary>
        /// <param name="commandType">Type of the command that will be validated</param>
        /// <param name="domainObjectType">The domain object type</param>
        /// <param name="errorMessageStringKey">The StringKey of error message to be displayed upon rule failure</param>
        private LoadAssignedToCompatibleLinkRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey) 
        {
            // Every instance reports this same error code, whichever factory built it; only the
            // message key varies, and ValidateRule may overwrite that key for DALI failures.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadAssignedOnIncompatibleLink;
        }

        /// <summary>
        /// Private constructor for this rule
        /// </summary>
        /// <param name="domainObjectType">DomainObjectType this rule applies to</param>
        /// <param name="propertyName">PropertyName this rule applies to</param>
        /// <param name="errorMessageStringKey">I18NStringKey that represents the error message that shoudle be displayed when this rule fails.</param>
        private LoadAssignedToCompatibleLinkRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey) 
        {
            // Property-bound instances get the same error code as command-bound ones.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadAssignedOnIncompatibleLink;
        }
        #endregion

        #region BusinessRuleBase Members
        /// <summary>
        /// Factory method to create LoadAssignedToCompatibleLinkRule instances.
        /// </summary>
        /// <param name="commandType">Type of the command that will be validated</param>
        /// <param name="domainObjectType">The domain object type</param>
        /// <param name="errorMessageStringKey">The StringKey of error message to be displayed upon rule failure</param>
        /// <returns>LoadAssignedToCompatibleLinkRule instance.</returns>
        public static LoadAssignedToCompatibleLinkRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Builds an instance keyed to a command type; the command overload of ValidateRule is
            // the one that inspects command contents.
            return new LoadAssignedToCompatibleLinkRule(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Factory method to create LoadAssignedToCompatibleLinkRule instances.
        /// </summary>
        /// <param name="domainObjectType">Type that this rule applies to.</param>
        /// <param name="propertyName">PropertyName that this rule applies to.</param>
        /// <param name="errorMessageStringKey">StringKey for the message resource to be used when this rule fails.</param>
        /// <returns>LoadAssignedToCompatibleLinkRule instance.</returns>
        public static LoadAssignedToCompatibleLinkRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Builds an instance keyed to a property name; the property overload of ValidateRule
            // reads base.PropertyName and acts only for "AssignedFixture" and "LoadType".
            return new LoadAssignedToCompatibleLinkRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Overridable method to validate the pre-conditions in a command.
        /// </summary>
        /// <remarks>
        ///	Subclasses of this class should only overwrite this method if they do not wish
        ///	to perform the pre-condition logic in IsValid().  
        /// </remarks>
        /// <param name="command">ICommand whose preconditions need validation.</param>
        /// <param name="target">IDomainObject against which the command is being issued.</param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Zone-control assignment: the child is a zone control UI being placed on the target,
            // which is cast to Zone, and its parent device supplies the stairwell flag and the
            // link nodes used below.
            if (command is AssignItemCommand affixtureObjToZoneCmd && affixtureObjToZoneCmd.Child is ZoneControlUI remote)
            {
                var zone = (Zone)target;
                var touchPanel = remote.BelridorParent as DomainDeviceBase;

                if(zone != null)
                {
                    // The zone's stairwell flag and the device's stairwell-fixture flag must
                    // match. A stairwell zone needs a stairwell fixture device and an ordinary
                    // zone needs an ordinary device; either mismatch fails at once.
                    if((zone.IsStairwellLoadZone && !touchPanel.IsStairwellFixtureDevice) || (!zone.IsStairwellLoadZone && touchPanel.IsStairwellFixtureDevice))
                    {
                        return false;
                    }
                }

                // The link is checked only when all of these hold: the zone has switchlegs, the
                // first fixture on the first switchleg is a smart-load fixture, the control is not
                // a remote zone, and the device supports loads on its link. Otherwise this branch
                // falls through to the final true.
                if(zone.GetAssignedSwitchLegs().Any() && 
                    zone.GetAssignedSwitchLegs().First().ObservableFixtureAssignments[0].AssignedFixture.IsSmartLoadFixture && !remote.IsRemoteZone && remote.IsDeviceSupportLoadsOnLink)
                {
                    // If the ZoneControlUI's owner is a Link Owner then validation is performed on its associated Link. 
                    // Otherwise iterate through all the Link nodes and if all the link nodes are NOT Link Owners then validation fails 
                    foreach (var linkNode in touchPanel.GetLinkNodes())
                    {
                        // The first link node that owns its link decides the result; later nodes
                        // are not examined.
                        if (linkNode.LinkNodeInfo.IsLinkOwner)
                        {
                            var link = linkNode.LinkAssignedTo;
                            return CheckLinkTypeCompatibility(zone, link);
                        }
                    }

                    // Reached only when none of the device's link nodes owns a link, so there is
                    // no link to test against.
                    return false;
                }
            }
            else if (command is UpdateAssignedFixtureCommand updateAssignedFixtureObjectCommand)
            {
                // Validate whether the new Fixture/Preset(FixtureGroup) can be assigned to the Switchleg
                // Collecting all the switchlegs that are part of Fixture assignments/SwitchLegGroup 
                return VerifyFixtureAssignmentsCanBeUpdated(
                   updateAssignedFixtureObjectCommand.FixtureAssignmentsToUpdate.ToList(),
                   updateAssignedFixtureObjectCommand.NewFixtureObject);
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand updateSwitchLegFixtureAssignmentCommand)
            {
                // Validate the new LoadType to be changed which will change the new LinkType eligability.
                foreach (var switchleg in updateSwitchLegFixtureAssignmentCommand.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent) .Where(swl => !swl.HasIntegratedController && swl.AssociatedBallastLink != null))
                {
                    // A null result means the command does not change this switchleg's load type,
                    // so it is skipped.
                    LoadType? newLoadType = updateSwitchLegFixtureAssignmentCommand.GetNewLoadType(switchleg);

                    if (newLoadType.HasValue)
                    {
                        // The owner device is the parent of the link's owner node, taken only if
                        // it is an EnclosureDevice. A missing owner node or another parent type
                        // leaves it null, which sends validation to the plain link-type lookup.
                        EnclosureDevice targetDevice = switchleg.AssociatedBallastLink.GetOwnerLinkNode() != null ? switchleg.AssociatedBallastLink.GetOwnerLinkNode().BelridorParent as EnclosureDevice : null;

                        // If the device on Link is PowPakEco Single Zone Controller then validation is performed on its associated Link. 
                        // Otherwise iterate through all the Link nodes and if all the link nodes are NOT Link Owners then validation fails 
                        if (targetDevice != null && targetDevice.ModelInfo.IsPowPakEcoSingleZoneControllerDevice())
                        {
                            // For a single-zone controller device the switchleg's current link
                            // type is not used. Instead, the check passes if any owner link node
                            // is compatible with any ballast link type of the new load. A failure
                            // rejects the whole command; a pass moves on to the later
                            // switchlegs.
                            List<LinkType> linkTypes = newLoadType.Value.GetCompatibleBallastLinkTypes();
                            if (!targetDevice.GetLinkNodes().Any(ln => ln.LinkNodeInfo.IsLinkOwner && linkTypes.Any(lt => ln.IsCompatibleWithLinkType(lt))))
                            {
                                return false;
                            }
                        }
                        else if (!CanBeAssignedOnLink(newLoadType.Value, switchleg.AssociatedBallastLink.LinkInfo.LinkType))
                        {
                            return false;
                        }
                    }
                }

                // Passes when every switchleg with a new load type fits its link. It also passes
                // when the filter left no switchlegs, because all of them are integrated or lack a
                // ballast link.
                return true;
            }
            else if (command is AssignToLinkCommand assignToLinkCommand)
            {
                // Link-assignment path; the DALI check below runs first and applies whatever the
                // target is.
                Link assignedLink = assignToLinkCommand.Link;
                // The command parameters are read as an object array. The assignment is refused
                // when its first element is a DALI-controlled emitter and the link belongs to a
                // universal DALI device under a hub or room controller.
                if (((object[])command.CommandParameters)[0] is Emitter emitter && emitter.ControlType == ControlType.DALI && IsDaliAssignedOnQuantumHubOrGCU(assignedLink))
                {
                    // The room-controller message is chosen when the link owner's controlling
                    // processor is a room controller, otherwise the hub message. The integer
                    // constant is cast to a message key and replaces the key this instance was
                    // created with.
                    this.errorMessageStringKey = (I18NStringKey)(((DomainDeviceBase)assignedLink.ConnectionOwner).ControllingProcessor.IsMyRoomGCU() ? daliWithGCUErrorMessage : daliWithQuantumHubErrorMessage);
                    return false;
                }

                // Assigning an integrated controller model (emitters) on a ballast link is disallowed
                if (target is Zone zone)
                {
                    // Integrated-controller switchlegs cannot move to a ballast link, so a single
                    // one blocks the whole zone.
                    if (zone.GetAssignedSwitchLegs().Any(swl => swl.IsIntegratedControlSwitchleg))
                    {
                        return false;
                    }

                    // A zone with switchlegs is judged entirely by CheckLinkTypeCompatibility, and
                    // the result is returned before the IZonable checks below; a zone without
                    // switchlegs falls through to them.
                    if (zone.GetAssignedSwitchLegs().Any())
                    {
                        // Range validation to check, the new link type is compatible with existing light links 
                        Link link = (command as AssignToLinkCommand).Link;
                        var zones = link.GetAssignedNonShadeZones().FirstOrDefault(z => z.AddressOnLink == (command as AssignToLinkCommand).AddressOnLink);
                        return CheckLinkTypeCompatibility(zone, link);
                    }

                }

                // For other zonables, the load type comes from the first associated fixture. It
                // must be one the new link type can drive before the stairwell, ballast-interface
                // and metadata checks run.
                if (target is IZonable)
                {
                    Link link = (command as AssignToLinkCommand).Link;
                    LoadType loadType = ((IZonable)target).GetAssociatedFixtures().FirstOrDefault().LoadType;
                    if (CanBeAssignedOnLink(loadType, link.LinkInfo.LinkType))
                    {
                        // The stairwell and ballast-interface checks apply only when the zonable
                        // already belongs to a zone; unzoned loads go straight to the metadata
                        // check.
                        Zone associatedZone = ((IZonable)target).AssociatedZone;
                        if (associatedZone != null)
                        {
                            // Restricts the assignment of loads to stairwell zones
                            if (associatedZone.IsStairwellLoadZone)
                            {
                                // Throwing rather than returning false reports the dedicated
                                // stairwell message instead of the rule's own message.
                                throw new PreValidationException((I18NStringKey)StringKeys.StairwellLoadMustBeAssignedToAStairwellFixtureDevice);
                            }

                            // Load Types not supporting EcoSystem or Ballast Interfaces cannot be assigned to Ballast (QS 1-8) links
                            if (link.LinkInfo.LinkType == LinkType.Ballast && !link.IsBallastLinkOfQSGEco && !loadType.IsEcoSystemForEnclosures() && !loadType.SupportsBallastInterfaces())
                            {
                                // A plain ballast link that is not the eco variant accepts only
                                // load types that are eco-system loads for enclosures or that
                                // support ballast interfaces; any other load type throws with its
                                // own message.
                                throw new PreValidationException((I18NStringKey)StringKeys.IncompatibletBallastLinkLoadInterface);
                            }
                        }

                        // Every link node entry in the load's metadata must list the new link
                        // type. For example, with two entries where one lists the link type and
                        // the other does not, the assignment fails.
                        ReadOnlyCollection<LinkNodeInfo> linkNodeList = GetLinkNodeInfoList((IZonable)target);
                        // If the Load Type is assigned to the Ballast Link, make sure that it is consistent with the Gen. 2 metadata (cr3481042)
                        if (linkNodeList != null)
                        {
                            foreach (var linkNodeInfo in linkNodeList)
                            {
                                if (!linkNodeInfo.LinkInfoList.Any(targetLinkInfo => link.LinkInfo.LinkType == targetLinkInfo.LinkType))
                                {
                                    return false;
                                }
                            }
                        }
                        // if linktype is null, throw prevalidation exception
                        else
                        {
                            // No metadata source exists for the load, so the load type's string
                            // value is passed into the message.
                            throw new PreValidationException((I18NStringKey)StringKeys.LandXPwHasNoBallastForLtype, new object[] { loadType.GetValueString() });
                        }

                    }
                    else
                    {
                        // The load type's compatible ballast link types do not include the target
                        // link type.
                        return false;
                    }
                }

            }
            else if (command is ChangeZoneTypeCommand)
            {
                var zoneTypecommand = command as ChangeZoneTypeCommand;
                // A fixture supplied by the command takes priority; the bare load type is used
                // only when no fixture is given.
                LoadType newLoadType = zoneTypecommand.FixtureToSet != null ? zoneTypecommand.FixtureToSet.LoadType : zoneTypecommand.LoadTypeToSet;

                // if the object is FixtureAssignment
                if (target is FixtureAssignment fixtureAssignment)
                {
                    // A fixture with its own integrated controller is not tied to a ballast link
                    // type, so the change passes.
                    if (!fixtureAssignment.AssignedFixture.HasIntegratedController)
                    {
                        // Force the load type to the other switchleg in the switchleg group
                        return ValidateNewLoadTypeCanBeChangedForLoad(newLoadType, fixtureAssignment.BelridorParent);
                    }
                    else
                    {
                        return true;
                    }
                }
                // if the object is Fixture
                else if (target is Fixture fixtureTarget)
                {
                    // Each distinct parent load of the fixture's assignments is checked once. All
                    // stops at the first load that rejects the new type and returns true when
                    // there are no assignments.
                    return fixtureTarget.GetAllFixtureAssignments().Select(fa => fa.BelridorParent).Distinct().All(load => ValidateNewLoadTypeCanBeChangedForLoad(newLoadType, load));
                }
                else if (target is Zone zone)
                {
                    // Only zonables with at least one fixture lacking an integrated controller are
                    // checked, and only those that are DomainObjectBase instances. A zone with no
                    // such loads passes.
                    return zone.GetAssignedZonables().Where(zonable => zonable.GetAssociatedFixtures().Any(f => !f.HasIntegratedController)).OfType<DomainObjectBase>().All(load => ValidateNewLoadTypeCanBeChangedForLoad(newLoadType, load));
                }
            }

            // Commands not handled above, and handled commands whose branch did not return, pass
            // this rule.
            return true;
        }


        /// <summary>
        /// Specifies whether the <paramref name="target"/> should be validated under the current rule.
        /// </summary>
        /// <param name="target">The IDomainObject that needs to be validated.</param>
        /// <param name="propertyValue">
        /// The value that was set on the <paramref name="target"/> that might need
        ///	validation.
        /// </param>
        /// <returns>
        /// True if the rule should be validated, False if not.
        /// </returns>        
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The rule acts only on AssignedFixture edits of zones and fixture assignments, and on
            // LoadType edits of fixtures, zones and fixture groups. Every other combination
            // reaches the final true.
            if (target is Zone && base.PropertyName == "AssignedFixture")
            {
                // If the AssignedFixture property of the zone is set as null, validation is not needed
                if (propertyValue == null)
                {
                    // Clearing the assignment cannot conflict with any link.
                    return true;
                }
                else
                {
                    // Validate whether the loadtype of the zone fixture can be assigned on the zone switchleg
                    var zone = (Zone)target;
                    // The new value is expected to be a fixture or fixture group;
                    // ValidateAssigningFixtureObjectOnSwitchLeg lets any other type pass.
                    var fixtureObject = (DomainObjectBase)propertyValue;

                    // Each switchleg group is represented by its first switchleg, so every group
                    // must contain at least one switchleg for the index to succeed.
                    foreach(var switchLegGroup in zone.GetAssignedSwitchLegGroups())
                    {
                        if (!ValidateAssigningFixtureObjectOnSwitchLeg(fixtureObject, switchLegGroup.GetAssociatedSwitchLegs()[0])){

                            return false;
                        }
                    }

                    // Next, every switchleg behind the zone's fixture assignments is checked,
                    // including those already covered through a group, so a grouped switchleg can
                    // be validated twice.
                    IList<FixtureAssignment> fixtureAssignments = new List<FixtureAssignment>();
                    zone.GetAssignedSwitchLegs().ForEach(switchLeg => switchLeg.ObservableFixtureAssignments.ForEach(fa => fixtureAssignments.Add(fa)));
                    foreach (var fa in fixtureAssignments)
                    {
                        if (!ValidateAssigningFixtureObjectOnSwitchLeg(fixtureObject, (SwitchLeg)fa.BelridorParent))
                        {

                            return false;
                        }
                    }
                }
            }
            else if (target is FixtureAssignment && base.PropertyName == "AssignedFixture")
            {
                // If the AssignedFixture property of the fixture assignment is set as null, validation is not needed
                if (propertyValue == null)
                {
                    // Clearing the assigned fixture needs no link check.
                    return true;
                }
                else
                {
                    // Validate whether the fixtureObject (Fixture, fixture group) can be assigned to the Switchleg
                    var fixtureObject = (DomainObjectBase)propertyValue;
                    var fa = (FixtureAssignment)target;

                    // The assignment's parent is cast to SwitchLeg; that switchleg's ballast link
                    // decides compatibility.
                    if (!ValidateAssigningFixtureObjectOnSwitchLeg(fixtureObject, (SwitchLeg)fa.BelridorParent))
                    {
                        return false;
                    }
                }
            }
            else if (target is Fixture || target is Zone || target is FixtureGroup)
            {
                if ((base.PropertyName == "LoadType"))
                {
                    // The value is unboxed directly as LoadType, so this path expects a LoadType
                    // for these targets.
                    LoadType loadTypeToSet = (LoadType)propertyValue;

                    // Validate the new LoadType to be changed which will change the new LinkType eligability.
                    // if the object is Fixture
                    if (target is Fixture)
                    {
                        // Only assignments outside any switchleg group are checked here; grouped
                        // switchlegs are not examined in this branch.
                        foreach (var fa in ((Fixture)target).GetAllFixtureAssignments().Where(fa => !fa.AssociatedSwitchLegGroups.Any()))
                        {
                            if (!ValidateNewLoadTypeCanBeChangedForLoad(loadTypeToSet, fa.BelridorParent))
                            {
                                return false;
                            }
                        }
                    }
                    else if (target is FixtureGroup)
                    {
                        // A white-tunable group holds color-temperature fixtures and intensity
                        // fixtures, and each kind gets its own derived load type. The requested
                        // type is therefore not applied to every fixture as it stands.
                        if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                        {
                            if (!ValidateWhiteTuningFixtureGroup((FixtureGroup)target, (LoadType)propertyValue))
                            {
                                return false;
                            }
                        }
                        else 
                        { 
                            // This recurses into the same overload with each fixture as the
                            // target. Because PropertyName is still "LoadType", each call takes
                            // the Fixture branch above; an empty group passes.
                            return ((FixtureGroup)target).ObservableAssignedFixtures.All(fix => ValidateRule(fix, loadTypeToSet));
                        }
                    }
                    else if (target is Zone)
                    {
                        // Every switchleg of the zone, grouped or not, must accept the new type,
                        // and the first failure ends the loop.
                        foreach (var switchleg in ((Zone)target).GetAssignedSwitchLegs())
                        {
                            if (!ValidateNewLoadTypeCanBeChangedForLoad(loadTypeToSet, switchleg))
                            {
                                return false;
                            }
                        }
                    }
                }

            }
            // Reached when no branch rejected the change, or when the target and property are
            // outside this rule.
            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Method to verify the White Tuning Load Types
        /// </summary>
        /// <param name="fixtureGroup">the Fixturegroup to be verified</param>
        /// <param name="loadTypeToSet">the LoadType to be set</param>
        /// <returns>Returns True if the White Tuning Load Types are as per the rule else returns False</returns>
        private Boolean ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            LoadType colorTuningLoadType;
            LoadType intensityLoadType;
            bool validationPass = true;

            // Splits the requested white-tune load type into one type for color-temperature
            // fixtures and one for intensity fixtures, returned through the out parameters.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);

            // Each color-temperature fixture is validated through the property overload as if its
            // LoadType were being set to the derived color type; with no such fixtures the result
            // is true.
            validationPass = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => ValidateRule(fixture, colorTuningLoadType));

            if (validationPass)
            {
                // Intensity fixtures are checked only if every color fixture passed, using the
                // derived intensity type.
                validationPass = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(fixture => ValidateRule(fixture, intensityLoadType));
            }

            return validationPass;
        }


        /// <summary>
        /// Validate if DALI load are assigned on the Engine
        /// </summary>
        /// <param name="link">The Link to be Validated</param>
        /// <returns>Return whether RD-MCH or QSE-CI-UNV8DL has been assigned with any DALI Load</returns>
        private bool IsDaliAssignedOnQuantumHubOrGCU(Link link)
        {

            // Returns true only when the link's connection owner is a universal DALI device whose
            // controlling processor exists and is either a room controller or sits in a hub
            // enclosure. Any other owner, or a missing processor, gives false.
            if (link.ConnectionOwner is DomainDeviceBase device && device.DeviceClassType.IsUniversalDali())
            {
                Processor controlStation = device.ControllingProcessor;
                if (controlStation != null)
                {
                    if (controlStation.IsMyRoomGCU() || controlStation.ParentEnclosureType.IsQuantumHub())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns linknode info collection 
        /// </summary>
        /// <param name="zonable">The Zonable like FixtureGroup, SwitchLeg, Zone for which the linknode info needs to be retrieved</param>
        /// <returns>Returns the Linknode info list collection</returns>
        private static ReadOnlyCollection<LinkNodeInfo> GetLinkNodeInfoList(IZonable zonable)
        {
            // The first associated fixture stands for the whole zonable. First throws on an empty
            // sequence, so callers must pass a zonable with at least one fixture.
            Fixture fixture = zonable.GetAssociatedFixtures().First();
            ReadOnlyCollection<LinkNodeInfo> linkNodeInfoList = null;
            // Only lighting load properties are supported; any other kind throws rather than
            // returning null.
            if (fixture.CurrentLoadTypePropertiesType.IsLighting() || fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Lighting)
            {
                // This could be a Villa or QS 9-20 fix us.
                if (fixture.BallastInterface != null && fixture.BallastInterface.LinkNodeInfoList != null && fixture.BallastInterface.LinkNodeInfoList.Count > 0)
                {
                    // The fixture's ballast interface metadata is preferred, then its ballast
                    // info, then the switchleg's ballast interface results; the first non-empty
                    // list wins.
                    linkNodeInfoList = fixture.BallastInterface.LinkNodeInfoList;
                }
                // For example: QS 1-8 fix, QSGee eco ballasts.
                else if (fixture.BallastInfo != null && fixture.BallastInfo.LinkNodeInfoList != null && fixture.BallastInfo.LinkNodeInfoList.Count > 0)
                {
                    linkNodeInfoList = fixture.BallastInfo.LinkNodeInfoList;
                }
                // Switchleg might have a link type that overrides the link type of the default ballast,
                //  Example: Villa/QS All type switch legs can be assigned with 0-10V 4-wire/0-10V 2-wire/PWM
                else if (zonable is SwitchLeg switchLeg)
                {
                    var ballastInterfaceResults = switchLeg.GetBallastInterfaceResults().ToList();
                    // Only the first ballast interface result is used, and having no results
                    // leaves the list null. Callers treat null differently:
                    // CheckLinkTypeCompatibility skips the metadata check, while the
                    // link-assignment path throws.
                    linkNodeInfoList = (ballastInterfaceResults.Count > 0) ? ballastInterfaceResults[0].LoadInterfaceModelInfo.LinkNodeInfoList : null;
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)StringKeys.ClassNotImplementedForLoadType);
            }

            // Null means no source supplied link node metadata.
            return linkNodeInfoList;
        }


        /// <summary>
        /// Validate whether the incoming link type is compatible with the assigned load types.
        /// </summary>
        /// <param name="zone">The zone that holds the assigned switchlegs</param>
        /// <param name="link">The new link to check</param>
        /// <returns>Returns 'True' if the new Link type is compatible to the assigned loads else returns 'False'</returns>
        private static bool CheckLinkTypeCompatibility(Zone zone, Link link)
        {
            // A zone without switchlegs has nothing that could conflict, so any link passes.
            if (zone.GetAssignedSwitchLegs().Count() == 0)
            {
                return true;
            }

            // Stairwell zones are refused any link here, whatever their loads are.
            if (zone.IsStairwellLoadZone)
            {
                return false;
            }

            foreach (var switchleg in zone.GetAssignedSwitchLegs())
            {
                // Each switchleg must pass the load-to-link lookup and, where metadata exists,
                // have every link node entry list the new link type. For example, with switchlegs
                // A and B where A passes both checks but B's load type lacks the link type, the
                // result is false.
                if (CanBeAssignedOnLink(switchleg.LoadType, link.LinkInfo.LinkType))
                {
                    // verify link node metadata that new link type is a supported link interface
                    ReadOnlyCollection<LinkNodeInfo> linkNodeList = GetLinkNodeInfoList(switchleg);
                    // With no metadata, the lookup check alone decides this switchleg.
                    if (linkNodeList != null)
                    {
                        foreach (var linkNodeInfo in linkNodeList)
                        {
                            if (!linkNodeInfo.LinkInfoList.Any(linkInfo => linkInfo.LinkType == link.LinkInfo.LinkType))
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Return whether LoadType are compatible on Links
        /// </summary>
        /// <remarks>
        /// This function should be only used for Ballast Links.
        /// since all DALI (incl. accessories on it) are currently grouped under one Gen 2 metadata entry (cr3497526)
        /// </remarks>
        /// <param name="loadType"> LoadType to assign</param>
        /// <param name="linkType">Link type to which you want to assign the LoadType</param>
        /// <returns></returns>
        private static bool CanBeAssignedOnLink(LoadType loadType, LinkType linkType)
        {
            // Only ballast link types are accepted; any other link type throws with the link
            // type's name, so callers must pass a ballast link. For a ballast link, the answer is
            // whether the load type's compatible ballast link types contain it.
            if (linkType.IsLinkTypeBallast())
            {
                return loadType.GetCompatibleBallastLinkTypes().Contains(linkType);
            }
            else
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)StringKeys.InvalidLinkType, new object[] { linkType.ToString() });
            }
        }

        /// <summary>
        /// Validates a new fixture or fixture group against every switchleg touched by the given
        /// assignments. Each distinct switchleg group is checked once through its first switchleg,
        /// then each ungrouped assignment through its parent switchleg. Returns false at the first
        /// failure and true for an empty list.
        /// </summary>
        private bool VerifyFixtureAssignmentsCanBeUpdated(IList<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase newFixtureObject)
        {
            // Validate whether the new Fixture/Preset(FixtureGroup) can be assigned to the Switchleg
            // Collecting all the switchlegs that are part of Fixture assignments/SwitchLegGroup 
            var uniqueSwitchLegsInSwitchLegGroups = fixtureAssignmentsToUpdate.SelectMany(swl => swl.AssociatedSwitchLegGroups).Distinct();
            foreach (var switchLegGroup in uniqueSwitchLegsInSwitchLegGroups)
            {
                // The group's first switchleg represents the whole group, so only that switchleg's
                // link is checked.
                if(!ValidateAssigningFixtureObjectOnSwitchLeg(newFixtureObject, switchLegGroup.GetAssociatedSwitchLegs()[0]))
                {
                    return false;
                }
            }

            // Now validating the non-SwitchLegGroup switchlegs that are associated with the fixture assignments
            foreach (var fa in fixtureAssignmentsToUpdate.Where(fa => !fa.AssociatedSwitchLegGroups.Any()))
            {
                if (!ValidateAssigningFixtureObjectOnSwitchLeg(newFixtureObject, (SwitchLeg)fa.BelridorParent))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true unless the switchleg sits on a ballast link without an integrated
        /// controller and the new fixture object's load type cannot be driven there. Objects that
        /// are neither Fixture nor FixtureGroup pass.
        /// </summary>
        private bool ValidateAssigningFixtureObjectOnSwitchLeg(DomainObjectBase newFixtureObject, SwitchLeg switchLeg)
        {

            bool retVal = true;

            // Validate the new Fixture/Preset(FixtureGroup) that has been assigned to the Switchleg. This load type changes the requirement for the Switchleg’s Link type.
            if (switchLeg.AssociatedBallastLink != null && !switchLeg.HasIntegratedController)
            {
                // Same owner-device lookup as the multi-zone path: null unless the link's owner
                // node has an EnclosureDevice parent.
                EnclosureDevice targetDevice = switchLeg.AssociatedBallastLink.GetOwnerLinkNode() != null ? switchLeg.AssociatedBallastLink.GetOwnerLinkNode().BelridorParent as EnclosureDevice : null;

                // if the object is FixtureGroup
                if (newFixtureObject is FixtureGroup)
                {
                    // Every fixture in the group must pass, and the loop stops at the first
                    // failure with retVal false. An empty group leaves retVal true.
                    foreach (Fixture fixture in ((FixtureGroup)newFixtureObject).ObservableAssignedFixtures)
                    {
                        // If the device on Link is PowPakEco Single Zone Controller then validation is performed on its associated Link. 
                        // Otherwise iterate through all the Link nodes and if all the link nodes are NOT Link Owners then validation fails 
                        if (targetDevice != null && targetDevice.ModelInfo.IsPowPakEcoSingleZoneControllerDevice())
                        {
                            List<LinkType> linkTypes = fixture.LoadType.GetCompatibleBallastLinkTypes();
                            // For a single-zone controller device the switchleg's link type is
                            // ignored. The fixture passes if any of the device's owner link nodes
                            // is compatible with any ballast link type its load type supports.
                            retVal = targetDevice.GetLinkNodes().Any(ln => ln.LinkNodeInfo.IsLinkOwner && linkTypes.Any(lt => ln.IsCompatibleWithLinkType(lt)));
                        }
                        else
                        {
                            retVal = CanBeAssignedOnLink(fixture.LoadType, switchLeg.AssociatedBallastLink.LinkInfo.LinkType);
                        }

                        if (!retVal)
                        {
                            break;
                        }                      

                    }

                }
                // if the object is Fixture
                else if (newFixtureObject is Fixture)
                {
                    // If the device on Link is PowPakEco Single Zone Controller then validation is performed on its associated Link. 
                    // Otherwise iterate through all the Link nodes and if all the link nodes are NOT Link Owners then validation fails 
                    if (targetDevice != null && targetDevice.ModelInfo.IsPowPakEcoSingleZoneControllerDevice())
                    {
                        List<LinkType> linkTypes = (newFixtureObject as Fixture).LoadType.GetCompatibleBallastLinkTypes();
                        retVal = targetDevice.GetLinkNodes().Any(ln => ln.LinkNodeInfo.IsLinkOwner && linkTypes.Any(lt => ln.IsCompatibleWithLinkType(lt)));
                    }
                    else
                    {
                        // Otherwise the fixture's load type is looked up against the switchleg's
                        // current link type, which throws if that link is not a ballast type.
                        retVal = CanBeAssignedOnLink((newFixtureObject as Fixture).LoadType, switchLeg.AssociatedBallastLink.LinkInfo.LinkType);
                    }
                }


            }


            return retVal;
        }

        /// <summary>
        /// Checks a new load type against a switchleg's or emitter's ballast link; loads of other
        /// types, or without a ballast link, pass. For switchlegs, a DALI load type is refused
        /// first when the switchleg's controller is driven by a universal DALI device under a hub
        /// or room controller.
        /// </summary>
        private bool ValidateNewLoadTypeCanBeChangedForLoad(LoadType loadTypeToSet, DomainObjectBase load)
        {
            bool retVal = true;
            var switchLeg = load as SwitchLeg;
            var emitter = load as Emitter;

            // for Ballast ?
            if (switchLeg != null && switchLeg.AssociatedBallastLink != null)
            {
                // The hub and room-controller DALI check applies only when the new type is DALI.
                if (loadTypeToSet == LoadType.dALI)
                {
                    // get device to which the switchleg is assigned
                    var device = switchLeg.SwitchLegControllerAssignedTo.CommunicationsMasterDevice;

                    // check if device is not null and device's device class type is unviversal dali or not.
                    if (device != null && device.DeviceClassType.IsUniversalDali())
                    {
                        // check if contorol station is not null and control station's parent enclosure is qunatum appliance engine type or not
                        var controlStation = device.ControllingProcessor;
                        if (controlStation != null)
                        {
                            if (controlStation.ParentEnclosureType.IsQuantumHub() || controlStation.IsMyRoomGCU())
                            {
                                // Same message choice as the link-assignment path; the key is
                                // written to this rule instance before returning false.
                                this.errorMessageStringKey = (I18NStringKey)(controlStation.IsMyRoomGCU() ? daliWithGCUErrorMessage : daliWithQuantumHubErrorMessage);
                                return false;
                            }
                        }
                    }
                }

                // Otherwise the ordinary lookup decides, which throws if the switchleg's link is
                // not a ballast link type.
                retVal = CanBeAssignedOnLink(loadTypeToSet, switchLeg.AssociatedBallastLink.LinkInfo.LinkType);
            }
            else if (emitter != null && emitter.AssociatedBallastLink != null)
            {
                // Emitters get only the lookup, without the DALI controller check.
                retVal = CanBeAssignedOnLink(loadTypeToSet, emitter.AssociatedBallastLink.LinkInfo.LinkType);
            }

            return retVal;
        }


        #endregion
    }
}
