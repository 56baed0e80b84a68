/*
 * Hosts the floor-plan canvas, its left panel and its palette in one user control, and keeps the
 * UI context it is built with in its own resources. When a context menu is about to open on the
 * canvas, it asks the shared floor-plan data which handler is selected. It cancels the menu if
 * that handler needs none.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.QuantumResi.Design;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// Interaction logic for CanvasContentView.xaml
    /// </summary>
    public partial class CanvasContentView : UserControl, IView, IDisposable
    {        
        private bool disposed;

        #region Initializers ...

        public CanvasContentView(UIContext uiContext)
        {
            this.InitializeComponent();
            // Stored once the markup is loaded, under the UIContext resource key, so resource
            // lookups from the markup can reach it.
            this.UIContext = uiContext;
        }

        #endregion

        #region Properties

        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "UIContext is designed to be read only.")]
        public UIContext UIContext
        {
            // Returns null if the resource is missing or is not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        #endregion                                                                          

        #region Methods ...
                
        public void Dispose()
        {            
            // Follows the usual dispose pattern: the protected overload does the work, then
            // finalization is suppressed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
            }

            // Set on every call, so later calls find the control already marked as disposed.
            this.disposed = true;
        }

        #endregion

        #region Events ...

        // The canvas view's keys go to its view model: a key pressed runs the floor plan's keyboard shortcut for it, a
        // Shift or Ctrl key released sets the snapping from the selected shapes.
        private void MainFloorPlanGrid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            (this.DataContext as FloorPlanViewModel)?.HandleKeyDownCommand.Execute(e);
        }

        private void MainFloorPlanGrid_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            (this.DataContext as FloorPlanViewModel)?.HandleKeyUpCommand.Execute(e);
        }

        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var selectedHandlerType = FloorPlanViewCommonData.GetInstance().SelectedHandlerType;
            if (!selectedHandlerType.IsContextMenuRequired())
            {
                // Marking the event handled stops WPF from opening the context menu, so a menu
                // appears only for handlers that require one.
                e.Handled = true;
            }
        }
        #endregion
    }
}
