/*
 * Shows a contact-closure unit and passes the base class the same resource dictionary path that
 * RealisticHWICCI uses.
 */
namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticHWICCO.xaml
	/// </summary>
	public partial class RealisticHWICCO : RealisticControlBase
	{
		private const string ResourceDictionaryName = "HWIContactClosure/HWIContactClosureResources.xaml";

		public RealisticHWICCO()
			: base( ResourceDictionaryName ) { InitializeComponent(); }
	}
}
