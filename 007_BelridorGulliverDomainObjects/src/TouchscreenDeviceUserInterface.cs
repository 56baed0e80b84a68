/*
 * Models the user interface of one touchscreen device under a dynamic keypad. It owns a list of
 * area pages and a list of function groups, each loaded from the project database the first time
 * it is accessed, and holds a time-out page and a default area page, where setting one clears the
 * other. Objects come from FetchInternal, which checks the delete manager and the cache before
 * reading a row; InitializeFromDatabase then computes the page, output and button counters by
 * walking the child lists. Adds and moves run through commands whose results are read back from
 * the child lists. WriteProperties writes the row, and the copy, clone and comparison overrides
 * support paste and clone.
 */
using System;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Instance of this class represents a Touchscreen connecting to the System.
    /// </summary>
    public class TouchscreenDeviceUserInterface : ProjectDomainObjectBase, IDynamicComponent
    {
        #region Constructor & Destructor

        /// <summary>
        /// Runs once per type and registers two count-limit business rules: one tied to
        /// AddNewTouchscreenAreaUserInterfaceCommand and one to
        /// AddNewTouchscreenFunctionGroupCommand, each for this type with its own localized error
        /// key.
        /// </summary>
        static TouchscreenDeviceUserInterface()
        {
            MaxNumberOfTouchscreenAreaUserInterfaces.Create(typeof(AddNewTouchscreenAreaUserInterfaceCommand), typeof(TouchscreenDeviceUserInterface), I18NStringKey.errMaxAreaUserInterfacesReached);
            MaxNumberOfTouchscreenKeypadUserInterfaces.Create(typeof(AddNewTouchscreenFunctionGroupCommand), typeof(TouchscreenDeviceUserInterface), I18NStringKey.errMaxKeypadUserInterfacesReached);
        }

        /// <summary>
        /// Used only by FetchInternal for objects read from the database; unlike the named
        /// constructor, it does not register with DynamicComponentNumberManager.
        /// </summary>
        private TouchscreenDeviceUserInterface()
        {
            ObjectType = ObjectType.TouchscreenDeviceUserInterface;
        }

        /// <summary>
        /// Used by Create for new objects. It registers this object with
        /// DynamicComponentNumberManager so that ComponentNumber can be looked up; DeleteInternal
        /// removes that registration again.
        /// </summary>
        private TouchscreenDeviceUserInterface(string name, DynamicKeypad belridorParent)
            : base(ObjectType.TouchscreenDeviceUserInterface, name, belridorParent)
        {
            DynamicComponentNumberManager.AddComponent(this);
        }

        #endregion

        #region Private Properties
        /// <summary>
        /// Creates the area page list and fetches its contents on the first access only. Every
        /// later call, including the counters, the delete and the copy methods, reuses the same
        /// list, so the database read happens at most once per object.
        /// </summary>
        private TouchscreenAreaUserInterfaceList ChildTouchscreenAreaUserInterfaces
        {
            get
            {
                if (childTouchscreenAreaUserInterfaces == null)
                {
                    childTouchscreenAreaUserInterfaces = new TouchscreenAreaUserInterfaceList(this, "ChildTouchscreenAreaUserInterfaces");
                    childTouchscreenAreaUserInterfaces.Fetch();
                }
                return childTouchscreenAreaUserInterfaces;
            }
        }

        /// <summary>
        /// Same lazy pattern as the area page list: the function group list is created and fetched
        /// on first access.
        /// </summary>
        private TouchscreenFunctionGroupList ChildTouchscreenFunctionGroups
        {
            get
            {
                if (childTouchscreenFunctionGroups == null)
                {
                    childTouchscreenFunctionGroups = new TouchscreenFunctionGroupList(this, "ChildTouchscreenFunctionGroups");
                    childTouchscreenFunctionGroups.Fetch();
                }
                return childTouchscreenFunctionGroups;
            }
        }
        #endregion

        #region Public Properties

        #region Not Saved in the Database

        /// <summary>
        /// Holds a counter computed by InitializeTotalNumberofKeypadPages or copied during paste;
        /// it is not stored in the database. The internal setter raises PropertyChanged only when
        /// the value actually changes.
        /// </summary>
        public int TotalKeypadUserInterfacePages
        {
            get
            {
                return totalKeypadUserInterfacePages;
            }
            internal set
            {
                if (value != totalKeypadUserInterfacePages)
                {
                    totalKeypadUserInterfacePages = value;
                    OnPropertyChanged("TotalKeypadUserInterfacePages");
                }
            }
        }

        /// <summary>
        /// Counter of zone user interfaces across all function groups, computed by
        /// InitializeTotalNumberofOutputs; like the page counter, it raises PropertyChanged only on
        /// a real change.
        /// </summary>
        public int TotalOutputs
        {
            get
            {
                return totalOutputs;
            }
            internal set
            {
                if (value != totalOutputs)
                {
                    totalOutputs = value;
                    OnPropertyChanged("TotalOutputs");
                }
            }
        }

        /// <summary>
        /// This is to treat user created buttons/labels and the remaining energy keypad buttons
        /// as one in the UI layer where when showing the total (currently created) number of buttons and labels
        /// even though the energy keypad might not be currently fetched in the groups collection in the
        /// KUI designer.
        /// </summary>
        public int TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons
        {
            // Computed on every read: the stored count plus the free slots in the energy keypad.
            // For example, with 40 stored and an energy keypad holding 5 buttons, this returns 40
            // + (7 - 5) = 42; with no energy group it returns just 40.
            get { return totalButtonsAndLabels + GetRemainingEnergyKeypadButtonCount(); }
        }

        /// <summary>
        /// Unlike the other counters, this setter raises no PropertyChanged, so bindings to
        /// TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons are not notified through it.
        /// </summary>
        internal int TotalButtonsAndLabels
        {
            get { return totalButtonsAndLabels; }
            set
            {
                if (value != totalButtonsAndLabels)
                {
                    totalButtonsAndLabels = value;
                }
            }
        }

        /// <summary>
        /// Reads through the lazy reference, but writes go through SetPropertyInternal, which runs
        /// business-rule prevalidation and clears DefaultAreaPage when the value changes.
        /// </summary>
        public TouchscreenKeypadUserInterface TimeOutPage
        {
            get { return LazyLoadedTimeOutPage; }
            set { SetPropertyInternal("TimeOutPage", value); }
        }

        public TouchscreenAreaUserInterface DefaultAreaPage
        {
            get { return LazyLoadedDefaultAreaPage; }
            set { SetPropertyInternal("DefaultAreaPage", value); }
        }


        /// <summary>
        /// Returns null when no reference exists yet. On set, it reuses the existing lazy reference
        /// if there is one; otherwise it wraps the value in a new reference, so a null assignment
        /// still leaves a reference object holding null.
        /// </summary>
        private TouchscreenKeypadUserInterface LazyLoadedTimeOutPage
        {
            get { return (timeOutPage == null ? null : timeOutPage.Value); }
            set
            {
                if (timeOutPage != null)
                {
                    timeOutPage.Value = value;
                }
                else
                {
                    timeOutPage = new ReferenceLazyLoad<uint, ObjectType, TouchscreenKeypadUserInterface>(value);
                }
            }
        }

        /// <summary>
        /// Same reuse-or-create handling as LazyLoadedTimeOutPage, for the default area page
        /// reference.
        /// </summary>
        private TouchscreenAreaUserInterface LazyLoadedDefaultAreaPage
        {
            get { return (defaultAreaPage == null ? null : defaultAreaPage.Value); }
            set
            {
                if (defaultAreaPage != null)
                {
                    defaultAreaPage.Value = value;
                }
                else
                {
                    defaultAreaPage = new ReferenceLazyLoad<uint, ObjectType, TouchscreenAreaUserInterface>(value);
                } // if (defaultAreaPage != null)
            } // set
        } // LazyLoadedDefaultAreaPage
        #endregion // Not Saved in the Database

        #region Saved in the Database

        /// <summary>
        /// Derived from the object's registration in DynamicComponentNumberManager rather than read
        /// from the row; WriteProperties writes this value into three columns.
        /// </summary>
        public ushort ComponentNumber
        {
            get { return DynamicComponentNumberManager.GetComponentNumber(this); }
        }

        /// <summary>
        /// Taken from the component number of the nearest DynamicKeypad ancestor's
        /// TouchscreenDeviceInfo and narrowed to ushort.
        /// </summary>
        public ushort StartingComponentNumber
        {
            get { return (ushort)((DynamicKeypad)GetAncestorObject(ObjectType.DynamicKeypad)).TouchscreenDeviceInfo.ComponentNumber; }
        }

        /// <summary>
        /// Always 1, so this user interface claims a single component number.
        /// </summary>
        public ushort MaximumNumberOfComponents
        {
            get { return 1; }
        }

        /// <summary>
        /// The total number of buttons and labels the user is allowed to add to create device user interface.
        /// </summary>
        public int MaxNumberOfTouchButtonsAndLabels { get { return MAX_TOUCHBUTTONSANDLABELS; } }
        #endregion // Saved in the Database
        #endregion Public Properties

        #region Fetch, Create New & Delete

        /// <summary>
        /// Resolves one object by id. It returns null for ids held by the delete manager, reuses a
        /// cached instance when there is one, and otherwise builds an instance from the supplied
        /// reader or, with no reader, from its own query.
        /// </summary>
        private static TouchscreenDeviceUserInterface FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Objects deleted in this session are not resurrected, even if their row or a cached
            // instance still exists.
            if (DeleteManager.IsContained(ObjectType.TouchscreenDeviceUserInterface, id))
                return null;
            TouchscreenDeviceUserInterface touchscreendeviceuserinterface =
                Cache.GetCache().Get(ObjectType.TouchscreenDeviceUserInterface, id) as TouchscreenDeviceUserInterface;
            // Only a cache miss builds a new instance. A cached object is returned as is, and the
            // reader's row is not applied to it.
            if (touchscreendeviceuserinterface == null)
            {
                touchscreendeviceuserinterface = new TouchscreenDeviceUserInterface();

                // Fetch passes a null reader, which triggers a single-row query; the bulk load
                // passes a positioned reader, so the row is consumed without another query.
                if (reader == null)
                {
                    touchscreendeviceuserinterface.DBFetch(id);
                }
                else
                {
                    touchscreendeviceuserinterface.InitializeFromDatabase(reader);
                }

            }


            // Every path, cached or newly built, ends here.
            return ValidateAndReturn(touchscreendeviceuserinterface);
        }

        /// <summary>
        /// Creates an unsaved instance under the given parent; the named constructor assigns its
        /// component number slot.
        /// </summary>
        internal static TouchscreenDeviceUserInterface Create(string name, DynamicKeypad belridorParent)
        {
            TouchscreenDeviceUserInterface td = new TouchscreenDeviceUserInterface(name, belridorParent);
            return td;
        }

        /// <summary>
        /// Reads the id from the current reader row, so the reader must already be positioned on a
        /// row.
        /// </summary>
        internal static TouchscreenDeviceUserInterface CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint id = GetTouchscreenDeviceUserInterfaceIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        public static TouchscreenDeviceUserInterface Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        #endregion

        #region DB Operations

        /// <summary>
        /// Reads the TouchscreenDeviceUiID column, which both the cache lookup and
        /// InitializeFromDatabase use as the object id.
        /// </summary>
        public static uint GetTouchscreenDeviceUserInterfaceIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("TouchscreenDeviceUiID").Value;
        }


        /// <summary>
        /// Runs the sel_TouchscreenDeviceUi procedure for a single id and initializes from the
        /// first row; the provider is disposed when the using block ends.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TouchscreenDeviceUi"))
            {
                provider.Add("@InpTouchscreenDeviceUiID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                // When no row matches, the object stays uninitialized and is not added to the
                // cache, because only InitializeFromDatabase adds it.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }

        }

        /// <summary>
        /// Copies one row into the fields, marks the object as unchanged, caches it and then
        /// computes the three counters. Events are suppressed while fields are set, and the
        /// counters write their backing fields directly, so loading raises no PropertyChanged.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            id = GetTouchscreenDeviceUserInterfaceIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent is kept as a lazy reference resolved through ControlStationDevice.Fetch
            // from ParentDynamicKeypadID, so the parent is not loaded here.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDynamicKeypadID"), ControlStationDevice.Fetch));

            // Both page references keep only the stored id and a fetch delegate; the page objects
            // are loaded on first read of TimeOutPage or DefaultAreaPage.
            timeOutPage = new ReferenceLazyLoad<uint, ObjectType, TouchscreenKeypadUserInterface>(reader.GetNotNullUInt32("TimeOutPageId"), TouchscreenKeypadUserInterface.Fetch);
            defaultAreaPage = new ReferenceLazyLoad<uint, ObjectType, TouchscreenAreaUserInterface>(reader.GetNotNullUInt32("DefaultAreaId"), TouchscreenAreaUserInterface.Fetch);

            // MarkOld and the cache add come after all fields are set and before the counters run.
            // The counters access the child lists, which fetch their contents at that point.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);

            // These walk the area page and function group lists and therefore trigger their first
            // fetch from the database during load.
            InitializeTotalNumberofKeypadPages();
            InitializeTotalNumberofOutputs();
            InitializeTotalButtonsAndLabels();
        } // InitializeFromDatabase()

        /// <summary>
        /// Deletes all area pages first, then all direct function groups.
        /// </summary>
        protected override void DeleteDescendants()
        {
            ChildTouchscreenAreaUserInterfaces.DeleteAll();
            ChildTouchscreenFunctionGroups.DeleteAll();
        }

        /// <summary>
        /// Releases the component number before the base delete runs.
        /// </summary>
        protected override void DeleteInternal()
        {
            DynamicComponentNumberManager.RemoveComponent(this);
            base.DeleteInternal();
        }
        #endregion

        #region Property Change

        /// <summary>
        /// Handles the two page properties locally and keeps them mutually exclusive; all other
        /// property names go to the base class. The value returned is the old value, or the
        /// unchanged current value when nothing changed.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before the equality check, so a business rule can reject a set
            // even when the value would not change.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object oldValue;

            switch (propertyName)
            {
                case "TimeOutPage":
                    oldValue = LazyLoadedTimeOutPage;
                    TouchscreenKeypadUserInterface touchScreenUI = propertyValue as TouchscreenKeypadUserInterface;
                    // A value of the wrong type becomes null through the as cast and is treated as
                    // clearing the time-out page.
                    if (touchScreenUI == oldValue)
                    {
                        return oldValue;
                    }

                    LazyLoadedTimeOutPage = touchScreenUI;
                    // Choosing a time-out page clears the default area page. For example, setting
                    // TimeOutPage to a keypad page while DefaultAreaPage holds an area leaves
                    // DefaultAreaPage null.
                    LazyLoadedDefaultAreaPage = null;
                    // Both properties are raised and marked dirty, because both values may have
                    // changed.
                    RaisePropertyChangeAndMarkDirty("TimeOutPage");
                    RaisePropertyChangeAndMarkDirty("DefaultAreaPage");
                    break;
                case "DefaultAreaPage":
                    oldValue = LazyLoadedDefaultAreaPage;
                    TouchscreenAreaUserInterface areaPage = propertyValue as TouchscreenAreaUserInterface;
                    if (areaPage == oldValue)
                    {
                        return oldValue;
                    }
                    // The reverse rule: choosing a default area page clears the time-out page, and
                    // both notifications follow.
                    LazyLoadedTimeOutPage = null;
                    LazyLoadedDefaultAreaPage = areaPage;

                    RaisePropertyChangeAndMarkDirty("TimeOutPage");
                    RaisePropertyChangeAndMarkDirty("DefaultAreaPage");
                    break;
                default:
                    // Any other property name is handled entirely by the base implementation,
                    // including its own return value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;

        }
        #endregion

        #region Change Parenting

        /// <summary>
        /// These overloads forward to the area page list, appending or inserting at index, with an
        /// optional child name. Each new page carries its associated Area.
        /// </summary>
        internal DomainObjectBase AddNewChildInternalTouchScreenAreaUserInterface(Area associatedArea)
        {
            return ChildTouchscreenAreaUserInterfaces.AddNew(associatedArea);
        }

        internal DomainObjectBase AddNewChildInternalTouchScreenAreaUserInterface(int index, Area associatedArea)
        {
            return ChildTouchscreenAreaUserInterfaces.InsertNew(index, associatedArea);
        }

        internal DomainObjectBase AddNewChildInternalTouchScreenAreaUserInterface(string childName, Area associatedArea)
        {
            return ChildTouchscreenAreaUserInterfaces.AddNew(childName, associatedArea);
        }

        internal DomainObjectBase AddNewChildInternalTouchScreenAreaUserInterface(int index, string childName, Area associatedArea)
        {
            return ChildTouchscreenAreaUserInterfaces.InsertNew(index, childName, associatedArea);
        }

        /// <summary>
        /// Function group counterparts of the area page overloads; each new group is built from a
        /// TouchscreenFunctionGroupInfo.
        /// </summary>
        internal DomainObjectBase AddNewChildInternalTouchscreenFunctionGroup(TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            return ChildTouchscreenFunctionGroups.AddNew(touchscreenFunctionGroupInfo);
        }

        internal DomainObjectBase AddNewChildInternalTouchscreenFunctionGroup(int index, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            return ChildTouchscreenFunctionGroups.InsertNew(index, touchscreenFunctionGroupInfo);
        }

        internal DomainObjectBase AddNewChildInternalTouchscreenFunctionGroup(string childName, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            return ChildTouchscreenFunctionGroups.AddNew(childName, touchscreenFunctionGroupInfo);
        }

        internal DomainObjectBase AddNewChildInternalTouchscreenFunctionGroup(int index, string childName, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            return ChildTouchscreenFunctionGroups.InsertNew(index, childName, touchscreenFunctionGroupInfo);
        }
        /// <summary>
        /// Routes a moved child by its ObjectType to the matching list and appends it there.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TouchscreenAreaUserInterface:
                    ChildTouchscreenAreaUserInterfaces.Add((TouchscreenAreaUserInterface)child);
                    break;
                case ObjectType.TouchscreenFunctionGroup:
                    ChildTouchscreenFunctionGroups.Add((TouchscreenFunctionGroup)child);
                    break;
                default:
                    // Any child type other than an area page or a function group throws
                    // NotSupportedException with a localized message naming the child and this
                    // object's type.
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.errChildObjectTypeNotFound, child.ToString(), ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Same routing as the append overload, but inserts at index in the matching list.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TouchscreenAreaUserInterface:
                    ChildTouchscreenAreaUserInterfaces.Insert(index, (TouchscreenAreaUserInterface)child);
                    break;
                case ObjectType.TouchscreenFunctionGroup:
                    ChildTouchscreenFunctionGroups.Insert(index, (TouchscreenFunctionGroup)child);
                    break;
                default:
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.errChildObjectTypeNotFound, child.ToString(), ObjectType.ToString()));
            }
        }

        // For bulk file open
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TouchscreenAreaUserInterface:
                    ChildTouchscreenAreaUserInterfaces.LoadItem((TouchscreenAreaUserInterface)child);
                    break;
                case ObjectType.TouchscreenFunctionGroup:
                    ChildTouchscreenFunctionGroups.LoadItem((TouchscreenFunctionGroup)child);
                    break;
                default:
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.errChildObjectTypeNotFound, child.ToString(), ObjectType.ToString()));
            }
        }

        #endregion

        #region Children Property

        /// <summary>
        /// Returns read-only snapshots or observable views of the lazily fetched lists; the first
        /// call of any of these triggers the fetch.
        /// </summary>
        public ReadOnlyCollection<TouchscreenAreaUserInterface> GetChildTouchscreenAreaUserInterfaces()
        {
            return ChildTouchscreenAreaUserInterfaces.GetContents();
        }
        public BelridorObservableReadOnlyCollection<TouchscreenAreaUserInterface> ObservableTouchscreenAreaUserInterfaces
        {
            get { return ChildTouchscreenAreaUserInterfaces.GetObservableContents(); }
        }

        public ReadOnlyCollection<TouchscreenFunctionGroup> GetChildTouchscreenFunctionGroups()
        {
            return ChildTouchscreenFunctionGroups.GetContents();
        }
        public BelridorObservableReadOnlyCollection<TouchscreenFunctionGroup> ObservableTouchscreenFunctionGroups
        {
            get { return ChildTouchscreenFunctionGroups.GetObservableContents(); }
        }
        #endregion

        #region Command Invokers

        /// <summary>
        /// Runs the add command, which returns this parent object. The new page is then read back
        /// from the list: the last item for the append overloads, the item at index for the insert
        /// overloads.
        /// </summary>
        public TouchscreenAreaUserInterface AddNewTouchscreenAreaUserInterface(Area associatedArea)
        {
            var command = new AddNewTouchscreenAreaUserInterfaceCommand(this, associatedArea);
            TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)command.Execute();
            // This depends on the command appending, so the newest page is at Count - 1.
            return tdui.ChildTouchscreenAreaUserInterfaces[tdui.ChildTouchscreenAreaUserInterfaces.Count - 1];
        }

        public TouchscreenAreaUserInterface AddNewTouchscreenAreaUserInterface(string name, Area associatedArea)
        {
            var command = new AddNewTouchscreenAreaUserInterfaceCommand(this, associatedArea, name);
            TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)command.Execute();
            return tdui.ChildTouchscreenAreaUserInterfaces[tdui.ChildTouchscreenAreaUserInterfaces.Count - 1];
        }

        public TouchscreenAreaUserInterface AddNewTouchscreenAreaUserInterface(int index, Area associatedArea)
        {
            var command = new AddNewTouchscreenAreaUserInterfaceCommand(this, associatedArea, index);
            TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)command.Execute();
            // This depends on the command inserting at exactly index, so index must be valid for
            // the list.
            return tdui.ChildTouchscreenAreaUserInterfaces[index];
        }

        public TouchscreenAreaUserInterface AddNewTouchscreenAreaUserInterface(int index, string name, Area associatedArea)
        {
            var command = new AddNewTouchscreenAreaUserInterfaceCommand(this, associatedArea, index, name);
            TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)command.Execute();
            return tdui.ChildTouchscreenAreaUserInterfaces[index];
        }

        /// <summary>
        /// Moves are done through MoveChildCommand, with or without a target index.
        /// </summary>
        public void MoveTouchscreenAreaUserInterface(TouchscreenAreaUserInterface child)
        {
            var command = new MoveChildCommand(this, child);
            command.Execute();
        }

        public void MoveTouchscreenAreaUserInterface(int index, TouchscreenAreaUserInterface child)
        {
            var command = new MoveChildCommand(this, child, index);
            command.Execute();
        }
        /// <summary>
        /// The function group invokers mirror the area page ones: the append overloads return the
        /// last group and the insert overloads return the group at index.
        /// </summary>
        public TouchscreenFunctionGroup AddNewTouchscreenFunctionGroup(TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            var command = new AddNewTouchscreenFunctionGroupCommand(this, touchscreenFunctionGroupInfo);
            TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)command.Execute();
            return tdui.ChildTouchscreenFunctionGroups[tdui.ChildTouchscreenFunctionGroups.Count - 1];
        }

        public TouchscreenFunctionGroup AddNewTouchscreenFunctionGroup(string name, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            var command = new AddNewTouchscreenFunctionGroupCommand(this, touchscreenFunctionGroupInfo, name);
            TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)command.Execute();
            return tdui.ChildTouchscreenFunctionGroups[tdui.ChildTouchscreenFunctionGroups.Count - 1];
        }

        public TouchscreenFunctionGroup AddNewTouchscreenFunctionGroup(int index, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            var command = new AddNewTouchscreenFunctionGroupCommand(this, touchscreenFunctionGroupInfo, index);
            TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)command.Execute();
            return tdui.ChildTouchscreenFunctionGroups[index];
        }

        public TouchscreenFunctionGroup AddNewTouchscreenFunctionGroup(int index, string name, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            var command = new AddNewTouchscreenFunctionGroupCommand(this, touchscreenFunctionGroupInfo, index, name);
            TouchscreenDeviceUserInterface tdui = (TouchscreenDeviceUserInterface)command.Execute();
            return tdui.ChildTouchscreenFunctionGroups[index];
        }

        public void MoveTouchscreenFunctionGroup(TouchscreenFunctionGroup child)
        {
            var command = new MoveChildCommand(this, child);
            command.Execute();
        }

        public void MoveTouchscreenFunctionGroup(int index, TouchscreenFunctionGroup child)
        {
            var command = new MoveChildCommand(this, child, index);
            command.Execute();
        }

        #endregion

        #region Internal Functions
        /// <summary>
        /// Writes this object's row through the writer, field by field.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // always need the Id first
            writer.Write("Id", Id);

            // A deleted object writes only its Id and nothing else.
            if (IsDeleted)
            {
                return;
            }
            // then the rest of the props
            writer.Write("WhereUsedId", GetWhereUsedId());
            // The template ID is recomputed from the parent just before it is written, so the
            // written value follows the current parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)ObjectType);
            // Both the parent id and its type come from BelridorParent, so a parent must be set
            // when this runs.
            writer.Write("ParentDynamicKeypadID", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            writer.Write("DesignRevision", (ushort)1);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            // The same component number is written to all three component number columns.
            writer.Write("ComponentNumber", ComponentNumber);
            writer.Write("ComponentNumberForProcessor", ComponentNumber);
            writer.Write("ComponentNumberInCommunicationsMaster", ComponentNumber);
            // The nearest DynamicKeypad ancestor is cast to ControlStationDevice, and its Id is
            // written as the communications master.
            var parentDynamicKeypad = (ControlStationDevice)GetAncestorObject(ObjectType.DynamicKeypad);
            writer.Write("CommunicationsMasterDeviceID", parentDynamicKeypad.Id);
            writer.Write("Name", Name);

            // A missing page is written as 0. On load these ids are read back into lazy
            // references.
            writer.Write("DefaultAreaId", ((DefaultAreaPage != null) ? DefaultAreaPage.Id : 0));
            writer.Write("TimeOutPageId", ((TimeOutPage != null) ? TimeOutPage.Id : 0));
            // The display settings below are written from fixed constants, not from per-object
            // state.
            writer.Write("ActiveBacklight", ActiveBacklightValue);
            writer.Write("InactiveBacklightIntensity", InactiveBacklightIntensityValue);
            // Active and inactive LED intensity are both written from LedIntensityValue.
            writer.Write("ActiveLedIntensity", LedIntensityValue);
            writer.Write("InactiveLedIntensity", LedIntensityValue);
            writer.Write("StandbyTimeout", StandbyTimeoutValue);
            writer.Write("AudibleClickLevel", AudibleClickLevelValue);
            writer.Write("ThemeId", ThemeIdValue);
        } // WriteProperties

        /// <summary>
        /// This function is only called when the project opens. It takes a Project Database 
        /// reader and creates all the DomainObjects that are contained in table 
        /// TouchscreenDeviceUi in the project.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws BelridorInvalidArgumentException before any row is read.
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.errNullArgument, "reader");
            // Walks every row of every result set, so a reader returning several result sets is
            // fully consumed.
            do
            {
                while (reader.Read())
                {
                    // Rows whose id is already cached or deleted create no new object.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        } // LoadAllObjectsFromDB()

        /// <summary>
        /// This method is used to initialize the total number of keypad groups.
        /// </summary>
        private void InitializeTotalNumberofKeypadPages()
        {
            // Counts keypad pages in function groups under every area page, then in direct
            // function groups. For example, area groups with 3 and 2 keypad pages plus one direct
            // group with 1 page give 6.
            this.totalKeypadUserInterfacePages = 0;
            foreach (TouchscreenAreaUserInterface item in ChildTouchscreenAreaUserInterfaces)
            {
                foreach (TouchscreenFunctionGroup functionGroup in item.GetChildTouchscreenFunctionGroups())
                {
                    totalKeypadUserInterfacePages += functionGroup.ObservableTouchscreenKeypadUserInterfaces.Count;
                }
            }

            foreach (TouchscreenFunctionGroup functionGroup in ChildTouchscreenFunctionGroups)
            {
                totalKeypadUserInterfacePages += functionGroup.ObservableTouchscreenKeypadUserInterfaces.Count;
            }
        } // InitializeTotalNumberofKeypadPages()

        /// <summary>
        /// This method is used to initialize the total number of outputs.
        /// </summary>
        private void InitializeTotalNumberofOutputs()
        {
            // Counts zone user interfaces the same two ways: first in function groups under area
            // pages, then in direct function groups.
            this.totalOutputs = 0;
            foreach (TouchscreenAreaUserInterface tscreenAreaUI in ChildTouchscreenAreaUserInterfaces)
            {
                foreach (TouchscreenFunctionGroup functionGroup in tscreenAreaUI.GetChildTouchscreenFunctionGroups())
                {
                    totalOutputs += functionGroup.GetChildTouchscreenZoneUserInterfaces().Count;
                }
            }
            foreach (TouchscreenFunctionGroup functionGroup in ChildTouchscreenFunctionGroups)
            {
                totalOutputs += functionGroup.GetChildTouchscreenZoneUserInterfaces().Count;
            }
        } // InitializeTotalNumberofOutputs()

        /// <summary>
        /// This method is used to initialize the total buttons and labels.
        /// </summary>
        private void InitializeTotalButtonsAndLabels()
        {
            // Sums the button counts of every keypad, first under area pages and then in direct
            // function groups.
            this.totalButtonsAndLabels = 0;

            foreach (TouchscreenAreaUserInterface tscreenAreaUI in ChildTouchscreenAreaUserInterfaces)
            {
                foreach (TouchscreenFunctionGroup functionGroup in tscreenAreaUI.GetChildTouchscreenFunctionGroups())
                {
                    foreach (TouchscreenKeypadUserInterface keypad in functionGroup.GetChildTouchscreenKeypadUserInterfaces())
                    {
                        totalButtonsAndLabels += keypad.ObservableDynamicKeypadButtons.Count;
                    }
                }
            }
            foreach (TouchscreenFunctionGroup functionGroup in ChildTouchscreenFunctionGroups)
            {
                foreach (var keypad in functionGroup.GetChildTouchscreenKeypadUserInterfaces())
                {
                    totalButtonsAndLabels += keypad.ObservableDynamicKeypadButtons.Count;
                    // For audio keypads in direct function groups, the label count is added as
                    // well. For example, 4 buttons and 2 labels add 6.
                    if (keypad is TouchscreenAudioKeypadUserInterface audioKeypadUserInterface)
                    {
                        totalButtonsAndLabels += audioKeypadUserInterface.ObservableTouchscreenLabelUserInterfaces.Count;
                    }
                }
            }
        } // InitializeTotalButtonsAndLabels()

        /// <summary>
        /// Gets the remaining buttons available in the user interface's energy keypad.
        /// </summary>
        private int GetRemainingEnergyKeypadButtonCount()
        {
            // Returns 0 when there is no direct energy function group.
            int buttonCount = 0;

            foreach (var functionGroup in ChildTouchscreenFunctionGroups)
            {
                // Only the first energy group is considered, and only the function groups directly
                // under this object are searched.
                if (functionGroup.FunctionGroupType == TouchscreenFunctionGroupType.Energy)
                {
                    // Reads the first keypad of the energy group, so that group must hold at least
                    // one keypad. For example, 5 buttons give 7 - 5 = 2 remaining.
                    buttonCount = 7 - functionGroup.ObservableTouchscreenKeypadUserInterfaces[0].ObservableDynamicKeypadButtons.Count;
                    break;
                }
            }
            return buttonCount;
        } // GetRemainingEnergyKeypadButtonCount()

        /// <summary>
        /// This method get the total numbers of Buttons and Labels for a specific info object.
        /// This is useful to find out the count of buttons prior to addition of a specific info object.
        /// </summary>
        internal int GetTotalButtonAndLabelCountForFunctionGroupInfo(TouchscreenFunctionGroupInfo functionGroupInfo)
        {
            // A null info gives 0. Otherwise the count is the default keypad's buttons plus a
            // fixed extra for the group type: 2 for Audio, 7 for Energy, and 0 for any other type.
            int totalButtonAndLabelCount = 0;
            if (functionGroupInfo != null)
            {
                totalButtonAndLabelCount = GetTotalButtonAndLabelCountForTouchscreenKeypadInfo(functionGroupInfo.DefaultTouchscreenKeypadInfo);
                if (functionGroupInfo.TouchscreenFunctionGroupType == TouchscreenFunctionGroupType.Audio)
                {
                    // For example, an Audio info whose default keypad has button groups of 4 and 3
                    // buttons gives 7 + 2 = 9.
                    totalButtonAndLabelCount += 2;
                }
                else if (functionGroupInfo.TouchscreenFunctionGroupType == TouchscreenFunctionGroupType.Energy)
                {
                    totalButtonAndLabelCount += 7;
                }
            }
            return totalButtonAndLabelCount;
        } // GetTotalButtonAndLabelCountForFunctionGroupInfo()

        /// <summary>
        /// gets the toatl button and label count for given function group info. also accounting for the current available keypads for this device
        /// </summary>
        public int GetTotalButtonAndLabelCountForDevice(TouchscreenFunctionGroupInfo functionGroupInfo)
        {
            // Projects the device total after adding the given group. For example, a current total
            // of 42 plus an info worth 9 gives 51, which can be compared with
            // MaxNumberOfTouchButtonsAndLabels.
            return this.TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons + this.GetTotalButtonAndLabelCountForFunctionGroupInfo(functionGroupInfo);
        }

        /// <summary>
        /// This method get the total numbers of Buttons and Labels for a specific info object.
        /// This is useful to find out the count of buttons prior to addition of a specific info object.
        /// </summary>
        public int GetTotalButtonAndLabelCountForTouchscreenKeypadInfo(TouchscreenKeypadInfo keypadInfo)
        {
            // A null keypad info gives 0. Otherwise the result is the sum of the button info
            // counts across all referenced button groups.
            int totalButtonAndLabelCount = 0;
            if (keypadInfo != null)
            {
                // Each entry is a reference whose Value is read, so every referenced button group
                // info is resolved here.
                foreach (var touchscreenButtonGroupInfoReference in keypadInfo.TouchscreenButtonGroupInfoList)
                {
                    totalButtonAndLabelCount += touchscreenButtonGroupInfoReference.Value.TouchscreenButtonInfos.Count;
                }
            }
            return totalButtonAndLabelCount;
        } // GetTotalButtonAndLabelCountForTouchscreenKeypadInfo()

        /// <summary>
        /// Asks the matching child list for the next unused name built from baseName.
        /// </summary>
        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
            switch (objectType)
            {
                case ObjectType.TouchscreenAreaUserInterface:
                    return ChildTouchscreenAreaUserInterfaces.GenerateNextObjectNameInList(baseName);
                case ObjectType.TouchscreenFunctionGroup:
                    return ChildTouchscreenFunctionGroups.GenerateNextObjectNameInList(baseName);
            }
            // For any other object type, baseName is returned unchanged.
            return baseName;
        } // GetNextAvailableNameInList()

        #endregion // Internal Functions

        #region Protected Functions (For Copy/cut/paste/play Only)

        /// <summary>
        /// Returns this same instance, not a new object. If this has no area pages and the parent
        /// is a touchscreen user interface, one page is added for the area of the parent's first
        /// page.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            if (ObservableTouchscreenAreaUserInterfaces.Count == 0 && parent is TouchscreenDeviceUserInterface)
            {
                // The parent must already have at least one area page, since index 0 is read.
                Area areaAssignedTo = ((TouchscreenDeviceUserInterface)parent).ObservableTouchscreenAreaUserInterfaces[0].AreaAssignedTo;
                // The page is added through the normal command path, just like a user add.
                AddNewTouchscreenAreaUserInterface(areaAssignedTo);
            }
            return this;
        }

        /// <summary>
        /// Only the area page list is asked to clone its associations; the function group list is
        /// not.
        /// </summary>
        internal override void CloneAssociations()
        {
            ChildTouchscreenAreaUserInterfaces.CloneAssociations();
        }

        /// <summary>
        /// Replaces the target's children with copies of this object's children, then copies the
        /// page and output counters and the two page references.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            TouchscreenDeviceUserInterface targetObject = (TouchscreenDeviceUserInterface)target;
            if (targetObject.ChildTouchscreenFunctionGroups != null)
            {
                // The target's existing function groups and area pages are deleted before pasting,
                // so the target ends up with only the pasted children.
                targetObject.ChildTouchscreenFunctionGroups.DeleteAll();
            }
            if (targetObject.ChildTouchscreenAreaUserInterfaces != null)
            {
                targetObject.ChildTouchscreenAreaUserInterfaces.DeleteAll();
            }

            // Children are pasted in the same order they were deleted: function groups first, then
            // area pages.
            ChildTouchscreenFunctionGroups.PasteAllIn(targetObject);
            ChildTouchscreenAreaUserInterfaces.PasteAllIn(targetObject);

            targetObject.TotalKeypadUserInterfacePages = TotalKeypadUserInterfacePages;
            // Both page assignments run through SetPropertyInternal, which clears the other page
            // whenever one changes, so the order of these assignments decides the target's final
            // pair.
            targetObject.TimeOutPage = TimeOutPage;
            targetObject.TotalOutputs = TotalOutputs;
            targetObject.DefaultAreaPage = DefaultAreaPage;
        }

        /// <summary>
        /// Treats the other object as a clone only if both child lists match by IsCloneOf, the page
        /// and output counters are equal, and both page references compare equal.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            TouchscreenDeviceUserInterface clonedDomainObject = (TouchscreenDeviceUserInterface)cloneDomainObject;

            if (!ChildTouchscreenFunctionGroups.IsCloneOf(clonedDomainObject.ChildTouchscreenFunctionGroups)
                || !ChildTouchscreenAreaUserInterfaces.IsCloneOf(clonedDomainObject.ChildTouchscreenAreaUserInterfaces)
                || this.TotalKeypadUserInterfacePages != clonedDomainObject.TotalKeypadUserInterfacePages
                || this.TotalOutputs != clonedDomainObject.TotalOutputs
                || this.TimeOutPage != clonedDomainObject.TimeOutPage
                || this.DefaultAreaPage != clonedDomainObject.DefaultAreaPage)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Private and Protected Data

        /// <summary>
        /// Backing fields for the lazily fetched child lists; they stay null until the private list
        /// properties are first read.
        /// </summary>
        private TouchscreenAreaUserInterfaceList childTouchscreenAreaUserInterfaces;
        private TouchscreenFunctionGroupList childTouchscreenFunctionGroups;

        // Not saved in the database
        private int totalKeypadUserInterfacePages;
        /// <summary>
        /// Output and button counters are filled by the Initialize methods during load and are
        /// never read from or written to the database.
        /// </summary>
        private int totalOutputs;
        private int totalButtonsAndLabels;

        // Saved in the database
        public const int DISPLAY_NAME_MAXLENGTH = 19;

        /// <summary>
        /// Display names have a length range of 1 to DISPLAY_NAME_MAXLENGTH characters.
        /// </summary>
        public const int DISPLAY_NAME_MINLENGTH = 1;
        private const int GREEN_MODES_MAXCOUNT = 7;
        /// <summary>
        /// Exposed through MaxNumberOfTouchButtonsAndLabels.
        /// </summary>
        private const int MAX_TOUCHBUTTONSANDLABELS = 300;
        /// <summary>
        /// Lazy references filled from TimeOutPageId and DefaultAreaId on load, or created by the
        /// LazyLoaded setters for new objects.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, TouchscreenKeypadUserInterface> timeOutPage;
        private ReferenceLazyLoad<uint, ObjectType, TouchscreenAreaUserInterface> defaultAreaPage;

        /// <summary>
        /// Fixed display values written by WriteProperties for every touchscreen user interface.
        /// </summary>
        internal const byte ActiveBacklightValue = 80;
        internal const byte InactiveBacklightIntensityValue = 10;
        internal const byte LedIntensityValue = 25;
        internal const byte StandbyTimeoutValue = 45;
        internal const byte AudibleClickLevelValue = 2;
        internal const ushort ThemeIdValue = 1;

        #endregion
    } // TouchscreenDeviceUserInterface
}
