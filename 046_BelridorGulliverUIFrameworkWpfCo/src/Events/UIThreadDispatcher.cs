/*
 * Runs actions on the current WPF application's dispatcher, which lets the messenger hand
 * callbacks to the UI thread through IUIThreadDispatcher.
 */
using System.Windows;
using System.Windows.Threading;

using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events {
    public class UIThreadDispatcher : IUIThreadDispatcher {
        public DispatcherOperation RunOnUIThreadAsync(System.Action action, DispatcherPriority priority, object[] args) {
            return UtilityFunctions.RunOnUIThreadAsync(Application.Current.Dispatcher, action, priority, args);
        }
    }
}
