/*
 * Code-behind for the occupancy group tree, with an area filter panel above a stretching tree and
 * the UIContext kept in resources under "UIContext". Disposing it passes cleanup on to the tree
 * control through the usual dispose pattern.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for OccupancyAssignableObjectTreeView.xaml
    /// </summary>
    public partial class OccupancyAssignableObjectTreeView : UserControl, IView, IUIContextAware, IDisposable
    {
        /// <summary>
        /// Guards against cleaning up the tree more than once.
        /// </summary>
        private bool disposed;
        #region Constructor

        public OccupancyAssignableObjectTreeView(UIContext uiContext)
        {
            // Stored before the markup loads, so the resource is there while loading.
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        // This property exists because we want to explicitly cast the value in a seperate location
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only a call with disposing set to true tells the tree to clean up, and only the first
        /// such call does so. The flag is set on every call, so later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    AssignableObjectTree.OnDispose();
                }
            }
            this.disposed = true;
        }
    }
}
