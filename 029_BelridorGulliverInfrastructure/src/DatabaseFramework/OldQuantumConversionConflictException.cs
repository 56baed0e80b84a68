/*
 * An exception type for Quantum conversion conflicts. It declares only a protected serialization
 * constructor, so only derived types can create it directly.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public class OldQuantumConversionConflictException : BelridorException
    {
        #region Constant

        private const ExceptionSeverity defaultSeverity = ExceptionSeverity.Normal;

        #endregion

        #region Constructor

        [Obsolete()]
        protected OldQuantumConversionConflictException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion
    }
}
