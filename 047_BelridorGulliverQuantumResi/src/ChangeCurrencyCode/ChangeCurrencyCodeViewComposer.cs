/*
 * Pairs ChangeCurrencyCodeViewModel with its view. The view model is handed to the ViewComposer
 * base, and CreateView asks the service locator for a ChangeCurrencyCodeView instance, so the view
 * is resolved by type instead of being constructed here.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ChangeCurrencyCode
{
    /// <summary>
    /// Class ChangeCurrencyCodeViewComposer.
    /// </summary>
    public class ChangeCurrencyCodeViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeCurrencyCodeViewComposer" /> class.
        /// </summary>
        /// <param name="changeCurrencyCodeViewModel">The change currency code view model.</param>
        public ChangeCurrencyCodeViewComposer(ChangeCurrencyCodeViewModel changeCurrencyCodeViewModel)
            : base(changeCurrencyCodeViewModel)
        {
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>IView.</returns>
        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(ChangeCurrencyCodeView));
        }
    }
}
