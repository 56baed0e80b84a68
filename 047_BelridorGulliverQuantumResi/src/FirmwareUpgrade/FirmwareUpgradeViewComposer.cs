/*
 * Pairs the firmware upgrade view model with its view, and only for the two product types named in
 * the attribute. The view model goes to the base constructor, and the view is resolved through the
 * service locator rather than created here.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
   /// <summary>
   /// View Composer
   /// </summary>
   [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumHomeWorks, ProductType.RadioRa3Processor})]
   public class FirmwareUpgradeViewComposer : ViewComposer
   {
      /// <summary>
      /// Constructor for resolving View
      /// </summary>
      public FirmwareUpgradeViewComposer(FirmwareUpgradeViewModel firmwareUpgradeViewModel) : base(firmwareUpgradeViewModel)
      {
      }

      protected override IView CreateView()
      {
         // The view is looked up by type, so its constructor arguments come from the locator.
         return ServiceLocator.GetView(typeof(FirmwareUpgradeView));
      }
   }
}
