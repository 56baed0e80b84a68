/*
 * Carries an immutable snapshot of a Pegasus link node's link and activation values, built by
 * PegasusLinkNode.GetLinkNodeData and applied back through UpdateLinkNodeData.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
	internal class PegasusLinkNodeData : LinkNodeData
	{
		/// <summary>
		/// Values are stored as given; the private setters leave them fixed after construction.
		/// </summary>
		internal PegasusLinkNodeData(uint? addressOnLink, Link linkAssignedTo, SerialNumberState serialNumberState, int sortOrder, string macAddress, string ipv6Address, ulong joinerId, string joinerCredentials, DateTime claimedTime, Guid claimerGUID)
			: base(addressOnLink, linkAssignedTo, serialNumberState, sortOrder)
		{
			MACAddress = macAddress;
			IPv6Address = ipv6Address;
            JoinerId = joinerId;
            JoinerCredentials = joinerCredentials;
            ClaimedTime = claimedTime;
            ClaimerGUID = claimerGUID;
		}

		internal string MACAddress
		{
			get;
			private set;
		}

		internal string IPv6Address
		{
			get;
			private set;
		}

        internal UInt64 JoinerId
        {
            get;
            private set;
        }

        internal string JoinerCredentials
        {
            get;
            private set;
        }

        internal DateTime ClaimedTime
        {
            get;
            private set;
        }

        internal Guid ClaimerGUID
        {
            get;
            private set;
        }

		/// <summary>
		/// Always reports the Pegasus link node type, whatever node produced the snapshot.
		/// </summary>
		internal override ObjectType ObjectType
		{
			get { return PegasusLinkNode.TypeID; }
		}
	}
}
