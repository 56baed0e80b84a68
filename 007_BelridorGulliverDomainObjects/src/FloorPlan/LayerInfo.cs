/*
 * Models one named drawing layer whose LayerState (On, Off or Partial) is kept in step with three
 * sources: a stored preference, an owning object's property and a list of child layers. The
 * constructor loads the saved state from the preference, then from the owner, and then listens to
 * the owner for later changes. Every real state change goes through SetLayerStateInternal, which
 * saves the preference, raises PropertyChanged and writes the state back to the owner. A parent
 * pushes its state down to its visible children, and children report back up through
 * PropertyChanged; updatingParentLayerState stops the two directions from feeding each other.
 * Dispose unhooks every handler and disposes the children as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;

using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class LayerInfo : INotifyPropertyChanged, IDisposable
    {
        #region Delegates
        /// <summary>
        /// Same shape as the standard collection-changed handler; used by the
        /// OnLayerItemCollectionChanged event.
        /// </summary>
        public delegate void LayerItemCollectionChangedHandler(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e);
        #endregion

        #region Fields
        /// <summary>
        /// Parents read this field directly when they combine child states. After construction it
        /// changes only through SetLayerStateInternal, so every change is saved and announced.
        /// </summary>
        private LayerState layerState;
        private bool isDisposed = false;
        /// <summary>
        /// Owner whose PropertyChanged this layer subscribes to. The reference stays set after the
        /// owner reports IsDeleted, but OwnerId is cleared at that point.
        /// </summary>
        private ILayerOwner layerOwner = null;
        private PreferenceInfoType prefInfoType = default(PreferenceInfoType);
        /// <summary>
        /// Created on first use by ChildLayers.
        /// </summary>
        private List<LayerInfo> childLayers = null;
        /// <summary>
        /// True only while UpdateChildLayers copies this layer's state into its children. During
        /// that time the children's LayerState notifications are ignored, so this layer is not
        /// recomputed from a half-updated set.
        /// </summary>
        private bool updatingParentLayerState = false;
        /// <summary>
        /// Name of the owner property that mirrors this layer's state. SetLayerState reads only
        /// "DisplayState" and "ReportDisplayState"; any other name leaves the state untouched.
        /// </summary>
        private string ownerPropertyNameControllingState;
        /// <summary>
        /// Rule for combining child states into this layer's state. Only the first constructor sets
        /// it; the other constructors leave the enum's default value.
        /// </summary>
        private ChildLayerStateOperation childLayerStateOperation;
        #endregion
        /// <summary>
        /// Creates a layer with no owner and no preference, so its state comes only from children
        /// added later. The combining rule is stored after the chained constructor has run.
        /// </summary>
        public LayerInfo(string name, LayerType type, ChildLayerStateOperation childLayerStateOperation = ChildLayerStateOperation.And)
            : this(name, type, null, null, default(PreferenceInfoType))
        {

            this.childLayerStateOperation = childLayerStateOperation;
        }

        /// <summary>
        /// Creates a layer with no owner whose state is loaded from, and saved to, the given
        /// preference.
        /// </summary>
        public LayerInfo(string name, LayerType type, PreferenceInfoType prefInfoType)
            : this(name, type, null, null, prefInfoType)
        {
        }

        #region Properties

        /// <summary>
        /// Decides whether the layer takes part in child handling: hidden children are skipped both
        /// when state is pushed down and when it is combined up.
        /// </summary>
        private bool isLayerInfoVisible = true;

        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LayerInfo class.
        /// </summary>
        /// <example>
        /// This sample shows how to call the LayerInfo constructor.
        /// <code>
        /// static void Main()
        /// {
        /// LayerInfo layerInfo = new LayerInfo("Rooms", LayerType.Area);
        /// }
        /// </code>
        /// </example>
        public LayerInfo(string name, LayerType type, ILayerOwner layerOwner, string ownerPropertyNameControllingState, PreferenceInfoType prefInfoType = default)
        {
            this.Name = name;
            this.Type = type;
            this.PrefInfoType = prefInfoType;
            this.ownerPropertyNameControllingState = ownerPropertyNameControllingState;

            // The saved preference, when it exists, seeds the state before the owner is consulted.
            // An owner with a controlling property therefore overrides it. The stored integer is
            // cast straight to LayerState.
            if (this.PrefInfoType != default(PreferenceInfoType) && PreferenceManager.Instance.DoesPreferenceExist(this.PrefInfoType))
            {
                layerState = (LayerState)PreferenceManager.Instance.GetPreferenceValue(PrefInfoType, InfoObjects.ReferenceInfo.PreferenceTypes.IntegerPreferenceType);
            }

            if (layerOwner != null)
            {
                this.OwnerId = layerOwner.Id;
                this.layerOwner = layerOwner;
                // Pulls the owner's current state through the LayerState setter. If that value
                // differs, the setter also saves the preference and writes the same value back to
                // the owner.
                SetLayerState(layerOwner);
                // The subscription is made after the initial sync. Any notification the owner
                // raises during that sync is therefore not received here.
                layerOwner.PropertyChanged += ownerOfLayerInfo_PropertyChanged;
            }
        }
        #endregion

        #region Public Property Accessors
        public PreferenceInfoType PrefInfoType
        {
            get
            {
                return prefInfoType;
            }
            set
            {
                // Only the key is stored. The current state is neither reloaded from nor written
                // to the new preference.
                if (prefInfoType != value)
                {
                    this.prefInfoType = value;

                }
            }
        }
        public string Name { get; private set; }
        public LayerType Type { get; private set; }
        /// <summary>
        /// Holds the owner's Id while the owner is attached and is cleared when the owner reports
        /// IsDeleted. OnLayerStateChanged and Dispose check HasValue before they touch the owner.
        /// </summary>
        public uint? OwnerId { get; private set; }


        /// <summary>
        /// Gets or sets the LayerState value.
        /// </summary>
        [DefaultValue(LayerState.On)]
        public LayerState LayerState
        {
            get
            {
                return layerState;
            }
            set
            {
                // This equality check stops write-back loops: when the owner echoes back the value
                // it just received, nothing happens.
                if (layerState != value)
                {
                    // Order matters: this layer is updated and announced first, and only then are
                    // its visible children set to the same value.
                    SetLayerStateInternal(value);
                    UpdateChildLayers();
                }
            }
        }

        /// <summary>
        /// Hiding a layer through this property also forces an Off layer back On; see
        /// OnLayerVisiblityChanged.
        /// </summary>
        public bool IsLayerInfoVisible
        {
            get
            {
                return isLayerInfoVisible;
            }
            set
            {
                if (isLayerInfoVisible != value)
                {
                    isLayerInfoVisible = value;
                    OnPropertyChanged(nameof(IsLayerInfoVisible));
                    OnLayerVisiblityChanged();
                }
            }
        }

        /// <summary>
        /// Works like the IsLayerInfoVisible setter but skips the forced switch to On. Listeners,
        /// including a parent layer, still get the notification, and the parent recomputes its
        /// state.
        /// </summary>
        public void SetLayerVisibility(bool valueToSet)
        {
            if (isLayerInfoVisible != valueToSet)
            {
                isLayerInfoVisible = valueToSet;
                OnPropertyChanged(nameof(IsLayerInfoVisible));
            }
        }
        #endregion

        private void OnLayerVisiblityChanged()
        {
            // Example: a layer is Off and then gets hidden. It becomes On through the public
            // setter, which also pushes On to its visible children.
            if (LayerState == LayerState.Off && !IsLayerInfoVisible)
            {
                LayerState = LayerState.On;
            }
        }


        #region Private Methods
        /// <summary>
        /// Sets the layer state.
        /// </summary>
        private void SetLayerStateInternal(LayerState value)
        {
            // The check is repeated here because UpdateChildLayers and
            // UpdateLayerStateOnChildLayersUpdated call this method directly and skip the public
            // setter.
            if (layerState != value)
            {
                layerState = value;

                if (PrefInfoType != default(PreferenceInfoType))
                {
                    // Writes only to a preference that already exists; a missing preference is
                    // never created here.
                    if (PreferenceManager.Instance.DoesPreferenceExist(PrefInfoType))
                    {
                        PreferenceManager.Instance.SetPreferenceValue(PrefInfoType, InfoObjects.ReferenceInfo.PreferenceTypes.IntegerPreferenceType, this.layerState);
                    }
                }
                // The notification comes before the owner write-back, so a parent layer recomputes
                // before the owner sees the new value.
                OnPropertyChanged(nameof(this.LayerState));
                OnLayerStateChanged();
            }
        }

        private void ownerOfLayerInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ownerPropertyNameControllingState)
            {
                SetLayerState((ILayerOwner)sender);
            }
            else if (e.PropertyName == "IsDeleted")
            {
                // OwnerId is cleared before Dispose for two reasons: Dispose then does not remove
                // this handler a second time, and OnLayerStateChanged stops writing to the deleted
                // owner.
                this.OwnerId = null;
                layerOwner.PropertyChanged -= ownerOfLayerInfo_PropertyChanged;

                // Raised before Dispose because Dispose removes every PropertyChanged subscriber.
                OnPropertyChanged("IsDisposed");
                Dispose();
            }
        }

        /// <summary>
        /// Copies the owner's DisplayState or ReportDisplayState into LayerState through the public
        /// setter, so the children follow as well.
        /// </summary>
        private void SetLayerState(ILayerOwner owner)
        {
            if (this.ownerPropertyNameControllingState == "DisplayState")
            {
                LayerState = owner.DisplayState;
            }
            else if (this.ownerPropertyNameControllingState == "ReportDisplayState")
            {
                LayerState = owner.ReportDisplayState;
            }
        }

        private void OnLayerStateChanged()
        {
            if (OwnerId.HasValue)
            {
                // Writes the new state into the owner under the controlling property name.
                layerOwner.SetProperty(this.ownerPropertyNameControllingState, LayerState);
            }
        }
        #endregion Private Methods

        #region Child Layer Management

        /// <summary>
        /// Updates the child layers state
        /// </summary>
        private void UpdateChildLayers()
        {
            // Hidden children keep their own state. Because SetLayerStateInternal is used, this
            // loop does not update grandchildren.
            if (ChildLayers.Count > 0)
            {
                updatingParentLayerState = true;
                foreach (LayerInfo childLayer in ChildLayers.Where((layerInfo) => layerInfo.IsLayerInfoVisible))
                {
                    childLayer.SetLayerStateInternal(this.LayerState);
                }
                updatingParentLayerState = false;
            }
        }

        /// <summary>
        /// Gets the child layers.
        /// </summary>
        public List<LayerInfo> ChildLayers
        {
            get
            {
                if (childLayers == null)
                {
                    childLayers = new List<LayerInfo>();
                }
                return childLayers;
            }
        }

        /// <summary>
        /// Add a given layer info to the list of children
        /// </summary>
        public void Add(LayerInfo layerInfo)
        {
            // There is no duplicate check: adding the same child twice lists it twice and
            // subscribes to it twice.
            this.ChildLayers.Add(layerInfo);
            layerInfo.PropertyChanged += layerInfo_PropertyChanged;
            // Recomputes this layer at once from its visible children, so adding a child can
            // change the parent's state.
            UpdateLayerStateOnChildLayersUpdated();
        }

        /// <summary>
        /// call back on the contained layer info property change
        /// </summary>
        private void layerInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to a child's LayerState or to its visibility triggers a recompute, except
            // while this layer is itself pushing state down.
            if (e.PropertyName == nameof(this.LayerState) && !updatingParentLayerState)
            {
                UpdateLayerStateOnChildLayersUpdated();
            }
            else if (e.PropertyName == nameof(this.IsLayerInfoVisible) && !updatingParentLayerState)
            {
                UpdateLayerStateOnChildLayersUpdated();
            }
        }

        /// <summary>
        /// Update the layer state based on LayerState of Child Layers
        /// </summary>
        private void UpdateLayerStateOnChildLayersUpdated()
        {
            if (childLayerStateOperation == ChildLayerStateOperation.And)
            {
                IEnumerable<LayerInfo> visibleLayers = ChildLayers.Where(layer => layer.IsLayerInfoVisible);
                // With no visible children, All returns true and the layer becomes On. Example:
                // visible children that are On and Off give Partial, and hidden children are
                // ignored.
                if (visibleLayers.All(layer => layer.IsLayerInfoVisible && layer.layerState == LayerState.On))
                {
                    // These calls raise PropertyChanged, so a grandparent recomputes in turn. The
                    // new state is not pushed back down to the children.
                    SetLayerStateInternal(LayerState.On);
                }
                else if (visibleLayers.All(layer => layer.IsLayerInfoVisible && layer.layerState == LayerState.Off))
                {
                    SetLayerStateInternal(LayerState.Off);
                }
                else
                {
                    SetLayerStateInternal(LayerState.Partial);
                }
            }
            else
            {
                // Result is On if any visible child is exactly On, otherwise Off. Partial children
                // alone, or no children at all, give Off.
                SetLayerStateInternal(ChildLayers.Any(layer => layer.IsLayerInfoVisible && layer.layerState == LayerState.On) ? LayerState.On : LayerState.Off);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region OnLayerItemCollectionChanged
        public event LayerItemCollectionChangedHandler OnLayerItemCollectionChanged;

        /// <summary>
        /// Wraps the action and the item into event args and forwards them with the caller's
        /// sender. Does nothing when there are no listeners.
        /// </summary>
        public void LayerItemCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedAction action, object itemChanged)
        {
            if (OnLayerItemCollectionChanged != null)
            {
                System.Collections.Specialized.NotifyCollectionChangedEventArgs colChangedEventArgs = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(action, itemChanged);

                OnLayerItemCollectionChanged(sender, colChangedEventArgs);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Each child is unhooked and then disposed, so the whole subtree is torn down
                    // with its parent.
                    foreach (LayerInfo childLayer in ChildLayers)
                    {
                        childLayer.PropertyChanged -= layerInfo_PropertyChanged;
                        childLayer.Dispose(disposing);
                    }
                    ChildLayers.Clear();

                    if (PropertyChanged != null)
                    {
                        // Removing each delegate in the invocation list drops every external
                        // subscriber, including parent layers.
                        foreach (PropertyChangedEventHandler d in PropertyChanged.GetInvocationList())
                        {
                            PropertyChanged -= d;
                        }

                    }

                    // A null OwnerId means the owner handler was already removed when the owner
                    // reported deletion.
                    if (OwnerId != null)
                    {
                        layerOwner.PropertyChanged -= ownerOfLayerInfo_PropertyChanged;
                    }

                    if (OnLayerItemCollectionChanged != null)
                    {
                        foreach (LayerItemCollectionChangedHandler d in OnLayerItemCollectionChanged.GetInvocationList())
                        {
                            OnLayerItemCollectionChanged -= d;
                        }
                    }
                }
                // The flag is set even when disposing is false, so any later call does nothing.
                isDisposed = true;
            }
        }


        #endregion

    }
}
