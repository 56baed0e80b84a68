using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main;

public partial class ProjectRecovery : UserControl
{
	public ProjectRecovery()
	{
		this.InitializeComponent();
	}
}
