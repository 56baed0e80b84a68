/*
 * Code-behind for the bulk-operation view; it only loads the XAML, and all text, visibility and
 * rows come from bindings to the view model.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem
{
    /// <summary>
    /// Interaction logic for XCBulkOperationView.xaml
    /// </summary>
    public partial class XCBulkOperationView : UserControl, IView
    {
        #region Constructor

        public XCBulkOperationView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
