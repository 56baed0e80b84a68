/*
 * Keeps one project's automatic shade settings as a domain object: three light-level thresholds
 * each for cloudy, bright and visor-hold conditions, a single settings child, facing-direction and
 * window-type children, and time-clock associations. The threshold holders, child lists and
 * association list are all null until first use, when the private getters create them and, for the
 * lists, fetch their rows. Instances come from the cache when present; otherwise FetchInternal
 * fills a new object from an open reader or a stored-procedure query, and InitializeFromDatabase
 * adds it to the cache. A stored start or end time of 2000 or 2001 switches the time getters to a
 * sunrise or sunset calculation at the project's location, and WriteProperties writes the
 * resulting fields for the processor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;


public class HyperionInfo : AssignableObjectBase
{
	#region Private Fields
	/// <summary>
	/// Set to 0 by Create and read from the FudgeTime column on load; no code here changes it
	/// otherwise, and WriteProperties writes it as is.
	/// </summary>
	private byte fudgeTime;
	private byte fudgePosition;
	/// <summary>
	/// Null until the HyperionSettingsSingleChild getter creates and fetches it.
	/// </summary>
	private HyperionSettingsSingleChild hyperionSettingsSingleChild;
	private FacingDirectionList childFacingDirections;
	private WindowTypeList childWindowTypes;
	private IRuntimeDomainObject runtimeHyperionInfo;
	/// <summary>
	/// Stays null until first access, when
	/// FetchTimeclockAssignableObjectAssociationsForHyperionInfo builds and fills it.
	/// </summary>
	private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;
	/// <summary>
	/// InitializeFromDatabase fills only the brightness and shadow holders from columns; the
	/// indirect-brightness and visor holders are always built from this object alone in their
	/// getters.
	/// </summary>
	private HyperionOverrideThresholdDefaults<HyperionBrightnessSettings> hyperionBrightnessThresholdDefaults;
	private HyperionOverrideThresholdDefaults<HyperionIndirectBrightnessSettings> hyperionIndirectBrightnessThresholdDefaults;
	private HyperionOverrideThresholdDefaults<HyperionShadowSettings> hyperionShadowThresholdDefaults;
	private HyperionOverrideThresholdDefaults<HyperionHoldVisorOverrideSettings> hyperionHoldVisorThresholdDefaults;
	#endregion

	#region Static Constructor

	/// <summary>
	/// Runs once before the type is first used, so the name-uniqueness rules on AddNewChildCommand
	/// and the override constants of the three settings types are in place before any object
	/// exists.
	/// </summary>
	static HyperionInfo()
	{
		WindowTypeNameUniqueAtSameLevel.Create(typeof(HyperionInfo), typeof(AddNewChildCommand), 
			I18NStrings.String_WindowTypeNameUnique_WarningContent);
		FacingDirectionNameUniqueAtSameLevel.Create(typeof(HyperionInfo), typeof(AddNewChildCommand), 
			I18NStrings.String_FaceDirectionNameUnique_WarningContent);
		HyperionBrightnessSettings.SetHyperionOverrideConstants();
		HyperionShadowSettings.SetHyperionOverrideConstants();
		HyperionHoldVisorOverrideSettings.SetHyperionOverrideConstants();
	}
	#endregion

	#region Private constructor
	/// <summary>
	/// Used only by FetchInternal; name, id, parent and thresholds are filled afterwards by
	/// InitializeFromDatabase or DBFetch.
	/// </summary>
	private HyperionInfo()
	{
		ObjectType = ObjectType.HyperionInfo;
	}

	/// <summary>
	/// Used only by Create, which then zeroes the two fudge fields and sets up the default
	/// children.
	/// </summary>
	private HyperionInfo(string name, Domain belridorParent)
		: base(ObjectType.HyperionInfo, name, belridorParent)
	{
	}
	#endregion

	#region Internal Properties
	internal byte FudgeTime => fudgeTime;

	internal byte FudgePosition => fudgePosition;
	#endregion

	#region Public Properties
	public HyperionOverrideThresholdDefaults<HyperionBrightnessSettings> HyperionBrightnessThresholdDefaults
	{
		get
		{
			if (hyperionBrightnessThresholdDefaults == null)
			{
				hyperionBrightnessThresholdDefaults = new HyperionOverrideThresholdDefaults<HyperionBrightnessSettings>(this);
			}
			return hyperionBrightnessThresholdDefaults;
		}
	}
	
	public HyperionOverrideThresholdDefaults<HyperionIndirectBrightnessSettings> HyperionIndirectBrightnessThresholdDefaults
	{
		get
		{
			if (hyperionIndirectBrightnessThresholdDefaults == null)
			{
				hyperionIndirectBrightnessThresholdDefaults = new HyperionOverrideThresholdDefaults<HyperionIndirectBrightnessSettings>(this);
			}
			return hyperionIndirectBrightnessThresholdDefaults;
		}
	}

	/// <summary>
	/// Setting this before any load creates the brightness holder from this object alone, then
	/// stores the value in it.
	/// </summary>
	public uint PartiallyBrightLightLevel
	{
		get
		{
			return HyperionBrightnessThresholdDefaults.PartiallyLightLevel;
		}
		set
		{
			HyperionBrightnessThresholdDefaults.PartiallyLightLevel = value;
		}
	}

	public uint MostlyBrightLightLevel
	{
		get
		{
			return HyperionBrightnessThresholdDefaults.MostlyLightLevel;
		}
		set
		{
			HyperionBrightnessThresholdDefaults.MostlyLightLevel = value;
		}
	}

	public uint CompletelyBrightLightLevel
	{
		get
		{
			return HyperionBrightnessThresholdDefaults.CompletelyLightLevel;
		}
		set
		{
			HyperionBrightnessThresholdDefaults.CompletelyLightLevel = value;
		}
	} 
	
	internal HyperionOverrideThresholdDefaults<HyperionShadowSettings> HyperionShadowThresholdDefaults
	{
		get
		{
			if (hyperionShadowThresholdDefaults == null)
			{
				hyperionShadowThresholdDefaults = new HyperionOverrideThresholdDefaults<HyperionShadowSettings>(this);
			}
			return hyperionShadowThresholdDefaults;
		}
	}
	
	/// <summary>
	/// The cloudy levels are held by the shadow-settings holder, not by a separate cloudy one;
	/// PartiallyCloudyLightLevel maps to the shadow column of the same name on load.
	/// </summary>
	public uint PartiallyCloudyLightLevel
	{
		get
		{
			return HyperionShadowThresholdDefaults.PartiallyLightLevel;
		}
		set
		{
			HyperionShadowThresholdDefaults.PartiallyLightLevel = value;
		}
	}

	public uint MostlyCloudyLightLevel
	{
		get
		{
			return HyperionShadowThresholdDefaults.MostlyLightLevel;
		}
		set
		{
			HyperionShadowThresholdDefaults.MostlyLightLevel = value;
		}
	}

	public uint CompletelyCloudyLightLevel
	{
		get
		{
			return HyperionShadowThresholdDefaults.CompletelyLightLevel;
		}
		set
		{
			HyperionShadowThresholdDefaults.CompletelyLightLevel = value;
		}
	}	
	
	internal HyperionOverrideThresholdDefaults<HyperionHoldVisorOverrideSettings> HyperionHoldVisorThresholdDefaults
	{
		get
		{
			if (hyperionHoldVisorThresholdDefaults == null)
			{
				hyperionHoldVisorThresholdDefaults = new HyperionOverrideThresholdDefaults<HyperionHoldVisorOverrideSettings>(this);
			}
			return hyperionHoldVisorThresholdDefaults;
		}
	}
	
	/// <summary>
	/// The visor-hold levels are never read from the database here, so they always start from the
	/// holder that is built from this object alone.
	/// </summary>
	public uint HoldVisorPartialLightLevel
	{
		get
		{
			return HyperionHoldVisorThresholdDefaults.PartiallyLightLevel;
		}
		set
		{
			HyperionHoldVisorThresholdDefaults.PartiallyLightLevel = value;
		}
	}

	public uint HoldVisorMostLightLevel
	{
		get
		{
			return HyperionHoldVisorThresholdDefaults.MostlyLightLevel;
		}
		set
		{
			HyperionHoldVisorThresholdDefaults.MostlyLightLevel = value;
		}
	}

	public uint HoldVisorCompleteLightLevel
	{
		get
		{
			return HyperionHoldVisorThresholdDefaults.CompletelyLightLevel;
		}
		set
		{
			HyperionHoldVisorThresholdDefaults.CompletelyLightLevel = value;
		}
	}

	/// <summary>
	/// Optimal only for objects made by Create; InitializeFromDatabase overwrites it from the
	/// SensorGroupingMethod byte column.
	/// </summary>
	private SensorGroupingMethod sensorGroupingMethod = SensorGroupingMethod.Optimal;
	public SensorGroupingMethod SensorGroupingMethod
	{
		get
		{
			return sensorGroupingMethod;
		}
		set
		{
			// SetPropertyInternal below handles this property name: it prevalidates the value,
			// assigns it and marks the object dirty only when the value differs.
			SetProperty(nameof(SensorGroupingMethod), value);
		}
	}

	/// <summary>
	/// Kept as ushort, exposed as uint, and cast back to ushort in WriteProperties; 61 applies only
	/// until a load sets it from OvrdeModeDelayTimerSyncTime.
	/// </summary>
	private ushort overrideModeDelayTimerSynchronizationTimeSeconds = 61;

	public uint OverrideModeDelayTimerSynchronizationTimeSeconds => overrideModeDelayTimerSynchronizationTimeSeconds;

	/// <summary>
	/// No setter exists, so it changes only through the SensorGrpAllowedPercentDiff column on load.
	/// </summary>
	private byte sensorGroupingAllowedPercentDifference = 40;

	public byte SensorGroupingAllowedPercentDifference => sensorGroupingAllowedPercentDifference;

	/// <summary>
	/// When HyperionStartClockType is LocalTime, the stored start value 2000 or 2001 selects an
	/// astronomic event on the given date at the project's location; 2000 gives sunrise and 2001
	/// gives sunset, each shifted by OffsetStartTimeOfDay and adjusted by the project's
	/// daylight-saving rules. Any other value is UniversalTime and comes back unchanged. Example: a
	/// stored 2001 with offset 30 reaches the second call with Sunset and 30.
	/// </summary>
	public uint GetHyperionStartTimeOfDayForAllClockTypes(DateTime date)
	{
		if (HyperionStartClockType == TimeStandard.LocalTime)
		{
			// The ancestor is cast straight to Project, so the project supplies the coordinates,
			// the hour offset from Greenwich and every daylight-saving field.
			var project = (Project) GetAncestorObject(ObjectType.Project);

			if (HyperionSettings is { NighttimeSettings: not null })
			{
				if (HyperionSettings.NighttimeSettings.HyperionStartTimeOfDay == 2000)
				{
					// Latitude and longitude are divided by 10 before the call; the end-time
					// method passes them in the same way.
					return AstronomicUtilities.GetAstronomicTimeOfDay(project.Latitude/10, 
						project.Longitude/10, project.HourOffsetFromGreenwichTime, date, 
						AstronomicEventType.Sunrise, 
						(int)HyperionSettings.NighttimeSettings.OffsetStartTimeOfDay.Value, 
						project.AdjustForDaylightSavingsTime, 
						project.DaylightSavingsTimeStartMonthOfYear, 
						project.DaylightSavingsTimeStartWeekOfMonth, 
						project.DaylightSavingsTimeStartDayOfWeek, 
						project.DaylightSavingsTimeStartTimeOfDay, 
						project.DaylightSavingsTimeEndMonthOfYear, 
						project.DaylightSavingsTimeEndWeekOfMonth, 
						project.DaylightSavingsTimeEndDayOfWeek, 
						project.DaylightSavingsTimeEndTimeOfDay, 
						project.DaylightSavingsTimeChangeAmount);
				}
			}

			// Reached in local time whenever the stored value is not 2000; since LocalTime
			// requires 2000 or 2001, that means 2001.
			return AstronomicUtilities.GetAstronomicTimeOfDay(project.Latitude/10, 
				project.Longitude/10, project.HourOffsetFromGreenwichTime, date, 
				AstronomicEventType.Sunset, 
				(int)HyperionSettings.NighttimeSettings.OffsetStartTimeOfDay.Value, 
				project.AdjustForDaylightSavingsTime, 
				project.DaylightSavingsTimeStartMonthOfYear, 
				project.DaylightSavingsTimeStartWeekOfMonth, 
				project.DaylightSavingsTimeStartDayOfWeek, 
				project.DaylightSavingsTimeStartTimeOfDay, 
				project.DaylightSavingsTimeEndMonthOfYear, 
				project.DaylightSavingsTimeEndWeekOfMonth, 
				project.DaylightSavingsTimeEndDayOfWeek, 
				project.DaylightSavingsTimeEndTimeOfDay, 
				project.DaylightSavingsTimeChangeAmount);
		}
		// A universal-time start is returned exactly as stored, with no offset or daylight-saving
		// adjustment.
		return HyperionSettings.NighttimeSettings.HyperionStartTimeOfDay.Value;
	}

	/// <summary>
	/// Follows the same path as the start-time method but reads HyperionEndTimeOfDay and
	/// OffsetEndTimeOfDay: 2000 gives sunrise, 2001 gives sunset, and any other value is returned
	/// as stored.
	/// </summary>
	public uint GetHyperionEndTimeOfDayForAllClockTypes(DateTime date)
	{
		if (HyperionEndClockType == TimeStandard.LocalTime)
		{
			var project = (Project) GetAncestorObject(ObjectType.Project);

			if (HyperionSettings is { NighttimeSettings: not null })
			{
				if (HyperionSettings.NighttimeSettings.HyperionEndTimeOfDay == 2000)
				{
					return AstronomicUtilities.GetAstronomicTimeOfDay(project.Latitude/10, 
						project.Longitude/10, project.HourOffsetFromGreenwichTime, date, 
						AstronomicEventType.Sunrise, 
						(int)HyperionSettings.NighttimeSettings.OffsetEndTimeOfDay.Value, 
						project.AdjustForDaylightSavingsTime,
						project.DaylightSavingsTimeStartMonthOfYear, 
						project.DaylightSavingsTimeStartWeekOfMonth, 
						project.DaylightSavingsTimeStartDayOfWeek, 
						project.DaylightSavingsTimeStartTimeOfDay, 
						project.DaylightSavingsTimeEndMonthOfYear, 
						project.DaylightSavingsTimeEndWeekOfMonth, 
						project.DaylightSavingsTimeEndDayOfWeek, 
						project.DaylightSavingsTimeEndTimeOfDay, 
						project.DaylightSavingsTimeChangeAmount);
				}
			}

			return AstronomicUtilities.GetAstronomicTimeOfDay(project.Latitude/10, 
				project.Longitude/10, project.HourOffsetFromGreenwichTime, date, 
				AstronomicEventType.Sunset, 
				(int)HyperionSettings.NighttimeSettings.OffsetEndTimeOfDay.Value, 
				project.AdjustForDaylightSavingsTime, 
				project.DaylightSavingsTimeStartMonthOfYear, 
				project.DaylightSavingsTimeStartWeekOfMonth, 
				project.DaylightSavingsTimeStartDayOfWeek, 
				project.DaylightSavingsTimeStartTimeOfDay, 
				project.DaylightSavingsTimeEndMonthOfYear, 
				project.DaylightSavingsTimeEndWeekOfMonth, 
				project.DaylightSavingsTimeEndDayOfWeek, 
				project.DaylightSavingsTimeEndTimeOfDay, 
				project.DaylightSavingsTimeChangeAmount);
		}
		return HyperionSettings.NighttimeSettings.HyperionEndTimeOfDay.Value;
	}

	/// <summary>
	/// The property pattern first checks that HyperionSettings and NighttimeSettings are non-null,
	/// so a missing settings object or a start value other than 2000 or 2001 gives UniversalTime.
	/// </summary>
	public TimeStandard HyperionStartClockType
	{
		get
		{
			if (HyperionSettings is { NighttimeSettings.HyperionStartTimeOfDay: 2000 or 2001 })
				return TimeStandard.LocalTime;
			return TimeStandard.UniversalTime;
		}
	}
	
	public TimeStandard HyperionEndClockType
	{
		get
		{
			if (HyperionSettings is { NighttimeSettings.HyperionEndTimeOfDay: 2000 or 2001 })
				return TimeStandard.LocalTime;
			return TimeStandard.UniversalTime;
		}
	}
	#endregion

	#region Private Properties
	/// <summary>
	/// Fetch runs the first time through, even for an object made by Create; Create then calls
	/// SetNew on the same child.
	/// </summary>
	private HyperionSettingsSingleChild HyperionSettingsSingleChild
	{
		get
		{
			if (hyperionSettingsSingleChild == null)
			{
				hyperionSettingsSingleChild = new HyperionSettingsSingleChild(this, 
					stringManager.GetString(I18NStrings.SingleChildCollectionName_HyperionSettings));
				hyperionSettingsSingleChild.Fetch();
			}
			return hyperionSettingsSingleChild;
		}
	}
	
	/// <summary>
	/// Null when the single child holds nothing or holds something other than a HyperionSettings,
	/// because of the as cast.
	/// </summary>
	public HyperionSettings HyperionSettings => HyperionSettingsSingleChild.Value as HyperionSettings;

	/// <summary>
	/// Created and fetched on first access, so DeleteDescendants, GetDefaultWindowType and the add
	/// methods all load the facing directions before using them.
	/// </summary>
	private FacingDirectionList ChildFacingDirections
	{
		get
		{
			if (childFacingDirections == null)
			{
				childFacingDirections = new FacingDirectionList(this, "ChildFacingDirections");
				childFacingDirections.Fetch();
			}
			return childFacingDirections;
		}
	}

	private WindowTypeList ChildWindowTypes
	{
		get
		{
			if (childWindowTypes == null)
			{
				childWindowTypes = new WindowTypeList(this, "ChildWindowTypes");
				childWindowTypes.Fetch();
			}
			return childWindowTypes;
		}
	}

	/// <summary>
	/// The fetch helper assigns the field before it reads any rows, so AssignItemInternal can call
	/// back into this getter during the fetch without fetching again.
	/// </summary>
	private AssociationList<TimeclockAssignableObjectAssociation,
		ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
	{
		get
		{
			if (timeclockAssignableObjectAssociations == null)
			{
				FetchTimeclockAssignableObjectAssociationsForHyperionInfo();
			}
			return timeclockAssignableObjectAssociations;
		}
	}

	/// <summary>
	/// Built once and then reused; LoadAllObjectsFromDB reads it only to force this creation early.
	/// </summary>
	public override IRuntimeDomainObject RuntimeDomainObject
	{
		get
		{
			if (runtimeHyperionInfo == null)
			{
				runtimeHyperionInfo = new HyperionInfoRuntimeDomainObject(this);
			}
			return runtimeHyperionInfo;
		}
	}

	#endregion

	#region Fetch
	/// <summary>
	/// Order matters: an id held by DeleteManager gives null before the cache is checked, and a
	/// cached instance always wins over the reader row. On a cache miss, a null reader makes
	/// DBFetch query by id; if that finds no row, the new object keeps only its ObjectType.
	/// </summary>
	private static HyperionInfo FetchInternal(uint id, IBelridorDataReader reader)
	{
		if (DeleteManager.IsContained(ObjectType.HyperionInfo, id))
		{
			return null;
		}
		var hyperionInfo = Cache.GetCache().Get(ObjectType.HyperionInfo, id) as HyperionInfo;
		if (hyperionInfo == null)
		{
			hyperionInfo = new HyperionInfo();
			if (reader == null)
			{
				hyperionInfo.DBFetch(id);
			}
			else
			{
				hyperionInfo.InitializeFromDatabase(reader);
			}
		}
		return ValidateAndReturn(hyperionInfo);
	}
	#endregion

	#region Internal Methods
	/// <summary>
	/// New objects get zero fudge values, default children only when the configured product
	/// supports Hyperion, and a settings child marked new.
	/// </summary>
	internal static HyperionInfo Create(string name, Domain belridorParent)
	{
		var newHyperionInfo = new HyperionInfo(name, belridorParent);
		newHyperionInfo.fudgePosition = 0;
		newHyperionInfo.fudgeTime = 0;

		if (GulliverConfiguration.Instance.ProductType.IsHyperionSupported())
		{
			newHyperionInfo.AddHyperionDefaultWindowInfo();
		}
		newHyperionInfo.HyperionSettingsSingleChild.SetNew();

		return newHyperionInfo;
	}

	/// <summary>
	/// Both children are added through AddNewChildCommand, the command the static constructor's
	/// name-uniqueness rules are registered for; the window type added here is first in its list
	/// and so becomes the default window type.
	/// </summary>
	public void AddHyperionDefaultWindowInfo()
	{
		IBelridorI18NReaderInstance i18NStringManager = BelridorI18NReader.GetReader().GetInstance();

		this.AddNewFacingDirection(i18NStringManager.GetString(I18NStrings.String_FaceDirectionNameUnique_DefaultForSouth));
		this.AddNewWindowType(i18NStringManager.GetString(I18NStrings.String_WindowTypeNameUnique_DefaultForDoor));
	}

	/// <summary>
	/// Passes the reader on, so FetchInternal builds from the current row instead of querying
	/// again, unless the id is cached or pending deletion.
	/// </summary>
	internal static HyperionInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
	{
		var id = GetHyperionInfoIdFromReader(reader);
		var hyperionInfo = FetchInternal(id, reader);
		return hyperionInfo;
	}
	#endregion

	#region Fetch
	/// <summary>
	/// A null reader makes FetchInternal query sel_HyperionInfo on a cache miss.
	/// </summary>
	public static HyperionInfo Fetch(uint id)
	{
		return FetchInternal(id, null);
	}
	#endregion

	#region Private Methods
	private static uint GetHyperionInfoIdFromReader(IBelridorDataReader reader)
	{
		var id = reader.GetUInt32("HyperionInfoID").Value;
		return id;
	}

	#endregion

	#region Protected Methods
	/// <summary>
	/// Reads only the first row that sel_HyperionInfo returns; with no row the object's fields are
	/// never set.
	/// </summary>
	protected void DBFetch(uint id)
	{
		using (var dbAccessService = DataAccessManager.NewProjectProvider("sel_HyperionInfo"))
		{
			dbAccessService.Add("@InpHyperionInfoID", id);
			var reader = dbAccessService.ExecuteReader();
			if (reader.Read())
			{
				this.InitializeFromDatabase(reader);
			}
		}
	}

	/// <summary>
	/// Events are suppressed while fields are written directly, bypassing SetProperty and its
	/// validation. MarkOld marks the object as already stored before events are turned back on.
	/// Adding it to the cache last lets later FetchInternal calls for this id return this instance.
	/// </summary>
	protected override void InitializeFromDatabase(IBelridorDataReader reader)
	{
		this.SuppressEvent = true;
		this.id = GetHyperionInfoIdFromReader(reader);
		var whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
		SetWhereUsed(whereUsedID);
		this.name = reader.GetNotNullString("Name");
		this.sortOrder = reader.GetNotNullInt32("SortOrder");
		this.fudgePosition = reader.GetByte("FudgePosition");
		this.fudgeTime = reader.GetByte("FudgeTime");
		this.needsTransfer = reader.GetBool("NeedsTransfer");

		var shadowPartial = reader.GetNotNullUInt32("PartiallyCloudyLightLevel");
		var shadowMostly = reader.GetNotNullUInt32("MostlyCloudyLightLevel");
		var shadowComplete = reader.GetNotNullUInt32("CompletelyCloudyLightLevel");
		// The cloudy columns feed the shadow holder, matching the Cloudy properties that read from
		// it.
		this.hyperionShadowThresholdDefaults = new HyperionOverrideThresholdDefaults<HyperionShadowSettings>(this, 
			shadowPartial, 
			shadowMostly, 
			shadowComplete);

		var brightnessPartial = reader.GetNotNullUInt32("PartiallyBrightLightLevel");
		var brightnessMostly = reader.GetNotNullUInt32("MostlyBrightLightLevel");
		var brightnessComplete = reader.GetNotNullUInt32("CompletelyBrightLightLevel");
		this.hyperionBrightnessThresholdDefaults = new HyperionOverrideThresholdDefaults<HyperionBrightnessSettings>(this, 
			brightnessPartial, 
			brightnessMostly, 
			brightnessComplete);

		this.sensorGroupingMethod = (SensorGroupingMethod)reader.GetByte("SensorGroupingMethod");

		this.overrideModeDelayTimerSynchronizationTimeSeconds = reader.GetNotNullUInt16("OvrdeModeDelayTimerSyncTime");

		this.sensorGroupingAllowedPercentDifference = reader.GetByte("SensorGrpAllowedPercentDiff");

		// The parent domain is not fetched here; Domain.Fetch runs with ParentDomainID only when
		// the parent is first needed.
		SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDomainID"), 
			Domain.Fetch));
		
		this.MarkOld();
		this.SuppressEvent = false;
		Cache.GetCache().Add(this);
	}

	/// <summary>
	/// Clears only the settings child and the two child lists; time-clock associations are deleted
	/// in DeleteInternal.
	/// </summary>
	protected override void DeleteDescendants()
	{
		HyperionSettingsSingleChild.Clear();
		ChildFacingDirections.DeleteAll();
		ChildWindowTypes.DeleteAll();
	}

	/// <summary>
	/// PreValidate runs for every property name before any branch. For SensorGroupingMethod the
	/// value before the change is returned, and setting Optimal when it is already Optimal returns
	/// Optimal without raising an event or marking the object dirty. Every other name goes to the
	/// base class.
	/// </summary>
	public override object SetPropertyInternal(string propertyName, object propertyValue)
	{
		BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

		object retVal;
		if (propertyName == nameof(this.SensorGroupingMethod))
		{
			retVal = this.SensorGroupingMethod;
			var typedValue = (SensorGroupingMethod) propertyValue;
			if (this.sensorGroupingMethod != typedValue)
			{
				this.sensorGroupingMethod = typedValue;
				this.RaisePropertyChangeAndMarkDirty(nameof(this.SensorGroupingMethod));
			}
		}
		else
		{
			retVal = base.SetPropertyInternal(propertyName, propertyValue);
		}

		return retVal;
	}

	/// <summary>
	/// The first window type in list order is the default; an empty list gives null.
	/// </summary>
	internal WindowType GetDefaultWindowType()
	{
		WindowType windowType = null;
		if (ChildWindowTypes != null && ChildWindowTypes.Count > 0)
		{
			windowType = ChildWindowTypes[0];
		}
		return windowType;
	}

	/// <summary>
	/// Null whenever the configured product lacks Hyperion support or there is no window type;
	/// otherwise the Id of the first window type.
	/// </summary>
	internal uint? GetDefaultWindowTypeForProcessor()
	{
		uint? windowType = null;
		if (GulliverConfiguration.Instance.ProductType.IsHyperionSupported())
		{
			windowType = GetDefaultWindowType()?.Id;
		}
		return windowType;
	}

	/// <summary>
	/// Assigning each loaded association can mark it and this object dirty, so the dirty and
	/// event-suppression states are saved first and afterwards restored for each item that was
	/// clean and for this object. Every loaded association ends up marked old, meaning already
	/// stored.
	/// </summary>
	private void FetchTimeclockAssignableObjectAssociationsForHyperionInfo()
	{
		var wasDirtyBeforeFetch = false;
		var wasSuppressedBeforeFetch = this.SuppressEvent;
		this.SuppressEvent = true;
		wasDirtyBeforeFetch = this.IsDirty;
		// This must come before the loop: AssignItemInternal goes through the
		// TimeclockAssignableObjectAssociations getter, which would call this method again while
		// the field is still null.
		timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");
		using (var dbProvider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
		{
			dbProvider.Add("@InpAssignableObjectAssignedToID", Id);
			var reader = dbProvider.ExecuteReader();
			while (reader.Read())
			{
				var loadedTimeclockAssignableObjectAssociation = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				var wasLoadedItemDirty = loadedTimeclockAssignableObjectAssociation.IsDirty;
				this.AssignItemInternal(loadedTimeclockAssignableObjectAssociation);
				if(wasLoadedItemDirty == false)
				{
					loadedTimeclockAssignableObjectAssociation.MarkClean();
				}
				loadedTimeclockAssignableObjectAssociation.MarkOld();
			}
		}
		if(wasDirtyBeforeFetch == false)
		{
			this.MarkClean();
		}
		this.SuppressEvent = wasSuppressedBeforeFetch;
	} 
	#endregion

	#region Children Methods
	/// <summary>
	/// Only facing directions and window types can be added here; any other child type throws
	/// NO_ADD_BEHAVIOR.
	/// </summary>
	internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
	{
		switch (childObjectType)
		{
			case ObjectType.FacingDirection:
				{
					return ChildFacingDirections.AddNew();
				}
			case ObjectType.WindowType:
				{
					return ChildWindowTypes.AddNew();
				}
			default:
				{
					throw new BelridorInvalidArgumentException(I18NStrings.NO_ADD_BEHAVIOR, typeof(HyperionInfo).ToString());
				}
		}
	}

	internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
	{
		switch (childObjectType)
		{
			case ObjectType.FacingDirection:
				{
					return ChildFacingDirections.AddNew(name);
				}
			case ObjectType.WindowType:
				{
					return ChildWindowTypes.AddNew(name);
				}
			default:
				{
					throw new BelridorInvalidArgumentException(I18NStrings.NO_ADD_BEHAVIOR, typeof(HyperionInfo).ToString());
				}
		}
	}

	/// <summary>
	/// Time-clock associations are the only assignable item type; anything else throws
	/// NO_ASSIGN_BEHAVIOR.
	/// </summary>
	internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
	{
		if (itemToAssign.ObjectType == ObjectType.TimeclockAssignableObjectAssociation)
		{
			TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation) itemToAssign);
		}
		else
		{
			throw new BelridorInvalidArgumentException(I18NStrings.NO_ASSIGN_BEHAVIOR, typeof(HyperionInfo).ToString());
		}
	}
	internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
	{
		if (itemToUnassign.ObjectType == ObjectType.TimeclockAssignableObjectAssociation)
		{
			TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation) itemToUnassign);
		}
		else
		{
			throw new BelridorInvalidArgumentException(I18NStrings.NO_ASSIGN_BEHAVIOR, typeof(HyperionInfo).ToString());
		}
	}

	/// <summary>
	/// Places an already built child into its collection; a HyperionSettings replaces the single
	/// child's value instead of being appended.
	/// </summary>
	internal override void LoadChildInternal(DomainObjectBase child)
	{
		switch (child.ObjectType)
		{
			case ObjectType.WindowType:
				{
					ChildWindowTypes.LoadItem((WindowType) child);
					break;
				}
			case ObjectType.HyperionSettings:
				{
					HyperionSettingsSingleChild.Set((HyperionSettings) child);
					break;
				}
			case ObjectType.FacingDirection:
				{
					ChildFacingDirections.LoadItem((FacingDirection) child);
					break;
				}
			default:
				{
					throw new BelridorInvalidArgumentException(I18NStrings.NO_ASSIGN_BEHAVIOR, typeof(HyperionInfo).ToString());
				}
		}
	}

	/// <summary>
	/// Puts an existing association into the list with LoadItem, unlike AssignItemInternal, which
	/// uses AddItem; other types throw.
	/// </summary>
	internal override void LoadItemInternal(DomainObjectBase child)
	{
		if (child.ObjectType == ObjectType.TimeclockAssignableObjectAssociation)
		{
			TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation) child);
		}
		else
		{
			throw new BelridorInvalidArgumentException(I18NStrings.NO_ASSIGN_BEHAVIOR, typeof(HyperionInfo).ToString());
		}
	}
	#endregion

	#region Delete
	/// <summary>
	/// The associations are copied into a new list first, so the loop does not depend on changes
	/// that deleting an association may make to the live association list; the base deletion runs
	/// only after all of them are deleted.
	/// </summary>
	protected override void DeleteInternal()
	{
		var associations = new System.Collections.Generic.List<TimeclockAssignableObjectAssociation>();
		associations.AddRange(this.TimeclockAssignableObjectAssociations.GetContents());
		foreach (var association in associations)
		{
			association.Delete();
		}
		base.DeleteInternal();
	}
	#endregion

	#region Methods
	/// <summary>
	/// Calling this triggers the association fetch if it has not run yet.
	/// </summary>
	public System.Collections.ObjectModel.ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
	{
		return TimeclockAssignableObjectAssociations.GetContents();
	}
	public BelridorObservableReadOnlyCollection<TimeclockAssignableObjectAssociation> ObservableAssignedTimeclockAssignableObjectAssociations
	{
		get
		{
			return TimeclockAssignableObjectAssociations.GetObservableContents();
		}
	}	 

	[
		SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = 
			"this will not map well to a property"), 
	]
	public System.Collections.ObjectModel.ReadOnlyCollection<FacingDirection> GetChildFacingDirections()
	{
		return ChildFacingDirections.GetContents();
	}

	public BelridorObservableReadOnlyCollection<FacingDirection> ObservableFacingDirections
	{
		get { return ChildFacingDirections.GetObservableContents(); }
	}

	[
		SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = 
			"this will not map well to a property"), 
	]
	public System.Collections.ObjectModel.ReadOnlyCollection<WindowType> GetChildWindowTypes()
	{
		return ChildWindowTypes.GetContents();
	}

	public BelridorObservableReadOnlyCollection<WindowType> ObservableWindowTypes
	{
		get { return ChildWindowTypes.GetObservableContents(); }
	}

	/// <summary>
	/// Runs the add through AddNewChildCommand and returns the last facing direction of the object
	/// the command returns, which is the new item when AddNew appends.
	/// </summary>
	public FacingDirection AddNewFacingDirection()
	{
		var bio = (HyperionInfo) new AddNewChildCommand(this, ObjectType.FacingDirection).Execute();
		return bio.ChildFacingDirections[bio.ChildFacingDirections.Count - 1];
	}

	public FacingDirection AddNewFacingDirection(string name)
	{
		var bio = (HyperionInfo) new AddNewChildCommand(this, ObjectType.FacingDirection, name).Execute();
		return bio.ChildFacingDirections[bio.ChildFacingDirections.Count - 1];
	}

	public WindowType AddNewWindowType()
	{
		var bio = (HyperionInfo) new AddNewChildCommand(this, ObjectType.WindowType).Execute();
		return bio.ChildWindowTypes[bio.ChildWindowTypes.Count - 1];
	}

	public WindowType AddNewWindowType(string name)
	{
		var bio = (HyperionInfo) new AddNewChildCommand(this, ObjectType.WindowType, name).Execute();
		return bio.ChildWindowTypes[bio.ChildWindowTypes.Count - 1];
	}
	#endregion

	#region Processor Methods
	/// <summary>
	/// Id and NeedsTransfer are always written; a deleted object stops after them. Each light level
	/// is written twice, as the full uint and as a ushort _PROCESSOR copy; in C#'s default
	/// unchecked context the cast keeps only the low 16 bits, so 70000 becomes 4464. DesignRevision
	/// is always 1.
	/// </summary>
	internal override void WriteProperties(IWriter writer)
	{
		writer.Write("Id", Id);
		writer.Write("NeedsTransfer", NeedsTransfer);
		if (IsDeleted)
		{
			return;
		}

		writer.Write("WhereUsedId", GetWhereUsedId());
		writer.Write("ObjectType", (ushort)ObjectType);
		writer.Write("ParentDomainID", BelridorParent.Id);
		writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
		writer.Write("Name", Name);
		ushort designRevision = 1;
		writer.Write("DesignRevision", designRevision);
		writer.Write("DatabaseRevision", DatabaseRevision);
		writer.Write("SortOrder", SortOrder);
		writer.Write("IntegrationId", IntegrationId);
		writer.Write("BacNetId", BACNetId);
		
		var hyperionSettings = HyperionSettings;
		if (hyperionSettings != null)
		{
			writer.Write("DefaultHyperionSettings", hyperionSettings.Id);
		}
		else
		{
			// The typed null keeps the written value type the same as the Id case.
			writer.Write("DefaultHyperionSettings", (uint?)null);
		}

		writer.Write("DefaultWindowType", GetDefaultWindowTypeForProcessor());

		writer.Write("FudgeTime", this.fudgeTime);
		writer.Write("FudgePosition", this.fudgePosition);

		writer.Write("PartiallyCloudyLightLevel", PartiallyCloudyLightLevel);
		writer.Write("MostlyCloudyLightLevel", MostlyCloudyLightLevel);
		writer.Write("CompletelyCloudyLightLevel", CompletelyCloudyLightLevel);
		
		writer.Write("PartiallyCloudyLightLevel_PROCESSOR", (ushort)PartiallyCloudyLightLevel);
		writer.Write("MostlyCloudyLightLevel_PROCESSOR", (ushort)MostlyCloudyLightLevel);
		writer.Write("CompletelyCloudyLightLevel_PROCESSOR", (ushort)CompletelyCloudyLightLevel);

		writer.Write("PartiallyBrightLightLevel", PartiallyBrightLightLevel);
		writer.Write("MostlyBrightLightLevel", MostlyBrightLightLevel);
		writer.Write("CompletelyBrightLightLevel", CompletelyBrightLightLevel);
		
		writer.Write("PartiallyBrightLightLevel_PROCESSOR", (ushort)PartiallyBrightLightLevel);
		writer.Write("MostlyBrightLightLevel_PROCESSOR", (ushort)MostlyBrightLightLevel);
		writer.Write("CompletelyBrightLightLevel_PROCESSOR", (ushort)CompletelyBrightLightLevel);

		writer.Write("SensorGroupingMethod", (byte)SensorGroupingMethod);
		writer.Write("OvrdeModeDelayTimerSyncTime", (ushort)OverrideModeDelayTimerSynchronizationTimeSeconds); 
		writer.Write("SensorGrpAllowedPercentDiff", SensorGroupingAllowedPercentDifference);
	}
	#endregion

	#region Dependency Injection Methods
	/// <summary>
	/// A null reader throws at once. Every row of every result set is loaded through the
	/// cache-or-create path, and runtime objects are built eagerly only when the cache's
	/// LoadRuntimeDomainObjects flag is set.
	/// </summary>
	public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
	{
		if (reader == null)
		{
			throw new BelridorInvalidArgumentException(I18NStrings.BelridorDataReaderNull, "reader");
		}

		do
		{
			while (reader.Read())
			{
				var hyperionInfo = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				if (hyperionInfo != null && Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().LoadRuntimeDomainObjects)
				{
					_ = hyperionInfo.RuntimeDomainObject;
				}
			}
		} while (reader.NextResult());
	}
	#endregion

	/// <summary>
	/// Always Hyperion, whatever the settings hold.
	/// </summary>
	public override ControlType ControlType
	{
		get
		{
			return ControlType.Hyperion;
		}
	}
}
