/*
 * Reports progress to clients while runtime commands are sent. On every timer tick it reads the
 * monitor cache stack count and tracks the highest count seen plus the count still remaining. It
 * notifies clients only when either number has changed.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
	/// <summary>
	/// Provide functionality (like reporting runtime command progress events) to be handled, when runtime commands are sent from server to processor.
	/// </summary>
	internal class MonitorCacheProgressNotifier : ProgressNotifier
	{
		/// <summary>
		/// The current peak and remaining counts; the two "old" fields hold the previous tick's
		/// values and are used for change detection.
		/// </summary>
		private int maxCommandsToBeSent = 0, totalRemainingCommandsToBeSent = 0;
		private int oldMaxCommandsToBeSent = 0, oldtotalRemainingCommandsToBeSent = 0;

		/// <summary>
		/// Passed to the base class as the timer period in milliseconds.
		/// </summary>
		private const Int64 timeInterval = 5000;      // interval at which a timer will get elapsed in milliseconds 
		///<summary>
		///Ctor
		///</summary>
		public MonitorCacheProgressNotifier()
			: base(timeInterval)
		{
		}

		///<summary>
		///Do the stuff which you want to do when timer is elapsed(triggred).
		///</summary>
		protected override void TimerElapsedDo()
		{
			//Stores the old values.....
			oldtotalRemainingCommandsToBeSent = totalRemainingCommandsToBeSent;
			oldMaxCommandsToBeSent = maxCommandsToBeSent;

			int currentMonitorCacheItemCount = MonitorCache.GetMonitorCacheItemStackCount();
			// Example: stack counts of 40, then 25, then 0 give notifications (40,40), (25,40) and
			// (0,0). A further tick at 0 changes nothing, so no notification is sent.
			if (currentMonitorCacheItemCount > maxCommandsToBeSent)
			{
				//This will happpen only at start of crawling process
				maxCommandsToBeSent = currentMonitorCacheItemCount;
			}
			totalRemainingCommandsToBeSent = currentMonitorCacheItemCount;
			if (currentMonitorCacheItemCount <= 0)
			{
				//This will happpen only when crawling is finished
				maxCommandsToBeSent = 0;
				totalRemainingCommandsToBeSent = 0;
			}

			//If there is some change then only notify user about runtime command progress.
			if (maxCommandsToBeSent != oldMaxCommandsToBeSent || totalRemainingCommandsToBeSent != oldtotalRemainingCommandsToBeSent)
				MonitorServer.Instance.NotifyClientOnRuntimeCommandProgress(totalRemainingCommandsToBeSent, maxCommandsToBeSent);
		}

		public override void OnStopCrawler()
		{
			// Always sends a zeroed progress report, whatever the counters hold.
			MonitorServer.Instance.NotifyClientOnRuntimeCommandProgress(0, 0);
		}    
	}
}
