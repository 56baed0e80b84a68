/*
 * Describes a postponement of configuration transfers: a deferral type, a managed resource type
 * and the devices it covers. Unlike the keyed-store classes, its values are plain auto-properties;
 * the two enums are written as text codes through string surrogates, and the device list is
 * written only when it holds at least one entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DirectivesResourceRepresentation
{
	[XmlType]
	[DataContract]
	public class DeferredTransfers : ProtocolDataContractBase
	{
		public DeferredTransfers()
		{
		}

		public DeferredTransfers(DeferralType? deferralType, ManagedResourceType? managedResourceType)
		{
			DeferralType = deferralType;
			ManagedResourceType = managedResourceType;
		}

		[XmlIgnore]
		public DeferralType? DeferralType { get; set; }
		[XmlElement(ElementName = "DeferralType")]
		[DataMember(Name = "DeferralType", EmitDefaultValue = false)]
		public string DeferralTypeForSerialization
		{
			get { return DeferralType == null ? null : DeferralType.Value.ToIntegrationString(); }
			set
			{
				// Null or empty text gives no value; anything else is parsed as a DeferralType
				// integration code. ManagedResourceType below follows the same rule.
				DeferralType = string.IsNullOrEmpty(value) ? (DeferralType?)null : value.ParseIntegrationString<DeferralType>();
			}
		}

		[XmlIgnore]
		public ManagedResourceType? ManagedResourceType { get; set; }
		[XmlElement(ElementName = "ManagedResourceType")]
		[DataMember(Name = "ManagedResourceType", EmitDefaultValue = false)]
		public string ManagedResourceTypeForSerialization
		{
			get { return ManagedResourceType == null ? null : ManagedResourceType.Value.ToIntegrationString(); }
			set
			{
				ManagedResourceType = string.IsNullOrEmpty(value) ? (ManagedResourceType?)null : value.ParseIntegrationString<ManagedResourceType>();
			}
		}

		[XmlArray]
		[XmlArrayItem(ElementName = "Device")]
		public List<DeviceHyperReference> Devices { get; set; }

		[XmlIgnore]
		public bool DevicesSpecified
		{
			// An empty list counts as absent, so it is omitted from XML and, through the surrogate
			// below, from JSON.
			get { return Devices != null && Devices.Count > 0; }
		}

		[XmlIgnore]
		[DataMember(Name = "Devices", EmitDefaultValue = false)]
		public List<DeviceHyperReference> DevicesForJsonSerialization
		{
			get { return DevicesSpecified ? Devices : null; }
			set { Devices = value; }

		}

		public override bool HasData
		{
			get { return base.HasData || DeferralType.HasValue || ManagedResourceType.HasValue || DevicesSpecified; }
		}

		public override object Clone()
		{
			// Enums copy by value; the device list is rebuilt with each reference cloned, so a
			// null list stays null and an empty list becomes a new empty list.
			var clone = new DeferredTransfers(DeferralType, ManagedResourceType);
			if (Devices != null)
			{
				clone.Devices = new List<DeviceHyperReference>();
				foreach (var device in Devices)
				{
					clone.Devices.Add((DeviceHyperReference)device.Clone());
				}
			}
			return clone;
		}
	}
}
