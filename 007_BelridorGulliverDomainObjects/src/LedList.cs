/*
 * Holds the LED items of one owning device and fills them from the project database. Fetch reloads
 * the owner as the device class that matches its object type, then FetchLedList reads the device's
 * stored LED rows and appends each one while list-changed events on the owner are switched off.
 * The AddNew, InsertNew and AddNewXxx methods each build one LED of the right kind for the current
 * owner, name it, and append or insert it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Items are Led objects, including the dynamic, phantom and voice-command kinds added below,
    /// under a ProjectDomainObjectBase owner; the methods that create plain Led items cast that
    /// owner to DomainDeviceBase.
    /// </summary>
    internal class LedList : DomainObjectListBase<Led, ProjectDomainObjectBase>
    {
        #region Private Variables
        /// <summary>
        /// count of number of characters in DefaultItemBaseName.
        /// </summary>
        internal const int NUMBER_OF_CHARACTERS_AS_PREFIX = 3;

        /// <summary>
        /// Assigned to DefaultItemBaseName in the constructor, so plain LEDs created from a LedInfo
        /// get names like "Led 4".
        /// </summary>
        internal const string ITEM_BASED_DEFAULT_NAME = "Led";
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a LedList object with owner as device.
        /// </summary>
        public LedList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = ITEM_BASED_DEFAULT_NAME;
        }
        #endregion

        #region ListBase Implementation
        /// <summary>
        /// Replaces OwnerOfTheList with a freshly fetched instance of the matching device class,
        /// found by its Id, before any LEDs are loaded; the five control-station types all load
        /// through ControlStationDevice.Fetch.
        /// </summary>
        public override void Fetch()
        {
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.EncoreControlStationDevice2:
                case ObjectType.SunnataControlStationDevice:
                case ObjectType.SunnataControlStationDevice2:
                case ObjectType.PalladiomControlStationDevice:
                    OwnerOfTheList = ControlStationDevice.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.TouchscreenKeypadUserInterface:
                    OwnerOfTheList = TouchscreenKeypadUserInterface.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.EnclosureDevice:
                    OwnerOfTheList = EnclosureDevice.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.ThirdPartyDevice:
                    OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(OwnerOfTheList.Id);
                    break;
                case ObjectType.BelridorConnectBridge:
                    OwnerOfTheList = BelridorConnectBridge.FetchBelridorConnectBridge(OwnerOfTheList.Id);
                    break;
                case ObjectType.Processor:
                    OwnerOfTheList = Processor.FetchProcessor(OwnerOfTheList.Id);
                    break;
                default:
                    // Any other owner type is rejected before the database is touched; the
                    // exception carries the owner's type and the base name "Led".
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVLD__SICHIILIRLTDTRNOTOEI_PLZ_ENSR_THT_SICHIT_PPRPD_WITH_PRPRTEA, OwnerOfTheList.ObjectType, DefaultItemBaseName);
            }
            // Passes the refetched owner's Id and type, so FetchLedList switches on the same type
            // that Fetch accepted.
            FetchLedList(OwnerOfTheList.Id, OwnerOfTheList.ObjectType);
        }

        private void FetchLedList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            // An owner that has not been saved has no stored LED rows, so nothing is read and the
            // list keeps whatever it already holds.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_LedsInDevice"))
                {
                    // The stored procedure selects LEDs by parent device ID only; the type is used
                    // just to choose the owner's fetch method below.
                    dataProvider.Add("@InpParentDeviceID", parentDeviceId);
                    PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = dataProvider.ExecuteReader();
                    // Mirrors the switch in Fetch, so the owner is fetched again by ID while the
                    // reader is open.
                    switch (parentDeviceType)
                    {
                        case ObjectType.ControlStationDevice:
                        case ObjectType.EncoreControlStationDevice2:
                        case ObjectType.SunnataControlStationDevice:
                        case ObjectType.SunnataControlStationDevice2:
                        case ObjectType.PalladiomControlStationDevice:
                            OwnerOfTheList = ControlStationDevice.Fetch(parentDeviceId);
                            break;
                        case ObjectType.TouchscreenKeypadUserInterface:
                            OwnerOfTheList = TouchscreenKeypadUserInterface.Fetch(parentDeviceId);
                            break;
                        case ObjectType.EnclosureDevice:
                            OwnerOfTheList = EnclosureDevice.Fetch(parentDeviceId);
                            break;
                        case ObjectType.ThirdPartyDevice:
                            OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(parentDeviceId);
                            break;
                        case ObjectType.BelridorConnectBridge:
                            OwnerOfTheList = BelridorConnectBridge.FetchBelridorConnectBridge(parentDeviceId);
                            break;
                        case ObjectType.Processor:
                            OwnerOfTheList = Processor.FetchProcessor(parentDeviceId);
                            break;
                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.INVLD__SICHIILIRLTDTRNOTOEI_PLZ_ENSR_THT_SICHIT_PPRPD_WITH_PRPRTEA, OwnerOfTheList.ObjectType, DefaultItemBaseName);
                    }
                    // Set before the loop so that adding each loaded row does not raise a
                    // list-changed notification on the owner for every item; it is cleared once
                    // all rows are read.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // If a Led for this row is already cached, that same instance is added
                        // instead of a new one.
                        Led item = Led.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(item);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion

        #region Others
        /// <summary>
        /// Add new led
        /// </summary>
        /// <param name="ledInfo">ledInfo</param>
        /// <returns>newly added led</returns>
        public Led AddNew(LedInfo ledInfo)
        {
            // Names the LED from its number, so ledInfo.Number 3 gives "Led 3"; the owner must be
            // a DomainDeviceBase, otherwise the cast throws InvalidCastException.
            Led newLed = Led.Create(DefaultItemBaseName + " " + ledInfo.Number.ToString(), ledInfo, (DomainDeviceBase)OwnerOfTheList);
            Add(newLed);
            return newLed;
        }

        internal DynamicLed AddNewDynamicLed(TouchscreenLedInfo ledInfo)
        {
            // Unlike plain LEDs, the dynamic, phantom and voice-command kinds are named by
            // GetNextObjectName with the three-character prefix length, and they get the owner
            // without a cast.
            DynamicLed newLed = DynamicLed.Create(GetNextObjectName(NUMBER_OF_CHARACTERS_AS_PREFIX), this.OwnerOfTheList, ledInfo);
            Add(newLed);
            return newLed;
        }

        internal DynamicLed AddNewDynamicLed(DynamicKeypadButton dynamicKeypadButton)
        {
            // Same naming and owner as the TouchscreenLedInfo overload, but the LED is built from
            // a dynamic keypad button.
            DynamicLed newLed =DynamicLed.Create(GetNextObjectName(NUMBER_OF_CHARACTERS_AS_PREFIX), this.OwnerOfTheList, dynamicKeypadButton);
            Add(newLed);
            return newLed;
        }

        internal PhantomLed AddNewPhantomLed(ushort componentNumber)
        {
            // componentNumber goes straight to PhantomLed.Create; this method does no range check.
            PhantomLed newLed = PhantomLed.Create(GetNextObjectName(NUMBER_OF_CHARACTERS_AS_PREFIX), OwnerOfTheList, componentNumber);
            Add(newLed);
            return newLed;
        }


        internal VoiceCommandLed AddNewVoiceCommandLed(ushort componentNumber)
        {
            // Follows the AddNewPhantomLed pattern but creates a VoiceCommandLed for the given
            // component number.
            VoiceCommandLed newLed = VoiceCommandLed.Create(GetNextObjectName(NUMBER_OF_CHARACTERS_AS_PREFIX), OwnerOfTheList, componentNumber);
            Add(newLed);
            return newLed;
        }

        /// <summary>
        /// Insert new Led into list.
        /// </summary>
        /// <param name="index">index where new led to be inserted.</param>
        /// <param name="ledInfo">ledInfo</param>
        /// <returns>newly inserted led</returns>
        public Led InsertNew(int index, LedInfo ledInfo)
        {
            Led newLed = Led.Create(DefaultItemBaseName + " " + ledInfo.Number.ToString(), ledInfo, (DomainDeviceBase)OwnerOfTheList);
            // Places the LED at index instead of at the end; the base list's Insert decides what
            // happens to an index out of range.
            Insert(index, newLed);
            return newLed;
        }

        /// <summary>
        /// Adds a new led with the given name.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ledInfo"></param>
        /// <returns>newly added led</returns>
        public Led AddNew(string name, LedInfo ledInfo)
        {
            // Uses the name the caller supplies as it stands, with no numbering taken from
            // ledInfo.
            Led newButton = Led.Create(name, ledInfo, (DomainDeviceBase)OwnerOfTheList);
            Add(newButton);
            return newButton;
        }

        /// <summary>
        /// Inserts a new led with the given name at the given index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="name"></param>
        /// <param name="ledInfo"></param>
        /// <returns>newly added led</returns>
        public Led InsertNew(int index, string name, LedInfo ledInfo)
        {
            Led newButton = Led.Create(name, ledInfo, (DomainDeviceBase)OwnerOfTheList);
            Insert(index, newButton);
            return newButton;
        }
        #endregion
    }
}
