/*
 * String table MessageKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is the string key of its own name. Only the members that the
 * callers name are listed; they are I18NStringKey values, so the exceptions that take them translate them.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class MessageKey
    {
        public static readonly I18NStringKey InvalidArgumentError = "InvalidArgumentError";
        public static readonly I18NStringKey NetworkMessageInvalidComms = "NetworkMessageInvalidComms";
        public static readonly I18NStringKey NetworkMessageInvalidResend = "NetworkMessageInvalidResend";
        public static readonly I18NStringKey NetworkProtocolError = "NetworkProtocolError";
        public static readonly I18NStringKey NetworkProtocolMagicBad = "NetworkProtocolMagicBad";
        public static readonly I18NStringKey NetworkProtocolMessageTypeInvalid = "NetworkProtocolMessageTypeInvalid";
        public static readonly I18NStringKey NetworkProtocolVersionInvalid = "NetworkProtocolVersionInvalid";
    }
}
