/*
 * Shows a contact-closure unit and passes the base class the same resource dictionary path that
 * RealisticHWICCO uses.
 */
namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticHWICCI.xaml
	/// </summary>
	public partial class RealisticHWICCI : RealisticControlBase
	{
		private const string ResourceDictionaryName = "HWIContactClosure/HWIContactClosureResources.xaml";

		public RealisticHWICCI()
			: base( ResourceDictionaryName ) { InitializeComponent(); }
	}
}
