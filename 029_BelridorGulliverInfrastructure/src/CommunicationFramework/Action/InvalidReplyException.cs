/*
 * Exception for a processor reply that has the wrong shape, such as a buffer where none is allowed
 * or no buffer where one is needed. It only forwards an I18N string key and optional replacement
 * values to BelridorException.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
	using ExceptionFramework;
	using I18N;
    using System;
    using System.Runtime.Serialization;

	/// <summary>
	/// Summary description for InvalidReplyException.
	/// </summary>
	[Serializable]
	public class InvalidReplyException : BelridorException
	{
		public InvalidReplyException(I18NStringKey stringKey)
			: base(stringKey)
        { }
        
        /// <summary>
        /// The replacement values are passed through to the base exception together with the key.
        /// </summary>
        public InvalidReplyException(I18NStringKey stringKey, params object[] tokenReplacementValues)
            : base(stringKey, tokenReplacementValues)
		{ }

        #region Obsolete Constructors

        /// <summary>
        /// Serialization constructor; the Obsolete attribute makes any direct call raise an
        /// obsolete-member warning.
        /// </summary>
        [Obsolete]
        public InvalidReplyException (SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

		#endregion
	}
}
