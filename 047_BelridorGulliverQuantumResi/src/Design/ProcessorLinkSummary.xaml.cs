/*
 * Code-behind for a user control whose constructor only loads its XAML content; it holds no logic.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for ProcessorLinkSummary.xaml
    /// </summary>
    public partial class ProcessorLinkSummary : UserControl
    {
        public ProcessorLinkSummary()
        {
            InitializeComponent();
        }
    }
}
