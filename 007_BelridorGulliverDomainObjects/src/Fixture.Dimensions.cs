/*
 * Works out, for a fixture whose object type has fixture info, which dimension values (family,
 * fixture type, load type and others) are allowed and which other dimensions must change when one
 * changes, by giving FixtureFilterInfoData the fixture's current dimension map.
 * GetFixtureDimensions, UpdateDimension and Matches throw NotSupportedException here, so those
 * paths work only when they are overridden. The class also keeps the configuration child in step
 * with whether the product is configurable, and links the fixture to a FixtureGroup through
 * association callbacks. It checks heat and cool setpoints against their ranges and their minimum
 * gap, and loads per-floor placement counts from the project database.
 */
namespace Belridor.Gulliver.DomainObjects
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using CoreInfrastructure.Logging;
	using DomainObjects.FloorPlan;
	using FeatureFlagServiceProvider;
	using Infrastructure;
	using Infrastructure.BusinessRuleFramework;
	using Infrastructure.DatabaseFramework;
	using Infrastructure.DomainObjectFramework;
	using Infrastructure.I18N;
	using Infrastructure.myBelridorService;
	using Infrastructure.ReferenceLazyLoad;
	using Infrastructure.Utilities;
	using InfoObjects.ModelInfo;
	using Belridor.Gulliver.CoreInfrastructure;

	/// <summary>
	/// Class representing a fixture in Project
	/// </summary>
	public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
	{
		/// <summary>
		/// Private API used to update and raise notification on configuration information
		/// </summary>
		private void UpdateConfigurationInformation()
		{
			// When the FixtureConfiguration feature flag is off, the configuration child is left
			// untouched and no ValidationStatus change is raised.
			if (!FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.FixtureConfiguration))
			{
				return;
			}

			// There are three cases. A configurable product with no child fetches one. A
			// configurable product with a child resets it. A product that is not configurable but
			// has a child clears it. With neither, nothing changes, but the notification below is
			// still raised.
			if (this.IsConfigurableProduct)
			{
				if (null == ConfigurationInformation)
				{
					// "upgrading", set configuration information
					SetConfigurationInformation();
				}
				else
				{
					// "existing", it may have changed family...
					ConfigurationInformation.ResetConfigurationInformation();
				}
			}
			else if (null != ConfigurationInformation)
			{
				// "downgrading", remove configuration information
				ClearConfigurationInformation();
			}

			// Raised on every path past the flag check, even when the set or clear helper has
			// already raised it once.
			OnPropertyChanged(nameof(ValidationStatus));
		}

		/// <summary>
		/// Private API to fetch and associate configuration information object
		/// </summary>
		private void SetConfigurationInformation()
		{
			// Fetch loads and attaches the child, then ValidationStatus is raised so that
			// listeners read the new state.
			configurationInformationSingleChild.Fetch();
			OnPropertyChanged(nameof(ValidationStatus));
		}

		/// <summary>
		/// Private API to remove and unassociate configuration information object
		/// </summary>
		private void ClearConfigurationInformation()
		{
			// Clear detaches the child, then ValidationStatus is raised so that listeners see it
			// is gone.
			configurationInformationSingleChild.Clear();
			OnPropertyChanged(nameof(ValidationStatus));
		}

		/// <summary>
		/// utility method to propagage validation status changes to a this object's validation status
		/// </summary>
		/// <param name="sender">event source</param>
		/// <param name="e">change event args</param>
		private void ConfigurationInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only ValidationStatus is passed on, so this fixture's ValidationStatus notification
			// follows the child's, and every other property change of the child is ignored.
			if (e.PropertyName == nameof(ValidationStatus))
			{
				OnPropertyChanged(e.PropertyName);
			}
		}

		/// <summary>
		/// Returns the possible dimension values for a fixture related by a path.
		/// </summary>
		/// <param name="dimensionType">Dimension type</param>
		/// <param name="families">Fixture Families</param>
		/// <returns>Possible Dimension values</returns>
		public ReadOnlyCollection<KeyValuePair<FixtureDimension, bool>> GetAllPossibleDimensionValues(FixtureDimensionType dimensionType, params InfoObjects.ModelInfo.FixtureFamily[] families)
		{
			// Object types without fixture info fall through to the NotSupportedException at the
			// end.
			if (ObjectType.HasFixtureInfo())
			{
				List<KeyValuePair<FixtureDimension, bool>> dims = new List<KeyValuePair<FixtureDimension, bool>>();

				// For the Family dimension the families argument is ignored and candidates come
				// from GetAvailableFamilies for this fixture's object type; each entry there is
				// distinct, so no duplicate check is made.
				if (dimensionType == FixtureDimensionType.Family)
				{
					foreach (FixtureFamily fixFamily in GetAvailableFamilies(ObjectType))
					{
						bool result = IsAllowed(fixFamily);
						dims.Add(new KeyValuePair<FixtureDimension, bool>(fixFamily, result));
					}
				}
				else
				{
					// For the other dimension types each family passed in adds its values. A value
					// shared by two families is checked and added only once, at its first
					// appearance, so the output keeps first-seen order. An empty families array
					// gives an empty list.
					foreach (FixtureFamily family in families)
					{
						foreach (FixtureDimension dimVal in FixtureDimensionTypeExtensionMethods.GetFixtureDimensionValues(dimensionType, family))
						{
							if (!dims.Any(dim => dim.Key == dimVal))
							{
								bool result = IsAllowed(dimVal);
								dims.Add(new KeyValuePair<FixtureDimension, bool>(dimVal, result));
							}
						}
					}
				}

				return dims.AsReadOnly();
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Obtains boolean result indicating whether the given dimension is allowed.
		/// </summary>
		/// <param name="dimension">Dimension.</param>
		/// <returns>Boolean result.</returns>
		private bool IsAllowed(FixtureDimension dimension)
		{
			bool result = false;
			var fixtureDimensions = GetFixtureDimensions();
			// This builds a what-if path: the fixture's current dimensions with the candidate put
			// into its own slot. For example, current {Family=A, FixtureType=T, LoadType=L} with
			// candidate Family=B gives {Family=B, FixtureType=T, LoadType=L}.
			fixtureDimensions[dimension.GetDimensionType()] = dimension;

			// Obtains the actual fixtureinfo if dimension type is FixtureType or Family
			var fixtureInfo = FixtureInfo;

			// Family and fixture type select the FixtureInfo record, so a change to either looks
			// up the record for the new pair; every other dimension reuses the fixture's current
			// FixtureInfo.
			if (dimension.GetDimensionType() == FixtureDimensionType.FixtureType || dimension.GetDimensionType() == FixtureDimensionType.Family)
			{
				// The map must hold both Family and FixtureType keys, or the indexer throws
				// KeyNotFoundException. If no record has that pair, fixtureInfo is null and the
				// value is reported as not allowed.
				fixtureInfo = FixtureInfo.FixtureInfoList.FirstOrDefault(
					p => p.Family == fixtureDimensions[FixtureDimensionType.Family] &&
					p.FixtureType == fixtureDimensions[FixtureDimensionType.FixtureType]);
			}

			// Check the fixture filter object for the possible path
			if (fixtureInfo != null)
			{
				// The value is allowed only when the filter data holds a path matching this info
				// and the whole modified dimension map.
				result = FixtureFilterInfoData.Instance.ContainsFixtureFilterInfo(fixtureInfo, fixtureDimensions);
			}

			return result;
		}

		/// <summary>
		/// Obtain all fixture dimension dependencies based on a path.
		/// </summary>
		/// <returns>Dependencies.</returns>
		protected virtual Dictionary<FixtureDimensionType, FixtureDimension> GetFixtureDimensions()
		{
			// Each fixture kind must supply its map from dimension type to current value. The base
			// throws, so IsAllowed, GetAllPossibleDimensionValues,
			// GetDependentDimensionsThatNeedChange and UpdateFixtureWithLastUsedProperties fail on
			// a type that does not override this.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Obtains FixtureManager.FixtureParameters for the current fixture.
		/// </summary>
		/// <returns>Fixture parameters.</returns>
		internal FixtureParameters GetFixtureParameters()
		{
			// A null fixtureControllerModelInfo gives false for IsControlledByAWN instead of
			// throwing.
			FixtureParameters fixParams = new FixtureParameters()
			{
				FixturePower = FixtureWattage,
				BallastInterface = BallastInterface,
				LoadBoostPercentage = LoadType.GetLoadBoost(),
				IsSmartLoadFixture = IsSmartLoadFixture,
				IsControlledByAWN = fixtureControllerModelInfo?.IsHerculesController() ?? false
			};

			return fixParams;
		}

		/// <summary>
		/// Updates the current fixture to last created fixture's properties
		/// </summary>
		public void UpdateFixtureWithLastUsedProperties()
		{
			// Get the last fixture of the same type from the list of observable fixtures which is an ordered list and is the list in which a new fixture properties are applied
			Fixture lastFixture = Project.Fetch().ObservableFixtures.LastOrDefault(fix => fix.ObjectType == ObjectType && !fix.IsWhiteTunableFixture && fix != this);

			// The source is the last fixture in ObservableFixtures with the same object type,
			// excluding white tunable fixtures and this fixture. Copying happens only when its own
			// dimension combination is still a path in the filter data, so a combination that is
			// no longer valid is never applied.
			if (lastFixture != null &&
				FixtureFilterInfoData.Instance.ContainsFixtureFilterInfo(FixtureInfo.Fetch(lastFixture.FixtureInfo.Id), lastFixture.GetFixtureDimensions()))
			{
				// Update all dimensions in a loop, then copy Voltage.
				foreach (FixtureDimension fixtureDimension in lastFixture.GetFixtureDimensions().Values)
				{
					// Each dimension goes through UpdateDimension, in the order the source's
					// dictionary lists them; Voltage is not a dimension, so it is copied on its
					// own afterwards.
					UpdateDimension(fixtureDimension);
				}

				Voltage = lastFixture.Voltage;               
			}
		}

		/// <summary>
		/// Updates the specific fixture dimension.
		/// </summary>
		/// <param name="depDimension">Modified fixture dimension</param>
		protected virtual void UpdateDimension(FixtureDimension depDimension)
		{
			// How a dimension is applied depends on the fixture kind; the base throws
			// NotSupportedException.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Checks if the dimension belongs to the existing fixture or not.
		/// </summary>
		/// <param name="dimensionValue">dimension value</param>
		/// <returns>Boolean result.</returns>
		protected virtual bool Matches(FixtureDimension dimensionValue)
		{
			// GetDependentDimensionsThatNeedChange uses this to drop values the fixture already
			// holds; the base throws.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Get fixture families available for the given fixture type.
		/// </summary>
		/// <param name="objectType">Fixture Type</param>
		/// <returns>Fixture Families</returns>
		public static InfoObjects.ModelInfo.FixtureFamily[] GetAvailableFamilies(ObjectType objectType)
		{
			// Each object type maps to a fixed family list; an object type not in the switch
			// returns an empty array.
			List<FixtureFamily> selectedFixtures = new List<FixtureFamily>();

			switch (objectType)
			{
				case ObjectType.LumaWatt:
					// LumaWatt families are offered only when the current user's channels allow
					// them, checked one family at a time in this fixed order.
					if (IsFixtureFamilyCompatibleWithChannel(FixtureFamily.Stairwell))
					{
						selectedFixtures.Add(FixtureFamily.Stairwell);
					}

					if (IsFixtureFamilyCompatibleWithChannel(FixtureFamily.LinearRecessed))
					{
						selectedFixtures.Add(FixtureFamily.LinearRecessed);
					}

					if (IsFixtureFamilyCompatibleWithChannel(FixtureFamily.VideoTeleconference))
					{
						selectedFixtures.Add(FixtureFamily.VideoTeleconference);
					}

					break;
				case ObjectType.CreeStyle:
					selectedFixtures.Add(FixtureFamily.Cree);
					break;
				// LineLink offers five families, in the order added, with no channel check.
				case ObjectType.LineLink:
					selectedFixtures.Add(FixtureFamily.TRI);
					selectedFixtures.Add(FixtureFamily.SLI);
					selectedFixtures.Add(FixtureFamily.LPEC);
					selectedFixtures.Add(FixtureFamily.ASC);
					selectedFixtures.Add(FixtureFamily.LPASC);
					break;
			}

			return selectedFixtures.ToArray();
		}

        private static bool IsFixtureFamilyCompatibleWithChannel(FixtureFamily fixtureFamily)
        {
            // A user with ChannelTypes.NONE sees every family and no lookup is done. Otherwise the
            // channel manager checks the model id of the first FixtureInfo record with that
            // family, and First throws InvalidOperationException if there is none.
            return UserManager.Instance.GetCurrentUser().ChannelTypes == ChannelTypes.NONE ||
                Singleton<Database.ChannelManager>.Instance.IsModelCompatiblewithUserChannels(
                FixtureInfo.FixtureInfoList.First(info => info.Family == fixtureFamily).ModelInfo.Id);
        }
		/// <summary>
		/// Obtains dimensions that need change based on the changed dimension.
		/// </summary>
		/// <param name="changingDimensionValue">Changing dimension value.</param>
		/// <returns>Dependent dimensions.</returns>
		public ReadOnlyCollection<FixtureDimension> GetDependentDimensionsThatNeedChange(FixtureDimension changingDimensionValue)
		{
			if (ObjectType.HasFixtureInfo())
			{
				var fixtureDimensions = GetFixtureDimensions();
				FixtureInfo info = GetFixtureInfo(changingDimensionValue);

				// The filter data takes the current dimension map and the changing value and
				// returns the dimensions of a solution path. Nulls, the changing value itself and
				// values the fixture already holds are dropped, leaving only the dimensions that
				// really have to change.
				return FixtureFilterInfoData.Instance.GetFixtureFilterInfoSolution(info, fixtureDimensions, changingDimensionValue)
					.ToList()
					.Where(dim => dim != null && dim != changingDimensionValue && !this.Matches(dim)).ToList().AsReadOnly();
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns the appropriate load type id based on the type of the updated fixture dimension.
		/// </summary>
		/// <param name="fixtureDimension">Fixture dimensions.</param>
		/// <returns>Load Type id.</returns>
		internal LoadType GetLoadTypeFromUpdatedFixtureDimension(FixtureDimension fixtureDimension)
		{
			// Unassigned is returned when neither the dimension nor the dimensions it forces carry
			// a load type.
			var loadType = LoadType.Unassigned;

			if (fixtureDimension.GetDimensionType() == FixtureDimensionType.LoadType)
			{
				// A load-type dimension is cast to FixtureLoadType and its ID is converted to the
				// LoadType enum, which relies on the two numberings matching.
				loadType = (LoadType)((FixtureLoadType)fixtureDimension).ID;
			}
			else
			{
				// try to obtain the load type from dependencies
				var depenDimension = GetDependentDimensionsThatNeedChange(fixtureDimension).FirstOrDefault(dim => dim.GetDimensionType() == FixtureDimensionType.LoadType);
				// Otherwise the first load-type dimension among those the change forces is used.
				if (depenDimension != null)
				{
					loadType = (LoadType)((FixtureLoadType)depenDimension).ID;
				}
			}

			return loadType;
		}

		#region Associations

		/// <summary>
		/// Gets or sets the fixture's associated fixture group.
		/// </summary>
		[Exportable]
		public FixtureGroup AssociatedFixtureGroup
		{
			get
			{
				// The lazy reference is created only on the first set, so a fixture that was never
				// linked returns null.
				if (associatedFixtureGroup != null)
				{
					return associatedFixtureGroup.Value;
				}
				return null;
			}

			private set
			{
				// An existing lazy reference is reused, so only its value changes; the first set
				// wraps the group in a new reference.
				if (this.associatedFixtureGroup != null)
				{
					this.associatedFixtureGroup.Value = value;
					return;
				}

				this.associatedFixtureGroup = new ReferenceLazyLoad<uint, ObjectType, FixtureGroup>(value);
			}
		}

		#region IAssociationObject<Fixture> Members

		private FixtureGroup GetAssociatedFixtureGroup() => this.AssociatedFixtureGroup;

		private void SetAssociatedFixtureGroup(FixtureGroup newFixtureGroup)
		{
			// The current group is read before it is overwritten, because the cleanup below needs
			// the old group.
			FixtureGroup currentfixtureGroup = this.AssociatedFixtureGroup;

			// Setting the same group again does nothing, and raises no change notification.
			if (currentfixtureGroup != newFixtureGroup)
			{
				this.AssociatedFixtureGroup = newFixtureGroup;

				// When the fixture leaves a group that would keep exactly one other fixture, that
				// group's switch leg groups move to the remaining fixture and the group is
				// deleted. For example, a group of this fixture plus fixture B ends with its
				// switch legs on B and no group.
				if (newFixtureGroup == null)
				{
					// Condition when the existing fixture group should be deleted.
					if (currentfixtureGroup != null &&
						!currentfixtureGroup.IsDeleted &&
						currentfixtureGroup.GetAssignedFixtures().Count(fixture => !fixture.Equals(this)) == 1)
					{
						var remainingFixture = currentfixtureGroup.GetAssignedFixtures().First(fix => !fix.Equals(this));
						// ToList builds the list of switch leg groups before the reassignments
						// run.
						currentfixtureGroup.GetAssignedSwitchLegGroups().ToList().ForEach(
							swlg => swlg.AssignFixtureGroup(remainingFixture));

						// The group is deleted only after its switch leg groups have moved to the
						// remaining fixture.
						currentfixtureGroup.Delete();
					}
				}
				else
				{
					// New fixture group exists, need to assign the switchleg groups of the new group.
					foreach (SwitchLegGroup newSwlg in newFixtureGroup.GetAssignedSwitchLegGroups())
					{
						// When joining a group, each switch leg group already on the new group is
						// assigned that group again, now that this fixture is linked to it.
						newSwlg.AssignFixtureGroup(newFixtureGroup);
					}
				}

				// Raised once, after the link change and any cleanup, and it also marks the
				// fixture dirty.
				this.RaisePropertyChangeAndMarkDirty(nameof(AssociatedFixtureGroup));
			}
		}

		/// <summary>
		/// The load path sets the reference directly and skips the cleanup, the switch leg updates
		/// and the dirty marking done in SetAssociatedFixtureGroup.
		/// </summary>
		private void LoadAssociatedFixtureGroup(FixtureGroup fixtureGroup) => this.AssociatedFixtureGroup = fixtureGroup;

		/// <summary>
		/// Sets the callback methods for fixture's associated fixture group.
		/// </summary>
		/// <param name="callbackMethods">Callback method</param>
		public void SetAssociationCallback(AssociationCallbackMethods<Fixture, FixtureGroup> callbackMethods)
		{
			// The unassign delegate is chosen from the group linked at the time of this call, so a
			// group linked later is not used until this is called again.
			callbackMethods.SetCallbackMethods(
			   this.GetAssociatedFixtureGroup,
			   this.SetAssociatedFixtureGroup,
			   this.AssociatedFixtureGroup != null ? this.AssociatedFixtureGroup.UnassignFixture : callbackMethods.NullUnassignDelegate,
			   this.LoadAssociatedFixtureGroup);
		}
		#endregion

		#endregion

		#region Set Point Handling

		/// <summary>
		/// Set the default heat and cool set points.
		/// </summary>
		/// <param name="loadType">Load type.</param>
		public void SetDefaultSetPoints(LoadType loadType)
		{
			// Only fixtures whose current load type properties are HVAC properties get defaults;
			// for others nothing changes.
			if (this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HeatingVentilationAirConditioning)
			{
				((HeatingVentilationAirConditioningLoadTypeProperties)this.currentLoadTypeProperties).SetDefaultSetPoints(loadType);
			}
		}

		/// <summary>
		/// Validate the heat and cool setpoints
		/// </summary>
		/// <param name="heatSetpoint">Heat setpoint</param>
		/// <param name="coolSetpoint">Cool Setpoint</param>
		internal void ValidateHeatAndCool(double heatSetpoint, double coolSetpoint)
		{
			// Single setpoint HVAC zones skip the heat range check and the ordering and gap checks
			// below, leaving only the cool range check.
			if (!this.IsAssociatedWithSingleSetpointHVACZone)
			{
				this.ValidateHeat(heatSetpoint);
			}

			// Each check throws a PreValidationException, so validation stops at the first
			// failure.
			this.ValidateCool(coolSetpoint);

			// Nothing wrong with a single setpoint HVAC zone (with no heating sensor) having a low setpoint above a high setpoint
			if (!this.IsAssociatedWithSingleSetpointHVACZone)
			{
				this.ValidateHeatLessThanCool(heatSetpoint, coolSetpoint);
				this.ValidateHeatCoolDelta(heatSetpoint, coolSetpoint);
			}
		}

		/// <summary>
		/// Validate the heat and cool setpoints without having multiply factor
		/// </summary>
		/// <param name="heatSetpoint">Heat setpoint in ABS temperature</param>
		/// <param name="coolSetpoint">Cool Setpoint in ABS temperature</param>
		internal void ValidateHeatAndCoolHavingMultiplyFactor(double heatSetpoint, double coolSetpoint)
		{
			// Runs the same checks in the same order as ValidateHeatAndCool, using the variants
			// that first pass each setpoint through
			// PresetAssignment.GetTargetSetPointInTemperatureUnit.
			if (!this.IsAssociatedWithSingleSetpointHVACZone)
			{
				this.ValidateHeatHavingMultiplyFactor(heatSetpoint);
			}

			this.ValidateCoolHavingMultiplyFactor(coolSetpoint);

			// Nothing wrong with a single setpoint HVAC zone (with no heating sensor) having a low setpoint above a high setpoint
			if (!this.IsAssociatedWithSingleSetpointHVACZone)
			{
				// The ordering check uses the raw inputs, while the gap check below uses the
				// converted values.
				this.ValidateHeatLessThanCool(heatSetpoint, coolSetpoint);
				double targetheat = PresetAssignment.GetTargetSetPointInTemperatureUnit(heatSetpoint);
				double targetcool = PresetAssignment.GetTargetSetPointInTemperatureUnit(coolSetpoint);
				// Here First multiplier by TemperatureUnit multiplier & then extract delta in relative form,
				// because we do not have the multiplier of delta but need TemperatureUnits multiplier
				byte targetdelta = (byte)TemperatureConverter.GetRelativeTemperature(Project.Fetch().TemperatureUnits, this.SetPointHeatCoolDelta);
				// Here the minimum gap comes from SetPointHeatCoolDelta converted with the
				// project's TemperatureUnits and cut to a byte.
				this.ValidateHeatCoolDelta(targetheat, targetcool, targetdelta);
			}
		}

		/// <summary>
		/// Validate heatsetpoint
		/// </summary>
		/// <param name="heatSetpoint">Heat setpoint</param>
		internal void ValidateHeat(double heatSetpoint)
		{
			// The range is inclusive: a setpoint equal to MinHeatSetpoint or MaxHeatSetpoint
			// passes.
			if (heatSetpoint < this.MinHeatSetpoint || heatSetpoint > this.MaxHeatSetpoint)
			{
				string heat = DomainObjectBase.stringManager.GetString(I18NStringKey.Heat);

				// The bounds in the message are converted to absolute temperature in this
				// fixture's TemperatureUnits and rounded to whole numbers by Convert.ToUInt32,
				// which rounds halves to even.
				throw new PreValidationException(I18NStringKey.InvalidSetpointTemperature_Message, BusinessRulesErrorCodeEnum.InvalidSetpointTemperature, heat, Convert.ToUInt32(TemperatureConverter.GetAbsoluteTemperature(
						this.TemperatureUnits, this.MinHeatSetpoint)), Convert.ToUInt32(TemperatureConverter.GetAbsoluteTemperature(this.TemperatureUnits, this.MaxHeatSetpoint)), this.TemperatureUnits.Notation());
			}
		}

		/// <summary>
		/// Validate heatsetpoint having multiply factor
		/// </summary>
		/// <param name="heatSetpoint">Heat setpoint in ABS temperature</param>
		internal void ValidateHeatHavingMultiplyFactor(double heatSetpoint)
		{
			// The input is converted first, and the bounds are built from MinHeatSetpoint and
			// MaxHeatSetpoint in the project's TemperatureUnits, not in the fixture's.
			double targetheat = PresetAssignment.GetTargetSetPointInTemperatureUnit(heatSetpoint);

			TemperatureUnitType currentTemperatureUnitType = Project.Fetch().TemperatureUnits;
			double minHeatAbsoluteTemperature = Convert.ToDouble(TemperatureConverter.GetAbsoluteTemperature(currentTemperatureUnitType, this.MinHeatSetpoint));
			double maxHeatAbsoluteTemperature = Convert.ToDouble(TemperatureConverter.GetAbsoluteTemperature(currentTemperatureUnitType, this.MaxHeatSetpoint));
			if (targetheat < minHeatAbsoluteTemperature || targetheat > maxHeatAbsoluteTemperature)
			{
				string heat = DomainObjectBase.stringManager.GetString(I18NStringKey.Heat);
				// Unlike ValidateHeat, this passes the bounds to the message as doubles, without
				// rounding.
				throw new PreValidationException(I18NStringKey.InvalidSetpointTemperature_Message, BusinessRulesErrorCodeEnum.InvalidSetpointTemperature, heat, minHeatAbsoluteTemperature, maxHeatAbsoluteTemperature, currentTemperatureUnitType.Notation());
			}
		}

		/// <summary>
		/// Validate coolsetpoint
		/// </summary>
		/// <param name="coolSetpoint">Cool setpoint</param>
		internal void ValidateCool(double coolSetpoint)
		{
			// The range is inclusive, as for heat. The message label names the single HVAC
			// setpoint for single setpoint zones and cool otherwise, and the error code is the
			// cool one.
			if (coolSetpoint < this.MinCoolSetpoint || coolSetpoint > this.MaxCoolSetpoint)
			{
                string cool = this.IsAssociatedWithSingleSetpointHVACZone
                    ? DomainObjectBase.stringManager.GetString(I18NStringKey.SetpointHVACTemperature)
                    : DomainObjectBase.stringManager.GetString(I18NStringKey.Cool);
                throw new PreValidationException(I18NStringKey.InvalidSetpointTemperature_Message, BusinessRulesErrorCodeEnum.InvalidCoolSetpointTemperature, cool, Convert.ToUInt32(TemperatureConverter.GetAbsoluteTemperature(
						this.TemperatureUnits, this.MinCoolSetpoint)), Convert.ToUInt32(TemperatureConverter.GetAbsoluteTemperature(this.TemperatureUnits, this.MaxCoolSetpoint)), this.TemperatureUnits.Notation());
			}
		}

		/// <summary>
		/// Validate coolsetpoint having multiply factor
		/// </summary>
		/// <param name="coolSetpoint">Cool setpoint in ABS temperature</param>
		internal void ValidateCoolHavingMultiplyFactor(double coolSetpoint)
		{
			// Same conversion and project-unit bounds as ValidateHeatHavingMultiplyFactor, applied
			// to the cool limits.
			double targetCool = PresetAssignment.GetTargetSetPointInTemperatureUnit(coolSetpoint);

			TemperatureUnitType currentTemperatureUnitType = Project.Fetch().TemperatureUnits;
			double minCoolAbsoluteTemperature = Convert.ToDouble(TemperatureConverter.GetAbsoluteTemperature(currentTemperatureUnitType, this.MinCoolSetpoint));
			double maxCoolAbsoluteTemperature = Convert.ToDouble(TemperatureConverter.GetAbsoluteTemperature(currentTemperatureUnitType, this.MaxCoolSetpoint));

			if (targetCool < minCoolAbsoluteTemperature || targetCool > maxCoolAbsoluteTemperature)
			{
                string cool = this.IsAssociatedWithSingleSetpointHVACZone
                    ? DomainObjectBase.stringManager.GetString(I18NStringKey.SetpointHVACTemperature)
                    : DomainObjectBase.stringManager.GetString(I18NStringKey.Cool);
                throw new PreValidationException(I18NStringKey.InvalidSetpointTemperature_Message, BusinessRulesErrorCodeEnum.InvalidCoolSetpointTemperature, cool, minCoolAbsoluteTemperature, maxCoolAbsoluteTemperature, currentTemperatureUnitType.Notation());
			}
		}

		/// <summary>
		/// Validate heat setpoint is less than cool setpoint
		/// </summary>
		/// <param name="heatSetpoint">Heat setpoint</param>
		/// <param name="coolSetpoint">Cool Setpoint</param>
		private void ValidateHeatLessThanCool(double heatSetpoint, double coolSetpoint)
		{
			// Uses the default message for heat lower than cool; callers that need another text
			// pass their own key to the overload.
			this.ValidateHeatLessThanCool(heatSetpoint, coolSetpoint, I18NStringKey.HeatLowerthanCoolTemp_Message);
		}

		/// <summary>
		/// Validate heat setpoint is less than cool setpoint
		/// </summary>
		/// <param name="heatSetpoint">Heat setpoint</param>
		/// <param name="coolSetpoint">Cool Setpoint</param>
		/// <param name="errorStringKey">Error String Key</param>
		internal void ValidateHeatLessThanCool(double heatSetpoint, double coolSetpoint, I18NStringKey errorStringKey)
		{
			// Equal setpoints pass and only heat strictly above cool fails; for example, heat 22
			// with cool 21 throws.
			if (heatSetpoint > coolSetpoint)
			{
				throw new PreValidationException(errorStringKey, BusinessRulesErrorCodeEnum.FIXTURE_SETPOINT_TEMPERATURE_COMBINATION_VIOLATION);
			}
		}

		/// <summary>
		/// Validate delta between the heat and cool setpoint
		/// </summary>
		/// <param name="heatSetpoint">Heat setpoint</param>
		/// <param name="coolSetpoint">Cool Setpoint</param>
		internal void ValidateHeatCoolDelta(double heatSetpoint, double coolSetpoint)
		{
			// Here First multiplier by TemperatureUnit multiplier & then extract delta in relative form,
			// because we do not have the multiplier of delta but need TemperatureUnits multiplier
			double multipliedheatSetpoint = (double)TemperatureConverter.GetAbsoluteTemperature(this.TemperatureUnits, heatSetpoint);
			double multipliedcoolSetpoint = (double)TemperatureConverter.GetAbsoluteTemperature(this.TemperatureUnits, coolSetpoint);
			// The setpoints become absolute values and the configured delta a relative value, all
			// in this fixture's TemperatureUnits, and the byte cast drops any fraction of the
			// delta.
			byte minimumheatCoolDelta = (byte)TemperatureConverter.GetRelativeTemperature(this.TemperatureUnits, this.SetPointHeatCoolDelta);
			this.ValidateHeatCoolDelta(multipliedheatSetpoint, multipliedcoolSetpoint, minimumheatCoolDelta);
		}

		/// <summary>
		/// Validate delta between the heat and cool setpoint
		/// </summary>
		/// <param name="unitSensitiveHeat">unit sensitive heat setpoint</param>
		/// <param name="unitSensitiveCool">unit sensitive cool setpoint</param>
		/// <param name="unitSensitiveDelta">unit sensitive setpoint delta</param>
		private void ValidateHeatCoolDelta(double unitSensitiveHeat, double unitSensitiveCool, byte unitSensitiveDelta)
		{
			// The gap must be at least the delta. For example, heat 20 and cool 22 with delta 3
			// give 2 < 3 and throw, while cool 23 gives exactly 3 and passes.
			if (unitSensitiveCool - unitSensitiveHeat < unitSensitiveDelta)
			{
				throw new PreValidationException(I18NStringKey.HeatCoolDeltaLess_Message, BusinessRulesErrorCodeEnum.FIXTURE_SETPOINT_TEMPERATURE_COMBINATION_VIOLATION, unitSensitiveDelta);
			}
		}

		#endregion

		private void GetCountOnSheetMapping()
		{
			// Queries sel_FIXTURECOUNTONFLOORS for this fixture's Id; each row gives a parent id,
			// an assignment id and a count, and the provider is disposed after the loop.
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_FIXTURECOUNTONFLOORS"))
			{
				provider.Add("@FIXTUREID", Id);

				IBelridorDataReader dr = provider.ExecuteReader();
				// These three values are overwritten on every row and carry nothing from one row
				// to the next.
				uint parentDomainObject = 0;
				uint fixtureItemId = 0;
				uint fixtureOnFloorCount = 0;
				while (dr.Read())
				{
					parentDomainObject = dr.GetNotNullUInt32("PARENTID");
					fixtureItemId = dr.GetNotNullUInt32("FIXTUREASSIGNMENTID");
					fixtureOnFloorCount = dr.GetNotNullUInt32("FIXTURECOUNT");

					// Floor rows are counted against the parent itself; every other row is treated
					// as an area and counted against that area's default parent floor.
					if (dr.GetBool("ISFLOOR"))
					{
						// Update the count map directly without calling method ComputeSheetMap
						FixtureAssignmentsCountOnFloors.UpdateContextualCount(fixtureItemId, parentDomainObject, fixtureOnFloorCount);
					}
					else
					{
						// A row whose area cannot be fetched, or whose area has no default parent
						// floor, is skipped without error.
						Area area = Area.Fetch(parentDomainObject);
						if (area != null)
						{
							GraphicalSheet sheet = area.DefaultParentFloor;
							if (sheet != null)
							{
								// Update the count map directly without calling method ComputeSheetMap
								FixtureAssignmentsCountOnFloors.UpdateContextualCount(fixtureItemId, sheet.Id, fixtureOnFloorCount);
							}
						}
					}
				}
			}
		}
	}
}
