/*
 * Represents one shade in a project and stores its settings. Most motor, window and drive settings
 * live in the current load-type properties object, and the getters throw when that object is of
 * the wrong kind. Every write goes through SetPropertyInternal, which runs pre-validation, applies
 * the change and returns the old value. Changing the shade type or communication type also updates
 * the load type, object type, fabric, power type and the switch legs and areas that reference the
 * fixture. OnPropertyChanged then re-validates the assigned switch legs, and
 * GetCountOnSheetMapping fills a per-floor shade count from the database on demand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
	public class ShadeFixture : Fixture
	{
		// Written here: shade property names the fixture assignment compares change notices with.
		internal const string DrawSidePropertyName = "DrawSide";
		internal const string ShadeCommunicationTypePropertyName = "ShadeCommunicationType";

		/// <summary>
		/// Kept on the fixture itself rather than in the load-type properties, so it can be read
		/// whatever the load type; InitializeFromDatabase writes it directly and SetShadeType
		/// writes it after the load type is updated.
		/// </summary>
		private ShadeType shadeType;
		/// <summary>
		/// Created lazily by ShadeSwitchLegCountOnFloors and filled by GetCountOnSheetMapping
		/// through the same object's indexer.
		/// </summary>
		private ContextualCount shadeSwitchLegCountOnSheets;
		/// <summary>
		/// Holds fabric type and model number; it is created together with a PropertyChanged
		/// subscription that forwards its changes as fixture property changes.
		/// </summary>
		private FabricDetail fabricInfo;

		/// <summary>
		/// Registers the business rules for each property name once per type. Rules on the same
		/// name stack, so a value such as ManufacturerName must pass all three patterns.
		/// </summary>
		static ShadeFixture()
		{
			// Interpolation turns {{1,{6}}} into {1,6}, giving digits with an optional dot and one
			// to six decimals: "12.5" matches, while "12.1234567" and "-3" do not.
			var windowAreaRegex = $@"^[0-9]*(\.[0-9]{{1,{6}}})?$";
			// Allows only word characters, punctuation, whitespace and symbols.
			StringValidationRules.Create(typeof(ShadeFixture), "ManufacturerName", I18NStringKey.ShadeManufacturerNameIsInvalid, "^[\\w\\p{P}\\s\\p{S}]*$");
			// Rejects leading or trailing whitespace. The three alternatives cover two or more
			// characters with non-space ends, a single non-space character, and no text.
			StringValidationRules.Create(typeof(ShadeFixture), "ManufacturerName", I18NStringKey.ShadeManufacturerNameBeginsOrEndsWithSpace, "^\\S.*\\S$|^\\S$|^$");
			// Caps the length at 32 characters; the next two patterns do the same at 15 for the
			// fabric model number.
			StringValidationRules.Create(typeof(ShadeFixture), "ManufacturerName", I18NStringKey.ShadeManufacturerNameIsLong, "^.{0,32}$");
			StringValidationRules.Create(typeof(ShadeFixture), "FabricModelNumber", I18NStringKey.FabricModelNumberBeginsOrEndsWithSpace, "^\\S.*\\S$|^\\S$|^$");
			StringValidationRules.Create(typeof(ShadeFixture), "FabricModelNumber", I18NStringKey.FabricModelNumberIsLong, "^.{0,15}$");
			StringValidationRules.Create(typeof(ShadeFixture), "ManufacturerModel", I18NStringKey.ShadeManufacturerModelIsInvalid, "^[\\w\\p{P}\\s\\p{S}]*$");

			StringValidationRules.Create(typeof(ShadeFixture), "ManufacturerModel", I18NStringKey.ShadeManufacturerModelBeginsOrEndsWithSpace, "^\\S.*\\S$|^\\S$|^$");
			StringValidationRules.Create(typeof(ShadeFixture), "ManufacturerModel", I18NStringKey.ShadeManufacturerModelIsLong, "^.{0,32}$");
			// Name gets a uniqueness rule and a 15-character cap.
			UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(ShadeFixture), "Name", I18NStringKey.IDS_NAME_NOT_UNIQUE675);
			StringValidationRules.Create(typeof(ShadeFixture), "Name", I18NStringKey.IDS_LOAD_NAME_LONGER_LIMIT_55, "^.{0,15}$");
			// These rules are keyed on LoadType, so they run when a change of shade type switches
			// the load type.
			SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(ShadeFixture), "LoadType", I18NStringKey.IDS_SWITCHLEG_SWITCHLEGCONTROLLER_ASSIGNMENT_MISMATCH_1236);
			MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(ShadeFixture), "LoadType", I18NStringKey.IDS_SHADE_CANNOT_BE_ASSIGNED_TO_ZONED_SWITCHLEG);
			LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(ShadeFixture), "LoadType", I18NStringKey.IDS_Emergency_or_NightLightMode_for_ShadeFixture_not_supported);
			SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(ShadeFixture), "LoadType", I18NStringKey.IDS_SHADE_CANNOT_BE_ASSIGNED_TO_SWLC);
			LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(ShadeFixture), "LoadType", I18NStringKey.IDS_SHADE_NOT_SUPPORTED_WITH_CURRENT_PRODUCT_TYPE);
			FixtureLoadTypeChangeIsCompatible.Create(typeof(ShadeFixture), "LoadType", I18NStringKey.IDS_AREA_ITEM_TYPE_MISMATCH);
			// OtherShadeDetails reuses the mount-type message key; both are capped at 50
			// characters.
			StringValidationRules.Create(typeof(ShadeFixture), "MountType", I18NStringKey.IDS_SHADEFIXTURE_MOUNT_TYPE_INVALID, "^.{0,50}$");
			StringValidationRules.Create(typeof(ShadeFixture), "OtherShadeDetails", I18NStringKey.IDS_SHADEFIXTURE_MOUNT_TYPE_INVALID, "^.{0,50}$");
			// Window sizes are checked twice, once for range 0 to 9999 and once against the
			// decimal pattern above.
			RangeValidationRules<Double>.Create(typeof(ShadeFixture), "WindowHeight", 0d, 9999d);
			RangeValidationRules<Double>.Create(typeof(ShadeFixture), "WindowWidth", 0d, 9999d);
			StringValidationRules.Create(typeof(ShadeFixture),
				"WindowHeight", I18NStringKey.IDS_INVALID_VALUE_2041, windowAreaRegex);
			StringValidationRules.Create(typeof(ShadeFixture),
				"WindowWidth", I18NStringKey.IDS_INVALID_VALUE_2041, windowAreaRegex);
			// Rejects ShadeType.Unknown.
			InvalidValueRule<ShadeType>.Create(typeof(ShadeFixture), "ShadeType", I18NStringKey.InvalidShadeType, ShadeType.Unknown, true);
			CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(typeof(ShadeFixture), "ShadeType", I18NStringKey.CannotAssignDeviceToIncompatiblePowerSupply,
				   BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VeneralCell2, null));
			CannotAssignShadeGroupToIncompatibleLink.Create(typeof(ShadeFixture), "ShadeType", (I18NStringKey.ErrorCannotAssignShadeGroupToIncompatibleLink));
			CanChangeShadeTypeForShadeInProject.Create(typeof(ShadeFixture), "ShadeType", I18NStringKey.IDS_IMPORT_SHADE_WITH_UNSUPPORTED_SHADETYPE);
			// Communication type changes are checked by both a manual-shade assignment rule and
			// the same shade-type rule used for ShadeType.
			CannotAssignManualShades.Create(typeof(ShadeFixture), "ShadeCommunicationType", I18NStringKey.CannotAssignManualShades);
			CanChangeShadeTypeForShadeInProject.Create(typeof(ShadeFixture), "ShadeCommunicationType", I18NStringKey.IDS_IMPORT_SHADE_WITH_UNSUPPORTED_SHADETYPE);
		}

		/// <summary>
		/// Sets only the object type and leaves fabricInfo unset, so the fabric members can't be
		/// used until InitializeFromDatabase has called CreateFabricInfo.
		/// </summary>
		internal ShadeFixture(ObjectType objectType)
		{
			ObjectType = objectType;
		}

		/// <summary>
		/// Unlike the internal constructor, this one creates the fabric detail straight away.
		/// </summary>
		protected ShadeFixture(ObjectType objectType, String name, ProjectDomainObjectBase parent)
			: base(objectType, name, parent)
		{
			CreateFabricInfo();
		}

		/// <summary>
		/// The Validate attribute makes OnPropertyChanged re-validate every assigned shade switch
		/// leg when this property changes.
		/// </summary>
		[Validate]
		public ShadeCommunicationType ShadeCommunicationType
		{
			get
			{
				// The same pattern recurs below: a value is read from the QS shade load-type
				// properties, and any other load type raises InvalidLoadTypePropertyException with
				// the property name.
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.ShadeCommunicationType;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeCommunicationType");
				}
			}
			set
			{
				// Pre-validation, area checks and shade-type adjustment for this value happen in
				// the "ShadeCommunicationType" case of SetPropertyInternal.
				SetProperty("ShadeCommunicationType", value);
			}
		}

		public ShadeType ShadeType
		{
			get
			{
				return shadeType;
			}
			set
			{
				// avoid any writes when its just a style change
				if (value != shadeType)
				{
					SetProperty("ShadeType", value);
				}
			}
		}

		public UInt16 TubeRadius
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.TubeRadius;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "TubeRadius");
				}
			}
			// Only code in the same assembly can write these motor settings; the written value is
			// converted with Convert.ToUInt16 in SetPropertyInternal.
			internal set
			{
				SetProperty("TubeRadius", value);
			}
		}

		public UInt16 FabricThickness
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.FabricThickness;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "FabricThickness");
				}
			}
			internal set
			{
				SetProperty("FabricThickness", value);
			}
		}

		public UInt16 DefaultSpeed
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.DefaultSpeed;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "DefaultSpeed");
				}
			}
			internal set
			{
				SetProperty("DefaultSpeed", value);
			}
		}

		public UInt16 CurrentSpeed
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.CurrentSpeed;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "CurrentSpeed");
				}
			}
			internal set
			{
				SetProperty("CurrentSpeed", value);
			}
		}

		public UInt16 ShadeSize
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.ShadeSize;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeSize");
				}
			}
			internal set
			{
				SetProperty("ShadeSize", value);
			}
		}

		public UInt16 ShadeJogTime
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.ShadeJogTime;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeJogTime");
				}
			}
			internal set
			{
				SetProperty("ShadeJogTime", value);
			}
		}

		public UInt16 ShadeJogDistance
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.ShadeJogDistance;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeJogDistance");
				}
			}
			internal set
			{
				SetProperty("ShadeJogDistance", value);
			}
		}

		public Int32 WindowCount
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.WindowCount;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "WindowCount");
				}
			}
			// Checks the load type before SetProperty, so a wrong load type throws here rather
			// than further down the write path.
			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("WindowCount", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "WindowCount");
				}
			}
		}

		public double WindowWidth
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.WindowWidth;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "WindowWidth");
				}
			}
			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("WindowWidth", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "WindowWidth");
				}
			}
		}

		public double WindowHeight
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.WindowHeight;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "WindowHeight");
				}
			}
			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("WindowHeight", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "WindowHeight");
				}
			}
		}

		/// <summary>
		/// Fabric data lives on FabricDetail, not on the load-type properties, so this getter
		/// doesn't depend on the load type.
		/// </summary>
		public Belridor.Gulliver.InfoObjects.ModelInfo.FabricType Fabric
		{
			get
			{
				return FabricInfo.FabricType;
			}
			set
			{
				// Calls SetPropertyInternal directly, so PreValidate runs and the old value is
				// returned, but anything SetProperty adds is skipped.
				SetPropertyInternal("Fabric", value);
			}
		}

		public string FabricModelNumber
		{
			get { return FabricInfo.FabricModelNumber; }
			// Also calls SetPropertyInternal directly; that case still requires QS load-type
			// properties even though the value is stored on FabricDetail.
			set { SetPropertyInternal("FabricModelNumber", value); }
		}

		public FabricDetail FabricInfo
		{
			get
			{
				return fabricInfo;
			}
		}

		public string MountType
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.MountType;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "MountType");
				}
			}
			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("MountType", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "MountType");
				}
			}

		}

		public string OtherShadeDetails
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.OtherShadeDetails;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "OtherShadeDetails");
				}
			}
			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("OtherShadeDetails", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "OtherShadeDetails");
				}
			}
		}

		[Validate]
		public TopTreatment TopTreatment
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.TopTreatment;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "TopTreatment");
				}
			}
			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("TopTreatment", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "TopTreatment");
				}
			}
		}

		public SideChannelTypes SideChannels
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.SideChannels;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "SideChannels");
				}
			}
			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("SideChannels", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "SideChannels");
				}
			}
		}

		public PowerType PowerType
		{
			get
			{
				// Routed through GetPowerType so the getter and the power-type helpers share one
				// load-type check.
				return GetPowerType();
			}

			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("PowerType", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "PowerType");
				}
			}
		}

		private PowerType GetPowerType()
		{
			if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
			{
				return qsShadeLoadTypeProperties.PowerType;
			}
			else
			{
				throw new InvalidLoadTypePropertyException(this.LoadType, "PowerType");
			}
		}

		public DriveType DriveType
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.DriveType;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "DriveType");
				}
			}
			set
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					SetProperty("DriveType", value);
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "DriveType");
				}
			}
		}

		public ReadOnlyCollection<Belridor.Gulliver.InfoObjects.ModelInfo.FabricType> FabricTypes
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.FabricTypes;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "FabricTypes");
				}
			}
		}

		public ReadOnlyCollection<DriveType> DriveTypes
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.DriveTypes;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "DriveTypes");
				}
			}
		}

		public ReadOnlyCollection<ShadeCommunicationType> ShadeCommunicationTypes
		{
			get
			{
				if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
				{
					return qsShadeLoadTypeProperties.ShadeCommunicationTypes;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeCommunicationTypes");
				}
			}
		}

		public ShadeGroupType ShadeGroupType
		{
			get
			{
				// Looks up static shade-type info by the numeric value of the field; it doesn't
				// consult the load-type properties.
				return ShadeTypeInfo.Fetch((UInt32)shadeType).ShadeGroupType;
			}
		}

		public ReadOnlyCollection<PowerType> PowerTypes
		{
			get
			{
				return GetPowerTypes();
			}
		}

		/// <summary>
		/// Source of the allowed power types; listeners are told to re-read it after a
		/// communication type change.
		/// </summary>
		private ReadOnlyCollection<PowerType> GetPowerTypes()
		{
			if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
			{
				return qsShadeLoadTypeProperties.PowerTypes;
			}
			else
			{
				throw new InvalidLoadTypePropertyException(this.LoadType, "PowerTypes");
			}
		}

		public ReadOnlyCollection<ShadeDrawSide> DrawSides
		{
			get
			{
				// Unlike most members here, this returns null instead of throwing when the load
				// type isn't a QS shade.
				return (null == CurrentLoadTypeProperties as QSShadeLoadTypeProperties) ? null : (CurrentLoadTypeProperties as QSShadeLoadTypeProperties).DrawSides;
			}
		}

		[Validate]
		public ShadeDrawSide DrawSide
		{
			get
			{
				// Falls back to ShadeDrawSide.Undefined for other load types.
				return (null == CurrentLoadTypeProperties as QSShadeLoadTypeProperties) ? ShadeDrawSide.Undefined : (CurrentLoadTypeProperties as QSShadeLoadTypeProperties).DrawSide;
			}
			set
			{
				SetProperty("DrawSide", value);
			}
		}

		public ReadOnlyCollection<ShadeClosureType> ClosureTypes
		{
			get
			{
				// Both lists return null for other load types, through the null-conditional
				// access.
				return ((CurrentLoadTypeProperties as QSShadeLoadTypeProperties)?.ClosureTypes);
			}
		}

		public ReadOnlyCollection<TopTreatment> TopTreatments
		{
			get
			{
				return ((CurrentLoadTypeProperties as QSShadeLoadTypeProperties)?.TopTreatments);
			}
		}

		public ShadeClosureType ClosureType
		{
			get
			{
				// Falls back to ShadeClosureType.Unknown for other load types.
				return (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties ? qsShadeLoadTypeProperties.ClosureType : ShadeClosureType.Unknown);
			}
			set
			{
				SetProperty("ClosureType", value);
			}
		}

		public Boolean IsGodwitShade
		{
			get
			{
				return DomainUtilityFunctions.IsGodwitShade(this);
			}
		}

		public UInt16 VenetianBlindTiltSize
		{
			get
			{
				// Venetian tilt settings are guarded by the load-type properties kind enum and a
				// cast, not by a type pattern.
				if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
				{
					return ((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltSize;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltSize");
				}
			}
			// Writes straight to the venetian properties object, so no SetProperty path,
			// pre-validation or change notification runs for this setter.
			internal set
			{
				if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
				{
					((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltSize = value;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltSize");
				}
			}
		}

		public UInt16 VenetianBlindTiltSpeed
		{
			get
			{
				if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
				{
					return ((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltSpeed;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltSpeed");
				}
			}
			internal set
			{
				if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
				{
					((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltSpeed = value;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltSpeed");
				}
			}
		}

		public UInt16 VenetianBlindTiltJogTime
		{
			get
			{
				if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
				{
					return ((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltJogTime;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltJogTime");
				}
			}
			internal set
			{
				if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
				{
					((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltJogTime = value;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltJogTime");
				}
			}
		}

		public UInt16 VenetianBlindTiltJogDistance
		{
			get
			{
				if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
				{
					return ((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltJogDistance;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltJogDistance");
				}
			}
			internal set
			{
				if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
				{
					((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltJogDistance = value;
				}
				else
				{
					throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltJogDistance");
				}
			}
		}

		public ContextualCount ShadeSwitchLegCountOnFloors
		{
			get
			{
				if (shadeSwitchLegCountOnSheets == null)
				{
					// Sets a static flag on ContextualCount before the first instance for this
					// fixture is created.
					ContextualCount.IsInitializedForCurrentProject = true;
					// GetCountOnSheetMapping is passed as the fill callback; it writes into this
					// same object through the property, so the field must be assigned before that
					// callback runs.
					shadeSwitchLegCountOnSheets = new ContextualCount(GetCountOnSheetMapping, "ShadeSwitchLegCountOnFloors", this);
				}
				return shadeSwitchLegCountOnSheets;
			}
		}

		public Boolean IsShadeDrawable
		{
			get
			{
				// All three must hold: the shade is user-defined, its type supports drawing, and
				// the current project supports shade drawing mode.
				return IsUserDefined && shadeType.IsDrawingSupported() && Project.Fetch().IsShadeDrawingModeSupported;
			}
		}

		public Boolean IsShadeCouplerSupported
		{
			get
			{
				// Reads ShadeCommunicationType, so it throws for load types other than QS shades.
				return !ShadeCommunicationType.IsManualShade() && !shadeType.IsAlenaDraperyShade();
			}
		}

		/// <summary>
		/// Factory used in place of the protected constructor, so the fabric detail is always
		/// created.
		/// </summary>
		internal static ShadeFixture Create(ObjectType objectType, String name, ProjectDomainObjectBase parent)
		{
			return new ShadeFixture(objectType, name, parent);
		}

		#region DomainObjectBase overrides

		protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
		{
			// The shade type is copied first because setting it can reset the load type, object
			// type, fabric and communication type of the target.
			ShadeFixture shadeFixture = (ShadeFixture)target;
			shadeFixture.ShadeType = this.ShadeType;
			base.CopySingleChildPropertyInternal(target);
			// Fabric is copied last so the source's values overwrite whatever the shade type
			// change above did to the target's fabric.
			this.FabricInfo.CopySingleChildProperties(shadeFixture.fabricInfo);
		}

		protected override Boolean CanChangeObjectType(ObjectType newObjectType)
		{
			// Only these two kinds are allowed; SetShadeType switches between exactly these two
			// depending on the shade type.
			if (newObjectType == ObjectType.ShadeFixture || newObjectType == ObjectType.VenetianBlindFixture)
				return true;
			return false;
		}

		public override void CompileProcessorsToTransferTo()
		{
			// Non-user-defined shades use the base compilation; user-defined ones only register
			// their Id in the processor map.
			if (!IsUserDefined)
			{
				base.CompileProcessorsToTransferTo();
				return;
			}
			Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			base.InitializeFromDatabase(reader);
			// Events are suppressed while fields are loaded so reading from the database doesn't
			// raise change handling.
			SuppressEvent = true;
			// Reads the raw byte into the field, bypassing SetShadeType and its side effects on
			// load type, fabric and power.
			shadeType = (ShadeType)reader.GetByte("FqsShadeType");
			// Creates a new fabric detail with its change subscription before loading it, because
			// the internal constructor used for database loads doesn't create one.
			CreateFabricInfo();
			fabricInfo.InitializeFromDatabase(reader);
			// Marks the object as not changed after loading, before events are enabled again.
			MarkOld();
			SuppressEvent = false;
		}

		public ModelInfo GetModelInfo()
		{
			// Reads ShadeCommunicationType, so this throws for load types other than QS shades.
			return ModelInfoController.GetController().GetShadeModelInfo(this.ShadeType, this.ShadeCommunicationType);
		}

		protected override void OnPropertyChanged(String propertyName)
		{
			// These four properties can change which device a shade needs, so assignments are
			// recalculated when any switch leg that references the fixture has a shade control
			// type.
			if (propertyName == "LoadType" || propertyName == "ShadeCommunicationType" || propertyName == "ShadeType" || propertyName == "PowerType")
			{
				// Treats each assignment's parent as a ShadeSwitchLeg.
				if (this.GetAllFixtureAssignments().Any(fa => (fa.BelridorParent as ShadeSwitchLeg).ControlType.IsShadeControlType()))
				{
					this.SwitchToCompatibleDevice(this.ShadeCommunicationType);
				}
			}
			if (propertyName == "Fabric" || propertyName == "ShadeType")
			{
				// Raises a change for the derived IsShadeDrawable, which re-enters this method
				// with that name and only reaches the base handler and the attribute check.
				this.OnPropertyChanged("IsShadeDrawable");
			}
			base.OnPropertyChanged(propertyName);
			// Change notification from the base runs even while shade validation is suspended;
			// only the switch-leg re-validation below is skipped.
			if (ShadeValidationServiceManager.Instance.IsValidationSuspended)
				return;
			// Uses reflection on the runtime type, so only public properties carrying
			// ValidateAttribute, such as ShadeCommunicationType, TopTreatment and DrawSide,
			// trigger re-validation.
			var propInfo = this.GetType().GetProperty(propertyName);
			if (propInfo != null && Attribute.IsDefined(propInfo, typeof(ValidateAttribute)))
			{
				foreach (FixtureAssignment fa in this.GetAllFixtureAssignments())
				{
					((ShadeSwitchLeg)fa.BelridorParent).ValidateShade(false);
				}
			}
		}

		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			// Pre-validation runs before any case, so every write through this method, including
			// Fabric and FabricModelNumber, passes the registered rules first.
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			object oldPropertyValue;
			// Each case reads the old value through its getter before writing, so a wrong load
			// type usually throws at that read, before reaching the else branch.
			switch (propertyName)
			{
				case "ShadeCommunicationType":
					oldPropertyValue = this.ShadeCommunicationType;
					ShadeCommunicationType shadeCommunicationType = (ShadeCommunicationType)propertyValue;
					// Setting the same value returns early, so nothing is written, no shade type
					// changes and no area is re-validated.
					if (this.ShadeCommunicationType == shadeCommunicationType)
						break;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypeProperties)
					{
						// The assignment list is taken before the shade type may be swapped below.
						List<FixtureAssignment> allFixtureAssignments = this.GetAllFixtureAssignments();
						// When the project can't hold the current shade type with the new
						// communication type, or the type isn't listed as allowed, a default shade
						// type with the same shade name is chosen for it.
						if (!Project.Fetch().CanAddShadeWithGivenShadeType(ShadeType, shadeCommunicationType, this)
							|| !this.ShadeCommunicationTypes.Contains(shadeCommunicationType))
						{
							// null pointer occurs when xml embedded.
							if (Project.Fetch() != null && Project.Fetch().ShadePropertyData == null)
							{
								Project.Fetch().ReadShadePropertyData();
							}
							// Validations are suspended so the intermediate shade type doesn't
							// fail rules that only hold once the communication type is stored.
							using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
							{
								ShadeType = Singleton<ShadeTypeCalculator>.Instance.GetDefaultShadeType(this.ShadeType.GetShadeName(),
									shadeCommunicationType);
							}
						}
						// Stored after any shade type swap, so the requested value is what remains
						// even if that swap set a different communication type along the way.
						qsShadeLoadTypeProperties.ShadeCommunicationType = shadeCommunicationType;
						allFixtureAssignments.ForEach
							(
								fa =>
								{
									// Assignments that aren't under an Area are skipped.
									Area area = (Area)fa.GetAncestorObject(ObjectType.Area);
									if (area != null)
									{
										// Here ShadeCommunicationType already returns the new
										// value, so each area re-checks whether it may hold
										// motorized shades and, on the next line, manual shades.
										area.ValidateAreaItemType(ShadeCommunicationType.IsMotorizedShade(), AreaItemType.Shades);
										area.ValidateAreaItemType(ShadeCommunicationType.IsManualShade(), AreaItemType.ManualShades);
									}
								}
							);
						// Tells listeners to re-read the list of allowed power types.
						OnPropertyChanged("PowerTypes");
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeCommunicationType");
					}
					break;
				case "ShadeType":
					oldPropertyValue = this.ShadeType;
					// All side effects of a shade type change live in SetShadeType.
					SetShadeType(propertyValue);
					break;
				case "TubeRadius":
					oldPropertyValue = this.TubeRadius;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfTubeRadius)
					{
						// Convert.ToUInt16 throws OverflowException for values outside 0 to 65535,
						// and the stored value is left as it was.
						qsShadeLoadTypePropertiesOfTubeRadius.TubeRadius = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "TubeRadius");
					}
					break;
				case "FabricThickness":
					oldPropertyValue = this.FabricThickness;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfFabricThickness)
					{
						qsShadeLoadTypePropertiesOfFabricThickness.FabricThickness = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "FabricThickness");
					}
					break;
				case "DefaultSpeed":
					oldPropertyValue = this.DefaultSpeed;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfDefaultSpeed)
					{
						qsShadeLoadTypePropertiesOfDefaultSpeed.DefaultSpeed = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "DefaultSpeed");
					}
					break;
				case "CurrentSpeed":
					oldPropertyValue = this.CurrentSpeed;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfCurrentSpeed)
					{
						qsShadeLoadTypePropertiesOfCurrentSpeed.CurrentSpeed = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "CurrentSpeed");
					}
					break;
				case "ShadeSize":
					oldPropertyValue = this.ShadeSize;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfShadeSize)
					{
						qsShadeLoadTypePropertiesOfShadeSize.ShadeSize = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeSize");
					}
					break;
				case "ShadeJogTime":
					oldPropertyValue = this.ShadeJogTime;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfShadeJogTime)
					{
						qsShadeLoadTypePropertiesOfShadeJogTime.ShadeJogTime = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeJogTime");
					}
					break;
				case "ShadeJogDistance":
					oldPropertyValue = this.ShadeJogDistance;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfShadeJogDistance)
					{
						qsShadeLoadTypePropertiesOfShadeJogDistance.ShadeJogDistance = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "ShadeJogDistance");
					}
					break;
				case "WindowCount":
					oldPropertyValue = this.WindowCount;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfWindowCount)
					{
						qsShadeLoadTypePropertiesOfWindowCount.WindowCount = Convert.ToInt32(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "WindowCount");
					}
					break;
				case "WindowWidth":
					oldPropertyValue = this.WindowWidth;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfWindowWidth)
					{
						// A plain unboxing cast, so the value must be a boxed Double; an int or
						// float throws InvalidCastException.
						qsShadeLoadTypePropertiesOfWindowWidth.WindowWidth = (Double)propertyValue;
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "WindowWidth");
					}
					break;
				case "WindowHeight":
					oldPropertyValue = this.WindowHeight;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfWindowHeight)
					{
						qsShadeLoadTypePropertiesOfWindowHeight.WindowHeight = (Double)propertyValue;
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "WindowHeight");
					}
					break;
				case "Fabric":
					oldPropertyValue = this.Fabric;
					// Setting the type on FabricDetail raises its PropertyChanged, which
					// fabricInfo_PropertyChanged forwards as a "Fabric" change.
					FabricInfo.FabricType = (Belridor.Gulliver.InfoObjects.ModelInfo.FabricType)propertyValue;
					break;
				case "FabricModelNumber":
					oldPropertyValue = this.FabricInfo.FabricModelNumber;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfFabricModelNumber)
					{
						// A null value becomes an empty string through Convert.ToString.
						FabricInfo.FabricModelNumber = Convert.ToString(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "FabricModelNumber");
					}
					break;
				case "MountType":
					oldPropertyValue = this.MountType;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfMountType)
					{
						qsShadeLoadTypePropertiesOfMountType.MountType = (String)propertyValue;
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "MountType");
					}
					break;
				case "OtherShadeDetails":
					oldPropertyValue = this.OtherShadeDetails;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfOtherShadeDetails)
					{
						qsShadeLoadTypePropertiesOfOtherShadeDetails.OtherShadeDetails = (String)propertyValue;
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "OtherShadeDetails");
					}
					break;
				case "TopTreatment":
					oldPropertyValue = this.TopTreatment;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfTopTreatment)
					{
						qsShadeLoadTypePropertiesOfTopTreatment.TopTreatment = (TopTreatment)propertyValue;
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "TopTreatment");
					}
					break;
				case "SideChannels":
					oldPropertyValue = this.SideChannels;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfSideChannels)
					{
						qsShadeLoadTypePropertiesOfSideChannels.SideChannels = (SideChannelTypes)propertyValue;
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "SideChannels");
					}
					break;
				case "DriveType":
					oldPropertyValue = this.DriveType;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfDriveType)
					{
						qsShadeLoadTypePropertiesOfDriveType.DriveType = (DriveType)propertyValue;
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "DriveType");
					}
					break;
				case "VenetianBlindTiltSize":
					oldPropertyValue = this.VenetianBlindTiltSize;
					// Like the venetian setters above, these cases check the kind enum and cast
					// instead of using a type pattern.
					if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
					{
						((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltSize = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltSize");
					}
					break;
				case "VenetianBlindTiltSpeed":
					oldPropertyValue = this.VenetianBlindTiltSpeed;
					if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
					{
						((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltSpeed = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltSpeed");
					}
					break;
				case "VenetianBlindTiltJogTime":
					oldPropertyValue = this.VenetianBlindTiltJogTime;
					if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
					{
						((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltJogTime = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltJogTime");
					}
					break;
				case "VenetianBlindTiltJogDistance":
					oldPropertyValue = this.VenetianBlindTiltJogDistance;
					if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.VenetianBlind)
					{
						((VenetianBlindLoadTypeProperties)CurrentLoadTypeProperties).VenetianBlindTiltJogDistance = Convert.ToUInt16(propertyValue);
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "VenetianBlindTiltJogDistance");
					}
					break;
				case "PowerType":
					oldPropertyValue = this.PowerType;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfPowerType)
					{
						qsShadeLoadTypePropertiesOfPowerType.PowerType = (PowerType)propertyValue;
					}
					else
					{
						throw new InvalidLoadTypePropertyException(this.LoadType, "PowerType");
					}
					break;
				case "DrawSide":
					oldPropertyValue = this.DrawSide;
					// For load types other than QS shades, this case and ClosureType leave the
					// value untouched without throwing, and the old value returned is Undefined or
					// Unknown.
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfDrawSide)
					{
						ShadeDrawSide newDrawSide = (ShadeDrawSide)propertyValue;
						qsShadeLoadTypePropertiesOfDrawSide.DrawSide = newDrawSide;
					}
					break;
				case "ClosureType":
					oldPropertyValue = this.ClosureType;
					if (CurrentLoadTypeProperties is QSShadeLoadTypeProperties qsShadeLoadTypePropertiesOfClosureType)
					{
						qsShadeLoadTypePropertiesOfClosureType.ClosureType = (ShadeClosureType)propertyValue;
					}
					break;
				default:
					// Any other name goes to the base, whose return value is passed back as the
					// old value.
					oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return oldPropertyValue;
		}

		private void SetShadeType(object propertyValue)
		{
			// The parameter shadows the field, so the field is written through this.shadeType
			// further down.
			ShadeType shadeType = (ShadeType)propertyValue;
			var oldShadeType = ShadeType;
			// Setting the current type does nothing and raises no change.
			if (this.shadeType == shadeType)
				return;
			List<FixtureAssignment> allFixtureAssignments = this.GetAllFixtureAssignments();
			// Keeps the current communication type so it can be restored if the new shade type
			// still allows it; Unknown is used when the load type isn't a QS shade.
			var updateAssignmentCommunicantionType = CurrentLoadTypeProperties is QSShadeLoadTypeProperties ?
				ShadeCommunicationType : ShadeCommunicationType.Unknown;
			// The load type is brought in line with the new shade type before anything reads the
			// shade-specific properties.
			var assignmentLoadType = shadeType.GetCorrespondingLoadType();
			if (LoadType != assignmentLoadType)
				LoadType = assignmentLoadType;

			// Drawability depends on the shade type, so it is sampled before the field changes and
			// compared after; a change resets the operator drive side of every associated switch
			// leg.
			var oldIsShadeDrawable = IsShadeDrawable;
			this.shadeType = shadeType;
			if (oldIsShadeDrawable != IsShadeDrawable)
			{
				SetOperatorDriveSideOfShadeSwitchLeg();
			}

			// Shade types that count as venetian use the venetian fixture object type and all
			// others use the standard one; the object type changes only when it differs.
			var objectType = shadeType.IsShadeSameAsVenetian() ?
				ObjectType.VenetianBlindFixture : ObjectType.ShadeFixture;
			if (objectType != ObjectType.Unknown && ObjectType != objectType)
				ChangeObjectType(objectType);
			((QSShadeLoadTypeProperties)this.CurrentLoadTypeProperties).UpdateShadeTypeDependentProperties();

			// When the new type's list lacks the current fabric, None is preferred if listed;
			// otherwise the first listed fabric is taken.
			if (!this.FabricTypes.Contains(Fabric))
			{
				if (this.FabricTypes.Contains(Belridor.Gulliver.InfoObjects.ModelInfo.FabricType.None))
				{
					Fabric = Belridor.Gulliver.InfoObjects.ModelInfo.FabricType.None;
				}
				else
				{
					Fabric = this.FabricTypes[0];
				}
			}

			// When the list is empty, the communication type is left as it was; otherwise the
			// earlier value is kept if allowed, or the first allowed one is taken.
			if (this.ShadeCommunicationTypes.Count > 0)
			{
				if (this.ShadeCommunicationTypes.Contains(updateAssignmentCommunicantionType))
				{
					ShadeCommunicationType = updateAssignmentCommunicantionType;
				}
				else
				{
					ShadeCommunicationType = this.ShadeCommunicationTypes[0];
				}
			}
			// Battery shade types force Battery power, and leaving a battery type forces Wired; a
			// change between two battery types keeps Battery.
			if (shadeType.IsBatteryPoweredShade())
			{
				PowerType = PowerType.Battery;
			}
			if (oldShadeType.IsBatteryPoweredShade() && !this.ShadeType.IsBatteryPoweredShade())
			{
				PowerType = PowerType.Wired;
			}
			// A change to or from AlenaDrapery recalculates the communication type of every
			// switch-leg assignment.
			if (oldShadeType == ShadeType.AlenaDrapery || shadeType == ShadeType.AlenaDrapery)
			{
				SwitchToCompatibleDevice(ShadeCommunicationType);
			}
			// Types that aren't roller shades lose their fabric model number, which is then
			// re-validated on FabricDetail.
			if (!shadeType.IsRollerShade())
			{
				this.FabricModelNumber = String.Empty;
				this.FabricInfo.ValidateAndSetFabricModelNumber();
			}
			// Raised once at the end, after all dependent properties have been adjusted.
			RaisePropertyChangeAndMarkDirty("ShadeType");
		}

		internal override void WriteProperties(IWriter writer)
		{
			base.WriteProperties(writer);

			// Fabric properties are written only while the fixture isn't deleted.
			if (!IsDeleted)
			{
				fabricInfo.WriteProperties(writer);
			}
		}

		protected override void OnFixtureNameChanged()
		{
			foreach (ShadeSwitchLeg shadeSwitchLeg in this.GetAssociatedShadeSwitchlegs())
			{
				// The graphic is refreshed when the shade isn't drawable or its first window width
				// is zero; an empty width list counts as zero here.
				if (!IsShadeDrawable || 0 == shadeSwitchLeg.WindowWidths.FirstOrDefault())
				{
					shadeSwitchLeg.UpdateAssociatedGraphicalObject();
				}
			}
		}

		#endregion

		internal override Fixture CloneFixture(ProjectDomainObjectBase newParent)
		{
			ShadeFixture clonedFixture = (ShadeFixture)base.CloneFixture(newParent);
			// Calls SetShadeType directly, so the clone gets the load type, object type and
			// dependent defaults without passing through the setter or pre-validation.
			clonedFixture.SetShadeType(this.ShadeType);
			// Set after the shade type because SetShadeType may already have picked a different
			// communication type.
			clonedFixture.ShadeCommunicationType = this.ShadeCommunicationType;
			clonedFixture.TopTreatment = this.TopTreatment;
			// Fabric is copied last so shade type defaults don't overwrite it.
			this.FabricInfo.CopySingleChildProperties(clonedFixture.fabricInfo);
			return clonedFixture;
		}

		public override void DeleteFixtureAndAssociatedLoadsFromProject()
		{
			// Only user-defined shades are deleted here; for others the call does nothing.
			if (IsUserDefined)
			{
				DeleteShadeFixtureAndAssociatedLoadsCommand command = new DeleteShadeFixtureAndAssociatedLoadsCommand(this);
				command.Execute();
			}
		}

		internal void DeleteShadeFixtureAndAssociatedLoadsInternal()
		{
			if (fabricInfo != null)
			{
				// The handler is unsubscribed before disposal so FabricDetail can't raise changes
				// into a fixture that is being deleted.
				fabricInfo.PropertyChanged -= fabricInfo_PropertyChanged;
				fabricInfo.Dispose();
			}
			// The switch legs are deleted before the fixture itself.
			IEnumerable<ShadeSwitchLeg> shadeSwitchLegs = GetAssociatedShadeSwitchlegs();
			foreach (ShadeSwitchLeg shadeSwitchLeg in shadeSwitchLegs)
			{
				 shadeSwitchLeg.Delete();
			}
			Delete();
			// After this the fabric members fail, because they all read fabricInfo.
			this.fabricInfo = null;
		}

		protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
		{
			Fixture newSency = null;

			// The communication type is passed only when the current load-type properties are QS
			// shade ones, since its getter throws otherwise.
			if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.QSShadeLoadTypeProperties)
			{
				newSency = Project.Fetch().AddNewShadeFixture(this.ShadeType, this.ShadeCommunicationType);
			}
			else
			{
				newSency = Project.Fetch().AddNewShadeFixture(this.ShadeType);
			}
			// Copies this fixture's properties onto the new one, including shade type first and
			// fabric last, as in CopySingleChildPropertyInternal.
			this.CopySingleChildProperty(newSency);

			return newSency;
		}

		public IEnumerable<ShadeSwitchLeg> GetAssociatedShadeSwitchlegs()
		{
			// A switch leg can hold several assignments for the same fixture, so duplicates are
			// removed; parents that aren't shade switch legs become null.
			return GetAllFixtureAssignments().Select(fa => fa.BelridorParent as ShadeSwitchLeg).Distinct();
		}

		private void CreateFabricInfo()
		{
			fabricInfo = FabricDetail.Create(this);
			fabricInfo.PropertyChanged += fabricInfo_PropertyChanged;
		}

		/// <summary>
		/// Translates FabricDetail names into fixture property names, so "FabricType" is raised as
		/// "Fabric".
		/// </summary>
		private void fabricInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "FabricType")
			{
				RaisePropertyChangeAndMarkDirty("Fabric");
			}
			if (e.PropertyName == "FabricModelNumber")
			{
				RaisePropertyChangeAndMarkDirty("FabricModelNumber");
			}
		}

		private void SwitchToCompatibleDevice(ShadeCommunicationType shadeCommunicationType)
		{
			// Only switch-leg assignments are recalculated; other kinds of assignment are ignored.
			this.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>().ForEach(fa => fa.RecalculateShadeCommunicationType(shadeCommunicationType));
		}

		private void SetOperatorDriveSideOfShadeSwitchLeg()
		{
			this.GetAssociatedShadeSwitchlegs().ForEach(shadeSwitchLeg => shadeSwitchLeg.ResetShadeOperatorSide());
		}

		/// <summary>
		/// Each row gives a parent id and a shade count, and a flag saying whether the parent is a
		/// floor. Floor rows add to that floor; area rows add to the area's default parent floor.
		/// Rows whose area or floor can't be found are dropped. Counts for the same floor add up:
		/// floor 7 with 3 shades plus area 12 on floor 7 with 2 shades gives floor 7 a count of 5.
		/// </summary>
		private void GetCountOnSheetMapping()
		{
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SHADECOUNTONFLOORS"))
			{
				provider.Add("@SHADEFIXTUREID", this.Id);
				IBelridorDataReader reader = provider.ExecuteReader();
				uint Id = 0;
				uint ShadeCount = 0;
				while (reader.Read())
				{
					Id = reader.GetNotNullUInt32("PARENTID");
					ShadeCount = reader.GetNotNullUInt32("SHADECOUNT");
					if (reader.GetBool("ISFLOOR"))
					{
						// Goes back through the property, which returns the already-created field,
						// so the callback fills the same object that asked for it.
						ShadeSwitchLegCountOnFloors[Id] += ShadeCount;
					}
					else
					{
						Area area = Area.Fetch(Id);
						if (area != null)
						{
							GraphicalSheet graphicalSheet = area.DefaultParentFloor;
							if (graphicalSheet != null)
							{
								ShadeSwitchLegCountOnFloors[graphicalSheet.Id] += ShadeCount;
							}
						}
					}
				}
			}
		}
	}
}
