/*
 * Wraps an incoming command type together with the sender's system and processor addresses. The
 * addresses are passed in directly or taken from a message header's SystemId and SenderId.
 * Equality, hashing and ToString use only the command type, so identifiers from different senders
 * are the same key in a dictionary or set. The command type can be changed after construction,
 * while both addresses are fixed once set.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary> Identifies an incoming command by its type, along with the sender's system address and processor address </summary>
    [Serializable]
    public class IncomingCommandIdentifier
    {
        #region Member variable declaration

        /// <summary>
        /// This is the only field that takes part in Equals and GetHashCode. Changing it through
        /// the setter changes where an instance hashes, so it should not change while the instance
        /// is a key in a hashed collection.
        /// </summary>
        private IncomingCommandType incomingCommandType;
        /// <summary>
        /// The sender's system address is read-only after construction and is ignored by equality.
        /// </summary>
        private ushort systemAddress;
        private byte processorAddress;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an instance of IncomingCommandIdentifier.
        /// </summary>
        /// <param name="incomingCommandType">Incoming command type.</param>
        /// <param name="messageHeader">Messge Header from which system address and processor address is to be extracted.</param>
        public IncomingCommandIdentifier(IncomingCommandType incomingCommandType, MessageHeader messageHeader)
            : this(incomingCommandType, messageHeader.SystemId, messageHeader.SenderId)
        {
        }

        /// <summary>
        /// Constructs an instance of IncomingCommandIdentifier.
        /// </summary>
        /// <param name="incomingCommandType">Incoming command type.</param>
        /// <param name="systemAddress">Message sender's system address</param>
        /// <param name="processorAddress">Message sender's processor address</param>
        public IncomingCommandIdentifier(IncomingCommandType incomingCommandType, ushort systemAddress, byte processorAddress)
        {
            this.incomingCommandType = incomingCommandType;
            this.systemAddress = systemAddress;
            this.processorAddress = processorAddress;
        }

        #endregion

        #region Property declaration

        /// <summary> Incoming command type </summary>
        public IncomingCommandType IncomingCommandType
        {
            get
            {
                return incomingCommandType;
            }
            set
            {
                // The inequality check only skips a redundant assignment; the result is the same
                // either way.
                if (incomingCommandType != value)
                {
                    incomingCommandType = value;
                }
            }
        }

        /// <summary>
        /// System address of the message sender
        /// </summary>
        public ushort SystemAddress
        {
            get
            {
                return systemAddress;
            }
        }

        /// <summary>
        /// Processor address of the message sender
        /// </summary>
        public byte ProcessorAddress
        {
            get
            {
                return processorAddress;
            }
        }

        #endregion

        /// <summary>
        /// Compares the other object to the current object, and returns true if equal false otherwise.
        /// </summary>
        public override bool Equals(object obj)
        {
            IncomingCommandIdentifier currentobject = obj as IncomingCommandIdentifier;
            // A null argument or an object of another type fails the as-cast and gives false.
            // Addresses are not compared, so identifiers for the same command type from two
            // different processors are equal.
            if (currentobject != null && currentobject.incomingCommandType.Equals(this.incomingCommandType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns Hashcode for the object.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes only the command type, which matches what Equals compares.
            return incomingCommandType.GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        public override string ToString()
        {
            return incomingCommandType.ToString();
        }
    }
}
