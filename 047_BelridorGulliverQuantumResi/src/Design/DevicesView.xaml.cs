/*
 * Hosts the devices design screen as a WPF user control that keeps its UIContext in its own
 * resource dictionary and supports explicit disposal. Dispose tears down triggers and
 * drag-and-drop references on this element and all its children, and only the first call does that
 * work.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DevicesView : UserControl, IView
    {
        /// <summary>
        /// Set once the first Dispose pass has run, so later calls skip the cleanup.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesView" /> class.
        /// </summary>
        /// <param name="uiContext">uiContext</param>
        public DevicesView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so it is already in the resources
            // while the XAML content is loaded.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets UI Context of the current instance.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Reads back whatever sits under the "UIContext" resource key; the result is null
                // if the key is missing or holds another type.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                // Only the constructor assigns the context, so it stays fixed for the life of the
                // view.
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup path and then stops any finalizer from running for this
            // instance.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // Cleanup runs only on the first call with disposing true; a call with disposing false
            // marks the view disposed without touching its elements.
            if (!this.disposed)
            {
                if (disposing)
                {
                    UtilityFunctions.RemoveTriggersAndDragDropReferencesFromElementAndChildElements(this);
                }
            }

            // This is set even when nothing was cleaned, so a false-disposing pass also blocks any
            // later cleanup.
            this.disposed = true;
        }
    }
}
