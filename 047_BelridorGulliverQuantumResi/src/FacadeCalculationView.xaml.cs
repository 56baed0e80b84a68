/*
 * Hosts the PDF viewer control declared in its XAML, and keeps the UI context it is given in its
 * own resource dictionary. Disposing the view calls the viewer's OnDispose at most once.
 */
using System;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using syswin = System.Windows;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for FacadeCalculationView.xaml
    /// </summary>
    public partial class FacadeCalculationView : UserControl, IView, IUIContextAware, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose call, so later calls do nothing.
        /// </summary>
        private bool disposed = false;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FacadeCalculationView"/> class.
        /// </summary>
        /// <param name="uiContext"> The ui context. </param>
        public FacadeCalculationView(UIContext uiContext)
        {
            // The context is put into the resources before InitializeComponent, so it is already
            // there when the XAML content is built.
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion      

        /// <summary>
        /// Properties.
        /// </summary>
        public UIContext UIContext
        {
            // Returns null if the resource entry is missing or is not a UIContext.
            get { return Resources[ViewModelBase.UiContext] as UIContext; }
            private set
            {
                Resources[ViewModelBase.UiContext] = value;
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Only the managed path, reached through the public Dispose, releases the
                    // viewer.
                    this.PdfControl.OnDispose();
                }
            }
            // Set whether or not disposing is true, so the object counts as disposed after either
            // path.
            disposed = true;
        }

        #endregion
    }
}
