/*
 * Pairs the paste-special view model, which is passed to the base ViewComposer, with a
 * PasteSpecialAreaView that the service locator supplies when the composer creates its view.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Custom composer to compose PasteDialog view and viewmodel together.
    /// </summary>
    public class PasteSpecialAreaViewComposer : ViewComposer
    {
        //Constructors

        public PasteSpecialAreaViewComposer(PasteSpecialAreaViewModel pasteSpecialAreaViewModel)
            : base(pasteSpecialAreaViewModel)
        {
        }

        protected override IView CreateView()
        {
            //Create view
            return ServiceLocator.GetView(typeof(PasteSpecialAreaView));
        }
    }
}
