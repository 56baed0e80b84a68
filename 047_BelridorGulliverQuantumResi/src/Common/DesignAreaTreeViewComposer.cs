/*
 * Builds the area tree composer for design use and adds the paste-special area composer as a popup
 * view named PasteSpecialAreaView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class DesignAreaTreeViewComposer : AreaTreeViewComposer
    {
        public DesignAreaTreeViewComposer(AreaTreeViewModel areaTreeViewModel)
            : base(areaTreeViewModel)
        {
            RegisterViewAsPopUp<PasteSpecialAreaViewComposer>("PasteSpecialAreaView", "PasteSpecialAreaView");
        }
    }
}
