/*
 * Pre-validation for MoveAllDevicesFromEnclosureCommand that accepts the move only when every
 * moved item is an enclosure. The models of the moved enclosures and their children must also be
 * accepted by the target enclosure's model, and the target must have room for the incoming child
 * devices. ModelInfoController answers both the compatibility question and the child limit.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Check if the device models are compatile with parent device group
    /// </summary>
    internal class IsDeviceCompatibleWithParentDeviceGroup : PreValidationBusinessRuleBase
    {
        private IsDeviceCompatibleWithParentDeviceGroup(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static IsDeviceCompatibleWithParentDeviceGroup Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new IsDeviceCompatibleWithParentDeviceGroup(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The rule starts as false, so any other command or target type fails this rule.
            bool result = false;

            if (command is MoveAllDevicesFromEnclosureCommand && target is Enclosure)
            {
                var parentGroup = (Enclosure)target;
                // CommandParameters is read as an object array whose element at index 1 holds the
                // items being moved.
                var devicesToMove = ((object[])command.CommandParameters)[1] as IEnumerable<ProjectDomainObjectBase>;
                
                // A single item in the move that is not an Enclosure rejects the whole move.
                if (devicesToMove.Any(p => p is not Enclosure))
                {
                    result = false;
                }
                else
                {
                    var devicesToAdd = devicesToMove.OfType<Enclosure>().ToList();
                    // The compatibility list holds the models of the children first and then the
                    // models of the moved enclosures themselves.
                    var listOfDevices = devicesToAdd.SelectMany(e => e.ObservableEnclosureDevices).Select(item => item.ModelInfo).ToList();
                    // Only the children of the moved enclosures count toward the room check; the
                    // moved enclosures do not add to it.
                    var deviceTobeAddedCount = (int)devicesToAdd.SelectMany(enclosure => enclosure.ObservableEnclosureDevices).Count();
                    listOfDevices.AddRange(devicesToAdd.Select(enc => enc.ModelInfo));
                    var modelInfoController = ModelInfoController.GetController();
                    if (modelInfoController.IsChidDevicesModelInfoCompatibleWithParentContainer(parentGroup.ModelInfo, listOfDevices))
                    {
                        result = this.IsRoomAvailableForDevices(parentGroup, deviceTobeAddedCount);
                    }
                }
            }
            return result;
        }

        private bool IsRoomAvailableForDevices(Enclosure targetParentDeviceGroup, int devicesToAdd)
        {
            var modelInfoController = ModelInfoController.GetController();
            var deviceMaxChildLimit = modelInfoController.GetContainerDeviceMaxChildLimit(targetParentDeviceGroup.ModelInfo);
            // A null limit means no limit. For example, a target holding 3 devices that receives
            // enclosures with 2 and 4 children gives 3 + 6 = 9, which passes only when the limit
            // is at least 9.
            return !deviceMaxChildLimit.HasValue || (uint)(targetParentDeviceGroup.ObservableEnclosureDevices.Count + devicesToAdd) <= deviceMaxChildLimit.Value;
        }
    }
}
