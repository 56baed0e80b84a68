/*
 * Holds the area behaviour that works across its children and links. It picks the least-used zone
 * colour, resolves the area's graphical sheet and default graphic, and places loads into
 * daylight-sensor rows. It also splits fixture circuits into new switch legs and links areas to
 * generated templates. Remote device, sensor and thermostat associations are read through a lazily
 * built association list that is filled once from the project database. Public mutators wrap their
 * work in command objects, while the Internal variants change the model directly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using Debug = System.Diagnostics.Debug;

namespace Belridor.Gulliver.DomainObjects
{
    #region REAREAS

    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>,
                        IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>,
                        IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
                        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
                        IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {

        #region PROPERTIES

		/// <summary>
		/// Root areas always get null. Other areas prefer the assigned graphical object whose
		/// default parent floor is the sheet found by GetGraphicalSheet. When there is no sheet or
		/// no match, they fall back to the base class choice.
		/// </summary>
		public override GraphicalDomainObjectBase DefaultAssignedGraphicalObject
        {
            get
            {
                GraphicalDomainObjectBase defaultFloorBoundAO = null;
                if (!IsRoot)
                {
                    // The sheet may come from this area or from any Area ancestor, so nested areas
                    // share their parent's sheet.
                    GraphicalSheet sheet = GetGraphicalSheet();
                    if (sheet != null)
                    {
                        defaultFloorBoundAO = AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault(gdo => gdo.DefaultParentFloor == sheet);
                    }
                    if (defaultFloorBoundAO == null)
                    {
                        defaultFloorBoundAO = base.DefaultAssignedGraphicalObject;
                    }
                }
                return defaultFloorBoundAO;
            }
        }

        #endregion PROPERTIES

        #region METHODS
        /// <summary>
        /// Looks only at the first assigned graphical object. If that is not a sheet, it recurses
        /// up through parent Areas, and it returns null at the first parent that is not an Area.
        /// </summary>
        private GraphicalSheet GetGraphicalSheet()
        {
            GraphicalDomainObjectBase graphicalItem = AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault();
            if (graphicalItem is GraphicalSheet)
            {
                return (GraphicalSheet)graphicalItem;
            }
            if (BelridorParent is Area)
            {
                return ((Area)BelridorParent).GetGraphicalSheet();
            }
            return null;
        }

        /// <summary>
        /// A null GraphicalObjectID column means the row carries no graphical object, so nothing is
        /// loaded. Otherwise the factory returns the cached instance when one exists, so repeated
        /// reads of the same row do not create duplicates.
        /// </summary>
        private void FetchAssignedGraphicalObject(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            uint? nullable = reader.GetUInt32("GraphicalObjectID");
            if (nullable.HasValue)
            {
                var graphicalObject = GraphicalObjectFactory.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                if (graphicalObject != null)
                {
                    assignedGraphicalObjects.LoadItem(graphicalObject);
                }
            }
        }

        /// <summary>
        /// With no coloured zones yet, a random colour is chosen. Otherwise the colour used by the
        /// fewest zones in this area wins, which spreads colours evenly.
        /// </summary>
        public ZoneColorInfo GetNextAvailableZoneColorInfo()
        {
            ZoneColorInfo nextAvailableZoneColorInfo = null;
            IEnumerable<Zone> allZonesThatSupportZoneColor = GetAllZones().Where(zone => zone.IsZoneColorSupported && zone.ZoneColor != null);
            if (allZonesThatSupportZoneColor.Count() == 0)
            {
                int zoneColorInfoCount = ModelInfoController.GetController().ZoneColorInfos.Count;
                Random random = new Random();
                // Next(1, n*n) % n yields 0..n-1. With n = 12, a draw of 24 gives 0 and a draw of
                // 25 gives 1. When n is 0, Next(1, 0) throws ArgumentOutOfRangeException because
                // the lower bound exceeds the upper.
                var randomZoneColorInfoId = random.Next(1, zoneColorInfoCount * zoneColorInfoCount) % zoneColorInfoCount;

                //NOTE : the below 2 lines are needed because "zoneColorInfo" with Id 0 does not exist in the Sql database [both in the hidden library and the project]
                randomZoneColorInfoId = (randomZoneColorInfoId == 0) ? zoneColorInfoCount : randomZoneColorInfoId;
                // After the 0-to-n remap the id lies in 1..n. With n = 1, the draw is 1, then 1 %
                // 1 = 0, which becomes 1.
                nextAvailableZoneColorInfo = ZoneColorInfo.Fetch((uint)randomZoneColorInfoId);
            }
            else
            {
                // The first zone returned by GetAllZones sets the reference Id used to break ties
                // below.
                var firstZoneColorInfo = allZonesThatSupportZoneColor.First().ZoneColor;
                // The sort is ascending by usage count. Among equally used colours, ids not below
                // the reference id come first, because false sorts before true. Example: colours
                // 1–5 with zone colour 3 used once leaves 1, 2, 4 and 5 at count 0, and OrderBy is
                // stable, so 4 is returned.
                nextAvailableZoneColorInfo = ModelInfoController.GetController().ZoneColorInfos.OrderBy(zoneColor => allZonesThatSupportZoneColor.Count(zone => zone.ZoneColor.Equals(zoneColor)))
                                                                                               .ThenBy(zoneColor => zoneColor.Id < firstZoneColorInfo.Id).First();
            }
            return nextAvailableZoneColorInfo;

        }

        #region Assign Daylighting Method


        /// <summary>
        /// Builds the same command as AssignDaylightRow but only asks whether it could run, so
        /// nothing in the model changes.
        /// </summary>
        public bool CanAssignDaylightRow(Sensor sensor, IEnumerable<IDaylightable> daylightables, uint daylightRowNumber)
        {
            AssignDaylightRowCommand cmd = new AssignDaylightRowCommand(this, sensor, daylightables, daylightRowNumber);
            return cmd.CanExecute();
        }

        /// <summary>
        /// Assigns the specified daylightable objects to a row in the daylighting grid
        /// </summary>
        /// <param name="sensor">sensor</param>
        /// <param name="daylightables">objects to assign</param>
        /// <param name="daylightRowNumber">row number</param>
        public void AssignDaylightRow(Sensor sensor, IEnumerable<IDaylightable> daylightables, uint daylightRowNumber)
        {
            AssignDaylightRowCommand cmd = new AssignDaylightRowCommand(this, sensor, daylightables, daylightRowNumber);
            cmd.Execute();
        }

        /// <summary>
        /// Assigns the switchleg to a row in the daylighting grid
        /// </summary>
        /// <param name="sensor">sensor</param>
        /// <param name="switchLeg">switchLeg to assign</param>
        /// <param name="daylightRowNumber">row number</param>
        public void AssignDaylightRow(Sensor sensor, SwitchLeg switchLeg, uint daylightRowNumber)
        {
            AssignDaylightRowCommand cmd = new AssignDaylightRowCommand(this, sensor, (IDaylightable)switchLeg, daylightRowNumber);
            cmd.Execute();
        }

        /// <summary>
        /// Assigns the daylightable obj to a row in the daylighting grid
        /// </summary>
        /// <param name="sensor">sensor</param>
        /// <param name="daylightable">Daylightable object to add</param>
        /// <param name="daylightRowNumber">row number</param>
        public void AssignDaylightRow(Sensor sensor, IDaylightable daylightable, uint daylightRowNumber)
        {
            AssignDaylightRowCommand cmd = new AssignDaylightRowCommand(this, sensor, daylightable, daylightRowNumber);
            cmd.Execute();
        }

        /// <summary>
        /// Applies the single-item overload to each item in turn. Each item may create or reuse the
        /// region and gain group, and each call re-runs the daylight validation.
        /// </summary>
        internal void AssignDaylightRowInternal(Sensor sensor, IEnumerable<IDaylightable> daylightables, uint daylightRowNumber)
        {
            foreach (IDaylightable item in daylightables)
            {
                AssignDaylightRowInternal(sensor, item, daylightRowNumber);
            }
        }

        /// <summary>
        /// The daylightable must also implement IAssignableObject, because its ControlType sets the
        /// region's daylighting type; otherwise the cast throws. Order matters: the region for the
        /// sensor is found first, then the gain group for the row inside it, then the assignment.
        /// Only after that is the Daylight item type revalidated.
        /// </summary>
        internal void AssignDaylightRowInternal(Sensor sensor, IDaylightable daylightable, uint daylightRowNumber)
        {
            DaylightingRegion daylightRegion = CreateDaylightingRegionIfNotExists(sensor, ((IAssignableObject)daylightable).ControlType);
            GainGroup gainGroup = daylightRegion.CreateGainGroupIfNotExists(daylightRowNumber);
            gainGroup.AssignDaylightable(daylightable);
            ValidateAreaItemType(true, new AreaItemType[] { AreaItemType.Daylight });
        }
        #endregion

        /// <summary>
        /// Lookup order is: a region already holding this sensor, then a region with no sensor,
        /// then a newly added region. A sensor therefore never gets a second region while an empty
        /// one exists.
        /// </summary>
        private DaylightingRegion CreateDaylightingRegionIfNotExists(Sensor sensor, ControlType controlType)
		{
			DaylightingRegion region = null;

			if (ChildDaylightingRegions.Count == 0)
			{
				//Create the 1st region in current or parent area
				SetAreaDaylightProperties(controlType);
				// Relies on SetAreaDaylightProperties leaving at least one region. If none exists,
				// First() throws InvalidOperationException.
				region = ChildDaylightingRegions.First();
				region.AssignSensor(sensor);
            }
            else
            {
                //Check for an existing region with incoming sensor
                region = ChildDaylightingRegions.FirstOrDefault(region => region.Sensor1 == sensor);
                if (region == null)
                {
                    //Check for region without sensor. If not exists, then create a new region in current or parent area
                    region = ChildDaylightingRegions.FirstOrDefault(region => region.Sensor1 == null);
                    if (region == null)
                    {
                        //Add New DaylightingRegion
                        region = AddNewDaylightingRegion();
                        region.AssignSensor(sensor);
                    }
                    else
                    {
                        region.AssignSensor(sensor);
                    }
                }
            }
			return region;
        }

		/// <summary>
		/// The design type is always set to ExternalSensor. DaylightingType changes only for
		/// Dimming or Switching, and other control types keep the current value.
		/// </summary>
		private void SetAreaDaylightProperties(ControlType controlType)
        {
            UpdateDaylightingDesignType(DaylightingDesignType.ExternalSensor);
            if (controlType == ControlType.Dimming)
            {
                SetProperty("DaylightingType", DaylightingType.Dimming);
            }
            else if (controlType == ControlType.Switching)
            {
                SetProperty("DaylightingType", DaylightingType.Switching);
            }
        }

		/// <summary>
		/// Lists direct children only, filtered by TemplateAndNonTemplateFilter.
		/// </summary>
		public IEnumerable<Area> AllImmediateChildTemplateAndNormalAreas
        {
            get
            {
                return ObservableAreas.Where(area => TemplateAndNonTemplateFilter(area));
            }
        }

        /// <summary>
        /// A leaf area passes only when it is not an instance area. A non-leaf area passes when at
        /// least one of its leaf areas is not an instance area. Example: a parent whose leaves are
        /// all instance areas is excluded.
        /// </summary>
        public static bool TemplateAndNonTemplateFilter(Area area)
        {
            if (area.IsLeaf || !area.GetAllLeafAreas(false).Any(a => a.IsInstanceArea == false))
            {
                return area.IsLeaf ? (area.IsInstanceArea == false) : false;
            }
            return true;
        }

		/// <summary>
		/// Raised on this area and then on every ancestor up to the root, because each ancestor's
		/// list depends on its descendants' leaves.
		/// </summary>
		private void UpdateAllImmediateChildTemplateAndNormalAreas()
        {
            OnPropertyChanged("AllImmediateChildTemplateAndNormalAreas");
            RaisePropertyChangedRecursivelyTillRootArea("AllImmediateChildTemplateAndNormalAreas");
        }

		/// <summary>
		/// Copies both the multiplier count and the template id from a template parent. These are
		/// field assignments, not SetProperty calls.
		/// </summary>
		private void SetMultiplierCountOfChildAreaIfParentIsTemplateArea(Area newArea)
        {
            if (IsTemplateArea)
            {
                newArea.multiplierCount = MultiplierCount;
                newArea.templateID = TemplateID;
            }
        }

		/// <summary>
		/// The multiplier count is always inherited. The template id is inherited only from a
		/// template parent and is cleared otherwise.
		/// </summary>
		private void SetTemplatePropertiesOfChildAreaBasedOnParent(Area newArea)
        {
			if (!IsTemplateArea)
            {
                newArea.multiplierCount = MultiplierCount;
                newArea.templateID = null;
            }
            else
            {
                SetMultiplierCountOfChildAreaIfParentIsTemplateArea(newArea);
            }
        }

        public void AddNewAreaTemplateAndAutoGenerate()
        {
            AddNewAreaTemplateAndAutoGenerateCommand cmd = new AddNewAreaTemplateAndAutoGenerateCommand(this);
            cmd.Execute();
        }

        /// <summary>
        /// The old template is unassigned first so the area never belongs to two templates.
        /// Generation runs only if AddNewAreaTemplate actually produced a template, and the
        /// generated template is recorded before Generate is called.
        /// </summary>
        internal void AddNewAreaTemplateAndAutoGenerateInternal()
        {
            
            //if the area already has atemplate, unassign from previous template
            if (AssociatedAreaTemplate != null)
            {
                AssociatedAreaTemplate.UnassignArea(this);
            }

            AddNewAreaTemplate();

            if (AssociatedAreaTemplate != null)
            {
                AddGeneratedAreaTemplate(AssociatedAreaTemplate);
                AssociatedAreaTemplate.Generate();
            }
        }

        /// <summary>
        /// Used to split fixtures from an circuit and create a new circuit
        /// </summary>
        public void SplitFixtureGroupCircuit(IEnumerable<GraphicalSwitchLegGroup> graphicalSWLGToSplit, bool createNewZone = false)
        {
            SplitSwitchLegGroupCommand cmd = new SplitSwitchLegGroupCommand(this, graphicalSWLGToSplit, createNewZone);
            cmd.Execute();
        }

        /// <summary>
        /// Each key is an existing switch leg group, and its value holds the groups that receive
        /// the split-off fixtures. Every key is handled in its own try block, so a failure is
        /// logged and the loop moves on to the next key. Changes already made for the failing key
        /// are not undone here.
        /// </summary>
        internal void SplitFixtureGroupCircuitInternal(Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>> switchLegGroupsToSplit, bool createNewZone)
        {
            foreach (var switchLegGroupAsKey in switchLegGroupsToSplit)
            {
                try
                {
                    SwitchLegGroup switchLegGroup = switchLegGroupAsKey.Key;
                    List<SwitchLegGroup> swlgToSplit = switchLegGroup.GetAssociatedSwitchLegGroups().ToList();
                    IEnumerable<SwitchLegGroup> newSWLGToCreate = switchLegGroupAsKey.Value;
                    Dictionary<Zone, Zone> zoneDictForNewZonesIfAny = new Dictionary<Zone, Zone>();
                    // When the new groups match the existing associated groups in number, nothing
                    // is moved. The success message is still logged.
                    if (swlgToSplit.Count() != newSWLGToCreate.Count())
                    {
                        List<Tuple<int, Dictionary<FixtureAssignment, int>>> switchLegDetailsToSplit = GetSwitchLegDetailsForSplit(newSWLGToCreate);
                        foreach (Tuple<int, Dictionary<FixtureAssignment, int>> switchLegDetail in switchLegDetailsToSplit)
                        {

                            // The fixture index from GetSwitchLegDetailsForSplit is used directly
                            // as an index into this group's switch legs, so both lists must share
                            // the same order.
                            SwitchLeg switchLeg = switchLegGroup.GetAssociatedSwitchLegs()[switchLegDetail.Item1];
                            IEnumerable<FixtureAssignment> fixAssToSwitchLeg = switchLegDetail.Item2.Keys;
                            IEnumerable<int> fixturesPerSwitchLeg = switchLegDetail.Item2.Values;
                            Zone zone = switchLeg.AssociatedZone;
                            // A dictionary maps each original zone to one new zone. Several switch
                            // legs from the same zone therefore end up together in a single new
                            // zone, which copies the original's information.
                            if (createNewZone)
                            {
                                if (zoneDictForNewZonesIfAny.ContainsKey(zone))
                                {
                                    zone = zoneDictForNewZonesIfAny[zone];
                                }
                                else
                                {
                                    Zone newZone = AddNewZone();
                                    RetainZoneInformation(zone, newZone);
                                    zoneDictForNewZonesIfAny.Add(zone, newZone);
                                    zone = newZone;
                                }
                            }
                            // The load type of the new switch leg comes from the fixture of the
                            // first assignment being moved.
                            SwitchLeg newSWL = AddNewSwitchLegAndAssign(zone, fixAssToSwitchLeg.First().AssignedFixture.LoadType, false);

                            switchLeg.CopySwitchLegProperties(newSWL);

                            // moving the fixtures from switchleg to another switchleg created..
                            for (int index = 0; index < fixAssToSwitchLeg.Count(); index++)
                            {
                                FixtureAssignment fixtureAssignment = fixAssToSwitchLeg.ElementAt(index);
                                Fixture fixture = fixtureAssignment.AssignedFixture;
                                int assignedFixturesInSW = fixturesPerSwitchLeg.ElementAt(index);
                                int numberOfFixturesWhichRemainInitialSWL = (int)(fixtureAssignment.NumberOfFixtures - assignedFixturesInSW);
                                if (numberOfFixturesWhichRemainInitialSWL > 0)
                                {
                                    fixtureAssignment.SetProperty("NumberOfFixtures", numberOfFixturesWhichRemainInitialSWL);
                                }
                                else
                                {
                                    fixtureAssignment.Delete();
                                }

                                // Reuses an assignment at the same position on the new leg,
                                // creating one only when none exists there.
                                FixtureAssignment resultantFA = newSWL.GetFixtureAssignments().ElementAtOrDefault(index);
                                if (resultantFA == null)
                                {
                                    resultantFA = newSWL.AddNewFixtureAssignmentInternal(null);
                                }
                                resultantFA.SetProperty("AssignedFixture", fixture);
                                resultantFA.SetProperty("NumberOfFixtures", assignedFixturesInSW);
                            }
                            // For every receiving group, the association at this switch leg index
                            // is replaced with a new one pointing at the new leg.
                            newSWLGToCreate.ForEach(swlg =>
                            {
                                swlg.GetSwitchLegGroupSwitchLegAssociations()[switchLegDetail.Item1].Delete();
                                newSWL.AssignSwitchLegGroupSwitchLegAssociation(swlg.AddNewSwitchLegGroupAssociation(switchLegDetail.Item1));
                            });

                            //Update ELCD for switchlegs
                            switchLeg.UpdateDefaultGraphicalObjectELCD(null, false, false);
                        }

                        // Once all legs of the group are processed, each original group's graphic
                        // refreshes its default object, data, reference note and connections.
                        // Emergency mode types are then reset on all their legs.
                        swlgToSplit.ForEach(swlg =>
                        {
                            GraphicalSwitchLegGroup graphicalSWLG = swlg.GetAssignedGraphicalObject() as GraphicalSwitchLegGroup;
                            if (graphicalSWLG != null)
                            {
                                graphicalSWLG.UpdateDefaultGraphicalObject();
                                graphicalSWLG.UpdateGraphicalData(true);
                                graphicalSWLG.AddOrRemoveReferenceNote();
                                graphicalSWLG.RecreateConnections();
                            }
                        });
                        swlgToSplit.SelectMany(swlg => swlg.GetAssociatedSwitchLegs()).ForEach(swl => swl.ResetEmergencyModeType());
                    }
                    Log.LogInformation("Switch Leg group split successfull");
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception while splitting switch leg group. Path - {Path} and Id - {Id}", switchLegGroupAsKey.Key.Path.FullPath, switchLegGroupAsKey.Key.Id);
                }
            }
        }

        /// <summary>
        /// Returns one entry per fixture index in the fixture group, holding each assignment and
        /// how often it appears. Smart-load fixtures are skipped. Example: if two groups both
        /// contain assignment A for fixture index 0, the result holds (0, {A: 2}).
        /// </summary>
        private List<Tuple<int, Dictionary<FixtureAssignment, int>>> GetSwitchLegDetailsForSplit(IEnumerable<SwitchLegGroup> switchLegGroupsToSplit)
        {
            List<Tuple<int, Dictionary<FixtureAssignment, int>>> switchLegFixtureAssignmentList = new List<Tuple<int, Dictionary<FixtureAssignment, int>>>();
            foreach (SwitchLegGroup switchLegGroup in switchLegGroupsToSplit)
            {
                ReadOnlyCollection<Fixture> fixtures = switchLegGroup.AssociatedFixtureGroup.GetAssignedFixtures();
                foreach (FixtureAssignment fa in switchLegGroup.GetAssociatedFixtureAssignments().Where(fa => !(fa.AssignedFixture.IsSmartLoadFixture)))
                {
                    int fixtureIndex = fixtures.IndexOf(fa.AssignedFixture);
                    if (!switchLegFixtureAssignmentList.Any(swlDetail => swlDetail.Item1 == fixtureIndex))
                    {
                        switchLegFixtureAssignmentList.Add(new Tuple<int, Dictionary<FixtureAssignment, int>>(fixtureIndex, new Dictionary<FixtureAssignment, int>()));
                    }
                    var switchLegDetail = switchLegFixtureAssignmentList.First(item => item.Item1 == fixtureIndex);
                    if (switchLegDetail.Item2.ContainsKey(fa))
                    {
                        switchLegDetail.Item2[fa]++;
                    }
                    else
                    {
                        switchLegDetail.Item2.Add(fa, 1);
                    }
                }
            }
            return switchLegFixtureAssignmentList;
        }

        /// <summary>
        /// Any association whose parent is not an RFI yields a null entry, because of the as cast.
        /// </summary>
        public IEnumerable<RFI> GetRFIsAssociatedWithArea()
        {
            return ObservableAssignedRFIAreaAssociations.Select(cra => cra.BelridorParent as RFI);
        }


        /// <summary>
        /// The base handler runs first. Follow-up notifications fire only for created or loaded
        /// items, not for removals. New child areas refresh the template and normal area list up to
        /// the root, and new enclosures tell the license manager to re-evaluate
        /// CanAddBundleLicense.
        /// </summary>
        internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
        {
            base.OnBelridorListChanged<C>(sender, listName, belridorListChangedType, index, objectAffected);
            if (listName != null && (belridorListChangedType == BelridorListChangedType.NewItemCreated || belridorListChangedType == BelridorListChangedType.ExistingItemLoaded))
            {
                if (listName.Equals("ChildAreas"))
                {
                    UpdateAllImmediateChildTemplateAndNormalAreas();
                }
                if (listName.Equals("ChildEnclosures"))
                    {
                    QuantumLicenseManager.Instance.OnPropertyChanged("CanAddBundleLicense");
                }
            }
        }
        #region Remote Device Methods

        /// <summary>
        /// Unassigns a remote domain object association from this area
        /// </summary>
        /// <param name="objectToUnassign">RemoteAreaDomainObjectAssociation object</param>
        internal void UnassignRemoteDomainObjectAssociation(RemoteAreaDomainObjectAssociation objectToUnassign)
        {
            // Goes through UnassignItemCommand rather than changing the list directly.
            UnassignItemCommand cmd = new UnassignItemCommand(this, objectToUnassign);
            cmd.Execute();
        }

        /// <summary>
        /// Call this method to delete all the associations issued a remote area from the Area.
        /// This will typically happen when Area is deleted. Limitation: This method can't fiter out the issued assciations. This method must
        /// be called only from within Area.Delete method.
        /// </summary>
        protected void DeleteRemoteAreaDomainObjectAssociationOnAreaDelete()
        {
            // The associations are copied to a list first, because unassigning changes the
            // underlying collection while the loop runs.
            var areaRemoteAssociation = GetAreaDomainObjectAssociations().ToList();
            foreach (RemoteAreaDomainObjectAssociation areaAssociation in areaRemoteAssociation)
            {
                var remoteAreaDevice = areaAssociation.BelridorParent as ProjectDomainObjectBase;
                // Only devices outside the current area are unassigned.
                if (remoteAreaDevice != null && (remoteAreaDevice.GetAncestorObject(ObjectType.Area) != this))
                {
                    var remotometer = remoteAreaDevice as IRemoteAreaControllable;
                    if (remotometer != null)
                    {
                        remotometer.UnassignRemoteAreaAssociation(this);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for a root area, or while the parent is deleting all its children.
        /// Otherwise, for each master thermostat in this area, it finds companion thermostats that
        /// are not among this area's companions and deletes their parent objects.
        /// </summary>
        private void UpdateCrossAreaCompanionThermostatsToMaster()
        {
            var parentArea = BelridorParent as Area;
            if (parentArea != null && !parentArea.ChildAreas.IsDeletingAll)
            {
                List<ControlStationDevice> allCompanionThermostatsInThisArea = GetAllControlStationDevices().Where(csd => csd.IsCompanionPalladiomThermostat).ToList();

                GetAllControlStationDevices().Where(csd => csd.IsMasterPalladiomThermostat)
                    .SelectMany(csd => csd.GetCompanionThermostats())
                    .Where(csd => !allCompanionThermostatsInThisArea.Contains(csd))
                    .ForEach(tstat =>
                    {
                        tstat.BelridorParent.Delete();
                    });
            }
        }

        #endregion Remote Device Methods

        #region Remote Associations
        /// <summary>
        /// Gets all the remote device that are controllable from this area.
        /// </summary>
        /// <returns>IEnumerable of IRemoteAreaControllable</returns>
        public IEnumerable<IRemoteAreaControllable> GetAllRemoteControllable()
        {
            // Only association parents that are project objects implementing
            // IRemoteAreaControllable are returned. Other association parents are dropped.
            return ObservableDomainObjectAssociations.Select(rda => rda.BelridorParent as ProjectDomainObjectBase).OfType<IRemoteAreaControllable>();
        }


        /// <summary>
        /// Gets all the devices that are capable of sending multiple planar ocoupancy control request and can be controllable from this area.
        /// Associatd sensors.
        /// </summary>
        /// <returns>IEnumerable of Sensor</returns>
        public IEnumerable<Sensor> GetAllControlSensors()
        {
            // Merges sensors linked through remote associations with this area's own sensors whose
            // control areas include this area. Distinct removes a sensor found both ways.
            List<Sensor> sensors = new List<Sensor>();
            sensors.AddRange(ObservableDomainObjectAssociations.Select(rda => rda.BelridorParent as ProjectDomainObjectBase).OfType<Sensor>());
            sensors.AddRange(GetAllSensors().Where(device => device.GetControlAreas().Contains(this)));
            return sensors.Distinct();
        }


        /// <summary>
        /// Gets all device that are controllabel from this area. Associated devices. 
        /// </summary>
        public IEnumerable<DomainDeviceBase> GetAllControlDevices()
        {
            // Uses the same two sources as GetAllControlSensors but covers all device types, again
            // without duplicates.
            List<DomainDeviceBase> devices = new List<DomainDeviceBase>();
            devices.AddRange(ObservableDomainObjectAssociations.Select(rda => rda.BelridorParent as ProjectDomainObjectBase).OfType<DomainDeviceBase>());
            devices.AddRange(GetAllDevices().Where(device => device.GetControlAreas().Contains(this)));
            return devices.Distinct();
        }
        #endregion

        #region IAreaBasedAssignableObject Members

        /// <summary>
        /// The association list is created on first access and is handed
        /// FetchRemoteDomainObjectAssociationList as its loader.
        /// </summary>
        private AssociationList<RemoteAreaDomainObjectAssociation, Area> RemoteDomainObjectAssociations
        {
            get
            {
                if (remoteDomainObjectAssociations == null)
                {
                    CreateRemoteDeviceAssociationList();
                }
                return remoteDomainObjectAssociations;
            }
        }

        private void CreateRemoteDeviceAssociationList()
        {
            remoteDomainObjectAssociations = new AssociationList<RemoteAreaDomainObjectAssociation, Area>
                                                         (this, "RemoteDeviceAssociationList",
                                                          new AssociationBase<RemoteAreaDomainObjectAssociation, Area>.FetchItemsMethod(
                                                              FetchRemoteDomainObjectAssociationList));
        }

        /// <summary>
        /// The dirty flag is captured before loading. The area is marked clean afterwards only if
        /// it was clean to begin with, so reading links from the database never leaves an unchanged
        /// area dirty. New areas skip the query because they have no stored rows.
        /// </summary>
        private void FetchRemoteDomainObjectAssociationList()
        {
            bool isDirty = false;
            isDirty = IsDirty;
            if (!IsNew)
            {
                using (IDBProvider dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_RemoteObjectAssociationOfArea"))
                {
                    dbProvider.Add("@AreaID", Id);
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // The cache is consulted first, so an association already in memory is
                        // reused rather than duplicated. Null results are skipped.
                        RemoteAreaDomainObjectAssociation remoteDevicaAssociation = RemoteAreaDomainObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        if (remoteDevicaAssociation != null)
                        {
                            remoteDomainObjectAssociations.LoadItem(remoteDevicaAssociation);
                        }
                    }
                }
            }
            if (!isDirty)
            {
                MarkClean();
            }
        }

        /// <summary>
        /// Goes through AssignItemCommand rather than adding to the list directly.
        /// </summary>
        internal void AssignRemoteAreaDomainObjectAssociation(RemoteAreaDomainObjectAssociation objectToAssign)
        {
            AssignItemCommand cmd = new AssignItemCommand(this, objectToAssign);
            cmd.Execute();
        }

        /// <summary>
        /// Gets a ReadOnlyCollection of all remote devices associated to this area
        /// </summary>
        public ReadOnlyCollection<RemoteAreaDomainObjectAssociation> GetAreaDomainObjectAssociations()
        {
            // Reading this can trigger the lazy creation and database fetch of the association
            // list.
            return RemoteDomainObjectAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<RemoteAreaDomainObjectAssociation> ObservableDomainObjectAssociations
        {
            get
            {
                // Returns the observable view of the same lazily loaded list used by
                // GetAreaDomainObjectAssociations.
                return RemoteDomainObjectAssociations.GetObservableContents();
            }
        }
        #endregion

        #endregion METHODS

    }
}
#endregion
