/*
 * Code-behind for the loop layout title block, whose XAML is empty. As in the report view, the
 * UIContext given to the constructor is kept in the control's Resources under "UIContext", and the
 * getter returns null if that entry is missing or of another type.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Code behind for LoopLayoutTitleBlockView
    /// </summary>
    public partial class LoopLayoutTitleBlockView : UserControl , IView, IUIContextAware
    {
        #region Constructors

        /// <summary>
        /// New instance of <see cref="LoopLayoutTitleBlockView"/>
        /// </summary>
        /// <param name="uiContext"></param>
        public LoopLayoutTitleBlockView(UIContext uiContext)
        {
            InitializeComponent();
            // Stored after InitializeComponent, so the entry is added to the resources the XAML
            // has loaded.
            UIContext = uiContext;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the UI context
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

        #endregion
    }
}
