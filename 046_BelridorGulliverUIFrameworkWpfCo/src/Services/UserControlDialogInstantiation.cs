/*
 * Fits a control that already exists into the DialogInstantiation lifecycle. Preloading and
 * unloading do nothing, every GetView returns the same instance, and Destroy disposes the control
 * on its own thread when it implements IDisposable.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    /// <summary>
    /// Dialog instantiation for a pre-built user control
    /// </summary>
    public class UserControlDialogInstantiation:DialogInstantiation
    {
        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <value>
        /// The control.
        /// </value>
        public UserControl Control
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlDialogInstantiation" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="control">The control.</param>
        public UserControlDialogInstantiation(string key, UserControl control) : base(key)
        {
            // Stored as given and never replaced, since Control has no setter.
            Control = control;
        }

        /// <inheritdoc/>
        public override void EnsurePreloaded()
        {
            //no op because the control is already loaded
        }

        /// <inheritdoc/>
        public override UserControl GetView()
        {
            // Every call returns the same control, so any state one showing leaves in it is still
            // there at the next.
            return Control;
        }

        /// <inheritdoc/>
        public override void UnloadView()
        {
            //no op because we cannot reload the view
        }

        /// <inheritdoc/>
        public override void Destroy()
        {
            //if its disposable, dispose it (but on the ui thread)
            if (this.Control is IDisposable disposable)
            {
                // Invoke waits for the control's dispatcher to finish, so Destroy returns only
                // after disposal; a control that does not implement IDisposable is left untouched.
                Control.Dispatcher.Invoke(() => disposable.Dispose());
            }
        }
    }
}
