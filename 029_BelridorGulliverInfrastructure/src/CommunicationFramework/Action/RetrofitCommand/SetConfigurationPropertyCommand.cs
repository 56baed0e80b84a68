/*
 * Builds the request that writes one or more configuration properties of one object. The
 * single-property constructor wraps the monitor id and the new value in a
 * MultiPropertyMonitorValue. MarshalPayload lets ConfigPropertyCommand write its part first and
 * then has RuntimePropertyConverter write the property map for that object into the same writer.
 * Both constructors pass the default CancellationToken, so this command cannot be cancelled
 * through its token.
 */
using System;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand
{
    /// <summary>
    /// This class is used to ask domain object in the cache for either an object's
    /// hill value, or for the object's value.
    /// </summary>
    public class SetConfigurationPropertyCommand : ConfigPropertyCommand
    {
        /// <summary>
        /// PropertyNumber is cast to ConfigurationPropertyNumberEnum, and the cast does not check
        /// that the number names a member.
        /// </summary>
        public SetConfigurationPropertyCommand(MonitorIdentifier monitorId, object propertyValue)
          : this(new MultiPropertyMonitorValue(monitorId.ObjectId, monitorId.ObjectType, (ConfigurationPropertyNumberEnum)monitorId.PropertyNumber, propertyValue))
        { }

        /// <summary>
        /// The token is always default(CancellationToken), which is CancellationToken.None.
        /// </summary>
        public SetConfigurationPropertyCommand(MultiPropertyMonitorValue multiPropertyMonitorValue)
            : base(multiPropertyMonitorValue, default(CancellationToken))
        { }

        public override ushort GetOperationId() { return (ushort)Operation.SetConfigurationProperty; }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            base.MarshalPayload(writer);

            // The converter receives the object id, the object type and the whole property map,
            // and writes the property values after the base part.
            RuntimePropertyConverter.Instance.WriteConfigurationProperty(
                MultiPropertyMonitorValue.ObjectId,
                MultiPropertyMonitorValue.ObjectType,
                MultiPropertyMonitorValue.PropertyMap,
                writer);
        }
    }
}
