/*
 * Warns when a control station device or enclosure device is linked to more presets than its
 * model's device limits allow. It gathers the preset assignments tied to the device itself and to
 * each zone assigned to it locally. From the shade group or area above each zone it takes only
 * assignments of the GroupGoToPreset kind. It then removes duplicates and counts the distinct
 * parent presets that have at least one processor to transfer to. Gain groups reached through the
 * device's locally assigned switch legs are added to that count, and the total is compared with
 * NumberOfPresets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates the number of mapped presets that target keypad has for overall active zone assignments
    /// Only active assignments will be checked
    /// </summary>
    internal class MaxNumberOfPresetsForDevice : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor to validate the number of Presets in the Device's zone assignments
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        private MaxNumberOfPresetsForDevice(Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, true, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {
        }

        /// <summary>
        /// Creates an MaxNumberOfPresetsForDevice of the specified type
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static MaxNumberOfPresetsForDevice Create(Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfPresetsForDevice(domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// This method validates the maximum number of active mapped presets and groups to a device zone assignments
        /// Only active assignments will be calculated
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            DomainDeviceBase device = target as DomainDeviceBase;
            // Only device objects are checked; any other target yields no warning.
            if (device == null)
                return null;

            InfoObjects.ModelInfo.DeviceLimitsInfo deviceLimitsInfo = null;
            // Device limits come from the model info that matches the device kind. Any other
            // device kind leaves the limits null and is not checked.
            if (device is ControlStationDevice)
            {
                deviceLimitsInfo = device.ModelInfo.ControlStationDeviceInfo.DeviceLimitsInfo;
            }
            else if (device is EnclosureDevice)
            {
                deviceLimitsInfo = device.ModelInfo.EnclosureDeviceInfo.DeviceLimitsInfo;
            }

            if (deviceLimitsInfo != null)
            {
                uint maxNumberOfPresets = deviceLimitsInfo.NumberOfPresets;

                List<PresetAssignment> presetAssignmentsMappedToDeviceZone = new List<PresetAssignment>();
                // This second list is shared by every zone in the loop and keeps growing across
                // them. Each time, it is appended whole to the main list, and the Distinct step
                // below removes the repeats.
                List<PresetAssignment> presetAssignmentsMappedToZone = new List<PresetAssignment>();

                // Starts with the assignments that reference the device itself.
                presetAssignmentsMappedToDeviceZone.AddRange(device.GetAllAssociatedPresetAssignmentsWithoutDBHit());

                List<Zone> deviceZones = device.GetLocallyAssignedZones().ToList();
                foreach (Zone targetZone in deviceZones)
                {
                    // Every assignment of the zone itself is kept, whatever its command type.
                    presetAssignmentsMappedToDeviceZone.AddRange(targetZone.GetAllAssociatedPresetAssignmentsWithoutDBHit());

                    ShadeZone shadeZone = targetZone as ShadeZone;
                    if (shadeZone != null)
                    {
                        // For a shade zone, assignments of its shade group are added, but only
                        // those whose command type is GroupGoToPreset; a shade zone with no shade
                        // group adds nothing more.
                        ShadeGroup shadeGroup = shadeZone.ShadeGroupAssignedTo;
                        if (shadeGroup != null)
                        {
                            presetAssignmentsMappedToZone.AddRange(shadeGroup.GetAllAssociatedPresetAssignmentsWithoutDBHit());

                            //Only record 'ShadeGroup to ShadeGroup' type presetassignment
                            presetAssignmentsMappedToZone.RemoveAll(PresetAssignment =>
                                PresetAssignment.AssignmentCommandType !=
                                AssignmentCommandType.GroupGoToPreset);

                            presetAssignmentsMappedToDeviceZone.AddRange(presetAssignmentsMappedToZone);
                        }

                    }
                    else
                    {
                        // Any other zone looks to its parent area. A zone whose parent is not an
                        // area adds nothing beyond its own assignments.
                        Area area = targetZone.BelridorParent as Area;

                        //Record those 'Global to Global' area assignments, Global to shadegroup, Global to switchlegs
                        //and HVAC zone to Global type presetassignment to deviceZone 
                        if (area != null)
                        {
                            presetAssignmentsMappedToZone.AddRange(area.GetAllAssociatedPresetAssignmentsWithoutDBHit());

                            //Only record 'Global to Global' type presetassignment
                            presetAssignmentsMappedToZone.RemoveAll(PresetAssignment =>
                                PresetAssignment.AssignmentCommandType !=
                                AssignmentCommandType.GroupGoToPreset);

                            presetAssignmentsMappedToDeviceZone.AddRange(presetAssignmentsMappedToZone);
                        }
                    }
                }

                //Remove duplicate 'Global to Global' area assignment from multiple zone assignments of the device
                presetAssignmentsMappedToDeviceZone = presetAssignmentsMappedToDeviceZone.Distinct().ToList();

                //Get the number of presets mapped to device's zone assignments based on unique PresetAssignments and processors
                List<uint> presetIdsMapped = new List<uint>();
                // Counts presets, not assignments: each assignment's parent is taken as a Preset,
                // and its Id is recorded once. For example, assignments under presets 4, 4 and 9
                // give two ids, provided each preset has a processor to transfer to.
                foreach (PresetAssignment presetAssignment in presetAssignmentsMappedToDeviceZone)
                {
                    Preset targetPreset = presetAssignment.BelridorParent as Preset;
                    if ((targetPreset != null) && (!presetIdsMapped.Contains(targetPreset.Id)))
                    {
                        // A preset with no processors to transfer to is not counted.
                        if (targetPreset.ProcessorsToTransferToIds.Count > 0)
                            presetIdsMapped.Add(targetPreset.Id);
                    }
                }

                //If the deviceZones are assigned to gainGroups, add it to the list too.
                List<uint> gainGroupIdsMapped = new List<uint>();
                // Each distinct gain group reached through a locally assigned switch leg counts as
                // one more mapped preset.
                foreach (var switchLeg in device.GetLocallyAssignedSwitchLegs())
                {
                    var gainGroupZone = switchLeg.GainGroupAssignedTo;
                    if (gainGroupZone != null && !gainGroupIdsMapped.Contains(gainGroupZone.Id))
                        gainGroupIdsMapped.Add(gainGroupZone.Id);
                }

                // For example, 5 preset ids and 2 gain groups give a total of 7.
                var numberOfPresetsMapped = presetIdsMapped.Count + gainGroupIdsMapped.Count;

                // The comparison is strictly greater: a total equal to NumberOfPresets passes,
                // while with a limit of 6 the total of 7 above warns.
                if (numberOfPresetsMapped > maxNumberOfPresets)
                {
                    // The message gets the total, the device's display name, its parent's name and
                    // the limit, with the Warning severity set in the constructor.
                    return new ValidationError(
                        BelridorI18NReader.GetReader().GetInstance().GetExceptionString
                            (I18NStringKey.NumberOfPresetsMappedExceedsLimitLabelInfo,
                            numberOfPresetsMapped,
                            device.DisplayName,
                            device.BelridorParent.Name,
                            maxNumberOfPresets),
                             this.errorMessage, severity);
                }
            }
            // Null means the device is within its limit, or no limits apply to it.
            return null;
        }
    }
}
