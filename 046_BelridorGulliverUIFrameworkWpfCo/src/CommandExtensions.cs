/*
 * Written from its callers (declared nowhere in the first commit): 047's view models call
 * RaiseCanExecuteChanged() on their commands, which they declare as ICommand. A DelegateCommand raises its own
 * CanExecuteChanged; any other command is asked again through WPF's CommandManager.
 */
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public static class CommandExtensions
    {
        public static void RaiseCanExecuteChanged(this ICommand command)
        {
            if (command is IDelegateCommandCanExecute delegateCommand)
            {
                delegateCommand.RaiseCanExecuteChanged();
            }
            else
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
