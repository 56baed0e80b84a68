/*
 * Code-behind for the delete-places view: an IView UserControl whose constructor only loads its
 * XAML markup.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem
{
    /// <summary>
    /// Interaction logic for DeletePlacesOnServerView.xaml
    /// </summary>
    public partial class DeletePlacesOnServerView : System.Windows.Controls.UserControl, IView
    {
        public DeletePlacesOnServerView()
        {
            InitializeComponent();
        }
    }
}
