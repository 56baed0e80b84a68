/*
 * Drives a WPF screen that writes level, tilt and view-privacy values onto the preset assignments
 * of the selected scene. Selections arrive through ObjectSelectedEvent, limited to the ShadePreset
 * context. A scene fills SelectedSceneModelView. An assignment fills
 * SelectedPresetAssignmentModelView and hooks listeners on it and on its ShadeGroup ancestor. A
 * shade group sets at most one of three shade-type flags, and those flags pick the level and tilt
 * lists offered, the tilt maximum, and how the no-change level is translated. The bulk commands
 * and the view-privacy setter walk SelectedSceneModelView, so a scene must be selected before they
 * run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Holds the bulk "for all" values apart from the assignments. Level and tilt reach the
    /// assignments only when a command runs. View privacy is pushed as soon as it changes.
    /// Single-assignment edits go straight through to the selected assignment.
    /// </summary>
    public class ShadePresetDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// A level of -1 means no change: UpdateAssigmmentCommandType turns it into the
        /// Unaffected command type.
        /// </summary>
        private const int UnaffectedLevelValue = -1;

        /// <summary>
        /// The bulk commands accept values from -1 to 10000 inclusive, plus
        /// UNAFFECTED_BLIND_TILT_VALUE.
        /// </summary>
        private const int MinimumShadeLevelValue = -1;

        private const int MaximumShadeLevelValue = 10000;

        /// <summary>
        /// SetMaxtiltValue uses this as the tilt maximum for soft sheer groups, and
        /// TiltForAllPresetAssignments falls back to it when the selected assignment rejects a
        /// soft-sheer tilt.
        /// </summary>
        private const int SoftSheerMaxTiltValue = 5000;

        /// <summary>
        /// Value for unaffected shade level
        /// </summary>
        public const int UNAFFECTED_BLIND_TILT_VALUE = 0xFF00;

        /// <summary>
        /// The selected scene model view.
        /// </summary>
        private SceneModelView selectedSceneModelView;
        /// <summary>
        /// Tracked so its listeners, and those on its shade group, can be detached when another
        /// assignment is selected.
        /// </summary>
        private PresetAssignmentModelView selectedPresetAssignmentModelView;

        /// <summary>
        /// Raw bulk level as the view stored it. LevelForAllPresetAssignments translates the
        /// no-change marker on the way out.
        /// </summary>
        private int level;
        private int tilt;
        /// <summary>
        /// Set to the first ViewPrivacyLevelValues entry in Initialize. The setter calls Equals on
        /// it, so it must hold a value before the view writes it.
        /// </summary>
        private ParameterValueDisplayObject viewPrivacy;
        /// <summary>
        /// SetShadeGroupSelected keeps these three flags exclusive. All of them stay false for any
        /// shade type other than venetian blind, soft sheer or sawdust.
        /// </summary>
        private bool isVenetianBlindShadegroupSelected;
        private bool isSoftSheerShadegroupSelected;
        private bool isSawDustShadegroupSelected;
        /// <summary>
        /// Stays 0 until a venetian, soft sheer or sawdust group is selected.
        /// </summary>
        private int maximumTiltValue;
        /// <summary>
        /// Built on first read of ViewPrivacyLevelValues and reused after that.
        /// </summary>
        private List<ParameterValueDisplayObject> viewPrivacyLevelValues;

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands take an unused parameter and act on the current bulk value and the
            // current scene.
            this.SetAllShadeLevelValuesCommand = new DelegateCommand<object>(this.SetAllShadeLevelValues);
            this.SetAllShadeTiltValuesCommand = new DelegateCommand<object>(this.SetAllTiltLevelValues);
        }

        protected override void ConfigureEventSubscriptions()
        {
            // The filter drops selections made in other UI contexts before they reach
            // OnObjectSelected.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected, args => args.UIContext == QuantumResiUIContext.ShadePreset);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Writes the field directly instead of going through the setter, so no scene is needed
            // yet and no assignment is changed at start-up.
            this.viewPrivacy = this.ViewPrivacyLevelValues[0];
        }

        internal bool IsVenetianBlindShadegroupSelected
        {
            get { return this.isVenetianBlindShadegroupSelected; }
            set
            {
                // Level options and the translated level both depend on this flag, so their
                // bindings are refreshed on every real change.
                if (this.isVenetianBlindShadegroupSelected != value)
                {
                    this.isVenetianBlindShadegroupSelected = value;
                    this.RaisePropertyChangedEvent("ShadeLevelValues");
                    this.RaisePropertyChangedEvent("LevelForAllPresetAssignments");
                    this.RaisePropertyChangedEvent("SelectedPresetAssignmentModelView");
                }
            }
        }

        /// <summary>
        /// Venetian and soft sheer groups use UNAFFECTED_BLIND_TILT_VALUE as their no-change marker
        /// instead of -1. LevelForAllPresetAssignments relies on this to translate between the two.
        /// </summary>
        private bool IsTiltParameterValidForShadegroupSelected
        {
            get { return this.IsVenetianBlindShadegroupSelected || this.IsSoftSheerShadegroupSelected; }
        }

        internal bool IsSoftSheerShadegroupSelected
        {
            get { return this.isSoftSheerShadegroupSelected; }
            set
            {
                if (this.isSoftSheerShadegroupSelected != value)
                {
                    this.isSoftSheerShadegroupSelected = value;
                    this.RaisePropertyChangedEvent("ShadeLevelValues");
                    this.RaisePropertyChangedEvent("LevelForAllPresetAssignments");
                    this.RaisePropertyChangedEvent("SelectedPresetAssignmentModelView");
                }
            }
        }

        internal bool IsSawDustShadegroupSelected
        {
            get { return this.isSawDustShadegroupSelected; }
            set
            {
                if (this.isSawDustShadegroupSelected != value)
                {
                    this.isSawDustShadegroupSelected = value;
                    this.RaisePropertyChangedEvent("ShadeLevelValues");
                    this.RaisePropertyChangedEvent("LevelForAllPresetAssignments");
                    this.RaisePropertyChangedEvent("SelectedPresetAssignmentModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected scene model view.
        /// </summary>
        /// <value>
        /// The selected scene model view.
        /// </value>
        public SceneModelView SelectedSceneModelView
        {
            get { return this.selectedSceneModelView; }
            private set
            {
                if (this.selectedSceneModelView != value)
                {
                    this.selectedSceneModelView = value;
                    this.RaisePropertyChangedEvent("SelectedSceneModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected preset assignment model view.
        /// </summary>
        public PresetAssignmentModelView SelectedPresetAssignmentModelView
        {
            get { return this.selectedPresetAssignmentModelView; }
            private set
            {
                if (this.selectedPresetAssignmentModelView != value)
                {
                    // The old assignment and its shade group are detached first, so a deselected
                    // assignment can no longer raise notifications into this view model.
                    if (this.selectedPresetAssignmentModelView != null)
                    {
                        this.RemovePropertyChangeListener(this.selectedPresetAssignmentModelView, this.SelectedPresetAssignmentModelView_PropertyChanged);

                        ShadeGroupModelView shadeGroupModelView =
                            this.selectedPresetAssignmentModelView.GetAncestorObject(ObjectType.ShadeGroup) as ShadeGroupModelView;
                        if (shadeGroupModelView != null)
                        {
                            this.RemovePropertyChangeListener(shadeGroupModelView, this.SelectedPresetAssignmentModelView_ShadeGroupModelView_PropertyChanged);
                        }
                    }

                    this.selectedPresetAssignmentModelView = value;

                    if (this.selectedPresetAssignmentModelView != null)
                    {
                        this.AddPropertyChangeListener(this.selectedPresetAssignmentModelView, this.SelectedPresetAssignmentModelView_PropertyChanged);

                        // The shade-group listener lets a ShadeType change on the group re-derive
                        // the flags while the assignment stays selected.
                        ShadeGroupModelView shadeGroupModelView =
                            this.selectedPresetAssignmentModelView.GetAncestorObject(ObjectType.ShadeGroup) as ShadeGroupModelView;
                        if (shadeGroupModelView != null)
                        {
                            this.AddPropertyChangeListener(shadeGroupModelView, this.SelectedPresetAssignmentModelView_ShadeGroupModelView_PropertyChanged);
                        }
                    }

                    // Level and tilt editors read through the selected assignment, so they must
                    // re-read after it is swapped.
                    this.RaisePropertyChangedEvent("SelectedPresetAssignmentTiltLevel");
                    this.RaisePropertyChangedEvent("SelectedPresetAssignmentLevel");
                    this.RaisePropertyChangedEvent("SelectedPresetAssignmentModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected preset assignment _model view level.
        /// </summary>
        public int SelectedPresetAssignmentLevel
        {
            get
            {
                // Reads straight from the selected assignment, so it only has meaning once an
                // assignment has been selected.
                return this.selectedPresetAssignmentModelView.Level;
            }
            set
            {
                this.SetSelectedPresetAssignmentLevel(value);
            }
        }

        /// <summary>
        /// Shared by the level setter and by the tilt setter for ContinuousShade assignments. For
        /// control types other than ShadeZone, the command type is recomputed before Level is
        /// written. For example, writing -1 to a non-ShadeZone assignment sets Unaffected
        /// and then Level = -1. ShadeZone assignments keep their command type.
        /// </summary>
        private void SetSelectedPresetAssignmentLevel(int value)
        {
            if (this.SelectedPresetAssignmentModelView.Level != value)
            {
                if (this.SelectedPresetAssignmentModelView.AssignableObjectModelView.ControlType != ControlType.ShadeZone)
                {
                    this.UpdateAssigmmentCommandType(this.selectedPresetAssignmentModelView, value);
                }

                this.SelectedPresetAssignmentModelView.Level = value;
                this.RaisePropertyChangedEvent("SelectedPresetAssignmentLevel");
            }
        }


        /// <summary>
        /// Gets or sets the selected preset assignment _model view tilt level.
        /// </summary>
        public int SelectedPresetAssignmentTiltLevel
        {
            get
            {
                // On a ContinuousShade the tilt editor is bound to the same Level value as the
                // level editor, so editing either one changes both.
                if (this.SelectedPresetAssignmentModelView.AssignableObjectModelView.ControlType == ControlType.ContinuousShade)
                {
                    return this.selectedPresetAssignmentModelView.Level; // Sawdust
                }
                else
                {
                    return this.selectedPresetAssignmentModelView.BlindsTilt;
                }
            }
            set
            {
                if (this.SelectedPresetAssignmentModelView.AssignableObjectModelView.ControlType == ControlType.ContinuousShade)
                {
                    this.SetSelectedPresetAssignmentLevel(value);  // Sawdust
                }
                else
                {
                    if (this.SelectedPresetAssignmentModelView.BlindsTilt != value)
                    {
                        this.SelectedPresetAssignmentModelView.BlindsTilt = value;
                        // The notification is queued at Render priority rather than raised inline,
                        // so the bound control re-reads the value on a later dispatcher pass.
                        this.RaisePropertyChangedEventAsync("SelectedPresetAssignmentTiltLevel", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of the tilt.
        /// This will be set based on the shade group selected on window.
        /// </summary>
        /// <value>
        /// The maximum value of the tilt.
        /// </value>
        public int MaximumTiltValue
        {
            get { return this.maximumTiltValue; }
            set
            {
                if (this.maximumTiltValue != value)
                {
                    this.maximumTiltValue = value;
                    this.RaisePropertyChangedEvent("MaximumTiltValue");
                }
            }
        }

        /// <summary>
        /// Soft sheer is checked first and gives 5000. Venetian or sawdust gives 10000. With no
        /// flag set the maximum is 0.
        /// </summary>
        private void SetMaxtiltValue()
        {
            int max = 0;
            if (this.IsSoftSheerShadegroupSelected)
            {
                max = SoftSheerMaxTiltValue;
            }
            else if (this.IsVenetianBlindShadegroupSelected || this.IsSawDustShadegroupSelected)
            {
                max = MaximumShadeLevelValue;
            }

            this.MaximumTiltValue = max;
        }

        /// <summary>
        /// Example: levelValue 500 on a non-ShadeZone assignment gives the default command type for
        /// that assignment's control type. levelValue -1 gives Unaffected.
        /// </summary>
        private void UpdateAssigmmentCommandType(PresetAssignmentModelView presetAssignmentModelView, int levelValue)
        {
            if (levelValue == UnaffectedLevelValue)
            {
                presetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.Unaffected;
            }
            else
            {
                presetAssignmentModelView.AssignmentCommandType = Singleton<DefaultAssignableObjectValues>.Instance.
                    GetDefaultCommandType(presetAssignmentModelView.AssignableObjectModelView.ControlType);
            }
        }

        /// <summary>
        /// Translates the no-change marker for the current shade group. With the raw field at -1
        /// and a venetian or soft sheer group selected, it returns UNAFFECTED_BLIND_TILT_VALUE.
        /// With the raw field at UNAFFECTED_BLIND_TILT_VALUE and any other group, it returns -1.
        /// Every other value passes through. Only the raw value is stored, so the translation is
        /// done again whenever the flags change, which is why the flag setters raise this property.
        /// </summary>
        public int LevelForAllPresetAssignments
        {
            get
            {
                if (!this.IsTiltParameterValidForShadegroupSelected && this.level == ShadePresetDetailViewModel.UNAFFECTED_BLIND_TILT_VALUE)
                {
                    return -1;
                }
                else if (this.IsTiltParameterValidForShadegroupSelected && this.level == -1)
                {
                    return ShadePresetDetailViewModel.UNAFFECTED_BLIND_TILT_VALUE;
                }
                else
                {
                    return this.level;
                }
            }
            set
            {
                // Compares against the raw field, not the translated value the getter returns.
                if (this.level != value)
                {
                    this.level = value;
                    this.RaisePropertyChangedEvent("LevelForAllPresetAssignments");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tilt for all preset assignments.
        /// </summary>
        /// <value>
        /// The tilt for all preset assignments.
        /// </value>
        public int TiltForAllPresetAssignments
        {
            get { return this.tilt; }
            set
            {
                if (this.tilt != value)
                {
                    // Any value the selected assignment reports as unsupported for soft sheer is
                    // replaced by SoftSheerMaxTiltValue before it is stored. With no selected
                    // assignment the value is stored as given.
                    if (selectedPresetAssignmentModelView != null && selectedPresetAssignmentModelView.IsTiltValueNotSupportedForSoftSheer(value))
                    {
                        value = SoftSheerMaxTiltValue;
                    }

                    this.tilt = value;
                 
                    // Queued at Render priority, so a replaced value is pushed back to the bound
                    // control after the current update finishes.
                    this.RaisePropertyChangedEventAsync("TiltForAllPresetAssignments", DispatcherPriority.Render);
                }
            }
        }

        public ParameterValueDisplayObject ViewPrivacyForAllPresetAssignments
        {
            get
            {
                return this.viewPrivacy;
            }
            set
            {
                // Unlike level and tilt, a new privacy choice is applied to every assignment in
                // the scene at once, without a command.
                if (!this.viewPrivacy.Equals(value))
                {
                    this.viewPrivacy = value;
                    SetAllShadeViewPrivacy();
                    this.RaisePropertyChangedEvent("ViewPrivacyForAllPresetAssignments");
                }
            }
        }

        /// <summary>
        /// A new list is built on every read. Venetian gets the VenetianBlind defaults. Soft sheer gets
        /// the VenetianBlind defaults filtered through GetParametersForSoftSheer for Raise. Sawdust, or
        /// no selected group, gets the SawDust defaults.
        /// </summary>
        public List<ParameterValueDisplayObject> ShadeLevelValues
        {
            get
            {
                List<ParameterValueDisplayObject> shadeLevelvaluesList = new List<ParameterValueDisplayObject>();
                if (IsVenetianBlindShadegroupSelected)
                {
                    shadeLevelvaluesList = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.VenetianBlind);
                }
                else if (IsSoftSheerShadegroupSelected)
                {
                    shadeLevelvaluesList = PresetAssignmentModelView.GetParametersForSoftSheer(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.VenetianBlind), AssignmentCommandParameterType.Raise);
                }
                else
                {
                    shadeLevelvaluesList = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.SawDust);
                }

                return shadeLevelvaluesList;
            }
        }

        public List<ParameterValueDisplayObject> ViewPrivacyLevelValues
        {
            get
            {
                // Three options in a fixed order: FullPrivacy, FullPrivacy5050View and FullView,
                // each tied to the PointOrShadeGroup command type. Initialize relies on
                // FullPrivacy being at index 0.
                if (this.viewPrivacyLevelValues == null)
                {
                    this.viewPrivacyLevelValues = new List<ParameterValueDisplayObject>();
                    this.viewPrivacyLevelValues.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(ViewPrivacyValue.FullPrivacy), (int)ViewPrivacyValue.FullPrivacy, AssignmentCommandType.PointOrShadeGroup));
                    this.viewPrivacyLevelValues.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(ViewPrivacyValue.FullPrivacy5050View), (int)ViewPrivacyValue.FullPrivacy5050View, AssignmentCommandType.PointOrShadeGroup));
                    this.viewPrivacyLevelValues.Add(new ParameterValueDisplayObject(BelridorEnum.GetValueString(ViewPrivacyValue.FullView), (int)ViewPrivacyValue.FullView, AssignmentCommandType.PointOrShadeGroup));
                }
                return this.viewPrivacyLevelValues;
            }
        }
        /// <summary>
        /// Sawdust gets the SawDust defaults. Every other case gets the VenetianBlind defaults,
        /// narrowed through GetParametersForSoftSheer for Tilt when soft sheer is selected.
        /// </summary>
        public List<ParameterValueDisplayObject> ShadeTiltValues
        {
            get
            {
                List<ParameterValueDisplayObject> shadeTiltValues;
                if (IsSawDustShadegroupSelected)
                {
                    shadeTiltValues = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.SawDust);
                }
                else
                {
                    shadeTiltValues = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.VenetianBlind);
                    if (IsSoftSheerShadegroupSelected)
                    {
                        shadeTiltValues = PresetAssignmentModelView.GetParametersForSoftSheer(shadeTiltValues, AssignmentCommandParameterType.Tilt);
                    }
                }

                return shadeTiltValues;
            }
        }

        /// <summary>
        /// True when the selected assignment's zone is not the first entry of its shade group's
        /// AssociatedZoneModelViewCollection. False when nothing is selected.
        /// </summary>
        public bool CanSelectPreviousItem
        {
            get
            {

                if (this.SelectedPresetAssignmentModelView != null)
                {
                    var zone = this.SelectedPresetAssignmentModelView.AssignableObjectModelView as ShadeZoneModelView;
                    var shadeGroup = zone.ShadeGroupAssignedTo;

                    if (zone != shadeGroup.AssociatedZoneModelViewCollection[0])
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool CanSelectNextItem
        {
            get
            {
                if (this.SelectedPresetAssignmentModelView != null)
                {
                    var zone = this.SelectedPresetAssignmentModelView.AssignableObjectModelView as ShadeZoneModelView;
                    var shadeGroup = zone.ShadeGroupAssignedTo;

                    // Example: in a group of three zones, the zone at index 2 equals Count - 1, so
                    // the result is false. Indexes 0 and 1 give true.
                    if (shadeGroup.AssociatedZoneModelViewCollection.IndexOf(zone) != shadeGroup.AssociatedZoneModelViewCollection.Count - 1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the set all shade levels command.
        /// </summary>
        /// <value>
        /// The set all shade levels command.
        /// </value>
        public ICommand SetAllShadeLevelValuesCommand { get; private set; }

        /// <summary>
        /// Gets the set tilt level command.
        /// </summary>
        /// <value>
        /// The set tilt level command.
        /// </value>
        public ICommand SetAllShadeTiltValuesCommand { get; private set; }

        /// <summary>
        /// Gets the select next item description command.
        /// </summary>
        public ICommand SelectNextItemDescriptionCommand { get; private set; }

        /// <summary>
        /// Gets the select previous item description command.
        /// </summary>
        public ICommand SelectPreviousItemDescriptionCommand { get; private set; }
        
        /// <summary>
        /// Called when [object selected].
        /// </summary>
        /// <param name="args">The UI event args object.</param>
        private void OnObjectSelected(UIEventArgs args)
        {
            // Dispatches on the runtime type of the event data. Any other data type is ignored.
            if (args.Data is SceneModelView)
            {
                this.OnUpdateSceneModelView(args);
            }
            else if (args.Data is PresetAssignmentModelView)
            {
                this.OnSelectedPresetAssignmentModelView(args);
            }
            else if (args.Data is ShadeGroupModelView)
            {
                this.OnSelectedShadeGroupChanged(args);
            }
        }

        /// <summary>
        /// Called when [update scene model view].
        /// </summary>
        /// <param name="args">The <see cref="UIEventArgs"/> instance containing the event data.</param>
        private void OnUpdateSceneModelView(UIEventArgs args)
        {
            this.SelectedSceneModelView = args.Data as SceneModelView;
        }

        /// <summary>
        /// Called when [selected preset assignment model view].
        /// </summary>
        /// <param name="args">The <see cref="UIEventArgs"/> instance containing the event data.</param>
        private void OnSelectedPresetAssignmentModelView(UIEventArgs args)
        {
            this.SelectedPresetAssignmentModelView = args.Data as PresetAssignmentModelView;
            // Moving to a different assignment can change its position within its group, so both
            // navigation flags are re-read.
            this.RaisePropertyChangedEvent("CanSelectPreviousItem");
            this.RaisePropertyChangedEvent("CanSelectNextItem");
        }

        private void OnSelectedShadeGroupChanged(UIEventArgs args)
        {
            // The translated bulk level depends on the flags just set, so it is raised again after
            // them.
            this.SetShadeGroupSelected(((ShadeGroupModelView)args.Data).ShadeType);
            this.RaisePropertyChangedEvent("LevelForAllPresetAssignments");
        }

        private void SetShadeGroupSelected(ShadeType shadeType)
        {
            // All three flags are cleared before one is set, so at most one ends up true. Each
            // flag setter raises notifications only when its value actually changes.
            this.IsVenetianBlindShadegroupSelected = false;
            this.IsSoftSheerShadegroupSelected = false;
            this.IsSawDustShadegroupSelected = false;

            if (shadeType == ShadeType.VenetianBlinds)
            {
                this.IsVenetianBlindShadegroupSelected = true;
            }
            else if (shadeType == ShadeType.SoftSheer)
            {
                this.IsSoftSheerShadegroupSelected = true;
            }
            else if (shadeType == ShadeType.SawDust)
            {
                this.IsSawDustShadegroupSelected = true;
            }

            // The tilt maximum and both option lists depend on the flags, so they are recomputed
            // after the flags are settled.
            this.SetMaxtiltValue();
            this.RaisePropertyChangedEvent("ShadeTiltValues");
            this.RaisePropertyChangedEvent("ShadeLevelValues");
        }

        /// <summary>
        /// Sets all shade values.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void SetAllShadeLevelValues(object parameter)
        {
            // Because && binds tighter than ||, the value is accepted if it lies in -1..10000 or
            // equals UNAFFECTED_BLIND_TILT_VALUE. The check uses the translated value. For
            // example, a raw -1 with a venetian group reads as UNAFFECTED_BLIND_TILT_VALUE, passes
            // through the second clause, and is written as Level to each assignment.
            if (this.LevelForAllPresetAssignments >= MinimumShadeLevelValue &&
                this.LevelForAllPresetAssignments <= MaximumShadeLevelValue || this.LevelForAllPresetAssignments == UNAFFECTED_BLIND_TILT_VALUE)
            {
                // Every assignment of the selected scene gets the same value, whatever its own
                // shade type.
                foreach (PresetAssignmentModelView presetAssignmentModelView in this.selectedSceneModelView.PresetAssignmentModelViewCollection)
                {
                    SetLevelValueForNonVenetianShades(presetAssignmentModelView, this.LevelForAllPresetAssignments);
                }
            }
        }

        /// <summary>
        /// Writes one assignment's Level. The command type is recomputed only when the control type
        /// is not ShadeZone.
        /// </summary>
        private void SetLevelValueForNonVenetianShades(PresetAssignmentModelView presetAssignmentModelView, int levelValue)
        {
            if (presetAssignmentModelView.AssignableObjectModelView.ControlType != ControlType.ShadeZone)
            {
                this.UpdateAssigmmentCommandType(presetAssignmentModelView, levelValue);
            }

            presetAssignmentModelView.Level = levelValue;
        }

        /// <summary>
        /// Sets all tilt level values.
        /// </summary>
        /// <param name="parameter"></param>
        private void SetAllTiltLevelValues(object parameter)
        {
            // Same acceptance rule as for the bulk level, applied to the stored bulk tilt.
            if (this.TiltForAllPresetAssignments >= MinimumShadeLevelValue &&
                this.TiltForAllPresetAssignments <= MaximumShadeLevelValue || this.TiltForAllPresetAssignments == UNAFFECTED_BLIND_TILT_VALUE)
            {
                foreach (PresetAssignmentModelView presetAssignmentModelView in this.selectedSceneModelView.PresetAssignmentModelViewCollection)
                {
                    // ContinuousShade assignments take the tilt as their Level, with the command
                    // type recomputed. All others take it as BlindsTilt.
                    if (presetAssignmentModelView.AssignableObjectModelView.ControlType == ControlType.ContinuousShade)
                    {
                        SetLevelValueForNonVenetianShades(presetAssignmentModelView, this.TiltForAllPresetAssignments); // These are for Sawdust shades.
                    }
                    else
                    {
                        presetAssignmentModelView.BlindsTilt = this.TiltForAllPresetAssignments; // These are for venetian shades.
                    }
                }
            }
        }

        private void SetAllShadeViewPrivacy()
        {
            // The same ParameterValueDisplayObject is handed to every assignment in the scene.
            foreach (PresetAssignmentModelView presetAssignmentModelView in this.selectedSceneModelView.PresetAssignmentModelViewCollection)
            {
                presetAssignmentModelView.ViewPrivacy = this.ViewPrivacyForAllPresetAssignments;
            }

        }

        private void SelectPreviousItemDescription(object parameter)
        {               
        }

        private void SelectNextItemDescription(object parameter)
        {
        }
        
        private void SelectedPresetAssignmentModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // A Level change refreshes the level editor. With a sawdust group selected it also
            // refreshes the tilt editor, because there tilt is read from Level.
            if (eventArgs.Value.PropertyName == "Level")
            {
                this.RaisePropertyChangedEventAsync("SelectedPresetAssignmentLevel", DispatcherPriority.Render);
                if (this.IsSawDustShadegroupSelected)
                {
                    this.RaisePropertyChangedEventAsync("SelectedPresetAssignmentTiltLevel", DispatcherPriority.Render);
                }
            }
            // BlindsTilt feeds only the tilt editor for assignments that are not ContinuousShade.
            if (eventArgs.Value.PropertyName == "BlindsTilt")
            {
                 this.RaisePropertyChangedEventAsync("SelectedPresetAssignmentTiltLevel", DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Selected shadegroup model view Property change notification handler.
        /// </summary>
        /// <param name="eventArgs">Property change notification</param>
        private void SelectedPresetAssignmentModelView_ShadeGroupModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // When the group's ShadeType changes, the flags are re-derived from the assignment's
            // AssignableObjectModelView.ShadeType. ShadeType is then raised again on that model
            // view so its own bindings refresh. The navigation flags are re-read for any property
            // change on the group.
            if (eventArgs.Value.PropertyName == "ShadeType")
            {
                this.SetShadeGroupSelected(this.SelectedPresetAssignmentModelView.AssignableObjectModelView.ShadeType);
                selectedPresetAssignmentModelView.AssignableObjectModelView.OnPropertyChanged("ShadeType");
            }

            this.RaisePropertyChangedEvent("CanSelectPreviousItem");
            this.RaisePropertyChangedEvent("CanSelectNextItem");
        }
    }
}
