/*
 * Validates, after an edit, that an OmxGrafikEyeControl keypad and the zones its zone controls are
 * assigned to share a system. ValidateRule walks each child ZoneControlUI and maps processor ids
 * to system ids through the shared ProcessorToSystemMap. It returns the first ValidationError it
 * builds, and null means the rule passes. The i18n reader is fetched once in the static
 * constructor and shared by every instance, and instances come only from Create because the
 * constructor is private.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// BR_659944
    ///  Create
    ///    + "BR_659944 | ControlStationDevice | Pre-COMPILER (CONFIG and APPLICATION TRIGGERS) | ControlStationDevice"
    ///  Edit
    ///    + "BR_659944 | ControlStationDevice | Pre-CONFIG                                      | ControlStationDevice"
    ///    + "BR_659944 | ControlStationDevice | Pre-COMPILER (CONFIG and APPLICATION TRIGGERS) | ControlStationDevice"
    ///    + "BR_659944 | ControlStationDevice | Pre-APPLICATION (SET)                          | ControlStationDevice"
    /// </summary>
    [OwningProgrammerTeam("Team Warhol")]
    class OmxGrafikEyeAndAssignedSwitchLegsInSameSystem : PostValidationBusinessRuleBase
    {
        const int i18nReasonMessage = 8858;
        const int i18nErrorMessage = 8860;

        static IBelridorI18NReaderInstance i18nManager;

        /// <summary>
        /// Runs once, before the type is first used, so every instance reuses one reader instance
        /// for both message keys.
        /// </summary>
        static OmxGrafikEyeAndAssignedSwitchLegsInSameSystem()
        {
            i18nManager = BelridorI18NReader.GetReader().GetInstance();
        }

        /// <summary>
        /// Registers the rule for ControlStationDevice targets at Error severity, with the reason
        /// key as the base message.
        /// </summary>
        private OmxGrafikEyeAndAssignedSwitchLegsInSameSystem()
            : base(typeof(ControlStationDevice), true, (I18NStringKey)i18nReasonMessage, BusinessRuleSeverity.Error)
        {
        }

        public static OmxGrafikEyeAndAssignedSwitchLegsInSameSystem Create()
        {
            return new OmxGrafikEyeAndAssignedSwitchLegsInSameSystem();
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is ControlStationDevice)
            {
                ControlStationDevice controlStationDevice = target as ControlStationDevice;

                // Only OmxGrafikEyeControl devices that already have processors to transfer to are
                // checked; any other device, or one with an empty list, passes.
                if(controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.OmxGrafikEyeControl &&
                   controlStationDevice.ProcessorsToTransferToIds.Count != 0)
                {
                    foreach (ZoneControlUI zone in controlStationDevice.ChildZoneControlUIs)
                    {
                        if(zone.AssignedZone != null)
                        {
                            ReadOnlyCollection<uint> processors = zone.AssignedZone.ProcessorsToTransferToIds;
                            // A zone with no processors at all cannot share a system with the
                            // device, so it fails at once.
                            if (processors.Count == 0)
                            {
                                string path = controlStationDevice.Path.UserUnderstandablePath;
                                return new ValidationError(i18nManager.GetString((I18NStringKey)i18nErrorMessage, path), i18nManager.GetString((I18NStringKey)i18nReasonMessage), BusinessRuleSeverity.Error);
                            }

                            // The device's system comes from the processor that parents its link
                            // node on the communications master; if that processor has no known
                            // system, this zone is skipped.
                            uint? systemId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(controlStationDevice.LinkNodeOnCommunicationsMasterDevice.BelridorParent.Id);

                            if(systemId != null)
                            {
                                List<uint> systemIds = new List<uint>();
                                // Collects the distinct systems of the zone's processors, leaving
                                // out any processor without a known system, so if none are known
                                // the list stays empty and the check below fails. Example: the
                                // device is in system 2 and zone processors 3 and 5 are both in
                                // system 1, giving {1}; 2 is missing, so an error is returned.
                                foreach (uint processor in processors)
                                {
                                    uint? procSystemId = ProcessorToSystemMap.Instance.GetSystemIdForProcessor(processor);
                                    if(procSystemId != null && !systemIds.Contains((uint) procSystemId))
                                    {
                                        systemIds.Add((uint)procSystemId);
                                    }
                                }
                                if(!systemIds.Contains((uint) systemId))
                                {
                                    string path = controlStationDevice.Path.UserUnderstandablePath;
                                    return new ValidationError(i18nManager.GetString((I18NStringKey)i18nErrorMessage, path), i18nManager.GetString((I18NStringKey)i18nReasonMessage), BusinessRuleSeverity.Error);
                                }
                            }

                        }
                    }
                }
            }
            // Reached when no zone failed, or when the target is not a ControlStationDevice.
            return null;
        }
    }
}
