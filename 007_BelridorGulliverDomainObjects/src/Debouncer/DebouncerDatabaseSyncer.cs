/*
 * Feeds work left pending in the database into a debouncer manager. The repository given to the
 * constructor is kept in dot. Each ProcessOfflineRequests call asks it for the pending keys afresh
 * and enqueues every key at the single priority the caller passes.
 */
namespace Belridor.Gulliver.DomainObjects.Debouncer;

using Belridor.Gulliver.Infrastructure.Debouncer;
using System;
using System.Collections.Generic;

/// <summary>
/// Provides synchronization tasks for the debounce system.
/// </summary>
/// <typeparam name="TRequest">Type parameter specifying the request type.</typeparam>
public sealed class DebouncerDatabaseSyncer<TRequest> : IDebouncerDatabaseSyncer<TRequest>
    where TRequest : IRequest
{
    /// <summary>
    /// Source of configuration information for the related debouncer manager.
    /// </summary>
    private IConfigurationRepository<IRequest> dot;

    /// <summary>
    /// Initializes a new instance of the <see cref="DebouncerDatabaseSyncer{TRequest}"/> class.
    /// </summary>
    /// <param name="configurationRepository">The configuration repository.</param>
    public DebouncerDatabaseSyncer(IConfigurationRepository<IRequest> configurationRepository)
    {
        this.dot = configurationRepository;
    }

    /// <summary>
    /// Processes offline requests at the specified priority.
    /// </summary>
    /// <param name="debouncerManager">IDebouncerManager instance.</param>
    /// <param name="priority">The priority.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public void ProcessOfflineRequests(IDebouncerManager<IRequest, IResponse> debouncerManager, DebouncePriority priority)
    {
        // Checked before the repository query, so a null manager fails before the database is
        // touched.
        ArgumentNullException.ThrowIfNull(debouncerManager);

        // Fetched on every call and never cached, so a repeated call enqueues again any keys the
        // repository still reports.
        IEnumerable<DebouncerKey> keys = this.dot.GetPendingConfigurations();
        foreach (DebouncerKey obj in keys)
        {
            // Keys are enqueued in the order the repository returns them, all at the same
            // priority.
            debouncerManager.EnqueueForProcessing(obj, priority);
        }
    }
}
