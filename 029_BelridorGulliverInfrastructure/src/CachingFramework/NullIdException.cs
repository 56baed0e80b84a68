/*
 * Defines the exception the cache throws when it is handed a domain object without a valid id. The
 * exception carries the rejected object and writes it into and reads it from serialization data
 * under a fixed key.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CachingFramework
{
    /// <summary>
    /// Thrown when a domain object without a valid id is handed to the cache.
    /// </summary>
    [Serializable]
    public class NullIdException : BelridorException, ISerializable
    {
        private const string invalidItemPropertyName = "InvalidItem";
        private IDomainObject invalidItem;

        /// <summary>
        /// The message key, layer and severity are fixed; only the rejected object varies.
        /// </summary>
        public NullIdException(IDomainObject obj)
            : base(I18NStringKey.InvalidIdValue, ApplicationLayer.FrameworksProgramming, ExceptionSeverity.ApplicationMisuse)
        {
            this.invalidItem = obj;
        }

        [Obsolete]
        protected NullIdException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info != null)
            {
                // Reads back the object that GetObjectData stored under the same key.
                this.invalidItem = (IDomainObject)info.GetValue(invalidItemPropertyName, typeof(IDomainObject));
            }
        }

        public IDomainObject InvalidItem => this.invalidItem;

        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                // Stored under the same key that the serialization constructor reads.
                info.AddValue(invalidItemPropertyName, this.invalidItem);
            }

            base.GetObjectData(info, context);
        }
    }
}
