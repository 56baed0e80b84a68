/*
 * Warns, after validation, when a DALI loop of an enclosure device reaches more distinct zones
 * than its link allows. ValidateRule picks one link type and hands the device to the loop check.
 * The loop check walks each matching link node, gathers the zones of the other devices on that
 * link, and compares their count with the link's MaximumNumberOfLoads. Any resulting
 * ValidationError carries Warning severity.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

internal class MaxNumbersOfZonesPerDaliLoop : PostValidationBusinessRuleBase
{
    #region Constructor
    private MaxNumbersOfZonesPerDaliLoop() : base(typeof(EnclosureDevice), true, I18NStringKeyConstants.IDS_SWITCH_LEG_IN_SWITCHLEG_GROUP_CANNOT_BE_INCLUDED_MORE_THAN_2_TIMES_BY_DIFFERENT_ZONES, BusinessRuleSeverity.Warning)
    {
    }
    #endregion
    #region Overrides of BusinessRuleBase

    protected override ValidationError? ValidateRule(IDomainObject target)
    {
        var controlStation = target as EnclosureDevice;

        if ((controlStation != null))
        {
            // Only one link type is checked: when EA1 links exist, EA2 main links on the same
            // device are ignored.
            if (controlStation.GetOwnerLinkNodes(LinkType.EA1LinkToControlStation).Any())
            {
                return this.ValidateMaxNumberOfZonesPerDaliLoop(controlStation, LinkType.EA1LinkToControlStation);
            }
            else if (controlStation.GetOwnerLinkNodes(LinkType.EA2MainLinkToControlStation).Any())
            {
                return this.ValidateMaxNumberOfZonesPerDaliLoop(controlStation, LinkType.EA2MainLinkToControlStation);
            }
        }

        // Targets that are not enclosure devices, or that have neither link type, produce no
        // error.
        return null;
    }

    private ValidationError? ValidateMaxNumberOfZonesPerDaliLoop(EnclosureDevice device, LinkType linkType)
    {
        var errorMessage = string.Empty;
        var daliLoopNumber = 0;
        foreach (var linkNode in device.GetLinkNodes())
        {
            if (linkNode.LinkType == linkType)
            {
                // Counts matching nodes from 1 so the message can name the loop; for example, the
                // second EA1 node is reported as loop 2.
                daliLoopNumber++;
                List<Zone> zoneList = [];
                var link =linkNode.LinkAssignedTo;
                foreach (var assignedLinkNode in link.GetAssignedLinkNodes())
                {
                    // Skips the device's own node, so only the other devices on the loop
                    // contribute zones.
                    if (!linkNode.Equals(assignedLinkNode))
                    {
                        var zone = (assignedLinkNode.BelridorParent as EnclosureDevice)!.GetSwitchLegControllers()[0].AssignedSwitchLeg.AssociatedZone;
                        if (zone is not null)
                        {
                            // A zone reached through several devices is counted once, and devices
                            // whose switch leg has no zone add nothing.
                            if (!zoneList.Contains(zone))
                                zoneList.Add(zone);
                        }

                    }

                }

                // With a limit of 3 and 4 distinct zones on this loop, a localized message naming
                // the loop, the device and the zone count is appended.
                if(zoneList.Count > link.MaximumNumberOfLoads)
                {
                    errorMessage += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeyConstants.IDM_DALI_LOOP_X_OF_THE_ENCLOSURE_X_HAS_Y_ZONES_MORE_THAN_THE_ALLOWED_25_ZONES_OF_A_LOOP_CALL_TECNICAL_SERVICE, new object[] { daliLoopNumber.ToString(), device.DisplayName, zoneList.Count });

                }
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return new ValidationError(
                   errorMessage: errorMessage, this.errorMessage, this.severity);
            }
        }
        return null;
    }
    #endregion

    #region Factory method

    internal static MaxNumbersOfZonesPerDaliLoop Create()
    {
        return new MaxNumbersOfZonesPerDaliLoop();
    }
    #endregion
}
