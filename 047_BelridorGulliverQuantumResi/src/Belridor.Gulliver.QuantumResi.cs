/*
 * Extends the base view-model context with a StartProcess delegate that the tape-light screen
 * calls to open each link.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;

namespace Belridor.Gulliver.QuantumResi
{
    public record TapeLightConfigurationViewModelContext(Lazy<IUIEventMessenger> EventMessenger, Func<IDisposable> CreateWaitScope, Action<string> StartProcess) : ViewModelContext(EventMessenger, CreateWaitScope);
}
