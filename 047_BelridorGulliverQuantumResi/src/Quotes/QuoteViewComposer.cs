/*
 * Composes the quote screen from QuoteViewModel and QuoteView. It registers QuoteInfoView as a
 * popup under the key "QuoteInfoView" that shares the same view model.
 */
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Quotes;

public class QuoteViewComposer : CompositeViewComposer<QuoteViewModel, QuoteView>
{
    public QuoteViewComposer(QuoteViewModel viewModel) : base(viewModel)
    {
        RegisterPopUpWithSharedViewModel<QuoteInfoView>("QuoteInfoView", null);
    }
}
