/*
 * Wraps one registered monitor observer so the server can deliver incoming commands to it and
 * update its lifetime state. The observer's identifier is captured once at construction, and all
 * validity changes go through the shared MonitorClientLifeManager keyed by that identifier.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.RuntimeServer
{
    public class IncomingCommandClientProxy : IIncomingCommandClientProxy
    {
        protected IMonitorObserver realClient;

        protected MonitorObserverId monitorObserverId;

        /// <summary>
        /// A null client is rejected with a localized exception, so realClient and
        /// monitorObserverId are always set once construction succeeds.
        /// </summary>
        public IncomingCommandClientProxy(IMonitorObserver client)
        {
            if (client != null)
            {
                this.realClient = client;
                monitorObserverId = client.Identifier;                
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullClientCannotBeRegistered);
            }
            
        }

        /// <summary>
        /// For cases when the encapsulated object should be accesssible to the outside world like IClientFaceAdapter
        ///  we are supplying accessor methods. This wont make the proxy show different characteristics
        ///      as the IMonitorObserver interface does not have these methods being defined.
        /// </summary>
        public IMonitorObserver RealClient
        {
            get { return this.realClient; }
        }

        #region Implementation of IIncomingCommandClientProxy

        /// <summary>
        /// Each command is delivered alone, wrapped in a new one-element list, because the
        /// observer's Update takes a list.
        /// </summary>
        public virtual void OnIncomingCommand(IncomingCommandValue incomingCommandValue)
        {
            List<IncomingCommandValue> incomingCommandValues = new List<IncomingCommandValue>();
            incomingCommandValues.Add(incomingCommandValue);

            this.realClient.Update(incomingCommandValues);
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// SuppressFinalize stops the runtime from finalizing this object after it has been
        /// disposed explicitly.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
        }

        #endregion

        #region Methods IClientLifeTimeManager

        /// <summary>
        /// Validity is recorded against the observer's identifier in the shared manager, not on
        /// this proxy, so any proxy for the same identifier sees the change.
        /// </summary>
        public virtual void MarkAsInvalid()
        {
            MonitorClientLifeManager.Instance.MarkAsInvalid(this.monitorObserverId);
        }

        public virtual void MarkAsValid()
        {
            MonitorClientLifeManager.Instance.MarkAsValid(this.monitorObserverId);
        }

        #endregion

    }
}
