/*
 * Changes a zone's load type, or the type of the zones behind a fixture, fixture assignment or
 * smart lamp. It first records each old load's name, emergency state, drawing position and ballast
 * link as LoadData records. It then deletes the old loads, creates switch legs, emitters or smart
 * lamps in their place, and copies the records onto them. ExecuteDo dispatches on the runtime type
 * of Target. ChangeZoneTypeForZone picks the conversion from FixtureToSet, then FixtureGroupToSet,
 * then LoadTypeToSet, in that order. Links held by the old zonables are captured by zonable name
 * before deletion and reassigned to the new zonables with the same name. The new zone is moved to
 * the old zone's sort order and kept in newlyCreatedZone for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	internal class ChangeZoneTypeCommand: CommandBase
	{
		/// <summary>
		/// Record of one old load, taken before that load is deleted, so the new load can be named,
		/// flagged and placed like it. As a struct, unfilled array slots hold defaults with a null
		/// Id.
		/// </summary>
		private struct LoadData
		{
            internal string Name { get; set; }
            internal bool IsEmergency { get; set; }
			internal Zone.FixtureGraphicalInfo StampingInfo { get; set; }
			internal Link AssociatedBallastlink { get; set; }
			/// <summary>
			/// Set only by GetSwitchlegData, to the source switch leg's Id. It is used to drop
			/// unfilled slots and to choose which zonables to delete when only part of a zone is
			/// replaced.
			/// </summary>
			internal Int32? Id { get; set; }
		}

        /// <summary>
        /// Holds the last zone produced by a conversion. The zoneless switch-leg paths leave
        /// it null.
        /// </summary>
        private Zone newlyCreatedZone;

        /// <summary>
        /// Drives the conversion when neither a fixture nor a fixture group is set. It is also
        /// written onto a user-defined fixture target.
        /// </summary>
        internal LoadType LoadTypeToSet
		{
			get;
			set;
		}

		/// <summary>
		/// Takes priority over LoadTypeToSet in ChangeZoneTypeForZone. It is assigned to the
		/// fixture assignments or smart lamps of the new loads.
		/// </summary>
		internal Fixture FixtureToSet
		{
			get;
			set;
		}

		/// <summary>
		/// Only the load type of its first assigned fixture is consulted, and only when that type
		/// supports switch legs.
		/// </summary>
		internal FixtureGroup FixtureGroupToSet
		{
			get;
			set;
		}

		/// <summary>
		/// When null, ConvertLoadToSmartLamp uses the load type's DefaultSmartLampFixtureType
		/// instead.
		/// </summary>
		internal SmartLampFixtureType SmartLampFixtureTypeToSet
		{
			get;
			set;
		}

		internal Zone NewlyCreatedZone
		{
            get { return this.newlyCreatedZone; }
		}

		public ChangeZoneTypeCommand(IDomainObject targetObject, LoadType loadTypeToSet)
			: base(targetObject)
		{
			this.LoadTypeToSet = loadTypeToSet;
		}

		/// <summary>
		/// The load type is taken from the fixture, so the fixture's own type decides the
		/// conversion.
		/// </summary>
		public ChangeZoneTypeCommand(IDomainObject targetObject, Fixture fixtureToSet)
			: this(targetObject, fixtureToSet.LoadType)
		{
			this.FixtureToSet = fixtureToSet;
        }

		/// <summary>
		/// LoadTypeToSet keeps its default value here, so the conversion depends on the group's
		/// first fixture.
		/// </summary>
		public ChangeZoneTypeCommand(IDomainObject targetObject, FixtureGroup fixtureGroupToSet)
			: base(targetObject)
		{
			this.FixtureGroupToSet = fixtureGroupToSet;
		}

		public ChangeZoneTypeCommand(IDomainObject targetObject, LoadType loadTypeToSet, SmartLampFixtureType smartLampFixtureTypeToSet)
			: base(targetObject)
		{
			this.LoadTypeToSet = loadTypeToSet;
			this.SmartLampFixtureTypeToSet = smartLampFixtureTypeToSet;
        }

		/// <summary>
		/// Zone and fixture-assignment targets use DoesLoadTypeSupportZoning to choose between
		/// rebuilding a zone and leaving zoneless switch legs. Any other target type does nothing.
		/// </summary>
		protected override void ExecuteDo()
		{
			if(this.Target is Fixture)
			{
				this.ChangeZoneTypeForFixture();
            }
            else if(this.Target is Zone)
			{
				if (this.LoadTypeToSet.DoesLoadTypeSupportZoning())
				{
					this.ChangeZoneTypeForZone((Zone)this.Target);
				}
				else
				{
					this.ConvertLoadToSwitchLegWithNoZone((Zone)this.Target);
                }
			}
			else if (this.Target is FixtureAssignment)
            {
				if (this.LoadTypeToSet.DoesLoadTypeSupportZoning() == true)
                {
					ChangeZoneTypeForFixtureAssignment();
				}
				else
				{
					// The whole zone of the assignment's parent zonable is converted, not just
					// this assignment.
					var parentZone = ((IZonable)((FixtureAssignment)this.Target).BelridorParent).AssociatedZone;
					if (parentZone != null)
					{
						this.ConvertLoadToSwitchLegWithNoZone(parentZone);
					}
				}
            }
			else if (this.Target is SmartLamp)
            {
				ChangeZoneTypeForSmartLamp();
			}
        }

        /// <summary>
        /// Converts the whole zone the smart lamp belongs to, using the same rules as a zone
        /// target.
        /// </summary>
        private void ChangeZoneTypeForSmartLamp()
		{
			var smartLamp = this.Target as SmartLamp;
			this.ChangeZoneTypeForZone(smartLamp.GetAssociatedZone());
        }

        /// <summary>
        /// If the parent zonable has a zone, that zone is converted. If it has none, the parent is
        /// a switch leg and the fixture supports emitters, the lone leg becomes an emitter in a new
        /// chroma zone. In every other case nothing changes.
        /// </summary>
        private void ChangeZoneTypeForFixtureAssignment()
		{
			var zonable = ((FixtureAssignment)this.Target).BelridorParent as IZonable;
			if (zonable.AssociatedZone != null)
			{
				this.ChangeZoneTypeForZone(zonable.AssociatedZone);
            }
			else if (this.FixtureToSet.LoadType.SupportsEmitter() && zonable is SwitchLeg)
			{
				this.newlyCreatedZone = this.ConvertLoadWithNoZoneToEmitter((SwitchLeg)zonable);
			}
		}

        /// <summary>
        /// Checks for a fixture first. A smart-lamp fixture turns the loads into smart lamps
        /// carrying the fixture. An emitter fixture on a zone that does not support emitters gives
        /// emitters. A switch-leg fixture on a chroma zone gives switch legs. The zone's result is
        /// returned so ChangeZoneTypeForFixture can collect one per zone.
        /// </summary>
        private Zone ChangeZoneTypeForZone(Zone zone)
        {
            this.newlyCreatedZone = null;
            if (this.FixtureToSet != null)
            {
				if (this.FixtureToSet.LoadType.SupportsSmartLamp())
				{
					newlyCreatedZone = this.ConvertLoadToSmartLamp(zone, this.FixtureToSet.LoadType, this.FixtureToSet.FixtureProductType);
					AssignFixtureToSmartLamp(newlyCreatedZone);
				}
                else if(this.FixtureToSet.LoadType.SupportsEmitter() && !zone.LoadType.SupportsEmitter())
                {
                    this.newlyCreatedZone = this.ConvertLoadToEmitterAndAssignFixture(zone);
                }
                else if(this.FixtureToSet.LoadType.SupportsSwitchLeg() && zone.ObjectType == ObjectType.ChromaZone)
                {
					if (this.FixtureToSet.LoadType.DoesLoadTypeSupportZoning())
					{
						this.newlyCreatedZone = this.ConvertLoadToSwitchLegAndAssignOnFixture(zone, this.FixtureToSet.LoadType);
					}
					else
					{
						this.ConvertLoadToSwitchLegWithNoZone(zone);
                    }
                }
                else
                {
                    // Every other fixture and zone pairing is rejected, for example an emitter
                    // fixture on a zone whose load type already supports emitters.
                    throw new BelridorInvalidArgumentException(I18N.Common.LID_COMMAND_CHROMA_TYPE_CHANGE_INVALID);
                }
            }
            else if (this.FixtureGroupToSet != null && this.FixtureGroupToSet.GetAssignedFixtures()[0].LoadType.SupportsSwitchLeg())
            {
                this.newlyCreatedZone = this.ConvertLoadToSwitchLeg(zone, this.FixtureGroupToSet.GetAssignedFixtures()[0].LoadType);

                // Every fixture assignment of the new switch legs is pointed at the fixture group.
                this.newlyCreatedZone.UpdateAssignedFixture(this.newlyCreatedZone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).ToList(), this.FixtureGroupToSet);
			}
            else if (this.LoadTypeToSet.SupportsSmartLamp())
		    {
					this.newlyCreatedZone = this.ConvertLoadToSmartLamp(zone, this.LoadTypeToSet, this.SmartLampFixtureTypeToSet);
            }
			else if (this.LoadTypeToSet.SupportsEmitter())
			{
				this.newlyCreatedZone = this.ConvertLoadToEmitter(zone);
			}
			else if (this.LoadTypeToSet != LoadType.None)
			{
				if (this.LoadTypeToSet.DoesLoadTypeSupportZoning())
				{
					this.newlyCreatedZone = this.ConvertLoadToSwitchLeg(zone, this.LoadTypeToSet);
				}
				else
				{
					this.ConvertLoadToSwitchLegWithNoZone(zone);
                }
			}
			return newlyCreatedZone;
		}

        /// <summary>
        /// If the fixture's type supports zoning, the distinct zones reached through its
        /// assignments and smart lamps are converted one by one. Otherwise each assignment's switch
        /// leg becomes an emitter. Afterwards a user-defined fixture takes the new load type and is
        /// reattached to the new loads, and recorded links are reassigned.
        /// </summary>
        private void ChangeZoneTypeForFixture()
		{
            var fixture = this.Target as Fixture;
			List<Zone> changeToZones;
			// The key joins the area Id with the zonable name, so equal names in different areas
			// stay apart. Two linked zonables with the same name in one area make Add throw.
			var linkAssignedSwitchMap = new Dictionary<Tuple<uint, string>, Link>();

			if (fixture.LoadType.DoesLoadTypeSupportZoning())
			{
				// Union also removes duplicates across both sources, so a zone reached through an
				// assignment and through a smart lamp is converted once.
				var oldZones = fixture.GetAllFixtureAssignments().Select(fa => (fa.BelridorParent as IZonable).AssociatedZone).Distinct()
									.Union(fixture.GetSmartLamps().Select(sl => sl.GetAssociatedZone()).Distinct()).ToList();
				// Links must be read here, because each conversion deletes the old zonables that
				// hold them.
				foreach(var zonble in oldZones.SelectMany(zone => zone.GetAssignedZonables()))
				{
					var zonableObject = zonble as ProjectDomainObjectBase;
					if (zonableObject != null && zonableObject.GetLinksAssignedTo().Any())
					{
						linkAssignedSwitchMap.Add(new Tuple<uint, string>(zonableObject.GetAncestorObject(ObjectType.Area).Id, zonble.ZonableName), 
											zonableObject.GetLinksAssignedTo().First());
					}
				}
				// ToList runs every conversion now, before the fixture's load type is changed
				// below.
				changeToZones = oldZones.Select(zone => this.ChangeZoneTypeForZone(zone)).Where(z => z != null).ToList();
			}
			else
			{
				// Each assignment's parent is treated as a switch leg and replaced by an emitter
				// in its own chroma zone.
				changeToZones = fixture.GetAllFixtureAssignments().Select(fa => this.ConvertLoadWithNoZoneToEmitter(fa.BelridorParent as SwitchLeg)).ToList();
			}

            // Only user-defined fixtures get the new load type. The fixture is then reattached to
            // the emitter assignments or switch-leg assignments of the converted zones.
            if (fixture.IsUserDefined == true)
			{
				fixture.LoadType = this.LoadTypeToSet;
				if(fixture.LoadType.SupportsEmitter())
				{
					changeToZones.SelectMany(z => z.GetAssignedZonables()).OfType<Emitter>()
								.SelectMany(e => e.GetFixtureAssignments()).ForEach(fa => fa.SetProperty("AssignedFixture", fixture));
				}
				else if (fixture.LoadType.SupportsSwitchLeg())
				{
					changeToZones.ForEach(z => z.UpdateAssignedFixture(z.GetAssignedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).ToList(), fixture));
				}
			}

			// New zonables are matched by the same area-and-name key. A zonable whose name differs
			// from the old one gets no link.
			if (linkAssignedSwitchMap.Any())
			{
				foreach(var zonble in changeToZones.SelectMany(zone => zone.GetAssignedZonables()))
				{
					var key = new Tuple<uint, string>((zonble as ProjectDomainObjectBase).GetAncestorObject(ObjectType.Area).Id, zonble.ZonableName);
					if (linkAssignedSwitchMap.ContainsKey(key))
					{
						var link = linkAssignedSwitchMap[key];
						this.AssignZonableToLink(zonble, link);
					}
				}
			}
        }

        /// <summary>
        /// Assigns FixtureToSet to every smart lamp whose zonable sits in the given zone.
        /// </summary>
        private void AssignFixtureToSmartLamp(Zone oblaniaZone)
		{
			oblaniaZone.GetAssignedZonables().Select(zonable => zonable.BelridorParent).OfType<SmartLamp>().ForEach(smartLamp => smartLamp.AssignFixture(this.FixtureToSet));
		}

		protected override void UndoDo()
		{
			throw new BelridorException(LID.LID_UNDO_OPERATION_NOT_SUPPORTED);
		}

		protected override string GetName()
		{
			return this.GetType().Name;
		}

		/// <summary>
		/// Only the target is exposed; the load type, fixture and group are not included.
		/// </summary>
		public override object[] CommandParameters
		{
			get
			{
				return new object[] { this.Target };
			}
		}

        /// <summary>
        /// Creates one smart lamp per LoadData record. The first lamp creates the new zone and the
        /// later ones join it. If the records cover every fixture in the zone, the whole zone is
        /// deleted and its properties are copied. Otherwise only zonables whose Id appears in a
        /// record are deleted, and the old zone stays.
        /// </summary>
        private Zone ConvertLoadToSmartLamp(Zone nonOblaniaZone, LoadType loadTypeToSet, SmartLampFixtureType smartLampFixtureType = null)
		{
			var area = nonOblaniaZone.GetAncestorObject(ObjectType.Area) as Area;
            // Links are captured by zonable name before any zonable is deleted.
            var linkZonableMap = this.GetZonableNameProcessorLinkAssignedToMap(nonOblaniaZone);

            int zoneSortOrder = nonOblaniaZone.SortOrder;
			uint nonOblaniaZoneLoadCount = nonOblaniaZone.TotalFixtureQuantity;
			ChangeZoneTypeCommand.LoadData[] loadsData = this.GetLoadsData(nonOblaniaZone);

			// Example: a zone with TotalFixtureQuantity 4 and 4 records is replaced whole. If a
			// white-tunable group was skipped and only 3 records remain, only the matching switch
			// legs are deleted.
			bool moveableZone = nonOblaniaZoneLoadCount == loadsData.Count();
			if (!moveableZone)
            {
                foreach (var zonable in nonOblaniaZone.GetAssignedZonables().ToList())
                {
					if (loadsData.Any(p => p.Id == zonable.Id))
					{
						zonable.DeleteZonable();
					}
                }
            }
			else
			{
                nonOblaniaZone.DeleteZoneAndAssociatedZonables();
            }

			// i counts records already used. The first lamp always takes loadsData[0], so at least
			// one record is required.
			int i = 1;
			SmartLamp smartLamp;
			if (smartLampFixtureType != null) {
				smartLamp = area.AddNewSmartLamp(smartLampFixtureType, loadTypeToSet);
			}
			else {
				smartLamp = area.AddNewSmartLamp(loadTypeToSet.DefaultSmartLampFixtureType(), loadTypeToSet);
			}
			smartLamp.Name = loadsData[0].Name;
			if (smartLamp.Emitter != null)
			{
				smartLamp.Emitter.SetEmergencyMode(loadsData[0].IsEmergency);
			}
			// The first lamp's zone receives every later lamp and takes the old zone's place in
			// the area order.
			var oblaniaZone = smartLamp.Emitter.AssociatedZone;
            area.MoveZone(zoneSortOrder, oblaniaZone);

			if (smartLamp.DefaultAssignedGraphicalObject != null)
			{
				this.UpdateDrawingData(loadsData[0].StampingInfo, smartLamp.DefaultAssignedGraphicalObject);
			}

			// Example with 3 records: the loop runs twice, with i becoming 2 and then 3, so the
			// lamps take loadsData[1] and loadsData[2].
			while (loadsData.Length > i)
			{
				if (smartLampFixtureType != null) {
					smartLamp = area.AddNewSmartLamp(smartLampFixtureType, oblaniaZone, loadTypeToSet);
				}
				else {
					smartLamp = area.AddNewSmartLamp(loadTypeToSet.DefaultSmartLampFixtureType(), oblaniaZone, loadTypeToSet);
				}
				i++;

                // A non-unique name leaves the lamp with the name it was created with. Any other
                // validation error propagates.
                try
                {
					smartLamp.Name = loadsData[i - 1].Name;
                }
			    catch (PreValidationException ex)
				{
					if (ex.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.R24_FIXTURE_NAME_IS_NOT_UNIQUE)
						throw;
				}
				if (smartLamp.Emitter != null)
				{
					smartLamp.Emitter.SetEmergencyMode(loadsData[i - 1].IsEmergency);
				}

				if (smartLamp.DefaultAssignedGraphicalObject != null)
				{
					this.UpdateDrawingData(loadsData[i - 1].StampingInfo, smartLamp.DefaultAssignedGraphicalObject);
				}
			}

			// Properties are read from the old zone object even though it was deleted above. This
			// happens only when the whole zone was replaced.
			if (moveableZone)
			{
				oblaniaZone.CopyZonePropertiesFromZone(nonOblaniaZone);
			}
            // A lamp whose rename failed does not match its old name, so it gets no link.
            AssignZonablesToLink(oblaniaZone, linkZonableMap);
			
            return oblaniaZone;
        }

		/// <summary>
		/// Captures links by name, converts the zone to emitters, points every emitter assignment
		/// at FixtureToSet, then reassigns the links.
		/// </summary>
		private Zone ConvertLoadToEmitterAndAssignFixture(Zone zone)
		{
            var linkZonableMap = this.GetZonableNameProcessorLinkAssignedToMap(zone);
            Zone chromaZone = this.ConvertLoadToEmitter(zone);
            chromaZone.GetAssignedZonables().OfType<Emitter>()
                                .SelectMany(e => e.GetFixtureAssignments()).ForEach(fa => fa.SetProperty("AssignedFixture", this.FixtureToSet));
            AssignZonablesToLink(chromaZone, linkZonableMap);
            return chromaZone;
        }

        /// <summary>
        /// Follows the same whole-or-partial deletion rule as ConvertLoadToSmartLamp. Each emitter
        /// gets its record's ballast link and drawing position, but emergency state is not applied
        /// here.
        /// </summary>
        private Zone ConvertLoadToEmitter(Zone zone)
		{
			var area = zone.GetAncestorObject(ObjectType.Area) as Area;
			uint nonInteligentZoneLoadCount = zone.TotalFixtureQuantity ;
			int zoneSortOrder = zone.SortOrder;
			ChangeZoneTypeCommand.LoadData[] loadsData = this.GetLoadsData(zone);

			int switchlegDataAdded = 0;

			bool moveableZone = nonInteligentZoneLoadCount == loadsData.Count();
			if (!moveableZone)
			{
				foreach (var zonable in zone.GetAssignedZonables().ToList())
				{
					if (loadsData.Any(p => p.Id == zonable.Id))
					{
						zonable.DeleteZonable();
					}
                }
			}
			else
			{
				zone.DeleteZoneAndAssociatedZonables();
			}

			// The first emitter is created with its name and its own chroma zone. Every later
			// emitter joins that zone.
			var emitter = area.AddNewEmitter(loadsData[0].Name);
			var chromaZone = emitter.AssociatedZone as ChromaZone;
			switchlegDataAdded += 1;
			if (loadsData[0].AssociatedBallastlink != null)
			{
				emitter.AssignToLink(loadsData[0].AssociatedBallastlink);
			}
            area.MoveZone(zoneSortOrder, chromaZone);

			if (emitter.GetAssignedGraphicalObject() != null)
			{
				this.UpdateDrawingData(loadsData[0].StampingInfo, emitter.GetAssignedGraphicalObject());
			}

			while (loadsData.Length > switchlegDataAdded)
			{
				// If any load in the area already has this name, compared case-insensitively in
				// the invariant culture, the emitter is created through the overload that takes no
				// name.
				if (area.GetLoads().Any(child => string.Compare(child.Name, loadsData[switchlegDataAdded].Name, true, I18N.I18NManager.InvariantCulture) == 0))
				{
					emitter = area.AddNewEmitter(chromaZone);
				}
				else
				{
					emitter = area.AddNewEmitter(loadsData[switchlegDataAdded].Name, chromaZone);
				}
				if (loadsData[switchlegDataAdded].AssociatedBallastlink != null)
				{
					emitter.AssignToLink(loadsData[switchlegDataAdded].AssociatedBallastlink);
				}
				if (emitter.GetAssignedGraphicalObject() != null)
				{
					this.UpdateDrawingData(loadsData[switchlegDataAdded].StampingInfo, emitter.GetAssignedGraphicalObject());
				}
				// Counts emitters created, so it also indexes the next record.
				switchlegDataAdded++;				
			}

			if (moveableZone)
			{
				chromaZone.CopyZonePropertiesFromZone(zone);
			}

			return chromaZone;
		}
        
		/// <summary>
		/// Records the single switch leg before deleting it, then creates one emitter in a new
		/// chroma zone. Unlike zone conversions, this zone is not moved to any sort order.
		/// </summary>
		private Zone ConvertLoadWithNoZoneToEmitter(SwitchLeg switchLeg)
		{
			var area = switchLeg.GetAncestorObject(ObjectType.Area) as Area;
			var loadData = this.GetLoadsDataForChromaZone(switchLeg);
			switchLeg.DeleteZonable();

			var emitter = area.AddNewEmitter(loadData.Name);
			var chromaZone = emitter.AssociatedZone as ChromaZone;
			if (loadData.AssociatedBallastlink != null)
			{
				emitter.AssignToLink(loadData.AssociatedBallastlink);
			}

			if (emitter.GetAssignedGraphicalObject() != null)
			{
				UpdateDrawingData(loadData.StampingInfo, emitter.GetAssignedGraphicalObject());
			}

			if (this.FixtureToSet != null)
			{
                chromaZone.GetAssignedZonables().OfType<Emitter>()
                                    .SelectMany(e => e.GetFixtureAssignments()).ForEach(fa => fa.SetProperty("AssignedFixture", this.FixtureToSet));
			}
			return chromaZone;
		}

        /// <summary>
        /// Captures links by name, converts to switch legs, points their assignments at
        /// FixtureToSet, then reassigns the links.
        /// </summary>
        private Zone ConvertLoadToSwitchLegAndAssignOnFixture(Zone chromaZone, LoadType newLoadType)
        {
            var linkZonableMap = this.GetZonableNameProcessorLinkAssignedToMap(chromaZone);
            Zone switchLegZone = this.ConvertLoadToSwitchLeg(chromaZone, newLoadType);
            switchLegZone.UpdateAssignedFixture(switchLegZone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).ToList(), this.FixtureToSet);
            AssignZonablesToLink(switchLegZone, linkZonableMap);
            return switchLegZone;
        }

        /// <summary>
        /// Always deletes the whole zone and builds a new one holding one switch leg per old
        /// zonable, up to the number of records.
        /// </summary>
        private Zone ConvertLoadToSwitchLeg(Zone chromaZone, LoadType newLoadType)
		{
			var loadsData = this.GetLoadsData(chromaZone);
			var area = chromaZone.GetAncestorObject(ObjectType.Area) as Area;
			// The loop count comes from the old zone's zonable count, capped by the number of
			// records in loadsData.
			int zoneSwitchlegCount = chromaZone.GetAssignedZonables().Count;

			int zoneSortOrder = chromaZone.SortOrder;
			chromaZone.DeleteZoneAndAssociatedZonables();

			var newZone = area.AddNewZone();
			var switchLeg = area.AddNewSwitchLegAndAssign(newZone, newLoadType, true);
			int switchlegDataAdded = 1;
			switchLeg.Name = loadsData[0].Name;
			area.MoveZone(zoneSortOrder, newZone);

			// A load becomes emergency if it was emergency or if the new type is DALI emergency.
			// Example: a normal load converted to a DALI-emergency type gets EmergencyLighting.
			var emergencyModeType = loadsData[0].IsEmergency || newLoadType.IsDALIEmergency() ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
			
			if (switchLeg.GetDefaultGraphicalObject() != null)
			{
				// Normal mode is always applied. Emergency mode is applied only where the leg
				// allows it. Drawing data is restored either way.
				if (emergencyModeType.IsEmergencyModeType() == false || switchLeg.CanSetAsEmergency == true)
				{
					switchLeg.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, new List<GraphicalObjectBase> { switchLeg.GetDefaultGraphicalObject() });
				}
				this.UpdateDrawingData(loadsData[0].StampingInfo, switchLeg.GetDefaultGraphicalObject());
			}
			else if (switchLeg.CanSetAsEmergency == true)
			{
				switchLeg.EmergencyModeType = emergencyModeType;
			}
			if (loadsData[0].AssociatedBallastlink != null)
			{
				switchLeg.AssignToLink(loadsData[0].AssociatedBallastlink);
			}

			while (zoneSwitchlegCount > switchlegDataAdded && loadsData.Length > switchlegDataAdded)
			{
				switchLeg = area.AddNewSwitchLegAndAssign(newZone, newLoadType, true);
				switchLeg.Name = loadsData[switchlegDataAdded].Name;
				emergencyModeType = loadsData[switchlegDataAdded].IsEmergency || newLoadType.IsDALIEmergency() ? EmergencyModeType.Emergency : EmergencyModeType.Normal;

				if (switchLeg.GetDefaultGraphicalObject() != null && loadsData.Count() > switchlegDataAdded)
				{
					if (emergencyModeType.IsEmergencyModeType() == false || switchLeg.CanSetAsEmergency == true)
					{
						switchLeg.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, new List<GraphicalObjectBase> { switchLeg.GetDefaultGraphicalObject() });
					}
					this.UpdateDrawingData(loadsData[switchlegDataAdded].StampingInfo, switchLeg.GetDefaultGraphicalObject());
				}
				else if (switchLeg.CanSetAsEmergency == true)
				{
					switchLeg.EmergencyModeType = emergencyModeType;
				}

				if (loadsData[switchlegDataAdded].AssociatedBallastlink != null)
				{
					switchLeg.AssignToLink(loadsData[switchlegDataAdded].AssociatedBallastlink);
				}

				switchlegDataAdded++;
			}

			// Runs after all legs exist and copies settings from the deleted zone object.
			newZone.CopyZonePropertiesFromZone(chromaZone);

			return newZone;
		}

        /// <summary>
        /// Mirrors ConvertLoadToSwitchLeg, but the legs join no zone and no sort order is restored.
        /// The load type always comes from LoadTypeToSet, and ballast links are not reassigned.
        /// </summary>
        private void ConvertLoadToSwitchLegWithNoZone(Zone chromaZone)
		{
			var loadsData = this.GetLoadsData(chromaZone);
			var area = chromaZone.GetAncestorObject(ObjectType.Area) as Area;
			int zoneSwitchlegCount = chromaZone.GetAssignedZonables().Count;

			chromaZone.DeleteZoneAndAssociatedZonables();

			var swl = area.AddNewSwitchLeg(this.LoadTypeToSet, true);
			swl.Name = loadsData[0].Name;
			int switchlegDataAdded = 1;
			var emergencyMode = loadsData[0].IsEmergency || this.LoadTypeToSet.IsDALIEmergency() ? EmergencyModeType.Emergency : EmergencyModeType.Normal;

            if (this.FixtureToSet != null)
            {
                // Every assignment of the new leg is pointed at FixtureToSet.
                swl.ObservableFixtureAssignments.ForEach(fa => fa.SetProperty("AssignedFixture", this.FixtureToSet));
			}

			if (swl.GetDefaultGraphicalObject() != null)
			{
				if (emergencyMode.IsEmergencyModeType() == false || swl.CanSetAsEmergency == true)
				{
					swl.SetEmergencyForSWLAndGraphicalItem(emergencyMode, new List<GraphicalObjectBase> { swl.GetDefaultGraphicalObject() });
				}
				this.UpdateDrawingData(loadsData[0].StampingInfo, swl.GetDefaultGraphicalObject());
			}
			else if (swl.CanSetAsEmergency == true)
			{
				swl.EmergencyModeType = emergencyMode;
			}

			while (zoneSwitchlegCount > switchlegDataAdded && loadsData.Length > switchlegDataAdded)
			{
				swl = area.AddNewSwitchLeg(this.LoadTypeToSet, true);
				swl.Name = loadsData[switchlegDataAdded].Name;
				emergencyMode = loadsData[switchlegDataAdded].IsEmergency || this.LoadTypeToSet.IsDALIEmergency() ? EmergencyModeType.Emergency : EmergencyModeType.Normal;

                if (this.FixtureToSet != null)
                {
                    swl.ObservableFixtureAssignments.ForEach(fa => fa.SetProperty("AssignedFixture", this.FixtureToSet));
                }

				if (swl.GetDefaultGraphicalObject() != null && loadsData.Count() > switchlegDataAdded)
				{
					if (emergencyMode.IsEmergencyModeType() == false || swl.CanSetAsEmergency == true)
					{
						swl.SetEmergencyForSWLAndGraphicalItem(emergencyMode, new List<GraphicalObjectBase> { swl.GetDefaultGraphicalObject() });
					}
					this.UpdateDrawingData(loadsData[switchlegDataAdded].StampingInfo, swl.GetDefaultGraphicalObject());
				}
				else if (swl.CanSetAsEmergency == true)
				{
					swl.EmergencyModeType = emergencyMode;
				}

				switchlegDataAdded++;
			}
		}

        /// <summary>
        /// Moves the new graphic onto the recorded sheet if it sits on another one, then applies
        /// the recorded drawing data. Null sheet or null data leaves that part unchanged.
        /// </summary>
        private void UpdateDrawingData(Zone.FixtureGraphicalInfo graphicalInfo, GraphicalDomainObjectBase graphicalDomainObject)
		{
			if (graphicalDomainObject != null)
			{
				if (graphicalInfo.GraphicalSheet != null && graphicalInfo.GraphicalSheet.Equals(graphicalDomainObject.BelridorParent) == false)
				{
					graphicalInfo.GraphicalSheet.MoveChildInternal(graphicalDomainObject);
				}

				if (graphicalInfo.DrawingData != null)
				{
					graphicalDomainObject.SetProperty("DrawingData", graphicalInfo.DrawingData);
				}
			}
		}

		/// <summary>
		/// Chroma zones are read emitter by emitter; every other zone is read through its switch
		/// legs.
		/// </summary>
		private LoadData[] GetLoadsData(Zone zone)
		{
			if (zone.ObjectType == ObjectType.ChromaZone)
			{
				return this.GetLoadsDataForChromaZone(zone);
			}
			return this.GetSwitchLegsForWhichSmartLampShouldBeAdded(zone);
		}

		/// <summary>
		/// Holds one record per emitter in an array sized by TotalFixtureQuantity. Slots beyond the
		/// emitter count keep default values. Emitters with an integrated controller record no
		/// ballast link.
		/// </summary>
		private ChangeZoneTypeCommand.LoadData[] GetLoadsDataForChromaZone(Zone zone)
        {
            int index = 0;
			ChangeZoneTypeCommand.LoadData[] loadData = new ChangeZoneTypeCommand.LoadData[zone.TotalFixtureQuantity];
			foreach (var emitter in zone.GetAssignedZonables().OfType<Emitter>())
			{
				LoadData singleLoadData = new LoadData();// empty (without Id), makes it incapable to delete
				singleLoadData.Name = emitter.ZonableName;
				singleLoadData.IsEmergency = emitter.EmergencyModeType.IsEmergencyModeType();
				singleLoadData.AssociatedBallastlink = emitter.HasIntegratedController ? null : emitter.AssociatedBallastLink;

				var graphicalObject = emitter.GetAssignedGraphicalObject();
				if (graphicalObject != null)
				{
					singleLoadData.StampingInfo = new Zone.FixtureGraphicalInfo { DrawingData = ((IGraphicalDomainObject)graphicalObject).GetDrawingData(), GraphicalSheet = (GraphicalSheet)graphicalObject.BelridorParent };
				}
				loadData[index] = singleLoadData;
				index++;
			}
			return loadData;
        }

        /// <summary>
        /// Builds a single record for a lone switch leg. Any mode other than Normal counts as
        /// emergency.
        /// </summary>
        private ChangeZoneTypeCommand.LoadData GetLoadsDataForChromaZone(SwitchLeg switchLeg)
        {
            LoadData singleLoadData = new LoadData(); // empty (without Id), makes it incapable to delete
            singleLoadData.Name = switchLeg.ZonableName;
            singleLoadData.IsEmergency = switchLeg.EmergencyModeType != EmergencyModeType.Normal;
            singleLoadData.AssociatedBallastlink = switchLeg.IsIntegratedControlSwitchleg ? null : switchLeg.AssociatedBallastLink;

            var graphicalObject = switchLeg.GetAssignedGraphicalObjects().FirstOrDefault();
            if (graphicalObject != null)
            {
                singleLoadData.StampingInfo = new Zone.FixtureGraphicalInfo { DrawingData = ((IGraphicalDomainObject)graphicalObject).GetDrawingData(), GraphicalSheet = (GraphicalSheet)graphicalObject.BelridorParent };
            }
            return singleLoadData;
        }

		/// <summary>
		/// Yields one record per physical fixture. A grouped switch leg gives one record per
		/// non-white-tunable group. A new-style assignment gives one per graphic. Any other
		/// assignment gives NumberOfFixtures records sharing one graphic. Example: an old-style
		/// assignment with NumberOfFixtures 3 gives 3 records.
		/// </summary>
		private LoadData[] GetSwitchLegsForWhichSmartLampShouldBeAdded(Zone zone)
		{
			// Zones with white-tuning control type are rejected before anything is read.
			if (zone.ControlType == ControlType.WhiteTuning)
			{
				throw new NotImplementedException("Replace white tuning load with smart lamp is not supported");
			}

			int index = 0;
			ChangeZoneTypeCommand.LoadData[] switchlegData = new ChangeZoneTypeCommand.LoadData[zone.TotalFixtureQuantity];

			var fixtureGroups = new List<SwitchLegGroup>();

			foreach (SwitchLeg switchleg in zone.GetAssignedSwitchLegs())
			{
				var switchlegGroup = switchleg.GetAssociatedSwitchLegGroups().FirstOrDefault();
				if(switchlegGroup != null) //WWT loads
				{
					// Each group contributes once, even when several of its legs are in the zone.
					// Legs in white-tunable fixture groups are left out.
					if ((switchlegGroup.AssociatedFixtureGroup == null || switchlegGroup.AssociatedFixtureGroup.IsWhiteTunableFixtureGroup == false)
						&& fixtureGroups.Contains(switchlegGroup) == false)
					{
						fixtureGroups.Add(switchlegGroup);
						switchlegData[index] = GetSwitchlegData(switchleg, switchlegGroup.DefaultAssignedGraphicalObject);
						index++;
					}
				}
				else //other loads
				{
					var fixtureAssignments = switchleg.GetFixtureAssignments();
					foreach (FixtureAssignment fixtureAssignment in fixtureAssignments)
					{
						var graphicalFixtureAssignment = fixtureAssignment.DefaultAssignedGraphicalObject as GraphicalFixtureAssignment;
						if (graphicalFixtureAssignment != null && graphicalFixtureAssignment.IsNewStyleAssignment)
						{
							fixtureAssignment.GetAssignedGraphicalObjects().ForEach(gfa =>
															{
																switchlegData[index] = GetSwitchlegData(switchleg, gfa);
																index++;
															});
						}
						else
						{
							for (int fixtureCount = 1; fixtureCount <= fixtureAssignment.NumberOfFixtures; fixtureCount++)
							{
								switchlegData[index] = GetSwitchlegData(switchleg, graphicalFixtureAssignment);
								index++;
							}
						}
					}
				}
			}

			// Slots never filled keep a null Id and are dropped here, so the result can be shorter
			// than TotalFixtureQuantity.
			return switchlegData.Where(p => p.Id.HasValue).ToArray();
		}

		/// <summary>
		/// With a graphic, emergency state and drawing position come from that graphic, and the
		/// drawing data is stored as its Clone(). Without one, a group counts as emergency if any
		/// of its legs is, and otherwise the leg's own mode is used.
		/// </summary>
		private static LoadData GetSwitchlegData(SwitchLeg switchleg, GraphicalDomainObjectBase gdo)
        {
			LoadData singleLoadData = new LoadData();
			singleLoadData.Name = switchleg.Name;
			singleLoadData.Id = (int)switchleg.Id;
			singleLoadData.AssociatedBallastlink = switchleg.IsIntegratedControlSwitchleg ? null : switchleg.AssociatedBallastLink;
			if (gdo != null) {
				singleLoadData.IsEmergency = gdo.IsSetAsEmergengy();
				singleLoadData.StampingInfo = new Zone.FixtureGraphicalInfo { DrawingData = ((IShapeData)((IGraphicalDomainObject)gdo).GetDrawingData()).Clone(), GraphicalSheet = (GraphicalSheet)gdo.BelridorParent };
			}
			else {
				var switchlegGroup = switchleg.GetAssociatedSwitchLegGroups().FirstOrDefault();
				if (switchlegGroup != null) {
					singleLoadData.IsEmergency = switchlegGroup.GetAssociatedSwitchLegs().Any(swl => swl.EmergencyModeType.IsEmergencyModeType());
				}
				else {
					singleLoadData.IsEmergency = switchleg.EmergencyModeType.IsEmergencyModeType();
				}
            }

			return singleLoadData;
		}

        /// <summary>
        /// Keeps only the first link of each zonable, keyed by name. Two linked zonables with the
        /// same name make Add throw.
        /// </summary>
        private Dictionary<string, Link> GetZonableNameProcessorLinkAssignedToMap(Zone zone)
        {
            var nonOblaniaZonableLinkAssignedSwitchMap = new Dictionary<string, Link>();
            foreach (var zonable in zone.ObservableAssignedZonables)
            {
                var zonableObject = zonable as ProjectDomainObjectBase;
                if (zonableObject != null && zonableObject.GetLinksAssignedTo().Any())
                {
                    nonOblaniaZonableLinkAssignedSwitchMap.Add(zonable.ZonableName, zonableObject.GetLinksAssignedTo().First());
                }
            }

            return nonOblaniaZonableLinkAssignedSwitchMap;
        }

        /// <summary>
        /// Reassigns a link to each zonable in the new zone whose name appears in the map.
        /// </summary>
        private void AssignZonablesToLink(Zone zone, Dictionary<string, Link> zonableNameProcessorLinkMap)
        {
            foreach (var zonable in zone.GetAssignedZonables())
            {
                if (zonableNameProcessorLinkMap.ContainsKey(zonable.ZonableName))
                {
                    var link = zonableNameProcessorLinkMap[zonable.ZonableName];
                    this.AssignZonableToLink(zonable, link);
                }
            }
        }

        /// <summary>
        /// Uses the smart lamp's own LinkNode, or else the controller's first non-owner link node.
        /// The assignment is skipped without error if no node exists or the node does not fit the
        /// link type.
        /// </summary>
        private void AssignZonableToLink(IZonable zonable, Link linkToAssignOn)
        {
            LinkNode linkNodeToAssign = null;
            var smartLamp = zonable.BelridorParent as SmartLamp;
            if (smartLamp != null)
            {
                linkNodeToAssign = smartLamp.LinkNode;
            }
            else
            {
                var controller = zonable.GetAutoAssociatedControllerDevice();
                if (controller != null)
                {
                    linkNodeToAssign = controller.GetFirstNonOwnerLinkNode();
                }
            }

            if (linkNodeToAssign != null && linkNodeToAssign.IsCompatibleWithLinkType(linkToAssignOn.LinkInfo.LinkType))
            {
                linkToAssignOn.AssignLinkNode(linkNodeToAssign);
            }
        }
	}
}
