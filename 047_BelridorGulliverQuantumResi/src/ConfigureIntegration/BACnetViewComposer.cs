/*
 * Supplies the BACnet integration screen for the listed product types. The composer receives its
 * BACnet view model through the base constructor, and CreateView asks the service locator for the
 * view registered under the BACnetView type and name.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ConfigureIntegration
{
	/// <summary>
	/// Composes the BACnet view.
	/// </summary>
	[ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumLITEPlus, ProductType.QSNXStepper, ProductType.QSNXKeypad, ProductType.QSNXContinuous })]
	public class BACnetViewComposer : ViewComposer
	{

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="bacNetViewModel">The BACnet view model.</param>
		public BACnetViewComposer(BACnetViewModel bacNetViewModel) : base(bacNetViewModel)
		{
		}

		#endregion

        #region CreateView
        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns></returns>
        protected override IView CreateView()
        {
            // The lookup uses both the view type and the name string, so both must match how the
            // view was registered.
            return ServiceLocator.GetView(typeof(BACnetView), "BACnetView");
        }
        #endregion

    }
}
