/*
 * Creating a screen links it to its room, reserves a component number in
 * DynamicComponentNumberManager and builds one function group for each non-global group in the
 * owning keypad's model. Each of those groups is added through
 * AddNewTouchscreenFunctionGroupCommand. Loading goes through FetchInternal, which checks the
 * delete manager and then the shared cache before reading a row. InitializeFromDatabase caches the
 * object before it fetches the area, so the area finds this same instance. Every property change
 * goes through SetPropertyInternal, and association callbacks plus a PropertyChanged subscription
 * keep the area link, deleting the screen once the area stops being a leaf. WriteProperties writes
 * the state out for saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a user interface to allow for interaction on 
    /// a Touchscreen, defined for a certain Design Area.
    /// </summary>	
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Project team accepts the risk")]
    public class TouchscreenAreaUserInterface : ProjectDomainObjectBase, IAssociationObject<TouchscreenAreaUserInterface, Area>, IDynamicComponent
    {
        #region Instance Variables
        /// <summary>
        /// Area link. It stays null until the first assignment through LazyLoadAreaAssignedTo, and
        /// a null field reads as no area assigned.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Area> areaAssignedTo;
        /// <summary>
        /// Backing list for this screen's function groups. It is created and fetched on first use
        /// of ChildTouchscreenFunctionGroups, not in the constructor.
        /// </summary>
        private TouchscreenFunctionGroupList childTouchscreenFunctionGroups;

        /// <summary>
        /// Text shown on the panel. SetPropertyInternal copies every change into Name as well, so
        /// the two stay equal after any set through DisplayAreaName.
        /// </summary>
        private string displayAreaName; // string, max 19
        /// <summary>
        /// Reference to the default group. It is null when it was neither read from a row nor set,
        /// and then DefaultFunctionGroup returns null and WriteProperties stores 0.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, TouchscreenFunctionGroup> defaultFunctionGroup;      
        #endregion

        #region Static Registration

        /// <summary>
        /// Runs once for the type, before any instance is used, so the TouchDisplayNameMaxLength
        /// rule for DisplayAreaName exists before any property is set. The rule is labelled with
        /// the touchscreen-area tree node string.
        /// </summary>
        static TouchscreenAreaUserInterface()
        {
            TouchDisplayNameMaxLength.Create(typeof(TouchscreenAreaUserInterface), "DisplayAreaName", (I18NStringKey)I18NStringKey.StringLiteral_ObjectTreeView_Node_TouchscreenArea);

        }
        #endregion


     
        #region Constructors

        /// <summary>
        /// To be used only by the factory fetch and save type methods
        /// </summary>
        private TouchscreenAreaUserInterface()
        {
            // Only the object type is set here. Every other field is filled afterwards by
            // InitializeFromDatabase, either directly or through DBFetch.
            ObjectType = ObjectType.TouchscreenAreaUserInterface;
        }

        /// <summary>
        /// Instantiates a new TouchscreenAreaUserInterface for the given Area.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="belridorParent"></param>
        /// <param name="associatedArea"></param>
        private TouchscreenAreaUserInterface(string name, TouchscreenDeviceUserInterface belridorParent, Area associatedArea)
            : base(ObjectType.TouchscreenAreaUserInterface, name, belridorParent)
        {
            // Checked before any side effect, so a null area leaves behind no reserved component
            // number and no created groups.
            if (associatedArea == null)
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)I18NStringKey.Argument_Null);
            }
            associatedArea.AssignTouchscreenAreaUserInterface(this);
            // The display name starts out equal to the constructor name. It is assigned to the
            // field directly, so no rule check and no change event runs for it here.
            displayAreaName = name;
            // Reserves a component number for this screen. ComponentNumber reads it back, and
            // DeleteInternal releases it.
            DynamicComponentNumberManager.AddComponent(this);
            // Runs last because it walks up to the ControlStationDevice ancestor, which needs the
            // parent passed to the base constructor to be in place already.
            CreateDescendants();
        }

        /// <summary>
        /// Creates one function group for each entry in the keypad model's
        /// TouchscreenFunctionGroupInfoList whose IsGlobal is false, in list order. The ancestor is
        /// cast directly to DynamicKeypad, so any other ControlStationDevice type throws
        /// InvalidCastException. For example, a model list of four entries of which one is global
        /// yields three groups here.
        /// </summary>
        private void CreateDescendants()
        {

            //add touchscreen FunctionGroups based on the infolist in the TouchscreenInfoList
            foreach (TouchscreenFunctionGroupInfo functionGroup in ((DynamicKeypad)GetAncestorObject(ObjectType.ControlStationDevice)).ModelInfo.TouchscreenFunctionGroupInfoList.Where(functionGroup => !functionGroup.IsGlobal))
            {
                // Uses the public command path, so each group is created the same way a group
                // added later by the user would be.
                AddNewTouchscreenFunctionGroup(functionGroup);
            }
        }
        #endregion

        #region Private Properties

        #region ReferenceLazyLoad Properties
        /// <summary>
        /// Wraps areaAssignedTo. The getter returns null while no wrapper exists; the setter
        /// creates the wrapper on the first assignment and afterwards only replaces its value.
        /// </summary>
        private Area LazyLoadAreaAssignedTo
        {
            get { return (areaAssignedTo == null) ? null : areaAssignedTo.Value; }
            set
            {
                if (areaAssignedTo == null)
                {
                    areaAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Area>(value);
                }
                else
                {
                    areaAssignedTo.Value = value;
                }
            }
        }
        #endregion
        #endregion


        #region Public Properties

        /// <summary>
        /// Gets/sets the DefaultFunctionGroup property of this DomainObject.
        /// </summary>
        /// <value>TouchscreenFunctionGroup</value>

        public TouchscreenFunctionGroup DefaultFunctionGroup
        {
            // Resolves through the lazy reference. For an object read from the database, the
            // reference holds an id and TouchscreenFunctionGroup.Fetch as its loader.
            get { return (defaultFunctionGroup == null) ? null : defaultFunctionGroup.Value; }
            // Routed through SetProperty so the change reaches SetPropertyInternal, with its
            // pre-validation and dirty marking.
            set { SetProperty("DefaultFunctionGroup", value); }
        }

        /// <summary>
        /// Gets/sets the DisplayAreaName property of this DomainObject. (Name to be 
        /// Displayed to the user.  Max 19 characters).
        /// </summary>
        /// <value> string, max 19</value>
        public string DisplayAreaName
        {
            get { return displayAreaName; }
            set
            {
                // Goes through SetPropertyInternal, which also renames the object to the same
                // text.
                SetProperty("DisplayAreaName", value);
            }
        }



        /// <summary>
        /// Gets the TouchscreenFunctionGroup list in this DomainObject.
        /// </summary>
        /// <value>TouchscreenFunctionGroupList</value>
        private TouchscreenFunctionGroupList ChildTouchscreenFunctionGroups
        {
            get
            {
                // Created only on first access, and the first caller pays for the database Fetch.
                // On a brand-new screen that first caller is CreateDescendants.
                if (childTouchscreenFunctionGroups == null)
                {
                    childTouchscreenFunctionGroups = new TouchscreenFunctionGroupList(this, "ChildTouchscreenFunctionGroups");
                    childTouchscreenFunctionGroups.Fetch();
                }
                return childTouchscreenFunctionGroups;
            }
        }

        /// <summary>
        /// Gets the AreaAssignedTo of the TouchscreenAreaUserInterface.
        /// </summary>
        /// <value>Area</value>
        public Area AreaAssignedTo
        {
            get { return LazyLoadAreaAssignedTo; }
        }

        /// <summary>
        /// Gets the Companion ComponentNumber of this TouchscreenAreaUserInterface.
        /// </summary>
        public ushort ComponentNumber
        {
            // Not stored in a field. It is looked up by this object in
            // DynamicComponentNumberManager, where the constructor registered it.
            get { return DynamicComponentNumberManager.GetComponentNumber(this); }
        }
        /// <summary>
        /// Gets the Starting Companion ComponentNumber of this TouchscreenAreaUserInterface.
        /// </summary>
        public ushort StartingComponentNumber
        {
            // Read from the owning keypad's TouchscreenDeviceInfo and narrowed to ushort. Like
            // CreateDescendants, it requires the ControlStationDevice ancestor to be a
            // DynamicKeypad.
            get { return (ushort)((DynamicKeypad)GetAncestorObject(ObjectType.ControlStationDevice)).TouchscreenDeviceInfo.FirstTouchscreenAreaUserInterfaceComponentNumber; }
        }
        /// <summary>
        /// Gets the max number of Companion ComponentNumbers that can be assigned.
        /// </summary>
        public ushort MaximumNumberOfComponents
        {
            // Same source and the same DynamicKeypad cast as StartingComponentNumber, narrowed to
            // ushort.
            get { return (ushort)((DynamicKeypad)GetAncestorObject(ObjectType.ControlStationDevice)).TouchscreenDeviceInfo.MaxNumberOfTouchscreenAreaUserInterfaces; }
        }
        #endregion

        #region DBFetch methods
       
       
        /// <summary>
        /// Should not be used explicitly. To be used only by the factory methods.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="id"></param>
        /// <returns>TouchscreenAreaUserInterface</returns>
        private static TouchscreenAreaUserInterface FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id that is pending deletion is never rebuilt or returned; the caller gets null.
            if (DeleteManager.IsContained(ObjectType.TouchscreenAreaUserInterface, id)) return null;
            // A cached instance takes precedence over the reader, so repeated loads of the same id
            // share one object and that reader row is not read.
            var touchscreenAreaUserInterface = Cache.GetCache().Get(ObjectType.TouchscreenAreaUserInterface, id) as TouchscreenAreaUserInterface;
            if (touchscreenAreaUserInterface == null)
            {
                touchscreenAreaUserInterface = new TouchscreenAreaUserInterface();
                // A null reader means a lookup by id through Fetch. Otherwise the current row of
                // the caller's reader is used, as LoadAllObjectsFromDB and the list fetch do.
                if (reader == null)
                {
                    touchscreenAreaUserInterface.DBFetch(id);
                }
                else
                {
                    touchscreenAreaUserInterface.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(touchscreenAreaUserInterface);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Used by commands to create new TouchscreenAreaUserInterface objects.
        /// </summary>
        internal static TouchscreenAreaUserInterface Create(string name, TouchscreenDeviceUserInterface belridorParent, Area associatedArea)
        {           
            return new TouchscreenAreaUserInterface(name, belridorParent, associatedArea);
        }
        /// <summary>
        /// Factory method that Fetches using a DataReader and conditionally inserts into a cache.
        /// </summary>
        internal static TouchscreenAreaUserInterface CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is taken from the current row first, so the delete manager and the cache can
            // be checked before anything is built.
            return FetchInternal(GetTouchscreenAreaUserInterfaceIdFromReader(reader), reader);
        }

        /// <summary>
        /// Factory method that fetches from the database using the given id.
        /// Recommended method to fetch an object that has not been previously been fetched.
        /// </summary>
        /// <param name="id"></param>
        /// <returns>TouchscreenAreaUserInterface</returns>
        public static TouchscreenAreaUserInterface Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the Id of TouchscreenAreaUserInterface from a DataReader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>uint (id of TouchscreenAreaUserInterface)</returns>
        public static uint GetTouchscreenAreaUserInterfaceIdFromReader(IBelridorDataReader reader)
        {
            // The reader's value is nullable, as the HasValue check in InitializeFromDatabase
            // shows. Casting a null id to uint throws InvalidOperationException.
            return (uint)reader.GetUInt32("TouchscreenAreaUserInterfaceID");
        }

        /// <summary>
        /// Used to fetch a TouchscreenAreaUserInterface from the database using an id.
        /// </summary>
        protected void DBFetch(uint id)
        {
            // The provider is disposed when the block ends. InitializeFromDatabase runs only when
            // the query returns a row.
            using (IDBProvider dataObject = DataAccessManager.NewProjectProvider("sel_TouchscreenAreaUi"))
            {
                dataObject.Add("@TouchscreenAreaUiID", id);
                IBelridorDataReader reader = dataObject.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// To be used exclusively by Fetch methods and SetInfo methods.
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Raised back to false at the end, so calls made while loading, such as SetWhereUsed
            // and SetParent, run with events suppressed.
            this.SuppressEvent = true;

            id = GetTouchscreenAreaUserInterfaceIdFromReader(reader);

            // Required column read with the not-null accessor, unlike the template ids below,
            // which use the nullable one.
            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedID);

            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            displayAreaName = reader.GetNotNullString("DisplayAreaName");
            // Keeps only the stored id with TouchscreenFunctionGroup.Fetch as its loader, instead
            // of reading the group row here.
            this.defaultFunctionGroup = new ReferenceLazyLoad<uint, ObjectType, TouchscreenFunctionGroup>(reader.GetUInt32("DefaultFunctionGroupId"), TouchscreenFunctionGroup.Fetch);
            // The parent is set up the same way, as an id plus
            // TouchscreenDeviceUserInterface.Fetch.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                             reader.GetUInt32("ParentTouchscreenDeviceUiID"), TouchscreenDeviceUserInterface.Fetch)
                          );

            MarkOld();

            Cache.GetCache().Add(this);   // this has to be done after the DB properties are populated


            if (reader.GetUInt32("AreaAssignedToID").HasValue)//this touchscreen is created as a result of the area but area is created after the touchscreen is created so we need to create an area if it doesnt exist already
            {
                // Loading the area can lead back to this id. Because this object is already
                // cached, FetchInternal hands back this instance rather than reading the row
                // again.
                Area tempObject = Area.Fetch(reader.GetNotNullUInt32("AreaAssignedToID"));
                // The call is made so the area sets up its association with this screen; the
                // returned value is not used.
                tempObject.GetAssignedTouchscreenAreaUserInterface();
            }

            MarkOld();
            // Events resume only after the fields, the cache entry and the area link are all in
            // place.
            SuppressEvent = false;
        }
        #endregion

        #region Internal and Protected Methods

        /// <summary>
        /// All implementing classes must define this method.
        /// Programmatically centralizes the logic for deleting all child objects for the object.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Deletes the groups owned by this screen. Groups held directly by the device are
            // handled in DeleteInternal.
            ChildTouchscreenFunctionGroups.DeleteAll();
        }


        /// <summary>
        /// Programmatically centralizes the logic of deleting (not necessarily removing) an object.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Releases the number reserved in the constructor so another screen can be given it.
            DynamicComponentNumberManager.RemoveComponent(this);
            var touchscreenDeviceUserInterface = ((TouchscreenDeviceUserInterface)BelridorParent);
            var areaUis = touchscreenDeviceUserInterface.GetChildTouchscreenAreaUserInterfaces();
            // True only when this is the device's last remaining screen, and only then are the
            // device's own function groups deleted too. For example, with screens A and B on one
            // device, deleting A keeps the device groups, and deleting B afterwards removes them.
            if (areaUis.Count == 1 && areaUis[0] == this)
            {
                // Iterates over a copy because each Delete can change the device's collection
                // during the loop.
                foreach (var touchscreenFunctionGroup in new List<TouchscreenFunctionGroup>(touchscreenDeviceUserInterface.GetChildTouchscreenFunctionGroups()))
                {
                    touchscreenFunctionGroup.Delete();
                }
            }
            // Base deletion runs last, after the component number and the device groups are dealt
            // with.
            base.DeleteInternal();

        }
        /// <summary>
        /// Used internally to set the value of this DomainObject's properties.
        /// Not meant for external use.
        /// </summary>
        /// <param name="propertyName">Name of the property to assign.</param>
        /// <param name="propertyValue">Value to assign to the property.</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation runs before any branch touches a field or raises an event.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue = null;
            switch (propertyName)
            {
                case "DefaultFunctionGroup":
                    // For this property the returned old value is the previous lazy reference
                    // wrapper, or null if none existed, not the group itself.
                    oldValue = this.defaultFunctionGroup;

                    TouchscreenFunctionGroup newDefaultFunctionGroup = (TouchscreenFunctionGroup)propertyValue;

                    // Compares the resolved groups, so assigning the current group again changes
                    // nothing and raises nothing.
                    if (this.DefaultFunctionGroup != newDefaultFunctionGroup)
                    {
                        // A wrapper around the instance replaces the id-based wrapper that was
                        // read from the database.
                        this.defaultFunctionGroup = new ReferenceLazyLoad<uint, ObjectType, TouchscreenFunctionGroup>(newDefaultFunctionGroup);
                        RaisePropertyChangeAndMarkDirty("DefaultFunctionGroup");
                    }

                    break;


                case "DisplayAreaName":
                    oldValue = displayAreaName;
                    string newDisplayAreaName = (string)propertyValue;

                    // Ordinal comparison, so a change in case alone, such as Lobby to LOBBY, still
                    // counts as a change and is saved.
                    if (displayAreaName != newDisplayAreaName)
                    {
                        displayAreaName = newDisplayAreaName;
                        // Keeps Name in step with the display text. Name is what the list's
                        // duplicate check compares.
                        Name = displayAreaName;
                        RaisePropertyChangeAndMarkDirty("DisplayAreaName");
                    }
                    break;

                default:
                    // Other property names are handled by the base class, and its returned old
                    // value is passed through unchanged.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }




        #region Child DomainObject Methods

        /// <summary>
        /// // this method is used internally to add a new TouchScreenFunctionGroup to the TouchscreenAreaUserInterface.
        /// </summary>
        /// <param name="touchscreenFunctionGroupInfo"></param>
        /// <returns>DomainObjectBase</returns>		

        internal DomainObjectBase AddNewTouchscreenFunctionGroupInternal(TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            // All four Internal overloads pass straight to the child list. They differ only in
            // whether an index, a name, or both are given, and Add variants append while Insert
            // variants place at the index.
            return ChildTouchscreenFunctionGroups.AddNew(touchscreenFunctionGroupInfo);
        }

        /// <summary>
        /// // this method is used internally to add a new TouchScreenFunctionGroup to the TouchscreenAreaUserInterface.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="touchscreenFunctionGroupInfo"></param>
        /// <returns>DomainObjectBase</returns>		

        internal DomainObjectBase AddNewTouchscreenFunctionGroupInternal(int index, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            return ChildTouchscreenFunctionGroups.InsertNew(index, touchscreenFunctionGroupInfo);
        }

        /// <summary>
        /// // this method is used internally to add a new TouchScreenFunctionGroup to the TouchscreenAreaUserInterface.
        /// </summary>
        /// <param name="childName"></param>
        /// <param name="touchscreenFunctionGroupInfo"></param>
        /// <returns>DomainObjectBase</returns>		

        internal DomainObjectBase AddNewTouchscreenFunctionGroupInternal(string childName, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            return ChildTouchscreenFunctionGroups.AddNew(childName, touchscreenFunctionGroupInfo);
        }

        /// <summary>
        /// // this method is used internally to add a new TouchScreenFunctionGroup to the TouchscreenAreaUserInterface.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="childName"></param>
        /// <param name="touchscreenFunctionGroupInfo"></param>
        /// <returns>DomainObjectBase</returns>		

        internal DomainObjectBase AddNewTouchscreenFunctionGroupInternal(int index, string childName, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            return ChildTouchscreenFunctionGroups.InsertNew(index, childName, touchscreenFunctionGroupInfo);
        }

        /// <summary>
        /// This method is used internally to insert a
        /// TouchscreenFunctionGroup into the TouchscreenFunctionGroupList.
        /// </summary>
        /// <param name="child" type="TouchscreenFunctionGroup"></param>
        /// <returns>void</returns>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // Function groups are the only child type accepted. Any other type throws
            // NotSupportedException with a localized message naming the child and this object
            // type.
            if (child.ObjectType == ObjectType.TouchscreenFunctionGroup)
            {
                ChildTouchscreenFunctionGroups.Add((TouchscreenFunctionGroup)child);
            }

            else
            {
                //if it is not a TouchscreenFunctionGroup then we just throw an exception
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.OperationNotSpecifiedForType, child.ToString(), ObjectType.ToString()));
            }
        }

        /// <summary>
        /// This method is used internally to insert a
        /// TouchscreenFunctionGroup into the TouchscreenFunctionGroupList.
        /// </summary>
        /// <param name="child" type="TouchscreenFunctionGroup"></param>
        /// <returns>void</returns>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.TouchscreenFunctionGroup)
            {
                // Same type check as the overload above, inserting at the given index instead of
                // appending.
                ChildTouchscreenFunctionGroups.Insert(index, (TouchscreenFunctionGroup)child);
            }

            else
            {
                //if it is not a TouchscreenFunctionGroup then we just throw and exception
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.OperationNotSpecifiedForType, child.ToString(), ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Finds the TouchscreenFunctionGroup's list that owned the TouchscreenFunctionGroup and insert (load) into it.
        /// </summary>
        /// <param name="child">TouchscreenFunctionGroup</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.TouchscreenFunctionGroup)
            {
                // Same type check. The child goes in through the list's LoadItem rather than Add
                // or Insert.
                ChildTouchscreenFunctionGroups.LoadItem((TouchscreenFunctionGroup)child);
            }

            else
            {
                //if it is not a TouchscreenFunctionGroup then we just throw and exception
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.OperationNotSpecifiedForType, child.ToString(), ObjectType.ToString()));
            }
        }
        /// <summary>
        /// Retrieves a list of TouchscreenFunctionGroup DomainObjects that are children of this 
        /// TouchscreenAreaUserInterface object.
        /// </summary>
        /// <returns></returns>
        public System.Collections.ObjectModel.ReadOnlyCollection<TouchscreenFunctionGroup> GetChildTouchscreenFunctionGroups()
        {
            // A read-only view. Adding or moving groups goes through the command methods further
            // down.
            return ChildTouchscreenFunctionGroups.GetContents();
        }






        /// <summary>
        /// Read only collection of all TouchscreenFunctionGroups in this TouchscreenAreaUserInterface.
        /// </summary>
        /// <value>BelridorObservableReadOnlyCollection of TouchscreenFunctionGroups</value>
        public BelridorObservableReadOnlyCollection<TouchscreenFunctionGroup> ObservableTouchscreenFunctionGroups
        {
            // Observable counterpart of GetChildTouchscreenFunctionGroups, drawn from the same
            // backing list.
            get { return ChildTouchscreenFunctionGroups.GetObservableContents(); }
        }


        #endregion

        #endregion




        #region Association Methods and Event Handlers

        /// <summary>
        /// Used internally to give callback methods to the Associations
        /// </summary>
        void IAssociationObject<TouchscreenAreaUserInterface, Area>.SetAssociationCallback(AssociationCallbackMethods<TouchscreenAreaUserInterface, Area> callbackMethods)
        {
            // The unassign delegate is chosen at the moment of this call. If an area is already
            // linked it is that area's UnassignTouchscreenAreaUserInterface, otherwise the
            // callback object's null delegate, and it is not refreshed if the area changes later.
            callbackMethods.SetCallbackMethods(GetAssociatedArea, SetAssociatedArea, LazyLoadAreaAssignedTo != null ? LazyLoadAreaAssignedTo.UnassignTouchscreenAreaUserInterface : callbackMethods.NullUnassignDelegate, LoadAssociatedArea);
        }

        #region Associated Object Methods
        /// <summary>
        /// Load path: links the area and subscribes to its changes without marking this object
        /// dirty and without removing an earlier subscription.
        /// </summary>
        private void LoadAssociatedArea(Area area)
        {
            //Load Association does not validate if an association already exists.
            if (LazyLoadAreaAssignedTo != area)
            {
                LazyLoadAreaAssignedTo = area;
                LazyLoadAreaAssignedTo.PropertyChanged += AreaAssignedTo_PropertyChanged;               
            }
        }

        private Area GetAssociatedArea()
        {
            return LazyLoadAreaAssignedTo;
        }

        /// <summary>
        /// Change path: the old area's handler is removed first, so the old area can no longer
        /// delete this screen. A null new area clears the link without a new handler.
        /// </summary>
        private void SetAssociatedArea(Area newAreaAssignedTo)
        {
            if (LazyLoadAreaAssignedTo != newAreaAssignedTo)
            {
                if (LazyLoadAreaAssignedTo != null)
                {
                    LazyLoadAreaAssignedTo.PropertyChanged -= AreaAssignedTo_PropertyChanged;
                }
                LazyLoadAreaAssignedTo = newAreaAssignedTo;
                if (newAreaAssignedTo != null)
                {
                    LazyLoadAreaAssignedTo.PropertyChanged += AreaAssignedTo_PropertyChanged;
                }
                // Raised for every real change, null included, so the next save writes the new
                // AreaAssignedToID.
                RaisePropertyChangeAndMarkDirty("AreaAssignedTo");
            }
        }

        private void AreaAssignedTo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when IsLeaf is the changed property and it now reads false, and then
            // this screen deletes itself. A change back to true does nothing.
            if (e.PropertyName == "IsLeaf" && !AreaAssignedTo.IsLeaf)
            {
                Delete();
            }
        }
        #endregion

        #endregion

        #region Command Support Methods
        /// <summary>
        /// This method adds a TouchscreenFunctionGroup to the current TouchscreenAreaUserInterface.
        /// </summary>
        /// <returns>The new TouchscreenFunctionGroup.</returns>
        public TouchscreenFunctionGroup AddNewTouchscreenFunctionGroup(TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            //Execute a command and add the new child to this
            TouchscreenAreaUserInterface newParent = (TouchscreenAreaUserInterface)((ICommand)
               new AddNewTouchscreenFunctionGroupCommand(this, touchscreenFunctionGroupInfo)).Execute();

            // The command returns the parent it added the group to, and that object is read
            // instead of this. The append overloads take its last group, which is the one just
            // added.
            return newParent.ChildTouchscreenFunctionGroups[newParent.ChildTouchscreenFunctionGroups.Count - 1];
        }

        /// <summary>
        /// This method adds a TouchscreenFunctionGroup to the current TouchscreenAreaUserInterface.
        /// </summary>
        /// <param name="name" type="string">Name of the TouchscreenFunctionGroup.</param>
        /// <returns>The new TouchscreenFunctionGroup.</returns>
        public TouchscreenFunctionGroup AddNewTouchscreenFunctionGroup(string name, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            //Execute a command and add the new child to this
            TouchscreenAreaUserInterface newParent = (TouchscreenAreaUserInterface)((ICommand)
               new AddNewTouchscreenFunctionGroupCommand(this, touchscreenFunctionGroupInfo, name)).Execute();

            return newParent.ChildTouchscreenFunctionGroups[newParent.ChildTouchscreenFunctionGroups.Count - 1];
        }

        /// <summary>
        /// This method adds a TouchscreenFunctionGroup to the current TouchscreenAreaUserInterface.
        /// </summary>
        /// <param name="index" type="int">Position to insert the new TouchscreenFunctionGroup</param>
        /// <returns>The new TouchscreenFunctionGroup.</returns>
        public TouchscreenFunctionGroup AddNewTouchscreenFunctionGroup(int index, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            //Execute a command and add the new child to this
            TouchscreenAreaUserInterface newParent = (TouchscreenAreaUserInterface)((ICommand)
                new AddNewTouchscreenFunctionGroupCommand(this, touchscreenFunctionGroupInfo, index)).Execute();

            // Insert overloads read the group back at the index that was requested.
            return newParent.ChildTouchscreenFunctionGroups[index];
        }

        /// <summary>
        /// This method adds a TouchscreenFunctionGroup to the current TouchscreenAreaUserInterface.
        /// </summary>
        /// <param name="index" type="int">Position to insert the new TouchscreenFunctionGroup</param>
        /// <param name="name" type="string">Name of the TouchscreenFunctionGroup</param>
        /// <returns>The new TouchscreenFunctionGroup.</returns>		
        public TouchscreenFunctionGroup AddNewTouchscreenFunctionGroup(int index, string name, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            //Execute a command and add the new child to this
            TouchscreenAreaUserInterface newParent = (TouchscreenAreaUserInterface)((ICommand)
                new AddNewTouchscreenFunctionGroupCommand(this, touchscreenFunctionGroupInfo, index, name)).Execute();

            return newParent.ChildTouchscreenFunctionGroups[index];
        }

        /// <summary>
        /// This method moves a TouchscreenFunctionGroup to the current TouchscreenAreaUserInterface
        /// </summary>
        /// <param name="child" type="TouchscreenFunctionGroup">TouchscreenFunctionGroup</param>
        public void MoveTouchscreenFunctionGroup(TouchscreenFunctionGroup child)
        {
            //Execute a command 
            ((ICommand)new MoveChildCommand(this, child)).Execute();
        }

        /// <summary>
        /// This method moves a TouchscreenFunctionGroup to the current TouchscreenAreaUserInterface
        /// </summary>
        /// <param name="child" type="TouchscreenFunctionGroup">TouchscreenFunctionGroup</param>
        /// <param name="index">Add FunctionGroup at index</param>
        public void MoveTouchscreenFunctionGroup(int index, TouchscreenFunctionGroup child)
        {
            //Execute a command 
            ((ICommand)new MoveChildCommand(this, child, index)).Execute();
        }

        #endregion
        #region Database Insert and Update methods

        /// <summary>
        /// Writes this TouchscreenAreaUserInterface to the database. Should not be used explicitly.
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for a deleted object, which stops here, so the writer receives
            // only the key.
            writer.Write("Id", Id);

            if (IsDeleted) return;

            writer.Write("WhereUsedId", GetWhereUsedId());
            // Runs before the four template fields are written, so those fields reflect the
            // template state derived from the current parent.
            SetTemplateIDBasedOnParent();

            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            writer.Write("ObjectType", (ushort)this.ObjectType);
            writer.Write("ParentTouchscreenDeviceUserInterfaceID", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            ushort designRevision = 1;   //Always 1 for 1.0 supported Product Lines
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", (int?)SortOrder);
            // One component number fills all three number columns.
            writer.Write("ComponentNumber", ComponentNumber);
            writer.Write("ComponentNumberForProcessor", ComponentNumber);
            writer.Write("ComponentNumberInCommunicationsMaster", ComponentNumber);
            // Direct cast. The id of the ControlStationDevice ancestor is stored as the
            // communications master device.
            var controlStationDevice = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);
            writer.Write("CommunicationsMasterDeviceID", controlStationDevice.Id);
            writer.Write("Name", Name);
            if (AreaAssignedTo != null)
            {
                writer.Write("AreaAssignedToID", AreaAssignedTo.Id);
            }
            else
            {
                // A missing area is written as a null column, while a missing default group
                // further down is written as 0.
                writer.Write("AreaAssignedToID", (int?)null);
            }

            writer.Write("DisplayAreaName", DisplayAreaName);

            if ((defaultFunctionGroup != null) && (defaultFunctionGroup.Value != null))
            {
                writer.Write("DefaultFunctionGroupId", defaultFunctionGroup.Value.Id);
            }
            else
            {
                writer.Write("DefaultFunctionGroupId", 0u);
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Loads all TouchscreenAreaUserInterface objects from the database and adds these to the cache.
        /// </summary>
        /// <param name="reader"></param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            //throw ex if the user tries to pass in a null
            if (reader == null)
                throw new BelridorInvalidArgumentException((I18NStringKey)I18NStringKey.Argument_Null, "reader");

            // Reads every result set the reader holds: all rows of one set, then NextResult, until
            // none is left. Each row goes through the cache-aware factory, so objects that are
            // already loaded are not built twice.
            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
                if (!reader.NextResult()) break;
            }
        }
        #endregion

        #region Cloning Methods
        /// <summary>
        /// This method clones an existing TouchscreenAreaUserInterface.
        /// </summary>
        /// <param name="parent" type="Device">Parent DomainObject</param>
        /// <returns>TouchscreenAreaUserInterface</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            TouchscreenAreaUserInterface newITouchscreenArea = null;
            // A copy is made only under a TouchscreenDeviceUserInterface parent; any other parent
            // gets null.
            if (parent is TouchscreenDeviceUserInterface)
            {
                TouchscreenDeviceUserInterface newTouchscreenDevice = (TouchscreenDeviceUserInterface)parent;
                newTouchscreenDevice.GetNextAvailableNameInList(ObjectType.TouchscreenAreaUserInterface, Name);
                // The copy is created on the new device for the same area as this screen.
                newITouchscreenArea = newTouchscreenDevice.AddNewTouchscreenAreaUserInterface(AreaAssignedTo);
                // Records the original with its copy in the clipboard cache before the properties
                // and children are copied.
                ClipboardContext.Instance.Cache.Add(this, newITouchscreenArea);
                CopySingleChildPropertyInternal(newITouchscreenArea);
            }
            return newITouchscreenArea;
        }

        /// <summary>
        /// To be used by the Clone methods to copy the properties of this object to a target.
        /// </summary>
        /// <param name="target" type="DomainObjectBase">Clone object of this</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            TouchscreenAreaUserInterface newTouchscreenAreaUserInterface = (TouchscreenAreaUserInterface)target;
            // Uses the property setter, so validation and the Name update apply to the copy as
            // well.
            newTouchscreenAreaUserInterface.DisplayAreaName = DisplayAreaName;
           
            //Clear all fnc groups that would have been automatically created.
            newTouchscreenAreaUserInterface.ChildTouchscreenFunctionGroups.DeleteAll();

            // Pastes this screen's groups only after the copy's automatically created ones are
            // gone, so the copy ends up with just the copied set.
            ChildTouchscreenFunctionGroups.PasteAllIn(newTouchscreenAreaUserInterface);
        }



        /// <summary>
        /// Internal Implementation of cloning objects within a column. One t0 many.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Only the child groups take part. The area link was already set when the copy was
            // created.
            ChildTouchscreenFunctionGroups.CloneAssociations();
        }

        #endregion
        #region Name Utilities

        /// <summary>
        /// Returns the next unique default name among ObjectTypes in this list.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="baseName"></param>
        /// <returns>string</returns>
        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
            // Only function group names are made unique. Any other object type gets baseName back
            // unchanged.
            if (objectType == ObjectType.TouchscreenFunctionGroup)
            {
                return ChildTouchscreenFunctionGroups.GenerateNextObjectNameInList(baseName);
            }

            else
            {
                return baseName;
            }

        }

        #endregion
        #region Clones

        /// <summary>
        /// Internal Implementation of comparing a clone object with the original.
        /// </summary>
        /// <param name="cloneDomainObject"></param>
        /// <returns>bool</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            TouchscreenAreaUserInterface tsAreaUserInterfaceClone = (TouchscreenAreaUserInterface)cloneDomainObject;
            // Both conditions must hold: the group lists are clones of each other, and the display
            // names are equal by ordinal comparison. The argument is cast directly, so an object
            // of another type throws InvalidCastException.
            if (!(ChildTouchscreenFunctionGroups.IsCloneOf(tsAreaUserInterfaceClone.ChildTouchscreenFunctionGroups)
                && (DisplayAreaName == tsAreaUserInterfaceClone.DisplayAreaName)))
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
