/*
 * Base class for telemetry messages that report a monitored value; each instance is also an
 * IServant whose Execute takes an incoming header and reader and returns another IAction. An
 * instance is either a dummy, built with no arguments and holding no monitor id or value, or a
 * real report built from a MonitorIdentifier and a value. The Operation enum separates runtime
 * telemetry from configuration telemetry.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
	using RuntimeDomainObjectFramework;

	/// <summary>
	/// Summary description for Telemetry.
	/// </summary>
	public abstract class Telemetry : IAction, IServant
	{
		/// <summary>
		/// A dummy leaves monitorId and value at their default values.
		/// </summary>
		protected Telemetry() { isDummy = true; }

		/// <summary>
		/// The value is stored as a plain object reference with no type check.
		/// </summary>
		protected Telemetry(MonitorIdentifier monitorId, object value)
		{
			isDummy = false;
			this.monitorId = monitorId;
			this.value = value;
		}

		public enum Operation : int
		{
			Runtime = 1,
			Configuration = 2,
		}

		public MonitorIdentifier MonitorId
		{
			get { return monitorId; }
			private set { monitorId = value; }
		}

		public object Value
		{
			get { return value; }
			private set { this.value = value; }
		}

		#region IAction & IServant

		// IAction implementation
		public CommunicationManager.MessageType GetMessageType() { return CommunicationManager.MessageType.Telemetry; }
        
		public bool HasOperationId() { return true; }
		public bool HasPayload() { return true; }
		public bool UnicastMessage() { return false; }

		// IServant implementation
        public abstract ushort GetOperationId();
        public abstract void MarshalPayload(Protocol.GulliverProtocolWriter writer);
        /// <summary>
        /// Derived classes implement this to parse an incoming message from the header and reader
        /// and return the resulting action.
        /// </summary>
        public abstract IAction Execute(Message.MessageHeader header, Protocol.GulliverProtocolReader reader);


        #endregion

        #region Data Members
        protected MonitorIdentifier monitorId;
		protected object value;
		/// <summary>
		/// The initializer and the parameterless constructor set this to true; only the
		/// two-argument constructor sets it to false.
		/// </summary>
		protected bool isDummy = true;
        #endregion
	}
}
