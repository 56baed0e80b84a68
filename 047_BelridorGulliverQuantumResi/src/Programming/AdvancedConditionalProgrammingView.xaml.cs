/*
 * A WPF control hosting a single tree that shows advanced conditional programming. Its UI context
 * is kept in the control's resource dictionary rather than in a field. Disposal forwards to the
 * tree once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Unity;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for AdvancedConditionalProgrammingView.xaml
    /// </summary>
    public partial class AdvancedConditionalProgrammingView : UserControl, IView, IUIContextAware, IDisposable
    {
        private bool disposed;

        public AdvancedConditionalProgrammingView(UIContext uiContext)
        {
            // This is set before InitializeComponent, so the resource already exists while the
            // markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Returns null if the resource is missing or holds another type.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #region IView

        /// <summary>
        /// This explicit implementation maps the interface member onto the element's own
        /// DataContext.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    // The tree is released only on an explicit Dispose, not from a finalizer path.
                    AdvancedConditonalProgTree.OnDispose();
                }

                // Note disposing has been done.
                disposed = true;
            }
        }
        #endregion
    }
}
