/*
 * Pairs the button type view model with its view, which is obtained from ServiceLocator by type
 * rather than constructed here.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ButtonTypeViewComposer : ViewComposer
    {
        /// <summary>
        /// Only forwards the view model to the ViewComposer base.
        /// </summary>
        public ButtonTypeViewComposer(ButtonTypeViewModel buttonTypeViewModel) : base(buttonTypeViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ButtonTypeView));
        }
    }
}
