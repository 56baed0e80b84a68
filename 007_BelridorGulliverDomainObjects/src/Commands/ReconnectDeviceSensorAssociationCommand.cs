/*
 * Moves a device-sensor association onto another association through the source's
 * ReconnectInternal and keeps the returned ReConnectResult. The command's target is itself the
 * association being moved, and the constructor casts it, so passing any other object type fails at
 * construction with InvalidCastException. Undo throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class ReconnectDeviceSensorAssociationCommand : CommandBase
    {
        internal DeviceSensorAssociation SourceConnection { get; private set; }
        internal DeviceSensorAssociation TargetConnection { get; private set; }
        /// <summary>
        /// Reads the source's AssociatedSensor on every access instead of capturing it at
        /// construction, so it reflects the source's state at the time it is read.
        /// </summary>
        internal SensorBase SensorToReconnect
        {
            get
            {
                return SourceConnection.AssociatedSensor;
            }
        }
        /// <summary>
        /// Stays null until ExecuteDo runs.
        /// </summary>
        internal ReConnectResult ReConnectResult { get; private set; }

        public ReconnectDeviceSensorAssociationCommand(IDomainObject domainObject, DeviceSensorAssociation connectionToMoveAssignmentsTo)
            : base(domainObject)
        {
            SourceConnection = (DeviceSensorAssociation)domainObject;
            TargetConnection = connectionToMoveAssignmentsTo;
        }

        protected override void ExecuteDo()
        {
            ReConnectResult = SourceConnection.ReconnectInternal(TargetConnection);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(BelridorException.ExceptionCode.ProjManNotImplementedExceptionCode);
        }
        protected override string GetName()
        {
            return "ReconnectDeviceSensorAssociationCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Target and SourceConnection are the same object, listed twice.
                return new object[] { Target, SourceConnection, TargetConnection };
            }
        }
    }
}
