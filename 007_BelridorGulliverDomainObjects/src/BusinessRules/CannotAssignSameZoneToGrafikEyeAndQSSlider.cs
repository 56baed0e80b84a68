/*
 * Refuses to assign a zone control UI to a zone that already has a control UI from the other kind
 * of keypad: a DeviceClassType.GrafikEye device may not share a zone with a DeviceFamily.QSSliders
 * device, and the reverse. The kind of each ZoneControlUI is read from its DomainDeviceBase
 * parent. Every other command, child or target passes. Create and the constructor take the domain
 * object type before the command type, the reverse of the base constructor, and swap them when
 * calling it.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Implements business rule for can not assign same zone to GrafikEye and QSSlider.
    /// </summary>
    internal class CannotAssignSameZoneToGrafikEyeAndQSSlider : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CannotAssignSameZoneToGrafikEyeAndQSSlider" /> class.
        /// </summary>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="commandType">Command type.</param>
        /// <param name="errorMessageStringKey">String key to be used to get resource string for error message.</param>
        private CannotAssignSameZoneToGrafikEyeAndQSSlider(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey) 
            { }


        /// <summary>
        /// creates instance of <see cref="CannotAssignSameZoneToGrafikEyeAndQSSlider"/> class.
        /// </summary>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="commandType">Command type.</param>
        /// <param name="errorMessageStringKey">String key to be used to get resource string for error message.</param>
        /// <returns>Instance of <see cref="CannotAssignSameZoneToGrafikEyeAndQSSlider"/> class.</returns>
        public static CannotAssignSameZoneToGrafikEyeAndQSSlider Create(System.Type domainObjectType,
            System.Type commandType,
            I18NStringKey errorMessageStringKey) => new(domainObjectType, commandType, errorMessageStringKey);


        /// <summary>
        /// Validates command against business rule.
        /// </summary>
        /// <param name="target">Target on which command is to be validated.</param>
        /// <param name="command">Command to be validated.</param>
        /// <returns>Returns true if command passes the validation, false otherwise.</returns>

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // This stays false, so the rule passes, unless a conflicting control UI is found.
            var isOtherMakeControlUIAssociatedToZone = false;
            if(command is AssignItemCommand)
            {
                var assignItemCommand = command as AssignItemCommand;
                if (assignItemCommand.Child is ZoneControlUI)
                {
                    if (target is Zone)
                    {
                        Zone targetZone = target as Zone;
                        ZoneControlUI zoneControlUI = assignItemCommand.Child as ZoneControlUI;
                        // The GrafikEye test runs first, so a parent that is both in the GrafikEye
                        // class and in the QSSliders family is treated only as GrafikEye.
                        if (((DomainDeviceBase)zoneControlUI.BelridorParent).DeviceClassType == DeviceClassType.GrafikEye)
                        {
                            // True when at least one control UI already assigned to the zone
                            // belongs to a QSSliders device; the zone's UIs from GrafikEye devices
                            // do not count here.
                            isOtherMakeControlUIAssociatedToZone = (targetZone.GetAllAssignedZoneControlUIs().Where(zpcui => ((DomainDeviceBase)zpcui.BelridorParent).DeviceFamilyType == DeviceFamily.QSSliders).Count() > 0);
                        }
                        else if (((DomainDeviceBase)zoneControlUI.BelridorParent).DeviceFamilyType == DeviceFamily.QSSliders)
                        {
                            // The mirror case: an incoming QSSliders UI conflicts with any
                            // GrafikEye UI already on the zone.
                            isOtherMakeControlUIAssociatedToZone = (targetZone.GetAllAssignedZoneControlUIs().Where(zpcui => ((DomainDeviceBase)zpcui.BelridorParent).DeviceClassType == DeviceClassType.GrafikEye).Count() > 0);
                        }
                    }
                }
            }             
            // Negated so that finding a conflict returns false and fails the rule.
            return !isOtherMakeControlUIAssociatedToZone;
        }
    }
}
