/*
 * Exception for database failures that records a TransactionState alongside the severity, message
 * and inner exception handled by BelridorException. The only public constructor passes message,
 * inner exception and severity straight to the base, so the layer stays Unknown and no string key
 * is used. GetObjectData writes the state under the same name that the serialization constructor
 * reads back, and it does so before the base data.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// BelridorDatabaseException is defined for the BelridorDatabase Layer
    /// and carries the transaction state of the database.
    /// Date         :: 08/9/07
    /// </summary>
    [Serializable]
    public class BelridorDatabaseException : BelridorException
    {
        private const ExceptionSeverity defaultSeverity = ExceptionSeverity.ValidationFailure;
        //Holds the transaction state of the database
        private TransactionState transactionState;
        /// <summary>
        /// Used by both GetObjectData and the serialization constructor; renaming it on one side
        /// only stops the state from being read back.
        /// </summary>
        const string propertyNameTransactionState = "TransactionState";
        public TransactionState TransactionState
        {
            get { return transactionState; }
        }
        #region Constructors
        /// <summary>
        /// A constructor that takes messages, exception and transaction state as input parameters
        /// </summary>
        /// <param name ="message">Error message which has to be logged</param>
        /// <param name ="innerException">Inner exception generated</param>
        /// <param name ="transactionState">State of the transaction</param>
        public BelridorDatabaseException(string message, Exception innerException, ExceptionSeverity severity, TransactionState transactionState = TransactionState.Unknown)
            : base(message, innerException, severity)
        {
            // The state is fixed here, because the TransactionState property has no setter.
            this.transactionState = transactionState;
        }

        /// <summary>
        /// A constructor to intitialize members from the serialized object
        /// </summary>
        /// <param name ="info"></param>
        /// <param name ="context"></param>
        [Obsolete]
        protected BelridorDatabaseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
                // Unknown is kept when info is null; otherwise the stored value replaces it, and a
                // missing entry makes GetValue throw.
                transactionState = TransactionState.Unknown;
                if (info != null)
                {
                    transactionState = (TransactionState)info.GetValue(propertyNameTransactionState, typeof(TransactionState));
                }
            
        }
        #endregion

        /// <summary>
        /// To serialize the object
        /// </summary>
        /// <param name ="info"></param>
        /// <param name ="context"></param>
        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                // Added before base.GetObjectData so the state and BelridorException's three fields
                // end up in the same SerializationInfo.
                info.AddValue(propertyNameTransactionState, TransactionState);
            }
            base.GetObjectData(info, context);
        }
    }
}
