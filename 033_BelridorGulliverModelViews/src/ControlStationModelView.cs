/*
 * Wraps one ControlStation domain object for the screen. Most properties read straight through to
 * that object, while the rest are derived from the child device views. When the child device list
 * changes, the collection-changed handler raises a batch of property notifications and rebuilds
 * the zone-control placeholders, contact-closure connections, input/output accessors and
 * engravable button kits. It also drops the faceplate engraving caches. Many collections and
 * dictionaries are built lazily on first read; setting their field back to null makes the next
 * read rebuild them. GetAccessors picks the setup tabs from the product type and the first
 * device's type. Domain property changes are forwarded to the child and area views in
 * DomainObject_PropertyChanged.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// The parent view can be either an area or a cloud container, as the two IParentModelViewType
	/// declarations allow.
	/// </summary>
	public class ControlStationModelView : DeviceGroupModelViewBase, IFaceplateEngraving, IFaceplateSize, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<CloudContainerModelView, CloudContainer>
	{
		/// <summary>
		/// Holds, for each display-object type, the children that report programming for the
		/// where-programmed tree. AddChildToList fills it, TraverseWhereProgrammedTree reads it and
		/// ClearWhereProgrammedChildList empties every list. Only these three keys exist.
		/// AddChildToList ignores any other type because TryGetValue fails, but
		/// TraverseWhereProgrammedTree indexes the dictionary directly.
		/// </summary>
		private Dictionary<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>> childListMappedToObjectType = new Dictionary<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>>
		{
			{
				WhereProgrammedDisplayObjectType.Devices,
				new List<DomainObjectModelViewBase>()
			},
			{
				WhereProgrammedDisplayObjectType.Occupancy,
				new List<DomainObjectModelViewBase>()
			},
			{
				WhereProgrammedDisplayObjectType.Sensors,
				new List<DomainObjectModelViewBase>()
			}
		};

		/// <summary>
		/// Fixture quantity above which the 0-10 V warning is raised. The dimmer warning property
		/// below compares against the same value.
		/// </summary>
		private const int FixtureQuantityLimitForZeroTenVoltLoadsForMaestroDimmer = 25;

		/// <summary>
		/// Created on first read. UpdateAllDevicesZoneControlUIPlaceHolderCollection clears and
		/// refills it in place, so bindings keep the same instance.
		/// </summary>
		private ObservableCollection<ZoneControlUIPlaceHolder> allDevicesZoneControlUIPlaceHolderCollection;

		/// <summary>
		/// Built from every device's contact-closure input connections on first read, then cleared
		/// and refilled in place whenever the device list changes.
		/// </summary>
		private ObservableCollection<SensorConnectionModelViewBase> allContactClosureInputSensorConnectionCollection;

		/// <summary>
		/// Flat list of the engravable button kits of all child devices. Null means the next read
		/// rebuilds it from the current devices.
		/// </summary>
		private ObservableCollection<EngravingButtonKitHelper> allEngravableButtonKitCollection;

		private InputOutputAccessor selectedAccessor;

		private bool isControlStationOrderedChecked;

		/// <summary>
		/// Tri-state ordering flag. It is true when every engraving-capable device is ordered,
		/// false when none is, and null when only some are.
		/// UpdateIfAllChildDevicesHaveBeenOrderedForEngraving sets it.
		/// </summary>
		private bool? isControlStationOrderedForEngraving = false;

		private object selectedInputOutputOption;

		/// <summary>
		/// Cached subset of the child views whose device type is a remote dimmer or switch. It is
		/// reset to null whenever the sensor connections are rebuilt, so the next read recomputes
		/// it.
		/// </summary>
		private ObservableCollection<DeviceModelViewBase> filteredAllRemoteMaestroDevicesCollection;

		/// <summary>
		/// Faceplate engraving text gathered from the engraving positions of each child device,
		/// keyed by EngravingSlotNumber.
		/// </summary>
		private IDictionary<uint, EngravingData> faceplateEngravings;

		/// <summary>
		/// Faceplate engraving text gathered from the station's own engraving positions, keyed by
		/// PositionIndependentEngravingSlotNumber.
		/// </summary>
		private IDictionary<uint, EngravingData> faceplateEngravingsData;

		/// <summary>
		/// Lazily built from the station's engraving positions. Changing the faceplate style sets
		/// it back to null because the positions depend on the style.
		/// </summary>
		private EngravingPositionModelViewCollection engravingPositionModelViewCollection;

		public ColorInfo EngravingTextColor => ControlStation.EngravingTextColor;

		public bool IsAllGangableDevicesIrrespectiveOfOpeningType => ControlStation.IsAllGangableDevicesIrrespectiveOfOpeningType;

		public bool Is4GangPicoWithPedestal => ControlStation.Is4GangPicoWithPedestal;

		public ColorInfo FaceplateEngravingTextColor => ControlStation.FaceplateEngravingTextColor;

		public ColorFinish ColorFinish => ControlStation.ColorFinish;

		public bool IsPicoInternationalWallPlates => ControlStation.IsPicoInternationalWallPlates;

		public bool IsPalladiomKeypad => ControlStation.IsPalladiomKeypad;

		public override FaceplateSystemInfo FaceplateSystemInfo => ControlStation.FaceplateSystemInfo;

		public override FaceplateSystemInfo FaceplateSystemInfoFromColorGroup => ControlStation.FaceplateSystemInfoFromColorGroup;

		public override FaceplateSystem FaceplateSystem => ControlStation.FaceplateSystem;

		public override string Description => ControlStation.Description;

		public override double FaceplatePrice => ControlStation.FaceplatePrice;

		public double FaceplatePriceBasedOnColor => ControlStation.FaceplatePriceBasedOnColor;

		public override FaceplateInfo FaceplateModelInfo => ControlStation.FaceplateModelInfo;

		/// <summary>
		/// A faceplate counts as present whenever the station has a non-empty model number. Null
		/// and empty are both treated as no faceplate.
		/// </summary>
		public override bool HasFaceplate
		{
			get
			{
				if (!string.IsNullOrEmpty(BelridorModelNumber))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// A faceplate is valid only if one is present. Even then it is invalid when the group
		/// holds a single device that is an architectural receptacle with associated line items.
		/// For example, a lone receptacle with one line item gives false, while the same receptacle
		/// ganged with a second device gives true.
		/// </summary>
		public override bool IsValidFaceplate
		{
			get
			{
				bool result = false;
				if (HasFaceplate)
				{
					if (DeviceGroupHasOneDevice && deviceModelViewCollection.Any((DeviceModelViewBase device) => device.IsArchitecturalReceptacle && device.ModelInfo.AssociatedLineItems.Any()))
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
				return result;
			}
		}

		public override Uri Icon => new Uri("/Resources/Images/ControlStationIcon.jpg", UriKind.RelativeOrAbsolute);

		/// <summary>
		/// True when any child device's class supports PStore engraving. Child views of other types
		/// are skipped by the pattern match.
		/// </summary>
		public bool IsPstoreEngraved => DeviceModelViewCollection.Any((DeviceModelViewBase device) => device is ControlStationDeviceModelView controlStationDeviceModelView && controlStationDeviceModelView.DeviceClassType.IsPStoreEngravingSupported());

		internal ControlStation ControlStation => (ControlStation)base.DeviceGroup;

		/// <summary>
		/// The typed foreach casts every child to ControlStationDeviceModelView, so this and the
		/// similar loops below assume all children are of that type.
		/// </summary>
		public bool IsControlStationHavingCustomKeypad
		{
			get
			{
				foreach (ControlStationDeviceModelView deviceModelView in base.DeviceModelViewCollection)
				{
					if (deviceModelView.IsCustomQSKeypad)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Always false for product types matched by IsQuantumResiOrRadioRa3. Otherwise one device
		/// that can be an emergency device is enough, provided it was not added automatically with
		/// a load.
		/// </summary>
		public bool CanSetAsEmergency
		{
			get
			{
				if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
				{
					return DeviceModelViewCollection.Any((DeviceModelViewBase device) => device.CanSetAsEmergency() && !device.IsAutoAddedWithLoad);
				}
				return false;
			}
		}

		/// <summary>
		/// All returns true for an empty collection, so a station with no devices reports itself as
		/// an emergency controller.
		/// </summary>
		public bool IsEmergencyController => DeviceModelViewCollection.All((DeviceModelViewBase device) => device.IsEmergencyController);

		/// <summary>
		/// Only the first button kit of each custom keypad decides whether it counts as ordered. A
		/// custom keypad is therefore expected to have at least one kit.
		/// </summary>
		public bool IsControlStationHavingOrderedCustomKeypad
		{
			get
			{
				foreach (ControlStationDeviceModelView deviceModelView in base.DeviceModelViewCollection)
				{
					if (deviceModelView.IsCustomQSKeypad && deviceModelView.AllEngravableButtonKitCollection[0].IsOrderedForEngraving)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsControlStationHavingAnyNonStandardPalladiomKeypad => deviceModelViewCollection.Any((DeviceModelViewBase d) => d.IsPalladiomKeypad && !(d as ControlStationDeviceModelView).IsStandardEngravingPalladiomKeypad);

		/// <summary>
		/// IsIRButton is nullable, and a null value counts as not an IR button.
		/// </summary>
		public bool IsControlStationHavingIRKeypadButton
		{
			get
			{
				foreach (ControlStationDeviceModelView deviceModelView in base.DeviceModelViewCollection)
				{
					foreach (KeypadButtonModelView keypadButtonModelView in deviceModelView.KeypadButtonModelViewCollection)
					{
						if (keypadButtonModelView.IsIRButton.HasValue && keypadButtonModelView.IsIRButton == true)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		public bool IsControlStationOrderedChecked
		{
			get
			{
				return isControlStationOrderedChecked;
			}
			set
			{
				isControlStationOrderedChecked = value;
				OnPropertyChanged("IsControlStationOrderedChecked");
			}
		}

		/// <summary>
		/// Appends the box number between the localized open and close markers. For example, name
		/// "Hall" with box "4" gives "Hall " + open marker + "4" + close marker. With no box
		/// number, the plain name is returned. DomainObject_PropertyChanged raises this property
		/// again when BoxNumber or Name changes.
		/// </summary>
		public string NameWithBoxNumber
		{
			get
			{
				string text = Name;
				if (!string.IsNullOrEmpty(BoxNumber))
				{
					text += $" {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OpenBox)}{BoxNumber}{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CloseBox)}";
				}
				return text;
			}
		}

		public string CustomFaceplateModelNumber
		{
			get
			{
				return ControlStation.CustomFaceplateModelNumber;
			}
			set
			{
				ControlStation.CustomFaceplateModelNumber = value;
			}
		}

		public bool IsControlStationHavingCustomFaceplate => ControlStation.IsControlStationHavingCustomFaceplate;

		public int ControlStationDevicesCount => ControlStation.ObservableControlStationDevices.Count;

		/// <summary>
		/// Bound as a tri-state check box, so null means a partial order.
		/// </summary>
		public bool? IsControlStationOrderedForEngraving
		{
			get
			{
				return isControlStationOrderedForEngraving;
			}
			set
			{
				isControlStationOrderedForEngraving = value;
				OnPropertyChanged("IsControlStationOrderedForEngraving");
			}
		}

		public bool IsControlStationHasEngravedCSD
		{
			get
			{
				foreach (ControlStationDeviceModelView deviceModelView in base.DeviceModelViewCollection)
				{
					if (deviceModelView.IsEngraved)
					{
						return true;
					}
				}
				return false;
			}
		}

		public OpeningType ButtonKitStyle
		{
			get
			{
				return ControlStation.ButtonKitStyle;
			}
			set
			{
				ControlStation.ButtonKitStyle = value;
			}
		}

		/// <summary>
		/// The style comes from the first device whose type is not gangable regardless of opening
		/// type, or from device 0 if every device is. For example, if device 0 is gangable that way
		/// and device 1 is not, device 1's style is reported. A station with no devices reports
		/// Unknown.
		/// </summary>
		public FaceplateStyle SelectedFaceplateStyle
		{
			get
			{
				FaceplateStyle result = InfoObjects.ModelInfo.FaceplateStyle.Unknown;
				if (base.DeviceModelViewCollection.Count > 0)
				{
					ControlStationDeviceModelView controlStationDeviceModelView = (ControlStationDeviceModelView)deviceModelViewCollection.FirstOrDefault((DeviceModelViewBase i) => !i.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType());
					if (controlStationDeviceModelView == null)
					{
						controlStationDeviceModelView = (ControlStationDeviceModelView)base.DeviceModelViewCollection[0];
					}
					result = controlStationDeviceModelView.ModelInfo.ControlStationDeviceInfo.FaceplateStyle;
				}
				return result;
			}
			set
			{
				// Each device is switched to its model counterpart for the chosen style. Only
				// devices whose model actually changes get a new model and a refreshed model list.
				// Every device's properties view is still told that both style properties changed.
				foreach (ControlStationDeviceModelView item in deviceModelViewCollection.OfType<ControlStationDeviceModelView>())
				{
					ModelInfo.ModelInfo counterpartForFaceplateStyle = item.ModelInfo.GetCounterpartForFaceplateStyle(value, false);
					if (counterpartForFaceplateStyle != item.ModelInfo)
					{
						item.ChangeModelInfo(counterpartForFaceplateStyle);
						UpdateModelCollection(item);
					}
					item.PropertiesModelView.OnPropertyChanged("SelectedFaceplateStyle");
					item.PropertiesModelView.OnPropertyChanged("FaceplateStyle");
				}
				// The engraving positions and the engraving text depend on the style. Clearing
				// both caches makes the next read rebuild them, and the FaceplateEngravingsData
				// setter raises its change notification.
				engravingPositionModelViewCollection = null;
				FaceplateEngravingsData = null;
				// The engraving view is refreshed only when every device is an HWI keypad or at
				// least one is a custom QS keypad.
				if (deviceModelViewCollection.OfType<ControlStationDeviceModelView>().All((ControlStationDeviceModelView device) => device.ModelInfo.IsHWIKeypad()) || deviceModelViewCollection.OfType<ControlStationDeviceModelView>().Any((ControlStationDeviceModelView device) => device.IsCustomQSKeypad))
				{
					RefershControlStationForEngraving();
				}
			}
		}

		/// <summary>
		/// Recomputes whether the station appears in the engraving view before refreshing its
		/// engravable state and the area's engraving view, so both use the new flag. It then marks
		/// the project's spelling error count as needing recalculation.
		/// </summary>
		private void RefershControlStationForEngraving()
		{
			UpdateIsControlStationShownInEngravingView();
			RefreshEngravableChildDevice();
			(ParentModelView as AreaModelView)?.UpdateEngravingView();
			ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = true;
		}

		public bool IsFaceplateEngravingBelowButtonSupported
		{
			get
			{
				// All returns true when the station has no devices.
				return ControlStation.GetControlStationDevices().All((ControlStationDevice controlStationDevice) => controlStationDevice.IsFaceplateEngravingBelowButtonSupported);
			}
		}

		/// <summary>
		/// Joins each device's assignment text with new lines. When the station is ganged, every
		/// line is prefixed with the device's 1-based position. For example, devices with "A\nB",
		/// "" and "C" give "1. A\n1. B\n3. C". An empty device is skipped but keeps its number.
		/// </summary>
		public string AssignedTo
		{
			get
			{
				string text = "";
				foreach (ControlStationDeviceModelView deviceModelView in base.DeviceModelViewCollection)
				{
					string deviceAssignedTo = deviceModelView.AssignedTo;
					if (!string.IsNullOrEmpty(deviceAssignedTo))
					{
						if (base.DeviceModelViewCollection.Count > 1)
						{
							deviceAssignedTo = $"{base.DeviceModelViewCollection.IndexOf(deviceModelView) + 1}. {deviceAssignedTo}";
							deviceAssignedTo = deviceAssignedTo.Replace("\n", $"\n{base.DeviceModelViewCollection.IndexOf(deviceModelView) + 1}. ");
						}
						if (string.IsNullOrEmpty(text))
						{
							text = deviceAssignedTo;
						}
						else
						{
							text = $"{text}\n{deviceAssignedTo}";
						}
					}
				}
				return text;
			}
		}

		/// <summary>
		/// Assignable if any child view is assignable or any domain device has a sensor. Otherwise
		/// a power pack with a manual switch, or a device type that supports Power over Ethernet,
		/// is required.
		/// </summary>
		public bool IsAssignable
		{
			get
			{
				if (base.DeviceModelViewCollection.Any((DeviceModelViewBase csd) => csd.IsAssignable))
				{
					return true;
				}
				if (ControlStation.ObservableControlStationDevices.Any((ControlStationDevice csd) => csd.Sensor != null))
				{
					return true;
				}
				if (!ControlStation.ObservableControlStationDevices.Any((ControlStationDevice csd) => csd.ModelInfo.ControlStationDeviceInfo.IsPowerPackWithManualSwitch) && !ControlStation.ObservableControlStationDevices.Any((ControlStationDevice csd) => csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPowerOverEthernetSupported()))
				{
					return false;
				}
				return true;
			}
		}

		public FaceplateSystem FaceplateStyle
		{
			get
			{
				// Stays at the enum default when the first device has no faceplate system info.
				FaceplateSystem result = default(FaceplateSystem);
				if (base.DeviceModelViewCollection.Count > 0 && base.DeviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo != null && base.DeviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo != null)
				{
					result = base.DeviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem;
				}
				// An Unknown colour finish overrides the device-based value with the faceplate
				// system taken from the colour group.
				if (ColorFinish == ColorFinish.Unknown)
				{
					result = FaceplateSystemInfoFromColorGroup.FaceplateSystem;
				}
				return result;
			}
			set
			{
				foreach (DeviceModelViewBase deviceModelView in base.DeviceModelViewCollection)
				{
					// Only devices that have faceplate info, use a different system than the
					// requested one, and have a style counterpart are changed. All others are left
					// as they are.
					if (deviceModelView is ControlStationDeviceModelView controlStationDeviceModelView && controlStationDeviceModelView.ModelInfo.ControlStationDeviceInfo != null && controlStationDeviceModelView.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo != null && controlStationDeviceModelView.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem != value && controlStationDeviceModelView.ModelInfo.ControlStationDeviceInfo.FaceplateStyleCounterPartInfo != null)
					{
						controlStationDeviceModelView.ChangeFaceplateStyle(value);
						UpdateModelCollection(controlStationDeviceModelView);
					}
				}
			}
		}

		public List<OpeningType> ButtonKitStyles => ControlStation.ButtonKitStyles;

		public bool HasTranslucentCover
		{
			get
			{
				return ControlStation.HasTranslucentCover;
			}
			set
			{
				ControlStation.HasTranslucentCover = value;
			}
		}

		public int ShadeGroupCount
		{
			get
			{
				return ControlStation.ShadeGroupCount;
			}
			// Writing the count changes each device's model number, so each device view raises
			// BelridorModelNumber. RemoveAndResetGroups then rebuilds the button groups, because
			// AddButtonGroupForDeviceModelView decides how many shade groups to include from
			// ShadeGroupCount.
			set
			{
				ControlStation.ShadeGroupCount = value;
				foreach (DeviceModelViewBase deviceModelView in base.DeviceModelViewCollection)
				{
					deviceModelView.OnPropertyChanged("BelridorModelNumber");
				}
				RemoveAndResetGroups();
				OnPropertyChanged("ShadeGroupCount");
			}
		}

		public string BoxNumber
		{
			get
			{
				return ControlStation.BoxNumber;
			}
			set
			{
				// The value is trimmed before it is stored, so " 12 " is saved as "12". A null
				// value is not accepted because Trim is called on it.
				ControlStation.BoxNumber = value.Trim();
			}
		}

		public bool HasBoxNumber => ControlStation.ShouldAddInInstallationReport();

		public uint BoxSize => ControlStation.BoxSize;

		public ObservableCollection<ZoneControlUIPlaceHolder> AllDevicesZoneControlUIPlaceHolderCollection
		{
			get
			{
				if (allDevicesZoneControlUIPlaceHolderCollection == null)
				{
					allDevicesZoneControlUIPlaceHolderCollection = new ObservableCollection<ZoneControlUIPlaceHolder>();
				}
				return allDevicesZoneControlUIPlaceHolderCollection;
			}
		}

		/// <summary>
		/// Only buttons on devices of the homeowner control-station class are truncated. Other
		/// devices are skipped.
		/// </summary>
		public void TruncateEngravingText()
		{
			foreach (ControlStationDevice observableControlStationDevice in ControlStation.ObservableControlStationDevices)
			{
				if (observableControlStationDevice.DeviceClassType != DeviceClass.HomeownerControlStationDevice)
				{
					continue;
				}
				foreach (KeypadButton observableButton in observableControlStationDevice.ObservableButtons)
				{
					observableButton.TruncateButtonEngravingText();
				}
			}
		}

		public bool CanOrderFaceplate => ControlStation.CanOrderFaceplate;

		public ObservableCollection<EngravingButtonKitHelper> AllEngravableButtonKitCollection
		{
			// The list is built from the devices only when the field is null. After that it is
			// kept in step by UpdateEngravableButtonKitCollection and
			// RefreshAllEngravableButtonKitCollection instead of being rebuilt.
			get
			{
				if (allEngravableButtonKitCollection == null)
				{
					allEngravableButtonKitCollection = new ObservableCollection<EngravingButtonKitHelper>();
					foreach (DeviceModelViewBase deviceModelView in base.DeviceModelViewCollection)
					{
						if (deviceModelView is ControlStationDeviceModelView controlStationDeviceModelView)
						{
							foreach (EngravingButtonKitHelper allEngravableButtonKit in controlStationDeviceModelView.AllEngravableButtonKitCollection)
							{
								allEngravableButtonKitCollection.Add(allEngravableButtonKit);
							}
						}
					}
				}
				return allEngravableButtonKitCollection;
			}
		}

		/// <summary>
		/// Counts the ordered kits that can redeem credits, using the same filter as
		/// OrderedButtonKits.
		/// </summary>
		public int CreditsRedeemedOnEngravingButtonKits => OrderedButtonKits.Where((EngravingButtonKitHelper p) => p.CanRedeemCredits).Count();

		public int NumberOfOrderedButtonKits => OrderedButtonKits.Count();

		/// <summary>
		/// The hide condition reduces to this: a kit counts when hiding is off, or when its parent
		/// station is shown in the engraving view. It must also be valid and ordered for engraving.
		/// </summary>
		private IEnumerable<EngravingButtonKitHelper> OrderedButtonKits => AllEngravableButtonKitCollection.Where((EngravingButtonKitHelper p) => (!p.HideDeviceLocationsWithoutEngraving || (p.HideDeviceLocationsWithoutEngraving && p.IsParentControlStationShownToEngravingView)) && p.IsValid && p.IsOrderedForEngraving);

		/// <summary>
		/// Uses the same visibility and validity filter as OrderedButtonKits but ignores whether a
		/// kit is ordered. This count therefore always equals or exceeds NumberOfOrderedButtonKits.
		/// </summary>
		public int NumberOfEngravableButtonKits => AllEngravableButtonKitCollection.Where((EngravingButtonKitHelper p) => (!p.HideDeviceLocationsWithoutEngraving || (p.HideDeviceLocationsWithoutEngraving && p.IsParentControlStationShownToEngravingView)) && p.IsValid).Count();

		public bool IsSupportedForEngravingView
		{
			get
			{
				// Requires at least one device, no inline sensor devices, a positive
				// ShowDeviceInEngravingView, and a first device that supports table-top engraving.
				// A first device that is a homeowner keypad still excludes the station.
				if (DeviceModelViewCollection != null && DeviceModelViewCollection.Count > 0 && DeviceModelViewCollection.Where((DeviceModelViewBase CS) => CS.DeviceClassType == DeviceClass.InlineSensor).Count() == 0 && ShowDeviceInEngravingView() && DeviceModelViewCollection[0].ModelInfo.IsShadeTableTopSupportEngraving)
				{
					return !DeviceModelViewCollection[0].IsHomeownerKeypad;
				}
				return false;
			}
		}

		/// <summary>
		/// A station is a candidate when some device can be ordered for engraving or the station is
		/// in the engraving report. When the project hides locations without engraving, the station
		/// must also carry user or faceplate engraving. For example, an orderable station with no
		/// engraving is hidden once that option is on.
		/// </summary>
		private bool ShowDeviceInEngravingView()
		{
			bool showDevice = DeviceModelViewCollection.Any((DeviceModelViewBase device) => device.CanDeviceBeOrderedForEngraving) || IsSupportedInEngravingReport;
			if (showDevice && HideDeviceLocationsWithoutEngraving)
			{
				showDevice = IsUserEngraved || IsFaceplateEngraved;
			}
			return showDevice;
		}

		public ObservableCollection<SensorConnectionModelViewBase> AllContactClosureInputSensorConnectionCollection
		{
			get
			{
				if (allContactClosureInputSensorConnectionCollection == null)
				{
					allContactClosureInputSensorConnectionCollection = new ObservableCollection<SensorConnectionModelViewBase>();
					foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
					{
						foreach (SensorConnectionModelViewBase sensorConnectionModelView in deviceModelView.SensorConnectionModelViewCollection)
						{
							if (sensorConnectionModelView is ContactClosureInputSensorConnectionModelView)
							{
								allContactClosureInputSensorConnectionCollection.Add(sensorConnectionModelView);
							}
						}
					}
				}
				return allContactClosureInputSensorConnectionCollection;
			}
		}

		public ObservableCollection<DeviceModelViewBase> FilteredAllRemoteMaestroDevicesCollection
		{
			get
			{
				if (filteredAllRemoteMaestroDevicesCollection == null)
				{
					// Keeps only control-station device views whose device info is present and
					// whose type is a remote dimmer or switch.
					filteredAllRemoteMaestroDevicesCollection = new ObservableCollection<DeviceModelViewBase>(DeviceModelViewCollection.Where((DeviceModelViewBase device) => device is ControlStationDeviceModelView controlStationDeviceModelView && controlStationDeviceModelView.ControlStationDeviceInfo != null && controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDimmerOrSwitch()));
				}
				return filteredAllRemoteMaestroDevicesCollection;
			}
		}

		public override IEnumerable<IPoEPortConnectableModelView> PoEConnectableModelViews => DeviceModelViewCollection.OfType<IPoEPortConnectableModelView>();

		/// <summary>
		/// Counts devices whose types have no input tab of their own. GetAccessors checks whether
		/// Count is greater than this to learn whether at least one device does have one. For
		/// example, three devices with two of these types give 3 &gt; 2, so that branch adds the
		/// input-related tabs.
		/// </summary>
		public int DeviceNotHavingInputTabCount => deviceModelViewCollection.Where((DeviceModelViewBase device) => (device.ControlStationDeviceInfo != null && (device.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button() || device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroOccVacDimmerSwitch() || device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsDivaNovaDimmerSwitch() || device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteMaestro())) || device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DaliDimmerInterface_Switch || device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.TaskTunableCommercialWallDimmer).Count();

		public int CustomSortOrder
		{
			get
			{
				return ControlStation.CustomSortOrder;
			}
			internal set
			{
				// The domain object is written only when the value actually changes.
				if (ControlStation.CustomSortOrder != value)
				{
					ControlStation.CustomSortOrder = value;
				}
			}
		}

		public override IList<InputOutputAccessor> Accessors
		{
			get
			{
				// Built on first read. The collection-changed handler also rebuilds the list after
				// every device change.
				if (accessors == null)
				{
					CreateAccessors();
				}
				return accessors;
			}
		}

		public object SelectedAccessor
		{
			get
			{
				return selectedAccessor;
			}
			set
			{
				// Accepts either an accessor or an option type. An option type is resolved to the
				// first accessor of that type, and to null if none matches. Any other value leaves
				// the selection unchanged, but the change notification is raised in every case.
				if (value is InputOutputAccessor)
				{
					selectedAccessor = value as InputOutputAccessor;
				}
				else if (value is InputOutputOptionType)
				{
					InputOutputOptionType ioOption = (InputOutputOptionType)value;
					if (Accessors != null && Accessors.Count > 0)
					{
						selectedAccessor = Accessors.FirstOrDefault((InputOutputAccessor accesor) => accesor.Type.Equals(ioOption));
					}
				}
				OnPropertyChanged("SelectedAccessor");
			}
		}

		/// <summary>
		/// True when any placeholder's zone control has an assigned zone with an LED or auto-detect
		/// load type. Placeholders without a zone control are ignored.
		/// </summary>
		public override bool DoesAutoDetectOrLEDLoadTypeExist => AllDevicesZoneControlUIPlaceHolderCollection.Any((ZoneControlUIPlaceHolder zoneControlUIPlaceHolder) => zoneControlUIPlaceHolder.ZoneControlUIModelView != null && zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null && zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone.LoadType.IsLEDOrAutoDetectLoadType());

		public object SelectedInputOutputOption
		{
			get
			{
				return selectedInputOutputOption;
			}
			set
			{
				// Only stored. No change notification is raised.
				if (selectedInputOutputOption != value)
				{
					selectedInputOutputOption = value;
				}
			}
		}

		public EngravingStyleModelView FaceplateEngravingStyleModelView { get; private set; }

		public bool UsePicoPedestal
		{
			get
			{
				return ControlStation.UsePicoPedestal;
			}
			// The pedestal choice changes the faceplate model, so FaceplateModelInfo is raised
			// after the write. UsePicoCordMount does the same.
			set
			{
				ControlStation.UsePicoPedestal = value;
				OnPropertyChanged("FaceplateModelInfo");
			}
		}

		public bool UsePicoCordMount
		{
			get
			{
				return ControlStation.UsePicoCordMount;
			}
			set
			{
				ControlStation.UsePicoCordMount = value;
				OnPropertyChanged("FaceplateModelInfo");
			}
		}

		public EngravingPositionModelViewCollection EngravingPositionModelViewCollection
		{
			get
			{
				// Stays null while there is no domain object. Once built, it is reused until the
				// style setter clears it.
				if (engravingPositionModelViewCollection == null && ControlStation != null)
				{
					engravingPositionModelViewCollection = new EngravingPositionModelViewCollection(ControlStation.ObservableEngravingPositions, this);
				}
				return engravingPositionModelViewCollection;
			}
		}

		public IDictionary<uint, EngravingData> FaceplateEngravingsData
		{
			get
			{
				// One entry per station engraving position, keyed by its position-independent slot
				// number. If two positions share a key, the later one replaces the earlier.
				if (faceplateEngravingsData == null)
				{
					faceplateEngravingsData = new Dictionary<uint, EngravingData>();
					foreach (EngravingPositionModelView engravingPositionModelView in EngravingPositionModelViewCollection)
					{
						EngravingData engravingData = new EngravingData(engravingPositionModelView);
						faceplateEngravingsData[engravingPositionModelView.PositionIndependentEngravingSlotNumber] = engravingData;
					}
				}
				return faceplateEngravingsData;
			}
			// Assigning null makes the next read rebuild the dictionary. The notification is
			// raised only when the reference changes.
			internal set
			{
				if (faceplateEngravingsData != value)
				{
					faceplateEngravingsData = value;
					OnPropertyChanged("FaceplateEngravingsData");
				}
			}
		}

		public bool PicoAdapterKitRequired
		{
			get
			{
				return ControlStation.PicoAdapterKitRequired;
			}
			set
			{
				ControlStation.PicoAdapterKitRequired = value;
			}
		}

		public bool IsFreeStandingPico
		{
			get
			{
				// True only for the four listed faceplate systems, only when no pedestal is used,
				// and only when faceplate system info exists.
				if (FaceplateSystemInfo != null && (FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.EncorePico || FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.GrafikEyeQS || FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSNWSingleGangPicoEntryDoorway || FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSNWMultiGangPicoEntryDoorway) && !UsePicoPedestal)
				{
					return true;
				}
				return false;
			}
		}

		public IDictionary<uint, EngravingData> FaceplateEngravings
		{
			get
			{
				// Collects every device's engraving positions into one dictionary keyed by
				// EngravingSlotNumber. When two devices use the same slot number, the later
				// device's entry wins. Each child is treated as a ControlStationDeviceModelView.
				if (faceplateEngravings == null)
				{
					faceplateEngravings = new Dictionary<uint, EngravingData>();
					foreach (DeviceModelViewBase deviceModelView in base.DeviceModelViewCollection)
					{
						foreach (EngravingPositionModelView engravingPositionModelView in (deviceModelView as ControlStationDeviceModelView).EngravingPositionModelViewCollection)
						{
							EngravingData engravingData = new EngravingData(engravingPositionModelView);
							faceplateEngravings[engravingPositionModelView.EngravingSlotNumber] = engravingData;
						}
					}
				}
				return faceplateEngravings;
			}
			internal set
			{
				if (faceplateEngravings != value)
				{
					faceplateEngravings = value;
					OnPropertyChanged("FaceplateEngravings");
				}
			}
		}

		public bool IsEngraved => ControlStation.IsEngraved;

		public bool IsUserEngraved => ControlStation.IsUserEngraved;

		public bool IsFaceplateEngraved => ControlStation.IsFaceplateEngraved;

		public bool IsFaceplateOrdered
		{
			get
			{
				return ControlStation.IsFaceplateOrdered;
			}
			set
			{
				ControlStation.IsFaceplateOrdered = value;
			}
		}

		public bool IsFaceplateOrderedForEngraving
		{
			get
			{
				return ControlStation.IsFaceplateOrderedForEngraving;
			}
			set
			{
				ControlStation.IsFaceplateOrderedForEngraving = value;
			}
		}

		public bool IsFaceplateIncludedWithBaseKit => ControlStation.IsFaceplateIncludedWithBaseKit;

		public bool IsSupportedInEngravingReport => ControlStation.IsSupportedInEngravingReport;

		public bool IsFaceplateEngravingSupported => ControlStation.IsFaceplateEngravingSupported;

		public bool IsControlStationShownInEngravingView { get; set; }

		public bool IsChildDevicesEngravedCompletely => ControlStation.IsChildDevicesEngravedCompletely;

		public bool IsFaceplateEngravedCompletely => ControlStation.IsFaceplateEngravedCompletely;

		/// <summary>
		/// Hybrid keypads are left out here because their spelling errors are counted as faceplate
		/// engraving errors in HasFaceplateEngravingSpellErrors.
		/// </summary>
		public bool HasSpellErrors => DeviceModelViewCollection.Any((DeviceModelViewBase childDevice) => !childDevice.IsGrafikTHybridKeypad && (childDevice as ControlStationDeviceModelView).HasSpellErrors);

		public bool HasFaceplateEngravingSpellErrors
		{
			get
			{
				// Reads the field, not the property, so the dictionary is never built here. If it
				// has not been built yet, only hybrid keypad errors count.
				if (IsSupportedInEngravingReport && faceplateEngravingsData != null && faceplateEngravingsData.Values.Any((EngravingData engravingData) => engravingData.SpellingErrorCount > 0))
				{
					return true;
				}
				return DeviceModelViewCollection.Any((DeviceModelViewBase childDevice) => childDevice.IsGrafikTHybridKeypad && (childDevice as ControlStationDeviceModelView).HasSpellErrors);
			}
		}

		public bool HasSpellErrorsORMissingCompleteEngraving
		{
			get
			{
				// Engraving that is not yet complete counts the same as a spelling error, so only
				// complete engraving can return false.
				if (IsChildDevicesEngravedCompletely)
				{
					return HasSpellErrors;
				}
				return true;
			}
		}

		public bool HasSpellErrorsORMissingCompleteFaceplateEngraving
		{
			get
			{
				// Stations not in the engraving report never report faceplate problems. Those that
				// are report either incomplete engraving or faceplate spelling errors.
				if (IsSupportedInEngravingReport)
				{
					if (IsFaceplateEngravedCompletely)
					{
						return HasFaceplateEngravingSpellErrors;
					}
					return true;
				}
				return false;
			}
		}

		public bool IsSingleChildDeviceEngravable
		{
			get
			{
				bool result = false;
				// The station must be shown in the engraving view and must either be able to order
				// a faceplate or have engravable kits. It then qualifies through the engraving
				// report or through any device that can be ordered for engraving.
				if (IsControlStationShownInEngravingView && (CanOrderFaceplate || NumberOfEngravableButtonKits > 0))
				{
					result = IsSupportedInEngravingReport;
					if (!result)
					{
						foreach (ControlStationDeviceModelView deviceModelView in base.DeviceModelViewCollection)
						{
							if (deviceModelView.CanDeviceBeOrderedForEngraving)
							{
								result = true;
								break;
							}
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Two or more devices count as ganged.
		/// </summary>
		public bool IsGanged => base.DeviceModelViewCollection.Count > 1;

		public string BelridorModelNumberForGrafikEyeFamilyIrrespectiveOfColorAndEngraving => ControlStation.FetchBelridorModelNumber();

		public bool HasDMXDevice => ControlStation.GetFirstControlStationDeviceOfType(ControlStationDeviceType.DMXInterface_Slider) != null;

		public bool HideDeviceLocationsWithoutEngraving => ProjectModelView.GetInstance.HideDeviceLocationsWithoutEngraving;

		public bool IsPowerPackRequiredForDivaDimmer
		{
			get
			{
				return base.DeviceModelViewCollection.Any((DeviceModelViewBase deviceMV) => deviceMV.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DivaDimmerWithMaestroPowerPack);
			}
		}

		public bool IsWarningMessageRequiredForDimmer
		{
			get
			{
				IList<DeviceModelViewBase> list = null;
				if (base.DeviceModelViewCollection.Count > 0)
				{
					// Warns when a colour-change-kit device drives a 0-10 V load on its first zone
					// control and its first switch leg has more than 25 fixtures. For example, 26
					// fixtures warn and 25 do not. This reads index 0 of both the zone and
					// switch-leg controller collections.
					list = (from csd in base.DeviceModelViewCollection
						where csd.ModelInfo.ModelAppearance is ModelAppearanceType.MaestroColorChangeKits && csd.ZoneControlUIModelViewCollection[0].AssignedZone != null && csd.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType.IsZeroToTenVoltLoad() && csd.SwitchLegControllerModelViewCollection.Count > 0 && csd.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.TotalFixtureQuantity > 25
						select csd).ToList();
				}
				if (list != null)
				{
					return list.Count > 0;
				}
				return false;
			}
		}

		public bool IsWarningMessageRequiredForDivaDimmer
		{
			get
			{
				IList<DeviceModelViewBase> list = null;
				if (base.DeviceModelViewCollection.Count > 0)
				{
					// Same pattern for the plain Diva dimmer type with the limit of 25, but any
					// load type counts and the switch leg is checked for null.
					list = (from csd in base.DeviceModelViewCollection
						where csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DivaDimmer && csd.ZoneControlUIModelViewCollection[0].AssignedZone != null && csd.SwitchLegControllerModelViewCollection.Count > 0 && csd.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg != null && csd.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.TotalFixtureQuantity > 25
						select csd).ToList();
				}
				if (list != null)
				{
					return list.Count > 0;
				}
				return false;
			}
		}

		public bool IsWarningMessageRequiredForDivaDimmerWithPowerPack
		{
			get
			{
				IList<DeviceModelViewBase> list = null;
				if (base.DeviceModelViewCollection.Count > 0)
				{
					// The Diva dimmer with a power pack uses a lower limit of 15 fixtures. For
					// example, 16 fixtures warn.
					list = (from csd in base.DeviceModelViewCollection
						where csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DivaDimmerWithMaestroPowerPack && csd.ZoneControlUIModelViewCollection[0].AssignedZone != null && csd.SwitchLegControllerModelViewCollection.Count > 0 && csd.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg != null && csd.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.TotalFixtureQuantity > 15
						select csd).ToList();
				}
				if (list != null)
				{
					return list.Count > 0;
				}
				return false;
			}
		}

		public bool IsWarningMessageRequiredForGrafikTDimmer
		{
			get
			{
				IList<DeviceModelViewBase> list = null;
				if (base.DeviceModelViewCollection.Count > 0)
				{
					// Any device of the industrial dimmer interface class triggers this warning,
					// whatever its load.
					list = (from csd in base.DeviceModelViewCollection
						where csd.DeviceClassType == DeviceClass.IndustrialGrafikTDimmerInterface
						select csd).ToList();
				}
				if (list != null)
				{
					return list.Count > 0;
				}
				return false;
			}
		}

		public bool HasGrafikT => base.DeviceModelViewCollection.Any((DeviceModelViewBase csd) => csd.DeviceClassType.IsGrafikTDevice());

		/// <summary>
		/// True as soon as any device's class is in the list checked by
		/// CheckIfSatinColorsAreNoLongerSupported.
		/// </summary>
		public bool DoesDeviceNoLongerSupportSatinColors => base.DeviceModelViewCollection.Any((DeviceModelViewBase device) => CheckIfSatinColorsAreNoLongerSupported(device.DeviceClassType));

		public bool IsQSG => DeviceModelViewCollection.Any((DeviceModelViewBase device) => device.DeviceClassType.IsDeviceClassForQSG());

		public bool IsVoiceCommandKeypad => ControlStation.IsVoiceCommandKeypad;

		/// <summary>
		/// Returns the processor of the first device that has one, or null if none does.
		/// </summary>
		public ProcessorModelView ControllingProcessor => base.DeviceModelViewCollection.FirstOrDefault((DeviceModelViewBase device) => ((ControlStationDeviceModelView)device).ControllingProcessor != null)?.ControllingProcessor;

		public override bool ShowTouchScreenWarning
		{
			get
			{
				bool result = false;
				// Shown only when the feature flag is on and some touch-screen device has no
				// processor system assigned.
				if (FeatureFlagType.TSAgent.IsFeatureFlagEnabled() && ControlStation.ObservableControlStationDevices.Any((ControlStationDevice device) => device.IsTouchScreenDevice && device.ProcessorSystemAssignedTo == null))
				{
					result = true;
				}
				return result;
			}
		}

		/// <summary>
		/// Reads device 0 directly, so the station must have at least one device.
		/// </summary>
		public bool IsNarrowFaceplateModel => ((ControlStationDeviceModelView)deviceModelViewCollection[0]).IsNarrowFaceplateModel;

		protected override void InitializeMyself(DomainObjectBase domainObject)
		{
			// The base call runs first so that the domain object is attached before the faceplate
			// engraving style is read. Without a style, FaceplateEngravingStyleModelView stays
			// null.
			base.InitializeMyself(domainObject);
			if (ControlStation.FaceplateEngravingStyle != null)
			{
				FaceplateEngravingStyleModelView = ModelViewCache.GetModelView<EngravingStyleModelView>(ControlStation.FaceplateEngravingStyle);
			}
		}

		/// <summary>
		/// Raises the view flags first, then recomputes the domain's engraved and
		/// faceplate-engraved states, and then refreshes the spelling error properties of the
		/// station and its area.
		/// </summary>
		public void RefreshEngravableChildDevice()
		{
			OnPropertyChanged("IsSingleChildDeviceEngravable");
			OnPropertyChanged("CanOrderFaceplate");
			OnPropertyChanged("IsSupportedInEngravingReport");
			ControlStation.ReCalculateChildDevicesEngravedState();
			ControlStation.ReCalculateChildDevicesFaceplateEngravedState();
			UpdateSpellErrorsProperties();
		}

		public override DeviceModelViewBase AddNewDevice(ModelInfo.ModelInfo modelInfo, int index)
		{
			// The child view collection is loaded first so that the view for the newly added
			// domain device can be looked up afterwards. An index of -1 appends the device at the
			// end.
			LoadDeviceModelViewCollection();
			DomainDeviceBase domainDeviceBase = ((index != -1) ? ControlStation.AddNewControlStationDevice(index, modelInfo) : ControlStation.AddNewControlStationDevice(modelInfo));
			return deviceModelViewCollection.GetModelView(domainDeviceBase);
		}

		/// <summary>
		/// Adds the device in predictive mode and returns nothing. As in AddNewDevice, an index of
		/// -1 appends.
		/// </summary>
		public override void AddNewDeviceInPredictiveMode(ModelInfo.ModelInfo modelInfo, int index)
		{
			LoadDeviceModelViewCollection();
			if (index == -1)
			{
				ControlStation.AddNewControlStationDeviceInPredictiveMode(modelInfo);
			}
			else
			{
				ControlStation.AddNewControlStationDeviceInPredictiveMode(index, modelInfo);
			}
		}

		public override DeviceModelViewBase AddNewDevice(ModelInfo.ModelInfo modelInfo)
		{
			// Places the new device right after the last device with the same single-gang flag, or
			// at the end if none matches. For example, with [single, single, multi], a new single
			// goes to index 2 and a new multi to index 3.
			bool isSingleGangDevice = modelInfo.ControlStationDeviceInfo.IsSingleGangDevice;
			List<DeviceModelViewBase> list = base.DeviceModelViewCollection.Where((DeviceModelViewBase csd) => csd.ControlStationDeviceInfo.IsSingleGangDevice == isSingleGangDevice).ToList();
			int index = ((list.Count != 0) ? (deviceModelViewCollection.IndexOf(list.Last()) + 1) : base.DeviceModelViewCollection.Count());
			return AddNewDevice(modelInfo, index);
		}

		public override DeviceModelViewBase MoveDevice(DeviceModelViewBase deviceModelView)
		{
			// The domain object performs the move. The view is then looked up in the collection so
			// the caller gets the instance currently held there.
			ControlStation.MoveControlStationDevice((ControlStationDevice)deviceModelView.Device);
			return deviceModelViewCollection.FindModelView(deviceModelView);
		}

		public override DeviceModelViewBase MoveDevice(int index, DeviceModelViewBase deviceModelView)
		{
			ControlStation.MoveControlStationDevice(index, (ControlStationDevice)deviceModelView.Device);
			return deviceModelViewCollection.FindModelView(deviceModelView);
		}

		public override DeviceModelViewBase MoveDevice(DeviceModelViewBase childToMove, DeviceModelViewBase sibling, bool moveBefore)
		{
			ControlStation.MoveControlStationDevice((ControlStationDevice)childToMove.Device, (ControlStationDevice)sibling.Device, moveBefore);
			return deviceModelViewCollection.FindModelView(childToMove);
		}

		protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Each handled property triggers its own follow-up. The base handler always runs last,
			// whichever branch was taken.
			if (e.PropertyName == "FaceplateEngravingTextColor")
			{
				foreach (DeviceModelViewBase deviceModelView in base.DeviceModelViewCollection)
				{
					deviceModelView.OnPropertyChanged(e.PropertyName);
				}
			}
			else if (e.PropertyName == "IsChildDevicesEngravedCompletely")
			{
				// The area rechecks whether all its devices are fully engraved before this station
				// raises its own spelling properties.
				base.AreaModelView.UpdateIfAllDevicesAreCompletelyEngraved();
				OnPropertyChanged("HasSpellErrors");
				OnPropertyChanged("HasSpellErrorsORMissingCompleteEngraving");
			}
			else if (e.PropertyName == "IsFaceplateEngravedCompletely")
			{
				base.AreaModelView.UpdateIfAllDevicesAreCompletelyFaceplateEngraved();
				OnPropertyChanged("HasFaceplateEngravingSpellErrors");
				OnPropertyChanged("HasSpellErrorsORMissingCompleteFaceplateEngraving");
			}
			else if (e.PropertyName == "IsFaceplateOrderedForEngraving")
			{
				base.AreaModelView.UpdateFaceplateOrdered();
			}
			else if (e.PropertyName == "IsArchitecturalGlassColorChanged")
			{
				// A glass colour change can alter the faceplate engraving, so the cached engraving
				// text is dropped and the area is updated.
				FaceplateEngravingsData = null;
				OnPropertyChanged("HasFaceplateEngravingSpellErrors");
				OnPropertyChanged("HasSpellErrorsORMissingCompleteFaceplateEngraving");
				base.AreaModelView.UpdateIfAllDevicesAreCompletelyFaceplateEngraved();
				// Only when the station has no engravable kits does the colour decide the area
				// count. An architectural glass colour removes the devices from the area's
				// engravable device count, and any other colour adds them back.
				if (NumberOfEngravableButtonKits == 0)
				{
					if (((BelridorColors)(int)ColorInfo.Id).IsArchitecturalGlassColor())
					{
						foreach (ControlStationDeviceModelView deviceModelView in base.DeviceModelViewCollection)
						{
							AreaModelView.RemovePropertyChangeAndUpdateEngravableDeviceCount(deviceModelView);
						}
					}
					else
					{
						foreach (ControlStationDeviceModelView deviceModelView2 in base.DeviceModelViewCollection)
						{
							AreaModelView.AddPropertyChangeAndUpdateEngravableDeviceCount(deviceModelView2);
						}
					}
				}
				OnPropertyChanged("IsSingleChildDeviceEngravable");
				OnPropertyChanged("IsEngravingSupported");
				OnPropertyChanged("IsFaceplateOrderedForEngraving");
				AreaModelView.OnPropertyChanged("IsControlStationArchitecturalGlassColorChanged");
				AreaModelView.OnPropertyChanged("DescendantEngravableFaceplateCount");
				AreaModelView.OnPropertyChanged("DescendantOrderedEngravableFaceplateCount");
				AreaModelView.OnPropertyChanged("HasSpellErrorsORMissingCompleteFaceplateEngraving");
			}
			else if (e.PropertyName == "ShadeGroupCount")
			{
				ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = true;
			}
			else if (e.PropertyName == "EngravingMembers")
			{
				FaceplateEngravingsData = null;
			}
			else if (e.PropertyName == "BoxNumber" || e.PropertyName == "Name")
			{
				OnPropertyChanged("NameWithBoxNumber");
			}
			base.DomainObject_PropertyChanged(sender, e);
		}

		/// <summary>
		/// Keeps the programmable list in step with slider devices whose model changes. Deleted
		/// sliders are unsubscribed. A slider that becomes programmable is inserted at its position
		/// in the device list if that index is within range, or appended otherwise. For example,
		/// index 3 with four programmable items inserts, while index 5 appends. A slider that stops
		/// being programmable is removed.
		/// </summary>
		private void SliderControlStationDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!(sender is SliderControlStationDeviceModelView sliderControlStationDeviceModelView))
			{
				return;
			}
			if (e.PropertyName == "IsDeleted")
			{
				sliderControlStationDeviceModelView.PropertyChanged -= SliderControlStationDevice_PropertyChanged;
				return;
			}
			if (e.PropertyName != "ModelInfo")
			{
				return;
			}
			bool isInProgrammableCollection = ProgrammableDeviceModelViewCollection.Contains(sliderControlStationDeviceModelView);
			if (sliderControlStationDeviceModelView.IsProgrammableDevice && !isInProgrammableCollection)
			{
				int deviceIndex = DeviceModelViewCollection.IndexOf(sliderControlStationDeviceModelView);
				if (deviceIndex != -1 && deviceIndex < ProgrammableDeviceModelViewCollection.Count)
				{
					ProgrammableDeviceModelViewCollection.Insert(deviceIndex, sliderControlStationDeviceModelView);
				}
				else
				{
					ProgrammableDeviceModelViewCollection.Add(sliderControlStationDeviceModelView);
				}
			}
			else if (!sliderControlStationDeviceModelView.IsProgrammableDevice && isInProgrammableCollection)
			{
				ProgrammableDeviceModelViewCollection.Remove(sliderControlStationDeviceModelView);
			}
		}

		public override string ToString()
		{
			return "ControlStationMV: " + Name;
		}

		public bool IsEngravingOrderable()
		{
			return ControlStation.IsEngravingOrderable();
		}

		private static bool CheckIfSatinColorsAreNoLongerSupported(DeviceClass deviceClass)
		{
			// Returns true for the listed device classes and false for every other class.
			switch (deviceClass)
			{
			case DeviceClass.IntegratorWallStation:
			case DeviceClass.IndustrialGrafikTDimmerInterface:
			case DeviceClass.VariableFrequencyDriveInterface:
			case DeviceClass.Ray6Interface:
			case DeviceClass.GrafikTDimmer:
			case DeviceClass.GrafikTSwitch:
			case DeviceClass.GrafikTHybridKeypad:
			case DeviceClass.GrafikTFanController:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Only the first new or old item of the change is handled, so each Add or Remove event is
		/// expected to carry a single device.
		/// </summary>
		private void UpdateEngravableButtonKitCollection(NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
			case NotifyCollectionChangedAction.Add:
			{
				ControlStationDeviceModelView deviceModelViewBase = (ControlStationDeviceModelView)e.NewItems[0];
				RefreshAllEngravableButtonKitCollection(deviceModelViewBase);
				break;
			}
			case NotifyCollectionChangedAction.Remove:
			{
				ControlStationDeviceModelView controlStationDeviceModelView = (ControlStationDeviceModelView)e.OldItems[0];
				foreach (EngravingButtonKitHelper allEngravableButtonKit in controlStationDeviceModelView.AllEngravableButtonKitCollection)
				{
					AllEngravableButtonKitCollection.Remove(allEngravableButtonKit);
				}
				// The area is looked up through the ancestors with an as cast. The notifications
				// below assume the station sits under an area.
				AreaModelView areaModelView = GetAncestorObject(ObjectType.Area) as AreaModelView;
				OnPropertyChanged("NumberOfEngravableButtonKits");
				OnPropertyChanged("NumberOfOrderedButtonKits");
				areaModelView.OnPropertyChanged("DescendantEngravableButtonKitCount");
				areaModelView.OnPropertyChanged("DescendantOrderedEngravableButtonKitCount");
				areaModelView.UpdateButtonKitsOrdered();
				break;
			}
			}
		}

		/// <summary>
		/// Adds the device's kits that are not already in the flat list, so repeated calls never
		/// duplicate a kit. It then refreshes the station and area kit counts and the area's
		/// ordered state.
		/// </summary>
		private void RefreshAllEngravableButtonKitCollection(ControlStationDeviceModelView deviceModelViewBase)
		{
			foreach (EngravingButtonKitHelper allEngravableButtonKit in deviceModelViewBase.AllEngravableButtonKitCollection)
			{
				if (!AllEngravableButtonKitCollection.Contains(allEngravableButtonKit))
				{
					AllEngravableButtonKitCollection.Add(allEngravableButtonKit);
				}
			}
			AreaModelView areaModelView = GetAncestorObject(ObjectType.Area) as AreaModelView;
			OnPropertyChanged("NumberOfEngravableButtonKits");
			OnPropertyChanged("NumberOfOrderedButtonKits");
			areaModelView.OnPropertyChanged("DescendantEngravableButtonKitCount");
			areaModelView.OnPropertyChanged("DescendantOrderedEngravableButtonKitCount");
			areaModelView.UpdateButtonKitsOrdered();
		}

		internal void ReloadAllEngravableButtonKitCollection(ControlStationDeviceModelView deviceModelViewBase)
		{
			// Clearing the field makes the AllEngravableButtonKitCollection read inside Refresh
			// rebuild the list from every device. The Contains check then skips the kits that are
			// already there.
			allEngravableButtonKitCollection = null;
			RefreshAllEngravableButtonKitCollection(deviceModelViewBase);
			OnPropertyChanged("AllEngravableButtonKitCollection");
		}

		/// <summary>
		/// Runs on every change to the child device list. Notifications come first, then the
		/// derived collections are rebuilt. The sensor update resets the remote dimmer cache before
		/// CreateAccessors reads it, so the new tabs see the current devices. The engraving caches
		/// are cleared last so the next read rebuilds them.
		/// </summary>
		private void ControlstationModelView_DeviceModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("DeratingMessagesCount");
			OnPropertyChanged("IsControlStationHavingCustomKeypad");
			OnPropertyChanged("IsSingleChildDeviceEngravable");
			OnPropertyChanged("ControlStationDevicesCount");
			OnPropertyChanged("IsAssignable");
			OnPropertyChanged("AssignedTo");
			OnPropertyChanged("IsWarningMessageRequiredForDimmer");
			OnPropertyChanged("IsPowerPackRequiredForDivaDimmer");
			OnPropertyChanged("IsWarningMessageRequiredForDivaDimmer");
			OnPropertyChanged("IsWarningMessageRequiredForDivaDimmerWithPowerPack");
			OnPropertyChanged("IsWarningMessageRequiredForGrafikTDimmer");
			OnPropertyChanged("FaceplateModelInfo");
			OnPropertyChanged("HasGrafikT");
			OnPropertyChanged("IsFaceplateIncludedWithBaseKit");
			UpdateButtonGroups(e);
			UpdateAllDevicesZoneControlUIPlaceHolderCollection();
			UpdateAllDevicesSensorConnectionModelViewCollection();
			bool devicesChanged = false;
			switch (e.Action)
			{
			case NotifyCollectionChangedAction.Add:
			{
				// After an Add there is at least one device, so index 0 is safe to read.
				if (deviceModelViewCollection[0].IsProgrammableForSensorMode)
				{
					AreaModelView.FireSensorModeProperties();
				}
				DeviceModelViewBase deviceModelViewBase = (DeviceModelViewBase)e.NewItems[0];
				if (deviceModelViewBase is SliderControlStationDeviceModelView)
				{
					// Slider devices are watched so their place in the programmable list follows
					// model changes. The Remove branch detaches the same handler.
					deviceModelViewBase.PropertyChanged += SliderControlStationDevice_PropertyChanged;
				}
				devicesChanged = true;
				// When a second device joins a station that has an international keypad of that
				// line, the back box option is removed from both devices.
				if (base.DeviceModelViewCollection.Count == 2 && deviceModelViewCollection.Any((DeviceModelViewBase device) => device.ModelInfo.IsPalladiomInternationalKeypad()))
				{
					foreach (DeviceModelViewBase deviceModelView in base.DeviceModelViewCollection)
					{
						(deviceModelView as ControlStationDeviceModelView).RemoveBackBoxOption();
					}
				}
				break;
			}
			case NotifyCollectionChangedAction.Remove:
			{
				DeviceModelViewBase deviceModelViewBase2 = (DeviceModelViewBase)e.OldItems[0];
				// Once no remaining device can be ordered for engraving, the faceplate order is
				// cleared as well.
				if (deviceModelViewCollection.Where((DeviceModelViewBase device) => device.CanDeviceBeOrderedForEngraving).Count() == 0 && IsFaceplateOrdered)
				{
					IsFaceplateOrdered = false;
				}
				if (deviceModelViewBase2 is SliderControlStationDeviceModelView)
				{
					deviceModelViewBase2.PropertyChanged -= SliderControlStationDevice_PropertyChanged;
				}
				devicesChanged = true;
				break;
			}
			}
			CreateAccessors();
			UpdateEngravableButtonKitCollection(e);
			DeviceModelViewCollection_CollectionChanged(sender, e);
			FaceplateEngravings = null;
			FaceplateEngravingsData = null;
			// A station holding a custom QS keypad has its custom faceplate model number cleared
			// after every device change.
			if (ControlStation.GetControlStationDevices().Any((ControlStationDevice csd) => csd.IsCustomQSKeypad))
			{
				CustomFaceplateModelNumber = string.Empty;
			}
			// Only Add and Remove refresh the engraving view. Other collection actions skip it.
			if (devicesChanged)
			{
				RefershControlStationForEngraving();
			}
		}

		public void UpdateSpellErrorsProperties()
		{
			OnPropertyChanged("HasSpellErrors");
			OnPropertyChanged("HasFaceplateEngravingSpellErrors");
			OnPropertyChanged("HasSpellErrorsORMissingCompleteEngraving");
			OnPropertyChanged("HasSpellErrorsORMissingCompleteFaceplateEngraving");
			AreaModelView.UpdateSpellErrorsProperties();
		}

		public void UpdateAllDevicesZoneControlUIPlaceHolderCollection()
		{
			// Every zone control becomes one placeholder. A device without zone controls still
			// gets a single placeholder with a null control, so every device appears in the list.
			AllDevicesZoneControlUIPlaceHolderCollection.Clear();
			foreach (DeviceModelViewBase deviceModelView in base.DeviceModelViewCollection)
			{
				if (deviceModelView.ZoneControlUIModelViewCollection == null || deviceModelView.ZoneControlUIModelViewCollection.Count == 0)
				{
					AllDevicesZoneControlUIPlaceHolderCollection.Add(new ZoneControlUIPlaceHolder(null, deviceModelView));
				}
				foreach (ZoneControlUIModelView item in deviceModelView.ZoneControlUIModelViewCollection)
				{
					AllDevicesZoneControlUIPlaceHolderCollection.Add(new ZoneControlUIPlaceHolder(item, deviceModelView));
				}
			}
			OnPropertyChanged("DoesAutoDetectOrLEDLoadTypeExist");
		}

		internal void UpdateAllDevicesSensorConnectionModelViewCollection()
		{
			AllContactClosureInputSensorConnectionCollection.Clear();
			foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
			{
				foreach (SensorConnectionModelViewBase sensorConnectionModelView in deviceModelView.SensorConnectionModelViewCollection)
				{
					if (sensorConnectionModelView is ContactClosureInputSensorConnectionModelView)
					{
						AllContactClosureInputSensorConnectionCollection.Add(sensorConnectionModelView);
					}
				}
			}
			// Setting the cache to null makes FilteredAllRemoteMaestroDevicesCollection recompute
			// from the current devices on its next read.
			filteredAllRemoteMaestroDevicesCollection = null;
		}

		protected override void CreateAccessors()
		{
			accessors = GetAccessors();
		}

		/// <summary>
		/// Builds the setup tabs. The branches test the first device's type in order and the first
		/// match wins. A fallback applies if nothing was added, and a few extra tabs are appended
		/// after that. Most branches apply only when the product is StandAlone, or a Quantum or
		/// MyRoom product whose first device is flagged as standalone. The first tab in the final
		/// list becomes the selected accessor.
		/// </summary>
		private IList<InputOutputAccessor> GetAccessors()
		{
			IList<InputOutputAccessor> list = new List<InputOutputAccessor>();
			// An empty or missing device list returns no tabs and leaves the selection untouched.
			if (!(deviceModelViewCollection?.Count > 0))
			{
				return list;
			}
			if (deviceModelViewCollection != null && deviceModelViewCollection.Count > 0)
			{
				bool isStandAloneWirelessDevice = deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneWirelessDevice();
				if ((GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS || (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.IsStandAloneDevice)) && (deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MaestroWaveDimmer || DeviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.EcosystemSensorReceptacle || deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ArchitecturalReceptacle || isStandAloneWirelessDevice))
				{
					// Standalone wireless devices get the Function tab in front of the output and
					// wireless sensor tabs.
					if (isStandAloneWirelessDevice)
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
					}
					list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
					list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
				}
				else if ((GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS || (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.IsStandAloneDevice)) && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button())
				{
					// If some device has its own input tab, both output and wireless sensors are
					// shown. If only remote dimmers or switches are present, output alone is
					// shown. Otherwise no tab is added here.
					if (DeviceModelViewCollection.Count > DeviceNotHavingInputTabCount)
					{
						list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
						list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
					}
					else if (FilteredAllRemoteMaestroDevicesCollection.Count > 0)
					{
						list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
					}
				}
				else if ((GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS || (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.IsStandAloneDevice)) && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.TaskTunableCommercialWallDimmer)
				{
					// The later dimmer branches are checked only if the first one fails, so a
					// group containing both device kinds gets the first matching set.
					if (DeviceModelViewCollection.Count > DeviceNotHavingInputTabCount && deviceModelViewCollection.Any((DeviceModelViewBase d) => d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneWirelessDevice()))
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
						list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
						list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
					}
					else if (deviceModelViewCollection.Any((DeviceModelViewBase d) => d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsNovaDimmerSwitch()))
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
						list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.Output));
					}
					else if (deviceModelViewCollection.Any((DeviceModelViewBase d) => d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button()))
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
						list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
					}
				}
				else if (((GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS || (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.IsStandAloneDevice)) && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroOccVacDimmerSwitch()) || deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsDivaDimmerSwitch() || deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DaliDimmerInterface_Switch)
				{
					// Function appears only when the first device supports function templates.
					// Wireless sensors appear only when some device has its own input tab.
					if (deviceModelViewCollection[0].IsFunctionTemplateSupported)
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
					}
					list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
					if (DeviceModelViewCollection.Count > DeviceNotHavingInputTabCount)
					{
						list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
					}
				}
				else if ((GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS || (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.IsStandAloneDevice)) && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsNovaDimmerSwitch())
				{
					if (deviceModelViewCollection[0].IsFunctionTemplateSupported)
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
					}
					list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
					// The Input tab is added only when some device has at least one sensor
					// connection.
					if (deviceModelViewCollection.Any((DeviceModelViewBase modelView) => modelView.Device.GetSensorConnections().Count() > 0))
					{
						list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
					}
				}
				else if ((GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS || (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.IsStandAloneDevice)) && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SerenaMotorizedShadeInterface)
				{
					list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.StairwellOutput));
					list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
				}
				else if ((GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS || (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.IsStandAloneDevice)) && deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteMaestro())
				{
					if (DeviceModelViewCollection.Count > DeviceNotHavingInputTabCount)
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
						list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
						list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
					}
					else if (DeviceModelViewCollection.Count > FilteredAllRemoteMaestroDevicesCollection.Count)
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
						list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
					}
					else
					{
						list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.StandaloneQSOutput));
					}
				}
				else if (deviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HWIDryContactKeypad)
				{
					if (deviceModelViewCollection[0].IsFunctionTemplateSupported)
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
					}
					list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
				}
				else if (deviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HoneywellHVACZoneInterface)
				{
					list.Add(new HoneywellHVACOutputZoneAccessor(this, InputOutputOptionType.HVACZoneOutput));
				}
				else if (deviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType.IsPalladiomThermostat())
				{
					PalladiomModbusAccessor item = new PalladiomModbusAccessor(this, InputOutputOptionType.PalladiomModbus);
					list.Add(item);
					list.Add(new HoneywellHVACOutputZoneAccessor(this, InputOutputOptionType.PalladiomHVACZoneOutput));
					// Sensor states are left out for the StandAlone product.
					if (GulliverConfiguration.Instance.ProductType != ProductType.StandaloneQS)
					{
						list.Add(new SensorStatesAccessor(this, InputOutputOptionType.SensorState));
					}
				}
				else if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumTotalConnect && deviceModelViewCollection[0].DeviceFamilyType == DeviceFamily.Serena)
				{
					if (deviceModelViewCollection[0].IsFunctionTemplateSupported)
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
					}
					list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.Output));
				}
				else
				{
					// The remaining cases are chosen by the family type of the first family
					// category of the first device.
					switch (deviceModelViewCollection[0].ModelInfo.FamilyCategoryInfoList[0].FamilyType)
					{
					case FamilyType.Sliders:
						list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.SliderOutput));
						// A slider alone shows only its output. Ganged with other devices, it also
						// gets Input. Function is added as well when a single-zone dimmer is
						// present and some device supports function templates.
						if (ControlStation != null && ControlStation.GetControlStationDevices().Count > 1)
						{
							list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
							if (deviceModelViewCollection.Any((DeviceModelViewBase x) => x.ModelInfo.FamilyCategoryInfoList.Any((FamilyCategoryInfo family) => family.FamilyType == FamilyType.SingleZoneDimmers)) && deviceModelViewCollection.Any((DeviceModelViewBase device) => device.IsFunctionTemplateSupported))
							{
								list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
							}
						}
						break;
					case FamilyType.QSWirelessReceivers:
						// This tests the bit with value 2 of the first device's SystemTypes. The
						// nested check tests the bit with value 1, and the product type decides
						// whether that input tab is labelled WiredSensors or Input.
						if ((2 & (int)deviceModelViewCollection[0].ModelInfo.SystemTypes) != 0)
						{
							list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.GrafikEyeOutput));
							if ((1 & (int)deviceModelViewCollection[0].ModelInfo.SystemTypes) != 0)
							{
								if (GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS)
								{
									list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.WiredSensors));
								}
								else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
								{
									list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
								}
							}
							if (GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS)
							{
								list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
							}
						}
						else if ((1 & (int)deviceModelViewCollection[0].ModelInfo.SystemTypes) != 0)
						{
							list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.GrafikEyeOutput));
							if ((2 & (int)deviceModelViewCollection[0].ModelInfo.SystemTypes) != 0)
							{
								list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
							}
							// Compares the raw family category and family group numbers of the
							// first family category to choose between the WiredSensors tab, the
							// Input tab or neither.
							if ((int)deviceModelViewCollection[0].ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == 180 && GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS)
							{
								list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.WiredSensors));
							}
							else if ((int)deviceModelViewCollection[0].ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType != 142)
							{
								list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
							}
						}
						// The ballast input tab is added only for StandAlone, when the bit with
						// value 1 is set, and for the model ids accepted by
						// VerifyModelNumberToDisplayBallastInputTab.
						if (GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS && (1 & (int)deviceModelViewCollection[0].ModelInfo.SystemTypes) != 0 && VerifyModelNumberToDisplayBallastInputTab(DeviceModelViewCollection[0]))
						{
							// Passes along what the first GrafikEye-type link node is assigned to,
							// or null when there is no such node.
							LinkModelView assignedLink = (from linkNode in DeviceModelViewCollection[0].LinkNodeModelViewCollection
								where linkNode.LinkType == LinkType.GrafikEye
								select linkNode.LinkAssignedTo).FirstOrDefault();
							list.Add(new BallastInputAccessor(this, InputOutputOptionType.BallastSensorInput, assignedLink));
						}
						if (GulliverConfiguration.Instance.ProductType.IsFunctionsTabSupported() && ((2 & (int)deviceModelViewCollection[0].ModelInfo.SystemTypes) != 0 || (1 & (int)deviceModelViewCollection[0].ModelInfo.SystemTypes) != 0) && deviceModelViewCollection[0].IsFunctionTemplateSupported)
						{
							list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
						}
						break;
					case FamilyType.HybridSeeTouchKeypads:
						list.Add(new ControlStationZoneControlUIAccessor(this, InputOutputOptionType.GrafikEyeOutput));
						break;
					case FamilyType.HoneywellHVAC:
						list.Add(new HoneywellHVACOutputZoneAccessor(this, InputOutputOptionType.HVACZoneOutput));
						break;
					case FamilyType.SerenaTri:
					case FamilyType.SingleZoneDimmers:
					case FamilyType.BiPinDimmers:
					case FamilyType.Caseta:
					case FamilyType.VariableSpeedFanController:
					case FamilyType.PicoRemotes:
					case FamilyType.AnalogSignalLight_DALILight:
					case FamilyType.DALI:
					case FamilyType.GrafikTMultiZoneControlUnit:
					case FamilyType.DaliDimmerInterface_Switch:
					case FamilyType.AbsoluteFuture_VariableFrequencyDrive_6_32A_Dimmer_Switch:
					case FamilyType.MaestroDimmers:
					case FamilyType.DivaDimmers:
					case FamilyType.NovaDimmers:
					case FamilyType.SunnataDimmers:
					case FamilyType.Receptacles:
					case FamilyType.PowerPack:
						list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.Output));
						if (deviceModelViewCollection.Any((DeviceModelViewBase modelView) => modelView.Device.GetSensorConnections().Count() > 0))
						{
							list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
						}
						break;
					case FamilyType.SerenaShade:
						// A momentary-switch shade device gets Function first. Output is added
						// when a single-zone dimmer or a matching dimmer switch is present, and
						// Input when any device has sensor connections.
						if (deviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.IsMomentarySwitch)
						{
							list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
							if (deviceModelViewCollection.Any((DeviceModelViewBase mv) => mv.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.SingleZoneDimmers || mv.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsNovaDimmerSwitch()))
							{
								list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.Output));
							}
							if (deviceModelViewCollection.Any((DeviceModelViewBase modelView) => modelView.Device.GetSensorConnections().Any()))
							{
								list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
							}
							break;
						}
						list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.Output));
						if (deviceModelViewCollection.Any((DeviceModelViewBase modelView) => modelView.Device.GetSensorConnections().Any()))
						{
							list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
						}
						// The masked AND checks that the default sensor type includes the
						// four-wire momentary switch flag. For example, a type containing that
						// flag and others still matches.
						if (deviceModelViewCollection.Any((DeviceModelViewBase mv) => mv.Device.GetSensorConnections().Any((SensorConnection sc) => (sc.SensorConnectionDetailInfo.DefaultSensorType & SensorTypes.MomentarySwitch) == SensorTypes.MomentarySwitch)))
						{
							list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.MomentarySwitch));
						}
						break;
					case FamilyType.SerenaMotorizedShade:
						list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.Output));
						list.Add(new SensorAccessorForDeviceSensorAssociation(this, InputOutputOptionType.WirelessSensors));
						break;
					}
				}
				// Fallback for groups that matched no branch. It is skipped when every device is
				// of a type that takes no tabs, and it needs at least one device outside the
				// excluded types.
				if (list.Count == 0 && !DoesNotSupportsInputOutputAccessors())
				{
					if (DeviceModelViewCollection.Count(delegate(DeviceModelViewBase device)
					{
						if (device.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.HWIDryContactKeypad && !device.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDevice() && device.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.HWIPalladiomCompanionKeypad)
						{
							ControlStationDeviceType controlStationDeviceType = device.ControlStationDeviceInfo.ControlStationDeviceType;
							return !controlStationDeviceType.IsThirdPartyDownStreamReceptacle();
						}
						return false;
					}) > 0)
					{
						if (deviceModelViewCollection.Any((DeviceModelViewBase device) => device.ControlStationDeviceInfo.DeviceClassType.IsPICOKeypad()) && !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && deviceModelViewCollection.Any((DeviceModelViewBase device) => device.IsFunctionTemplateSupported))
						{
							list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
						}
						list.Add(new DeviceZoneOutputAccessor(this, InputOutputOptionType.Output));
						if (deviceModelViewCollection.Any((DeviceModelViewBase modelView) => modelView.Device.GetSensorConnections().Count() > 0))
						{
							list.Add(new WiredInputSensorAccessor(this, InputOutputOptionType.Input));
						}
					}
				}
				// Appended regardless of earlier branches, so these tabs may follow ones already
				// added.
				if (deviceModelViewCollection.Any((DeviceModelViewBase device) => device.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.EnerShadeAnywhereTwoWayInterface))
				{
					if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && deviceModelViewCollection.Any((DeviceModelViewBase device) => device.IsFunctionTemplateSupported))
					{
						list.Add(new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
					}
					list.Add(new GrafikTSliderOutputAccessor(this, InputOutputOptionType.GrafikTSliderOutput));
				}
				// The remote dimmer output tab is added outside Quantum, StandAlone and MyRoom
				// products, or when a remote Darter is present, and only when remote dimmers or
				// switches exist.
				if ((!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() || deviceModelViewCollection.Any((DeviceModelViewBase device) => device.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDarter())) && FilteredAllRemoteMaestroDevicesCollection.Count > 0)
				{
					list.Add(new RemoteMaestrosZoneOutputAccessor(this, InputOutputOptionType.RemoteMaestroOutput));
				}
				if (DeviceModelViewCollection.Any((DeviceModelViewBase device) => device.IsPalladiomKeypad) && GulliverConfiguration.Instance.ProductType.IsFunctionsTabSupported())
				{
					// Inserted at position 0 so that Function becomes the first tab and therefore
					// the selected one.
					list.Insert(0, new DeviceGroupFunctionAccessor(this, InputOutputOptionType.Function));
				}
				if (list.Count > 0)
				{
					SelectedAccessor = list[0];
				}
			}
			return list;
		}

		private bool DoesNotSupportsInputOutputAccessors()
		{
			// True when every device is a dry-contact keypad, a thermostat of that line, or a
			// touch screen installed with an NCB. GetAccessors has already returned early for an
			// empty list.
			return deviceModelViewCollection.All((DeviceModelViewBase csd) => csd.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HWIDryContactKeypad || csd.ControlStationDeviceInfo.ControlStationDeviceType.IsPalladiomThermostat() || csd.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.TernaryTouchScreenInstalledWithNCB);
		}

		private static bool VerifyModelNumberToDisplayBallastInputTab(DeviceModelViewBase deviceModelViewBase)
		{
			// Returns true only for this fixed set of six model ids.
			if (deviceModelViewBase.ModelInfo.Id == 701 || deviceModelViewBase.ModelInfo.Id == 702 || deviceModelViewBase.ModelInfo.Id == 703 || deviceModelViewBase.ModelInfo.Id == 713 || deviceModelViewBase.ModelInfo.Id == 714 || deviceModelViewBase.ModelInfo.Id == 715)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces a device with one built from another model. The new device is created in a
		/// temporary station in the same area. Switch legs, zones, remote controllers, presets and
		/// preset assignments are moved across, the old device is deleted, and the new one is moved
		/// into this station. The temporary station is then deleted and the new device view is
		/// returned.
		/// </summary>
		private DeviceModelViewBase ChangeToCompatibleDevice(ModelInfo.ModelInfo newDeviceModelInfo, ControlStationDeviceModelView oldCSDModelView)
		{
			bool hasNoSwitchLegControllers = oldCSDModelView.SwitchLegControllerModelViewCollection.Count == 0;
			// The old device's Index minus one is the position used for the final move.
			int index = oldCSDModelView.Index - 1;
			ControlStationModelView controlStationModelView = oldCSDModelView.AreaModelView.AddNewControlStation();
			DeviceModelViewBase deviceModelViewBase = controlStationModelView.AddNewDevice(newDeviceModelInfo);
			if (!hasNoSwitchLegControllers)
			{
				SwitchLegControllerModelViewCollection switchLegControllerModelViewCollection = oldCSDModelView.SwitchLegControllerModelViewCollection;
				ZoneControlUIModelViewCollection zoneControlUIModelViewCollection = oldCSDModelView.ZoneControlUIModelViewCollection;
				// The old switch legs are saved before they are unassigned, so they can be
				// reattached by position to the new device's controllers.
				SwitchLegModelView[] previousSwitchLegs = new SwitchLegModelView[switchLegControllerModelViewCollection.Count];
				for (int i = 0; i < switchLegControllerModelViewCollection.Count; i++)
				{
					previousSwitchLegs[i] = switchLegControllerModelViewCollection[i].AssignedSwitchLeg;
					switchLegControllerModelViewCollection[i].UnassignSwitchLeg();
				}
				for (int zoneIndex = 0; zoneIndex < zoneControlUIModelViewCollection.Count; zoneIndex++)
				{
					zoneControlUIModelViewCollection[zoneIndex].UnassignZone(false);
				}
				SwitchLegControllerModelViewCollection switchLegControllerModelViewCollection2 = deviceModelViewBase.SwitchLegControllerModelViewCollection;
				for (int controllerIndex = 0; controllerIndex < switchLegControllerModelViewCollection2.Count; controllerIndex++)
				{
					SwitchLegControllerModelView switchLegControllerModelView = switchLegControllerModelViewCollection2[controllerIndex];
					SwitchLegModelView switchLegModelView;
					// Controllers beyond the old count get a fresh zone and switch leg with one 25
					// W lamp. For example, with one old controller and two new ones, controller 0
					// reuses the old leg and controller 1 gets a new zone.
					if (controllerIndex < previousSwitchLegs.Length)
					{
						switchLegModelView = previousSwitchLegs[controllerIndex];
					}
					else
					{
						ZoneModelView zoneModelView = deviceModelViewBase.AreaModelView.AddNewZoneModelView();
						zoneModelView.HasIntegrationId = true;
						switchLegModelView = zoneModelView.AddNewSwitchLegAndAssign();
						FixtureModelView assignedFixtureModelView = switchLegModelView.AssociatedFixtureAssignmentModelViewCollection[0].AssignedFixtureModelView;
						assignedFixtureModelView.LampQuantity = 1u;
						assignedFixtureModelView.LampWattage = 25u;
					}
					if (switchLegModelView != null)
					{
						switchLegControllerModelView.AssignSwitchLeg(switchLegModelView);
					}
					foreach (ZoneControlUIModelView item in deviceModelViewBase.ZoneControlUIModelViewCollection)
					{
						if (item.AssignedSwitchLegControllerModelView.Equals(switchLegControllerModelView))
						{
							if (switchLegControllerModelView.AssociatedZone != null)
							{
								item.AssignZone(switchLegControllerModelView.AssociatedZone);
							}
							// Advanced settings are copied only when the old zone control at the
							// same position has the same Index.
							if (controllerIndex < zoneControlUIModelViewCollection.Count && item.Index == zoneControlUIModelViewCollection[controllerIndex].Index)
							{
								item.CopyAdvancedSettings(zoneControlUIModelViewCollection[controllerIndex]);
							}
							break;
						}
					}
					// Remote controllers are moved only for controllers that existed on the old
					// device.
					if (controllerIndex >= switchLegControllerModelViewCollection.Count)
					{
						continue;
					}
					ObservableCollection<RemoteSwitchLegControllerModelView> remoteSwitchLegControllerModelViewCollection = switchLegControllerModelViewCollection[controllerIndex].RemoteSwitchLegControllerModelViewCollection;
					foreach (RemoteSwitchLegControllerModelView item2 in remoteSwitchLegControllerModelViewCollection)
					{
						SwitchLegControllerModelView switchLegControllerModelView2 = deviceModelViewBase.SwitchLegControllerModelViewCollection[0];
						// Each remote controller goes to the new device's first controller when it
						// can be assigned. Otherwise the remote device is replaced in its own
						// group by a compatible remote model and that replacement is assigned.
						if (switchLegControllerModelView2.CanAssignRemoteSwitchLegController(item2))
						{
							switchLegControllerModelView2.AssignRemoteSwitchLegController(item2);
							continue;
						}
						DeviceModelViewBase deviceModelView = item2.DeviceModelView;
						DeviceGroupModelViewBase deviceGroupModelView = deviceModelView.DeviceGroupModelView;
						int index2 = deviceGroupModelView.DeviceModelViewCollection.IndexOf(deviceModelView);
						ModelInfo.ModelInfo modelInfo = null;
						foreach (ModelInfo.ModelInfo familyCategoryModelInfo in oldCSDModelView.FamilyCategoryModelInfoList)
						{
							// A candidate needs remote controller info and at least one voltage
							// type shared with the remote device. Its remote control type must
							// also match the phase required by the load. The loop does not stop,
							// so the last match wins.
							if (familyCategoryModelInfo.RemoteSwitchLegControllerInfo != null && (int)(deviceModelView.ModelInfo.VoltageTypes & familyCategoryModelInfo.VoltageTypes) > 0)
							{
								ControlType controlTypeForGivenLoadType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(item2.SwitchLegControllerModelViewAssignedTo.LoadType);
								Belridor.Gulliver.InfoObjects.ModelInfo.AccessoryControlType remoteControlType = familyCategoryModelInfo.RemoteSwitchLegControllerInfo.RemoteControlType;
								if ((controlTypeForGivenLoadType == ControlType.ForwardPhase && remoteControlType == Belridor.Gulliver.InfoObjects.ModelInfo.AccessoryControlType.ForwardPhase) || (controlTypeForGivenLoadType == ControlType.ReversePhase && remoteControlType == Belridor.Gulliver.InfoObjects.ModelInfo.AccessoryControlType.ReversePhase))
								{
									modelInfo = familyCategoryModelInfo;
								}
							}
						}
						if (modelInfo != null)
						{
							deviceModelView.Delete();
							DeviceModelViewBase deviceModelViewBase2 = deviceGroupModelView.AddNewDevice(modelInfo, index2);
							switchLegControllerModelView2.AssignRemoteSwitchLegController(deviceModelViewBase2.RemoteSwitchLegControllerModelView);
						}
					}
				}
				// Old switch legs with no new controller lose their zones. For example, three old
				// legs and one new controller delete the zones of legs 1 and 2.
				for (int remainingIndex = switchLegControllerModelViewCollection2.Count; remainingIndex < previousSwitchLegs.Length; remainingIndex++)
				{
					previousSwitchLegs[remainingIndex].AssociatedZone.Delete();
				}
			}
			deviceModelViewBase.CopyPresetsFromDeviceModelView(oldCSDModelView);
			if (deviceModelViewBase.IsProgrammableDevice && deviceModelViewBase.KeypadButtonModelViewCollection != null)
			{
				ObservableCollection<KeypadButtonModelView> keypadButtonModelViewCollection = deviceModelViewBase.KeypadButtonModelViewCollection;
				foreach (KeypadButtonModelView item3 in keypadButtonModelViewCollection)
				{
					if (item3.ProgrammingModelView == null || item3.ProgrammingModelView.PresetContainerModelViewCollection == null)
					{
						continue;
					}
					ObservableCollection<PresetContainerModelView> presetContainerModelViewCollection = item3.ProgrammingModelView.PresetContainerModelViewCollection;
					foreach (PresetContainerModelView item4 in presetContainerModelViewCollection)
					{
						PresetModelView preset = item4.Preset;
						if (preset == null || preset.PresetAssignmentModelViewCollection == null)
						{
							continue;
						}
						int count = preset.PresetAssignmentModelViewCollection.Count;
						int assignmentIndex = 0;
						while (assignmentIndex < count)
						{
							PresetAssignmentModelView presetAssignmentModelView = preset.PresetAssignmentModelViewCollection[assignmentIndex];
							// After an assignment is retargeted, the index is set to -1 and then
							// incremented, so the scan starts again from 0 on the changed
							// collection.
							if (presetAssignmentModelView.AssignableObjectModelView.Equals(oldCSDModelView))
							{
								PresetAssignmentModelView presetAssignmentModelView2 = preset.AddNewPresetAssignment(deviceModelViewBase);
								deviceModelViewBase.AssociatedPresetAssignmentModelView = presetAssignmentModelView2;
								presetAssignmentModelView2.Fade = presetAssignmentModelView.Fade;
								presetAssignmentModelView2.Delay = presetAssignmentModelView.Delay;
								presetAssignmentModelView2.Level = presetAssignmentModelView.Level;
								presetAssignmentModelView2.AssignmentCommandType = presetAssignmentModelView.AssignmentCommandType;
								presetAssignmentModelView2.AssignmentCommandData = presetAssignmentModelView.AssignmentCommandData;
								preset.RemovePresetAssignment(oldCSDModelView);
								assignmentIndex = -1;
							}
							assignmentIndex++;
						}
					}
				}
			}
			// The old device is removed before the new one is moved in, and the temporary station
			// is deleted only after it is empty.
			oldCSDModelView.Delete();
			MoveDevice(index, deviceModelViewBase);
			controlStationModelView.Delete();
			return deviceModelViewBase;
		}

		/// <summary>
		/// Picks the model choices shown for a device whose model has just changed. Keypads and
		/// key-switch interfaces use the filter lists for their family. Dimmers and that dimmer
		/// family list only the current model. The result is filtered for obsolete models, and an
		/// empty result leaves the existing list unchanged.
		/// </summary>
		private static void UpdateModelCollection(ControlStationDeviceModelView controlStationDeviceModelView)
		{
			IList list = new List<object>();
			if (controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.EncorePicoKeypad || controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTPicoKeypad || controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsHybridSeeTouchKeypad())
			{
				list = (from filter in ProjectModelView.GetInstance.GetKeypadFilterInfosForFamily(controlStationDeviceModelView.ModelInfo)
					select filter).ToList();
			}
			else if (controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HWIKeySwitchInterface)
			{
				list = (from filter in ProductInfo.Instance.GetKeySwitchFilterInfosForFamily(controlStationDeviceModelView.ModelInfo.Id)
					select filter).ToList();
			}
			else if (controlStationDeviceModelView.IsDimmer || controlStationDeviceModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsMaestro())
			{
				List<ModelInfo.ModelInfo> list2 = new List<ModelInfo.ModelInfo>();
				controlStationDeviceModelView.PropertiesModelView.ModelCollection.Clear();
				list2.Add(controlStationDeviceModelView.ModelInfo);
				list = list2;
			}
			if (list.Count > 0)
			{
				controlStationDeviceModelView.PropertiesModelView.ModelCollection = controlStationDeviceModelView.PropertiesModelView.FilterObsoleteModelsExcludingSelectedDevice(list);
			}
		}

		/// <summary>
		/// Swaps the device when its model differs, then applies the power booster solution keyed
		/// by controller index. A null entry leaves a controller unchanged, an entry without a
		/// model removes its chain, and any other entry sets the model and chain count. The
		/// dictionary needs a key for every controller index.
		/// </summary>
		public void SwitchToCompatibleCSD(ControlStationDeviceModelView incompatibleCSD, ModelInfo.ModelInfo compatibleModelInfo, Dictionary<uint, PowerBoosterChain> powerBoosterSolution)
		{
			if (incompatibleCSD.ModelInfo != compatibleModelInfo)
			{
				incompatibleCSD = (ControlStationDeviceModelView)ChangeToCompatibleDevice(compatibleModelInfo, incompatibleCSD);
			}
			if (powerBoosterSolution == null || powerBoosterSolution.Count <= 0)
			{
				return;
			}
			for (uint index = 0u; index < incompatibleCSD.SwitchLegControllerModelViewCollection.Count; index++)
			{
				if (powerBoosterSolution[index] != null)
				{
					if (powerBoosterSolution[index].ModelInfo != null)
					{
						incompatibleCSD.SwitchLegControllerModelViewCollection[Convert.ToInt32(index)].UpdateAssociatedPowerBoosterChain(powerBoosterSolution[index].ModelInfo, powerBoosterSolution[index].ChainCount);
					}
					else
					{
						incompatibleCSD.SwitchLegControllerModelViewCollection[Convert.ToInt32(index)].RemoveAssociatedPowerBoosterChain();
					}
				}
			}
		}

		private void UpdateButtonGroups(NotifyCollectionChangedEventArgs e)
		{
			// Nothing happens until the button group collection exists. On Add, each new device's
			// groups are added; on Remove, all groups are rebuilt.
			if (AllButtonGroupCollection == null || e == null)
			{
				return;
			}
			switch (e.Action)
			{
			case NotifyCollectionChangedAction.Add:
			{
				foreach (ControlStationDeviceModelView newItem in e.NewItems)
				{
					AddButtonGroupForDeviceModelView(newItem);
				}
				break;
			}
			case NotifyCollectionChangedAction.Remove:
				RemoveAndResetGroups();
				break;
			}
		}

		protected override void AddButtonGroupForDeviceModelView(DeviceModelViewBase deviceModelView)
		{
			// For devices of this family, the first ShadeGroupCount shade groups are added plus
			// always the last one. For example, five shade groups with a count of 2 add groups 0,
			// 1 and 4. All other families use the base behaviour.
			if (deviceModelView.DeviceFamilyType == DeviceFamily.SivoiaQS)
			{
				List<ButtonGroupModelView> list = deviceModelView.ChildButtonGroupModelViewCollection.Where((ButtonGroupModelView buttongroup) => buttongroup.ButtonGroup.LogicalButtonTypes == LogicalButtonTypes.Shade).ToList();
				if (list.Count > 0)
				{
					for (int i = 0; i < ShadeGroupCount; i++)
					{
						if (!AllButtonGroupCollection.Contains(list[i]))
						{
							AllButtonGroupCollection.Add(list[i]);
						}
					}
					if (!AllButtonGroupCollection.Contains(list[list.Count - 1]))
					{
						AllButtonGroupCollection.Add(list[list.Count - 1]);
					}
				}
			}
			else
			{
				base.AddButtonGroupForDeviceModelView(deviceModelView);
			}
		}

		public void SetColorFromPreference()
		{
			ControlStation.SetColorFromPreference();
		}

		public IList<ColorInfo> AvailableColors => ControlStation.GetAvailableColors();

		public void PasteDevice(ControlStationDeviceModelView source)
		{
			source.ControlStationDevice.PasteObjectIn(ControlStation);
		}

		public void PasteSensor(SensorModelView source)
		{
			source.Sensor.PasteObjectIn(ControlStation);
		}

		public IList<FaceplateStyle> FaceplateStyleList
		{
			get
			{
				// Starts from every style for the current product except Unknown.
				List<FaceplateStyle> list = TypeSafeEnum.GetValuesForCurrentProduct<FaceplateStyle>().Where((FaceplateStyle i) => !i.Equals(InfoObjects.ModelInfo.FaceplateStyle.Unknown)).ToList();
				ProjectModelView instance = ProjectModelView.GetInstance;
				// The loop runs over a copy so styles can be removed from the list while
				// iterating. A style is dropped if any device lacks a counterpart for it, or the
				// counterpart is filtered out or not in the product's model ids.
				foreach (FaceplateStyle item in list.ToList())
				{
					foreach (ControlStationDeviceModelView item2 in deviceModelViewCollection.OfType<ControlStationDeviceModelView>())
					{
						ModelInfo.ModelInfo counterpartForFaceplateStyle = item2.ModelInfo.GetCounterpartForFaceplateStyle(item, IsAllGangableDevicesIrrespectiveOfOpeningType);
						if (counterpartForFaceplateStyle == null || !instance.IsModelFiltered(counterpartForFaceplateStyle) || !ProductInfo.Instance.GetAllModelInfoIdsForProduct().Contains(counterpartForFaceplateStyle.Id))
						{
							list.Remove(item);
						}
					}
				}
				bool hasHWILegacyDevice = deviceModelViewCollection.Any((DeviceModelViewBase d) => d.ControlStationDeviceInfo.ModelInfo.IsHWILegacyDevice());
				bool hasNonHWILegacyDevice = deviceModelViewCollection.Any((DeviceModelViewBase d) => !d.ControlStationDeviceInfo.ModelInfo.IsHWILegacyDevice());
				// The non-insert architectural style is dropped for a mix of legacy and non-legacy
				// HWI devices, and when every device is gangable regardless of opening type.
				if ((hasHWILegacyDevice && hasNonHWILegacyDevice) || deviceModelViewCollection.All((DeviceModelViewBase i) => i.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType()))
				{
					list.Remove(InfoObjects.ModelInfo.FaceplateStyle.NonInsertArchitectural);
				}
				return list;
			}
		}

		public void UpdateIsControlStationShownInEngravingView()
		{
			IsControlStationShownInEngravingView = IsSupportedForEngravingView;
		}

		public static FaceplateSystemInfo GetFaceplateSystemInfoFromColor(ControlStationModelView controlStation, ColorInfo colorInfo)
		{
			return ControlStation.GetFaceplateSystemInfoFromColor(controlStation.ControlStation, colorInfo);
		}

		/// <summary>
		/// Counts the devices that support engraving and how many of them are ordered. For example,
		/// three supported with two ordered gives null, and no supported devices gives true.
		/// </summary>
		public void UpdateIfAllChildDevicesHaveBeenOrderedForEngraving()
		{
			int orderedCount = 0;
			int supportedCount = 0;
			foreach (ControlStationDeviceModelView deviceModelView in base.DeviceModelViewCollection)
			{
				if (deviceModelView.IsEngravingSupported)
				{
					supportedCount++;
					if (deviceModelView.IsDeviceOrderedForEngraving == true)
					{
						orderedCount++;
					}
				}
			}
			if (supportedCount == 0 || orderedCount == supportedCount)
			{
				IsControlStationOrderedForEngraving = true;
			}
			else if (orderedCount == 0)
			{
				IsControlStationOrderedForEngraving = false;
			}
			else
			{
				IsControlStationOrderedForEngraving = null;
			}
		}

		public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
		{
			// A child is recorded only once per display type. The first time a child is added, the
			// station also registers itself with its parent if allowed.
			if (childListMappedToObjectType.TryGetValue(displayObjectType, out var value) && !value.Contains(child))
			{
				value.Add(child);
				if (CanAddToParentList() && ParentModelView != null)
				{
					ParentModelView.AddChildToList(this, displayObjectType);
				}
			}
		}

		public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
		{
			// When this station is shown in the tree it adds its own node, and its children attach
			// beneath it. Otherwise they attach directly to the node passed in.
			if (IsSupportedInWhereProgrammedTree())
			{
				treeNode = treeNode.AddChildNode(this);
				treeNode.DisplayText = WhereProgrammedDisplayString();
			}
			// Children are visited in Index order, so the tree follows device order and not the
			// order they were added.
			childListMappedToObjectType[displayObjectType].OrderBy((DomainObjectModelViewBase childItem) => childItem.Index).ToList().ForEach(delegate(DomainObjectModelViewBase childItem)
			{
				childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
			});
		}

		public override void ClearWhereProgrammedChildList()
		{
			// Empties every per-type list before the base clears its own lists.
			childListMappedToObjectType.ForEach(delegate(KeyValuePair<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>> mapping)
			{
				mapping.Value.Clear();
			});
			base.ClearWhereProgrammedChildList();
		}
	}
}
