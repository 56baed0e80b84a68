/*
 * Builds the level, locked-level and chroma choices for lighting zones, and pushes a chosen value
 * from a room (area) or a zone group (zone layer) down to each zone's preset assignment. The
 * handler registers for the LightingZone assign type and overrides base-class hooks. The Get
 * methods read cached aggregates on AreaModelView or ZoneLayerModelView and return null where
 * zones disagree. The Update methods write the aggregate first and then each assigned zone,
 * putting a zone's old value back when its preset assignment raises PreValidationException.
 * UpdatePresetAssignmentForSelectedPresetInternal links zones to a preset's assignments and fills
 * the active counts and aggregates that the getters read.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
	#region

	using Belridor.Gulliver.CoreInfrastructure;
	using Belridor.Gulliver.Infrastructure;
	using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
	using Belridor.Gulliver.Infrastructure.Configuration;
	using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using Belridor.Gulliver.Infrastructure.ExceptionFramework;
	using Belridor.Gulliver.Infrastructure.I18N;
	using Belridor.Gulliver.Infrastructure.Utilities;
	using Belridor.Gulliver.InfoObjects.ReferenceInfo;
	using Enums = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
	using Belridor.Gulliver.ModelViews;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	#endregion

	/// <summary>
	/// Represents LightingZoneAssignableObjectHandler class.
	/// </summary>    
	public class LightingZoneAssignableObjectHandler : ZoneAssignObjectTypeHandler
	{
		#region "Constructors"

		/// <summary>
		/// Initializes a new instance of the LightingZoneAssignableObjectHandler class.
		/// </summary>
		public LightingZoneAssignableObjectHandler() : base(AssignObjectType.LightingZone)
		{
		}

		#endregion

		#region "Methods"

		/// <summary>
		/// Method to Update the Level Value ControlAssigment Collection
		/// </summary>
		/// <param name="assignableObjectModelView">active selected AssignableObject</param>
		/// <returns>UpdatedLevelValueCollection</returns>
		protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
		{
			// Picks the level choices for one selected object. A zone layer is handled as a group.
			// A zone that already has a preset assignment reuses that assignment's
			// LevelParameterCollection. An unassigned object gets a default list built from its
			// control type. The result stays null for a control type that no case below matches.
			List<ParameterValueDisplayObject> updatedLevelValueCollection = null;
			ZoneLayerModelView zoneLayerModelView = assignableObjectModelView as ZoneLayerModelView;
			if (zoneLayerModelView != null)
			{
				// Zone layers return early, so the mixed-type rules in
				// GetLevelValueCollectionForZoneLayersInternal apply instead of a single zone's
				// control type.
				return this.GetLevelValueCollectionForZoneLayersInternal(zoneLayerModelView);
			}

			if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
			{
				updatedLevelValueCollection = assignableObjectModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection;
				// For a dimmer local load, the GoTo entry is taken out and a localized dim-text
				// entry with value -1 and command GoTo is put first. GetSelectedLevelValueInternal
				// builds an entry with the same text, value and command for the current selection.
				// First expects the list to hold a GoTo entry.
				if (assignableObjectModelView.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad)
				{
					updatedLevelValueCollection.Remove(updatedLevelValueCollection.First(x => x.DisplayObjectCommand == AssignmentCommandType.Goto));
					updatedLevelValueCollection.Insert(0, new ParameterValueDisplayObject(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.REF_CONTROL_ASSIGNMENT_DIM_TXT), -1, AssignmentCommandType.Goto));
				}
			}
			else
			{
				// zoneModelView is null when the object is not a zone. The Dimmed branch lets a
				// null zone view receive the flash choices, while the Switched branch needs a
				// zone view before it adds GoToSecuritySwitchedFlash.
				ZoneModelView zoneModelView = assignableObjectModelView as ZoneModelView;
				switch (assignableObjectModelView.ControlType)
				{
					case ControlType.Dimmed:
						// Dimmed choices are the Unaffected defaults followed by the GotoLevel defaults;
						// the list keeps the order of the AddRange calls.
						updatedLevelValueCollection = new List<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(assignableObjectModelView.ControlType, AssignmentCommandType.Unaffected));
						updatedLevelValueCollection.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(assignableObjectModelView.ControlType, AssignmentCommandType.GotoLevel));
						if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
						{
							// QSE-CI-Legacy and RadioRa3 supports flash except for DMX Load
							if (zoneModelView == null || !zoneModelView.LoadType.IsDMXLoad())
							{
								// GoToSecurityFlash defaults are added only under the product check
								// above, and only when the object is not a zone or its load is not
								// DMX.
								updatedLevelValueCollection.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(assignableObjectModelView.ControlType, AssignmentCommandType.GoToSecurityFlash));
							}
						}

						break;
					case ControlType.WhiteTune:
						// Colour-temperature choices are the Unaffected defaults plus the zone's own
						// ColorTempDisplayParameterValues.
						updatedLevelValueCollection = new List<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(assignableObjectModelView.ControlType, AssignmentCommandType.Unaffected));
						updatedLevelValueCollection.AddRange(zoneModelView.ColorTempDisplayParameterValues);
						break;
					case ControlType.Switched:
						// Handle Switching dialog
						updatedLevelValueCollection = new List<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(assignableObjectModelView.ControlType, AssignmentCommandType.Unaffected));
						// Switched choices are Unaffected then GotoSwitchedLevel. GoToSecuritySwitchedFlash follows only under
						// the product check, for a zone view whose load is not a CCO load type.
						updatedLevelValueCollection.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(assignableObjectModelView.ControlType, AssignmentCommandType.GotoSwitchedLevel));
						if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && zoneModelView != null && !zoneModelView.LoadType.IsCCOLoadType())
						{
							// QSE-CI-Legacy and RadioRa3 supports flash except for CCO Load
							updatedLevelValueCollection.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(assignableObjectModelView.ControlType, AssignmentCommandType.GoToSecuritySwitchedFlash));
						}

						break;
					case ControlType.ColorTuning:
						// Colour tuning takes its whole list from the assignable object itself,
						// with no default entries.
						updatedLevelValueCollection = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
						break;
					case ControlType.DALICCTOnly:
					case ControlType.ColorSmartLamp:
					case ControlType.WhiteTuneSmartLamp:
					case ControlType.Oblania:
						// Handle chroma zones
						updatedLevelValueCollection = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandType.GoToLoadState));
						break;
					case ControlType.Unknown:
						// ControlType.Unknown has no level choices and raises BelridorException with
						// the no-device caption key instead of returning a list.
						throw new BelridorException(I18NStringKey.REF_NODEVICE_CONTROLTYPECAPTION);
				}
			}

			return updatedLevelValueCollection;
		}

		/// <summary>
		/// Method to Update the Level von ControlAssignmentCollection for Areas
		/// </summary>
		/// <param name="areaModelView">Area Model View belongs to Selected Node</param>
		/// <returns>List of Level Value Control Assignment Collection in AssignableObjectModelViewBase</returns>
		protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
		{
			// Chooses one control type and parameter type for a room that may mix zone kinds, so
			// that the list fits every zone. Chroma only (no Lighting, no Switching) gives the
			// Chroma list with Level. Switching without Lighting gives the Switching list with
			// SwitchedLevel, or the Lighting list with Level when chroma zones are also present.
			// Anything else, including an empty set, gives the Lighting list with Level. Example:
			// {Switching, ChromaWarmDim} ends on the Lighting list.
			List<ParameterValueDisplayObject> listOfLevelOptions = null;
			ICollection<ControlType> controlTypesAvailable = this.GetControlTypesAvailableInArea(areaModelView);
			if (controlTypesAvailable.Any(type => type.IsChromaZoneControlType()) &&
			    !controlTypesAvailable.Contains(ControlType.Dimmed) &&
			    !controlTypesAvailable.Contains(ControlType.Switched))
			{
				// The cast to List relies on GetLevelValueCollectionForAreas returning a List,
				// which the override in this class does.
				listOfLevelOptions = (List<ParameterValueDisplayObject>)this.GetLevelValueCollectionForAreas(ControlType.Chroma, areaModelView, AssignmentCommandParameterType.Level);
			}
			else if (controlTypesAvailable.Contains(ControlType.Switched) && !controlTypesAvailable.Contains(ControlType.Dimmed))
			{
				if (!controlTypesAvailable.Any(type => type.IsChromaZoneControlType()))
				{
					listOfLevelOptions = (List<ParameterValueDisplayObject>)this.GetLevelValueCollectionForAreas(ControlType.Switched, areaModelView, AssignmentCommandParameterType.SwitchedLevel);
				}
				else
				{
					listOfLevelOptions = (List<ParameterValueDisplayObject>)this.GetLevelValueCollectionForAreas(ControlType.Dimmed, areaModelView, AssignmentCommandParameterType.Level);
				}
			}
			else
			{
				listOfLevelOptions = (List<ParameterValueDisplayObject>)this.GetLevelValueCollectionForAreas(ControlType.Dimmed, areaModelView, AssignmentCommandParameterType.Level);
			}

			return listOfLevelOptions;
		}

		/// <summary>
		/// Method to Update the Level Value Control Assigment Collection for Areas
		/// </summary>
		/// <param name="controlType">Control Type of Node</param>
		/// <param name="areaModelView">Area Model View belongs to Selected Node</param>
		/// <param name="parameterType">Assignment Command parameter Type</param>
		/// <returns>UpdatedLevelValueCollection</returns>
		public override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreas(ControlType controlType, AreaModelView areaModelView, AssignmentCommandParameterType parameterType)
		{
			List<ParameterValueDisplayObject> upadatedListOfLevelValues = null;
			// A room locked to anything other than NoLocking gets the level choices that go with
			// the IndependentLocking command for the given control and parameter type. Any other
			// room gets the default list for the control type.
			if (areaModelView.LockedLevelValue != null && areaModelView.LockedLevelValue.DisplayValue != (int)LockType.NoLocking)
			{
				upadatedListOfLevelValues = AssignableObjectModelViewBase.GetLevelCollectionForLockingCommand(controlType, AssignmentCommandType.IndependentLocking, parameterType).ToList();
			}
			else
			{
				upadatedListOfLevelValues = AssignableObjectModelViewBase.GetDefaultListOfParameters(controlType, true);
			}

			// Remove flash command from assign dialog if all zones are lighting CCO or DMX load
			if (areaModelView.HasOnlyDMXAndCCOLightingLoad)
			{
				// FirstOrDefault drops at most one flash entry. If the list holds none, nothing
				// changes.
				var flashParameter = upadatedListOfLevelValues.FirstOrDefault(p => p.DisplayObjectCommand.IsFlashCommand());
				if (flashParameter != null)
				{
					upadatedListOfLevelValues.Remove(flashParameter);
				}
			}

			return upadatedListOfLevelValues;
		}

		/// <summary>
		/// Method to update the Level Value Control Assignment Collection for Zone Layers
		/// </summary>
		/// <param name="zoneLayerModelView">Zone Layer Model View belongs to selected node</param>
		/// <returns>UpdatedLevelValueCollection</returns>
		protected ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForZoneLayersInternal(ZoneLayerModelView zoneLayerModelView)
		{
			// Applies the same decision as GetLevelValueCollectionForAreasInternal to the types
			// reported by GetControlTypesAvailableInZoneLayer, so a zone layer and a room with the
			// same zone mix get the same kind of list. Example: a layer whose counted zones are
			// all ChromaTunableWhite gets the Chroma list with Level.
			List<ParameterValueDisplayObject> listOfLevelOptions = null;
			ICollection<ControlType> controlTypesAvailable = this.GetControlTypesAvailableInZoneLayer(zoneLayerModelView);
			if (controlTypesAvailable.Any(type => type.IsChromaZoneControlType()) &&
				!controlTypesAvailable.Contains(ControlType.Dimmed) &&
				!controlTypesAvailable.Contains(ControlType.Switched))
			{
				listOfLevelOptions = (List<ParameterValueDisplayObject>)this.GetLevelValueCollectionOfControlTypeForZoneLayers(ControlType.Chroma, zoneLayerModelView, AssignmentCommandParameterType.Level);
			}
			else if (controlTypesAvailable.Contains(ControlType.Switched) && !controlTypesAvailable.Contains(ControlType.Dimmed))
			{
				if (!controlTypesAvailable.Any(type => type.IsChromaZoneControlType()))
				{
					listOfLevelOptions = (List<ParameterValueDisplayObject>)this.GetLevelValueCollectionOfControlTypeForZoneLayers(ControlType.Switched, zoneLayerModelView, AssignmentCommandParameterType.SwitchedLevel);
				}
				else
				{
					listOfLevelOptions = (List<ParameterValueDisplayObject>)this.GetLevelValueCollectionOfControlTypeForZoneLayers(ControlType.Dimmed, zoneLayerModelView, AssignmentCommandParameterType.Level);
				}
			}
			else
			{
				listOfLevelOptions = (List<ParameterValueDisplayObject>)this.GetLevelValueCollectionOfControlTypeForZoneLayers(ControlType.Dimmed, zoneLayerModelView, AssignmentCommandParameterType.Level);
			}

			return listOfLevelOptions;
		}

		/// <summary>
		/// Method to Update the Level Value Control Assigment Collection For ZoneLayers
		/// </summary>
		/// <param name="controlType">Control Type of Node</param>
		/// <param name="zoneLayerModelView">Zone Layer ModelBase belongs to Selected Node</param>
		/// <param name="parameterType">Assignment Command parameter Type</param>
		/// <returns>UpdatedLevelValueCollection</returns>
		public ICollection<ParameterValueDisplayObject> GetLevelValueCollectionOfControlTypeForZoneLayers(ControlType controlType, ZoneLayerModelView zoneLayerModelView, AssignmentCommandParameterType parameterType)
		{
			List<ParameterValueDisplayObject> upadatedListOfLevelValues = null;
			// Mirrors GetLevelValueCollectionForAreas but reads the lock and load flags from the
			// zone layer. A lock other than NoLocking switches to the IndependentLocking level
			// list.
			if (zoneLayerModelView.LockedLevelValue != null && zoneLayerModelView.LockedLevelValue.DisplayValue != (int)LockType.NoLocking)
			{
				upadatedListOfLevelValues = AssignableObjectModelViewBase.GetLevelCollectionForLockingCommand(controlType, AssignmentCommandType.IndependentLocking, parameterType).ToList();
			}
			else
			{
				upadatedListOfLevelValues = AssignableObjectModelViewBase.GetDefaultListOfParameters(controlType, true);
			}

			// Remove flash command from assign dialog if all zones are lighting CCO or DMX load
			if (zoneLayerModelView.HasOnlyDMXAndCCOLightingLoad)
			{
				// As for rooms, only the first flash entry is dropped when the layer's lighting
				// loads are all DMX or CCO.
				var flashParameter = upadatedListOfLevelValues.FirstOrDefault(p => p.DisplayObjectCommand.IsFlashCommand());
				if (flashParameter != null)
				{
					upadatedListOfLevelValues.Remove(flashParameter);
				}
			}

			return upadatedListOfLevelValues;
		}

		/// <summary>
		/// Get the list of controltypes of zones in zoneLayer.
		/// </summary>
		/// <param name="zoneLayerModelView">zoneLayerModelView</param>
		/// <returns>List<ControlType></returns>
		public ICollection<ControlType> GetControlTypesAvailableInZoneLayer(ZoneLayerModelView zoneLayerModelView)
		{
			// Counts a zone when it has a preset assignment, or when its layer has no active zones
			// at all. An unassigned layer therefore reports the types of all its zones, while a
			// partly assigned layer reports only its assigned zones. Example: an assigned Lighting
			// zone and an unassigned Switching zone yield {Lighting}; with neither assigned the
			// result is {Lighting, Switching}. Distinct keeps each type once.
			return (from zone in zoneLayerModelView.ZoneCollection where zone.AssociatedPresetAssignmentModelView != null || zone.ZoneLayerModelView.DescendantActiveZoneObjectCount == 0 select zone.ControlType).Distinct().ToList();
		}

		/// <summary>
		/// Method to Update the Assignment for the Level Value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		private void UpdateLevelValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			// The query is lazy, so each Where below reads the zone collection again when it runs.
			// Zones without a preset assignment are never touched.
			IEnumerable<ZoneModelView> zoneCollection =  from zone in zoneLayerModelView.ZoneCollection where zone.AssociatedPresetAssignmentModelView != null select zone;

			ParameterValueDisplayObject displayValue = value as ParameterValueDisplayObject;
			// The layer's level aggregate is reset and set to the chosen option before any zone is
			// written. With a null option the zones are left as they were, because all zone
			// updates below run only for a non-null option.
			zoneLayerModelView.ResetLevelValue();
			zoneLayerModelView.UpdateLevelValue(displayValue);
			if (displayValue != null)
			{
				// An option whose text ends in the Kelvin sign is a colour-temperature choice.
				// Only WhiteTune zones take its command and value; lighting, switching and chroma
				// zones keep their settings.
				if (displayValue.DisplayString.EndsWith(I18NUtilities.KelvinSign))
				{
					zoneCollection.Where(zone => zone.ControlType == ControlType.WhiteTune).ToList().ForEach(zone =>
					{
						// The previous command and level are saved first, so a
						// PreValidationException from either setter puts both back and leaves the
						// zone as it was.
						int previousLevel = zone.AssociatedPresetAssignmentModelView.Level;
						AssignmentCommandType previousCommand = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType;
						try
						{
							zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = displayValue.DisplayObjectCommand;
							zone.AssociatedPresetAssignmentModelView.Level = displayValue.DisplayValue;
						}
						catch (PreValidationException)
						{
							zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = previousCommand;
							zone.AssociatedPresetAssignmentModelView.Level = previousLevel;
						}
					});
				}
				else
				{
					// Select is used for its side effects. The ToList at the end forces the lazy
					// query to run; without it no Dimmed zone would change.
					zoneCollection.Where(zone => zone.ControlType == ControlType.Dimmed).Select(zone =>
					{
						int previousLevel = zone.AssociatedPresetAssignmentModelView.Level;
						AssignmentCommandType previousCommand = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType;

						try
						{
							// A dimmer local load zone skips flash and IndependentLocking options,
							// and a DMX load zone skips flash options. Such zones keep both
							// command and level.
							bool isDimerLocalLoadAndFlashCommand = (displayValue.DisplayObjectCommand.IsFlashCommand() || displayValue.DisplayObjectCommand == AssignmentCommandType.IndependentLocking) && zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad;
							bool isDMXLoadAndCCOLoad = (displayValue.DisplayObjectCommand.IsFlashCommand() && zone.LoadType.IsDMXLoad());

							if (!isDimerLocalLoadAndFlashCommand && !isDMXLoadAndCCOLoad)
							{
								// Keep the IndependentLock value on the zone, unless a flash command is selected
								if (previousCommand != AssignmentCommandType.IndependentLocking || displayValue.DisplayObjectCommand.IsFlashCommand())
								{
									// A zone that was on a flash command with nonzero LevelOptions
									// goes back to IndependentLocking when the new option is not a
									// flash, rather than taking the option's command.
									if (previousCommand.IsFlashCommand() && zone.AssociatedPresetAssignmentModelView.LevelOptions != 0
															&& !displayValue.DisplayObjectCommand.IsFlashCommand())
									{
										zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.IndependentLocking;
									}
									else if (displayValue.DisplayObjectCommand == AssignmentCommandType.SetCCTandVibrancy)
									{
										// SetCCTandVibrancy is never set on a lighting zone here:
										// the value 65280 maps to GoTo and any other value maps to
										// Raise.
										if (displayValue.DisplayValue == 65280)
										{
											zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.Goto;
										}
										else
										{
											zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.Raise;
										}
									}
									else
									{
										zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = displayValue.DisplayObjectCommand;
									}
								}

								// The level is written after the command is settled, so
								// UpdateLevelAccordingToCommandType sees the final command. This
								// also runs for a zone that kept IndependentLocking, so its level
								// still follows the option. UpdateCommandAccordingToLevelOptions
								// then runs last, after both command and level are in place.
								zone.AssociatedPresetAssignmentModelView.UpdateLevelAccordingToCommandType(displayValue.DisplayValue);

								zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
							}
						}
						catch (PreValidationException)
						{
							// A rejected value restores the saved command and level for this zone
							// only; other zones keep what they were given.
							zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = previousCommand;
							zone.AssociatedPresetAssignmentModelView.Level = previousLevel;
						}

						return zone;
					}).ToList();

					// Colour-temperature zones follow only GoTo options from the non-Kelvin list;
					// any other command leaves them unchanged. There is no try block here, so a
					// PreValidationException from these setters leaves this method.
					zoneCollection.Where(zone => zone.ControlType == ControlType.WhiteTune).ToList().ForEach(zone =>
					{
						if (displayValue.DisplayObjectCommand == AssignmentCommandType.Goto)
						{
							zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = displayValue.DisplayObjectCommand;
							zone.AssociatedPresetAssignmentModelView.Level = displayValue.DisplayValue;
						}
					});

					zoneCollection.Where(zone => zone.ControlType == ControlType.Switched).Select(zone =>
					{
						// A switching zone counts as coming off a flash only when its current
						// command is a flash command and its LevelOptions is nonzero.
						bool isPreviousCommandFlashCommand = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand() && zone.AssociatedPresetAssignmentModelView.LevelOptions != 0;

						bool isCCOLoadAndFlashCommand = displayValue.DisplayObjectCommand.IsFlashCommand() && zone.LoadType.IsCCOLoadType();
						bool isDimmerLocalCCOLoadAndFlashCommand = displayValue.DisplayObjectCommand.IsFlashCommand() && zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad;

						// Zones with a CCO load or a dimmer local load ignore flash options
						// entirely; they are still updated for other options.
						if (!isCCOLoadAndFlashCommand && !isDimmerLocalCCOLoadAndFlashCommand)
						{
							// Update IndependentLock Value to Native Lighting Zone, if locked local or Independent Lock
							// Update pulse value to Native Lighting Zone, if flash command
							if ((zone.AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.IndependentLocking) || isPreviousCommandFlashCommand || displayValue.DisplayObjectCommand.IsFlashCommand())
							{
								// On the lock-or-flash path, a flash option becomes PulseOutput, a
								// zone coming off a flash returns to IndependentLocking, and a
								// zone already on IndependentLocking keeps it. In each case the
								// level then follows the option through
								// UpdateLevelAccordingToCommandType.
								if (displayValue.DisplayObjectCommand.IsFlashCommand())
								{
									zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.PulseOutput;
								}
								else if (isPreviousCommandFlashCommand)
								{
									zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.IndependentLocking;
								}

								zone.AssociatedPresetAssignmentModelView.UpdateLevelAccordingToCommandType(displayValue.DisplayValue);
							}
							else
							{
								// With no lock or flash involved, a GoTo option is copied as it
								// is.
								if (displayValue.DisplayObjectCommand == AssignmentCommandType.Goto)
								{
									zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = displayValue.DisplayObjectCommand;
									zone.AssociatedPresetAssignmentModelView.Level = displayValue.DisplayValue;
								}
								else if (displayValue.DisplayObjectCommand == AssignmentCommandType.SetCCTandVibrancy && displayValue.DisplayValue == 65280)
								{
									zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.Goto;
									zone.AssociatedPresetAssignmentModelView.Level = -1;
								}
								else
								{
									// Any other option turns a zone on GoTo or a flash command
									// into Toggle, then sets the level to 0 or 100. A value of 0
									// or below gives 0 and anything above gives 100: 75 becomes
									// 100 and -1 becomes 0.
									if (zone.AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.Goto || zone.AssociatedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand())
									{
										if (zone.ControlType == ControlType.Switched)
										{
											zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.Toggle;
										}
									}

									zone.AssociatedPresetAssignmentModelView.Level = displayValue.DisplayValue <= 0 ? 0 : 100;
								}
							}

							// Runs for every switching zone that was not skipped, whichever path
							// set its command and level.
							zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
						}

						return zone;
					}).ToList();

					// Chroma zones get the same lazy zone query and option through
					// UpdateLevelProgrammingForChromaZones; this runs only for non-Kelvin options.
					this.UpdateLevelProgrammingForChromaZones(zoneCollection, displayValue);
				}
			}
		}

		/// <summary>
		/// Method to Update the Assignment for the Switched Level Value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		private void UpdateSwitchedLevelValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			// Nothing changes when value is not a ParameterValueDisplayObject. The layer's own
			// aggregates are not reset or set by this method.
			IEnumerable<ZoneModelView> zoneCollection =  from zone in zoneLayerModelView.ZoneCollection where zone.AssociatedPresetAssignmentModelView != null select zone;

			ParameterValueDisplayObject parameterDisplayValue = value as ParameterValueDisplayObject;
			if (parameterDisplayValue != null)
			{
				// Only switching zones are written. Dimmer local loads are always skipped; CCO
				// loads are skipped only when the option is a flash command.
				zoneCollection.Where(zone => zone.ControlType == ControlType.Switched && !zone.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad && (!zone.LoadType.IsCCOLoadType() || !parameterDisplayValue.DisplayObjectCommand.IsFlashCommand())).Select(zone =>
				{
					// Follows the same rule as the level update. A zone on IndependentLocking
					// keeps that command unless the option is a flash. A zone coming off a flash
					// with nonzero LevelOptions returns to IndependentLocking. Every other zone
					// takes the option's command.
					bool isTargetLevelPercent = zone.AssociatedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand() && zone.AssociatedPresetAssignmentModelView.LevelOptions != 0;
					if ((zone.AssociatedPresetAssignmentModelView.AssignmentCommandType != AssignmentCommandType.IndependentLocking) || parameterDisplayValue.DisplayObjectCommand.IsFlashCommand())
					{
						if (isTargetLevelPercent && !parameterDisplayValue.DisplayObjectCommand.IsFlashCommand())
						{
							zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.IndependentLocking;
						}
						else
						{
							zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
						}
					}

					// The level and the command-from-options updates run for every filtered zone,
					// including zones whose command was kept.
					zone.AssociatedPresetAssignmentModelView.UpdateLevelAccordingToCommandType(parameterDisplayValue.DisplayValue);

					zone.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();

					return zone;
				}).ToList();
			}
		}

		/// <summary>
		/// Method to Update the Assignment for the Fade Value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of fade param</param>
		private void UpdateFadeValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{

			IEnumerable<ZoneModelView> zonesWithPresetAssignments =  from zone in zoneLayerModelView.ZoneCollection where zone.AssociatedPresetAssignmentModelView != null select zone;

			// The layer's fade aggregate is reset and set first. Each assigned zone then takes the
			// value if its FadeEnabled is set and its control type supports fade; a zone that
			// rejects the value keeps its old fade.
			zoneLayerModelView.ResetFadeValue();
			// value must be a boxed int here and below. Any other boxed type throws
			// InvalidCastException after the reset has already run.
			zoneLayerModelView.UpdateFadeValue((int)value);

			zonesWithPresetAssignments.Where(zone => (zone.AssociatedPresetAssignmentModelView.FadeEnabled) && zone.ControlType.DoesSupportFade()).ForEach(zone =>
			{
				int previousFadeValue = zone.AssociatedPresetAssignmentModelView.Fade;
				try
				{
					zone.AssociatedPresetAssignmentModelView.Fade = (int)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.Fade = previousFadeValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the Color swatchtemplateID value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of SwatchTemplateID param</param>
		private void UpdateColorSwatchTemplateIDValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			// The chroma parameters below all follow this pattern: reset and set the layer's
			// aggregate, then write the value to each zone in ActiveChromaZoneCollection, putting
			// that zone's previous value back on PreValidationException.
			zoneLayerModelView.ResetColorSwatchTemplateIDValue();
			zoneLayerModelView.UpdateColorSwatchTemplateIDValue((int)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				int previousValue = zone.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID;
				try
				{
					zone.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID = (int)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID = previousValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the Vibrancy value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of Vibrancy param</param>
		private void UpdateVibrancyValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			// Vibrancy takes a boxed int and follows the same reset, set and per-zone write.
			zoneLayerModelView.ResetVibrancyValue();
			zoneLayerModelView.UpdateVibrancyValue((int)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				int previousValue = zone.AssociatedPresetAssignmentModelView.Vibrancy;
				try
				{
					zone.AssociatedPresetAssignmentModelView.Vibrancy = (int)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.Vibrancy = previousValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the AutoVibrancy value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of AutoVibrancy param</param>
		private void UpdateAutoVibrancyValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			zoneLayerModelView.ResetAutoVibrancyValue();
			// AutoVibrancy is the only parameter here that needs a boxed bool, both for the
			// aggregate and for each zone.
			zoneLayerModelView.UpdateAutoVibrancyValue((bool)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				bool previousValue = zone.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn;
				try
				{
					zone.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn = (bool)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn = previousValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the Natural Show Object Id value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of NaturalShowObjectId param</param>
		private void UpdateNaturalShowObjectIdValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			zoneLayerModelView.ResetNaturalShowObjectIdValue();
			// NaturalShowObjectId takes a boxed int and follows the same pattern as
			// ColorSwatchTemplateID.
			zoneLayerModelView.UpdateNaturalShowObjectIdValue((int)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				int previousValue = (zone).AssociatedPresetAssignmentModelView.NaturalShowObjectId;
				try
				{
					zone.AssociatedPresetAssignmentModelView.NaturalShowObjectId = (int)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.NaturalShowObjectId = previousValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the Kaleido Display ID value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of KaleidoDisplayID param</param>
		private void UpdateKaleidoDisplayIDValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			zoneLayerModelView.ResetKaleidoDisplayIDValue();
			// KaleidoDisplayID takes a boxed int and follows the same pattern as
			// ColorSwatchTemplateID.
			zoneLayerModelView.UpdateKaleidoDisplayIDValue((int)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				int previousValue = (zone).AssociatedPresetAssignmentModelView.KaleidoDisplayID;
				try
				{
					zone.AssociatedPresetAssignmentModelView.KaleidoDisplayID = (int)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.KaleidoDisplayID = previousValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the Warm Dim Curve Id value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of WarmDimCurveId param</param>
		private void UpdateWarmDimCurveIdValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			// The layer aggregate stores the raw value, but each zone is given
			// GetDefaultWarmDimCurveID(value) instead. Zones that are not ChromaZoneModelView, or
			// that lack warm-dim support, are left unchanged.
			zoneLayerModelView.ResetWarmDimCurveIdValue();
			zoneLayerModelView.UpdateWarmDimCurveIdValue((int)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				int previousValue = zone.AssociatedPresetAssignmentModelView.WarmDimCurveId;
				try
				{
					// The concept of warm dim curve id at zone level is removed.
					// However defaulting doesn't happen at zone presetassignment level during zone layer level assignments.
					// Hence defaulting code is added here to stay consistent with zone layer id.
					ChromaZoneModelView chromaZoneModelView = zone as ChromaZoneModelView;
					if (chromaZoneModelView != null && chromaZoneModelView.IsWarmDimSupported)
					{
						zone.AssociatedPresetAssignmentModelView.WarmDimCurveId = chromaZoneModelView.GetDefaultWarmDimCurveID((int)value);
					}
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.WarmDimCurveId = previousValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the CIE1931X value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of CIE1931X param</param>
		private void UpdateCIE1931XValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			zoneLayerModelView.ResetCIE1931XValue();
			// CIE1931X and CIE1931Y below are written one at a time, so each call updates only its
			// own coordinate.
			zoneLayerModelView.UpdateCIE1931XValue((int)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				int previousValue = zone.AssociatedPresetAssignmentModelView.CIE1931X;
				try
				{
					zone.AssociatedPresetAssignmentModelView.CIE1931X = (int)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.CIE1931X = previousValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the CIE1931Y value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of CIE1931Y param</param>
		private void UpdateCIE1931YValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			zoneLayerModelView.ResetCIE1931YValue();
			zoneLayerModelView.UpdateCIE1931YValue((int)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				int previousValue = zone.AssociatedPresetAssignmentModelView.CIE1931Y;
				try
				{
					zone.AssociatedPresetAssignmentModelView.CIE1931Y = (int)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.CIE1931Y = previousValue;
				}
			});
		}

		/// <summary>
		/// Method to Update the Assignment for the CCT value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of CCT param</param>
		private void UpdateCCTValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			// The CCT aggregate is reset here and set to the new value.
			zoneLayerModelView.ResetCCTValue();
			zoneLayerModelView.UpdateCCTValue((int)value);

			zoneLayerModelView.ActiveChromaZoneCollection.ForEach(zone =>
			{
				int previousValue = zone.AssociatedPresetAssignmentModelView.CCTValue;
				int resetValue = (int)value;

				// A zone already at the requested CCT is skipped, so its setter is not called
				// again. Example: zones at 3000 and 4000 with value 3000 write only the second
				// zone.
				if (resetValue != previousValue)
				{
					try
					{
						zone.AssociatedPresetAssignmentModelView.CCTValue = resetValue;
					}
					catch (PreValidationException)
					{
						zone.AssociatedPresetAssignmentModelView.CCTValue = previousValue;
					}
				}
			});
		}

		/// <summary>
		/// Method to Update the Locked Level Value Control Assignment Collection
		/// </summary>
		/// <param name="assignableObjectModelView">active selected AssignableObject</param>
		/// <returns>UpdatedLevelValueCollection</returns>
		public override ICollection<ParameterValueDisplayObject> GetLockedLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
		{
			// A zone with a preset assignment returns its own LockedLevelParameterValueCollection.
			// Any other object gets the GotoLevelWithOptions LevelOptions defaults, trimmed either by
			// product type or by the local-lock support of the zones under the selection.
			List<ParameterValueDisplayObject> updatedLockedLevelValueCollection = null;
			if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
			{
				updatedLockedLevelValueCollection = assignableObjectModelView.AssociatedPresetAssignmentModelView.LockedLevelParameterValueCollection;
			}
			else
			{
				updatedLockedLevelValueCollection = new List<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GotoLevelWithOptions, AssignmentCommandParameterType.LevelOptions));
				if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProductOrRadioRa3())
				{
					updatedLockedLevelValueCollection.RemoveAll(item => item.DisplayValue == (int)LockType.LockedDisabled);
				}
				else
				{
					// If every lock-supported zone has local lock control, LockedDisabled is
					// removed; if none has it, LockedEnabled is removed. A mix of both, or a null
					// zone list, keeps both options. An empty zone list passes the first All test,
					// so LockedDisabled is removed.
					var activeSelectedZones = AssignableObjectHelper.GetAllLockSupportedZonesForTheSelectedNode(assignableObjectModelView);
					if (activeSelectedZones != null && activeSelectedZones.All(zone => zone.DoesSupportLocalLockControl))
					{
						updatedLockedLevelValueCollection.RemoveAll(item => item.DisplayValue == (int)LockType.LockedDisabled);
					}
					else if (activeSelectedZones != null && activeSelectedZones.All(zone => !zone.DoesSupportLocalLockControl))
					{
						updatedLockedLevelValueCollection.RemoveAll(item => item.DisplayValue == (int)LockType.LockedEnabled);
					}
				}
			}

			return updatedLockedLevelValueCollection;
		}

		/// <summary>
		/// Gets the current level value selection based on the control types assigned to the program
		/// </summary>
		/// <param name="areaModelView">instance of AreaModelView</param>
		/// <returns> level value selection</returns>
		protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView areaModelView)
		{
			// A room with no active zones has no selection and returns null. A uniform restore
			// level always wins over a uniform level. A Lighting-only room (no Switching, no
			// ColorTuning) tries just those two. Mixed rooms also try the switched-load restore
			// level and then the switched level. Null comes back when every candidate varies.
			// Example: Lighting plus Switching with varying restore levels of both kinds and
			// matching levels returns LevelValue.
			if (areaModelView.DescendantActiveZoneObjectCount != 0)
			{
				ICollection<ControlType> controlTypesAvailable = this.GetControlTypesAvailableInArea(areaModelView);
				if (controlTypesAvailable.Contains(ControlType.Dimmed) && !controlTypesAvailable.Contains(ControlType.Switched) && !controlTypesAvailable.Contains(ControlType.ColorTuning))
				{
					if (!areaModelView.IsVaryingRestoreLevelValue)
					{
						return areaModelView.RestoreLevelValue;
					}
					else if (!areaModelView.IsVaryingLevelValue)
					{
						return areaModelView.LevelValue;
					}
				}
				else
				{
					if (!areaModelView.IsVaryingRestoreLevelValue)
					{
						return areaModelView.RestoreLevelValue;
					}
					else if (!areaModelView.IsVaryingRestoreLevelForSwitchedLoads)
					{
						return areaModelView.RestoreLevelValueForSwitchedLoads;
					}
					else if (!areaModelView.IsVaryingLevelValue)
					{
						return areaModelView.LevelValue;
					}
					else if (!areaModelView.IsVaryingSwitchedLevelValue)
					{
						return areaModelView.SwitchedLevelValue;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the current level value selection based on the control types assigned to the program
		/// </summary>
		/// <param name="zoneLayerModelView">instance of ZoneLayerModelView</param>
		/// <returns> level value selection</returns>
		protected override ParameterValueDisplayObject GetSelectedLevelValueForZoneLayerInternal(ZoneLayerModelView zoneLayerModelView)
		{
			// Uses the same order of candidates as the room version, but with the zone layer's
			// aggregates and GetControlTypesAvailableInZoneLayer.
			if (zoneLayerModelView.DescendantActiveZoneObjectCount != 0)
			{
				ICollection<ControlType> controlTypesAvailable = this.GetControlTypesAvailableInZoneLayer(zoneLayerModelView);
				if (controlTypesAvailable.Contains(ControlType.Dimmed) && !controlTypesAvailable.Contains(ControlType.Switched) && !controlTypesAvailable.Contains(ControlType.ColorTuning))
				{
					if (!zoneLayerModelView.IsVaryingRestoreLevelValue)
					{
						return zoneLayerModelView.RestoreLevelValue;
					}
					else if (!zoneLayerModelView.IsVaryingLevelValue)
					{
						return zoneLayerModelView.LevelValue;
					}
				}
				else
				{
					if (!zoneLayerModelView.IsVaryingRestoreLevelValue)
					{
						return zoneLayerModelView.RestoreLevelValue;
					}
					else if (!zoneLayerModelView.IsVaryingRestoreLevelForSwitchedLoads)
					{
						return zoneLayerModelView.RestoreLevelValueForSwitchedLoads;
					}
					else if (!zoneLayerModelView.IsVaryingLevelValue)
					{
						return zoneLayerModelView.LevelValue;
					}
					else if (!zoneLayerModelView.IsVaryingSwitchedLevelValue)
					{
						return zoneLayerModelView.SwitchedLevelValue;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the current level value selection based on the control types assigned to the program
		/// </summary>
		/// <param name="assignableObjectModelView">instance of AreaModelView</param>
		/// <returns> level value selection</returns>
		protected override ParameterValueDisplayObject GetSelectedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView)
		{
			// 1st condition: If the AssignableObjectModelView has an associated PresetAssignment
			PresetAssignmentModelView associatedPresetAssignmentModelView = assignableObjectModelView.AssociatedPresetAssignmentModelView;
			// A dimmer local load on GoTo shows the same dim-text entry, value -1, that
			// GetLevelValueCollectionInternal puts at the top of its list. All other objects use
			// the base selection.
			if (associatedPresetAssignmentModelView != null && associatedPresetAssignmentModelView.IsDimmerLocalLoad &&
				associatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.Goto)
			{
				return new ParameterValueDisplayObject(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.REF_CONTROL_ASSIGNMENT_DIM_TXT), -1, AssignmentCommandType.Goto);
			}

			return base.GetSelectedLevelValueInternal(assignableObjectModelView);
		}

		/// <summary>
		/// Gets the switched load level value for leaf area
		/// </summary>
		/// <param name="assignableObjectModelView">instance of AreaModelView</param>
		/// <returns>current level value</returns>
		protected override ParameterValueDisplayObject GetSelectedSwitchedLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
		{
			// Null means the switched levels differ between the room's zones.
			return !assignableObjectModelView.IsVaryingSwitchedLevelValue ? assignableObjectModelView.SwitchedLevelValue : null;
		}

		/// <summary>
		/// Gets the switched load level value for leaf zone layer
		/// </summary>
		/// <param name="zoneLayerModelView">instance of ZoneLayerModelView</param>
		/// <returns>current level value</returns>
		protected override ParameterValueDisplayObject GetSelectedSwitchedLevelValueForZoneLayerInternal(ZoneLayerModelView zoneLayerModelView)
		{
			// Null means the switched levels differ between the layer's zones.
			return !zoneLayerModelView.IsVaryingSwitchedLevelValue ? zoneLayerModelView.SwitchedLevelValue : null;
		}

		/// <summary>
		/// Gets the current level value selection based on the control types assigned to the program
		/// </summary>
		/// <param name="assignableObjectModelView">instance of AreaModelView</param>
		/// <returns> level value selection</returns>
		protected override ParameterValueDisplayObject GetSelectedLockedLevelValueForAreaInternal(AssignableObjectModelViewBase assignableObjectModelView)
		{
			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			// Null when the object is not a room, has no active zones, or has locked levels that
			// differ.
			return (areaModelView != null && areaModelView.DescendantActiveZoneObjectCount != 0 && !areaModelView.IsVaryingLockedLevelValue) ? areaModelView.LockedLevelValue : null;
		}

		/// <summary>
		/// GetSelectedRestoreLevelValueForSwitchedLoadsForAreaInternal
		/// </summary>
		/// <param name="assignableObjectModelViewBase">instance of AssignableObjectModelViewBase</param>
		/// <returns>RestoreLevelValueForSwitchedLoads</returns>
		public override ParameterValueDisplayObject GetSelectedRestoreLevelValueForSwitchedLoadsForAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase)
		{
			AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
			// Null when the object is not a room, has no active zones, or has switched-load
			// restore levels that differ.
			return (areaModelView != null && areaModelView.DescendantActiveZoneObjectCount != 0 && !areaModelView.IsVaryingRestoreLevelForSwitchedLoads) ? areaModelView.RestoreLevelValueForSwitchedLoads : null;
		}

		/// <summary>
		/// overriding IsFadeEnabledForAssignObjectType
		/// </summary>
		public override bool IsFadeEnabledForAssignObjectType
		{
			get
			{
				// Fade is always enabled for lighting zones.
				return true;
			}
		}

		/// <summary>
		/// Gets the Fade value for area
		/// </summary>
		/// <param name="areaModelView">areaModelView</param>
		/// <returns>Fade Value</returns>
		protected override int? GetFadeValueForAreaInternal(AreaModelView areaModelView)
		{
			// Null marks fades that differ among the room's zones.
			return areaModelView.IsVaryingFadeValue ? null : areaModelView.FadeValue;
		}

		/// <summary>
		/// Gets the fade value for zone layer
		/// </summary>
		/// <param name="zoneLayerModelView">zoneLayerModelView</param>
		/// <returns>fade Value</returns>
		protected override int? GetFadeValueForZoneLayer(ZoneLayerModelView zoneLayerModelView)
		{
			return zoneLayerModelView.IsVaryingFadeValue ? null : zoneLayerModelView.FadeValue;
		}

		/// <summary>
		/// Gets the delay value for zone layer
		/// </summary>
		/// <param name="zoneLayerModelView">zoneLayerModelView</param>
		/// <returns>delay Value</returns>
		protected override int? GetDelayValueForZoneLayer(ZoneLayerModelView zoneLayerModelView)
		{
			// Null marks delays that differ among the layer's zones.
			return zoneLayerModelView.IsVaryingDelayValue ? null : zoneLayerModelView.DelayValue;
		}

		/// <summary>
		/// Method to Update the Assignment for the Delay Value parameter
		/// </summary>
		/// <param name="zoneLayerModelView">ZoneLayer belongs to Selected Node</param>
		/// <param name="value">value of Delay param</param>
		private void UpdateDelayValueParameterForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value)
		{
			// Delay follows the fade pattern. The layer aggregate is reset and set, then each
			// assigned zone is written if its DelayEnabled is set and its control type supports
			// delay; a zone that rejects the value keeps its old delay.
			IEnumerable<ZoneModelView> zonesWithPresetAssignments =  from zone in zoneLayerModelView.ZoneCollection where zone.AssociatedPresetAssignmentModelView != null select zone;

			zoneLayerModelView.ResetDelayValue();
			zoneLayerModelView.UpdateDelayValue((int)value);

			zonesWithPresetAssignments.Where(zone => (zone.AssociatedPresetAssignmentModelView.DelayEnabled) && zone.ControlType.DoesSupportDelay()).ForEach(zone =>
			{
				int previousDelayValue = zone.AssociatedPresetAssignmentModelView.Delay;
				try
				{
					zone.AssociatedPresetAssignmentModelView.Delay = (int)value;
				}
				catch (PreValidationException)
				{
					zone.AssociatedPresetAssignmentModelView.Delay = previousDelayValue;
				}
			});
		}

		/// <summary>
		/// Remove level assignments, settings and group programming if applicable for all zones under leaf area.
		/// </summary>
		/// <param name="assignableObjectModelViewBase">instance of AssignableObjectModelViewBase</param>
		/// <param name="presetModelView">instance of PresetModelView</param>
		protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
		{
			// Only rooms are handled; any other object is ignored.
			AreaModelView area = assignableObjectModelViewBase as AreaModelView;
			if (area != null)
			{
				var zoneControlType = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[this.CurrentAssignObjectType];

				List<ZoneModelView> allZones;
				// For security mode preset, get all dimmed and switched zones. else get all lighting zones..
				if (presetModelView.ParentModelView.ObjectType == ObjectType.SecurityModePreset)
				{
					// Under a security mode preset, the list is all dimmed and switched zones,
					// narrowed by the project check below to exclude CCO lighting. The room's
					// active count drops by the size of the chosen list.
					allZones = area.DescendantDimmedAndSwitchedZones.Values;
					if (ProjectModelView.GetInstance.IsmyRoomProject())
					{
						allZones = area.DescendantDimmedAndSwitchedZonesExcludingCcoLighting;
					}

					area.UpdateTheActiveAssignableObjectCount(-allZones.Count, AssignObjectType.LightingZone);
				}
				else if (presetModelView.Preset.GetAncestorObject(ObjectType.TimeClockProgrammingContainer) != null)
				{
					// Presets under a time clock programming container use the room's
					// security-mode programmable zones.
					area.UpdateTheActiveAssignableObjectCount(-area.DescendantSecurityModeProgrammableZones.Count, AssignObjectType.LightingZone);
					allZones = area.DescendantSecurityModeProgrammableZones.Values;
				}
				else
				{
					// In every other case all descendant zones are used. Each zone's layer count
					// also drops by one, which the other two branches do not do.
					area.UpdateTheActiveAssignableObjectCount(-area.DescendantZones.Count, AssignObjectType.LightingZone);
					allZones = area.DescendantZones.Values;
					foreach (var zone in allZones)
					{
						this.UpdatActiveZoneCountForZoneLayer(-1, zone);
					}
				}

				// The active count was lowered by the whole list up front. A dimmer local load
				// zone adds one back and keeps its assignment; every other zone loses its preset
				// assignment and, where needed, its group programming. Example: 5 zones with 2
				// dimmer local loads end with a net change of -3, matching the 3 removed. Every
				// zone in the list is expected to have an AssociatedPresetAssignmentModelView.
				foreach (var assignableObject in allZones)
				{
					if (assignableObject.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad)
					{
						area.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.LightingZone);
					}
					else
					{
						presetModelView.RemovePresetAssignment(assignableObject);
						this.RemoveGroupProgrammingIfRequired(assignableObject, presetModelView);
					}
				}
			}
		}

		/// <summary>
		/// Method to update the param value of all the assignableobjects under a zonelayer.
		/// </summary>
		/// <param name="zoneLayerModelView">zoneLayerModelView</param>
		/// <param name="value">param value</param>
		/// <param name="assignmentCommandParameterType">param type</param>
		protected override void UpdateParameterValueForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
		{
			// Routes the value to the updater for its parameter type. A parameter type with no
			// case here leaves the layer and its zones unchanged.
			switch (assignmentCommandParameterType)
			{
				case AssignmentCommandParameterType.Level:
					this.UpdateLevelValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;

				case AssignmentCommandParameterType.Fade:
					this.UpdateFadeValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;

				case AssignmentCommandParameterType.Delay:
					this.UpdateDelayValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;

				case AssignmentCommandParameterType.SwitchedLevel:
					this.UpdateSwitchedLevelValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.ColorSwatchTemplateID:
					this.UpdateColorSwatchTemplateIDValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.Vibrancy:
					this.UpdateVibrancyValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.AutoVibrancy:
					this.UpdateAutoVibrancyValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.NaturalShowObjectId:
					this.UpdateNaturalShowObjectIdValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.KaleidoDisplayID:
					this.UpdateKaleidoDisplayIDValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.WarmDimCurveId:
					this.UpdateWarmDimCurveIdValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.CIE1931X:
					this.UpdateCIE1931XValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.CIE1931Y:
					this.UpdateCIE1931YValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
				case AssignmentCommandParameterType.CCT:
					this.UpdateCCTValueParameterForAssignableObjectUsingZoneLayer(zoneLayerModelView, value);
					break;
			}
		}

		/// <summary>
		/// Updates preset assignment for the selected preset node
		/// </summary>
		/// <param name="presetModelView">instance of PresetModelView</param>
		protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
		{
			// assigning preset values to its associated active zones now
			foreach (var presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
			{
				// Only assignments whose object is a zone of a lighting, colour-temperature,
				// switching, colour-tuning or chroma control type are linked. Such a zone gets the
				// assignment, and both its room and its zone layer count it as active.
				ZoneModelView zone = presetAssignment.AssignableObjectModelView as ZoneModelView;

				if (zone != null)
				{
					if (zone.ControlType == ControlType.Dimmed || zone.ControlType == ControlType.WhiteTune || zone.ControlType == ControlType.Switched || zone.ControlType == ControlType.ColorTuning || zone.ControlType.IsChromaZoneControlType())
					{
						AreaModelView area = zone.AreaModelView;
						zone.AssociatedPresetAssignmentModelView = presetAssignment;
						area.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.LightingZone);

						// Chroma ZoneLayer property update
						this.UpdatActiveZoneCountForZoneLayer(1, zone);

						if (!this.IsResotoreLevelOption(presetAssignment))
						{
							// Single requires exactly one entry of LevelParameterCollection whose
							// value and command equal the assignment's, and throws otherwise.
							ParameterValueDisplayObject parameter = presetAssignment.LevelParameterCollection.Single(parameter => parameter.DisplayValue == presetAssignment.Level && parameter.DisplayObjectCommand == presetAssignment.AssignmentCommandType);
							// Dimmed and the Chroma, ChromaWarmDim and ChromaTunableWhite types
							// update the room's level. Switched, ColorTuning and WhiteTune update
							// their own room aggregates. ChromaFullColor has no case and updates
							// no level aggregate.
							switch (zone.ControlType)
							{
								case ControlType.Dimmed:
								case ControlType.Chroma:
								case ControlType.ChromaWarmDim:
								case ControlType.ChromaTunableWhite:
									area.UpdateLevelValue(parameter);
									// The layer's level is updated only when the zone belongs to a
									// layer.
									if (zone.ZoneLayerModelView != null)
									{
										zone.ZoneLayerModelView.UpdateLevelValue(parameter);
									}

									break;

								case ControlType.Switched:
									area.UpdateSwitchedLevelValue(parameter);
									break;

								case ControlType.ColorTuning:
									area.UpdateColorLevelValue(parameter);
									break;

								case ControlType.WhiteTune:
									area.UpdateColorTempValue(parameter);
									break;
							}
						}

						// In this case all levels will be the same
						if (presetAssignment.AssignmentCommandType == AssignmentCommandType.TRIM)
						{
							// The trim is converted with an int cast, both for the percent text
							// and for the value.
							ParameterValueDisplayObject trimParameter = new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString((int)presetAssignment.Trim), (int)presetAssignment.Trim, presetAssignment.AssignmentCommandType);
							area.UpdateTrimValue(trimParameter);
						}

						// update the fade parameter value.
						if (presetAssignment.FadeEnabled)
						{
							// The room's fade aggregate takes fades only from assignments with
							// FadeEnabled set.
							area.UpdateFadeValue(presetAssignment.Fade);
						}

						// always update the delay parameter value irrespective of the fadeenabled flag.
						area.UpdateDelayValue(presetAssignment.Delay);

						// Lock and restore aggregates come only from non-DMX loads whose control
						// type supports locking options. A restore assignment produces a Restore
						// entry that carries LevelOptions with the IndependentLocking command.
						// That entry goes to the switched restore aggregate for switched load
						// types and to the restore aggregate for all others.
						if (!presetAssignment.ZoneModelView.LoadType.IsDMXLoad() && presetAssignment.AssignmentControlType.DoesSupportLockingOptions())
						{
							if (this.IsResotoreLevelOption(presetAssignment))
							{
								ParameterValueDisplayObject restoreLevelValue = new ParameterValueDisplayObject(BelridorEnum.GetValueString(Enums.GoToLevelOption.Restore, null), presetAssignment.LevelOptions, AssignmentCommandType.IndependentLocking);
								if (presetAssignment.ZoneModelView.LoadType.IsLoadTypeSwitched())
								{
									area.UpdateRestoreSwitchedLevelValue((ParameterValueDisplayObject)restoreLevelValue);
								}
								else
								{
									area.UpdateRestoreLevelValue((ParameterValueDisplayObject)restoreLevelValue);
								}
							}
							else
							{
								// Any other assignment updates the locked level only when its
								// LockedLevel matches an entry in
								// LockedLevelParameterValueCollection.
								ParameterValueDisplayObject lockedLevelValue = presetAssignment.LockedLevelParameterValueCollection.Find(p => p.DisplayValue == presetAssignment.LockedLevel);
								if (lockedLevelValue != null)
								{
									area.UpdateLockedLevelValue(lockedLevelValue);
								}
							}
						}

						// Both chroma commands copy every chroma property into the room and then
						// into the zone's layer; other commands leave these aggregates alone.
						if (presetAssignment.AssignmentCommandType == AssignmentCommandType.SetCCTandVibrancy || presetAssignment.AssignmentCommandType == AssignmentCommandType.SetCIExyYandVibrancy)
						{
							area.UpdateCIE1931XValue(presetAssignment.CIE1931X);
							area.UpdateCIE1931YValue(presetAssignment.CIE1931Y);
							area.UpdateVibrancyValue(presetAssignment.Vibrancy);
							area.UpdateColorSwatchTemplateIDValue(presetAssignment.ColorSwatchTemplateID);
							area.UpdateNaturalShowObjectId(presetAssignment.NaturalShowObjectId);
							area.UpdateKaleidoDisplayID(presetAssignment.KaleidoDisplayID);
							area.UpdateAutoVibrancyValue(presetAssignment.IsAutoVibrancyOn);
							area.UpdateWarmDimCurveIdValue(presetAssignment.WarmDimCurveId);

							if (zone.ZoneLayerModelView != null)
							{
								this.UpdateChromaPresetAssignmentsForZoneLayerFromSelectedPreset(presetAssignment, zone.ZoneLayerModelView);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Update Chroma Preset Assignments For ZoneLayer From SelectedPreset
		/// </summary>
		/// <param name="presetAssignment">PresetAssignmentModelView</param>
		/// <param name="zoneLayerModelView">ZoneLayerModelView</param>
		private void UpdateChromaPresetAssignmentsForZoneLayerFromSelectedPreset(PresetAssignmentModelView presetAssignment, ZoneLayerModelView zoneLayerModelView)
		{
			// Copies the assignment's chroma properties, CCTValue included, into the layer's
			// aggregates.
			zoneLayerModelView.UpdateColorSwatchTemplateIDValue(presetAssignment.ColorSwatchTemplateID);
			zoneLayerModelView.UpdateVibrancyValue(presetAssignment.Vibrancy);
			zoneLayerModelView.UpdateAutoVibrancyValue(presetAssignment.IsAutoVibrancyOn);
			zoneLayerModelView.UpdateNaturalShowObjectIdValue(presetAssignment.NaturalShowObjectId);
			zoneLayerModelView.UpdateKaleidoDisplayIDValue(presetAssignment.KaleidoDisplayID);
			zoneLayerModelView.UpdateWarmDimCurveIdValue(presetAssignment.WarmDimCurveId);
			zoneLayerModelView.UpdateCIE1931XValue(presetAssignment.CIE1931X);
			zoneLayerModelView.UpdateCIE1931YValue(presetAssignment.CIE1931Y);
			zoneLayerModelView.UpdateCCTValue(presetAssignment.CCTValue);
		}

		/// <summary>
		/// Method to check the Presetassignment has restore level option
		/// </summary>
		/// <param name="presetAssignment">presetassignment</param>
		/// <returns>return true,if presetassignment has restore level option</returns>
		private bool IsResotoreLevelOption(PresetAssignmentModelView presetAssignment)
		{
			// True when both the 2 and 4 bits of LevelOptions are set and LevelOptions is not the
			// NoLocking value. Example: 6 and 7 pass the mask, while 2 or 4 alone fail it.
			return (presetAssignment.LevelOptions & 6) == 6 && presetAssignment.LevelOptions != (int)LockType.NoLocking;
		}
		/// <summary>
		/// Method to Get the AutoVibrancy value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>AutoVibrancy value</returns>
		public bool? GetAutoVibrancyValue(AssignableObjectModelViewBase assignableObjectModelView)
		{
			// A room or zone layer returns null while its chroma properties vary, and the shared
			// value otherwise. A single zone returns its assignment's value, or null when it has
			// no assignment. The other chroma getters in this class follow the same rule, apart
			// from the warm-dim getter.
			bool? autoVibrancyValue = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				autoVibrancyValue = areaModelView.IsVaryingChromaProperties ? null : areaModelView.IsAutoVibrancyOn;
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					autoVibrancyValue = zoneLayer.IsVaryingChromaProperties ? null : zoneLayer.IsAutoVibrancyOn;
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						autoVibrancyValue = assignableObjectModelView.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn;
					}
				}
			}

			return autoVibrancyValue;
		}

		/// <summary>
		/// Method to Get the NaturalShowObjectId value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>NaturalShowObjectId value</returns>
		public int? GetNaturalShowObjectId(AssignableObjectModelViewBase assignableObjectModelView)
		{
			int? naturalShowObjectId = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				// For a room this reads the aggregate, not the zones, so it reflects what the
				// aggregate updates stored.
				naturalShowObjectId = areaModelView.IsVaryingChromaProperties ? null : areaModelView.NaturalShowObjectId;
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					naturalShowObjectId = zoneLayer.IsVaryingChromaProperties ? null : zoneLayer.NaturalShowObjectId;
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						naturalShowObjectId = assignableObjectModelView.AssociatedPresetAssignmentModelView.NaturalShowObjectId;
					}
				}
			}

			return naturalShowObjectId;
		}

		/// <summary>
		/// Method to Get the CIE1931X value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>CIE1931X value</returns>
		public int? GetCIE1931XValue(AssignableObjectModelViewBase assignableObjectModelView)
		{
			int? cie1931X = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				// CIE1931X and CIE1931Y share the single IsVaryingChromaProperties flag, so both
				// become null together.
				cie1931X = areaModelView.IsVaryingChromaProperties ? null : areaModelView.CIE1931X;
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					cie1931X = zoneLayer.IsVaryingChromaProperties ? null : zoneLayer.CIE1931X;
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						cie1931X = assignableObjectModelView.AssociatedPresetAssignmentModelView.CIE1931X;
					}
				}
			}

			return cie1931X;
		}

		/// <summary>
		/// Method to Get the CIE1931Y value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>CIE1931Y value</returns>
		public int? GetCIE1931YValue(AssignableObjectModelViewBase assignableObjectModelView)
		{
			int? cie1931Y = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				cie1931Y = areaModelView.IsVaryingChromaProperties ? null : areaModelView.CIE1931Y;
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					cie1931Y = zoneLayer.IsVaryingChromaProperties ? null : zoneLayer.CIE1931Y;
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						cie1931Y = assignableObjectModelView.AssociatedPresetAssignmentModelView.CIE1931Y;
					}
				}
			}

			return cie1931Y;
		}

		/// <summary>
		/// Method to Get the Vibrancy value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>Vibrancy value</returns>
		public int? GetVibrancyValue(AssignableObjectModelViewBase assignableObjectModelView)
		{
			int? vibrancyValue = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				// Vibrancy follows the same null-while-varying rule.
				vibrancyValue = areaModelView.IsVaryingChromaProperties ? null : areaModelView.Vibrancy;
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					vibrancyValue = zoneLayer.IsVaryingChromaProperties ? null : zoneLayer.Vibrancy;
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						vibrancyValue = assignableObjectModelView.AssociatedPresetAssignmentModelView.Vibrancy;
					}
				}
			}

			return vibrancyValue;
		}

		/// <summary>
		/// Method to Get the ColorSwatchTemplateID value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>ColorSwatchTemplateID value</returns>
		public int? GetColorSwatchTemplateIDValue(AssignableObjectModelViewBase assignableObjectModelView)
		{
			int? colorSwatchTemplateID = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				// ColorSwatchTemplateID follows the same null-while-varying rule.
				colorSwatchTemplateID = areaModelView.IsVaryingChromaProperties ? null : areaModelView.ColorSwatchTemplateID;
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					colorSwatchTemplateID = zoneLayer.IsVaryingChromaProperties ? null : zoneLayer.ColorSwatchTemplateID;
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						colorSwatchTemplateID = assignableObjectModelView.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID;
					}
				}
			}

			return colorSwatchTemplateID;
		}

		/// <summary>
		/// Method to Get the WarmDimCurveId value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>WarmDimCurveId value</returns>
		public int? GetWarmDimCurveIdValue(AssignableObjectModelViewBase assignableObjectModelView)
		{
			// Unlike the other chroma getters, this one works the value out from the zones rather
			// than from a stored aggregate. A leaf room uses its own chroma zones, a parent room
			// gathers the chroma zones of its child leaf rooms, and a zone layer uses its own
			// chroma zones. Because the result comes from FindWarmDimCurves, int.MinValue can come
			// back as well as null.
			int? warmDimCurveId = null;
			List<ChromaZoneModelView> chromaZoneModelViews = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				if (areaModelView.IsLeaf)
				{
					chromaZoneModelViews = areaModelView.ZoneModelViewCollection.OfType<ChromaZoneModelView>().ToList();
					warmDimCurveId = this.FindWarmDimCurves(chromaZoneModelViews);
				}
				else
				{
					warmDimCurveId = this.FindWarmDimCurves(GetLeafAreaChromaZoneModelViews(areaModelView));
				}
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					chromaZoneModelViews = zoneLayer.ZoneCollection.OfType<ChromaZoneModelView>().ToList();
					warmDimCurveId = this.FindWarmDimCurves(chromaZoneModelViews);
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						warmDimCurveId = assignableObjectModelView.AssociatedPresetAssignmentModelView.WarmDimCurveId;
					}
				}
			}

			return warmDimCurveId;
		}

		/// <summary>
		/// Method to Get all ChromaZoneModelViews under an area.
		/// </summary>
		/// <param name="areaModelView">areaModelView</param>
		/// <returns>ChromaZoneModelViews</returns>
		public List<ChromaZoneModelView> GetLeafAreaChromaZoneModelViews(AreaModelView areaModelView)
		{
			// Collects chroma zones from every room in ChildLeafAreaModelViewList, in list order.
			// If there are no leaf rooms, the list is empty.
			List<ChromaZoneModelView> chromaZones = new List<ChromaZoneModelView>();
			foreach (var leafAreaModelView in areaModelView.ChildLeafAreaModelViewList)
			{
				// Concat followed by ToList builds a new list on each pass; zones keep the order
				// of their leaf rooms.
				chromaZones = chromaZones.Concat(leafAreaModelView.ZoneModelViewCollection.OfType<ChromaZoneModelView>()).ToList();
			}

			return chromaZones;
		}

		/// <summary>
		/// Find warm Dim Curve Id if the same exists for all the given chroma zones.
		/// </summary>
		/// <param name="chromaZoneModelViews">chromaZoneModelViews</param>
		/// <returns>warm Dim Curve Id</returns>
		private int? FindWarmDimCurves(List<ChromaZoneModelView> chromaZoneModelViews)
		{
			// Returns int.MinValue for an empty list, or when any zone lacks a preset assignment
			// or warm-dim support. Returns null when the zones disagree, and the shared id
			// otherwise. Example: ids 2, 2, 2 give 2; ids 2, 3 give null; one zone without warm
			// dim gives int.MinValue.
			int? warmDimCurveID = int.MinValue;
			if (chromaZoneModelViews.Count != 0)
			{
				if (chromaZoneModelViews.All(zone => zone.AssociatedPresetAssignmentModelView != null && zone.IsWarmDimSupported))
				{
					ChromaZoneModelView chromaZone = chromaZoneModelViews.FirstOrDefault();
					warmDimCurveID = chromaZone.AssociatedPresetAssignmentModelView.WarmDimCurveId;

					if (chromaZoneModelViews.Any(otherChromaZone => otherChromaZone.AssociatedPresetAssignmentModelView.WarmDimCurveId != warmDimCurveID))
					{
						warmDimCurveID = null;
					}
				}
			}

			return warmDimCurveID;
		}

		/// <summary>
		/// Method to Get the CCT value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>CCT value</returns>
		public int? GetCCTValue(AssignableObjectModelViewBase assignableObjectModelView)
		{
			int? cctValue = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				// CCT follows the same null-while-varying rule.
				cctValue = areaModelView.IsVaryingChromaProperties ? null : areaModelView.CCTValue;
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					cctValue = zoneLayer.IsVaryingChromaProperties ? null : zoneLayer.CCTValue;
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						cctValue = assignableObjectModelView.AssociatedPresetAssignmentModelView.CCTValue;
					}
				}
			}

			return cctValue;
		}

		/// <summary>
		/// Method to Get the KaleidoDisplayID value
		/// </summary>
		/// <param name="assignableObjectModelView">assignableObjectModelView</param>
		/// <returns>KaleidoDisplayID value</returns>
		public int? GetKaleidoDisplayID(AssignableObjectModelViewBase assignableObjectModelView)
		{
			int? kaleidoDisplayID = null;

			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				// KaleidoDisplayID follows the same null-while-varying rule.
				kaleidoDisplayID = areaModelView.IsVaryingChromaProperties ? null : areaModelView.KaleidoDisplayID;
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					kaleidoDisplayID = zoneLayer.IsVaryingChromaProperties ? null : zoneLayer.KaleidoDisplayID;
				}
				else
				{
					if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
					{
						kaleidoDisplayID = assignableObjectModelView.AssociatedPresetAssignmentModelView.KaleidoDisplayID;
					}
				}
			}

			return kaleidoDisplayID;
		}

		/// <summary>
		/// Updates the assignment command type of zones.
		/// </summary>
		/// <param name="assignableObjectModelView">instance of AssignableObjectModelViewBase</param>
		/// <param name="controlType">The control type</param>
		/// <param name="assignmentCommandType">Type of the assignment command.</param>
		public void UpdateAssignmentCommandTypeOfZones(AssignableObjectModelViewBase assignableObjectModelView, ControlType controlType, AssignmentCommandType assignmentCommandType)
		{
			// A room passes the command down to its zones of the given control type, recursively.
			// Any other object sets the command on its own preset assignment, if it has one,
			// without checking controlType.
			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				this.UpdateAssignmentCommandTypeOfZonesOfArea(areaModelView, controlType, assignmentCommandType);
			}
			else
			{
				if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
				{
					assignableObjectModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType = assignmentCommandType;
				}
			}
		}

		/// <summary>
		/// Sets the chroma parameter value.
		/// </summary>
		/// <typeparam name="T">generic type</typeparam>
		/// <param name="assignableObjectModelView">instance of AssignableObjectModelViewBase</param>
		/// <param name="commandParameterType">type of the command parameter</param>
		/// <param name="parameterValue">parameter value.</param>
		public void SetChromaParameterValue<T>(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandParameterType commandParameterType, T parameterValue)
		{
			// On the zone-layer path parameterValue is boxed as object, and each updater casts it
			// back. AutoVibrancy needs a bool and the other chroma parameters need an int, or the
			// cast throws InvalidCastException. Rooms and single objects go through base-class
			// paths.
			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView != null)
			{
				this.SetChromaPropertiesFromAreaModelVieW(areaModelView, commandParameterType, parameterValue);
			}
			else
			{
				ZoneLayerModelView zoneLayer = assignableObjectModelView as ZoneLayerModelView;
				if (zoneLayer != null)
				{
					this.UpdateParameterValueForAssignableObjectUsingZoneLayer(zoneLayer, parameterValue, commandParameterType);
				}
				else
				{
					this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, parameterValue, commandParameterType);
				}
			}
		}

		/// <summary>
		/// Method to set the Chroma Properties.
		/// </summary>
		/// <typeparam name="T">Type safe parameter</typeparam>
		/// <param name="areaModelView">areaModelView</param>
		/// <param name="commandParameterType">Parameter Type</param>
		/// <param name="parameterValue">Parameter Value</param>
		private void SetChromaPropertiesFromAreaModelVieW<T>(AreaModelView areaModelView, AssignmentCommandParameterType commandParameterType, T parameterValue)
		{
			// A leaf room updates its own zones. A parent room hands the value to each child area
			// in AreaModelViewCollection through UpdateParameterValueForArea.
			if (areaModelView.IsLeaf)
			{
				this.UpdateParameterValueForAssignableObjectUsingLeafArea(areaModelView, parameterValue, commandParameterType);
			}
			else
			{
				foreach (var leafArea in areaModelView.AreaModelViewCollection)
				{
					this.UpdateParameterValueForArea(leafArea, parameterValue, commandParameterType);
				}
			}
		}

		/// <summary>
		/// Updates the AssignmentCommandType of zones of an area.
		/// </summary>
		/// <param name="areaModelView">instance of AreaModelView</param>
		/// <param name="zoneControlType">The associated zone Control Type</param>
		/// <param name="assignmentCommandType">Type of the assignment command.</param>
		private void UpdateAssignmentCommandTypeOfZonesOfArea(AreaModelView areaModelView, Infrastructure.DomainObjectFramework.ControlType zoneControlType, InfoObjects.ReferenceInfo.AssignmentCommandType assignmentCommandType)
		{
			// Recurses down AreaModelViewCollection to the leaf rooms, then sets the command on
			// each zone that has a preset assignment and the given control type. Example: a parent
			// room holding two leaf rooms updates the matching zones in both.
			if (areaModelView.IsLeaf)
			{
				var zonesToBeAssigned = from zone in areaModelView.ZoneModelViewCollection where zone.AssociatedPresetAssignmentModelView != null && zone.ControlType == zoneControlType select zone;

				foreach (ZoneModelView zone in zonesToBeAssigned)
				{
					zone.AssociatedPresetAssignmentModelView.AssignmentCommandType = assignmentCommandType;
				}
			}
			else
			{
				foreach (var area in areaModelView.AreaModelViewCollection)
				{
					this.UpdateAssignmentCommandTypeOfZonesOfArea(area, zoneControlType, assignmentCommandType);
				}
			}
		}

		/// <summary>
		/// Gets the current ColorTemp level value selection based on the control types assigned to the program
		/// </summary>
		/// <param name="assignableObjectModelView">instance of AreaModelView</param>
		/// <returns>current ColorTemp level value</returns>
		protected override ParameterValueDisplayObject GetSelectedColorTempLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
		{
			// Null marks colour-temperature levels that differ among the room's zones.
			return !assignableObjectModelView.IsVaryingColorTempLevelValue ? assignableObjectModelView.ColorTempLevelValue : null;
		}

		#endregion

		#region "Private methods"

		/// <summary>
		/// AreAllObjectAssigned
		/// </summary>
		/// <param name="assignableObjectModelViewBase">assignableObjectModelViewBase</param>
		/// <param name="isSingleSceneProgrammingModelTypeSelected">isSingleSceneProgrammingModelTypeSelected</param>
		/// <param name="commandGroupOfAssociatedAssignment">commandGroupOfAssociatedAssignment</param>
		/// <returns>CommandGroup</returns>
		internal override bool AreAllObjectAssigned(AssignableObjectModelViewBase assignableObjectModelViewBase, bool isSingleSceneProgrammingModelTypeSelected, AssignmentCommandGroup commandGroupOfAssociatedAssignment)
		{
			// A zone layer is fully assigned when its active zone count equals its zone count.
			if (assignableObjectModelViewBase is ZoneLayerModelView)
			{
				ZoneLayerModelView zoneLayerModelView = (ZoneLayerModelView)assignableObjectModelViewBase;
				return zoneLayerModelView.ZoneCollection.Count == zoneLayerModelView.DescendantActiveZoneObjectCount;
			}

			// For a room in single-scene programming, the base result is replaced by a comparison
			// of active dimmed-and-switched zones against all dimmed-and-switched zones. Under the
			// project check the comparison is instead against the list that excludes CCO lighting,
			// overriding the first result.
			bool areAllObjectAssigned = base.AreAllObjectAssigned(assignableObjectModelViewBase, isSingleSceneProgrammingModelTypeSelected, commandGroupOfAssociatedAssignment);
			AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
			if (areaModelView != null && isSingleSceneProgrammingModelTypeSelected)
			{
				areAllObjectAssigned = areaModelView.DescendantActiveDimmedAndSwitchedZoneObjectCount == areaModelView.DescendantDimmedAndSwitchedZones.Count;
				if (ProjectModelView.GetInstance.IsmyRoomProject())
				{
					areAllObjectAssigned = areaModelView.DescendantActiveDimmedAndSwitchedZoneObjectCount == areaModelView.DescendantDimmedAndSwitchedZonesExcludingCcoLighting.Count;
				}
			}

			return areAllObjectAssigned;
		}

		/// <summary>
		/// Check all objects are assigned for security mode
		/// </summary>
		/// <param name="assignableObjectModelViewBase">assignableObjectModelViewBase</param>
		/// <returns>areAllObjectAssigned</returns>
		internal bool AreAllObjectAssignedForSecurityMode(AssignableObjectModelViewBase assignableObjectModelViewBase)
		{
			// A non-room object returns false. A room returns true when its active security-mode
			// count equals its count of security-mode programmable zones, including the case where
			// both are 0.
			AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
			return areaModelView != null && areaModelView.DescendantActiveSecurityModeProgrammableZoneCount == areaModelView.DescendantSecurityModeProgrammableZones.Count;
		}

		#endregion
	}
}
