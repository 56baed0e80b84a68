/*
 * Code-behind for the delete confirmation popup; it only loads the XAML, and all behaviour comes
 * through bound commands.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeleteModuleConfirmationPopupView : UserControl, IView
    {
        public DeleteModuleConfirmationPopupView()
        {
            InitializeComponent();
        }
    }
}
