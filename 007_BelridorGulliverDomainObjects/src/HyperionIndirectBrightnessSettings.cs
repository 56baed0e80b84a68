/*
 * Stores one shared set of indirect-brightness override parameters and the shade groups that use
 * it, and registers the type's defaults and limits once. Linked groups are loaded lazily from the
 * project database, with the dirty flags of both this object and each group restored afterwards.
 * Assigning a group notifies both sides, and removing the last group deletes the object. Unlike
 * the hold-visor settings, it uses Negative hysteresis, reads its default visor position from
 * configuration, sets no ramp parameters and keeps its Defaults internal.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
	public class HyperionIndirectBrightnessSettings : HyperionOverrideSettings
	{
		#region Private Fields

		private AssociationList<ShadeGroup, HyperionIndirectBrightnessSettings> assignedShadeGroups;

		#endregion Private Fields

		/// <summary>
		/// Runs before the first use of any static member or instance, so the constants are
		/// registered before Defaults or the factory reads them.
		/// </summary>
		static HyperionIndirectBrightnessSettings()
		{
			SetHyperionOverrideConstants();
		}

		/// <summary>
		/// Used by Create for a named object under a domain; the parameterless form sets only the
		/// object type.
		/// </summary>
		internal HyperionIndirectBrightnessSettings(string name, Domain belridorParent)
			: base(Infrastructure.DomainObjectFramework.ObjectType.HyperionIndirectBrightnessSettings, name, belridorParent)
		{
		}

		internal HyperionIndirectBrightnessSettings()
			: base(Infrastructure.DomainObjectFramework.ObjectType.HyperionIndirectBrightnessSettings)
		{
		}

		/// <summary>
		/// The first read builds the list and, for a saved object, fills it from the database;
		/// later reads reuse it.
		/// </summary>
		private AssociationList<ShadeGroup, HyperionIndirectBrightnessSettings> AssignedShadeGroups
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

		internal static HyperionIndirectBrightnessSettings Create(string name, Domain belridorParent)
		{
			return new HyperionIndirectBrightnessSettings(name, belridorParent);
		}

		private void FetchAssignedShadeGroups()
		{
			// The dirty flag is captured first and restored at the end only if it was clean, so a
			// lazy load alone leaves the object unchanged.
			bool isDirty = false;
			isDirty = this.IsDirty;

			assignedShadeGroups = new AssociationList<ShadeGroup, HyperionIndirectBrightnessSettings>(this, "AssignedShadeGroups");
			// A new object has nothing stored, so it keeps only the empty list.
			if (!this.IsNew)
			{
				// Loads the groups linked to this settings Id, reading every row inside the
				// provider's using block.
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShdGrpsInHypIndBrgtSettings"))
				{
					provider.Add("@HyperionIndBrightSettingsID", this.Id);
					PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = provider.ExecuteReader();
					while (reader.Read())
					{
						// Returns the cached group when there is one; a null result is skipped.
						ShadeGroup f = ShadeGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

						if (f != null)
						{
							// Each group's dirty flag is saved and restored, so groups linked only
							// by loading stay clean.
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
		/// A shade group is added and both sides get change notices, under AssignedShadeGroups here
		/// and HyperionIndirectBrightnessSettingsAssignedTo on the group. Other child types are
		/// passed to the base class.
		/// </summary>
		internal override void AssignItemInternal(ProjectDomainObjectBase child)
		{
			if (child.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.ShadeGroup)
			{
				AssignedShadeGroups.AddItem((ShadeGroup)child);
				RaisePropertyChangeAndMarkDirty("AssignedShadeGroups");
				child.RaisePropertyChangeAndMarkDirty("HyperionIndirectBrightnessSettingsAssignedTo");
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
				// When no group remains, the settings object deletes itself.
				if (AssignedShadeGroups.GetContents().Count == 0)
					Delete();
			}
			else
			{
				base.UnassignItemInternal(child);
			}
		}

		/// <summary>
		/// Used while loading from the database. Any type other than a shade group throws an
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
		/// Reads through AssignedShadeGroups, so the first call may trigger the database load.
		/// </summary>
		public ReadOnlyCollection<ShadeGroup> GetAssignedShadeGroups()
		{
			return AssignedShadeGroups.GetContents();
		}

		#endregion Hierarchical Methods


		#region Static Methods

		/// <summary>
		/// Reading this triggers the static constructor first, so the lookup happens after
		/// registration.
		/// </summary>
		internal static HyperionOverrideConstants Defaults
		{
			get { return HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HyperionIndirectBrightnessSettings)); }
		}

		internal static void SetHyperionOverrideConstants()
		{
			// A second call finds the constants already registered and leaves them unchanged.
			if (HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HyperionIndirectBrightnessSettings)) == null)
			{
				HyperionOverrideConstants constants = new HyperionOverrideConstants();
				constants.SunnyTimeOut = 2;

				// The delay comes from the bright-override setting and the hysteresis from the
				// indirect-bright setting. Negative is the hysteresis type the factory puts into
				// every key for this type.
				constants.DefaultTimeUntilOverride = Belridor.Gulliver.Infrastructure.Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideDelay;
				constants.DefaultHysteresis = Belridor.Gulliver.Infrastructure.Configuration.HyperionDefaultsConfiguration.Instance.IndirectBrightOverrideHysteresis;
				constants.HysteresisType = HysteresisType.Negative;

				// The default threshold is matched against the area levels: equal to common area
				// gives Partially, equal to office walkway gives Mostly, and anything else gives
				// Completely. Common area is tested first, so it wins when the two values are
				// equal.
				if (HyperionDefaultsConfiguration.Instance.IndirectBrightOverrideDefaultThreshold == HyperionDefaultsConfiguration.Instance.IndirectBrightOverrideForCommonArea)
					constants.DefaultLightLevelThreshold = LightLevelThreshold.Partially;
				else if (HyperionDefaultsConfiguration.Instance.IndirectBrightOverrideDefaultThreshold == HyperionDefaultsConfiguration.Instance.IndirectBrightOverrideForOfficeWalkway)
					constants.DefaultLightLevelThreshold = LightLevelThreshold.Mostly;
				else
					constants.DefaultLightLevelThreshold = LightLevelThreshold.Completely;

				// Same limits as the hold-visor type: time until override 1 to 360, hysteresis 10
				// to 10000, threshold 0 to 120000, visor position 0 to 100.
				constants.MinimumValueForTimeUntilOverride = 1;
				constants.MaximumValueForTimeUntilOverride = 360;

				constants.MinimumValueForHysteresis = 10;
				constants.MaximumValueForHysteresis = 10000;

				constants.MinimumValueForLightLevelThreshold = 0;
				constants.MaximumValueForLightLevelThreshold = 120000;

				constants.MinimumValueForVisorPosition = 0;
				constants.MaximumValueForVisorPosition = 100;

				// These levels reuse the values compared above. Example: a default threshold equal
				// to the walkway value selects Mostly, whose level is that walkway value.
				constants.PartiallyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.IndirectBrightOverrideForCommonArea;
				constants.MostlyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.IndirectBrightOverrideForOfficeWalkway;
				constants.CompletelyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.IndirectBrightOverrideForOfficeAreaNearWindow;

				constants.CompletelyLightLevel = "CompletelyBrightLightLevel";
				constants.MostlyLightLevel = "MostlyBrightLightLevel";
				constants.PartiallyLightLevel = "PartiallyBrightLightLevel";
				// The default visor position comes from configuration here, whereas the hold-visor
				// type fixes it at 0.
				constants.DefaultVisorPosition = Belridor.Gulliver.Infrastructure.Configuration.HyperionDefaultsConfiguration.Instance.BrightOverridePosition;
				
				// Registered under the concrete type, so HyperionFlyWeightFactory for this type
				// reads back the same constants.
				HyperionOverrideConstants.RegisterHyperionOverrideConstants(typeof(HyperionIndirectBrightnessSettings), constants);
			}
		}

		#endregion Static Methods

		/// <summary>
		/// No runtime object exists for this type; the property always returns null.
		/// </summary>
		public override Infrastructure.RuntimeDomainObjectFramework.IRuntimeDomainObject RuntimeDomainObject { get { return null; } }
	}
}
