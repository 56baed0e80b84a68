/*
 * Code-behind for the footer progress-bar control; its constructor only loads the markup.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for FooterProgressBar.xaml
    /// </summary>
    public partial class FooterProgressBar : UserControl
    {
        public FooterProgressBar()
        {
            InitializeComponent();
        }
    }
}
