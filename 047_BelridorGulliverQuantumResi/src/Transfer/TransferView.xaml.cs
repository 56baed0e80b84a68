/*
 * Hosts the transfer input and details areas and implements the UI framework's view contracts. The
 * UI context lives in the control's resources, the framework's data context maps onto WPF's, and
 * disposal detaches the main grid's triggers.
 */
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    /// <summary>
    /// Interaction logic for TransferView.xaml
    /// Main window that consists of transfer input view and transfer monitor view
    /// </summary>
    public partial class TransferView : UserControl, IView, IUIContextAware, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferView" /> class.
        /// </summary>
        /// <param name="uiContext">The ui context.</param>
        public TransferView(UIContext uiContext)
        {
            // Set before InitializeComponent so the context is already in the resource dictionary
            // when the XAML content loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        #endregion

        #region IUIContextAware Members
        /// <summary>
        /// Gets the associated UI context key.
        /// </summary>
        /// <value>The UI context key.</value>
        public UIContext UIContext
        {
            get
            {
                // Read back from the resources; returns null if a value of another type is stored
                // under the key.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Releases resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call skip RemoveTriggers.
            if (!this.disposed)
            {
                if (disposing)
                {
                    UtilityFunctions.RemoveTriggers(this.mainGrid);
                }
            }

            this.disposed = true;
        }

        #endregion

        #region IView Members
        /// <summary>
        /// Explicit implementation that forwards to WPF's DataContext, so setting it through IView
        /// also updates the bindings.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion

        #region Private members
        private bool disposed;
        #endregion 
}
}
