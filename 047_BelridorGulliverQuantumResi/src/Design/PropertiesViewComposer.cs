/*
 * Pairs a PropertiesViewModel with the PropertiesView that CreateView fetches from ServiceLocator
 * and casts to IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design;

public class PropertiesViewComposer : ViewComposer
{
    protected override IView CreateView()
    {
        return (IView)ServiceLocator.GetView(typeof(PropertiesView));
    }

    public PropertiesViewComposer(PropertiesViewModel viewModel)
        : base((IViewModel)viewModel)
    {

    }
}
