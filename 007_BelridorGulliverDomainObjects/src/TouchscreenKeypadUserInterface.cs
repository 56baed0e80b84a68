/*
 * Models one touchscreen keypad page inside a function group, whose buttons, button groups and
 * LEDs are built from a template info and held in lazily fetched child lists. New pages come from
 * Create, which takes a component number and raises the device's page count; stored pages come
 * from FetchInternal, which returns the cached object or reads the row and picks the audio subtype
 * for audio templates. Changing the template deletes and rebuilds the children, with a temporary
 * button mapping letting existing buttons be reused. WriteProperties saves the page, while clone,
 * paste and physical-keypad copy move settings between pages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Touchscreen Keypad object
    /// </summary>
    public class TouchscreenKeypadUserInterface :
        ProjectDomainObjectBase, IDynamicComponent
    {
        #region instance variables
        /// <summary>
        /// Child lists stay null until their property first reads them; the keypad text and
        /// template info are filled by the constructor or by InitializeFromDatabase.
        /// </summary>
        private KeypadButtonList childDynamicKeypadButtons = null;
        private string keypadText = null;
        private ButtonGroupList childDynamicButtonGroups = null;
        private LedList childDynamicLeds = null;
        private TouchscreenKeypadInfo touchscreenKeypadInfo;
        /// <summary>
        /// Set only while a template change runs, telling DeleteDescendants and CreateDescendants
        /// which buttons to keep and reuse; null the rest of the time, which means delete and build
        /// everything.
        /// </summary>
        private ButtonMappingInfo buttonMappingInfo = null;
        #endregion

        /// <summary>
        /// Written unchanged as the keypad image column on every save.
        /// </summary>
        internal const ushort KeypadImageValue = 21;

        #region Static

        /// <summary>
        /// Registers the business rules once for this type: a display-name length rule on
        /// KeypadText, checked by PreValidate in SetPropertyInternal, and a paste rule tied to
        /// PasteCommand.
        /// </summary>
        static TouchscreenKeypadUserInterface()
        {
            TouchDisplayNameMaxLength.Create(typeof(TouchscreenKeypadUserInterface), "KeypadText", I18NStringKey.Touchscreen_Keypad);
            PasteControlStationDeviceToControlStationDeviceRule.Create(typeof(PasteCommand), typeof(TouchscreenKeypadUserInterface), I18NStringKey.Touchscreen_Keypad);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Class default constructor
        /// </summary>
        protected TouchscreenKeypadUserInterface()
        {
            ObjectType = ObjectType.TouchscreenKeypadUserInterface;
        }

        /// <summary>
        /// A constructor from the base level items for use by creation function
        /// </summary>
        /// <param name="name">Display name for this Keypad.</param>
        /// <param name="belridorParent">Parent ID for this Keypad.</param>
        protected TouchscreenKeypadUserInterface(string name, TouchscreenFunctionGroup belridorParent, TouchscreenKeypadInfo keypadInfo)
            : base(ObjectType.TouchscreenKeypadUserInterface, name, belridorParent)
        {
            // Registers for a component number first, then stores the template info, which
            // CreateDescendants reads; buttonMappingInfo is still null here, so every button,
            // group and LED in the template is created. Keypad text starts equal to the name.
            DynamicComponentNumberManager.AddComponent(this);
            this.touchscreenKeypadInfo = keypadInfo;
            CreateDescendants();
            this.keypadText = this.Name;
        }
        #endregion

        public TouchscreenKeypadInfo TouchscreenKeypadInfo
        {
            get { return this.touchscreenKeypadInfo; }
            // Setting goes through SetPropertyInternal, which rebuilds the children when the
            // template differs.
            set { SetProperty(PropertyName.TouchscreenKeypadInfo, value); }
        }

        #region child objects

        private ButtonGroupList ChildDynamicButtonGroups
        {
            get
            {
                // First access creates the list and fetches its stored items; later reads return
                // the same list.
                if (this.childDynamicButtonGroups == null)
                {
                    this.childDynamicButtonGroups = new ButtonGroupList(this, DomainObjectBase.ChildListName.ChildButtonGroups);
                    this.childDynamicButtonGroups.Fetch();
                }
                return this.childDynamicButtonGroups;
            }
        }

        /// <summary>
        /// Loaded on first access like the button groups.
        /// </summary>
        internal LedList ChildDynamicLeds
        {
            get
            {
                if (this.childDynamicLeds == null)
                {
                    this.childDynamicLeds = new LedList(this, DomainObjectBase.ChildListName.ChildLeds);
                    this.childDynamicLeds.Fetch();
                }
                return this.childDynamicLeds;
            }
        }
        #endregion child objects

        /// <summary>
        /// Setting also renames the page, see SetPropertyInternal.
        /// </summary>
        public string KeypadText
        {
            get { return this.keypadText; }
            set { SetProperty(PropertyName.KeypadText.ToString(), value); }
        }

        internal KeypadButtonList ChildDynamicKeypadButtons
        {
            get
            {
                if (this.childDynamicKeypadButtons == null)
                {
                    this.childDynamicKeypadButtons = new KeypadButtonList(this, DomainObjectBase.ChildListName.ChildDynamicKeypadButtons);
                    this.childDynamicKeypadButtons.Fetch();
                }
                return this.childDynamicKeypadButtons;
            }
        }

        /// <summary>
        /// Represents the actual value of the page's index in the group in the database.
        /// 
        /// The page index is one greater than the sort order as this property could be accessed before the 
        /// sort order value is from the database.
        /// </summary>
        internal byte PageIndexInGroup
        {
            // Example: SortOrder 0 gives index 1 and SortOrder 4 gives 5. The byte cast keeps only
            // the low eight bits, so SortOrder 255 gives 0.
            get { return (byte)(this.SortOrder + 1); }
        }



        #region IDynamicComponent Implementation

        /// <summary>
        /// Gets the starting component number.
        /// </summary>     
        public ushort ComponentNumber
        {
            // Number handed out by DynamicComponentNumberManager, to which the constructor adds
            // this page and from which DeleteInternal removes it.
            get { return DynamicComponentNumberManager.GetComponentNumber(this); }
        }

        /// <summary>
        /// Gets the starting component number.
        /// </summary>     
        public ushort StartingComponentNumber
        {
            get
            {
                // Read from the template info of the nearest Device ancestor, which must be a
                // DynamicKeypad or the cast throws.
                return (ushort)((DynamicKeypad)this.GetAncestorObject(ObjectType.Device)).TouchscreenDeviceInfo.FirstTouchscreenKeypadUserInterfaceComponentNumber;
            }
        }

        /// <summary>
        /// Gets the maximum number of components.
        /// </summary>     
        public ushort MaximumNumberOfComponents
        {
            get
            {
                // Read the same way as StartingComponentNumber.
                return (ushort)(((DynamicKeypad)GetAncestorObject(ObjectType.Device)).TouchscreenDeviceInfo.MaxNumberOfTouchscreenKeypadUserInterfaces);
            }
        }
        #endregion

        #region Create methods

        /// <summary>
        /// Creates all descendants of this device.
        /// </summary>     
        protected virtual void CreateDescendants()
        {
            // Ids of existing buttons already retargeted in this pass, so two template buttons
            // mapped to the same source position take different existing buttons.
            List<uint> butttonId = new List<uint>();

            foreach (var touchscreenButtonGroupInfo in this.touchscreenKeypadInfo.TouchscreenButtonGroupInfoList)
            {
                // Each template button group yields one button group; its buttons then yield an
                // LED when HasLed is set and either a new button or a reused one.
                this.ChildDynamicButtonGroups.AddNewDynamicButtonGroup(touchscreenButtonGroupInfo.Value);
                foreach (var TouchscreenButtonInfo in touchscreenButtonGroupInfo.Value.TouchscreenButtonInfos)
                {

                    if (TouchscreenButtonInfo.Value.HasLed)
                    {
                        ChildDynamicLeds.AddNewDynamicLed(TouchscreenButtonInfo.Value.TouchLedInfo);
                    }

                    // Without a mapping, or when the mapping asks for it, a new button is made for
                    // this template position.
                    if (this.buttonMappingInfo == null || this.buttonMappingInfo.ShouldButtonBeCreated(TouchscreenButtonInfo.Value.PositionInTemplate))
                    {
                        ChildDynamicKeypadButtons.AddNewDynamicKeypadButton(TouchscreenButtonInfo.Value);
                    }
                    else
                    {
                        // Otherwise an existing button kept by DeleteDescendants is reused, and
                        // the mapping gives the old template position it comes from. Example: if
                        // new position 5 maps to source 3, the button still at position 3 and not
                        // yet in butttonId is found. Single throws if none or more than one such
                        // button is left.
                        int sourcePositionInTemplate = this.buttonMappingInfo.GetSourceComponentNumber((int)TouchscreenButtonInfo.Value.PositionInTemplate);
                        DynamicKeypadButton keypadButton = (DynamicKeypadButton)ChildDynamicKeypadButtons.Single(p => (p as DynamicKeypadButton).PositionInTemplate == sourcePositionInTemplate && !butttonId.Contains(p.Id));
                        // The reused button keeps its identity but takes the new template's button
                        // info; its id is recorded so it is not picked again.
                        keypadButton.ChangeTouchscreenButtonInfo(TouchscreenButtonInfo.Value);
                        butttonId.Add(keypadButton.Id);
                    }
                }

            }
        }

        #endregion Create methods

        #region Fetch methods

        /// <summary>
        /// Returns null for an id queued for deletion, the cached object when there is one, and
        /// otherwise a new object read from the database. The reader argument is never read; when
        /// the object is not cached, the row is always queried again by id.
        /// </summary>
        private static TouchscreenKeypadUserInterface FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.TouchscreenKeypadUserInterface, id))
                return null;

            TouchscreenKeypadUserInterface TouchscreenKeypadUserInterface = Cache.GetCache().Get(ObjectType.TouchscreenKeypadUserInterface, id) as TouchscreenKeypadUserInterface;
            if (TouchscreenKeypadUserInterface == null)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoredProcedureName.sel_TouchscreenKeypadUi))
                {
                    provider.Add(SqlObjectKeyWord.InpTouchscreenKeypadUiID, id);

                    reader = provider.ExecuteReader();

                    if (reader.Read() == true)
                    {
                        // The stored template info decides the concrete class: an audio page
                        // template gives the audio subtype, anything else the plain keypad page.
                        if (TouchscreenKeypadInfo.Fetch(reader.GetNotNullUInt32(BelridorDataKey.TouchscreenKeypadInfoId)).TouchscreenPageTemplateType == TouchscreenPageTemplateType.Audio)
                        {
                            TouchscreenKeypadUserInterface = new TouchscreenAudioKeypadUserInterface();
                        }
                        else
                        {
                            TouchscreenKeypadUserInterface = new TouchscreenKeypadUserInterface();
                        }
                        // This also adds the new object to the cache, so later fetches of the same
                        // id return it.
                        TouchscreenKeypadUserInterface.InitializeFromDatabase(reader);
                    }
                }
            }

            return ValidateAndReturn(TouchscreenKeypadUserInterface);
        }

        /// <summary>
        /// Only this path counts a new page on the device; objects loaded by FetchInternal leave
        /// the count untouched.
        /// </summary>
        internal static TouchscreenKeypadUserInterface Create(string name, TouchscreenFunctionGroup belridorParent, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            TouchscreenKeypadUserInterface touchscreenKeypadUserInterface = new TouchscreenKeypadUserInterface(name, belridorParent, touchscreenKeypadInfo);
            IncreasePageCount(touchscreenKeypadUserInterface);
            return touchscreenKeypadUserInterface;
        }

        protected static void IncreasePageCount(TouchscreenKeypadUserInterface tsKeypadUserInterface)
        {
            if (tsKeypadUserInterface != null)
            {
                // The keypad must have a TouchscreenDeviceUserInterface ancestor; the increment is
                // undone in DeleteInternal.
                TouchscreenDeviceUserInterface tsDevUi = tsKeypadUserInterface.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterface;
                tsDevUi.TotalKeypadUserInterfacePages++;
            }
        }

        /// <summary>
        /// This func is used to fetch object whose parents are project domain object base. parent is created new only if it doesn't exists in cache.
        /// </summary>
        /// <param name="reader">Database reader having list of all the objects.</param>
        /// <returns>Returns a new instance of Touchscreen Keypad Ui.</returns>
        internal static TouchscreenKeypadUserInterface CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader supplies only the id; FetchInternal then uses the cache or runs its own
            // query.
            return FetchInternal(GetTouchscreenKeypadUserInterfaceIdFromReader(reader), reader);
        }

        /// <summary>
        /// Gets TouchscreenKeypadUserInterface Object based on the id specified.
        /// </summary>
        /// <param name="id">ID of the TouchscreenKeypadUserInterface object to find. </param>
        /// <returns>TouchscreenKeypadUserInterface object with the specified ID.</returns>
        public static TouchscreenKeypadUserInterface Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// This func is used to get the TouchscreenKeypadUserInterfaceId from the data reader
        /// </summary>
        public static uint GetTouchscreenKeypadUserInterfaceIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32(SqlObjectKeyWord.TouchscreenKeypadUiID);
        }

        /// <summary>
        /// Cuts the name to its first 19 characters. Example: "Living Room Ceiling Lights" (26
        /// characters) becomes "Living Room Ceiling"; shorter names come back unchanged.
        /// </summary>
        private string GetEngravingTextForButton(string name)
        {
            string engravingText = name;

            if (name.Length > 19)
            {
                engravingText = name.Substring(0, 19);
            }

            return engravingText;
        }

        /// <summary>
        /// Fetches this object's data from the database.
        /// </summary>     
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            // Reloads this instance's fields from its stored row by id; if no row is found the
            // object is left unchanged.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoredProcedureName.sel_TouchscreenKeypadUi))
            {
                provider.Add(SqlObjectKeyWord.InpTouchscreenKeypadUiID, id);
                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read() == true)
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #endregion Fetch methods

        #region Initialize method

        /// <summary>
        /// Intialization from database method overriden from <see cref="ProjectDomainObjectBase"/>.
        /// </summary>     
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly rather than through SetProperty, with events
            // suppressed, so loading raises no property changes.
            this.SuppressEvent = true;

            this.id = GetTouchscreenKeypadUserInterfaceIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32(SqlObjectKeyWord.WhereUsedId);
            this.templateID = reader.GetUInt32(SqlObjectKeyWord.TemplateID);
            this.templateUsedID = reader.GetUInt32(SqlObjectKeyWord.TemplateUsedID);
            this.templateReferenceID = reader.GetUInt32(SqlObjectKeyWord.TemplateReferenceID);
            this.templateInstanceNumber = reader.GetUInt32(SqlObjectKeyWord.TemplateInstanceNumber);

            this.SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString(BelridorDataKey.Name);
            this.databaseRevision = reader.GetNotNullUInt16(BelridorDataKey.DatabaseRevision);
            this.sortOrder = reader.GetNotNullInt32(SqlObjectKeyWord.SortOrder);
            this.keypadText = reader.GetNotNullString(BelridorDataKey.KeypadText);
            this.touchscreenKeypadInfo = TouchscreenKeypadInfo.Fetch(reader.GetNotNullUInt32(BelridorDataKey.TouchscreenKeypadInfoId));

            // The parent function group is not loaded now; the lazy reference fetches it by id
            // through TouchscreenFunctionGroup.Fetch when first needed.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(SqlObjectKeyWord.ParentTouchscreenFuncGrpID), TouchscreenFunctionGroup.Fetch));

            // Marked as stored and unchanged before events return and the object goes into the
            // cache.
            MarkOld();
            this.SuppressEvent = false;
            // Cached only after initialization finishes, so a cache hit returns a fully loaded
            // page.
            Cache.GetCache().Add(this);
        }
        #endregion Initialize method

        #region Delete methods

        /// <summary>
        /// Deletes all descendants of this device.
        /// </summary>     
        protected override void DeleteDescendants()
        {
            // During a template change only the buttons the mapping marks for deletion go; the
            // rest stay for CreateDescendants to reuse. Without a mapping every button is deleted.
            if (this.buttonMappingInfo != null)
            {
                // Walks from the end so that, if a deletion removes an item from the list, the
                // indexes still to visit do not shift.
                for (int i = ChildDynamicKeypadButtons.Count - 1; i >= 0; i--)
                {
                    if (this.buttonMappingInfo.ShouldButtonBeDeleted((ChildDynamicKeypadButtons[i] as DynamicKeypadButton).PositionInTemplate))
                    {
                        ChildDynamicKeypadButtons[i].Delete(false);
                    }
                }
            }
            else
            {
                ChildDynamicKeypadButtons.DeleteAll();
            }
            // Button groups and LEDs are always deleted in full and rebuilt from the template.
            ChildDynamicButtonGroups.DeleteAll();
            ChildDynamicLeds.DeleteAll();
        }

        /// <summary>
        /// Deletion implementation from <see cref="DomainObjectBase"/> base class.
        /// </summary>     
        protected override void DeleteInternal()
        {
            // The device UI is looked up before the base deletion runs and its page count is
            // lowered after, matching the increment in Create.
            TouchscreenDeviceUserInterface tsDevUi = this.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterface;
            DynamicComponentNumberManager.RemoveComponent(this);
            base.DeleteInternal();
            tsDevUi.TotalKeypadUserInterfacePages -= 1;
        }
        /// <summary>
        /// This method is used to set property in the TouchscreenKeypadUserInterface domain class
        /// </summary>
        /// <param name="propertyName">name of the property. </param>
        /// <param name="propertyValue">value of the property.</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Registered business rules see the proposed value before anything changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case PropertyName.TouchscreenKeypadInfo:
                    object currentTouchscreenKeypadInfo = this.touchscreenKeypadInfo;
                    TouchscreenKeypadInfo touchscreenKeypadInfo = (TouchscreenKeypadInfo)propertyValue;

                    // Setting the same template info changes nothing; the old value is returned
                    // either way.
                    if (this.touchscreenKeypadInfo == touchscreenKeypadInfo)
                    {
                        return currentTouchscreenKeypadInfo;
                    }

                    // The mapping must be set before DeleteDescendants and kept through
                    // CreateDescendants, since both read it; the template field is switched
                    // between the two so deletion works on the old buttons and creation on the new
                    // template.
                    this.buttonMappingInfo = TouchscreenKeypadInfo.TouchScreenKeypadAppearanceTypeInfo.GetButtonMappingInfo(touchscreenKeypadInfo);
                    DeleteDescendants();

                    this.touchscreenKeypadInfo = touchscreenKeypadInfo;

                    CreateDescendants();

                    // Cleared so later calls to CreateDescendants or DeleteDescendants build and
                    // delete everything again.
                    this.buttonMappingInfo = null;

                    RaisePropertyChangeAndMarkDirty(PropertyName.TouchscreenKeypadInfo);
                    return currentTouchscreenKeypadInfo;

                case PropertyName.KeypadText:
                    object currentKeypadText = this.keypadText;
                    string newKeypadText = (string)propertyValue;

                    if (this.keypadText == newKeypadText)
                    {
                        return currentKeypadText;
                    }

                    this.keypadText = newKeypadText;
                    // Name follows the keypad text, so the two stay equal after each change made
                    // here.
                    this.Name = newKeypadText;

                    RaisePropertyChangeAndMarkDirty(PropertyName.KeypadText);
                    return currentKeypadText;

                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }
        #endregion Delete methods

        #region Diagnostics

        /// <summary>
        /// Read-only views over the lazily loaded child lists; reading any of them triggers the
        /// first fetch of that list.
        /// </summary>
        public ReadOnlyCollection<KeypadButton> GetChildDynamicKeypadButtons()
        {
            return this.ChildDynamicKeypadButtons.GetContents();
        }

        public BelridorObservableReadOnlyCollection<KeypadButton> ObservableDynamicKeypadButtons
        {
            get
            {
                return this.ChildDynamicKeypadButtons.GetObservableContents();
            }
        }

        public ReadOnlyCollection<ButtonGroup> GetChildDynamicButtonGroups()
        {
            return this.ChildDynamicButtonGroups.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ButtonGroup> ObservableDynamicButtonGroups
        {
            get
            {
                return this.ChildDynamicButtonGroups.GetObservableContents();
            }
        }

        public ReadOnlyCollection<Led> GetChildDynamicLeds()
        {
            return this.ChildDynamicLeds.GetContents();
        }

        public BelridorObservableReadOnlyCollection<Led> ObservableDynamicLeds
        {
            get
            {
                return this.ChildDynamicLeds.GetObservableContents();
            }
        }
        #endregion

        internal override void WriteProperties(IWriter writer)
        {
            // For a deleted page only the id is written. Otherwise SetTemplateIDBasedOnParent runs
            // before the template id is written, so the stored value reflects the current parent.
            writer.Write(SqlObjectKeyWord.Id, this.Id);

            if (IsDeleted) return;
            writer.Write(SqlObjectKeyWord.WhereUsedId, this.GetWhereUsedId());
            SetTemplateIDBasedOnParent();
            writer.Write(SqlObjectKeyWord.TemplateID, this.TemplateID);
            writer.Write(SqlObjectKeyWord.TemplateUsedID, this.TemplateUsedID);
            writer.Write(SqlObjectKeyWord.TemplateReferenceID, this.TemplateReferenceID);
            writer.Write(SqlObjectKeyWord.TemplateInstanceNumber, this.TemplateInstanceNumber);
            writer.Write(SqlObjectKeyWord.ObjectType, ((ushort)ObjectType));
            writer.Write(SqlObjectKeyWord.ParentTouchscreenFunctionGroupID, this.BelridorParent.Id);
            writer.Write(SqlObjectKeyWord.ParentType, ((ushort)this.BelridorParent.ObjectType));
            writer.Write(SqlObjectKeyWord.DesignRevision, ((ushort)1));
            writer.Write(SqlObjectKeyWord.DatabaseRevision, this.DatabaseRevision);
            writer.Write(SqlObjectKeyWord.SortOrder, this.SortOrder);
            writer.Write(SqlObjectKeyWord.TouchscreenKeypadInfoId, TouchscreenKeypadInfo.Id);
            // The same component number is written for the processor and for the communications
            // master, which is the nearest Device ancestor.
            writer.Write(SqlObjectKeyWord.ComponentNumberForProcessor, this.ComponentNumber);
            writer.Write(SqlObjectKeyWord.ComponentNumberInCommunicationsMaster, this.ComponentNumber);

            ControlStationDevice parentDevice = (ControlStationDevice)GetAncestorObject(ObjectType.Device);
            writer.Write(SqlObjectKeyWord.CommunicationsMasterDeviceID, parentDevice.Id);
            writer.Write(SqlObjectKeyWord.TouchscreenKeypadInfoId_Processor, TouchscreenKeypadInfo.Id);
            writer.Write(SqlObjectKeyWord.Name, this.Name);
            // One more than SortOrder; see PageIndexInGroup.
            writer.Write(SqlObjectKeyWord.PageIndexInGroup, (byte)PageIndexInGroup);
            writer.Write(SqlObjectKeyWord.PageTemplateId, (ushort)this.TouchscreenKeypadInfo.TouchscreenPageTemplateType);
            writer.Write(SqlObjectKeyWord.KeypadImage, KeypadImageValue);
            writer.Write(SqlObjectKeyWord.KeypadText, this.keypadText);
        }

        /// <summary>
        /// Walks every row of every result set, caching each page; a null reader throws.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.System_InvalidArgument_ExceptionMessage, "reader");

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        internal void CopyFromPhysicalKeypad(ControlStationDevice physicalKeypad)
        {
            ControlStationDevice controlStationDevice = (ControlStationDevice)GetAncestorObject(ObjectType.Device);
            // Settings go from the physical keypad's buttons to this page's buttons. With a
            // mapping, each physical button's component number is mapped to a template position
            // and copied to the first page button at that position; buttons with no match are
            // skipped.
            ButtonMappingInfo buttonMappingInfo = physicalKeypad.ModelInfo.FetchButtonMappingInfoForDynamicKeypad(this.touchscreenKeypadInfo);

            if (buttonMappingInfo != null)
            {
                foreach (KeypadButton keypadButton in physicalKeypad.ChildButtons)
                {
                    foreach (KeypadButton dynamicKeypadButton in ChildDynamicKeypadButtons)
                    {
                        if (buttonMappingInfo.GetTargetComponentNumber((int)keypadButton.ComponentNumber) == ((DynamicKeypadButton)dynamicKeypadButton).PositionInTemplate)
                        {
                            keypadButton.CopySingleChildProperty(dynamicKeypadButton);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Without a mapping, buttons are paired by index up to the shorter list. Example:
                // 6 page buttons and 10 physical buttons copy pairs 0 to 5. IR buttons on the
                // physical keypad are skipped.
                int count = this.ObservableDynamicKeypadButtons.Count < physicalKeypad.ChildButtons.Count ? this.ObservableDynamicKeypadButtons.Count : physicalKeypad.ChildButtons.Count;
                for (int i = 0; i < count; i++)
                {
                    if (!physicalKeypad.ChildButtons[i].IsIRButton.Value)
                    {
                        physicalKeypad.ChildButtons[i].CopySingleChildProperty(this.ObservableDynamicKeypadButtons[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Clone functionality from <see cref="DomainObjectBase"/> base class.
        /// </summary>
        /// <param name="parent">The parent object calling clone.</param>
        /// <returns>A clone implementation of <see cref="TouchscreenKeypadUserInterface"/> domain class 
        /// that is added to the parent.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Two cases: under a function group a new page is created, and onto an existing page
            // settings are pasted. Any other parent gives null.
            TouchscreenKeypadUserInterface touchscreenKeypadUiClone = null;
            string nextAvailableControlStationName = string.Empty;

            if (parent is TouchscreenFunctionGroup)
            {
                TouchscreenFunctionGroup TouchscreenFunctionGroupClone = (TouchscreenFunctionGroup)parent;
                // The clone gets the next free page name in the group and the same template info,
                // and the pair is recorded in the clipboard cache.
                nextAvailableControlStationName = TouchscreenFunctionGroupClone.GetNextAvailableNameInList(ObjectType.TouchscreenKeypadUserInterface, this.Name);
                touchscreenKeypadUiClone = TouchscreenFunctionGroupClone.AddNewTouchscreenKeypadUserInterface(nextAvailableControlStationName, TouchscreenKeypadInfo);
                ClipboardContext.Instance.Cache.Add(this, touchscreenKeypadUiClone);

                // Under an advanced area controller group the new page keeps the children and
                // keypad text it was created with; other groups copy this page's settings onto it.
                if (TouchscreenFunctionGroupClone.FunctionGroupType != TouchscreenFunctionGroupType.AdvancedAreaController)
                {
                    this.CopySingleChildPropertyInternal(touchscreenKeypadUiClone);
                }
            }
            else if (parent is TouchscreenKeypadUserInterface)
            {
                touchscreenKeypadUiClone = (TouchscreenKeypadUserInterface)parent;
                // Goes through the property setter, so the target's children are rebuilt when its
                // template differs from this page's.
                touchscreenKeypadUiClone.TouchscreenKeypadInfo = this.TouchscreenKeypadInfo;

                ButtonMappingInfo buttonMappingInfo = TouchscreenKeypadInfo.TouchScreenKeypadAppearanceTypeInfo.GetButtonMappingInfo(touchscreenKeypadUiClone.TouchscreenKeypadInfo);
                // With a mapping, each source button is copied to the first target button whose
                // position matches its mapped position; without one, buttons are copied list to
                // list.
                if (buttonMappingInfo != null)
                {
                    foreach (DynamicKeypadButton dynamicKeypadButton in this.ChildDynamicKeypadButtons)
                    {
                        foreach (DynamicKeypadButton dynamicKeypadButtonClone in touchscreenKeypadUiClone.ChildDynamicKeypadButtons)
                        {
                            if (buttonMappingInfo.GetTargetComponentNumber((int)dynamicKeypadButton.PositionInTemplate) == (int)dynamicKeypadButtonClone.PositionInTemplate)
                            {
                                dynamicKeypadButton.CopySingleChildProperty(dynamicKeypadButtonClone);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    this.ChildDynamicKeypadButtons.CopyChildrenProperties(touchscreenKeypadUiClone.GetChildDynamicKeypadButtons());
                }
            }

            return touchscreenKeypadUiClone;
        }

        /// <summary>
        /// Cloning associated objects.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Only the button list's associations are cloned here.
            this.ChildDynamicKeypadButtons.CloneAssociations();
        }

        /// <summary>
        /// Copies a single child properties from a source to target object.
        /// </summary>
        /// <param name="target">Target to which we want to copy source children properties.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Children are matched by index in step, so the target must have at least as many
            // buttons, groups and LEDs as this page.
            TouchscreenKeypadUserInterface touchscreenKeypadUiTarget = (TouchscreenKeypadUserInterface)target;
            touchscreenKeypadUiTarget.KeypadText = this.KeypadText;

            // Each source child is paired with the target child at the same index in the clipboard
            // cache before any properties are copied.
            for (int i = 0; i < ChildDynamicKeypadButtons.Count; i++)
            {
                ClipboardContext.Instance.Cache.Add(ChildDynamicKeypadButtons[i], touchscreenKeypadUiTarget.ChildDynamicKeypadButtons[i]);
            }

            for (int i = 0; i < ChildDynamicButtonGroups.Count; i++)
            {
                ClipboardContext.Instance.Cache.Add(ChildDynamicButtonGroups[i], touchscreenKeypadUiTarget.ChildDynamicButtonGroups[i]);
            }

            for (int i = 0; i < ChildDynamicLeds.Count; i++)
            {
                ClipboardContext.Instance.Cache.Add(ChildDynamicLeds[i], touchscreenKeypadUiTarget.ChildDynamicLeds[i]);
            }

            this.ChildDynamicKeypadButtons.CopyChildrenProperties(touchscreenKeypadUiTarget.GetChildDynamicKeypadButtons());
            this.ChildDynamicButtonGroups.CopyChildrenProperties(touchscreenKeypadUiTarget.GetChildDynamicButtonGroups());
            this.ChildDynamicLeds.CopyChildrenProperties(touchscreenKeypadUiTarget.GetChildDynamicLeds());
        }

        /// <summary>
        /// Determine if the cloned properties of the current domain object are the same.
        /// </summary>     
        /// <param name="cloneDomainObject">The domain object with which to compare cloned properties.</param>
        /// <returns>True if the cloned properties match, else false.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // A page counts as a clone only when its buttons, button groups and LEDs all match and
            // its keypad text is equal.
            TouchscreenKeypadUserInterface touchscreenKeypadUi = (TouchscreenKeypadUserInterface)cloneDomainObject;

            if (this.ChildDynamicKeypadButtons.IsCloneOf(touchscreenKeypadUi.ChildDynamicKeypadButtons) == false
                    || this.ChildDynamicButtonGroups.IsCloneOf(touchscreenKeypadUi.ChildDynamicButtonGroups) == false
                    || this.ChildDynamicLeds.IsCloneOf(touchscreenKeypadUi.ChildDynamicLeds) == false
                    || this.KeypadText != touchscreenKeypadUi.KeypadText)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// This method loads a child list.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Puts an already loaded child into the matching list by type; any other type throws.
            switch (child.ObjectType)
            {
                case ObjectType.Button:
                    this.ChildDynamicKeypadButtons.LoadItem((DynamicKeypadButton)child);
                    break;
                case ObjectType.ButtonGroup:
                    ChildDynamicButtonGroups.LoadItem((ButtonGroup)child);
                    break;
                case ObjectType.TouchLed:
                    ChildDynamicLeds.LoadItem((Led)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Invalid_Argument, typeof(Domain).ToString());

            }
        }
    }
}
