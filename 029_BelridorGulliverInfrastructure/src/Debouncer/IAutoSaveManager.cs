/*
 * Exposes project auto-save to callers: an on-demand save, plus a running flag that subscribers
 * can follow through its change event instead of polling IsEnabled.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
public interface IAutoSaveManager
{
    /// <summary>
    /// Trigger an immediate save of the project.
    /// </summary>
    void SaveProject();
    
    /// <summary>
    /// Indicates whether the auto-save service is currently running
    /// </summary>
    bool IsEnabled { get; }

    /// <summary>
    /// Triggered when <see cref="IsEnabled"/> value is changed, passes in new value as event args.
    /// </summary>
    event EventHandler<bool> AutoSaveStateChanged;
}
}
