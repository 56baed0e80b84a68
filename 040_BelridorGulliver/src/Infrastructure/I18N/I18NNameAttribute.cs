/*
 * Attribute allowed once per member that holds the member's localized name key; int ids and string
 * keys are converted to I18NStringKey before they reach the base.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    [AttributeUsage(validOn: AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public class I18NNameAttribute : I18NInformationAttributeBase
    {
        private I18NNameAttribute(I18NStringKey stringKey)
            : base(stringKey)
        {
        }

        public I18NNameAttribute(int stringId)
            : this((I18NStringKey)stringId)
        {
        }

        public I18NNameAttribute(string stringKey)
            : this((I18NStringKey)stringKey)
        {
        }
    }
}
