/*
 * Event data for a received IP announcement. The event args wrap one
 * ReceiveIPAnnouncementArguments, which holds the announced address and serial bytes, a domain
 * object id and an ObjectType, all read-only after construction.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public class ReceiveIPAnnouncementEventArgs : EventArgs
    {
        private ReceiveIPAnnouncementArguments ipAnnouncementResults;
        public ReceiveIPAnnouncementArguments GetIPAnnouncementResults
        {
            get { return ipAnnouncementResults; }
        }

        public ReceiveIPAnnouncementEventArgs(ReceiveIPAnnouncementArguments arguments)
        {
            ipAnnouncementResults = arguments;
        }
    }

    public class ReceiveIPAnnouncementArguments
    {
        #region Properties

        /// <summary>
        /// Nullable in type, but the only constructor takes a plain uint, so it always has a value.
        /// </summary>
        private uint? domainObjectId;
        ObjectType objectType;
        byte[] ipAddress;
        byte[] serialNumber;

        public uint? DomainObjectId
        {
            get { return domainObjectId; }
        }

        public ObjectType ObjectType
        {
            get { return objectType; }
        }

        public byte[] IPAddress
        {
            get { return ipAddress; }
        }

        public byte[] SerialNumber
        {
            get { return serialNumber; }
        }

        #endregion

        /// <summary>
        /// The arrays are kept by reference, so later changes to them by the caller show through
        /// IPAddress and SerialNumber.
        /// </summary>
        public ReceiveIPAnnouncementArguments(byte[] ipAddress, byte[] serialNumber, uint domainObjectId, ObjectType objectType)
        {
            this.ipAddress = ipAddress;
            this.serialNumber = serialNumber;
            this.domainObjectId = domainObjectId;
            this.objectType = objectType;
        }
    }
}
