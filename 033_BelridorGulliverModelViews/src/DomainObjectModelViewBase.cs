/*
 * Wraps a project domain object in a model view for binding. It forwards the object's name, id,
 * sort order and change events, resolves the parent model view by reflection, and builds display
 * paths with or without the root area. Model views register themselves in ModelViewCache when
 * initialized, so parents, ancestors and collection items are fetched from the cache rather than
 * created here. The nested collections keep UI lists in step with domain collections. One of them
 * merges keypads, sensors and enclosures of an area into one list ordered by type. The
 * where-programmed logic pushes each child up its chain of ancestors and then walks that chain
 * down into a display tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Wrapper class for a BindableBase domain object.
    /// </summary>
    [BelridorLogging]
    public abstract partial class DomainObjectModelViewBase : ModelViewBase, IDomainObjectModelView
    {
        /// <summary>
        /// Maximum allowed length for a domain object
        /// name.
        /// </summary>
        private const int NAME_MAX_LENGTH = 50;

        /// <summary>
        /// Represents the parent modelview for this modelview
        /// </summary>
        private DomainObjectModelViewBase parentDomainObjectModelView = null;

        /// <summary>
        /// Resolved DomainModelView, filled lazily from the parent chain by the DomainModelView
        /// getter or set directly by a subclass.
        /// </summary>
        private DomainModelView domainModelView = null;

        /// <summary>
        /// Raised once by every model view at the end of InitializeMyself with its
        /// LoadProgressIncrement. Because the event is static, one subscriber sees every model view
        /// created in the process.
        /// </summary>
        public static event ModelViewInitializedEventHandler OnModelViewInitialized;

        public delegate void ModelViewInitializedEventHandler(DomainObjectModelViewBase modelView, double increment);

        #region Properities

        /// <summary>
        /// Gets the parent of this model view
        /// </summary>
        /// <value>The parent model view.</value>
        public virtual DomainObjectModelViewBase ParentModelView
        {
            // Each read resolves the parent again from the domain object's BelridorParent, so a
            // reparented domain object yields its new parent model view. The result also
            // overwrites the backing field.
            get
            {
                if (DomainObject != null && DomainObject.BelridorParent != null)
                {
                    // FindInterfaces runs ContainsObjectType on every interface this runtime type
                    // implements. It keeps those shaped like IParentModelViewType with two type
                    // arguments whose second argument is exactly the parent domain object's
                    // runtime type.
                    Type[] interfaceTypes = GetType().FindInterfaces(new TypeFilter(ContainsObjectType), DomainObject.BelridorParent);

                    if (interfaceTypes.Length > 0)
                    {
                        // The first type argument of the matching interface names the parent's
                        // model view type, which ModelViewCache uses to return the registered
                        // model view for the parent domain object. Only the first matching
                        // interface is used.
                        Type[] genericArgumentType = interfaceTypes[0].GetGenericArguments();
                        parentDomainObjectModelView = ModelViewCache.GetModelView(DomainObject.BelridorParent, genericArgumentType[0]);
                    }
                    else
                    {
                        // A domain object that has a parent, wrapped in a model view type that
                        // declares no matching parent interface, makes every read of
                        // ParentModelView throw, including reads made indirectly through paths and
                        // ancestor walks.
                        throw new Exception("No Parent Interface is defined");
                    }
                }


                // With no domain object or no BelridorParent, the value last stored through the
                // protected setter is returned, which is null unless a subclass assigned one.
                return parentDomainObjectModelView;
            }
            protected set
            {
                parentDomainObjectModelView = value;
            }
        }

        public virtual DomainModelView DomainModelView
        {
            get
            {
                // Walks up one parent per call until an ancestor returns a non-null value, then
                // caches it here. A top-level model view with nothing set returns null, which
                // GetFullPathWithoutRootArea dereferences.
                if (ParentModelView != null && domainModelView == null)
                {
                    domainModelView = ParentModelView.DomainModelView;
                }
                return domainModelView;
            }
            protected set
            {
                domainModelView = value;
            }
        }

        /// <summary>
        /// Gets the name property of the modelview.
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name
        {
            get
            {
                if (DomainObject != null)
                {
                    return DomainObject.Name;
                }

                return String.Empty;
            }
            set
            {
                // The write is skipped when the value is unchanged, so the domain object only sees
                // real renames. With no domain object the set is ignored, and the getter returns
                // an empty string.
                if (DomainObject != null && Name != value)
                {
                    DomainObject.Name = value;
                }
            }
        }

        /// <summary>
        /// Gets the 1-based index of the modelview within the collection.
        /// To identify the unique modelview from its parent and type.
        /// The index is nothing but when inserting the object into Project, the number increased.
        /// </summary>
        /// <value>The index.</value>
        public int Index
        {
            // SortOrder is zero-based, so the first inserted object (SortOrder 0) reports Index 1.
            // Reading this with no domain object throws.
            get { return DomainObject.SortOrder + 1; }
        }

        /// <summary>
        /// Gets the value stating if the object represented by the ModelView has been deleted or not.
        /// </summary>
        /// <value>The deleted.</value>
        public Boolean IsDeleted
        {
            get { return DomainObject.IsDeleted; }
        }

        /// <summary>
        /// Determines whether this instance is application level. instances that are children of the project and do not reside inside rootareaparents such as domain and processorsystem
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance is application level; otherwise, <c>false</c>.
        /// </returns>
        public bool IsApplicationLevel
        {
            get
            {
                // Every domain object that does not derive from ProjectDomainObjectBase counts as
                // application level, including ones that are not children of the project.
                return !(DomainObject is ProjectDomainObjectBase);
            }
        }

        /// <summary>
        /// Type of the modelview
        /// </summary>
        /// <value>The type of the object.</value>
        public ObjectType ObjectType
        {
            get
            {
                // Returns INVALID_OBJECTTYPE before Initialize has attached a domain object, so
                // ToString and ancestor searches can run on an uninitialized instance.
                if (DomainObject == null)
                    return ObjectType.INVALID_OBJECTTYPE;
                else
                    return DomainObject.ObjectType;
            }
        }

        /// <summary>
        /// Gets the first part of the path to the object right upto the root area node
        /// </summary>
        /// <returns>first part of the path</returns>
        public string FullPath
        {
            get
            {
                return GetFullPath();
            }
        }

        /// <summary>
        /// Gets the Full path to the object skipping the root area
        /// </summary>
        public string FullPathWithoutRootArea
        {
            get
            {
                return GetFullPathWithoutRootArea();
            }
        }

        /// <summary>
        /// Gets the Full path to the object skipping the root area
        /// </summary>
        public string FullPathWithoutRootAreaForAutomation
        {
            get
            {
                // Swaps every path separator for a single space. For example, with a separator of
                // "/", "Floor1/Lobby" becomes "Floor1 Lobby".
                return FullPathWithoutRootArea.Replace(PathProvider.Separator, " ");
            }
        }

        /// <summary>
        /// Returns the Parent model view only if its a Root Area Parent
        /// </summary>
        public IRootAreaParentModelView RootAreaParentModelView
        {
            get
            {
                // Stays null unless the domain object is a project object whose RootAreaParent is
                // a Domain or a ProcessorSystem. Each case is looked up in the cache with its own
                // model view type.
                IRootAreaParentModelView rootAreaParentModelview = null;
                ProjectDomainObjectBase projDomainObj = DomainObject as ProjectDomainObjectBase;
                if (projDomainObj != null)
                {
                    if (projDomainObj.RootAreaParent is Domain)
                    {
                        rootAreaParentModelview = ModelViewCache.GetModelView<DomainModelView>((Domain)projDomainObj.RootAreaParent);
                    }
                    else if (projDomainObj.RootAreaParent is ProcessorSystem)
                    {
                        rootAreaParentModelview = ModelViewCache.GetModelView<ProcessorSystemModelView>((ProcessorSystem)projDomainObj.RootAreaParent);
                    }
                }
                return rootAreaParentModelview;
            }
        }

        /// <summary>
        /// Property to be used for overriding in BoardModelViewBase to show show the touchscreen not connected message in where programmed result
        /// </summary>
        /// <value><c>true</c> if [show touch screen warning]; otherwise, <c>false</c>.</value>
        public virtual bool ShowTouchScreenWarning
        {
            get
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Represents the backing member for Domain Object.
        /// </summary>
        internal virtual DomainObjectBase DomainObject { get; private set; }

        /// <summary>
        /// Gets the unique ID with within the type for the domain object.
        /// </summary>
        /// <value>The id.</value>
        public UInt32 Id
        {
            get { return DomainObject.Id; }
        }

        /// <summary>
        /// Clears the modelview
        /// </summary>
        public virtual void Unload()
        {
            // Only drops this model view from ModelViewCache. The domain object event
            // subscriptions made in InitializeMyself stay attached.
            ModelViewCache.Remove(this);
        }

        /// <summary>
        /// Default constructor.
        /// Initializes all the member variables.
        /// </summary>
        protected DomainObjectModelViewBase()
        {

        }

        /// <summary>
        /// Initialize the TModelObject.
        /// </summary>
        /// <param name="domainObject"></param>
        protected virtual void InitializeMyself(DomainObjectBase domainObject)
        {
            // The order matters. The domain object is stored before the null check. The change
            // handlers are attached before the model view is cached. The where-programmed list is
            // created before the initialized event, so subscribers see a fully wired instance.
            base.InitializeMyself();

            // Set the DomainObject
            DomainObject = domainObject;

            // Because the assignment happens first, a null argument leaves DomainObject null when
            // the exception is thrown.
            if (DomainObject == null)
            {
                throw new Exception("A modelview can only be created if there is a domain object for it.");
            }

            // Create bindings to the domain object:
            DomainObject.PropertyChanged += DomainObject_PropertyChanged;
            // PropertyChanging and PropertyChanged together keep the cache entry in step when the
            // domain object's Id changes.
            DomainObject.PropertyChanging += DomainObject_PropertyChanging;

            // add to model view cache
            ModelViewCache.Add(this);

            // Initialize the child collection
            ChildItemsForWhereProgrammed = new List<DomainObjectModelViewBase>();
            // The progress increment comes from the virtual LoadProgressIncrement, so subclasses
            // decide how much each initialized model view advances a load progress indicator.
            RaiseModelViewInitializedEvent();
        }

        void DomainObject_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            // The entry that was cached under the old Id is removed before the Id changes.
            // DomainObject_PropertyChanged adds it back once the new Id is in place.
            if (e.PropertyName == "Id")
            {
                ModelViewCache.Remove(this);
            }
        }

        protected void RaiseModelViewInitializedEvent()
        {
            if (OnModelViewInitialized != null)
            {
                OnModelViewInitialized(this, LoadProgressIncrement);
            }
        }

        protected virtual double LoadProgressIncrement
        {
            get
            {
                // The base contributes nothing to load progress. Subclasses that should move a
                // progress indicator override this.
                return 0;
            }
        }
        /// <summary>
        /// Initializes this instance of the TModelObject.
        /// Can also be surrogated to InitializeMyself(IDomainObject domainObject);
        /// </summary>
        public void Initialize(DomainObjectBase domainObject)
        {
            // Public entry point after construction. Every model view must pass through here
            // before most of its properties work, because they read DomainObject.
            InitializeMyself(domainObject);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is programmable for sensor mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is programmable for sensor mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsProgrammableForSensorMode
        {
            get
            {
                // Starts false, so a model view that is none of the checked kinds, or a keypad
                // with no sensor, reports false.
                bool isProgrammableForSensorMode = false;

                // For IsProgrammableForSensorMode value compute
                // 
                // 1. If it is Sensor Device : - Get IsProgrammableForSensorMode from its IsProgrammableForSensorMode Property
                //
                // 2. If it is Control Station Device : - Check for its childCollection to get the modelview collection. 
                //                                      Get IsProgrammableForSensorMode from its Keypad inside ModelviewCollection.
                //
                // 3. If it is Control Station / Keypad : - Check for its childCollection to get the modelview collection. 
                //                                      Get IsProgrammableForSensorMode from its Keypad inside ModelviewCollection.
                // 4. If it is Sensor Device / Keypad : - Get IsProgrammableForSensorMode from its IsProgrammableForSensorMode Property

                if (this is SensorBaseModelView)
                {
                    // Sensors answer directly from their domain object.
                    isProgrammableForSensorMode = (this as SensorBaseModelView).SensorBase.IsProgrammableForSensorMode;
                }

                if (this is ControlStationModelView)
                {
                    // A control station defers to its first device only. An empty device
                    // collection leaves the result false.
                    if ((this as ControlStationModelView).DeviceModelViewCollection.Count > 0)
                    {
                        isProgrammableForSensorMode = ((this as ControlStationModelView).DeviceModelViewCollection[0] as ControlStationDeviceModelView).IsProgrammableForSensorMode;
                    }
                }
                else if (this is ControlStationDeviceModelView)
                {
                    ControlStationDeviceModelView kp = this as ControlStationDeviceModelView;

                    // A keypad device is programmable for sensor mode only when it has a sensor
                    // model view and that sensor reports true.
                    isProgrammableForSensorMode = (kp.SensorModelView != null && kp.SensorModelView.IsProgrammableForSensorMode);
                }

                return isProgrammableForSensorMode;
            }

        }

        /// <summary>
        /// Deletes the bindable object and the underlying System Object.
        /// </summary>
        public virtual void Delete()
        {
            // Deletes the domain object only. The model view leaves its collections and the cache
            // when the collection handlers see the domain change, for example in DeleteItem.
            DomainObject.Delete();
        }

        /// <summary>
        /// Returns the ObjectType ancestor modelview 
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public DomainObjectModelViewBase GetAncestorObject(ObjectType objectType)
        {
            // Checks this instance first, then recurses through ParentModelView. It returns null
            // after the top of the chain. Any ParentModelView exception on the way propagates to
            // the caller.
            if (this.ObjectType == objectType)
            {
                return this;
            }

            if (ParentModelView != null)
            {
                return ParentModelView.GetAncestorObject(objectType);
            }

            return null;
        }

        /// <summary>
        /// Returns the Generic Type ancestor modelview 
        /// </summary>
        /// <returns></returns>
        public T TryGetAncestorObject<T>()
        {
            // For reference types the default result is null. For value types it is the type's
            // default value.
            T requestedType = default(T);
            try
            {
                // The walk starts at this instance, so a model view that already is a T is
                // returned without visiting its parents.
                DomainObjectModelViewBase tempModelView = this;
                while (tempModelView != null)
                {
                    try
                    {
                        // An invalid cast throws InvalidCastException. The inner catch swallows it
                        // and the loop moves on to the parent, so the first ancestor castable to T
                        // wins.
                        requestedType = (T)(object)tempModelView;
                        break;
                    }
                    catch (Exception)
                    {
                        // doesn't need to log because the Try system should never error out.  When this error occurrs, the system
                        // should look for the parent to see if it is of requested type.
                    }
                    tempModelView = tempModelView.ParentModelView;
                }
            }
            catch (Exception)
            {
                // Catches exceptions from the walk itself, such as a ParentModelView getter that
                // throws, and turns them into the default result.
                requestedType = default(T); // should never happen
            }
            return requestedType;
        }

        /// <summary>
        /// Checks to see if a model view matches this model view
        /// </summary>
        /// <param name="modelView"></param>
        /// <returns></returns>
        public virtual Boolean Equals(DomainObjectModelViewBase modelView)
        {
            // If parameter is null return false.
            if (modelView == null || modelView.DomainObject == null)
            {
                // A null argument, or one not yet initialized with a domain object, never matches.
                return false;
            }

            // Only the Id is compared. ObjectType and runtime type play no part, so the two
            // objects are matched by Id alone.
            return Id == modelView.Id;
        }

        /// <summary>
        /// Returns the full path to the domain object
        /// </summary>
        /// <returns>full path to the object with the root area name in the path</returns>
        public virtual string GetFullPath()
        {

            // The configured product type decides the path format. In processor-system hierarchies
            // the processor system name is left out of project-object paths.
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                return GetFullPathWithoutProcessorSystemName();
            }
            else
            {
                return GetFullPathForNonProcessorSystemBasedHierarchyProducts();
            }
        }

        public virtual string FullPathWithoutAreaWithAngleSeparator
        {
            get
            {
                // Uses the localized angle separator string in place of PathProvider.Separator,
                // producing a display form of the path without the root area.
                return FullPathWithoutRootArea.Replace(PathProvider.Separator, VisualIdManager.GetManager().GetString(I18NStringKey.Command_ShowAs_Angle));
            }
        }

        public virtual string GetFullPathWithoutRootArea()
        {
            // Builds the prefix to strip from GetFullPath. It is either the root area name plus a
            // separator, or the processor system name plus a separator, followed by its root area
            // name plus a separator when the object lies under a root area.
            string pathToBeRemoved = string.Empty;

            // When the domain model view has a root area, the prefix is only that area's name. For
            // example, with root area "Site", a separator of "/" and full path
            // "Site/Floor1/Lobby", the result is "Floor1/Lobby".
            if (DomainModelView.RootAreaModelView != null)
            {
                pathToBeRemoved = DomainModelView.RootAreaModelView.Name + PathProvider.Separator;
            }
            else
            {
                // if the rootareamodelview is null (i.e its a processor system level area,
                // check if its the root area for that processor system for the area and remove the relevant paths
                if (ObjectType != ObjectType.ProcessorSystem)
                {
                    // Root-area and processor-system ancestors are found by walking
                    // ParentModelView, and this instance itself counts if it matches. A
                    // PROCESSOR_SYSTEM object skips this branch and keeps an empty prefix.
                    var rootArea = GetAncestorObject(ObjectType.RootArea) as AreaModelView;
                    ProcessorSystemModelView processor = (ProcessorSystemModelView)GetAncestorObject(ObjectType.ProcessorSystem);
                    pathToBeRemoved = processor.Name + PathProvider.Separator;
                    if (rootArea != null)
                    {
                        pathToBeRemoved += processor.RootAreaModelView.Name + PathProvider.Separator;
                    }
                }
            }

            // Stripping happens only when the prefix occurs in the path. Its length is then cut
            // from the front. An empty prefix is always contained, and removing zero characters
            // leaves the path unchanged.
            string actualPath = GetFullPath();
            // extract the actual path
            if (actualPath.Contains(pathToBeRemoved))
            {
                actualPath = actualPath.Remove(0, pathToBeRemoved.Length);
            }

            return actualPath;
        }

        public virtual void NotifyPropertyChange(string propertyName)
        {
            // Public wrapper so other classes can raise PropertyChanged on this model view for a
            // named property.
            OnPropertyChanged(propertyName);
        }

        public void RaiseCallerPropertyChangedEvent([System.Runtime.CompilerServices.CallerMemberName]string propertyName = "")
        {
            // The compiler fills in the caller's member name, so calling this from inside a
            // property getter or setter raises the change for that property.
            OnPropertyChanged(propertyName);
        }

        protected static string TruncateDomainObjectName(string domainObjectName)
        {
            // Names of 50 characters or fewer come back unchanged. Longer names lose the excess
            // from just before the last "(", so a trailing parenthesised suffix survives. For
            // example, a 55-character name with "(" at position 48 loses the 5 characters starting
            // at 43, ending at 50 characters. The name must contain "(" at a position at least as
            // large as the excess.
            if (domainObjectName.Length > NAME_MAX_LENGTH)
            {
                int parenthesisPosition = domainObjectName.LastIndexOf("(");
                int lengthToBeTruncated = domainObjectName.Length - NAME_MAX_LENGTH;
                domainObjectName = domainObjectName.Remove(parenthesisPosition - lengthToBeTruncated, lengthToBeTruncated);
            }
            return domainObjectName;
        }

        private string GetFullPathForNonProcessorSystemBasedHierarchyProducts()
        {
            string pathString = string.Empty;
            // Devices use their own DisplayPath, project objects use their full Path, and any
            // other domain object falls back to its bare name.
            if (this.DomainObject is DomainDeviceBase)
            {
                pathString = (DomainObject as DomainDeviceBase).DisplayPath;
            }
            else if (this.DomainObject is ProjectDomainObjectBase)
            {
                pathString = (DomainObject as ProjectDomainObjectBase).Path.FullPath;
            }
            else
            {
                pathString = DomainObject.Name;
            }
            return pathString;
        }

        private string GetFullPathWithoutProcessorSystemName()
        {
            string pathString = string.Empty;
            // Same dispatch as the non-processor variant. Only the project-object branch differs,
            // taking the path form without the processor system name.
            if (this.DomainObject is DomainDeviceBase)
            {
                pathString = (DomainObject as DomainDeviceBase).DisplayPath;
            }
            else if (this.DomainObject is ProjectDomainObjectBase)
            {
                pathString = (DomainObject as ProjectDomainObjectBase).Path.FullPathWithoutProcessorSystemName;
            }
            else
            {
                pathString = DomainObject.Name;
            }
            return pathString;
        }
        /// <summary>
        /// Contains the object type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="filterCriteria">The filter criteria.</param>
        /// <returns></returns>
        private static bool ContainsObjectType(Type type, Object filterCriteria)
        {
            // Filter for FindInterfaces. The interface is matched by its simple name, compared
            // case-insensitively, and by having exactly two type arguments, rather than by
            // comparing generic type definitions. filterCriteria is the parent domain object, and
            // its exact runtime type must equal the second type argument.
            Type parentInterface = typeof(IParentModelViewType<,>);
            Type[] genericParameters = type.GetGenericArguments();
            if (genericParameters.Length == 2 &&
                String.Equals(type.Name, parentInterface.Name, StringComparison.InvariantCultureIgnoreCase) &&
                genericParameters[1]  == filterCriteria.GetType())
            {
                return true;
            }
            return false; 
        }

        /// <summary>
        /// Handles the PropertyChanged event of the DomainObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void DomainObject_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Maps domain changes onto the model view's own bindable properties. Changes that feed
            // derived properties, such as SortOrder feeding Index, raise the derived name as well.
            if (e.PropertyName == "SortOrder")
            {
                OnPropertyChanged("Index");
            }

            // A new parent changes both the resolved ParentModelView and the path shown without
            // the root area.
            if (e.PropertyName == "BelridorParent")
            {
                OnPropertyChanged("ParentModelView");
                NotifyPropertyChange("FullPathWithoutRootArea");
            }

            if (e.PropertyName == "Id")
            {
                // Pairs with DomainObject_PropertyChanging: the model view is re-registered in the
                // cache now that the domain object carries its new Id.
                ModelViewCache.Add(this);
            }

            // Every other domain property name is forwarded unchanged, so bindings to same-named
            // model view properties refresh. NextObjectId is the one name kept from the UI.
            if (e.PropertyName != "NextObjectId")
            {
                OnPropertyChanged(e.PropertyName);
            }

            if (e.PropertyName == "Name")
            {
                // A rename changes this object's segment of the path, so the path binding is
                // refreshed too.
                OnPropertyChanged("FullPathWithoutRootArea");
            }
        }

        #region Where Programmed Logic
        /// <summary>
        /// Gets the childer nodes of the current device
        /// </summary>
        /// <value>The childer nodes.</value>
        public List<DomainObjectModelViewBase> ChildItemsForWhereProgrammed { get; private set; }

        /// <summary>
        /// Adds Child to list of collection
        /// </summary>
        /// <param name="child"></param>
        /// <param name="displayObjectType"></param>
        public virtual void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // A child already in the list is ignored. This also stops the upward propagation,
            // because an ancestor that already holds this branch does not need it again.
            if (!ChildItemsForWhereProgrammed.Contains(child))
            {
                ChildItemsForWhereProgrammed.Add(child);

                // The first time a child arrives, this model view adds itself to its own parent.
                // Repeated up the chain, one call links every ancestor down to the child, unless a
                // subclass opts out through CanAddToParentList.
                if (CanAddToParentList() && ParentModelView != null)
                {
                    ParentModelView.AddChildToList(this, WhereProgrammedDisplayObjectTypeConversion.GetDisplayObjectFromObjectType(this));
                }
            }
        }

        /// <summary>
        /// Recursive Method to do the Tree walk on hierarchy
        /// </summary>
        /// <param name="treeNode">Tree Node</param>
        /// <param name="displayObjectType">Type of node to be shown on where programmed tree</param>
        public virtual void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // A supported node adds itself under treeNode and becomes the parent for its children.
            // An unsupported node adds nothing, and its children attach directly to the incoming
            // treeNode, skipping this level.
            if (IsSupportedInWhereProgrammedTree())
            {
                treeNode = treeNode.AddChildNode(this);
                //set display name
                treeNode.DisplayText = WhereProgrammedDisplayString();
            }

            // We need to sort the child items by their sequential path because
            // the ChildItemsForWhereProgrammed collection is sorted by element id.
            // Areas will end up in the random location, so Children will decide what gets displayed where.
            ChildItemsForWhereProgrammed.OrderBy(childItem => childItem.Index).ToList().ForEach(childItem => childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType));
        }

        /// <summary>
        /// This method is used to hide specific nodes from showing in where programmed tree
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsSupportedInWhereProgrammedTree()
        {
            // Overridden to hide a level from the where-programmed tree while its children still
            // appear, attached to the nearest shown ancestor.
            return true;
        }

        /// <summary>
        /// Overridden to stop AddChildToList from pushing this model view into its parent, which
        /// keeps the whole branch from reaching ancestors.
        /// </summary>
        protected virtual bool CanAddToParentList()
        {
            return true;
        }
        /// <summary>
        /// Clears the where programmed child list.
        /// </summary>
        public virtual void ClearWhereProgrammedChildList()
        {
            // Clears this list and then every ancestor's list. This matches how AddChildToList
            // filled the chain, so a rebuild can start from an empty tree.
            ChildItemsForWhereProgrammed.Clear();
            if (ParentModelView != null)
            {
                ParentModelView.ClearWhereProgrammedChildList();
            }
        }

        public virtual string WhereProgrammedDisplayString()
        {
            // Default tree label is the name. Subclasses override it to show a richer label in
            // TraverseWhereProgrammedTree.
            return Name;
        }
        #endregion Where Programmed Logic

        /// <summary>
        /// Returns a string that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Produces one line each for the runtime type, the Id (only when a domain object is
            // attached), the Name and the ObjectType, for diagnostics. For example, an
            // uninitialized instance prints an empty name and INVALID_OBJECTTYPE.
            StringBuilder output = new StringBuilder();

            output.Append("Type: ");
            output.AppendLine(this.GetType().ToString());

            if (DomainObject != null)
            {
                output.Append("Id: ");
                output.AppendLine(Id.ToString());
            }

            output.Append("Name: ");
            output.AppendLine(Name);

            output.Append("ObjectType: ");
            output.AppendLine(ObjectType.ToString());

            return output.ToString();
        }

        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>The log.</value>
        private static ILogger<DomainObjectModelViewBase> Log
        {
            // Shared logger for this class, taken from the BelridorLogging helper.
            get { return BelridorLogging<DomainObjectModelViewBase>.Log; }
        }

        #region ModelViewCollections

        /// <summary>
        /// This collection takes care of business of maintaining the ModelView collection
        /// based on the changes in DomainObjectCollection
        /// </summary>
        /// <typeparam name="DomainObject"></typeparam>
        /// <typeparam name="ModelView"></typeparam>
        public abstract partial class ModelViewCollectionBase<DomainObject, ModelView> : ThreadSafeObservableCollection<ModelView>
            where DomainObject : IDomainObject
            where ModelView : class, IDomainObjectModelView
        {
            /// <summary>
            /// Collection that mirrors a domain object collection as cached model views and tracks
            /// a selected item. OwnerOfCollection is the model view that owns the list.
            /// </summary>
            protected DomainObjectModelViewBase OwnerOfCollection { get; private set; }

            /// <summary>
            /// Source domain collection. Its CollectionChanged handler is attached only while the
            /// collection is loaded.
            /// </summary>
            protected BelridorObservableReadOnlyCollection<DomainObject> DomainObjectCollection;
            private ModelView selectedItem;
            /// <summary>
            /// Guards against loading twice, which would duplicate items and attach the source
            /// handler twice. ClearCollection and ReloadCollection reset it.
            /// </summary>
            protected bool isLoaded = false;

            public ModelView SelectedItem
            {
                get { return selectedItem; }
                // Raises SelectedItem only on a real change. Assigning the current item again is
                // silent.
                set
                {
                    ModelView oldValue = SelectedItem;
                    if (value != oldValue)
                    {
                        selectedItem = value;
                        OnPropertyChanged("SelectedItem");
                    }
                }
            }

            /// <summary>
            /// Loads immediately. Use the three-argument overload with false to defer filling until
            /// LoadCollection is called.
            /// </summary>
            public ModelViewCollectionBase(BelridorObservableReadOnlyCollection<DomainObject> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
                : this(domainObjectCollection, ownerModelView, true)
            { }

            public ModelViewCollectionBase(BelridorObservableReadOnlyCollection<DomainObject> domainObjectCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            {
                // Saving the required information to local variables
                OwnerOfCollection = ownerModelView;
                DomainObjectCollection = domainObjectCollection;

                if (loadCollection)
                {
                    LoadCollection();
                }

            }

            internal virtual void LoadCollection()
            {
                // Fills the collection from a snapshot of the source, so source changes during the
                // loop do not affect the enumeration. Notifications are suspended during the fill
                // and one Reset is raised at the end instead of one event per item.
                if (!isLoaded)
                {
                    SuspendCollectionChangeNotification();
                    try
                    {
                        foreach (DomainObject item in DomainObjectCollection?.ToList())
                        {
                            // Each domain object is appended at the current end, so the model view
                            // order follows the source order.
                            InsertItemAt(this.Count, item); // do not use base.InsertItem() as this can be overridden
                        }

                        // The source handler is attached only after the initial fill, so items
                        // present at load time are not inserted a second time through change
                        // events.
                        DomainObjectCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(DomainObjectObservableCollection_CollectionChanged);
                        isLoaded = true;
                    }
                    finally
                    {
                        ResumeCollectionChangeNotification();
                        // Reset is raised in the finally block, so bindings refresh even if
                        // filling throws part way through.
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                }
            }

            internal void ClearCollection()
            {
                if (isLoaded)
                {
                    // Removing a newly created delegate works because delegates with the same
                    // target and method compare equal. This detaches the handler that
                    // LoadCollection attached.
                    DomainObjectCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(DomainObjectObservableCollection_CollectionChanged);
                    SuspendCollectionChangeNotification();
                    try
                    {
                        // Clears the underlying Items list directly, bypassing any overridden
                        // removal logic, and sends one Reset once notifications resume.
                        this.Items.Clear();
                        isLoaded = false;
                    }
                    finally
                    {
                        ResumeCollectionChangeNotification();
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                }
            }

            internal void ReloadCollection()
            {
                // Forces a full rebuild. The loaded flag is dropped and the source handler
                // detached so that LoadCollection can fill from scratch and attach the handler
                // again.
                isLoaded = false;
                DomainObjectCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(DomainObjectObservableCollection_CollectionChanged);
                SuspendCollectionChangeNotification();
                this.Items.Clear();
                LoadCollection();
            }


            protected virtual ModelView InstantiateModelView(DomainObject domainObject)
            {
                // By default the model view already registered in ModelViewCache for the domain
                // object is returned, not a new one. Subclasses override this to choose the model
                // view type or create instances.
                return GetModelView<ModelView>(domainObject);
            }

            /// <summary>
            /// Responds to the ModelViewCollection_CollectionChanged - Event
            /// </summary>
            /// <param name="e"></param>
            protected virtual void DeleteItem(NotifyCollectionChangedEventArgs e)
            {
                // cache the Modelview Item Id
                UInt32 deletedItemId = ((DomainObjectBase)e.OldItems[0]).Id;

                // Remove item from modelview collection
                // find the Item to be removed from ID and index
                ModelView itemToBeDeleted = this.Items.FirstOrDefault(item => item.Id == deletedItemId);
                // The removed model view is found by the Id of the first old domain item. When no
                // item matches, IndexOf gives -1 and nothing is removed.
                int indexOnCollection = this.Items.IndexOf(itemToBeDeleted);

                //if the index is not -1 remove from collection
                if (indexOnCollection >= 0)
                {
                    // Only a domain object already marked deleted has its model view unloaded from
                    // the cache. An item that was removed from the collection but not deleted
                    // stays cached.
                    if (this.Items[indexOnCollection].IsDeleted)
                    {
                        this.Items[indexOnCollection].Unload();
                    }

                    // when the selected item is removed, move the selection to a neighbouring item
                    if (this.Items[indexOnCollection] == SelectedItem)
                    {
                        // Removing the only item leaves nothing to select, so the selection
                        // becomes null.
                        if (this.Count == 1)
                        {
                            this.RemoveAt(indexOnCollection);
                            SelectedItem = null;
                            return;
                        }

                        this.RemoveAt(indexOnCollection);

                        // When the last item was selected, selection moves back one. For example,
                        // with 3 items and index 2 selected, the count drops to 2 and item 1 is
                        // selected. Otherwise the item that slid into the removed slot is
                        // selected.
                        if (indexOnCollection == this.Count)
                        {
                            SelectedItem = this.Items[this.Count - 1];
                            return;
                        }

                        SelectedItem = this.Items[indexOnCollection];
                        return;
                    }

                    this.RemoveAt(indexOnCollection);
                }
            }

            protected MV GetModelView<MV>(DomainObject domainObject) where MV : class, IDomainObjectModelView
            {
                // Thin typed lookup in ModelViewCache. It may return null when no model view of
                // type MV is registered for the domain object.
                MV modelView = ModelViewCache.GetModelView<MV>(domainObject);

                return modelView;
            }

            /// <summary>
            /// Gets the model view.
            /// </summary>
            /// <param name="domainObject">The domain object.</param>
            /// <returns></returns>
            public ModelView GetModelView(DomainObject domainObject)
            {
                // Public route to the same lookup used when filling, so callers get the same
                // instance that the collection holds.
                return InstantiateModelView(domainObject);
            }

            /// <summary>
            /// Finds the model view.
            /// </summary>
            /// <param name="modelView">The model view.</param>
            /// <returns></returns>
            public ModelView FindModelView(DomainObjectModelViewBase modelView)
            {
                // The double cast through object lets the model view's base DomainObjectBase be
                // converted to the generic DomainObject type. The cast throws if the types do not
                // fit.
                return GetModelView((DomainObject)(object)modelView.DomainObject);
            }
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Raises the collection's own PropertyChanged event. SelectedItem uses it.
            /// </summary>
            protected virtual void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

        }

        /// <summary>
        /// An abstract class for creating a ReadOnlyCollection of ModelViews for collections of Domain Objects (e.g. SensorGroups).
        /// </summary>
        /// <typeparam name="DomainObject">The class of Domain Object from which the ReadOnlyCollection is drawn.</typeparam>
        /// <typeparam name="ModelView">The class of Model View to create with the supplied ReadOnlyCollection.</typeparam>
        public abstract class ModelViewReadOnlyCollectionBase<DomainObject, ModelView> : ObservableCollection<ModelView>
            where DomainObject : DomainObjectBase
            where ModelView : DomainObjectModelViewBase, new()
        {
            /// <summary>
            /// Fixed snapshot of a read-only domain collection as model views. It is filled once in
            /// the constructor and never follows later domain changes.
            /// </summary>
            protected DomainObjectModelViewBase OwnerOfCollection { get; private set; }
            protected ReadOnlyCollection<DomainObject> DomainObjectReadOnlyCollection { get; private set; }

            public ModelViewReadOnlyCollectionBase(ReadOnlyCollection<DomainObject> domainObjectReadOnlyCollection, DomainObjectModelViewBase ownerModelView)
            {
                // Saving the required information to local variables
                OwnerOfCollection = ownerModelView;
                DomainObjectReadOnlyCollection = domainObjectReadOnlyCollection;

                // Populate the collection
                LoadCollection();
            }

            private void LoadCollection()
            {
                // Items are appended in source order. Every public mutation path throws
                // afterwards, so this order is final.
                foreach (DomainObject item in DomainObjectReadOnlyCollection)
                {
                    // the only Problem is when we insert items in particular position.
                    // To prevent this we bypassed to ObservableCollection and created our own Insert items.
                    InsertItemAt(this.Count, item);
                }
            }

            private ModelView InsertItemAt(Int32 index, DomainObject domainObject)
            {
                // A domain object with no registered model view of the requested type produces a
                // NotSupportedException with a localized message naming the object type.
                ModelView modelView = InstantiateModelView(domainObject);

                if (modelView == null)
                {
                    throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ModelViewHasNotBeenImplemented, domainObject.ObjectType.ToString()));
                }

                // Calls ObservableCollection's own InsertItem directly, skipping the override
                // below that throws. This is the only way items enter the collection.
                base.InsertItem(index, modelView);

                return modelView;
            }

            /// <summary>
            /// The model view of one domain object of the collection, from the same lookup used
            /// when filling, as ModelViewCollectionBase.GetModelView gives it.
            /// </summary>
            public ModelView GetModelView(DomainObject domainObject)
            {
                return InstantiateModelView(domainObject);
            }

            protected virtual ModelView InstantiateModelView(DomainObject domainObject)
            {
                return ModelViewCache.GetModelView<ModelView>(domainObject);
            }

            protected override void InsertItem(Int32 index, ModelView item)
            {
                // The overrides below make Add, Insert, Clear, Move, Remove and indexer sets throw
                // after construction.
                throw new Exception("This is a Readonly Collection.");
            }

            protected override void ClearItems()
            {
                throw new Exception("This is a Readonly Collection.");
            }

            protected override void MoveItem(Int32 oldIndex, Int32 newIndex)
            {
                throw new Exception("This is a Readonly Collection.");
            }

            protected override void RemoveItem(Int32 index)
            {
                throw new Exception("This is a Readonly Collection.");
            }

            protected override void SetItem(Int32 index, ModelView item)
            {
                throw new Exception("This is a Readonly Collection.");
            }
        }

        public class AssignedToSensorSwitchLegModelViewCollection : ObservableCollection<IDaylightableModelView>
        {
            readonly SensorModelView associstedSensor = null; 

            /// <summary>
            /// While true, changes in the watched gain group collections are ignored and this list
            /// is left as it is.
            /// </summary>
            public bool SuppressEvent
            {
                get;
                set;
            }

            /// <summary>
            /// Fills the list from all gain groups of the region first, then watches each gain
            /// group's assigned collection for later adds and removes.
            /// </summary>
            public AssignedToSensorSwitchLegModelViewCollection(DaylightingRegionModelView daylightingRegionModelView)
            {
                UpdateAssignedSwitchlegModelViewCollection(daylightingRegionModelView);

                foreach (GainGroupModelView item in daylightingRegionModelView.GainGroupModelViewCollection)
                {
                    AddCollectionChangeListenerForGainGroup(item);
                }
            }

            /// <summary>
            /// Fills the list from the regions whose first sensor is this sensor, then watches the
            /// sensor's assigned regions for regions added later.
            /// </summary>
            public AssignedToSensorSwitchLegModelViewCollection(SensorModelView sensorModelView)
            {
                associstedSensor = sensorModelView;
                UpdateAssignedSwitchlegModelViewCollection(sensorModelView);
                sensorModelView.AssignedDaylightingRegionsModelViewCollection.CollectionChanged += AssignedDaylightingRegionsModelViewCollection_CollectionChanged;
            }

            /// <summary>
            /// Public so that gain groups added after construction can be watched. Calling this
            /// twice for one gain group attaches the handler twice.
            /// </summary>
            public void AddCollectionChangeListenerForGainGroup(GainGroupModelView gainGroup)
            {
                gainGroup.AssignedDaylightableModelViewCollection.CollectionChanged += ModelViewCollection_CollectionChanged;
            }            
            /// <summary>
            /// Detaches the handler so a removed gain group no longer feeds this list.
            /// </summary>
            public void RemoveCollectionChangeListenerForGainGroup(GainGroupModelView gainGroup)
            {
                gainGroup.AssignedDaylightableModelViewCollection.CollectionChanged -= ModelViewCollection_CollectionChanged;
            }
            #region Private Methods

            private void AssignedDaylightingRegionsModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                //add new items      
                if (associstedSensor != null)
                {
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            DaylightingRegionModelView regionModelView = e.NewItems[0] as DaylightingRegionModelView;
                            if (regionModelView.Sensor1.Equals(associstedSensor))
                            {
                                regionModelView.DescendantDimmedAndSwitchedLoads.CollectionChanged += new NotifyCollectionChangedEventHandler(ModelViewCollection_CollectionChanged);
                            }
                            break;
                    }
                }
            }

            private void UpdateAssignedSwitchlegModelViewCollection(SensorModelView sensorModelView)
            {
                this.Clear();

                if (sensorModelView.AssignedDaylightingRegionsModelViewCollection != null)
                {
                    foreach (DaylightingRegionModelView modelView in sensorModelView.AssignedDaylightingRegionsModelViewCollection)
                    {
                        // This check is required to get a correct count of switch legs in the where programmed list.
                        // If there is no sensor 1 then there is no use in adding the loads to the where programmed tree.
                        if (modelView.Sensor1.Equals(sensorModelView))
                        {
                            foreach (IDaylightableModelView item in modelView.DescendantDimmedAndSwitchedLoads)
                            {
                                this.Add(item);
                            }
                            modelView.DescendantDimmedAndSwitchedLoads.CollectionChanged += new NotifyCollectionChangedEventHandler(ModelViewCollection_CollectionChanged);
                        }
                    }
                }
            }

            private void UpdateAssignedSwitchlegModelViewCollection(DaylightingRegionModelView daylightingRegionModelView)
            {
                // Rebuilds from scratch, concatenating the assigned daylightable model views of
                // every gain group in collection order.
                this.Clear();

                if (daylightingRegionModelView.GainGroupModelViewCollection != null)
                {
                    foreach (GainGroupModelView gainGroup in daylightingRegionModelView.GainGroupModelViewCollection)
                    {
                        foreach (IDaylightableModelView item in gainGroup.AssignedDaylightableModelViewCollection)
                        {
                            this.Add(item);
                        }
                    }
                }
            }
            #endregion Private Methods

            #region EventHandlers

            /// <summary>
            /// Daylight switch leg model view collection changed.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/>
            /// instance containing the event data.</param>
            protected void ModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Only Add and Remove are mirrored. Replace, Move and Reset from a source
                // collection leave this list unchanged.
                if (!SuppressEvent)
                {
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            foreach (IDaylightableModelView newItem in e.NewItems)
                            {
                                // An item already present, for example because another gain group
                                // holds it too, is not added a second time.
                                if (!this.Contains(newItem))
                                {
                                    this.Add(newItem);
                                }
                            }
                            break;

                        case NotifyCollectionChangedAction.Remove:
                            foreach (IDaylightableModelView oldItem in e.OldItems)
                            {
                                // Removing an item that is not present is harmless, because
                                // ObservableCollection.Remove returns false.
                                this.Remove(oldItem);
                            }
                            break;
                    }
                }
            }
            #endregion  EventHandlers
        }

        /// <summary>
        /// Programmable Sensor Models are combine of multiple Collections Sensor Module ModelViewCollection and Area SensorGroup ModelViewCollection
        /// This Collection act as combine collection, it used to sync between these two collection and also maintains the programmable Sensor Model views.
        /// </summary>
        public class ProgrammableGroupModelViewCollection : ObservableCollection<DomainObjectModelViewBase>
        {
            private readonly AreaModelView ownerArea;

            // The constructor the area calls: its keypads, sensors and enclosures, kept in step with the area's
            // sensors and devices.
            public ProgrammableGroupModelViewCollection(AreaModelView areaModelView)
            {
                ownerArea = areaModelView;
                UpdateProgrammableDeviceModelViewCollection(areaModelView);
                areaModelView.SensorModelViewCollection.CollectionChanged += SensorModelViewCollection_CollectionChanged;
                areaModelView.DeviceModelViewCollection.CollectionChanged += DeviceModelViewCollection_CollectionChanged;
            }

            /// <summary>
            /// Updates the sort order after rearranging the collection
            /// </summary>
            public void UpdateSortOrder()
            {
                // Regroups the list in place as keypads, then sensors, then enclosures. position
                // counts the slots already fixed, and each item in the sorted group is moved to
                // the next slot. For example, [S1, K1, E1, K2] with K2 ordered before K1 becomes
                // [K2, S1, K1, E1] and then [K2, K1, S1, E1].
                int position = 0;
                // The filters run over a snapshot, so moving items while applying each group does
                // not disturb the enumeration.
                var templist = this.ToList();

                // keypads
                List<ControlStationModelView> keypadList = templist.Where<DomainObjectModelViewBase>(domainObject => domainObject.ObjectType == ObjectType.ControlStation).Cast<ControlStationModelView>().OrderBy(device => device.CustomSortOrder).ToList();

                foreach (ControlStationModelView deviceMV in keypadList)
                {
                    int index = this.IndexOf(deviceMV);
                    this.Move(index, position);
                    position++;
                }

                // sensors
                List<SensorBaseModelView> sensorList = templist.Where<DomainObjectModelViewBase>(domainObject => domainObject is SensorBaseModelView).Cast<SensorBaseModelView>().OrderBy(device => device.CustomSortOrder).ToList();

                foreach (SensorBaseModelView deviceMV in sensorList)
                {
                    int index = this.IndexOf(deviceMV);
                    this.Move(index, position);
                    position++;
                }

                // enclosure
                List<DomainObjectModelViewBase> enclosureModelViews = templist.Where<DomainObjectModelViewBase>(domainObject => domainObject.ObjectType == ObjectType.Enclosure).OrderBy(device => device.Index).ToList();
                foreach (EnclosureModelView deviceMV in enclosureModelViews)
                {
                    int index = this.IndexOf(deviceMV);
                    this.Move(index, position);
                    position++;
                }
            }

            /// <summary>
            /// Handles the CollectionChanged event of the SensorModelViewCollection control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
            protected void SensorModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Mirrors an area's sensor collection. Sensor groups are expanded into their child
                // sensors, and AddItem decides each sensor's position and whether it belongs in
                // the list.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        {
                            foreach (DomainObjectModelViewBase device in e.NewItems)
                            {
                                if (device is SensorGroupModelView)
                                {
                                    foreach (var sensor in (device as SensorGroupModelView).ChildSensors)
                                    {
                                        AddItem((DomainObjectModelViewBase)sensor);
                                    }
                                }
                                else
                                {
                                    AddItem(device);
                                }
                            }

                            break;
                        }
                    case NotifyCollectionChangedAction.Remove:
                        {
                            foreach (DomainObjectModelViewBase modelView in e.OldItems)
                            {
                                if (modelView is SensorGroupModelView)
                                {
                                    // A removed sensor group takes away every listed item whose
                                    // parent model view is a sensor group with the same domain Id.
                                    // The loop runs over a snapshot so items can be removed during
                                    // the iteration.
                                    this.ToList().ForEach(mv =>
                                    {
                                        SensorGroupModelView PreviousParent = mv.ParentModelView as SensorGroupModelView;
                                        if ((PreviousParent != null) && (PreviousParent.DomainObject.Id == modelView.DomainObject.Id))
                                        {
                                            RemoveItem(mv);
                                        }
                                    });
                                }
                                else
                                {
                                    RemoveItem(modelView);
                                }
                            }
                            break;
                        }
                }
            }

            /// <summary>
            /// Handles the CollectionChanged event of the DeviceModelViewCollection control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
            protected void DeviceModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Device changes are mapped to their parent model views, so the list holds the
                // grouping objects such as keypads rather than individual devices.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        {
                            foreach (DomainObjectModelViewBase device in e.NewItems)
                            {
                                AddItem(device.ParentModelView);
                            }
                            break;
                        }
                    case NotifyCollectionChangedAction.Remove:
                        {
                            foreach (DomainObjectModelViewBase device in e.OldItems)
                            {
                                RemoveItem(device.ParentModelView);
                            }
                            break;
                        }
                    case NotifyCollectionChangedAction.Move:
                        {
                            // On a move, the target slot is recalculated for the item's type.
                            // Items not in this list, or slots beyond the current end, are
                            // skipped.
                            foreach (DomainObjectModelViewBase device in e.NewItems)
                            {
                                int position = CalculatePosition(device);
                                int currentPosition = this.IndexOf(device);

                                if (currentPosition >= 0 && this.Count > position && this.Count > currentPosition)
                                {
                                    this.Move(currentPosition, position);
                                }
                            }
                            break;
                        }
                }
            }


            /// <summary>
            /// Updates the programmable device model view collection.
            /// </summary>
            /// <param name="areaModelView">The area model view.</param>
            private void UpdateProgrammableDeviceModelViewCollection(AreaModelView areaModelView)
            {
                this.Clear();

                // Keypads
                foreach (ControlStationModelView device in areaModelView.ControlStationModelViewCollection.OrderBy(device => device.CustomSortOrder))
                {
                    AddItem(device);
                }

                // sensors
                foreach (SensorBaseModelView device in areaModelView.SensorModelViewCollection.OrderBy(device => device.CustomSortOrder))
                {
                    if (device is SensorGroupModelView)
                    {
                        foreach (var sensor in (device as SensorGroupModelView).ChildSensors)
                        {
                            AddItem((DomainObjectModelViewBase)sensor);
                        }
                    }
                    else
                    {
                        AddItem(device);
                    }
                }

                // Enclosures
                foreach (EnclosureModelView device in areaModelView.EnclosureModelViewCollection.OrderBy(device => device.Index))
                {
                    AddItem(device);
                }
            }


            private void AddItem(DomainObjectModelViewBase item)
            {
                // Only items implementing IProgrammableGroup that report IsProgrammableDevice are
                // listed, and never twice. Anything else is silently ignored.
                if (!this.Contains(item))
                {
                    if (item is IProgrammableGroup && (item as IProgrammableGroup).IsProgrammableDevice)
                    {
                        int position = CalculatePosition(item);

                        // A position of -1 for types other than keypads and sensors, or one at the
                        // end, appends the item instead of inserting it.
                        if (position < this.Count && position >= 0)
                        {
                            this.Insert(position, item);
                        }
                        else
                        {
                            this.Add(item);
                        }
                    }
                }
            }

            private void RemoveItem(DomainObjectModelViewBase itemRemoved)
            {
                var deviceGroup = itemRemoved as DeviceGroupModelViewBase;

                // A device group is kept while it still has programmable devices, none of its
                // IsCut entries are true and it still belongs to the owner area. Any other item,
                // including one that is not a device group, is removed.
                if (deviceGroup == null || !deviceGroup.HasProgrammableDevices || deviceGroup.IsCut.ContainsValue(true) || IsDeviceInAnotherArea(deviceGroup))
                {
                    this.Remove(itemRemoved);
                }
            }

            private bool IsDeviceInAnotherArea(DeviceGroupModelViewBase deviceGroup)
            {
                // True when the group is no longer in the owner area's device group collection,
                // for example after being moved elsewhere.
                return !ownerArea.DeviceGroupModelViewCollection.Contains(deviceGroup);
            }

            /// <summary>
            /// Calculates the position in list to which device needs to be added
            /// </summary>
            /// <param name="item"> Device to be added</param>
            /// <returns>position of colleciton in the collection </returns>
            private int CalculatePosition(DomainObjectModelViewBase item)
            {
                // Returns the index just past the block the item's type belongs to. For [K1, K2,
                // S1, E1], a new keypad gets 2, a sensor gets 3, and any other type gets -1.
                int streamPosition = 0;

                switch (item.ObjectType)
                {
                    case ObjectType.ControlStation:

                        foreach (DomainObjectModelViewBase collection in this)
                        {
                            // A keypad's block ends at the first sensor module or enclosure, so
                            // new keypads go after existing keypads but before any sensor module
                            // or enclosure.
                            if (collection.ObjectType == ObjectType.Sensor || collection.ObjectType == ObjectType.Enclosure)
                            {
                                break;
                            }

                            streamPosition++;
                        }

                        break;
                    case ObjectType.Sensor:
                    case ObjectType.HWQS_SENSOR_MODULE:

                        foreach (DomainObjectModelViewBase collection in this)
                        {
                            // A sensor's block ends at the first enclosure, so new sensors go
                            // after keypads and existing sensors.
                            if (collection.ObjectType == ObjectType.Enclosure)
                            {
                                break;
                            }

                            streamPosition++;
                        }
                        break;
                    default:
                        // Other types have no fixed block. AddItem treats -1 as a request to
                        // append.
                        streamPosition = -1;
                        break;
                }

                return streamPosition;
            }
        }
        #endregion
    }
}
