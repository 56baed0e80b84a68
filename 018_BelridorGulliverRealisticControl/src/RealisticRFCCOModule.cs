/*
 * Draws the contact-closure module. The class only passes its resource dictionary path to the base
 * and builds the XAML. Selection highlighting and activation hints come entirely from the XAML
 * visual states.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticRFCCOModule.
	/// </summary>
	public partial class RealisticRFCCOModule : RealisticControlBase
	{
		#region Private Fields

		// Constants
		private const string ResourceDictionaryName = @"RFCCOModule/RFCCOModuleResources.xaml";

		#endregion // Private Fields

		#region Constructors

		/// <summary>
		/// Default ctor for the RealisticRFCCOModule.
		/// </summary>
		public RealisticRFCCOModule()
			: base(ResourceDictionaryName)
		{
			InitializeComponent();
		}

		#endregion // Constructors
	}
}
