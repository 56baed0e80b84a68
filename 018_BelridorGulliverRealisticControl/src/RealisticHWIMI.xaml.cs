/*
 * Shows a picture of the interface module and hands the base class its resource dictionary path.
 */
namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticHWI-MI.xaml
	/// </summary>
	public partial class RealisticHWIMI : RealisticControlBase
	{
		private const string ResourceDictionaryName = "HWI-MI/HWI-MIResources.xaml";

		public RealisticHWIMI()
			: base( ResourceDictionaryName ) { InitializeComponent(); }
	}
}
