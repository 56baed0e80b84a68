/*
 * Displays the riser report title block and keeps the UIContext given to the second constructor
 * under "UIContext" in the control's resources, where the getter reads it back.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for RiserReportTitleBlockView.xaml
    /// </summary>
    public partial class RiserReportTitleBlockView : UserControl, IView
    {
        public RiserReportTitleBlockView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chains to the parameterless constructor, so the XAML is loaded before the UIContext
        /// resource is stored.
        /// </summary>
        public RiserReportTitleBlockView(UIContext uiContext) : this()
        {
            this.UIContext = uiContext;
        }

        #region IView Members

        public UIContext UIContext
        {
            get
            {
                // Returns null when no UIContext was stored, as after the parameterless
                // constructor.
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
