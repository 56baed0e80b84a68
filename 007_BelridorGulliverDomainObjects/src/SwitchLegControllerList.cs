/*
 * Loads and creates the switch leg controllers that belong to one lighting device. Fetch first
 * replaces the list's owner with a freshly loaded device of the matching concrete type, then reads
 * the owner's controller rows from the project database and adds them to the list. Only a fixed
 * set of device types is supported, and any other type throws. The AddNew methods each get a
 * generated default name, create one kind of controller bound to the current owner, and append it
 * to the list. CloneAssociations lets every held controller copy its load interfaces after the
 * base associations are cloned.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /*Generic DomainObjectList used for fetching Switch leg controllers*/
    class SwitchLegControllerList : DomainObjectListBase<SwitchLegController, DomainDeviceBase>
    {

        #region Constructors

        /// <summary>
        /// The localized default base name is also passed as the second argument of the
        /// invalid-object-type exception messages raised below.
        /// </summary>
        public SwitchLegControllerList(DomainDeviceBase parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DOMAIN_OBJECTS_OTHERS_SWITCH_LEG_NAME_ENGLISH);
        }

        #endregion

        #region IDomainObject methods

        /*Fetches the Switch Leg Controller list*/
        public override void Fetch()
        {
            // The owner is reloaded by Id through the fetch method for its device type, so the
            // rows read afterwards are keyed to that fresh instance's Id and ObjectType.
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.GRAFIK_EYE_QS_CONTROL_STATION_DEVICE_OBJECT:
                case ObjectType.VIVE_QS_LCD_PALETTE_DEVICE_OBJECT:
                case ObjectType.VIVE_WALLPLATE_DEVICE_OBJECT:
                case ObjectType.VIVE_D_V_S_DEVICE_OBJECT:
                case ObjectType.VIVE_KEYPAD_CONTROL_STATION_DEVICE_OBJECT:
                    OwnerOfTheList = ControlStationDevice.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.TAMP_ENCLOSURE_DEVICE_OBJECT:
                    OwnerOfTheList = EnclosureDevice.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.ThirdPartyDevice:
                    OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(OwnerOfTheList.Id);
                    break;
                case ObjectType.Processor:
                    OwnerOfTheList = Processor.FetchProcessor(OwnerOfTheList.Id);
                    break;
                case ObjectType.BelridorConnectBridge:
                    OwnerOfTheList = BelridorConnectBridge.FetchBelridorConnectBridge(OwnerOfTheList.Id);
                    break;
                default:
                    {
                        // An unsupported owner type throws here, before any database work is
                        // started.
                        throw new BelridorInvalidArgumentException(I18NStringKey.DOMAIN_OBJECTS_INVALID_OBJECT_TYPE_MSG, new object[] { OwnerOfTheList.ObjectType, DefaultItemBaseName });
                    }
            }
            // The Id and type are taken from the owner just reloaded by the switch above.
            FetchSwitchLegControllerList(OwnerOfTheList.Id, OwnerOfTheList.ObjectType);
        }

        //Fetches Switch Leg controllers
        private void FetchSwitchLegControllerList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            if (OwnerOfTheList.IsNew == false)  //At design time, Parent object will not have any logchild objects.
            {
                // The provider runs the stored procedure "sel_SlcsInDevice" and is disposed when
                // the using block ends, including when the type switch below throws.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SlcsInDevice"))
                {
                    dbProvider.Add("@InpParentDeviceID", parentDeviceId);
                    // The enum is sent as its UInt16 value, which the procedure filters on
                    // together with the parent Id.
                    dbProvider.Add("@InpParentDeviceType", (UInt16)parentDeviceType);
                    // The reader is opened before the owner is reloaded again, so an unsupported
                    // type in the following switch throws only after the query has already run.
                    IBelridorDataReader fetchSwitchLegControllerReader = dbProvider.ExecuteReader();
                    // The owner is reloaded again by device type, so the controllers below are
                    // added while the newest owner instance is in place.
                    switch (parentDeviceType)
                    {
                        case ObjectType.GRAFIK_EYE_QS_CONTROL_STATION_DEVICE_OBJECT:
                        case ObjectType.VIVE_QS_LCD_PALETTE_DEVICE_OBJECT:
                        case ObjectType.VIVE_WALLPLATE_DEVICE_OBJECT:
                        case ObjectType.VIVE_D_V_S_DEVICE_OBJECT:
                        case ObjectType.VIVE_KEYPAD_CONTROL_STATION_DEVICE_OBJECT:
                            OwnerOfTheList = ControlStationDevice.Fetch(parentDeviceId);
                            break;
                        case ObjectType.TAMP_ENCLOSURE_DEVICE_OBJECT:
                            OwnerOfTheList = EnclosureDevice.Fetch(parentDeviceId);
                            break;
                        case ObjectType.Processor:
                            OwnerOfTheList = Processor.FetchProcessor(parentDeviceId);
                            break;
                        case ObjectType.ThirdPartyDevice:
                            OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(parentDeviceId);
                            break;
                        case ObjectType.BelridorConnectBridge:
                            OwnerOfTheList = BelridorConnectBridge.FetchBelridorConnectBridge(OwnerOfTheList.Id);
                            break;
                        default:
                            {
                                throw new BelridorInvalidArgumentException(I18NStringKey.DOMAIN_OBJECTS_INVALID_OBJECT_TYPE_MSG, new object[] { OwnerOfTheList.ObjectType, DefaultItemBaseName });
                            }
                    }

                    // List-changed events on the owner are held back while rows are bulk added, so
                    // each Add does not raise one, and they are switched back on after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (fetchSwitchLegControllerReader.Read())
                    {
                        // A controller already in the cache is returned as is, so loading the same
                        // row twice reuses one object instead of building a second.
                        SwitchLegController newSlc = SwitchLegController.CreateNewIfNotInCacheElseReturnCachedVersion(fetchSwitchLegControllerReader);
                        Add(newSlc);
                    }

                    // Events are turned back on only when the read loop finishes without an
                    // exception.
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion


        #region Public methods

        /*Creates a new SwitchLeg Controller instance*/
        public SwitchLegController AddNew(UInt16 outputNumber)
        {
            // Every AddNew method calls GetNextObjectName with the same argument, so all
            // controller kinds get default names in one way.
            string newKeypadName = GetNextObjectName(3);


            // The controller is created against the current owner, added to this list, and the
            // same instance is returned to the caller.
            SwitchLegController newLcList = SwitchLegController.Create(newKeypadName, outputNumber, this.OwnerOfTheList);
            this.Add(newLcList);
            return newLcList;
        }

        /// <summary>
        /// Unlike the other variants, this method returns the concrete HVACSwitchLegController
        /// type, so callers do not need a cast.
        /// </summary>
        public HVACSwitchLegController AddNewHVACSwitchLegController(UInt16 outputNumber)
        {
            string newKeypadName = GetNextObjectName(3);


            HVACSwitchLegController newLcList = HVACSwitchLegController.Create(newKeypadName, outputNumber, this.OwnerOfTheList);
            this.Add(newLcList);
            return newLcList;
        }

        /// <summary>
        /// The emergency controller is returned typed as the base SwitchLegController.
        /// </summary>
        public SwitchLegController AddNewDaliEmergencySwitchLegController(UInt16 outputNumber)
        {
            string newKeypadName = GetNextObjectName(3);
            SwitchLegController newLcList = DaliEmergencySwitchLegController.Create(newKeypadName, outputNumber, OwnerOfTheList);
            Add(newLcList);
            return newLcList;
        }

        public SwitchLegController AddNewChannelSwitchLegController(ushort outputNumber)
        {
            string newKeypadName = GetNextObjectName(3);
            SwitchLegController newLcList = ChannelSwitchLegController.Create(newKeypadName, outputNumber, this.OwnerOfTheList);
            Add(newLcList);
            return newLcList;
        }

        /// <summary>
        /// The objectType argument is passed unchanged as the first argument to Create; this method
        /// does not check it.
        /// </summary>
        public SwitchLegController AddNewShadeSwitchLegController(ushort outputNumber, ObjectType objectType)
        {
            string newKeypadName = GetNextObjectName(3);
            SwitchLegController newLcList = ShadeSwitchLegController.Create(objectType, newKeypadName, outputNumber, this.OwnerOfTheList);
            Add(newLcList);
            return newLcList;
        }

        /// <summary>
        /// Works like the shade variant, with objectType passed unchanged to
        /// MotorSwitchLegController.Create.
        /// </summary>
        public SwitchLegController AddNewMotorSwitchLegController(ushort outputNumber, ObjectType objectType)
        {
            string newKeypadName = GetNextObjectName(3);
            SwitchLegController newLcList = MotorSwitchLegController.Create(objectType, newKeypadName, outputNumber, this.OwnerOfTheList);
            Add(newLcList);
            return newLcList;
        }
        /// <summary>
        /// The base associations are cloned first, and only then does each controller in the list
        /// clone its own load interfaces.
        /// </summary>
        public override void CloneAssociations()
        {
            base.CloneAssociations();
            foreach (SwitchLegController obj in this)
            {
                obj.CloneLoadInterfaces();
            }
        }

        #endregion
    }
}
