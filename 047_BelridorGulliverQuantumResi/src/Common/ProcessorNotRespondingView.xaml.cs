/*
 * Code-behind for the processor-not-responding dialog; it only loads its markup and implements
 * IView, with no logic of its own.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ProcessorNotRespondingView.xaml
    /// </summary>
    public partial class ProcessorNotRespondingView : UserControl,IView
    {
        public ProcessorNotRespondingView()
        {
            InitializeComponent();
        }
    }
}
