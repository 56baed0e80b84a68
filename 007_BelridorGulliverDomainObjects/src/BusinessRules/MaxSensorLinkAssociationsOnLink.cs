/*
 * Refuses link-related commands when a link would end up with more sensor associations than its
 * limit: 30 for QSX links and 100 for others. ValidateRule finds the gain groups, sensors or
 * source link affected by the command and passes them to one of three
 * ValidateSensorLinkAssociationLimit overloads. Each overload counts only sensors not already
 * associated with the link, then compares the total against MaxSensorLinkLimit. That method also
 * writes the applied limit into the message token list, so the error text shows the limit that was
 * actually checked.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

class MaxSensorLinkAssociationsOnLink : PreValidationBusinessRuleBase
{
    // Written here: the message key the gain group registers the rule with (the one Create uses).
    internal static readonly I18NStringKey MaxSensorLinkAssociationMessage = I18NStringKey.MaximumSensorLinkAssociationReached;

    /// <summary>
    /// The QS limit also seeds the message token list in the constructor. MaxSensorLinkLimit
    /// overwrites that token on every check.
    /// </summary>
    public static readonly int MAX_SENSOR_LINK_ASSOCIATION_FOR_QS =  100;
    public static readonly int MAX_SENSOR_LINK_ASSOCIATION_FOR_CCX =  30;

    /// <summary>
    /// The one-element token list is required because MaxSensorLinkLimit writes to index 0 of
    /// tokenReplacementValues.
    /// </summary>
    private MaxSensorLinkAssociationsOnLink(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey) :
        base (commandType, domainObjectType, errorMessageStringKey, new List<dynamic>{MAX_SENSOR_LINK_ASSOCIATION_FOR_QS})
    {
        base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.BR_SENSOR_TO_LINK_MAX_ASSOCIATION;
    }

    public static MaxSensorLinkAssociationsOnLink Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
    {
        // The rule always uses MaximumSensorLinkAssociationReached as its message key, whatever
        // key is passed in.
        return new MaxSensorLinkAssociationsOnLink(commandType, domainObjectType, I18NStringKey.MaximumSensorLinkAssociationReached);
    }

    /// <summary>
    /// Commands not matched by any branch leave the result true. The `&amp;=` accumulation means
    /// any single failing check makes the result false.
    /// </summary>
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
        var result = true;

        if (command is AssignToLinkCommand or AssignAndReArrangeDevicesOnLink)
        {
            // For both assign commands, parameter 1 is the destination link. Later branches
            // dereference it with `!` and assume it is set.
            var link = command.CommandParameters[1] as Link;

            if (target is LinkNode linkNode)
            {
                // A smart lamp is checked only through its emitter's gain group. Other devices are
                // checked through the gain groups of every daylightable zonable assigned to them.
                if (linkNode.BelridorParent.ObjectType == ObjectType.SmartLamp)
                {
                    var emitter = ((SmartLamp)linkNode.BelridorParent).Emitter;
                    if (emitter.GainGroupAssignedTo is not null)
                    {
                        result &= ValidateSensorLinkAssociationLimit(emitter.GainGroupAssignedTo, link!);
                    }
                }
                else if (linkNode.BelridorParent is DomainDeviceBase device)
                {
                    if (link!.SupportsSensorLinkAssociation())
                    {
                        result &= ValidateSensorLinkAssociationLimit(this.GetGainGroupsFromAssignedZonables(device), link);
                    }
                }
            }
            else if (target is SwitchLeg switchLeg)
            {
                if (switchLeg.SupportsDaylighting() && switchLeg.GainGroupAssignedTo is not null)
                {
                    // A switch leg's own link does not carry sensor associations here. The check
                    // moves to the communications-master link of the device that owns that link.
                    var hwqsOwnerLinkNode = link!.GetOwnerLinkNode();
                    if (hwqsOwnerLinkNode is not null)
                    {
                        link = ((DomainDeviceBase)(hwqsOwnerLinkNode.BelridorParent)).LinkToCommunicationsMasterDevice;
                        if (link is not null && link.SupportsSensorLinkAssociation())
                        {
                            result &= ValidateSensorLinkAssociationLimit(switchLeg.GainGroupAssignedTo, link);
                        }
                    }
                }
            }
        }
        else if (command is ReconnectAssignmentsFromLinkCommand)
        {
            // For a reconnect, parameter 2 is the receiving link and parameter 1 is the link whose
            // sensors move.
            result &= this.ValidateSensorLinkAssociationLimit(command.CommandParameters[2] as Link, command.CommandParameters[1] as Link);
        }
        else if (command is MoveAssignmentsOnLinkCommand or MergeLinksCommand or MergeLinkAsTTapCommand)
        {
            // For move and merge commands, parameter 0 receives and parameter 1 supplies the
            // sensors.
            result &= this.ValidateSensorLinkAssociationLimit(command.CommandParameters[0] as Link, command.CommandParameters[1] as Link);
        }
        else if (command is AssignItemCommand)
        {
            if (target is GainGroup gainGroup)
            {
                IDaylightable? daylightable = command.CommandParameters[1] as IDaylightable;
                if (daylightable is not null)
                {
                    var gainGroupAssignedLink = daylightable.GetAssociatedLink();
                    if (gainGroupAssignedLink is not null)
                    {
                        result &= ValidateSensorLinkAssociationLimit(gainGroup, gainGroupAssignedLink);
                    }
                }
            }
            else if (target is DaylightingRegion daylightingRegion)
            {
                var selectedSensor = command.CommandParameters[1] as Sensor;
                if(selectedSensor is not null)
                {
                    var checkedLinks = new List<Link>();

                    // Every daylightable in every gain group of the region may sit on a different
                    // link. Adding one sensor to the region can therefore add an association to
                    // each of those links.
                    var gainGroups = daylightingRegion.ObservableGainGroups.SelectMany(gg => gg.ObservableAssignedDaylightables);
                    foreach (var daylightable in gainGroups)
                    {
                        var gainGroupAssignedLink = daylightable.GetAssociatedLink();
                        if (gainGroupAssignedLink is not null && !checkedLinks.Contains(gainGroupAssignedLink))
                        {
                            // Only one new sensor is being added. A link that lacks it fails once
                            // it is already at its limit: for example, a QS link with 100
                            // associations fails, while one with 99 passes. The loop stops at the
                            // first failure, and checkedLinks keeps a link shared by several
                            // daylightables from being counted twice.
                            if (!gainGroupAssignedLink.GetAssociatedSensors().Contains(selectedSensor) && gainGroupAssignedLink.ObservableSensorLinkAssociations.Count >= this.MaxSensorLinkLimit(gainGroupAssignedLink))
                            {
                                result = false;
                                break;
                            }

                            checkedLinks.Add(gainGroupAssignedLink);
                        }
                    }
                }
            }
            else if (target is ZonableControllerBase controller)
            {
                var switchLeg = command.CommandParameters[1] as SwitchLeg;
                if (switchLeg is not null && switchLeg.SupportsDaylighting() && switchLeg.GainGroupAssignedTo is not null)
                {
                    var link = ((DomainDeviceBase)(controller.BelridorParent)).LinkToCommunicationsMasterDevice;
                    if (link is not null && link.SupportsSensorLinkAssociation())
                    {
                        result &= ValidateSensorLinkAssociationLimit(switchLeg.GainGroupAssignedTo, link);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Counts how many of the region's one or two sensors the link lacks. For example, a QS link
    /// with 99 associations that lacks both Sensor1 and Sensor2 gives 99 + 2 = 101 &gt; 100, so the
    /// check fails.
    /// </summary>
    private bool ValidateSensorLinkAssociationLimit(GainGroup gainGroup, Link link)
    {
        var numberOfSensorAssociationRequired = 0;

        numberOfSensorAssociationRequired += (link.GetAssociatedSensors().Contains(gainGroup.ParentDaylightingRegion.Sensor1)) ? 0 : 1;

        if (gainGroup.ParentDaylightingRegion.Sensor2 != null)
        {
            numberOfSensorAssociationRequired += (link.GetAssociatedSensors().Contains(gainGroup.ParentDaylightingRegion.Sensor2)) ? 0 : 1;
        }

        return (link.ObservableSensorLinkAssociations.Count + numberOfSensorAssociationRequired <= this.MaxSensorLinkLimit(link));
    }

    /// <summary>
    /// Several gain groups can share a daylighting region or sensor. requiredSensorAssociations
    /// collects each missing sensor once, so a shared sensor is never counted twice against the
    /// link.
    /// </summary>
    private bool ValidateSensorLinkAssociationLimit(IEnumerable<GainGroup> gainGroups, Link link)
    {
        var requiredSensorAssociations = new List<Sensor>();
        foreach(var gainGroup in gainGroups)
        {
            if (!link.GetAssociatedSensors().Contains(gainGroup.ParentDaylightingRegion.Sensor1) && !requiredSensorAssociations.Contains(gainGroup.ParentDaylightingRegion.Sensor1))
            {
                requiredSensorAssociations.Add(gainGroup.ParentDaylightingRegion.Sensor1);
            }

            if (gainGroup.ParentDaylightingRegion.Sensor2 != null)
            {
                if (!link.GetAssociatedSensors().Contains(gainGroup.ParentDaylightingRegion.Sensor2) && !requiredSensorAssociations.Contains(gainGroup.ParentDaylightingRegion.Sensor2))
                {
                    requiredSensorAssociations.Add(gainGroup.ParentDaylightingRegion.Sensor2);
                }
            }
        }

        return (link.ObservableSensorLinkAssociations.Count + requiredSensorAssociations.Count <= this.MaxSensorLinkLimit(link));
    }

    /// <summary>
    /// Checks whether the target link can take every sensor the source link brings. When the source
    /// link cannot carry associations itself but the target can, the source's daylighting switch
    /// legs contribute their regions' sensors.
    /// </summary>
    private bool ValidateSensorLinkAssociationLimit(Link targetLink, Link sourceLink)
    {
        var sensors = sourceLink.GetAssociatedSensors().ToList();

        if (targetLink.SupportsSensorLinkAssociation() && !sourceLink.SupportsSensorLinkAssociation())
        {
            // The `true` argument is passed through to GetAssignedSwitchLegsOnLink unchanged.
            // Distinct keeps a gain group shared by several switch legs from being processed
            // repeatedly.
            var gainGroupsToCheck = sourceLink.GetAssignedSwitchLegsOnLink(true)
                .Where(swl => swl.SupportsDaylighting() && swl.GainGroupAssignedTo is not null)
                .Select(swl => swl.GainGroupAssignedTo)
                .Distinct();
            foreach (var gainGroup in gainGroupsToCheck)
            {
                if (!sensors.Contains(gainGroup!.ParentDaylightingRegion.Sensor1))
                {
                    sensors.Add(gainGroup.ParentDaylightingRegion.Sensor1);
                }

                if (gainGroup.ParentDaylightingRegion.Sensor2 != null && !sensors.Contains(gainGroup.ParentDaylightingRegion.Sensor2))
                {
                    sensors.Add(gainGroup.ParentDaylightingRegion.Sensor2);
                }
            }
        }

        // Union removes sensors already on the target. For example, a QSX target with 28 sensors
        // receiving 3 sensors, one of which it already has, gives 30, which is within the limit of
        // 30.
        return (targetLink.GetAssociatedSensors().Union(sensors).Count() <= this.MaxSensorLinkLimit(targetLink));
    }

    private IEnumerable<GainGroup> GetGainGroupsFromAssignedZonables(DomainDeviceBase device)
    {
        return device.GetAssignedZonables().OfType<IDaylightable>()
            .Where(daylightable => daylightable.SupportsDaylighting() && daylightable.GainGroupAssignedTo != null)
            .Select(daylightable => daylightable.GainGroupAssignedTo!)
            .Distinct()!;
    }

    /// <summary>
    /// Besides returning the limit, this method sets message token 0. After several checks, the
    /// token holds the limit of the last link checked.
    /// </summary>
    private int MaxSensorLinkLimit(Link link)
    {
        if (link.ObjectType == ObjectType.QSX)
        {
            this.tokenReplacementValues![0] = MAX_SENSOR_LINK_ASSOCIATION_FOR_CCX;
            return MAX_SENSOR_LINK_ASSOCIATION_FOR_CCX;
        }
        else
        {
            this.tokenReplacementValues![0] = MAX_SENSOR_LINK_ASSOCIATION_FOR_QS;
            return MAX_SENSOR_LINK_ASSOCIATION_FOR_QS;
        }
    }
}
