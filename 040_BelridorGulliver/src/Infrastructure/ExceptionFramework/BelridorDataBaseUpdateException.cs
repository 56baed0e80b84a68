/*
 * Exception for failed database updates whose message always comes from translation entry 18656 of
 * StaticTranslations.TranslationList, passed to BelridorException, which sets layer and severity.
 * An optional DatabaseUpdateErrorType gives the kind of failure; the parameterless constructor
 * leaves it at the enum's default value. GetObjectData stores that type under the ErrorDescription
 * name before the base fields.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Runtime.Serialization;


namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// Description    : BelridorDataBaseUpdateException
    /// Date           : 08/06/07
    /// </summary>    
    [Serializable]
    public class BelridorDataBaseUpdateException : BelridorException
    {
        private DatabaseUpdateErrorType databaseUpdateErrorType;
        /// <summary>
        /// Name under which GetObjectData stores ErrorType; it differs from the property's own
        /// name.
        /// </summary>
        private const string errorDescription = "ErrorDescription";
        /// <summary>
        /// Error type when BelridorDataBaseUpdateException Database update fails.
        /// </summary>
        public DatabaseUpdateErrorType ErrorType
        {
            get
            {
                return databaseUpdateErrorType;
            }
        }
        /// <summary>
        /// Constructor to raise the belridor database update exception.
        /// </summary>
        public BelridorDataBaseUpdateException() : base(StaticTranslations.TranslationList[18656])
        {
        }
        /// <summary>
        /// Constructor to raise the belridor database update exception with errorType Enum
        /// </summary>
        /// <param name="errorType">Belridor Exeption Error Type enum</param>
        public BelridorDataBaseUpdateException(DatabaseUpdateErrorType errorType) : base(StaticTranslations.TranslationList[18656])
        {
            databaseUpdateErrorType = errorType;
        }
        /// <summary>
        /// Constructor to restore the belridor database update exception from serialized data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected BelridorDataBaseUpdateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info != null)
            {
                databaseUpdateErrorType = (DatabaseUpdateErrorType)info.GetValue(errorDescription, typeof(DatabaseUpdateErrorType));
            }
        }
        /// <summary>
        /// Get error details which occurs while database update time.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                // Written before base.GetObjectData so the error type sits beside the standard
                // Exception fields and BelridorException's fields.
                info.AddValue(errorDescription, ErrorType);
            }
            base.GetObjectData(info, context);
        }
    }
}
