/*
 * Code-behind for the conflict dialog, marked as an IView so composers can resolve it. Its XAML
 * lists the data context's ConversionConflictExceptionMessages above an OK button that is both
 * default and cancel.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ConversionConflictMessageDialogView.xaml
    /// </summary>
    public partial class ConversionConflictMessageDialogView : UserControl, IView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConversionConflictMessageDialogView"/> class.
        /// </summary>
        public ConversionConflictMessageDialogView()
        {
            InitializeComponent();
        }
    }
}
