/*
 * Shared routed commands for the wizard's save-close and cancel buttons, handled through
 * WizardControl's command bindings.
 */
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class WizardCustomCommands
    {
        public static readonly RoutedCommand btnSaveCloseClickCommand = new RoutedCommand();
        public static readonly RoutedCommand btnCancelClickCommand = new RoutedCommand();
    }
}
