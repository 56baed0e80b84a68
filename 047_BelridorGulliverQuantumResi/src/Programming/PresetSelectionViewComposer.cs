/*
 * Pairs a PresetSelectionViewModel with a PresetSelectionView that the service locator resolves by
 * view type and ViewName.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class PresetSelectionViewComposer : ViewComposer
    {
        public PresetSelectionViewComposer(PresetSelectionViewModel presetSelectionViewModel)
            : base(presetSelectionViewModel)
        {
        }

        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(PresetSelectionView), this.ViewName);
        }
    }
}
