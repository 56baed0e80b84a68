/*
 * Models one group of buttons on a parent device, backed by a ButtonGroupInfo record from
 * reference data that is identified by buttonGroupInfoID. New groups come from the Create
 * factories, which pick a programming type, an optional default template and a stand-alone
 * default. Stored groups come from FetchInternal, which checks pending deletions and the cache
 * before reading the sel_ButtonGroup row and choosing the concrete subclass. Property edits go
 * through SetPropertyInternal, where changing the stand-alone template can unassign sensors or
 * switch legs that no longer fit and then revalidates areas. WriteProperties serializes the group,
 * and CompileProcessorsToTransferTo registers which processors receive it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Most read-only facts (number, component number, shade flag, raise/lower type) are looked up
    /// through ButtonGroupInfo from buttonGroupInfoID on each access. Editable state lives in the
    /// fields below and changes through SetProperty, so business rules and change events apply to
    /// it.
    /// </summary>
    public class ButtonGroup : ProjectDomainObjectBase, IComponent
    {
        /// <summary>
        /// Holder for the single template child. It is created and fetched on first use by the
        /// ButtonGroupTemplateSingleChild property, never assigned directly.
        /// </summary>
        private ButtonGroupTemplateSingleChild buttonGroupTemplateSingleChild;
        private ButtonGroupProgrammingType buttonGroupProgrammingType;
        private string notes;
        /// <summary>
        /// Cached by the ButtonGroupInfoTemplateInfo getter after the first fetch. While it stays
        /// null, each read fetches again.
        /// </summary>
        private ButtonGroupInfoTemplateInfo buttonGroupInfoTemplateInfo;
        /// <summary>
        /// Null until a default or an edit assigns it. WriteProperties then stores a null id, and
        /// InitializeFromDatabase leaves it null when the column is empty.
        /// </summary>
        private StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo;
        /// <summary>
        /// Key into reference data that every ButtonGroupInfo-based property depends on. It is set
        /// by the constructors or by InitializeFromDatabase and is not changed afterwards by this
        /// class.
        /// </summary>
        protected uint buttonGroupInfoID;
        /// <summary>
        /// Starts true. The name-and-info constructor clears it for a shade column that numbers
        /// past the control station's ShadeGroupCount, and InitializeFromDatabase overwrites it
        /// from the row.
        /// </summary>
        private bool isValid = true;
        private LastButtonPressRaiseLowerEventType lastButtonPressRaiseLowerEvent;
        private ButtonGroupType buttonGroupType;
        bool isOrdered = false;
        /// <summary>
        /// Default for groups built in memory. InitializeFromDatabase overwrites it with the stored
        /// byte, and WriteProperties writes it under two keys.
        /// </summary>
        protected ButtonGroupObjectType buttonGroupObjectType = ButtonGroupObjectType.PhysicalButtonGroup;

        /// <summary>
        /// Registers two business rules once per type, before any instance exists. One is checked
        /// when a PasteCommand targets a ButtonGroup. The other is tied to the stand-alone template
        /// property, which SetPropertyInternal pre-validates through BusinessRuleManager before it
        /// changes anything.
        /// </summary>
        static ButtonGroup()
        {
            PasteControlStationDeviceToControlStationDeviceRule.Create(typeof(PasteCommand), typeof(ButtonGroup), I18NStringKey.PasteButtonGroupDeviceNotCompatible);
            CannotChangeFuntionofDeviceIfSensorAssignedOnDevice.Create(typeof(ButtonGroup), PropertyNames.BUTTONGROUP_STANDALONEQSTEMPLATEBUTTONGROUPINFO, I18NStringKey.StandAloneQSTemplateButtonGroupChangeNotAllowedWithSensorUnassignedOnSensorConnection);
        }
        /// <summary>
        /// Used by FetchInternal, which must follow with InitializeFromDatabase. Until then the
        /// instance has no id, parent or info id.
        /// </summary>
        protected ButtonGroup()
        {
            this.ObjectType = ObjectType.ButtonGroup;
        }

        /// <summary>
        /// buttonGroupInfoID must be set first, because ButtonGroupInfoTemplateInfo, IsShadeColumn
        /// and ButtonGroupInfo all read it further down.
        /// </summary>
        private ButtonGroup(string name, ButtonGroupInfo buttonGroupInfo, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.ButtonGroup, name, belridorParent)
        {
            this.buttonGroupInfoID = buttonGroupInfo.Id;
            // Template programming is chosen only when the product supports templates and a
            // template info exists for this info id. Assigning DefaultTemplate through
            // TemplateButtonGroupInfo creates a ButtonGroupTemplate child, unless that default is
            // null.
            if (GulliverConfiguration.Instance.ProductType.IsButtonGroupTemplateSupportedForProduct() && ButtonGroupInfoTemplateInfo != null)
            {
                this.buttonGroupProgrammingType = ButtonGroupProgrammingType.Template;
                this.TemplateButtonGroupInfo = ButtonGroupInfoTemplateInfo.DefaultTemplate;
            }
            else
            {
                this.buttonGroupProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
            }

            // Example: a shade column with ButtonGroupNumber 3, under a control station with
            // ShadeGroupCount 2, starts invalid; number 2 would stay valid. The field is set
            // directly, so no rule or change event runs.
            ControlStation controlStation = GetAncestorObject(ObjectType.ControlStation) as ControlStation;
            if (this.IsShadeColumn && controlStation != null && (buttonGroupInfo.ButtonGroupNumber > controlStation.ShadeGroupCount))
            {
                this.isValid = false;
            }

            // Runs after the base constructor has linked the parent, because the defaults look up
            // the ancestor ControlStationDevice. buttonGroupType is copied from reference data so
            // that later edits are stored on this group.
            SetDefaultValueForStandAloneQSTemplateButtonGroupInfo();
            buttonGroupType = this.ButtonGroupInfo.ButtonGroupType;
        }

        /// <summary>
        /// Unlike the other constructor, this one takes the given template as is. It leaves
        /// buttonGroupProgrammingType at its enum default and skips the shade-count validity check,
        /// so isValid stays true.
        /// </summary>
        private ButtonGroup(string name, ButtonGroupInfo buttonGroupInfo, ButtonGroupTemplate buttonGroupTemplate, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.ButtonGroup, name, belridorParent)
        {
            this.buttonGroupInfoID = buttonGroupInfo.Id;
            this.ButtonGroupTemplate = buttonGroupTemplate;
            SetDefaultValueForStandAloneQSTemplateButtonGroupInfo();
            buttonGroupType = this.ButtonGroupInfo.ButtonGroupType;
        }

        /// <summary>
        /// For subclasses: sets only the name and parent. The info id, programming type and
        /// stand-alone default stay at their field defaults.
        /// </summary>
        protected ButtonGroup(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.ButtonGroup, name, belridorParent)
        {
        }

        /// <summary>
        /// True as soon as one assigned button is engraved, and false when no buttons are assigned.
        /// The assigned-button list is rebuilt on every read.
        /// </summary>
        public bool IsEngraved
        {
            get
            {
                foreach (KeypadButton keypadButton in this.ObservableAssignedButtons)
                {
                    if (keypadButton.IsEngraved)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// This property gets the button kit info based on the control station device
        /// </summary>
        public ButtonKitInfo ButtonKitInfo
        {
            // Uses the group's own kit from ButtonGroupInfo when the device type supports multiple
            // kits, and the single device-wide kit otherwise. Returns null when GetParentDevice
            // finds an ancestor that is not a ControlStationDevice, such as an enclosure or
            // processor, or finds none.
            get
            {
                ControlStationDevice controlStationDev = this.GetParentDevice() as ControlStationDevice;
                if (controlStationDev != null)
                {
                    if (controlStationDev.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMultipleButtonKitSupported())
                    {
                        return this.ButtonGroupInfo.GetButtonKitInfo(controlStationDev.ModelInfo);
                    }
                    else
                    {
                        return controlStationDev.ModelInfo.ControlStationDeviceInfo.ButtonKitInfo;
                    }
                }
                return null;
            }
        }

        public string ButtonKitModelNumber
        {
            // Stays empty unless the ancestor ControlStationDevice supports multiple kits. A
            // device whose IsPalladiomKeypad is true counts as engraved or ordered whatever its
            // buttons say.
            get
            {
                string modelNumber = string.Empty;
                ControlStationDevice controlStationDev = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                if (controlStationDev != null && controlStationDev.DoesSupportMultiButtonKit())
                {
                    bool isEngravedOrOrdered = controlStationDev.IsPalladiomKeypad || IsEngraved;
                    modelNumber = this.GetButtonKitModelNumber(
                        controlStationDev.FaceplateSystemInfo,
                        isEngravedOrOrdered,
                        controlStationDev.ButtonColor);
                }
                return modelNumber;
            }
        }

        /// <summary>
        /// Looked up on each access, and null without a ControlStationDevice ancestor; callers use
        /// ?. on it for that reason.
        /// </summary>
        private ControlStationDevice ControlStationDevice
        {
            get
            {
                return this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            }
        }

        /// <summary>
        /// Takes the kit for this group from ButtonGroupInfo using the ancestor device's ModelInfo,
        /// then lets FaceplateCalculator combine it with the faceplate system, the engraved flag
        /// and the colour.
        /// </summary>
        public string GetButtonKitModelNumber(FaceplateSystemInfo faceplateSystem, bool isEngravedOrOrdered, ColorInfo colorInfo)
        {
            return FaceplateCalculator.GetButtonKitModelNumber(
                faceplateSystem,
                this.ButtonGroupInfo.GetButtonKitInfo(this.ControlStationDevice?.ModelInfo),
                isEngravedOrOrdered,
                colorInfo);
        }
        /// <summary>
        /// In-memory flag only: setting it raises no change event, marks nothing dirty and is not
        /// written by WriteProperties.
        /// </summary>
        public bool IsOrdered
        {
            get
            {
                return this.isOrdered;
            }
            set
            {
                this.isOrdered = value;
            }
        }

        /// <summary>
        /// Returns the ButtonGroupObjectType of this Button Group.
        /// NOTE : Use this property instead of doing an "is" operation to figure out the type of button group.
        /// Use the value returned by this property to decide how to cast the button group.
        /// If ButtonGroupObjectType = ButtonGroupObjectType.PhysicalButtonGroup, then cast as ButtonGroup
        /// If ButtonGroupObjectType = ButtonGroupObjectType.PhantomKeypadButtonGroup, then cast as PhantomButtonGroup
        /// If ButtonGroupObjectType = ButtonGroupObjectType.DynamicKeypadButtonGroup, then cast as DynamicButtonGroup
        /// </summary>
        public ButtonGroupObjectType ButtonGroupObjectType
        {
            get
            {
                return this.buttonGroupObjectType;
            }
        }

        /// <summary>
        /// Virtual so subclasses can supply their own info; the base version fetches by id on every
        /// read.
        /// </summary>
        protected virtual ButtonGroupInfo ButtonGroupInfo
        {
            get
            {
                return ButtonGroupInfo.Fetch(this.ButtonGroupInfoId);
            }
        }

        internal uint ButtonGroupInfoId
        {
            get
            {
                return this.buttonGroupInfoID;
            }
        }

        /// <summary>
        /// Lazy LINQ projection that is evaluated again each time it is enumerated.
        /// </summary>
        internal IEnumerable<uint> ButtonInfoIds
        {
            get
            {
                return this.ButtonGroupInfo.ButtonInfoList.Select(b => b.Id);
            }
        }

        internal int CommMasterDeviceOffset
        {
            get
            {
                return this.ButtonGroupInfo.CommMasterDeviceOffset;
            }
        }

        /// <summary>
        /// Returns a boolean value indicating whether the button group is a shade button group or not
        /// </summary>
        public virtual bool IsShadeColumn
        {
            get
            {
                return this.ButtonGroupInfo.IsShadeColumn;
            }
        }

        /// <summary>
        /// Raises the stand-alone template change notification without changing the value or
        /// marking the group dirty.
        /// </summary>
        public void RaisePropertyChangeEvent()
        {
            this.OnPropertyChanged(PropertyNames.BUTTONGROUP_STANDALONEQSTEMPLATEBUTTONGROUPINFO);
        }

        public virtual uint ButtonGroupNumber
        {
            get
            {
                return this.ButtonGroupInfo.ButtonGroupNumber;
            }
        }

        /// <summary>
        /// The reference component number is narrowed to ushort. CalculateComponentNumber and
        /// WriteProperties use this value.
        /// </summary>
        public virtual ushort ComponentNumber
        {
            get
            {
                return (ushort)this.ButtonGroupInfo.ComponentNumber;
            }
        }

        public virtual LogicalButtonTypes LogicalButtonTypes
        {
            get
            {
                return this.ButtonGroupInfo.LogicalButtonTypes;
            }
        }

        /// <summary>
        /// The getter returns the stored copy, which the constructors take from ButtonGroupInfo and
        /// InitializeFromDatabase takes from the row. The setter goes through SetProperty, so
        /// pre-validation and the change event apply.
        /// </summary>
        public virtual ButtonGroupType ButtonGroupType
        {
            get
            {
                return buttonGroupType;
            }
            set
            {
                SetProperty(PropertyNames.BUTTONGROUP_BUTTONGROUPTYPE, value);
            }
        }

        /// <summary>
        /// Comes from reference data, whereas the raise/lower event below is stored per group.
        /// </summary>
        internal virtual LastButtonPressRaiseLowerType LastButtonPressRLType
        {
            get
            {
                return this.ButtonGroupInfo.LastButtonPressRLType;
            }
        }

        public LastButtonPressRaiseLowerEventType LastButtonPressRaiseLowerEvent
        {
            get
            {
                return lastButtonPressRaiseLowerEvent;
            }
            set
            {
                SetProperty(PropertyNames.BUTTONGROUP_LASTBUTTONPRESSRAISELOWEREVENT, value);
            }
        }
        /// <summary>
        /// Created with the localized Template name and fetched on first access, then reused.
        /// DeleteDescendants and LoadChildInternal reach it through this property, so they also
        /// trigger that first fetch.
        /// </summary>
        private ButtonGroupTemplateSingleChild ButtonGroupTemplateSingleChild
        {
            get
            {
                if (this.buttonGroupTemplateSingleChild == null)
                {
                    this.buttonGroupTemplateSingleChild = new ButtonGroupTemplateSingleChild(this, ButtonGroup.stringManager.GetString(I18NStringKey.Template));
                    this.buttonGroupTemplateSingleChild.Fetch();
                }
                return this.buttonGroupTemplateSingleChild;
            }
        }

        public ButtonGroupTemplate ButtonGroupTemplate
        {
            get
            {
                return this.ButtonGroupTemplateSingleChild.Value;
            }
            // Replaces the child only when the reference differs, then raises the change event and
            // marks the group dirty. An equal value is a no-op.
            private set
            {
                if (this.ButtonGroupTemplateSingleChild.Value != value)
                {
                    this.ButtonGroupTemplateSingleChild.Replace(value);
                    this.RaisePropertyChangeAndMarkDirty(PropertyNames.BUTTONGROUP_BUTTONGROUPTEMPLATE);
                }
            }
        }

        /// <summary>
        /// Fetched by ButtonGroupInfoId when ButtonGroupInfo exists. The name-and-info constructor
        /// checks it for null to decide between template and button-by-button programming.
        /// </summary>
        public virtual ButtonGroupInfoTemplateInfo ButtonGroupInfoTemplateInfo
        {
            get
            {
                if (this.buttonGroupInfoTemplateInfo == null && this.ButtonGroupInfo != null)
                {
                    this.buttonGroupInfoTemplateInfo = ButtonGroupInfoTemplateInfo.Fetch(this.ButtonGroupInfoId);
                }
                return this.buttonGroupInfoTemplateInfo;
            }
        }

        /// <summary>
        /// Gets/Sets the TemplateButtonGroupInfo
        /// </summary>
        public TemplateButtonGroupInfo TemplateButtonGroupInfo
        {
            get
            {
                if (this.ButtonGroupTemplate != null)
                {
                    return this.ButtonGroupTemplate.TemplateButtonGroupInfo;
                }
                return null;
            }
            // Only a non-null value that differs creates a new ButtonGroupTemplate; assigning null
            // leaves the current template in place. Templates are removed by switching the
            // programming type to ButtonByButton in SetPropertyInternal.
            set
            {
                if (this.TemplateButtonGroupInfo != value && value != null)
                {
                    this.ButtonGroupTemplate = ButtonGroupTemplate.Create(ButtonGroup.stringManager.GetString(I18NStringKey.Template), value, this);
                }
            }
        }

        /// <summary>
        /// Gets/sets the StandAloneQSTemplateButtonGroupInfo on the ButtonGroup 
        /// </summary>
        public StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo
        {
            get
            {
                return this.standAloneQSTemplateButtonGroupInfo;
            }
            // Goes through SetProperty, so the registered rule runs and SetPropertyInternal
            // revalidates areas around the change. The constructors call the internal setter
            // directly and skip that revalidation.
            set
            {
                this.SetProperty(PropertyNames.BUTTONGROUP_STANDALONEQSTEMPLATEBUTTONGROUPINFO, value);
            }
        }

        public ButtonGroupProgrammingType ButtonGroupProgrammingType
        {
            get
            {
                return this.buttonGroupProgrammingType;
            }
            set
            {
                SetProperty(PropertyNames.BUTTONGROUP_BUTTONGROUPPROGRAMMINGTYPE, value);
            }
        }

        public string Notes
        {
            get
            {
                return this.notes;
            }
            internal set
            {
                // The equality check keeps a repeated value from raising an event or marking the
                // group dirty.
                if (this.notes != value)
                {
                    this.notes = value;
                    this.RaisePropertyChangeAndMarkDirty(PropertyNames.BUTTONGROUP_NOTES);
                }
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the button group is valid
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
            // Routed through SetProperty; when a valid group turns invalid, SetPropertyInternal
            // first reloads the conditions of the assigned buttons' LEDs.
            set
            {
                SetProperty(PropertyNames.BUTTONGROUP_ISVALID, value);
            }
        }

        /// <summary>
        /// Returns a list of all allowable TemplateButtonGroupInfos which apply to this button group
        /// when button group templates are supported for the current product.
        /// </summary>
        public ReadOnlyCollection<TemplateButtonGroupInfo> GetAllowableTemplateInfosForThisButtonGroup()
        {
            // Returns an empty list when the product does not support button group templates.
            // Results are copied into a new list, so callers cannot change the source.
            List<TemplateButtonGroupInfo> templateButtonGroupInfoList = new List<TemplateButtonGroupInfo>();
            if (GulliverConfiguration.Instance.ProductType.IsButtonGroupTemplateSupportedForProduct())
            {
                foreach (TemplateButtonGroupInfo templateButtonGroupInfo in TemplateButtonGroupInfo.GetTemplateButtonGroupInfosForButtonGroupInfo(ButtonGroupInfo))
                {
                    templateButtonGroupInfoList.Add(templateButtonGroupInfo);
                }
            }
            return templateButtonGroupInfoList.AsReadOnly();
        }

        /// <summary>
        /// Returns an allowable list of StandAloneQSTemplateButtonGroupInfos
        /// </summary>
        public virtual ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> GetAllowableStandAloneQSTemplateInfos()
        {
            // DeviceClassType is passed as null when there is no ControlStationDevice ancestor.
            return this.ButtonGroupInfo.GetAllowableStandAloneQSTemplateInfos(this.ControlStationDevice?.DeviceClassType).AsReadOnly();
        }

        /// <summary>
        /// The checks run in order: an id pending deletion returns null even if it is cached, a
        /// cached object is returned as is, and only a cache miss reads the database. When no row
        /// is found, null goes to ValidateAndReturn.
        /// </summary>
        private static ButtonGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.ButtonGroup, id))
            {
                return null;
            }

            ButtonGroup buttonGroup = Cache.GetCache().Get(ObjectType.ButtonGroup, id) as ButtonGroup;

            if (buttonGroup == null)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ButtonGroup"))
                {
                    provider.Add("@InpButtonGroupID", id);
                    reader = provider.ExecuteReader();

                    if (reader.Read())
                    {
                        // The stored object-type byte picks the concrete class.
                        // InitializeFromDatabase on that instance then fills it and adds it to the
                        // cache, so later fetches of the id take the cache path.
                        ButtonGroupObjectType buttonGroupObjectType = (ButtonGroupObjectType)reader.GetByte("ButtonGroupObjectType");

                        switch (buttonGroupObjectType)
                        {
                            case ButtonGroupObjectType.DynamicKeypadButtonGroup:
                                buttonGroup = new DynamicButtonGroup();
                                break;
                            case ButtonGroupObjectType.PhantomKeypadButtonGroup:
                                buttonGroup = new PhantomButtonGroup();
                                break;
                            case ButtonGroupObjectType.PhysicalButtonGroup:
                                buttonGroup = new ButtonGroup();
                                break;
                            case ButtonGroupObjectType.VoiceCommandButtonGroup:
                                buttonGroup = new VoiceCommandButtonGroup();
                                break;
                            default:
                                // Any object-type value outside the four handled cases stops the
                                // load with NotSupportedException.
                                throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.UnknownButtonGroupObjectTypeInDB, buttonGroupObjectType.ToString()));
                        }

                        buttonGroup.InitializeFromDatabase(reader);
                    }
                }
            }
            return ValidateAndReturn(buttonGroup);
        }

        /// <summary>
        /// Wraps the template constructor, which keeps the given template and skips
        /// default-template selection and the shade validity check.
        /// </summary>
        internal static ButtonGroup Create(string name, ButtonGroupInfo buttonGroupInfo, ButtonGroupTemplate buttonGroupTemplate, ProjectDomainObjectBase belridorParent)
        {
            return new ButtonGroup(name, buttonGroupInfo, buttonGroupTemplate, belridorParent);
        }

        /// <summary>
        /// Wraps the constructor that chooses template or button-by-button programming and may mark
        /// a shade column invalid.
        /// </summary>
        internal static ButtonGroup Create(string name, ButtonGroupInfo buttonGroupInfo, ProjectDomainObjectBase belridorParent)
        {
            return new ButtonGroup(name, buttonGroupInfo, belridorParent);
        }

        /// <summary>
        /// Reads the id from the reader's current row, so the caller must have advanced it with
        /// Read first.
        /// </summary>
        internal static ButtonGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetButtonGroupIdFromReader(reader), reader);
        }

        /// <summary>
        /// Passes no reader, so FetchInternal looks the id up in the cache or database itself.
        /// </summary>
        public static ButtonGroup Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetButtonGroupIdFromReader(IBelridorDataReader reader)
        {
            // Value throws InvalidOperationException if the ButtonGroupID column is null.
            return reader.GetUInt32("ButtonGroupID").Value;
        }

        /// <summary>
        /// Runs the same query as FetchInternal but fills this existing instance. It does nothing
        /// when no row is returned.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ButtonGroup"))
            {
                provider.Add("@InpButtonGroupID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Events are suppressed while fields load, so filling the object raises no change
        /// notifications. MarkOld records it as persisted, and the cache entry is added last, after
        /// every field and the parent are in place.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            this.id = GetButtonGroupIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The column is nullable; when it is empty, the current buttonGroupInfoID is kept.
            if (reader.GetUInt32("ButtonGroupInfoID").HasValue)
            {
                this.buttonGroupInfoID = reader.GetUInt32("ButtonGroupInfoID").Value;
            }
            // Value throws if ButtonGroupType is null, so every stored row must have it.
            this.buttonGroupType = (ButtonGroupType)reader.GetUInt32("ButtonGroupType").Value;
            this.notes = reader.GetNotNullString("Notes");

            this.buttonGroupObjectType = (ButtonGroupObjectType)reader.GetByte("ButtonGroupObjectType");
            this.buttonGroupProgrammingType = (ButtonGroupProgrammingType)reader.GetByte("ButtonGroupProgrammingType");
            uint? standAloneqsTemplateInfoId = reader.GetUInt32("StndAlnQSTmplBtnGrpInfoID");

            // An empty column leaves the stand-alone template unset; on load no default is
            // applied.
            if (standAloneqsTemplateInfoId.HasValue)
            {
                this.standAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfo.Fetch(standAloneqsTemplateInfoId.Value);
            }

            this.isValid = reader.GetBool("IsValid");
            this.lastButtonPressRaiseLowerEvent = (LastButtonPressRaiseLowerEventType)reader.GetByte("LastButtonPressRaiseLowerEvent");

            // The parent is not fetched here. SetParent records a lazy reference by type, and a
            // type it does not handle throws.
            ObjectType parentDevType = (ObjectType)reader.GetUInt16("ParentDeviceType").Value;
            this.SetParent(parentDevType, reader.GetUInt32("ParentDeviceID"));

            this.MarkOld();
            this.xid = reader.GetString("Xid");
            // Rows without an Xid get one generated at load time.
            if (this.xid == null)
            {
                this.generateXID(true);
            }
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// The area item types are collected before base.DeleteInternal, while the group still
        /// belongs to its function. The same types are then revalidated once it is gone.
        /// </summary>
        protected override void DeleteInternal()
        {
            Area area = (Area)this.GetAncestorObject(ObjectType.Area);
            IList<AreaItemType> areaItemTypes = area.GetAreaItemsToValidateForFunction(this);
            base.DeleteInternal();
            area.ValidateAreaItems(false, areaItemTypes.ToArray());
        }

        /// <summary>
        /// Clears the template child, fetching the holder first if it was not yet loaded.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.ButtonGroupTemplateSingleChild.Clear();
        }

        /// <summary>
        /// Three outcomes. A parent enclosure of either interface type registers nothing. A control
        /// station device that is not IsGrafikT but IsDimmerWithDefaultButton registers only the
        /// id. Otherwise the processor mapping is added only when processors exist, a master is
        /// known, the group is valid and a communications master exists, with the id-only form used
        /// as the fallback.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            if ((this.BelridorParent is EnclosureDevice &&
                    (((EnclosureDevice)this.BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_TO_GRAFIK_EYE_INTERFACE ||
                     ((EnclosureDevice)this.BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_TO_SERIAL_INTERFACE)))
            {
                return;
            }

            if (this.BelridorParent is ControlStationDevice && !((ControlStationDevice)this.BelridorParent).IsGrafikT &&
                    ((ControlStationDevice)this.BelridorParent).IsDimmerWithDefaultButton)
            {
                ObjectToProcessorMap.Add(this.Id);
                return;
            }

            ReadOnlyCollection<uint> procIds = this.BelridorParent.ProcessorsToTransferToIds;
            uint? masterProcId = this.BelridorParent.MasterProcessorId;

            if (procIds.Count > 0 && masterProcId.HasValue && this.IsValid && this.CommunicationsMasterDevice != null)
            {
                ObjectToProcessorMap.Add(this, procIds, masterProcId);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// Acts only when the target is itself a ButtonGroup, as when pasting onto an existing
        /// group. It then copies button programming from this group's buttons to the target's and
        /// returns the target; any other target gets null.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            DomainObjectBase output = null;
            if (parent.ObjectType == ObjectType.ButtonGroup)
            {
                KeypadButtonList.PasteProgramming(this.ObservableAssignedButtons.ToList(), ((ButtonGroup)parent).ObservableAssignedButtons.ToList());
                output = parent;
            }
            return output;
        }

        /// <summary>
        /// Delegates to each assigned button; the group has no associations of its own to clone.
        /// </summary>
        internal override void CloneAssociations()
        {
            foreach (KeypadButton keypadButton in this.ObservableAssignedButtons)
            {
                keypadButton.CloneAssociations();
            }
        }
        /// <summary>
        /// Copies through the properties so the target's rules and events run. Setting
        /// ButtonByButton first deletes any template on the target. The template, info id and
        /// button group type are not copied.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ButtonGroup otherBtnGroup = (ButtonGroup)target;
            otherBtnGroup.ButtonGroupProgrammingType = this.ButtonGroupProgrammingType;
            otherBtnGroup.StandAloneQSTemplateButtonGroupInfo = this.StandAloneQSTemplateButtonGroupInfo;
            otherBtnGroup.IsValid = this.IsValid;
            otherBtnGroup.LastButtonPressRaiseLowerEvent = this.LastButtonPressRaiseLowerEvent;
            otherBtnGroup.Notes = this.Notes;
        }

        /// <summary>
        /// A clone must match on the five copied values and on ButtonGroupInfo, compared with !=.
        /// The template and button group type are not compared.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            ButtonGroup cloneBtnGroup = (ButtonGroup)cloneDomainObject;

            if (cloneBtnGroup.ButtonGroupProgrammingType != this.ButtonGroupProgrammingType ||
                cloneBtnGroup.StandAloneQSTemplateButtonGroupInfo != this.StandAloneQSTemplateButtonGroupInfo ||
                cloneBtnGroup.IsValid != this.IsValid ||
                cloneBtnGroup.LastButtonPressRaiseLowerEvent != this.LastButtonPressRaiseLowerEvent ||
                cloneBtnGroup.Notes != this.Notes ||
                cloneBtnGroup.ButtonGroupInfo != this.ButtonGroupInfo)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// PreValidate runs before the switch for every property, so a rule that rejects the value
        /// stops the edit before anything changes. Each case returns the previous value.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object output;
            switch (propertyName)
            {
                case PropertyNames.BUTTONGROUP_BUTTONGROUPTEMPLATE:
                    output = this.ButtonGroupTemplate;
                    this.ButtonGroupTemplate = (ButtonGroupTemplate)propertyValue;
                    break;

                case PropertyNames.BUTTONGROUP_BUTTONGROUPPROGRAMMINGTYPE:
                    output = this.buttonGroupProgrammingType;

                    // An unchanged value breaks out early, with no event and no dirty mark.
                    if (this.buttonGroupProgrammingType == (ButtonGroupProgrammingType)propertyValue)
                    {
                        break;
                    }

                    this.buttonGroupProgrammingType = (ButtonGroupProgrammingType)propertyValue;

                    // Switching to ButtonByButton deletes and clears the existing template.
                    // Switching to Template creates nothing here; a template comes from setting
                    // TemplateButtonGroupInfo.
                    if (this.buttonGroupProgrammingType == ButtonGroupProgrammingType.ButtonByButton && this.ButtonGroupTemplate != null)
                    {
                        this.ButtonGroupTemplate.Delete();
                        this.ButtonGroupTemplate = null;
                    }
                    this.RaisePropertyChangeAndMarkDirty(PropertyNames.BUTTONGROUP_BUTTONGROUPPROGRAMMINGTYPE);

                    break;

                case PropertyNames.BUTTONGROUP_ISVALID:

                    output = this.isValid;
                    if (this.isValid == (bool)propertyValue)
                    {
                        break;
                    }
                    // The LED reload runs only when a valid group becomes invalid, and it runs
                    // while isValid still reads true.
                    if (this.isValid)
                    {
                        foreach (KeypadButton keypadButton in this.ObservableAssignedButtons)
                        {
                            if (keypadButton.IsCorrespondingLedValidForProgramming())
                            {
                                keypadButton.GetCorrespondingLed().LoadAllConditions();
                            }
                        }
                    }
                    this.isValid = (bool)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(PropertyNames.BUTTONGROUP_ISVALID);

                    break;

                case PropertyNames.BUTTONGROUP_NOTES:
                    output = this.Notes;
                    this.Notes = (string)propertyValue;
                    break;

                case PropertyNames.BUTTONGROUP_STANDALONEQSTEMPLATEBUTTONGROUPINFO:

                    // Nothing changes unless the parent is a DomainDeviceBase; the old value is
                    // still returned. The area item types are collected before the change and
                    // validated with false, then collected again afterwards and validated with
                    // true.
                    output = this.standAloneQSTemplateButtonGroupInfo;

                    if (this.BelridorParent is DomainDeviceBase)
                    {
                        DomainDeviceBase domainDevice = (DomainDeviceBase)this.BelridorParent;
                        List<AreaItemType> areaItemTypeList = domainDevice.GetAreaItemsToValidateForDeviceFunction(this).ToList();
                        this.SetStandAloneQSTemplateButtonGroupInfoInternal(propertyValue, output);
                        domainDevice.ValidateAssociatedAreasForDeviceFunction(false, areaItemTypeList.ToArray());
                        areaItemTypeList = domainDevice.GetAreaItemsToValidateForDeviceFunction(this).ToList();
                        domainDevice.ValidateAssociatedAreasForDeviceFunction(true, areaItemTypeList.ToArray());
                    }

                    break;

                // Delegates to the TemplateButtonGroupInfo setter, which ignores null and equal
                // values.
                case PropertyNames.BUTTONGROUP_TEMPLATEBUTTONGROUPINFO:
                    output = this.TemplateButtonGroupInfo;
                    this.TemplateButtonGroupInfo = (TemplateButtonGroupInfo)propertyValue;
                    break;
                case PropertyNames.BUTTONGROUP_LASTBUTTONPRESSRAISELOWEREVENT:
                    output = this.LastButtonPressRaiseLowerEvent;
                    if (this.LastButtonPressRaiseLowerEvent == (LastButtonPressRaiseLowerEventType)propertyValue)
                    {
                        break;
                    }
                    this.lastButtonPressRaiseLowerEvent = (LastButtonPressRaiseLowerEventType)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(PropertyNames.BUTTONGROUP_LASTBUTTONPRESSRAISELOWEREVENT);
                    break;

                // Compares against the stored copy, so an edit back to the current type is a
                // no-op.
                case PropertyNames.BUTTONGROUP_BUTTONGROUPTYPE:
                    output = ButtonGroupType;
                    if (this.ButtonGroupType == (ButtonGroupType)propertyValue)
                    {
                        break;
                    }
                    this.buttonGroupType = (ButtonGroupType)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(PropertyNames.BUTTONGROUP_BUTTONGROUPTYPE);
                    break;
                default:
                    // Any other property name is handled by the base class.
                    output = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return output;
        }

        /// <summary>
        /// An read only collection of KeypadButtons to which this ButtonGroup is assigned is returned by this method. The Keypad Buttons are assigned by
        /// setting the ButtonGroup property of the KeypadButton.
        /// </summary>
        public ReadOnlyCollection<KeypadButton> GetAssignedButtons()
        {
            return this.GetAssignedKeypadButtons().AsReadOnly();
        }

        public BelridorObservableReadOnlyCollection<KeypadButton> ObservableAssignedButtons
        {
            // A new observable wrapper over a freshly built list on every access; nothing is
            // cached.
            get { return new BelridorObservableReadOnlyCollection<KeypadButton>(this.GetAssignedKeypadButtons(), this, PropertyNames.BUTTONGROUP_ASSIGNEDKEYPADBUTTONS); }
        }

        /// <summary>
        /// Always false, so the group can only be removed together with its parent.
        /// </summary>
        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        /// <summary>
        /// Skipped entirely when IsQuantumResiOrRadioRa3 is true. A parent of the CCAD device class
        /// gets a fixed info, 158 in a project where IsQuantumSelectProject is true and 120
        /// otherwise. Any other device gets the first allowable info, or none when the list is
        /// empty. The current field is passed as the old value, so at construction that is null.
        /// </summary>
        private void SetDefaultValueForStandAloneQSTemplateButtonGroupInfo()
        {
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> standAloneQSTemplateButtonGroupInfoList = this.GetAllowableStandAloneQSTemplateInfos();
                ControlStationDevice controlStationDevice = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                if (controlStationDevice != null && controlStationDevice.DeviceClassType == DeviceClassInfo.Identifiers.CCAD)
                {
                    if (Project.Fetch().IsQuantumSelectProject)
                    {
                        this.SetStandAloneQSTemplateButtonGroupInfoInternal(StandAloneQSTemplateButtonGroupInfo.Fetch(158), this.standAloneQSTemplateButtonGroupInfo);
                    }
                    else
                    {
                        this.SetStandAloneQSTemplateButtonGroupInfoInternal(StandAloneQSTemplateButtonGroupInfo.Fetch(120), this.standAloneQSTemplateButtonGroupInfo);
                    }
                }
                else if (standAloneQSTemplateButtonGroupInfoList.Count > 0)
                {
                    this.SetStandAloneQSTemplateButtonGroupInfoInternal(standAloneQSTemplateButtonGroupInfoList[0], this.standAloneQSTemplateButtonGroupInfo);
                }
            }
        }

        /// <summary>
        /// Map between programming and function template ids, derived from this group's
        /// ButtonGroupInfo.
        /// </summary>
        public Dictionary<uint, uint> GetFunctionTempProgTempMap()
        {
            return TemplateButtonGroupInfo.GetProgTemplToFuncTemplMap(this.ButtonGroupInfo);
        }
        /// <summary>
        /// Does nothing when the value is unchanged or IsQuantumResiOrRadioRa3 is true. Sensor and
        /// switch-leg cleanup runs only for a DomainDeviceBase parent, but the field is assigned
        /// and the change raised for any parent. Each check below looks only at the first assigned
        /// sensor of a connection.
        /// </summary>
        private void SetStandAloneQSTemplateButtonGroupInfoInternal(object propertyValue, object oldValue)
        {
            if (this.standAloneQSTemplateButtonGroupInfo != propertyValue && !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo = (StandAloneQSTemplateButtonGroupInfo)propertyValue;
                if (this.BelridorParent is DomainDeviceBase)
                {
                    DomainDeviceBase domainDeviceBase = this.BelridorParent as DomainDeviceBase;
                    StandAloneQSTemplateButtonGroupInfo singleChipServicesPhotocellInfo = StandAloneQSTemplateButtonGroupInfo.Fetch(70);
                    // Moving off the info with id 70, or off null as happens at construction, to a
                    // different info unassigns each occupancy sensor carrying the
                    // SingleChipServicesOccSystemSensor flag. Example: old null, new the first
                    // allowable info, parent not a ControlStationDevice, so every matching sensor
                    // connection is cleared. A ControlStationDevice for which
                    // IsAssignedToQuantumOrAthenaProc is true keeps its sensors.
                    if (oldValue == singleChipServicesPhotocellInfo || oldValue == null)
                    {
                        if (standAloneQSTemplateButtonGroupInfo != singleChipServicesPhotocellInfo)
                        {
                            ControlStationDevice controlStationDevice = this.BelridorParent as ControlStationDevice;
                            if ((controlStationDevice == null) || !controlStationDevice.IsAssignedToQuantumOrAthenaProc())
                            {
                                foreach (SensorConnection sensorConnection in domainDeviceBase.ChildSensorConnections.Where(sc => sc.ObservableAssignedSensors.Count > 0 &&
                                                                                                                     (sc.ObservableAssignedSensors[0].SensorInfo.SensorTypes & SensorTypes.SingleChipServicesOccSystemSensor) == SensorTypes.SingleChipServicesOccSystemSensor))
                                {
                                    sensorConnection.UnassignSensor(sensorConnection.ObservableAssignedSensors[0]);
                                }
                            }
                        }
                    }
                    // Moving off the info with id 2 unassigns photo sensors, except those whose
                    // model appearance is CCODaylightPackageType.
                    StandAloneQSTemplateButtonGroupInfo defaultTemplateInfo = StandAloneQSTemplateButtonGroupInfo.Fetch(2);
                    if (oldValue == defaultTemplateInfo && standAloneQSTemplateButtonGroupInfo != defaultTemplateInfo)
                    {
                        foreach (SensorConnection sensorConnection in domainDeviceBase.ChildSensorConnections.Where(sc =>
                                                                                                                        sc.ObservableAssignedSensors.Count > 0 &&
                                                                                                                        (sc.ObservableAssignedSensors[0].SensorInfo.SensorTypes & SensorTypes.PhotoSensor) == SensorTypes.PhotoSensor &&
                                                                                                                        !(sc.ObservableAssignedSensors[0].ModelInfo.ModelAppearance is ModelAppearanceType.CCODaylightPackageType)))
                        {
                            sensorConnection.UnassignSensor(sensorConnection.ObservableAssignedSensors[0]);
                        }
                    }
                    // Moving onto the info with id 70, when the device's link to its
                    // communications master uses QstoWiredSensorConnProtocol, unassigns every
                    // switch leg from its controller.
                    if (standAloneQSTemplateButtonGroupInfo == singleChipServicesPhotocellInfo &&
                        domainDeviceBase.LinkToCommunicationsMasterDevice != null &&
                        domainDeviceBase.LinkToCommunicationsMasterDevice.LinkInfo != null &&
                        domainDeviceBase.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.QstoWiredSensorConnProtocol)
                    {
                        foreach (SwitchLegController switchLegController in domainDeviceBase.ChildSwitchLegControllers)
                        {
                            if (switchLegController.AssignedSwitchLeg != null)
                            {
                                switchLegController.UnassignSwitchLeg(switchLegController.AssignedSwitchLeg);
                            }
                        }
                    }
                }
                this.standAloneQSTemplateButtonGroupInfo = standAloneQSTemplateButtonGroupInfo;
                this.RaisePropertyChangeAndMarkDirty(PropertyNames.BUTTONGROUP_STANDALONEQSTEMPLATEBUTTONGROUPINFO);
            }
        }

        /// <summary>
        /// A deleted group writes only its Id. SetTemplateIDBasedOnParent runs before the template
        /// ids are written, so they match the current parent. Nullable references are written as
        /// null, and null Notes are written as an empty string.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write(BaseFormatStrings.ID, this.Id);
            if (!this.IsDeleted)
            {
                writer.Write(BaseFormatStrings.WHERE_USED_ID, this.GetWhereUsedId());
                this.SetTemplateIDBasedOnParent();
                writer.Write(BaseFormatStrings.TEMPLATE_ID, this.TemplateID);
                writer.Write(BaseFormatStrings.TEMPLATE_USED_ID, this.TemplateUsedID);
                writer.Write(BaseFormatStrings.TEMPLATE_REFERENCE_ID, this.TemplateReferenceID);
                writer.Write(BaseFormatStrings.TEMPLATE_INSTANCE_NUMBER, this.TemplateInstanceNumber);
                writer.Write(BaseFormatStrings.OBJECT_TYPE, (ushort)this.ObjectType);
                writer.Write(BaseFormatStrings.PARENT_DEVICE_ID, this.BelridorParent.Id);
                writer.Write(BaseFormatStrings.PARENT_DEVICE_TYPE, (ushort)this.BelridorParent.ObjectType);
                writer.Write(BaseFormatStrings.BUTTON_GROUP_OBJECT_TYPE, (byte)this.buttonGroupObjectType);
                if (this.standAloneQSTemplateButtonGroupInfo != null)
                {
                    writer.Write(BaseFormatStrings.STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID, this.standAloneQSTemplateButtonGroupInfo.Id);
                }
                else
                {
                    writer.Write(BaseFormatStrings.STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID, (uint?)null);
                }
                // The design revision is always written as 1, and the reference programming model
                // id further down always as 0.
                ushort designRevision = 1;
                writer.Write(BaseFormatStrings.DESIGN_REVISION, designRevision);
                writer.Write(BaseFormatStrings.DATABASE_REVISION, this.DatabaseRevision);
                writer.Write(BaseFormatStrings.SORT_ORDER, this.SortOrder);
                writer.Write(BaseFormatStrings.COMPONENT_NUMBER, this.CalculateComponentNumber());
                // Equals the plain component number; no offset is applied here.
                writer.Write(BaseFormatStrings.COMPONENT_NUMBER_IN_COMM_MASTER, this.CalculateComponentNumberInCommunicationsMaster());
                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write(BaseFormatStrings.COMMUNICATIONS_MASTER_DEVICE_ID, this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write(BaseFormatStrings.COMMUNICATIONS_MASTER_DEVICE_ID, (uint?)null);
                }
                writer.Write(BaseFormatStrings.NAME, this.Name);
                writer.Write(BaseFormatStrings.BUTTON_GROUP_INFO_ID, this.ButtonGroupInfoId);
                if (this.Notes != null)
                {
                    writer.Write(BaseFormatStrings.NOTES, this.Notes);
                }
                else
                {
                    writer.Write(BaseFormatStrings.NOTES, "");
                }
                writer.Write(BaseFormatStrings.BUTTON_GROUP_PROGRAMMING_TYPE, (ushort)this.ButtonGroupProgrammingType);
                writer.Write(BaseFormatStrings.BUTTON_GROUP_TYPE, (byte)this.ButtonGroupType);
                writer.Write(BaseFormatStrings.REFERENCE_PROGRAMMING_MODEL_ID, 0u);
                writer.Write(BaseFormatStrings.BUTTON_GROUP_NUMBER, this.ButtonGroupNumber);
                writer.Write(BaseFormatStrings.LAST_BUTTON_GROUP_PRESS_RAISE_LOWER_TYPE, (byte)this.LastButtonPressRLType);
                writer.Write(BaseFormatStrings.LAST_BUTTON_GROUP_PRESS_RAISE_LOWER_EVENT_TYPE, (byte)this.lastButtonPressRaiseLowerEvent);
                writer.Write(BaseFormatStrings.IS_VALID, this.isValid);
                writer.Write(BaseFormatStrings.XID, this.Xid);
                // The object type and stand-alone template id are written a second time under
                // processor-specific keys, with the same values as earlier.
                writer.Write(BaseFormatStrings.BUTTON_GROUP_OBJECT_TYPE_PROC, (byte)this.buttonGroupObjectType);
                if (this.standAloneQSTemplateButtonGroupInfo != null)
                {
                    writer.Write(BaseFormatStrings.STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID_PROCESSOR, this.standAloneQSTemplateButtonGroupInfo.Id);
                }
                else
                {
                    writer.Write(BaseFormatStrings.STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID_PROCESSOR, (uint?)null);
                }
            }
        }

        /// <summary>
        /// Walks every row of every result set. Each row goes through the cache-first path, so
        /// objects already cached are kept rather than rebuilt. The returned objects are discarded,
        /// since loading them into the cache is the point.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Computed on each access from the parent device, and null unless the parent is a
        /// DomainDeviceBase.
        /// </summary>
        public virtual DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                return this.CalculateCommunicationsMasterDevice();
            }
        }

        public ushort CalculateComponentNumber()
        {
            return this.ComponentNumber;
        }

        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            return this.CalculateComponentNumber();
        }

        #region Protected Methods

        /// <summary>
        /// Delegates to the parent device's communications master rather than to any stored value.
        /// </summary>
        private DomainDeviceBase CalculateCommunicationsMasterDevice()
        {
            if (this.BelridorParent is DomainDeviceBase)
            {
                return ((DomainDeviceBase)BelridorParent).CommunicationsMasterDevice;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first ancestor found in a fixed order: ControlStationDevice,
        /// SeeTouchUIControlStationDevice, EnclosureDevice, Processor,
        /// NonIntegratedControlStationDevice, KeypadControlStationDevice. Returns null when none is
        /// found.
        /// </summary>
        protected virtual DomainDeviceBase GetParentDevice()
        {
            DomainDeviceBase controlStationDevice = (DomainDeviceBase)this.GetAncestorObject(ObjectType.ControlStationDevice);
            if (controlStationDevice == null)
            {
                controlStationDevice = (DomainDeviceBase)this.GetAncestorObject(ObjectType.SeeTouchUIControlStationDevice);
            }
            if (controlStationDevice == null)
            {
                controlStationDevice = (DomainDeviceBase)this.GetAncestorObject(ObjectType.EnclosureDevice);
            }
            if (controlStationDevice == null)
            {
                controlStationDevice = (DomainDeviceBase)this.GetAncestorObject(ObjectType.Processor);
            }
            if (controlStationDevice == null)
            {
                controlStationDevice = (DomainDeviceBase)this.GetAncestorObject(ObjectType.NonIntegratedControlStationDevice);
            }
            if (controlStationDevice == null)
            {
                controlStationDevice = (DomainDeviceBase)this.GetAncestorObject(ObjectType.KeypadControlStationDevice);
            }

            return controlStationDevice;
        }

        /// <summary>
        /// Starts from the base answer and forces false for a ControlStationDevice parent whose
        /// type IsDartDimmerOrSwitch. When ModelInfo or the device info is null, the comparison is
        /// not true and the base answer stands.
        /// </summary>
        internal override bool CanTransferToProcessor()
        {
            bool output = base.CanTransferToProcessor();
            ControlStationDevice controlStation = this.BelridorParent as ControlStationDevice;
            if (controlStation != null && controlStation.ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType.IsDartDimmerOrSwitch() == true)
            {
                output = false;
            }
            return output;
        }

        /// <summary>
        /// Scans every child button of the parent device and matches on ButtonGroupInfoId rather
        /// than on object identity. Any group object with the same info id therefore shares the
        /// same buttons. The list is empty when there is no parent device.
        /// </summary>
        protected virtual List<KeypadButton> GetAssignedKeypadButtons()
        {
            List<KeypadButton> assignedButtons = new List<KeypadButton>();

            DomainDeviceBase controlStationDevice = this.GetParentDevice();

            if (controlStationDevice != null)
            {
                foreach (var childButton in controlStationDevice.GetChildButtons())
                {
                    if (childButton.ButtonGroupAssignedTo != null)
                    {
                        if (childButton.ButtonGroupAssignedTo.ButtonGroupInfoId == this.ButtonGroupInfoId)
                        {
                            assignedButtons.Add(childButton);
                        }
                    }
                }
            }

            return assignedButtons;
        }

        /// <summary>
        /// Maps the stored parent type to the matching fetch function inside a lazy reference, so
        /// the parent loads on first use. The four control-station types share
        /// ControlStationDevice.Fetch and both sensor types share Sensor.Fetch; any other type
        /// throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.SeeTouchUIControlStationDevice:
                case ObjectType.NonIntegratedControlStationDevice:
                case ObjectType.KeypadControlStationDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;

                case ObjectType.TouchscreenKeypadUserInterface:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TouchscreenKeypadUserInterface.Fetch));
                    break;

                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;

                case ObjectType.Processor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    break;

                case ObjectType.Sensor:
                case ObjectType.ExteriorSensor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Sensor.Fetch));
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ParentIsIncompatibleWithChild, parentObjectType, this.ObjectType);
            }
        }

        /// <summary>
        /// Accepts the three template child types into the single child with Set, which, unlike the
        /// Replace used by the template setter, marks nothing dirty here. Any other child type
        /// throws NotSupportedException.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.AreaSceneButtonGroupTemplate:
                    this.ButtonGroupTemplateSingleChild.Set((AreaSceneButtonGroupTemplate)child);
                    break;

                case ObjectType.ShadeGroupButtonGroupTemplate:
                    this.ButtonGroupTemplateSingleChild.Set((ShadeGroupButtonGroupTemplate)child);
                    break;

                case ObjectType.ZoneButtonGroupTemplate:
                    this.ButtonGroupTemplateSingleChild.Set((ZoneButtonGroupTemplate)child);
                    break;

                default:
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.ObjectTypeIsNotAValidParentForObjectType, child.ObjectType.ToString(), this.ObjectType.ToString()));
            }
        }

        #endregion Protected Methods
    }
}
