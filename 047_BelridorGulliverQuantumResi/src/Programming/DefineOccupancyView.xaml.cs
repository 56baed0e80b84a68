/*
 * Hosts the occupancy programming controls and keeps the view's UI context in its resource
 * dictionary under the key "UIContext", where the getter reads it back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Define occupancy view class
    /// </summary>
    public partial class DefineOccupancyView : UserControl, IView
    {
        #region Constructors

        /// <summary>
        /// Define occupancy view constructor
        /// </summary>
        /// <param name="uiContext"></param>
        public DefineOccupancyView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource entry exists while the XAML is
            // loaded.
            UIContext = uiContext;

            InitializeComponent();
        }

        #endregion Constructors

        /// <summary>
        /// UI context of the view, kept in the view resources
        /// </summary>
        public UIContext UIContext
        {
            // Returns null if the entry is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
