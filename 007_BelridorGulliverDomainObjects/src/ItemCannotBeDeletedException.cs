/*
 * Raised, with a localized message key, when an item is not allowed to be deleted.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    [Serializable]
    public class ItemCannotBeDeletedException : BelridorException
    {
        public ItemCannotBeDeletedException(I18NStringKey stringKey) : base(stringKey) { }
        [Obsolete]
        protected ItemCannotBeDeletedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
