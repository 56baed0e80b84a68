/*
 * Blocks adding or moving a device into a control station when its mounting image height differs
 * by more than one pixel from that of the station's first device. ValidateRule receives the
 * station as its target. It takes the new device's model from an add command, or the child from a
 * move command, and compares the heights of the two Mounting images. Reordering a device inside
 * the same station always passes, and so does anything added to an empty station.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class GangableControlStationDeviceMustHaveSameHeight : PreValidationBusinessRuleBase
    {

        private GangableControlStationDeviceMustHaveSameHeight(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static GangableControlStationDeviceMustHaveSameHeight Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new GangableControlStationDeviceMustHaveSameHeight(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ControlStation controlStation = (ControlStation) target;

            // A move whose child already belongs to this station only reorders it, so its height
            // was accepted earlier and it passes without comparison.
            if ((command is MoveChildCommand) && (((MoveChildCommand)command).Child.BelridorParent.Equals(controlStation)))
            {
                return true;
            }

            if ((command is MoveBeforeOrAfterChildCommand) && (((MoveBeforeOrAfterChildCommand)command).Child.BelridorParent.Equals(controlStation)))
            {
                return true;
            }

            // The first device in the station is the reference; with no devices there is nothing
            // to match, and the rule passes at the final return.
            ReadOnlyCollection<ControlStationDevice> getInsertedGangableControlStationDevices = controlStation.GetControlStationDevices();
            if (getInsertedGangableControlStationDevices.Count > 0)
            {
                Image getSelectedGangableControlStationDeviceImage = getInsertedGangableControlStationDevices[0].ModelInfo.GetImage(Belridor.Gulliver.InfoObjects.ModelInfo.ImageType.Mounting);
                // Stays null for any other command type, in which case no height comparison is
                // made and the rule passes.
                Image selectImage = null;
                if (command is AddNewControlStationChildCommand)
                {
                    selectImage = ((AddNewControlStationChildCommand)command).ModelInfo.GetImage(Belridor.Gulliver.InfoObjects.ModelInfo.ImageType.Mounting);
                }
                else if (command is MoveChildCommand)
                {
                    selectImage = (((MoveChildCommand)command).Child as ControlStationDevice).ModelInfo.GetImage(Belridor.Gulliver.InfoObjects.ModelInfo.ImageType.Mounting);
                }
                else if (command is MoveBeforeOrAfterChildCommand)
                {
                    selectImage = (((MoveBeforeOrAfterChildCommand)command).Child as ControlStationDevice).ModelInfo.GetImage(Belridor.Gulliver.InfoObjects.ModelInfo.ImageType.Mounting);
                }
                if (selectImage != null)
                {
                    if (getSelectedGangableControlStationDeviceImage.Size.Height != selectImage.Size.Height)
                    {
                        // A one-pixel difference is tolerated: with a reference height of 100,
                        // heights 99, 100 and 101 pass, while 98 or 102 fail.
                        if (getSelectedGangableControlStationDeviceImage.Size.Height + 1 == selectImage.Size.Height
                            || getSelectedGangableControlStationDeviceImage.Size.Height - 1 == selectImage.Size.Height)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
