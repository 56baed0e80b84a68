/*
 * Abstract base for localization errors. Every subclass is created with the unknown application
 * layer and a plain message, and keeps the constructor used for binary deserialization.
 */
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [Serializable]
    public abstract class I18NException : BelridorException
    {
        protected I18NException(string message) : base(message, ApplicationLayer.Unknown)
        {
        }

        [Obsolete]
        protected I18NException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
