/*
 * Manages a lighting circuit's fixture entries, its splitting and its saved record. Adding a
 * fixture entry seeds load type, voltage and ballast, either from defaults or from the last
 * existing entry. Splitting moves chosen fixture graphics or receptacle devices onto a newly
 * created circuit, in the same zone or in a new one. The public split methods only build and
 * execute commands, while the internal split methods make the model changes. WriteProperties saves
 * every setting and pairs raw levels with processor-scale values from the high-end, low-end,
 * emergency, night-light and load-type helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Drawing.Drawing2D;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
	public partial class SwitchLeg : AssignableObjectBase, ILampSettingsContainerOwner, IObjectActivationState, IZonable, IAssociationObject<IZonable, Zone>, IAssociationObject<IZonable, ZonableControllerBase>, IDaylightable, IAssociationObject<IDaylightable, GainGroup>, IAssignableObject, IBelridorCloudSyncable, IMyProjectSyncable, IEmergencyLoad
	{
		/// <summary>
		/// Creates a fixture entry on this circuit and seeds its fixture without validation. With
		/// no existing entries, the load type comes from the zone's control type, or from the
		/// product default when there is no zone. Otherwise load type and voltage are copied from
		/// the last entry's fixture, and ballast is copied only when that fixture's load type is
		/// lighting. The optional graphical item is attached only after all properties are set.
		/// </summary>
		internal FixtureAssignment AddNewFixtureAssignmentInternal(GraphicalDomainObjectBase graphicalItem = null)
		{
            // Create the new fixture assignment.
            // Default the load type property of the new Fixture Assignment.
			LoadType loadTypeToSet = LoadType.Fluorescent;
            // If a fixture assignment does not already exist copy the load type of the
			// switchleg if the switchleg is in a zone, 
            // else use the project settings default load type.
			VoltageTypes currentVoltageToSet = Project.Fetch().SelectedLocationMostCommonVoltage;
			// Voltage starts at the location's most common voltage and is replaced only by the
			// last entry's voltage. The alternate voltage is used only for a fan control station
			// parent that lists it among its supported voltages.
			VoltageTypes currentAlternateVoltageToSet = Project.Fetch().AlternateVoltage;
			// Stays null unless copied from a lighting fixture, so the first entry on a circuit
			// never receives a ballast here.
			ModelInfo ballastInfo = null;
			if (!ChildFixtureAssignments.Any())
			{
				if (this.AssociatedZone != null)
				{
					loadTypeToSet = LoadTypeReference.Instance.GetDefaultLoadTypeForControlType(this.AssociatedZone.ControlType);
				}
				else
				{
					loadTypeToSet = ProductInfo.Instance.DefaultLoadType;
				}
			}
			else
			{
				// The last entry in enumeration order is the template, so fixtures added one after
				// another carry the previous fixture's settings forward.
				loadTypeToSet = ChildFixtureAssignments.Last().AssignedFixture.LoadType;
				currentVoltageToSet = ChildFixtureAssignments.Last().AssignedFixture.Voltage;
				// Ballasts are only valid when the last fixture in the circuit is lighting
				if (childFixtureAssignments.Last().AssignedFixture.CurrentLoadTypePropertiesType.IsLighting())
				{
					ballastInfo = childFixtureAssignments.Last().AssignedFixture.BallastInfo;
				}
			}

			FixtureAssignment assignment = this.ChildFixtureAssignments.AddNew();
			// Values are set without validation, so nothing is checked against the fixture's rules
			// at this point.
			assignment.AssignedFixture.SetPropertyInternalWithoutValidation("LoadType", loadTypeToSet);
			// Example: a fan station parent whose model lists the project's alternate voltage gets
			// that voltage. Any other parent, or a fan station without it, gets the voltage chosen
			// above.
			if (this.BelridorParent is LoadControlStationDevice && ((LoadControlStationDevice)BelridorParent).ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Fan && ((LoadControlStationDevice)BelridorParent).ModelInfo.VoltageTypeList.Contains(currentAlternateVoltageToSet))
			{
				assignment.AssignedFixture.SetPropertyInternalWithoutValidation("Voltage", currentAlternateVoltageToSet);
			}
			else
			{
				assignment.AssignedFixture.SetPropertyInternalWithoutValidation("Voltage", currentVoltageToSet);
			}
			// Skipped when no ballast was copied, so the new fixture keeps the ballast it was
			// created with.
			if (ballastInfo != null)
			{
				assignment.AssignedFixture.SetPropertyInternalWithoutValidation("BallastInfo", ballastInfo);
			}
			if (graphicalItem != null)
			{
				assignment.AssignGraphicalObject(graphicalItem);
			}
			return assignment;
		}

		/// <summary>
		/// Builds and executes a split command for the chosen fixture graphics. createNewZone
		/// selects whether the new circuit goes into a fresh zone.
		/// </summary>
		public void SplitFixtureCircuit(IEnumerable<GraphicalFixtureAssignment> graphicalFAToSplit, bool createNewZone = false)
		{
			SplitFixtureAssignmentCommand splitFixtureAssignmentCommand = new SplitFixtureAssignmentCommand(this, graphicalFAToSplit, createNewZone);
			splitFixtureAssignmentCommand.Execute();
		}

		/// <summary>
		/// Builds and executes a split command for the chosen receptacle devices, with the same
		/// createNewZone choice as the fixture split.
		/// </summary>
		public void SplitReceptacleCircuit(IEnumerable<ReceptacleControlStationDevice> receptacleControlStationDevicesToSplit, bool createNewZone = false)
		{
			SplitReceptacleDeviceCommand splitreceptacledevicecommand = new SplitReceptacleDeviceCommand(this, receptacleControlStationDevicesToSplit, createNewZone);
			splitreceptacledevicecommand.Execute();
		}

		/// <summary>
		/// Moves the given fixture graphics onto a new circuit, placed in this circuit's zone or,
		/// when createNewZone is set, in a new zone. Graphics are grouped by their owning fixture
		/// entry, and each group fills one entry on the new circuit in order. An empty sequence
		/// does nothing. The parent is cast to Area, so this circuit must sit directly under an
		/// area.
		/// </summary>
		internal void SplitFixtureCircuitInternal(IEnumerable<GraphicalFixtureAssignment> graphicalFAToSplit, bool createNewZone)
		{
			if(graphicalFAToSplit.Count() > 0)
			{
				Zone currentZone = this.AssociatedZone;
				Area areaParent = (Area)BelridorParent;
				if (createNewZone) // if split circuit into a new zone
				{
					Zone newZone = areaParent.AddNewZone();
					// Called while currentZone still refers to the original zone, so the old
					// zone's information is retained into the new zone before the variable is
					// switched.
					areaParent.RetainZoneInformation(currentZone, newZone);
					currentZone = newZone;
				}
				// The new circuit's load type comes from the first selected graphic's fixture, and
				// then this circuit's properties are copied onto it.
				SwitchLeg newSwitchLeg = areaParent.AddNewSwitchLegAndAssign(currentZone, graphicalFAToSplit.First().AssociatedFixture.LoadType);
				this.CopySwitchLegProperties(newSwitchLeg); // create a new switchleg and copy properties of the original switchleg to new switchleg
				// Index into the new circuit's entries. Each group reuses the entry at its index
				// if one exists and adds an entry otherwise. Example: graphics from two entries
				// use index 0 and 1; if the new circuit holds one entry, group 0 reuses it and
				// group 1 gets a new one.
				int fixtureAssignmentIndex = 0;
				// Grouping keeps graphics of one fixture entry together. The cast assumes every
				// graphic belongs to a switch leg fixture entry.
				var fafaGroup = graphicalFAToSplit.GroupBy(fa => (SwitchLegFixtureAssignment)fa.AssociatedDomainObject);
				foreach (var fafa in fafaGroup)
				{
					var smallFa = fafa.Key as SwitchLegFixtureAssignment;
					// The source fixture is captured before the graphics are split off, so its
					// settings can be applied to the target entry.
					var tempFixture = smallFa.AssignedFixture;
					var effectedGFA = fafa.ToList();
					smallFa.SplitGraphicalFixtureAssignments(effectedGFA);
					var currentFA = newSwitchLeg.GetFixtureAssignments().ElementAtOrDefault(fixtureAssignmentIndex);
					if (currentFA == null)
					{
						currentFA = newSwitchLeg.AddNewFixtureAssignmentInternal();
					}

					// A user-defined fixture is assigned to the target entry as the same object.
					// Any other fixture has its properties copied onto the target entry's own
					// fixture.
					if (tempFixture.IsUserDefined)
					{
						currentFA.SetPropertyInternalWithoutValidation("AssignedFixture", tempFixture);
					}
					else
					{
						tempFixture.CopySingleChildProperty(currentFA.AssignedFixture);
					}

					effectedGFA.ForEach(gfa => { currentFA.AssignItemInternal(gfa); });
					// The fixture count equals the group size; for example, three moved graphics
					// give a count of three.
					currentFA.SetProperty("NumberOfFixtures", effectedGFA.Count);
					// Each moved graphic refreshes its drawing data, reference note and
					// connections, because it now belongs to another circuit.
					effectedGFA.ForEach(gfa =>
					{
						gfa.UpdateGraphicalData(true);
						gfa.AddOrRemoveReferenceNote();
						gfa.RecreateConnections();
					});

					// The source entry's default graphic also refreshes its note and connections
					// after graphics leave its entry.
					if (smallFa.DefaultAssignedGraphicalObject != null)
					{
						smallFa.DefaultAssignedGraphicalObject.AddOrRemoveReferenceNote();
						smallFa.DefaultAssignedGraphicalObject.RecreateConnections();
					}
					// Recounts the target fixture's assignments after the new graphics and count
					// are in place.
					currentFA.AssignedFixture.RecalculateFixtureAssignmentCount(currentFA);
					fixtureAssignmentIndex++;
				}
                newSwitchLeg.ResetEmergencyModeType(); // Ensure switchleg does not have an emergency level preset assignment as load type may have changed.
                // This circuit's own graphics are refreshed only when the circuit is not deleted.
                if (!this.IsDeleted)
				{
					// Finds the graphic flagged as connection representative. The cast assumes
					// fixture graphics use SinglePointData.
					GraphicalFixtureAssignment defaultFA = this.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().FirstOrDefault(gfa => { return ((SinglePointData)gfa.DrawingData).IsConnectionRepresentative; });
					if (defaultFA != null)
					{
						defaultFA.UpdateDefaultFixtureAssignmentData();
					}

					this.ResetEmergencyModeType(); // Ensure switchleg does not have an emergency level preset assignment as load type may have changed.

					this.UpdateGraphicalData();
				}
			}
		}

		/// <summary>
		/// Forwards the parameters to the graphical data when it is present; a circuit without
		/// graphical data ignores the call.
		/// </summary>
		internal void UpdateGraphicalData(params object[] parameters)
		{
			if (GraphicalData != null)
			{
				GraphicalData.Update(parameters);
			}
		}

		/// <summary>
		/// Moves the given receptacle devices' fixture entries onto a new circuit, placed in this
		/// circuit's zone or in a new zone. The entry the new circuit holds after creation is
		/// deleted once the moved entries arrive. Receptacle controllers are switched from this
		/// circuit's zone to the target zone. An empty sequence does nothing.
		/// </summary>
		internal void SplitReceptacleCircuitInternal(IEnumerable<ReceptacleControlStationDevice> receptacleControlStationDevices, bool createNewZone)
		{
			if(receptacleControlStationDevices.Count() > 0)
			{
				/// This method is called only from SplitReceptacleDeviceCommand 
				/// If only one receptacle is selected then receptacleControlStationDevices will only contain one receptacle
				/// If more than one receptacles are in the same circuit then receptacleControlStationDevices will contain
				/// all of them and all need to be moved to a different circuit but in the same zone
				/// for Receptacle movinmg to a different zone will not matter since db does not definw assignment b/w
				/// receptacles and zones
				Zone currentZone = this.AssociatedZone;
				// The area is needed here only to create the zone; it is cast again below to add
				// the circuit.
				if (createNewZone) // if split circuit into a new zone
				{
					Area areaParent = (Area)BelridorParent;
					Zone newZone = areaParent.AddNewZone();
					areaParent.RetainZoneInformation(currentZone, newZone);
					currentZone = newZone;
				}
				// Unlike the fixture split, the circuit is created first, then assigned to the
				// zone, and its properties are copied afterwards.
				SwitchLeg newSwitchLeg = (SwitchLeg)((Area)BelridorParent).AddNewSwitchLegInternal();
				currentZone.AssignItemInternal(newSwitchLeg); // create a new switchleg in the same zone from the same ballast object
				this.CopySwitchLegProperties(newSwitchLeg);

				// Captured before any entries move, so the later Delete removes the entry the new
				// circuit already had and not a moved one.
				FixtureAssignment existingFA = newSwitchLeg.GetFixtureAssignments().FirstOrDefault();
				existingFA.AssignedFixture.RecalculateFixtureAssignmentCount(existingFA);

				// ToList fixes the old circuits and entries now, so the refreshes below use the
				// originals instead of re-running the query after the entries have moved.
				List<SwitchLeg> oldSwitchLegs = receptacleControlStationDevices.Select(rd => rd.AssociatedSwitchLeg).ToList();
				List<FixtureAssignment> oldFixtureAssigments = receptacleControlStationDevices.Select(csd => csd.AssociatedFixtureAssignment).ToList();

				// Moves each device's fixture entry under the new circuit.
				oldFixtureAssigments.ForEach(fA => { newSwitchLeg.MoveChildInternal(fA); });
				
				if (existingFA != null)
				{
					existingFA.Delete();
				}

				foreach (ReceptacleControlStationDevice rDevice in receptacleControlStationDevices)
				{
					// Only receptacle controllers are rezoned. Single requires exactly one zone
					// control UI per controller and throws otherwise. When no new zone is made,
					// the same zone is unassigned and then assigned again.
					if (rDevice.ModelInfo.ReceptacleInfo.IsReceptacleController)
                    {
                        ZoneControlUI zcUI = rDevice.GetZoneControlUIs().Single();
                        zcUI.UnassignZone(this.AssociatedZone);
                        zcUI.AssignZone(currentZone);
                    }
                }

                // Graphics of the moved entries refresh their drawing data, notes and connections
                // so they follow the new circuit.
                oldFixtureAssigments.SelectMany(fa => fa.GetAssignedGraphicalObjects()).OfType<GraphicalDomainObjectBase>().ForEach(gdo =>
                    {
                        gdo.UpdateGraphicalData(true);
                        gdo.AddOrRemoveReferenceNote();
                        gdo.RecreateConnections();
                    });

                // On the old circuits only connection-representative graphics are refreshed. The
                // casts assume each graphic is an IGraphicalDomainObject with SinglePointData.
                oldSwitchLegs.SelectMany(sl => sl.GetAssignedGraphicalObjects()).Where(gdo => ((gdo as IGraphicalDomainObject).GetDrawingData() as SinglePointData).IsConnectionRepresentative).ForEach(gdo =>
                {
                    gdo.UpdateGraphicalData(true);
                    gdo.AddOrRemoveReferenceNote();
                    gdo.RecreateConnections();
                });
            }
		}

		/// <summary>
		/// Writes the circuit's fields by name. A deleted circuit writes only its Id. Settings the
		/// processor needs are written twice: as the stored value and as a _PROCESSOR value from
		/// the helpers below.
		/// </summary>
		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", this.Id);
			if (!IsDeleted)
			{
				// The template ID is derived from the parent before TemplateID is written further
				// down.
				SetTemplateIDBasedOnParent();
				writer.Write("WhereUsedId", this.GetWhereUsedId());
				writer.Write("ObjectType", (ushort)ObjectType);
				writer.Write("ParentId", BelridorParent.Id);
				writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
				// The design revision is always written as 1.
				ushort designRevision = 1;
				writer.Write("DesignRevision", designRevision);
				writer.Write("DatabaseRevision", DatabaseRevision);
				writer.Write("SortOrder", SortOrder);
				writer.Write("TemplateID", TemplateID);
				writer.Write("TemplateUsedID", TemplateUsedID);
				writer.Write("TemplateReferenceID", TemplateReferenceID);
				writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
				writer.Write("IntegrationId", IntegrationId);
				writer.Write("Name", this.Name);
				writer.Write("Gain", this.Gain);
				if (this.AssociatedZone != null)
				{
					writer.Write("AssociatedZoneId", AssociatedZone.Id);
				}
				else
				{
					writer.Write("AssociatedZoneId", (uint?)null);
				}

				// A missing output number is written as 65535, the largest ushort value, instead
				// of null.
				if (!outputNumberOnLink.HasValue)
				{
					writer.Write("OutputNumberOnLink", (ushort)65535);
				}
				else
				{
					writer.Write("OutputNumberOnLink", outputNumberOnLink);
				}
				if (ZonableControllerAssignedTo != null)
				{
					writer.Write("ControllerID", ZonableControllerAssignedTo.Id);
					writer.Write("ControllerType", (ushort)ZonableControllerAssignedTo.ObjectType);
				}
				else
				{
					writer.Write("ControllerID", (uint?)null);
					writer.Write("ControllerType", (ushort?)null);
				}
				if (this.GainGroupAssignedTo != null)
				{
					writer.Write("GainGroupId", this.GainGroupAssignedTo.Id);
				}
				else
				{
					writer.Write("GainGroupId", (uint?)null);
				}
				writer.Write("AbsoluteMaximumLevel", AbsoluteMaximumLevel);
				writer.Write("AbsoluteMaximumLevel_PROCESSOR", Utilities.CalculateProcessorLevel(AbsoluteMaximumLevel));
				writer.Write("AbsoluteMinimumLevel", AbsoluteMinimumLevel);
				writer.Write("AbsoluteMinimumLevel_PROCESSOR", Utilities.CalculateProcessorLevel(AbsoluteMinimumLevel));
				writer.Write("BurnInTime", BurnInTime);
				writer.Write("ElectronicBypassLevel", ElectronicBypassLevel);
				// The processor bypass level is the emergency level, the same value that is
				// written as EmergencyLevel below.
				writer.Write("ElectronicBypassLevel_PROCESSOR", this.GetEmergencyLevel());
				writer.Write("HighEnd", HighEnd);
				writer.Write("HighEnd_PROCESSOR", GetProcessorHighEndValue());
				writer.Write("InrushDelay", InrushDelay);
				writer.Write("LampRunHoursThreshold", LampRunHoursThreshold);
				writer.Write("LowEnd", LowEnd);
				writer.Write("LowEnd_PROCESSOR", GetProcessorLowEndValue());
				writer.Write("ManualOverrideLevel", ManualOverrideLevel);
				writer.Write("ManualOverrideLevel_PROCESSOR", Utilities.CalculateProcessorLevel(ManualOverrideLevel));
				writer.Write("IsNightLight", IsNightLight);
				writer.Write("EmergencyModeType", (byte)this.EmergencyModeType);
				writer.Write("EmergencyLevel", GetEmergencyLevel());
				writer.Write("NightLightLevel", this.GetNightLightLevel());
				writer.Write("ProgrammedOffLevel", ProgrammedOffLevel);
				writer.Write("ProgrammedOffLevel_PROCESSOR", Utilities.CalculateProcessorLevel(ProgrammedOffLevel));
				// The stored load type is written first. The processor value is
				// GetProcessorLoadType's result passed through HardwareLoadType, which can be
				// Incandescent where the stored type is not.
				writer.Write("LoadType", (byte)this.currentLoadType);
				writer.Write("LoadType_Processor", (byte)this.GetProcessorLoadType().HardwareLoadType());
				writer.Write("ControllableOutputNumber", this.controllableOutputNumber);
				writer.Write("Feed", feed);
				writer.Write("AFCI", afci);
				writer.Write("Xid", Xid);
				if (BallastInterface != null)
				{
					writer.Write("BallastInterfaceID", BallastInterface.Id);
				}
				else
				{
					writer.Write("BallastInterfaceID", (int?)null);
				}
				// Lamp settings and type-specific fields go into the same record; subclasses
				// override WriteSwitchLegSpecificProperties.
				this.LampSettingsContainer.WriteProperties(writer);
				this.WriteSwitchLegSpecificProperties(writer);
				writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);
				if (ELCDModelInfo != null)
				{
					writer.Write("ELCDModelInfoID", ELCDModelInfo.Id);
				}
				else
				{
					writer.Write("ELCDModelInfoID", (int?)null);
				}
				if (GraphicalData != null)
				{
					// Graphical data is stored as a JSON string serialized with Newtonsoft.Json.
					writer.Write("GraphicalData", Newtonsoft.Json.JsonConvert.SerializeObject(GraphicalData));
				}
				else
				{
					writer.Write("GraphicalData", (string)null);
				}

				writer.Write("DaylightingDesignType", (ushort)this.DaylightingDesignType);
				// Each sync detail object writes itself when present and is skipped when null.
				if (cloudSyncableObjectDetails != null)
				{
					cloudSyncableObjectDetails.Write();
				}
				if (myProjectItemsToDomainObjectMap != null)
				{
					myProjectItemsToDomainObjectMap.Write();
				}
			}
		}

		/// <summary>
		/// For a four-channel color driver, HighEnd is first converted to a percentage of its
		/// allowed high and low bounds and then scaled to processor level. Other control types
		/// scale HighEnd directly.
		/// </summary>
		internal ushort GetProcessorHighEndValue()
		{
			if (ControlType.Equals(ControlType.FourChannelColorDriver))
			{
				return Utilities.CalculateProcessorLevel(Utilities.ConvertValueToPercent(MinValueOfHighEnd(), MaxValueOfLowEnd(), HighEnd, MaxAllowableHighEnd(), MinAllowableLowEnd()));
			}
			else
			{ 
				return Utilities.CalculateProcessorLevel(HighEnd);
			}
		}

        /// <summary>
        /// Same conversion as the high-end value, applied to LowEnd.
        /// </summary>
        internal ushort GetProcessorLowEndValue()
        {
			if (ControlType.Equals(ControlType.FourChannelColorDriver))
			{
				return Utilities.CalculateProcessorLevel(Utilities.ConvertValueToPercent(MinValueOfHighEnd(), MaxValueOfLowEnd(), LowEnd, MaxAllowableHighEnd(), MinAllowableLowEnd()));
			}
			else
			{
				return Utilities.CalculateProcessorLevel(LowEnd);
			}
		}

		/// <summary>
		/// The base circuit writes fixed zero, empty or null shade values, so every record carries
		/// these fields. Subclasses can override this to write real values.
		/// </summary>
		protected virtual void WriteSwitchLegSpecificProperties(IWriter writer)
		{
			writer.Write("ShadeType", (byte)0);
			writer.Write("Fabric", (byte)0);
			writer.WriteDouble("CloseLimit", 0.0);
			writer.WriteDouble("CalibrationPoint", 0.0);
			writer.WriteDouble("OpenLimit", 0.0);
			writer.WriteDouble("WindowHeight", 0.0);
			writer.Write("WindowWidths", string.Empty);
			writer.Write("WindowCount", (ushort)0);
			writer.Write("MountType", string.Empty);
			writer.Write("SideChannels", (byte)0);
			writer.Write("OtherShadeDetails", string.Empty);
			writer.Write("OperatorSideType", (byte)0);
			writer.Write("ShadeValidationResult", string.Empty);
			writer.Write("LastValidatedTime", (DateTime?)null);
			writer.Write("ShadeOperator", (byte)0);
			writer.Write("Fullness", (byte)0);
		}

		/// <summary>
		/// Starts from the stored load type and can substitute Incandescent only when the
		/// configured product type passes the check below. That happens in three cases: a
		/// phase-control type on a TwoWireR interface, an RPM interface under an enclosure with the
		/// RPM kit appearance (returned at once), or a power booster whose station is in the trim
		/// booster family.
		/// </summary>
		internal LoadType GetProcessorLoadType()
		{
			LoadType loadTypeToSet = LoadType;
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				// The interface stays None unless the controller's power booster model defines a
				// load interface, so the interface cases below do not apply.
				InterfaceType loadInterface = InterfaceType.None;
				if(SwitchLegControllerAssignedTo?.PowerBoosterModelInfo?.LoadInterfaceInfo != null)
				{
					loadInterface = SwitchLegControllerAssignedTo.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType;
				}

				if (LoadType.IsNeededPhaseControlLoadTypeForTransfer() && loadInterface == InterfaceType.TwoWireR)
				{
					loadTypeToSet = LoadType.Incandescent;
				}
				else
				{
					if (loadInterface == InterfaceType.RPM)
					{
						EnclosureDevice enclosureDevice = ZonableControllerAssignedTo?.BelridorParent as EnclosureDevice;
						if ((enclosureDevice != null) && enclosureDevice.ModelInfo.ModelAppearance is ModelAppearanceType.RPMKits)
						{
							return LoadType.Incandescent;
						}
					}
					if (SwitchLegControllerAssignedTo?.PowerBoosterModelInfo != null)
					{
						ControlStationDevice csDevice = ZonableControllerAssignedTo.BelridorParent as ControlStationDevice;
						// Only the first family category of the station's model is checked.
						if (csDevice != null && csDevice.ModelInfo.FamilyCategoryInfoList.First().FamilyCategoryType == FamilyCategoryType.QuantumTrimBoosterSeries)
						{
							loadTypeToSet = LoadType.Incandescent;
						}
					}
				}
			}
			return loadTypeToSet;
		}

		/// <summary>
		/// Returns 100 scaled to processor level when emergency mode is Normal or the load type is
		/// Unknown. Otherwise it reads the area's emergency preset for this circuit: dimmers take
		/// the destination-or-fade parameter, color drivers turn it into a percentage of the
		/// HighEnd to LowEnd range, switches take the level parameter, and any other control type
		/// throws.
		/// </summary>
		internal ushort GetEmergencyLevel()
		{
			uint result = 100; // Default value 100;
			if (this.EmergencyModeType != EmergencyModeType.Normal && this.LoadType != LoadType.Unknown)
			{
				PresetAssignment emergencyPresetAssignment = ((Area)GetAncestorObject(ObjectType.Area)).EmergencyMode.GetModeAssignmentForAssignableObject(this);
				switch (this.ControlType)
				{
					case ControlType.FluorescentDimmer:
					case ControlType.ModularDimmer:
					case ControlType.ETenVDimmer:
						result = (uint)emergencyPresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DestOrFadeRate).ParameterValue;
						break;
					case ControlType.FourChannelColorDriver:
						result = GetColorTempPercentage((ushort)emergencyPresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DestOrFadeRate).ParameterValue);
						break;
					case ControlType.ModularSwitch:
						result = (uint)emergencyPresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level).ParameterValue;
						break;
					default:
						throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentException_CodeBug);
				}
			}
			return Utilities.CalculateProcessorLevel(result);
		}

		/// <summary>
		/// Reverse of GetColorTempPercentage: maps a percentage back into the HighEnd to LowEnd
		/// range.
		/// </summary>
		public ushort GetColorTempLevelValue(ushort percentage)
		{
			return Utilities.ConvertPercentToValue(this.HighEnd, this.LowEnd, percentage);
		}

		/// <summary>
		/// Maps a raw level to its percentage position between HighEnd and LowEnd.
		/// </summary>
		public ushort GetColorTempPercentage(ushort levelValue)
		{
			return Utilities.ConvertValueToPercent(this.HighEnd, this.LowEnd, levelValue);
		}

		/// <summary>
		/// Fixed limit of 99 fixtures; virtual so circuit subtypes can return their own limit.
		/// </summary>
		public virtual int GetMaxNumOfFixtures()
		{
			return 99;
		}

		/// <summary>
		/// Returns 0 scaled to processor level unless IsNightLight is set. In that case it reads
		/// the area's night-light preset like GetEmergencyLevel does, but only the fluorescent
		/// dimmer, color driver and switch control types are handled, and modular and 0-10V dimmers
		/// throw here.
		/// </summary>
		internal ushort GetNightLightLevel()
		{
			uint result = 0;
			if (IsNightLight)
			{
				PresetAssignment nightLightPresetAssignment = ((Area)GetAncestorObject(ObjectType.Area)).NightLightMode.GetModeAssignmentForAssignableObject(this);
				switch (this.ControlType)
				{
					case ControlType.FluorescentDimmer:
						result = (uint)nightLightPresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DestOrFadeRate).ParameterValue;
						break;
					case ControlType.FourChannelColorDriver:
						result = GetColorTempPercentage((ushort)nightLightPresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DestOrFadeRate).ParameterValue);
						break;
					case ControlType.ModularSwitch:
						result = (uint)nightLightPresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level).ParameterValue;
						break;
					default:
						throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentException_CodeBug);
				}
			}
			return Utilities.CalculateProcessorLevel(result);
		}

		public void ResetOutputNumberOnLink()
		{
			OuputNumberOnLink = null;
		}

		/// <summary>
		/// Gives the association framework this circuit's zone getter, setter and loader. The
		/// unassign delegate is bound to the zone assigned when this runs, or to the null delegate
		/// when there is none.
		/// </summary>
		void IAssociationObject<IZonable, Zone>.SetAssociationCallback(AssociationCallbackMethods<IZonable, Zone> callbackMethods)
		{
			callbackMethods.SetCallbackMethods(this.GetAssociatedZone, this.SetAssociatedZone, (AssociatedZone != null) ? AssociatedZone.UnassignZonable : callbackMethods.NullUnassignDelegate, this.LoadAssociatedZone);
		}

		/// <summary>
		/// Same pattern for the controller association: the unassign delegate comes from the
		/// controller assigned when this runs, or is the null delegate.
		/// </summary>
		void IAssociationObject<IZonable, ZonableControllerBase>.SetAssociationCallback(AssociationCallbackMethods<IZonable, ZonableControllerBase> callbackMethods)
		{
			callbackMethods.SetCallbackMethods(GetAssociatedZonableController, this.SetAssociatedZonableController, (ZonableControllerAssignedTo == null) ? callbackMethods.NullUnassignDelegate : ZonableControllerAssignedTo.UnassignZonable, this.LoadAssociatedZonableController);
		}

		/// <summary>
		/// The gain group association is handed on to the daylight value object.
		/// </summary>
		void IAssociationObject<IDaylightable, GainGroup>.SetAssociationCallback(AssociationCallbackMethods<IDaylightable, GainGroup> callbackMethods)
		{
			this.DaylightValueObject.SetAssociationCallback(callbackMethods);
		}

		/// <summary>
		/// Both overloads pass to AssignSwitchLegToLink and are virtual so subtypes can change how
		/// a circuit joins a link.
		/// </summary>
		public virtual void AssignToLink(Link link)
		{
			this.AssignSwitchLegToLink(link, null);
		}

		public virtual void AssignToLink(Link link, uint? addressOnLink)
		{
			this.AssignSwitchLegToLink(link, addressOnLink);
		}

		/// <summary>
		/// Builds an AssignToLinkCommand, runs its ValidateExecute, and returns whether the result
		/// is valid; the method below returns the whole result.
		/// </summary>
		public bool CanAssignSwitchLegToLink(Link link, uint? addressOnLink)
		{
			return this.ValidateAssignmentOfSwitchLegToLink(link, addressOnLink).IsValid;
		}
		
		public BusinessRuleValidationResult ValidateAssignmentOfSwitchLegToLink(Link link, uint? addressOnLink)
		{
			return new AssignToLinkCommand(this, link, addressOnLink).ValidateExecute();
		}
	}
}
