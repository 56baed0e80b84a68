/*
 * Hosts the assignable-object tree for shared scene assignments. It keeps the UIContext it was
 * created with in its own resources, so the markup and code using IUIContextAware read the same
 * value.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for SharedSceneAssignableObjectTreeView.xaml
    /// </summary>
    public partial class SharedSceneAssignableObjectTreeView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">UiContext of area scene tree</param>
        public SharedSceneAssignableObjectTreeView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the UIContext resource already exists while the
            // XAML loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Gets or sets data context
        /// </summary>
        object IView.DataContext
        {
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
                // Returns null when the resource is absent or is not a UIContext.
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
