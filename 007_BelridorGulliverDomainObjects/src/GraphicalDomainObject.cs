/*
 * Provides the generic base for a graphical item on a floor-plan sheet that stands for one project
 * domain object of type T and carries drawing data of type D. The associated object is held
 * through a lazy-load reference. Setting it rebuilds the cached ConnectionInfo and hooks the
 * object's PropertyChanged, so name changes mark this item dirty. Connection queries combine
 * direct connectables, non-link connection owners and link siblings, and their results decide
 * whether a cross-floor reference note is added, refreshed or deleted after connects, deletes and
 * moves. Rows are read back through a shape converter chosen per row and saved with the configured
 * converter, and cloning pastes the associated object first and then configures and moves its
 * default graphical item.
 */
namespace Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

/// <summary>Indicates an Association class between a Diagram and DomainObject
/// </summary>
/// <typeparam name="T">The Type of the AssociatedDomainObject</typeparam>
/// <typeparam name="D">Type of the DrawingData</typeparam>
public abstract class GraphicalDomainObject<T, D> : GraphicalDomainObjectBase, IGraphicalDomainObject
                                                        where T : ProjectDomainObjectBase
                                                        where D : IDrawingData
{
    /// <summary>
    /// Offset subtracted from both coordinates of the shape's left-top point to place the
    /// cross-sheet reference note up and to the left of it; GetReferenceTextShapeData shows a
    /// worked value.
    /// </summary>
    private const Double ReferenceTextMargin = 25d;

    /// <summary>
    /// Optional per-floor settings. When present they write their own columns in WriteProperties;
    /// otherwise FloorHeight is written as null.
    /// </summary>
    protected FloorSetting floorSetting;

    /// <summary>
    /// Cached connection view of the associated domain object. The ConnectionInfo property builds
    /// it lazily, and the AssociatedDomainObject setter replaces it.
    /// </summary>
    private ConnectionInfo connectionInfo;

    protected GraphicalDomainObject()
    {
    }

    protected GraphicalDomainObject(GraphicalItemType graphicalItemType)
        : base(graphicalItemType)
    {
    }

    protected GraphicalDomainObject(ObjectType objectType, GraphicalItemType graphicalItemType)
        : base(objectType, graphicalItemType)
    {
    }

    protected GraphicalDomainObject(GraphicalItemType graphicalItemType, String name, ProjectDomainObjectBase belridorParent)
        : this(graphicalItemType, name, null, belridorParent)
    {
    }

    protected GraphicalDomainObject(GraphicalItemType graphicalItemType, String name, IDrawingData drawingData, ProjectDomainObjectBase belridorParent)
        : base(graphicalItemType, name, belridorParent)
    {
        // Goes through SetDrawingDataField so the shape's OwnerGraphicalObject points back at this
        // object; a null drawingData leaves the field null.
        this.SetDrawingDataField(drawingData);
    }

    protected GraphicalDomainObject(ObjectType objectType, GraphicalItemType graphicalItemType, String name, ProjectDomainObjectBase belridorParent)
                : base(objectType, graphicalItemType, name, belridorParent)
    {
    }

    /// <summary>Constructs a Graphical Object that has no Drawing Data.
    /// </summary>
    /// <param name="graphicalItemType">The type of Graphical Object</param>
    /// <param name="associatedDomainObject">The Domain Object that is associated with the graphical object.
    /// For example, a Area Tlink is associated with a Area TLinkNode</param>
    /// <param name="name">The name of the graphical object</param>
    /// <param name="belridorParent">The parent of the Graphical Object</param>
    protected GraphicalDomainObject(GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject,   String name, ProjectDomainObjectBase belridorParent) : base(graphicalItemType, name, belridorParent)
    {
        // Registers this object with the associated domain object through AssignGraphicalObject;
        // the constructors without an associatedDomainObject parameter register nothing.
        associatedDomainObject.AssignGraphicalObject(this);
    }

    /// <summary>Constructs a Graphical Object with Drawing Data.
    /// </summary>
    /// <param name="graphicalItemType">The type of Graphical Object</param>
    /// <param name="associatedDomainObject">The Domain Object that is associated with the graphical object.
    /// For example, a Area Tlink is associated with a Area TLinkNode</param>
    /// <param name="name">The name of the graphical object</param>
    /// <param name="drawingData">The drawing data of the Graphical Object</param>
    /// <param name="belridorParent">The parent of the Graphical Object</param>
    protected GraphicalDomainObject(GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject, String name, IDrawingData drawingData, ProjectDomainObjectBase belridorParent) : base(graphicalItemType, name, belridorParent)
    {
        // The drawing data and its owner link are set before AssignGraphicalObject runs, so
        // whatever that call triggers already finds the shape in place.
        SetDrawingDataField(drawingData);
        associatedDomainObject.AssignGraphicalObject(this);
    }


    /// <summary>
    /// Reads return the cached field. Writes go through SetProperty, and the DrawingData case in
    /// SetPropertyInternal swaps the field and marks the object dirty only when the new value
    /// differs.
    /// </summary>
    public virtual D DrawingData
    {
        get => drawingData;
        internal set => SetProperty("DrawingData", value);
    }

    private D drawingData;

    // Reference to Associated Domain Object
    protected ReferenceLazyLoad<UInt32, ObjectType, T> associatedDomainObject;

    /// <summary>
    /// Returns null while no lazy-load reference exists; otherwise returns the reference's Value.
    /// </summary>
    public T AssociatedDomainObject
    {
        get
        {
            if (associatedDomainObject != null)
            {
                return associatedDomainObject.Value;
            }

            return null;
        }
        // Reuses an existing lazy-load reference instead of replacing it, then rebuilds
        // ConnectionInfo and rehooks change notifications so both follow the new object.
        private set
        {
            if (associatedDomainObject!=null)
            {
                associatedDomainObject.Value = value;
            }
            else
            {
                associatedDomainObject = new ReferenceLazyLoad<UInt32, ObjectType, T>(value);
            }
            // Without this, ConnectionInfo would keep answering for the previous associated
            // object, because its getter only creates an instance when the field is null.
            this.RecreateConnectionInfo();
            //Subscribe to ConnectionInfo property changed if existing association is been changed.
            HookAssociatedDomainObjectPropertyChange();
        }
    }

    /// <summary>
    /// Reads and writes pass through to the associated domain object. The setter trims surrounding
    /// whitespace, so "  Lobby " becomes "Lobby", while null or empty values are passed on
    /// unchanged.
    /// </summary>
    public override String Name
    {
        get
        {
            return AssociatedDomainObject.Name;
        }
        set => AssociatedDomainObject.Name = String.IsNullOrEmpty(value) ? value : value.Trim();
    }

    /// <summary>
    /// Sets the property internal.
    /// </summary>
    /// <param name="propertyName">name Of The Property</param>
    /// <param name="propertyValue">Value Of The Property</param>
    /// <returns></returns>
    public override Object SetPropertyInternal(String propertyName, Object propertyValue)
    {
        // Business rules see the proposed value before any field or associated object is touched.
        BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

        var returnValue = new Object();

        // Each handled case returns the value held before the change, so callers get the old value
        // back.
        switch (propertyName)
        {
            case "DrawingData":
                returnValue = DrawingData;
                var drawingData = (D)propertyValue;

                // The equality check keeps an unchanged shape from marking the object dirty; a
                // null current value always counts as a change.
                if(DrawingData==null || !DrawingData.Equals(drawingData))
                {
                    SetDrawingDataField(drawingData);
                    this.RaisePropertyChangeAndMarkDirty("DrawingData");
                }

                break;
            case "Name":
                returnValue = this.Name;
                var name = (string)propertyValue;
                // Name is forwarded to the associated object without marking this object dirty
                // here. If the associated object raises PropertyChanged for Name,
                // AssociatedDomainObject_PropertyChanged does the dirty marking.
                if(this.AssociatedDomainObject != null && this.Name != name)
                {

                    this.AssociatedDomainObject.Name = name;
                }
                break;

            default:
                // Every other property is left to the base class, which also supplies the returned
                // value.
                returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }

        return returnValue;
    }

    /// <summary>Initializes the object from data in the database.
    /// For example, the DG object is initialized from the DB.
    /// </summary>
    /// <param name="reader">An Reader to Read data from the database
    /// for example this would be a reader connected to the DG Table</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Restores only this object's own columns; the associated domain object and the parent are
        // not read here.
        id = reader.GetUInt32("GraphicalObjectId").Value;
        reader.GetNotNullUInt32("WhereUsedId");
        this.name = reader.GetNotNullString("Name");
        this.sortOrder = reader.GetInt32("SortOrder").Value;

        // The stored DrawingDataType selects the converter that turns the stored DrawingData
        // string back into a shape, so rows saved under different converter types can all be read.
        // The cast throws when the converter returns something that is not a D.
        D drawingData = (D)(object)ShapeDataParser.GetShapeDataConverter((ShapeDataConverterType)reader.GetUInt16("DrawingDataType").Value).ConvertToShape(reader.GetString("DrawingData"));
        this.SetDrawingDataField(drawingData);
    }

    ///<summary>Gets the Properties of the GraphicalObject to be written to the DB.
    /// Note that we do not write out the AssociatedDomainObject and the parent
    /// as they are written to their respective locations.
    /// For example, the multi-parent nature of the TLink does not allow the parent to be stored with the TLink.
    /// So the scheme is to write out the parents of the TLinks to the TLinkParentAssociation Table
    ///</summary>
    /// <param name="writer">An instance of the IQueryEnabledObject which this call is expected to write the properties in</param>
    internal override void WriteProperties(IWriter writer)
    {
        // The Id is written even for a deleted object; only the remaining columns are skipped.
        writer.Write("Id", this.Id);
        //Do Not write out an object that is Deleted. It indicates that
        //a user has attempted to create a new Object and then
        //decided not to create it in say through a Cancel operation.
        if(((BindableBase)(this)).IsDeleted == false)
        {
            writer.Write("WhereUsedId", this.GetWhereUsedId());
            writer.Write("ObjectType", (UInt16)this.ObjectType);
            writer.Write("GraphicalItemType", (UInt16)this.GraphicalItemType);
            writer.Write("ParentId", this.BelridorParent.Id);
            writer.Write("Name", this.Name);
            writer.Write("SortOrder", this.SortOrder);
            // Saves always use the converter type from the current configuration and store that
            // type next to the data, which is the value InitializeFromDatabase reads back to pick
            // its converter.
            writer.Write("DrawingData", ShapeDataParser.GetShapeDataConverter(GulliverConfiguration.Instance.ShapeDataConverterType).ConvertToData(DrawingData));
            writer.Write("DrawingDataType", (UInt16)GulliverConfiguration.Instance.ShapeDataConverterType);
            writer.Write("IsDefault", this.IsDefaultGraphicalObject);
            // The association is saved as an id plus an object type, so AssociatedDomainObject
            // must be set whenever a non-deleted object is written.
            writer.Write("AssociatedDomainObjectId", this.AssociatedDomainObject.Id);
            writer.Write("AssociatedDomainObjectType", (UInt16)this.AssociatedDomainObject.ObjectType);
            if (floorSetting != null)
            {
                floorSetting.WriteProperties(writer);
            }
            else
            {
                // With no floor setting, FloorHeight is still written, as null.
                writer.WriteDouble("FloorHeight", default(double?));
            }

        }
    }

    public override void CompileProcessorsToTransferTo()
    {
        Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
    }

    #region Delete

    /// <summary>
    /// Detaches from the associated object, deletes through the base class, and then lets every
    /// object that was connected re-evaluate its cross-sheet reference note.
    /// </summary>
    protected override void DeleteInternal()
    {
        if (AssociatedDomainObject != null)
        {
            //Unsubscribe the PropertyChange Event
            AssociatedDomainObject.PropertyChanged -= AssociatedDomainObject_PropertyChanged;
        }

        //get all the connected objects before deletion
        IEnumerable<GraphicalDomainObjectBase> connectedObjects = GetAllConnectedGraphicalObjects().Distinct();

        // The connected objects were collected before this call. GetAllConnectedGraphicalObjects
        // builds its collection at once, and Distinct only filters that fixed collection when the
        // loop enumerates it, so the list reflects the connections as they stood before deletion.
        base.DeleteInternal();

        //Remove any reference note if needed on connected graphical objects after deletion
        foreach (GraphicalDomainObjectBase connectedObject in connectedObjects)
        {
            // Each former neighbour deletes its reference note when no cross-sheet connection
            // remains for it, or refreshes the note otherwise.
            connectedObject.AddOrRemoveReferenceNote();
        }
    }
    /// <summary>
    /// Sets the field which contains the Drawing Data and sets its owner
    /// to point to the current instance. Note that  we do not really use
    /// Associations for Graphical Objects so dont need all the complexity
    /// of adjusting 
    /// the owner.
    /// </summary>
    /// <param name="iShapeData"></param>
    protected void SetDrawingDataField(IDrawingData iShapeData)
    {
        // A null argument clears the field; a non-null argument that is not a D throws
        // InvalidCastException.
        this.drawingData = (D)iShapeData;
        //If drawing data is set to null we do not trigger if block
        //to link the Owner graphical object
        if (drawingData != null)
        {
            // Gives the shape a back reference to the graphical object that owns it.
            drawingData.OwnerGraphicalObject = this;
        }
    }

    /// <summary>
    /// Used when fetched data replaces the shape. The field is always replaced, but the object is
    /// marked dirty only when both the old and the new shape exist and their runtime types differ.
    /// A same-type or null replacement changes the field silently.
    /// </summary>
    protected void UpdateDrawingDataOnFetching(IDrawingData iShapeData)
    {
        Boolean raiseDrawingDataChange = drawingData != null && iShapeData != null && !drawingData.GetType().Equals(iShapeData.GetType());
        SetDrawingDataField(iShapeData);
        if(raiseDrawingDataChange)
        {
            this.RaisePropertyChangeAndMarkDirty("DrawingData");
        }
    }

    /// <summary>
    /// Deletes the associated domain object first and then this graphical object. The public
    /// DeleteGraphicalObjectAndAssociatedDomainObject below runs a command object instead.
    /// </summary>
    internal override void DeleteGraphicalObjectAndAssociatedDomainObjectInternal()
    {
        this.AssociatedDomainObject.Delete();
        this.Delete();
    }
    #endregion

    /// <summary>
    /// Forwards two kinds of change from the associated object. A Name change marks this object
    /// dirty, because the name shown and saved here is the associated object's. An
    /// IsAssignmentWarningEnabled change is only re-raised, without marking this object dirty.
    /// </summary>
    protected virtual void AssociatedDomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if(e.PropertyName == "Name")
        {
            this.RaisePropertyChangeAndMarkDirty("Name");
        }
        else if(e.PropertyName == "IsAssignmentWarningEnabled")
        {
            OnPropertyChanged("IsAssignmentWarningEnabled");
        }
    }


    /// <summary>
    /// Keeps the cross-floor reference note in step with cross-sheet connections. A note is created
    /// when one is needed and none exists, an existing note is told its connections changed, and
    /// every such note is deleted once no cross-sheet connection remains or SupportReferenceNote
    /// returns false.
    /// </summary>
    internal override void AddOrRemoveReferenceNote()
    {
        var connectedSheets = this.GetCrossSheetConnectedObjects();
        //Need to add reference note only 
        // -- if it is connected to objects on other sheets.
        Boolean referenceTextShouldExist = connectedSheets.Count > 0 && SupportReferenceNote();

        //Check If there is an existing note that has the Cross sheet reference.
        var existingReferenceNote = ObservableGraphicalNotes.Where(note => note.GraphicalNoteType == GraphicalNoteType.CrossFloorReference).ToList();

        //Add Reference Text if needed, or Remove existing Reference Text.
        if(referenceTextShouldExist)
        {
            if(existingReferenceNote.Count == 0)
            {
                // The new note is positioned from the current shape through
                // GetReferenceTextShapeData; CreateReferenceText is then raised and this object
                // marked dirty.
                this.AddNewGraphicalNote(GetReferenceTextShapeData(), GraphicalNoteType.CrossFloorReference);
                this.RaisePropertyChangeAndMarkDirty("CreateReferenceText");
            }
            else
            {
                // When several cross-floor notes exist, only the first one receives the
                // Connections change.
                existingReferenceNote.First().RaisePropertyChangeAndMarkDirty("Connections");
                this.RaisePropertyChangeAndMarkDirty("ReferenceTextUpdated");
            }
        }
        else
        {
            //Remove Existing Reference Text if there are no cross sheet references any more.
            if (existingReferenceNote.Count > 0)
            {
                // Deletes every cross-floor note, not just one, so duplicates cannot survive.
                existingReferenceNote.ForEach(note => note.Delete());
            }
        }
    }
    /// <summary>
    /// A derived type can return false to have no reference note at all; AddOrRemoveReferenceNote
    /// then deletes any note that exists.
    /// </summary>
    protected virtual bool SupportReferenceNote()
    {
        return true;
    }
    #region Cross Sheet Utilities

    /// <summary>Return the list of all the Graphical Objects Connected to the current
    /// graphical object except the ones on the current sheet</summary>
    public override ReadOnlyCollection<GraphicalDomainObjectBase> GetCrossSheetConnectedGraphicalObjects()
    {
        // Large Lists and AddRange for performance
        List<GraphicalDomainObjectBase> domainObjects = new List<GraphicalDomainObjectBase>();
        // Uses the reference-creation variant of the link lookups and keeps only objects whose
        // default floor differs from this object's parent sheet.
        domainObjects.AddRange(
                this.GetAllConnectedGraphicalObjects(isCalledForReferenceCreation: true).Where(
                                                  graphicalObject => graphicalObject.DefaultParentFloor != this.BelridorParent));

        return domainObjects.AsReadOnly();
    }

    /// <summary>
    /// Collects domain objects on other floors from three sources: direct connectables that pass
    /// CanConnectCrossSheet, non-link connection owners, and devices found through links. Each
    /// source is de-duplicated separately, so an object reached through two sources appears twice;
    /// AddOrRemoveReferenceNote only tests whether the count is above zero.
    /// </summary>
    public override ReadOnlyCollection<ProjectDomainObjectBase> GetCrossSheetConnectedObjects()
    {
        List<ProjectDomainObjectBase> projDomainObjects = new List<ProjectDomainObjectBase>();
        projDomainObjects.AddRange(this.GetAllInputOutputConnectables().Where(conn => CanConnectCrossSheet(conn))
                                                                            .OfType<ProjectDomainObjectBase>()
                                                                            .Where(domainObject => domainObject.DefaultParentFloor != this.BelridorParent).Distinct());


        //Note: Purpose of ConnectionOwners is to exclude ConSt DeviceGangs.
        projDomainObjects.AddRange(this.GetAllInputOutputConnectionOwners().OfType<ProjectDomainObjectBase>()
                                                                    .Where(domainObject => domainObject.DefaultParentFloor != this.BelridorParent).Distinct());

        // This source compares against this object's DefaultParentFloor, while the two sources
        // above compare against BelridorParent.
        projDomainObjects.AddRange(this.GetCrossSheetConnectedDevicesOnLink().Where(domainObject => domainObject.DefaultParentFloor != this.DefaultParentFloor).Distinct());

        return projDomainObjects.AsReadOnly();
    }

    /// <summary>
    /// Decides whether a connectable counts toward cross-sheet references. Fixture assignments are
    /// skipped unless the configured product shows fixtures on the canvas. Everything else must be
    /// the representative of its connection, and a LinkNode must also belong to the first repeater
    /// on its CCA link when such a repeater exists.
    /// </summary>
    private bool CanConnectCrossSheet(IConnectable connectable)
    {
        bool result = false;

        //Fixture Assignment is a special case for Connectable, it is not really part
        //of the Network and the check needs to stay on for Unconnected fixtures, per DW#16139
        if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas() || (connectable is FixtureAssignment) == false)
        {
            result = CoreInfrastructure.Singleton<GraphicalDeviceConnectionDataManager>.Instance.IsConnectableConnectionRepresentative(connectable);

            //This is a special case for when a device does not connect directly to a device but to a
            //Load or a Keypad that contains the device (or is a device - special case).
            //In which case the Load or the the device is considered the representative connection for the device.         
            if (result)
            {
                // For a LinkNode whose first connection is a Link that has a first repeater, the
                // result stays true only when that repeater is the node's parent; with no Link or
                // no repeater, the earlier result stands.
                LinkNode ln = connectable as LinkNode;
                
                if(ln != null)
                {
                    //This is a specific check to ensure that we are looking at the right sheet.
                    Link link = connectable.ConnectedTo().FirstOrDefault() as Link;
                    if (link != null)
                    {
                        var firstRepeaterOnCCALink = link.GetFirstRepeaterOnCCALink();
                        if (firstRepeaterOnCCALink != null)
                        {
                            result = firstRepeaterOnCCALink.Equals(ln.BelridorParent);                                                        
                        }
                    }                
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Refreshes this object's note first and then the note of every connected graphical object,
    /// since a new or removed connection changes the cross-sheet set on both ends.
    /// </summary>
    public override void UpdateAllCrossSheetReferences()
    {
        this.AddOrRemoveReferenceNote();
        foreach (GraphicalDomainObjectBase connectedObject in this.GetAllConnectedGraphicalObjects().Distinct())
        {
            // Add (or remove) links (shortcuts) for the input we've just connected to other sheets.
            connectedObject.AddOrRemoveReferenceNote();
        }
    }

    /// <summary>
    /// Always raises PowerInformationUpdated on this object without marking it dirty. When
    /// isPoweredByUpdated is true, it also raises PoweredByUpdated here and on each connected
    /// graphical object, and marks those connected objects dirty as well.
    /// </summary>
    internal override void UpdateGraphicalPowerInformationInternal(Boolean isPoweredByUpdated = false)
    {
        // OnPropertyChanged would propagate these changes to the Ver, and in turn
        // call UpdateGraphicalPowerConnectionInformation on the DeviceConnection wrappers
        //        also our general updated property causes the counts in the Filter Panel to update
        OnPropertyChanged("PowerInformationUpdated");
        if (isPoweredByUpdated)
        {
            OnPropertyChanged("PoweredByUpdated");

            // To update the properties of all the "cross-sheet" connected devices.
            foreach (GraphicalDomainObjectBase connectedObject in this.GetAllConnectedGraphicalObjects().Distinct())
            {
                connectedObject.RaisePropertyChangeAndMarkDirty("PoweredByUpdated");
            }
        }
    }

    /// <summary>
    /// Replaces the drawing data of the first child note only. With no child notes nothing happens,
    /// and a null shapeData recomputes the default note position from the current shape.
    /// </summary>
    public override void UpdateReferenceTextDrawingData(IShapeData shapeData = null)
    {
        if (ChildGraphicalNotes.Count > 0)
        {
           this.ChildGraphicalNotes.First().DrawingData = shapeData == null ? GetReferenceTextShapeData() : shapeData;
        }
    }

    #endregion

    #region Cloning

    /// <summary>Creates Associations between parents and children of an object that was just cloned.
    ///  The newly cloned object does not as yet have this information.
    /// For example, the Cloned Fixture lightbolt does not have an assignment set on it until this step occurs.
    /// It occurs usually when an Object is copy pasted from the Project Explorer Control to the GraphicalViewControl. </summary>
    internal override void CloneAssociations()
    {

    }

    /// <summary>Called by the AssociatedDomainObject on a Paste to create Graphical Objects
    ///  Required according to the Difference. See DW# 10568-PMD_PHD07_B2_H2: The BLue Print Distribution or BP Transfer Paste Op for an Assocaited DomainObject.</summary> 
    /// <param name="difference">The number of GraphicalObjects to create.
    /// A negative number indicats that the extra number of graphical objects should be removed.
    /// </param>
    ///<param name="clonedObject">IL Distribution:  The RespItemWithPosition Object created on the first node on the List of Nodes for performing Paste using Inc, Dec distribution</param>
    protected void CreateOrDeleteGraphicalObjectsIfRequired(int difference, ProjectDomainObjectBase clonedObject, GraphicalSheet sheet)
    {
        // A positive difference adds that many graphical objects to the sheet, each of the
        // GraphicalItemType of the cloned object's default graphical object. A negative difference
        // deletes the last assigned graphical object once per unit, so -2 deletes twice. Zero does
        // nothing, and sheet is only used for additions.
        if (difference > 0)
        {
            for (uint i = 0; i < difference; i++)
            {
                sheet.AddNewGraphicalObject(clonedObject.DefaultAssignedGraphicalObject.GraphicalItemType, clonedObject);
            }
        }
        else if (difference < 0)
        {
            int number = Math.Abs(difference);

            for (uint i = 0; i < number; i++)

            {
                clonedObject.AssignedGraphicalObjectReadOnlyCollection.Last().Delete();
            }

        }
    }

    /// <summary>
    /// Builds the connected set from three sources: graphical objects of directly connected
    /// connectables, graphical objects of non-link connection owners, and link siblings. OfType
    /// drops connectables with no assigned graphical object, and the flag picks cross-floor or
    /// affected siblings on links. The result can hold duplicates, which is why callers apply
    /// Distinct.
    /// </summary>
    private ReadOnlyCollection<GraphicalDomainObjectBase> GetAllConnectedGraphicalObjects(Boolean isCalledForReferenceCreation)
    {
        List<GraphicalDomainObjectBase> domainObjects = new List<GraphicalDomainObjectBase>();
        domainObjects.AddRange(this.GetAllInputOutputConnectables().Select(connectable => connectable.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());

        //Note: Purpose of ConnectionOwners is to exclude ConSt DeviceGangs.
        domainObjects.AddRange(this.GetAllInputOutputConnectionOwners().Select(connectionOwner => connectionOwner.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());

        domainObjects.AddRange(GetLinkConnectedGraphicalObjects(isCalledForReferenceCreation));

        return domainObjects.AsReadOnly();
    }

    /// <summary>Overrides the base method to clone.
    /// </summary>
    /// <param name="parent">In the case of Graphical Objects, this would be the Graphical Parent.</param>
    protected override DomainObjectBase CloneInternal(DomainObjectBase parent, IShapeData drawingData, DomainObjectBase associatedDoParent)
    {
        // The associated domain object is pasted into associatedDoParent first. The object
        // returned below is the pasted object's default graphical object, not a copy made from
        // this instance.
        ProjectDomainObjectBase clonedAssociatedDO = (ProjectDomainObjectBase)AssociatedDomainObject.PasteIn(associatedDoParent);
        return ConfigureClonedObject(parent, drawingData, clonedAssociatedDO);
    }

    protected DomainObjectBase ConfigureClonedObject(DomainObjectBase parent, IShapeData drawingData, ProjectDomainObjectBase clonedAssociatedDO)
    {
        ConfigureClonedGraphicalObject(clonedAssociatedDO, drawingData);
        // Configuring before moving means the drawing data is applied while the graphical object
        // still sits on the sheet it was created on.
        return MoveGraphicalObjectIfRequired(parent, clonedAssociatedDO);
    }

    /// <summary>
    /// Moves the pasted object's default graphical object onto the target sheet when it landed
    /// elsewhere, then updates per-floor counts. The parent must be a GraphicalSheet and the moved
    /// object must be this same generic type, or the casts throw.
    /// </summary>
    protected virtual GraphicalDomainObjectBase MoveGraphicalObjectIfRequired(DomainObjectBase parent, ProjectDomainObjectBase clonedAssiciatedDO)
    {
        //need ot use first clone and then remove , otherwise App crash.
        GraphicalDomainObjectBase graphicalObject = clonedAssiciatedDO.DefaultAssignedGraphicalObject;
        GraphicalSheet oldSheet = graphicalObject.DefaultParentFloor;
        GraphicalSheet tabToPasteInto = (GraphicalSheet)parent;

        if (oldSheet != tabToPasteInto)
        {
            tabToPasteInto.MoveGraphicalitem(graphicalObject);
            UpdateCountOnMove(((GraphicalDomainObject<T, D>)graphicalObject).AssociatedDomainObject, oldSheet, tabToPasteInto);
        }
        return graphicalObject;
    }

    /// <summary>Update the count per floor based on an move operation in the list item selction control in context menu. </summary> 
    /// <param name="movedObject">The domain object that was moved to another floor.</param> 
    protected virtual void UpdateCountOnMove(T movedObject, GraphicalSheet oldSheet, GraphicalSheet parentSheet)
    {

    }
    #endregion

    /// <summary>
    /// Uses the non-reference variant, so link siblings come from
    /// GetAffectedSiblingGraphicalObjects rather than the cross-floor lookups.
    /// </summary>
    public override ReadOnlyCollection<GraphicalDomainObjectBase> GetAllConnectedGraphicalObjects()
    {
        return GetAllConnectedGraphicalObjects(false);
    }

    /// <summary>
    /// Returns the collection of objects connected to the associated domain object.
    /// </summary>
    private IEnumerable<IConnectable> GetAllInputOutputConnectables()
    {
        List<IConnectable> resultList = new List<IConnectable>();
        IConnectionOwner device = AssociatedDomainObject as IConnectionOwner;

        // The list stays empty when the associated object is null or is not an IConnectionOwner.
        if (device != null)
        {
            resultList.AddRange(device.GetConnectedObjects());
        }
        return resultList;
    }

    /// <summary>
    /// Returns the collection of Connectables per ControlStation which is connected to an entity using a Modbus link.
    /// This is very special case where we use Modbus Link to connect a CSD to the Processor however we fetch the Connectables for those 
    /// linknodes, else it wont show up on Canvas.
    /// This method will have to be updated for any other connection type Exceptions.
    /// </summary>
    private IList<IConnectable> GetConnectablesForModbus()
    {
        List<IConnectable> resultList = new List<IConnectable>();
        ControlStation controlStation = AssociatedDomainObject as ControlStation;
        if (controlStation != null)
        {
            // Only thermostat devices of the control station are searched. For each, the first
            // owning link node assigned to a ModBus link is taken and all non-owner nodes on that
            // link are collected; a link with one owner and three other nodes adds those three.
            foreach (var controlStationDevice in controlStation.ObservableControlStationDevices.Where(device => device.IsThermostat))
            {
                LinkNode linkNode = controlStationDevice.ObservableLinkNodes.FirstOrDefault(ln => ln.LinkNodeInfo.IsLinkOwner && ln.LinkAssignedTo != null && ln.LinkType == LinkType.MODBUS);

                //Take the link nodes on the assigned Modbus link that are NOT the owner linknode.
                if (linkNode != null)
                {
                    resultList.AddRange(linkNode.LinkAssignedTo.GetAssignedLinkNodes().Where(ln=>!ln.LinkNodeInfo.IsLinkOwner));
                }
            }
        }
        return resultList;
    }


    /// <summary>
    /// Applies the pasted drawing data to the cloned domain object's default graphical object
    /// rather than to this instance; derived types can override this step.
    /// </summary>
    protected virtual void ConfigureClonedGraphicalObject(ProjectDomainObjectBase clonedDomainObject, IShapeData drawingData)
    {
        clonedDomainObject.DefaultAssignedGraphicalObject.ConfigureGraphicalObjectOnPaste(drawingData);

    }

    /// <summary>
    /// Returns the collection of connection owners connected to the associated domain object
    /// through non-link connections.
    /// </summary>
    protected virtual IEnumerable<IConnectionOwner> GetAllInputOutputConnectionOwners()
    {
        List<IConnectionOwner> resultList = new List<IConnectionOwner>();
        IConnectableOwner owner = AssociatedDomainObject as IConnectableOwner;

        // Connections whose types include any link type supported on the canvas are skipped,
        // leaving only direct connections. Their owners are returned, possibly more than once; an
        // associated object that is not an IConnectableOwner yields an empty list.
        if(owner != null)
        {
            //Get all device connections that are None type thereby excluding Links, and related devices.
            resultList.AddRange(owner.GetConnectables().SelectMany(connectable => connectable.ConnectedTo())
                                   .Where(connection => !connection.ConnectionTypes.Any(connType => connType.IsSupportedLinkConnectionOnCanvas()))
                                   .Select(connectedTo => connectedTo.ConnectionOwner)
                                   .OfType<IConnectionOwner>());
        }
        return resultList;
    }

    protected virtual IEnumerable<GraphicalDomainObjectBase> GetLinkConnectedGraphicalObjects(Boolean isCalledForReferenceCreation)
    {
        List<GraphicalDomainObjectBase> domainObjects = new List<GraphicalDomainObjectBase>();
        // Processor-wired link connections come from the cached ConnectionInfo. Each link's owner
        // link node is resolved to its underlying domain object, which becomes the source when the
        // link is asked for siblings.
        IEnumerable<IConnection> linkConnections = this.ConnectionInfo.GetProcessorWiredLinkConnections();
        if (linkConnections.Any())
        {
            foreach (Link link in linkConnections)
            {
                ProjectDomainObjectBase sourceObjInLink = DomainObjectUtilities.GetUnderneathDomainObject<ProjectDomainObjectBase>(link.GetOwnerLinkNode());
                if(isCalledForReferenceCreation)
                {
                    domainObjects.AddRange(link.GetCrossFloorAffectedSiblingGraphicalObjects(sourceObjInLink));
                }
                else
                {
                    domainObjects.AddRange(link.GetAffectedSiblingGraphicalObjects(sourceObjInLink));
                }            
            }
        }

        // Per-connectable lookups run when there are no link connections, and also alongside them
        // when the associated object is an Enclosure whose type is a device container.
        if (!linkConnections.Any() || this.IsDeviceContainer())
        {
            foreach (IConnectable connectable in this.ConnectionInfo.GetConnectedConnectables())
            {
                domainObjects.AddRange(GetLinkConnectedGraphicalObjectsForConnectable(connectable, isCalledForReferenceCreation));
            }
        }

        // Removes duplicates produced by the link pass and the connectable pass together.
        return domainObjects.Distinct();
    }

    protected IEnumerable<GraphicalDomainObjectBase> GetLinkConnectedGraphicalObjectsForConnectable(IConnectable connectable, Boolean isCalledForReferenceCreation)
    {
        List<GraphicalDomainObjectBase> domainObjects = new List<GraphicalDomainObjectBase>();

        // Only the first Link among the connectable's connections is used.
        Link linkNodeConnection = connectable.ConnectedTo().FirstOrDefault(connection => connection is Link) as Link;

        if (connectable is TLinkNode tlinkNode)
        {
            // For a TLinkNode, the parent TLink supplies the siblings, scoped to this object's
            // sheet; the Link found above is not used in this branch.
            TLink siblingOwner = tlinkNode.BelridorParent as TLink;

            if (isCalledForReferenceCreation)
            {
                domainObjects.AddRange(siblingOwner.GetCrossSheetSiblingGraphicalObjects(tlinkNode, this.BelridorParent as GraphicalSheet));
            }
            else
            {
                domainObjects.AddRange(siblingOwner.GetAffectedSiblingGraphicalObjects(tlinkNode, this.BelridorParent as GraphicalSheet));
                }
                }
        else
        {
            ProjectDomainObjectBase underneathConnectable = DomainObjectUtilities.GetUnderneathDomainObject<ProjectDomainObjectBase>(connectable);

            // Both a Link connection and an underlying domain object are needed; without either,
            // this connectable adds nothing.
            if (linkNodeConnection != null && underneathConnectable != null)
            {
                if (isCalledForReferenceCreation)
                {
                    domainObjects.AddRange(linkNodeConnection.GetCrossFloorAffectedSiblingGraphicalObjects(underneathConnectable));
                }
                else
                {
                    domainObjects.AddRange(linkNodeConnection.GetAffectedSiblingGraphicalObjects(underneathConnectable));
                }

            }
        }
        return domainObjects;
    }

    /// <summary>
    /// Follows the same link and connectable passes as GetLinkConnectedGraphicalObjects but returns
    /// devices on other floors instead of graphical objects. It also adds devices reached through
    /// the ModBus links of control-station thermostats.
    /// </summary>
    protected virtual IEnumerable<ProjectDomainObjectBase> GetCrossSheetConnectedDevicesOnLink()
    {
        List<ProjectDomainObjectBase> connectedDevices = new List<ProjectDomainObjectBase>();
        IEnumerable<IConnection> linkConnections = this.ConnectionInfo.GetProcessorWiredLinkConnections();
        if (linkConnections.Any())
        {
            foreach (Link link in linkConnections)
            {
                ProjectDomainObjectBase sourceObjInLink = DomainObjectUtilities.GetUnderneathDomainObject<ProjectDomainObjectBase>(link.GetOwnerLinkNode());
                connectedDevices.AddRange(link.GetCrossFloorSiblingDevices(sourceObjInLink));

            }
        }

        if (!linkConnections.Any() || this.IsDeviceContainer())
        {
            //Increase performance for the big ones.
            if (this.GraphicalItemType == GraphicalItemType.TLinkNode)
            {
                TLinkNode tlinkNode = this.AssociatedDomainObject as TLinkNode;
                if (tlinkNode != null)
                {
                    // Get a list of devices under this node that may be on other floors.
                    tlinkNode.ObservableChildTLinks.ToList().ForEach(childTLink =>
                    {
                        // Find device tlinknodes under each child tlink
                        TLinkNode node = childTLink.ChildTLinkNodesWithoutShades.FirstOrDefault(currentNode => currentNode.GetAssociatedDevice() != null);
                        if (node != null)
                        {
                            connectedDevices.Add(node.GetAssociatedDevice());
                        }
                    });
                }
            }
            else
            {
                foreach (IConnectable connectable in this.ConnectionInfo.GetConnectedConnectables())
                {
                    connectedDevices.AddRange(GetCrossSheetLinkConnectedDevicesForConnectable(connectable));
                }
            }
        }

        //In the special case of Control Stations the IConnectables are to be fetch based on Modbus link to take into consideration a
        //wierd case. even though SC-> Load-> Link(ModBus) -> Crosssheet Smart Bridge -> Load, this Graphical Devices will be CrossSheet Connected.

        foreach (IConnectable connectable in this.GetConnectablesForModbus())
        {
            connectedDevices.AddRange(GetCrossSheetLinkConnectedDevicesForConnectable(connectable));
        }

        // Removes devices reached through more than one of the passes above.
        return connectedDevices.Distinct();
    }

    /// <summary>
    /// A TLinkNode asks its parent TLink for cross-sheet sibling devices. Any other connectable
    /// asks its first Link connection for cross-floor sibling devices of its underlying object, and
    /// adds nothing when it has no Link.
    /// </summary>
    protected IEnumerable<ProjectDomainObjectBase> GetCrossSheetLinkConnectedDevicesForConnectable(IConnectable connectable)
    {
        List<ProjectDomainObjectBase> connectedDevices = new List<ProjectDomainObjectBase>();
        // Ugly arrangement to prevent a negative query (orm throws exception if no records found for a query)..assuming
        // TLink nodes will never be connected to other than the link.
        Link linkNodeConnection = connectable.ConnectedTo().FirstOrDefault(connection => connection is Link) as Link;

        // Get a list of devices under this node that may be on other floors.
        if (connectable is TLinkNode tlinkNode)
        {
            TLink siblingOwner = tlinkNode.BelridorParent as TLink;
            connectedDevices.AddRange(siblingOwner.GetCrossSheetSiblingDevices(tlinkNode));
        }
        else
        {
            // While there is a process that creates Reference n a link event, we still need this for updating
            // reference note on graphical devices when switching or moving objects.
            ProjectDomainObjectBase underneathConnectable = DomainObjectUtilities.GetUnderneathDomainObject<ProjectDomainObjectBase>(connectable);
            if (linkNodeConnection != null)
            {
                connectedDevices.AddRange(linkNodeConnection.GetCrossFloorSiblingDevices(underneathConnectable));
            }
        }

        return connectedDevices;
    }

    #region GetLinksAssignedTo

    /// <summary>Returns all the Links that are assigned to an Associated Domain Object 
    /// on a Graphical Object.</summary>
    public override IEnumerable<Link> GetLinksAssignedTo()
    {
        // Returns an empty list when no object is associated, or when it is neither an
        // IConnectableOwner nor an IConnectable.
        if (AssociatedDomainObject != null)
        {
            if (AssociatedDomainObject is IConnectableOwner || AssociatedDomainObject is IConnectable)
            {
                return this.AssociatedDomainObject.GetLinksAssignedTo();
            }
        }
        return new List<Link>();
    }

    #endregion

    /// <summary>Reads the AssociatedDomainObjects from the Database</summary>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        // A null reader throws before anything is read.
        if (reader == null)
        {
            throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_OnNullDataReaderForGOLoad, "reader");
        }

        // The do-while reads the current result set before advancing, so every result set of the
        // reader is consumed. Each row goes through the factory, which returns the cached object
        // instead of creating a second one for a row already loaded.
        do
        {
            while (reader.Read())
            {
                GraphicalObjectFactory.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }

        } while (reader.NextResult());
    }

    /// <summary>Subscribes to the Associated Domain's Property change events 
    /// in order to be able to fix the Note text on the graphical Object.
    /// This function is present inside the GraphicalDomainObject class since this function needs to
    /// know the types that are domain object class, and also it needs to set the associated domain object
    /// which only concretized GraphicalDomainBase has visibility and can make use of the type information
    /// encoded in the generic variable T.</summary>
    protected void HookAssociatedDomainObjectPropertyChange()
    {
        if (AssociatedDomainObject != null)
        {
            //Unsubscribe the PropertyChange Event
            AssociatedDomainObject.PropertyChanged -= AssociatedDomainObject_PropertyChanged;
            // Removing before adding keeps the handler attached only once, even when the same
            // object is set again.
            AssociatedDomainObject.PropertyChanged += AssociatedDomainObject_PropertyChanged;

            // Parent change hooks are set up only when an associated object exists; the base
            // version of HookPropertyChangeOfParent does nothing.
            this.HookPropertyChangeOfParent();
        }
    }

    internal virtual void HookPropertyChangeOfParent()
    {

    }

    /// <summary>Cannot be done in the constructor since the AssociatedDomainObject
    /// by the Derived Type may not be set when it is called. Non-deterministic.
    /// </summary>
    private void RecreateConnectionInfo()
    {
        // Replaces the cached ConnectionInfo with one for the current associated object, including
        // a null one.
        this.connectionInfo = new ConnectionInfo(this.AssociatedDomainObject);
    }

    /// <summary>
    /// Places the reference note up and to the left of the shape's left-top point by
    /// ReferenceTextMargin on each axis, so (100, 80) gives (75, 55). When the drawing data is not
    /// an IShapeData or has no left-top point, the note goes at (0, 0). The note is anchored
    /// bottom-center.
    /// </summary>
    protected IShapeData GetReferenceTextShapeData()
    {
        Point referenceTextPosition = new Point(0, 0);
        var tempData = this.DrawingData as IShapeData;
        if (tempData != null)
        {
            var position = tempData.GetLeftTopPoint();
            if (position != null)
            {
                referenceTextPosition = new Point(position.Value.X - ReferenceTextMargin, position.Value.Y - ReferenceTextMargin);
            }
        }

        return new SinglePointData(referenceTextPosition, System.Drawing.ContentAlignment.BottomCenter);
    }
    
    /// <summary>
    /// True only for an associated Enclosure whose model info has EnclosureInfo and whose enclosure
    /// type is a device container; false for any other object, including null.
    /// </summary>
    private bool IsDeviceContainer()
    {
        bool result = false;
        Enclosure device = this.GetAssociatedDomainObject() as Enclosure;
        if (device != null && device.ModelInfo.EnclosureInfo != null)
        {
            result = device.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer();
        }
        return result;
    }

    /// <summary>
    /// Does nothing when the same object is passed again. Otherwise it detaches from the old object
    /// before the setter hooks the new one, so changes to the old object no longer reach this one,
    /// and then marks this object dirty.
    /// </summary>
    protected override void SetAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject)
    {
        if (this.AssociatedDomainObject != newAssociatedDomainObject)
        {
            // Any edits accross the graphical object through the AssociatedDomainObject will call AssociatedDomainObject_PropertyChanged
            if (AssociatedDomainObject !=null)
            {
                AssociatedDomainObject.PropertyChanged -= AssociatedDomainObject_PropertyChanged;
            }
            AssociatedDomainObject = (T)newAssociatedDomainObject;
            RaisePropertyChangeAndMarkDirty("AssociatedDomainObject");

        }
    }

    /// <summary>
    /// Used whenever a new graphicalObject is created but still not added to a Floor.
    /// Sets the associated domain object without raising a change notification.
    /// </summary>
    /// <param name="newAssociatedDomainObject"></param>
    protected override void LoadAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject)
    {
        // Uses the same setter as SetAssociatedDomainObject but skips the equality check and the
        // dirty marking, so a freshly created object is not flagged as changed.
        AssociatedDomainObject = (T)newAssociatedDomainObject;
    }

    /// <summary>Sets the callback methods so as to enable the correct AssociatedDomainObject
    /// of type T to be set.
    /// </summary>
    public override void SetAssociationCallback(AssociationCallbackMethods<GraphicalDomainObjectBase, ProjectDomainObjectBase> callbackMethods)
    {
        // The unassign delegate is bound to the associated object present at this call, or is the
        // NullUnassignDelegate of callbackMethods when there is none. Later changes to
        // AssociatedDomainObject do not rebind it.
        callbackMethods.SetCallbackMethods(new AssociationBase<GraphicalDomainObjectBase, ProjectDomainObjectBase>.GetAssignedObjectMethod(GetAssociatedDomainObject), new AssociationBase<GraphicalDomainObjectBase, ProjectDomainObjectBase>.SetAssignedObjectMethod(SetAssociatedDomainObject), AssociatedDomainObject == null ? callbackMethods.NullUnassignDelegate : new AssociationBase<GraphicalDomainObjectBase, ProjectDomainObjectBase>.UnassignObjectMethod(AssociatedDomainObject.UnassignGraphicalObject), new AssociationBase<GraphicalDomainObjectBase, ProjectDomainObjectBase>.LoadAssignedObjectMethod(LoadAssociatedDomainObject));
    }

    public override void DeleteGraphicalObjectAndAssociatedDomainObject()
    {
        // Deletes through a command object rather than calling
        // DeleteGraphicalObjectAndAssociatedDomainObjectInternal directly.
        DeleteGraphicalObjectAndAssociatedDomainObject deleteObject = new DeleteGraphicalObjectAndAssociatedDomainObject(this);
        deleteObject.Execute();
    }

    #region Special Methods

    /// <summary>Returns the drawing data of the graphical object.
    /// </summary>
    public IDrawingData GetDrawingData()
    {
        return this.DrawingData;
    }

    /// <summary>A special call from the Undo Redo operation to inform Undo to update the shape on the Screen.
    /// Otherwise the shape does not care to update itself.
    /// </summary>
    public void GraphicalDataHasChanged()
    {
        // Raises DrawingData without changing the field and without marking the object dirty.
        OnPropertyChanged("DrawingData");
    }
    #endregion

    #region Properties
    /// <summary>
    /// Created on first read when no instance exists yet; the AssociatedDomainObject setter
    /// replaces it whenever the association changes.
    /// </summary>
    public ConnectionInfo ConnectionInfo
    {
        get
        {
            if ((this.connectionInfo == null))
            {
                this.connectionInfo = new ConnectionInfo(this.AssociatedDomainObject);
            }
                return this.connectionInfo;
        }
    }
    #endregion

    #region Casting public interface
    public ProjectDomainObjectBase GetAssociatedDomainObject()
    {
        return this.AssociatedDomainObject;
    }

    /// <summary>
    /// The base returns a new empty list; derived types can override it.
    /// </summary>
    public virtual IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
    {
        return new List<ProjectDomainObjectBase>();
    }

    ///<summary>
    ///  Called by Strongly Typed clients who know that the Graphical Object they have is a Device.
    /// It makes it easier for them to get the Device directly instead of them having to call
    /// the GraphicalObject.AssociatedDomainObject as Device and write null checks.
    ///</summary>
    public T1 GetAssociatedDomainObject<T1>() where T1 : ProjectDomainObjectBase
    {
        // Returns the associated object when it is a T1. Otherwise null is returned only when T1
        // is exactly T, which happens only when no object is associated. Any other mismatch,
        // including a null association with a T1 unlike T, throws InvalidCastException.
        if (this.AssociatedDomainObject is T1 result)
        {
            return result;
        }
        else if (typeof(T1) == typeof(T))
        {
            return null;
        }
        else
        {
            throw new InvalidCastException();
        }
    }
    #endregion
}
