/*
 * Holds the ordered button list of a keypad or other button-owning device, loads it, and copies
 * button programming from one device to another. Fetch first reloads the owning device by id using
 * the fetch method for its object type. It then fills the list from the cache or, for saved
 * owners, from the sel_ButtonsInDevice query. PasteProgramming pairs source and target buttons
 * using one of three strategies, chosen from the two devices' models. It hands each pair to the
 * source button's CopySingleChildProperty. The add and insert methods build a button of the kind
 * the owner needs, name it, and add it to the list.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// KeypadButtonList
    /// </summary>
    internal class KeypadButtonList : DomainObjectListBase<KeypadButton, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Initializes a new instance of the KeypadButtonList class.
        /// </summary>
        /// <param name="parent">owner</param>
        /// <param name="listName">name</param>
        public KeypadButtonList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // DefaultItemBaseName is read once from the localized string table. It is then reused
            // as the prefix for generated button names and as a message argument when Fetch
            // throws.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(
                I18NStringKey.DOKeypadButtonDefaultName);
        }

        /// <summary>
        /// Copy Specific Properties of child objects from source list to target.
        /// </summary>
        /// <param name="list">source object</param>
        internal override void CopyChildrenProperties(DomainObjectListBase<KeypadButton, ProjectDomainObjectBase> list)
        {
            // Model-aware pasting runs only when both lists belong to control stations. For any
            // other owner pair, list.GetContents() is handed to the base class's generic per-child
            // overload.
            if (this.OwnerOfTheList is ControlStationDevice && list.OwnerOfTheList is ControlStationDevice)
            {
                ControlStationDevice sourceDevice = (ControlStationDevice)this.OwnerOfTheList;
                ControlStationDevice targetDevice =
                    (ControlStationDevice)list.OwnerOfTheList;
                // ToList snapshots both devices' ChildButtons, so the pairing below works on lists
                // whose order stays fixed for the whole paste. The buttons of this list's owner
                // act as the source.
                PasteProgramming(
                    sourceDevice.ChildButtons.ToList(),
                    targetDevice.ChildButtons.ToList());
            }
            else
            {
                base.CopyChildrenProperties(list.GetContents());
            }
        }

        /// <summary>
        /// Paste programming from source keypads to target keypads.
        /// Maps source buttons to target buttons based on model mapping rules.
        /// </summary>
        /// <param name="sourceButtonList">List of buttons from the source keypad</param>
        /// <param name="targetButtonList">List of buttons from the target keypad</param>
        public static void PasteProgramming(List<KeypadButton> sourceButtonList, List<KeypadButton> targetButtonList)
        {
            // A null or empty list on either side returns silently. This also guarantees that
            // index 0 exists on both lists below.
            if (sourceButtonList == null || targetButtonList == null ||
                sourceButtonList.Count == 0 || targetButtonList.Count == 0)
            {
                return;
            }
            // The first button's parent is taken as the device for the whole list, and its
            // ModelInfo drives the choice of strategy.
            ControlStationDevice sourceControlDevice = sourceButtonList[0].BelridorParent as ControlStationDevice;
            ControlStationDevice targetControlDevice = targetButtonList[0].BelridorParent as ControlStationDevice;
            // The model-to-model mapping is fetched up front, but only the middle strategy uses
            // it.
            ButtonMappingInfo mappingInfo = sourceControlDevice.ModelInfo.FetchButtonMappingInfo(targetControlDevice.ModelInfo);

            // If either side is a custom keypad, buttons are paired only by identical
            // ComponentNumber. A copy happens only when both buttons have the same IsIRButton
            // value, and for bool? two nulls count as equal. Example: source button 5 with
            // IsIRButton false reaches target 5 only if the target is also false.
            if (sourceControlDevice.IsCustomQSKeypad
                || targetControlDevice.IsCustomQSKeypad)
            {
                foreach (KeypadButton sourceKeypadButton in sourceButtonList)
                {
                    // FirstOrDefault takes the first target with that number. A source number
                    // absent from the target list is skipped, and a duplicate target number
                    // receives at most one copy per source button.
                    KeypadButton target = targetButtonList.FirstOrDefault(b => b.ComponentNumber == sourceKeypadButton.ComponentNumber);
                    if (target == null)
                    {
                        continue;
                    }

                    bool? sourceIsIR = sourceKeypadButton.IsIRButton;
                    bool? targetIsIR = target.IsIRButton;

                    if (sourceIsIR == targetIsIR)
                    {
                        sourceKeypadButton.CopySingleChildProperty(target);
                    }
                }
            }
            else if (sourceControlDevice.ModelInfo.IsProgrammingLost(targetControlDevice.ModelInfo)
                != ProgrammingLostType.All)
            {
                // We are copying from a bigger size keypad to a small size keypad or vice versa.
                // QS source might have scene control or none defined.
                // QS source might have 1 enabled, but target 20 enabled.
                // QS source might have more buttons than the number of buttons enabled.
                // PCE has no way of knowing what a QS programmer intended. So we'll simply copy programming
                // between buttons that match component numbers.
                // Loop through all of the source side buttons and copy the programming for the one button
                // whose component number matches. We should only copy 1 button for each target button.
                foreach (KeypadButton sourceKeypadButton in sourceButtonList)
                {
                    // For each source button, targets are scanned in order and the scan stops at
                    // the first match, so each source button is copied at most once. IR buttons
                    // match on equal raw ComponentNumber. Non-IR buttons match when the mapping
                    // sends the source's normalized number to the target's normalized number. A
                    // button whose IsIRButton is null matches neither rule.
                    foreach (KeypadButton targetKeypadButton in targetButtonList)
                    {
                        if (sourceKeypadButton.IsIRButton == true && targetKeypadButton.IsIRButton == true && sourceKeypadButton.ComponentNumber == targetKeypadButton.ComponentNumber)
                        {
                            sourceKeypadButton.CopySingleChildProperty(targetKeypadButton);
                            break;
                        }

                        // Example: a source KeypadAndTabletop button numbered 19 normalizes to 3.
                        // If GetTargetComponentNumber returns 3 for 3, the first non-IR target
                        // whose normalized number is 3 (say 27 on a KeypadAndTabletop, or plain 3
                        // elsewhere) receives the copy.
                        if (sourceKeypadButton.IsIRButton == false && targetKeypadButton.IsIRButton == false && mappingInfo.GetTargetComponentNumber(GetComponentNumberInCaseofMultipleButtonGroup(sourceControlDevice, sourceKeypadButton.ComponentNumber)) == GetComponentNumberInCaseofMultipleButtonGroup(targetControlDevice, targetKeypadButton.ComponentNumber))
                        {
                            sourceKeypadButton.CopySingleChildProperty(targetKeypadButton);
                            break;
                        }
                    }
                }
            }
            else
            {
                // We're copying to and from the same keypad type or from a bigger to a smaller size
                // or vice-versa on Round off mode.
                int maxIndex = targetButtonList.Count <= sourceButtonList.Count ? targetButtonList.Count :
                    sourceButtonList.Count;
                // This positional branch runs when IsProgrammingLost reports All. It
                // copies index by index over the shorter list: with 6 source and 4 target buttons,
                // indices 0 to 3 are paired and source buttons 4 and 5 are not copied.
                for (int i = 0; i < maxIndex; i++)
                {
                    sourceButtonList[i].CopySingleChildProperty(targetButtonList[i]);
                }
            }
        }

        /// <summary>
        /// Gets the button component number in case of multiple button component group.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="componentNumber">The component number.</param>
        /// <returns>Returns actual button number</returns>
        private static int GetComponentNumberInCaseofMultipleButtonGroup(ControlStationDevice device, int componentNumber)
        {
            // Only devices whose control station type is KeypadAndTabletop are normalized; every
            // other device gets the number back unchanged.
            int buttonNumber = componentNumber;
            if (device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.KeypadAndTabletop)
            {
                // Each result collects four inputs spaced eight apart: 10, 18, 26 and 34 all
                // become 2, 11 becomes 3, and 22 becomes 6. Numbers outside these sets, such as 9,
                // 15 or 39, fall through the switch unchanged.
                switch (buttonNumber)
                {
                    case 10:
                    case 18:
                    case 26:
                    case 34:
                        buttonNumber = 2;
                        break;
                    case 11:
                    case 19:
                    case 27:
                    case 35:
                        buttonNumber = 3;
                        break;
                    case 12:
                    case 20:
                    case 28:
                    case 36:
                        buttonNumber = 4;
                        break;
                    case 13:
                    case 21:
                    case 29:
                    case 37:
                        buttonNumber = 5;
                        break;
                    case 14:
                    case 22:
                    case 30:
                    case 38:
                        buttonNumber = 6;
                        break;
                }
            }

            return buttonNumber;
        }

        /// <summary>
        /// Compares this to all children contained in list
        /// </summary>
        /// <param name="list">list to compare against</param>
        /// <returns>true if each are clones</returns>
        public override bool IsCloneOf(DomainObjectListBase<KeypadButton, ProjectDomainObjectBase> list)
        {
            // The result starts as true, so it stays true when either owner is not a
            // ControlStationDevice, or when the shorter list is empty.
            bool isClone = true;

            if (this.OwnerOfTheList is ControlStationDevice && list.OwnerOfTheList is ControlStationDevice)
            {
                // Compare buttons
                if (list.Count <= this.Count)
                {
                    // Both branches compare pairs only up to the shorter count, so extra buttons
                    // on the longer side are never compared. Example: 6 versus 4 buttons compares
                    // indices 0 to 3 and can still return true.
                    for (int i = 0; i < list.Count; ++i)
                    {
                        isClone = this[i].IsCloneOf(list[i]);

                        // The first mismatch ends the loop and leaves isClone false.
                        if (!isClone)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this.Count; ++i)
                    {
                        isClone = this[i].IsCloneOf(list[i]);

                        if (!isClone)
                        {
                            break;
                        }
                    }
                }
            }

            return isClone;
        }

        /// <summary>
        /// Fetch the button list.
        /// </summary>
        public override void Fetch()
        {
            // The owner is reloaded by id through the fetch method for its object type, and
            // OwnerOfTheList is replaced with the returned instance before buttons are read. All
            // five control-station types go through ControlStationDevice.Fetch.
            switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.ImpliedKeypadDevice:
                case ObjectType.TenSeriesControlStationDevice:
                case ObjectType.TenSeriesGFControlStationDevice:
                case ObjectType.TenSeriesDimmingControllerWithLIPControlStationDevice:
                    this.OwnerOfTheList = ControlStationDevice.Fetch(this.OwnerOfTheList.Id);
                    break;
                case ObjectType.EnclosureDevice:
                    this.OwnerOfTheList = EnclosureDevice.Fetch(this.OwnerOfTheList.Id);
                    break;
                case ObjectType.Processor:
                    this.OwnerOfTheList = Processor.FetchProcessor(this.OwnerOfTheList.Id);
                    break;
                case ObjectType.ThirdPartyDevice:
                    this.OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(this.OwnerOfTheList.Id);
                    break;
                case ObjectType.BelridorConnectBridge:
                    this.OwnerOfTheList = BelridorConnectBridge.FetchBelridorConnectBridge(OwnerOfTheList.Id);
                    break;
                case ObjectType.TouchscreenKeypadUserInterface:
                    this.OwnerOfTheList = TouchscreenKeypadUserInterface.Fetch(OwnerOfTheList.Id);
                    break;
                default:
                    // An unsupported owner type throws before any button is loaded. The message
                    // receives the offending type and DefaultItemBaseName.
                    throw new BelridorInvalidArgumentException(I18NStringKey.ListBaseInvalidParentType,
                            this.OwnerOfTheList.ObjectType,
                            this.DefaultItemBaseName);
            }

            // The refreshed owner's id and type are passed on, but FetchButtonList uses only the
            // id, as the query parameter.
            this.FetchButtonList(this.OwnerOfTheList.Id, this.OwnerOfTheList.ObjectType);
        }

        /// <summary>
        /// Fetch the button list for parent device
        /// </summary>
        /// <param name="parentDeviceId">parent device id</param>
        /// <param name="parentDeviceType">parent device type</param>
        private void FetchButtonList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            // List-changed notifications on the owner are switched off while buttons are added in
            // bulk, and switched back on only after both the cache path and the database path
            // finish.
            this.OwnerOfTheList.SuppressListChangedEvent = true;

            CacheGetAllChildrenResult cacheResult =
                    Cache.GetCache().GetAllChildren(this.OwnerOfTheList.Id, ObjectType.Button);

            // Any status other than AllObjectsNotLoaded means the cache already tracks KeypadButton
            // children for this owner. The list is then built from memory and the database is not queried.
            if (cacheResult.ChildrenCacheStatus !=
                    ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                this.CreateListFromMemory(cacheResult, new ObjectType[] { ObjectType.Button }, true);
            }
            else
            {
                // A new owner has no saved rows, so with nothing cached it keeps an empty list.
                if (this.OwnerOfTheList.IsNew == false)
                {
                    using (IDBProvider dbProv =
                        DataAccessManager.NewProjectProvider("sel_ButtonsInDevice"))
                    {
                        dbProv.Add("@InpParentDeviceID", parentDeviceId);
                        IBelridorDataReader reader = dbProv.ExecuteReader();

                        while (reader.Read())
                        {
                            // Each row goes through KeypadButton's cache-aware factory, and
                            // base.Add appends the result in the order the query returns rows.
                            KeypadButton button = KeypadButton.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            base.Add(button);
                        }
                    }
                }
            }

            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }

        /// <summary>
        /// Adds new keypad button with the specified button info.
        /// </summary>
        /// <param name="buttonInfo">button info</param>
        /// <returns>new keypad button</returns>
        public KeypadButton AddNew(ButtonInfo buttonInfo)
        {
            DomainDeviceBase domainDevice = (DomainDeviceBase)this.OwnerOfTheList;
            // The name comes from KeypadButtonNameGenerator, using the base name, the button info
            // and the owning device. The owner must be a DomainDeviceBase, or the cast throws
            // InvalidCastException.
            KeypadButton button = KeypadButton.Create(KeypadButtonNameGenerator.GenerateButtonName(DefaultItemBaseName, buttonInfo, domainDevice), buttonInfo, (DomainDeviceBase)this.OwnerOfTheList);
            this.Add(button);
            return button;
        }

        /// <summary>
        /// Adds the new phantom keypad button.
        /// </summary>
        /// <param name="componentNumber">The component number.</param>
        /// <param name="led">The led.</param>
        /// <returns>PhantomKeypadButton</returns>
        public PhantomKeypadButton AddNewPhantomKeypadButton(ushort componentNumber, PhantomLed led)
        {
            // The generated name is the base name, a space and Count + 1, so with 3 buttons
            // already present the new one gets the suffix 4.
            PhantomKeypadButton button = PhantomKeypadButton.Create(DefaultItemBaseName + " " + (this.Count + 1), (DomainDeviceBase)this.OwnerOfTheList, componentNumber, led);
            base.Add(button);
            return button;
        }

        /// <summary>
        /// Adds the new phantom keypad button.
        /// </summary>
        /// <param name="name">The button name.</param>
        /// <param name="componentNumber">The component number.</param>
        /// <param name="led">The led.</param>
        /// <returns>PhantomKeypadButton</returns>
        public PhantomKeypadButton AddNewPhantomKeypadButton(string name, ushort componentNumber, PhantomLed led)
        {
            PhantomKeypadButton button = PhantomKeypadButton.Create(name, (DomainDeviceBase)this.OwnerOfTheList, componentNumber, led);
            base.Add(button);
            return button;
        }

        /// <summary>
        /// Adds the new dynamic keypad button.
        /// </summary>
        /// <param name="touchscreenButtonInfo">The touchscreen button info.</param>
        /// <returns>DynamicKeypadButton</returns>
        public DynamicKeypadButton AddNewDynamicKeypadButton(TouchscreenButtonInfo touchscreenButtonInfo)
        {
            // This uses the same Count + 1 naming, but the owner is passed without a cast, so it
            // does not have to be a DomainDeviceBase.
            DynamicKeypadButton button =
                DynamicKeypadButton.Create(DefaultItemBaseName + " " + (this.Count + 1), this.OwnerOfTheList, touchscreenButtonInfo);
            base.Add(button);
            return button;
        }

        /// <summary>
        /// Adds the new dynamic keypad button.
        /// </summary>
        /// <param name="name">The button name.</param>
        /// <param name="touchscreenButtonInfo">The touchscreen button info.</param>
        /// <returns>DynamicKeypadButton</returns>
        public DynamicKeypadButton AddNewDynamicKeypadButton(string name, TouchscreenButtonInfo touchscreenButtonInfo)
        {
            DynamicKeypadButton button =
                DynamicKeypadButton.Create(name, this.OwnerOfTheList, touchscreenButtonInfo);
            base.Add(button);
            return button;
        }

        /// <summary>
        /// Adds the new dynamic keypad button.
        /// </summary>
        /// <param name="positionInTemplate"> position of this new button on the parent's template </param>
        /// <returns>DynamicKeypadButton</returns>
        public DynamicKeypadButton AddNewDynamicKeypadButton(uint positionInTemplate)
        {
            // The button is placed by its template position rather than by touchscreen button
            // info, and named with Count + 1 like the overload above.
            DynamicKeypadButton button =
                 DynamicKeypadButton.Create(DefaultItemBaseName + " " + (this.Count + 1), this.OwnerOfTheList, positionInTemplate);
            base.Add(button);
            return button;
        }

        /// <summary>
        /// Adds the new dynamic keypad button.
        /// </summary>
        /// <param name="name">The button name.</param>
        /// <param name="positionInTemplate">position of this new button on the parent's template</param>
        /// <returns>DynamicKeypadButton</returns>
        public DynamicKeypadButton AddNewDynamicKeypadButton(string name, uint positionInTemplate)
        {
            DynamicKeypadButton button =
                DynamicKeypadButton.Create(name, this.OwnerOfTheList, positionInTemplate);
            base.Add(button);
            return button;
        }

        /// <summary>
        /// Initialize a instance for voice command button.
        /// </summary>
        /// <param name="name">button's name</param>
        /// <param name="componentNumber">device component number of the button</param>
        /// <param name="led">LED instance related to the button</param>
        /// <returns>a instance of VoiceCommandButton</returns>
        public VoiceCommandButton AddNewVoiceCommandButton(string name, ushort componentNumber, VoiceCommandLed led)
        {
            // A null or empty name is replaced by the base name and Count + 1; for example, with
            // two buttons present the suffix is 3.
            if (string.IsNullOrEmpty(name))
            {
                name = string.Format("{0} {1}", DefaultItemBaseName, (this.Count + 1));
            }

            VoiceCommandButton button = VoiceCommandButton.Create(name, (DomainDeviceBase)this.OwnerOfTheList, componentNumber, led);
            base.Add(button);
            return button;
        }

        /// <summary>
        /// Inserts the keypad button with the specified button info in the list at specified index
        /// </summary>
        /// <param name="index">Index of button</param>
        /// <param name="buttonInfo">button info</param>
        /// <returns>New Keypad button</returns>
        public KeypadButton InsertNew(int index, ButtonInfo buttonInfo)
        {
            DomainDeviceBase domainDevice = (DomainDeviceBase)this.OwnerOfTheList;
            KeypadButton button = KeypadButton.Create(KeypadButtonNameGenerator.GenerateButtonName(DefaultItemBaseName, buttonInfo, domainDevice), buttonInfo, (DomainDeviceBase)this.OwnerOfTheList);
            // Insert puts the new button at index and moves later buttons back; whether the index
            // is valid is left to the base list.
            this.Insert(index, button);
            return button;
        }

        /// <summary>
        /// Adds the specified button.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buttonInfo">The button info.</param>
        /// <returns>Button</returns>
        public KeypadButton AddNew(string name, ButtonInfo buttonInfo)
        {
            // The caller's name is used as given, bypassing KeypadButtonNameGenerator.
            KeypadButton button = KeypadButton.Create(name, buttonInfo, (DomainDeviceBase)this.OwnerOfTheList);
            this.Add(button);
            return button;
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        /// <param name="buttonInfo">The button info.</param>
        /// <returns>Button</returns>
        public KeypadButton InsertNew(int index, string name, ButtonInfo buttonInfo)
        {
            KeypadButton button = KeypadButton.Create(name, buttonInfo, (DomainDeviceBase)this.OwnerOfTheList);
            this.Insert(index, button);
            return button;
        }
    }
}
