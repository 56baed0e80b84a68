/*
 * Reports a subscription string that could not be parsed, with a localized message looked up by
 * I18N key and formatted with that string. The rejected text is kept in a field and exposed
 * read-only through InvalidString. It is carried through binary serialization under a fixed entry
 * name that GetObjectData writes and the deserialization constructor reads.
 */
using System.Runtime.Serialization;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.RuntimeServer.Exceptions
{
#nullable enable
    /// <summary>
    /// A class representing the case when the RuntimeServer
    /// attempts to subscribe to an object by giving it a 
    /// subscription string that is invalid.
    /// </summary>
    [Serializable]
    internal class InvalidSyntaxException : RuntimeServerException
    {

        #region Members
        /// <summary>
        /// Private member to store the value of the invalid string
        /// received from caller
        /// </summary>
        private String? invalidString;

        #endregion Members

        
        #region Constants

        /// <summary>
        /// Const member for invalid string property
        /// </summary>
        private const String propertyInvalidString = "InvalidString";

        #endregion

        /// <summary>
        /// Constructor taking the invalid string as a param
        /// </summary>
        /// <param name="invalidString">The invalid string.</param>
        public InvalidSyntaxException(String invalidString)
            : base(BelridorI18NReader.GetReader().GetInstance().
                GetString(I18NStringKey.

                RUNTIMESERVER_INVALIDSUBSCRIPTIONSTRING_EXCEPTIONMESSAGE,

                invalidString))
        {
            // The text is kept apart from the formatted message so callers and serialization can
            // get back the exact rejected string.
            this.invalidString = invalidString;
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info">the serialized information</param>
        /// <param name="context">streaming context</param>
        [Obsolete]
        protected InvalidSyntaxException(SerializationInfo info,
                            StreamingContext context) : base(info, context)
        {
            invalidString = null;

            if (info != null)
            {
                // This must use the same entry name that GetObjectData writes, and GetValue throws
                // SerializationException if the entry is absent.
                invalidString = (String?)info.GetValue(propertyInvalidString, typeof(String));
            }
        }

        /// <summary>
        /// Gives read-only access to the rejected subscription text; it is nullable because
        /// deserialization can yield null.
        /// </summary>
        public String? InvalidString
        {
            get
            {
                return invalidString;
            }
        }

        #region Overrides

        /// <summary>
        /// Used by binary formatter to serialize exception
        /// </summary>
        /// <param name="info">Info to serialize</param>
        /// <param name="context">Location to serialize to</param>
        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                // Writes through the property, which returns the same field value, before the base
                // exception adds its data.
                info.AddValue(propertyInvalidString, InvalidString);
            }

            base.GetObjectData(info, context);
        }
        #endregion
    }
}
