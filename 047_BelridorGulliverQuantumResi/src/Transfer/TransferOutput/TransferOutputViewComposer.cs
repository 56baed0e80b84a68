/*
 * Ties TransferOutputViewModel to TransferOutputView, which it obtains from the service locator by
 * view name; the attribute lists Quantum and MyRoom as the product types it applies to.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferOutput
{
    /// <summary>
    /// Class that composes TransferOutputView
    /// </summary>
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.MyRoom })]
    public class TransferOutputViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransferOutputViewComposer" /> class.
        /// </summary>
        /// <param name="transferOutputViewModel">Instance of Transfer Output View Model.</param>
        public TransferOutputViewComposer(TransferOutputViewModel transferOutputViewModel)
            : base(transferOutputViewModel)
        {
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>IView</returns>
        protected override IView CreateView()
        {
            // The view instance comes from the service locator, keyed by its type and this
            // composer's ViewName.
            return this.ServiceLocator.GetView(typeof(TransferOutputView), ViewName);
        }
    }
}
