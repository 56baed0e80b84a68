/*
 * Localization error that carries a caller-supplied message, with the same two constructors as its
 * base.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [Serializable]
    public class I18NResourceNotFoundException : I18NException
    {
        public I18NResourceNotFoundException(string message) : base(message)
        {
        }

        [Obsolete]
        protected I18NResourceNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
