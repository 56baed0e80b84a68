/*
 * Sets a ballast interface model for one zone on a device that controls switch legs, by handing
 * the stored zone and model to the device's internal update method. The values are captured at
 * construction and applied on execute. Undo throws an exception keyed UnAuthorizedOperation.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class UpdateBallastInterfaceForDeviceCommand : CommandBase
    {
        private ModelInfo ballastInterface;
        private Zone zoneToUpdate;

        internal ModelInfo BallastInterface
        {
            get { return ballastInterface; }
        }

        /// <summary>
        /// The controller becomes the command target and must be a DomainDeviceBase, or the Device
        /// cast yields null and ExecuteDo fails.
        /// </summary>
        public UpdateBallastInterfaceForDeviceCommand(DomainObjectBase switchLegController, Zone zone, ModelInfo interfaceBallast)
            : base((IDomainObject)switchLegController)
        {
            ballastInterface = interfaceBallast;
            zoneToUpdate = zone;
        }

        protected override void ExecuteDo()
        {
            Device.UpdateBallastInterfaceForDeviceInternal(zoneToUpdate, ballastInterface);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UnAuthorizedOperation);
        }

        protected override string GetName()
        {
            return "UpdateBallastInterfaceForDeviceCommand";
        }

        /// <summary>
        /// Parameters list the zone and model but not the device itself, which is the target.
        /// </summary>
        public override object[] CommandParameters => new object[] { zoneToUpdate, ballastInterface };

        public DomainDeviceBase Device => Target as DomainDeviceBase;

        public Zone ZoneToUpdate => zoneToUpdate;
    }
}
