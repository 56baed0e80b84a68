/*
 * Connects AddSensorModeViewModel to AddSensorModeView. The attribute limits it to the QUANTUM, QS
 * and QSE product types. The view model goes to the base ViewComposer, and the view is obtained
 * when the base calls CreateView.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// A ViewComposer is a control that mediates between a View and a ViewModel by creating and managing dependencies.
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.QS, ProductType.QSE })]
    public class AddSensorModeViewComposer : ViewComposer
    {
        #region Constructor

        /// <summary>
        /// Constructor for Add Sensor Mode ViewComposer
        /// </summary>
        /// <param name="addSensorModeViewModel"></param>
        public AddSensorModeViewComposer(AddSensorModeViewModel addSensorModeViewModel)
            : base(addSensorModeViewModel)
        {
        }
        #endregion

        #region Override Method

        /// <summary>
        ///  Method to get instance of a View
        /// </summary>
        protected override IView CreateView()
        {
            // The view is fetched from ServiceLocator by type instead of being constructed here,
            // since its constructor needs a UIContext argument.
            return ServiceLocator.GetView(typeof(AddSensorModeView));
        }
        #endregion
    }
}
