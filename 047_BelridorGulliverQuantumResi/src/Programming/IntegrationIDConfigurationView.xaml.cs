/*
 * Code-behind for the integration ID help view. It keeps its UIContext in the control's resources
 * under "UIContext" and, when disposed, releases the embedded PdfControl.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for IntegrationIdConfigurationView.xaml
    /// </summary>
    public partial class IntegrationIdConfigurationView : UserControl, IView, IUIContextAware, IDisposable
    {
        public IntegrationIdConfigurationView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Uses "as", so the getter gives null instead of throwing when the entry is missing or
            // of another type.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        bool disposed;

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing more; PdfControl.OnDispose runs only
        /// on the first call with disposing set to true.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.PdfControl.OnDispose();
                }
            }
            disposed = true;
        }

        #endregion
    }
}
