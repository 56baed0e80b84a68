/*
 * Builds the shade preset setup screen: the base composer receives the
 * DefineShadePresetsViewModel, and CreateView asks the ServiceLocator for a
 * DefineShadePresetsView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// ViewComposer for the shade preset setup.
    /// </summary>
    public class DefineShadePresetsViewComposer : ViewComposer
    {
        public DefineShadePresetsViewComposer(DefineShadePresetsViewModel defineShadePresetsViewModel) : base(defineShadePresetsViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(DefineShadePresetsView));
        }
    }
}
