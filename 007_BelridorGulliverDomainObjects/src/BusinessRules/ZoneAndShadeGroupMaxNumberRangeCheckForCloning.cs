/*
 * Checks paste operations so that an area stays within 998 non-shade zones and 999 shade groups.
 * ValidateRule handles three targets: an Area receiving a pasted Area, a GraphicalSheet receiving
 * a fixture or switch-leg group whose source parent is an Area, and a ControlStation receiving
 * stations or devices. Paste options in ClipboardContext.Instance decide which counts apply, and
 * an option missing from the dictionary counts as selected. Area and station overflows return
 * false. Graphical pastes at the limit throw PreValidationException unless the item can join
 * exactly one existing zone.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ZoneAndShadeGroupMaxNumberRangeCheckForCloning : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Zones are compared against this value minus one, so the working zone limit is 998, while
        /// shade groups use 999 directly.
        /// </summary>
        const uint zoneNumberMaxValue = 999;
        const uint shadeGroupNumberMaxValue = 999;

        /// <summary>
        /// The base constructor takes the command type first, so the arguments are swapped here.
        /// </summary>
        private ZoneAndShadeGroupMaxNumberRangeCheckForCloning(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        public static ZoneAndShadeGroupMaxNumberRangeCheckForCloning Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ZoneAndShadeGroupMaxNumberRangeCheckForCloning(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is PasteCommand)
            {
                PasteCommand pasteCommand = (PasteCommand)command;
                if (target is Area)
                {
                    Area parentArea = (Area)target;

                    // Shade zones are left out of the zone count; they are covered by the
                    // shade-group check.
                    List<Zone> existingZones = parentArea.GetZones().Where(zone => zone.ControlType.IsShadeControlType() == false).ToList();

                    if (pasteCommand.Source is Area) 
                    {
                        var sourceArea = (Area)pasteCommand.Source;
                        List<Zone> sourceZones = sourceArea.GetZones().Where(zone => zone.ControlType.IsShadeControlType() == false).ToList();

                        // Example: 600 existing plus 400 pasted is 1000, which exceeds 998 and
                        // fails; 600 plus 398 is 998 and passes.
                        if (!ClipboardContext.Instance.Options.ContainsKey(PasteSpecialAreaOptionType.LoadSchedule) || ((PasteSpecialOption)ClipboardContext.Instance.Options[PasteSpecialAreaOptionType.LoadSchedule]).IsOptionSelected)
                        {
                            if ((existingZones.Count + sourceZones.Count) > (zoneNumberMaxValue - 1))
                            {
                                return false;
                            }
                        }
                        if (!ClipboardContext.Instance.Options.ContainsKey(PasteSpecialAreaOptionType.ShadesSchedule) || ((PasteSpecialOption)ClipboardContext.Instance.Options[PasteSpecialAreaOptionType.ShadesSchedule]).IsOptionSelected)
                        {
                            // Example: 500 shade groups plus 500 pasted is 1000, which exceeds 999
                            // and fails.
                            if ((parentArea.GetShadeGroups().Count + sourceArea.GetShadeGroups().Count) > shadeGroupNumberMaxValue)
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (target is GraphicalSheet && pasteCommand.SourceParent is Area)
                {
                    // The area is taken from the source parent, not from the sheet target.
                    Area parentArea = (Area)pasteCommand.SourceParent;

                    // This is true only when the AutoZoneFixtures option is present and holds
                    // false; its value is cast straight to bool, unlike the other options.
                    bool isAutoZoneFixtureCreationEnabled = ClipboardContext.Instance.Options.ContainsKey(PasteSpecialStampOptionType.AutoZoneFixtures) && ((bool)ClipboardContext.Instance.Options[PasteSpecialStampOptionType.AutoZoneFixtures] == false);

                    if (pasteCommand.Source is GraphicalFixtureAssignment)
                    {
                        // The checks only run when one more zone would pass the limit. Example:
                        // 997 zones plus 1 is 998, so nothing is checked; 998 plus 1 is 999, so
                        // the paste must reuse a zone.
                        if ((parentArea.GetZones().Where(zone => zone.ControlType.IsShadeControlType() == false)).ToList().Count + 1 > zoneNumberMaxValue - 1)
                        {
                            var graphicalFixture = (GraphicalFixtureAssignment)pasteCommand.Source;
                            var sourceZonable = graphicalFixture.AssociatedDomainObject.BelridorParent as IZonable;

                            // Any stairwell or non-smart-load fixture, or the flag above, rejects
                            // the paste, because these cases need a new zone.
                            if (sourceZonable.GetAssociatedFixtures().Any(fix => fix.IsStairwellFixture) || sourceZonable.GetAssociatedFixtures().Any(fix => fix.IsSmartLoadFixture == false ) || isAutoZoneFixtureCreationEnabled )
                            {
                                throw new PreValidationException(I18NStringKey.CAutoZoneFixtureCreationFailListExceedMaxZone, BusinessRulesErrorCodeEnum.PasteFixtureOperationFailsDueToMaxZonesAndShadeGroupLimitation);
                            }
                            // Counts the existing zones, shade zones included, that can group
                            // every fixture of the source.
                            int matchingZoneCount = parentArea.GetZones().Count(zone => sourceZonable.GetAssociatedFixtures().All(fix => zone.CanGroupBasedOnFixture(fix)));

                            // Exactly one matching zone is required so the fixture can join it
                            // unambiguously; no match or several matches reject.
                            if (matchingZoneCount == 0  || matchingZoneCount > 1)
                            {
                                throw new PreValidationException(I18NStringKey.CAutoZoneFixtureCreationFailListExceedMaxZone, BusinessRulesErrorCodeEnum.PasteFixtureOperationFailsDueToMaxZonesAndShadeGroupLimitation);
                            }


                        }
                    }
                    else if (pasteCommand.Source is GraphicalSwitchLegGroup)
                    {
                        if ((parentArea.GetZones().Where(zone => zone.ControlType.IsShadeControlType() == false)).ToList().Count + 1 > zoneNumberMaxValue - 1)
                        {
                            var graphicalSwitchLegGroup = (GraphicalSwitchLegGroup)pasteCommand.Source;
                            var sourceSwitchLegGroup = graphicalSwitchLegGroup.AssociatedDomainObject as SwitchLegGroup;

                            // Like the fixture case, but matched against the switch-leg group's
                            // fixture group, with the flag tested together with the match count.
                            int matchingZoneCount = parentArea.GetZones().Count(zone => zone.CanGroupBasedOnFixture(sourceSwitchLegGroup.AssociatedFixtureGroup));

                            if (isAutoZoneFixtureCreationEnabled || matchingZoneCount == 0 || matchingZoneCount > 1)
                            {
                                throw new PreValidationException(I18NStringKey.CAutoZoneFixtureCreationFailListExceedMaxZone, BusinessRulesErrorCodeEnum.PasteFixtureOperationFailsDueToMaxZonesAndShadeGroupLimitation);
                            }
                        }
                    }
                }
                else if (target is ControlStation && !ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Area))
                {
                    // Output zones only count when the Outputs option is absent or selected; the
                    // whole check is skipped when an area paste is in the clipboard options.
                    if (!ClipboardContext.Instance.Options.ContainsKey(PasteSpecialDeviceOptionType.Outputs) || ((PasteSpecialOption)ClipboardContext.Instance.Options[PasteSpecialDeviceOptionType.Outputs]).IsOptionSelected)
                    {
                        Area parentArea = (Area)((ControlStation)target).BelridorParent;
                        List<Zone> targetAreaZones = parentArea.GetZones().Where(zone => zone.ControlType.IsShadeControlType() == false).ToList();
                        int pasteCSDsZoneCount = 0;

                        if(pasteCommand.Source is ControlStation)
                        {
                            foreach (var currCSDSrc in ((ControlStation)pasteCommand.Source).GetControlStationDevices())
                            {
                                // Only zones belonging to the target's parent area count, since
                                // zones of other areas add nothing to it.
                                pasteCSDsZoneCount += currCSDSrc.GetAssignedZones().Where(zone => zone.ControlType.IsShadeControlType() == false && zone.BelridorParent == parentArea).Count();
                            }
                        }
                        else if (pasteCommand.Source is ControlStationDevice)
                        {
                            pasteCSDsZoneCount = ((ControlStationDevice)pasteCommand.Source).GetAssignedZones().Where(zone => zone.ControlType.IsShadeControlType() == false && zone.BelridorParent == parentArea).Count();
                        }

                        // Example: 990 zones plus 9 from the pasted devices is 999, which exceeds
                        // 998 and fails.
                        if ((targetAreaZones.Count() + pasteCSDsZoneCount) > (zoneNumberMaxValue - 1))
                        {
                            return false;
                        }
                    }
                }
            }
            // Any other command, target or source passes.
            return true;
        }
  }
}
