/*
 * Gives a display name for a DeviceProduct. Five products map to fixed I18N keys looked up through
 * VisualIdManager, and every other product falls back to BelridorEnum.GetValueString with a null
 * second argument.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class DeviceProductExtensionMethods
    {
        public static string GetDisplayName(this DeviceProduct deviceProduct)
        {
            string deviceproductDisplayName = string.Empty;
            // Products are tested in order by exact equality. Each branch fetches the manager
            // afresh and returns its string for the matching key.
            if (deviceProduct == DeviceProduct.WiredEuroSeeTouch)
            {
                deviceproductDisplayName = VisualIdManager.GetManager().GetString(I18NStringKey.PartDescription_WiredEuroSeeTouch);
            }
            else if (deviceProduct == DeviceProduct.Keyswitch)
            {
                deviceproductDisplayName = VisualIdManager.GetManager().GetString(I18NStringKey.ProductFamilyList_Keyswitch);
            }
            else if ( deviceProduct == DeviceProduct.HWQSKeypad)
            {
                deviceproductDisplayName = VisualIdManager.GetManager().GetString(I18NStringKey.ProductFamilyList_Hwqskeypad);
            }
            else if ( deviceProduct == DeviceProduct.HWQSInternationalKeypad)
            {
                deviceproductDisplayName = VisualIdManager.GetManager().GetString(I18NStringKey.ProductFamilyList_HwqsinternationalKeypad);
            }
            else if ( deviceProduct == DeviceProduct.QuantumProcessor)
            {
                deviceproductDisplayName = VisualIdManager.GetManager().GetString(I18NStringKey.PartFamily_QuantumProcessor);
            }
            else
            {
                // The fallback covers every product not tested above, so a product that needs a
                // localized name needs its own branch.
                deviceproductDisplayName = BelridorEnum.GetValueString(deviceProduct, null);
            }
            return deviceproductDisplayName;
        }
    }
}
