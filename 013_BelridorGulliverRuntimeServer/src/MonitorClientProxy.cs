/*
 * Stands between the server and one subscribed monitor client. Value updates from any server
 * thread only add the changed monitor identifier to a per-client pending queue, and a consumer
 * drains that queue later. The client's observer identifier is captured at construction and used
 * to mark the client valid or invalid through the life manager. Disposing the proxy disposes its
 * pending queue.
 */
using System.Threading;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.RuntimeServer
{
	/// <summary>
	/// Client proxy is a proxy to be used by the server to communicate with Monitor Client server. Its job is to take care of threading issues.
	/// When a monitor client subscribes to Monitor Server, it passes its monitor client which implements a remotable interface containing
	/// various methods including Update. If the same monitor client is used by the server ---, the remoting code will take care of calling the 
	/// update method. However, the server has multiple threads, e.g. one thread to handle the messages from the Monitor Client, another thread
	/// to handle data update from the device, another thread to handle archive data trigger. For single-threaded client, particularly a 
	/// client based on the windows forms user interface code, if the same monitor client is used, very likely problem session/app domain 
	/// uses will happen. Here app-domain is a concept in .NET that server and client's process are divided. Now with Client Proxy object, we
	/// can assign a client proxy for each monitor client.
	/// </summary>
	public class MonitorClientProxy : IMonitorClientProxy, System.IDisposable
	{
		//real monitor client, Update method is called to process real data	
		protected IMonitorObserver realMonitorClient;
		/// <summary>
		/// Copied from the client once in the constructor, so later changes to the client's
		/// Identifier are not seen here.
		/// </summary>
		protected MonitorObserverId monitorObserverId;
		protected SubscriptionPolicy subscriptionPolicy;

		//monitor pendingDataSet for monitor Data
		protected ReadAllReaderWriterQueue<MonitorIdentifier> pendingDataSet = new ReadAllReaderWriterQueue<MonitorIdentifier>();

		/// <summary>
		/// A null client is rejected with an exception, so realMonitorClient is never null after
		/// construction.
		/// </summary>
		public MonitorClientProxy(IMonitorObserver monitorClient)
		{
			if (monitorClient != null)
			{
				realMonitorClient = monitorClient;
				monitorObserverId = monitorClient.Identifier;
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey._0Is1);
			}
		}

		public IMonitorObserver RealMonitorClient
		{
			get
			{
				return realMonitorClient;
			}
		}

		public ReadAllReaderWriterQueue<MonitorIdentifier> PendingDataSet
		{
			get
			{
				return this.pendingDataSet;
			}
		}

		/// <summary>
		/// Fetched from the real client on first access and cached. If the client returns null, it
		/// is asked again on the next access.
		/// </summary>
		public SubscriptionPolicy SubscriptionPolicy
		{
			get
			{
				if (subscriptionPolicy == null)
				{
					subscriptionPolicy = this.realMonitorClient.GetSubscriptionPolicy();
				}
				return subscriptionPolicy;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the pending queue, whose wait handle is closed; the real client is not disposed
		/// here.
		/// </summary>
		public virtual void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		private void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				this.pendingDataSet.Dispose();
			}
		}
		#endregion

		#region IMonitorClient Members

		/// <summary>
		/// Only the identifier is queued and the value object itself is dropped; a null value is
		/// ignored.
		/// </summary>
		public virtual void Update(MonitorValue monitorValue)
		{
			if (monitorValue != null)
			{
				this.Update(monitorValue.MonitorIdentifier);
			}
		}

		#endregion
		#region IMonitorClientProxy Members

		/// <summary>
		/// Both this method and MarkAsValid forward the stored observer id to the shared life
		/// manager instead of changing state here.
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

		#region private Methods

		/// <summary>
		/// Because the queue skips identifiers already pending, several updates to one identifier
		/// before a drain leave a single entry.
		/// </summary>
		internal void Update(MonitorIdentifier monitorIdentifier)
		{
			this.pendingDataSet.Enqueue(monitorIdentifier);
		}

		#endregion
	}
}
