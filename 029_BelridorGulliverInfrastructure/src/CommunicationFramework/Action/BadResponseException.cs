/*
 * Defines an exception for a bad response that carries an integer error code together with the
 * enum type that gives the code its meaning. Both constructors pass the localized string key, and
 * optionally its token values, to the base exception. For binary serialization, the two values are
 * written under fixed keys in GetObjectData and read back in the serialization constructor.
 * IsDatabaseIncompatibleResponse checks the pair against one specific enum value.
 */
using System.Runtime.Serialization;

using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    /// <summary>
    /// When a bad response is recieved , this exception is thrown.
    /// </summary>
    [Serializable]
    public class BadResponseException : BelridorException
    {
        /// <summary>
        /// Error code from flatFile processing error codes enum
        /// </summary>
        private int errorcode;

        /// <summary>
        /// Enum type ,clients can use this to determine which enum was used and which value.
        /// </summary>
        private Type enumType;        

        /// <summary>
        /// These keys must match between GetObjectData and the serialization constructor, or
        /// GetInt32 throws on restore.
        /// </summary>
        private const string propertyNameErrorCode = "ErrorCode";
        private const string propertyNameEnumType = "EnumType";

        /// <summary>
        /// Gets errorcode for the error
        /// </summary>
        public int Errorcode
        {
            get { return errorcode; }
        }

        /// <summary>
        ///  Gets the enum type
        /// </summary>
        public Type EnumType
        {
            get { return enumType; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BadResponseException" /> class.
        /// </summary>
        /// <param name="stringKey">String key</param>
        /// <param name="errorCode">Error code</param>
        /// <param name="enumType">Enum type, for determining which enum values</param>
        public BadResponseException(I18NStringKey stringKey, int errorCode, Type enumType)
            : base(stringKey)
        {
            this.errorcode = errorCode;
            this.enumType = enumType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BadResponseException" /> class.
        /// </summary>
        /// <param name="errorCode">Error code</param>
        /// <param name="enumType">Enum type, for determining which enum values</param>
        /// <param name="stringKey">String key</param>
        /// <param name="tokenReplacementValues">Replacement values for the string</param>
        public BadResponseException(
            int errorCode,
            Type enumType,
            I18NStringKey stringKey,
            params object[] tokenReplacementValues)
            : base(stringKey, tokenReplacementValues)
        {
            this.errorcode = errorCode;
            this.enumType = enumType;
        }
        /// <summary>
        /// Restores the error code and enum type from the keys that GetObjectData writes.
        /// </summary>
        [Obsolete]
        protected BadResponseException(SerializationInfo info,StreamingContext context) : base(info,context)
        {
            // Fields are reset first, so they keep their defaults when info is null.
            IntializeMembers();
            if (info != null)
            {
                this.errorcode = info.GetInt32(propertyNameErrorCode);
                this.enumType = (Type)info.GetValue(propertyNameEnumType, typeof(Type));
            }
        }

        private void IntializeMembers()
        {
            errorcode = 0;
            enumType = null;
        }
        
        /// <summary>
        /// Gets a boolean indicating if the exception is a incompatible with Database.
        /// </summary>
        public bool IsDatabaseIncompatibleResponse
        {
            get
            {
                // True only when the enum type is exactly DatabaseProcessFlatFileResponse and the
                // code equals its DatabaseIncompatible value; the same number under another enum
                // type gives false.
                return this.EnumType == typeof(DatabaseProcessFlatFileResponse) && this.Errorcode == (int)DatabaseProcessFlatFileResponse.ObjectActionIncompatibleDatabase;
            }
        }

        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The values are added before the base call, under the same keys the serialization
            // constructor reads.
            if (info != null)
            {
                info.AddValue(propertyNameErrorCode, this.Errorcode);
                info.AddValue(propertyNameEnumType, this.EnumType);
            }

            base.GetObjectData(info,context);
        }
    }
}
