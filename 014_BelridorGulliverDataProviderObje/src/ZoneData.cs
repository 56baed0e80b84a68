/*
 * Presents a Zone's identifiers and configuration as record values. Optional IDs and the
 * description go through GetDefaultValue, and enums are cast to their integer values.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects;

public class ZoneData : DataObjectBase
{
	private readonly Zone zone;

	public long? IntegrationId => GetDefaultValue<long>(((DomainControlBase)zone).IntegrationId);

	public long RaiseLowerConfiguration => (int)zone.RaiseLowerConfiguration;

	public long ZoneNumber => zone.ZoneNumber;

	public virtual long ControlType => (int)((AssignableObjectBase)zone).ControlType;

	public long? ZoneMasterId => GetDefaultValue<long>(zone.GetIdOfZoneMasterSwitchLeg());

	public long? BACNetId => GetDefaultValue<long>(((DomainControlBase)zone).BACNetId);

	public long? AddressOnLink => GetDefaultValue<long>(zone.AddressOnLink);

	public long ZoneType => (int)zone.GetZoneType();

	public string ZoneDesc => GetDefaultValue(zone.ZoneDescription);

	/// <summary>
	/// HasFlag returns a bool, and Convert.ToUInt32 turns it into 1 when the Exposed flag is set
	/// and 0 when it is not.
	/// </summary>
	public long IsZoneExposed => Convert.ToUInt32(zone.ZoneConfiguration.HasFlag(ZoneConfigurations.ZoneExposed));

	public string Xid => zone.Xid;

	public ZoneData(Infrastructure.DomainObjectFramework.IDomainObject domainObject)
		: base(domainObject)
	{
		// Passing any other object type fails here with an ArgumentException, so the error appears
		// at construction rather than on the first property read.
		zone = ((domainObject is Zone result) ? result : throw new ArgumentException("domainObject must be a Zone", "domainObject"));
	}
}
