/*
 * Attribute that holds the localized description key of an enum value, absent from the first commit;
 * RemoteLimitSetCommandStatusCommand.Status marks its values with it.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ValueDescriptionAttribute : I18NInformationAttributeBase
    {
        public ValueDescriptionAttribute(string stringKey)
            : base((I18NStringKey)stringKey)
        {
        }
    }
}
