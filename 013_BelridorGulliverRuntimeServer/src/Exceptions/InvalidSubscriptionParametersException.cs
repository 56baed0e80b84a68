/*
 * Reports a subscription request whose object type or property is not accepted. It carries a
 * localized message built from an I18N string key plus the offending text. The rejected object
 * type and, when given, the property name are kept in private fields. They are written to and read
 * back from SerializationInfo under fixed entry names, so they survive a binary serialization
 * round trip alongside the base exception's data.
 */
using System.Runtime.Serialization;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.RuntimeServer.Exceptions
{
#nullable enable
    /// <summary>
    /// A class representing a situation in which attempted to
    /// subscribe to some type of subscription, but the parameters
    /// to the description string has some invalid field
    /// </summary>
    [Serializable]
    internal class InvalidSubscriptionParametersException : RuntimeServerException
    {
        #region Members
        /// <summary>
        /// Private member to store the invalid object type
        /// sub-string.
        /// </summary>
        private String? objectType;

        /// <summary>
        /// Private member to store the invalid property name
        /// sub-string
        /// </summary>
        private String? propertyName;

        #endregion Members

        #region Constants

        /// <summary>
        /// Const member for the ObjectType property
        /// </summary>
        private const String propertyObjectType = "ObjectType";

        /// <summary>
        /// Const member for the property name property
        /// </summary>
        private const String propertyPropertyName = "PropertyName";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that takes an invalid subscription string
        /// that is bad because it failed to have a correct property string.
        /// </summary>
        /// <param name="objectType"></param>
        public InvalidSubscriptionParametersException(String objectType)
            : base(BelridorI18NReader.GetReader().GetInstance().
                GetString(I18NStringKey.

                RUNTIMESERVER_INVALIDOBJECTPROPERTYSTRING_EXCEPTIONMESSAGE,

                objectType))
        {
            // The raw object type is kept apart from the formatted message so it can be serialized
            // under its own entry; propertyName stays null for this overload.
            this.objectType = objectType;
        }

        /// <summary>
        ///Constructor that takes an invalid subscription string
        ///that is bad because it failed to have a correct property string.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="propertyName"></param>
        public InvalidSubscriptionParametersException(String objectType, String propertyName)
            : base(BelridorI18NReader.GetReader().GetInstance().
                    GetString(I18NStringKey.

                 RUNTIMESERVER_INVALIDPROPERTYTOSUBSCRIBE_EXCEPTIONMESSAGE,

                 propertyName, objectType))
        {
            // The message arguments above are passed property name first, then object type, while
            // the fields are assigned from the parameters by name.
            this.objectType = objectType;
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info">the serialized information</param>
        /// <param name="context">streaming context</param>
        [Obsolete]
        protected InvalidSubscriptionParametersException(SerializationInfo info,
                            StreamingContext context) : base(info, context)
        {
            // Both fields stay null when no info is supplied.
            objectType = null;
            propertyName = null;

            if (info != null)
            {
                // The entry names must match those written by GetObjectData, and GetValue throws
                // SerializationException if an entry is missing. A stored null, as from the
                // single-argument constructor, comes back as null.
                objectType = (String?)info.GetValue(propertyObjectType, typeof(String));
                propertyName = (String?)info.GetValue(propertyPropertyName, typeof(String));
            }
        }

        #endregion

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
                // Null values are stored as they are: propertyName is null after the one-argument
                // constructor and deserializes back to null.
                info.AddValue(propertyObjectType, objectType);
                info.AddValue(propertyPropertyName, propertyName);
            }

            // The base exception's data is added after this type's entries, both into the same
            // info.
            base.GetObjectData(info, context);
        }
        #endregion
    }
}
