/*
 * An exception derived from BelridorException, raised when a design file cannot be written to. Its
 * constructors pass a localized string key, a message, or serialization data straight to the base.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.ApplicationData {
    /// <summary>
    /// Exception with type read only denoting that a Gulliver file is read only.
    /// </summary>
    [Serializable()]
    public class ReadOnlyException : BelridorException {
        public ReadOnlyException(I18NStringKey stringKey) : base(stringKey){}
        public ReadOnlyException(string exception) : base(exception) {}
        [Obsolete]
        public ReadOnlyException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
