/*
 * Code-behind for the footer control; its constructor only loads the markup.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for Footer.xaml
    /// </summary>
    public partial class Footer : UserControl
    {
        public Footer()
        {
            InitializeComponent();
        }
    }
}
