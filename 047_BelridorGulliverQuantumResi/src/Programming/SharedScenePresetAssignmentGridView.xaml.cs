/*
 * Hosts the extended data grid that lists assignments for shared scenes. It keeps the UIContext
 * passed by its creator in its resources, so bindings in the markup and callers through
 * IUIContextAware see one value.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using GulliverCommonWpfControls = Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for SharedScenePresetAssignmentGridView
    /// </summary>
    public partial class SharedScenePresetAssignmentGridView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">ui context for preset assignment grid</param>
        public SharedScenePresetAssignmentGridView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the UIContext resource already exists when
            // the XAML is loaded.
            this.UIContext = uiContext;
            InitializeComponent();
        }
        #region Properties

        /// <summary>
        /// Gets or sets data context
        /// </summary>
        object IView.DataContext
        {
            // Explicit IView member that forwards to the control's own DataContext, so setting it
            // through IView sets the binding source.
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Gets or sets UIContext
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Null when the resource is missing or holds another type.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
        #endregion 
    }
}
