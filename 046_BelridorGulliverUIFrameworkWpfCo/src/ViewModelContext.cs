/*
 * Bundles a lazily created event messenger with a factory for disposable wait scopes.
 */
using System;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.UIFramework.WpfCore;

public record ViewModelContext(Lazy<IUIEventMessenger> EventMessenger, Func<IDisposable> CreateWaitScope);
