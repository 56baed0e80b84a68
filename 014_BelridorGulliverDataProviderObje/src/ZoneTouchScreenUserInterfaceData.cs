/*
 * Presents a touchscreen zone page as record values. The page is captured in the constructor and
 * released on dispose, and every property reads it on demand.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class ZoneTouchScreenUserInterfaceData : DataObjectBase
{
	private TouchscreenZoneUserInterface? touchScreenZoneUserInterface;

	public long DeviceComponentNumber => touchScreenZoneUserInterface.ComponentNumber;

	/// <summary>
	/// The same ComponentNumber is used for both the device and the communications-master component
	/// numbers.
	/// </summary>
	public long CommMasterComponentNumber => touchScreenZoneUserInterface.ComponentNumber;

	/// <summary>
	/// The device ID comes from the page's ControlStationDevice ancestor.
	/// </summary>
	public long CommMasterDeviceID => GetDefaultID(touchScreenZoneUserInterface.GetAncestorObject(ObjectType.ControlStationDevice));

	public long ZoneID => GetDefaultID(touchScreenZoneUserInterface.AssociatedObject);

	public long PageIndex => touchScreenZoneUserInterface.GetPageIndexValue();

	public string ZoneName => GetDefaultValue(touchScreenZoneUserInterface.DisplayZoneName);

	public long TemplateID => touchScreenZoneUserInterface.GetTouchScreenPageTemplateTypeValue();

	public long ZoneType => touchScreenZoneUserInterface.GetZoneTypeValue();

	public long ZoneImage
	{
		get
		{
			return 0L;
		}
	}

	public ZoneTouchScreenUserInterfaceData(IDomainObject domainObject)
		: base(domainObject)
	{
		// The `as` cast leaves the field null when the object is of another type. No type check is
		// made here.
		touchScreenZoneUserInterface = domainObject as TouchscreenZoneUserInterface;
	}

	protected override void Dispose(bool disposing)
	{
		// The isDisposed guard makes repeated calls do nothing. The page reference is cleared only
		// on explicit disposal, before the base class sets the flag.
		if (!isDisposed)
		{
			if (disposing)
			{
				touchScreenZoneUserInterface = null;
			}
			base.Dispose(disposing);
		}
	}
}
