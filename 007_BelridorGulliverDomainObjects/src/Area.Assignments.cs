/*
 * Manages what is attached to an area: its point shape, touchscreen user interfaces, area
 * templates, floor sheets, RFI and area-group associations and other association types.
 * Association lists are created lazily by their properties and filled from project stored
 * procedures. Each fetch records the area's dirty flag first and restores a clean state
 * afterwards, so loading is never treated as an edit. Assign and unassign helpers execute an
 * assign or unassign command, while AssignItemInternal and UnassignItemInternal dispatch on the
 * item's ObjectType to the matching list. Assigning or removing a floor sheet also updates
 * per-floor template, fixture-group and shade counts for every leaf area under the floor, and
 * AutoAssignPowerSupplyToShades gives each unpowered shade controller a power supply output.
 */
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>,
        IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>,
        IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>,
        IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner,
        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
        IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType,
        IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable,
		IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
	{
        #region Touchscreen Area User Interface methods
        /// <summary>
        /// Looks up the point shape linked to this area and assigns it. New areas have no stored
        /// rows and are skipped. Only the first row returned is used, and a null ShapeID leaves the
        /// association empty. The assignment goes through AssignAreaPointShape, so it runs as a
        /// command rather than setting the association directly.
        /// </summary>
        private void FetchAssignedAreaPointShape()
        {
            if (!IsNew)
            {
                using (IDBProvider dbProvider =
                    DataAccessManager.NewProjectProvider("sel_AreaPointShapeForArea"))
                {
                    dbProvider.Add("@AssociatedDomainObjectID", Id);
                    IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                    if (dataReader.Read())
                    {
                        // GetUInt32 is read as a nullable value so that a missing shape is
                        // detected before GetNotNullUInt32 is called.
                        if (dataReader.GetUInt32("ShapeID") != null)
                        {
                            AssignAreaPointShape((AreaPointShape)Shape.Fetch(dataReader.GetNotNullUInt32("ShapeID")));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the touchscreen area user interface list from the database, replacing any list
        /// already held. Change events are suppressed and the area's dirty flag is captured first,
        /// so loading raises no notifications and leaves the area clean if it was clean before.
        /// </summary>
        private void FetchTouchscreenAreaUserInterfaceForThisArea()
        {
            bool isDirty = false;
            bool previousSuppressEventSetting = SuppressEvent;
            SuppressEvent = true;
            isDirty = this.IsDirty;
            // A fresh list is made even for new areas, so the field always holds a list after this
            // method runs; only the database read is skipped when IsNew.
            associatedTouchscreenAreaUserInterfaces = new AssociationList<TouchscreenAreaUserInterface, Area>(this,
                "TouchscreenAreaUserInterfaces");
            if (!IsNew)
            {
                using (IDBProvider dbProvider =
                    DataAccessManager.NewProjectProvider("sel_TscrAreaUiAssignedToArea"))
                {
                    dbProvider.Add("@InpAreaAssignedToID", Id);
                    IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // Cached instances are reused, so an item already edited in memory may
                        // come back here; its dirty flag is saved before loading so that loading
                        // does not wipe out genuine edits.
                        TouchscreenAreaUserInterface tscreenAreaUI =
                            TouchscreenAreaUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        bool isTscreenAreaUIDirty = tscreenAreaUI.IsDirty;
                        associatedTouchscreenAreaUserInterfaces.LoadItem(tscreenAreaUI);
                        if (!isTscreenAreaUIDirty)
                        {
                            tscreenAreaUI.MarkClean();
                        }
                        // Every loaded item is marked as already stored, whether or not it was
                        // dirty.
                        tscreenAreaUI.MarkOld();
                    }
                }
            }
            // If the area was clean before loading, it is marked clean again so that loading alone
            // does not leave it dirty.
            if (!isDirty)
            {
                MarkClean();
            }
            // Restores the caller's suppression setting rather than forcing it off, so an outer
            // suppression stays in effect when loads are nested.
            SuppressEvent = previousSuppressEventSetting;
        }

        /// <summary>
        /// Holds the AreaPointShape that is assigned to this area.
        /// </summary>
        private Association<AreaPointShape,Area> AssignedAreaPointShapeRef
        {
            get
            {
                // The field is set before fetching, so any read of this property during the fetch
                // returns the new association instead of starting another fetch.
                if (assignedAreaPointShapeRef == null)
                {
                    assignedAreaPointShapeRef = new Association<AreaPointShape, Area>(this,
                        GulliverReflectionHelper.GetPropertyName(() => AssignedAreaPointShape));
                    FetchAssignedAreaPointShape();
                }

                return assignedAreaPointShapeRef;
            }
        }

        /// <summary>
        /// Assign AreaPointShape to Area. 
        /// </summary>
        internal void AssignAreaPointShape(AreaPointShape areaPointShape)
        {
            ICommand command = new Commands.AssignItemCommand(this, areaPointShape);
            command.Execute();
        }

        /// <summary>
        /// Unassigns an AreaPointShape from this area
        /// </summary>
        internal void UnassignAreaPointShape(AreaPointShape areaPointShape)
        {
            ICommand command = new Commands.UnassignItemCommand(this, areaPointShape);
            command.Execute();
        }

        /// <summary>
        /// Unassigns AreaTemplate from Area
        /// </summary>
        internal void UnassignAreaTemplate(AreaTemplate areaTemplate)
        {
            ICommand command = new Commands.UnassignItemCommand(this, areaTemplate);
            command.Execute();
        }
        #endregion

        #region Framework Code
        /// <summary>
        /// Adds an item to the list or reference that matches its ObjectType. Every type not listed
        /// falls to the default and throws BelridorInvalidArgumentException, so a new association
        /// type needs a case both here and in UnassignItemInternal.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            switch (itemToAssign.ObjectType)
            {
                case ObjectType.AreaPointShape:
                    AssignedAreaPointShapeRef.AssignItem((AreaPointShape)itemToAssign);
                    break;
                case ObjectType.AreaTemplate:
                    // Area templates are held in GeneratedAreaTemplates.
                    GeneratedAreaTemplates.AddItem((AreaTemplate)itemToAssign);
                    break;
                case ObjectType.TelnetPortAreaAssociation:
                    TelnetPortAreaAssociations.AddItem((TelnetPortAreaAssociation)itemToAssign);
                    break;
                case ObjectType.PartitionWallAreaAssociation:
                    PartitionWallAreaAssociations.AddItem((PartitionWallAreaAssociation)itemToAssign);
                    break;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)itemToAssign);
                    break;
                case ObjectType.IntegrationPortAreaAssociation:
                    IntegrationPortAreaAssociations.AddItem((IntegrationPortAreaAssociation)itemToAssign);
                    break;
                case ObjectType.TouchscreenAreaUserInterface:
                    AssociatedTouchscreenAreaUserInterfaces.AddItem((TouchscreenAreaUserInterface)itemToAssign);
                    break;
                case ObjectType.AreaAlertConfigurationAssociation:
                    AreaAlertConfigurationAssociations.AddItem((Alerts.AreaAlertConfigurationAssociation)itemToAssign);
                    break;
                case ObjectType.UserAreaAssociation:
                    UserAreaAssociations.AddItem((UserAreaAssociation)itemToAssign);
                    break;
                case ObjectType.GraphicalSheet:
                case ObjectType.SwitchLegSheetAssociation:
                {
                    // The floor the area belonged to before this assignment is captured first, so
                    // the count update can tell a move between floors from a first placement.
                    GraphicalSheet oldSheet = DefaultParentFloor;
                    GraphicalDomainObjectBase domainObject = (GraphicalDomainObjectBase)itemToAssign;
                    // Only the first graphical object assigned becomes the default. For example,
                    // with one sheet already assigned, a second sheet gets
                    // IsDefaultGraphicalObject set to false.
                    if (AssignedGraphicalObjectReadOnlyCollection.Count >= 1)
                    {
                        domainObject.IsDefaultGraphicalObject = false;
                    }
                    else
                    {
                        domainObject.IsDefaultGraphicalObject = true;
                    }

                    AssignedGraphicalObjects.AddItem(domainObject);
                    // Once the sheet is in the list, area-group associations and then the
                    // per-floor counts are updated; the counts receive the old floor so they can
                    // be moved rather than added again.
                    UpdateAreaGroupAreaAssociationForGraphicalSheet(true);
                    UpdateFixturesAndDevicesCount((GraphicalDomainObjectBase)itemToAssign, oldSheet);
                }
                    break;
                case ObjectType.SpaceTypeAreaAssociation:
                {
                    SpaceTypeAreaAssociations.AddItem(((SpaceTypeAreaAssociation)itemToAssign));
                }
                    break;

                case ObjectType.Link:
                    AssignedLinks.AddItem((Link)itemToAssign);
                    break;
                case ObjectType.AreaGroupAreaAssociation:
                    AssignedAreaGroupAreaAssociations.AddItem((AreaGroupAreaAssociation)itemToAssign);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.ContextRFIAssociation:
                    AssignedRFIAreaAssociations.AddItem((ContextRFIAssociation)itemToAssign);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.RemoteAreaDomainObjectAssociation:
                    // Remote associations go through UpdateRemoteAreaObjectAssociation, which also
                    // raises the change notification for the observable associations.
                    UpdateRemoteAreaObjectAssociation((RemoteAreaDomainObjectAssociation)itemToAssign, true);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.RentableSpaceAreaAssociation:
                    AssignedRentableSpaceAreaAssociations.AddItem((RentableSpaceAreaAssociation)itemToAssign);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.LIEXC_INVALID_ITEM_ASSIGN, typeof(Area).ToString());
            }
        }
        #endregion

        #region Touchscreen Area User Interface

        #region Framework Routines
        internal void AssignTouchscreenAreaUserInterface(TouchscreenAreaUserInterface touchscreenAreaUserInterface)
        {
            Commands.AssignItemCommand uaaCmd =
                new Commands.AssignItemCommand(this, touchscreenAreaUserInterface);

            uaaCmd.Execute();
        }

        /// <summary>
        /// API to unassign <c>Area</c> and the associated <c>TouchscreenAreaUserInterface</c>
        /// </summary>
        public void UnassignTouchscreenAreaUserInterface(TouchscreenAreaUserInterface touchscreenAreaUserInterface)                                                        
        {
            // Unassigns first and deletes afterwards, so the interface leaves this area's list
            // before it is deleted. Unlike the other unassign helpers here, this one also deletes
            // the object.
            Commands.UnassignItemCommand unassignCommand =
                new Commands.UnassignItemCommand(this, touchscreenAreaUserInterface);
            unassignCommand.Execute();
            touchscreenAreaUserInterface.Delete();
        }

        /// <summary>
        /// Mirrors AssignItemInternal, removing the item from the list matched by its ObjectType;
        /// unlisted types throw the same exception used for assignment.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            switch (itemToUnassign.ObjectType)
            {
                case ObjectType.AreaPointShape:
                    AssignedAreaPointShapeRef.UnassignItem((AreaPointShape)itemToUnassign);
                    break;
                case ObjectType.AreaTemplate:
                    GeneratedAreaTemplates.RemoveItem((AreaTemplate)itemToUnassign);
                    break;
                case ObjectType.TelnetPortAreaAssociation:
                    TelnetPortAreaAssociations.RemoveItem((TelnetPortAreaAssociation)itemToUnassign);
                    break;
                case ObjectType.PartitionWallAreaAssociation:
                    PartitionWallAreaAssociations.RemoveItem((PartitionWallAreaAssociation)itemToUnassign);
                    break;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)itemToUnassign);
                    break;
                case ObjectType.IntegrationPortAreaAssociation:
                    IntegrationPortAreaAssociations.RemoveItem((IntegrationPortAreaAssociation)itemToUnassign);
                    break;
                case ObjectType.TouchscreenAreaUserInterface:
                    AssociatedTouchscreenAreaUserInterfaces.RemoveItem((TouchscreenAreaUserInterface)itemToUnassign);
                    break;
                case ObjectType.AreaAlertConfigurationAssociation:
                    AreaAlertConfigurationAssociations.RemoveItem((Alerts.AreaAlertConfigurationAssociation)itemToUnassign);
                    break;
                case ObjectType.UserAreaAssociation:
                    UserAreaAssociations.RemoveItem((UserAreaAssociation)itemToUnassign);
                    break;
                case ObjectType.GraphicalSheet:
                case ObjectType.SwitchLegSheetAssociation:
                {
                    // For a sheet, counts are decremented while the sheet is still assigned, then
                    // it is removed, and only then is the default graphical object reset, because
                    // the removed sheet may have been the default.
                    UpdateAreaGroupAreaAssociationForGraphicalSheet(false);
                    UpdateFixturesAndDevicesCountOnRemove((GraphicalDomainObjectBase)itemToUnassign);
                    AssignedGraphicalObjects.RemoveItem((GraphicalDomainObjectBase)itemToUnassign);
                    ResetDefaultAssignedGraphicalObjectIfRequired();
                }
                    break;
                case ObjectType.SpaceTypeAreaAssociation:
                {
                    SpaceTypeAreaAssociations.RemoveItem(((SpaceTypeAreaAssociation)itemToUnassign));
                }
                    break;

                case ObjectType.Link:
                    AssignedLinks.RemoveItem((Link)itemToUnassign);
                    break;
                case ObjectType.AreaGroupAreaAssociation:
                    AssignedAreaGroupAreaAssociations.RemoveItem((AreaGroupAreaAssociation)itemToUnassign);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.ContextRFIAssociation:
                    AssignedRFIAreaAssociations.RemoveItem((ContextRFIAssociation)itemToUnassign);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.RemoteAreaDomainObjectAssociation:
                    UpdateRemoteAreaObjectAssociation((RemoteAreaDomainObjectAssociation)itemToUnassign, false);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.RentableSpaceAreaAssociation:
                    AssignedRentableSpaceAreaAssociations.RemoveItem((RentableSpaceAreaAssociation)itemToUnassign);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.LIEXC_INVALID_ITEM_ASSIGN, typeof(Area).ToString());
            }
        }
        #region Remote Area
        /// <summary>
        /// Updates the remote area domain object associations and modifies the observable collection accordingly.
        /// </summary>
        /// <param name="domainObjectAssociation">Remote association</param>
        /// <param name="isAssigned">If true, adds the association to remote area domain object association collection else there is an unassign and deletes the association.</param>
        private void UpdateRemoteAreaObjectAssociation(RemoteAreaDomainObjectAssociation domainObjectAssociation, bool isAssigned)
        {
            // On assign the association is added to RemoteDomainObjectAssociations; on unassign it
            // is deleted instead of being removed from that list.
            if (isAssigned)
            {
                RemoteDomainObjectAssociations.AddItem(domainObjectAssociation);
            }
            else
            {
                domainObjectAssociation.Delete();
            }

            // Raised on both paths so views bound to ObservableDomainObjectAssociations refresh.
            OnPropertyChanged(nameof(ObservableDomainObjectAssociations));
        }
        #endregion

        #endregion

        #endregion

        #region Daylighting and Fixture methods

        /// <summary>
        /// Returns true only when every gain group of every daylighting region in this area has a
        /// switched daylighting solution for the given minimum light level, stopping at the first
        /// failure. An area with no regions or no gain groups returns true. For example, with
        /// groups A1, B1 and B2, a failure at B1 returns false and B2 is never checked.
        /// </summary>
        public bool CheckIfSwitchedDaylightingSolutionExists(ushort minimumLightLevel)
        {
            foreach (DaylightingRegion daylightingRegion in this.GetDaylightingRegions())
            {
                foreach (GainGroup gainGroup in daylightingRegion.GetChildGainGroups())
                {
                    if (!gainGroup.CheckIfSwitchedDaylightingSolutionExists(minimumLightLevel))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion

        #region ContextRFIAssociation
        /// <summary>
        /// Created on first access together with its change subscription in CreateAssignedRFIList.
        /// </summary>
        private AssociationList<ContextRFIAssociation, Area> AssignedRFIAreaAssociations
        {
            get
            {
                if (assignedRFIAreaAssociations == null)
                {
                    CreateAssignedRFIList();
                }

                return assignedRFIAreaAssociations;
            }
        }

        /// <summary>
        /// The list receives FetchRFIsOfThisArea as its loader. The field must be assigned before
        /// the subscription, because reading ObservableAssignedRFIAreaAssociations goes through
        /// AssignedRFIAreaAssociations, which would call this method again while the field was
        /// still null.
        /// </summary>
        private void CreateAssignedRFIList()
        {
            assignedRFIAreaAssociations = new AssociationList<ContextRFIAssociation, Area>(this, GulliverReflectionHelper.GetPropertyName(() => AssignedRFIs), FetchRFIsOfThisArea);
            ObservableAssignedRFIAreaAssociations.CollectionChanged += ObservableAssignedRFIAreaAssociations_CollectionChanged;
        }

        /// <summary>
        /// Only additions and removals raise the property change; other actions such as Reset, Move
        /// or Replace send no notification.
        /// </summary>
        private void ObservableAssignedRFIAreaAssociations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ((e.Action == NotifyCollectionChangedAction.Add) || (e.Action == NotifyCollectionChangedAction.Remove))
            {
                OnPropertyChanged(nameof(ObservableAssignedRFIAreaAssociations));
            }
        }
		
		/// <summary>
		/// Fills the RFI association list from the database and marks the area clean again if it
		/// was clean before. Unlike the other fetches here, it does not suppress events while
		/// loading. It writes to the field directly, so it depends on CreateAssignedRFIList having
		/// assigned the list before it runs.
		/// </summary>
		private void FetchRFIsOfThisArea()
		{
			bool isDirty = false;
			isDirty = this.IsDirty;

			if (!IsNew)
			{
				using (IDBProvider dbProv = DataAccessManager.NewProjectProvider("sel_ContextRFIAssocitionOfArea"))
				{
					dbProv.Add("@AreaID", Id);
					IBelridorDataReader dataReader = dbProv.ExecuteReader();
					while (dataReader.Read())
					{
						var rfiAreaAssociation = ContextRFIAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
						// Null results from the cache lookup are skipped rather than loaded.
						if (rfiAreaAssociation != null)
						{
							assignedRFIAreaAssociations.LoadItem(rfiAreaAssociation);
						}
					}
				}
			}

			if (!isDirty)
			{
				MarkClean();
			}
		}

		internal void AssignContextRFIAssociation(ContextRFIAssociation objectToAssign)
        {
            Commands.AssignItemCommand assignItemCommand = new Commands.AssignItemCommand(this, objectToAssign);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// Returns the list of associated Context RFI Association in a readonly collection.
        /// </summary>
        public ReadOnlyCollection<ContextRFIAssociation> GetAssignedAreaRFIAssociations()
        {
            return AssignedRFIAreaAssociations.GetContents();
        }

        /// <summary>
        /// Read only collection of ContextRFIAssociations
        /// </summary>
        public BelridorObservableReadOnlyCollection<ContextRFIAssociation> ObservableAssignedRFIAreaAssociations
        {
            get { return AssignedRFIAreaAssociations.GetObservableContents(); }
        }

        /// <summary>
        /// Returns the list of associated RFIs in a readonly collection.
        /// </summary>
        public ReadOnlyCollection<RFI> GetAssociatedRFIs()
        {
            // Each association's BelridorParent is cast to RFI, so a parent of another type would
            // throw InvalidCastException. The result is a copied list, so later assignments do not
            // change it.
            return GetAssignedAreaRFIAssociations().Select(rfiAreaAssociation => (RFI)rfiAreaAssociation.BelridorParent).ToList().AsReadOnly();
        }

        public ReadOnlyCollection<GraphicalDomainObjectBase> GetAssociatedGraphicalObjects()
        {
            return AssignedGraphicalObjects.GetContents();
        }

        internal void UnassignContextRFIAssociation(ContextRFIAssociation objectToUnassign)
        {
            Commands.UnassignItemCommand unassignItemCommand = new Commands.UnassignItemCommand(this, objectToUnassign);
            unassignItemCommand.Execute();
        }

        #endregion

        #region AreaGroupAreaAssociation
        /// <summary>
        /// Created on first access, with FetchAssignedAreaGroupAreaAssociationsForThisArea as the
        /// loader.
        /// </summary>
        private AssociationList<AreaGroupAreaAssociation, Area> AssignedAreaGroupAreaAssociations
        {
            get
            {
                if (assignedAreaGroupAreaAssociations == null)
                {
                    CreateAssignedAreaGroupAreaAssociationsList();
                }

                return assignedAreaGroupAreaAssociations;
            }
        }

        private void CreateAssignedAreaGroupAreaAssociationsList()
        {
            assignedAreaGroupAreaAssociations = new AssociationList<AreaGroupAreaAssociation, Area>(this,
                GulliverReflectionHelper.GetPropertyName(() => AssignedAreaGroupAreaAssociations),
                FetchAssignedAreaGroupAreaAssociationsForThisArea);
        }

        /// <summary>
        /// Loads this area's area-group associations with events suppressed, then restores both the
        /// suppression setting and a clean state. Items go through LoadItemInternal rather than the
        /// list's LoadItem, and null cache results are skipped. New areas read nothing.
        /// </summary>
        private void FetchAssignedAreaGroupAreaAssociationsForThisArea()
        {
            bool isDirty = false;
            bool previousSuppressEventSetting = SuppressEvent;
            SuppressEvent = true;

            isDirty = this.IsDirty;

            if (!IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_AreaGroupAreaAssociationsInArea"))
                {
                    dbProvider.Add("@InpAreaId", Id);
                    IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                    while (dataReader.Read())
                    {
                        AreaGroupAreaAssociation areaGroupAssociation = AreaGroupAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        if (areaGroupAssociation != null)
                        {
                            LoadItemInternal(areaGroupAssociation);
                        }
                    }
                }
            }

            if (!isDirty)
            {
                MarkClean();
            }

            SuppressEvent = previousSuppressEventSetting;
        }

        internal void AssignAreaGroupAreaAssociation(AreaGroupAreaAssociation areaGroupAreaAssociation)
        {
            Commands.AssignItemCommand assignItemCommand = new Commands.AssignItemCommand(this, areaGroupAreaAssociation);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// Returns the list of associated AreaGroupAreaAssociations in a readonly collection.
        /// </summary>
        public ReadOnlyCollection<AreaGroupAreaAssociation> GetAssignedAreaGroupAreaAssociations()
        {
            return AssignedAreaGroupAreaAssociations.GetContents();
        }

        /// <summary>
        /// Read only collection of AreaGroupAreaAssociations
        /// </summary>
        public BelridorObservableReadOnlyCollection<AreaGroupAreaAssociation> ObservableAssignedAreaGroupAreaAssociations
        {
            get { return AssignedAreaGroupAreaAssociations.GetObservableContents(); }
        }

        /// <summary>
        /// Returns the list of associated AreaGroups in a readonly collection.
        /// </summary>
        public ReadOnlyCollection<AreaGroup> GetAssociatedAreaGroups()
        {
            // The parent of each association is cast to AreaGroup, and a copied read-only list is
            // returned.
            return GetAssignedAreaGroupAreaAssociations().Select(areaGroupAssociation => (AreaGroup)areaGroupAssociation.BelridorParent).ToList().AsReadOnly();
        }

        internal void UnassignAreaGroupAreaAssociation(AreaGroupAreaAssociation areaGroupAreaAssociation)
        {
            Commands.UnassignItemCommand unassignItemCommand = new Commands.UnassignItemCommand(this, areaGroupAreaAssociation);
            unassignItemCommand.Execute();
        }

        #endregion

        /// <summary>
        /// Gives each shade controller enclosure that lacks a power supply output a supply. The
        /// enclosure's first device decides: it must be a KET8X8Controller or KET8X8ControllerV2
        /// with no PowerSupplyOutputAssignedTo. Existing Oblania, HWQS 16A and HWQS 4-channel panels
        /// are tried in that order; when none accepts the shade, an enclosure is added from the
        /// first power supply panel model in ProductInfo, and its first output is assigned to the
        /// shade.
        /// </summary>
        public void AutoAssignPowerSupplyToShades()
        {
            uint index = 0;
            // ChildEnclosures.Count is read on every pass rather than cached, so the bound follows
            // any change to ChildEnclosures made during the loop.
            while (ChildEnclosures.Count > index)
            {
                Enclosure shadeEnclosure = ChildEnclosures[(int)index];

                if (shadeEnclosure.ObservableEnclosureDevices.Count > 0
                    && (shadeEnclosure.ObservableEnclosureDevices[0].ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.KET8X8Controller
                    || shadeEnclosure.ObservableEnclosureDevices[0].ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.KET8X8ControllerV2)
                    && shadeEnclosure.ObservableEnclosureDevices[0].PowerSupplyOutputAssignedTo == null)
                {
                    // The || chain stops at the first panel type that accepts the shade, so later
                    // panel types are tried only when earlier ones fail.
                    if (// try to first assign the shade to the Oblania panel
                        CanAssignShadesToPowerSupply(shadeEnclosure, EnclosureDeviceType.OblaniaPanel) ||
                        // Try to assign the shade to the HWQS 16A panel 
                        CanAssignShadesToPowerSupply(shadeEnclosure, EnclosureType.Panel16AHwqs) ||
                        // try to assign the shade to the 4 channel panel
                        CanAssignShadesToPowerSupply(shadeEnclosure, EnclosureType.Panel4ChannelHwqs))
                    {
                        // continue skips ++index, so the enclosure at the same index is tested
                        // again on the next pass.
                        continue;
                    }

                    List<ModelInfo> powerSupplies = ProductInfo.Instance.GetPowerSupplyPanels();

                    Link link = shadeEnclosure.ObservableEnclosureDevices[0].LinkToCommunicationsMasterDevice;

                    // With no power supply panel models available, the shade is left without a
                    // supply and the loop moves on to the next enclosure.
                    if (powerSupplies.Count > 0)
                    {
                        if (link != null)
                        {
                            // Reordering on the shade's link is switched off only while the new
                            // enclosure is added and switched back on right after; a null link
                            // skips both steps. Node order on the new supply's TLink, if any, is
                            // handled afterwards by ManageLinkNodeOrderAfterShadeAutoAssignment.
                            link.SkipReordering = true;
                        }
                        // Only the first device of the new enclosure is used, and only its first
                        // output receives the shade.
                        var newPowerSupplyDevice = AddNewEnclosure(powerSupplies[0]).ObservableEnclosureDevices[0];
                        if (link != null)
                        {
                            link.SkipReordering = false;
                        }

                        newPowerSupplyDevice.ObservablePowerSupplyOutputs[0]
                            .AssignPowerDrawnDevice(shadeEnclosure.ObservableEnclosureDevices[0]);

                        TLink assignedLink = GetTLinkAssignedTo(newPowerSupplyDevice);
                        if (assignedLink != null)
                        {
                            assignedLink.ManageLinkNodeOrderAfterShadeAutoAssignment( shadeEnclosure.ObservableEnclosureDevices[0]);
                        }
                    }
                }
                ++index;
            }
        }

        #region Context Count
        /// <summary>
        /// Adjusts per-floor counts after a sheet is assigned; other graphical objects, such as
        /// switch leg sheet associations, are ignored. When contextual counts are not yet
        /// initialized for the project, the whole project is initialized and no incremental update
        /// is made. Otherwise, if oldSheet is set, each leaf area's counts are moved from the old
        /// floor to the new one; if not, fixtures, devices and shades are counted onto the new
        /// floor.
        /// </summary>
        private void UpdateFixturesAndDevicesCount(GraphicalDomainObjectBase graphicalSheet, GraphicalSheet oldSheet)
        {
            if (graphicalSheet is GraphicalSheet)
            {
                var currentSheet = graphicalSheet as GraphicalSheet;

                if (FloorPlan.ContextualCount.IsInitializedForCurrentProject == false)
                {
                    Project.Fetch().InitializeContextualCounts();
                    return;
                }

                // Leaf areas are taken from the sheet's associated domain object rather than from
                // this area.
                IEnumerable<Area> leafAreas = currentSheet.AssociatedDomainObject.GetLeafAreaUnderFloor();

                if (oldSheet != null)
                {
                    foreach (Area leafArea in leafAreas)
                    {
                        UpdateCountOnAreaMove(leafArea, oldSheet, currentSheet);
                    }
                }
                else
                {
                    foreach (Area leafArea in leafAreas)
                    {
                        UpdateFixturesCount(currentSheet, leafArea);
                        UpdateDevicesCount(currentSheet, leafArea);
                        UpdateShadesCount(currentSheet, leafArea);
                    }
                }
            }
        }
        /// <summary>
        /// Decrements the per-floor counts for every leaf area under this area when a sheet is
        /// removed; UnassignItemInternal calls it before the sheet leaves AssignedGraphicalObjects.
        /// Unlike the assign path, there is no initialization check here.
        /// </summary>
        private void UpdateFixturesAndDevicesCountOnRemove(GraphicalDomainObjectBase graphicalSheet)
        {
            if (graphicalSheet is GraphicalSheet)
            {
                var currentSheet = graphicalSheet as GraphicalSheet;

                IEnumerable<Area> leafAreas = GetLeafAreaUnderFloor();

                foreach (Area leafArea in leafAreas)
                {
                    UpdateDevicesCount(currentSheet, leafArea, true);
                    UpdateFixturesCount(currentSheet, leafArea, true);
                    UpdateShadesCount(currentSheet, leafArea, true);
                }
            }
        }

        private void UpdateDevicesCount(GraphicalSheet graphicalSheet, Area leafArea, bool remove = false)
        {
            foreach (ControlStation controlStation in leafArea.ObservableControlStations)
            {
                foreach (ControlStationDevice controlStationDevice in controlStation.ObservableControlStationDevices)
                {
                    if (controlStationDevice.ModelInfo.CanRenderOnCanvas())
                    {
                        if (remove)
                        {
                            controlStationDevice.AssociatedTemplate.TemplateUsersCountOnFloors[graphicalSheet.Id]--;
                        }
                        else
                        {
                            controlStationDevice.AssociatedTemplate.TemplateUsersCountOnFloors[graphicalSheet.Id]++;
                        }
                    }
                }
            }

            foreach (SensorBase sensor in leafArea.ObservableSensors)
            {
                if (sensor.ModelInfo.CanRenderOnCanvas())
                {
                    if (remove)
                    {
                        sensor.AssociatedTemplate.TemplateUsersCountOnFloors[graphicalSheet.Id]--;
                    }
                    else
                    {
                        sensor.AssociatedTemplate.TemplateUsersCountOnFloors[graphicalSheet.Id]++;
                    }
                }
            }

            foreach (Enclosure enclosure in leafArea.ObservableEnclosures)
            {
                if (!enclosure.IsAutoGeneratedBallast && enclosure.ModelInfo.CanRenderOnCanvas() && enclosure.AssociatedTemplate != null)
                {
                    if (remove)
                    {
                        enclosure.AssociatedTemplate.TemplateUsersCountOnFloors[graphicalSheet.Id]--;
                    }
                    else
                    {
                        enclosure.AssociatedTemplate.TemplateUsersCountOnFloors[graphicalSheet.Id]++;
                    }

                }
            }
        }

        /// <summary>
        /// Switch legs and emitters have their fixture assignment counts recalculated rather than
        /// stepped, so the remove flag does not affect them. Only switch leg groups with an
        /// associated fixture group are counted up or down by one on SwitchLegGroupCountOnFloors
        /// for the sheet.
        /// </summary>
        private void UpdateFixturesCount(GraphicalSheet graphicalSheet, Area leafArea, bool remove = false)
        {
            foreach (SwitchLeg switchLeg in leafArea.ObservableSwitchLegs)
            {
                // Only legs whose ObjectType is exactly SwitchLeg and that belong to no switch leg
                // group are recalculated here; legs inside a group are skipped.
                if (switchLeg.ObjectType == ObjectType.SwitchLeg && switchLeg.GetAssociatedSwitchLegGroups().Count == 0)
                {
                    foreach (FixtureAssignment fixtureAssignment in switchLeg.ObservableFixtureAssignments)
                    {
                        fixtureAssignment.AssignedFixture.RecalculateFixtureAssignmentCount(fixtureAssignment);
                    }
                }
            }

            foreach (SwitchLegGroup switchLegGroup in leafArea.ObservableSwitchLegGroups)
            {
                if (switchLegGroup.AssociatedFixtureGroup != null)
                {
                    if (remove)
                    {
                        switchLegGroup.AssociatedFixtureGroup.SwitchLegGroupCountOnFloors[graphicalSheet.Id]--;
                    }
                    else
                    {
                        switchLegGroup.AssociatedFixtureGroup.SwitchLegGroupCountOnFloors[graphicalSheet.Id]++;
                    }
                }
            }

            // Every fixture assignment of every emitter in the leaf area is recalculated, whether
            // the sheet is being added or removed.
            foreach (FixtureAssignment fixtureAssignment in leafArea.ObservableEmitters.SelectMany(emitter => emitter.GetFixtureAssignments()))
            {
                fixtureAssignment.AssignedFixture.RecalculateFixtureAssignmentCount(fixtureAssignment);
            }
        }
        #endregion
    }
}
