/*
 * Describes one canvas context-menu item: a header, a command wrapping the given action, and an
 * optional tag, gesture text and submenu items.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Collections.Generic;
    using UIFramework.WpfCore;

    public class CanvasMenuItemViewModel : ICanvasMenuItemViewModel
    {
        public DelegateCommand<object> Command { get; private set; }

        public string Header { get; set; }

        public IEnumerable<CanvasMenuItemViewModel> SubMenuItems { get; set; }

        public object Tag { get; set; }

        public string InputGestureText { get; set; }

        #region Constructor ...
        public CanvasMenuItemViewModel(string header, Action<object> executeMethod)
        {
            this.Command = new DelegateCommand<object>(executeMethod);
            this.Header = header;
        }

        /// <summary>
        /// Only this constructor sets Tag; otherwise it stays null unless assigned through the
        /// property.
        /// </summary>
        public CanvasMenuItemViewModel(string header, Action<object> executeMethod, object tag)
        {
            this.Command = new DelegateCommand<object>(executeMethod);
            this.Header = header;
            this.Tag = tag;
        }

        /// <summary>
        /// Only this constructor passes a can-execute check to the command.
        /// </summary>
        public CanvasMenuItemViewModel(string header, Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            this.Command = new DelegateCommand<object>(executeMethod, canExecuteMethod);
            this.Header = header;
        }

        #endregion
        public void RaiseCanExecuteChangedForCommand()
        {
            // Makes bound controls query the command's can-execute check again, for example after
            // the state it depends on has changed.
            this.Command.RaiseCanExecuteChanged();
        }

        public int ApplicationItemsCount
        {
            get;
            set;
        }
    }
}
