/*
 * Pairs the quote view model with CPQQuoteView and adds QuoteInfoView as a pop-up that reuses the
 * same view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Quotes
{
    /// <summary>
    /// Represents an association between a view and a view model type.
    /// </summary>    
    public class CPQQuoteViewComposer : CompositeViewComposer<CPQQuoteViewModel, CPQQuoteView>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CPQQuoteViewComposer" /> class.
        /// </summary>
        /// <param name="viewModel">View model for the composer.</param>
        public CPQQuoteViewComposer(CPQQuoteViewModel viewModel)
            : base(viewModel)
        {   
            // Registers the pop-up under the name QuoteInfoView, so anything that opens it by name
            // must use this exact string.
            base.RegisterPopUpWithSharedViewModel<QuoteInfoView>("QuoteInfoView");

        }
        #endregion
    }
}
