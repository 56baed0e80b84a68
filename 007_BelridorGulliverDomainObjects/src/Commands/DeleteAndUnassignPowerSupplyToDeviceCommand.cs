/*
 * Removes a device's power supply altogether. If the target device is assigned to a power supply
 * output, the device is unassigned from it, and then the Enclosure two levels above that output is
 * deleted. A device with no assigned output is left as it is.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that Unassigns and also deletes Power Supply to a target.<br/>
    /// </summary>
    public class DeleteAndUnassignPowerSupplyToDeviceCommand : CommandBase
    {
        #region constructor

        /// <summary>
        /// Constructor for DeleteAndUnassignPowerSupplyToDevice command.<br />
        /// 
        /// </summary>
        public DeleteAndUnassignPowerSupplyToDeviceCommand(DomainObjectBase parent) : base(parent)
        {
        }

        #endregion
        #region overrides

        /// <summary><filedoc><summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary></filedoc>
        protected override void ExecuteDo()
        {
            // A hard cast: the target must be a DomainDeviceBase, or the cast throws
            // InvalidCastException. A null output makes the command do nothing.
            if (((DomainDeviceBase)Target).PowerSupplyOutputAssignedTo != null)
            {
                DomainDeviceBase device = ((DomainDeviceBase)Target);
                // The output's parent is saved first, because the enclosure is later reached only
                // through this saved reference after the device has been unassigned.
                DomainObjectBase oldPowerSupply =
                    device.PowerSupplyOutputAssignedTo.BelridorParent;
                // The device is unassigned before deletion. The whole Enclosure, the grandparent
                // of the output, is then deleted, not just the output. That grandparent must be an
                // Enclosure, or the cast throws.
                device.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(device);
                ((Enclosure)oldPowerSupply.BelridorParent).Delete();
            }

        }

        #endregion
        #region private methods


        /// <summary>
        /// Returns Name of the command.
        /// </summary>
        /// <returns>Name of the command</returns>
        protected override string GetName()
        {
            // This literal is the command's reported name, and it matches the class name.
            return "DeleteAndUnassignPowerSupplyToDeviceCommand";
        }

        /// <summary>
        /// Base class override for undoing the do.
        ///
        /// </summary>
        protected override void UndoDo()
        {
        }

        #endregion
   }
}
