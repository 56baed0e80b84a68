/*
 * Hosts the processor mounting guide popup, with Cancel and Activate buttons bound to its view
 * model.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for ProcessorMountingGuideView.xaml
    /// </summary>
    public partial class ProcessorMountingGuideView : UserControl, IView
	{
		public ProcessorMountingGuideView()
		{
			InitializeComponent();
		}
	}
}
