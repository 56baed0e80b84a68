/*
 * Wraps a button selector view model in a view composer and passes device-support checks straight
 * to that view model, so callers can use either one.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ProgrammableButtonSelectorViewComposer<VM, V> : ViewComposer<VM, V>, IProgrammableButtonSelector
        where VM : ViewModelBase, IProgrammableButtonSelector
        where V : IView
    {
        public ProgrammableButtonSelectorViewComposer(VM buttonSelectorViewModel)
            : base(buttonSelectorViewModel)    {}

        /// <summary>
        /// Only the view model's answer decides which devices can be selected.
        /// </summary>
        public bool IsDeviceTypeSupported(DomainObjectModelViewBase deviceModel)
        {
            return ((VM)ViewModel).IsDeviceTypeSupported(deviceModel);
        }
    }
}
