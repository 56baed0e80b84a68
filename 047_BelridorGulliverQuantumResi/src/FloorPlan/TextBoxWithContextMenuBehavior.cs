/*
 * Reports a TextBox's context-menu state to a bound command: opening runs it with true and closing
 * runs it with false, so a view model can track whether the menu is shown. The handlers are added
 * on attach and removed on detach. When no command is bound, both events are ignored. CanExecute
 * is never consulted before Execute.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    class TextBoxWithContextMenuBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Receives a boxed bool as its Execute parameter, true on opening and false on closing.
        /// </summary>
        public static readonly DependencyProperty ContextMenuOpenStateChangedCommandProperty =
            DependencyProperty.Register(nameof(ContextMenuOpenStateChangedCommand),
                typeof(ICommand),
                typeof(TextBoxWithContextMenuBehavior));

        public ICommand ContextMenuOpenStateChangedCommand
        {
            get { return (ICommand)GetValue(ContextMenuOpenStateChangedCommandProperty); }
            set { SetValue(ContextMenuOpenStateChangedCommandProperty, value); }
        }

        public bool IsClickedOnContentControl=false;

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.ContextMenuOpening += AssociatedObject_ContextMenuOpening;
            this.AssociatedObject.ContextMenuClosing += AssociatedObject_ContextMenuClosing;
        }

        /// <summary>
        /// Raised before the menu appears, so the command sees true while the menu is being shown.
        /// </summary>
        void AssociatedObject_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (ContextMenuOpenStateChangedCommand != null)
                ContextMenuOpenStateChangedCommand.Execute(true);
        }
        /// <summary>
        /// Raised as the menu goes away; together with the opening handler it gives the command a
        /// true/false pair for each time the menu is shown.
        /// </summary>
        void AssociatedObject_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (ContextMenuOpenStateChangedCommand != null)
                ContextMenuOpenStateChangedCommand.Execute(false);
        }
        /// <summary>
        /// Removes the same two handlers added in OnAttached, so a detached TextBox no longer runs
        /// the command.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.ContextMenuOpening -= AssociatedObject_ContextMenuOpening;
            this.AssociatedObject.ContextMenuClosing -= AssociatedObject_ContextMenuClosing;
        }
    }
}
