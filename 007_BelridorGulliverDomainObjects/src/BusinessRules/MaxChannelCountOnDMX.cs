/*
 * Enforces a per-device channel budget on DMX devices, and only when the configured product is a
 * design tool. There are two entry points. The command override checks assignment and update
 * commands before they run. The property override checks a proposed value on controllers, fixture
 * assignments, zones and fixtures. Both lead into shared helpers that add up the channels used by
 * a device's controllers that have a switch leg, add the growth the change would cause, and
 * compare the total with GetMaximumSupportedChannels. The first device found over its limit
 * refuses the change. Unrelated targets pass, while an unrecognised command type throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using DeviceClasses = Belridor.Gulliver.InfoObjects.ModelInfo.DeviceClassTypes;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class will help us restrict the number of channels on the DMX to the maximum supported.
    /// Using this class, we can restrict loads assigns or load type update which defines 
    /// the number of channels when a fixture is assigned to a switchleg.
    /// We have used the following two ways to restrict the assignment:
    /// 1. we have used prevalidation of the commands that assign or update fixtures.
    /// 2. We have used property validation and is being used when Type is being updated.        
    /// </summary>
    class MaxChannelCountOnDMX : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Command-bound form, used when the rule pre-validates a command on a domain object type.
        /// Both forms fix the error code to the DMX channel-exceeded code, so only the message key
        /// differs between uses.
        /// </summary>
        private MaxChannelCountOnDMX(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DLT_BELRIDOR_BUSINESS_RULE_MAX_CHANNEL_COUNT_ON_DMX_EXCEEDED;
        }
        /// <summary>
        /// The constructors are private, so instances come only from the two Create overloads: this
        /// one for command checks and the propertyName one for property checks.
        /// </summary>
        public static MaxChannelCountOnDMX Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxChannelCountOnDMX(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Property-bound form: the base calls the property ValidateRule override with the proposed
        /// value of propertyName on domainObjectType.
        /// </summary>
        private MaxChannelCountOnDMX(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DLT_BELRIDOR_BUSINESS_RULE_MAX_CHANNEL_COUNT_ON_DMX_EXCEEDED;
        }
        public static MaxChannelCountOnDMX Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaxChannelCountOnDMX(domainObjectType, propertyName, errorMessageStringKey);
        }
        /// <summary>
        /// Returns true without checking when the product is not a design tool. Each branch handles
        /// one command shape and returns false as soon as a device would exceed its limit.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
            {
                if (command is AssignItemCommand)
                {
                    var command_cast = (AssignItemCommand)command;
                    DomainDeviceBase device_cast = null;
                    SwitchLeg switchLeg = null;
                    // this validation will be called when  we assigns fixture to a switchleg
                    if (target is ChannelSwitchLegController)
                    {
                        // The message key is chosen before the count and kept on the rule even
                        // when the check passes, so any failure reports the 512-channel wording
                        // whenever the project has that feature enabled.
                        errorMessageStringKey = I18NStringKey.STR_BELRIDOR_RULE_MAX_CHANNEL_COUNT_ON_DMXS_EXCEEDED;
                        if (DomainObjectExtensionMethods.Fetch<Project>(project => true).Is512LoadsOnDMXFeatureEnabled)
                        {
                            errorMessageStringKey =I18NStringKey.STR_BELRIDOR_RULE_MAX_CHANNEL_COUNT_ON_512CH_DMXS_EXCEEDED;
                        }
                        // This branch relies on the assigned child being a SwitchLeg; the direct
                        // cast throws InvalidCastException for any other child type.
                        switchLeg = (SwitchLeg)command_cast.Child;
                        // Non-DMX load types use no DMX channels, so they pass without counting.
                        if (switchLeg.LoadType.IsDMXLoad())
                        {
                            ChannelSwitchLegController SwitchLegController = (ChannelSwitchLegController)target;
                            device_cast = (DomainDeviceBase)SwitchLegController.BelridorParent; 
                            // Counts the device as if this controller already carried the switch
                            // leg: 3 for RGBW, 1 otherwise, plus NumberOfChannels of every other
                            // controller with a leg. With a limit of 512 and 510 channels used
                            // elsewhere, RGBW gives 513 and is refused, while a single-channel
                            // load gives 511 and passes.
                            return GetChannelCount(device_cast, switchLeg, SwitchLegController.Id) <= (int)GetMaximumSupportedChannels(device_cast);
                        }
                        return true;
                    }
                    // this validation will be called when we assign any fixture or fixtureGroup to a switchLeg
                    else if (target is Fixture)
                    {
                        // Here the assigned child sits under a switch leg. The check passes when
                        // there is no such leg or the leg is not a DMX load. Otherwise every
                        // switch leg the new fixture load type would affect is checked.
                        switchLeg = command_cast.Child.BelridorParent as SwitchLeg;
                        // we are not validating for Hulk
                        var fixture = (Fixture)target;
                        return switchLeg == null || !switchLeg.LoadType.IsDMXLoad() || ValidateForAllSwitchlegs(switchLeg, fixture.LoadType);
                    }
                }
                // this validation will be called when we update channel count for an existing fixture assignment
                else if (command is UpdateAssignedFixtureCommand)
                {
                    var command_cast = (UpdateAssignedFixtureCommand)command;
                    Fixture fixture = null;
                    // A null new fixture clears the assignment, which cannot add channels.
                    if (command_cast.NewFixtureObject == null)
                    {
                        return true;
                    }
                    if (command_cast.NewFixtureObject is Fixture)
                    {
                        fixture = (Fixture)command_cast.NewFixtureObject;
                    }
                    else
                    {
                        // For a fixture group only its first assigned fixture supplies the load
                        // type; First() throws if the group has no assigned fixtures.
                        fixture = ((FixtureGroup)command_cast.NewFixtureObject).GetAssignedFixtures().First();
                    }
                    //we are not validating for Hulk
                    if (fixture.LoadType.IsDMXLoad() && command_cast.FixtureAssignmentsToUpdate.First().AssignedFixture.LoadType.IsDMXLoad())
                    {
                        // get switch legs for the fixture assignments to be updated 
                        var switchLegs = command_cast.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct().ToList();
                        // The check runs only when the new fixture and the first assignment's
                        // current fixture are both DMX loads. The distinct switch legs under the
                        // assignments being updated are checked together, so a device that hosts
                        // several of them is charged once per leg.
                        if (!VerifyChannelCountForSwitchLegsToBeUpdated(switchLegs, fixture.LoadType))
                        {
                            return false;
                        }
                    }
                }
                // this validation will be called when we update accent islands in FCC 
                else if (command is UpdateMultiZoneFixtureAssignmentCommand)
                {
                    var command_cast = (UpdateMultiZoneFixtureAssignmentCommand)command;
                    // Holds the DMX fixtures the new object brings; when it stays empty no switch
                    // leg is checked.
                    var devices = new List<Fixture>(); ;
                    if (command_cast.NewFixtureObject == null)
                    {
                        return true;
                    }
                    if (command_cast.NewFixtureObject is Fixture)
                    {
                        //we are not validating for Hulk
                        if (((Fixture)command_cast.NewFixtureObject).LoadType.IsDMXLoad())
                        {
                            devices = new List<Fixture>() { (Fixture)command_cast.NewFixtureObject };
                        }
                    }
                    else
                    {
                        //we are not validating for Hulk
                        devices = ((FixtureGroup)command_cast.NewFixtureObject).GetAssignedFixtures().Where(f => f.LoadType.IsDMXLoad()).ToList();
                    }
                    if (devices.Count > 0)
                    {
                        // iterate switchlegs with zonableController assigned
                        foreach (var switchLeg in command_cast.ZoneToSwitchLegsMapping.SelectMany(map => map).Where(swl => swl.LoadType.IsDMXLoad() && swl.ZonableControllerAssignedTo != null && ((DomainDeviceBase)swl.ZonableControllerAssignedTo.BelridorParent).DeviceClassType == DeviceClasses.BelridorDLTDMXDevice).GroupBy(swl => (DomainDeviceBase)swl.ZonableControllerAssignedTo.BelridorParent))
                        {
                            // Each group holds the DMX switch legs from the zone mapping whose
                            // zonable controller belongs to the same DMX device, so each device is
                            // totalled once against its own limit.
                            int totalAssignedSwitchLegChannelCount = 0;
                            int fixUpdationExcessChannelCount = 0;
                            // calculate total number of channels assigned on fixtures
                            foreach (ChannelSwitchLegController controller in switchLeg.Key.GetSwitchLegControllers())
                            {
                                if (controller.AssignedSwitchLeg != null)
                                {
                                    // Current usage counts every controller on the device that has
                                    // a switch leg, including the ones this command is about to
                                    // change.
                                    totalAssignedSwitchLegChannelCount += controller.NumberOfChannels;
                                }
                            }
                            // get number of channels required for the device assignment update
                            foreach (var item in switchLeg)
                            {
                                var newLoadType = command_cast.GetNewLoadType(item);
                                // A missing or non-DMX new load type counts as zero channels, so a
                                // leg leaving DMX gives a negative excess and frees room. A leg
                                // moving from RGBW (3) to a single-channel load adds 1 - 3 = -2.
                                var newChannelCount = (newLoadType.HasValue && newLoadType.Value.IsDMXLoad()) ? newLoadType.Value.GetChannelCount() : 0;
                                fixUpdationExcessChannelCount += newChannelCount - item.LoadType.GetChannelCount();
                            }

                            //if total assigned channels count is more than maximum, return false to prevent execution of further commands
                            if ((totalAssignedSwitchLegChannelCount + fixUpdationExcessChannelCount) > (int)GetMaximumSupportedChannels(switchLeg.Key))
                            {
                                // The first device over its supported maximum refuses the
                                // whole command, and later groups are not examined.
                                return false;
                            }
                        }
                    }
                }
                else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
                {
                    // The white tuning data is looked up by each fixture's white tune type, so
                    // every fixture in the group is checked with the load type its own type would
                    // get.
                    var whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                    foreach (var fixture in ((FixtureGroup)target).GetAssignedFixtures())
                    {
                        if (!ValidateFixture(whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()].LoadType, fixture))
                            return false;
                    }
                }
                else
                {
                    // Any other command reaching this override raises an invalid-argument
                    // exception that carries the target's object type.
                    throw new BelridorInvalidArgumentException(I18NStringKey.STR_BELRIDOR_EXCEPTION_INVALID_OBJECT_RECEIVED_IN_DOMAIN_OBJECT, ((IDomainObject)target).ObjectType.ToString());
                }
            }
            // Reached for non-design-tool products and for branches that found no device over its
            // limit.
            return true;
        }

        /// <summary>
        /// A device whose enclosure secondary type is DLT_HUELIGHTS is limited to the
        /// NumberOfSwitchLegControllers of its first controller info entry. Every other device gets
        /// the product's per-DMX maximum, which depends on the project's 512-loads flag.
        /// </summary>
        private static uint GetMaximumSupportedChannels(DomainDeviceBase device)
        {
            if (device.ModelInfo != null
                && device.ModelInfo.EnclosureDeviceInfo != null
                && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.DLT_HUELIGHTS)
            {
                return device.ModelInfo.SwitchLegControllerInfoList.First().NumberOfSwitchLegControllers;
            }
            return GulliverConfiguration.Instance.ProductType.GetNumberOfMaximumChannelsAllowedPerDMX(Project.Fetch().Is512LoadsOnDMXFeatureEnabled);
        }

        /// <summary>
        /// Property pre-validation. It returns true outside the design tool, for property names and
        /// targets it does not handle, and for non-DMX devices.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
            {
                // this validation will be called for the scope switchleg selection for channel switchleg controller.
                // we need to validate the availablity oh channel count before assigning.
                if (target is ChannelSwitchLegController)
                {
                    var controller_cast = (ChannelSwitchLegController)target;
                    // The proposed AChannel value is unboxed as a nullable ushort; null means the
                    // channel is being cleared.
                    var aChannel = (ushort?)propertyValue;
                    //we need to validate only for AChannel
                    if (PropertyName == "AChannel")
                    {
                        var device = (DomainDeviceBase)controller_cast.BelridorParent;
                        //only for dmx device
                        if (device != null && device.DeviceClassType.IsDMXDevice())
                        {
                            int totalAssignedSwitchLegChannelCount = 0;
                            // calculate total number of channels assigned on fixtures
                            foreach (ChannelSwitchLegController controller in device.GetSwitchLegControllers())
                            {
                                if (controller.AssignedSwitchLeg != null)
                                {
                                    // For the controller being edited, its stored NumberOfChannels
                                    // is replaced by what it will carry: 3 for RGBW, 1 otherwise,
                                    // or 0 when the channel is cleared. Other controllers count
                                    // their stored NumberOfChannels.
                                    if (controller_cast.Id == controller.Id)
                                    {
                                        if (aChannel.HasValue)
                                        {
                                            totalAssignedSwitchLegChannelCount += (controller.AssignedSwitchLeg.LoadType == LoadType.BELRIDOR_LOADTYPE_RGBW) ? 3 : 1;
                                        }
                                    }
                                    else
                                    {
                                        totalAssignedSwitchLegChannelCount += controller.NumberOfChannels;
                                    }
                                }
                            }
                            // With a limit of 512, other controllers using 510, and an RGBW leg on
                            // the edited controller, the total is 513 and the change is refused.
                            return (totalAssignedSwitchLegChannelCount) <= (int)GetMaximumSupportedChannels(device);
                        }
                    }
                }
                // this validation will be called when we update watt from RA3 to RA2 
                // OR we update accent islands 
                else if (target is FixtureAssignment)
                {
                    // A null value means the fixture assignment is being removed, which frees
                    // channels.
                    if (propertyValue == null)
                    {
                        //fixture assignment is being removed, return true to remove
                        return true;
                    }
                    var fixtureAssignment = (FixtureAssignment)target;
                    var fixture=(Fixture)propertyValue;
                    // Re-assigning the same fixture or assigning a non-DMX fixture cannot raise
                    // the channel count.
                    if(fixture == fixtureAssignment.AssignedFixture ||!fixture.LoadType.IsDMXLoad())
                    {
                        return true;
                    }
                    // we are not validating for Hulk
                    var switchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;
                    // The switch leg that owns the assignment decides whether the zone route or
                    // the single-leg route is checked.
                    if (!ValidateForAllSwitchlegs(switchLeg, ((Fixture)propertyValue).LoadType))
                    {
                        return false;
                    }
                }
                // this validation will be called when we update watt of a fixture for a switchleg
                else if (target is Zone)
                {
                    if (propertyValue == null)
                    {
                        //fixture assignment is being removed, return true to remove
                        return true;
                    }
                    var zone = (Zone)target;
                    var loadType = default(LoadType);
                    // The load type comes from the LoadType value or from the assigned fixture.
                    // Any other property name leaves the default LoadType.
                    if (PropertyName == "LoadType")
                    {
                        loadType = (LoadType)propertyValue;
                    }
                    //if managed by fixture group
                    else if (PropertyName == "AssignedFixture")
                    {
                        loadType = ((Fixture)propertyValue).LoadType;
                    }
                    // now need to verify for all the switchlegs under the zone
                    if (!VerifyChannelCountForSwitchLegsToBeUpdated(zone.GetAssignedSwitchLegs(), loadType))
                    {
                        return false;
                    }
                }
                // this validation will be called from white tuning to DMX fixture.
                else if (target is Fixture)
                {
                    Fixture fixtureToBeUpdated = (Fixture)target;
                    // A direct load type change on a fixture is checked against every switch leg
                    // the fixture feeds.
                    return ValidateFixture((LoadType)propertyValue, fixtureToBeUpdated);
                }
            }
            return true;
        }

        /// <summary>
        /// A fixture that is not user defined is checked through the switch leg two levels above
        /// it, if that object is a SwitchLeg. A user-defined fixture can have many assignments, so
        /// each assignment whose switch leg has a zonable controller is checked, counting only the
        /// legs on that device that carry this fixture.
        /// </summary>
        private bool ValidateFixture(LoadType loadType, Fixture fixtureToBeUpdated)
        {
            if (!fixtureToBeUpdated.IsUserDefined)
            {
                if (fixtureToBeUpdated.BelridorParent.BelridorParent is SwitchLeg && !ValidateForAllSwitchlegs((SwitchLeg)fixtureToBeUpdated.BelridorParent.BelridorParent, loadType))
                {
                    return false;
                }
            }
            else
            {
                //let's get all the fixtureAssignments and validate for all SwitchLegs, if user defined
                foreach (var fixtureAssignment in fixtureToBeUpdated.GetAllFixtureAssignments())
                {
                    var swl = (SwitchLeg)fixtureAssignment.BelridorParent;

                    // check if the switch leg is not considered a leftover switchleg: not assigned to a zonable controller
                    if (swl.ZonableControllerAssignedTo != null)
                    {
                        // Legs without a zonable controller are skipped, because
                        // VerifyForSwitchLeg reads that controller's parent device without a null
                        // check.
                        if (!VerifyForSwitchLeg(swl, loadType, fixtureToBeUpdated))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns 0 for a null or non-DMX device. Otherwise it totals the device with the given
        /// controller counted for the incoming switch leg (3 for RGBW, 1 otherwise), whatever that
        /// controller held before.
        /// </summary>
        private int GetChannelCount(DomainDeviceBase device, SwitchLeg switchLeg,uint channelSwitchLegController)
        {
            int newtotalAssignedSwitchLegChannelCount = 0;
            if (device != null && device.DeviceClassType == DeviceClasses.BelridorDLTDMXDevice)
            {
                // calculate total number of channels assigned on fixtures
                foreach (ChannelSwitchLegController controller in device.GetSwitchLegControllers())
                {
                    if (controller.Id == channelSwitchLegController)
                    {
                        newtotalAssignedSwitchLegChannelCount += (switchLeg.LoadType == LoadType.BELRIDOR_LOADTYPE_RGBW) ? 3 : 1;
                    }
                    else if(controller.AssignedSwitchLeg!=null)
                    {
                        newtotalAssignedSwitchLegChannelCount += controller.NumberOfChannels;
                    }
                }
            }
            return newtotalAssignedSwitchLegChannelCount;
        }
        /// <summary>
        /// A null leg passes, and so does a leg with neither a zone nor a zonable controller. A
        /// zoned leg checks every switch leg assigned to the zone. An unzoned leg with a controller
        /// checks only its own device for one leg of growth.
        /// </summary>
        private bool ValidateForAllSwitchlegs(SwitchLeg switchLeg, LoadType newLoadTye)
        {
            if (switchLeg != null)
            {
                if (switchLeg.AssociatedZone != null)
                {
                    //verify for all switchlegs belongs to this zone, except EN switchlegs
                    Zone zone = switchLeg.AssociatedZone;
                    // verify this for the planned switchleg.
                    // No need to verify for EN switchlegs
                    if (!VerifyChannelCountForSwitchLegsToBeUpdated(zone.GetAssignedSwitchLegs(), newLoadTye))
                    {
                        return false;
                    }
                }
                else if (switchLeg.ZonableControllerAssignedTo != null)
                {
                    //it should be planned switchleg, so let's do for both planned switchlegs assigned to NPD/HWQS
                    //HUB switchlegs and EN switchlegs will be validated by the above if-crash
                    if (!VerifyForSwitchLeg(switchLeg, newLoadTye, null))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// The per-leg growth is the new load type's channel count minus that of the first leg, so
        /// all legs are taken to share that load type. Growth of zero or less returns true without
        /// visiting any device. For example, moving from a 1-channel type to RGBW (3) gives 2 per
        /// leg.
        /// </summary>
        private bool VerifyChannelCountForSwitchLegsToBeUpdated(IEnumerable<SwitchLeg> switchLegsToBeUpdated, LoadType newLoadType)
        {
            //nothing to be checked, if no switchlegs
            if (switchLegsToBeUpdated.Count() > 0)
            {
                //get diff between the new and existing loadtypes
                int excessFixChannels = (newLoadType.GetChannelCount() - switchLegsToBeUpdated.First().LoadType.GetChannelCount());
                //nothing to be validated, if no CHANGE in channels
                if (excessFixChannels > 0)
                {
                    //get distinct list of devices. this is optimization, instead of iterating in the below loop for each istem
                    List<DomainDeviceBase> devices = new List<DomainDeviceBase>();
                    //iterate all switchlegs, only if zonable controller is assigned
                    foreach (var switchLeg in switchLegsToBeUpdated.Where(swl => swl.ZonableControllerAssignedTo != null && ((DomainDeviceBase)swl.ZonableControllerAssignedTo.BelridorParent).DeviceClassType == DeviceClasses.BelridorDLTDMXDevice))
                    {
                        var device = (DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                        //just devices list to avoid unnecessary iteration, where not needed.
                        if (!devices.Contains(device))
                        {
                            // Adds the per-leg growth once for each leg in the set that sits on
                            // this device. A device using 508 channels with three affected legs
                            // and growth 2 reaches 514, which exceeds 512 and is refused.
                            if (GetNewChannelCountForDmx(device, switchLegsToBeUpdated, excessFixChannels, null) > (int)GetMaximumSupportedChannels(device))
                            {
                                return false;
                            }
                            // The device is recorded only after it passes, so later legs on the
                            // same device skip a repeated count.
                            devices.Add(device);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This method expects the switch leg to have a zonable controller. Non-DMX devices and
        /// changes that do not grow the channel count pass.
        /// </summary>
        private bool VerifyForSwitchLeg(SwitchLeg switchLeg, LoadType newLoadType, Fixture fixtureToBeUpdated)
        {
            var device = (DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent;
            if (device.DeviceClassType == DeviceClasses.BelridorDLTDMXDevice)
            {
                //get diff between the new and existing loadtypes
                int excessFixChannels = newLoadType.GetChannelCount() - switchLeg.LoadType.GetChannelCount();
                //nothing to be validated, if NO change
                if (excessFixChannels > 0)
                {
                    //if returns false, stop iteration
                    if (GetNewChannelCountForDmx(device, null, excessFixChannels, fixtureToBeUpdated) > (int)GetMaximumSupportedChannels(device))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the device's current usage (controllers with a switch leg) plus growth. A
        /// fixture counts the device's legs whose first assigned fixture is that fixture, a switch
        /// leg set counts the device's legs in the set, and with neither the growth applies once.
        /// </summary>
        private int GetNewChannelCountForDmx(DomainDeviceBase device, IEnumerable<SwitchLeg> switchLegsToBeUpdated, int newChannelsPerSwitchLeg, Fixture fixtureToBeUpdated)
        {
            int eAssignedSwitchLegChannelCount = 0;
            int fixUpdationExcessChannelCount = 0;
            // calculate total number of channels assigned on fixtures

            foreach (ChannelSwitchLegController controller in device.GetSwitchLegControllers())
            {
                if (controller.AssignedSwitchLeg != null)
                {
                    eAssignedSwitchLegChannelCount += controller.NumberOfChannels;
                }
            }
            if (fixtureToBeUpdated != null)
            {
                // Only AssignedFixture[0] is compared, so a leg that carries the fixture in a
                // later slot is not counted.
                fixUpdationExcessChannelCount = device.GetAssignedSwitchLegs().Count(swl => swl.AssignedFixture[0] != null && swl.AssignedFixture[0].Equals(fixtureToBeUpdated)) * newChannelsPerSwitchLeg;
            }
            else if (switchLegsToBeUpdated != null)
            {
                fixUpdationExcessChannelCount = device.GetAssignedSwitchLegs().Count(swl => switchLegsToBeUpdated.Contains(swl)) * newChannelsPerSwitchLeg;
            }
            else
            {
                // With neither a fixture nor a switch leg set, the growth is charged for exactly
                // one switch leg.
                fixUpdationExcessChannelCount = newChannelsPerSwitchLeg;
            }

            return eAssignedSwitchLegChannelCount + fixUpdationExcessChannelCount;
        }
    }
}
