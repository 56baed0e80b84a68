/*
 * Wraps a DeferredTransfers object as the directives of a request, writing it only when it holds
 * data and deep-copying it in Clone.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DirectivesResourceRepresentation
{
	[XmlType]
	[DataContract]
	public class Directives : ProtocolDataContractBase
	{
		public Directives()
		{
		}

		public Directives(DeferredTransfers deferredTransfers)
		{
			DeferredTransfers = deferredTransfers;
		}

		[XmlElement]
		public DeferredTransfers DeferredTransfers { get; set; }

		[XmlIgnore]
		public bool DeferredTransfersSpecified
		{
			// An existing but empty DeferredTransfers is treated as absent, so it is neither
			// written nor counted by HasData.
			get { return DeferredTransfers != null && DeferredTransfers.HasData; }
		}

		[XmlIgnore]
		[DataMember(Name = "DeferredTransfers", EmitDefaultValue = false)]
		public DeferredTransfers DeferredTransfersForJsonSerialization
		{
			get { return DeferredTransfersSpecified ? DeferredTransfers : null; }
			set { DeferredTransfers = value; }
		}

		public override bool HasData
		{
			get { return base.HasData || DeferredTransfersSpecified; }
		}

		public override object Clone()
		{
			return new Directives(DeferredTransfers == null ? null : (DeferredTransfers)DeferredTransfers.Clone());
		}
	}
}
