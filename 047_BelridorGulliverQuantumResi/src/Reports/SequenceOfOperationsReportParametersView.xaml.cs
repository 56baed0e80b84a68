/*
 * Hosts the sequence of operations report parameter controls and keeps its UIContext under
 * "UIContext" in the control's resources for the IView getter.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for SequenceOfOperationsReportParametersView.xaml
    /// </summary>
    public partial class SequenceOfOperationsReportParametersView : UserControl, IView
    {
        public SequenceOfOperationsReportParametersView(UIContext uiContext)
        {
            // Here the UIContext resource is stored before InitializeComponent, the reverse of the
            // order in the riser parameters view.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        #region IView Members

        public UIContext UIContext
        {
            get
            {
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
