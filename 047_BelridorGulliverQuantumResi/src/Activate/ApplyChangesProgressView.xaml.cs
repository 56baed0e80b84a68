/*
 * Code-behind that only loads the control's XAML.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate;

public partial class ApplyChangesProgressView : UserControl
{
	public ApplyChangesProgressView()
	{
		InitializeComponent();
	}
}
