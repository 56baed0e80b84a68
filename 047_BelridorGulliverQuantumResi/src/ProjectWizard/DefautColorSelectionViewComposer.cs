/*
 * Supplies the default color selection page by resolving a DefaultColorSelectionView through the
 * service locator, under this composer's view name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public class DefautColorSelectionViewComposer : ViewComposer
{
    public DefautColorSelectionViewComposer(DefaultColorSelectionViewModel defaultColorViewModel) :
        base(defaultColorViewModel)
    {
    }

    protected override IView CreateView()
    {
        return ServiceLocator.GetView(typeof(DefaultColorSelectionView), ViewName);
    }
}
