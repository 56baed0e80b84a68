/*
 * Exposes read-only results of one processor's cloud sync, plus an awaitable step that creates a
 * logical device.
 */
using System;
using System.Threading.Tasks;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    /// <summary>
    /// IProcessorSyncManager provides functionality to sync cloud data on an individual processor level.
    /// </summary>
    public interface IProcessorSyncManager
    {
        /// Gets the processor under sync
        ProcessorModelView ProcessorModelView { get; }

        /// Returns success or failure state of the current sync instance.
        bool IsSyncedSuccessfully { get; }

        /// Returns logical area id.
        string LogicalAreaId { get; }

        /// <summary>
        /// Takes the system cluster's Guid. Completion is signalled only by the returned Task,
        /// which carries no value.
        /// </summary>
        Task CreateLogicalDevice(Guid systemClusterId);
    }
}
