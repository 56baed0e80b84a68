/*
 * Command that, on execute, tells the third-party device given as target to unassign and delete
 * the sensor on the stored sensor connection. The constructor only keeps that connection, and the
 * cast in ExecuteDo holds because the same device is passed to the base.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class UnassignAndDeleteSensorFromSensorConnectionCommand : CommandBase
    {
        private const string CommandName = "UnassignAndDeleteSensorFromSensorConnectionCommand";
        /// <summary>
        /// Set once in the constructor and passed unchanged to the device.
        /// </summary>
        private SensorConnection sensorConnection;

        public UnassignAndDeleteSensorFromSensorConnectionCommand(ThirdPartyDevice palladiomHVACController,
            SensorConnection sensorConnection) : base(palladiomHVACController)
        {
            this.sensorConnection = sensorConnection;
        }

        protected override void ExecuteDo()
        {
            ((ThirdPartyDevice)this.Target).UnassignAndDeleteSensorFromSensorConnection(sensorConnection);
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }
    }
}
