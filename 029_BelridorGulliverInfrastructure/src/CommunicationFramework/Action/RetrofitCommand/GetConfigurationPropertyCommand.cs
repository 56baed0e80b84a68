/*
 * Builds the request that reads one or more configuration properties of one object. Both
 * constructors end in a MultiPropertyMonitorValue that is passed to ConfigPropertyCommand.
 * MarshalPayload lets the base class write its part first and then appends each requested property
 * number, taken from the keys of PropertyMap, as a 16-bit value. Only the keys are sent; any
 * values stored in the map are not written by this request.
 */
using System;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;


namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand
{
    /// <summary>
    /// This class is used to ask a domain object in the cache for either an object's
    /// hill value, or for the object's value.
    /// </summary>
    public class GetConfigurationPropertyCommand : ConfigPropertyCommand
    {
        /// <summary>
        /// Wraps a single MonitorIdentifier as a multi-property value with one entry, casting its
        /// PropertyNumber to ConfigurationPropertyNumberEnum; the cast does not check that the
        /// number names a member.
        /// </summary>
        public GetConfigurationPropertyCommand(MonitorIdentifier monitorId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            : this(new MultiPropertyMonitorValue(monitorId.ObjectId, monitorId.ObjectType, (ConfigurationPropertyNumberEnum)monitorId.PropertyNumber), cancellationToken)
        {
        }

        /// <summary>
        /// This overload takes the cancellation token as a required argument, while the
        /// single-identifier overload makes it optional.
        /// </summary>
        public GetConfigurationPropertyCommand(MultiPropertyMonitorValue multiPropertyMonitorValue, System.Threading.CancellationToken cancellationToken)
            : base(multiPropertyMonitorValue, cancellationToken)
        {
        }

        public override ushort GetOperationId()
		{
			return (ushort)Operation.GetConfigurationProperty;
		}

		/// <summary>
		/// This method is used to put some binary data into the
		/// protocol writer that will be sent to the network.
		/// </summary>
		/// <param name="writer">
		/// A reference to a WriterProtocal in which data will be
		/// written.
		/// </param>
		public override void MarshalPayload(GulliverProtocolWriter writer)
		{
			// The base part must come first. The property numbers follow it, and this method
			// writes no count before them: for example, keys 3 and 7 add the 16-bit values 3 and
			// then 7.
			base.MarshalPayload(writer);

			// Followed by the list of property numbers
			foreach (ConfigurationPropertyNumberEnum key in MultiPropertyMonitorValue.PropertyMap.Keys)
				writer.Write((UInt16)key);
		}
    }
}
