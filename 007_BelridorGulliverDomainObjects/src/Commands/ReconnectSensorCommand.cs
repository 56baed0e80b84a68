/*
 * Moves a sensor connection onto another connection through the source's ReconnectInternal and
 * stores the returned ReConnectResult. The target is the source connection itself, and the
 * constructor casts it, so other object types fail at construction with InvalidCastException. Undo
 * throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;


namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class ReconnectSensorCommand:CommandBase
    {
        internal SensorConnection SourceConnection { get; private set; }
        internal SensorConnection TargetConnection { get; private set; }
        internal SensorBase SensorToReconnect
        {
            get
            {
                // The first of the source's assigned sensors, or null when none is assigned,
                // recomputed on each access.
                return SourceConnection.GetAssignedSensors().FirstOrDefault();
            }
        }
        internal ReConnectResult ReConnectResult { get; private set; }

        public ReconnectSensorCommand(IDomainObject domainObject, SensorConnection connectionToMoveAssignmentsTo)
            : base(domainObject)
        {
            SourceConnection = (SensorConnection)domainObject;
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
            return "ReconnectSensorCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Target and SourceConnection refer to the same object.
                return new object[] { Target, SourceConnection,TargetConnection };
            }
        }
    }
}
