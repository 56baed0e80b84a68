/*
 * Stores one shared set of hold-visor override parameters and the shade groups that use it, and
 * registers the type's defaults and limits once. The group list is loaded lazily from the project
 * database on first use, and dirty flags are restored afterwards so that loading alone does not
 * make anything look changed. Assigning a group raises change notices on both sides, and
 * unassigning the last group deletes the settings object. Export adds the six sunrise and sunset
 * dark ramp values.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
	public class HyperionHoldVisorOverrideSettings : HyperionOverrideSettings
	{
		#region Private Fields

		private AssociationList<ShadeGroup, HyperionHoldVisorOverrideSettings> assignedShadeGroups;

		#endregion Private Fields

		/// <summary>
		/// A static constructor runs before any static member or instance of this type is first
		/// used, so Defaults and the factory find the constants registered.
		/// </summary>
		static HyperionHoldVisorOverrideSettings()
		{
			SetHyperionOverrideConstants();
		}

		/// <summary>
		/// Used by Create for a named object under a domain; the parameterless form sets only the
		/// object type.
		/// </summary>
		internal HyperionHoldVisorOverrideSettings(string name, Domain belridorParent)
			: base(Infrastructure.DomainObjectFramework.ObjectType.HyperionHoldVisorOverrideSettings, name, belridorParent)
		{
		}

		internal HyperionHoldVisorOverrideSettings()
			: base(Infrastructure.DomainObjectFramework.ObjectType.HyperionHoldVisorOverrideSettings)
		{
		}

		/// <summary>
		/// The first read creates the list and, for a saved object, loads the stored groups from
		/// the database. Later reads return the same list.
		/// </summary>
		private AssociationList<ShadeGroup, HyperionHoldVisorOverrideSettings> AssignedShadeGroups
		{
			get
			{
				if (assignedShadeGroups == null)
					FetchAssignedShadeGroups();
				return assignedShadeGroups;
			}
		}

		public BelridorObservableReadOnlyCollection<ShadeGroup> ObservableAssignedShadeGroups
		{
			get
			{
				return AssignedShadeGroups.GetObservableContents();
			}
		}

		internal static HyperionHoldVisorOverrideSettings Create(string name, Domain belridorParent)
		{
			return new HyperionHoldVisorOverrideSettings(name, belridorParent);
		}

		private void FetchAssignedShadeGroups()
		{
			// The dirty flag is captured before loading because loading links may mark this object
			// dirty. At the end it is cleared only if the object was clean to begin with.
			bool isDirty = false;
			isDirty = this.IsDirty;

			assignedShadeGroups = new AssociationList<ShadeGroup, HyperionHoldVisorOverrideSettings>(this, "AssignedShadeGroups");
			// A new object has no database row yet, so it keeps only the empty list.
			if (!this.IsNew)
			{
				// Queries the groups linked to this settings Id. All rows are read inside the
				// provider's using block.
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShdGrpsInHypHoldVisorOverrideSettings"))
				{
					provider.Add("@HyperionHoldVisorOverrideSettingsID", this.Id);
					PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = provider.ExecuteReader();
					while (reader.Read())
					{
						// Reuses a cached group when one exists, and skips null results.
						ShadeGroup f = ShadeGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

						if (f != null)
						{
							// Each group's own dirty flag is saved and restored the same way, so a
							// clean group stays clean after being linked during load.
							bool isChildDirty = f.IsDirty;
							LoadItemInternal(f);
							if (isChildDirty == false)
								f.MarkClean();
						}
					}
				}
			}

			if (isDirty == false)
				MarkClean();
		}

		#region Hierarchical Methods

		/// <summary>
		/// A shade group is added to the list and both sides get a change notice, under
		/// AssignedShadeGroups here and HyperionHoldVisorOverrideSettingsAssignedTo on the group.
		/// Any other child type goes to the base class.
		/// </summary>
		internal override void AssignItemInternal(ProjectDomainObjectBase child)
		{
			if (child.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.ShadeGroup)
			{
				AssignedShadeGroups.AddItem((ShadeGroup)child);
				RaisePropertyChangeAndMarkDirty("AssignedShadeGroups");
				child.RaisePropertyChangeAndMarkDirty("HyperionHoldVisorOverrideSettingsAssignedTo");
			}
			else
			{
				base.AssignItemInternal(child);
			}
		}

		internal override void UnassignItemInternal(ProjectDomainObjectBase child)
		{
			if (child.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.ShadeGroup)
			{
				AssignedShadeGroups.RemoveItem((ShadeGroup)child);
				// When the last group leaves, the settings object deletes itself, so settings that
				// no group uses do not remain.
				if (AssignedShadeGroups.GetContents().Count == 0)
					Delete();
			}
			else
			{
				base.UnassignItemInternal(child);
			}
		}

		/// <summary>
		/// Called during the database load. Anything other than a shade group throws an
		/// invalid-argument exception.
		/// </summary>
		internal override void LoadItemInternal(DomainObjectBase itemToAssign)
		{
			if (itemToAssign.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.ShadeGroup)
			{
				AssignedShadeGroups.LoadItem((ShadeGroup)itemToAssign);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.CollectionOf_0_CannotContainDomainObjectOfType_1, typeof(HyperionOverrideSettings).ToString());
			}
		}

		/// <summary>
		/// Goes through AssignedShadeGroups, so the first call may load the list from the database.
		/// </summary>
		public ReadOnlyCollection<ShadeGroup> GetAssignedShadeGroups()
		{
			return AssignedShadeGroups.GetContents();
		}

		#endregion Hierarchical Methods


		#region Static Methods

		/// <summary>
		/// Reading this static member runs the static constructor first, so registration has
		/// already been attempted when the lookup happens.
		/// </summary>
		public static HyperionOverrideConstants Defaults
		{
			get { return HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HyperionHoldVisorOverrideSettings)); }
		}

		internal static void SetHyperionOverrideConstants()
		{
			// Registration happens once per type; a later call finds the existing constants and
			// does nothing.
			if (HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HyperionHoldVisorOverrideSettings)) == null)
			{
				HyperionOverrideConstants constants = new HyperionOverrideConstants();
				constants.SunnyTimeOut = 2;

				// Delay and hysteresis come from the shared defaults configuration. Positive
				// hysteresis is the type that the factory puts into every parameter key for this
				// settings type.
				constants.DefaultTimeUntilOverride = Belridor.Gulliver.Infrastructure.Configuration.HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDelay;
				constants.DefaultHysteresis = Belridor.Gulliver.Infrastructure.Configuration.HyperionDefaultsConfiguration.Instance.HoldVisorOverrideHysteresis;
				constants.HysteresisType = HysteresisType.Positive;

				// The configured default threshold is matched against the three area levels. Equal
				// to the common-area level gives Partially, equal to the office-walkway level
				// gives Mostly, and anything else gives Completely. If the common-area and walkway
				// values are equal, Partially wins because it is tested first.
				if (HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDefaultThreshold == HyperionDefaultsConfiguration.Instance.HoldVisorOverrideForCommonArea)
					constants.DefaultLightLevelThreshold = LightLevelThreshold.Partially;
				else if (HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDefaultThreshold == HyperionDefaultsConfiguration.Instance.HoldVisorOverrideForOfficeWalkway)
					constants.DefaultLightLevelThreshold = LightLevelThreshold.Mostly;
				else
					constants.DefaultLightLevelThreshold = LightLevelThreshold.Completely;

				// These ranges match those registered for the indirect brightness type.
				constants.MinimumValueForTimeUntilOverride = 1;
				constants.MaximumValueForTimeUntilOverride = 360;

				constants.MinimumValueForHysteresis = 10;
				constants.MaximumValueForHysteresis = 10000;

				constants.MinimumValueForLightLevelThreshold = 0;
				constants.MaximumValueForLightLevelThreshold = 120000;

				constants.MinimumValueForVisorPosition = 0;
				constants.MaximumValueForVisorPosition = 100;

				// The three numeric levels are the same configured values compared above. Example:
				// when the default threshold equals the common-area value, Partially is chosen and
				// its level is that same value.
				constants.PartiallyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.HoldVisorOverrideForCommonArea;
				constants.MostlyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.HoldVisorOverrideForOfficeWalkway;
				constants.CompletelyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.HoldVisorOverrideForOfficeAreaNearWindow;

				// These level names are identical for both override types.
				constants.CompletelyLightLevel = "CompletelyBrightLightLevel";
				constants.MostlyLightLevel = "MostlyBrightLightLevel";
				constants.PartiallyLightLevel = "PartiallyBrightLightLevel";

				// The default visor position is fixed at 0 here, whereas the indirect brightness
				// type reads its default from configuration.
				constants.DefaultVisorPosition = 0;

				// Sunrise and sunset ramp start, low-angle cutoff and end, all read from
				// configuration; the indirect brightness type sets neither ramp set.
				constants.DefaultRampSlopeParameter = new RampSlopeParameters(
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDefaultSunriseRampStart,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDefaultSunriseLowAngleCutOff,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDefaultSunriseRampEnd,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDefaultSunsetRampStart,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDefaultSunsetLowAngleCutOff,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideDefaultSunsetRampEnd);

				// The conservative ramp set has the same six-value layout as the default set.
				constants.ConservativeRampSlopeParameter = new RampSlopeParameters(
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideConservativeSunriseRampStart,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideConservativeSunriseLowAngleCutOff,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideConservativeSunriseRampEnd,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideConservativeSunsetRampStart,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideConservativeSunsetLowAngleCutOff,
					HyperionDefaultsConfiguration.Instance.HoldVisorOverrideConservativeSunsetRampEnd);

				// Registered under the concrete type, which is the same type the factory for this
				// HOS uses to look the constants up.
				HyperionOverrideConstants.RegisterHyperionOverrideConstants(typeof(HyperionHoldVisorOverrideSettings), constants);
			}
		}

		/// <summary>
		/// Writes the six dark ramp values under fixed keys, each read through an inherited getter.
		/// </summary>
		internal override void WriteSpecificProperties(IWriter writer)
		{
			writer.Write("SunriseDarkRampStart", GetSunriseDarkRampStart());
			writer.Write("SunriseDarkLowAngleCutOff", GetSunriseDarkLowAngleCutOff());
			writer.Write("SunriseDarkRampEnd", GetSunriseDarkRampEnd());

			writer.Write("SunsetDarkRampStart", GetSunsetDarkRampStart());
			writer.Write("SunsetDarkLowAngleCutOff", GetSunsetDarkLowAngleCutOff());
			writer.Write("SunsetDarkRampEnd", GetSunsetDarkRampEnd());
		}
		#endregion Static Methods

		/// <summary>
		/// This type has no runtime object; the property always returns null.
		/// </summary>
		public override Infrastructure.RuntimeDomainObjectFramework.IRuntimeDomainObject RuntimeDomainObject { get { return null; } }
	}
}
