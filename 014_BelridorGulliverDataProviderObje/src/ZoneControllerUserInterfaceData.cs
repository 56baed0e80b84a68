/*
 * Presents a zone control's settings as flat record values for download to a controller. Each
 * property reads the wrapped control through TypedDomainObject each time it is accessed, so values
 * reflect the control's current state. Most values are copied as they are, and enum settings are
 * cast to their integer values. The indicator intensities are recalculated when the control sits
 * on a control station device. LocalButtonControlEnabled is derived from the parent device's
 * button programming.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class ZoneControllerUserInterfaceData : TypedDataObjectBase<ZoneControlUI>
{
	public ZoneControllerUserInterfaceData(Infrastructure.DomainObjectFramework.IDomainObject domainObject)
		: base(domainObject)
	{
	}

	public long DeviceComponentNumber => TypedDomainObject.CalculateComponentNumber();

	public long CommMasterComponentNumber => TypedDomainObject.CalculateComponentNumberInCommunicationsMaster();

	public long CommMasterDeviceID => GetDefaultID(TypedDomainObject.CommunicationsMasterDevice);

	public long ControlNumber => TypedDomainObject.ControlNumber;

	public long IsSpare => Convert.ToUInt32(TypedDomainObject.IsSpare);

	public long LocalButtonDoubleTapPresetLevel => TypedDomainObject.LocalButtonDoubleTapPresetLevel;

	public long LocalButtonDoubleTapFadeTimeOrRateValue => TypedDomainObject.DoubleTapFadeTimeOrRateValue;

	public long LocalButtonDoubleTapFadeType => (int)TypedDomainObject.DoubleTapFadeType;

	public long LocalButtonPresetLevel => TypedDomainObject.GetLocalButtonPresetLevelForProcessor();

	public long LocalButtonPressFadeOffTimeOrRateValue => TypedDomainObject.PressFadeOffTimeOrRateValue;

	public long LocalButtonPressFadeOffType => (int)TypedDomainObject.PressFadeOffType;

	public long LocalButtonPressFadeOnTimeOrRateValue => TypedDomainObject.PressFadeOnTimeOrRateValue;

	public long LocalButtonPressFadeOnType => (int)TypedDomainObject.PressFadeOnType;

	public long LongFadeToOffPrefadeTime => TypedDomainObject.LongFadeToOffPrefadeTime;

	/// <summary>
	/// For a ControlStationDevice parent, an active level is first derived from both the on and off
	/// intensities. The on-level brightness for the parent at that level is then looked up, and the
	/// raw on intensity is used when that lookup returns null. Any other parent uses the raw value
	/// directly. Either way, the result passes through GetIntensityForProcessor with the parent.
	/// </summary>
	public long ZoneOnIndicatorIntensity => DomainUtilityFunctions.GetIntensityForProcessor(TypedDomainObject.BelridorParent, (TypedDomainObject.BelridorParent is ControlStationDevice componentParent) ? (DomainUtilityFunctions.GetOnLevelBrightnessIntensity(componentParent, (int)DomainUtilityFunctions.GetRingActiveIntensityLevel(TypedDomainObject.ZoneOnIndicatorIntensity, TypedDomainObject.ZoneOffIndicatorIntensity)) ?? TypedDomainObject.ZoneOnIndicatorIntensity) : TypedDomainObject.ZoneOnIndicatorIntensity);

	/// <summary>
	/// This mirrors ZoneOnIndicatorIntensity but uses the off-level lookup. Both properties derive
	/// the active level from the same on/off pair, so the two indicator values are computed from
	/// one shared level.
	/// </summary>
	public long ZoneOffIndicatorIntensity => DomainUtilityFunctions.GetIntensityForProcessor(TypedDomainObject.BelridorParent, (TypedDomainObject.BelridorParent is ControlStationDevice componentParent) ? (DomainUtilityFunctions.GetOffLevelBrightnessIntensity(componentParent, (int)DomainUtilityFunctions.GetRingActiveIntensityLevel(TypedDomainObject.ZoneOnIndicatorIntensity, TypedDomainObject.ZoneOffIndicatorIntensity)) ?? TypedDomainObject.ZoneOffIndicatorIntensity) : TypedDomainObject.ZoneOffIndicatorIntensity);

	public long LongFadeToOffTimeOrRateValue => TypedDomainObject.LongFadeToOffTimeOrRateValue;

	public long LongFadeToOffFadeType => (int)TypedDomainObject.LongFadeToOffType;

	public long RaiseLowerRate => TypedDomainObject.RaiseLowerRate;

	public long SaveAlways => Convert.ToUInt32(TypedDomainObject.SaveAlways);

	/// <summary>
	/// Yields 0 when the assigned object is a Zone. Otherwise, including when AssignedZone is null,
	/// it yields the object's default ID.
	/// </summary>
	public long RefZoneID => (TypedDomainObject.AssignedZone?.ObjectType == ObjectType.Zone) ? 0L : GetDefaultID(TypedDomainObject.AssignedZone);

	public long IsRemoteZone => Convert.ToUInt32(TypedDomainObject.IsRemoteZone_Processor);

	public long RefSwitchLegController => GetDefaultID(TypedDomainObject.AssociatedSwitchLegController);

	public string Xid => TypedDomainObject.Xid;

	public bool LocalButtonControlEnabled
	{
		get
		{
			// This is false only when three things hold: the parent is a control station device,
			// its model type is a dart dimmer or switch, and at least one child button has a
			// preset assignment with a non-null assignable object. Missing model info, buttons or
			// programming models all count as no match, so the property returns true.
			if (TypedDomainObject.BelridorParent is ControlStationDevice controlStationDevice && (controlStationDevice.ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType.IsDartDimmerOrSwitch() ?? false) && (controlStationDevice.ChildButtons?.Any((KeypadButton button) => button.ProgrammingModel?.GetPresetAssignments((PresetAssignment a) => a.AssignableObject != null).Any() ?? false) ?? false))
			{
				return false;
			}
			return true;
		}
	}
}
