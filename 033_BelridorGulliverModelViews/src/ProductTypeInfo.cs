/*
 * Lazily picks one product-family description on first access, under a lock, from the configured
 * product type. The four listed types get ProductTypeInfoHWQS and every other type gets
 * ProductTypeInfoRadioRA. Later configuration changes do not replace the cached choice.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.ModelViews
{
    public static class ProductTypeInfo
    {
        private static ProductTypeInfoBase instance;
        private static object instanceLocker = new object();
        public static ProductTypeInfoBase Instance
        {
            get
            {
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        switch (GulliverConfiguration.Instance.ProductType)
                        {
                            case ProductType.QSE_NWK_WBX_E:
                            case ProductType.QSE_NWK_E:
                            case ProductType.QSE_NWK_D:
                            case ProductType.QSE_R_BH_E:
                                instance = new ProductTypeInfoHWQS();
                                break;
                            default:
                                instance = new ProductTypeInfoRadioRA();
                                break;
                        }
                    }

                    return instance;
                }
            }
        }
    }
}
