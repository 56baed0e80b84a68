/*
 * Holds one scene preset for a parent domain object. The preset is either a local preset owned
 * through an inner single-child holder or a global or shared preset that is referenced directly.
 * FetchPreset or CreateNewLocalPreset fills the container first. After that, the Preset setter
 * validates each new value against the business rules and swaps the event subscriptions. When a
 * linked preset is cleared or deleted, the setter falls back to a fresh local preset that takes
 * over the old preset's assignments. Every swap unhooks handlers from the old preset before
 * changing it and hooks them to the new one afterwards, so only the current preset feeds events to
 * the container.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects
{
	public class PresetContainer : INotifyPropertyChanged
    {
        #region Private member variables.


        /// <summary>
        /// The current preset, either the holder's local value or a linked global or shared preset;
        /// it is null before fetch or creation and after Clear.
        /// </summary>
        private Preset preset = null;
        /// <summary>
        /// Owns the local preset and is emptied when a linked preset takes over, so it holds a
        /// value only while the preset is local.
        /// </summary>
        private PresetSingleChild presetSingleChild = null;
        /// <summary>
        /// Caller-supplied list handler that is attached to whichever preset is current; when it is
        /// null, only the container's own property handler is attached.
        /// </summary>
        private BelridorListChangedEventHandler preset_BelridorListChanged = null;
        /// <summary>
        /// Name given to every local preset this container creates or adopts, and pushed onto the
        /// owned local preset when it changes.
        /// </summary>
        private string defaultName = string.Empty;
        private ProjectDomainObjectBase parent = null;
        /// <summary>
        /// Name of the parent property this container backs, used for business-rule validation, for
        /// marking the parent dirty and for removing the programming model's assignment handler.
        /// </summary>
        private string presetProperty = string.Empty;

        #endregion

        #region Events

        /// <summary>
        /// Explicit accessors forward to a private event, which OnPropertyChanged raises with this
        /// container as sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChangedHandler += value; }
            remove { propertyChangedHandler -= value; }
        }

        private event PropertyChangedEventHandler propertyChangedHandler;

        #endregion


        #region Constructor(s) and Finalizer

        /// <summary>
        ///  This class manages three things,
        ///  1. Forwarding events
        ///  2.Creatinga preset if the preset is not set
        ///  3.If a preset was not previosly exists, because  a global or shared preset is set , and a prop change event is thrown fromnthat existing preset is than thrown by this object , because other objects that subscribe to this object is interested in that event
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="defaultName"></param>
        /// <param name="preset_BelridorListChanged"></param>
        /// <param name="presetProperty"></param>
        public PresetContainer(ProjectDomainObjectBase parent, string defaultName, BelridorListChangedEventHandler preset_BelridorListChanged,string presetProperty)
        {
            this.defaultName = defaultName;
            // The holder is built empty here and gets a value only from FetchPreset,
            // CreateNewLocalPreset or a setter fallback.
            presetSingleChild = new PresetSingleChild(parent, defaultName);
            this.preset_BelridorListChanged = preset_BelridorListChanged;           
            this.parent = parent;
            this.presetProperty = presetProperty;
        }
       

        #endregion

        #region Public methods
        /// <summary>
        /// Creates a new local preset.It adds event handelers after the new preset gets populated.Event handlers are the placeholders for those events that gets raised when the property on the preset gets modified
        /// </summary>
        internal void CreateNewLocalPreset()
        {
            // Unhooking first stops the preset being replaced from forwarding list and property
            // events to this container.
            RemoveEventHandlers();
            SetNewLocalPreset();
            AddEventHandlers();           
        }

        /// <summary>
        /// Sets the preset property, this method gets called during the fetch
        /// </summary>
        /// <param name="id"></param>
        internal void FetchPreset(uint id)
        {
            Preset p = Preset.Fetch(id);
            // A null fetch result leaves the container untouched, with no preset and no handlers.
            if (p != null)
            {
                // Only local presets go into the holder; a global or shared preset is referenced
                // without being owned.
                if (!p.IsGlobal && !p.IsShared)
                {
                    presetSingleChild.Replace(p);
                }
                preset = p;
                AddEventHandlers();
            }
        }
        #endregion

        #region Private methods

        private void SetNewLocalPreset()
        {
            //Presets created by this class are always local hence, SetNew method is called.
            presetSingleChild.SetNew();
            presetSingleChild.Value.Name = defaultName;
            // The field mirrors the holder value, so the getter and the event wiring work on the
            // new local preset.
            preset = presetSingleChild.Value;
        }

        private void ReplaceLocalPreset(Preset newPreset)
        {
            // The holder may only own local presets; linked ones are taken by the setter's last
            // branch instead.
            if (newPreset.IsGlobal || newPreset.IsShared)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Preset_Container_Message_Not_A_Local_Preset);
            }
            presetSingleChild.Replace(newPreset);
            // The adopted preset is renamed, so a local preset passed in under any name ends up
            // named defaultName.
            presetSingleChild.Value.Name = defaultName;
            preset = presetSingleChild.Value;
        }
        #endregion
        #region Event handlers


        /// <summary>
        /// Turns a deletion notice from the linked scene into a null assignment, which the setter
        /// converts into a new local preset.
        /// </summary>
        void preset_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(Preset.IsGlobal &&
                e.PropertyName=="GlobalSceneDeleting"
                )
            {
                Preset = null;
            }
            // This test reads the property again, so once the first branch has replaced the preset
            // with a local one it is false and the setter is not entered twice.
            if (Preset.IsShared &&
                e.PropertyName == "SharedSceneDeleting"
                )
            {
                Preset = null;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The preset can be null
        /// </summary>
        public Preset Preset
        {
            get { return preset; }
            set
            {
                if (!ReferenceEquals(preset, value))
                {                    
                    // Validation runs before any state changes, so a rule failure throws and
                    // leaves the old preset and its handlers in place.
                    BusinessRuleManager.GetInstance().PreValidate(parent.GetType(), parent, presetProperty, value);

                    // The container must already hold a preset; assigning a non-null value to an
                    // empty container throws here.
                    if (preset == null)
                    {
                        throw new BelridorException(I18NStringKey.Preset_Container_Message_Preset_Can_Not_Be_Null);
                    }
                    // Autosave stays disabled for the whole block, including the handler swap and
                    // the notifications raised at its end.
                    using (AutoSaveManager.Instance.DisableBlock())
                    {
                        RemoveEventHandlers();
                        // A deleted preset is treated like null, so assigning a deleted scene also
                        // leads to the local fallback.
                        if (value != null && value.IsDeleted)
                        {
                            value = null;
                        }
                        if (value == null)
                        {
                            // Null is accepted only when leaving a linked preset; a local preset
                            // cannot be cleared this way.
                            if (preset.IsGlobal || preset.IsShared)
                            {
                                // Kept aside because SetNewLocalPreset overwrites the field before
                                // the assignments are copied from the old preset.
                                Preset previousPreset = preset;
                                if (parent is ProgrammingModel)
                                {
                                    (parent as ProgrammingModel).RemovePresetAssignmentHandler(this.presetProperty);
                                }
                                SetNewLocalPreset();
                                previousPreset.CopyPresetAssignmentsTo(preset);
                            }
                            else
                            {
                                AddEventHandlers();
                                throw new BelridorException(I18NStringKey.Preset_Container_Message_Local_Preset_Can_Not_Be_Null);
                            }
                        }
                        else if (!value.IsGlobal && !value.IsShared)
                        {
                            ReplaceLocalPreset(value);
                        }
                        else
                        {
                            // For a linked value, the owned local preset is dropped and the linked
                            // one is referenced directly.
                            presetSingleChild.Clear();
                            preset = value;
                        }

                        // Handlers are attached to the new preset before the notifications, so
                        // listeners reacting to the change see a preset that is already wired up.
                        AddEventHandlers();
                        OnPropertyChanged("Preset");
                        parent.RaisePropertyChangeAndMarkDirty(this.presetProperty);
                    }
                }
            }
        }

        public string DefaultName
        {
            get { return defaultName; }
            internal set
            {
                if (defaultName != value)
                {
                    defaultName = value;
                    // Renames the owned local preset if there is one; a linked preset keeps its
                    // own name.
                    if (presetSingleChild != null && presetSingleChild.Value != null)
                    {
                        presetSingleChild.Value.Name = value;
                    }                    
                    OnPropertyChanged("DefaultName");
                }
            }
        }

        #endregion
        #region Child classes

        /// <summary>
        /// This child class is a way to instantiate a single child for this class.
        /// </summary>
        class PresetSingleChild : DomainObjectSingleChildBase<Preset, ProjectDomainObjectBase>
        {
            public PresetSingleChild(ProjectDomainObjectBase parent,string defaultName)
                :base(parent,defaultName)
            {
                
            }

            public override void Fetch()
            {
                //Doing Nothing , becasue this list will be initilized from the outside of this class
                // because we need to have the list before creating this class.
            }

            /// <summary>
            /// Creates a preset under the owner, named with the holder's default name, and stores
            /// it as the owned value.
            /// </summary>
            internal Preset SetNew()
            {
                Preset preset=Preset.Create(this.DefaultName, this.Owner);
                this.Set(preset);
                return preset;
            }
        }
        #endregion

        private void AddEventHandlers()
        {
            if (preset != null)
            {
                if (preset_BelridorListChanged != null)
                {
                    preset.BelridorListChanged += preset_BelridorListChanged;
                }
                preset.PropertyChanged += new PropertyChangedEventHandler(preset_PropertyChanged);
            }
        }

        private void RemoveEventHandlers()
        {
            if (preset != null)
            {

                if (preset_BelridorListChanged != null)
                {
                    preset.BelridorListChanged -= preset_BelridorListChanged;
                }
                // A fresh delegate still removes the earlier subscription, because delegates
                // compare equal by target and method.
                preset.PropertyChanged -= new PropertyChangedEventHandler(preset_PropertyChanged);
            }
        }

        /// <summary>
        /// After this runs, assigning a non-null Preset throws until FetchPreset or
        /// CreateNewLocalPreset fills the container again.
        /// </summary>
        internal void Clear()
        {
            RemoveEventHandlers();
            this.preset = null;            
            this.presetSingleChild.Clear();
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
