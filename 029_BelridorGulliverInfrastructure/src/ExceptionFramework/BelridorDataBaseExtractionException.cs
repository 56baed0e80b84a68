/*
 * Carries the failure of a database extraction as a BelridorException, together with an error type
 * and two DatabaseVersion values. Both constructors always use the resource key for an internal
 * error connecting to the database server. The three-argument constructor stores its values in
 * private fields, and the read-only properties return them unchanged. The parameterless
 * constructor leaves those fields at their default values. On serialization only the error type is
 * written, under the name in propertyNameVersionComparisionResult, and then the base class adds
 * its own data.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// Exception Object for Retrieve Database
    /// </summary>
    [Serializable]
    public class BelridorDataBaseExtractionException : BelridorException
    {
        /// <summary>
        /// private Member
        /// </summary>
        private DBExtractionErrorType errorType;
        /// <summary>
        /// Version pair captured when the exception is raised; only the three-argument constructor
        /// sets it, and nothing changes it afterwards.
        /// </summary>
        private DatabaseVersion dbVersionOnProcessor;
        private DatabaseVersion guiVersionOnProcessor;
        /// <summary>
        /// Serialization name for the error type; it differs from the field it stores, so any
        /// reader of the serialized data must use this exact string.
        /// </summary>
        const string
            propertyNameVersionComparisionResult = "VersionComparisionResult";

        /// <summary>
        /// Gets the DDB version of the processor on which Exception got caught.
        /// </summary>
        /// <value>The DDB version of the processor on which Exception got caught..</value>
        public DatabaseVersion DBVersionOnProcossor
        {
            get
            {
                return dbVersionOnProcessor;
            }
        }
        /// <summary>
        /// Gets the Gui Version of the processor on which Exception got caught.
        /// </summary>
        /// <value>The Gui Version of the processor on which Exception got caught..</value>
        public DatabaseVersion GUIVersionOnProcossor
        {
            get
            {
                return guiVersionOnProcessor;
            }
        }
        /// <summary>
        /// Gets error type returned by the server
        /// </summary>
        /// <value>The error type.</value>
        public DBExtractionErrorType ErrorType
        {
            get
            {
                return errorType;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BelridorDataBaseExtractionException"/> class
        /// </summary>
        public BelridorDataBaseExtractionException()
            : base(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.GlbResources_InternalErrorConnectingDbServer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BelridorDataBaseExtractionException"/> class
        /// </summary>
        /// <param name="errorType">Error type returned by the server</param>
        /// <param name="dbVersionOnProcessor">DDB version of the processor on which exception got caught.</param>
        /// <param name="guiVersionOnProcessor">GUI version of the processor on which exception got caught.</param>
        public BelridorDataBaseExtractionException(DBExtractionErrorType errorType, DatabaseVersion dbVersionOnProcessor, DatabaseVersion guiVersionOnProcessor)
            : base(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.GlbResources_InternalErrorConnectingDbServer)
        {
            // The values are stored as given, with no null checks, so the version properties
            // return whatever the caller passed.
            this.errorType = errorType;
            this.dbVersionOnProcessor = dbVersionOnProcessor;
            this.guiVersionOnProcessor = guiVersionOnProcessor;
        }

        /// <summary>
        /// Obsoletes the object data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info skips the added value but is still handed to the base implementation
            // below.
            if (info != null)
            {
                info.AddValue(BelridorDataBaseExtractionException.propertyNameVersionComparisionResult, errorType);
            }
            base.GetObjectData(info, context);
        }

    }
}
