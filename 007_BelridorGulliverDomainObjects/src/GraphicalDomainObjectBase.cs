/*
 * Defines the shared base for drawing items that are tied to a project object: it keeps the item's
 * attached notes, its default-shape flag, and the walks that gather other drawing items reached
 * through links, connections and remote assignments. Notes live in a list that is created and
 * filled from storage on first access, so every note-related member (reading, counting, deleting,
 * adding) goes through that one lazy property. The public note-adding methods run a command and
 * then read the last entry of the notes list, so they rely on the new note being appended at the
 * end. The single-room walk recurses from device to device, sharing one visited list across the
 * whole recursion.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a graphical object in the Gulliver application.
    /// </summary>
    public abstract class GraphicalDomainObjectBase : GraphicalObjectBase, IAssociationObject<GraphicalDomainObjectBase, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Represents immediate child graphical notes of this graphical domain object.
        /// </summary>
        private GraphicalNoteList childGraphicalNotes;

        /// <summary>
        /// Represents whether the graphical shape associated with the given belridor object is default or not.
        /// </summary>
        protected bool isDefaultGraphicalObject;

        /// <summary>
        /// Sets the specified domain object.
        /// </summary>
        /// <param name="newAssociatedDomainObject">
        /// The new associated domain object.
        /// </param>
        protected abstract void SetAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject);

        /// <summary>
        /// Loads the domain object.
        /// </summary>
        /// <param name="newAssociatedDomainObject">The new associated domain object.</param>
        protected abstract void LoadAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject);

        /// <summary>
        /// Sets the association call back methods.
        /// </summary>
        /// <param name="callbackMethods">The callback methods.</param>
        public abstract void SetAssociationCallback(AssociationCallbackMethods<GraphicalDomainObjectBase, ProjectDomainObjectBase> callbackMethods);

        #region Methods to be overridden by derived classes

        /// <summary>
        /// Resets the graphical data.
        /// </summary>
        public abstract void ResetGraphicalData();

        /// <summary>
        /// Deletes the graphical object and associated domain object.
        /// </summary>
        public abstract void DeleteGraphicalObjectAndAssociatedDomainObject();

        /// <summary>
        /// Deletes the graphical object and associated domain object internal.
        /// </summary>
        internal abstract void DeleteGraphicalObjectAndAssociatedDomainObjectInternal();

        /// <summary>
        /// Adds the or remove reference note.
        /// </summary>
        internal abstract void AddOrRemoveReferenceNote();

        /// <summary>
        /// Gets the cross sheet connected objects.
        /// </summary>
        /// <returns></returns>
        public abstract ReadOnlyCollection<ProjectDomainObjectBase> GetCrossSheetConnectedObjects();

        /// <summary>
        /// Gets the cross sheet connected graphical objects.
        /// </summary>
        /// <returns></returns>
        public abstract ReadOnlyCollection<GraphicalDomainObjectBase> GetCrossSheetConnectedGraphicalObjects();

        /// <summary>
        /// Gets all connected graphical objects.
        /// </summary>
        /// <returns></returns>
        public abstract ReadOnlyCollection<GraphicalDomainObjectBase> GetAllConnectedGraphicalObjects();

        /// <summary>
        /// Updates all cross sheet references.
        /// </summary>
        public abstract void UpdateAllCrossSheetReferences();

        /// <summary>
        /// Updates the reference text drawing data.
        /// </summary>
        /// <param name="shapeData">The shape data.</param>
        public abstract void UpdateReferenceTextDrawingData(IShapeData shapeData = null);

        /// <summary>
        /// The drawing data under the name 060's AthenaLinearMigrationStep sets through SetPropertyInternal; the typed
        /// DrawingData of GraphicalDomainObject&lt;T, D&gt; hides it and handles that set.
        /// </summary>
        public IDrawingData DrawingData => (this as IGraphicalObject)?.GetDrawingData();

        /// <summary>
        /// Updates the graphical power information internal.
        /// </summary>
        /// <param name="isPoweredByUpdated">if set to <c>true</c> [is powered by updated].</param>
        internal abstract void UpdateGraphicalPowerInformationInternal(bool isPoweredByUpdated = false);

        #endregion Methods to be overridden by derived classes

        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDomainObjectBase"/> class.
        /// </summary>
        protected GraphicalDomainObjectBase() : base()
        {
            // Every constructor starts the flag as true; afterwards it changes through the
            // IsDefaultGraphicalObject setter.
            isDefaultGraphicalObject = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDomainObjectBase"/> class.
        /// </summary>
        /// <param name="graphicalItemType">
        /// Type of the graphical item.
        /// </param>
        protected GraphicalDomainObjectBase(GraphicalItemType graphicalItemType)
            : this(ObjectType.GraphicalItem, graphicalItemType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDomainObjectBase"/> class.
        /// </summary>
        /// <param name="objectType">
        /// Type of the object.
        /// </param>
        /// <param name="graphicalItemType">
        /// Type of the graphical item.
        /// </param>
        protected GraphicalDomainObjectBase(ObjectType objectType, GraphicalItemType graphicalItemType) 
            : base(objectType, graphicalItemType)
        {
            // Set again here because this constructor chains to the base class, not to the
            // parameterless constructor above.
            isDefaultGraphicalObject = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDomainObjectBase"/> class.
        /// </summary>
        /// <param name="graphicalItemType">
        /// Type of the graphical item.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="belridorParent">
        /// The belridor parent.
        /// </param>
        protected GraphicalDomainObjectBase(GraphicalItemType graphicalItemType, string name, ProjectDomainObjectBase belridorParent)
            : this(ObjectType.GraphicalItem, graphicalItemType, name, belridorParent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDomainObjectBase"/> class.
        /// </summary>
        /// <param name="objectType">
        /// Type of the object.
        /// </param>
        /// <param name="graphicalItemType">
        /// Type of the graphical item.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="belridorParent">
        /// The belridor parent.
        /// </param>
        protected GraphicalDomainObjectBase(ObjectType objectType, GraphicalItemType graphicalItemType, string name, ProjectDomainObjectBase belridorParent) 
            : base(objectType, graphicalItemType, name, belridorParent)
        {
            // Same reason as above: this chain bypasses the other constructors of this class, so
            // the flag must be set here too.
            isDefaultGraphicalObject = true;
        }

        #endregion CTOR

        /// <summary>
        /// Gets or sets the child graphical notes.
        /// </summary>
        /// <value>The child graphical notes.</value>
        protected GraphicalNoteList ChildGraphicalNotes
        {
            get
            {
                // The list is built and filled by Fetch only on first access, so even a count or a
                // delete of notes triggers the load; later accesses reuse the same list.
                if (childGraphicalNotes == null)
                {
                    childGraphicalNotes = new GraphicalNoteList(this, "ChildGraphicalNotes");
                    childGraphicalNotes.Fetch();
                }

                return childGraphicalNotes;
            }
        }

        /// <summary>
        /// Gets the graphical notes.
        /// </summary>
        [Browsable(false)]
        public BelridorObservableReadOnlyCollection<GraphicalNote> ObservableGraphicalNotes
        {
            get
            {
                // Goes through ChildGraphicalNotes, so reading this property also triggers the
                // first load of the notes.
                return ChildGraphicalNotes.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the has child graphical objects.
        /// </summary>
        public virtual bool HasChildGraphicalObjects
        {
            get
            {
                // Only notes are counted as children here; derived classes may widen this by
                // overriding.
                return ChildGraphicalNotes.Any();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is default graphical object.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is default graphical object; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultGraphicalObject
        {
            get
            {
                return isDefaultGraphicalObject;
            }

            internal set
            {
                // Goes through SetProperty instead of writing the field, so the change takes the
                // normal property path; the matching case below only raises the change and marks
                // the object dirty when the value actually differs.
                SetProperty("IsDefaultGraphicalObject", value);
            }
        }

        /// <summary>
        /// Sets the property value for the given property name internally.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property.
        /// </param>
        /// <param name="propertyValue">
        /// The property value.
        /// </param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // PreValidate the property value before setting.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            // Holds the value from before the change; it is returned only for names handled here,
            // while other names return whatever the base class returns.
            object oldValue;
            switch (propertyName)
            {
                case "IsDefaultGraphicalObject":
                    oldValue = IsDefaultGraphicalObject;
                    // Unboxing requires a real bool: a value of another type throws
                    // InvalidCastException and null throws NullReferenceException.
                    bool tempbool = (bool)propertyValue;
                    // Setting the same value again does nothing: no change event and no dirty
                    // mark, though the old value is still returned.
                    if (isDefaultGraphicalObject != tempbool)
                    {
                        isDefaultGraphicalObject = tempbool;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }

                    break;
                default:
                    // Any property name not handled here goes to the base class, which keeps the
                    // pre-validation above in front of every property set.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }

            return oldValue;
        }

        /// <summary>
        /// Gets the graphical notes.
        /// </summary>
        /// <returns> list of Graphical note's.</returns>
        public ReadOnlyCollection<GraphicalNote> GetGraphicalNotes()
        {
            // Returns a read-only view of the notes, loading them on first use.
            return ChildGraphicalNotes.GetContents();
        }

        /// <summary>
        /// Deletes all the descendants associated with this graphical object.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // delete all the child graphical notes
            ChildGraphicalNotes.DeleteAll();

            base.DeleteDescendants();
        }

        /// <summary>
        /// Gets the area restricted link assigned graphical objects.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GraphicalDomainObjectBase> GetAreaRestrictedLinkAssignedGraphicalObjects()
        {
            // Collects drawing items reachable through links assigned to this item that have a
            // nonzero AreaRestrictions value. Example: ownerless link L1 holds items A and B;
            // owned link L2 belongs to processor P, whose assigned links L2 and L3 hold B and C;
            // the result is A, B, C.
            List<GraphicalDomainObjectBase> assignedObjects = new List<GraphicalDomainObjectBase>();
            List<Link> assignedLinks = this.GetLinksAssignedTo().Where(l => l.AreaRestrictions> 0).ToList();
            // Ownerless links have no processor to expand, so their own assigned items are taken
            // directly.
            assignedObjects.AddRange(
                assignedLinks.Where(l => l.LinkInfo.LinkType.IsOwnerLess())
                .SelectMany(l => l.GetAllAssignedGraphicalObjects()));

            // For owned links, the owning processor is the BelridorParent of the owner link node;
            // Distinct makes a processor that owns several restricted links expand only once.
            var processorsHavingAssignedLinks = assignedLinks.Where(l => !l.LinkInfo.LinkType.IsOwnerLess()).Select(l => l.GetOwnerLinkNode().BelridorParent as Processor).Distinct();
            // For these processors every link assigned to the processor contributes, not only the
            // area-restricted ones.
            assignedObjects.AddRange(processorsHavingAssignedLinks.SelectMany(
                processor => processor.GetLinksAssignedTo().SelectMany(l => l.GetAllAssignedGraphicalObjects())));

            // Removes items reached through more than one link; the result is a lazy sequence over
            // the collected list.
            return assignedObjects.Distinct();
        }

        /// <summary>
        /// Gets the single room solution assigned graphical objects.
        /// </summary>
        /// <returns></returns>
        public List<GraphicalDomainObjectBase> GetSingleRoomSolutionAssignedGraphicalObjects()
        {
            // Starts the recursive walk with an empty visited list; Distinct is needed because the
            // recursive calls return overlapping items.
            return PopulateAllAssignedObjects(this, new List<GraphicalDomainObjectBase>()).Distinct().ToList();
        }

        /// <summary>
        /// Gets all the assigned objects for the given device.
        /// </summary>
        /// <returns> List of assigned objects. </returns>
        private List<GraphicalDomainObjectBase> PopulateAllAssignedObjects(GraphicalDomainObjectBase device, List<GraphicalDomainObjectBase> devicesTraversed)
        {
            // Gathers, for one device, the device itself, its area-child connected items, its
            // remote zones and the items on its outbound links, then recurses into every newly
            // found item.
            List<GraphicalDomainObjectBase> assignedObjects = new List<GraphicalDomainObjectBase>();
            List<Link> assignedOutboundLinks = new List<Link>();

            // Marking the device as visited before expanding it stops cycles: if A reaches B and B
            // reaches A, the call for B finds A already visited and does not recurse back.
            devicesTraversed.Add(device);

            assignedObjects.Add(device);
            // Only connected items whose item type is an area child are kept.
            assignedObjects.AddRange(device.GetAllConnectedGraphicalObjects().Where(go => go.GraphicalItemType.IsAreaChild()));
            assignedObjects.AddRange(device.GetRemoteConnections());
            
            // The device must implement IGraphicalDomainObject; otherwise the cast yields null and
            // ConnectionInfo throws.
            foreach (IConnectable connectables in (device as IGraphicalDomainObject).ConnectionInfo.GetConnectedConnectables())
            {
                // A Link among what the connectable connects to is used first; only when none
                // exists are the links assigned to the connectable itself used.
                var link = connectables.ConnectedTo().FirstOrDefault(connection => connection is Link) as Link;
                if (link != null)
                {
                    assignedOutboundLinks.Add(link);
                }
                else
                {
                    assignedOutboundLinks.AddRange((connectables as ProjectDomainObjectBase).GetLinksAssignedTo());
                }

                // assignedOutboundLinks is never cleared between connectables, so each pass adds
                // the items of every link gathered so far; the repeats are removed by the Distinct
                // in the caller.
                foreach (var assignedLink in assignedOutboundLinks)
                {
                    assignedObjects.AddRange(assignedLink.GetAllAssignedGraphicalObjects());
                }
            }

            // Iterates over a snapshot because recursion results are appended to assignedObjects
            // during the loop.
            foreach (var assignedObject in assignedObjects.ToList())
            {
                if (!devicesTraversed.Contains(assignedObject))
                {
                    // The visited list is shared by reference, so an item expanded in one branch
                    // is not expanded again in another.
                    assignedObjects.AddRange(PopulateAllAssignedObjects(assignedObject, devicesTraversed));
                }
            }

            return assignedObjects.ToList();
        }

        internal List<GraphicalDomainObjectBase> GetRemoteConnections()
        {
            // Only control stations and switch-leg fixture assignments contribute remote zones;
            // any other associated object yields an empty list.
            var deviceDomainObject = (this as IGraphicalDomainObject).GetAssociatedDomainObject();
            List<GraphicalDomainObjectBase> remoteConnections = new List<GraphicalDomainObjectBase>();
            if (deviceDomainObject is ControlStation)
            {
                var controlStation = deviceDomainObject as ControlStation;
                remoteConnections.AddRange(controlStation.GetRemotelyAssignedZones()); 
               
            }
            else if (deviceDomainObject is SwitchLegFixtureAssignment)
            {
                var switchLeg = deviceDomainObject as SwitchLegFixtureAssignment;
                remoteConnections.AddRange(switchLeg.GetRemotelyAssignedZones());
                
            }
            return remoteConnections;
        }

        /// <summary>
        /// Gets the assigned links that support canvas connections.
        /// </summary>
        /// <returns>List of links that support canvas connections.</returns>
        public IEnumerable<IConnection> GetAssignedLinksThatSupportCanvasConnections()
        {
            // Combines three sources: canvas-capable links assigned to this item, shade power
            // supply outputs when the product supports TTap, and the shade outputs found on the
            // item's links.
            List<IConnection> assignedLinks = new List<IConnection>();

            // Wireless links are left out even when their link type supports canvas connections.
            assignedLinks.AddRange(
                this.GetLinksAssignedTo().Where(
                    link => link.LinkInfo.LinkType.IsCanvasConnectionSupported()
                    && !link.LinkInfo.LinkType.IsWirelessLinkConnection()));
            // The product-type check gates only the directly assigned outputs, not the ones added
            // below.
            if (GulliverConfiguration.Instance.ProductType.IsTTapSupported())
            {
                assignedLinks.AddRange(this.GetPowerSupplyOutputsAssignedTo().Where(pso => pso.IsShadePowerSupplyOutput));
            }


            // Added for every product type.
            assignedLinks.AddRange((this as IGraphicalDomainObject).ConnectionInfo.GetAllShadePowerSupplyOutputOnLink());
            return assignedLinks;
        }

        /// <summary>
        /// Gets the power supply outputs assigned to.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<PowerSupplyOutput> GetPowerSupplyOutputsAssignedTo()
        {
            // The base returns an empty list; derived types with power supply outputs override
            // this.
            return new List<PowerSupplyOutput>();
        }

        /// <summary>
        /// Adds the new graphical note.
        /// </summary>
        /// <param name="shapeData">The shape data.</param>
        /// <param name="graphicalNoteType">Type of the graphical note.</param>
        /// <returns></returns>
        public GraphicalNote AddNewGraphicalNote(IShapeData shapeData, GraphicalNoteType graphicalNoteType)
        {
            // The command's result is the item that received the note; the new note is taken as
            // the last entry of that item's notes list.
            GraphicalDomainObjectBase graphicalNote = (GraphicalDomainObjectBase)new Commands.AddNewGraphicalChildCommand(this, ObjectType.GraphicalNote, shapeData, graphicalNoteType).Execute();
            
            return graphicalNote.ChildGraphicalNotes[graphicalNote.ChildGraphicalNotes.Count - 1];
        }

        /// <summary>
        /// Adds the new graphical note.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="shapeData">The shape data.</param>
        /// <param name="graphicalNoteType">Type of the graphical note.</param>
        /// <returns></returns>
        public GraphicalNote AddNewGraphicalNote(string name, IShapeData shapeData, GraphicalNoteType graphicalNoteType)
        {
            GraphicalDomainObjectBase graphicalNote = (GraphicalDomainObjectBase)new Commands.AddNewGraphicalChildCommand(this, ObjectType.GraphicalNote, name, shapeData, graphicalNoteType).Execute();

            // Same as the overload above, with the note given the supplied name.
            return graphicalNote.ChildGraphicalNotes[graphicalNote.ChildGraphicalNotes.Count - 1];
        }

        #region Methods that supports commands infrastructure (internal)

        /// <summary>
        /// Adds the new graphical object internal.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="shapeData">The shape data.</param>
        /// <param name="graphicalNoteType">Type of the graphical note.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        internal ProjectDomainObjectBase AddNewGraphicalObjectInternal(ObjectType objectType, IShapeData shapeData, GraphicalNoteType graphicalNoteType)
        {
            ProjectDomainObjectBase graphicalChild;

            // Only notes are supported as graphical children; any other object type throws
            // NotSupportedException.
            switch (objectType)
            {
                case ObjectType.GraphicalNote:
                    graphicalChild = ChildGraphicalNotes.AddNew(shapeData, graphicalNoteType);
                    break;
                default:
                    throw GetObjectTypeNotSupportedException(objectType);
            }

            return graphicalChild;
        }

        /// <summary>
        /// Adds the new graphical object internal.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="name">The name.</param>
        /// <param name="shapeData">The shape data.</param>
        /// <param name="graphicalNoteType">Type of the graphical note.</param>
        /// <returns></returns>
        internal ProjectDomainObjectBase AddNewGraphicalObjectInternal(ObjectType objectType, string name, IShapeData shapeData, GraphicalNoteType graphicalNoteType)
        {
            ProjectDomainObjectBase graphicalChild;

            // Same rule as the overload above: any type other than a note throws.
            switch (objectType)
            {
                case ObjectType.GraphicalNote:
                    graphicalChild = ChildGraphicalNotes.AddNew(name, shapeData, graphicalNoteType);
                    break;
                default:
                    throw GetObjectTypeNotSupportedException(objectType);
            }

            return graphicalChild;
        }

        #endregion Methods that supports commands infrastructure (internal)

        /// <summary>
        /// Gets the object type not supported exception.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns></returns>
        private Exception GetObjectTypeNotSupportedException(ObjectType objectType)
        {
            // The message names both the requested child type and this object's own ObjectType.
            return new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.ChildTypeMisMatchOnParentExceptionString, objectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Moves the associated graphical objects.
        /// </summary>
        internal virtual void MoveAssociatedGraphicalObjects()
        {
        }
    }
}
