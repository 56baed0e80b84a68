/*
 * Code-behind for a help control whose only content is a PDF viewer. Disposing the control
 * releases that viewer through its OnDispose call.
 */
using System;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// IRRemoteInputNumberHelpView.
    /// </summary>
    public partial class IRRemoteInputNumberHelpView : UserControl, IDisposable
    {
        /// <summary>
        /// disposed Value.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="IRRemoteInputNumberHelpView"/> class.
        /// </summary>
        public IRRemoteInputNumberHelpView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="disposing">Value to decide whether to dispose or not.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // The viewer is released only on an explicit Dispose call, which passes true.
                    this.PdfControl.OnDispose();
                }
            }

            // The flag is set on every path, so a second Dispose call never reaches the viewer
            // again.
            this.disposed = true;
        }
    }
}
