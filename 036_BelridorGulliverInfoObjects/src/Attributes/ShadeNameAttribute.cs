/*
 * The attribute that names a ShadeType member's shade text by string id (ShadeType, read by
 * ShadeTypeExtensionMethods.GetShadeName). Declared nowhere in the first commit; written from its callers.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.Shade
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ShadeNameAttribute : I18NInformationAttributeBase
    {
        public ShadeNameAttribute(int stringId)
            : base(stringId)
        {
        }
    }
}
