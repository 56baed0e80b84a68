/*
 * Code-behind for the welcome screen that only loads its XAML.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class WelcomeScreen : UserControl
    {
        public WelcomeScreen()
        {
            InitializeComponent();
        }
    }
}
