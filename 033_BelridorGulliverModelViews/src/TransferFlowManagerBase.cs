/*
 * Groups per-processor transfer managers by system id and runs actions over them in parallel. The
 * managers come either from the factory, for each selected processor that is activated and has a
 * communication client, or from a copy of a map a caller hands in. Every action skips managers
 * whose TransferFailed is set. CancelTransfer stops later action batches but does not interrupt
 * one already running. Dispose clears the map and sets it to null, so no action may run
 * afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;

namespace Belridor.Gulliver.ModelViews
{
	public abstract class TransferFlowManagerBase : IDisposable
	{
		protected bool isDisposed = false;

		/// <summary>
		/// Maps a system id to its processors' managers. A system with no usable processor still
		/// has an empty list.
		/// </summary>
		protected ConcurrentDictionary<uint, List<ProcessorTransferManagerBase>> systemToProcessorTransferManagerMap;


		protected TransferFlowManagerBase(IEnumerable<ProcessorSystemModelView> processorsSystems) : this(processorsSystems, null)
		{
		}

		/// <summary>
		/// Checked only at the start of each ExecuteProcessorsAction call.
		/// </summary>
		protected bool canContinueWithTransfer = true;

		protected TransferFlowManagerBase(IEnumerable<ProcessorSystemModelView> processorsSystems, TransferStatusObject transferStatusObject)
		{
			InitializeProcessorTransferManagers(processorsSystems, transferStatusObject);
		}

		protected TransferFlowManagerBase(ConcurrentDictionary<uint, List<ProcessorTransferManagerBase>> systemToProcessorTransferManagerMap)
		{
			// Copies the key-to-list pairs into a new dictionary. The lists themselves are shared
			// with the caller.
			this.systemToProcessorTransferManagerMap = new ConcurrentDictionary<uint, List<ProcessorTransferManagerBase>>(systemToProcessorTransferManagerMap);
		}

		public virtual void CancelTransfer()
		{
			canContinueWithTransfer = false;
		}

		protected void ExecuteProcessorsAction(Action<ProcessorTransferManagerBase> action)
		{
			if (this.canContinueWithTransfer)
			{
				// Parallel.ForEach returns only after the action has finished on every manager.
				Parallel.ForEach(GetValidTransferManagers(), action);
			}
		}

		protected void ExecuteProcessorsAction(Action<ProcessorTransferManagerBase> action, uint systemId)
		{
			if (this.canContinueWithTransfer)
			{
				// An unknown system id makes the indexer throw KeyNotFoundException.
				Parallel.ForEach(systemToProcessorTransferManagerMap[systemId].Where(manager => !manager.TransferFailed), action);
			}
		}

		internal IEnumerable<ProcessorTransferManagerBase> GetAllTransferManagers()
		{
			return systemToProcessorTransferManagerMap.Values
				.SelectMany(managerList => managerList);
		}

		protected IEnumerable<ProcessorTransferManagerBase> GetValidTransferManagers()
		{
			return GetAllTransferManagers().Where(manager => !manager.TransferFailed);
		}

		private void InitializeProcessorTransferManagers(IEnumerable<ProcessorSystemModelView> processorSystems, TransferStatusObject transferStatusObject)
		{
			systemToProcessorTransferManagerMap = new ConcurrentDictionary<uint, List<ProcessorTransferManagerBase>>();
			processorSystems.ForEach(processorSystem =>
			{
				// If two systems share an id, TryAdd keeps the first list, and the second system's
				// managers are added to it.
				systemToProcessorTransferManagerMap.TryAdd(processorSystem.Id, new List<ProcessorTransferManagerBase>());
				processorSystem.SelectedProcessorsForTransfer
					.Where(proc => proc.IsActivated && proc.DoesCommunicationClientExist)
					.ForEach(processor =>
					{
						var transferManager = Singleton<TransferManagerFactoryProvider>.Instance.GetTransferManagerFactory().GetTransferManager(processor, transferStatusObject);
						// A null factory result means this processor gets no manager, so it is
						// left out.
						if (transferManager != null)
						{
							systemToProcessorTransferManagerMap[processorSystem.Id].Add(transferManager);
						}
					});
			});
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing.
			if (!isDisposed)
			{
				if (disposing)
				{
					if (systemToProcessorTransferManagerMap != null)
					{
						systemToProcessorTransferManagerMap.Clear();
						systemToProcessorTransferManagerMap = null;
					}
				}
				isDisposed = true;
			}
		}
	}
}
