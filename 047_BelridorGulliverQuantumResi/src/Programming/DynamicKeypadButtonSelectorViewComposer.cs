/*
 * Builds the keypad button selector view around its view model and registers the keypad
 * configuration view as a pop-up under a fixed name. It answers device support by delegating to
 * the view model.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
  public class DynamicKeypadButtonSelectorViewComposer : CompositeViewComposer<DynamicKeypadButtonSelectorView>, IProgrammableButtonSelector
  {
    public DynamicKeypadButtonSelectorViewComposer(DynamicKeypadButtonSelectorViewModel dynamicKeypadButtonSelectorViewModel)
      : base(dynamicKeypadButtonSelectorViewModel)
    {
      this.RegisterViewAsPopUp<DynamicKeypadConfigurationMainViewComposer>("DynamicKeypadConfigurationView");
    }

    public bool IsDeviceTypeSupported(DomainObjectModelViewBase deviceModel)
    {
      // Goes through the view model's IProgrammableButtonSelector implementation, so the view
      // model's own rules decide support.
      return ((IProgrammableButtonSelector)ViewModel).IsDeviceTypeSupported(deviceModel);
    }
  }
}
