/*
 * Wraps one PresetContainer for the screen together with the preset type and the parent model view
 * it belongs to. The container can be given at construction or attached once later through
 * SetPresetContainer. While attached, its PropertyChanged events are forwarded as this object's
 * own, and they refresh DefaultName and reset the keypad-modification flag. The preset type
 * decides whether the slot can share a scene and whether it counts as a complimentary or superset
 * preset. Callers should call RemoveHandlers before dropping the wrapper, so the container no
 * longer holds it through the event subscription.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// The view exposes the preset as a cached PresetModelView, while the container keeps the
    /// Preset domain object.
    /// </summary>
    public class PresetContainerModelView : NotifiableDependencyObjectBase
    {
        private PresetContainer presetContainer;
        private DomainObjectModelViewBase parentOfContainer;
        private string defaultName;

        public PresetContainerModelView(PresetContainer presetContainer, DomainObjectModelViewBase parentModelView, PresetType presetType)
        {
            // The container is stored before AddHandlers runs, because AddHandlers subscribes only
            // when presetContainer is non-null.
            this.presetContainer = presetContainer;
            AddHandlers();
            this.defaultName = this.presetContainer.DefaultName;
            this.PresetType = presetType;
            this.parentOfContainer = parentModelView;
        }

        /// <summary>
        /// This constructor has no container. Preset reads return null until SetPresetContainer
        /// supplies one, and DefaultName comes from the argument instead of the container.
        /// </summary>
        public PresetContainerModelView(DomainObjectModelViewBase parentModelView, PresetType presetType, string defaultNameProvided)
        {
            this.defaultName = defaultNameProvided;
            this.PresetType = presetType;
            this.parentOfContainer = parentModelView;
        }
        #region Public & Internal Members
        public string DefaultName
        {
            get
            {
                return this.defaultName;
            }

            // The private setter raises DefaultName only when the value actually changes.
            private set
            {
                if(this.defaultName != value)
                {
                    this.defaultName = value;
                    OnPropertyChanged("DefaultName");
                }
            }
        }

        public PresetType PresetType
        {
            get;
            private set;
        }

        public PresetModelView Preset
        {
            get
            {
                // Returns null when no container is attached or the container has no preset.
                // Otherwise ModelViewCache supplies the model view for the domain preset.
                if (presetContainer == null || presetContainer.Preset == null) { return null; }
                return ModelViewCache.GetModelView<PresetModelView>(presetContainer.Preset);
            }

            set
            {
                // A null value clears the container's preset. The setter writes to presetContainer
                // directly, so a container must be attached first.
                Preset preset = null;

                if (value != null)
                {
                    preset = value.Preset;
                }

                presetContainer.Preset = preset;

                // The parent is told to re-evaluate DoesPresetAssignmentExistWithShades only when
                // it is a ProgrammingModelView; other parents receive no notification.
                if ((this.parentOfContainer as ProgrammingModelView) != null)
                {
                    this.parentOfContainer.OnPropertyChanged("DoesPresetAssignmentExistWithShades");
                }
            }
        }

        public ProgrammingModelView ProgrammingModelView
        {
            get
            {
                return parentOfContainer as ProgrammingModelView;
            }
        }

        /// <summary>
        /// Is shared scene modified by keypad action
        /// </summary>
        public bool IsSharedSceneModifiedByKeypadAction
        {
            get;
            set;
        }

        /// <summary>
        /// If the preset does support a preset, then set to true
        /// </summary>
        public bool DoesPresetSupportsSharedScene
        {
            get
            {
                bool doesPresetSupportSharedScene = false;

                // Only these six types return true; release, double-tap and any other type return
                // false. OFFPreset is both shareable and complimentary.
                switch (this.PresetType)
                {
                    case PresetType.Preset:
                    case PresetType.PressPreset:
                    case PresetType.ONPreset:
                    case PresetType.OFFPreset:
                    case PresetType.HoldPreset:
                    case PresetType.HoldReleasePreset:
                        doesPresetSupportSharedScene = true;
                        break;
                    default:
                        break;
                }

                return doesPresetSupportSharedScene;
            }
        }

        /// <summary>
        /// returns true if the preset container is a release preset or off preset
        /// </summary>
        public bool IsComplimentaryPreset
        {
            get
            {
                bool isComplimentaryPreset = false;

                switch (this.PresetType)
                {
                    case PresetType.ReleasePreset:
                    case PresetType.OFFPreset:
                        isComplimentaryPreset = true;
                        break;
                    default:
                        break;
                }

                return isComplimentaryPreset;
            }
        }

        /// <summary>
        /// returns true if the preset container is a double tap preset
        /// </summary>
        public bool IsSupersetPreset
        {
            get
            {
                return PresetType == PresetType.DoubleTapPreset;
            }
        }

        #endregion
        /// <summary>
        /// A new delegate built from the same method and instance compares equal to the subscribed
        /// one, so this detaches the handler added in AddHandlers.
        /// </summary>
        public void RemoveHandlers()
        {
            if(presetContainer != null)
            {
                presetContainer.PropertyChanged -= new PropertyChangedEventHandler(presetContainer_PropertyChanged);
            }
        }

        private void AddHandlers()
        {
            if(presetContainer != null)
            {
                presetContainer.PropertyChanged += new PropertyChangedEventHandler(presetContainer_PropertyChanged);
            }
        }

        void presetContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every container property change is raised again under the same name before the two
            // special cases run. A DefaultName change can therefore be raised twice: once here,
            // and again by the setter when the value differs.
            this.OnPropertyChanged(e.PropertyName);
            if(e.PropertyName == "Preset")
            {
                // A new preset in the container resets the keypad-modification flag.
                this.IsSharedSceneModifiedByKeypadAction = false;
            }
            else if(e.PropertyName == "DefaultName")
            {
                this.DefaultName = presetContainer.DefaultName;
            }
        }

        public void SetPresetContainer(PresetContainer presetContainerProvided)
        {
            // Only the first container is accepted. Later calls are ignored, which avoids
            // subscribing to a second container.
            if(presetContainer == null)
            {
                presetContainer = presetContainerProvided;
                AddHandlers();
            }
        }

        public bool IsPresetAssignmentExistUnderAreaModelView(AreaModelView areaModelView)
        {
            // Preset must be non-null here. The method returns true for the first assignment whose
            // object lies in the given area or in an area below it.
            foreach (PresetAssignmentModelView presetAssignmentModelView in this.Preset.PresetAssignmentModelViewCollection)
            {
                if (IsHierarchicalRelationExisting(areaModelView, presetAssignmentModelView.AssignableObjectModelView))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This function will check whether input preset assignableobject associated area has any hierarchical relation with the input area view
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <param name="assignableObject"></param>
        /// <returns></returns>
        private static bool IsHierarchicalRelationExisting(AreaModelView areaModelView, AssignableObjectModelViewBase assignableObject)
        {
            bool isHierarchyRelationExist = false;

            // The climb starts at the nearest Area ancestor of the assignable object, and an
            // object with no Area ancestor gives false. The walk stops on reaching the given area
            // or a root. The result is true only when the walk stops on a non-root area, which is
            // the matching one.
            AreaModelView parentAreaModelView = assignableObject.GetAncestorObject(ObjectType.Area) as AreaModelView;

            if(parentAreaModelView != null)
            {
                while(parentAreaModelView != areaModelView && !parentAreaModelView.IsRoot)
                {
                    parentAreaModelView = parentAreaModelView.ParentAreaModelView;

                    if (parentAreaModelView == null) { break; }

                    if (parentAreaModelView.IsRoot) break;
                }

                if(parentAreaModelView != null && !parentAreaModelView.IsRoot)
                {
                    isHierarchyRelationExist = true;
                }
            }

            return isHierarchyRelationExist;
        }

        public void PastePreset(PresetModelView source)
        {
            // The source preset is mapped to this container in ClipboardContext only while
            // PasteObjectIn runs. The finally block removes the entry even if the paste throws, so
            // the entry never stays after this call.
            ClipboardContext.Instance.Options.Add(source.Preset, this.presetContainer);
            try
            {
                source.Preset.PasteObjectIn(this.parentOfContainer.DomainObject);
            }
            finally
            {
                ClipboardContext.Instance.Options.Remove(source.Preset);
            }
        }

        /// <summary>
        /// A shared preset is detached by setting Preset to null through the setter, so the
        /// container ends up with no preset and a ProgrammingModelView parent is notified. An
        /// unshared or absent preset is left alone.
        /// </summary>
        public void CreateLocalPresetIfShared()
        {
            if (Preset != null && Preset.IsShared)
            {
                Preset = null;
            }
        }
    }
}
