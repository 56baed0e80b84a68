/*
 * Written from its caller (declared nowhere in the first commit): 047's DALI emergency test view binds
 * {x:Static CommonCommands.FocusNextElement} to Enter and ConvergeFocus to Escape on its time boxes (through
 * KeyDownBehavior, which passes the box). FocusNextElement moves keyboard focus on to the next element;
 * ConvergeFocus takes it off the box, back to its focus scope.
 */
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public static class CommonCommands
    {
        public static ICommand FocusNextElement { get; } = new DelegateCommand<object>(parameter =>
            (parameter as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)));

        public static ICommand ConvergeFocus { get; } = new DelegateCommand<object>(parameter =>
        {
            if (parameter is DependencyObject element)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(element), null);
            }
            Keyboard.ClearFocus();
        });
    }
}
