/*
 * Holds the area's lamp-settings container, the alert-user validity switches and four sensor
 * override statuses: shadow, brightness, indirect brightness and hold visor. Each status is cached
 * in a nullable field and filled lazily. A read that finds null runs Recalculate, which folds the
 * statuses of the current child owners into one value. Those child owners are child areas that can
 * hold settings, plus this area's shade groups that have settings. An Update method pushes one
 * status down to every child owner, and the parent is then asked to recalculate, so changes travel
 * up the area tree until an ancestor's result stops changing.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Alerts.Wrappers;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Area: AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>,
        IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>,
        IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner,
        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
        IAreaBasedAssignableObject,
        ISpaceType,
        IObjectActivationState,
        ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        private void MarkUserInvalid(User user)
        {
            // Acts only when UserHasAccessToQAdmin approves the user and the area's alert wrapper
            // is an EditableAreaAlertConfigWrapper; in every other case, including a null wrapper,
            // the call does nothing.
            if (UserHasAccessToQAdmin(user))
            {
                if (areaAlertWrapper != null)
                {
                    // The type test comes before the cast, so a wrapper of any other type is left
                    // untouched rather than causing a failed cast.
                    if (areaAlertWrapper is EditableAreaAlertConfigWrapper)
                    {
                        (areaAlertWrapper as EditableAreaAlertConfigWrapper).Invalidate(user);
                    }
                }
            }
        }

        private void MarkUserValid(User user)
        {
            // Counterpart of MarkUserInvalid with the same two gates: the user must pass
            // UserHasAccessToQAdmin and the wrapper must be editable, otherwise nothing changes.
            if (UserHasAccessToQAdmin(user))
            {
                if (areaAlertWrapper != null)
                {
                    if (areaAlertWrapper is EditableAreaAlertConfigWrapper)
                    {
                        (areaAlertWrapper as EditableAreaAlertConfigWrapper).SetValid(user);
                    }
                }
            }
        }

        public void PrintAllUCs(AlertTypes alertType)
        {
            // Starts the walk at depth 0 for this area, so the area this is called on is the top
            // of the printed tree.
            printAreaTree(alertType, 0);
        }

        private void printAreaTree(AlertTypes alertType, int level)
        {
            // Depth-first pre-order: this area is handled before its children, and each child area
            // recurses with level + 1.
            printAllThings(alertType, level);

            foreach (Area area in this.GetAreas())
            {
                area.printAreaTree(alertType, level + 1);
            }
        }

        private void printAllThings(AlertTypes alertType, int level)
        {
            for (int i = 0; i < level; i++)
            {
            }

            foreach (KeyValuePair<User, UserFrequencyWrapper> kvp in this.AreaAlertConfigWrapper.UserConfigsForAlertTypes[alertType])
            {
                if (kvp.Value.CheckboxState != false)
                {
                    for (int i = 0; i < level; i++)
                    {
                    }
                }
            }

        }

        /// <summary>
        /// Created on first access and kept, so every caller shares one AreaLampSettingsContainer
        /// bound to this area.
        /// </summary>
        public LampSettingsContainer LampSettingsContainer
        {
            get
            {
                if (lampSettingsContainer == null)
                {
                    // The container is given this area as its owner, which is how it reaches
                    // LampSettingsContainerParent and RaisePropertyChange below.
                    lampSettingsContainer = new AreaLampSettingsContainer(this);
                }

                return lampSettingsContainer;
            }
        }

        public ILampSettingsContainerOwner LampSettingsContainerParent
        {
            // Uses a type test, not a cast, so the result is null when the parent is missing or
            // does not own lamp settings; callers walking up the chain must expect null.
            get { return BelridorParent as ILampSettingsContainerOwner; }
        }

        void ILampSettingsContainerOwner.RaisePropertyChange(string propertyName)
        {
            // Explicit implementation, so the lamp container can raise change notifications
            // through the area's own OnPropertyChanged without that method being public through
            // the interface.
            OnPropertyChanged(propertyName);
        }

        #region Hyperion Settings
        #region Override Settings
        /// <summary>
        /// Gets or sets the is hyperion shadow override enabled.
        /// </summary>
        /// <value>
        /// The is hyperion shadow override enabled.
        /// </value>
        HyperionSensorOverrideStatus? IHyperionOverrideSettingsOwner<HyperionShadowSettings>.IsHyperionSensorOverrideEnabled
        {
            get
            {
                // A null field means the status has not been worked out yet. Recalculate(false)
                // fills it from the children without recalculating ancestors, so a plain read
                // never cascades up the tree.
                if (isHyperionShadowOverrideEnabled == null)
                {
                    (this as IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>).Recalculate(false);
                }
                return isHyperionShadowOverrideEnabled;
            }
            set
            {
                // The change is recorded under the public property's name, the same name
                // Recalculate uses when it raises its notification, so bindings on
                // IsHyperionShadowOverrideEnabled see both paths.
                SetProperty(nameof(IsHyperionShadowOverrideEnabled), value);
            }
        }

        /// <summary>
        /// Gets the hyperion shade setting container.
        /// </summary>
        /// <value>
        /// The hyperion shade setting container.
        /// </value>
        public IHyperionOverrideSettingsContainer<HyperionShadowSettings> HyperionShadowSettingsContainer
        {
            // Public shortcut to the lazily created shadow container held by the explicit
            // interface implementation.
            get { return (this as IHyperionOverrideSettingsOwner<HyperionShadowSettings>).HyperionOverrideSettingsContainer; }
        }

        /// <summary>
        /// Gets or sets the is hyperion shadow override enabled.
        /// </summary>
        /// <value>
        /// The is hyperion shadow override enabled.
        /// </value>
        public HyperionSensorOverrideStatus? IsHyperionShadowOverrideEnabled
        {
            get
            {
                // Both accessors go through the explicit interface member, so the public property
                // gets the same lazy recalculation on read.
                return (this as IHyperionOverrideSettingsOwner<HyperionShadowSettings>).IsHyperionSensorOverrideEnabled;
            }
            set
            {
                (this as IHyperionOverrideSettingsOwner<HyperionShadowSettings>).IsHyperionSensorOverrideEnabled = value;
            }
        }

        protected override WhereUsedScopeType ScopeType
        {
            get
            {
                // A leaf area limits where-used lookups to one level; any other area keeps the
                // base class scope.
                return IsLeaf ? WhereUsedScopeType.OneLevel : base.ScopeType;
            }
        }

        HyperionSensorOverrideStatus? IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>.IsHyperionSensorOverrideEnabled
        {
            get
            {
                // Same lazy pattern as the shadow status: a null cached brightness value triggers
                // a recalculation that does not reach the parent.
                if (isHyperionBrightnessOverrideEnabled == null)
                {
                    (this as IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>).Recalculate(false);
                }
                return isHyperionBrightnessOverrideEnabled;
            }
            set
            {
                // Recorded under IsHyperionBrightnessOverrideEnabled. The indirect-brightness
                // setter uses this same name, so both statuses are written through one property.
                SetProperty(nameof(IsHyperionBrightnessOverrideEnabled), value);
            }
        }

        /// <summary>
        /// Updates the is hyperion shadow override enabled.
        /// </summary>
        /// <param name="value">The override status.</param>
        internal void UpdateIsHyperionShadowOverrideEnabled(HyperionSensorOverrideStatus value)
        {
            // Assigns the value to every current child owner, child areas and shade groups alike.
            // The list is taken from ChildOwners at this moment, so a leaf child area with no
            // shade groups holding shadow settings is skipped.
            foreach (IHyperionOverrideSettingsOwner<HyperionShadowSettings> childOwner in (this as IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>).ChildOwners)
            {
                childOwner.IsHyperionSensorOverrideEnabled = value;
            }

            // Once the children hold the new value, the parent recomputes its combined status from
            // them; this area's own cached value is not recalculated here.
            CalculateIsHyperionShadowOverrideEnabledForParentArea();
        }

        /// <summary>
        /// Calculates the is hyperion shadow override enabled for parent area.
        /// </summary>
        internal void CalculateIsHyperionShadowOverrideEnabledForParentArea()
        {
            // ParentOwner is null only for the root area, which is where upward propagation stops.
            IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings> parent = (this as IHyperionOverrideSettingsOwner<HyperionShadowSettings>).ParentOwner;
            if (parent != null)
            {
                // Passing true lets the parent pass the recalculation on to its own parent, but
                // only if the parent's combined value changed.
                parent.Recalculate(true);
            }
        }

        /// <summary>
        /// Recalculates the specified recursively update parent.
        /// </summary>
        /// <param name="recursivelyUpdateParent">if set to <c>true</c> [recursively update parent].</param>
        void IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>.Recalculate(bool recursivelyUpdateParent)
        {
            // The fold starts at Unknown. The first known child status is adopted, and later
            // children either agree, are Unknown and ignored, or differ and force Mixed. Example:
            // children (Unknown, A, Unknown, A) end as A. Children (A, B, A) become Mixed at B and
            // the loop stops. With no child owners the result stays Unknown.
            HyperionSensorOverrideStatus? newEnabled = HyperionSensorOverrideStatus.Unknown;

            // Kept so that storing, notifying and propagating happen only when the value actually
            // changes.
            HyperionSensorOverrideStatus? oldEnabled = isHyperionShadowOverrideEnabled;

            // ChildOwners builds a new list on every access, so the guard and the loop each build
            // their own list.
            if ((this as IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>).ChildOwners.Count > 0)
            {
                foreach (IHyperionOverrideSettingsOwner<HyperionShadowSettings> child in (this as IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>).ChildOwners)
                {
                    // While the result is still Unknown, the next child's status is taken as it
                    // stands, which may itself be Unknown. So leading Unknown children are passed
                    // over until a known status appears.
                    if (newEnabled == HyperionSensorOverrideStatus.Unknown)
                    {
                        newEnabled = child.IsHyperionSensorOverrideEnabled;
                    }
                    else if (child.IsHyperionSensorOverrideEnabled != HyperionSensorOverrideStatus.Unknown)
                    {
                        if (newEnabled != child.IsHyperionSensorOverrideEnabled)
                        {
                            newEnabled = HyperionSensorOverrideStatus.Mixed;
                            // Mixed cannot change back, so the remaining children are not read.
                            break;
                        }
                    }
                }
            }

            // Comparison is on the nullable value. The first calculation, starting from a null
            // field, always stores its result and raises a notification.
            if (newEnabled != oldEnabled)
            {
                isHyperionShadowOverrideEnabled = newEnabled;

                OnPropertyChanged(nameof(IsHyperionShadowOverrideEnabled));

                // The lazy getter passes false, so only explicit updates from children or Update
                // calls climb the tree. The climb ends at the first ancestor whose combined value
                // stays the same.
                if (recursivelyUpdateParent)
                {
                    CalculateIsHyperionShadowOverrideEnabledForParentArea();
                }
            }
        }

        private List<Sensor> GetSensorsOnlyList()
        {
            List<Sensor> sensorList = new List<Sensor>();

            foreach (SensorBase sensorBase in ChildSensors.GetContents())
            {
                if (sensorBase.ObjectType == ObjectType.Sensor || sensorBase.ObjectType == ObjectType.MyRoomSensor)
                {
                    sensorList.Add((Sensor)sensorBase);
                }
            }

            return sensorList;
        }

        /// <summary>
        /// Gets the child owners.
        /// </summary>
        /// <value>
        /// The child owners.
        /// </value>
        ReadOnlyCollection<IHyperionOverrideSettingsOwner<HyperionShadowSettings>> IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>.ChildOwners
        {
            get
            {
                // Built fresh on each access, so the answer follows the current tree. The list is
                // returned read-only, which means callers cannot change this area's children
                // through it.
                List<IHyperionOverrideSettingsOwner<HyperionShadowSettings>> childOwners = new List<IHyperionOverrideSettingsOwner<HyperionShadowSettings>>();

                // A child area counts when it is not a leaf, or when it is a leaf with at least
                // one shade group that has shadow settings. A non-leaf child counts even if it has
                // nothing below it; it then reports Unknown, which the fold ignores once a known
                // status is taken.
                foreach (Area area in ChildAreas)
                {
                    List<ShadeGroup> areaShadeGroups = area.GetShadeGroups().Where(sg => (sg as IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>).Settings != null).ToList();

                    if (!area.IsLeaf || (area.IsLeaf && areaShadeGroups.Count > 0))
                    {
                        childOwners.Add(area);
                    }
                }

                // This area's own shade groups count only if they have shadow settings of their
                // own. Example: an area with one child leaf holding such a group, plus two own
                // groups of which one has settings, yields two child owners.
                foreach (ShadeGroup shadeGroup in GetShadeGroups())
                {
                    if ((shadeGroup as IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>).Settings != null)
                    {
                        childOwners.Add(shadeGroup);
                    }
                }

                return childOwners.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the parent owner.
        /// </summary>
        /// <value>
        /// The parent owner.
        /// </value>
        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings> IHyperionOverrideSettingsOwner<HyperionShadowSettings>.ParentOwner
        {
            // The root returns null. Any other area casts its parent directly, so a non-root
            // area's parent must implement the calculated-owner interface for shadow settings, or
            // the cast throws.
            get { return IsRoot ? null : (IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>)BelridorParent; }
        }

        /// <summary>
        /// Gets the hyperion override settings container.
        /// </summary>
        /// <value>
        /// The hyperion override settings container.
        /// </value>
        IHyperionOverrideSettingsContainer<HyperionShadowSettings> IHyperionOverrideSettingsOwner<HyperionShadowSettings>.HyperionOverrideSettingsContainer
        {
            get
            {
                // Created through the factory on first access and cached, so every caller shares
                // one container per area.
                if (hyperionShadowSettingsContainer == null)
                {
                    hyperionShadowSettingsContainer = HyperionOverrideSettingsContainerFactory<HyperionShadowSettings>.GetHyperionOverrideSettingsContainer(this);
                }

                return hyperionShadowSettingsContainer;
            }
        }

        /// <summary>
        /// Gets the child owners.
        /// </summary>
        /// <value>
        /// The child owners.
        /// </value>
        ReadOnlyCollection<IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>> IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>.ChildOwners
        {
            get
            {
                // Same selection rule as the shadow child owners, but tested against brightness
                // settings. An area or shade group can therefore count as a child for one status
                // and not for another.
                List<IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>> childOwners = new List<IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>>();

                foreach (Area area in ChildAreas)
                {
                    List<ShadeGroup> areaShadeGroups = area.GetShadeGroups().Where(sg => (sg as IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>).Settings != null).ToList();

                    if (!area.IsLeaf || (area.IsLeaf && areaShadeGroups.Count > 0))
                    {
                        childOwners.Add(area);
                    }
                }

                foreach (ShadeGroup shadeGroup in GetShadeGroups())
                {
                    if ((shadeGroup as IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>).Settings != null)
                    {
                        childOwners.Add(shadeGroup);
                    }
                }

                return childOwners.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets or sets the is hyperion brightness override enabled.
        /// </summary>
        /// <value>
        /// The is hyperion brightness override enabled.
        /// </value>
        public HyperionSensorOverrideStatus? IsHyperionBrightnessOverrideEnabled
        {
            get
            {
                return (this as IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>).IsHyperionSensorOverrideEnabled;
            }
            set
            {
                (this as IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>).IsHyperionSensorOverrideEnabled = value;
            }
        }

        /// <summary>
        /// Updates the is hyperion brightness override enabled.
        /// </summary>
        /// <param name="value">The override status.</param>
        internal void UpdateIsHyperionBrightnessOverrideEnabled(HyperionSensorOverrideStatus value)
        {
            // Pushes a brightness status to every current child owner, then lets the parent
            // recompute. This mirrors the shadow update.
            foreach (IHyperionOverrideSettingsOwner<HyperionBrightnessSettings> childOwner in (this as IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>).ChildOwners)
            {
                childOwner.IsHyperionSensorOverrideEnabled = value;
            }

            // The parent folds the changed children into its own brightness status and keeps
            // climbing while values change.
            CalculateIsHyperionBrightnessOverrideEnabledForParentArea();
        }

        /// <summary>
        /// Calculates the is hyperion brightness override enabled for parent area.
        /// </summary>
        internal void CalculateIsHyperionBrightnessOverrideEnabledForParentArea()
        {
            // Null at the root, which stops the upward recalculation.
            IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings> parent = (this as IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>).ParentOwner;
            if (parent != null)
            {
                parent.Recalculate(true);
            }
        }

        /// <summary>
        /// Recalculates the specified recursively update parent.
        /// </summary>
        /// <param name="recursivelyUpdateParent">if set to <c>true</c> [recursively update parent].</param>
        void IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>.Recalculate(bool recursivelyUpdateParent)
        {
            // Same fold as the shadow status: Unknown until a known child status appears, Mixed on
            // the first disagreement, and Unknown when there are no child owners.
            HyperionSensorOverrideStatus? newEnabled = HyperionSensorOverrideStatus.Unknown;

            HyperionSensorOverrideStatus? oldEnabled = isHyperionBrightnessOverrideEnabled;

            if ((this as IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>).ChildOwners.Count > 0)
            {
                // Reading each child's status may itself trigger that child's lazy recalculation
                // when its cache is still null.
                foreach (IHyperionOverrideSettingsOwner<HyperionBrightnessSettings> child in (this as IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>).ChildOwners)
                {
                    if (newEnabled == HyperionSensorOverrideStatus.Unknown)
                    {
                        newEnabled = child.IsHyperionSensorOverrideEnabled;
                    }
                    else if (child.IsHyperionSensorOverrideEnabled != HyperionSensorOverrideStatus.Unknown)
                    {
                        if (newEnabled != child.IsHyperionSensorOverrideEnabled)
                        {
                            newEnabled = HyperionSensorOverrideStatus.Mixed;
                            break;
                        }
                    }
                }
            }

            // Only a real change is stored, notified under IsHyperionBrightnessOverrideEnabled
            // and, when asked, passed to the parent.
            if (newEnabled != oldEnabled)
            {
                isHyperionBrightnessOverrideEnabled = newEnabled;

                OnPropertyChanged(nameof(IsHyperionBrightnessOverrideEnabled));

                if (recursivelyUpdateParent)
                {
                    CalculateIsHyperionBrightnessOverrideEnabledForParentArea();
                }
            }
        }

        /// <summary>
        /// Gets the hyperion brightness setting container.
        /// </summary>
        /// <value>
        /// The hyperion brightness setting container.
        /// </value>
        public IHyperionOverrideSettingsContainer<HyperionBrightnessSettings> HyperionBrightnessSettingsContainer
        {
            // Public shortcut to the cached brightness container.
            get { return (this as IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>).HyperionOverrideSettingsContainer; }
        }

        /// <summary>
        /// Gets the hyperion override settings container.
        /// </summary>
        /// <value>
        /// The hyperion override settings container.
        /// </value>
        IHyperionOverrideSettingsContainer<HyperionBrightnessSettings> IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>.HyperionOverrideSettingsContainer
        {
            get
            {
                // Lazily created from the factory with this area as owner, then reused on every
                // later access.
                if (hyperionBrightnessSettingsContainer == null)
                {
                    hyperionBrightnessSettingsContainer = HyperionOverrideSettingsContainerFactory<HyperionBrightnessSettings>.GetHyperionOverrideSettingsContainer(this);
                }

                return hyperionBrightnessSettingsContainer;
            }
        }

        /// <summary>
        /// Gets the parent owner.
        /// </summary>
        /// <value>
        /// The parent owner.
        /// </value>
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings> IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>.ParentOwner
        {
            // Root areas have no parent owner; others cast the parent directly, so the parent must
            // implement the brightness calculated-owner interface.
            get { return IsRoot ? null : (IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>)BelridorParent; }
        }

        /// <summary>
        /// Gets the child owners.
        /// </summary>
        /// <value>
        /// The child owners.
        /// </value>
        ReadOnlyCollection<IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>> IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>.ChildOwners
        {
            get
            {
                // Chooses child areas and shade groups by their indirect-brightness settings,
                // using the same leaf and non-leaf rule as the other statuses.
                List<IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>> childOwners = new List<IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>>();

                foreach (Area area in ChildAreas)
                {
                    // Left as a deferred query: Count() runs the Where filter over the child's
                    // shade groups at the point of the check.
                    IEnumerable<ShadeGroup> shadeGroupsForIndirectBrightness = area.GetShadeGroups().Where(sg => (sg as IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>).Settings != null);

                    if (!area.IsLeaf || (area.IsLeaf && shadeGroupsForIndirectBrightness.Count() > 0))
                    {
                        childOwners.Add(area);
                    }
                }

                // Own shade groups are included only when they hold indirect-brightness settings.
                foreach (ShadeGroup shadeGroup in GetShadeGroups())
                {
                    if ((shadeGroup as IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>).Settings != null)
                    {
                        childOwners.Add(shadeGroup);
                    }
                }

                return childOwners.AsReadOnly();
            }
        }

        // IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings> implementation

        /// <summary>
        /// Gets or sets the is hyperion brightness override enabled.
        /// </summary>
        /// <value>
        /// The is hyperion brightness override enabled.
        /// </value>
        HyperionSensorOverrideStatus? IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>.IsHyperionSensorOverrideEnabled
        {
            get
            {
                // Reads and writes the same cached field as the brightness status. Recalculate for
                // indirect brightness forwards to the brightness recalculation, which folds the
                // brightness child owners. So the indirect status always equals the brightness
                // status, and the indirect child-owner list takes no part in it.
                if (isHyperionBrightnessOverrideEnabled == null)
                {
                    (this as IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>).Recalculate(false);
                }
                return isHyperionBrightnessOverrideEnabled;
            }
            set
            {
                // Goes through the same property name as the brightness setter, so assigning the
                // indirect status also changes the value read back for brightness.
                SetProperty(nameof(IsHyperionBrightnessOverrideEnabled), value);
            }
        }

        /// <summary>
        /// Gets or sets the is hyperion indirect brightness override enabled.
        /// </summary>
        /// <value>
        /// The is hyperion indirect brightness override enabled.
        /// </value>
        public HyperionSensorOverrideStatus? IsHyperionIndirectBrightnessOverrideEnabled
        {
            get
            {
                // Delegates to the explicit implementation, which returns the shared brightness
                // value.
                return (this as IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>).IsHyperionSensorOverrideEnabled;
            }
            set
            {
                (this as IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>).IsHyperionSensorOverrideEnabled = value;
            }
        }

        /// <summary>
        /// Recalculates the specified recursively update parent.
        /// </summary>
        /// <param name="recursivelyUpdateParent">if set to <c>true</c> [recursively update parent].</param>
        void IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>.Recalculate(bool recursivelyUpdateParent)
        {
            (this as IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>).Recalculate(recursivelyUpdateParent);
        }

        /// <summary>
        /// Gets the hyperion indirect brightness settings container.
        /// </summary>
        /// <value>
        /// The hyperion indirect brightness settings container.
        /// </value>
        public IHyperionOverrideSettingsContainer<HyperionIndirectBrightnessSettings> HyperionIndirectBrightnessSettingsContainer
        {
            // Public shortcut to the indirect container, which is kept separate from the
            // brightness container even though the status is shared.
            get { return (this as IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>).HyperionOverrideSettingsContainer; }
        }

        /// <summary>
        /// Gets the hyperion override settings container.
        /// </summary>
        /// <value>
        /// The hyperion override settings container.
        /// </value>
        IHyperionOverrideSettingsContainer<HyperionIndirectBrightnessSettings> IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>.HyperionOverrideSettingsContainer
        {
            get
            {
                // Built once by the factory for indirect-brightness settings and then reused.
                if (hyperionIndirectBrightnessSettingsContainer == null)
                {
                    hyperionIndirectBrightnessSettingsContainer = HyperionOverrideSettingsContainerFactory<HyperionIndirectBrightnessSettings>.GetHyperionOverrideSettingsContainer(this);
                }

                return hyperionIndirectBrightnessSettingsContainer;
            }
        }

        /// <summary>
        /// Gets the parent owner.
        /// </summary>
        /// <value>
        /// The parent owner.
        /// </value>
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings> IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>.ParentOwner
        {
            // Null at the root; otherwise the parent is cast directly to the indirect-brightness
            // calculated-owner interface.
            get { return IsRoot ? null : (IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>)BelridorParent; }
        }

        /// <summary>
        /// Gets the child owners.
        /// </summary>
        /// <value>
        /// The child owners.
        /// </value>
        ReadOnlyCollection<IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>> IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>.ChildOwners
        {
            get
            {
                // Hold-visor child owners follow the same rule: non-leaf child areas, leaf child
                // areas with a shade group holding hold-visor settings, and own shade groups with
                // such settings.
                List<IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>> childOwners = new List<IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>>();

                foreach (Area area in ChildAreas)
                {
                    List<ShadeGroup> areaShadeGroups = area.GetShadeGroups().Where(sg => (sg as IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>).Settings != null).ToList();

                    if (!area.IsLeaf || (area.IsLeaf && areaShadeGroups.Count > 0))
                    {
                        childOwners.Add(area);
                    }
                }

                foreach (ShadeGroup shadeGroup in GetShadeGroups())
                {
                    if ((shadeGroup as IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>).Settings != null)
                    {
                        childOwners.Add(shadeGroup);
                    }
                }

                return childOwners.AsReadOnly();
            }
        }

        // IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings> implementation

        /// <summary>
        /// Gets or sets the is hyperion Hold Visor override enabled.
        /// </summary>
        /// <value>
        /// The is hyperion Hold Visor override enabled.
        /// </value>
        HyperionSensorOverrideStatus? IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>.IsHyperionSensorOverrideEnabled
        {
            get
            {
                // A null cache triggers a local recalculation only, so reading the hold-visor
                // status never changes ancestors.
                if (isHyperionHoldVisorOverrideEnabled == null)
                {
                    (this as IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>).Recalculate(false);
                }
                return isHyperionHoldVisorOverrideEnabled;
            }
            set
            {
                // Recorded under the public hold-visor property name, the same name Recalculate
                // notifies with.
                SetProperty(nameof(IsHyperionHoldVisorOverrideEnabled), value);
            }
        }

        /// <summary>
        /// Gets or sets the is hyperion Hold Visor override enabled.
        /// </summary>
        /// <value>
        /// The is hyperion Hold Visor override enabled.
        /// </value>
        public HyperionSensorOverrideStatus? IsHyperionHoldVisorOverrideEnabled
        {
            get
            {
                // The public property routes through the explicit member so the lazy recalculation
                // always applies.
                return (this as IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>).IsHyperionSensorOverrideEnabled;
            }
            set
            {
                (this as IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>).IsHyperionSensorOverrideEnabled = value;
            }
        }

        /// <summary>
        /// Updates the is hyperion Hold Visor override enabled.
        /// </summary>
        /// <param name="value">The override status.</param>
        internal void UpdateIsHyperionHoldVisorOverrideEnabled(HyperionSensorOverrideStatus value)
        {
            // Assigns the status to each current hold-visor child owner, then asks the parent to
            // refold.
            foreach (IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings> childOwner in (this as IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>).ChildOwners)
            {
                childOwner.IsHyperionSensorOverrideEnabled = value;
            }

            // Without this step, ancestors would keep their previous combined hold-visor status
            // after their children changed.
            CalculateIsHyperionHoldVisorOverrideEnabledForParentArea();
        }

        /// <summary>
        /// Calculates the is hyperion Hold Visor override enabled for parent area.
        /// </summary>
        internal void CalculateIsHyperionHoldVisorOverrideEnabledForParentArea()
        {
            // A null parent owner means this is the root and nothing above needs updating.
            IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings> parent = (this as IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>).ParentOwner;
            if (parent != null)
            {
                parent.Recalculate(true);
            }
        }

        /// <summary>
        /// Recalculates the specified recursively update parent.
        /// </summary>
        /// <param name="recursivelyUpdateParent">if set to <c>true</c> [recursively update parent].</param>
        void IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>.Recalculate(bool recursivelyUpdateParent)
        {
            // Same fold as the other statuses. Example: children (B, Unknown, B) give B, children
            // (B, A) give Mixed, and no children give Unknown.
            HyperionSensorOverrideStatus? newEnabled = HyperionSensorOverrideStatus.Unknown;

            HyperionSensorOverrideStatus? oldEnabled = isHyperionHoldVisorOverrideEnabled;

            // The child list is rebuilt here and again for the loop, so both see the current tree.
            if ((this as IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>).ChildOwners.Count > 0)
            {
                foreach (IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings> child in (this as IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>).ChildOwners)
                {
                    if (newEnabled == HyperionSensorOverrideStatus.Unknown)
                    {
                        newEnabled = child.IsHyperionSensorOverrideEnabled;
                    }
                    else if (child.IsHyperionSensorOverrideEnabled != HyperionSensorOverrideStatus.Unknown)
                    {
                        if (newEnabled != child.IsHyperionSensorOverrideEnabled)
                        {
                            // The first disagreement between two known statuses settles the result
                            // as Mixed.
                            newEnabled = HyperionSensorOverrideStatus.Mixed;
                            break;
                        }
                    }
                }
            }

            // An unchanged result stops both the notification and any further upward propagation.
            if (newEnabled != oldEnabled)
            {
                isHyperionHoldVisorOverrideEnabled = newEnabled;

                OnPropertyChanged(nameof(IsHyperionHoldVisorOverrideEnabled));

                if (recursivelyUpdateParent)
                {
                    CalculateIsHyperionHoldVisorOverrideEnabledForParentArea();
                }
            }
        }

        /// <summary>
        /// Gets the hyperion Hold Visor setting container.
        /// </summary>
        /// <value>
        /// The hyperion Hold Visor setting container.
        /// </value>
        public IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> HyperionHoldVisorSettingsContainer
        {
            // Public shortcut to the lazily created hold-visor container.
            get { return (this as IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>).HyperionOverrideSettingsContainer; }
        }

        /// <summary>
        /// Gets the hyperion override settings container.
        /// </summary>
        /// <value>
        /// The hyperion override settings container.
        /// </value>
        IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>.HyperionOverrideSettingsContainer
        {
            get
            {
                // Created once through the factory with this area as owner and cached for later
                // calls.
                if (hyperionHoldVisorSettingsContainer == null)
                {
                    hyperionHoldVisorSettingsContainer = HyperionOverrideSettingsContainerFactory<HyperionHoldVisorOverrideSettings>.GetHyperionOverrideSettingsContainer(this);
                }

                return hyperionHoldVisorSettingsContainer;
            }
        }

        /// <summary>
        /// Gets the parent owner.
        /// </summary>
        /// <value>
        /// The parent owner.
        /// </value>
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings> IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>.ParentOwner
        {
            // Root areas return null; others cast the parent directly, so a non-root area's parent
            // must implement the hold-visor calculated-owner interface.
            get { return IsRoot ? null : (IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>)BelridorParent; }
        }
        #endregion //Override Settings
        #endregion
    }
}
