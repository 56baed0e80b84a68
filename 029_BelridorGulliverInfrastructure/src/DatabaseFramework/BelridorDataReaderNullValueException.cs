/*
 * A null-value exception type for data reading. Its only constructor is the protected
 * serialization one, so only subclasses or deserialization can create instances.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    [Serializable]
    public class BelridorDataReaderNullValueException : BelridorException
    {
        #region Constant

        private const ExceptionSeverity defaultSeverity = ExceptionSeverity.Normal;

        #endregion

        #region Constructor

        [Obsolete()]
        protected BelridorDataReaderNullValueException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }

}
