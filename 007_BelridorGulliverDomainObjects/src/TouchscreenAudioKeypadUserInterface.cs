/*
 * Models a touchscreen audio page whose children (dynamic keypad buttons, labels and their LEDs)
 * are placed by a template position number that encodes both a row and a layout. Positions 1 to 7
 * hold single items, 8 to 21 pairs and 22 to 42 triples, one row per block. GetRowIndex maps a
 * position back to its row, and GetFirstPositionInTemplate maps a row and layout forward to a
 * position. After children are created or read from the database, they are grouped by row to
 * rebuild selectedRowConfigurations, a seven-entry list indexed by zero-based row that every later
 * method reads. ChangeSelectedRowConfiguration deletes the old layout's children before it records
 * the new layout and adds new children with their defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using I18N = Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Keeps per-row layout state on top of the base keypad page and owns a separate list of label
    /// children alongside the base class's buttons and LEDs.
    /// </summary>
    public class TouchscreenAudioKeypadUserInterface : TouchscreenKeypadUserInterface
    {
        #region private variables

        /// <summary>
        /// Filled lazily by the ChildTouchscreenLabelUserInterfaces property, so read it only
        /// through that property.
        /// </summary>
        private TouchscreenLabelUserInterfaceList childTouchscreenLabelUserInterfaces;
        /// <summary>
        /// One entry per row, indexed from 0 for row 1. It stays null until CreateDescendants or
        /// InitializeFromDatabase has run, and every row method and SelectedRowConfigurations
        /// depend on it.
        /// </summary>
        private List<TouchscreenAudioKeypadRowConfigurationType> selectedRowConfigurations;
        /// <summary>
        /// Matches the seven rows covered by GetRowIndex and by the position blocks 1 to 7, 8 to 21
        /// and 22 to 42.
        /// </summary>
        private const int MaxAvailableRows = 7;
        /// <summary>
        /// Both values fall in the single-item block, so they are the one-label slots of row 2 and
        /// row 6 (for example 2 = ROW_OFFSET_WITH_ONE_ITEM + zero-based row 1).
        /// </summary>
        private const uint ROWTWO1L_POSITIONINTEMPLATE = 2;
        private const uint ROWTWO6L_POSITIONINTEMPLATE = 6;
        /// <summary>
        /// The first template position of each layout's block. A row's first slot is this offset
        /// plus the zero-based row times the item count, so row index 2 with three items starts at
        /// 22 + 6 = 28.
        /// </summary>
        private const uint ROW_OFFSET_WITH_ONE_ITEM = 1;
        private const uint ROW_OFFSET_WITH_TWO_ITEM = 8;
        private const uint ROW_OFFSET_WITH_THREE_ITEM = 22;
        private const uint ROW_CONFIGURATION_ONE_ITEM = 1;
        private const uint ROW_CONFIGURATION_TWO_ITEM = 2;
        private const uint ROW_CONFIGURATION_THREE_ITEM = 3;
        /// <summary>
        /// CreateLabelDescendants indexes defaultLabelPositionInTemplateCollection with this count,
        /// so it must not exceed that list's length, which is 2.
        /// </summary>
        public const int DEFAULT_TOUCH_LABEL_COUNT = 2;
        /// <summary>
        /// Filled only in CreateDescendants, just before the labels are created from it.
        /// </summary>
        private List<uint> defaultLabelPositionInTemplateCollection;

        #endregion

        static TouchscreenAudioKeypadUserInterface()
        {
            // Registers a TouchDisplayNameMaxLength entry for this type's KeypadText under the
            // keypad display text key. This runs once, before the type is first used.
            TouchDisplayNameMaxLength.Create(typeof(TouchscreenAudioKeypadUserInterface), "KeypadText", (I18NStringKey)I18NStringKey.KEYPAD_DISPLAY_TEXT);
        }

        internal TouchscreenAudioKeypadUserInterface()
        {
        }

        internal TouchscreenAudioKeypadUserInterface(String name, TouchscreenFunctionGroup belridorParent, TouchscreenKeypadInfo keypadInfo)
            : base(name, belridorParent, keypadInfo)
        {
        }

        /// <summary>
        /// On first access it creates the list and calls Fetch to load it, and later accesses
        /// return the same instance.
        /// </summary>
        private TouchscreenLabelUserInterfaceList ChildTouchscreenLabelUserInterfaces
        {
            get
            {
                if (this.childTouchscreenLabelUserInterfaces is null)
                {
                    this.childTouchscreenLabelUserInterfaces = new TouchscreenLabelUserInterfaceList(this, "ChildTouchscreenLabelUserInterfaces");
                    this.childTouchscreenLabelUserInterfaces.Fetch();
                }
                return this.childTouchscreenLabelUserInterfaces;
            }
        }


        /// <summary>
        /// Builds a new collection on every read, so callers should not compare instances.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<TouchscreenAudioKeypadRowConfigurationType> AvailableRowConfigurations
        {
            get { return this.GetTouchscreenAudioKeypadRowConfigurationCollection(); }
        }


        /// <summary>
        /// Throws if read before the row configurations have been loaded, because AsReadOnly is
        /// called on the field directly.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<TouchscreenAudioKeypadRowConfigurationType> SelectedRowConfigurations
        {
            get { return this.selectedRowConfigurations.AsReadOnly(); }
        }


        public System.Collections.ObjectModel.ReadOnlyCollection<TouchscreenLabelUserInterface> GetChildTouchscreenLabelUserInterfaces()
        {
            return this.ChildTouchscreenLabelUserInterfaces.GetContents();
        }


        public BelridorObservableReadOnlyCollection<TouchscreenLabelUserInterface> ObservableTouchscreenLabelUserInterfaces
        {
            get { return this.ChildTouchscreenLabelUserInterfaces.GetObservableContents(); }
        }

        /// <summary>
        /// Used for a newly created page. The base children must exist before
        /// LoadSelectedRowConfigurations(true) groups them. The default labels are added first, so
        /// rows 2 and 6 come out as OneLabel and receive default text together with any button
        /// defaults.
        /// </summary>
        protected override void CreateDescendants()
        {
            base.CreateDescendants();
            this.defaultLabelPositionInTemplateCollection = new List<uint>();
            this.defaultLabelPositionInTemplateCollection.Add(ROWTWO1L_POSITIONINTEMPLATE);
            this.defaultLabelPositionInTemplateCollection.Add(ROWTWO6L_POSITIONINTEMPLATE);
            this.CreateLabelDescendants();
            this.LoadSelectedRowConfigurations(true);
        }

        /// <summary>
        /// Labels are deleted here because they live in this class's own list, which the base
        /// deletion does not touch.
        /// </summary>
        protected override void DeleteDescendants()
        {
            base.DeleteDescendants();
            this.ChildTouchscreenLabelUserInterfaces.DeleteAll();
        }

        /// <summary>
        /// Rebuilds the row layouts from the stored children with isDefaultSettings false, so saved
        /// text, icons and LEDs are left as loaded.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.LoadSelectedRowConfigurations(false);
        }

        /// <summary>
        /// Creation goes through this factory so that each new page is counted through
        /// IncreasePageCount.
        /// </summary>
        internal static TouchscreenAudioKeypadUserInterface Create(String name, TouchscreenFunctionGroup belridorParent, TouchscreenKeypadInfo touchscreenKeypadInfo)
        {
            TouchscreenAudioKeypadUserInterface returnValue = new TouchscreenAudioKeypadUserInterface(name, belridorParent, touchscreenKeypadInfo);
            TouchscreenKeypadUserInterface.IncreasePageCount(returnValue);
            return returnValue;
        }

        /// <summary>
        /// The new LED is taken as the last entry of ChildDynamicLeds, so this relies on the
        /// command appending exactly one LED. The cast throws InvalidCastException for a button
        /// that is not a DynamicKeypadButton.
        /// </summary>
        public DynamicLed AddNewDynamicLed(KeypadButton keypadButton)
        {
            DynamicKeypadButton dynamicKeypadButton = (DynamicKeypadButton)keypadButton;
            // The command's return value is cast only to check its type and is then discarded.
            // Execute performs the addition.
            _ = (TouchscreenAudioKeypadUserInterface)((ICommand)new AddNewDynamicLedForAudioCommand(this, dynamicKeypadButton)).Execute();
            DynamicLed newDyamicLed = (DynamicLed)ChildDynamicLeds[ChildDynamicLeds.Count - 1];
            dynamicKeypadButton.CorrespondingLed = newDyamicLed;
            return newDyamicLed;
        }

        /// <summary>
        /// Adds the LED directly to ChildDynamicLeds without a command. It does not set
        /// CorrespondingLed on the button.
        /// </summary>
        internal DynamicLed AddNewDynamicLedInternal(DynamicKeypadButton dynamicKeypadButton)
        {
            return ChildDynamicLeds.AddNewDynamicLed(dynamicKeypadButton);
        }

        /// <summary>
        /// The LED is removed through the button, so the button's CorrespondingLed link is handled
        /// there.
        /// </summary>
        public void DeleteDynamicLed(KeypadButton keypadButton)
        {
            DynamicKeypadButton button = (DynamicKeypadButton)keypadButton;
            button.DeleteCorrespondingLed();
        }

        /// <summary>
        /// Creates one label for each default position: with the two values, labels go to positions
        /// 2 and 6.
        /// </summary>
        private void CreateLabelDescendants()
        {
            for (int i = 0; i < DEFAULT_TOUCH_LABEL_COUNT; i++)
            {
                this.ChildTouchscreenLabelUserInterfaces.AddNew(this.defaultLabelPositionInTemplateCollection[i]);
            }
        }

        #region row configuration methods

        /// <summary>
        /// Lists every value of the enum, None included, in ascending value order.
        /// </summary>
        private ReadOnlyCollection<TouchscreenAudioKeypadRowConfigurationType> GetTouchscreenAudioKeypadRowConfigurationCollection()
        {
            List<TouchscreenAudioKeypadRowConfigurationType> availableCollection = new List<TouchscreenAudioKeypadRowConfigurationType>();
            foreach (TouchscreenAudioKeypadRowConfigurationType type in Enum.GetValues(typeof(TouchscreenAudioKeypadRowConfigurationType)))
            {
                availableCollection.Add(type);
            }
            return new ReadOnlyCollection<TouchscreenAudioKeypadRowConfigurationType>(availableCollection);
        }

        /// <summary>
        /// Rows are keyed 1 to 7 so that the keys match GetRowIndex results. A row with no children
        /// stays as an empty list and later becomes None.
        /// </summary>
        private void LoadSelectedRowConfigurations(bool isDefaultSettings)
        {
            // Pre-creating all seven keys is what keeps FillChildRowsAccordingToPositionInTemplate
            // from throwing on rowCollection[rowIndex].
            Dictionary<int, List<ProjectDomainObjectBase>> rowCollection = new Dictionary<int, List<ProjectDomainObjectBase>>();
            for (int i = 1; i <= MaxAvailableRows; i++)
            {
                rowCollection.Add(i, new List<ProjectDomainObjectBase>());
            }
            this.FillChildRowsAccordingToPositionInTemplate(rowCollection);
            this.LoadAllRowConfigurations(rowCollection, isDefaultSettings);
        }

        /// <summary>
        /// Buttons are added before labels, so a row's list starts with its buttons. Children at
        /// positions that GetRowIndex does not know (result 0) are skipped.
        /// </summary>
        private void FillChildRowsAccordingToPositionInTemplate(Dictionary<int, List<ProjectDomainObjectBase>> rowCollection)
        {
            int rowIndex = 0;
            foreach (DynamicKeypadButton button in this.ObservableDynamicKeypadButtons)
            {
                rowIndex = GetRowIndex(button.PositionInTemplate);
                if (rowIndex > 0)
                {
                    rowCollection[rowIndex].Add(button);
                }
            }
            foreach (TouchscreenLabelUserInterface label in this.ChildTouchscreenLabelUserInterfaces)
            {
                rowIndex = GetRowIndex(label.PositionInTemplate);
                if (rowIndex > 0)
                {
                    rowCollection[rowIndex].Add(label);
                }
            }
        }

        /// <summary>
        /// Returns the one-based row for a template position and 0 for any position outside 1 to
        /// 42. Each row collects its single slot, its two pair slots and its three triple slots;
        /// for example 10 and 11 are 8 + 2·1 and its successor, and 25 to 27 are 22 + 3·1 onward,
        /// all row 2.
        /// </summary>
        private static int GetRowIndex(uint positionInTemplate)
        {
            int rowIndex = 0;
            switch (positionInTemplate)
            {
                case 1:
                case 8:
                case 9:
                case 22:
                case 23:
                case 24:
                    rowIndex = 1;
                    break;
                case 2:
                case 10:
                case 11:
                case 25:
                case 26:
                case 27:
                    rowIndex = 2;
                    break;
                case 3:
                case 12:
                case 13:
                case 28:
                case 29:
                case 30:
                    rowIndex = 3;
                    break;
                case 4:
                case 14:
                case 15:
                case 31:
                case 32:
                case 33:
                    rowIndex = 4;
                    break;
                case 5:
                case 16:
                case 17:
                case 34:
                case 35:
                case 36:
                    rowIndex = 5;
                    break;
                case 6:
                case 18:
                case 19:
                case 37:
                case 38:
                case 39:
                    rowIndex = 6;
                    break;
                case 7:
                case 20:
                case 21:
                case 40:
                case 41:
                case 42:
                    rowIndex = 7;
                    break;
            }
            return rowIndex;
        }

        /// <summary>
        /// The resulting list is indexed by zero-based row, so it relies on Values coming back in
        /// the order rows 1 to 7 were added. The field is replaced only after all seven rows have
        /// been evaluated.
        /// </summary>
        private void LoadAllRowConfigurations(Dictionary<int, List<ProjectDomainObjectBase>> rowCollection, bool isDefaultSettings)
        {
            List<TouchscreenAudioKeypadRowConfigurationType> newSelectedRowConfigurations = new List<TouchscreenAudioKeypadRowConfigurationType>();
            foreach (List<ProjectDomainObjectBase> tempDoBase in rowCollection.Values)
            {
                newSelectedRowConfigurations.Add(this.GetRowConfigurationType(tempDoBase, isDefaultSettings));
            }
            this.selectedRowConfigurations = newSelectedRowConfigurations;
        }

        /// <summary>
        /// The layout is chosen from the child count and from the type of the first child only. An
        /// empty row, or a row with more than three children, stays None. When isDefaultSettings is
        /// true, each child also gets its default text, icon and LED in list order.
        /// </summary>
        private TouchscreenAudioKeypadRowConfigurationType GetRowConfigurationType(List<ProjectDomainObjectBase> collection, bool isDefaultSettings)
        {
            TouchscreenAudioKeypadRowConfigurationType type = TouchscreenAudioKeypadRowConfigurationType.None;
            if (collection.Count != 0)
            {
                bool isButton = false;
                // Because buttons are grouped ahead of labels, the row counts as a button row
                // whenever it holds any button.
                if (collection[0] is DynamicKeypadButton)
                {
                    isButton = true;
                }
                switch (collection.Count)
                {
                    case 1:
                        if (isButton)
                        {
                            type = TouchscreenAudioKeypadRowConfigurationType.OneButton;
                            if (isDefaultSettings)
                            {
                                // With a count of 1, this loop runs exactly once and only adds the
                                // button's LED.
                                foreach (DynamicKeypadButton button in collection)
                                {
                                    this.SetDefaultSettingsForOneButton(button);
                                }
                            }
                        }
                        else
                        {
                            type = TouchscreenAudioKeypadRowConfigurationType.OneLabel;
                            if (isDefaultSettings)
                            {
                                foreach (TouchscreenLabelUserInterface label in collection)
                                {
                                    // The OneLabel text ignores the index, so 0 is passed.
                                    label.LabelText = GetDefaultEngraving(type, 0);
                                }
                            }
                        }
                        break;
                    case 2:
                        if (isButton)
                        {
                            type = TouchscreenAudioKeypadRowConfigurationType.TwoButton;
                            if (isDefaultSettings)
                            {
                                // The list position is used as the item index for the defaults, so
                                // both TwoButton items get the same text, and the icon becomes '{'
                                // for item 0 and '}' for item 1.
                                for (int index= 0; index < collection.Count; index++)
                                {
                                    DynamicKeypadButton button = collection[index] as DynamicKeypadButton;
                                    SetDefaultSettingsForButton(index, button, type);
                                }
                            }
                        }
                        else
                        {
                            type = TouchscreenAudioKeypadRowConfigurationType.TwoLabel;
                            if (isDefaultSettings)
                            {
                                for (int index = 0; index < collection.Count; index++)
                                {
                                    TouchscreenLabelUserInterface label = collection[index] as TouchscreenLabelUserInterface;
                                    label.LabelText = GetDefaultEngraving(type, index);
                                }
                            }
                        }
                        break;
                    case 3:
                        if (isButton)
                        {
                            type = TouchscreenAudioKeypadRowConfigurationType.ThreeButton;
                            if (isDefaultSettings)
                            {
                                // SetDefaultSettingsForThreeButton also creates an LED for item 2
                                // in this path.
                                for (int index = 0;index < collection.Count; index++)
                                {
                                    DynamicKeypadButton button = collection[index] as DynamicKeypadButton;
                                    this.SetDefaultSettingsForThreeButton(index, button);
                                }
                            }
                        }
                        else
                        {
                            type = TouchscreenAudioKeypadRowConfigurationType.ThreeLabel;
                            if (isDefaultSettings)
                            {
                                for (int index = 0; index < collection.Count; index++)
                                {
                                    TouchscreenLabelUserInterface label = collection[index] as TouchscreenLabelUserInterface;
                                    label.LabelText = GetDefaultEngraving(type, index);
                                }
                            }
                        }
                        break;
                }
            }
            return type;
        }

        /// <summary>
        /// rowIndex is zero-based (0 for row 1). The order is required: deletion reads the old
        /// layout from the list, and addition reads the new one. For example, setting row index 1
        /// from OneLabel to ThreeButton deletes the label at 2 and then adds buttons at 25, 26 and
        /// 27.
        /// </summary>
        public void ChangeSelectedRowConfiguration(uint rowIndex, TouchscreenAudioKeypadRowConfigurationType type)
        {
            this.DeleteChildsForPreviosRowConfiguration(rowIndex);
            this.selectedRowConfigurations[(int)rowIndex] = type;
            this.AddChildsForNewRowCOnfiguration(rowIndex);
        }

        /// <summary>
        /// For a None layout the position list is empty, so nothing is deleted.
        /// </summary>
        private void DeleteChildsForPreviosRowConfiguration(uint rowIndex)
        {
            TouchscreenAudioKeypadRowConfigurationType childType = this.selectedRowConfigurations[(int)rowIndex];
            IList<uint> positionListInTemplate = this.GetPositionInTemplateForRow(rowIndex, childType);

            // Iterates over a copy so that deleting buttons cannot disturb the enumeration. The
            // foreach cast throws if a child button is not a DynamicKeypadButton.
            foreach (DynamicKeypadButton button in new List<KeypadButton>(this.ChildDynamicKeypadButtons))
            {
                if (positionListInTemplate.Contains(button.PositionInTemplate))
                {
                    // The button's LED is removed before the button itself, so the LED is not left
                    // behind.
                    button.DeleteCorrespondingLed();
                    button.Delete(false);
                }
            }
            foreach (TouchscreenLabelUserInterface label in new List<TouchscreenLabelUserInterface>(this.ChildTouchscreenLabelUserInterfaces))
            {
                if (positionListInTemplate.Contains(label.PositionInTemplate))
                {
                    label.Delete(false);
                }
            }
        }

        /// <summary>
        /// Children are created in ascending position order, and each one's index within the row
        /// selects its default text and icon. For a None layout the list is empty and nothing is
        /// added, even though IsButtonType reports true.
        /// </summary>
        private void AddChildsForNewRowCOnfiguration(uint rowIndex)
        {
            TouchscreenAudioKeypadRowConfigurationType childType = this.selectedRowConfigurations[(int)rowIndex];
            IList<uint> positionListInTemplate = this.GetPositionInTemplateForRow(rowIndex, childType);
            bool isButtonType = this.IsButtonType(childType);
            for (int index = 0; index < positionListInTemplate.Count; index++)
            {
                uint tempPosition = positionListInTemplate[index];
                if (isButtonType)
                {
                    DynamicKeypadButton button = this.ChildDynamicKeypadButtons.AddNewDynamicKeypadButton(tempPosition);
                    this.SetDefaultEngravingAndIcon(index, childType, button);
                }
                else
                {
                    TouchscreenLabelUserInterface label = this.ChildTouchscreenLabelUserInterfaces.AddNew(tempPosition);
                    this.SetDefaultEngravingAndIcon(index, childType, label);
                }
            }
        }

        /// <summary>
        /// Does nothing for a null child or for None. The cast must match the layout, so a label
        /// passed with a button layout throws.
        /// </summary>
        private void SetDefaultEngravingAndIcon(int index, TouchscreenAudioKeypadRowConfigurationType type, ProjectDomainObjectBase newChild)
        {
            if (newChild == null) return;

            switch (type)
            {
                case TouchscreenAudioKeypadRowConfigurationType.OneButton:
                    this.SetDefaultSettingsForOneButton((DynamicKeypadButton)newChild);
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.TwoButton:
                    SetDefaultSettingsForButton(index, (DynamicKeypadButton)newChild, type);
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.ThreeButton:
                    this.SetDefaultSettingsForThreeButton(index, (DynamicKeypadButton)newChild);
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.OneLabel:
                case TouchscreenAudioKeypadRowConfigurationType.TwoLabel:
                case TouchscreenAudioKeypadRowConfigurationType.ThreeLabel:
                    ((TouchscreenLabelUserInterface)newChild).LabelText = GetDefaultEngraving(type, index);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The object must be a DynamicKeypadButton or a TouchscreenLabelUserInterface at a
        /// position from 1 to 42. The row layout is read from selectedRowConfigurations, and the
        /// item index is the position minus the row's first slot.
        /// </summary>
        public void ResetEngravingAndIcon(DomainObjectBase button)
        {
            DynamicKeypadButton tempButton = button as DynamicKeypadButton;
            TouchscreenLabelUserInterface tempLabel = button as TouchscreenLabelUserInterface;
            uint position = 0;
            if (tempButton != null)
            {
                position = tempButton.PositionInTemplate;
            }
            else
            {
                position = tempLabel.PositionInTemplate;
            }
            // GetRowIndex is one-based, and the configuration list is zero-based.
            int rowNo = GetRowIndex(position) - 1;
            TouchscreenAudioKeypadRowConfigurationType type = selectedRowConfigurations[rowNo];
            // A OneButton row restores its engraving through the button itself and does not go
            // through the index-based defaults.
            if (type == TouchscreenAudioKeypadRowConfigurationType.OneButton)
            {
                tempButton.ResetEngraving();
                return;
            }
            // For position 26 in a ThreeButton row with index 1, the first slot is 22 + 3 = 25, so
            // the index is 1, which gives icon '}' and empty text.
            int index = GetButtonIndexInTemplate(position, (uint)rowNo, type);
            if (tempButton != null)
            {
                // Restores only text and icon. Unlike SetDefaultSettingsForThreeButton, it never
                // creates an LED.
                SetDefaultSettingsForButton(index, tempButton, type);
            }
            else if (tempLabel != null)
            {
                SetDefaultSettingsForLabel(index, tempLabel, type);
            }
        }

        /// <summary>
        /// The third item (index 2) gets the page-back legend and an LED, while items 0 and 1 get
        /// empty text and the '{' and '}' icons.
        /// </summary>
        private void SetDefaultSettingsForThreeButton(int index, DynamicKeypadButton button)
        {
            if (button != null)
            {
                button.TouchscreenButtonUserInterafce.ButtonIconIndex = GetDefaultIconChar(TouchscreenAudioKeypadRowConfigurationType.ThreeButton, index);
                button.GetEngravingPositions()[0].Text = GetDefaultEngraving(TouchscreenAudioKeypadRowConfigurationType.ThreeButton, index);
                if (index == 2)
                {
                    button.CorrespondingLed = this.ChildDynamicLeds.AddNewDynamicLed(button);
                }
            }
        }

        /// <summary>
        /// Sets the first engraving position's text and the icon. It does not create an LED for any
        /// layout.
        /// </summary>
        private static void SetDefaultSettingsForButton(int index, DynamicKeypadButton button, TouchscreenAudioKeypadRowConfigurationType type)
        {
            if (button != null)
            {
                button.GetEngravingPositions()[0].Text = GetDefaultEngraving(type, index);
                button.TouchscreenButtonUserInterafce.ButtonIconIndex = GetDefaultIconChar(type, index);
            }
        }

        private static void SetDefaultSettingsForLabel(int index, TouchscreenLabelUserInterface label, TouchscreenAudioKeypadRowConfigurationType type)
        {
            if (label != null)
            {
                label.LabelText = GetDefaultEngraving(type, index);
            }
        }

        /// <summary>
        /// Returns an empty string for OneButton, None, and ThreeButton items other than index 2.
        /// Both TwoButton items get the same text regardless of index.
        /// </summary>
        private static string GetDefaultEngraving(TouchscreenAudioKeypadRowConfigurationType type, int index)
        {
            string text = String.Empty;
            switch (type)
            {
                case TouchscreenAudioKeypadRowConfigurationType.TwoButton:
                    text = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKey.KEYPAD_DISPLAY_TEXT_HIDE_HIDE, I18NManager.CurrentUICulture);
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.ThreeButton:
                    if (index == 2)
                    {
                        text = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKey.LEGENDTEXT_FX_PAGEBACK, I18NManager.CurrentUICulture);
                    }
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.OneLabel:
                    text = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKey.LABEL_TEXT_OPTION1, I18NManager.CurrentUICulture);
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.TwoLabel:
                    // The one-based item number is passed to GetString, so item 0 is numbered 1.
                    text = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKey.LABEL_TEXT_OPTION2, (index + 1));
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.ThreeLabel:
                    text = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKey.LABEL_TEXT_OPTION3, (index + 1));
                    break;
            }
            return text;
        }

        /// <summary>
        /// Only items 0 and 1 of a two- or three-button row get an icon character. All other
        /// combinations return null.
        /// </summary>
        private static Char? GetDefaultIconChar(TouchscreenAudioKeypadRowConfigurationType type, int index)
        {
            Char? icon = new Char();
            icon = null;
            switch (type)
            {
                case TouchscreenAudioKeypadRowConfigurationType.TwoButton:
                case TouchscreenAudioKeypadRowConfigurationType.ThreeButton:
                    if (index == 0)
                    {
                        icon = '{';
                    }
                    else if (index == 1)
                    {
                        icon = '}';
                    }
                    break;
            }
            return icon;
        }

        /// <summary>
        /// Compares the child's current text, and for buttons also its icon, against what the
        /// defaults would give for its row layout and index. A OneButton row uses the button's own
        /// IsDefaultEngravingChanged flag instead. The object must sit at a position from 1 to 42.
        /// </summary>
        public bool IsDefaultEngravingAndIconChanged(DomainObjectBase button)
        {
            DynamicKeypadButton tempButton = button as DynamicKeypadButton;
            TouchscreenLabelUserInterface tempLabel = button as TouchscreenLabelUserInterface;
            bool isChanged = false;
            uint position = 0;
            if (tempButton != null)
            {
                position = tempButton.PositionInTemplate;
            }
            else if (tempLabel != null)
            {
                position = tempLabel.PositionInTemplate;
            }
            int rowNo = GetRowIndex(position) - 1;
            TouchscreenAudioKeypadRowConfigurationType type = selectedRowConfigurations[rowNo];
            // The index is computed for every layout, even for OneButton, which does not use it.
            int index = GetButtonIndexInTemplate(position, (uint)rowNo, type);
            if (type == TouchscreenAudioKeypadRowConfigurationType.OneButton)
            {
                isChanged = tempButton.IsDefaultEngravingChanged;
            }
            else if (tempButton!=null)
            {
                // A button counts as changed if either its text or its icon differs. Comparing a
                // null icon with a null default counts as equal, so the item 2 of a ThreeButton
                // row passes the icon check.
                isChanged = !tempButton.GetEngravingPositions()[0].Text.Equals(GetDefaultEngraving(type, index)) || !tempButton.TouchscreenButtonUserInterafce.ButtonIconIndex.Equals(GetDefaultIconChar(type, index));
            }
            else if (tempLabel != null)
            {
                isChanged = !tempLabel.LabelText.Equals(GetDefaultEngraving(type, index));
            }
            return isChanged;
        }

        /// <summary>
        /// A single-button row gets no default text or icon, only its LED.
        /// </summary>
        private void SetDefaultSettingsForOneButton(DynamicKeypadButton button)
        {
            if (button != null)
            {
                button.CorrespondingLed = this.ChildDynamicLeds.AddNewDynamicLed(button);
            }
        }

        /// <summary>
        /// Lists the consecutive template positions of the row's items, starting at the row's first
        /// slot. For TwoLabel at row index 3 the first slot is 8 + 6 = 14, giving 14 and 15. For
        /// None the first slot is 0 and counter stays 0, so the list is empty.
        /// </summary>
        private IList<uint> GetPositionInTemplateForRow(uint rowIndex, TouchscreenAudioKeypadRowConfigurationType type)
        {
            List<uint> list = new List<uint>();
            uint rowOffset = GetFirstPositionInTemplate(type, rowIndex);
            int counter = 0;
            switch (type)
            {
                case TouchscreenAudioKeypadRowConfigurationType.OneButton:
                case TouchscreenAudioKeypadRowConfigurationType.OneLabel:
                    list.Add(rowOffset);
                    counter = 1;
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.TwoButton:
                case TouchscreenAudioKeypadRowConfigurationType.TwoLabel:
                    list.Add(rowOffset);
                    counter = 2;
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.ThreeButton:
                case TouchscreenAudioKeypadRowConfigurationType.ThreeLabel:
                    list.Add(rowOffset);
                    counter = 3;
                    break;
            }
            for (uint index = 1; index < counter; index++)
            {
                rowOffset = rowOffset + 1;
                list.Add(rowOffset);
            }
            return list;
        }

        /// <summary>
        /// Gives the item's zero-based index within its row, for example 15 − 14 = 1 for a TwoLabel
        /// row at index 3. This assumes the position belongs to that row and layout.
        /// </summary>
        private static int GetButtonIndexInTemplate(uint positionInTemplate, uint rowIndex, TouchscreenAudioKeypadRowConfigurationType type)
        {
            uint firstPositionOfRowInTemplate = GetFirstPositionInTemplate(type, rowIndex);
            return (int)(positionInTemplate - firstPositionOfRowInTemplate);
        }

        /// <summary>
        /// Returns 0 for None. Row index 6 gives 7, 20 and 40 for the one-, two- and three-item
        /// layouts, which are the first slots GetRowIndex maps to row 7.
        /// </summary>
        private static uint GetFirstPositionInTemplate(TouchscreenAudioKeypadRowConfigurationType type, uint rowIndex)
        {
            uint firstPosition = 0;
            switch (type)
            {
                case TouchscreenAudioKeypadRowConfigurationType.OneButton:
                case TouchscreenAudioKeypadRowConfigurationType.OneLabel:
                    firstPosition = ROW_OFFSET_WITH_ONE_ITEM + rowIndex;
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.TwoButton:
                case TouchscreenAudioKeypadRowConfigurationType.TwoLabel:
                    firstPosition = ROW_OFFSET_WITH_TWO_ITEM + (rowIndex * 2);
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.ThreeButton:
                case TouchscreenAudioKeypadRowConfigurationType.ThreeLabel:
                    firstPosition = ROW_OFFSET_WITH_THREE_ITEM + (rowIndex * 3);
                    break;
            }
            return firstPosition;
        }

        /// <summary>
        /// Any value that is not a label layout counts as a button layout, including None.
        /// </summary>
        private bool IsButtonType(TouchscreenAudioKeypadRowConfigurationType type)
        {
            bool isButtonType = true;
            switch (type)
            {
                case TouchscreenAudioKeypadRowConfigurationType.OneLabel:
                case TouchscreenAudioKeypadRowConfigurationType.TwoLabel:
                case TouchscreenAudioKeypadRowConfigurationType.ThreeLabel:
                    isButtonType = false;
                    break;
            }
            return isButtonType;
        }

        #endregion

        /// <summary>
        /// Label children loaded from storage go into this class's label list, and all other child
        /// types are handled by the base class.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.TouchscreenLabelUserInterface)
            {
                ChildTouchscreenLabelUserInterfaces.LoadItem((TouchscreenLabelUserInterface)child);
            }
            else
            {
                base.LoadChildInternal(child);
            }
        }
    }
}
