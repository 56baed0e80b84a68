/*
 * Runs menu commands from key presses on the attached element: Commands maps a Key to an
 * ICanvasMenuItemViewModel whose Command is executed with a null parameter, and a ContextMenu host
 * is then closed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using System.Collections.Generic;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class ContextMenuShortcutKeyBahavior : Behavior<FrameworkElement>
    {
        #region Dependency Properties
        public static readonly DependencyProperty CommandsProperty = DependencyProperty.Register(nameof(Commands), typeof(Dictionary<Key, ICanvasMenuItemViewModel>), typeof(ContextMenuShortcutKeyBahavior), new PropertyMetadata());
        #endregion //DependencyProperties

        #region properties
        public Dictionary<Key, ICanvasMenuItemViewModel> Commands
        {
            get { return (Dictionary<Key, ICanvasMenuItemViewModel>)GetValue(CommandsProperty); }
            set { SetValue(CommandsProperty, value); }
        }
        #endregion //properties

        #region Methods
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        /// <summary>
        /// Commands must be set before any key arrives, as it is read without a null check; a
        /// ContextMenu closes on every key down, mapped or not.
        /// </summary>
        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key;
            if (Commands.ContainsKey(key))
            {
                Commands[key].Command.Execute(null);
            }
            if (AssociatedObject is ContextMenu)
            {
                ((ContextMenu)AssociatedObject).IsOpen = false;
            }
        }

        /// <summary>
        /// Clears the dictionary itself, so a Commands instance shared with a view model or another
        /// behaviour is emptied too.
        /// </summary>
        protected override void OnDetaching()
        {
            this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
            Commands.Clear();
            base.OnDetaching();
        }
        #endregion  //Methods
    }
}
