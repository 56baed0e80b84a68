/*
 * Empty view model behind the subsystem popup view, adding nothing to ViewModelBase.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// View model for SubsystemPopupView.
    /// </summary>
    public class SubsystemPopupViewModel : ViewModelBase
    {
        public SubsystemPopupViewModel()
        {
        }
    }
}
