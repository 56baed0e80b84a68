/*
 * Wraps a keypad button group domain object for the UI and turns its state into bindable
 * properties: engraving and ordering flags, controlled areas, programming templates and group
 * programming. Function templates and programming templates are linked through two lazily built
 * dictionaries, and those links decide which template is selected and how the button-by-button
 * entry is labelled. Several values are cached in fields on first read: allowed templates, maps,
 * the template model view, the button collection and the group programming toggle.
 * InitializeMyself subscribes to parent device and area events, and DomainObject_PropertyChanged
 * unsubscribes them when the group is deleted. Group programming is allowed only when the device
 * supports it, the project preference enables it, and every button's presets control the same
 * assignable objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;


namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    ///     Model View class representing the ButtonGroup.
    /// </summary>
    /// <remarks>A ButtonGroup is a Model View that wraps the ButtonGroup DomainObject.
    /// 
    /// A ButtonGroup is typically built on top of a collection of KeypadButtons.
    /// </remarks>
    public class ButtonGroupModelView : DomainObjectModelViewBase,
        IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>,
        IParentModelViewType<ControlStationDeviceModelView, PhantomKeypad>,
        IParentModelViewType<SliderControlStationDeviceModelView, SliderControlStationDevice>,
        IParentModelViewType<TouchscreenKeypadUserInterfaceModelView, TouchscreenKeypadUserInterface>,
        IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>,
        IParentModelViewType<ProcessorModelView, Processor>,
        IParentModelViewType<SensorModelView, Sensor>,
        IParentModelViewType<PhantomKeypadDeviceModelView, PhantomKeypad>
    {
        #region Private Properties

        /// <summary>
        ///     Observable collection of KeypadButtonModelViews that are a wrapper around the KeypadButtons that
        ///     are children of this button group.
        /// </summary>
        private KeypadButtonModelViewCollection keypadButtonModelViewCollection;

        /// <summary>
        ///     ReadOnlyCollection of allowable StandAloneQSTemplateButtonGroupInfo for this ButtonGroup
        /// </summary>
        private ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> allowableStandAloneQSTemplateInfosForThisButtonGroup;

        /// <summary>
        ///     ReadOnlyCollection of allowable TemplateButtonGroupInfo for this ButtonGroup
        /// </summary>
        private ReadOnlyCollection<TemplateButtonGroupInfo> allowableTemplateInfosForThisButtonGroup;

        /// <summary>
        ///     ButtonGroupTemplateModelView that allows access to the several programming templates like
        ///     LightsOnlyButtonGroupTemplate, ThreeButtonRaiseLower, ShadeRaiseLower
        /// </summary>
        private ButtonGroupTemplateModelView buttonGroupTemplateModelView;

        /// <summary>
        ///     The ButtonGroupCustomTemplate which enables the button by button programming
        /// </summary>
        private ButtonGroupCustomTemplate buttonByButtonProgTemplate;

        /// <summary>
        /// Maps each allowed function template to its programming template; built together with
        /// allProgTemplToFuncTemplMap by CreateFunctionAndProgrammingTempMap, so the two always
        /// hold the same pairs in opposite directions.
        /// </summary>
        private Dictionary<StandAloneQSTemplateButtonGroupInfo, TemplateButtonGroupInfo> allFunctionTemplToProgTemplMap;

        /// <summary>
        /// Reverse of allFunctionTemplToProgTemplMap; null until either map property is first read.
        /// </summary>
        private Dictionary<TemplateButtonGroupInfo, StandAloneQSTemplateButtonGroupInfo> allProgTemplToFuncTemplMap;

        /// <summary>
        /// Field variable to enable/disble group programming
        /// </summary>
        private bool? toggleGroupProgramming;
        #endregion

        #region Properties

        /// <summary>Returns the underlying ButtonGroup object that this model view is wrapping.</summary>
        /// <value>Underlying ButtonGroup object that this model view is wrapping.</value>
        internal ButtonGroup ButtonGroup
        {
            // A direct cast, so a DomainObject of another type throws here, while a null
            // DomainObject yields null, which the null checks in ControlAreas and the area methods
            // rely on.
            get { return (ButtonGroup)DomainObject; }
        }

        /// <summary>
        /// The names of the control areas separated by commas
        /// </summary>
        /// <value>The control areas.</value>
        public string ControlAreas
        {
            // Refreshed for bindings through OnPropertyChanged("ControlAreas"), raised by the
            // handlers for the parent area's name change and for changes to the parent device's
            // remote area associations.
            get
            {
                // Stays empty when there is no ButtonGroup or its parent is not a
                // DomainDeviceBase.
                string controlAreas = string.Empty;
                if (ButtonGroup != null)
                {
                    var parent = ButtonGroup.BelridorParent as DomainDeviceBase;
                    if (parent != null)
                    {
                        controlAreas = DomainUtilityFunctions.GetControlAreas(parent);
                    }
                }
                return controlAreas;
            }
        }

        /// <summary>
        /// Gets enumeration of control areas.
        /// </summary>
        /// <value>The control areas.</value>
        public IEnumerable<Area> ControlAreasCollection
        {
            // With no ButtonGroup a new empty list is returned, so callers can enumerate without a
            // null check; otherwise the areas come from the parent device's remote areas.
            get { return ButtonGroup == null ? new List<Area>() : ((DomainDeviceBase)ButtonGroup.BelridorParent).GetRemoteAreas(); }
        }

        /// <summary>
        /// Gets or sets the Programming Type of this ButtonGroup.
        /// </summary>
        /// <value>The selected programming function.</value>
        public ButtonGroupProgrammingType ButtonGroupProgrammingType
        {
            get { return ButtonGroup.ButtonGroupProgrammingType; }
            set
            {
                ButtonGroup.ButtonGroupProgrammingType = value;
                // Bindings watching the selected template are told to refresh, because
                // SelectedProgrammingFunction picks its value by switching on this programming
                // type.
                RaisePropertyChangedEvent("SelectedProgrammingFunction");
            }
        }

        /// <summary>Gets the logical button types of this button group.
        /// </summary>
        /// <value>Button type.</value>
        public LogicalButtonTypes LogicalButtonTypes
        {
            get { return ButtonGroup.LogicalButtonTypes; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is shade column.
        /// </summary>
        /// <value><c>true</c> if this instance is shade column; otherwise, <c>false</c>.</value>
        public bool IsShadeColumn
        {
            get 
            { 
                return ButtonGroup.IsShadeColumn; 
            }
        }

        /// <summary>
        /// Contains the details of the SKU used for this ButtonGroup
        /// </summary>
        /// <value>The button kit info.</value>
        public ButtonKitInfo ButtonKitInfo
        {
            get { return ButtonGroup.ButtonKitInfo; }
        }

        /// <summary>
        /// The SKU used for this ButtonKit
        /// </summary>
        /// <value>The button kit model number.</value>
        public string ButtonKitModelNumber
        {
            get { return ButtonGroup.ButtonKitModelNumber; }
        }

        /// <summary>
        /// Important metadata that tells Design Tools if this ButtonGroup was ordered in the session in cased needed engraving. 
        /// </summary>
        /// <value><c>true</c> if this instance is ordered for engraving; otherwise, <c>false</c>.</value>
        public bool IsOrderedForEngraving
        {
            get
            {
                return ButtonGroup.IsOrdered;
            }
            set
            {
                ButtonGroup.IsOrdered = value;
            }
        }

        /// <summary>
        /// Flags if any of the child buttons are invalid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get { return ButtonGroup.IsValid; }
        }

        /// <summary>
        /// Important metadata that tells Design Tools if this ButtonGroup was engraved previously. 
        /// </summary>
        /// <value><c>true</c> if this instance is engraved previously; otherwise, <c>false</c>.</value>
        public bool IsEngraved
        {
            get { return ButtonGroup.IsEngraved; }
        }

        /// <summary>
        /// Used to specify which function template this button group belongs to.
        /// </summary>
        /// <value>The stand alone QS template button group info.</value>
        public StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo
        {
            get { return ButtonGroup.StandAloneQSTemplateButtonGroupInfo; }
            set
            {
                // The domain object is written only when the value differs;
                // DomainObject_PropertyChanged reacts to a reported change of this property by
                // calling UpdateProgrammingTemplate.
                if (ButtonGroup.StandAloneQSTemplateButtonGroupInfo != value)
                {
                    ButtonGroup.StandAloneQSTemplateButtonGroupInfo = value;
                }
            }
        }

        /// <summary>
        /// Forwards to the domain object and writes only when the value differs, so an equal
        /// assignment raises no change there.
        /// </summary>
        public LastButtonPressRaiseLowerEventType LastButtonPressRaiseLowerEvent
        {
            get { return ButtonGroup.LastButtonPressRaiseLowerEvent; }
            set
            {
                if (ButtonGroup.LastButtonPressRaiseLowerEvent != value)
                {
                    ButtonGroup.LastButtonPressRaiseLowerEvent = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the button group.
        /// </summary>
        /// <value>The type of the button group.</value>
        public ButtonGroupType ButtonGroupType
        {
            get { return ButtonGroup.ButtonGroupType; }
            set { ButtonGroup.ButtonGroupType = value; }
        }
        #endregion

        #region Template Button Group Properties
        /// <summary>
        /// Setting a new template writes it to the domain object first, so the later
        /// ButtonGroupTemplateModelView read sees the domain template that matches the new choice.
        /// </summary>
        public TemplateButtonGroupInfo TemplateButtonGroupInfo
        {
            get
            {
                return ButtonGroup.TemplateButtonGroupInfo;
            }
            set
            {
                if (value != ButtonGroup.TemplateButtonGroupInfo)
                {
                    ButtonGroup.TemplateButtonGroupInfo = value;
                    RaisePropertyChangedEvent("SelectedProgrammingFunction");
                    // In basic template programming the cached template view is kept and nothing
                    // is pushed to the buttons; in every other mode the cached view is dropped so
                    // the next read rebuilds it.
                    if(ButtonGroupProgrammingType != ButtonGroupProgrammingType.BasicTemplateProgramming)
                    {
                        buttonGroupTemplateModelView = null;
                        RaisePropertyChangedEvent("ButtonGroupTemplateModelView");
                        // This read recreates the template view from
                        // ButtonGroup.ButtonGroupTemplate, and the template is then written onto
                        // the group's buttons.
                        this.ButtonGroupTemplateModelView.ApplyTemplateToButtons(true);
                    }                    
                }
            }
        }

        /// <summary>
        /// Created on first read and then reused, so AvailableProgrammingFunctions,
        /// SelectedProgrammingFunction and UpdateProgrammingTemplate all share one instance.
        /// </summary>
        public ButtonGroupCustomTemplate ButtonByButtonProgTemplate
        {
            get
            {
                if (buttonByButtonProgTemplate == null)
                {
                    buttonByButtonProgTemplate = new ButtonGroupCustomTemplate(ButtonGroupProgrammingType.ButtonByButton);
                    // Must run after the field is assigned, because
                    // UpdateButtonByButtonTempProperties writes to the field directly rather than
                    // through this property.
                    UpdateButtonByButtonTempProperties();
                }

                return buttonByButtonProgTemplate;
            }
        }

        /// <summary>
        /// Read only
        /// </summary>
        public ButtonGroupTemplateModelView ButtonGroupTemplateModelView
        {
            get
            {
                // With no domain template the result is null and the cached view is left as it is.
                if (ButtonGroup.ButtonGroupTemplate == null)
                {
                    return null;
                }
                else if (buttonGroupTemplateModelView == null)
                {
                    // Only area scene, zone and shade group templates get a view; for any other
                    // template type the field stays null and null is returned, so the check
                    // repeats on every read.
                    if (ButtonGroup.ButtonGroupTemplate is AreaSceneButtonGroupTemplate)
                    {
                        var template = ModelViewCache.GetModelView<AreaSceneButtonGroupTemplateModelView>(ButtonGroup.ButtonGroupTemplate);
                        // Each new view starts controlling the home area or loads; the same
                        // default is set in each branch below.
                        template.AreasToControl = AreaSceneButtonGroupTemplateAreasToControl.Home;
                        buttonGroupTemplateModelView = template;
                    }
                    else if (ButtonGroup.ButtonGroupTemplate is ZoneButtonGroupTemplate)
                    {
                        var template = ModelViewCache.GetModelView<ZoneButtonGroupTemplateModelView>(ButtonGroup.ButtonGroupTemplate);
                        template.ZonesToControl = TemplateLoadsToControl.Home;
                        buttonGroupTemplateModelView = template;
                    }
                    else if (ButtonGroup.ButtonGroupTemplate is ShadeGroupButtonGroupTemplate)
                    {
                        var template = ModelViewCache.GetModelView<ShadeGroupButtonGroupTemplateModelView>(ButtonGroup.ButtonGroupTemplate);
                        template.ShadeGroupsToControl =TemplateLoadsToControl.Home;
                        buttonGroupTemplateModelView = template;
                    }
                }

                return buttonGroupTemplateModelView;
            }
        }

        /// <summary>
        /// True when any button in this group has custom programming or engraving, as decided by
        /// the shared helper on DeviceModelViewBase.
        /// </summary>
        public bool IsButtonGroupHasCustomProgrammingOrEngraving
        {
            get
            {
                return DeviceModelViewBase.AnyButtonHasCustomProgrammingOrEngraving(KeypadButtonModelViewCollection);
            }
        }

        /// <summary>
        /// Observable collection of KeypadButtonModelViews
        /// </summary>
        public KeypadButtonModelViewCollection KeypadButtonModelViewCollection
        {
            get
            {
                if (keypadButtonModelViewCollection == null)
                {
                    // Built once over the domain object's observable assigned buttons, with this
                    // view as parent, so later button changes reach the collection through that
                    // observable source.
                    keypadButtonModelViewCollection = new KeypadButtonModelViewCollection(ButtonGroup.ObservableAssignedButtons, this);
                }

                return keypadButtonModelViewCollection;
            }
        }

        public ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> AllowableStandaloneQSTemplateInfosForThisButtonGroup
        {
            get
            {
                if (allowableStandAloneQSTemplateInfosForThisButtonGroup == null)
                {
                    // Fetched once from the domain object and reused; later reads never ask it
                    // again.
                    allowableStandAloneQSTemplateInfosForThisButtonGroup = ButtonGroup.GetAllowableStandAloneQSTemplateInfos();
                }
                return allowableStandAloneQSTemplateInfosForThisButtonGroup;
            }
        }

        public ReadOnlyCollection<TemplateButtonGroupInfo> AllowableTemplateInfos
        {
            get
            {
                if (allowableTemplateInfosForThisButtonGroup == null)
                {
                    // Also fetched once; CreateFunctionAndProgrammingTempMap and
                    // AvailableProgrammingFunctions both enumerate this cached list.
                    allowableTemplateInfosForThisButtonGroup = ButtonGroup.GetAllowableTemplateInfosForThisButtonGroup();
                }
                return allowableTemplateInfosForThisButtonGroup;
            }
        }
        #endregion

        /// <summary>
        /// Tri-state cache: null means not yet decided, and the first read fills it in.
        /// </summary>
        public bool? ToggleGroupProgramming
        {
            get
            {
                if (!toggleGroupProgramming.HasValue)
                {
                    // False whenever the device cannot group-program or the project preference is
                    // off; only then is the more costly preset comparison skipped.
                    if (!IsGroupProgrammingSupported || !IsGroupProgrammingEnabledForProject())
                    {
                        toggleGroupProgramming = false;
                    }
                    else
                    {
                        // The computed result is kept in the field, so later reads return it
                        // without checking the buttons again.
                        toggleGroupProgramming = CheckIfAllButtonsHaveSameAssignableObjectsProgrammed();                        
                    }
                }

                return toggleGroupProgramming; 
            }
            set
            {
                // Assigning the current value does nothing, so no preference write and no change
                // notice happen.
                if (toggleGroupProgramming != value)
                {
                    toggleGroupProgramming = value;

                    // Only some device kinds have a project preference; for others the new value
                    // lives only in this field.
                    PreferenceInfoType infoType = GetGroupProgrammingPrefernceUsingDevice();
                    if (infoType != PreferenceInfoType.None)
                    {
                        PreferenceManagerModelView.GetInstance.SetPreferenceValue(infoType, PreferenceTypes.Boolean, toggleGroupProgramming);
                    }

                    OnPropertyChanged("ToggleGroupProgramming");
                }
            }
        }

        /// <summary>
        /// Support comes from the parent device model info when the parent is a DeviceModelViewBase
        /// that reports support.
        /// </summary>
        public bool IsGroupProgrammingSupported
        {
            get
            {
                DeviceModelViewBase deviceModelViewBase = ParentModelView as DeviceModelViewBase;
                if (deviceModelViewBase == null || !deviceModelViewBase.ModelInfo.IsGroupProgrammingSupported())
                {
                    // Without device support, group programming is possible only behind this
                    // feature flag, and only when every button has the physical button type tested
                    // here; All returns true for an empty collection.
                    if (FeatureFlagType.EnableGroupProgrammingForBasicPrograming.IsFeatureFlagEnabled())
                    {
                        return this.KeypadButtonModelViewCollection.All(buttonMV => buttonMV.PhysicalButtonType.IsGreatHOrnedOwlToggleButtonType());
                    }
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Read by the lookup methods; the first read of either map property builds both maps.
        /// </summary>
        private Dictionary<StandAloneQSTemplateButtonGroupInfo, TemplateButtonGroupInfo> FuncTempltsToProgTempltsMap
        {
            get
            {
                if (allFunctionTemplToProgTemplMap == null)
                {
                    // Fills both dictionaries at once, so the other map property will not build
                    // them again.
                    CreateFunctionAndProgrammingTempMap();
                }

                return allFunctionTemplToProgTemplMap;
            }
        }

        private Dictionary<TemplateButtonGroupInfo, StandAloneQSTemplateButtonGroupInfo> ProgrammngTempltsToFunctionTemplatesMap
        {
            get
            {
                if (allProgTemplToFuncTemplMap == null)
                {
                    CreateFunctionAndProgrammingTempMap();
                }

                return allProgTemplToFuncTemplMap;
            }
        }

        /// <summary>
        /// A new collection is built on each read: the allowed programming templates first, then
        /// the button-by-button entry last when the product supports template programming.
        /// </summary>
        public CompositeCollection AvailableProgrammingFunctions
        {
            get
            {
                CompositeCollection compositeCollection = new CompositeCollection();
                foreach (var funcTemplate in AllowableTemplateInfos)
                {
                    compositeCollection.Add(funcTemplate);
                }

                if (GulliverConfiguration.Instance.ProductType.IsTemplateProgrammingSupportedForProduct())
                {
                    // Reading this property changes the shared button-by-button template, whose
                    // ProgrammingType is made to follow the group's mode: basic template when the
                    // group is in basic template programming, custom basic otherwise.
                    if (ButtonGroupProgrammingType != ButtonGroupProgrammingType.BasicTemplateProgramming)
                    {
                        ButtonByButtonProgTemplate.ProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                    }
                    else
                    {
                        ButtonByButtonProgTemplate.ProgrammingType = ButtonGroupProgrammingType.BasicTemplateProgramming;
                    }

                    compositeCollection.Add(ButtonByButtonProgTemplate);
                }
                return compositeCollection;
            }
        }

        /// <summary>
        /// Picks the item from AvailableProgrammingFunctions that matches the group's programming
        /// type, or null for any type not handled below.
        /// </summary>
        public object SelectedProgrammingFunction
        {
            get
            {
                object selectedFunction = null;
                switch (ButtonGroupProgrammingType)
                {
                    case ButtonGroupProgrammingType.Template:
                        selectedFunction = this.TemplateButtonGroupInfo;
                        break;
                    case ButtonGroupProgrammingType.ButtonByButton:
                        selectedFunction = this.ButtonByButtonProgTemplate;
                        break;
                    case ButtonGroupProgrammingType.BasicTemplateProgramming:
                        // In basic template programming a chosen template wins; without one, the
                        // button-by-button entry is shown as selected.
                        selectedFunction = this.TemplateButtonGroupInfo ?? (object)this.ButtonByButtonProgTemplate;
                        break;
                    default:
                        break;
                }

                return selectedFunction;
            }
        }


        #region Public Methods

        /// <summary>Clears the device preset assignments.</summary>
        public void ClearDevicePresetAssignments()
        {
            // Clears the preset assignments of this group's buttons only, through the shared
            // helper on DeviceModelViewBase.
            DeviceModelViewBase.ClearKeypadPresetAssignments(KeypadButtonModelViewCollection);
        }

        /// <summary>Unassigns the control area from button group.</summary>
        /// <param name="area">The control area.</param>
        public void UnassignControlAreaFromButtonGroup(Area area)
        {
            // Without a ButtonGroup the call does nothing; otherwise the area association is
            // changed on the parent device, so it affects that whole device.
            if (ButtonGroup != null)
            {
                ((DomainDeviceBase)ButtonGroup.BelridorParent).UnassignRemoteAreaAssociation(area);
            }
        }


        /// <summary>Assigns the control area to button group.</summary>
        /// <param name="area">The control area.</param>
        public void AssignControlAreaToButtonGroup(Area area)
        {
            // Same guard as the unassign method; the parent device is cast directly, so a parent
            // of another type throws.
            if (ButtonGroup != null)
            {
                ((DomainDeviceBase)ButtonGroup.BelridorParent).AssignRemoteAreaAssociation(area);
            }
        }

        /// <summary>
        /// Performs the necessary changes to the target ModelView to make it look exactly like this object.
        /// </summary>
        /// <param name="target"> The target. Also called the destination </param>
        public void Paste(ButtonGroupModelView target)
        {
            // Copying runs at the domain level, from this domain object into the target's, and the
            // target's view is expected to follow from the domain object's change events.
            DomainObject.PasteObjectIn(target.DomainObject);
        }

        /// <summary>Determines whether programmableItem is one of the programmable items of this button group.</summary>
        /// <param name="programmableItem">The programmable item to check.</param>
        /// <returns>
        ///     <c>true</c> if this instance [is programmable item of this button group] the specified programmable item; otherwise,
        ///     <c>false</c>.
        /// </returns>
        public bool IsProgrammableItemOfThisButtonGroup(ProgrammableItemModelViewBase programmableItem)
        {
            // A null item returns false; any other item is cast with as, so an item that is not a
            // KeypadButtonModelView is looked up as null.
            return programmableItem != null && this.KeypadButtonModelViewCollection.Contains(programmableItem as KeypadButtonModelView);
        }

        /// <summary>
        /// Button group number for given button group
        /// </summary>
        /// <returns></returns>
        public uint ButtonNumber()
        {
            // Returns the domain object's group number.
            return ButtonGroup.ButtonGroupNumber;
        }

        /// <summary>
        /// Built on each read, in the order first met across buttons, containers and assignments;
        /// buttons without a programming view and containers without a preset are skipped, and
        /// List.Contains drops repeats.
        /// </summary>
        public List<AssignableObjectModelViewBase> AllDistinctAssignableObjectsProgrammed
        {
            get
            {
                List<AssignableObjectModelViewBase> allDistinctAssignableObjects = new List<AssignableObjectModelViewBase>();

                foreach (var buttonMV in KeypadButtonModelViewCollection)
                {
                    if (buttonMV.ProgrammingModelView != null)
                    {
                        foreach (var containerMV in buttonMV.ProgrammingModelView.PresetContainerModelViewCollection)
                        {
                            if (containerMV.Preset != null)
                            {
                                foreach (var paMV in containerMV.Preset.PresetAssignmentModelViewCollection)
                                {
                                    if (!allDistinctAssignableObjects.Contains(paMV.AssignableObjectModelView))
                                    {
                                        allDistinctAssignableObjects.Add(paMV.AssignableObjectModelView);
                                    }
                                }
                            }
                        }
                    }
                }

                return allDistinctAssignableObjects;
            }
        }

        /// <summary>
        /// Built on each read: each container with a preset maps to the assignable objects of its
        /// preset assignments, which may be an empty list; containers without a preset are left
        /// out.
        /// </summary>
        public Dictionary<PresetContainerModelView, List<AssignableObjectModelViewBase>> AllProgrammedPresetsContainers
        {
            get
            {
                Dictionary<PresetContainerModelView, List<AssignableObjectModelViewBase>> allProgrammedPresetsContainers = new Dictionary<PresetContainerModelView, List<AssignableObjectModelViewBase>>();

                foreach (var programmingMV in KeypadButtonModelViewCollection.Select(buttonModelView => buttonModelView.ProgrammingModelView))
                {
                    foreach (var containerMV in programmingMV.PresetContainerModelViewCollection)
                    {
                        var preset = containerMV.Preset;

                        var assignableObjectModelViewList = preset?.PresetAssignmentModelViewCollection.Select(paMV => paMV.AssignableObjectModelView);
                        if(assignableObjectModelViewList != null)
                        {
                            // Dictionary.Add throws on a repeated key, so one container object
                            // must not appear under two buttons.
                            allProgrammedPresetsContainers.Add (containerMV, assignableObjectModelViewList.ToList() );
                        }
                    }
                }

                return allProgrammedPresetsContainers;
            }
        }

        /// <summary>
        /// Looks only at the function templates that CreateFunctionAndProgrammingTempMap paired
        /// with an allowed programming template.
        /// </summary>
        public bool DoesMappedProgrammingTempExist (StandAloneQSTemplateButtonGroupInfo functionTemplate)
        {
            return FuncTempltsToProgTempltsMap.Keys.Contains(functionTemplate);
        }

        /// <summary>
        /// Reverse check over the same pairs, keyed by programming template.
        /// </summary>
        public bool DoesMappedFunctionTempExist(TemplateButtonGroupInfo programmingTemplate)
        {
            return ProgrammngTempltsToFunctionTemplatesMap.Keys.Contains(programmingTemplate);
        }

        /// <summary>
        /// Returns null when the programming template has no paired function template, so callers
        /// can treat null as "no mapping".
        /// </summary>
        public StandAloneQSTemplateButtonGroupInfo GetMappedFunctionTemplate(TemplateButtonGroupInfo programmingTemplate)
        {
            StandAloneQSTemplateButtonGroupInfo resultTemplate = null;
            if (DoesMappedFunctionTempExist(programmingTemplate))
            {
                resultTemplate = ProgrammngTempltsToFunctionTemplatesMap[programmingTemplate];
            }
            return resultTemplate;
        }

        /// <summary>
        /// Returns null when the function template is unmapped; InitializeMyself relies on that
        /// null to choose the button-by-button label instead.
        /// </summary>
        public TemplateButtonGroupInfo GetMappedProgrammingTemplate(StandAloneQSTemplateButtonGroupInfo functionTemplate)
        {
            TemplateButtonGroupInfo resultTemplate = null;
            if (DoesMappedProgrammingTempExist(functionTemplate))
            {
                resultTemplate = FuncTempltsToProgTempltsMap[functionTemplate];
            }
            return resultTemplate;
        }

        /// <summary>
        /// Pushes the setting to every button's programming view; ProgrammingModelView is read
        /// without a null check here.
        /// </summary>
        public void SetAllowDoubleTap(bool allowDoubleTap)
        {
            foreach (KeypadButtonModelView buttonMV in this.KeypadButtonModelViewCollection)
            {
                buttonMV.ProgrammingModelView.SetAllowDoubleTapForProgrammingModelType(allowDoubleTap);
            }
        }

        /// <summary>
        /// Reads the group programming preference for this device kind and, when it has no value
        /// yet, stores the product's default so later reads see a stored value.
        /// </summary>
        bool IsGroupProgrammingEnabledForProject()
        {
            bool isGroupProgrammingEnabled = false;
            PreferenceInfoType infoType = GetGroupProgrammingPrefernceUsingDevice();

            var groupProgrammingpreference = PreferenceManagerModelView.GetInstance.GetProjectPreference(infoType);
            // A missing preference object leaves the result false.
            if(groupProgrammingpreference != null)
            {
                if (groupProgrammingpreference.PreferenceValue == null)
                {
                    //Setting initial Group Programming value based on ProductType
                    isGroupProgrammingEnabled = GulliverConfiguration.Instance.ProductType.IsGroupProgrammingEnabledByDefault();
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(infoType, PreferenceTypes.Boolean, isGroupProgrammingEnabled);
                }
                else
                {
                    // A stored value is cast straight to bool, so the preference must hold a
                    // boolean.
                    isGroupProgrammingEnabled = (bool)groupProgrammingpreference.PreferenceValue;
                }
            }

            return isGroupProgrammingEnabled;
        }

        #endregion

        #region Private and Protected Methods

        /// <summary>
        /// Pairs templates through the domain object's id map from programming template id to
        /// function template id. For example, a map entry 4 to 9 pairs allowed programming template
        /// 4 with allowed function template 9; if 9 is not allowed for this group, template 4 stays
        /// unpaired.
        /// </summary>
        private void CreateFunctionAndProgrammingTempMap()
        {
            allFunctionTemplToProgTemplMap = new Dictionary<StandAloneQSTemplateButtonGroupInfo, TemplateButtonGroupInfo>();
            allProgTemplToFuncTemplMap = new Dictionary<TemplateButtonGroupInfo, StandAloneQSTemplateButtonGroupInfo>();

            // Only programming templates allowed for this group are tried, so map entries for
            // other templates are ignored.
            Dictionary<uint, uint> mapping = ButtonGroup.GetFunctionTempProgTempMap();
            foreach (var progTemplate in AllowableTemplateInfos)
            {
                if (mapping.Keys.Contains(progTemplate.Id))
                {
                    StandAloneQSTemplateButtonGroupInfo funcTemplate = AllowableStandaloneQSTemplateInfosForThisButtonGroup.FirstOrDefault(temp =>  temp.Id == mapping[progTemplate.Id]);
                    if(funcTemplate != null)
                    {
                        allFunctionTemplToProgTemplMap.Add(funcTemplate, progTemplate);
                        // Dictionary.Add throws on a repeated key, so two allowed programming
                        // templates that map to the same function template id would make this
                        // throw.
                        allProgTemplToFuncTemplMap.Add(progTemplate, funcTemplate);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the base setup, so DomainObject and ButtonGroup are available here.
        /// </summary>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            // Links the group's saved function template to a programming template, but only when
            // the parent device supports function templates.
            if (ButtonGroup != null && this.StandAloneQSTemplateButtonGroupInfo != null && this.DoesSupportFunctionTemplate())
            {
                TemplateButtonGroupInfo progTemplate = GetMappedProgrammingTemplate(StandAloneQSTemplateButtonGroupInfo);
                if(progTemplate != null)
                {
                    // Goes through the property setter, which outside basic template programming
                    // also rebuilds the template view and applies it to the buttons.
                    TemplateButtonGroupInfo = progTemplate;
                }
                else
                {
                    // An unmapped function template is shown by appending its description in
                    // parentheses to the localized button-by-button text.
                    ButtonByButtonProgTemplate.Description = string.Format("{0} ({1})", VisualIdManager.GetManager().GetString(I18NStringKey.ButtonByButton), this.StandAloneQSTemplateButtonGroupInfo.Description); 
                }
            }

            var dd = domainObject.BelridorParent as DomainDeviceBase;
            if (dd != null)
            {
                // Area association changes on the parent device refresh ControlAreas; this handler
                // is removed when the group reports IsDeleted.
                dd.ObservableAssignedRemoteAreaAssociation.CollectionChanged += ObservableAssignedRemoteAreaAssociation_CollectionChanged;
            }

            //Register for changes on parent Area name
            var parentArea = domainObject.GetAncestorObject(ObjectType.Area) as Area;
            if (parentArea != null)
            {
                // Watches the enclosing area for name changes, since ControlAreas shows area
                // names; also removed on IsDeleted.
                parentArea.PropertyChanged += ParentArea_PropertyChanged;
            }
        }

        /// <summary>
        /// Only a Name change matters, because ControlAreas is the only value built from the area's
        /// name.
        /// </summary>
        private void ParentArea_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                OnPropertyChanged("ControlAreas");
            }
        }

        /// <summary>
        /// Any add, remove or reset of remote area associations changes the joined area text, so no
        /// detail of the event is needed.
        /// </summary>
        private void ObservableAssignedRemoteAreaAssociation_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ControlAreas");
        }

        /// <summary>
        /// The subclass handling runs before the base handler, so template state is updated before
        /// the base class processes the same change.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StandAloneQSTemplateButtonGroupInfo")
            {
                UpdateProgrammingTemplate();
            }            

            if (e.PropertyName == "IsDeleted")
            {
                // Removes the handlers added in InitializeMyself so the parent device and area
                // stop calling into a deleted group's view.
                var dd = DomainObject.BelridorParent as DomainDeviceBase;
                if (dd != null)
                {
                    dd.ObservableAssignedRemoteAreaAssociation.CollectionChanged -= ObservableAssignedRemoteAreaAssociation_CollectionChanged;
                }

                //Deregister for changes on parent Area name
                var parentArea = DomainObject.GetAncestorObject(ObjectType.Area) as Area;
                if (parentArea != null)
                {
                    parentArea.PropertyChanged -= ParentArea_PropertyChanged;
                }
            }

            base.DomainObject_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Runs when the group's function template changes. A mapped template selects its
        /// programming template and switches to template programming; an unmapped one labels the
        /// button-by-button entry and switches to custom basic programming. Basic template
        /// programming mode is never changed.
        /// </summary>
        private void UpdateProgrammingTemplate()
        {
            if (this.StandAloneQSTemplateButtonGroupInfo != null && this.DoesSupportFunctionTemplate())
            {
                string buttonByButtonString = VisualIdManager.GetManager().GetString(I18NStringKey.ButtonByButton);

                if (DoesMappedProgrammingTempExist(this.StandAloneQSTemplateButtonGroupInfo))
                {
                    // In the mapped case the label goes back to the plain localized text, removing
                    // any description added for an earlier unmapped template.
                    ButtonByButtonProgTemplate.Description = buttonByButtonString;
                    ButtonByButtonProgTemplate.IsNonMappedOther = false;

                    // The setter raises SelectedProgrammingFunction and, outside basic template
                    // mode, reapplies the template to the buttons before the mode is changed
                    // below.
                    TemplateButtonGroupInfo = GetMappedProgrammingTemplate(this.StandAloneQSTemplateButtonGroupInfo);

                    if(ButtonGroupProgrammingType != ButtonGroupProgrammingType.BasicTemplateProgramming)
                    {
                        ButtonGroupProgrammingType = ButtonGroupProgrammingType.Template;
                    }
                    
                    RaisePropertyChangedEvent("TemplateButtonGroupInfo");
                }
                else
                {
                    ButtonByButtonProgTemplate.Description = string.Format("{0} ({1})", buttonByButtonString, this.StandAloneQSTemplateButtonGroupInfo.Description);

                    // IsNonMappedOther is true only for a template that is both unmapped and not
                    // marked IsOther; an unmapped IsOther template clears the flag.
                    if (!this.StandAloneQSTemplateButtonGroupInfo.IsOther)
                    {
                        ButtonByButtonProgTemplate.IsNonMappedOther = true;
                    }
                    else
                    {
                        ButtonByButtonProgTemplate.IsNonMappedOther = false;
                    }

                    if (ButtonGroupProgrammingType != ButtonGroupProgrammingType.BasicTemplateProgramming)
                    {
                        ButtonGroupProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                    }

                    // Both change notices are raised so the list entry's new label and the new
                    // selection refresh together.
                    RaisePropertyChangedEvent(nameof(ButtonByButtonProgTemplate));
                    RaisePropertyChangedEvent(nameof(SelectedProgrammingFunction));
                }
            }
        }

        /// <summary>
        /// A parent that is not a DeviceModelViewBase, including no parent at all, counts as
        /// supporting function templates.
        /// </summary>
        private bool DoesSupportFunctionTemplate()
        {
            var deviceModelViewBase = ParentModelView as DeviceModelViewBase;
            return deviceModelViewBase == null || deviceModelViewBase.IsFunctionTemplateSupported;
        }

        /// <summary>
        /// Called only right after the button-by-button template is first created, to give it the
        /// unmapped label and flag; in the mapped case or with no function template it keeps its
        /// defaults.
        /// </summary>
        private void UpdateButtonByButtonTempProperties()
        {
            if (this.StandAloneQSTemplateButtonGroupInfo != null && this.DoesSupportFunctionTemplate())
            {
                if (!DoesMappedProgrammingTempExist(this.StandAloneQSTemplateButtonGroupInfo) && !this.StandAloneQSTemplateButtonGroupInfo.IsOther)
                {
                    buttonByButtonProgTemplate.IsNonMappedOther = true;
                    buttonByButtonProgTemplate.Description = string.Format("{0} ({1})", VisualIdManager.GetManager().GetString(I18NStringKey.ButtonByButton), this.StandAloneQSTemplateButtonGroupInfo.Description);
                }
            }
        }

        /// <summary>
        /// Only control-station parents have a group programming preference; the IsPICO test comes
        /// first, so it wins when both flags are set, and every other parent gives None.
        /// </summary>
        private PreferenceInfoType GetGroupProgrammingPrefernceUsingDevice()
        {
            PreferenceInfoType infoType = PreferenceInfoType.None;
            ControlStationDeviceModelView controlStationDevice = ParentModelView as ControlStationDeviceModelView;
            if(controlStationDevice != null)
            {
                if(controlStationDevice.IsPICO)
                {
                    infoType = PreferenceInfoType.IsGroupProgrammingEnabled;
                }
                else if(controlStationDevice.IsAvienaKeypad)
                {
                    infoType = PreferenceInfoType.IsGroupProgrammingEnabledForAviena;
                }
            }
            return infoType;
        }

        /// <summary>
        /// Compares presets of all buttons in sequence, each with the last one accepted, and stops
        /// at the first mismatch. For example, scene presets controlling {Z1,Z2}, {Z1,Z2}, {Z1}:
        /// the first pair matches, then the second against the third leaves Z2 unmatched unless the
        /// third button's programming view filters it out, so the result is false.
        /// </summary>
        private bool CheckIfAllButtonsHaveSameAssignableObjectsProgrammed()
        {
            bool haveSameProgramming = true;

            // Reads ProgrammingModelView of every button without a null check, so each button must
            // have one.
            var unionContainerMVs = this.KeypadButtonModelViewCollection.SelectMany(buttonMV => buttonMV.ProgrammingModelView.PresetContainerModelViewCollection);

            //Group by PresetType to compare scene to another and raise loer to another
            var groupedUnionContainerMVs = unionContainerMVs.GroupBy(containerMV => containerMV.PresetType.IsRaiseLowerOrPressOnPreset() ? PresetType.Unknown : containerMV.PresetType);
            foreach (var groupedContainerMVs in groupedUnionContainerMVs)
            {
                PresetModelView previousPresetMV = null;
                // Containers without a preset are skipped and do not break the chain of
                // comparisons.
                foreach (var presetMV in groupedContainerMVs.Select(containerMV => containerMV.Preset).Where(presetMV => presetMV != null))
                {
                    if (previousPresetMV == null)
                    {
                        previousPresetMV = presetMV;
                    }
                    else
                    {
                        if (DoPresetsHaveDifferentAssignableObjectCount(previousPresetMV, presetMV))
                        {
                            haveSameProgramming = false;
                            // This break leaves only the inner loop; the check after it ends the
                            // outer loop as well.
                            break;
                        }
                        else
                        {
                            previousPresetMV = presetMV;
                        }
                    }
                }

                if(!haveSameProgramming)
                {
                    break; // Already found no match while iterating groupedContainerMVs so no need to check further groups
                }
            }

            return haveSameProgramming;
        }

        /// <summary>
        /// Returns true when an object the previous preset controls is missing from the current
        /// one. For example, {Z1,Z2} against {Z1} returns true, {Z1} against {Z1,Z2} returns false,
        /// and {Z1,Z2} against {Z2,Z1} returns false.
        /// </summary>
        private static bool DoPresetsHaveDifferentAssignableObjectCount(PresetModelView previousPresetMV, PresetModelView currentPresetMV)
        {
            // Only objects whose control type supports group programming take part, so other
            // assigned objects never cause a mismatch.
            var previousPresetAssignableObjects = GetGroupProgrammingSupportedAssignableObjects(previousPresetMV);
            var currentPresetAssignableObjects = GetGroupProgrammingSupportedAssignableObjects(currentPresetMV);

            bool doPresetsHaveDifferentAssignableObjectCount = false;

            //If counts are same then we dont need to check for any additions to either list
            if(previousPresetMV.PresetAssignmentModelViewCollection.Count != currentPresetMV.PresetAssignmentModelViewCollection.Count)
            {
                // The preset with more assignments is narrowed to the objects the other preset's
                // programming view supports, so objects the smaller button cannot control are not
                // compared.
                if(previousPresetMV.PresetAssignmentModelViewCollection.Count < currentPresetMV.PresetAssignmentModelViewCollection.Count)
                {
                    ProgrammingModelView programmingMV = previousPresetMV.ParentModelView as ProgrammingModelView;
                    if(programmingMV != null)
                    {
                        //Buttons like apollos, button 3 and 4 dont have + button supported.
                        //Since only raise is supported for button 3 even with count more than that of what button 4 will have, all assignable objecet match for button 3 and 4. Hence it is an invalid check
                        currentPresetAssignableObjects = currentPresetAssignableObjects.Where(programmingMV.IsAssignableObjectSupported);
                    }
                }
                else
                {
                    ProgrammingModelView programmingMV = currentPresetMV.ParentModelView as ProgrammingModelView;
                    if(programmingMV != null)
                    {
                        //Buttons like apollos, button 3 and 4 dont have + button supported.
                        //Since only raise is supported for button 3 even with count more than that of what button 4 will have, all assignable objecet match for button 3 and 4. Hence it is an invalid check
                        previousPresetAssignableObjects = previousPresetAssignableObjects.Where(programmingMV.IsAssignableObjectSupported);
                    }
                }

            }

            // Except is one-sided: objects only in the current preset do not make this true.
            if (previousPresetAssignableObjects.Except(currentPresetAssignableObjects).Any())
            {
                //Assignable object didnt match to previous assignableObejct
                doPresetsHaveDifferentAssignableObjectCount = true;
            }

            return doPresetsHaveDifferentAssignableObjectCount;
        }

        /// <summary>
        /// Lazy projection; each enumeration reads the preset's current assignments, keeping only
        /// objects whose control type supports group programming.
        /// </summary>
        private static IEnumerable<AssignableObjectModelViewBase> GetGroupProgrammingSupportedAssignableObjects(PresetModelView presetModelView)
        {
            return presetModelView.PresetAssignmentModelViewCollection.Select(paMV => paMV.AssignableObjectModelView).Where(objMV => objMV.ControlType.IsGroupProgrammingSupported());
        }
        #endregion
    }
}
