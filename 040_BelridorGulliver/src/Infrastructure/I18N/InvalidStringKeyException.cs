/*
 * Localization error whose message names the rejected key. The message is formatted with the
 * invariant culture, so the text does not change with the current locale.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [Serializable]
    public class InvalidStringKeyException : I18NException
    {
        public InvalidStringKeyException(string stringKey)
            : base(string.Format(CultureInfo.InvariantCulture, "The string key {0} is not valid", stringKey))
        {
        }

        [Obsolete]
        protected InvalidStringKeyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
