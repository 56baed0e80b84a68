/*
 * Outer view of the where-programmed screen, built like the details view. The UI context passed to
 * the constructor is kept in the control's resources under "UIContext", and the IView data context
 * maps straight to the WPF DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// This represents the WhereProgrammedView class
    /// </summary>
    public sealed partial class WhereProgrammedView : UserControl, IView, IUIContextAware
    {
        #region Constructors

        /// <summary>
        /// Constructor WhereProgrammedView
        /// </summary>
        /// <param name="uiContext">UI Context</param>
        public WhereProgrammedView(UIContext uiContext)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so it replaces any "UIContext" entry that
            // loading the XAML left in Resources.
            UIContext = uiContext;
        }
        #endregion

        #region IViewProperties

        /// <summary>
        /// Gets UIContext
        /// </summary>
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

        /// <summary>
        /// Gets or sets DataContext
        /// </summary>
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
        #endregion
    }
}
