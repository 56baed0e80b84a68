/*
 * Provides the empty engraving manager help view as an IView.
 */
namespace Belridor.Gulliver.QuantumResi
{
	using Belridor.Gulliver.UIFramework.WpfCore;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for EngravingManagerHelpWindowView.xaml
	/// </summary>
	public partial class EngravingManagerHelpWindowView : System.Windows.Controls.UserControl, IView
	{
		public EngravingManagerHelpWindowView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Passes through to the control's own DataContext, so setting it via IView reaches WPF
		/// bindings.
		/// </summary>
		object IView.DataContext
		{
			get { return this.DataContext; }
			set { this.DataContext = value; }
		}
	}
}
