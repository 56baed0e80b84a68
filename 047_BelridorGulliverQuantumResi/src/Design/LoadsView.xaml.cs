/*
 * Hosts the tab control of load categories and keeps its UI context in the view's resource
 * dictionary under the key UIContext, so markup can reach it as a resource.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// View for displaying list of load categories (Lights, HVAC, Appliances) and loads in each of this category
    /// </summary>
    public sealed partial class LoadsView : UserControl, IView, IUIContextAware
    {
        #region Constructors

        /// <summary>
        /// Standard constructor providing injection of the context in which this view works.
        /// </summary>
        /// <param name="uiContext">Context for this view</param>
        public LoadsView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so resources referenced while the markup loads
            // already find the context.
            UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Context in which this view works
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // The as cast yields null if the resource entry holds something other than a
                // UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
        #endregion
        #region Interface Implementation - IView

        ///<inheritDoc/>
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
        #endregion
    }
}
