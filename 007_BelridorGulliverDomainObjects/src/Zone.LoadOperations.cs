/*
 * Zone-level operations on lighting loads (switch legs) live here. Changes to total fixture
 * quantity, load type and assigned fixture or fixture group either adjust fixture counts inside a
 * load or add and delete whole switch legs, depending on whether the loads allow more than one
 * fixture. The private ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart check decides when
 * several loads must collapse into one. DeleteExtraSwitchlegsAndSetAssignedFixture performs that
 * collapse and rebuilds the deleted loads' drawing items and emergency flags on the surviving
 * fixture assignment. Lamp-type changes go through ChangeZoneTypeCommand, and
 * GetSwitchLegToFixtureStampingInfo captures drawing data per load so fixtures can be stamped
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState, IGloballyUniquelyIdentifiable
    {
        #region Instance Variables

        #endregion

        #region Properties

        #endregion

        #region Constructor

        #endregion

        #region Event Handlers

        #endregion

        #region Callbacks

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks whether a zone with white-tunable fixtures keeps all of its grouped loads on one
        /// device. The reference device is the communications master of the first assigned zone
        /// control UI. With isDeviceLocation the loads' controllers are compared by the parent of
        /// that device; otherwise they are compared by the device itself.
        /// </summary>
        public bool IsWhiteTunableZoneHavingLoadsAssignedOnSameDevice(bool isDeviceLocation)
        {
          // With no zone control UI assigned there is nothing to compare against, so the result
          // stays true.
          bool returnvalue = true;
          if (this.ObservableAssignedZoneControlUIs.Count > 0)
          {
            DomainDeviceBase sourceParentDevice = this.ObservableAssignedZoneControlUIs.First().CommunicationsMasterDevice;
            if (isDeviceLocation)
            {
              // Passes when no assigned fixture is white tunable; otherwise every switch leg
              // reached through the zone's switch leg groups must sit on a controller. That
              // controller's master device must share its BelridorParent id with the reference
              // device. Switch legs that belong to no group are not inspected.
              returnvalue = !this.AssignedFixture.Any(fixture => fixture.IsWhiteTunableFixture) ||
                     this.GetAssignedSwitchLegGroups().SelectMany(switchLegGroup => switchLegGroup.GetAssociatedSwitchLegs()).All(switchLeg => switchLeg.IsAssignedToSwitchLegController && (switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.BelridorParent.Id == sourceParentDevice.BelridorParent.Id));
            }
            else
            {
              // Same rule as the device-location branch, but it compares the master device ids
              // directly, so two devices under one parent fail here.
              returnvalue = !this.AssignedFixture.Any(fixture => fixture.IsWhiteTunableFixture) ||
                     this.GetAssignedSwitchLegGroups().SelectMany(switchLegGroup => switchLegGroup.GetAssociatedSwitchLegs()).All(switchLeg => switchLeg.IsAssignedToSwitchLegController && (switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.Id == sourceParentDevice.Id));
            }
           

          }
          return returnvalue;
        }

        /// <summary>
        /// This method can be called after a zone has been created in the DesignModel and all the relevant properties
        /// have been created. It copies required properties from the zone passed.
        /// To be used for copying zones from a library.
        /// </summary>
        /// <param name="zoneToCopy">The zone from which to copy the zone properties.</param>
        public void CopyZonePropertiesFromZone(Zone zoneToCopy)
        {
            // A null source leaves this zone unchanged.
            if (zoneToCopy != null)
            {
                this.Name = zoneToCopy.Name;
                this.ZoneDescription = zoneToCopy.ZoneDescription;
                this.ZoneNumber = zoneToCopy.ZoneNumber;

                // The layer is copied only when it suits the load type of this zone's first
                // assigned fixture, so this zone needs at least one assigned fixture before the
                // call.
                if (zoneToCopy.ZoneLayer.IsValidForLoadType(this.AssignedFixture.First().LoadType))
                { 
                  this.ZoneLayer = zoneToCopy.ZoneLayer; 
                }
            }
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Gets the first fixture assigned to the zonables of this zone.
        /// </summary>
        /// <returns>the first assigned fixture, or null if there is none</returns>
        internal Fixture GetFirstAssignedFixture()
        {
            // Flattens the fixtures of every assigned zonable in order and takes the first one,
            // giving null when no zonable carries a fixture.
            return this.GetAssignedZonables().SelectMany(z => z.GetAssociatedFixtures()).FirstOrDefault();
        }

        /// <summary>
        /// Applies a new total fixture quantity. When each load holds a single fixture, the change
        /// becomes adding or deleting whole switch legs. Otherwise it sets NumberOfFixtures on the
        /// first fixture assignment of the first load.
        /// </summary>
        private void SetTotalFixtureQuantity(uint oldValue, uint newValue)
        {
           // Zones mixing fixture types have no single quantity to set, so the call is rejected.
           if (this.ContainsMultipleFixtureLoad)
           {
             throw new NotSupportedException("Total fixtureQuantity can not be set for this zone as zone has multiple fixture Types");
           }
           if (!this.CanAllowMultipleFixtures)
           {
               // The first fixture assignment of the first load is the template for any loads
               // added below, and its group membership picks the delete strategy.
               Fixture fixture = this.GetAssignedSwitchLegs().First().ObservableFixtureAssignments[0].AssignedFixture;

               if (oldValue > newValue)
               {
                   // Fixtures belonging to a fixture group are removed group by group.
                   if (fixture.AssociatedFixtureGroup != null)
                   {
                       //delete switchLegs that are associated with the switchleg groups and switchlegs themselves
                       this.GetAssignedSwitchLegGroups()
                                        .ToList()
                                        .SkipWhile((swlg, index) => index < newValue)
                                        .ToList()
                                        .ForEach(swlg=>swlg.GetAssociatedSwitchLegs().ToList().ForEach(swl=>swl.Delete()));
                   }
                   else
                   {
                       // Deletes from the last load down to position newValue, so the first
                       // newValue loads survive. For example, 5 loads and newValue 2 deletes
                       // positions 4, 3 and 2.
                       for (int counter = this.GetAssignedSwitchLegs().Count() - 1; counter > (newValue - 1); counter--)
                       {
                         this.GetAssignedSwitchLegs().ElementAt(counter).Delete();
                       }
                   }
               }
               else if (oldValue < newValue)
               {
                   // Adds newValue minus oldValue loads through the parent Area, for example three
                   // new loads when going from 2 to 5. Each copies the template fixture's load
                   // type, voltage and wattage.
                   for (int counter = 0; counter < (newValue-oldValue); counter++)
                   {
                       SwitchLeg newSwitchLeg = ((Area)this.BelridorParent).AddNewSwitchLegAndAssign(this, fixture.LoadType, fixture.Voltage, fixture.FixtureWattage, true);
                       // Only user-defined fixtures are attached to the new load explicitly,
                       // either as the template's fixture group or as the fixture itself.
                       if(fixture.IsUserDefined)
                       {
                         if (fixture.AssociatedFixtureGroup != null)
                         {
                           newSwitchLeg.AssignFixtureGroup(fixture.AssociatedFixtureGroup, newSwitchLeg.GetFixtureAssignments()[0]);
                         }
                         else
                         {
                           newSwitchLeg.ObservableFixtureAssignments[0].SetProperty("AssignedFixture", fixture);
                         }
                       }
                   }
               }
           }
            else
           {
                this.GetAssignedSwitchLegs().First().ObservableFixtureAssignments[0].SetProperty("NumberOfFixtures", newValue);   
            }
        }

      /// <summary>
      /// Overload for a load-type change with no specific fixture, so the default ballast for the
      /// load type is used.
      /// </summary>
      internal bool ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(IEnumerable<SwitchLeg> switchLegs, LoadType newLoadType)
      {
        return this.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(switchLegs, newLoadType, null);
      }

      /// <summary>
      /// Overload for a fixture change, which takes the load type and ballast interface from the
      /// new fixture.
      /// </summary>
      internal bool ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(IEnumerable<SwitchLeg> switchLegs, Fixture newFixture)
      {
        return this.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(switchLegs, newFixture.LoadType, newFixture);
      }

      /// <summary>
      /// Decides whether the given loads must collapse into one load holding several fixtures. It
      /// does so by building zone parameters for the target load type from the first load and
      /// asking Fixture whether that type and ballast interface allow a multi-fixture quantity.
      /// </summary>
      private bool ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(IEnumerable<SwitchLeg> switchLegs, LoadType newLoadType, Fixture newFixture)
      {
        // Only applies when every given load is single-fixture-only or the zone's loads go on a QS
        // link; any other case returns false.
        if (switchLegs.All(swl => swl.CanAllowSingleFixtureOnly) || this.ShouldSwitchLegsBeAssignedOnQSGLink())
        {
          // A new fixture that cannot itself allow multiple fixtures never triggers the collapse.
          if (newFixture == null || newFixture.CanAllowMultipleFixtures)
          {
            SwitchLeg firstSwitchLeg = switchLegs.First();
            Fixture currentFixture = firstSwitchLeg.AssignedFixture.First();
            ZoneParameters zoneParameters = firstSwitchLeg.GetZoneParameters();
            // The parameters from the first load are retargeted to the new load type and its load
            // boost, so the ballast lookup below reflects the new type.
            zoneParameters.LoadType = newLoadType;
            FixtureParameters fixtureParameters = firstSwitchLeg.GetFixtureAssignments()[0].GetFixtureParameters();
            fixtureParameters.LoadBoostPercentage = newLoadType.GetLoadBoost();
            zoneParameters.FixtureParameters = new List<FixtureParameters>() { fixtureParameters };
            if (newFixture == null)
            {
              // Without a new fixture, the default ballast for the load type stands in, or none if
              // the calculator returns null.
              ModelInterfaceInfoPair defaultBallast = BallastCalculator.GetDefaultBallastForLoadType(newLoadType);
              zoneParameters.BallastInfo = defaultBallast?.ModelInfo;
            }

            ModelInfo newFixtureBallastInterface = null;
            // A lighting fixture brings its own ballast interface.
            if (newFixture != null && newFixture.CurrentLoadTypePropertiesType.IsLighting())
            {
              newFixtureBallastInterface = newFixture.BallastInterface;
            }

            else if (currentFixture.BallastInterface != null)
            {
              // Otherwise the current fixture's ballast interface is kept only when it still
              // appears among the ballast interface results for the new parameters; if not, the
              // check runs with no interface.
              newFixtureBallastInterface = Singleton<Commands.BallastInterfaceDataManager>.Instance.GetBallastInterfaceResults(zoneParameters).Any(result => result.LoadInterfaceModelInfo.Equals(currentFixture.BallastInterface)) ? currentFixture.BallastInterface : null;
            }

            return Fixture.CanAllowMultipleFixtureQuantity(newLoadType, newFixtureBallastInterface);
          }
        }
        return false;
      }

      /// <summary>
      /// Changes the load type of every load in the zone and then corrects the zone layer for it.
      /// When several loads must collapse, all but the first are deleted and their fixture
      /// assignments merged. Otherwise each load's first fixture assignment is made compatible with
      /// the new type.
      /// </summary>
      protected virtual void UpdateLoadType(LoadType loadType)
      {
        if (this.GetAssignedSwitchLegs().Count() > 1 && this.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(this.GetAssignedSwitchLegs(), loadType))
        {
          //count fixtures in parent fixture assignment (Total Fixture Quantity for KDD must be preserved.)
          int totalFQ = Convert.ToInt32(this.TotalFixtureQuantity);

          // Counts down from the last load and stops above position 0, so only the first load
          // survives.
          for(int counter = this.GetAssignedSwitchLegs().Count() -1; counter > 0; counter--)
          {
            this.GetAssignedSwitchLegs().ElementAt(counter).Delete();
          }

          //Merge the FixtureAssignments when replacing Fixture on a zone
          //containing more than one SwitchLegs (i.e. KDD, 69LLD, 277LLD)
          this.GetAssignedSwitchLegs().First().MergeFixtureAssignmentsOnReplaceFixture();

          // Sets the new type on the fixture of the merged load's first assignment.
          this.GetAssignedSwitchLegs().First().GetFixtureAssignments()[0].AssignedFixture.LoadType = loadType;

          //preserve the total fixture quantity count when changing from (69 or 69LLD or 277LLD) to KDD
          if (!loadType.IsLegacyOblania())
          {
            this.GetAssignedSwitchLegs().First().GetFixtureAssignments()[0].SetProperty("NumberOfFixtures", (uint)totalFQ);
          }

        }
        else
        {
          foreach (SwitchLeg switchLeg in this.GetAssignedSwitchLegs())
          {
            // Loads already of the requested type are left untouched, and TotalWattage is raised
            // only for loads that actually change.
            if (switchLeg.GetFixtureAssignments()[0].AssignedFixture.LoadType != loadType)
            {
              switchLeg.GetFixtureAssignments()[0].MakeLoadTypeChangeCompatible(loadType);
              OnPropertyChanged("TotalWattage");
            }
          }
        }
        // Runs on both paths so the layer stays valid for the new load type.
        CorrectZoneLayer();
      }

        /// <summary>
        /// This method assigns the fixture or fixture group to
        /// the given zonables of this zone. 
        /// </summary>
        /// <remarks>if fixtureObject is null the fixture of the given loads is cleared.</remarks>
        /// <param name="fixtureObject">Fixture or fixture group that needs to be assigned to the zonables.</param>
        /// <param name="zonables">IZonables that need to be assigned to the fixture.</param>
        protected virtual void UpdateAssignedFixtureInternal(DomainObjectBase fixtureObject, IEnumerable<IZonable> zonables)
        {
            // Only switch legs among the zonables are updated; other zonable kinds are ignored.
            List<SwitchLeg> switchLegsTobeUpdated = zonables.OfType<SwitchLeg>().ToList();
            if (fixtureObject != null)
            {
                // The fixture group case is tested by object type before the Fixture type test,
                // and any other object kind is rejected.
                if(fixtureObject.ObjectType == ObjectType.FixtureGroup)
                {
                    this.AssignFixtureGroup(switchLegsTobeUpdated, (FixtureGroup)fixtureObject);
                }
                else if (fixtureObject is Fixture)
                {
                    this.AssignFixture(switchLegsTobeUpdated, fixtureObject as Fixture);
                }
                else
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_INPUT_ERROR, typeof(Zone).ToString());
                }
            }
            else
            {
                //fixtureObject == null
                this.UpdateFixtureForGivenLoads(null, switchLegsTobeUpdated);
            }
        }

        /// <summary>
        /// Assigns a single fixture to the given loads. Stairwell fixtures always collapse the
        /// loads into one. Otherwise the loads are split by controller assignment, and each part
        /// either collapses to one load with the combined quantity or has the fixture set load by
        /// load.
        /// </summary>
        private void AssignFixture(List<SwitchLeg> switchLegsTobeUpdated, Fixture fixture)
        {
          if (fixture == null)
          {
            throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_INPUT_ERROR, typeof(Zone).ToString());
          }
          
          if(fixture.IsStairwellFixture)
          {
            this.DeleteExtraSwitchlegsAndSetAssignedFixture(fixture, switchLegsTobeUpdated);
            return;
          }

          foreach (var switchLegGroup in switchLegsTobeUpdated.GroupBy(swl => swl.IsAssignedToSwitchLegController))
          {
            // Computes the fixture count one merged load would need. That is the fixture quantity
            // of the loads on a controller plus the number of distinct switch leg groups involved.
            // For example, two controller-assigned loads with quantities 3 and 1 and no groups
            // give 4. In the part with no controller assignment, only the group count contributes.
            int newNumberOfFixtures = (int)switchLegGroup.Where(swl => swl.IsAssignedToSwitchLegController).Sum(swl => swl.TotalFixtureQuantity) + switchLegGroup.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct().Count();

            if (newNumberOfFixtures > 1 && this.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(switchLegGroup, fixture.LoadType, fixture))
            {
              this.DeleteExtraSwitchlegsAndSetAssignedFixture(fixture, switchLegGroup.ToList());
              // After the collapse, every fixture assignment of the part's first load receives the
              // combined quantity.
              switchLegGroup.First().GetFixtureAssignments().ToList().ForEach(fixAssignment => fixAssignment.UpdateFixtureQty(newNumberOfFixtures));
            }
            else
            {
              this.UpdateFixtureForGivenLoads(fixture, switchLegGroup.ToList());
            }
          }
        }

        /// <summary>
        /// Assigns a fixture group. A uniform driver group whose loads all share one zone is
        /// assigned as its first fixture alone; any other case keeps the group assignment.
        /// </summary>
        private void AssignFixtureGroup(List<SwitchLeg> switchLegsTobeUpdated, FixtureGroup fixtureGroup)
        {
            if (this.AllFixturesSameAndLoadsInSameZone(switchLegsTobeUpdated, fixtureGroup))
            {
                Fixture firstFixture = fixtureGroup.GetAssignedFixtures().First();
                this.UpdateFixtureForGivenLoads(firstFixture, switchLegsTobeUpdated);
                return;
            }

            //if fixtures within a fixture group are different or loads are from different zones,
            //assign fixtures as fixture group, assign platforms zone-wise
            //and provide the user an option to link switch legs.
            this.UpdateFixtureGroupForGivenLoads(fixtureGroup, switchLegsTobeUpdated);
        }

        private bool AllFixturesSameAndLoadsInSameZone(List<SwitchLeg> switchLegsToBeUpdated, FixtureGroup fixtureGroup)
        {
            // The first load's zone is the reference, so the list must not be empty.
            Zone switchLegsAssociatedZone = switchLegsToBeUpdated.First().AssociatedZone;
            LoadType fxLoadType = fixtureGroup.GetAssignedFixtures().First().LoadType;

            // True only for driver-type groups whose fixtures all share the first fixture's load
            // type and whose loads all belong to the same zone.
            if (fixtureGroup.FixtureGroupType == FixtureGroupType.Driver
                && fixtureGroup.GetAssignedFixtures().All(fx => fx.LoadType == fxLoadType)
                && switchLegsToBeUpdated.All(swl => swl.AssociatedZone == switchLegsAssociatedZone))
            {
                //all fixtures are same && loads are present on same zone - > !(modified condition)
                //all fixtures used to be not same, loads were from different zones
                //now with this modification , fixture group which has all driver type fixtures
                //can actually be assigned as fixture group anywhere in the design.
                return true;
            }

            return false; ;
        }

        /// <summary>
        /// Collapses the given loads into the first one, or into all loads of the first load's
        /// switch leg groups. It records the drawing data and emergency flag of each deleted load's
        /// graphical object and deletes those loads. It then assigns the fixture to the kept loads
        /// and re-creates one graphical item per recorded object on the surviving fixture
        /// assignment.
        /// </summary>
        private void DeleteExtraSwitchlegsAndSetAssignedFixture(Fixture fixture,  List<SwitchLeg> switchLegs)
        {
          List<SwitchLeg> switchLegsThatArentDeleted = new List<SwitchLeg>();
          // When the first load belongs to switch leg groups, every load of those groups is kept,
          // not just the first.
          if (switchLegs.First().GetAssociatedSwitchLegGroups().Count > 0)
            switchLegsThatArentDeleted.AddRange(switchLegs.First().GetAssociatedSwitchLegGroups().SelectMany(swlg => swlg.GetAssociatedSwitchLegs()));
          else
            switchLegsThatArentDeleted.Add(switchLegs.First());

          List<FixtureGraphicalInfo> graphicalInfo = new List<FixtureGraphicalInfo>();
          
          // Distinct removes repeats, so a graphical object shared by several deleted loads is
          // recorded once.
          foreach (var singleGraphicalObject in switchLegs.Except(switchLegsThatArentDeleted).Select(swl => swl.ChildFixtureAssignments[0].GetAssignedGraphicalObject()).Distinct().OfType<IGraphicalDomainObject>())
          {
            var fixtureForCopy = new FixtureGraphicalInfo
            {
              DrawingData = singleGraphicalObject.GetDrawingData(),
            };

            // The emergency flag is read from fixture-assignment and switch-leg-group graphics
            // only; other graphical kinds keep the default.
            if (singleGraphicalObject is GraphicalFixtureAssignment)
              fixtureForCopy.IsSetAsEmergency = ((GraphicalFixtureAssignment)singleGraphicalObject).IsSetAsEmergency;
            else if (singleGraphicalObject is GraphicalSwitchLegGroup)
              fixtureForCopy.IsSetAsEmergency = ((GraphicalSwitchLegGroup)singleGraphicalObject).IsSetAsEmergency;

            graphicalInfo.Add(fixtureForCopy);
          }

          // The graphics are recorded before this delete, because they belong to the loads it
          // removes.
          foreach (SwitchLeg switchLeg in switchLegs.Except(switchLegsThatArentDeleted))
          {
            switchLeg.Delete();
          }

          this.UpdateFixtureForGivenLoads(fixture, switchLegsThatArentDeleted);

          // Fixtures with an integrated controller get no re-created graphics and no emergency
          // updates.
          if (!fixture.HasIntegratedController)
          {
            // Takes the first fixture assignment of the first kept load not marked deleted.
            FixtureAssignment fixtureAssignmentNotDeleted = switchLegsThatArentDeleted.Where(swl => !swl.IsDeleted).First().ChildFixtureAssignments[0];

            GraphicalDomainObjectBase graphicalDomainObject = fixtureAssignmentNotDeleted.DefaultAssignedGraphicalObject;

            List<GraphicalDomainObjectBase> gdoToSetAsEmergency = new List<GraphicalDomainObjectBase>();
            List<GraphicalDomainObjectBase> gdoToSetAsNonEmergency = new List<GraphicalDomainObjectBase>();

            // The existing default graphic becomes emergency if any kept load is in an emergency
            // mode.
            if (switchLegsThatArentDeleted.Any(swl => swl.EmergencyModeType.IsEmergencyModeType()))
              gdoToSetAsEmergency.Add(graphicalDomainObject);

            else
              gdoToSetAsNonEmergency.Add(graphicalDomainObject);

            graphicalInfo.ForEach(graphicalInfo =>
            {
              // Each recorded graphic becomes a new item, taken as the last entry of the
              // assignment's graphical collection right after adding it.
              fixtureAssignmentNotDeleted.AddGraphicalItem();
              GraphicalDomainObjectBase graphicalItem = fixtureAssignmentNotDeleted.AssignedGraphicalObjectReadOnlyCollection.Last();

              if (graphicalInfo.IsSetAsEmergency)
              {
                gdoToSetAsEmergency.Add(graphicalItem);
              }
              else
              {
                gdoToSetAsNonEmergency.Add(graphicalItem);
              }

              // A new item whose parent differs from the default graphic's parent is moved under
              // that parent before its drawing data is applied.
              if (!graphicalDomainObject.BelridorParent.Equals(graphicalItem.BelridorParent))
              {
                int graphicalItemParentId = (int)(graphicalItem.BelridorParent.Id);
                graphicalDomainObject.BelridorParent.MoveChildInternal(graphicalItem);
              }

              graphicalItem.SetProperty("DrawingData", graphicalInfo.DrawingData);
            });

            // The per-item emergency split is applied only when the first kept load can hold mixed
            // emergency fixtures. Normal items are set first, then emergency items.
            if (switchLegsThatArentDeleted.First().CanHaveMixedEmergencyFixtures)
            {
                if (gdoToSetAsNonEmergency.Any())
                {
                    switchLegsThatArentDeleted.First().SetEmergencyForSWLAndGraphicalItem(DomainObjects.EmergencyModeType.Normal, gdoToSetAsNonEmergency.OfType<GraphicalObjectBase>().ToList());
                }

                if (gdoToSetAsEmergency.Any())
                {
                    switchLegsThatArentDeleted.First().SetEmergencyForSWLAndGraphicalItem(DomainObjects.EmergencyModeType.Emergency, gdoToSetAsEmergency.OfType<GraphicalObjectBase>().ToList());
                }
            }
          }
        }

      /// <summary>
      /// The action to be performed when the command to change the zone type is executed.
      /// </summary>
      public void ChangeLampType(LoadType selectedLoadType)
      {
        // Builds and runs a ChangeZoneTypeCommand for this zone and the chosen load type.
        Commands.ChangeZoneTypeCommand command = new Commands.ChangeZoneTypeCommand(this, selectedLoadType);
        command.Execute();
      }

      public void ChangeLampType(LoadType selectedLoadType, SmartLampFixtureType smartLampFixtureType)
        {
            // Same as the single-argument overload, but also passes the smart lamp fixture type to
            // the command.
            Commands.ChangeZoneTypeCommand command = new Commands.ChangeZoneTypeCommand(this, selectedLoadType, smartLampFixtureType);
            command.Execute();
            return;
        }

      public Zone ChangeLampType(Fixture fixtureToSet)
      {
        // Runs the command for a specific fixture and returns the zone the command reports as
        // newly created.
        ChangeZoneTypeCommand command = new ChangeZoneTypeCommand(this, fixtureToSet);
        command.Execute();
        return command.NewlyCreatedZone;
      }

        /// <summary>
        /// Snapshots the drawing data of each given load that holds more than one fixture beyond
        /// its switch leg groups, keyed by load, together with its total fixture quantity.
        /// </summary>
        internal Dictionary<SwitchLeg, FixtureStampingInfo> GetSwitchLegToFixtureStampingInfo(List<SwitchLeg> switchLegs)
        {
          #region Local indexed properties

          var switchLegToFixtureStampInfo = new Dictionary<SwitchLeg, FixtureStampingInfo>();
          #endregion

          switchLegs.ForEach(switchLeg =>
          {
            // Subtracts the load's switch leg group count from its quantity. For example, quantity
            // 4 in one group gives 3 and is included, while quantity 2 in one group gives 1 and is
            // skipped.
            if ((switchLeg.TotalFixtureQuantity - switchLeg.GetAssociatedSwitchLegGroups().Count) > 1)
            {
              var fixtureStampingInfo = new FixtureStampingInfo
              {
                TotalFixtureQty = switchLeg.TotalFixtureQuantity,
                FixtureGraphicalInfos = new List<FixtureGraphicalInfo>()
              };

              // Only fixture assignments whose graphical object is a GraphicalFixtureAssignment
              // contribute.
              foreach (FixtureAssignment fAssignment in switchLeg.ObservableFixtureAssignments)
              {
                var gdo = fAssignment.GetAssignedGraphicalObject() as GraphicalFixtureAssignment;
                if (gdo != null)
                {
                  // New-style assignments already hold one graphical item per fixture, so each
                  // item is copied as it is, along with its sheet and emergency flag.
                  if (gdo.IsNewStyleAssignment)
                  {
                    foreach (var dgo in fAssignment.AssignedGraphicalObjectReadOnlyCollection)
                    {
                      var fixtureForCopy = new FixtureGraphicalInfo
                      {
                        DrawingData = ((IGraphicalDomainObject)dgo).GetDrawingData(),
                        GraphicalSheet = (GraphicalSheet)dgo.BelridorParent,
                      };
                      if (dgo is GraphicalFixtureAssignment)
                        fixtureForCopy.IsSetAsEmergency = ((GraphicalFixtureAssignment)dgo).IsSetAsEmergency;
                      else if (dgo is GraphicalSwitchLegGroup)
                        fixtureForCopy.IsSetAsEmergency = ((GraphicalSwitchLegGroup)dgo).IsSetAsEmergency;

                      fixtureStampingInfo.FixtureGraphicalInfos.Add(fixtureForCopy);
                    }

                    // Skips the per-quantity copying below, which is only for assignments that are
                    // not new-style.
                    continue;
                  }

                  // A single graphic stands for all NumberOfFixtures fixtures, so its drawing data
                  // is cloned once per fixture. The emergency flag comes from the load's emergency
                  // mode; for example, NumberOfFixtures 3 yields three entries on the same sheet.
                  for (uint i = 0; i < fAssignment.NumberOfFixtures; i++)
                  {
                    var fixtureForCopy = new FixtureGraphicalInfo
                    {
                      DrawingData = gdo.DrawingData.Clone(),
                      GraphicalSheet = (GraphicalSheet)gdo.BelridorParent,
                      IsSetAsEmergency = switchLeg.EmergencyModeType.IsEmergencyModeType()
                    };

                    fixtureStampingInfo.FixtureGraphicalInfos.Add(fixtureForCopy);
                  }
                }
              }

              // Each load appears once, since the input list's loads become dictionary keys.
              switchLegToFixtureStampInfo.Add(switchLeg, fixtureStampingInfo);
            }
          });
            return switchLegToFixtureStampInfo;
        }
        #endregion

        #region IDependentObject Implementation

        #endregion


      
    }

}
