/*
 * Keeps a fixture's dependent objects in step when its load type, name or properties change. A
 * load-type change rebuilds the load-type properties object in SetLoadTypeProperties and rewires
 * its PropertyChanged events. The handler for those events passes each change on to the controller
 * list, the fixture group and dirty marking. Switch-leg work gathers first and acts after:
 * GetSwitchLegFixtureAssignmentMapping collects stamping info per leg, then
 * CreateSwitchLegsAndGraphicalObjects or DeleteExtraSWLs reshape the legs. HVAC defaults are
 * picked by zone kind and by the manufacturer of the assigned third-party controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Xml.Serialization;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

namespace Belridor.Gulliver.DomainObjects
{
	public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
	{        
		#region Private methods
        /// <summary>
        /// Runs only for a user-defined fixture that has just become a smart load, meaning
        /// isOldFixtureSmart is false. For each mapped switch leg, it first carries the emergency
        /// flag of the leg's first graphical object onto the leg and all of its graphical objects.
        /// It then asks the leg's zone to rebuild switch legs and graphics from that leg's stamping
        /// info. Each zone call gets a one-entry dictionary, so legs are handled one at a time.
        /// </summary>
        private void CreateSwitchLegsAndGraphicalObjects(bool isOldFixtureSmart, Dictionary<SwitchLeg, Zone.FixtureStampingInfo> switchLegMappings)
        {
            if (IsUserDefined && IsSmartLoadFixture && !isOldFixtureSmart)
			{
				switchLegMappings.ForEach(delegate(KeyValuePair<SwitchLeg, Zone.FixtureStampingInfo> mapping)
				{
					// Only the first graphical object decides the emergency mode; a leg with no
					// graphical object keeps its current setting and goes straight to rebuilding.
					GraphicalDomainObjectBase graphicalObject = mapping.Key.GetAssignedGraphicalObjects().FirstOrDefault();
					if (graphicalObject != null)
					{
						EmergencyModeType emergencyModeForSwitchleg = EmergencyModeType.Normal;
						// A fixture-assignment graphic or a switch-leg-group graphic marked as
						// emergency makes the leg Emergency; anything else sets it back to Normal.
						if ((graphicalObject is GraphicalFixtureAssignment && ((GraphicalFixtureAssignment)graphicalObject).IsSetAsEmergency) || (graphicalObject is GraphicalSwitchLegGroup && ((GraphicalSwitchLegGroup)graphicalObject).IsSetAsEmergency))
						{
							emergencyModeForSwitchleg = EmergencyModeType.Emergency;
						}
						mapping.Key.SetEmergencyForSWLAndGraphicalItem(emergencyModeForSwitchleg, mapping.Key.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
					}

					Dictionary<SwitchLeg, Zone.FixtureStampingInfo> singleSwitchLegMapping = new Dictionary<SwitchLeg, Zone.FixtureStampingInfo>();
					singleSwitchLegMapping.Add(mapping.Key, mapping.Value);
                    mapping.Key.AssociatedZone.CreateSwitchLegsAndGraphicalObjects(singleSwitchLegMapping, this);
				});
			}
		}

		/// <summary>
		/// Builds the switch-leg-to-stamping-info map that is used before switch legs are reshaped.
		/// It returns an empty dictionary for a fixture that is not user-defined or has no load
		/// type. Legs without a zone are skipped. The first stamping info seen for a leg wins, so a
		/// leg reached through two assignments appears once.
		/// </summary>
		private Dictionary<SwitchLeg, Zone.FixtureStampingInfo> GetSwitchLegFixtureAssignmentMapping()
		{
			Dictionary<SwitchLeg, Zone.FixtureStampingInfo> switchLegMappings = new Dictionary<SwitchLeg, Zone.FixtureStampingInfo>();
			if (IsUserDefined && LoadType != LoadType.eTypeNone)
			{
				GetAllFixtureAssignments().ForEach(delegate(FixtureAssignment fixtureAssignment)				
				{
					SwitchLeg iterationSwitchLeg = fixtureAssignment.BelridorParent as SwitchLeg;
					if (iterationSwitchLeg != null && iterationSwitchLeg.AssociatedZone != null)
					{
						Dictionary<SwitchLeg, Zone.FixtureStampingInfo> mappingForSwitchLeg = iterationSwitchLeg.AssociatedZone.GetSwitchLegToFixtureStampingInfo(new List<SwitchLeg> { iterationSwitchLeg });
						mappingForSwitchLeg.ForEach(delegate(KeyValuePair<SwitchLeg, Zone.FixtureStampingInfo> mapping)
						{
							if (!switchLegMappings.ContainsKey(mapping.Key))
							{
								switchLegMappings.Add(mapping.Key, mapping.Value);
							}
						});
					}
				});
			}

			return switchLegMappings;
		}

		internal void UpdateAvailableFixtureControllers()
		{
			// Drops the cached list of integrated controls and notifies listeners, so that
			// AvailableIntegratedControls is read again.
			availableIntegratedControls = null;
			OnPropertyChanged("AvailableIntegratedControls");
		}
		
		/// <summary>
		/// Applies to lighting load properties only; other kinds are left untouched. Example: a
		/// dimmable load gets StandardSlushing and SoftStart true, while a non-dimmable load gets
		/// Slushing Disabled and SoftStart false. SoftwarePll is Normal in both cases.
		/// </summary>
		internal void SetThirdLevelProgramming()
		{
			if (CurrentLoadTypePropertiesType.IsLighting())
			{
				Slushing = LoadType.IsLoadTypeDimmable() ? Slushing.StandardSlushing : Slushing.Disabled;
				SoftwarePll = SoftwarePll.Normal;
				SoftStart = LoadType.IsLoadTypeDimmable();
			}
		}

		/// <summary>
		/// Unlike SetThirdLevelProgramming, this disables SoftwarePll and always sets SoftStart to
		/// true, whether or not the load is dimmable.
		/// </summary>
		internal void ResetThirdLevelProgramming()
		{
			if (CurrentLoadTypePropertiesType.IsLighting())
			{
				Slushing = LoadType.IsLoadTypeDimmable() ? Slushing.StandardSlushing : Slushing.Disabled;
				SoftwarePll = SoftwarePll.Disabled;
				SoftStart = true;				
			}
		}

		/// <summary>
		/// The gate checks only this fixture's load properties; the source fixture's load type is
		/// not checked before its three values are copied.
		/// </summary>
		internal void CopyPropertiesForThirdLevelProgramming(Fixture sourceFixture)
		{
			if (CurrentLoadTypePropertiesType.IsLighting())
			{
				Slushing = sourceFixture.Slushing;
				SoftwarePll = sourceFixture.SoftwarePll;
				SoftStart = sourceFixture.SoftStart;
			}
		}

		/// <summary>
		/// Refreshes the graphics tied to every fixture assignment and every smart lamp of this
		/// fixture, so that they pick up the new name.
		/// </summary>
		protected virtual void OnFixtureNameChanged()
		{
			foreach (FixtureAssignment savedFixtureAssignment in GetAllFixtureAssignments())
		    {
                savedFixtureAssignment.UpdateAssociatedGraphicalObject();
		    }

            foreach (SmartLampBase smartLamp in this.GetSmartLamps())
            {
                ((SmartLamp)smartLamp).UpdateAssociatedGraphicalObject();                
            }
		}

		/// <summary>
		/// The parent sets its template ID first, and only then does the base logic run for the
		/// fixture itself.
		/// </summary>
		internal override void SetTemplateIDBasedOnParent()
		{
			this.BelridorParent.SetTemplateIDBasedOnParent();
			base.SetTemplateIDBasedOnParent();
		}
	
		/// <summary>
		/// Update the Lamp Life Expectancy of all switch legs to be in sync with the Fixtures Lamp Life Expecatncy
		/// </summary>
		private void UpdateLifeExpectancyForAllSwitchlegs()
		{
			// Each assignment's parent is cast to SwitchLeg, so every fixture assignment is
			// expected to sit under a switch leg at this point.
			foreach (FixtureAssignment assignment in GetAllFixtureAssignments())
			{
				((SwitchLeg)assignment.BelridorParent).LampSettingsContainer.LampLifeExpectancy = this.LampLifeExpectancy;
			}
		}

		/// <summary>
		/// Runs only for a user-defined fixture. It takes the fixture's distinct zoned switch legs,
		/// groups them by zone, and lets each zone decide whether the change to newLoadType calls
		/// for collapsing its legs. For each collapsed zone, one kept leg and its new quantity are
		/// added to switchLegToFixQtyMap for the caller.
		/// </summary>
		private void DeleteExtraSWLsOnChangingFromSingleToMultiFixtureQty(LoadType newLoadType, Dictionary<SwitchLeg, int> switchLegToFixQtyMap)
		{
			if (IsUserDefined)
			{
				foreach (System.Linq.IGrouping<Zone, SwitchLeg> switchLegs in GetAllFixtureAssignments().Select(fa => (SwitchLeg) fa.BelridorParent).Where(swl => swl.AssociatedZone != null ).Distinct().GroupBy(swl=>swl.AssociatedZone))
				{
					if (switchLegs.Key.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(switchLegs, newLoadType))
					{
						DeleteExtraSWLs(switchLegToFixQtyMap, switchLegs);
					}
				}
			}
		}

		/// <summary>
		/// Collapses one zone's switch legs into the first leg. Legs from the last index down to
		/// index 1 are deleted. Each deleted leg's graphics move to the kept leg's first
		/// assignment. The leg's first group association is deleted, and its group is remembered so
		/// it can be re-linked to the kept leg afterwards.
		/// </summary>
		private void DeleteExtraSWLs(Dictionary<SwitchLeg, int> switchLegToFixQtyMap, System.Linq.IGrouping<Zone, SwitchLeg> swls)
		{
			// Only legs whose fixture is a smart load add their first assignment's quantity.
			// Example: smart legs with quantities 1, 1 and 2 give 4.
			int totalQuantity = (int)swls.Where(swl => swl.AssignedFixture.Any(fixture => fixture.IsSmartLoadFixture)).Sum(swl => swl.ObservableFixtureAssignments.First().NumberOfFixtures);
			// Each distinct switch-leg group across the legs adds one. Continuing the example, two
			// groups bring the total to 4 + 2 = 6.
			totalQuantity += swls.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct().Count();

			SwitchLeg switchLegToKeep = swls.First();

            List<SwitchLegGroup> switchLegGroupsToBeReassociated = new List<SwitchLegGroup>();

			for (int i = swls.Count() - 1; i > 0; i--)
			{
				SwitchLeg swlToBeDeleted = swls.ElementAt(i);
                // ToList takes a snapshot, because the loop removes items from the collection it
                // is reading.
                foreach (GraphicalDomainObjectBase graphicalObject in swlToBeDeleted.ObservableFixtureAssignments[0].AssignedGraphicalObjectReadOnlyCollection.ToList())
                {
                    swlToBeDeleted.ObservableFixtureAssignments[0].AssignedGraphicalObjects.RemoveItem(graphicalObject);
                    switchLegToKeep.ObservableFixtureAssignments[0].AssignedGraphicalObjects.AddItem(graphicalObject);
                }

				//find the SWLG to SWL association
                var swlgSwlAssociation = swlToBeDeleted.GetAssignedSwitchLegGroupSwitchLegAssociations().FirstOrDefault();
                if (swlgSwlAssociation != null)
				{
                    // Only the first group association of each leg is carried over. The group is
                    // recorded before its association is deleted, so it is still at hand for the
                    // re-link below.
                    switchLegGroupsToBeReassociated.Add((SwitchLegGroup)swlgSwlAssociation.BelridorParent);
                    swlgSwlAssociation.Delete();
				}

                swlToBeDeleted.Delete();
			}

            foreach (SwitchLegGroup group in switchLegGroupsToBeReassociated)
            {
                // Each new association is indexed by this fixture's position in its fixture group.
                switchLegToKeep.AssignSwitchLegGroupSwitchLegAssociation(group.AddNewSwitchLegGroupAssociation(this.AssociatedFixtureGroup.GetAssignedFixtures().IndexOf(this)));
            }

			// Dictionary.Add throws if the kept leg is already a key, so each zone must be
			// collapsed only once per map.
			switchLegToFixQtyMap.Add(switchLegToKeep, totalQuantity);
		}

		/// <summary>
		/// Checks only the first assignment whose parent is a switch leg, and reports whether that
		/// leg is assigned to a zonable controller; later legs are never examined. Returns false
		/// when no assignment sits under a switch leg.
		/// </summary>
		public bool IsFixtureAssignedToDevice()
		{
			foreach (FixtureAssignment fixtureAssignment in this.GetAllFixtureAssignments())
			{
				SwitchLeg sw = fixtureAssignment.BelridorParent as SwitchLeg;

				if (sw != null)
				{
					return sw.ZonableControllerAssignedTo != null;
				}
			}

			return false;
		}

		/// <summary>
		/// Acts only in design-tool products, and only when the load type moves from one without
		/// zoning support to one with it. Each of the fixture's switch legs that has no zone gets a
		/// new zone in its parent Area and is assigned to that zone.
		/// </summary>
		private static void AssignZonesOnChangingLoadType(LoadType oldLoadType, Fixture fixture)
		{
			if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
			{
				if (!oldLoadType.DoesLoadTypeSupportZoning()&&
					fixture.LoadType.DoesLoadTypeSupportZoning())
				{
					// ToList builds the list of legs before any zones are added inside the loop.
					foreach (SwitchLeg sw in fixture.GetAllFixtureAssignments().Select(p => (SwitchLeg) p.BelridorParent).ToList())
					{
						if (sw != null)
						{
							if (sw.AssociatedZone == null)
							{
								(sw.BelridorParent as Area).AddNewZone().AssignZonable(sw);
							}
						}
					}
				}
			}	
		}

        /// <summary>
        /// Looks for the first emitter channel config in the project that Equals the smart lamp. If
        /// one is found and differs from the emitter's current config, the emitter is assigned to
        /// it. If none is found, the emitter is removed from whatever config holds it. If the
        /// emitter already has the matching config, nothing changes.
        /// </summary>
        private static void AssignEmitterChannelConfigOnChangingLoadTypeOrProductType(SmartLamp smartLamp)
        {
            EmitterChannelConfig emitterChannelConfigWithMatchingLoadTypes;

            emitterChannelConfigWithMatchingLoadTypes = Project.Fetch().GetEmitterChannelConfigs().FirstOrDefault(config => config.Equals(smartLamp));

            if (emitterChannelConfigWithMatchingLoadTypes != null && smartLamp != null && smartLamp.Emitter.EmitterChannelConfigAssignedTo != emitterChannelConfigWithMatchingLoadTypes)
            {
                emitterChannelConfigWithMatchingLoadTypes.AssignEmitter(smartLamp.Emitter);
            }
            else
            {
                if (emitterChannelConfigWithMatchingLoadTypes == null && smartLamp.Emitter.EmitterChannelConfigAssignedTo != null)
                {
                    smartLamp.Emitter.EmitterChannelConfigAssignedTo.UnassignEmitter(smartLamp.Emitter);
                }
            }
        }

        /// <summary>
        /// Acts for smart-load fixtures only. Because of the Where filter, only groups equal to the
        /// first associated switch-leg group are handled. For each of them, the leg's association
        /// to the group is deleted and a new leg is created in the same zone with this fixture's
        /// load type. The new leg's first assignment is pointed at this fixture, and the group is
        /// linked to the new leg at this fixture's index in its fixture group.
        /// </summary>
        private void CreateNewSwitchLegAndAssociateSwitchLegGroup(SwitchLeg switchLeg)
        {
             if (IsSmartLoadFixture)
            {
                List<SwitchLegGroup> associatedSwitchLegGroupsList = switchLeg.GetAssociatedSwitchLegGroups().ToList();
                SwitchLegGroup firstSWLG = associatedSwitchLegGroupsList.FirstOrDefault();

                foreach (SwitchLegGroup swlg in associatedSwitchLegGroupsList.Where(swlg => swlg.Equals(firstSWLG)))
                {
                    //Delete the previos one
                    switchLeg.GetAssignedSwitchLegGroupSwitchLegAssociations().First(swlgswlassociation => swlgswlassociation.BelridorParent.Equals(swlg)).Delete();
                    //Internally this will re-assign the fixture assignment to the parent too

                    SwitchLeg newSwitchLeg = ((Area)switchLeg.AssociatedZone.BelridorParent).AddNewSwitchLegAndAssign(switchLeg.AssociatedZone, LoadType, false);
                    newSwitchLeg.GetFixtureAssignments()[0].SetProperty("AssignedFixture", this);
                    newSwitchLeg.AssignSwitchLegGroupSwitchLegAssociation(swlg.AddNewSwitchLegGroupAssociation(this.AssociatedFixtureGroup.GetAssignedFixtures().IndexOf(this)));
                }
            }
        }

		/// <summary>
		/// When this fixture has no configuration information but the target does, the target's
		/// single child is cleared first. The following call then returns at once, since there is
		/// no source to copy from.
		/// </summary>
		private void CopyConfigurationInformation(Fixture targetFixture)
		{
			if (this.ConfigurationInformation == null && targetFixture.ConfigurationInformation != null)
			{
				targetFixture.configurationInformationSingleChild.Clear();
			}
			CreateConfigurationInformationForTargetFixtureIfRequiredAndCopyProperties(targetFixture);
		}

		/// <summary>
		/// Returns early unless the source information is a ProductConfigurationInformation. If the
		/// target has no child, one is created and wired to the target's own change handler, and
		/// then the source copies its properties into it. The second null check skips the copy if
		/// the target still exposes no information.
		/// </summary>
		private void CreateConfigurationInformationForTargetFixtureIfRequiredAndCopyProperties(Fixture targetFixture)
		{
			ProductConfigurationInformation sourceConfigurationInformation = this.ConfigurationInformation as ProductConfigurationInformation;
			if (sourceConfigurationInformation == null)
			{
				return;
			}

			if (targetFixture.ConfigurationInformation == null)
			{
				targetFixture.configurationInformationSingleChild = new ProductConfigurationInformationSingleChild<Fixture>(targetFixture, targetFixture.ConfigurationInformation_PropertyChanged);
			}

			if (targetFixture.ConfigurationInformation != null)
			{
				sourceConfigurationInformation.CopySingleChildProperty(targetFixture.configurationInformationSingleChild.Value);
			}
		}

		/// <summary>
		/// Subscribed to the project's load-type values in SetLoadTypeProperties. Only
		/// BoostPercentage is acted on; every other property name is ignored.
		/// </summary>
		private void LoadType_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "BoostPercentage")
			{
				OnPropertyChanged("FixtureWattage");
				UpdateAvailableFixtureControllers();
			}
		}

		/// <summary>
		/// Does nothing unless the fixture sits directly under a FixtureAssignment. In that case it
		/// reloads all conditions of the zone that belongs to the assignment's parent switch leg.
		/// </summary>
		private void LoadAllConditionsOfAssociatedZone()
		{
			if (this.BelridorParent is FixtureAssignment)
			{
				Zone associatedZone = ((SwitchLeg)this.BelridorParent.BelridorParent).AssociatedZone;
				if (associatedZone != null)
				{
					associatedZone.LoadAllConditions();
				}
			}
		}
		#endregion//Private methods

		#region Internal methods

		/// <summary>
		/// Sets the backing field directly, so no property-changed notification is raised and the
		/// fixture is not marked dirty.
		/// </summary>
		internal void SetPhaseControl(PhaseControl phaseControl)
		{
			this.phaseControl = phaseControl;
		}

		/// <summary>
		/// Creates a new properties object when none exists or when loadType needs a different
		/// properties type; if the type is unchanged, the existing object and its values are kept.
		/// A properties type with no case throws NotSupportedException. The CCT check and the
		/// load-type value wiring read the field loadType, not the parameter.
		/// </summary>
		private void SetLoadTypeProperties(LoadType loadType)
		{
			LoadTypePropertiesType newLoadTypePropertiesType = loadType.RequiredLoadTypePropertiesType();
			bool changePropertiesObject = false;

			//Create new LoadTypeProperties based on the new LoadTypeType
			if (currentLoadTypeProperties == null)
			{
				changePropertiesObject = true;
			}

			if (changePropertiesObject || CurrentLoadTypePropertiesType != newLoadTypePropertiesType)
			{
				switch (newLoadTypePropertiesType)
				{
					case LoadTypePropertiesType.ContactClosureOutput:
						currentLoadTypeProperties = new ContactClosureOutputLoadTypeProperties(this);
						break;

					case LoadTypePropertiesType.Fan:
						currentLoadTypeProperties = new FanLoadTypeProperties(this);
						break;

					case LoadTypePropertiesType.HighVoltage3WireMotor:
						currentLoadTypeProperties = new HighVoltage3WireMotorLoadTypeProperties(this);
						break;

					case LoadTypePropertiesType.OblaniaLighting:
						currentLoadTypeProperties = new OblaniaLightingLoadTypeProperties(this);
						break;

					case LoadTypePropertiesType.Lighting:
						currentLoadTypeProperties = new LightingLoadTypeProperties(this);
						break;

					case LoadTypePropertiesType.QSShade:
					case LoadTypePropertiesType.QedShade:
						// A shade keeps its communication type only when the object being replaced
						// is already QS shade properties and that type is not eInvalid; otherwise
						// the one-argument constructor is used. This case expects the fixture to
						// be a ShadeFixture.
						if (currentLoadTypeProperties != null && currentLoadTypeProperties is QSShadeLoadTypeProperties && (this as ShadeFixture).ShadeCommunicationType != ShadeCommunicationType.eInvalid)
						{
							currentLoadTypeProperties = new QSShadeLoadTypeProperties(this as ShadeFixture, (this as ShadeFixture).ShadeCommunicationType);
						}
						else
						{
							currentLoadTypeProperties = new QSShadeLoadTypeProperties(this as ShadeFixture);
						}
						break;

					case LoadTypePropertiesType.VenetianBlind:
						// Follows the same rule as the shade case above, but builds venetian blind
						// properties.
						if (currentLoadTypeProperties != null && currentLoadTypeProperties is QSShadeLoadTypeProperties && (this as ShadeFixture).ShadeCommunicationType != ShadeCommunicationType.eInvalid)
						{
							currentLoadTypeProperties = new VenetianBlindLoadTypeProperties(this as ShadeFixture, (this as ShadeFixture).ShadeCommunicationType);
						}
						else
						{
							currentLoadTypeProperties = new VenetianBlindLoadTypeProperties(this as ShadeFixture);
						}
						break;

					case LoadTypePropertiesType.HeatingVentilationAirConditioning:
						currentLoadTypeProperties = new HeatingVentilationAirConditioningLoadTypeProperties(this, loadType);
						break;

					case LoadTypePropertiesType.Receptacle:
						currentLoadTypeProperties = new ReceptacleLoadTypeProperties(this);
						break;

					default: 
						throw new System.NotSupportedException(stringManager.GetExceptionString(I18NStringKey.VE_Error_NO_LoadTypePropertiesTypes, newLoadTypePropertiesType.ToString()));
				}
			}

			//Explicitly setting LampHighEndScaler for CCT loadtype because it does not have a lamp type attached
			if (this.loadType == LoadType.eTypeCCT)
			{
				((LightingLoadTypeProperties)currentLoadTypeProperties).SetHighEndLowEndForCCT();
			}

			// Ensure the list of event handlers does not 
			// contain the event handler multiple times.
			currentLoadTypeProperties.PropertyChanged -= new PropertyChangedEventHandler(currentLoadTypeProperties_PropertyChanged);
			currentLoadTypeProperties.PropertyChanged += new PropertyChangedEventHandler(currentLoadTypeProperties_PropertyChanged);


			// With no load type there are no project load-type values to follow, so only the
			// properties object gets wired.
			if (this.loadType != LoadType.eTypeNone)
			{
				LoadTypeValues loadTypeValues = Project.Fetch().GetLoadTypeValues(this.loadType);
				if (loadTypeValues != null)
				{
					// Ensure the list of event handlers does not 
					// contain the event handler multiple times.
					loadTypeValues.PropertyChanged -= new PropertyChangedEventHandler(this.LoadType_PropertyChanged);
					loadTypeValues.PropertyChanged += new PropertyChangedEventHandler(this.LoadType_PropertyChanged);
				}
			}

			// The configuration child is always replaced by a new one wired to
			// ConfigurationInformation_PropertyChanged, even when the properties object was kept.
			configurationInformationSingleChild = new ProductConfigurationInformationSingleChild<Fixture>(this, ConfigurationInformation_PropertyChanged);
		}

		/// <summary>
		/// Relays changes from the load-type properties object. A few property names trigger extra
		/// refreshes, and every name, handled or not, is re-raised on the fixture and marks it
		/// dirty.
		/// </summary>
		private void currentLoadTypeProperties_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "BallastInterface":
					OnPropertyChanged("IsSmartLoadFixture");
					if (this.AssociatedFixtureGroup != null)
					{
						this.AssociatedFixtureGroup.RaisePropertyChangeAndMarkDirty("FixtureGroupType");
					}
					UpdateAvailableFixtureControllers();
					break;

				case "LampQuantity":
				case "LampWattage":
					UpdateAvailableFixtureControllers();
					break;

				case "BallastInfo":
					UpdateAvailableFixtureControllers();
					// Looks up the current controller model among the refreshed choices. Only when
					// there is no match, so the Key is the default null, is
					// FixtureControllerModelInfo assigned, and it is assigned that null.
					var toBeAssignedControllerModelInfo = AvailableIntegratedControls.FirstOrDefault(controller => controller.Key.Equals(FixtureControllerModelInfo)).Key;
                    if (toBeAssignedControllerModelInfo == null)
					{
						FixtureControllerModelInfo = toBeAssignedControllerModelInfo;
					}
					
					// For a load type that has a dependent load type, every other fixture in the
					// group is given this fixture's BallastInfo. Fixtures that already hold the
					// same value are filtered out.
					if (this.AssociatedFixtureGroup != null && this.LoadType.GetDependentLoadType() != LoadType.eTypeNone)
					{
						this.AssociatedFixtureGroup.GetAssignedFixtures().Where(fix => !fix.Equals(this) && fix.BallastInfo != this.BallastInfo).ForEach(fixture =>
						{
							fixture.BallastInfo = this.BallastInfo;
						});
					}
					OnPropertyChanged("IsSmartLoadFixture");
					break;

				case "FixtureType":
					UpdateConfigurationInformation();
					OnPropertyChanged("AvailableFixtureLengths");
					OnPropertyChanged("FixtureProductType");
					break;

				case "Size":
					OnPropertyChanged("FixtureSize");
					break;
			}

			RaisePropertyChangeAndMarkDirty(e.PropertyName);
		}


		/// <summary>
		/// Every HVAC load gets an eco offset of 2 plus the default fan speeds and modes. Gas HVAC
		/// also gets 3 heat stages, 2 cool stages, the gas fan type, the default misc modes and the
		/// gas set points.
		/// </summary>
		internal void SetFixtureValuesForHvacLoads()
		{
			EcoOffset = 2;
			ApplyDefaultFanSpeedsAndOperatingModes();

			if (LoadType == LoadType.eTypeGasHVAC)
			{
				NumberHeatStages = 3;
				NumberCoolStages = 2;
				FanType = FanType.Gas;
				ApplyDefaultMiscModes();
                SetDefaultSetPoints(LoadType.eTypeGasHVAC);
       		}		
		}

		/// <summary>
		/// Overwrites any earlier misc modes with the three schedule flags, adding SingleSetPoint
		/// only when the fixture supports a single set point.
		/// </summary>
		public void ApplyDefaultMiscModes()
		{
			AvailableMiscModes = MiscModes.ScheduleOnOff | MiscModes.ScheduleEditable | MiscModes.ScheduleVisible;
			if (DoesSupportSingleSetPoint)
			{
				AvailableMiscModes = AvailableMiscModes | MiscModes.SingleSetPoint;
			}
		}
		
		 /// <summary>
		 /// In a phantom HVAC zone, the modes follow the assigned controller: a residential
		 /// third-party device gets the full residential set, and any other controller falls back
		 /// to ResetOperatingModesToDefaultValue. In any other zone, fan speeds are Auto and Full,
		 /// and a fixed mode set is ANDed with an HVACZone's valid modes. Example: a zone that
		 /// allows only Heat and Cool gives Heat | Cool.
		 /// </summary>
		 public void ApplyDefaultFanSpeedsAndOperatingModes()
		{
			if (AssociatedZone is PhantomHVACZone) //In phantom use the assigned controller properties
			{
				if ((AssignedController is ThirdPartyDevice) && (AssignedController as ThirdPartyDevice).IsResidentialHVAC)
				{
					ApplyFanSpeedsAndOperatingModes(OperatingModes.Off | OperatingModes.Cool | OperatingModes.Heat | OperatingModes.Auto | OperatingModes.Humidify, FanSpeeds.Low | FanSpeeds.Medium | FanSpeeds.High | FanSpeeds.Full | FanSpeeds.Auto); //Residential HVAC
				}
				else
				{
					ResetOperatingModesToDefaultValue();
				}
			}
			else
			{
				AvailableFanSpeeds = FanSpeeds.Auto | FanSpeeds.Full;
				AvailableOperatingModes = OperatingModes.Heat | OperatingModes.Cool | OperatingModes.Auto | OperatingModes.Humidify | OperatingModes.Dehumidify;
				if (AssociatedZone is HVACZone)
				{
					AvailableOperatingModes = AvailableOperatingModes & ((HVACZone)AssociatedZone).ValidHVACOperatingModes;
				}
			}
		}

		 /// <summary>
		 /// Hands the check to the shared association resolver and returns its list of issue
		 /// details.
		 /// </summary>
		 public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
		 {
			 return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
		 }

		/// <summary>
		/// Overwrites both sets outright; unlike the non-phantom path above, no intersection with
		/// the zone's valid modes is applied.
		/// </summary>
		public void ApplyFanSpeedsAndOperatingModes(OperatingModes operatingModes, FanSpeeds fanSpeeds)
		{
            AvailableFanSpeeds = fanSpeeds;
            AvailableOperatingModes = operatingModes;
		}

		/// <summary>
		/// True only when the ancestor switch leg is assigned to a zonable controller whose
		/// eDevice2068 ancestor is a ThirdPartyDevice with the manufacturer type checked below.
		/// </summary>
		private bool IsOwnerZoneAssignedOnSchneiderController
		{
			get
			{
				bool isZoneAssignedOnController = false;
				SwitchLeg sw = GetAncestorObject(ObjectType.SwitchLeg) as SwitchLeg;
				if (sw.ZonableControllerAssignedTo != null)
				{

					ThirdPartyDevice controller = sw.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.ThirdPartyDevice) as ThirdPartyDevice; //To check if zone is assigned to Schneider HVAC controller
					if (controller != null && controller.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Schneider)
					{
						isZoneAssignedOnController = true;
					}
				}
				return isZoneAssignedOnController;
			}
		}

		/// <summary>
		/// Walks the same path as the property above, matching a different manufacturer type.
		/// </summary>
		private bool IsOwnerZoneAssignedOnHeatMiser
		{
			get
			{
				bool isZoneAssignedOnController = false;
				SwitchLeg sw = GetAncestorObject(ObjectType.SwitchLeg) as SwitchLeg;
				if (sw.ZonableControllerAssignedTo != null)
				{
					ThirdPartyDevice controller = sw.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.ThirdPartyDevice) as ThirdPartyDevice; //To check if zone is assigned to HeatMiser HVAC controller
					if (controller != null && controller.ManufacturerType == ThirdPartyHVACControllerManufacturerType.HeatMiser)
					{
						isZoneAssignedOnController = true;
					}
				}
				return isZoneAssignedOnController;
			}
		}

		 /// <summary>
		 /// Returns the device that owns the controller-side object the ancestor switch leg is
		 /// assigned to. It is null when the leg is unassigned or when that parent is not a
		 /// DomainDeviceBase.
		 /// </summary>
		 public DomainDeviceBase AssignedController
		 {
			 get
			 {
				 DomainDeviceBase domainDeviceBaseToReturn = null;
				 SwitchLeg sw = GetAncestorObject(ObjectType.SwitchLeg) as SwitchLeg;
				 if (sw.ZonableControllerAssignedTo != null)
				 {
					 domainDeviceBaseToReturn = sw.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
				 }
				 return domainDeviceBaseToReturn;
			 }
		 }

		/// <summary>
		/// Changes only phantom HVAC zones; in any other zone, modes and speeds are left as they
		/// are. The controller checks run in order and the first match decides. The first match
		/// gives Off and Cool with four fan speeds, the second gives Off and Heat with no fan
		/// speed, and any other controller gets neither modes nor speeds.
		/// </summary>
		public void ResetOperatingModesToDefaultValue()
		{
			 if (AssociatedZone is PhantomHVACZone)
			{
				 if (IsOwnerZoneAssignedOnSchneiderController)
				 {
					 AvailableOperatingModes = OperatingModes.Off | OperatingModes.Cool;//Schneider HVAC
					 AvailableFanSpeeds = FanSpeeds.Low | FanSpeeds.Medium | FanSpeeds.High | FanSpeeds.Auto;
				 }
				 else
				 {
					 if (IsOwnerZoneAssignedOnHeatMiser)
					 {
						 AvailableOperatingModes = OperatingModes.Off | OperatingModes.Heat;//HeatMiser HVAC
						 AvailableFanSpeeds = FanSpeeds.Unknown;
					 }
					 else
					 {
						 AvailableOperatingModes = OperatingModes.Unknown;
						 AvailableFanSpeeds = FanSpeeds.Unknown;
					 }
				 }
			 }	 
		}
		#endregion
	}
}
