/*
 * Shows one switch-leg group as a single point on a graphical sheet, keeps its stored emergency
 * flag, and decides which of the group's graphical objects is the connection representative.
 * Loading goes through the cache and then the sel_GraphicalObject procedure, and
 * InitializeFromDatabase resolves the parent sheet and the SwitchLegGroup lazily. Saving writes
 * template ids and the emergency flag. Copy and paste run through two CloneInternal overloads that
 * share ClipboardContext.Instance.Cache as a source-to-copy map for groups, graphics, switch legs
 * and zones. Default and representative state is kept in step across sibling graphics through
 * SinglePointData.IsConnectionRepresentative and the GraphicalDeviceConnectionDataManager
 * singleton, and deletion lowers the fixture counts of the group's assignments.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Only SinglePointData is accepted as drawing data; other shape types are logged when assigned
    /// but still stored.
    /// </summary>
    [BelridorLogging]
    public class GraphicalSwitchLegGroup : GraphicalDomainObject<SwitchLegGroup, IShapeData>
    {
        #region Fields

        /// <summary>
        /// Persisted in the IsEmergency column. It is seeded from the switch legs when built from a
        /// domain group and changed through SetPropertyInternal, so notification and dirty marking
        /// happen.
        /// </summary>
        private bool isSetAsEmergency;
        /// <summary>
        /// Not written by WriteProperties; it is recomputed in memory by UpdateDefaultSWLGForELCD.
        /// </summary>
        private bool isDefaultSWLGForELCD;

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns null rather than throwing when no domain group is attached.
        /// </summary>
        public FixtureGroup AssociatedFixtureGroup
        {
            get
            {
                FixtureGroup fixtureGrp = null;
                if (AssociatedDomainObject != null)
                {
                    fixtureGrp = AssociatedDomainObject.AssociatedFixtureGroup;
                }
                return fixtureGrp;
            }
        }

        /// <summary>
        /// Requires both an associated domain group and a fixture group, because it reads Name
        /// directly.
        /// </summary>
        public string AssociatedFixtureGroupName
        {
            get
            {
                return AssociatedFixtureGroup.Name;
            }
        }

        /// <summary>
        /// Computed live from the switch legs, so it can differ from the stored IsSetAsEmergency
        /// flag; one emergency leg is enough to make it true.
        /// </summary>
        public bool IsEmergency
        {
            get
            {
                return AssociatedDomainObject.GetAssociatedSwitchLegs().Any(swl => swl.EmergencyModeType.IsEmergencyModeType());
            }
        }

        /// <summary>
        /// Each zone appears once. A leg with no zone contributes a null entry. The order follows
        /// the switch-leg enumeration.
        /// </summary>
        public IEnumerable<Zone> AssociatedZones
        {
            get
            {
                return AssociatedDomainObject.GetAssociatedSwitchLegs().Select(swl => swl.AssociatedZone).Distinct();
            }
        }

        /// <summary>
        /// Returns the interfaces on switchlegs of a switchleggroup
        /// </summary>
        public Dictionary<SwitchLeg, ModelInfo> InterfacesOnSwitchLegGroup
        {
            get
            {
                // Keyed by switch leg; legs with no interface, or with one whose type is contained
                // in a panel, are left out.
                Dictionary<SwitchLeg, ModelInfo> infoList = new Dictionary<SwitchLeg, ModelInfo>();
                foreach (SwitchLeg switchLeg in AssociatedDomainObject.GetAssociatedSwitchLegs())
                {
                    ModelInfo info = GetInterfaceOnSwitchLeg(switchLeg);
                    if (info != null)
                    {
                        infoList.Add(switchLeg, info);
                    }
                }
                return infoList;
            }
        }

        public bool IsSetAsEmergency
        {
            get { return isSetAsEmergency; }
            set
            {
                // The IsSetAsEmergency case of SetPropertyInternal handles this name, including
                // the ELCD refresh of the switch legs.
                SetProperty("IsSetAsEmergency", value);
            }
        }

        public bool IsDefaultSWLGForELCD
        {
            get { return isDefaultSWLGForELCD; }
            // The internal setter raises no notification; UpdateDefaultSWLGForELCD calls
            // UpdateGraphicalData itself after changing the value.
            internal set { isDefaultSWLGForELCD = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Used only by FetchGraphicalDomainObject, which fills every field afterwards through
        /// InitializeFromDatabase.
        /// </summary>
        private GraphicalSwitchLegGroup() :
            base(GraphicalItemType.SwitchLegGroup)
        {
        }

        /// <summary>
        /// Leaves isSetAsEmergency false; the caller supplies the drawing data.
        /// </summary>
        private GraphicalSwitchLegGroup(string name, IShapeData shapeData, ProjectDomainObjectBase belridorParent) :
            base(GraphicalItemType.SwitchLegGroup, name, shapeData, belridorParent)
        {
        }

        /// <summary>
        /// Requires switchLegGroup to have an associated fixture group, because GetDefaultShapeData
        /// reads its Name.
        /// </summary>
        private GraphicalSwitchLegGroup(string name, SwitchLegGroup switchLegGroup, ProjectDomainObjectBase parentGraphicalitem) :
            base(GraphicalItemType.SwitchLegGroup, switchLegGroup, name, parentGraphicalitem)
        {
            isSetAsEmergency = switchLegGroup.GetAssociatedSwitchLegs().Any(swl => swl.EmergencyModeType.IsEmergencyModeType());
            DrawingData = GetDefaultShapeData(switchLegGroup);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new graphical switch leg group object
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <param name="shapeData">The shape data provider</param>
        /// <param name="belridorParent">The parent belridor object</param>                
        internal static GraphicalSwitchLegGroup Create(string name, IShapeData shapeData, ProjectDomainObjectBase belridorParent)
        {
            // Shape data that is not SinglePointData is still assigned; the check below only logs
            // it.
            GraphicalSwitchLegGroup graphicalSWLGroupObject = new GraphicalSwitchLegGroup(name, shapeData, belridorParent);

            if (!(shapeData is SinglePointData))
            {
                LogSwitchlegShapeDataAssignmentError(graphicalSWLGroupObject, shapeData);
            }

            return graphicalSWLGroupObject;
        }

        /// <summary>
        /// Creates a new graphical switch leg group object
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <param name="switchLegGroup">The associated domain object</param>        
        /// <param name="parentGraphicalitem">The parent object</param>                
        internal static GraphicalSwitchLegGroup Create(string name, SwitchLegGroup switchLegGroup, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalSwitchLegGroup(name, switchLegGroup, parentGraphicalitem);
        }
        #endregion

        #region Loading
        /// <summary>
        /// The reader must already be on the row; the id comes from its GraphicalObjectId column.
        /// </summary>
        internal static GraphicalSwitchLegGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);
        }
        /// <summary>
        /// Fetches switch leg group by id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The graphical switch leg group</returns>
        public static GraphicalSwitchLegGroup Fetch(uint id)
        {
            // A null reader makes FetchInternal run its own database query when the cache misses.
            return FetchInternal(id, null);
        }
        private static GraphicalSwitchLegGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Objects queued for deletion return null even if they are still in the cache.
            if (DeleteManager.IsContained(ObjectType.GraphicalObject, id))
            {
                return null;
            }
            // Check the cache first.
            GraphicalSwitchLegGroup graphicalSWLGroup = Cache.GetCache().Get(ObjectType.GraphicalObject, id) as GraphicalSwitchLegGroup;
            if (graphicalSWLGroup == null)
            {
                // Not found in cache, look in the database.
                if (reader is null)
                {
                    // Only the first row is read. If no row comes back, the result stays null.
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();
                        if (reader.Read())
                        {
                            graphicalSWLGroup = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    // A supplied reader is used as is, so it must be positioned on the matching
                    // row.
                    graphicalSWLGroup = FetchGraphicalDomainObject(reader);
                }

            }
            return ValidateAndReturn(graphicalSWLGroup);
        }

        /// <summary>
        /// InitializeFromDatabase adds the new object to the cache, so the next fetch with the same
        /// id returns this instance.
        /// </summary>
        private static GraphicalSwitchLegGroup FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            GraphicalSwitchLegGroup graphicalObject = new GraphicalSwitchLegGroup();
            graphicalObject.InitializeFromDatabase(reader);
            return graphicalObject;
        }

        /// <summary>
        /// Writes at Information level with the current stack trace. When the shape data already
        /// has an owner, that owner's id and type are added to the message.
        /// </summary>
        private static void LogSwitchlegShapeDataAssignmentError(GraphicalDomainObject<SwitchLegGroup, IShapeData> graphicalSWLGroupObject, IShapeData shapeDataToBeAssigned)
        {
            if (shapeDataToBeAssigned.OwnerGraphicalObject != null)
            {
                var previousGraphicalobjTemp = shapeDataToBeAssigned.OwnerGraphicalObject as GraphicalDomainObjectBase;

                Log.LogInformation(
                                   "Graphical Switchleg group got wrong assignment of Shape data\r\n" +
                                   "GraphicalSwitchLegGroupID: {SwitchLegGroupId}\r\n" +
                                   "GraphicalSwitchlegGroupParentID: {ParentId}\r\n" +
                                   "Shape Data Type: {ShapeDataType}\r\n" +
                                   "Previous Graphical Object ID: {PreviousObjectId}\r\n" +
                                   "Previous Graphical Object Type: {PreviousObjectType}\r\n" +
                                   "Call Stack: {CallStack}",
                                       graphicalSWLGroupObject.Id,
                                       graphicalSWLGroupObject.BelridorParent.Id,
                                       shapeDataToBeAssigned.GetType(),
                                       previousGraphicalobjTemp.Id,
                                       previousGraphicalobjTemp.GetType(),
                                       Environment.StackTrace);
                return;
            }

            Log.LogInformation(
                                   "Graphical Switchleg group got wrong assignment of Shape data\r\n" +
                                   "GraphicalSwitchLegGroupID: {SwitchLegGroupId}\r\n" +
                                   "GraphicalSwitchlegGroupParentID: {ParentId}\r\n" +
                                   "Shape Data Type: {ShapeDataType}\r\n" +
                                   "Call Stack: {CallStack}",
                                       graphicalSWLGroupObject.Id,
                                       graphicalSWLGroupObject.BelridorParent.Id,
                                       shapeDataToBeAssigned.GetType(),
                                       Environment.StackTrace);
        }
        #endregion

        #region Setting Properties

        /// <summary>
        /// Set property of this object.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <param name="propertyValue">Value of property.</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before any case, so a business rule can stop any property change
            // before state is touched.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                case "DrawingData":
                    // As in Create, a wrong shape type is only logged and then assigned anyway.
                    if (!(propertyValue is SinglePointData))
                    {
                        LogSwitchlegShapeDataAssignmentError(this, (IShapeData)propertyValue);
                    }
                    oldValue = DrawingData;
                    var newDrawingData = (IShapeData)propertyValue;
                    // True when the old data is null or differs. With old null, oldValue?.Equals
                    // gives null, ! keeps it null, and ?? turns it into true.
                    if (!oldValue?.Equals(newDrawingData) ?? true)
                    {
                        SetDrawingDataField(newDrawingData);
                        // Runs after the field is set, because the new data's
                        // IsConnectionRepresentative decides how siblings are flagged.
                        UpdateDefaultBehaviourForGraphicalObjectsOfParentSwitchLegGroup();
                        RaisePropertyChangeAndMarkDirty("DrawingData");
                    }
                    break;

                case "IsSetAsEmergency":
                    oldValue = IsSetAsEmergency;
                    // oldValue is a boxed bool, so Equals compares values. An unchanged value
                    // returns early and skips notification and the ELCD updates.
                    if (oldValue.Equals(propertyValue))
                    {
                        return oldValue;
                    }
                    isSetAsEmergency = (bool)propertyValue;
                    RaisePropertyChangeAndMarkDirty("IsSetAsEmergency");
                    // Only legs that allow mixed emergency fixtures are refreshed. The second
                    // argument is true only for a non-EcoSystem load on a graphic that is the
                    // connection representative, and DrawingData is assumed to be SinglePointData.
                    AssociatedDomainObject.GetAssociatedSwitchLegs().ForEach(swl =>
                    {
                        if (swl.CanHaveMixedEmergencyFixtures && DrawingData != null)
                        {
                            swl.UpdateELCDInfo();
                            swl.UpdateDefaultGraphicalObjectELCD(null, !swl.LoadType.IsEcoSystem() && ((SinglePointData)DrawingData).IsConnectionRepresentative);
                        }
                    });
                    break;
                default:
                    // Every other property name goes to the base implementation.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Initializes the object from database
        /// </summary>
        /// <param name="reader">Reader to fetch the data from</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled, so loading raises no property
            // changes; they are turned back on at the end of the method.
            SuppressEvent = true;
            base.InitializeFromDatabase(reader);
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // A null IsEmergency column reads as false.
            isSetAsEmergency = reader.GetNullableBool("IsEmergency") != null && reader.GetBool("IsEmergency");
            // The parent sheet and the switch-leg group are lazy references resolved through
            // GraphicalSheet.Fetch and SwitchLegGroup.Fetch. The group reference also hooks this
            // object's property-change handler.
            SetParent(new ReferenceLazyLoad<uint, ObjectType,
                DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            associatedDomainObject = new ReferenceLazyLoad<uint, ObjectType, SwitchLegGroup>(
                            reader.GetNotNullUInt32("AssociatedDomainObjectId"),
                            SwitchLegGroup.Fetch,
                            HookAssociatedDomainObjectPropertyChange);
            isDefaultGraphicalObject = reader.GetBool("IsDefault");
            // Must come after associatedDomainObject is set, because the shape provider needs the
            // group and its fixture group name; this call resolves the lazy group.
            UpdateDrawingDataOnFetching();
            MarkOld();
            // Still needed as an un-saved object might need to return non-empty
            // unsaved relationships before calling Save. When saving, the object
            // is then retrieved from the cache with it's unsaved relationships.
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }

        /// <summary>
        /// Write the current properties of the object to the database
        /// </summary>
        /// <param name="writer">Writer used to write the values</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Base columns are always written; the template and emergency columns only for objects
            // that are not deleted.
            base.WriteProperties(writer);
            if (!IsDeleted)
            {
                // Template ids are recomputed from the parent right before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("IsEmergency", IsSetAsEmergency);
            }
        }

        #endregion

        #region IGraphicalDomainObject<SwitchLegGroup, IShapeData> Members

        /// <summary>
        /// Check if shapedata is supported or not
        /// </summary>
        /// <param name="shapeData">The shape data</param>
        /// <returns>True if supported, false otherwise</returns>
        public override bool SupportsDrawingData(IShapeData shapeData)
        {
            if (shapeData is SinglePointData)
            {
                return true;
            }
            return false;
        }
        private void UpdateDrawingDataOnFetching()
        {
            //Data received might not have been processed since it can have invalid values
            GraphicalSwitchLegShapeDataProvider shapeDataProvider = new GraphicalSwitchLegShapeDataProvider(AssociatedDomainObject, AssociatedFixtureGroupName);
            // Stored drawing data is converted to SinglePointData by the provider before it is
            // applied.
            UpdateDrawingDataOnFetching(shapeDataProvider.UpdateDrawingDataToSinglePointData(DrawingData));
        }
        /// <summary>
        /// Replaces the current drawing data with the provider's default through the DrawingData
        /// property.
        /// </summary>
        public override void ResetGraphicalData()
        {
            GraphicalSwitchLegShapeDataProvider shapeDataProvider = new GraphicalSwitchLegShapeDataProvider(AssociatedDomainObject,AssociatedFixtureGroupName);
            DrawingData = shapeDataProvider.GetDefaultShapeData();
        }
        protected override void AssociatedDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new, non-null fixture group changes the displayed name, so bindings on
            // AssociatedFixtureGroupName are notified as well; the base handler still runs
            // afterwards.
            if (e.PropertyName == "AssociatedFixtureGroup" && AssociatedFixtureGroup != null)
            {
                OnPropertyChanged("AssociatedFixtureGroupName");
            }
            base.AssociatedDomainObject_PropertyChanged(sender, e);
        }
        /// <summary>
        /// Copy-phase clone. The associated group must already have been cloned and put into the
        /// clipboard cache, because it is read from there by key.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ProjectDomainObjectBase associatedDo = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject];
            // The parent must be a GraphicalSheet. The new graphic gets its own copy of the
            // drawing data.
            GraphicalDomainObjectBase clonedGraphicalDomainObject = (parent as GraphicalSheet).AddNewGraphicalObject(GraphicalItemType.SwitchLegGroup, associatedDo.Name, associatedDo, DrawingData.Clone());

            // When the source is the default, every graphic reached from the clone's group except
            // the clone loses its default flag. The connection-representative check below may
            // then make the clone the default again.
            if (IsDefaultGraphicalObject)
            {
                ((GraphicalSwitchLegGroup)clonedGraphicalDomainObject).GetAssociatedGraphicalSwitchLegGroups().
                   Where(gdo => gdo != clonedGraphicalDomainObject).ForEach((gswgp) => { gswgp.IsDefaultGraphicalObject = false; });
            }
            else
            {
                clonedGraphicalDomainObject.IsDefaultGraphicalObject = false;
            }

            // A source that is the connection representative makes its clone the default graphic
            // of the cloned group.
            if (DrawingData is SinglePointData && ((SinglePointData)DrawingData).IsConnectionRepresentative)
            {
                ((GraphicalSwitchLegGroup)clonedGraphicalDomainObject).SetSwitchLegGroupAsDefault();
            }

            ((GraphicalSwitchLegGroup)clonedGraphicalDomainObject).IsSetAsEmergency = IsSetAsEmergency;

            // Maps source to clone so that later lookups during paste find this graphic's copy.
            ClipboardContext.Instance.Cache.Add(this, clonedGraphicalDomainObject);
            return clonedGraphicalDomainObject;
        }

        /// <summary>
        /// Paste-phase clone. It reuses the group already cloned into the clipboard cache, and only
        /// otherwise pastes the group into associatedDoParent.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent, IShapeData drawingData, DomainObjectBase associatedDoParent)
        {
            ProjectDomainObjectBase associatedDo = ClipboardContext.Instance.Cache.ContainsKey(AssociatedDomainObject) ? 
                                                    (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject] : (ProjectDomainObjectBase)AssociatedDomainObject.PasteIn(associatedDoParent);

            DomainObjectBase clonedGraphicalDO = ConfigureClonedObject(parent, drawingData, associatedDo);
            if (clonedGraphicalDO is not null)
            {
                ((GraphicalSwitchLegGroup)clonedGraphicalDO).IsSetAsEmergency = IsSetAsEmergency;
            }
            // Records how the source zones map to the pasted ones, so that later legs and groups
            // in the same paste reuse those zones.
            AddClonedZonesToCache((SwitchLegGroup)associatedDo);

            ((GraphicalSwitchLegGroup)clonedGraphicalDO)?.AssociatedDomainObject.GetAssociatedSwitchLegs().ForEach((swl) => { swl.ResetEmergencyModeType(); });
            return clonedGraphicalDO;
        }

        protected override void ConfigureClonedGraphicalObject(ProjectDomainObjectBase clonedDomainObject, IShapeData drawingData)
        {
            // Zoning is settled before the cloned group's graphic is configured with the paste
            // drawing data.
            SwitchLegGroup clonedSwitchLegGroup = (SwitchLegGroup)clonedDomainObject;
            AssignZoneOnClonedSwitchLegGroup(AssociatedDomainObject, clonedSwitchLegGroup);
            clonedSwitchLegGroup.GetAssignedGraphicalObject().ConfigureGraphicalObjectOnPaste(drawingData);
        }

        protected override GraphicalDomainObjectBase MoveGraphicalObjectIfRequired(DomainObjectBase parent, ProjectDomainObjectBase clonedAssiciatedDO)
        {
            // Uses the first graphic assigned to the cloned group. Only when it sits on a
            // different floor than the target sheet is it moved and the floor count shifted by
            // one.
            GraphicalSwitchLegGroup clonedGSwgp = clonedAssiciatedDO.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault() as GraphicalSwitchLegGroup;
            GraphicalSheet oldSheetDefaultParentFloor = clonedGSwgp.DefaultParentFloor;
            GraphicalSheet parentGraphicalSheet = (GraphicalSheet)parent;

            if (oldSheetDefaultParentFloor != parentGraphicalSheet)
            {
                parentGraphicalSheet.MoveGraphicalitem(clonedGSwgp);
                UpdateCountOnMove(clonedGSwgp.AssociatedDomainObject, oldSheetDefaultParentFloor, parentGraphicalSheet);
            }
            return clonedGSwgp;
        }

        /// <summary>
        /// With AutoZoneFixtures absent or true, the area zones the loads itself. Otherwise the
        /// source grouping is rebuilt: source legs A and B share zone Z, pasted A finds no pasted
        /// sibling and gets new zone N, and pasted B then finds pasted A in the same area with zone
        /// N and joins N.
        /// </summary>
        private void AssignZoneOnClonedSwitchLegGroup(SwitchLegGroup sourceSwitchlegGroup, SwitchLegGroup clonedSwitchLegGroup)
        {
            Area parentArea = (Area)clonedSwitchLegGroup.GetAncestorObject(ObjectType.Area);
            if (!ClipboardContext.Instance.Options.ContainsKey(PasteSpecialStampOptionType.AutoZoneFixtures) || (bool)ClipboardContext.Instance.Options[PasteSpecialStampOptionType.AutoZoneFixtures])
            {
                parentArea.ZoneLoadsWithSameFixtureInternal(clonedSwitchLegGroup);
            }
            else
            {
                foreach (SwitchLeg copiedSwichLeg in sourceSwitchlegGroup.GetAssociatedSwitchLegs())
                {
                    // Every source leg must already have a pasted counterpart in the clipboard
                    // cache.
                    SwitchLeg pastedSwitchLeg = (SwitchLeg)ClipboardContext.Instance.Cache[copiedSwichLeg];

                    // Legs whose load type does not support zoning keep whatever zone they have.
                    if (pastedSwitchLeg.LoadType.DoesLoadTypeSupportZoning())
                    {
                        Zone sourceZone = copiedSwichLeg.AssociatedZone;
                        Zone targetZone = null;
                        if (sourceZone != null)
                        {
                            // Among legs of the source zone that were already pasted, take the
                            // first one placed in this area that has a zone.
                            SwitchLeg pastedSwitchLegZone = sourceZone.GetAssignedSwitchLegs()
                                    .Where(swl => ClipboardContext.Instance.Cache.ContainsKey(swl))
                                    .Select(swl => (SwitchLeg)ClipboardContext.Instance.Cache[swl])
                                    .Where(swl => swl.BelridorParent.Equals(parentArea) && swl.AssociatedZone != null).FirstOrDefault();

                            if (pastedSwitchLegZone != null)
                            {
                                targetZone = pastedSwitchLegZone.AssociatedZone;
                            }
                        }
                        // A new zone is created when the source leg had no zone or no sibling has
                        // been pasted here yet. So each unzoned source leg gets a zone of its own.
                        if (targetZone == null)
                        {
                            targetZone = parentArea.AddNewZone();
                        }

                        // Skips reassignment when the leg is already in the target zone.
                        if (targetZone != pastedSwitchLeg.AssociatedZone)
                        {
                            targetZone.AssignItemInternal(pastedSwitchLeg);
                        }
                    }
                }
            }
        }

        internal override void ConfigureGraphicalObjectOnPaste(IShapeData drawingData)
        {
            // The default flag is read before the base call can change it.
            bool oldDefaultGraphicalObj = IsDefaultGraphicalObject;
            // For drawing data that is not SinglePointData, the old default flag stands in for the
            // representative flag.
            bool connectionRepresentative = drawingData is SinglePointData ? ((SinglePointData)drawingData).IsConnectionRepresentative : oldDefaultGraphicalObj;
            base.ConfigureGraphicalObjectOnPaste(drawingData);

            // The default is re-asserted only when the object was the default and the new drawing
            // data is still the connection representative.
            if (oldDefaultGraphicalObj && connectionRepresentative)
            {
                SetSwitchLegGroupAsDefault();
            }
        }

        public override IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
        {
            // The fixture group is the template. The list holds null when the group has no fixture
            // group.
            List<ProjectDomainObjectBase> swlg = new List<ProjectDomainObjectBase>();
            swlg.Add(AssociatedFixtureGroup);
            return swlg;
        }

        /// <summary>
        /// Updates the count of switchleggroup on floor , when the switch leg group is dragged from one floor to another floor
        /// </summary>
        protected override void UpdateCountOnMove(SwitchLegGroup movedObject, GraphicalSheet oldSheet, GraphicalSheet parentSheet)
        {
            // Shifts one unit from the old floor's count to the new one. A null sheet passes a
            // null id.
            movedObject.AssociatedFixtureGroup.SwitchLegGroupCountOnFloors.
                           Move(oldSheet?.Id,
                           parentSheet?.Id, 1);
        }

        internal override void DeleteGraphicalObjectAndAssociatedDomainObjectInternal()
        {
            SwitchLegGroup associatedSwitchLegGroup = AssociatedDomainObject;
            // ToList takes the assignments before the group is deleted, so the quantity update
            // works on the set that existed before deletion.
            List<FixtureAssignment> fixtureAssignments = associatedSwitchLegGroup.GetAssociatedFixtureAssignments().ToList();
            associatedSwitchLegGroup.Delete();
            UpdateFixtureQuantumForAssociatedFixture(fixtureAssignments);
        }

        protected override void DeleteInternal()
        {
            // Deleting the graphic also deletes the domain group and lowers fixture counts only
            // when the parent list is deleting everything; otherwise only the graphic goes.
            // ParentList is assumed to be a GraphicalDomainObjectList.
            if (ParentList != null && (ParentList as GraphicalDomainObjectList).IsDeletingAll)
            {
                SwitchLegGroup associatedSwitchLegGroup = AssociatedDomainObject;
                List<FixtureAssignment> fixtureAssignments = associatedSwitchLegGroup.GetAssociatedFixtureAssignments().ToList();
                // In this path the graphic is removed before its domain group.
                base.DeleteInternal();
                associatedSwitchLegGroup.Delete();
                UpdateFixtureQuantumForAssociatedFixture(fixtureAssignments);
            }
            else
            {
                base.DeleteInternal();
            }
        }

        /// <summary>
        /// Each remaining assignment loses one fixture. For example, 3 fixtures become 2, while an
        /// assignment holding 1, or a smart-load fixture, is deleted outright. Assignments already
        /// deleted are skipped.
        /// </summary>
        private void UpdateFixtureQuantumForAssociatedFixture(IEnumerable<FixtureAssignment> fixtureAssignments)
        {
            foreach (FixtureAssignment fAssignment in fixtureAssignments)
            {
                if (!fAssignment.IsDeleted)
                {
                    if (fAssignment.NumberOfFixtures == 1 || fAssignment.AssignedFixture.IsSmartLoadFixture)
                    {
                        fAssignment.Delete();
                    }
                    else
                    {
                        fAssignment.SetProperty("NumberOfFixtures", fAssignment.NumberOfFixtures - 1);
                    }
                }
            }
        }

        public override bool SupportsMultipleGraphicalObjects()
        {
            // Several graphics are allowed only if some assignment's fixture is neither smart-load
            // nor stairwell.
            return AssociatedDomainObject.GetAssociatedFixtureAssignments().Any(fa => (fa != null && (!fa.AssignedFixture.IsSmartLoadFixture && !fa.AssignedFixture.IsStairwellFixture)));
        }

        protected override bool SupportReferenceNote()
        {
            // Reference notes appear only on the group's default graphic, and then only where the
            // base rules also allow them.
            GraphicalDomainObjectBase associatedDefaultGraphicalObject = AssociatedDomainObject.GetDefaultGraphicalObject();
            if (associatedDefaultGraphicalObject == null || !associatedDefaultGraphicalObject.Equals(this))
            {
                return false;
            }
            return base.SupportReferenceNote();
        }

        protected override void SetAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject)
        {
            var oldAssociateDomainObj = AssociatedDomainObject;
            base.SetAssociatedDomainObject(newAssociatedDomainObject);

            // Link colors of the previous group's switch legs are refreshed after this graphic has
            // been detached from it.
            if (oldAssociateDomainObj != null)
            {
                UpdateLinkColorAssociation(oldAssociateDomainObj);
            }

            if (newAssociatedDomainObject != null)
            {
                UpdateLinkColorAssociation((SwitchLegGroup)newAssociatedDomainObject);
                // A newly attached group also gets its representative flags recomputed across its
                // graphics.
                UpdateDefaultBehaviourForGraphicalObjectsOfParentSwitchLegGroup();
            }
        }

        private void UpdateLinkColorAssociation(SwitchLegGroup switchLegGroup)
        {
            foreach (SwitchLeg switchleg in switchLegGroup.GetAssociatedSwitchLegs())
            {
                // Legs without a ballast link have no link color to update.
                if (switchleg.AssociatedBallastLink != null)
                {
                    switchleg.AssociatedBallastLink.UpdateGraphicalLinkColorAssociation(switchleg);
                }
            }
        }

        internal override void MoveAssociatedGraphicalObjects()
        {
            // Each distinct auto-associated controller whose default graphic is on another floor
            // is moved to this object's floor; null controllers are skipped.
            AssociatedDomainObject.GetAssociatedFixtureAssignments().Select(fa => fa.AutoAssociatedController as ProjectDomainObjectBase).Distinct().ForEach((device) =>
            {
                if (device != null && device.DefaultAssignedGraphicalObject != null && DefaultParentFloor != device.DefaultAssignedGraphicalObject.DefaultParentFloor)
                {
                    DefaultParentFloor.MoveChildInternal(device.DefaultAssignedGraphicalObject);
                }
            });
        }

        /// <summary>
        /// Move multiple graphical objects to floor / area when it is connected
        /// </summary>
        /// <param name="allGraphicalObjectToMove">List of graphical object need to be moved</param>
        public void MoveAssociatedSwitchLegGroups(Area area, IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectToMove)
        {
            // The area is the target of the move, and the command runs against the current floor.
            MoveGraphicalShapesCommandParameter parameters = new MoveGraphicalShapesCommandParameter();
            parameters.AddGraphicalObjectsToMove(
                                        new GraphicalDomainObjectParameter(area),
                                        allGraphicalObjectToMove.Select(g => new GraphicalDomainObjectParameter(g)).ToList());
            ((ICommand)new MoveGraphicalShapesCommand(DefaultParentFloor, parameters)).Execute();
        }

        /// <summary>
        /// Move switch leg group when it is not associated with any floor / area
        /// </summary>
        /// <param name="area">Area</param>
        public void MoveSwitchLegInArea(Area area)
        {
            ((ICommand)new MoveGraphicalShapeCommand(area, AssociatedDomainObject, this)).Execute();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Maps each source zone to the zone of the pasted counterpart of a source leg in that
        /// zone, found through the clipboard cache. It skips null source zones and keeps the first
        /// mapping for a zone.
        /// </summary>
        private void AddClonedZonesToCache(SwitchLegGroup clonedAssiciatedDO)
        {
            foreach (SwitchLeg copiedSwitchLeg in AssociatedDomainObject.GetAssociatedSwitchLegs())
            {
                Zone copiedSwitchLegZone = copiedSwitchLeg.AssociatedZone;

                if (copiedSwitchLegZone != null &&
                    ClipboardContext.Instance.Cache.ContainsKey(copiedSwitchLeg) &&
                    !ClipboardContext.Instance.Cache.ContainsKey(copiedSwitchLegZone))
                {
                    Zone pastedSwitchLegZone = ((SwitchLeg)ClipboardContext.Instance.Cache[copiedSwitchLeg]).AssociatedZone;
                    ClipboardContext.Instance.Cache.Add(copiedSwitchLegZone, pastedSwitchLegZone);
                }
            }
        }

        /// <summary>
        /// Gets the default shapedata
        /// </summary>
        /// <param name="switchLegGroup">The associated switchleg group</param>
        /// <returns>The default shape data</returns>
        private IShapeData GetDefaultShapeData(SwitchLegGroup switchLegGroup)
        {
            // Requires the group to have a fixture group.
            GraphicalSwitchLegShapeDataProvider shapeDataProvider =
                new GraphicalSwitchLegShapeDataProvider(switchLegGroup, switchLegGroup.AssociatedFixtureGroup.Name);
            return shapeDataProvider.GetDefaultShapeData();
        }

        /// <summary>
        /// Returns the interfaces on the switchleg
        /// </summary>
        /// <returns>interface object on the switchleg</returns>
        public ModelInfo GetInterfaceOnSwitchLeg(SwitchLeg switchleg)
        {
            // A null leg, or an interface whose type is contained in a panel, gives null.
            ModelInfo info = null;
            if (switchleg != null)
            {
                info = switchleg.GetInterfaceSolution();
                if (IsGraphicalShapeNotSupportedByInterface(info))
                {
                    info = null;
                }
            }
            return info;
        }

        private bool IsGraphicalShapeNotSupportedByInterface(ModelInfo interfaceOnFixtureAssignment)
        {
            // True only when the info and its LoadInterfaceInfo both exist and the interface type
            // is contained in a panel.
            return interfaceOnFixtureAssignment != null && interfaceOnFixtureAssignment.LoadInterfaceInfo != null
                            && interfaceOnFixtureAssignment.LoadInterfaceInfo.InterfaceType.IsContainedInPanel();
        }

        private void UpdateDefaultBehaviourForGraphicalObjectsOfParentSwitchLegGroup()
        {
            // Stops while any group graphic is still missing, since the flags below need every one
            // of them.
            if (GetAssociatedGraphicalSwitchLegGroups().Any(gSwlg => gSwlg == null))
            {
                return;
            }
            // Looks for another graphic that is already the connection representative; every
            // sibling's DrawingData is assumed to be SinglePointData.
            GraphicalSwitchLegGroup defaultGDO = GetAssociatedGraphicalSwitchLegGroups().FirstOrDefault(gSwlg => !gSwlg.Equals(this) && ((SinglePointData)gSwlg.DrawingData).IsConnectionRepresentative);
            bool isCRExist = defaultGDO != null;

            if (DrawingData is SinglePointData)
            {
                // With siblings A (this), B and C, where B is the representative, A and C get
                // false and B is left untouched. With no representative elsewhere, A, B and C all
                // get true.
                GetAssociatedGraphicalSwitchLegGroups().Where(gdo => gdo != defaultGDO).ForEach(
                    (gswlgp) => { Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)gswlgp.DrawingData, !isCRExist); });
            }
        }

        public ReadOnlyCollection<GraphicalLinkColorAssociation> GetAssociatedGraphicalLinkColorAssociations()
        {
            // Each color association appears once, and only for legs that have both a ballast link
            // and an association.
            return (from switchLeg in AssociatedDomainObject.GetAssociatedSwitchLegs()
                    where switchLeg.AssociatedBallastLink != null && switchLeg.AssociatedGraphicalLinkColorAssociation != null
                    select switchLeg.AssociatedGraphicalLinkColorAssociation).Distinct().ToList().AsReadOnly();
        }

        public IEnumerable<GraphicalSwitchLegGroup> GetAssociatedGraphicalSwitchLegGroups()
        {
            // One graphic per associated group; entries are null where a group has no assigned
            // graphic.
            return AssociatedDomainObject.GetAssociatedSwitchLegGroups().Select(swl => (GraphicalSwitchLegGroup)swl.GetAssignedGraphicalObject());
        }

        /// <summary>
        /// Returns false and changes nothing when this is already the default. Otherwise this
        /// becomes the group's default, every other graphic loses the default flag, the old default
        /// loses and this gains the representative flag, and each graphic is refreshed.
        /// </summary>
        public bool SetSwitchLegGroupAsDefault()
        {
            bool updated = false;
            IEnumerable<GraphicalSwitchLegGroup> gswlgs = AssociatedDomainObject.GetAssociatedSwitchLegGroups().Select(swlg => (GraphicalSwitchLegGroup)swlg.GetAssignedGraphicalObject());
            GraphicalSwitchLegGroup oldGswlg = gswlgs.FirstOrDefault(gSWLG => gSWLG.IsDefaultGraphicalObject);
            // A null old default counts as not equal, so the change goes ahead.
            if (!Equals(oldGswlg))
            {
                AssociatedDomainObject.DefaultAssignedGraphicalObject = this;
                GetAssociatedGraphicalSwitchLegGroups().Where(gdo => gdo != this).ForEach(
                            (gswgp) => { gswgp.IsDefaultGraphicalObject = false; });
                if (oldGswlg != null)
                {
                    Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)oldGswlg.DrawingData, false);
                }
                Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)DrawingData, true);
                // gswlgs is enumerated again here, after the flags have changed.
                foreach (GraphicalSwitchLegGroup gswlg in gswlgs)
                {
                    gswlg.UpdateDefaultSwitchLegGroupData();
                }
                if (oldGswlg != null)
                {
                    oldGswlg.UpdateDefaultSwitchLegGroupData();
                }
                updated = true;
            }

            return updated;
        }

        //make given graphical SWLG as default by taking pointers from this graphical object and passing it to another graphicalobject of type swlg
        public void SetSwitchLegGroupAsDefault(GraphicalSwitchLegGroup targetGraphicalSwitchLegGroup)
        {
            AssociatedDomainObject.DefaultAssignedGraphicalObject = targetGraphicalSwitchLegGroup;

            Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)targetGraphicalSwitchLegGroup.DrawingData, true);
            Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)DrawingData, false);
        }

        public bool UpdateDefaultGraphicalObject()
        {
            bool updated = false;
            // A default is assigned only when the group has none yet.
            if (AssociatedDomainObject.DefaultAssignedGraphicalObject == null)
            {
                updated = SetSwitchLegGroupAsDefault();
            }
            return updated;
        }

        public override void RecreateConnections()
        {
            // Does nothing for a group with no fixture assignments. Only the first assignment's
            // controller is refreshed, cross-sheet references before connections.
            if (AssociatedDomainObject.GetAssociatedFixtureAssignments().Any())
            {
                base.RecreateConnections();

                ProjectDomainObjectBase autoAssociatedController = AssociatedDomainObject.GetAssociatedFixtureAssignments()
                    .First().AutoAssociatedController as ProjectDomainObjectBase;

                if (autoAssociatedController != null && autoAssociatedController.DefaultAssignedGraphicalObject != null)
                {
                    GraphicalDomainObjectBase graphicalController = autoAssociatedController.DefaultAssignedGraphicalObject;
                    graphicalController.UpdateAllCrossSheetReferences();
                    graphicalController.RecreateConnections();
                }
            }
        }

        internal void UpdateDefaultSwitchLegGroupData()
        {
            // Order: graphical data, then connections, then this object's cross-floor reference
            // note.
            UpdateGraphicalData(true);
            RecreateConnections();
            DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(new List<GraphicalDomainObjectBase> { this });
        }

        /// <summary>
        /// A non-emergency graphic always ends up false, and an existing ELCD default keeps true.
        /// Otherwise, for each leg with ELCD info, the candidates are the graphics of every
        /// EcoSystem leg on its ballast link when the leg has an EcoSystem fixture and a link, or
        /// else the leg's own graphics.
        /// </summary>
        public void UpdateDefaultSWLGForELCD(bool isNotificationRequired = false)
        {
            var newValue = false;
            if (IsSetAsEmergency)
            {
                newValue = IsDefaultSWLGForELCD;
                if (!IsDefaultSWLGForELCD)
                {
                    AssociatedDomainObject.GetAssociatedSwitchLegs().ForEach(switchLeg =>
                    {
                        if (switchLeg.ELCDModelInfo != null)
                        {
                            IEnumerable<GraphicalDomainObjectBase> allGraphicalObjects = switchLeg.AssignedFixture.Any(fix => fix.LoadType.IsEcoSystem())
                                    && switchLeg.AssociatedBallastLink != null ? switchLeg.AssociatedBallastLink
                                    .GetAssignedSwitchLegsOnLink().Where(swl => swl.LoadType.IsEcoSystem())
                                    .SelectMany(swl => swl.GetAssignedGraphicalObjects()) : switchLeg.GetAssignedGraphicalObjects();
                            // If no candidate is already the ELCD default, this becomes it when
                            // there is no representative, the representative is not emergency, or
                            // the representative is this. Each qualifying leg overwrites newValue,
                            // so the last one decides.
                            if (!allGraphicalObjects.Any(gdo => gdo.IsDefaultGraphicalObjectForELCD()))
                            {
                                var defaultGraphicalObject = allGraphicalObjects.FirstOrDefault(gdo => ((SinglePointData)((IGraphicalDomainObject)gdo).GetDrawingData()).IsConnectionRepresentative);
                                newValue = defaultGraphicalObject == null || !defaultGraphicalObject.IsSetAsEmergengy() || defaultGraphicalObject == this;
                            }
                        }
                    });
                }
            }
            // Graphical data is refreshed when the value changes, or when a caller asks for
            // notification anyway.
            if (IsDefaultSWLGForELCD != newValue)
            {
                IsDefaultSWLGForELCD = newValue;
                UpdateGraphicalData(true);
            }
            else if (isNotificationRequired)
            {
                UpdateGraphicalData(true);
            }
        }
        #endregion
        #region Custom Logging
        /// <summary>
        /// Shared logger used by the static shape-data error logging.
        /// </summary>
        private static ILogger<GraphicalSwitchLegGroup> Log => BelridorLogging<GraphicalSwitchLegGroup>.Log;
        #endregion Custom Logging
    }
}
