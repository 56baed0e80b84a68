/*
 * Shows the custom keypad picture. The constructor hands the base class its resource dictionary
 * path before InitializeComponent builds the Viewbox holding the keypad and selection rectangles.
 */
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticHWICustomKeypad.xaml
	/// </summary>
	public partial class RealisticHWICustomKeypad : RealisticControlBase
	{
		#region Constructor / Constructor Helpers

		private const string ResourceDictionaryName = "HWICustomKeypad/HWICustomKeypadResources.xaml";
		public RealisticHWICustomKeypad()
			: base( ResourceDictionaryName ) 
        {

            InitializeComponent(); 
        }

		#endregion Constructor / Constructor Helpers
	}
}
